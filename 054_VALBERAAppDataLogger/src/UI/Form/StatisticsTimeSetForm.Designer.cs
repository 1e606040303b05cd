using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.UI.Components;

namespace VALBERA.App.DataLogger.UI.Form
{
    partial class StatisticsTimeSetForm
    {
        private System.ComponentModel.IContainer components = null;
        private ucTitleBar titleBar;
        private ucDateTime dt_StatisticsTime;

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
            this.components = new System.ComponentModel.Container();
            titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.dt_StatisticsTime = new ucDateTime();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.HomeAndCancel;
            this.titleBar.TabIndex = 7;
            // 
            // dt_StatisticsTime
            // 
            this.dt_StatisticsTime.DateType = DateType.DateAndTime;
            this.dt_StatisticsTime.Location = new System.Drawing.Point(23, 270);
            this.dt_StatisticsTime.Is24Hour = true;
            this.dt_StatisticsTime.MaxHours = 9999;
            this.dt_StatisticsTime.MaxYear = 2048;
            this.dt_StatisticsTime.MinHour = 0;
            this.dt_StatisticsTime.MinHours = 0;
            this.dt_StatisticsTime.MinYear = 2021;
            this.dt_StatisticsTime.Name = "dt_StatisticsTime";
            this.dt_StatisticsTime.Size = new System.Drawing.Size(430, 300);
            this.dt_StatisticsTime.TabIndex = 8;
            this.dt_StatisticsTime.TimeDateStr = "";
            //            
            // StatisticsTimeSetForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.dt_StatisticsTime);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "StatisticsTimeSetForm";
            this.Text = "StatisticsTimeSetForm";
            this.ResumeLayout(false);
        }
    }
}
