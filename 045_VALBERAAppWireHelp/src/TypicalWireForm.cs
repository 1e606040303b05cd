/*
 * Shows the typical wiring help screen: a title bar and seven list items in fixed 70-pixel rows
 * from y = 120, tagged 0 to 6. Tapping an item passes its Tag to WireHelper.Helper.show under
 * "TASK". The title is set after InitializeComponent because that method creates the title bar.
 */
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.App.WireHelp
{
    public class TypicalWireForm : ucForm
    {
        public TypicalWireForm()
        {
            InitializeComponent();
            this.titleBar.Title = StringsManager.GetString("TypicalWireHelp");
        }

        #region WindowsForm Components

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
            this.liCalibrationTransmitter = new VALBERA.Windows.Forms.ucListItem();
            this.liPItransmitter = new VALBERA.Windows.Forms.ucListItem();
            this.liIPtransmitter = new VALBERA.Windows.Forms.ucListItem();
            this.liTCtransmitter = new VALBERA.Windows.Forms.ucListItem();
            this.liRTDtransmitter = new VALBERA.Windows.Forms.ucListItem();
            this.liCalibratorTemperature = new VALBERA.Windows.Forms.ucListItem();
            this.liCalibratorTemperatrueSwitch = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();

            // 
            // liCalibrationTransmitter
            // 
            this.liCalibrationTransmitter.Size = new System.Drawing.Size(480, 70);
            this.liCalibrationTransmitter.Location = new System.Drawing.Point(0, 120);
            this.liCalibrationTransmitter.Tapped += new System.EventHandler(this.OnListItem_tapped);
            this.liCalibrationTransmitter.Tag = 0;
            this.liCalibrationTransmitter.LocalizableHeadTextKeyword = "Calibration Transmitter";
            // 
            // liPItransmitter
            // 
            this.liPItransmitter.Size = new System.Drawing.Size(480, 70);
            this.liPItransmitter.Location = new System.Drawing.Point(0, 190);
            this.liPItransmitter.Tapped += new System.EventHandler(this.OnListItem_tapped);
            this.liPItransmitter.Tag = 1;
            this.liPItransmitter.LocalizableHeadTextKeyword = "Calibration P/I Transmitter";

            // 
            // liIPtransmitter
            // 
            this.liIPtransmitter.Size = new System.Drawing.Size(480, 70);
            this.liIPtransmitter.Location = new System.Drawing.Point(0, 260);
            this.liIPtransmitter.Tapped += new System.EventHandler(this.OnListItem_tapped);
            this.liIPtransmitter.Tag = 2;
            this.liIPtransmitter.LocalizableHeadTextKeyword = "Calibration I/P Transmitter";
            // 
            // liTCtransmitter
            // 
            this.liTCtransmitter.Size = new System.Drawing.Size(480, 70);
            this.liTCtransmitter.Location = new System.Drawing.Point(0, 330);
            this.liTCtransmitter.Tapped += new System.EventHandler(this.OnListItem_tapped);
            this.liTCtransmitter.Tag = 3;
            this.liTCtransmitter.LocalizableHeadTextKeyword = "Calibration TC Transmitter";
            // 
            // liRTDtransmitter
            // 
            this.liRTDtransmitter.Size = new System.Drawing.Size(480, 70);
            this.liRTDtransmitter.Location = new System.Drawing.Point(0, 400);
            this.liRTDtransmitter.Tapped += new System.EventHandler(this.OnListItem_tapped);
            this.liRTDtransmitter.Tag = 4;
            this.liRTDtransmitter.LocalizableHeadTextKeyword = "Calibration RTD Transmitter";
            // 
            // liCalibratorTemperature
            // 
            this.liCalibratorTemperature.Size = new System.Drawing.Size(480, 70);
            this.liCalibratorTemperature.Location = new System.Drawing.Point(0, 470);
            this.liCalibratorTemperature.Tapped += new System.EventHandler(this.OnListItem_tapped);
            this.liCalibratorTemperature.Tag = 5;
            this.liCalibratorTemperature.LocalizableHeadTextKeyword = "Calibration Temperatrue";
            // 
            // liCalibratorTemperatrueSwitch
            // 
            this.liCalibratorTemperatrueSwitch.Size = new System.Drawing.Size(480, 70);
            this.liCalibratorTemperatrueSwitch.Location = new System.Drawing.Point(0, 540);
            this.liCalibratorTemperatrueSwitch.Tapped += new System.EventHandler(this.OnListItem_tapped);
            this.liCalibratorTemperatrueSwitch.Tag = 6;
            this.liCalibratorTemperatrueSwitch.LocalizableHeadTextKeyword = "Calibration TemperatrueSwitch";
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Size = new System.Drawing.Size(480, 70);
            this.titleBar.Style = TitleBarStyle.Main;
            // 
            // TypicalWireForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.liCalibrationTransmitter);
            this.Controls.Add(this.liPItransmitter);
            this.Controls.Add(this.liIPtransmitter);
            this.Controls.Add(this.liTCtransmitter);
            this.Controls.Add(this.liRTDtransmitter);
            this.Controls.Add(this.liCalibratorTemperature);
            this.Controls.Add(this.liCalibratorTemperatrueSwitch);

            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Name = "TypicalWireForm";
            this.Text = "TypicalWireForm";
            this.ResumeLayout(false);

        }        
        #endregion

        #region Form Methods
        void OnListItem_tapped(object sender, System.EventArgs e)
        {
            // The Tag is unboxed as the int assigned in InitializeComponent.
            VALBERA.UI.WireHelper.Helper.show("TASK", (int)((ucListItem)sender).Tag);
        }
        #endregion  

        private ucTitleBar titleBar;
        private ucListItem liCalibrationTransmitter;
        private ucListItem liPItransmitter;
        private ucListItem liIPtransmitter;
        private ucListItem liTCtransmitter;
        private ucListItem liRTDtransmitter;
        private ucListItem liCalibratorTemperature;
        private ucListItem liCalibratorTemperatrueSwitch;
        private System.ComponentModel.IContainer components = null;
    }
}
