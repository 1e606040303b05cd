using System;
using System.Windows.Forms;

using VALBERA.Core.Power;
using VALBERA.Core.Settings;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.PowerMgr
{
    /// <summary>
    /// Power manager settings: the backlight-off, sleep and power-off timeouts, each one of the
    /// options in SystemSettings. As with the remote commands, sleep needs the backlight timeout,
    /// and power-off needs both, to be on.
    /// </summary>
    public class PowerManagerForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucListItem liBacklight;
        private ucListItem liSleep;
        private ucListItem liPowerOff;
        private System.ComponentModel.IContainer components = null;

        public PowerManagerForm()
        {
            this.InitializeComponent();
            this.SuspendLayout();
            this.titleBar.Title = StringsManager.GetString("PowerMgr_Title");
            this.liBacklight.HeadText = StringsManager.GetString("PowerMgr_Backlight");
            this.liSleep.HeadText = StringsManager.GetString("PowerMgr_Sleep");
            this.liPowerOff.HeadText = StringsManager.GetString("PowerMgr_AutoPowerOff");
            this.RefreshItems();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 0 s is off; other timeouts show in seconds below a minute and in minutes above.
        /// </summary>
        private static string OptionText(int seconds)
        {
            if (seconds == 0) return StringsManager.GetString("Off");
            return seconds < 60 ? string.Format("{0} s", seconds) : string.Format("{0} min", seconds / 60);
        }

        private static string[] OptionTexts(int[] options)
        {
            return Array.ConvertAll(options, OptionText);
        }

        private void RefreshItems()
        {
            this.liBacklight.TailText = OptionText(SystemSettings.BacklightOffTimeoutOptions[SystemSettings.AutoBacklightOffOption]);
            this.liSleep.TailText = OptionText(SystemSettings.AutoSleepTimeoutOptions[SystemSettings.AutoSleepOption]);
            this.liPowerOff.TailText = OptionText(SystemSettings.PowerOffTimeoutOptions[SystemSettings.PowerOffOption]);
            this.liSleep.Enabled = SystemSettings.AutoBacklightOffOption != 0;
            this.liPowerOff.Enabled = SystemSettings.AutoBacklightOffOption != 0 && SystemSettings.AutoSleepOption != 0;
        }

        /// <summary>
        /// Shows the options with the current one selected; returns the chosen index, or -1 when
        /// cancelled.
        /// </summary>
        private static int SelectOption(string title, int[] options, int current)
        {
            using (RadioListForm form = new RadioListForm(title, OptionTexts(options), current))
            {
                return form.ShowDialog() == DialogResult.OK ? form.SelectedIndex : -1;
            }
        }

        private void liBacklight_Tapped(object sender, EventArgs e)
        {
            int index = SelectOption(this.liBacklight.HeadText, SystemSettings.BacklightOffTimeoutOptions, SystemSettings.AutoBacklightOffOption);
            if (index < 0) return;
            SystemSettings.AutoBacklightOffOption = index;
            // Restarts the standby countdown so the new timeout counts from now.
            PowerManager.ResetStandByTimeout(false);
            this.RefreshItems();
        }

        private void liSleep_Tapped(object sender, EventArgs e)
        {
            int index = SelectOption(this.liSleep.HeadText, SystemSettings.AutoSleepTimeoutOptions, SystemSettings.AutoSleepOption);
            if (index < 0) return;
            SystemSettings.AutoSleepOption = index;
            PowerManager.ResetStandByTimeout(false);
            this.RefreshItems();
        }

        private void liPowerOff_Tapped(object sender, EventArgs e)
        {
            int index = SelectOption(this.liPowerOff.HeadText, SystemSettings.PowerOffTimeoutOptions, SystemSettings.PowerOffOption);
            if (index < 0) return;
            SystemSettings.PowerOffOption = index;
            PowerManager.ResetStandByTimeout(false);
            this.RefreshItems();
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
            this.titleBar = new ucTitleBar();
            this.liBacklight = new ucListItem();
            this.liSleep = new ucListItem();
            this.liPowerOff = new ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.Back;
            this.titleBar.TabIndex = 0;
            // 
            // liBacklight
            // 
            this.liBacklight.Location = new System.Drawing.Point(0, 120);
            this.liBacklight.Name = "liBacklight";
            this.liBacklight.Size = new System.Drawing.Size(480, 80);
            this.liBacklight.TabIndex = 1;
            this.liBacklight.Tapped += new EventHandler(this.liBacklight_Tapped);
            // 
            // liSleep
            // 
            this.liSleep.Location = new System.Drawing.Point(0, 200);
            this.liSleep.Name = "liSleep";
            this.liSleep.Size = new System.Drawing.Size(480, 80);
            this.liSleep.TabIndex = 2;
            this.liSleep.Tapped += new EventHandler(this.liSleep_Tapped);
            // 
            // liPowerOff
            // 
            this.liPowerOff.Location = new System.Drawing.Point(0, 280);
            this.liPowerOff.Name = "liPowerOff";
            this.liPowerOff.Size = new System.Drawing.Size(480, 80);
            this.liPowerOff.TabIndex = 3;
            this.liPowerOff.Tapped += new EventHandler(this.liPowerOff_Tapped);
            // 
            // PowerManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liPowerOff);
            this.Controls.Add(this.liSleep);
            this.Controls.Add(this.liBacklight);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "PowerManagerForm";
            this.Text = "PowerManagerForm";
            this.ResumeLayout(false);
        }
    }
}
