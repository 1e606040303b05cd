namespace VALBERA.App.Task.Creation.Operation
{
    partial class CopyInstrumentForm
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
            this.lbName = new VALBERA.Windows.Forms.ucListItem();
            this.lbSN = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            //
            // titleBar
            //
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.CloseCancel;
            this.titleBar.TabIndex = 0;
            //
            // lbName
            //
            this.lbName.Location = new System.Drawing.Point(0, 125);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(480, 75);
            this.lbName.TabIndex = 1;
            this.lbName.Text = "ucLabelButton1";
            //
            // lbSN
            //
            this.lbSN.Location = new System.Drawing.Point(0, 210);
            this.lbSN.Name = "lbSN";
            this.lbSN.Size = new System.Drawing.Size(480, 75);
            this.lbSN.TabIndex = 2;
            this.lbSN.Text = "ucLabelButton1";
            //
            // CopyInstrumentForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.lbName);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.lbSN);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CopyInstrumentForm";
            this.Text = "CopyInstrumentForm";
            this.ResumeLayout(false);

        }

        #endregion

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucListItem lbName;
        private VALBERA.Windows.Forms.ucListItem lbSN;
    }
}
