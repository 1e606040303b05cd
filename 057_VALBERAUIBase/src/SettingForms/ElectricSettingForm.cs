using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Base.SettingForms
{
    /// <summary>
    /// Settings of an electric measure channel (voltage, current, frequency, resistance): the
    /// decimals shown and the signal filter. The caller writes both to the channel on OK.
    /// </summary>
    public class ElectricSettingForm : ucForm
    {
        private ucTitleBar ucTitleBar;
        private ucListItem DecimalsItem;
        private ucLabelSwitch FilterSwitch;

        public int Decimals { get; private set; }

        public bool FilterSignal { get; private set; }

        public ElectricSettingForm(BaseChannel channel)
        {
            InitializeComponent();
            this.ucTitleBar.Title = StringsManager.GetString("Setup");

            Decimals = channel.Decimals;
            FilterSignal = channel.ChannelSettings != null && channel.ChannelSettings.FilterConfig != null
                && channel.ChannelSettings.FilterConfig.Enable;

            this.DecimalsItem.TailText = Decimals.ToString();
            this.DecimalsItem.Click += new EventHandler(DecimalsItem_Click);
            this.FilterSwitch.SwitchOn = FilterSignal;
            this.FilterSwitch.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(FilterSwitch_OnOptionsSelectedChanged);
        }

        void DecimalsItem_Click(object sender, EventArgs e)
        {
            using (NewNumericBox numberForm = new NewNumericBox("[0,6]", 0,
                delegate(double textValue) { return textValue >= 0 && textValue <= 6; }))
            {
                numberForm.Title = StringsManager.GetString("Decimals");
                numberForm.Value = Decimals;
                numberForm.TextSelected = true;
                if (numberForm.ShowDialog() == DialogResult.OK)
                {
                    Decimals = (int)numberForm.Value;
                    this.DecimalsItem.TailText = Decimals.ToString();
                }
            }
        }

        void FilterSwitch_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            FilterSignal = FilterSwitch.SwitchOn;
        }

        private void InitializeComponent()
        {
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
            this.DecimalsItem = new VALBERA.Windows.Forms.ucListItem();
            this.FilterSwitch = new VALBERA.Windows.Forms.ucLabelSwitch();
            this.SuspendLayout();
            this.ucTitleBar.Location = new Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Size = new Size(480, 70);
            this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.BackOK;
            this.DecimalsItem.LocalizableHeadTextKeyword = "Decimals";
            this.DecimalsItem.Location = new Point(0, 120);
            this.DecimalsItem.Name = "DecimalsItem";
            this.DecimalsItem.Size = new Size(480, 75);
            this.FilterSwitch.LocalizableHeadTextKeyword = "Filter";
            this.FilterSwitch.Location = new Point(0, 195);
            this.FilterSwitch.Name = "FilterSwitch";
            this.FilterSwitch.OptionsPaddingLeft = 240;
            this.FilterSwitch.Size = new Size(480, 75);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.FilterSwitch);
            this.Controls.Add(this.DecimalsItem);
            this.Controls.Add(this.ucTitleBar);
            this.Name = "ElectricSettingForm";
            this.ResumeLayout(false);
        }
    }
}
