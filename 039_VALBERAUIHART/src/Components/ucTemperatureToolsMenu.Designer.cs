namespace VALBERA.UI.HART.Components
{
    partial class ucTemperatureToolsMenu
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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.MenuSettingItem = new VALBERA.Windows.Forms.ucMenuItem();
            this.SuspendLayout();
            // 
            // MenuSettingItem
            // 
            this.MenuSettingItem.ActiveImage = null;
            this.MenuSettingItem.AutoAdjustmentFont = true;
            this.MenuSettingItem.Border = true;
            this.MenuSettingItem.BorderColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.MenuSettingItem.BottomLeftRound = false;
            this.MenuSettingItem.BottomRightRound = false;
            this.MenuSettingItem.ClickedHandler = null;
            this.MenuSettingItem.IsDefaultColorKey = true;
            this.MenuSettingItem.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageAndTitle;
            this.MenuSettingItem.LocalizableTextKeyword = "Setup";
            this.MenuSettingItem.Location = new System.Drawing.Point(0, 0);
            this.MenuSettingItem.Name = "MenuSettingItem";
            this.MenuSettingItem.Size = new System.Drawing.Size(200, 75);
            this.MenuSettingItem.TabIndex = 0;
            this.MenuSettingItem.Text = "Setup";
            this.MenuSettingItem.TopLeftRound = false;
            this.MenuSettingItem.TopRightRound = false;

            // 
            // ucTMeasureMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = false;
            this.ClientSize = new System.Drawing.Size(200, 800);
            this.Controls.Add(this.MenuSettingItem);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucTMeasureMenu";
            this.Text = "ucTMeasureMenu";
            this.ResumeLayout(false);

        }

        #endregion

        public VALBERA.Windows.Forms.ucMenuItem MenuSettingItem;
    }
}
