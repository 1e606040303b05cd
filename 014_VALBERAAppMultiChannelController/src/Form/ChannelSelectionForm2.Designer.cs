using VALBERA.UI.Components;
namespace VALBERA.App.MultiChannelController.Form
{
    partial class ChannelSelectionForm2
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private ucTitleBar ucTitleBar1;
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
            this.ucTitleBar1 = new VALBERA.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // ucTitleBar1
            // 
            this.ucTitleBar1.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar1.Name = "ucTitleBar1";
            this.ucTitleBar1.Style = VALBERA.UI.Components.TitleBarStyle.EmptyRight;
            this.ucTitleBar1.TabIndex = 0;
            // 
            // ChannelSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.ucTitleBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ChannelSelectionForm";
            this.Text = "ChannelSelectionForm";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
