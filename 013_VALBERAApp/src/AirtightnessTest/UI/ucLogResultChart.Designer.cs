namespace VALBERA.App.AirtightnessTest.UI
{
    partial class ucLogResultChart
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

        private void InitializeComponent()
        {
            this.lbUnit = new VALBERA.Windows.Forms.ucLabel();
            this.SuspendLayout();
            // 
            // lbUnit
            // 
            this.lbUnit.IsDefaultColorKey = false;
            this.lbUnit.IsGrayed = false;
            this.lbUnit.Location = new System.Drawing.Point(4, 4);
            this.lbUnit.Name = "lbUnit";
            this.lbUnit.Size = new System.Drawing.Size(480, 30);
            this.lbUnit.TabIndex = 0;
            this.lbUnit.Text = "ucLabel1";
            this.lbUnit.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Overlay;
            this.lbUnit.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lbUnit.Font = new System.Drawing.Font("Lucida Sans Unicode", 14F, System.Drawing.FontStyle.Regular);
            this.lbUnit.TouchEnabled = false;
            // 
            // ucLogResultChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "ucLogResultChart";
            this.Controls.Add(this.lbUnit);
            this.Size = new System.Drawing.Size(480, 620);
            this.ResumeLayout(false);
        }

        #endregion

        private VALBERA.Windows.Forms.ucLabel lbUnit;
    }
}
