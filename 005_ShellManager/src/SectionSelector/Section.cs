using System.Windows.Forms;

namespace SectionSelector
{
	/// <summary>
	/// Represents a section class that has a panel and some description.
	/// </summary>
	public class Section
	{
		public Control Panel;			// Panel to redraw
		public string Description;		// Description is what user sees
		/// <summary>
		/// Not set by the constructor, so it starts false.
		/// </summary>
		public bool Selected;			// Is it current?	

		public Section( Control panel, string description )
		{
			Panel = panel;
			Description = description;
		}
	}
}
