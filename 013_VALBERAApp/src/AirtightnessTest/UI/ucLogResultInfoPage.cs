/*
 * Shows a summary of one logged airtightness test as a stack of full-width 40-pixel labels: a
 * title, then start time, serial number, test time, volume and total time. InitPara stores the
 * header and then fills every label through InitUI. The Header setter only stores the value, so
 * the labels keep their old text until InitPara runs again. Taps play a touch sound and are passed
 * on only while the page is not Locked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using SelreFen.Application.Core;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using VALBERA.Windows;
using VALBERA.Core;
using VALBERA.App.Airtightness;

namespace VALBERA.App.AirtightnessTest.UI
{
    /// <summary>
    /// 日志信息
    /// </summary>
    public class ucLogResultInfoPage : ucUserControl
    {
        private Color valueColor = Color.FromArgb(0, 206, 151);
        /// <summary>
        /// The two shades alternate down the rows at y = 40, 80, 120, 160 and 200 in InitUI, giving
        /// striped lines.
        /// </summary>
        private Color DulBackClr = Color.FromArgb(59, 78, 103);
        private Color SingleBackClr = Color.FromArgb(96, 109, 134);

        private ucLabel lblTitle;
        private ucLabel lblStartTime;
        private ucLabel lblSN;
        private ucLabel lblRecordTime;
        private ucLabel lblVolume;
        private ucLabel lblTestTime;
        private string _loggerName;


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
            this.lblTitle = new VALBERA.Windows.Forms.ucLabel();
            this.lblStartTime = new VALBERA.Windows.Forms.ucLabel();
            this.lblSN = new VALBERA.Windows.Forms.ucLabel();
            this.lblRecordTime = new VALBERA.Windows.Forms.ucLabel();
            this.lblVolume = new VALBERA.Windows.Forms.ucLabel();
            this.lblTestTime = new VALBERA.Windows.Forms.ucLabel();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.IsDefaultColorKey = false;
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(480, 40);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextOverImage;
            this.lblTitle.TouchEnabled = false;
            this.lblTitle.Transparent = false;

            this.lblStartTime.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lblStartTime.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
            this.lblStartTime.ForeColor = System.Drawing.Color.White;
            this.lblStartTime.IsDefaultColorKey = false;
            this.lblStartTime.Location = new System.Drawing.Point(0, 40);
            this.lblStartTime.Name = "lblStartTime";
            this.lblStartTime.Size = new System.Drawing.Size(480, 40);
            this.lblStartTime.TabIndex = 1;
            this.lblStartTime.Text = "ucLabel2";
            this.lblStartTime.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextOverImage;
            this.lblStartTime.TouchEnabled = false;
            this.lblStartTime.Transparent = false;
            // 
            // lblSN
            // 
            this.lblSN.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lblSN.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
            this.lblSN.ForeColor = System.Drawing.Color.White;
            this.lblSN.IsDefaultColorKey = false;
            this.lblSN.Location = new System.Drawing.Point(0, 80);
            this.lblSN.Name = "lblEndTime";
            this.lblSN.Size = new System.Drawing.Size(480, 40);
            this.lblSN.TabIndex = 3;
            this.lblSN.Text = "ucLabel2";
            this.lblSN.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextOverImage;
            this.lblSN.TouchEnabled = false;
            this.lblSN.Transparent = false;
            // 
            // lblRecordCount
            // 
            this.lblRecordTime.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lblRecordTime.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
            this.lblRecordTime.ForeColor = System.Drawing.Color.White;
            this.lblRecordTime.IsDefaultColorKey = false;
            this.lblRecordTime.Location = new System.Drawing.Point(0, 200);
            this.lblRecordTime.Name = "lblRecordCount";
            this.lblRecordTime.Size = new System.Drawing.Size(480, 40);
            this.lblRecordTime.TabIndex = 7;
            this.lblRecordTime.Text = "ucLabel3";
            this.lblRecordTime.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextOverImage;
            this.lblRecordTime.TouchEnabled = false;
            this.lblRecordTime.Transparent = false;
            // 
            // lblInterval
            // 
            this.lblVolume.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lblVolume.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
            this.lblVolume.ForeColor = System.Drawing.Color.White;
            this.lblVolume.IsDefaultColorKey = false;
            this.lblVolume.Location = new System.Drawing.Point(0, 160);
            this.lblVolume.Name = "lblInterval";
            this.lblVolume.Size = new System.Drawing.Size(480, 40);
            this.lblVolume.TabIndex = 6;
            this.lblVolume.Text = "ucLabel2";
            this.lblVolume.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextOverImage;
            this.lblVolume.TouchEnabled = false;
            this.lblVolume.Transparent = false;
            // 
            // lblRecordTime
            // 
            this.lblTestTime.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lblTestTime.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
            this.lblTestTime.ForeColor = System.Drawing.Color.White;
            this.lblTestTime.IsDefaultColorKey = false;
            this.lblTestTime.Location = new System.Drawing.Point(0, 120);
            this.lblTestTime.Name = "lblRecordTime";
            this.lblTestTime.Size = new System.Drawing.Size(480, 40);
            this.lblTestTime.TabIndex = 8;
            this.lblTestTime.Text = "ucLabel2";
            this.lblTestTime.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextOverImage;
            this.lblTestTime.TouchEnabled = false;
            this.lblTestTime.Transparent = false;
            // 
            // ucLogResultInfoPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblSN);
            this.Controls.Add(this.lblStartTime);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblRecordTime);
            this.Controls.Add(this.lblVolume);
            this.Controls.Add(this.lblTestTime);
            this.Name = "ucLogResultInfoPage";
            this.Size = new System.Drawing.Size(480, 620);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;

        List<ucFlipTabPage> _loggerPages = new List<ucFlipTabPage>();
        private LoggerHeader _header = null;
        public ucLogResultInfoPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// While Locked, the tap is swallowed: no sound plays and base handling is skipped.
        /// </summary>
        protected override void OnTap(EventArgs e)
        {
            if (!Locked)
            {
                Windows.Utils.TouchingSound();
                base.OnTap(e);
            }
        }
        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="header"></param>
        /// <param name="loggerName"></param>
        public void InitPara(LoggerHeader header, string loggerName)
        {
            _loggerName = loggerName;
            _header = header;
            InitUI();
        }

        public LoggerHeader Header
        {
            // Write-only; it does not refresh the labels.
            set
            {
                _header = value;
            }
        }
        private void InitUI()
        {
            // Requires _header to be set; with a null header, reading its fields below throws.
            lblTitle.BackColor = ThemesManager.Theme.RadioItemActivedBackColor;
            lblStartTime.BackColor = SingleBackClr;
            lblSN.BackColor = DulBackClr;
            lblTestTime.BackColor = SingleBackClr;
            lblVolume.BackColor = DulBackClr;
            lblRecordTime.BackColor = SingleBackClr;
            lblTitle.Text = StringsManager.GetString("Airtightness_Test");

            lblStartTime.Text = StringsManager.GetString("LeakTest_StartTime") + ":" + _header.StartTime.ToLongDateTimeString(" ");
            lblSN.Text = StringsManager.GetString("SN") + ":" + _header.PressureSN;
            lblTestTime.Text = StringsManager.GetString("LeakTest_TestTime") + ":" + _header.TotalHour + " h";
            lblVolume.Text = StringsManager.GetString("Setting_AirTightnes_Volume") + ":" + _header.AirVolume + " m3";
            // Shows one less than ActualCount: for example, 25 gives "24 h".
            lblRecordTime.Text = StringsManager.GetString("TotalTime") + ":" + (_header.ActualCount - 1) + " h";
        }
    }
}
