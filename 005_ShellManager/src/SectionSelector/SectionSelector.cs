using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace SectionSelector
{
	/// <summary>
	/// A sidebar control that lets the user choose sections and shows
	/// selection images for system look and feel.
	///
	/// Also has event delegates defined that are triggered upon 
	/// a user change in selection.  The delegates say whethered the user is 
	/// at the first page, last page, or middle selection
	/// </summary>

	public class SectionSelector : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;

		// Public array of sections
		public Section[] Sections;
		private System.Windows.Forms.ImageList images;

		// Set to selected section
		private Section _current;

		// Event deference points to completion events
		event EventHandler _last;
		event EventHandler _first;
		event EventHandler _step;

		// Control properties
		int _SectionHeight;
		int _SectionWidth;
		public System.Windows.Forms.Control DockPanel;
		
		/// <summary>
		/// Last, First and Step are raised only by Redraw. They pass null EventArgs, so handlers
		/// must not use e.
		/// </summary>
		public event System.EventHandler Last 
		{ 
			add 
			{
				_last += value; 
			}
			remove 
			{ 
				_last -= value;
			}
		}
		public event System.EventHandler First 
		{ 
			add 
			{
				_first += value; 
			}
			remove 
			{ 
				_first -= value;
			}
		}
		public event System.EventHandler Step 
		{ 
			add 
			{
				_step += value; 
			}
			remove 
			{ 
				_step -= value;
			}
		}

		protected void OnFirst( ) 
		{
			// Invokes the delegates. 
			if (_first != null)
				_first (this, null);
		}
		protected void OnLast( ) 
		{
			// Invokes the delegates. 
			if (_last != null)
				_last (this, null);
		}
		protected void OnStep( ) 
		{
			// Invokes the delegates. 
			if (_step != null)
				_step (this, null);
		}

		public virtual int SectionHeight 
		{
			get 
			{
				return _SectionHeight;
			}
			set 
			{
				_SectionHeight = value;
			}
		}

		public virtual int SectionWidth 
		{
			get 
			{
				return _SectionWidth;
			}
			set 
			{
				_SectionWidth = value;
			}
		}

		// Used for section selection click event
		Hashtable _labels = new Hashtable();

		/// <summary>
		/// Constructor, initializes components
		/// </summary>

		public SectionSelector()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Layouts the labels that the user clicks for each section
		/// </summary>

		public void LayoutLabels () 
		{
			// Starts at 1, so the first label sits one SectionHeight below the top. With height
			// 27, labels go at 27, 54, 81.
			int i=1;

			// Sections must be set and non-empty before this call, because Redraw(Sections[0])
			// below indexes it.
			foreach ( Section s in Sections ) 
			{
				Label l = new Label ();
				l.Text         = "   " + s.Description;
				l.Parent       = this;
				l.Height       = SectionHeight;
				l.Width        = SectionWidth;
				l.Left         = 0;
				l.Top          = ( i++ * SectionHeight );
				l.Click       += new System.EventHandler (label_Click);
				l.ForeColor    = Color.White;
				l.ImageList    = images;
				// Image 0 is the unselected look and image 1 the selected look; Redraw switches
				// between them.
				l.ImageIndex   = 0;
				l.TextAlign    = System.Drawing.ContentAlignment.MiddleLeft;

				// Maps each label to its section. label_Click and Redraw look sections up here.
				_labels[l] = s;
			}
			Redraw (Sections[0]);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SectionSelector));
			this.images = new System.Windows.Forms.ImageList(this.components);
			// 
			// images
			// 
			this.images.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.images.ImageSize = new System.Drawing.Size(188, 27);
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// SectionSelector
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(52)), ((System.Byte)(101)), ((System.Byte)(153)));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Name = "SectionSelector";
			this.Size = new System.Drawing.Size(224, 184);
		}
		#endregion

		private void label_Click (object sender, System.EventArgs e) 
		{
			Section s = _labels[sender] as Section;
			Redraw (s);
		}

		/// <summary>
		/// Redraws a control based on a section passed in.  This is public.
		/// Raises the First event for the first section, the Last event
		/// for the last section, or the Step event for any other section.
		///
		/// This controls naviation to a new section
		/// </summary>

		public void Redraw (Section s) 
		{
			// Hides every panel first, so only the chosen one stays visible.
			foreach ( Section sect in Sections )
				sect.Panel.Visible = false;

			// Select the current item in the gui
			foreach ( Label l in _labels.Keys)	
			{
				l.ImageIndex = ( _labels[l] as Section == s ? 1 : 0 ) ;
			}

			// Redraw another panel
			s.Panel.Parent = DockPanel;
			s.Panel.Visible = true;
			
			// Set current
			_current = s;

			// Determine which event to trigger
			if ( Sections[0] == s ) 
			{
				OnFirst ();
			}
			else if ( Sections[Sections.Length-1] == s ) 
			{
				OnLast ();
			}
			else OnStep ();	
		}

		/// <summary>
		/// Increase selected secion up a notch
		/// </summary>

		public void Next() 
		{
			// Stops before the last index, so Next on the last section does nothing. It also does
			// nothing when _current is not in Sections.
			for ( int i=0;i<Sections.Length-1; i++ )
				if ( Sections[i] == _current ) {
					Redraw (Sections[i+1]);
					break;
				}

		}

		/// <summary>
		/// Decrease selected section down a notch
		/// </summary>

		public void Previous() 
		{

			// Starts at 1, so Previous on the first section does nothing.
			for ( int i=1; i< Sections.Length; i++ ) 
				if ( Sections[i] == _current ) {
					Redraw (Sections[i-1]);
					break;
				}
		}
	}
}
