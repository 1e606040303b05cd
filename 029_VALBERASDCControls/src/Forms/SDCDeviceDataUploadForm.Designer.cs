namespace VALBERA.SDCControls.Forms
{
    partial class SDCDeviceDataUploadForm
    {
        private VALBERA.Windows.Forms.ucProgressBar progressBar;
        private VALBERA.Windows.Forms.ucLabelButton lblFileName;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SDCDeviceDataUploadForm));
            this.progressBar = new VALBERA.Windows.Forms.ucProgressBar();
            this.lblFileName = new VALBERA.Windows.Forms.ucLabelButton();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.DisplayFormat = VALBERA.Windows.Forms.DisplayFormat.Percent;
            this.progressBar.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.progressBar.Location = new System.Drawing.Point(92, 240);
            this.progressBar.Name = "progressBar";
            this.progressBar.ProgressBar = ((System.Drawing.Image)(resources.GetObject("progressBar.ProgressBar")));
            this.progressBar.ProgressBarSolid = ((System.Drawing.Image)(resources.GetObject("progressBar.ProgressBarSolid")));
            this.progressBar.Size = new System.Drawing.Size(540, 45);
            this.progressBar.TabIndex = 1;
            this.progressBar.Text = "ucProgressBar1";
            this.progressBar.TransParent = false;
            // 
            // lblFileName
            // 
            this.lblFileName.Enabled = false;
            this.lblFileName.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.lblFileName.Location = new System.Drawing.Point(5, 65);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(725, 55);
            this.lblFileName.TabIndex = 2;
            this.lblFileName.Text = "ucLabelButton1";
            this.lblFileName.TextHeight = 30;
            this.lblFileName.Visible = false;
            // 
            // SDCDeviceDataUploadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SDCDeviceDataUploadForm";
            this.Text = "SDCDeviceDataUploadForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
