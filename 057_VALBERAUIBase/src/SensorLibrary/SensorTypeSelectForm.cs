/*
 * Shows a list of temperature-sensor categories, and tapping one opens a modal SensorMgrForm for
 * the matching SensorsCheck value, titled with the localized category name. Every category handler
 * goes through OpenSensorMgrForm, which passes the read-only flag from the constructor on to the
 * child form. When the child dialog returns OK, this form sets its own DialogResult to OK, so
 * whoever opened it learns that the sensor step finished. Any other result leaves the list open.
 * The left title-bar button is given no dialog result of its own, so a tap on it ends up in
 * LeftButton_Tapped.
 */
using System;
using System.Text;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using SelreFen.SensorLib;

namespace VALBERA.UI.Base.SensorLibrary
{
    public class SensorTypeSelectForm : ucForm
    {
        private VALBERA.UI.Components.ucTitleBar titleBar;
        private ucListItem liITS90;
        private ucListItem liCVD;
        private ucListItem liRTD;
        private ucListItem liTC;
        private ucListItem liSysTC;
        private ucListItem liSysRTD;
        private ucListItem liCustomTC;

        public TemperatureSensorInfo Selected;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Passed unchanged to each SensorMgrForm opened from this list; nothing else in this form
        /// reads it.
        /// </summary>
        private bool isReadOnly = false;
        public SensorTypeSelectForm(bool IsReadOnly)
        {
            InitializeComponent();
            this.isReadOnly = IsReadOnly;

            // With no dialog result on the button, a tap runs LeftButton_Tapped rather than
            // closing the form with a result; the button shows the Home image while the title
            // bar's own home indicator is switched off.
            titleBar.LeftButton.DialogResult = DialogResult.None;
            titleBar.LeftButton.Image = VALBERA.Resources.ImagesManager.General.Home;
            titleBar.LeftButton.Tapped += new EventHandler(LeftButton_Tapped);
            titleBar.IsShowHome = false;
            //系统RTD,系统TC暂不支持
            liSysRTD.Visible = liSysTC.Visible = false;
        }

        void LeftButton_Tapped(object sender, EventArgs e)
        {
            // Leaves the result at None, so a tap on the left button does not report a selection.
            this.DialogResult = DialogResult.None;
        }

        private void liITS90_Tapped(object sender, EventArgs e)
        {
            OpenSensorMgrForm(SensorsCheck.SPRTs, VALBERA.Resources.StringsManager.GetString("Sensor_SPRT"));
        }
        private void liCVD_Tapped(object sender, EventArgs e)
        {
            OpenSensorMgrForm(SensorsCheck.CVDs, VALBERA.Resources.StringsManager.GetString("Sensor_CVD"));
        }

        private void liRTD_Tapped(object sender, EventArgs e)
        {
            OpenSensorMgrForm(SensorsCheck.RTDs, VALBERA.Resources.StringsManager.GetString("Sensor_RTD"));
        }

        private void liTC_Tapped(object sender, EventArgs e)
        {
            OpenSensorMgrForm(SensorsCheck.StandardTCs, VALBERA.Resources.StringsManager.GetString("Sensor_StandardTC"));
        }

        private void liCustomTC_Tapped(object sender, EventArgs e)
        {
            OpenSensorMgrForm(SensorsCheck.CustomTC, VALBERA.Resources.StringsManager.GetString("Sensor_CustomTC"));
        }

        /// <summary>
        /// Shared by every category tap: it opens the manager modally and turns an OK from it into
        /// OK for this form, while any other result keeps this form on the list. The using block
        /// disposes the child form as soon as ShowDialog returns.
        /// </summary>
        private void OpenSensorMgrForm(SensorsCheck sc, string title)
        {
            using (SensorMgrForm frm = new SensorMgrForm(sc, isReadOnly))
            {
                frm.Title = title;
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    this.DialogResult = DialogResult.OK;
                }
            }
        }

        /// <summary>
        /// This handler and liSysTC_Tapped are reachable only if their items are shown again,
        /// because the constructor hides both.
        /// </summary>
        private void liSysRTD_Tapped(object sender, EventArgs e)
        {
            OpenSensorMgrForm(SensorsCheck.RTD, VALBERA.Resources.StringsManager.GetString("IndustryRTD"));
        }

        private void liSysTC_Tapped(object sender, EventArgs e)
        {
            OpenSensorMgrForm(SensorsCheck.TC, VALBERA.Resources.StringsManager.GetString("IndustryTC"));
        }

        #region Windows Form Designer generated code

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
            this.liITS90 = new VALBERA.Windows.Forms.ucListItem();
            this.liCVD = new VALBERA.Windows.Forms.ucListItem();
            this.liRTD = new VALBERA.Windows.Forms.ucListItem();
            this.liTC = new VALBERA.Windows.Forms.ucListItem();
            this.liSysRTD = new VALBERA.Windows.Forms.ucListItem();
            this.liSysTC = new VALBERA.Windows.Forms.ucListItem();
            this.liCustomTC = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.LocalizableTitleKeyword = "Sensor_SensorLib";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Cancel;
            this.titleBar.TabIndex = 0;
            // 
            // liSysRTD
            // 
            this.liSysRTD.Location = new System.Drawing.Point(0, 420);
            this.liSysRTD.Size = new System.Drawing.Size(480, 75);
            this.liSysRTD.Tapped += liSysRTD_Tapped;
            this.liSysRTD.LocalizableHeadTextKeyword = "IndustryRTD";
            // 
            // liSysTC
            // 
            this.liSysTC.Location = new System.Drawing.Point(0, 495);
            this.liSysTC.Size = new System.Drawing.Size(480, 75);
            this.liSysTC.Tapped += liSysTC_Tapped;
            this.liSysTC.LocalizableHeadTextKeyword = "IndustryTC";
            this.liCustomTC.Location = new System.Drawing.Point(0, 425);
            this.liCustomTC.Size = new System.Drawing.Size(480, 75);
            this.liCustomTC.LocalizableHeadTextKeyword = "Sensor_CustomTC";
            this.liCustomTC.Tapped += liCustomTC_Tapped;
            // 
            // liITS90
            // 
            this.liITS90.Location = new System.Drawing.Point(0, 120);
            this.liITS90.Name = "liITS90";
            this.liITS90.Size = new System.Drawing.Size(480, 75);
            this.liITS90.TabIndex = 1;
            this.liITS90.LocalizableHeadTextKeyword = "Sensor_SPRT";
            this.liITS90.Tapped += liITS90_Tapped;
            // 
            // liCVD
            // 
            this.liCVD.Location = new System.Drawing.Point(0, 200);
            this.liCVD.Name = "liCVD";
            this.liCVD.Size = new System.Drawing.Size(480, 75);
            this.liCVD.TabIndex = 2;
            this.liCVD.LocalizableHeadTextKeyword = "Sensor_CVD";
            this.liCVD.Tapped += liCVD_Tapped;
            // 
            // liRTD
            // 
            this.liRTD.Location = new System.Drawing.Point(0, 275);
            this.liRTD.Name = "liRTD";
            this.liRTD.Size = new System.Drawing.Size(480, 75);
            this.liRTD.TabIndex = 3;
            this.liRTD.LocalizableHeadTextKeyword = "Sensor_RTD";
            this.liRTD.Tapped += liRTD_Tapped;
            // 
            // liTC
            // 
            this.liTC.Location = new System.Drawing.Point(0, 350);
            this.liTC.Name = "liTC";
            this.liTC.Size = new System.Drawing.Size(480, 75);
            this.liTC.TabIndex = 4;
            this.liTC.LocalizableHeadTextKeyword = "Sensor_StandardTC";
            this.liTC.Tapped += liTC_Tapped;
            // 
            // SensorTypeSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liTC);
            this.Controls.Add(this.liRTD);
            this.Controls.Add(this.liCVD);
            this.Controls.Add(this.liITS90);
            this.Controls.Add(this.liSysTC);
            this.Controls.Add(this.liSysRTD);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.liCustomTC);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SensorTypeSelectForm";
            this.Text = "SensorSelectForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
