/*
 * Steps a three-section SectionSelector forward and back past both ends, recording its First, Step
 * and Last events as letters in _events.
 */
using System;
using System.Windows.Forms;
using NUnit.Framework;

namespace SectionSelector.test
{
	[TestFixture]
	public class SectionSelectorTest
	{
		private string _events = "";

		[Test]
		public void Navigation()
		{
			SectionSelector selector = new SectionSelector();
			selector.DockPanel = new Panel();
			selector.SectionHeight = 27;
			selector.SectionWidth = 188;
			selector.Sections = new Section[] { new Section(new Panel(), "One"), new Section(new Panel(), "Two"), new Section(new Panel(), "Three") };
			selector.First += new EventHandler(OnFirst);
			selector.Step += new EventHandler(OnStep);
			selector.Last += new EventHandler(OnLast);

			selector.LayoutLabels();
			selector.Next();
			selector.Next();
			// Next on the last section and Previous on the first do nothing.
			selector.Next();
			selector.Previous();
			selector.Previous();
			selector.Previous();
			// LayoutLabels shows section One (F) and the two Nexts reach Two (S) and Three (L).
			// The two Previous calls then go back through Two (S) to One (F), and the two calls at
			// the ends add nothing.
			Assertion.AssertEquals("FSLSF", _events);
		}

		private void OnFirst(object sender, EventArgs e) { _events += "F"; }
		private void OnStep(object sender, EventArgs e) { _events += "S"; }
		private void OnLast(object sender, EventArgs e) { _events += "L"; }
	}
}
