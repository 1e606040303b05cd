/*
 * Shows a two-button bottom tab, analog and fieldbus, and reports which one was tapped by raising
 * OnBottomButtonClick with 1 for analog or 2 for fieldbus. The analog button starts checked, and
 * both captions are loaded from the string resources when the control is constructed.
 */
using System;
using System.Text;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.Resources;

namespace VALBERA.App.Task.TestForm.Components
{
    public class ucOutputBottomTab : ucUserControl
    {
        private ucRadioButton bt_analog;
        private ucRadioButton bt_Hart;

        public event OnBottomButtonClickEventHandler OnBottomButtonClick;

        private System.ComponentModel.IContainer components = null;

        #region "构 造"
        public ucOutputBottomTab()
        {
            InitializeComponent();
            bt_analog.Text = StringsManager.GetString("Task_analog");
            bt_Hart.Text = StringsManager.GetString("Fieldbus");
            if (OnBottomButtonClick != null)
            {
                this.OnBottomButtonClick(1);
            }
        }
        #endregion

        /// <summary>
        /// Each tap handler checks for subscribers first, because raising an event with no handlers
        /// would throw NullReferenceException.
        /// </summary>
        private void bt_analog_Tapped(object sender, EventArgs e)
        {
            if (OnBottomButtonClick != null)
            {
                this.OnBottomButtonClick(1);
            }
        }

        private void bt_Hart_Tapped(object sender, EventArgs e)
        {
            if (OnBottomButtonClick != null)
            {
                this.OnBottomButtonClick(2);
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose and only if it was
            // created; base.Dispose then releases the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.bt_analog = new VALBERA.Windows.Forms.ucRadioButton();
            this.bt_Hart = new VALBERA.Windows.Forms.ucRadioButton();
            this.SuspendLayout();
            // 
            // bt_analog
            // 
            this.bt_analog.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular);
            this.bt_analog.Location = new System.Drawing.Point(0, 0);
            this.bt_analog.Name = "bt_analog";
            this.bt_analog.Size = new System.Drawing.Size(240, 60);
            this.bt_analog.TabIndex = 0;
            this.bt_analog.Checked = true;
            this.bt_analog.Tapped += this.bt_analog_Tapped;
            // 
            // bt_Hart
            // 
            this.bt_Hart.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular);
            this.bt_Hart.Location = new System.Drawing.Point(240, 0);
            this.bt_Hart.Name = "bt_Hart";
            this.bt_Hart.Size = new System.Drawing.Size(240, 60);
            this.bt_Hart.TabIndex = 1;
            this.bt_Hart.Tapped += this.bt_Hart_Tapped;
            // 
            // ucOutputBottomTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.bt_analog);
            this.Controls.Add(this.bt_Hart);
            this.Name = "ucOutputBottomTab";
            this.Size = new System.Drawing.Size(480, 60);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
