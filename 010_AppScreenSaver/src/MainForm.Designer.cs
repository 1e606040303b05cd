using System;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.OS.IPC;
using SelreFen.Application.Core;

namespace App.ScreenSaver
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer floatingTimer;
        private ucLabel lblValue;
        private System.Windows.Forms.Timer readingTimer;
        private ucLabel lblTime;
        private ucLabel lblDate;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (floatingTimer != null)
            {
                floatingTimer.Dispose();
                floatingTimer = null;
            }

            if (readingTimer != null)
            {
                readingTimer.Dispose();
                readingTimer = null;
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.floatingTimer = new System.Windows.Forms.Timer();
            this.lblValue = new ucLabel();
            this.readingTimer = new System.Windows.Forms.Timer();
            this.lblTime = new ucLabel();
            this.lblDate = new ucLabel();
            this.SuspendLayout();
            // 
            // floatingTimer
            // 
            this.floatingTimer.Interval = 200;
            this.floatingTimer.Tick += new System.EventHandler(this.floatingTimer_Tick);
            // 
            // lblValue
            // 
            this.lblValue.Font = new System.Drawing.Font("Arial", 48F, System.Drawing.FontStyle.Bold);
            this.lblValue.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.lblValue.Location = new Point(20, 262);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(440, 170);
            this.lblValue.TabIndex = 0;
            this.lblValue.Text = "0.0000";
            // 
            // readingTimer
            // 
            this.readingTimer.Interval = 1000;
            this.readingTimer.Tick += new System.EventHandler(this.readingTimer_Tick);
            // lblTime
            // 
            this.lblTime.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.lblTime.Location = new Point(20, 300);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(440, 100);
            this.lblTime.TabIndex = 0;
            this.lblTime.Text = "00:00";
            // 
            // lblDate
            // 
            this.lblDate.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.lblDate.Location = new Point(20, 400);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(440, 100);
            this.lblDate.TabIndex = 0;
            this.lblDate.Text = "0000/00/00";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.ControlBox = false;
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblDate);
            this.Controls.Add(this.lblTime);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "MainForm";
            this.Text = "Form1";
            this.ResumeLayout(false);

        }

    }
}
