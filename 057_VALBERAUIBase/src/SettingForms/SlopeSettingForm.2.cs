/*
 * Edits a slope configuration in a form. The constructor adapts the given config to the input
 * range and works on a new copy of it. It shows the lower and upper bounds converted from the
 * config's unit into the range's unit, along with the times and the repeat count. Each tapped list
 * item opens a numeric dialog, and on OK the value is written into Config and the item's tail text
 * is refreshed. Range edits keep _LRV/_URV in the display unit, recompute their decimals, then
 * convert them back into the config unit before storing them.
 */
using System;
using System.Text;
using System.Windows.Forms;

using VALBERA.UI.Base.Channels;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.Windows.Forms;
using TimeFormatEx = SelreFen.Conversion.TimeFormatEx;
using TextConverter = SelreFen.Conversion.TextConverter;
using Unit = SelreFen.Application.Core.Unit;
using Units = SelreFen.Application.Core.Units;
using TimeSpanEx = SelreFen.Conversion.TimeSpanEx;
using VALBERA.ToUpdate;

namespace VALBERA.UI.Base.SettingForms
{
    public partial class SlopeSettingForm : ucForm
    {
        /// <summary>
        /// Backing field for InputRange; the setter stores a new TRange built from the assigned
        /// value, not the caller's instance.
        /// </summary>
        private VALBERA.Module.Common.TRange inputRange;
        /// <summary>
        /// Unit that Config.Lower and Config.Upper are stored in, looked up from Config.UnitID.
        /// </summary>
        private Unit _SourceUnit;
        /// <summary>
        /// Unit of the input range, in which _LRV/_URV are shown and edited.
        /// </summary>
        private Unit _ShowUnit;
        /// <summary>
        /// When true, each bound gets its own dynamic decimals and the range dialog is given
        /// preformatted bound texts.
        /// </summary>
        private bool _isFrequencyChannel = false;
        /// <summary>
        /// Lower and upper slope bounds in _ShowUnit. These are what the range dialog edits, and
        /// they are converted back into Config on each confirmed edit.
        /// </summary>
        private double _LRV;
        private double _URV;
        /// <summary>
        /// Decimals used to format _LRV and _URV, recomputed by UpdateDecimals whenever those
        /// bounds change.
        /// </summary>
        private int _LRVDisplayDecimals;
        private int _URVDisplayDecimals;
        /// <summary>
        /// The config is adapted and copied before any field is derived from it, so every display
        /// value reflects the adapted copy.
        /// </summary>
        public SlopeSettingForm(SlopeConfig config, VALBERA.Module.Common.TRange inputRange, bool isFrequencyChannel)
        {
            InitializeComponent();
            // config is passed by ref, so whatever CheckAndAdapt leaves in it is what gets copied
            // on the next line.
            VALBERA.Module.Functions.SlopeConfig.CheckAndAdapt(ref config, inputRange);

            // All later edits are made on this new instance.
            this.Config = new SlopeConfig(config);
            this.InputRange = inputRange;
            this._isFrequencyChannel = isFrequencyChannel;
            this._SourceUnit = Units.GetUnitById(this.Config.UnitID);
            this._ShowUnit = this.InputRange.Unit;
            // Bounds are converted from the stored unit into the range's unit for display and
            // editing.
            this._LRV = Units.Convert(this.Config.Lower, this._SourceUnit, this._ShowUnit);
            this._URV = Units.Convert(this.Config.Upper, this._SourceUnit, this._ShowUnit);

            // Must run after _LRV/_URV are set and before formatting, because the decimals depend
            // on those values for frequency channels.
            this.UpdateDecimals();
            // For example, with bounds 0 and 100, 0 decimals and unit name "℃", the text is
            // "(0~100)℃".
            this.RangeItem.TailText = string.Format("({0}~{1}){2}",
                    TextConverter.Format(this._LRV, this._LRVDisplayDecimals),
                    TextConverter.Format(this._URV, this._URVDisplayDecimals),
                    inputRange.UnitName);

            // The time and repeat items show the raw integers; the time dialogs label them in
            // seconds.
            this.RiseTimeLI.TailText = this.Config.RiseTime.ToString();
            this.FallTimeLI.TailText = this.Config.FallTime.ToString();
            this.UpperDwellTimeLI.TailText = this.Config.UpperDwellTime.ToString();
            this.LowDwellTimeLI.TailText = this.Config.LowerDwellTime.ToString();
            this.RepeatsLI.TailText = this.Config.CycleTime.ToString();
        }

        /// <summary>
        /// Assigning stores a new TRange built from the value, so later changes to the assigned
        /// object are not seen here.
        /// </summary>
        public VALBERA.Module.Common.TRange InputRange
        {
            get
            {
                return inputRange;
            }
            set
            {
                inputRange = new VALBERA.Module.Common.TRange(value);
            }
        }
        public VALBERA.Module.Functions.SlopeConfig Config { get; set; }
        /// <summary>
        /// Opens a range dialog bounded by InputRange.LRV..URV and seeded with the current bounds.
        /// Cancelling changes nothing. On OK, the order is: take the new bounds, recompute
        /// decimals, convert the bounds into Config's unit, then refresh the tail text.
        /// </summary>
        private void RangeItem_Tapped(object sender, EventArgs e)
        {
            if (this._isFrequencyChannel)
            {
                // The frequency variant passes each bound's own decimals and preformatted text,
                // since the two bounds may need different precision.
                using (NewNumericRangeBox box = new NewNumericRangeBox(
                    StringsManager.GetString("Model_Range"),
                    this._LRV, this._URV,
                    TextConverter.Format(this._LRV, this._LRVDisplayDecimals),
                    TextConverter.Format(this._URV, this._URVDisplayDecimals),
                    this.InputRange.LRV, this.InputRange.URV,
                    this._LRVDisplayDecimals, this._URVDisplayDecimals,
                    false, this.InputRange.Unit, false, null)
                    )
                {
                    if (box.ShowDialog() == DialogResult.OK)
                    {
                        this._LRV = box.Lower;
                        this._URV = box.Upper;
                        this.UpdateDecimals();

                        // Converts back from the display unit, so Config keeps its original unit
                        // even though editing happens in the range's unit.
                        this.Config.Lower = Units.Convert(this._LRV, this._ShowUnit, this._SourceUnit);
                        this.Config.Upper = Units.Convert(this._URV, this._ShowUnit, this._SourceUnit);

                        this.RangeItem.TailText = string.Format("({0}~{1}){2}",
                                TextConverter.Format(this._LRV, this._LRVDisplayDecimals),
                                TextConverter.Format(this._URV, this._URVDisplayDecimals),
                                this.inputRange.UnitName);
                    }
                }
            }
            else
            {
                // Non-frequency variant: both bounds use the single InputRange.Decimals.
                using (NewNumericRangeBox box = new NewNumericRangeBox(
                    StringsManager.GetString("Model_Range"),
                    this._LRV, this._URV, this.InputRange.Decimals, this.InputRange.LRV, this.InputRange.URV,
                    false, this.InputRange.Unit, false, null)
                    )
                {
                    if (box.ShowDialog() == DialogResult.OK)
                    {
                        this._LRV = box.Lower;
                        this._URV = box.Upper;
                        this.UpdateDecimals();

                        this.Config.Lower = Units.Convert(this._LRV, this._ShowUnit, this._SourceUnit);
                        this.Config.Upper = Units.Convert(this._URV, this._ShowUnit, this._SourceUnit);

                        this.RangeItem.TailText = string.Format("({0}~{1}){2}",
                                TextConverter.Format(this._LRV, this._LRVDisplayDecimals),
                                TextConverter.Format(this._URV, this._URVDisplayDecimals),
                                this.inputRange.UnitName);
                    }
                }
            }
        }

        /// <summary>
        /// Rise time is edited as an integer number of seconds; the dialog's limits are 1 to
        /// 999999.
        /// </summary>
        private void RiseTimeLI_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox vAlarm = new NewNumericBox(1, 999999, 0, "s"))
            {
                vAlarm.Title = StringsManager.GetString("Slope_RiseTime");
                vAlarm.Style = TextStyle.Int;
                vAlarm.Value = Config.RiseTime;
                vAlarm.ShowDialog();
                if (vAlarm.DialogResult == DialogResult.OK)
                {
                    // The value is cast to uint; with a lower limit of 1 and integer style, the
                    // cast receives a positive whole number.
                    this.Config.RiseTime = (uint)(vAlarm.Value);
                    this.RiseTimeLI.TailText = this.Config.RiseTime.ToString();
                }
            }
        }

        /// <summary>
        /// Fall time uses the same 1 to 999999 second limits as rise time.
        /// </summary>
        private void FallTimeLI_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox vAlarm = new NewNumericBox(1, 999999, 0, "s"))
            {
                vAlarm.Title = StringsManager.GetString("Slope_FallTime");
                vAlarm.Style = TextStyle.Int;
                vAlarm.Value = Config.FallTime;
                vAlarm.ShowDialog();
                if (vAlarm.DialogResult == DialogResult.OK)
                {
                    this.Config.FallTime = (uint)(vAlarm.Value);
                    this.FallTimeLI.TailText = this.Config.FallTime.ToString();
                }
            }
        }

        /// <summary>
        /// Lower dwell time allows 0 and has an upper limit of 9999999 seconds.
        /// </summary>
        private void LowDwellTimeLI_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox vAlarm = new NewNumericBox(0, 9999999, 0, "s"))
            {
                vAlarm.Title = StringsManager.GetString("Slope_DwellTime_Lower");
                vAlarm.Style = TextStyle.Int;
                vAlarm.Value = Config.LowerDwellTime;
                vAlarm.ShowDialog();
                if (vAlarm.DialogResult == DialogResult.OK)
                {
                    this.Config.LowerDwellTime = (uint)(vAlarm.Value);
                    this.LowDwellTimeLI.TailText = this.Config.LowerDwellTime.ToString();
                }
            }
        }

        /// <summary>
        /// Upper dwell time allows 0 and has an upper limit of 999999 seconds.
        /// </summary>
        private void UpperDwellTimeLI_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox vAlarm = new NewNumericBox(0, 999999, 0, "s"))
            {
                vAlarm.Title = StringsManager.GetString("Slope_DwellTime_Upper");
                vAlarm.Style = TextStyle.Int;
                vAlarm.Value = Config.UpperDwellTime;
                vAlarm.ShowDialog();
                if (vAlarm.DialogResult == DialogResult.OK)
                {
                    this.Config.UpperDwellTime = (uint)(vAlarm.Value);
                    this.UpperDwellTimeLI.TailText = this.Config.UpperDwellTime.ToString();
                }
            }
        }

        /// <summary>
        /// Repeat count is limited to 0..100, has no unit, and is stored as an int into CycleTime.
        /// </summary>
        private void RepeatsLI_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox vAlarm = new NewNumericBox(0, 100, 0, null))
            {
                vAlarm.Title = StringsManager.GetString("Slope_Repeats");
                vAlarm.Style = TextStyle.Int;
                vAlarm.Value = Config.CycleTime;
                vAlarm.ShowDialog();
                if (vAlarm.DialogResult == DialogResult.OK)
                {
                    this.Config.CycleTime = (int)(vAlarm.Value);
                    this.RepeatsLI.TailText = this.Config.CycleTime.ToString();
                }
            }
        }

        /// <summary>
        /// Sets the display decimals for both bounds from the current _LRV/_URV, so callers must
        /// update those fields first.
        /// </summary>
        private void UpdateDecimals()
        {
            if (this._isFrequencyChannel)
            {
                int autoUpgraded;
                // Each bound's decimals come from its own value and unit; the autoUpgraded output
                // is not used.
                this._LRVDisplayDecimals = VALBERA.Module.ElectricS.Channels.ESFrequencyChannel.GetDynamicDecimals(this._LRV, this._ShowUnit, out autoUpgraded);
                this._URVDisplayDecimals = VALBERA.Module.ElectricS.Channels.ESFrequencyChannel.GetDynamicDecimals(this._URV, this._ShowUnit, out autoUpgraded);
            }
            else
            {
                // Without a frequency channel, both bounds share the range's fixed decimals.
                this._LRVDisplayDecimals = this._URVDisplayDecimals = this.InputRange.Decimals;
            }
        }
    }
}
