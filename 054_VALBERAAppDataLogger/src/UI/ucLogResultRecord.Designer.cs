using System.Drawing;
using System.Windows.Forms;
using VALBERA.Windows.Forms;

namespace VALBERA.App.DataLogger.UI
{
    public partial class ucLogResultRecord
    {
        private ucAutoPageIndicator pageIndicator;
        private ucLabel lblDataNotExit;
        private ucPanel pnlData;

        private void InitializeComponent()
        {
            this.pageIndicator = new ucAutoPageIndicator();
            this.pnlData = new ucPanel();
            this.lblDataNotExit = new ucLabel();
            this.SuspendLayout();
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new Font("宋体", 9F, FontStyle.Regular);
            this.pageIndicator.ForeColor = Color.FromArgb(200, 200, 200);
            this.pageIndicator.Location = new Point(85, 585);
            this.pageIndicator.Name = "pageIndicator";
            this.pageIndicator.SelectedPageIndex = 0;
            this.pageIndicator.Size = new Size(480, 35);
            this.pageIndicator.TabIndex = 4;
            this.pageIndicator.TotalPageNo = 1;
            // 
            // lblDataNotExit
            // 
            this.lblDataNotExit.IsDefaultColorKey = false;
            this.lblDataNotExit.Location = new Point(136, 233);
            this.lblDataNotExit.Name = "lblDataNotExit";
            this.lblDataNotExit.Size = new Size(200, 100);
            this.lblDataNotExit.TabIndex = 0;
            this.lblDataNotExit.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            // 
            // pnlData
            // 
            this.pnlData.AutoScroll = true;
            this.pnlData.Controls.Add(this.lblDataNotExit);
            this.pnlData.Location = new Point(0, 0);
            this.pnlData.Name = "pnlData";
            this.pnlData.Size = new Size(480, 580);
            // 
            // ucLogResultRecord
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.pageIndicator);
            this.Controls.Add(this.pnlData);
            this.Name = "ucLogResultRecord";
            this.Size = new Size(480, 620);
            this.ResumeLayout(false);
        }
    }
}
