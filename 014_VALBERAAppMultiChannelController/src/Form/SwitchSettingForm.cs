/*
 * Shows a picker for choosing which channel to associate, with one radio button per channel in the
 * supplied list, excluding switch channels. The constructor builds the buttons and pre-checks the
 * one whose Name matches the incoming association. Checking a button stores that button's channel
 * in associatedChannel and sets DialogResult to OK, so callers read associatedChannel once the
 * dialog returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Module.BaseChannels;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using VALBERA.Module.ElectricM.Channels;

namespace VALBERA.App.MultiChannelController.Form
{
    public class SwitchSettingForm : ucForm
    {
        ucTitleBar ucTitleBar;
        
        /// <summary>
        /// Starts as the channel passed in, which may be null, and is replaced by whichever
        /// channel's button is checked.
        /// </summary>
        public BaseChannel associatedChannel;
        List<BaseChannel> channels = null;

        #region IDisposable and C# Items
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
            ucTitleBar = new ucTitleBar();
            SuspendLayout();
            // 
            // ucTitleBar
            // 
            ucTitleBar.Location = new System.Drawing.Point(0, 50);
            ucTitleBar.Name = "ucTitleBar";
            ucTitleBar.Style = TitleBarStyle.ThemeSubTitleBar;
            ucTitleBar.TabIndex = 0;
            // 
            // SwitchSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(ucTitleBar);
            this.Text = "SwitchSettingForm";
            ResumeLayout(false); 
        }
        private System.ComponentModel.IContainer components = null;

        public SwitchSettingForm(BaseChannel associatedChannel, List<BaseChannel> channels)
        {
            InitializeComponent();

            this.associatedChannel = associatedChannel;
            this.channels = channels;
            ucTitleBar.Title = StringsManager.GetString("Multi_Switch_Associated_Channel");

            // Buttons stack 70 pixels apart from y=120, just under the title bar, so the third
            // button shown sits at 260.
            int top = 120;
            foreach (var item in channels)
            {
                // Skipped switch channels take no space, because top only advances for buttons
                // that are created.
                if (item is EMSwitchChannel)
                {
                    continue;
                }
                ucRadioButton rb = new ucRadioButton();
                rb.Tag = item;
                rb.Size = new System.Drawing.Size(470, 70);
                rb.Location = new System.Drawing.Point(5, top);
                rb.Image = item.Image;
                rb.Text = item.ItemText;
                rb.Parent = this;
                rb.TextImageRelationStyle = TextImageRelationStyle.CenterCenter;
                rb.CheckedChanged += new EventHandler(button_CheckedChanged);
                top += 70;
                // Matching is by Name rather than by reference, so a different instance with the
                // same name is still pre-selected.
                if (associatedChannel != null && associatedChannel.Name == item.Name)
                {
                    rb.Checked = true;
                }
            }
        }
        #endregion

        private void button_CheckedChanged(object sender, EventArgs e)
        {
            // The channel comes back from the Tag that the constructor attached to the button.
            associatedChannel = ((ucRadioButton)sender).Tag as BaseChannel;
            DialogResult = DialogResult.OK;
        }
        private void button_Tapped(object sender, EventArgs e)
        {
            associatedChannel = ((ucButton)sender).Tag as BaseChannel;
            DialogResult = DialogResult.OK;
        }
        public void lbcChannel_OnOptionsSelectedChanged(Object sender, EventArgs ev)
        {
            
        }

    }
}
