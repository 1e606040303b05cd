namespace VALBERA.App.MultiChannelController.Form
{
    partial class MultiChannelTestRunningNewForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // 释放资源：
            foreach (View.ucSourcePanel item in this.sources)
            {
                item.SafeDispose();
            }

            foreach (View.ucMeasurePanel item in this.measures)
            {
                item.SafeDispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new View.ucThreeButtonBar();
            this.panel = new VALBERA.Windows.Forms.ucPanel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = View.TitleBarStyle.BackRightCustom;
            this.titleBar.TabIndex = 0;
            //
            // panel
            // 
            this.panel.AutoScroll = true;
            this.panel.Location = new System.Drawing.Point(0, 120);
            this.panel.Name = "panel";
            this.panel.Visible = true;
            this.panel.Size = new System.Drawing.Size(480, 680);
            // 
            // MultiChannelTestRunningNewForm
            // 
            this.components = new System.ComponentModel.Container();
            this.Controls.Add(titleBar);
            this.Controls.Add(panel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
