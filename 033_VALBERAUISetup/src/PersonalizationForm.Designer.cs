namespace VALBERA.UI.Setup
{
    partial class PersonalizationForm
    {
        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucListItem liDate;
        private VALBERA.Windows.Forms.ucListItem liSound;
        private VALBERA.Windows.Forms.ucListItem liLanguage;
        private VALBERA.Windows.Forms.ucListItem liCSVDelimiter;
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
            this.liDate = new VALBERA.Windows.Forms.ucListItem();
            this.liSound = new VALBERA.Windows.Forms.ucListItem();
            this.liLanguage = new VALBERA.Windows.Forms.ucListItem();
            this.liCSVDelimiter = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Normal;
            this.titleBar.TabIndex = 0;
            // 
            // liCSVDelimiter
            // 
            this.liCSVDelimiter.Size = new System.Drawing.Size(480, 80);
            this.liCSVDelimiter.Location = new System.Drawing.Point(0, 360);
            this.liCSVDelimiter.LocalizableHeadTextKeyword = "";
            this.liCSVDelimiter.Tapped += new System.EventHandler(this.liCSVFormat_Tapped);
            // 
            // liDate
            // 
            this.liDate.LocalizableHeadTextKeyword = "";
            this.liDate.Location = new System.Drawing.Point(0, 280);
            this.liDate.Name = "liDate";
            this.liDate.Size = new System.Drawing.Size(480, 80);
            this.liDate.TabIndex = 1;
            this.liDate.Text = "ucListItem1";
            this.liDate.Tapped += new System.EventHandler(this.liDate_Tapped);
            // 
            // liSound
            // 
            this.liSound.LocalizableHeadTextKeyword = "";
            this.liSound.Location = new System.Drawing.Point(0, 120);
            this.liSound.Name = "liSound";
            this.liSound.Size = new System.Drawing.Size(480, 80);
            this.liSound.TabIndex = 2;
            this.liSound.Text = "ucListItem1";
            this.liSound.Tapped += new System.EventHandler(this.liSound_Tapped);
            // 
            // liLanguage
            // 
            this.liLanguage.LocalizableHeadTextKeyword = "";
            this.liLanguage.Location = new System.Drawing.Point(0, 200);
            this.liLanguage.Name = "liLanguage";
            this.liLanguage.Size = new System.Drawing.Size(480, 80);
            this.liLanguage.TabIndex = 6;
            this.liLanguage.Tapped += new System.EventHandler(this.liLanguage_Tapped);
            // 
            // PersonalizationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liLanguage);
            this.Controls.Add(this.liSound);
            this.Controls.Add(this.liDate);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.liCSVDelimiter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PersonalizationForm";
            this.Text = "PersonalizationForm";
            this.ResumeLayout(false);
        }
    }
}
