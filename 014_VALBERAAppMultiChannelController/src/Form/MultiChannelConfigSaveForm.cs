using System;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

namespace VALBERA.App.MultiChannelController.Form
{
    /// <summary>
    /// Asks for the name a multi-channel configuration is saved under. It closes with OK once a
    /// name is entered, or with Cancel.
    /// </summary>
    public class MultiChannelConfigSaveForm : ucForm
    {
        private string _configName;

        /// <summary>
        /// The name entered; null until one is confirmed on the keypad.
        /// </summary>
        public string ConfigName
        {
            get { return _configName; }
        }

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private ucListItem lblName;
        private System.ComponentModel.IContainer components = null;

        public MultiChannelConfigSaveForm()
        {
            InitializeComponent();

            this.SuspendLayout();
            titleBar.Title = StringsManager.GetString("Save");
            lblName.Text = StringsManager.GetString("Name");
            lblName.HeadImage = ImagesManager.General.Star;
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.CancelOK;
            titleBar.LeftButton.Image = ImagesManager.General.Cancel;
            titleBar.RightButton.Image = ImagesManager.General.Ok;
            // The right button checks the name before the form closes.
            titleBar.RightButton.DialogResult = DialogResult.None;
            titleBar.RightButton.Tapped += new EventHandler(RightButton_Tapped);
            titleBar.IsShowHome = false;
            this.ResumeLayout(false);
        }

        void RightButton_Tapped(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ConfigName))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NameCannotBeEmpty"),
                    StringsManager.GetString("Title_MultiChannelController"), MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            else
                this.DialogResult = DialogResult.OK;
        }

        private void lblName_Tapped(object sender, EventArgs e)
        {
            using (VALBERA.UI.Components.KeypadBox box = new VALBERA.UI.Components.KeypadBox())
            {
                box.Title = lblName.Text;
                box.PadText = lblName.TailText;
                box.MaxLength = 20;
                if (box.ShowDialog() == DialogResult.OK)
                {
                    _configName = box.PadText;
                    lblName.TailText = _configName;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.lblName = new ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            // 
            // lblName
            // 
            this.lblName.HeadImageVisible = true;
            this.lblName.HeadText = "Name";
            this.lblName.LocalizableHeadTextKeyword = "Name";
            this.lblName.Location = new System.Drawing.Point(0, 125);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(480, 70);
            this.lblName.TabIndex = 1;
            this.lblName.Tapped += new EventHandler(lblName_Tapped);
            // 
            // MultiChannelConfigSaveForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.lblName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MultiChannelConfigSaveForm";
            this.ResumeLayout(false);
        }
    }
}
