namespace VALBERA.UI.HART.Components
{
    partial class TemperatureRefSelectionForm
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
            this.liTempratureMeasure = new VALBERA.Windows.Forms.ucListItem();
            this.liTemperatureSource = new VALBERA.Windows.Forms.ucListItem();
            this.liExtReference = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.LocalizableTitleKeyword = "Reference_Selection";
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Sub;
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "Reference_Selection";
            // 
            // liTempratureMeasure
            // 
            this.liTempratureMeasure.HeadText = "TemperatureM";
            this.liTempratureMeasure.LocalizableHeadTextKeyword = "TemperatureM";
            this.liTempratureMeasure.Location = new System.Drawing.Point(0, 120);
            this.liTempratureMeasure.Name = "liTempratureMeasure";
            this.liTempratureMeasure.Size = new System.Drawing.Size(480, 75);
            this.liTempratureMeasure.TabIndex = 1;
            this.liTempratureMeasure.Tag = 1;
            this.liTempratureMeasure.TouchEnabled = false;
            this.liTempratureMeasure.Tapped += new System.EventHandler(this.listItem_Tapped);
            // 
            // liTemperatureSource
            // 
            this.liTemperatureSource.HeadText = "TemperatureS";
            this.liTemperatureSource.LocalizableHeadTextKeyword = "TemperatureS";
            this.liTemperatureSource.Location = new System.Drawing.Point(0, 195);
            this.liTemperatureSource.Name = "liTemperatureSource";
            this.liTemperatureSource.Size = new System.Drawing.Size(480, 75);
            this.liTemperatureSource.TabIndex = 2;
            this.liTemperatureSource.Tag = 2;
            this.liTemperatureSource.Text = "ucListItem1";
            this.liTemperatureSource.TouchEnabled = false;
            this.liTemperatureSource.Tapped += new System.EventHandler(this.listItem_Tapped);
            // 
            // liExtReference
            // 
            this.liExtReference.HeadText = "External_Reference";
            this.liExtReference.LocalizableHeadTextKeyword = "External_Reference";
            this.liExtReference.Location = new System.Drawing.Point(0, 270);
            this.liExtReference.Name = "liExtReference";
            this.liExtReference.Size = new System.Drawing.Size(480, 75);
            this.liExtReference.TabIndex = 3;
            this.liExtReference.Tag = 0;
            this.liExtReference.TouchEnabled = false;
            this.liExtReference.Tapped += new System.EventHandler(this.listItem_Tapped);
            // 
            // TemperatureRefSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liExtReference);
            this.Controls.Add(this.liTemperatureSource);
            this.Controls.Add(this.liTempratureMeasure);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TemperatureRefSelectionForm";
            this.Text = "TemperatureRefSelectionForm";
            this.ResumeLayout(false);
        }

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucListItem liTempratureMeasure;
        private VALBERA.Windows.Forms.ucListItem liTemperatureSource;
        private VALBERA.Windows.Forms.ucListItem liExtReference;
    }
}
