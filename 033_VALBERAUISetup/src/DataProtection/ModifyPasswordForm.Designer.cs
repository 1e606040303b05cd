namespace VALBERA.UI.Setup.DataProtection
{
    partial class ModifyPasswordForm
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.lbNewPasswore = new VALBERA.Windows.Forms.ucLabel();
            this.lbConfirmPassword = new VALBERA.Windows.Forms.ucLabel();
            this.tvNewPasswore = new VALBERA.Windows.Forms.ucTextButton();
            this.tbConfirmPassword = new VALBERA.Windows.Forms.ucTextButton();
            this.btConfirm = new VALBERA.Windows.Forms.ucButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Size = new System.Drawing.Size(480, 70);
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Back;
            // 
            // lbNewPasswore
            // 
            this.lbNewPasswore.Size = new System.Drawing.Size(180, 70);
            this.lbNewPasswore.Location = new System.Drawing.Point(0, 170);
            this.lbNewPasswore.Alignment = VALBERA.Windows.Forms.Alignment.MiddleRight;
            // 
            // tvNewPasswore
            // 
            this.tvNewPasswore.Size = new System.Drawing.Size(270, 70);
            this.tvNewPasswore.Location = new System.Drawing.Point(190, 170);
            this.tvNewPasswore.Border = false;
            this.tvNewPasswore.Tapped += new System.EventHandler(this.tvNewPasswore_Tapped);
            // 
            // lbConfirmPassword
            // 
            this.lbConfirmPassword.Size = new System.Drawing.Size(180, 70);
            this.lbConfirmPassword.Location = new System.Drawing.Point(0, 270);
            this.lbConfirmPassword.Alignment = VALBERA.Windows.Forms.Alignment.MiddleRight;
            // 
            // tbConfirmPassword
            // 
            this.tbConfirmPassword.Size = new System.Drawing.Size(270, 70);
            this.tbConfirmPassword.Location = new System.Drawing.Point(190, 270);
            this.tbConfirmPassword.Border = false;
            this.tbConfirmPassword.Tapped += new System.EventHandler(this.tvbConfirmPassword_Tapped);
            // 
            // btConfirm
            // 
            this.btConfirm.Size = new System.Drawing.Size(440, 70);
            this.btConfirm.Location = new System.Drawing.Point(20, 400);
            this.btConfirm.IsDefaultColorKey = true;
            this.btConfirm.Tapped += new System.EventHandler(this.btConfirm_Tapped);
            // 
            // ChangePasswordForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.lbNewPasswore);
            this.Controls.Add(this.lbConfirmPassword);
            this.Controls.Add(this.tbConfirmPassword);
            this.Controls.Add(this.tvNewPasswore);
            this.Controls.Add(this.btConfirm);
            this.Name = "ChangePasswordForm";
            this.Text = "ChangePasswordForm";
            this.ResumeLayout(false);
        }

        #endregion
        #region Declaration

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucLabel lbNewPasswore;
        private VALBERA.Windows.Forms.ucLabel lbConfirmPassword;
        private VALBERA.Windows.Forms.ucTextButton tvNewPasswore;
        private VALBERA.Windows.Forms.ucTextButton tbConfirmPassword;
        private VALBERA.Windows.Forms.ucButton btConfirm;
        #endregion
    }
}
