/*
 * Shows status text on a single borderless, topmost 480x800 form. Entity creates and shows that
 * form on first access and returns it afterwards; ShowMessage sets the label text, makes the form
 * visible again if hidden, and calls Refresh so the text is painted at once.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Windows.Forms;

namespace App.Updater
{
	public class Splash : ucForm
	{
		public static Splash Entity
		{
			get
			{
				if (_entity == null)
				{
					_entity = new Splash();
					_entity.Show();
				}
				return Splash._entity;
			}
		}

		private VALBERA.Windows.Forms.ucLabel lblMessage;

		private string _Message = string.Empty;

		private static Splash _entity = null;


		private System.ComponentModel.IContainer components = null;

		private Splash()
		{
			this.InitializeComponent();
			this.lblMessage.Transparent = false;
		}

		public void ShowMessage(string message)
		{
			_Message = message;
			this.lblMessage.Text = message;
			if (!this.Visible)
				this.Visible = true;
			this.Refresh();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.lblMessage = new VALBERA.Windows.Forms.ucLabel();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(0, 100);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(480, 300);
			this.lblMessage.TabIndex = 0;
			// 
			// Splash
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(480, 800);
			this.ControlBox = false;
			this.Controls.Add(this.lblMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "Splash";
			this.TopMost = true;
			this.ResumeLayout(false);

		}

		#endregion
	}
}
