namespace VALBERA.App.LeakTest.Result
{
    partial class ResultDetailsForm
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

        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.liDataHeader = new VALBERA.Windows.Forms.ucListItem();
            this.lblDataNotExit = new VALBERA.Windows.Forms.ucLabel();
            this.dataPanel = new VALBERA.Windows.Forms.ucPanel();
            this.pageIndicator = new VALBERA.Windows.Forms.ucAutoPageIndicator();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Back;
            // 
            // dataPanel
            // 
            this.dataPanel.Location = new System.Drawing.Point(0, 120);
            this.dataPanel.Size = new System.Drawing.Size(480, 620);
            this.dataPanel.AutoScroll = false;
            // 
            // liDataHeader
            // 
            this.liDataHeader.LocalizableHeadTextKeyword = "";
            this.liDataHeader.Location = new System.Drawing.Point(0, 120);
            this.liDataHeader.Name = "liDataHeader";
            this.liDataHeader.Size = new System.Drawing.Size(480, 40);
            this.liDataHeader.TabIndex = 2;
            // 
            // lblDataNotExit
            // 
            this.lblDataNotExit.Font = new System.Drawing.Font("SimSun", 14F, System.Drawing.FontStyle.Regular);
            this.lblDataNotExit.Location = new System.Drawing.Point(140, 160);
            this.lblDataNotExit.Name = "lblDataNotExit";
            this.lblDataNotExit.Size = new System.Drawing.Size(200, 100);
            this.lblDataNotExit.TabIndex = 0;
            this.lblDataNotExit.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Overlay;
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.pageIndicator.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.pageIndicator.Location = new System.Drawing.Point(85, 765);
            this.pageIndicator.Name = "pageIndicator";
            this.pageIndicator.SelectedPageIndex = 0;
            this.pageIndicator.Size = new System.Drawing.Size(310, 35);
            this.pageIndicator.TabIndex = 2;
            this.pageIndicator.TotalPageNo = 1;
            // 
            // ResultDetailsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liDataHeader);
            this.Controls.Add(this.lblDataNotExit);
            this.Controls.Add(this.pageIndicator);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultDetailsForm";
            this.ResumeLayout(false);
        }

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucLabel lblDataNotExit;
        private VALBERA.Windows.Forms.ucListItem liDataHeader;
        private VALBERA.Windows.Forms.ucPanel dataPanel;
        private VALBERA.Windows.Forms.ucAutoPageIndicator pageIndicator;
    }
}
