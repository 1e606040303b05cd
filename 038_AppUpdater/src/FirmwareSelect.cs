using System;
using System.IO;
using System.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace App.Updater
{
	/// <summary>
	/// Lets the user pick one of several firmware packages of a module. SelectedItem stays empty
	/// when the dialog is left with the back button.
	/// </summary>
	public class FirmwareSelect : ucForm
	{
		private VALBERA.UI.Components.ucTitleBar titleBar;

		private string _SelectedItem = string.Empty;

		/// <summary>
		/// The full path of the chosen package, or empty.
		/// </summary>
		public string SelectedItem
		{
			get { return _SelectedItem; }
		}

		/// <summary>
		/// One button per package file, named by the file, 80 pixels high below the title bar.
		/// </summary>
		public FirmwareSelect(string[] files)
		{
			this.InitializeComponent();
			this.SuspendLayout();
			this.titleBar.Style = TitleBarStyle.Back;
			this.titleBar.LeftButton.Tapped += new EventHandler(this.btnBack_Tapped);

			for (int i = 0; i < files.Length; i++)
			{
				ucButton button = new ucButton();
				button.Location = new System.Drawing.Point(20, 90 + i * 90);
				button.Size = new System.Drawing.Size(440, 80);
				button.Text = Path.GetFileName(files[i]);
				button.BindingObject = files[i];
				button.Tapped += new EventHandler(this.btnFile_Tapped);
				this.Controls.Add(button);
			}
			this.ResumeLayout(false);
		}

		public void setTitle(string title)
		{
			this.titleBar.Title = title;
		}

		private void btnFile_Tapped(object sender, EventArgs e)
		{
			this._SelectedItem = (string)((ucButton)sender).BindingObject;
			this.DialogResult = DialogResult.OK;
		}

		private void btnBack_Tapped(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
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

		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.titleBar = new VALBERA.UI.Components.ucTitleBar();
			this.SuspendLayout();
			//
			// titleBar
			//
			this.titleBar.Location = new System.Drawing.Point(0, 0);
			this.titleBar.Name = "titleBar";
			this.titleBar.Size = new System.Drawing.Size(480, 70);
			this.titleBar.TabIndex = 0;
			this.titleBar.Title = "";
			// 
			// FirmwareSelect
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(480, 800);
			this.ControlBox = false;
			this.Controls.Add(this.titleBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FirmwareSelect";
			this.Text = " ";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
