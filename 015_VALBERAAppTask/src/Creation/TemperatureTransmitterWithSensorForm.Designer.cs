namespace VALBERA.App.Task.Creation {
	
	public partial class TemperatureTransmitterWithSensorForm {
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
                components.Dispose();
			}
            RegisterMenuEvent(false);
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TemperatureIndicator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(480, 800);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "TemperatureIndicator";
			this.Text = "InstrumentInfoForm";
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
	}
}
