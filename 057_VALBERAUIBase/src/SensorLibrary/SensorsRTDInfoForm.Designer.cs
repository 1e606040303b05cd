namespace VALBERA.UI.Base.SensorLibrary
{
    partial class SensorsRTDInfoForm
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
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.btnDelete = new VALBERA.Windows.Forms.ucToolButton();
            this.ucPanel = new VALBERA.Windows.Forms.ucPanel();
            this.liNote = new VALBERA.Windows.Forms.ucListItem();
            this.liSN = new VALBERA.Windows.Forms.ucListItem();
            this.liTRange = new VALBERA.Windows.Forms.ucListItem();
            this.liR0 = new VALBERA.Windows.Forms.ucListItem();
            this.liName = new VALBERA.Windows.Forms.ucListItem();
            this.btnEdit = new VALBERA.Windows.Forms.ucToolButton();
            this.ucPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnEdit
            // 
            this.btnEdit.Size = new System.Drawing.Size(240, 60);
            this.btnEdit.Location = new System.Drawing.Point(0, 740);
            this.btnEdit.Border = true;
            this.btnEdit.Tapped += btnEdit_Tapped;
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.CommonTitle;
            this.titleBar.TabIndex = 0;
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(240, 740);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(240, 60);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.TextHeight = 50;
            this.btnDelete.TransParent = false;
            this.btnDelete.Tapped += new System.EventHandler(this.btnDelete_Click);
            // 
            // ucPanel
            // 
            this.ucPanel.Controls.Add(this.liNote);
            this.ucPanel.Controls.Add(this.liSN);
            this.ucPanel.Controls.Add(this.liTRange);
            this.ucPanel.Controls.Add(this.liR0);
            this.ucPanel.Controls.Add(this.liName);
            this.ucPanel.Location = new System.Drawing.Point(0, 120);
            this.ucPanel.Name = "ucPanel";
            this.ucPanel.Size = new System.Drawing.Size(480, 600);
            // 
            // liNote
            // 
            this.liNote.LocalizableHeadTextKeyword = "Note";
            this.liNote.Location = new System.Drawing.Point(0, 300);
            this.liNote.Name = "liNote";
            this.liNote.Size = new System.Drawing.Size(480, 70);
            this.liNote.TabIndex = 16;
            this.liNote.HeadText = "VALBERA_Note";
            this.liNote.Tapped += new System.EventHandler(this.liNote_Click);
            // 
            // liSN
            // 
            this.liSN.LocalizableHeadTextKeyword = "SN";
            this.liSN.Location = new System.Drawing.Point(0, 75);
            this.liSN.Name = "liSN";
            this.liSN.Size = new System.Drawing.Size(480, 70);
            this.liSN.TabIndex = 13;
            this.liSN.HeadText = "VALBERA_SN";
            this.liSN.Tapped += new System.EventHandler(this.liSN_Click);
            // 
            // liTRange
            // 
            this.liTRange.LocalizableHeadTextKeyword = "Sensor_TRange";
            this.liTRange.Location = new System.Drawing.Point(0, 150);
            this.liTRange.Name = "liTRange";
            this.liTRange.Size = new System.Drawing.Size(480, 70);
            this.liTRange.TabIndex = 12;
            this.liTRange.HeadText = "VALBERA_Sensor_TRange";
            this.liTRange.Tapped += new System.EventHandler(this.liTRange_Click);
            // 
            // liR0
            // 
            this.liR0.Location = new System.Drawing.Point(0, 225);
            this.liR0.Name = "liR0";
            this.liR0.Size = new System.Drawing.Size(480, 70);
            this.liR0.TabIndex = 11;
            this.liR0.HeadText = "R0 (Ω)";
            this.liR0.Tapped += new System.EventHandler(this.liR0_Click);
            // 
            // liName
            // 
            this.liName.LocalizableHeadTextKeyword = "Sensor_Name";
            this.liName.Location = new System.Drawing.Point(0, 0);
            this.liName.Name = "liName";
            this.liName.Size = new System.Drawing.Size(480, 70);
            this.liName.TabIndex = 10;
            this.liName.HeadText = "Sensor_Name";
            this.liName.Tapped += new System.EventHandler(this.liName_Click);
            // 
            // SensorsRTDInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = false;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.ucPanel);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnEdit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SensorsRTDInfoForm";
            this.Text = "Setup_SensorsRTDInfoForm";
            this.ucPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        
        #endregion

        private VALBERA.UI.Components.ucTitleBar titleBar;

        private VALBERA.Windows.Forms.ucPanel ucPanel;

        private VALBERA.Windows.Forms.ucListItem liSN;
        private VALBERA.Windows.Forms.ucListItem liTRange;
        private VALBERA.Windows.Forms.ucListItem liR0;
        private VALBERA.Windows.Forms.ucListItem liName;
        private VALBERA.Windows.Forms.ucListItem liNote;
        private VALBERA.Windows.Forms.ucToolButton btnDelete;
        private VALBERA.Windows.Forms.ucToolButton btnEdit;
    }
}
