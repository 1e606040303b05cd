using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.App.DataLogger
{
    partial class DataSampleConfigForm
    {
        private System.ComponentModel.IContainer components = null;
        private ucTitleBar titleBar;
        private ucListItem liInterval;

        private ucListItem liSample;
        private ucListItem liTime;
        private ucListComboItem liTimeType;
        private ucToolButton btnStart;
        private ucListItem liShowValue;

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
            this.liInterval = new VALBERA.Windows.Forms.ucListItem();
            this.liSample = new VALBERA.Windows.Forms.ucListItem();
            this.liTime = new VALBERA.Windows.Forms.ucListItem();
            this.btnStart = new VALBERA.Windows.Forms.ucToolButton();
            this.liTimeType = new VALBERA.Windows.Forms.ucListComboItem();
            this.liShowValue = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "ucTitleBar1";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.HomeCancelLogOk;
            this.titleBar.TabIndex = 0;
            // 
            // liInterval
            // 
            this.liInterval.LocalizableHeadTextKeyword = "Interval";
            this.liInterval.Location = new System.Drawing.Point(0, 120);
            this.liInterval.Name = "ucListItem1";
            this.liInterval.Size = new System.Drawing.Size(480, 75);
            this.liInterval.TabIndex = 1;
            this.liInterval.Text = "ucListItem1";
            this.liInterval.Tapped += new System.EventHandler(this.liInterval_Tapped);
            // 
            // liTimeType
            // 
            this.liTimeType.Alignment = VALBERA.Windows.Forms.Alignment.MiddleRight;
            this.liTimeType.HeadText = "DataLogger_TimeType";
            this.liTimeType.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleCenter;
            this.liTimeType.HeadTextWidth = 240;
            this.liTimeType.TailTextColor = System.Drawing.Color.White;
            this.liTimeType.LocalizableHeadTextKeyword = "DataLogger_TimeType";
            this.liTimeType.LocalizeableOptionsTextKeywords = null;
            this.liTimeType.LocalizeableOptionsTextKeywords = new string[] { "Datalogger_Point", "Datalogger_Time" };
            this.liTimeType.Location = new System.Drawing.Point(0, 195);
            this.liTimeType.Name = "liTimeType";
            this.liTimeType.OptionsTexts = new string[] {
        "Datalogger_Point",
        "Datalogger_Time"};
            this.liTimeType.Size = new System.Drawing.Size(480, 75);
            this.liTimeType.TabIndex = 2;
            this.liTimeType.TailImageVisible = true;
            // 
            // liSample
            // 
            this.liSample.LocalizableHeadTextKeyword = "Samples";
            this.liSample.Location = new System.Drawing.Point(0, 270);
            this.liSample.Name = "ucListItem2";
            this.liSample.Size = new System.Drawing.Size(480, 75);
            this.liSample.TabIndex = 3;
            this.liSample.Visible = false;
            this.liSample.Text = "ucListItem2";
            this.liSample.Tapped += new System.EventHandler(this.liCount_Tapped);
            // 
            // liTime
            // 
            this.liTime.Enabled = true;
            this.liTime.LocalizableHeadTextKeyword = "TotalTime";
            this.liTime.Location = new System.Drawing.Point(0, 270);
            this.liTime.Name = "ucListItem3";
            this.liTime.Size = new System.Drawing.Size(480, 75);
            this.liTime.TabIndex = 3;
            this.liTime.Text = "ucListItem3";
            this.liTime.Visible = false;
            this.liTime.Tapped += new System.EventHandler(this.liTime_Tapped);
            // 
            // liShowValue
            // 
            this.liShowValue.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.USER;
            this.liShowValue.Location = new System.Drawing.Point(0, 345);
            this.liShowValue.Name = "liShowValue";
            this.liShowValue.Size = new System.Drawing.Size(480, 75);
            this.liShowValue.TabIndex = 4;
            this.liShowValue.ForeColor = Resources.ThemesManager.Theme.DataLoggerLableItemTextClr;
            this.liShowValue.TailTextColor = Resources.ThemesManager.Theme.DataLoggerLableItemTextClr;
            // 
            // btnStart
            // 
            this.btnStart.Size = new System.Drawing.Size(480, 60);
            this.btnStart.Location = new System.Drawing.Point(0, 800 - 60);
            this.btnStart.TransParent = false;
            this.btnStart.TabIndex = 4;
            this.btnStart.Tapped += new System.EventHandler(this.btnStart_Tapped);
            // DataSampleConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.liTime);
            this.Controls.Add(this.liSample);
            this.Controls.Add(this.liInterval);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.liTimeType);
            this.Controls.Add(this.liShowValue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DataCountConfigForm";
            this.Text = "DataCountConfigForm";
            this.ResumeLayout(false);
        }
    }
}
