namespace VALBERA.UI.Base.ManualStep
{
    partial class ucManualStep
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnPreStep = new VALBERA.Windows.Forms.ucButton();
            this.btnNextStep = new VALBERA.Windows.Forms.ucButton();
            this.btnStepMenu = new VALBERA.Windows.Forms.ucButton();
            this.lblRange = new VALBERA.Windows.Forms.ucLabel();
            this.SuspendLayout();
            // 
            // btnPreStep
            // 
            this.btnPreStep.CancelSelectedColor = false;
            this.btnPreStep.IsDefaultColorKey = true;
            this.btnPreStep.Location = new System.Drawing.Point(0, 5);
            this.btnPreStep.Name = "btnPreStep";
            this.btnPreStep.Size = new System.Drawing.Size(81, 50);
            this.btnPreStep.TabIndex = 0;
            this.btnPreStep.Text = "25%";
            this.btnPreStep.TextHeight = 50;
            this.btnPreStep.TextMarin = 0;
            this.btnPreStep.TransParent = false;
            this.btnPreStep.Tapped += new System.EventHandler(this.btnPreStep_Click);
            // 
            // btnNextStep
            // 
            this.btnNextStep.CancelSelectedColor = false;
            this.btnNextStep.IsDefaultColorKey = true;
            this.btnNextStep.Location = new System.Drawing.Point(320, 5);
            this.btnNextStep.Name = "btnNextStep";
            this.btnNextStep.Size = new System.Drawing.Size(81, 50);
            this.btnNextStep.TabIndex = 0;
            this.btnNextStep.Text = "25%";
            this.btnNextStep.TextHeight = 50;
            this.btnNextStep.TextMarin = 0;
            this.btnNextStep.TransParent = false;
            this.btnNextStep.Tapped += new System.EventHandler(this.btnNextStep_Click);
            // 
            // btnStepMenu
            // 
            this.btnStepMenu.CancelSelectedColor = false;
            this.btnStepMenu.IsDefaultColorKey = true;
            this.btnStepMenu.Location = new System.Drawing.Point(407, 5);
            this.btnStepMenu.Name = "btnStepMenu";
            this.btnStepMenu.Size = new System.Drawing.Size(68, 55);
            this.btnStepMenu.TabIndex = 1;
            this.btnStepMenu.TextHeight = 50;
            this.btnStepMenu.TextMarin = 0;
            this.btnStepMenu.TransParent = false;
            this.btnStepMenu.Tapped += new System.EventHandler(this.btnStepMenu_Click);
            // 
            // lblRange
            // 
            this.lblRange.AutoAdjustmentFont = true;
            this.lblRange.IsDefaultColorKey = false;
            this.lblRange.Location = new System.Drawing.Point(87, 5);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new System.Drawing.Size(228, 50);
            this.lblRange.TabIndex = 2;
            this.lblRange.Text = "ucLabel1";
            this.lblRange.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Overlay;
            this.lblRange.Tapped += new System.EventHandler(this.lblRange_Tapped);
            // 
            // ucManualStep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblRange);
            this.Controls.Add(this.btnStepMenu);
            this.Controls.Add(this.btnNextStep);
            this.Controls.Add(this.btnPreStep);
            this.Name = "ucManualStep";
            this.Size = new System.Drawing.Size(480, 60);
            this.ResumeLayout(false);
        }

        #endregion

        private VALBERA.Windows.Forms.ucButton btnPreStep;
        private VALBERA.Windows.Forms.ucButton btnNextStep;
        private VALBERA.Windows.Forms.ucButton btnStepMenu;
        private VALBERA.Windows.Forms.ucLabel lblRange;
    }
}
