namespace VALBERA.UI.Base.SensorLibrary
{
    partial class SensorsSelectForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucAutoPageIndicator indicator;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.indicator = new VALBERA.Windows.Forms.ucAutoPageIndicator();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.StyleD;
            this.titleBar.TabIndex = 0;
            // 
            // indicator
            // 
            this.indicator.Location = new System.Drawing.Point(90, 740);
            this.indicator.Size = new System.Drawing.Size(300, 60);
            this.indicator.OnBtnPageTapped += new System.EventHandler(this.indicator_OnBtnPageTapped);
            // 
            // SensorsSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.indicator);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SensorsSelectForm";
            this.Text = "SensorsSelectForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
