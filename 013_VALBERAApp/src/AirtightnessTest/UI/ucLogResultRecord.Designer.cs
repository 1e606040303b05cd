namespace VALBERA.App.AirtightnessTest.UI
{
    partial class ucLogResultRecord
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
            this.pageIndicator = new VALBERA.Windows.Forms.ucAutoPageIndicator();
            this.SuspendLayout();
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular);
            this.pageIndicator.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.pageIndicator.Location = new System.Drawing.Point(85, 585);
            this.pageIndicator.Name = "pageIndicator";
            this.pageIndicator.SelectedPageIndex = 0;
            this.pageIndicator.Size = new System.Drawing.Size(310, 35);
            this.pageIndicator.TabIndex = 2;
            this.pageIndicator.TotalPageNo = 1;
            // 
            // ucLogResultRecord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pageIndicator);
            this.Name = "ucLogResultRecord";
            this.Size = new System.Drawing.Size(480, 620);
            this.ResumeLayout(false);

        }

        #endregion

        private VALBERA.Windows.Forms.ucAutoPageIndicator pageIndicator;
    }
}
