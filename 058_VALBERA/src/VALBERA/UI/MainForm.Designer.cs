namespace VALBERA.UI
{
	partial class MainForm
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
			this.pnl = new VALBERA.Windows.Forms.ucPanel();
			this.btnSetup = new VALBERA.Windows.Forms.ucButton();
			this.btnCalibrator = new VALBERA.Windows.Forms.ucButton();
			this.btnDataManager = new VALBERA.Windows.Forms.ucButton();
			this.pnl.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnl
			// 
			this.pnl.AutoScroll = true;
			this.pnl.Controls.Add(this.btnSetup);
			this.pnl.Controls.Add(this.btnCalibrator);
			this.pnl.Controls.Add(this.btnDataManager);
			this.pnl.Location = new System.Drawing.Point(0, 620);
			this.pnl.Name = "pnl";
			this.pnl.Size = new System.Drawing.Size(480, 180);
			// 
			// btnSetup
			// 
			this.btnSetup.LocalizableTextKeyword = "Setup_Title";
			this.btnSetup.Location = new System.Drawing.Point(320, 0);
			this.btnSetup.Name = "btnSetup";
			this.btnSetup.Size = new System.Drawing.Size(160, 180);
			this.btnSetup.TabIndex = 0;
			this.btnSetup.Text = "Setup_Title";
			this.btnSetup.TextHeight = 60;
			this.btnSetup.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.ImageAboveText;
			this.btnSetup.TransParent = true;
			this.btnSetup.Tapped += new System.EventHandler(this.btnSetup_Tapped);
			// 
			// btnCalibrator
			// 
			this.btnCalibrator.LocalizableTextKeyword = "Calibrator";
			this.btnCalibrator.Location = new System.Drawing.Point(0, 0);
			this.btnCalibrator.Name = "btnCalibrator";
			this.btnCalibrator.Size = new System.Drawing.Size(160, 180);
			this.btnCalibrator.TabIndex = 1;
			this.btnCalibrator.Text = "Calibrator";
			this.btnCalibrator.TextHeight = 58;
			this.btnCalibrator.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.ImageAboveText;
			this.btnCalibrator.TransParent = true;
			this.btnCalibrator.Tapped += new System.EventHandler(this.btnCalibrator_Tapped);
			// 
			// btnDataManager
			// 
			this.btnDataManager.LocalizableTextKeyword = "Setup_DataManagement";
			this.btnDataManager.Location = new System.Drawing.Point(160, 0);
			this.btnDataManager.Name = "btnDataManager";
			this.btnDataManager.Size = new System.Drawing.Size(160, 180);
			this.btnDataManager.TabIndex = 2;
			this.btnDataManager.Text = "Setup_DataManagement";
			this.btnDataManager.TextHeight = 60;
			this.btnDataManager.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.ImageAboveText;
			this.btnDataManager.TransParent = true;
			this.btnDataManager.Tapped += new System.EventHandler(this.btnDataManager_Tapped);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(480, 800);
			this.Controls.Add(this.pnl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "MainForm";
			this.Text = "VALBERA";
			this.pnl.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private VALBERA.Windows.Forms.ucFlipTabControl tabApps;
		private VALBERA.Windows.Forms.ucPanel pnl;
		private VALBERA.Windows.Forms.ucButton btnSetup;
		private VALBERA.Windows.Forms.ucButton btnCalibrator;
		private VALBERA.Windows.Forms.ucButton btnDataManager;
	}
}
