/*
 * Modal confirmation dialog whose two picture boxes act as buttons. A click sets DialogResult to
 * OK or Cancel and closes the form. Alert builds the dialog, shows it with the given caption and
 * message, and returns that result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace ShellManager
{
	/// <summary>
	/// Confirmation dialog with OK and Cancel images.
	/// </summary>
	public class Confirmation : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shows the message text that Alert sets.
		/// </summary>
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.PictureBox pictureOK;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Confirmation()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Confirmation));
			this.label1 = new System.Windows.Forms.Label();
			this.pictureOK = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(408, 40);
			this.label1.TabIndex = 0;
			this.label1.Text = "label1";
			// 
			// pictureOK
			// 
			this.pictureOK.Image = ((System.Drawing.Image)(resources.GetObject("pictureOK.Image")));
			this.pictureOK.Location = new System.Drawing.Point(240, 56);
			this.pictureOK.Name = "pictureOK";
			this.pictureOK.Size = new System.Drawing.Size(72, 24);
			this.pictureOK.TabIndex = 1;
			this.pictureOK.TabStop = false;
			this.pictureOK.Click += new System.EventHandler(this.pictureOK_Click);
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(304, 56);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(104, 24);
			this.pictureBox2.TabIndex = 1;
			this.pictureBox2.TabStop = false;
			this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
			// 
			// Confirmation
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(424, 86);
			this.ControlBox = false;
			this.Controls.Add(this.pictureOK);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox2);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Confirmation";
			this.ShowInTaskbar = false;
			this.Text = "Confirmation";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion

		private void pictureOK_Click(object sender, System.EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}

		private void pictureBox2_Click(object sender, System.EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Returns OK for the left picture and Cancel for the right one. The title bar has no close
		/// box, so those two pictures are the usual way to answer.
		/// </summary>
		public static System.Windows.Forms.DialogResult Alert(string caption, string message)
		{
			Confirmation dlg = new Confirmation();
			dlg.Text = caption;
			dlg.label1.Text = message;
			dlg.ShowDialog();
			// A closed modal form is not disposed by itself.
			dlg.Dispose();
			return(dlg.DialogResult);
		}
	}
}
