namespace VALBERA.UI.Setup
{
    partial class CalibrationItemSelectForm
    {
        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucListBox liBox;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.liBox = new VALBERA.Windows.Forms.ucListBox();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Normal;
            this.titleBar.TabIndex = 0;
            // 
            // liBox
            // 
            this.liBox.FirstBorder = false;
            this.liBox.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.liBox.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.liBox.ItemHeight = 65;
            this.liBox.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Normal;
            this.liBox.Location = new System.Drawing.Point(0, 120);
            this.liBox.Name = "liBox";
            this.liBox.ScrollerPos = 0;
            this.liBox.Size = new System.Drawing.Size(480, 680);
            this.liBox.TabIndex = 1;
            this.liBox.TotalItemCount = 0;
            // 
            // CalibrationItemSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liBox);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CalibrationItemSelectForm";
            this.Text = "CalibrationItemSelectForm";
            this.ResumeLayout(false);
        }
    }
}
