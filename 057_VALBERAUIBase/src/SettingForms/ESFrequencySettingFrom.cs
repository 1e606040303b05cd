/*
 * Lets the user edit the amplitude of a frequency-source setting. The constructor builds its own
 * copy of the passed config, and the caller reads that copy back from ESFrequencyConfig after the
 * form closes. Clicking the amplitude row opens a numeric box, and only its OK writes the rounded
 * value back and refreshes the row.
 */
using VALBERA.Module.ChannelConfigs;
using VALBERA.Resources;
using VALBERA.UI.Components;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using VALBERA.Windows.Forms;
using SelreFen.Conversion;

namespace VALBERA.UI.Base.SettingForms
{
    public class ESFrequencySettingFrom : ucForm
    {
        private ESFrequencyConfig _ESFrequencyConfig;
        public ESFrequencyConfig ESFrequencyConfig { get { return this._ESFrequencyConfig; } }
        private ucTitleBar ucTitleBar;
        private ucListItem AmplitudeItem;

        private IContainer components = null;

        /// <summary>
        /// The dispatcher's form: the frequency source has the same amplitude row on ES2, so the
        /// flag changes nothing here.
        /// </summary>
        public ESFrequencySettingFrom(ESFrequencyConfig config, bool isES2) : this(config)
        {
        }

        public ESFrequencySettingFrom(ESFrequencyConfig config)
        {
            InitializeComponent();

            this.ucTitleBar.Title = StringsManager.GetString("Setup");
            this._ESFrequencyConfig = new ESFrequencyConfig(config.FrequencyUnit, config.AmplitudeV);

            // The row shows the amount with a V suffix, so 5 shows as "5V". The click handler
            // repeats this after every change.
            this.AmplitudeItem.TailText = this._ESFrequencyConfig.AmplitudeV.ToString() + "V";
            this.AmplitudeItem.Click += new EventHandler(amplitude_Click);
        }

        void amplitude_Click(object sender, EventArgs e)
        {
            using (NewNumericBox numberForm = new NewNumericBox(string.Format("(0,15)V,≠0", new object[0]), 1,
                delegate(double textValue)
                {
                    // A value is accepted only if it is not 0 and TextConverter puts it within 0
                    // to 15 with precision argument 1, which matches the "(0,15)V,≠0" hint.
                    return (TextConverter.Compare(textValue, 0) != 0 && TextConverter.IsValueInRange(textValue, 0.0, 15.0, 1));
                }))
            {
                numberForm.Title = StringsManager.GetString("Amplitude");
                numberForm.Value = this._ESFrequencyConfig.AmplitudeV;
                if (numberForm.ShowDialog() == DialogResult.OK)
                {
                    // The value is stored to one decimal, so 3.14 becomes 3.1. A cancelled box
                    // leaves both the config and the row text as they were.
                    this._ESFrequencyConfig.AmplitudeV = Math.Round(numberForm.Value, 1);
                    this.AmplitudeItem.TailText = this._ESFrequencyConfig.AmplitudeV.ToString() + "V";
                }
            }
           
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The title bar sits at y 50 and the amplitude row directly below it at y 120.
        /// </summary>
        private void InitializeComponent()
        {
            this.AmplitudeItem = new VALBERA.Windows.Forms.ucListItem();
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // AmplitudeItem
            // 
            this.AmplitudeItem.LocalizableHeadTextKeyword = "Amplitude";
            this.AmplitudeItem.Location = new System.Drawing.Point(0, 120);
            this.AmplitudeItem.Name = "AmplitudeItem";
            this.AmplitudeItem.Size = new System.Drawing.Size(480, 75);
            this.AmplitudeItem.TabIndex = 1;
            this.AmplitudeItem.Text = "ucListItem1";
            // 
            // ucTitleBar
            // 
            this.ucTitleBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Size = new System.Drawing.Size(480, 70);
            this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.TextOnly;
            // The back is this screen's only way out: it keeps what was set (the caller applies it on OK).
            this.ucTitleBar.LeftButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ucTitleBar.TabIndex = 0;
            // 
            // ESFrequencySettingFrom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.AmplitudeItem);
            this.Controls.Add(this.ucTitleBar);
            this.Name = "ESFrequencySettingFrom";
            this.Text = "ECFrequency";
            this.ResumeLayout(false);
        }
    }
}
