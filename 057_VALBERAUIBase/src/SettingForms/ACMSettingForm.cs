/*
 * Edits an ACM channel's PV setting on a working copy of the given config, showing an SV row only
 * for some PV choices. Picking a PV option casts its list index straight to ACMPV, so the option
 * order must match the enum. On close, the copy's ACMtype is set from the final PV setting, and
 * callers read the result through Config.
 */
using VALBERA.Module.ChannelConfigs;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using VALBERA.Resources;

namespace VALBERA.UI.Base.SettingForms
{
    public class ACMSettingForm : ucForm
    {
        private ucTitleBar ucTitleBar1;
        private ucListComboItem liPVItem;
        private ucListItem liSV;
        private ACMConfig ii;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ACMSettingForm));
            this.ucTitleBar1 = new VALBERA.UI.Components.ucTitleBar();
            this.liSV = new VALBERA.Windows.Forms.ucListItem();
            this.liPVItem = new VALBERA.Windows.Forms.ucListComboItem();
            this.SuspendLayout();
            // 
            // ucTitleBar1
            // 
            this.ucTitleBar1.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar1.Name = "ucTitleBar1";
            this.ucTitleBar1.Style = VALBERA.UI.Components.TitleBarStyle.CenterJustified;
            // The back is this screen's only way out: it keeps what was set (the caller applies it on OK).
            this.ucTitleBar1.LeftButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ucTitleBar1.Title = StringsManager.GetString("Setup");
            this.ucTitleBar1.TabIndex = 0;
            // 
            // liSV
            // 
            this.liSV.LocalizableHeadTextKeyword = "";
            this.liSV.Location = new System.Drawing.Point(0, 195);
            this.liSV.Name = "ucListComboItem1";
            this.liSV.Size = new System.Drawing.Size(480, 75);
            this.liSV.TabIndex = 20;
            this.liSV.Text = "ucListComboItem1";
            // 
            // liPVItem
            // 
            this.liPVItem.LocalizableHeadTextKeyword = "";
            this.liPVItem.LocalizeableOptionsTextKeywords = null;
            this.liPVItem.Location = new System.Drawing.Point(0, 120);
            this.liPVItem.Name = "ucListComboItem2";
            this.liPVItem.HeadText = "PV";
            this.liPVItem.Alignment = VALBERA.Windows.Forms.Alignment.VCenter_Right;
            this.liPVItem.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.VCenter_Left;
            this.liPVItem.OptionsTexts = new string[] {
        "AC",
        "DC",
        "Hz"};
            this.liPVItem.Size = new System.Drawing.Size(480, 75);
            this.liPVItem.TabIndex = 21;
            this.liPVItem.Text = "ucListComboItem2";
            // 
            // ACMSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liSV);
            this.Controls.Add(this.liPVItem);
            this.Controls.Add(this.ucTitleBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ACMSettingForm";
            this.Text = "ACMSettingForm";
            this.ResumeLayout(false);

        }

        public ACMConfig Config
        {
            get { return ii; }
            set { ii = value; }
        }

        private System.ComponentModel.IContainer components = null;

        public ACMSettingForm(ACMConfig config)
        {
            InitializeComponent();

            // Only PVSetting and ACMtype are copied, so edits change the form's own instance and
            // not the caller's config.
            Config = new ACMConfig();
            Config.PVSetting = config.PVSetting;
            Config.ACMtype = config.ACMtype;

            // The option index and the ACMPV value are used interchangeably here and in the change
            // handler.
            liPVItem.SelectedIndex = (int)Config.PVSetting;

            liSV.HeadText = "SV";
            liSV.ItemStyle = ListItemStyle.TextBox;
            RefreshliSV();

            liPVItem.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(liPVItem_OnOptionsSelectedChanged);
        }

        private void RefreshliSV()
        {
            // DCV hides the SV row. For other settings the unit text is Hz for ACV and AC
            // otherwise.
            if (Config.PVSetting == ACMPV.DCV)
            {
                liSV.Visible = false;
            }
            else
            {
                liSV.Visible = true;
                liSV.TailAdditionalText = Config.PVSetting == ACMPV.ACV ? "Hz" : "AC";
            }
        }

        void liPVItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            Config.PVSetting = (ACMPV)liPVItem.SelectedIndex;
            RefreshliSV();
        }

        protected override void OnClosed(EventArgs e)
        {
            // ACV and DCA map to Current and DCV maps to ECC. Any other PV setting keeps the
            // ACMtype copied in the constructor.
            switch (Config.PVSetting)
            {
                case ACMPV.ACV:
                case ACMPV.DCA:
                    Config.ACMtype = Module.ChannelConfigs.ACMType.Current;
                    break;

                case ACMPV.DCV:
                    Config.ACMtype = Module.ChannelConfigs.ACMType.ECC;
                    break;
            }
            base.OnClosed(e);
        }
    }
}
