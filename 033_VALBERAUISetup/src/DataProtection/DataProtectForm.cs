/*
 * Builds the data-protection settings screen. It shows one switch per protected application, loads
 * each switch from AuthorityManager, writes each change straight back, and offers a dialog for
 * changing the protection password. The constructor must run InitializeComponent first, because
 * that creates the controls and wires their handlers. It then localizes the rows and stacks the
 * visible ones 70 pixels apart from Top 190, so hidden applications leave no gaps.
 */
using VALBERA.Core;
using VALBERA.Core.Settings;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SelreFen.IO.Log;

namespace VALBERA.UI.Setup.DataProtection {
    public class DataProtectForm : ucForm {

        private ucTitleBar titleBar;
        private ucListItem liPassword;
        private ucLabelSwitch liSensorLibraryEnable;
        private ucListItem liMaintenanceEnable;
        private ucListItem liCorrectEnable;
        private ucLabelSwitch liDataloggerEnable;
        private ucLabelSwitch liTaskEnable;
        private ucLabelSwitch liLeakTestEnable;
        private ucLabelSwitch liPressureSafetyValveEnable;
        private IContainer components = null;

        public DataProtectForm() {
            InitializeComponent();

            titleBar.Title = StringsManager.GetString("Data_Protection");
            titleBar.Style = TitleBarStyle.ReturnTitle;
            liSensorLibraryEnable.LocalizableHeadTextKeyword = "Sensor_SensorLib";
            liMaintenanceEnable.LocalizableHeadTextKeyword = "Servcies_Maintenance";
            liCorrectEnable.LocalizableHeadTextKeyword = "Services_Calibration";
            liDataloggerEnable.LocalizableHeadTextKeyword = "DataLogger";
            liTaskEnable.LocalizableHeadTextKeyword = "TaskRecord";
            liPressureSafetyValveEnable.LocalizableHeadTextKeyword = "SafetyValveTest";
            liLeakTestEnable.LocalizableHeadTextKeyword = "LeakTest";
            liPassword.ItemStyle = ListItemStyle.Password;
            liMaintenanceEnable.TailText = StringsManager.GetString("Enable");
            liCorrectEnable.TailText = StringsManager.GetString("Enable");
            liSensorLibraryEnable.SwitchOn = AuthorityManager.EnabledSensorDataSecurity;
            liDataloggerEnable.SwitchOn = AuthorityManager.EnabledBlockDataSecurity;
            liTaskEnable.SwitchOn = AuthorityManager.EnabledTaskDataSecurity;
            liLeakTestEnable.SwitchOn = AuthorityManager.EnabledLeakTestSecurity;
            liPressureSafetyValveEnable.SwitchOn = AuthorityManager.EnabledPessureSafetyValveSecurity;

            // Counts the rows placed so far. Each row's Top is 190 + count * 70, and the count
            // grows only when that row is visible. For example, if the sensor library row is
            // hidden and the datalogger row is shown, the datalogger row lands at 190 and the task
            // row at 260.
            int appsDeltaY = 0;

            // The sensor library row keeps the Top of 190 it was given in InitializeComponent, so
            // here only its visibility feeds the count.
            liSensorLibraryEnable.Visible = ApplicationsConfig.SensorLibraryEnable;
            appsDeltaY += ApplicationsConfig.SensorLibraryEnable ? 1 : 0;

            liDataloggerEnable.Visible = ApplicationsConfig.DataLoggerEnable;
            liDataloggerEnable.Top = 190 + (appsDeltaY * 70);
            appsDeltaY += ApplicationsConfig.DataLoggerEnable ? 1 : 0;

            liTaskEnable.Visible = ApplicationsConfig.TaskEnable;
            liTaskEnable.Top = 190 + (appsDeltaY * 70);
            appsDeltaY += ApplicationsConfig.TaskEnable ? 1 : 0;

            liLeakTestEnable.Visible = ApplicationsConfig.GetAppVisible("VALBERA.App.LeakTest");
            liLeakTestEnable.Top = 190 + (appsDeltaY * 70);
            appsDeltaY += ApplicationsConfig.GetAppVisible("VALBERA.App.LeakTest") ? 1 : 0;


            liPressureSafetyValveEnable.Visible = ApplicationsConfig.GetAppVisible("VALBERA.App.PSVTest");
            liPressureSafetyValveEnable.Top = 190 + (appsDeltaY * 70);
            appsDeltaY += ApplicationsConfig.GetAppVisible("VALBERA.App.PSVTest") ? 1 : 0;

            // The maintenance and calibration rows are never hidden and always follow the
            // application rows. The post-increment gives the calibration row the next slot. With
            // all five application rows visible, the count is 5, so maintenance sits at 540 and
            // calibration at 610.
            liMaintenanceEnable.Top = 190 + (appsDeltaY++ * 70);
            liCorrectEnable.Top = 190 + (appsDeltaY * 70);
        }

        /// <summary>
        /// Each switch handler copies the new switch state into the matching AuthorityManager flag
        /// as soon as it changes, with no confirmation step.
        /// </summary>
        private void liSensorLibraryEnable_OnOptionsSelectedChanged(object sender, EventArgs e) {
            AuthorityManager.EnabledSensorDataSecurity = liSensorLibraryEnable.SwitchOn;
        }

        private void liPassword_Tapped(object sender, EventArgs e) {
            // The using block disposes the dialog on every path. The stored password changes only
            // when the dialog returns OK, and it is set to the value GetPasswordMD5 returns for
            // the new password. Cancelling leaves the stored password as it was.
            using (ModifyPasswordForm f = new ModifyPasswordForm()) {
                if (f.ShowDialog() == DialogResult.OK) {
                    LogHelper.WriteDebug(typeof(DataProtectForm), "Data protection password modified");
                    AuthorityManager.SetAuthorityDataPassword(AuthorityManager.GetPasswordMD5(f.NewPassword));
                }
            }
        }

        private void liDataloggerEnable_OnOptionsSelectedChanged(object sender, EventArgs e) {
            AuthorityManager.EnabledBlockDataSecurity = liDataloggerEnable.SwitchOn;
        }

        private void liTaskEnable_OnOptionsSelectedChanged(object sender, EventArgs e) {
            AuthorityManager.EnabledTaskDataSecurity = liTaskEnable.SwitchOn;
        }

        private void liLeakTestEnable_OnOptionsSelectedChanged(object sender, EventArgs e) {
            AuthorityManager.EnabledLeakTestSecurity = liLeakTestEnable.SwitchOn;
        }

        private void liPressureSafetyValveEnable_OnOptionsSelectedChanged(object sender, EventArgs e) {
            AuthorityManager.EnabledPessureSafetyValveSecurity = liPressureSafetyValveEnable.SwitchOn;
        }

        /// <summary>
        /// Disposes the components container only on an explicit dispose, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(Boolean disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every row at a fixed 480 by 70 size and subscribes the tap and switch handlers.
        /// The Top set here for the datalogger row and every row after it is replaced by the
        /// constructor's stacking. Changing the row order therefore means editing the constructor
        /// as well.
        /// </summary>
        private void InitializeComponent() {
            titleBar = new ucTitleBar();
            liPassword = new ucListItem();
            liSensorLibraryEnable = new ucLabelSwitch();
            liMaintenanceEnable = new ucListItem();
            liCorrectEnable = new ucListItem();
            liDataloggerEnable = new ucLabelSwitch();
            liTaskEnable = new ucLabelSwitch();
            liLeakTestEnable = new ucLabelSwitch();
            liPressureSafetyValveEnable = new ucLabelSwitch();
            SuspendLayout();
            //
            // titleBar
            //
            titleBar.Size = new System.Drawing.Size(480, 70);
            titleBar.Location = new System.Drawing.Point(0, 50);
            //
            // liPassword
            //
            liPassword.Size = new System.Drawing.Size(480, 70);
            liPassword.Location = new System.Drawing.Point(0, 120);
            liPassword.LocalizableHeadTextKeyword = "ModifyPassword";
            liPassword.Tapped += liPassword_Tapped;
            //
            // liSensorLibraryEnable
            //
            liSensorLibraryEnable.Size = new System.Drawing.Size(480, 70);
            liSensorLibraryEnable.Location = new System.Drawing.Point(0, 190);
            liSensorLibraryEnable.OnOptionsSelectedChanged += liSensorLibraryEnable_OnOptionsSelectedChanged;
            liSensorLibraryEnable._Colon = null;
            liSensorLibraryEnable.OptionsPaddingLeft = 240;
            liSensorLibraryEnable.HeadTextAlignment = Alignment.MiddleLeft;
            //
            // liMaintenanceEnable
            //
            liMaintenanceEnable.Size = new System.Drawing.Size(480, 70);
            liMaintenanceEnable.Location = new System.Drawing.Point(0, 400);
            liMaintenanceEnable.ItemStyle = ListItemStyle.Switch;
            // 
            // liCorrectEnable
            // 
            liCorrectEnable.Size = new System.Drawing.Size(480, 70);
            liCorrectEnable.Location = new System.Drawing.Point(0, 470);
            liCorrectEnable.ItemStyle = ListItemStyle.Switch;
            //
            // liDataloggerEnable
            //
            liDataloggerEnable.Size = new System.Drawing.Size(480, 70);
            liDataloggerEnable.Location = new System.Drawing.Point(0, 260);
            liDataloggerEnable.OnOptionsSelectedChanged += liDataloggerEnable_OnOptionsSelectedChanged;
            liDataloggerEnable._Colon = null;
            liDataloggerEnable.OptionsPaddingLeft = 240;
            liDataloggerEnable.HeadTextAlignment = Alignment.MiddleLeft;
            //
            // liTaskEnable
            //
            liTaskEnable.Size = new System.Drawing.Size(480, 70);
            liTaskEnable.Location = new System.Drawing.Point(0, 330);
            liTaskEnable.OnOptionsSelectedChanged += liTaskEnable_OnOptionsSelectedChanged;
            liTaskEnable._Colon = null;
            liTaskEnable.OptionsPaddingLeft = 240;
            liTaskEnable.HeadTextAlignment = Alignment.MiddleLeft;
            //
            // LeakTest
            //
            liLeakTestEnable.Size = new System.Drawing.Size(480, 70);
            liLeakTestEnable.Location = new System.Drawing.Point(0, 330);
            liLeakTestEnable.OnOptionsSelectedChanged += liLeakTestEnable_OnOptionsSelectedChanged;
            liLeakTestEnable._Colon = null;
            liLeakTestEnable.OptionsPaddingLeft = 240;
            liLeakTestEnable.HeadTextAlignment = Alignment.MiddleLeft;
            // 
            // PressureSafetyValveTest
            // 
            liPressureSafetyValveEnable.Size = new System.Drawing.Size(480, 70);
            liPressureSafetyValveEnable.Location = new System.Drawing.Point(0, 330);
            liPressureSafetyValveEnable.OnOptionsSelectedChanged += liPressureSafetyValveEnable_OnOptionsSelectedChanged;
            liPressureSafetyValveEnable._Colon = null;
            liPressureSafetyValveEnable.OptionsPaddingLeft = 240;
            liPressureSafetyValveEnable.HeadTextAlignment = Alignment.MiddleLeft;
            //
            // DataProtectForm
            //
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScroll = true;
            ClientSize = new System.Drawing.Size(480, 800);
            FormBorderStyle = FormBorderStyle.None;
            Controls.Add(titleBar);
            Controls.Add(liPassword);
            Controls.Add(liSensorLibraryEnable);
            Controls.Add(liMaintenanceEnable);
            Controls.Add(liCorrectEnable);
            Controls.Add(liDataloggerEnable);
            Controls.Add(liTaskEnable);
            Controls.Add(liPressureSafetyValveEnable);
            Controls.Add(liLeakTestEnable);
            Name = "DataProtectForm";
            Text = "DataProtectForm";
            ResumeLayout(false);
        }
    }
}
