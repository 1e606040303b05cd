namespace VALBERA.App.DataLogger
{
    partial class ColorSelecttingMenu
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
            this.btnColor0 = new VALBERA.Windows.Forms.ucButton();
            this.btnColor1 = new VALBERA.Windows.Forms.ucButton();
            this.btnColor2 = new VALBERA.Windows.Forms.ucButton();
            this.btnColor3 = new VALBERA.Windows.Forms.ucButton();
            this.btnColor4 = new VALBERA.Windows.Forms.ucButton();
            this.btnColor5 = new VALBERA.Windows.Forms.ucButton();
            this.btnColor6 = new VALBERA.Windows.Forms.ucButton();
            this.btnIndicator = new VALBERA.Windows.Forms.ucButton();

            this.SuspendLayout();
            // 
            // btnColor0
            // 
            this.btnColor0.AutoAdjustmentFont = true;
            this.btnColor0.Location = new System.Drawing.Point(0, 30);
            this.btnColor0.Name = "menuClr0";
            this.btnColor0.Size = new System.Drawing.Size(60, 60);
            this.btnColor0.TabIndex = 2;

            // 
            // btnColor1
            // 
            this.btnColor1.AutoAdjustmentFont = true;
            this.btnColor1.Location = new System.Drawing.Point(60, 30);
            this.btnColor1.Name = "menuClr1";
            this.btnColor1.Size = new System.Drawing.Size(60, 60);
            this.btnColor1.TabIndex = 3;

            // 
            // btnColor2
            // 
            this.btnColor2.AutoAdjustmentFont = true;
            this.btnColor2.Location = new System.Drawing.Point(120, 30);
            this.btnColor2.Name = "menuClr2";
            this.btnColor2.Size = new System.Drawing.Size(60, 60);
            this.btnColor2.TabIndex = 4;

            // 
            // btnColor3
            // 
            this.btnColor3.AutoAdjustmentFont = true;
            this.btnColor3.Location = new System.Drawing.Point(180, 30);
            this.btnColor3.Name = "menuClr3";
            this.btnColor3.Size = new System.Drawing.Size(60, 60);
            this.btnColor3.TabIndex = 5;

            // 
            // btnColor4
            // 
            this.btnColor4.AutoAdjustmentFont = true;
            this.btnColor4.Location = new System.Drawing.Point(240, 30);
            this.btnColor4.Name = "menuClr4";
            this.btnColor4.Size = new System.Drawing.Size(60, 60);
            this.btnColor4.TabIndex = 6;

            // 
            // btnColor5
            // 
            this.btnColor5.AutoAdjustmentFont = true;
            this.btnColor5.Location = new System.Drawing.Point(300, 30);
            this.btnColor5.Name = "menuClr5";
            this.btnColor5.Size = new System.Drawing.Size(60, 60);
            this.btnColor5.TabIndex = 7;

            //
            // btnColor6
            // 
            this.btnColor6.AutoAdjustmentFont = true;
            this.btnColor6.Location = new System.Drawing.Point(360, 30);
            this.btnColor6.Name = "menuClr5";
            this.btnColor6.Size = new System.Drawing.Size(60, 60);
            this.btnColor6.TabIndex = 8;

            //
            //btnIndicator
            // 
            this.btnIndicator.AutoAdjustmentFont = true;
            this.btnIndicator.Location = new System.Drawing.Point(0, 3);
            this.btnIndicator.Name = "menuClr5";
            this.btnIndicator.Size = new System.Drawing.Size(60, 25);
            this.btnIndicator.TabIndex = 8;
            this.btnIndicator.TransParent = true;
            this.btnIndicator.Enabled = false;
            // 
            // ColorSelecttingMenu
            // 

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(420, 90);

            this.Controls.Add(this.btnColor0);
            this.Controls.Add(this.btnColor1);
            this.Controls.Add(this.btnColor2);
            this.Controls.Add(this.btnColor3);
            this.Controls.Add(this.btnColor4);
            this.Controls.Add(this.btnColor5);
            this.Controls.Add(this.btnColor6);
            this.Controls.Add(this.btnIndicator);
              
            this.Name = "ColorSelecttingMenu";
            this.Text = "ColorSelecttingMenu";            

            this.ResumeLayout(false);
        }
        #endregion

        private VALBERA.Windows.Forms.ucButton btnColor0;
        private VALBERA.Windows.Forms.ucButton btnColor1;
        private VALBERA.Windows.Forms.ucButton btnColor2;
        private VALBERA.Windows.Forms.ucButton btnColor3;
        private VALBERA.Windows.Forms.ucButton btnColor4;
        private VALBERA.Windows.Forms.ucButton btnColor5;
        private VALBERA.Windows.Forms.ucButton btnColor6;
        private VALBERA.Windows.Forms.ucButton btnIndicator;
    }
}
