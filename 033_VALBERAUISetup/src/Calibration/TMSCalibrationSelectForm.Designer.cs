using VALBERA.Windows.Forms;
namespace VALBERA.UI.Setup.Calibration
{
	partial class TMSCalibrationSelectForm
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

		#region Windows 窗体设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			titleBar = new VALBERA.UI.Components.ucTitleBar();
			liDC = new VALBERA.Windows.Forms.ucListItem();
			liAC = new VALBERA.Windows.Forms.ucListItem();
			liCoe = new VALBERA.Windows.Forms.ucListItem();
			liFrequency = new ucListItem();
			SuspendLayout();
			// 
			// titleBar
			// 
			titleBar.Location = new System.Drawing.Point(0, 50);
			titleBar.Name = "titleBar";
			titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Back;
			titleBar.TabIndex = 0;
			// 
			// liDC
			// 
			liDC.LocalizableHeadTextKeyword = "";
			liDC.Location = new System.Drawing.Point(0, 120);
			liDC.Name = "liDC";
			liDC.Size = new System.Drawing.Size(480, 75);
			liDC.TabIndex = 1;
			liDC.Text = "ucListItem1";
			liDC.Tapped += liDC_Tapped;
			// 
			// liFrequency
			// 
			liFrequency.LocalizableHeadTextKeyword = "";
			liFrequency.Location = new System.Drawing.Point(0, 195);
			liFrequency.Name = "liFrequency";
			liFrequency.Size = new System.Drawing.Size(480, 75);
			liFrequency.TabIndex = 1;
			liFrequency.Text = "ucListItem1";
			liFrequency.Tapped += liFrequency_Tapped;
			// 
			// liAC
			// 
			liAC.LocalizableHeadTextKeyword = "";
			liAC.Location = new System.Drawing.Point(0, 280);
			liAC.Name = "liAC";
			liAC.Size = new System.Drawing.Size(480, 75);
			liAC.TabIndex = 2;
			liAC.Text = "ucListItem1";
			liAC.Tapped += liAC_Tapped;
			// 
			// liCoe
			// 
			liCoe.LocalizableHeadTextKeyword = "";
			liCoe.Location = new System.Drawing.Point(0,270);
			liCoe.Name = "liCoe";
			liCoe.Size = new System.Drawing.Size(480, 75);
			liCoe.TabIndex = 3;
			liCoe.Text = "ucListItem1";
			liCoe.Tapped += liCoe_Tapped;
			// 
			// TMSCalibrationSelectForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			ClientSize = new System.Drawing.Size(480, 800);
			Controls.Add(liCoe);
			Controls.Add(liAC);
			Controls.Add(liDC);
			Controls.Add(liFrequency);
			Controls.Add(titleBar);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			Name = "TMSCalibrationSelectForm";
			Text = "TMSCalibrationSelectForm";
			ResumeLayout(false);

		}

		#endregion

		private VALBERA.UI.Components.ucTitleBar titleBar;
		private VALBERA.Windows.Forms.ucListItem liDC;
		private VALBERA.Windows.Forms.ucListItem liAC;
		private VALBERA.Windows.Forms.ucListItem liCoe;
		private ucListItem liFrequency;
	}
}
