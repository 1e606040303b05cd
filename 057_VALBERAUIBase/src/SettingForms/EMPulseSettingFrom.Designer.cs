namespace VALBERA.UI.Base.SettingForms
{
    partial class EMPulseSettingFrom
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
            this.IsRisingEdgeOptionsItem = new VALBERA.Windows.Forms.ucListComboItem();
            this.SuspendLayout();
            // 
            // ucTitleBar
            // 
            this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.TextAndLeft;
            this.ucTitleBar.TabIndex = 0;

            this.IsRisingEdgeOptionsItem.HeadText = "CountAlong";
            this.IsRisingEdgeOptionsItem.LocalizableHeadTextKeyword = "TriggerEdge";
            this.IsRisingEdgeOptionsItem.LocalizeableOptionsTextKeywords = new string[] {
                "RisingEdge",
                "FallingEdge"};
            this.IsRisingEdgeOptionsItem.Location = new System.Drawing.Point(0, 120);
            this.IsRisingEdgeOptionsItem.Name = "IsRisingEdgeOptionsItem";
            this.IsRisingEdgeOptionsItem.OptionsTexts = new string[] {
                "RisingEdge",
                "FallingEdge"};
            this.IsRisingEdgeOptionsItem.Size = new System.Drawing.Size(480, 75);
            this.IsRisingEdgeOptionsItem.TabIndex = 1;
            this.IsRisingEdgeOptionsItem.HeadTextWidth = 240;
            this.IsRisingEdgeOptionsItem.Alignment = VALBERA.Windows.Forms.Alignment.BottomLeft;
            this.IsRisingEdgeOptionsItem.TailTextColor = System.Drawing.Color.White;
            this.IsRisingEdgeOptionsItem.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.IsRisingEdgeOptionsItem.Text = "ucListOptionsItem1";

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.IsRisingEdgeOptionsItem);
            this.Controls.Add(this.ucTitleBar);
            this.Name = "EMPulseSettingFrom";
            this.Text = "EMPluse";
            this.ResumeLayout(false);
        }

        #endregion

        private VALBERA.UI.Components.ucTitleBar ucTitleBar;
        private VALBERA.Windows.Forms.ucListComboItem IsRisingEdgeOptionsItem;
    }
}
