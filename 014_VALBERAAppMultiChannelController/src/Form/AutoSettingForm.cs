/*
 * A settings screen for choosing manual or automatic recording on the shared multi-channel entity.
 * The constructor loads localized labels, wires the title bar's two buttons, and checks the radio
 * button that matches the current IsAuto value. The right button writes the choice back to IsAuto
 * and closes with OK. The left button closes with Cancel and changes nothing.
 */
namespace VALBERA.App.MultiChannelController.Form
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using VALBERA.Resources;
    using VALBERA.UI.Base.MutilChannel;
    using VALBERA.UI.Components;
    using VALBERA.Windows.Forms;

    public class AutoSettingForm : ucForm
    {
        #region Designer

        private MainMenu mainMenu1;
        private ucTitleBar titleBar;
        private ucRadioButton btManual;
        private ucRadioButton btAutomatic;
        private IContainer components = null;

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
            this.titleBar = new ucTitleBar();
            this.btManual = new ucRadioButton();
            this.btAutomatic = new ucRadioButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = (TitleBarStyle)4;
            this.titleBar.TabIndex = 0;
            // 
            // btManual
            // 
            this.btManual.Location = new Point(10, 125);
            this.btManual.Size = new Size(460, 70);
            this.btManual.Font = new Font("SimSun", 18F, FontStyle.Regular);
            this.btManual.Name = "btManual";
            this.btManual.TabIndex = 1;
            // 
            // btAutomatic
            // 
            this.btAutomatic.Location = new Point(10, 200);
            this.btAutomatic.Size = new Size(460, 70);
            this.btAutomatic.Font = new Font("SimSun", 18F, FontStyle.Regular);
            this.btAutomatic.Name = "btAutomatic";
            this.btAutomatic.TabIndex = 2;
            // 
            // AutoSettingForm
            // 
            this.components = new Container();
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btAutomatic);
            this.Controls.Add(this.btManual);
            this.FormBorderStyle = FormBorderStyle.None;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.ClientSize = new Size(480, 800);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.Text = "AutoSetting";
            this.ResumeLayout(false);
        }

        #endregion

        #region Constructor

        public AutoSettingForm()
        {
            InitializeComponent();

            this.titleBar.Title = StringsManager.GetString("Setup");
            this.titleBar.LeftButton.Tapped += new EventHandler(this.LeftButton_Tapped);
            this.titleBar.RightButton.Tapped += new EventHandler(this.RightButton_Tapped);

            this.btAutomatic.Text = StringsManager.GetString("MultiChannel_AutoRecord");
            this.btManual.Text = StringsManager.GetString("MultiChannel_ManualRecord");

            // Both buttons are set explicitly, so the screen opens with exactly one of them
            // checked.
            if (MultiChannelManager.Entity.IsAuto)
            {
                this.btAutomatic.Checked=true;
                this.btManual.Checked = false;
            }
            else
            {
                this.btManual.Checked = true;
                this.btAutomatic.Checked = false;
            }
        }

        #endregion

        #region 方法

        private void RightButton_Tapped(object sender, EventArgs e)
        {
            // IsAuto depends only on the manual button, so if neither button is checked, automatic
            // is saved.
            if (this.btManual.Checked)
            {
                MultiChannelManager.Entity.IsAuto = false;
            }
            else
            {
                MultiChannelManager.Entity.IsAuto = true;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            // IsAuto is left untouched here, so any selection made on screen is discarded.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        #endregion
    }
}
