/*
 * Lets the user pick one of three external protocols for port A and for port B. Each choice is
 * stored as an index in ExtSelmetraConfig the moment it changes, with no confirm step. The
 * constructor loads the saved indexes into the two lists and locks the list of whichever port the
 * enabled serial client uses. Picking Selmetra or Ametek APM pops a warning naming the port, while
 * Adaptive shows nothing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Resources;
using VALBERA.Core.Settings;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALBERA.UI.Components.Components;

namespace VALBERA.UI.Base.SettingForms
{
    /// <summary>
    /// Chooses the external protocol for ports A and B. A selection is written straight to
    /// ExtSelmetraConfig with no OK step.
    /// </summary>
    public class ExternSelmetraConfigForm : ucForm
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        /// <summary>
        /// Selection list for port A; its SelectedIndex is the value stored in
        /// ExtSelmetraConfig.ExtPA, and liExtPB plays the same role for ExtPB.
        /// </summary>
        private ucListComboItem liExtPA;
        private ucListComboItem liExtPB;
        private ucTitleBar titleBar;
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both lists get the same three localized option strings, read once here, so their
        /// positions line up with the 0/1/2 codes tested in the handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.liExtPA = new VALBERA.Windows.Forms.ucListComboItem();
            this.liExtPB = new VALBERA.Windows.Forms.ucListComboItem();
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // liExtPA
            // 
            this.liExtPA.Alignment = VALBERA.Windows.Forms.Alignment.RightCenter;
            this.liExtPA.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.LeftCenter;
            this.liExtPA.LocalizableHeadTextKeyword = "Ext_PA";
            this.liExtPA.Location = new System.Drawing.Point(0, 120);
            this.liExtPA.Name = "liExtPA";
            this.liExtPA.OptionsTexts = new string[] {
        VALBERA.Resources.StringsManager.GetString("Ext_Selmetra"),
        VALBERA.Resources.StringsManager.GetString("Ext_Adaptive"),
        VALBERA.Resources.StringsManager.GetString("Ext_Ametek_APM")};
            this.liExtPA.Size = new System.Drawing.Size(480, 70);
            this.liExtPA.TabIndex = 1;
            this.liExtPA.TailImageVisible = true;
            this.liExtPA.TouchEnabled = false;
            this.liExtPA.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.liExtPA_OnOptionsSelectedChanged);
            // 
            // liExtPB
            // 
            this.liExtPB.Alignment = VALBERA.Windows.Forms.Alignment.RightCenter;
            this.liExtPB.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.LeftCenter;
            this.liExtPB.LocalizableHeadTextKeyword = "Ext_PB";
            this.liExtPB.Location = new System.Drawing.Point(0, 190);
            this.liExtPB.Name = "liExtPB";
            this.liExtPB.OptionsTexts = new string[] {
        VALBERA.Resources.StringsManager.GetString("Ext_Selmetra"),
        VALBERA.Resources.StringsManager.GetString("Ext_Adaptive"),
        VALBERA.Resources.StringsManager.GetString("Ext_Ametek_APM")};
            this.liExtPB.Size = new System.Drawing.Size(480, 70);
            this.liExtPB.TabIndex = 1;
            this.liExtPB.TailImageVisible = true;
            this.liExtPB.TouchEnabled = false;
            this.liExtPB.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.liExtPB_OnOptionsSelectedChanged);
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.BackWard;
            this.titleBar.TabIndex = 0;
            // 
            // ExternSelmetraConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.liExtPA);
            this.Controls.Add(this.liExtPB);
            this.Name = "ExternSelmetraConfigForm";
            this.Text = "ExternSelmetraConfigForm";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Nothing is ever added to this container, so Dispose only passes on to base.Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ExternSelmetraConfigForm()
        {
            InitializeComponent();
            titleBar.Title = StringsManager.GetString("Ext_Protocol_Config");
            // Option index order is 0 Selmetra, 1 Adaptive, 2 Ametek APM. OptionsTexts and the checks
            // in the handlers must keep this order.
            liExtPA.SelectedIndex = ExtSelmetraConfig.ExtPA;
            liExtPB.SelectedIndex = ExtSelmetraConfig.ExtPB;

            // With the serial client enabled, IsA picks the port it occupies: true disables port
            // A's list and false disables port B's. The other list stays editable, and if the
            // client is disabled both do.
            if (SerialClientConfig.IsA == true && SerialClientConfig.Enable)
            {
                liExtPA.Enabled = false;
            }
            if (SerialClientConfig.IsA == false && SerialClientConfig.Enable)
            {
                liExtPB.Enabled = false;
            }
        }

        /// <summary>
        /// 选择外接协议A
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void liExtPA_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 (Selmetra) and 2 (APM) show a warning naming the port. Index 1 shows nothing.
            ExtSelmetraConfig.ExtPA = liExtPA.SelectedIndex;
            //Selmetra  and   APM  need show prompts
            if (ExtSelmetraConfig.ExtPA == 0)
            {
                // The localized message is a format string whose {0} receives the port letter, and
                // the popup title reuses the page title key.
                GlobalPopupManager.ShowMessagePopup(string.Format(StringsManager.GetString("Msg_Ext_Selmetra"), "A"), StringsManager.GetString("Ext_Protocol_Config"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (ExtSelmetraConfig.ExtPA == 2)
            {
                GlobalPopupManager.ShowMessagePopup(string.Format(StringsManager.GetString("Msg_Ext_Ametek_APM"), "A"), StringsManager.GetString("Ext_Protocol_Config"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 选择外接协议B
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void liExtPB_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Mirrors the port A handler: the index is saved before any check, so every selection,
            // including 1, is persisted even when no warning follows.
            ExtSelmetraConfig.ExtPB = liExtPB.SelectedIndex;

            //Selmetra  and   APM  need show prompts
            if (ExtSelmetraConfig.ExtPB == 0)
            {
                GlobalPopupManager.ShowMessagePopup(string.Format(StringsManager.GetString("Msg_Ext_Selmetra"), "B"), StringsManager.GetString("Ext_Protocol_Config"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (ExtSelmetraConfig.ExtPB == 2)
            {
                GlobalPopupManager.ShowMessagePopup(string.Format(StringsManager.GetString("Msg_Ext_Ametek_APM"), "B"), StringsManager.GetString("Ext_Protocol_Config"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
