/*
 * Builds the screen where an airtightness test is set up and started. The constructor creates a
 * pressure and a temperature measurement control in code, then loads the saved logger profile into
 * _loggerConfig, whose container volume and test hours the two list items display and edit through
 * numeric dialogs. Tapping the run button checks the modules, free space, file count and folders
 * in that order, saves the profile, and shows the running form modally with both channels and the
 * config. This form closes once that form returns. Exceptions raised while starting are logged by
 * stack trace and are not shown to the user.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using VALBERA.App.AirtightnessTest.UI;
using VALBERA.Module.Temperature;
using VALBERA.Module.Pressure;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.OS;
using VALBERA.Core;
using VALBERA.App.AirtightnessTest.LoggerEntity;
using VALBERA.App.Airtightness.LoggerEntity;
using SelreFen.IO.Log;


namespace VALBERA.App.AirtightnessTest.Form
{
    public partial class  AirTightnessTestConfigForm : ucForm
    {
        /// <summary>
        /// The CurrentChannel of each measurement control is validated on start and handed to the
        /// running form.
        /// </summary>
        private UI.ucAirTightnessMeasure pressureMeasure = null;
        private UI.ucAirTightnessMeasure temperatureMeasure = null;
        public AirTightnessTestConfigForm()
        {
            InitializeComponent();
            // InitializeComponent has already resumed layout, so it is suspended again here. The
            // controls added in code are then laid out once, at the ResumeLayout at the end of the
            // constructor.
            this.SuspendLayout();

            pressureMeasure = new ucAirTightnessMeasure(VALBERA.App.Airtightness.Logger.ModuleType.Pressure);
            pressureMeasure.Location = new Point(0, 280);
            // Setting Parent adds the control to this form. ltLeakTestTime ends at y=280, so the
            // pressure control occupies 280–515 and the temperature control occupies 515–740, down
            // to the run button.
            pressureMeasure.Parent = this;

            temperatureMeasure = new ucAirTightnessMeasure(VALBERA.App.Airtightness.Logger.ModuleType.Temperature);
            temperatureMeasure.Location = new Point(0, 515);
            temperatureMeasure.Parent = this;

            btnDataLoggerControl.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Run;
            btnDataLoggerControl.Tapped += new EventHandler(btnStart_Tapped);

            // This must run before the two labels below, which read _loggerConfig. Both tap
            // handlers and the running form use the same instance.
            LoggerConfig.LoadProfile(out  _loggerConfig);
            // A volume of 12.34 is displayed as "12.3m3".
            ltVolume.TailAdditionalText = _loggerConfig.AirContainerVolume.ToString("0.0") + "m3";
            ltLeakTestTime.TailAdditionalText = _loggerConfig.TotalHour + "h";
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void btnStart_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Each validation step stops the start with a popup and returns before anything is
                // saved or created. The first four steps also play the error sound.
                if (!pressureMeasure.CurrentChannel.IsOnline)
                {
                    Sound.Error();
                    VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("LeakTest_NoModuleError"), VALBERA.Resources.StringsManager.GetString("Airtightness_Test"),
                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                       return;
                }
                if (!temperatureMeasure.CurrentChannel.IsOnline)
                {
                    Sound.Error();
                    VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("Msg_TemperatureOffice"), VALBERA.Resources.StringsManager.GetString("Airtightness_Test"),
                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // An online temperature channel is still rejected when its unit is not a
                // TemperatureUnit.
                if (!(temperatureMeasure.CurrentChannel.Unit is TemperatureUnit))
                {
                    Sound.Error();
                    VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("Msg_NotTemperatureUnit"), VALBERA.Resources.StringsManager.GetString("Airtightness_Test"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // A NaN or infinite temperature reading is refused with the same message as an
                // offline module.
                if (double.IsNaN(temperatureMeasure.CurrentChannel.PV.Value) || double.IsInfinity(temperatureMeasure.CurrentChannel.PV.Value))
                {
                    Sound.Error();
                    VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("Msg_TemperatureOffice"), VALBERA.Resources.StringsManager.GetString("Airtightness_Test"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // The count stays 0 while the header folder does not exist yet;
                // CheckDataLoggerDirectory creates that folder further down.
                int count = 0;
                if (Directory.Exists(FilePath.AirTightnessHeader))
                {
                    DirectoryInfo dif = new DirectoryInfo(FilePath.AirTightnessHeader);
                    count = dif.GetFiles().Length;
                }
                UInt64 n64FreeBytesUser = 0;
                UInt64 n64TotalBytes = 0;
                UInt64 n64TotalFreeBytes = 0;

                SelreFen.OS.Native.GetDiskFreeSpaceEx(FilePath.SDCard, ref n64FreeBytesUser, ref n64TotalBytes, ref n64TotalFreeBytes);
                // Integer division turns bytes into MiB. For example, 104,857,600 free bytes is
                // exactly 100 MiB and is refused because of <=. The start is also refused once the
                // header file count reaches TestMax.
                if ((n64TotalFreeBytes / 1024 / 1024 <= 100) || (count >= VALBERA.App.Airtightness.Logger.Entity.TestMax))
                {
                    VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("LeakTest_OutOfMemory"), VALBERA.Resources.StringsManager.GetString("Airtightness_Test"),
                 MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // This runs after the space check. It makes sure the SD card is present and that
                // the data, header and image folders exist.
                if (!CheckDataLoggerDirectory())
                {
                    VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("SDCardNotExist"),
                        VALBERA.Resources.StringsManager.GetString("Airtightness_Test"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // The profile is saved before the running form is built, so edits made on this
                // screen persist even if running fails.
                VALBERA.App.Airtightness.LoggerEntity.LoggerConfig.SaveProfile(_loggerConfig);
                try
                {
                    using (AirTightnessRunnigForm runningForm = new AirTightnessRunnigForm(temperatureMeasure.CurrentChannel, pressureMeasure.CurrentChannel, _loggerConfig))
                    {
                        // The screen locker is on only while the running form is shown. The
                        // finally block turns it off again even if ShowDialog throws.
                        VALBERA.Windows.ScreenLocker.Entity.Enabled = true;
                        try
                        {
                            runningForm.ShowDialog();
                        }
                        finally
                        {
                            VALBERA.Windows.ScreenLocker.Entity.Enabled = false;
                        }
                        // Close is skipped if an exception escapes the dialog; the inner catch
                        // then only logs it.
                        Close();
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfo(typeof(AirTightnessTestConfigForm), ex.StackTrace);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(AirTightnessTestConfigForm), ex.StackTrace);
            }
        }
        /// <summary>
        /// Returns false when the SD card root is missing or when any folder creation throws. It
        /// returns true only after all three folders exist, and folders that already exist are left
        /// alone.
        /// </summary>
        private bool CheckDataLoggerDirectory()
        {
            if (!Directory.Exists(VALBERA.Core.FilePath.SDCard))
            {
                return false;
            }
            try
            {
                if (!Directory.Exists(FilePath.AirTightnessData))
                    Directory.CreateDirectory(FilePath.AirTightnessData);
                if (!Directory.Exists(FilePath.AirTightnessHeader))
                    Directory.CreateDirectory(FilePath.AirTightnessHeader);
                if (!Directory.Exists(FilePath.AirTightnessImage))
                    Directory.CreateDirectory(FilePath.AirTightnessImage);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// On OK the chosen volume goes into _loggerConfig and the label; on Cancel both stay
        /// unchanged. The file is written only by SaveProfile when a test starts.
        /// </summary>
        private void ltVolume_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox numericForm = new NewNumericBox(0, 99999, 1, null))
            {   
                numericForm.Style = TextStyle.Point;
                numericForm.Value = _loggerConfig.AirContainerVolume;
                numericForm.Title = VALBERA.Resources.StringsManager.GetString("Setting_AirTightnes_Volume");
                if (numericForm.ShowDialog() == DialogResult.OK)
                {
                    _loggerConfig.AirContainerVolume = numericForm.Value;
                    ltVolume.TailAdditionalText = (numericForm.Value.ToString("0.0") + " m3");
                }
            }  
        }

        private void ltLeakTestTime_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox numericForm = new NewNumericBox(1, 168, 0, null))
            {
                numericForm.Style = TextStyle.Int;
                numericForm.Value = _loggerConfig.TotalHour;
                numericForm.Title = VALBERA.Resources.StringsManager.GetString("LeakTest_TestTime");
                if (numericForm.ShowDialog() == DialogResult.OK)
                {
                    // The dialog value is cast to int, which drops any fraction; the Int text
                    // style is set above.
                    _loggerConfig.TotalHour = (int)numericForm.Value;
                    ltLeakTestTime.TailAdditionalText = (_loggerConfig.TotalHour.ToString() + " h");
                }
            }
        }
    }
}
