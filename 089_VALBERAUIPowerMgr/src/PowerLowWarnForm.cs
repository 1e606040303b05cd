using System;
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.PowerMgr
{
    /// <summary>
    /// Low-battery warning at start-up: OK goes on starting on the low battery, Shut Down returns
    /// Cancel and the caller cuts the power.
    /// </summary>
    public class PowerLowWarnForm : VALBERA.Windows.Forms.ucForm
    {
        private VALBERA.Windows.Forms.ucButton btnOK;
        private VALBERA.Windows.Forms.ucButton btnShutDown;
        private VALBERA.Windows.Forms.ucLabel lblMessage;
        private VALBERA.Windows.Forms.ucLabel lblTitle;

        private System.ComponentModel.IContainer components = null;

        private PowerLowWarnForm()
        {
            InitializeComponent();
            this.StatusBarVisible = false;
            this.SuspendLayout();
            this.lblMessage.Text = StringsManager.GetString("Battery_Msg_LowEnergy");
            this.ResumeLayout(false);

            // Keeps the Home key from leaving the warning.
            this.InterceptHomeKey = true;
        }

        /// <summary>
        /// 显示对话框
        /// </summary>
        public static DialogResult Show()
        {
            using (PowerLowWarnForm form = new PowerLowWarnForm())
            {
                return form.ShowDialog();
            }
        }

        private void btnOK_Tapped(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void btnShutDown_Tapped(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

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
            this.btnOK = new VALBERA.Windows.Forms.ucButton();
            this.btnShutDown = new VALBERA.Windows.Forms.ucButton();
            this.lblMessage = new VALBERA.Windows.Forms.ucLabel();
            this.lblTitle = new VALBERA.Windows.Forms.ucLabel();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.LocalizableTextKeyword = "OK";
            this.btnOK.Location = new System.Drawing.Point(60, 551);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(150, 120);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.TextHeight = 50;
            this.btnOK.TransParent = false;
            this.btnOK.Tapped += new System.EventHandler(this.btnOK_Tapped);
            // 
            // btnShutDown
            // 
            this.btnShutDown.LocalizableTextKeyword = "ShutDown";
            this.btnShutDown.Location = new System.Drawing.Point(270, 551);
            this.btnShutDown.Name = "btnShutDown";
            this.btnShutDown.Size = new System.Drawing.Size(150, 120);
            this.btnShutDown.TabIndex = 1;
            this.btnShutDown.Text = "ShutDown";
            this.btnShutDown.TextHeight = 50;
            this.btnShutDown.TransParent = false;
            this.btnShutDown.Tapped += new System.EventHandler(this.btnShutDown_Tapped);
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(40, 185);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(400, 200);
            this.lblMessage.TabIndex = 2;
            this.lblMessage.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Overlay;
            // 
            // lblTitle
            // 
            this.lblTitle.LocalizableTextKeyword = "Battery_Title";
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(480, 50);
            this.lblTitle.TabIndex = 3;
            this.lblTitle.Text = "Battery_Title";
            this.lblTitle.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Overlay;
            // 
            // PowerLowWarnForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnShutDown);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PowerLowWarnForm";
            this.Text = "PowerLowWarnForm";
            this.ResumeLayout(false);
        }
    }
}
