namespace VALBERA.App.DataLogger.UI
{
    partial class ucXControlButton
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
            this.btnLeft = new VALBERA.Windows.Forms.ucButton();
            this.btnRight = new VALBERA.Windows.Forms.ucButton();
            this.lblX = new VALBERA.Windows.Forms.ucLabel();
            this.lblTime = new VALBERA.Windows.Forms.ucLabel();
            this.SuspendLayout();
            // 
            // btnLeft
            // 
            this.btnLeft.CancelSelectedColor = false;
            this.btnLeft.Font = new System.Drawing.Font("宋体", 9F);
            this.btnLeft.IsDefaultColorKey = true;
            this.btnLeft.Location = new System.Drawing.Point(1, 1);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(40, 68);
            this.btnLeft.TabIndex = 0;
            this.btnLeft.TextHeight = 50;
            this.btnLeft.TextMarin = 0;
            this.btnLeft.TouchEnabled = true;
            this.btnLeft.TransParent = false;
            this.btnLeft.Tapped += new System.EventHandler(this.btnLeft_Tapped);
            // 
            // btnRight
            // 
            this.btnRight.CancelSelectedColor = false;
            this.btnRight.Font = new System.Drawing.Font("宋体", 9F);
            this.btnRight.IsDefaultColorKey = true;
            this.btnRight.Location = new System.Drawing.Point(179, 1);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new System.Drawing.Size(40, 68);
            this.btnRight.TabIndex = 1;
            this.btnRight.TextHeight = 50;
            this.btnRight.TextMarin = 0;
            this.btnRight.TouchEnabled = true;
            this.btnRight.TransParent = false;
            this.btnRight.Tapped += new System.EventHandler(this.btnRight_Tapped);
            // 
            // lblX
            // 
            this.lblX.Font = new System.Drawing.Font("宋体", 9F);
            this.lblX.IsDefaultColorKey = true;
            this.lblX.Location = new System.Drawing.Point(42, 0);
            this.lblX.Name = "lblX";
            this.lblX.Size = new System.Drawing.Size(136, 35);
            this.lblX.TabIndex = 2;
            this.lblX.Text = "ucLabel1";
            this.lblX.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextBeforeImage;
            this.lblX.TouchEnabled = true;
            this.lblX.Transparent = false;
            this.lblX.Tapped += new System.EventHandler(this.Time_Tapped);
            // 
            // lblTime
            // 
            this.lblTime.Font = new System.Drawing.Font("宋体", 9F);
            this.lblTime.IsDefaultColorKey = true;
            this.lblTime.Location = new System.Drawing.Point(42, 35);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(136, 35);
            this.lblTime.TabIndex = 3;
            this.lblTime.Text = "00:20";
            this.lblTime.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextBeforeImage;
            this.lblTime.TouchEnabled = true;
            this.lblTime.Transparent = false;
            this.lblTime.Tapped += new System.EventHandler(this.Time_Tapped);
            // 
            // ucXControlButton
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblX);
            this.Controls.Add(this.btnLeft);
            this.Controls.Add(this.btnRight);
            this.Controls.Add(this.lblTime);
            this.Name = "ucXControlButton";
            this.Size = new System.Drawing.Size(220, 70);
            this.ResumeLayout(false);

        }

        #endregion

        private VALBERA.Windows.Forms.ucButton btnLeft;
        private VALBERA.Windows.Forms.ucButton btnRight;
        private VALBERA.Windows.Forms.ucLabel lblX;
        private VALBERA.Windows.Forms.ucLabel lblTime;
    }
}
