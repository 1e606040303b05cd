/*
 * Modal countdown shown before an automatic power-off. The form returns OK when 20 one-second
 * ticks have elapsed or ShutDown is tapped, and Cancel when Cancel is tapped. Setting DialogResult
 * closes the modal dialog. Show builds a new instance on each call, shows it modally, then
 * disposes it and clears the static field.
 */
using System;
using System.Windows.Forms;
using SelreFen.OS;
using SelreFen.Diagnostics;
using VALBERA.Windows.Forms;
using VALBERA.Core.Power;

namespace VALBERA.UI
{
    public class PowerOffWaitingForm : VALBERA.Windows.Forms.ucForm
    {
        private VALBERA.Windows.Forms.ucButton btnShutDown;
        private VALBERA.Windows.Forms.ucButton btnCancel;
        private VALBERA.Windows.Forms.ucLabel lblMessage;
        private VALBERA.Windows.Forms.ucLabel lblTitle;

        /// <summary>
        /// Seconds left; the label starts at "20" and each tick lowers the count by one.
        /// </summary>
        private int _shutDownTimeout = 20;
        private System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();

        private System.ComponentModel.IContainer components = null;

        #region Entity
        private static PowerOffWaitingForm _powerOffOrWakeUpForm = null;

        private PowerOffWaitingForm()
        {
            InitializeComponent();
            this.StatusBarVisible = false;
            this.SuspendLayout();
            this.lblMessage.Font = new System.Drawing.Font("Lucida Sans Unicode", 30F, System.Drawing.FontStyle.Bold);
            this.lblMessage.Text = _shutDownTimeout.ToString();
            // The timer starts in the constructor, so the countdown is already running before
            // ShowDialog.
            this._timer.Interval = 1000;
            this._timer.Tick += new EventHandler(_timer_Tick);
            this._timer.Enabled = true;
            this.ResumeLayout(false);

            this.InterceptHomeKey = true;
        }

        void _timer_Tick(object sender, EventArgs e)
        {
            // Ticks 1 to 19 update the label to 19 down to 1; the 20th tick reaches 0 and closes
            // the dialog with OK.
            _shutDownTimeout--;
            if (_shutDownTimeout <= 0)
            {
                // Disabling and unhooking the timer before setting the result stops any further
                // tick from acting on a closing form.
                _timer.Enabled = false;
                _timer.Tick -= _timer_Tick;
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                UIHelper.UIThread(this, delegate
                {
                    this.lblMessage.Text = _shutDownTimeout.ToString();
                });
            }
        }

        /// <summary>
        /// 显示对话框
        /// </summary>
        /// <returns></returns>
        public static DialogResult Show()
        {
            // Each call replaces the static instance with a fresh form, so the count restarts at
            // 20.
            _powerOffOrWakeUpForm = new PowerOffWaitingForm();
            DialogResult result = _powerOffOrWakeUpForm.ShowDialog();
            // Returns None when the static field is null after the dialog; otherwise it disposes
            // the form, clears the field and returns the result.
            if (_powerOffOrWakeUpForm != null)
            {
                _powerOffOrWakeUpForm.Dispose();
                _powerOffOrWakeUpForm = null;
                return result;
            }
            else
            {
                return DialogResult.None;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Skips the rest of the countdown and gives the same OK result as a timeout.
        /// </summary>
        private void btnShutDown_Tapped(object sender, EventArgs e)
        {
            _timer.Enabled = false;
            _timer.Tick -= _timer_Tick;
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            _timer.Enabled = false;
            _timer.Tick -= _timer_Tick;
            this.DialogResult = DialogResult.Cancel;
        }
        #endregion

        /// <summary>
        /// 释放
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The timer is disposed and nulled whatever the disposing flag, before the base class
            // disposes.
            if (this._timer != null)
            {
                this._timer.Dispose();
                this._timer = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a borderless 480x800 form, with the title at the top, the countdown label in
        /// the middle and the two buttons near the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnShutDown = new VALBERA.Windows.Forms.ucButton();
            this.btnCancel = new VALBERA.Windows.Forms.ucButton();
            this.lblMessage = new VALBERA.Windows.Forms.ucLabel();
            this.lblTitle = new VALBERA.Windows.Forms.ucLabel();
            this.SuspendLayout();
            // 
            // btnShutDown
            // 
            this.btnShutDown.LocalizableTextKeyword = "ShutDown";
            this.btnShutDown.Location = new System.Drawing.Point(60, 551);
            this.btnShutDown.Name = "btnShutDown";
            this.btnShutDown.Size = new System.Drawing.Size(150, 120);
            this.btnShutDown.TabIndex = 0;
            this.btnShutDown.Text = "ShutDown";
            this.btnShutDown.TextHeight = 50;
            this.btnShutDown.TransParent = false;
            this.btnShutDown.Tapped += new System.EventHandler(this.btnShutDown_Tapped);
            // 
            // btnCancel
            // 
            this.btnCancel.LocalizableTextKeyword = "Cancel";
            this.btnCancel.Location = new System.Drawing.Point(270, 551);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(150, 120);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TextHeight = 50;
            this.btnCancel.TransParent = false;
            this.btnCancel.Tapped += new System.EventHandler(this.btnCancel_Tapped);
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(90, 185);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(300, 200);
            this.lblMessage.TabIndex = 2;
            this.lblMessage.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Overlay;
            // 
            // lblTitle
            // 
            this.lblTitle.LocalizableTextKeyword = "PowerMgr_AutoPowerOff";
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(480, 50);
            this.lblTitle.TabIndex = 3;
            this.lblTitle.Text = "PowerMgr_AutoPowerOff";
            this.lblTitle.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Overlay;
            // 
            // PowerOffWaitingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnShutDown);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PowerOffWaitingForm";
            this.Text = "PowerOffOrWakeUpForm";
            this.ResumeLayout(false);
        }
    }
}
