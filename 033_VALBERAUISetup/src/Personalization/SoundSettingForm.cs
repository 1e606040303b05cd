/*
 * Shows and edits the device's sound settings. Five switches mirror beep-enable flags in
 * SystemSettings, and a progress bar with down and up buttons controls the wave-out volume as a
 * percentage. Switch and volume changes are written through at once from their event handlers, so
 * there is no separate save step. Leaving through the title bar's back button detaches the volume
 * handler before returning OK, and closing copies the current wave-out volume into the audio
 * register.
 */
using System;
using System.Windows.Forms;
using VALBERA.Core.Platform;
using VALBERA.Core.Settings;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Setup.Personalization
{
    #region Declaration
    public partial class SoundSettingForm : ucForm
    {
        #region Construction
        public SoundSettingForm()
        {
            InitializeComponent();

            titleBar.Title = StringsManager.GetString("Sound");
            // With DialogResult None the back button no longer sets a result by itself, and
            // LeftButton_Tapped decides when to return OK.
            titleBar.LeftButton.DialogResult = DialogResult.None;
            titleBar.LeftButton.Tapped += LeftButton_Tapped;

            SuspendLayout();

            liVolume.BackColor = ThemesManager.Theme.ListDarkBackClr;
            liSound.BackColor = ThemesManager.Theme.ListDarkBackClr;

            #region OpsitonsLabels
            // Each switch starts from its stored flag, and its changed handler below writes that
            // same flag back, so switch and setting stay paired.
            lbTouchSound.SwitchOn = SystemSettings.TouchBeepEnable;
            lbPromptSound.SwitchOn = SystemSettings.PromptBeepEnable;
            lbStableSound.SwitchOn = SystemSettings.StableBeepEnable;
            lbOverRangeSound.SwitchOn = SystemSettings.OverRangeBeepEnable;
            lbSnapshotSound.SwitchOn = SystemSettings.CameraBeepEnable;
            #endregion

            #region Progressbar
            btnDown.Image = ImagesManager.Setup.VolumeDown;
            btnUp.Image = ImagesManager.Setup.VolumeUp;

            progressBar.CanProgressBarClick = true;
            progressBar.DisplayFormat = DisplayFormat.RealTimePercentage;
            // The handler is attached after the initial Value is loaded, so showing the current
            // volume does not write it back to the device.
            progressBar.Value = Multimedia.GetWaveOutVolumePercent();
            progressBar.ProgressBarValueChanged += progressBar_ProgressBarValueChanged;
            ResumeLayout(false);
            #endregion
        }
        #endregion

        #region overrides function
        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            // Detaching first means no further bar changes reach the device while the form is
            // being dismissed.
            progressBar.ProgressBarValueChanged -= progressBar_ProgressBarValueChanged;
            DialogResult = DialogResult.OK;
        }
        private void progressBar_ProgressBarValueChanged(float value)
        {
            // The float is truncated, so 57.8 sets 57 percent.
            Multimedia.SetWaveOutVolumePercent((uint)value);
        }

        private void btnUp_Tapped(object sender, EventArgs e)
        {
            // Steps are 5 percent: from 95 one tap gives 100, after which taps return early.
            if (progressBar.Value >= 100) return;

            progressBar.Value += 5;
        }

        private void btnDown_Tapped(object sender, EventArgs e)
        {
            if (progressBar.Value <= 0) return;

            progressBar.Value -= 5;
        }

        private void lbTouchSound_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            SystemSettings.TouchBeepEnable = lbTouchSound.SwitchOn;
        }

        private void lbPromptSound_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            SystemSettings.PromptBeepEnable = lbPromptSound.SwitchOn;
        }

        private void lbOverRangeSound_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            SystemSettings.OverRangeBeepEnable = lbOverRangeSound.SwitchOn;
        }

        private void lbSnapshotSound_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            SystemSettings.CameraBeepEnable = lbSnapshotSound.SwitchOn;
        }

        private void lbStableSound_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            SystemSettings.StableBeepEnable = lbStableSound.SwitchOn;
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Reads the live volume back and stores it in the audio register before the base
            // closing logic runs.
            Multimedia.SetAudioRegister((uint)Multimedia.GetWaveOutVolume());
            base.OnClosing(e);
        }

        #endregion
    }
    #endregion
}
