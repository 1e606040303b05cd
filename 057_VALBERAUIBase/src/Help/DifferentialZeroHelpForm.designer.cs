namespace VALBERA.UI.Base.Help
{
    partial class DifferentialZeroHelpForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.ucTitle = new VALBERA.UI.Components.ucTitleBar();
            this._flipTabControl = new VALBERA.Windows.Forms.ucFlipTabControl();
            this.SuspendLayout();
            // 
            // ucTitle
            // 
            this.ucTitle.Location = new System.Drawing.Point(0, 50);
            this.ucTitle.Name = "ucTitle";
            this.ucTitle.Style = VALBERA.UI.Components.TitleBarStyle.Normal;
            this.ucTitle.TabIndex = 0;
            // 
            // _flipTabControl
            // 
            this._flipTabControl.AutoScroll = true;
            this._flipTabControl.FooterHeight = 0;
            this._flipTabControl.Location = new System.Drawing.Point(0, 120);
            this._flipTabControl.Name = "_flipTabControl";
            this._flipTabControl.SelectedIndex = 0;
            this._flipTabControl.Size = new System.Drawing.Size(480, 680);
            this._flipTabControl.TransitionAreaWidth = 150;
            // 
            // DifferentialZeroHelpForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.Controls.Add(this.ucTitle);
            this.Controls.Add(this._flipTabControl);
            this.ClientSize = new System.Drawing.Size(480,800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DifferentialZeroHelpForm";
            this.Text = "DifferentialZeroHelpForm";
            this.ResumeLayout(false);
        }

        #endregion

    }
}
