/*
 * Edits one setting, whether pulses count on the rising or the falling edge, through a two-option
 * combo item. The constructor copies the incoming configuration and shows its edge as index 0 or
 * 1. From then on, each selection change writes into that copy, which the caller reads through the
 * EMPulseConfig property.
 */
using System;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Resources;
using System.Drawing;

namespace VALBERA.UI.Base.SettingForms
{
    public class EMPulseSettingFrom : ucForm
    {
        private VALBERA.UI.Components.ucTitleBar ucTitleBar;
        private ucListComboItem IsRisingEdgeOptionsItem;

        private EMPulseConfig _EMPulseConfig;
        private System.ComponentModel.IContainer components = null;

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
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
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
            this.IsRisingEdgeOptionsItem = new VALBERA.Windows.Forms.ucListComboItem();
            this.SuspendLayout();
            // 
            // ucTitleBar
            // 
            this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.CancelAccecpt;
            this.ucTitleBar.TabIndex = 0;
            // 
            // IsRisingEdgeOptionsItem
            // 
            this.IsRisingEdgeOptionsItem.HeadText = "CountAlong";
            this.IsRisingEdgeOptionsItem.LocalizableHeadTextKeyword = "TriggerEdge";
            this.IsRisingEdgeOptionsItem.LocalizeableOptionsTextKeywords = new string[] {
        "RisingEdge",
        "FallingEdge"};
            this.IsRisingEdgeOptionsItem.Location = new System.Drawing.Point(0, 120);
            this.IsRisingEdgeOptionsItem.Name = "IsRisingEdgeOptionsItem";
            this.IsRisingEdgeOptionsItem.OptionsTexts = new string[] {
        "RisingEdge",
        "FallingEdge"};
            this.IsRisingEdgeOptionsItem.Size = new System.Drawing.Size(480, 75);
            this.IsRisingEdgeOptionsItem.TabIndex = 1;
            this.IsRisingEdgeOptionsItem.HeadTextWidth = 240;
            this.IsRisingEdgeOptionsItem.Alignment = VALBERA.Windows.Forms.Alignment.AnchorCenterRight;
            this.IsRisingEdgeOptionsItem.TailTextColor = System.Drawing.Color.White;
            this.IsRisingEdgeOptionsItem.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.AnchorCenterLeft;
            this.IsRisingEdgeOptionsItem.Text = "ucListOptionsItem1";
            // 
            // EMPulseSettingFrom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.IsRisingEdgeOptionsItem);
            this.Controls.Add(this.ucTitleBar);
            this.Name = "EMPulseSettingFrom";
            this.Text = "EMPluse";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Returns the form's own copy, not the object passed to the constructor.
        /// </summary>
        public EMPulseConfig EMPulseConfig
        {
            get { return _EMPulseConfig; }
        }

        public EMPulseSettingFrom(EMPulseConfig config)
        {
            InitializeComponent();
            this.ucTitleBar.Title = StringsManager.GetString("Setup");
            // A new config built from the edge flag alone, so edits made here never reach the
            // caller's object.
            _EMPulseConfig = new EMPulseConfig(config.IsRisingEdge);
            IsRisingEdgeOptionsItem.ForeColor = Color.White;

            if (_EMPulseConfig.IsRisingEdge)
                this.IsRisingEdgeOptionsItem.SelectedIndex = 0;
            else
                this.IsRisingEdgeOptionsItem.SelectedIndex = 1;

            // Subscribed only after the initial index has been set, so that assignment cannot
            // reach the handler.
            IsRisingEdgeOptionsItem.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(ucListOptionsItem_OnOptionsSelectedChanged);
        }

        void ucListOptionsItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 maps to rising edge and any other index to falling edge, matching the option
            // order set in InitializeComponent.
            if (IsRisingEdgeOptionsItem.SelectedIndex == 0)
            {
                _EMPulseConfig.IsRisingEdge = true;
            }
            else
            {
                _EMPulseConfig.IsRisingEdge = false;
            }
        }
    }
}
