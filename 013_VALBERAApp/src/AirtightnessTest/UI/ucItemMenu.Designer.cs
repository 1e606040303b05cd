namespace VALBERA.App.AirtightnessTest.UI
{
    partial class ucItemMenu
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
            this.ucMenuItem12 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem11 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem10 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem9 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem8 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem2 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem7 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem6 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem5 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem4 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem3 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem1 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem13 = new VALBERA.Windows.Forms.ucMenuItem();
            this.ucMenuItem14 = new VALBERA.Windows.Forms.ucMenuItem();
            this.SuspendLayout();
            // 
            // ucMenuItem12
            // 
            this.ucMenuItem12.ActiveImage = null;
            this.ucMenuItem12.AutoAdjustmentFont = true;
            this.ucMenuItem12.Border = false;
            this.ucMenuItem12.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem12.BottomLeftRound = false;
            this.ucMenuItem12.BottomRightRound = false;
            this.ucMenuItem12.ClickedHandler = null;
            this.ucMenuItem12.IsDefaultColorKey = true;
            this.ucMenuItem12.Layout = VALBERA.Windows.Forms.TextImageLayout.Overlay;
            this.ucMenuItem12.Location = new System.Drawing.Point(196, 480);
            this.ucMenuItem12.Name = "ucMenuItem12";
            this.ucMenuItem12.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem12.TabIndex = 8;
            this.ucMenuItem12.Text = "ucMenuItem2";
            this.ucMenuItem12.TopLeftRound = false;
            this.ucMenuItem12.TopRightRound = false;
            this.ucMenuItem12.Visible = false;
            // 
            // ucMenuItem11
            // 
            this.ucMenuItem11.ActiveImage = null;
            this.ucMenuItem11.AutoAdjustmentFont = true;
            this.ucMenuItem11.Border = false;
            this.ucMenuItem11.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem11.BottomLeftRound = false;
            this.ucMenuItem11.BottomRightRound = false;
            this.ucMenuItem11.ClickedHandler = null;
            this.ucMenuItem11.IsDefaultColorKey = true;
            this.ucMenuItem11.Layout = VALBERA.Windows.Forms.TextImageLayout.Overlay;
            this.ucMenuItem11.Location = new System.Drawing.Point(196, 384);
            this.ucMenuItem11.Name = "ucMenuItem11";
            this.ucMenuItem11.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem11.TabIndex = 10;
            this.ucMenuItem11.Text = "ucMenuItem2";
            this.ucMenuItem11.TopLeftRound = false;
            this.ucMenuItem11.TopRightRound = false;
            this.ucMenuItem11.Visible = false;
            // 
            // ucMenuItem10
            // 
            this.ucMenuItem10.ActiveImage = null;
            this.ucMenuItem10.AutoAdjustmentFont = true;
            this.ucMenuItem10.Border = false;
            this.ucMenuItem10.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem10.BottomLeftRound = false;
            this.ucMenuItem10.BottomRightRound = false;
            this.ucMenuItem10.ClickedHandler = null;
            this.ucMenuItem10.IsDefaultColorKey = true;
            this.ucMenuItem10.Layout = VALBERA.Windows.Forms.TextImageLayout.Overlay;
            this.ucMenuItem10.Location = new System.Drawing.Point(196, 288);
            this.ucMenuItem10.Name = "ucMenuItem10";
            this.ucMenuItem10.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem10.TabIndex = 9;
            this.ucMenuItem10.Text = "ucMenuItem2";
            this.ucMenuItem10.TopLeftRound = false;
            this.ucMenuItem10.TopRightRound = false;
            this.ucMenuItem10.Visible = false;
            // 
            // ucMenuItem9
            // 
            this.ucMenuItem9.ActiveImage = null;
            this.ucMenuItem9.AutoAdjustmentFont = true;
            this.ucMenuItem9.Border = false;
            this.ucMenuItem9.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem9.BottomLeftRound = false;
            this.ucMenuItem9.BottomRightRound = false;
            this.ucMenuItem9.ClickedHandler = null;
            this.ucMenuItem9.IsDefaultColorKey = true;
            this.ucMenuItem9.Layout = VALBERA.Windows.Forms.TextImageLayout.Overlay;
            this.ucMenuItem9.Location = new System.Drawing.Point(196, 192);
            this.ucMenuItem9.Name = "ucMenuItem9";
            this.ucMenuItem9.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem9.TabIndex = 11;
            this.ucMenuItem9.Text = "ucMenuItem2";
            this.ucMenuItem9.TopLeftRound = false;
            this.ucMenuItem9.TopRightRound = false;
            this.ucMenuItem9.Visible = false;
            // 
            // ucMenuItem8
            // 
            this.ucMenuItem8.ActiveImage = null;
            this.ucMenuItem8.AutoAdjustmentFont = true;
            this.ucMenuItem8.Border = false;
            this.ucMenuItem8.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem8.BottomLeftRound = false;
            this.ucMenuItem8.BottomRightRound = false;
            this.ucMenuItem8.ClickedHandler = null;
            this.ucMenuItem8.IsDefaultColorKey = true;
            this.ucMenuItem8.Layout = VALBERA.Windows.Forms.TextImageLayout.Overlay;
            this.ucMenuItem8.Location = new System.Drawing.Point(196, 96);
            this.ucMenuItem8.Name = "ucMenuItem8";
            this.ucMenuItem8.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem8.TabIndex = 13;
            this.ucMenuItem8.Text = "ucMenuItem2";
            this.ucMenuItem8.TopLeftRound = false;
            this.ucMenuItem8.TopRightRound = false;
            // 
            // ucMenuItem2
            // 
            this.ucMenuItem2.ActiveImage = null;
            this.ucMenuItem2.AutoAdjustmentFont = true;
            this.ucMenuItem2.Border = false;
            this.ucMenuItem2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem2.BottomLeftRound = false;
            this.ucMenuItem2.BottomRightRound = false;
            this.ucMenuItem2.ClickedHandler = null;
            this.ucMenuItem2.IsDefaultColorKey = true;
            this.ucMenuItem2.Layout = VALBERA.Windows.Forms.TextImageLayout.Overlay;
            this.ucMenuItem2.Location = new System.Drawing.Point(196, 0);
            this.ucMenuItem2.Name = "ucMenuItem2";
            this.ucMenuItem2.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem2.TabIndex = 12;
            this.ucMenuItem2.Text = "ucMenuItem2";
            this.ucMenuItem2.TopLeftRound = false;
            this.ucMenuItem2.TopRightRound = false;
            this.ucMenuItem2.Visible = false;
            // 
            // ucMenuItem7
            // 
            this.ucMenuItem7.ActiveImage = null;
            this.ucMenuItem7.AutoAdjustmentFont = true;
            this.ucMenuItem7.Border = false;
            this.ucMenuItem7.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem7.BottomLeftRound = false;
            this.ucMenuItem7.BottomRightRound = false;
            this.ucMenuItem7.ClickedHandler = null;
            this.ucMenuItem7.IsDefaultColorKey = true;
            this.ucMenuItem7.Layout = VALBERA.Windows.Forms.TextImageLayout.Overlay;
            this.ucMenuItem7.Location = new System.Drawing.Point(0, 480);
            this.ucMenuItem7.Name = "ucMenuItem7";
            this.ucMenuItem7.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem7.TabIndex = 4;
            this.ucMenuItem7.Text = "ucMenuItem1";
            this.ucMenuItem7.TopLeftRound = false;
            this.ucMenuItem7.TopRightRound = false;
            this.ucMenuItem7.Visible = false;
            // 
            // ucMenuItem6
            // 
            this.ucMenuItem6.ActiveImage = null;
            this.ucMenuItem6.AutoAdjustmentFont = true;
            this.ucMenuItem6.Border = false;
            this.ucMenuItem6.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem6.BottomLeftRound = false;
            this.ucMenuItem6.BottomRightRound = false;
            this.ucMenuItem6.ClickedHandler = null;
            this.ucMenuItem6.IsDefaultColorKey = true;
            this.ucMenuItem6.Layout = VALBERA.Windows.Forms.TextImageLayout.Overlay;
            this.ucMenuItem6.Location = new System.Drawing.Point(0, 384);
            this.ucMenuItem6.Name = "ucMenuItem6";
            this.ucMenuItem6.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem6.TabIndex = 3;
            this.ucMenuItem6.Text = "ucMenuItem1";
            this.ucMenuItem6.TopLeftRound = false;
            this.ucMenuItem6.TopRightRound = false;
            this.ucMenuItem6.Visible = false;
            // 
            // ucMenuItem5
            // 
            this.ucMenuItem5.ActiveImage = null;
            this.ucMenuItem5.AutoAdjustmentFont = true;
            this.ucMenuItem5.Border = false;
            this.ucMenuItem5.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem5.BottomLeftRound = false;
            this.ucMenuItem5.BottomRightRound = false;
            this.ucMenuItem5.ClickedHandler = null;
            this.ucMenuItem5.IsDefaultColorKey = true;
            this.ucMenuItem5.Layout = VALBERA.Windows.Forms.TextImageLayout.Overlay;
            this.ucMenuItem5.Location = new System.Drawing.Point(0, 288);
            this.ucMenuItem5.Name = "ucMenuItem5";
            this.ucMenuItem5.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem5.TabIndex = 2;
            this.ucMenuItem5.Text = "ucMenuItem1";
            this.ucMenuItem5.TopLeftRound = false;
            this.ucMenuItem5.TopRightRound = false;
            this.ucMenuItem5.Visible = false;
            // 
            // ucMenuItem4
            // 
            this.ucMenuItem4.ActiveImage = null;
            this.ucMenuItem4.AutoAdjustmentFont = true;
            this.ucMenuItem4.Border = false;
            this.ucMenuItem4.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem4.BottomLeftRound = false;
            this.ucMenuItem4.BottomRightRound = false;
            this.ucMenuItem4.ClickedHandler = null;
            this.ucMenuItem4.IsDefaultColorKey = true;
            this.ucMenuItem4.Layout = VALBERA.Windows.Forms.TextImageLayout.Overlay;
            this.ucMenuItem4.Location = new System.Drawing.Point(0, 192);
            this.ucMenuItem4.Name = "ucMenuItem4";
            this.ucMenuItem4.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem4.TabIndex = 5;
            this.ucMenuItem4.Text = "ucMenuItem1";
            this.ucMenuItem4.TopLeftRound = false;
            this.ucMenuItem4.TopRightRound = false;
            this.ucMenuItem4.Visible = false;
            // 
            // ucMenuItem3
            // 
            this.ucMenuItem3.ActiveImage = null;
            this.ucMenuItem3.AutoAdjustmentFont = true;
            this.ucMenuItem3.Border = false;
            this.ucMenuItem3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem3.BottomLeftRound = false;
            this.ucMenuItem3.BottomRightRound = false;
            this.ucMenuItem3.ClickedHandler = null;
            this.ucMenuItem3.IsDefaultColorKey = true;
            this.ucMenuItem3.Layout = VALBERA.Windows.Forms.TextImageLayout.Overlay;
            this.ucMenuItem3.Location = new System.Drawing.Point(0, 96);
            this.ucMenuItem3.Name = "ucMenuItem3";
            this.ucMenuItem3.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem3.TabIndex = 7;
            this.ucMenuItem3.Text = "ucMenuItem1";
            this.ucMenuItem3.TopLeftRound = false;
            this.ucMenuItem3.TopRightRound = false;
            this.ucMenuItem3.Visible = false;
            // 
            // ucMenuItem1
            // 
            this.ucMenuItem1.ActiveImage = null;
            this.ucMenuItem1.AutoAdjustmentFont = true;
            this.ucMenuItem1.Border = false;
            this.ucMenuItem1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem1.BottomLeftRound = false;
            this.ucMenuItem1.BottomRightRound = false;
            this.ucMenuItem1.ClickedHandler = null;
            this.ucMenuItem1.IsDefaultColorKey = true;
            this.ucMenuItem1.Layout = VALBERA.Windows.Forms.TextImageLayout.Overlay;
            this.ucMenuItem1.Location = new System.Drawing.Point(0, 0);
            this.ucMenuItem1.Name = "ucMenuItem1";
            this.ucMenuItem1.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem1.TabIndex = 6;
            this.ucMenuItem1.Text = "ucMenuItem1";
            this.ucMenuItem1.TopLeftRound = false;
            this.ucMenuItem1.TopRightRound = false;
            this.ucMenuItem1.Visible = false;
            // 
            // ucMenuItem13
            // 
            this.ucMenuItem13.ActiveBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(102)))), ((int)(((byte)(239)))));
            this.ucMenuItem13.ActiveImage = null;
            this.ucMenuItem13.AutoAdjustmentFont = true;
            this.ucMenuItem13.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(91)))), ((int)(((byte)(119)))));
            this.ucMenuItem13.Border = false;
            this.ucMenuItem13.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem13.BottomLeftRound = false;
            this.ucMenuItem13.BottomRightRound = false;
            this.ucMenuItem13.ClickedHandler = null;
            this.ucMenuItem13.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem13.IsDefaultColorKey = true;
            this.ucMenuItem13.Layout = VALBERA.Windows.Forms.TextImageLayout.Overlay;
            this.ucMenuItem13.Location = new System.Drawing.Point(0, 576);
            this.ucMenuItem13.Name = "ucMenuItem13";
            this.ucMenuItem13.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem13.TabIndex = 14;
            this.ucMenuItem13.Text = "ucMenuItem1";
            this.ucMenuItem13.TopLeftRound = false;
            this.ucMenuItem13.TopRightRound = false;
            this.ucMenuItem13.Visible = false;
            // 
            // ucMenuItem14
            // 
            this.ucMenuItem14.ActiveBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(102)))), ((int)(((byte)(239)))));
            this.ucMenuItem14.ActiveImage = null;
            this.ucMenuItem14.AutoAdjustmentFont = true;
            this.ucMenuItem14.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(91)))), ((int)(((byte)(119)))));
            this.ucMenuItem14.Border = false;
            this.ucMenuItem14.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.ucMenuItem14.BottomLeftRound = false;
            this.ucMenuItem14.BottomRightRound = false;
            this.ucMenuItem14.ClickedHandler = null;
            this.ucMenuItem14.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.ucMenuItem14.IsDefaultColorKey = true;
            this.ucMenuItem14.Layout = VALBERA.Windows.Forms.TextImageLayout.Overlay;
            this.ucMenuItem14.Location = new System.Drawing.Point(196, 576);
            this.ucMenuItem14.Name = "ucMenuItem14";
            this.ucMenuItem14.Size = new System.Drawing.Size(196, 96);
            this.ucMenuItem14.TabIndex = 15;
            this.ucMenuItem14.Text = "ucMenuItem2";
            this.ucMenuItem14.TopLeftRound = false;
            this.ucMenuItem14.TopRightRound = false;
            this.ucMenuItem14.Visible = false;
            // 
            // ucItemMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(400, 680);
            this.Controls.Add(this.ucMenuItem14);
            this.Controls.Add(this.ucMenuItem13);
            this.Controls.Add(this.ucMenuItem12);
            this.Controls.Add(this.ucMenuItem11);
            this.Controls.Add(this.ucMenuItem10);
            this.Controls.Add(this.ucMenuItem9);
            this.Controls.Add(this.ucMenuItem8);
            this.Controls.Add(this.ucMenuItem2);
            this.Controls.Add(this.ucMenuItem7);
            this.Controls.Add(this.ucMenuItem6);
            this.Controls.Add(this.ucMenuItem5);
            this.Controls.Add(this.ucMenuItem4);
            this.Controls.Add(this.ucMenuItem3);
            this.Controls.Add(this.ucMenuItem1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucItemsMenu";
            this.Text = "ucItemsMenu";
            this.ResumeLayout(false);
        }
        #endregion

        private VALBERA.Windows.Forms.ucMenuItem ucMenuItem12;
        private VALBERA.Windows.Forms.ucMenuItem ucMenuItem11;
        private VALBERA.Windows.Forms.ucMenuItem ucMenuItem10;
        private VALBERA.Windows.Forms.ucMenuItem ucMenuItem9;
        private VALBERA.Windows.Forms.ucMenuItem ucMenuItem8;
        private VALBERA.Windows.Forms.ucMenuItem ucMenuItem2;
        private VALBERA.Windows.Forms.ucMenuItem ucMenuItem7;
        private VALBERA.Windows.Forms.ucMenuItem ucMenuItem6;
        private VALBERA.Windows.Forms.ucMenuItem ucMenuItem5;
        private VALBERA.Windows.Forms.ucMenuItem ucMenuItem4;
        private VALBERA.Windows.Forms.ucMenuItem ucMenuItem3;
        private VALBERA.Windows.Forms.ucMenuItem ucMenuItem1;
        private VALBERA.Windows.Forms.ucMenuItem ucMenuItem13;
        private VALBERA.Windows.Forms.ucMenuItem ucMenuItem14;
    }
}
