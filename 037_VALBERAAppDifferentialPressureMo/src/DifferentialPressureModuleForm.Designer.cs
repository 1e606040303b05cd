namespace VALBERA.App.DifferentialPressureModule
{
    partial class DifferentialPressureModuleForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
            this.lbEnable = new VALBERA.Windows.Forms.ucLabelSwitch();
            this.ResolutionItem = new VALBERA.Windows.Forms.ucListComboItem();
            this.RangeItem = new VALBERA.Windows.Forms.ucListItem();
            this.CalcTypeItem = new VALBERA.Windows.Forms.ucListOptionsItem();
            this.lbRealData = new VALBERA.Windows.Forms.ucListItem();
            this.lbZeroOffset = new VALBERA.Windows.Forms.ucListItem();
            this.tr_realDataUpdate = new System.Windows.Forms.Timer();
            this.lbPA = new VALBERA.Windows.Forms.ucListItem();
            this.lbPB = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            // 
            // ucTitleBar
            // 
            this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.DefaultSizeNoImageNoButton;
            this.ucTitleBar.TabIndex = 0;
            // 
            // lbEnable
            // 
            this.lbEnable.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.lbEnable.BottomBorder = false;
            this.lbEnable.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.lbEnable.HeadText = "Settings_HeadCorrection_Enable";
            this.lbEnable.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.CenterVertical;
            this.lbEnable.HeadTextWidth = 400;
            this.lbEnable.IsShowColon = false;
            this.lbEnable.LocalizableHeadTextKeyword = "Settings_HeadCorrection_Enable";
            this.lbEnable.Location = new System.Drawing.Point(0, 120);
            this.lbEnable.Name = "lbEnable";
            this.lbEnable.Size = new System.Drawing.Size(480, 75);
            this.lbEnable.SwitchOn = false;
            this.lbEnable.TabIndex = 1;
            this.lbEnable.TopBorder = false;
            this.lbEnable.TouchEnabled = false;
            this.lbEnable.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.lbEnable_OnOptionsSelectedChanged);
            // 
            // ResolutionItem
            // 
            this.ResolutionItem.Alignment = VALBERA.Windows.Forms.Alignment.Center;
            this.ResolutionItem.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.ResolutionItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.ResolutionItem.HeadText = "Resolution";
            this.ResolutionItem.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.CenterVertical;
            this.ResolutionItem.HeadTextWidth = 240;
            this.ResolutionItem.LocalizableHeadTextKeyword = "Resolution";
            this.ResolutionItem.LocalizeableOptionsTextKeywords = null;
            this.ResolutionItem.Location = new System.Drawing.Point(0, 195);
            this.ResolutionItem.Name = "ResolutionItem";
            this.ResolutionItem.OptionsTexts = new string[] {
        "4",
        "5",
        "6",
        "7"};
            this.ResolutionItem.Size = new System.Drawing.Size(480, 75);
            this.ResolutionItem.TabIndex = 13;
            this.ResolutionItem.TailImageVisible = true;
            this.ResolutionItem.TouchEnabled = false;
            this.ResolutionItem.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.ResolutionItem_OnOptionsSelectedChanged);
            // 
            // RangeItem
            // 
            this.RangeItem.HeadText = "Range";
            this.RangeItem.LocalizableHeadTextKeyword = "Range";
            this.RangeItem.Location = new System.Drawing.Point(0, 270);
            this.RangeItem.Name = "RangeItem";
            this.RangeItem.Size = new System.Drawing.Size(480, 75);
            this.RangeItem.TabIndex = 12;
            this.RangeItem.TouchEnabled = false;
            this.RangeItem.Tapped += new System.EventHandler(this.RangeItem_Tapped);
            // 
            // CalcTypeItem
            // 
            this.CalcTypeItem.Border = true;
            this.CalcTypeItem.HeadText = "CalculateType";
            this.CalcTypeItem.LocalizableHeadTextKeyword = "CalculateType";
            this.CalcTypeItem.LocalizeableOptionsTextKeywords = null;
            this.CalcTypeItem.Location = new System.Drawing.Point(0, 345);
            this.CalcTypeItem.Name = "CalcTypeItem";
            this.CalcTypeItem.OptionsTexts = new string[] {
        "A-B",
        "B-A"};
            this.CalcTypeItem.Size = new System.Drawing.Size(480, 75);
            this.CalcTypeItem.TabIndex = 14;
            this.CalcTypeItem.Text = "ucListOptionsItem1";
            this.CalcTypeItem.TouchEnabled = false;
            this.CalcTypeItem.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.CalcTypeItem_OnOptionsSelectedChanged);
            // 
            // lbRealData
            // 
            this.lbRealData.HeadText = "RealTimeData";
            this.lbRealData.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.OnlyHead;
            this.lbRealData.LocalizableHeadTextKeyword = "RealTimeData";
            this.lbRealData.Location = new System.Drawing.Point(0, 420);
            this.lbRealData.Name = "lbRealData";
            this.lbRealData.Size = new System.Drawing.Size(480, 75);
            this.lbRealData.TabIndex = 15;
            this.lbRealData.TouchEnabled = false;
            // 
            // lbZeroOffset
            // 
            this.lbZeroOffset.HeadText = "WLAN_Advanced";
            this.lbZeroOffset.LocalizableHeadTextKeyword = "WLAN_Advanced";
            this.lbZeroOffset.Location = new System.Drawing.Point(0, 495);
            this.lbZeroOffset.Name = "lbZeroOffset";
            this.lbZeroOffset.Size = new System.Drawing.Size(480, 75);
            this.lbZeroOffset.TabIndex = 16;
            this.lbZeroOffset.TouchEnabled = false;
            this.lbZeroOffset.Tapped += new System.EventHandler(this.lbZeroOffset_Tapped);
            // 
            // tr_realDataUpdate
            // 
            this.tr_realDataUpdate.Enabled = true;
            this.tr_realDataUpdate.Tick += new System.EventHandler(this.tr_realDataUpdate_Tick);
            // 
            // lbPA
            // 
            this.lbPA.HeadText = "ExtA";
            this.lbPA.LocalizableHeadTextKeyword = "ExtA";
            this.lbPA.Location = new System.Drawing.Point(0, 570);
            this.lbPA.Name = "lbPA";
            this.lbPA.Size = new System.Drawing.Size(480, 75);
            this.lbPA.TabIndex = 17;
            this.lbPA.TouchEnabled = false;
            this.lbPA.Tapped += new System.EventHandler(this.lbPA_Tapped);
            // 
            // lbPB
            // 
            this.lbPB.HeadText = "ExtB";
            this.lbPB.LocalizableHeadTextKeyword = "ExtB";
            this.lbPB.Location = new System.Drawing.Point(0, 645);
            this.lbPB.Name = "lbPB";
            this.lbPB.Size = new System.Drawing.Size(480, 75);
            this.lbPB.TabIndex = 18;
            this.lbPB.TouchEnabled = false;
            this.lbPB.Tapped += new System.EventHandler(this.lbPB_Tapped);
            // 
            // DifferentialPressureModuleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.lbPB);
            this.Controls.Add(this.lbPA);
            this.Controls.Add(this.lbZeroOffset);
            this.Controls.Add(this.lbRealData);
            this.Controls.Add(this.CalcTypeItem);
            this.Controls.Add(this.RangeItem);
            this.Controls.Add(this.lbEnable);
            this.Controls.Add(this.ucTitleBar);
            this.Controls.Add(this.ResolutionItem);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DifferentialPressureModuleForm";
            this.Text = "DifferentialPressureModuleForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DifferentialPressureModuleForm_Closing);
            this.ResumeLayout(false);

        }

        #endregion

        private VALBERA.UI.Components.ucTitleBar ucTitleBar;
        private VALBERA.Windows.Forms.ucLabelSwitch lbEnable;
        private VALBERA.Windows.Forms.ucListComboItem ResolutionItem;
        private VALBERA.Windows.Forms.ucListItem RangeItem;
        private VALBERA.Windows.Forms.ucListOptionsItem CalcTypeItem;
        private VALBERA.Windows.Forms.ucListItem lbRealData;
        private VALBERA.Windows.Forms.ucListItem lbZeroOffset;
        private System.Windows.Forms.Timer tr_realDataUpdate;
        private VALBERA.Windows.Forms.ucListItem lbPA;
        private VALBERA.Windows.Forms.ucListItem lbPB;
    }
}
