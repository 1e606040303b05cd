namespace VALBERA.UI.Base.SettingForms
{
    partial class SlopeSettingForm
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
            this.RangeItem = new VALBERA.Windows.Forms.ucListItem();
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
            this.RiseTimeLI = new VALBERA.Windows.Forms.ucListItem();
            this.FallTimeLI = new VALBERA.Windows.Forms.ucListItem();
            this.LowDwellTimeLI = new VALBERA.Windows.Forms.ucListItem();
            this.UpperDwellTimeLI = new VALBERA.Windows.Forms.ucListItem();
            this.RepeatsLI = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            // 
            // RangeItem
            // 
            this.RangeItem.LocalizableHeadTextKeyword = "Model_Range";
            this.RangeItem.Location = new System.Drawing.Point(5, 125);
            this.RangeItem.Name = "RangeItem";
            this.RangeItem.Size = new System.Drawing.Size(470, 70);
            this.RangeItem.TabIndex = 2;
            this.RangeItem.TailText = "(-200-850)℃";
            this.RangeItem.Tapped += new System.EventHandler(this.RangeItem_Tapped);
            // 
            // ucTitleBar
            // 
            this.ucTitleBar.LocalizableTitleKeyword = "Slope_Settings";
            this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.Large;
            this.ucTitleBar.TabIndex = 3;
            this.ucTitleBar.Title = "Slope_Settings";
            // 
            // RiseTimeLI
            // 
            this.RiseTimeLI.LocalizableHeadTextKeyword = "Slope_RiseTime";
            this.RiseTimeLI.Location = new System.Drawing.Point(5, 200);
            this.RiseTimeLI.Name = "RiseTimeLI";
            this.RiseTimeLI.Size = new System.Drawing.Size(470, 70);
            this.RiseTimeLI.TabIndex = 4;
            this.RiseTimeLI.TailText = "10";
            this.RiseTimeLI.Tapped += new System.EventHandler(this.RiseTimeLI_Tapped);
            // 
            // FallTimeLI
            // 
            this.FallTimeLI.LocalizableHeadTextKeyword = "Slope_FallTime";
            this.FallTimeLI.Location = new System.Drawing.Point(5, 275);
            this.FallTimeLI.Name = "FallTimeLI";
            this.FallTimeLI.Size = new System.Drawing.Size(470, 70);
            this.FallTimeLI.TabIndex = 5;
            this.FallTimeLI.TailText = "10";
            this.FallTimeLI.Tapped += new System.EventHandler(this.FallTimeLI_Tapped);
            // 
            // LowDwellTimeLI
            // 
            this.LowDwellTimeLI.LocalizableHeadTextKeyword = "Slope_DwellTime_Lower";
            this.LowDwellTimeLI.Location = new System.Drawing.Point(5, 350);
            this.LowDwellTimeLI.Name = "LowDwellTimeLI";
            this.LowDwellTimeLI.Size = new System.Drawing.Size(470, 70);
            this.LowDwellTimeLI.TabIndex = 6;
            this.LowDwellTimeLI.TailText = "1";
            this.LowDwellTimeLI.Tapped += new System.EventHandler(this.LowDwellTimeLI_Tapped);
            // 
            // UpperDwellTimeLI
            // 
            this.UpperDwellTimeLI.LocalizableHeadTextKeyword = "Slope_DwellTime_Upper";
            this.UpperDwellTimeLI.Location = new System.Drawing.Point(5, 425);
            this.UpperDwellTimeLI.Name = "UpperDwellTimeLI";
            this.UpperDwellTimeLI.Size = new System.Drawing.Size(470, 70);
            this.UpperDwellTimeLI.TabIndex = 7;
            this.UpperDwellTimeLI.TailText = "1";
            this.UpperDwellTimeLI.Tapped += new System.EventHandler(this.UpperDwellTimeLI_Tapped);
            // 
            // RepeatsLI
            // 
            this.RepeatsLI.LocalizableHeadTextKeyword = "Slope_Repeats";
            this.RepeatsLI.Location = new System.Drawing.Point(5, 500);
            this.RepeatsLI.Name = "RepeatsLI";
            this.RepeatsLI.Size = new System.Drawing.Size(470, 70);
            this.RepeatsLI.TabIndex = 8;
            this.RepeatsLI.TailText = "0";
            this.RepeatsLI.Tapped += new System.EventHandler(this.RepeatsLI_Tapped);
            // 
            // SlopeSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.RepeatsLI);
            this.Controls.Add(this.UpperDwellTimeLI);
            this.Controls.Add(this.LowDwellTimeLI);
            this.Controls.Add(this.FallTimeLI);
            this.Controls.Add(this.RiseTimeLI);
            this.Controls.Add(this.ucTitleBar);
            this.Controls.Add(this.RangeItem);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SlopeSettingForm";
            this.Text = "SlopeSettingForm";
            this.ResumeLayout(false);

        }

        #endregion

        private VALBERA.Windows.Forms.ucListItem RangeItem;
        private VALBERA.UI.Components.ucTitleBar ucTitleBar;
        private VALBERA.Windows.Forms.ucListItem RiseTimeLI;
        private VALBERA.Windows.Forms.ucListItem FallTimeLI;
        private VALBERA.Windows.Forms.ucListItem LowDwellTimeLI;
        private VALBERA.Windows.Forms.ucListItem UpperDwellTimeLI;
        private VALBERA.Windows.Forms.ucListItem RepeatsLI;
    }
}
