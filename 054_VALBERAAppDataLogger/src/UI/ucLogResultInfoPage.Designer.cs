namespace VALBERA.App.DataLogger.UI
{
    partial class ucLogResultInfoPage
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
            this.lblTitle = new VALBERA.Windows.Forms.ucLabel();
            this.lblStartTime = new VALBERA.Windows.Forms.ucLabel();
            this._flipTabControl = new VALBERA.Windows.Forms.ucFlipTabControl();
            this.lblEndTime = new VALBERA.Windows.Forms.ucLabel();
            this.lblRecordCount = new VALBERA.Windows.Forms.ucLabel();
            this.lblInterval = new VALBERA.Windows.Forms.ucLabel();
            this.lblRecordTime = new VALBERA.Windows.Forms.ucLabel();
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
            this.lblTitle.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lblTitle.TouchEnabled = false;
            this.lblTitle.Transparent = false;
            // 
            // lblStartTime
            // 
            this.lblStartTime.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lblStartTime.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
            this.lblStartTime.ForeColor = System.Drawing.Color.White;
            this.lblStartTime.IsDefaultColorKey = false;
            this.lblStartTime.Location = new System.Drawing.Point(0, 40);
            this.lblStartTime.Name = "lblStartTime";
            this.lblStartTime.Size = new System.Drawing.Size(480, 40);
            this.lblStartTime.TabIndex = 1;
            this.lblStartTime.Text = "ucLabel2";
            this.lblStartTime.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lblStartTime.TouchEnabled = false;
            this.lblStartTime.Transparent = false;
            // 
            // _flipTabControl
            // 
            this._flipTabControl.AutoScroll = true;
            this._flipTabControl.FooterHeight = 0;
            this._flipTabControl.Location = new System.Drawing.Point(0, 200);
            this._flipTabControl.Name = "_flipTabControl";
            this._flipTabControl.Size = new System.Drawing.Size(480, 420);
            this._flipTabControl.TransitionAreaWidth = 150;
            // 
            // lblEndTime
            // 
            this.lblEndTime.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lblEndTime.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
            this.lblEndTime.ForeColor = System.Drawing.Color.White;
            this.lblEndTime.IsDefaultColorKey = false;
            this.lblEndTime.Location = new System.Drawing.Point(0, 80);
            this.lblEndTime.Name = "lblEndTime";
            this.lblEndTime.Size = new System.Drawing.Size(480, 40);
            this.lblEndTime.TabIndex = 3;
            this.lblEndTime.Text = "ucLabel2";
            this.lblEndTime.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lblEndTime.TouchEnabled = false;
            this.lblEndTime.Transparent = false;
            // 
            // lblRecordCount
            // 
            this.lblRecordCount.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lblRecordCount.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
            this.lblRecordCount.ForeColor = System.Drawing.Color.White;
            this.lblRecordCount.IsDefaultColorKey = false;
            this.lblRecordCount.Location = new System.Drawing.Point(0, 200);
            this.lblRecordCount.Name = "lblRecordCount";
            this.lblRecordCount.Size = new System.Drawing.Size(480, 40);
            this.lblRecordCount.TabIndex = 7;
            this.lblRecordCount.Text = "ucLabel2";
            this.lblRecordCount.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lblRecordCount.TouchEnabled = false;
            this.lblRecordCount.Transparent = false;
            // 
            // lblInterval
            // 
            this.lblInterval.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lblInterval.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
            this.lblInterval.ForeColor = System.Drawing.Color.White;
            this.lblInterval.IsDefaultColorKey = false;
            this.lblInterval.Location = new System.Drawing.Point(0, 160);
            this.lblInterval.Name = "lblInterval";
            this.lblInterval.Size = new System.Drawing.Size(480, 40);
            this.lblInterval.TabIndex = 6;
            this.lblInterval.Text = "ucLabel2";
            this.lblInterval.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lblInterval.TouchEnabled = false;
            this.lblInterval.Transparent = false;
            // 
            // lblRecordTime
            // 
            this.lblRecordTime.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lblRecordTime.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
            this.lblRecordTime.ForeColor = System.Drawing.Color.White;
            this.lblRecordTime.IsDefaultColorKey = false;
            this.lblRecordTime.Location = new System.Drawing.Point(0, 120);
            this.lblRecordTime.Name = "lblRecordTime";
            this.lblRecordTime.Size = new System.Drawing.Size(480, 40);
            this.lblRecordTime.TabIndex = 8;
            this.lblRecordTime.Text = "ucLabel2";
            this.lblRecordTime.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lblRecordTime.TouchEnabled = false;
            this.lblRecordTime.Transparent = false;
            // 
            // ucLogResultInfoPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblEndTime);
            this.Controls.Add(this.lblStartTime);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this._flipTabControl);
            this.Controls.Add(this.lblRecordCount);
            this.Controls.Add(this.lblInterval);
            this.Controls.Add(this.lblRecordTime);
            this.Name = "ucLogResultInfoPage";
            this.Size = new System.Drawing.Size(480, 620);
            this.ResumeLayout(false);

        }

        #endregion

        private VALBERA.Windows.Forms.ucLabel lblTitle;
        private VALBERA.Windows.Forms.ucLabel lblStartTime;
        private VALBERA.Windows.Forms.ucFlipTabControl _flipTabControl;
        private VALBERA.Windows.Forms.ucLabel lblEndTime;
        private VALBERA.Windows.Forms.ucLabel lblRecordCount;
        private VALBERA.Windows.Forms.ucLabel lblInterval;
        private VALBERA.Windows.Forms.ucLabel lblRecordTime;
    }
}
