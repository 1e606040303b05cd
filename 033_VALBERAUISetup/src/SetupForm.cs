using System;
using System.Windows.Forms;

using SelreFen.Application.Core;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.UI.Setup.Calibration;
using VALBERA.UI.Setup.DataProtection;
using VALBERA.UI.Setup.Services.Maintenance;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Setup
{
    /// <summary>
    /// The setup menu opened by the home screen's Setup button: one row for each setup screen.
    /// Calibration and maintenance open with the user's role.
    /// </summary>
    public class SetupForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucListItem liPersonalization;
        private ucListItem liDataProtection;
        private ucListItem liCalibrate;
        private ucListItem liMaintenance;
        private System.ComponentModel.IContainer components = null;

        public SetupForm()
        {
            this.InitializeComponent();
            this.SuspendLayout();
            this.titleBar.Title = StringsManager.GetString("Setup_Title");

            this.liPersonalization.HeadImage = ImagesManager.Setup.Personalization;
            this.liPersonalization.HeadText = StringsManager.GetString("Setup_Personalization");
            this.liDataProtection.HeadImage = ImagesManager.Setup.DataProtection;
            this.liDataProtection.HeadText = StringsManager.GetString("Data_Protection");
            this.liCalibrate.HeadImage = ImagesManager.Setup.Calibrate;
            this.liCalibrate.HeadText = StringsManager.GetString("Services_Calibration");
            this.liMaintenance.HeadImage = ImagesManager.Setup.Maintenance;
            this.liMaintenance.HeadText = StringsManager.GetString("PModuleOverRangeHistory");
            this.ResumeLayout(false);
        }

        private void liPersonalization_Tapped(object sender, EventArgs e)
        {
            using (PersonalizationForm form = new PersonalizationForm())
            {
                form.ShowDialog();
            }
        }

        private void liDataProtection_Tapped(object sender, EventArgs e)
        {
            using (DataProtectForm form = new DataProtectForm())
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// The channels work in channel calibration mode while the calibration screens are open,
        /// as they work in calibrator mode while the calibrator is (MainForm).
        /// </summary>
        private void liCalibrate_Tapped(object sender, EventArgs e)
        {
            ChannelManager.Entity.Mode = ManagerMode.ChannelCalibration;
            using (CalibrationForm form = new CalibrationForm(CalibrationRole.User))
            {
                form.ShowDialog();
            }
            ChannelManager.Entity.Mode = ManagerMode.NormalMode;
        }

        private void liMaintenance_Tapped(object sender, EventArgs e)
        {
            using (PMOverRangeModuleForm form = new PMOverRangeModuleForm(CalibrationRole.User))
            {
                form.ShowDialog();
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
            this.titleBar = new ucTitleBar();
            this.liPersonalization = new ucListItem();
            this.liDataProtection = new ucListItem();
            this.liCalibrate = new ucListItem();
            this.liMaintenance = new ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.Back;
            this.titleBar.TabIndex = 0;
            // 
            // liPersonalization
            // 
            this.liPersonalization.Location = new System.Drawing.Point(0, 120);
            this.liPersonalization.Name = "liPersonalization";
            this.liPersonalization.Size = new System.Drawing.Size(480, 80);
            this.liPersonalization.TabIndex = 1;
            this.liPersonalization.Tapped += new EventHandler(this.liPersonalization_Tapped);
            // 
            // liDataProtection
            // 
            this.liDataProtection.Location = new System.Drawing.Point(0, 200);
            this.liDataProtection.Name = "liDataProtection";
            this.liDataProtection.Size = new System.Drawing.Size(480, 80);
            this.liDataProtection.TabIndex = 2;
            this.liDataProtection.Tapped += new EventHandler(this.liDataProtection_Tapped);
            // 
            // liCalibrate
            // 
            this.liCalibrate.Location = new System.Drawing.Point(0, 280);
            this.liCalibrate.Name = "liCalibrate";
            this.liCalibrate.Size = new System.Drawing.Size(480, 80);
            this.liCalibrate.TabIndex = 3;
            this.liCalibrate.Tapped += new EventHandler(this.liCalibrate_Tapped);
            // 
            // liMaintenance
            // 
            this.liMaintenance.Location = new System.Drawing.Point(0, 360);
            this.liMaintenance.Name = "liMaintenance";
            this.liMaintenance.Size = new System.Drawing.Size(480, 80);
            this.liMaintenance.TabIndex = 4;
            this.liMaintenance.Tapped += new EventHandler(this.liMaintenance_Tapped);
            // 
            // SetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liMaintenance);
            this.Controls.Add(this.liCalibrate);
            this.Controls.Add(this.liDataProtection);
            this.Controls.Add(this.liPersonalization);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SetupForm";
            this.Text = "SetupForm";
            this.ResumeLayout(false);
        }
    }
}
