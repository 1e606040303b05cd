namespace VALBERA.App.AirtightnessTest.UI
{
    partial class ucChannelMenu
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
            this.MenuWireHelper = new VALBERA.Windows.Forms.ucMenuItem();
            this.MenuSettingItem = new VALBERA.Windows.Forms.ucMenuItem();
            this.MenuModuleInformation = new VALBERA.Windows.Forms.ucMenuItem();
            
            this.SuspendLayout();
            // 
            // MenuWireHelper
            // 
            this.MenuWireHelper.ActiveImage = null;
            this.MenuWireHelper.AutoAdjustmentFont = true;
            this.MenuWireHelper.Border = true;
            this.MenuWireHelper.BorderColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.MenuWireHelper.BottomLeftRound = false;
            this.MenuWireHelper.BottomRightRound = false;
            this.MenuWireHelper.ClickedHandler = new System.EventHandler(this.OnWireHelperTapped);
            this.MenuWireHelper.IsDefaultColorKey = true;
            this.MenuWireHelper.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageOverlay;
            this.MenuWireHelper.LocalizableTextKeyword = "WireHelp";
            this.MenuWireHelper.Location = new System.Drawing.Point(0, 300);
            this.MenuWireHelper.Name = "WireHelp";
            this.MenuWireHelper.Size = new System.Drawing.Size(200, 75);
            this.MenuWireHelper.TabIndex = 4;
            this.MenuWireHelper.Text = "WireHelp";
            this.MenuWireHelper.TopLeftRound = false;
            this.MenuWireHelper.TopRightRound = false;
            this.MenuWireHelper.Visible = false;
            // 
            // MenuModuleInformation
            // 
            this.MenuModuleInformation.ActiveImage = null;
            this.MenuModuleInformation.AutoAdjustmentFont = true;
            this.MenuModuleInformation.Border = true;
            this.MenuModuleInformation.BorderColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.MenuModuleInformation.BottomLeftRound = false;
            this.MenuModuleInformation.BottomRightRound = false;
            this.MenuModuleInformation.ClickedHandler = null;
            this.MenuModuleInformation.IsDefaultColorKey = true;
            this.MenuModuleInformation.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageOverlay;
            this.MenuModuleInformation.LocalizableTextKeyword = "Information_ModuleInfo";
            this.MenuModuleInformation.Location = new System.Drawing.Point(0, 150);
            this.MenuModuleInformation.Name = "MenuModuleInformation";
            this.MenuModuleInformation.Size = new System.Drawing.Size(200, 75);
            this.MenuModuleInformation.TabIndex = 3;
            this.MenuModuleInformation.Text = "Information_ModuleInfo";
            this.MenuModuleInformation.TopLeftRound = false;
            this.MenuModuleInformation.TopRightRound = false;
            this.MenuModuleInformation.Visible = false;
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
            this.MenuSettingItem.Layout = VALBERA.Windows.Forms.TextImageLayout.ImageOverlay;
            this.MenuSettingItem.LocalizableTextKeyword = "Setup";
            this.MenuSettingItem.Location = new System.Drawing.Point(0, 0);
            this.MenuSettingItem.Name = "MenuSettingItem";
            this.MenuSettingItem.Size = new System.Drawing.Size(200, 75);
            this.MenuSettingItem.TabIndex = 0;
            this.MenuSettingItem.Text = "Setup";
            this.MenuSettingItem.TopLeftRound = false;
            this.MenuSettingItem.TopRightRound = false;

            // 
            // ucChannelMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = false;
            this.Controls.Add(this.MenuWireHelper);
            this.Controls.Add(this.MenuModuleInformation);
            this.Controls.Add(this.MenuSettingItem);
            this.ClientSize = new System.Drawing.Size(200, 800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucMeasureMenu";
            this.Text = "ucMeasureMenu";
            this.ResumeLayout(false);

        }

        #endregion
        public VALBERA.Windows.Forms.ucMenuItem MenuSettingItem;
        public VALBERA.Windows.Forms.ucMenuItem MenuModuleInformation;
        private VALBERA.Windows.Forms.ucMenuItem MenuWireHelper;
    }
}
