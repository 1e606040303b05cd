using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using SelreFen.OS;

namespace VALBERA.App.DataLogger
{
    partial class DataSampleConfigForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.liInterval = new VALBERA.Windows.Forms.ucListItem();
            this.liSample = new VALBERA.Windows.Forms.ucListItem();
            this.liTime = new VALBERA.Windows.Forms.ucListItem();
            this.btnStart = new VALBERA.Windows.Forms.ucToolButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "ucTitleBar1";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.WithBackButton;
            this.titleBar.TabIndex = 0;
            // 
            // ucListItem1
            // 
            this.liInterval.LocalizableHeadTextKeyword = "Interval";
            this.liInterval.Location = new System.Drawing.Point(0, 120);
            this.liInterval.Name = "ucListItem1";
            this.liInterval.Size = new System.Drawing.Size(480, 75);
            this.liInterval.TabIndex = 1;
            this.liInterval.Text = "ucListItem1";
            this.liInterval.Tapped += new System.EventHandler(this.liInterval_Tapped);
            // 
            // ucListItem2
            // 
            this.liSample.LocalizableHeadTextKeyword = "Samples";
            this.liSample.Location = new System.Drawing.Point(0, 195);
            this.liSample.Name = "ucListItem2";
            this.liSample.Size = new System.Drawing.Size(480, 75);
            this.liSample.TabIndex = 2;
            this.liSample.Text = "ucListItem2";
            this.liSample.Tapped += new System.EventHandler(this.liCount_Tapped);
            // 
            // ucListItem3
            // 
            this.liTime.Enabled = true;
            this.liTime.LocalizableHeadTextKeyword = "TotalTime";
            this.liTime.Location = new System.Drawing.Point(0, 270);
            this.liTime.Name = "ucListItem3";
            this.liTime.Size = new System.Drawing.Size(480, 75);
            this.liTime.TabIndex = 3;
            this.liTime.Text = "ucListItem3";
            this.liTime.Tapped += new System.EventHandler(this.liTime_Tapped);
            // 
            // btnStart
            // 
            this.btnStart.Size = new System.Drawing.Size(480, 60);
            this.btnStart.Location = new System.Drawing.Point(0, 740);
            this.btnStart.TransParent = false;
            this.btnStart.TabIndex = 4;
            this.btnStart.Tapped += new System.EventHandler(this.btnStart_Tapped);
            // 
            // DataCountConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.liTime);
            this.Controls.Add(this.liSample);
            this.Controls.Add(this.liInterval);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DataCountConfigForm";
            this.Text = "DataCountConfigForm";
            this.ResumeLayout(false);

        }

        #endregion

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private ucListItem liInterval;
        private ucListItem liSample;
        private ucListItem liTime;
        private ucToolButton btnStart;
    }
}
