namespace VALBERA.App.AirtightnessTest.Form
{
    partial class AirTightnessTestConfigForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.btnDataLoggerControl = new VALBERA.Windows.Forms.ucButton();
            this.ltVolume = new VALBERA.Windows.Forms.ucListItem();
            this.ltLeakTestTime = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.LocalizableTitleKeyword = "Airtightness_Test";
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Gray;
            this.titleBar.TabIndex = 2;
            this.titleBar.Title = "Airtightness_Test";
            // 
            // btnDataLoggerControl
            // 
            this.btnDataLoggerControl.CancelSelectedColor = false;
            this.btnDataLoggerControl.IsDefaultColorKey = true;
            this.btnDataLoggerControl.Location = new System.Drawing.Point(0, 740);
            this.btnDataLoggerControl.Name = "btnDataLoggerControl";
            this.btnDataLoggerControl.Size = new System.Drawing.Size(480, 60);
            this.btnDataLoggerControl.TabIndex = 7;
            this.btnDataLoggerControl.TextHeight = 50;
            this.btnDataLoggerControl.TextMarin = 0;
            this.btnDataLoggerControl.TouchEnabled = false;
            this.btnDataLoggerControl.TransParent = false;
            // 
            // ltVolume
            // 
            this.ltVolume.HeadText = "Settings_AirContainerVolume";
            this.ltVolume.LocalizableHeadTextKeyword = "Settings_AirContainerVolume";
            this.ltVolume.Location = new System.Drawing.Point(0, 125);
            this.ltVolume.Name = "ltVolume";
            this.ltVolume.Size = new System.Drawing.Size(480, 75);
            this.ltVolume.TabIndex = 18;
            this.ltVolume.TouchEnabled = false;
            this.ltVolume.Tapped += new System.EventHandler(this.ltVolume_Tapped);
            // 
            // ltLeakTestTime
            // 
            this.ltLeakTestTime.HeadText = "LeakTest_TestTime";
            this.ltLeakTestTime.LocalizableHeadTextKeyword = "LeakTest_TestTime";
            this.ltLeakTestTime.Location = new System.Drawing.Point(0, 205);
            this.ltLeakTestTime.Name = "ltLeakTestTime";
            this.ltLeakTestTime.Size = new System.Drawing.Size(480, 75);
            this.ltLeakTestTime.TabIndex = 19;
            this.ltLeakTestTime.TouchEnabled = false;
            this.ltLeakTestTime.Tapped += new System.EventHandler(this.ltLeakTestTime_Tapped);
            // 
            // AirTightnessTestConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.ltLeakTestTime);
            this.Controls.Add(this.ltVolume);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnDataLoggerControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AirTightnessTestConfigForm";
            this.Text = "AirTightnessTestConfigForm";
            this.ResumeLayout(false);

        }

        #endregion
        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucButton btnDataLoggerControl;
        private VALBERA.Windows.Forms.ucListItem ltVolume;
        private VALBERA.Windows.Forms.ucListItem ltLeakTestTime;
        private VALBERA.App.Airtightness.LoggerEntity.LoggerConfig _loggerConfig;
    }
}
