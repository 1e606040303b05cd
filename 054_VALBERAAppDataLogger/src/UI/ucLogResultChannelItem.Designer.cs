namespace VALBERA.App.DataLogger.UI
{
    partial class ucLogResultChannelItem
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
            this.lblItemImg = new VALBERA.Windows.Forms.ucLabel();
            this.lblTitle = new VALBERA.Windows.Forms.ucNumericLabel();
            this.lblMaxValue = new VALBERA.Windows.Forms.ucCoupletLabel();
            this.lblMinValue = new VALBERA.Windows.Forms.ucCoupletLabel();
            this.lblStdValue = new VALBERA.Windows.Forms.ucCoupletLabel();
            this.lblPPValue = new VALBERA.Windows.Forms.ucCoupletLabel();
            this.lblAVGValue = new VALBERA.Windows.Forms.ucCoupletLabel();
            this.SuspendLayout();
            // 
            // lblItemImg
            // 
            this.lblItemImg.Alignment = VALBERA.Windows.Forms.Alignment.MiddleCenter;
            this.lblItemImg.Font = new System.Drawing.Font("宋体", 9F);
            this.lblItemImg.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.lblItemImg.IsDefaultColorKey = false;
            this.lblItemImg.Location = new System.Drawing.Point(8, 12);
            this.lblItemImg.Name = "lblItemImg";
            this.lblItemImg.Size = new System.Drawing.Size(50, 50);
            this.lblItemImg.TabIndex = 2;
            this.lblItemImg.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            // 
            // lblTitle
            // 
            this.lblTitle.Alignment = VALBERA.Windows.Forms.Alignment.MiddleCenter;
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.lblTitle.IsDefaultColorKey = false;
            this.lblTitle.Location = new System.Drawing.Point(66, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(411, 50);
            this.lblTitle.TabIndex = 3;
            this.lblTitle.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextBeforeImage;
            // 
            // lblMaxValue
            //     
            this.lblMaxValue.ActiveImage = null;
            this.lblMaxValue.AutoAdjustmentFont = true;
            this.lblMaxValue.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.lblMaxValue.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F);
            this.lblMaxValue.Image = null;
            this.lblMaxValue.IsForwardingClickToParent = true;
            this.lblMaxValue.Location = new System.Drawing.Point(0, 85);
            this.lblMaxValue.Name = "lblMaxValue";
            this.lblMaxValue.SecondText = null;
            this.lblMaxValue.Size = new System.Drawing.Size(96, 55);
            this.lblMaxValue.TabIndex = 5;
            this.lblMaxValue.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lblMaxValue.Transparent = false;
            // 
            // lblMinValue
            // 
            this.lblMinValue.ActiveImage = null;
            this.lblMinValue.AutoAdjustmentFont = true;
            this.lblMinValue.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.lblMinValue.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F);
            this.lblMinValue.Image = null;
            this.lblMinValue.IsForwardingClickToParent = true;
            this.lblMinValue.Location = new System.Drawing.Point(96, 85);
            this.lblMinValue.Name = "lblMinValue";
            this.lblMinValue.SecondText = null;
            this.lblMinValue.Size = new System.Drawing.Size(96, 55);
            this.lblMinValue.TabIndex = 6;
            this.lblMinValue.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lblMinValue.Transparent = false;
            // 
            // lblStdValue
            // 
            this.lblStdValue.ActiveImage = null;
            this.lblStdValue.AutoAdjustmentFont = true;
            this.lblStdValue.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.lblStdValue.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F);
            this.lblStdValue.Image = null;
            this.lblStdValue.IsForwardingClickToParent = true;
            this.lblStdValue.Location = new System.Drawing.Point(384, 85);
            this.lblStdValue.Name = "lblStdValue";
            this.lblStdValue.SecondText = null;
            this.lblStdValue.Size = new System.Drawing.Size(96, 55);
            this.lblStdValue.TabIndex = 7;
            this.lblStdValue.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lblStdValue.Transparent = false;
            // 
            // lblPPValue
            // 
            this.lblPPValue.ActiveImage = null;
            this.lblPPValue.AutoAdjustmentFont = true;
            this.lblPPValue.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.lblPPValue.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F);
            this.lblPPValue.Image = null;
            this.lblPPValue.IsForwardingClickToParent = true;
            this.lblPPValue.Location = new System.Drawing.Point(288, 85);
            this.lblPPValue.Name = "lblPPValue";
            this.lblPPValue.SecondText = null;
            this.lblPPValue.Size = new System.Drawing.Size(96, 55);
            this.lblPPValue.TabIndex = 8;
            this.lblPPValue.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lblPPValue.Transparent = false;
            // 
            // lblAVGValue
            // 
            this.lblAVGValue.ActiveImage = null;
            this.lblAVGValue.AutoAdjustmentFont = true;
            this.lblAVGValue.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.lblAVGValue.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F);
            this.lblAVGValue.Image = null;
            this.lblAVGValue.IsForwardingClickToParent = true;
            this.lblAVGValue.Location = new System.Drawing.Point(192, 85);
            this.lblAVGValue.Name = "lblAVGValue";
            this.lblAVGValue.SecondText = null;
            this.lblAVGValue.Size = new System.Drawing.Size(96, 55);
            this.lblAVGValue.TabIndex = 9;
            this.lblAVGValue.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lblAVGValue.Transparent = false;
            // 
            // ucLogResultChannelItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblItemImg);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblMaxValue);
            this.Controls.Add(this.lblMinValue);
            this.Controls.Add(this.lblStdValue);
            this.Controls.Add(this.lblPPValue);
            this.Controls.Add(this.lblAVGValue);
            this.Name = "ucLogResultChannelItem";
            this.Size = new System.Drawing.Size(480, 140);
            this.ResumeLayout(false);

        }

        #endregion

        private VALBERA.Windows.Forms.ucLabel lblItemImg;
        private VALBERA.Windows.Forms.ucNumericLabel lblTitle;
        public VALBERA.Windows.Forms.ucCoupletLabel lblMaxValue;
        public VALBERA.Windows.Forms.ucCoupletLabel lblMinValue;
        public VALBERA.Windows.Forms.ucCoupletLabel lblStdValue;
        public VALBERA.Windows.Forms.ucCoupletLabel lblPPValue;
        public VALBERA.Windows.Forms.ucCoupletLabel lblAVGValue;
    }
}
