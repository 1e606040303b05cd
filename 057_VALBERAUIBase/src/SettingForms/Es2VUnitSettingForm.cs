using System;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Base.SettingForms
{
    /// <summary>
    /// Unit of an ES voltage/current range channel: the units of the config's own unit family
    /// (V and mV, or mA and A). Edits go to a copy the caller reads from Config on OK.
    /// </summary>
    public class Es2VUnitSettingForm : ucForm
    {
        private ucTitleBar ucTitleBar;
        private ucListComboItem UnitItem;
        private readonly Unit[] units;

        public ESVUnitConfig Config { get; private set; }

        public Es2VUnitSettingForm(ESVUnitConfig config)
        {
            InitializeComponent();
            this.ucTitleBar.Title = StringsManager.GetString("Setup");

            Config = new ESVUnitConfig(config.Unit);
            units = (config.Unit == ElectricUnit.mA || config.Unit == ElectricUnit.A)
                ? new Unit[] { ElectricUnit.mA, ElectricUnit.A }
                : new Unit[] { ElectricUnit.V, ElectricUnit.mV };
            this.UnitItem.OptionsTexts = Array.ConvertAll(units, u => u.ToString());
            this.UnitItem.SelectedIndex = Math.Max(0, Array.IndexOf(units, Config.Unit));
            this.UnitItem.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(UnitItem_OnOptionsSelectedChanged);
        }

        void UnitItem_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            Config.Unit = units[UnitItem.SelectedIndex];
        }

        private void InitializeComponent()
        {
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
            this.UnitItem = new VALBERA.Windows.Forms.ucListComboItem();
            this.SuspendLayout();
            this.ucTitleBar.Location = new Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Size = new Size(480, 70);
            this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.TextOnly;
            // The back is this screen's only way out: it keeps what was set (the caller applies it on OK).
            this.ucTitleBar.LeftButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.UnitItem.LocalizableHeadTextKeyword = "Unit";
            this.UnitItem.Location = new Point(0, 120);
            this.UnitItem.Name = "UnitItem";
            this.UnitItem.Size = new Size(480, 75);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.UnitItem);
            this.Controls.Add(this.ucTitleBar);
            this.Name = "Es2VUnitSettingForm";
            this.ResumeLayout(false);
        }
    }
}
