using VALBERA.Windows.Forms;

namespace VALBERA.UI.HART.Components
{
    partial class ucTSourceItemsMenu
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
            this.ucMenuItem1 = new ucMenuItem();
            this.ucMenuItem2 = new ucMenuItem();
            this.SuspendLayout();
            // 
            // ucMenuItem1
            // 
            this.ucMenuItem1.ActiveImage = null;
            this.ucMenuItem1.AutoAdjustmentFont = true;
            this.ucMenuItem1.Border = false;
            this.ucMenuItem1.BorderColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.ucMenuItem1.BottomLeftRound = false;
            this.ucMenuItem1.BottomRightRound = false;
            this.ucMenuItem1.ClickedHandler = null;
            this.ucMenuItem1.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.ucMenuItem1.IsDefaultColorKey = true;
            this.ucMenuItem1.Layout = VALBERA.Windows.Forms.TextImageLayout.TextAndImage;
            this.ucMenuItem1.Location = new System.Drawing.Point(0, 0);
            this.ucMenuItem1.Name = "ucMenuItem1";
            this.ucMenuItem1.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem1.TabIndex = 0;
            this.ucMenuItem1.Text = "ucMenuItem1";
            this.ucMenuItem1.TopLeftRound = false;
            this.ucMenuItem1.TopRightRound = false;
            this.ucMenuItem1.Visible = true;
            // 
            // ucMenuItem2
            // 
            this.ucMenuItem2.ActiveImage = null;
            this.ucMenuItem2.AutoAdjustmentFont = true;
            this.ucMenuItem2.Border = false;
            this.ucMenuItem2.BorderColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.ucMenuItem2.BottomLeftRound = false;
            this.ucMenuItem2.BottomRightRound = false;
            this.ucMenuItem2.ClickedHandler = null;
            this.ucMenuItem2.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.ucMenuItem2.IsDefaultColorKey = true;
            this.ucMenuItem2.Layout = VALBERA.Windows.Forms.TextImageLayout.TextAndImage;
            this.ucMenuItem2.Location = new System.Drawing.Point(196, 0);
            this.ucMenuItem2.Name = "ucMenuItem2";
            this.ucMenuItem2.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem2.TabIndex = 1;
            this.ucMenuItem2.Text = "ucMenuItem2";
            this.ucMenuItem2.TopLeftRound = false;
            this.ucMenuItem2.TopRightRound = false;
            this.ucMenuItem2.Visible = true;
            // 
            // ucTSourceItemsMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(400, 600);
            this.Controls.Add(this.ucMenuItem2);
            this.Controls.Add(this.ucMenuItem1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucTSourceItemsMenu";
            this.Text = "ucTSourceItemsMenu";
            this.ResumeLayout(false);

        }

        #endregion

        private ucMenuItem ucMenuItem1;
        private ucMenuItem ucMenuItem2;
    }
}
