namespace VALBERA.UI.Setup.Services.Maintenance
{
    partial class PMOverRangeModuleForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.liExtA = new VALBERA.Windows.Forms.ucListItem();
            this.liExtB = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Close;
            this.titleBar.TabIndex = 0;
            // 
            // liExtA
            // 
            this.liExtA.LocalizableHeadTextKeyword = "";
            this.liExtA.Location = new System.Drawing.Point(0, 120);
            this.liExtA.Name = "liExtA";
            this.liExtA.Size = new System.Drawing.Size(480, 75);
            this.liExtA.TabIndex = 1;
            this.liExtA.Visible = false;
            // 
            // liExtB
            // 
            this.liExtB.LocalizableHeadTextKeyword = "";
            this.liExtB.Location = new System.Drawing.Point(0, 195);
            this.liExtB.Name = "liExtB";
            this.liExtB.Size = new System.Drawing.Size(480, 75);
            this.liExtB.TabIndex = 2;
            this.liExtB.Visible = false;
            // 
            // PMOverRangeModuleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liExtB);
            this.Controls.Add(this.liExtA);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PMOverRangeModuleForm";
            this.Text = "PMOverRangeModuleForm";
            this.ResumeLayout(false);
        }

        #endregion

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucListItem liExtA;
        private VALBERA.Windows.Forms.ucListItem liExtB;
    }
}
