/*
 * Builds one form that hosts a SectionSelector beside the panel it shows sections in, with three
 * buttons along the bottom. Previous and Next move the selector. Clean up asks for confirmation
 * and, on OK, opens a Status window and feeds it three made-up deletions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FileDelete;
using SectionSelector;
using ShellManager;

namespace Example
{
	/// <summary>
	/// Shows the UI pieces together: a section selector over the welcome page and one more
	/// panel, with Next and Previous, and a button that asks for confirmation and then reports
	/// progress in the status window.
	/// </summary>
	public class ExampleForm : Form
	{
		private SectionSelector.SectionSelector _selector = new SectionSelector.SectionSelector();

		public ExampleForm()
		{
			Text = "Example";
			ClientSize = new Size(740, 340);
			Panel dock = new Panel();
			// The dock panel starts 4 pixels right of the 224-wide selector and shares its
			// 300-pixel height; the buttons sit below it at y 306.
			dock.SetBounds(228, 0, 512, 300);
			Label ready = new Label();
			ready.Text = "Ready to clean up.";
			ready.AutoSize = true;
			_selector.SetBounds(0, 0, 224, 300);
			_selector.DockPanel = dock;
			_selector.SectionHeight = 27;
			_selector.SectionWidth = 188;
			_selector.Sections = new Section[] { new Section(new Welcome(), "Welcome"), new Section(ready, "Clean up") };
			Controls.Add(_selector);
			Controls.Add(dock);
			// Labels are laid out once the sections and the dock panel are set and both controls
			// are on the form.
			_selector.LayoutLabels();
			AddButton("Previous", 228, new EventHandler(OnPrevious));
			AddButton("Next", 318, new EventHandler(OnNext));
			AddButton("Clean up", 408, new EventHandler(OnCleanUp));
		}

		private void AddButton(string text, int left, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.SetBounds(left, 306, 84, 26);
			button.Click += click;
			Controls.Add(button);
		}

		private void OnPrevious(object sender, EventArgs e)
		{
			_selector.Previous();
		}

		private void OnNext(object sender, EventArgs e)
		{
			_selector.Next();
		}

		private void OnCleanUp(object sender, EventArgs e)
		{
			if (Confirmation.Alert("Clean up", "Delete the selected items?") != DialogResult.OK)
				return;
			Status status = new Status();
			status.ExitOnClose = false;
			// Show is not modal, so the loop below fills the window right after it opens.
			status.Show();
			for (int i = 1; i <= 3; i++)
				status.EachFileDeleted("Deleted item " + i);
		}

		[STAThread]
		public static void Main()
		{
			Application.Run(new ExampleForm());
		}
	}
}
