using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.App.DataLogger
{
    partial class ucLogChannel
    {
        public int Mode
        {
            get
            {
                return this._mode;
            }
            set
            {
                if(this._mode!=value)
                {
                    _mode=value;
                    this.Relayout();
                }
            }
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override  void Dispose(bool disposing)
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
            this.lblUnit = new VALBERA.Windows.Forms.ucLabel();
            this.lblValue = new VALBERA.Windows.Forms.ucNumericLabel();
            this.btnClose = new VALBERA.Windows.Forms.ucButton();
            this.lblImage = new VALBERA.Windows.Forms.ucLabel();
            this.lblRect1 = new VALBERA.Windows.Forms.ucLabel();
            this.lblRect2 = new VALBERA.Windows.Forms.ucLabel();
            this.SuspendLayout();
            this.lblRect1.Size=new System.Drawing.Size(55, 16);
            this.lblRect2.Location = new System.Drawing.Point(0, 0);
            this.lblRect1.Size=new System.Drawing.Size(55, 16);
            this.lblRect2.Location = new System.Drawing.Point(0, 80-this.lblRect1.Height);
            // 
            // lblUnit
            // 
            this.lblUnit.Alignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lblUnit.AutoAdjustmentFont = true;
            this.lblUnit.IsDefaultColorKey = false;
            this.lblUnit.Location = new System.Drawing.Point(295, 0);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(110, 80);
            this.lblUnit.TabIndex=4;
            this.lblUnit.Wrapped=false;
            this.lblUnit.TextImageRelationStyle=VALBERA.Windows.Forms.TextImageRelationStyle.TextRight;
            // 
            // lblValue
            // 
            this.lblValue.Alignment = VALBERA.Windows.Forms.Alignment.MiddleRight;
            this.lblValue.IsDefaultColorKey = false;
            this.lblValue.Location = new System.Drawing.Point(55-5, 0);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(220+25, 80);
            this.lblValue.TabIndex = 1;
            this.lblValue.TextImageRelationStyle=VALBERA.Windows.Forms.TextImageRelationStyle.TextRight;
            // 
            // btnClose
            // 
            this.btnClose.CancelSelectedColor=false;
            this.btnClose.Location = new System.Drawing.Point(420, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size=new System.Drawing.Size(60, 80);
            this.btnClose.TabIndex = 2;
            this.btnClose.TextHeight=50;
            this.btnClose.TransParent=true;
            // 
            // lblImage
            // 
            this.lblImage.IsDefaultColorKey = false;
            this.lblImage.Location = new System.Drawing.Point(0, 16);
            this.lblImage.Name = "lblImage";
            this.lblImage.Size = new System.Drawing.Size(55, 48);
            this.lblImage.TabIndex = 3;
            this.lblImage.TextImageRelationStyle=VALBERA.Windows.Forms.TextImageRelationStyle.TextRight;
            // 
            // ucLogChannel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.lblImage);
            this.Controls.Add(this.lblRect1);
            this.Controls.Add(this.lblRect2);
            this.Name = "ucLogChannel";
            this.Size = new System.Drawing.Size(470, 80);
            this.ResumeLayout(false);
        }

        #endregion

        private ucLabel lblUnit;
        private ucNumericLabel lblValue;
        public ucButton btnClose;
        private ucLabel lblImage;
        private ucLabel lblRect1;
        private ucLabel lblRect2;
    }
}
