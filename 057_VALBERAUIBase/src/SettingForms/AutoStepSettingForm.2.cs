/*
 * Shows an automatic-step configuration as tappable list rows and writes the user's edits into a
 * private copy of a StepConfig, which callers read back through Config. Config stores range and
 * step size in the config's own unit (_SourceUnit). Everything shown or typed is in the input
 * range's unit (_TargetUnit), so each handler converts on the way in and on the way out. The
 * constructor must run first: it clamps the stored range into the input range and sets _ShowRange
 * and the display decimals that every later handler reads. Changing the mode, step size or range
 * rebuilds the step point list through GetStepPointList so the list follows the new settings.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.Functions;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALBERA.Resources;

#endregion

namespace VALBERA.UI.Base.SettingForms
{
    public class AutoStepSettingForm : ucForm
    {
        /// <summary>
        /// Also reached through InputRange, whose setter stores a new TRange built from the
        /// assigned value rather than the caller's own instance.
        /// </summary>
        public TRange inputRange;
        /// <summary>
        /// Range the user works with, in _TargetUnit. The constructor clamps it inside inputRange,
        /// and liRange_Tapped replaces it with a new TRange after each accepted edit.
        /// </summary>
        private TRange _ShowRange;
        /// <summary>
        /// Unit of the values stored in Config, looked up from the incoming config's UnitID.
        /// </summary>
        private SelreFen.Application.Core.Unit _SourceUnit;
        /// <summary>
        /// Display and entry unit, taken from the input range.
        /// </summary>
        private SelreFen.Application.Core.Unit _TargetUnit;
        /// <summary>
        /// Set by FitDecimal; GetDynamicDecimals falls back to it for channels that are not
        /// frequency channels.
        /// </summary>
        private int Decimals;
        /// <summary>
        /// These two decimals format the lower and upper bounds in the range row. UpdateDecimals
        /// sets them, and they differ only on frequency channels.
        /// </summary>
        private int _LRVDisplayDecimals;
        private int _URVDisplayDecimals;
        private ucListComboItem liStroke;
        private ucTitleBar ucTitleBar;
        private ucListItem liCycleCount;
        private ucListItem liCycleInterval;
        private ucListItem liDwellTime;
        private ucListComboItem lclStepMode;
        private ucListItem liAuxiliary;
        private ucListItem liRange;
        private StepConfig fn;
        /// <summary>
        /// Selects the frequency-specific decimal logic and the other NewNumericRangeBox overload
        /// in liRange_Tapped.
        /// </summary>
        private bool _isFrequencyChannel = false;

        public StepConfig Config
        {
            get { return fn; }
            set { fn = value; }
        }

        public TRange InputRange
        {
            get { return inputRange; }
            set { inputRange = new TRange(value); }
        }

        public AutoStepSettingForm(StepConfig stepConfig, TRange inputRange,bool isFrequencyChannel)
        {
            InitializeComponent();
            // Adapts the incoming config to the input range before it is copied; ref lets it
            // replace the local stepConfig, which the code below still reads for UnitID and the
            // stored range.
            VALBERA.Module.Functions.StepConfig.CheckAndAdapt(ref stepConfig, inputRange);
            InputRange = inputRange;

            // Edits go to this separate StepConfig built from stepConfig; results reach callers
            // through Config.
            Config = new StepConfig(stepConfig);

            #region 初始化界面
            // SelectedIndex is the enum cast to int, so the option order set in
            // InitializeComponent must follow the Stroke and StepMode enum orders.
            liStroke.SelectedIndex = (int)Config.Stroke;
            liCycleCount.TailText = Config.CycleTime.ToString();
            liCycleInterval.TailText = Config.CycleInterval.ToString();
            liDwellTime.TailText = Config.DwellTimeSeconds.ToString();
            lclStepMode.SelectedIndex = (int)Config.StepMode;
            // The range row is shown in every mode except Custom;
            // lclStepMode_OnOptionsSelectedChanged applies the same rule.
            liRange.Visible = (Config.StepMode != StepMode.Custom);

            _isFrequencyChannel = isFrequencyChannel;

            _SourceUnit = SelreFen.Application.Core.Units.GetUnitById(stepConfig.UnitID);
            _TargetUnit = inputRange.Unit;

            // Both stored bounds are converted into the display unit before clamping, because
            // inputRange's LRV and URV are in that unit.
            double showlow = SelreFen.Application.Core.Unit.Convert(stepConfig.RangeLower, _SourceUnit, _TargetUnit);
            double showup = SelreFen.Application.Core.Unit.Convert(stepConfig.RangeUpper, _SourceUnit, _TargetUnit);

            // Clamps to the input range and replaces NaN with the bound. For example, with an
            // input range of 0 to 100, a stored lower of -5 becomes 0 and a NaN upper becomes 100.
            if (showlow < inputRange.LRV || double.IsNaN(showlow))
            {
                showlow = inputRange.LRV;
            }

            if (showup > inputRange.URV || double.IsNaN(showup))
            {
                showup = inputRange.URV;
            }

            showlow = Math.Round(showlow, InputRange.Decimals);
            showup = Math.Round(showup, inputRange.Decimals);

            // Must run before the Custom-mode dialog in liAuxiliary_Tapped, which reads Decimals
            // through GetDynamicDecimals.
            FitDecimal(showlow, showup);
            _ShowRange = new TRange(inputRange.Digits, showlow, showup,_TargetUnit);

            // Reads _ShowRange, so it has to follow the assignment above.
            UpdateDecimals();

            // Writes the clamped, rounded bounds back in the source unit, so Config starts with
            // exactly the range that is shown.
            Config.RangeLower = SelreFen.Application.Core.Unit.Convert(showlow, _TargetUnit, _SourceUnit);
            Config.RangeUpper = SelreFen.Application.Core.Unit.Convert(showup, _TargetUnit, _SourceUnit);

            // Produces text such as "(0.00~100.00)" followed by the unit name, with each bound
            // formatted to its own display decimals.
            liRange.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_ShowRange.LRV, _LRVDisplayDecimals, false), TextConverter.Format(_ShowRange.URV, _URVDisplayDecimals, false), _TargetUnit.Name);

            // Caps the step at the full span. For a range of 0 to 10 with a step of 12, StepValue
            // becomes 10.
            if (TextConverter.IsGreaterEqual(Config.StepValue, Config.RangeUpper - Config.RangeLower))
            {
                Config.StepValue = Config.RangeUpper - Config.RangeLower;
            }

            Config.StepPointList = Config.StepPointList;

            liStroke.TailTextColor = Color.White;
            lclStepMode.TailTextColor = Color.White;

            // Sets the caption and value of the mode-dependent row. StepPercent is cast to int for
            // display here, and StepValue is converted to the display unit and rounded to
            // _ShowRange.Decimals.
            switch (Config.StepMode)
            {
                case StepMode.PointsCount:
                    liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_PointsCount";
                    liAuxiliary.Text = StringsManager.GetString("AutoStep_PointsCount");
                    liAuxiliary.TailText = Config.PointsCount.ToString();
                    break;
                case StepMode.StepPercent:
                    liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_Size";
                    liAuxiliary.Text = StringsManager.GetString("AutoStep_Size");
                    liAuxiliary.TailText = ((int)Config.StepPercent).ToString();
                    break;
                case StepMode.StepValue:
                    liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_Size";
                    liAuxiliary.Text = StringsManager.GetString("AutoStep_Size");
                    liAuxiliary.TailText = Math.Round(SelreFen.Application.Core.Units.Convert(Config.StepValue, _SourceUnit, _TargetUnit), _ShowRange.Decimals).ToString();
                    break;
                case StepMode.Custom:
                    liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_PointsList";
                    liAuxiliary.Text = StringsManager.GetString("AutoStep_PointsList");
                    liAuxiliary.TailText = Config.PointsCount.ToString();
                    break;
            }
            #endregion
        }

        /// <summary>
        /// The stroke enum is taken directly from the selected option index.
        /// </summary>
        private void liStroke_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            Config.Stroke = (Stroke)liStroke.SelectedIndex;
        }

        /// <summary>
        /// A whole-number dialog for the cycle count. On any result other than OK, Config and the
        /// row stay unchanged.
        /// </summary>
        private void liCycleCount_Tapped(object sender, EventArgs e)
        {
            using (var numericBox = new NewNumericBox(0, 100, 0))
            {
                numericBox.Title = StringsManager.GetString("AutoStep_CycleCount");
                numericBox.Style = TextStyle.Integer;
                numericBox.Value = Config.CycleTime;
                numericBox.ShowDialog();
                if (numericBox.DialogResult == DialogResult.OK)
                {
                    // Rounds to the nearest whole number, whereas the interval and dwell handlers
                    // cast and so drop any fraction.
                    Config.CycleTime = (int)Math.Round(numericBox.Value, 0);
                    liCycleCount.TailText = Config.CycleTime.ToString();
                }
            }
        }

        private void liCycleInterval_Tapped(object sender, EventArgs e)
        {
            using (var numericBox = new NewNumericBox(0, 999999, 0, "s"))
            {
                numericBox.Title = StringsManager.GetString("AutoStep_CycleInterval");
                numericBox.Style = TextStyle.Integer;
                numericBox.Value = Config.CycleInterval;
                numericBox.ShowDialog();
                if (numericBox.DialogResult == DialogResult.OK)
                {
                    // The int cast truncates, so 4.9 would become 4.
                    Config.CycleInterval = (int)numericBox.Value;
                    liCycleInterval.TailText = Config.CycleInterval.ToString();
                }
            }
        }

        private void liDwellTime_Tapped(object sender, EventArgs e)
        {
            using (var numericBox = new NewNumericBox(0, 999999, 0, "s"))
            {
                numericBox.Title = StringsManager.GetString("AutoStep_DwellTime");
                numericBox.Style = TextStyle.Integer;
                numericBox.Value = Config.DwellTimeSeconds;
                numericBox.ShowDialog();
                if (numericBox.DialogResult == DialogResult.OK)
                {
                    Config.DwellTimeSeconds = (int)numericBox.Value;
                    liDwellTime.TailText = Config.DwellTimeSeconds.ToString();
                }
            }
        }

        /// <summary>
        /// The mode is set first so that GetStepPointList builds the point list for the new mode
        /// before the row shows it.
        /// </summary>
        private void lclStepMode_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            Config.StepMode = (StepMode)lclStepMode.SelectedIndex;
            Config.StepPointList = Config.GetStepPointList();

            switch (Config.StepMode)
            {
                case StepMode.PointsCount:

                    liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_PointsCount";
                    liAuxiliary.Text = StringsManager.GetString("AutoStep_PointsCount"); //"步进点数";
                    liAuxiliary.TailText = Config.PointsCount.ToString();
                    liAuxiliary.TailAdditionalText = string.Empty;

                    break;
                case StepMode.StepPercent:

                    liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_Size";
                    liAuxiliary.Text = StringsManager.GetString("AutoStep_Size");   //"步进大小";
                    liAuxiliary.TailText = Config.StepPercent.ToString();
                    liAuxiliary.TailAdditionalText = string.Empty;
                    break;
                case StepMode.StepValue:

                    liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_Size";
                    liAuxiliary.Text = StringsManager.GetString("AutoStep_Size");   //"步进大小";
                    liAuxiliary.TailText = Math.Round(SelreFen.Application.Core.Units.Convert(Config.StepValue, _SourceUnit, _TargetUnit), _ShowRange.Decimals).ToString();
                    liAuxiliary.TailAdditionalText = string.Empty;
                    break;
                case StepMode.Custom:

                    liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_PointsList";
                    liAuxiliary.Text = StringsManager.GetString("AutoStep_PointsList");   //"步进点列表";
                    // In Custom mode the row shows the length of the list just rebuilt.
                    liAuxiliary.TailText = Config.StepPointList.Count.ToString();
                    liAuxiliary.TailAdditionalText = string.Empty;
                    break;
            }

            liRange.Visible = (Config.StepMode != StepMode.Custom);
        }

        /// <summary>
        /// Opens an editor that depends on the current mode; each accepted value rebuilds the step
        /// point list.
        /// </summary>
        private void liAuxiliary_Tapped(object sender, EventArgs e)
        {
            switch (Config.StepMode)
            {
                case StepMode.PointsCount:
                    // Point counts are whole numbers opened with 2 and 16 as limits.
                    using (var numericBox = new NewNumericBox(2, 16, 0))
                    {
                        numericBox.Title = liAuxiliary.Text;
                        numericBox.Style = TextStyle.Integer;
                        numericBox.Value = Config.PointsCount;
                        numericBox.ShowDialog();
                        if (numericBox.DialogResult == DialogResult.OK)
                        {
                            Config.PointsCount = (int)numericBox.Value;
                            liAuxiliary.TailText = Config.PointsCount.ToString();
                            liAuxiliary.TailAdditionalText = string.Empty;
                            Config.StepPointList = Config.GetStepPointList();
                        }
                    }
                    break;
                case StepMode.StepPercent:

                    // Percent steps are opened with 7 and 100 as limits. The accepted value is
                    // rounded to a whole percent.
                    using (var numericBox = new NewNumericBox(7, 100, 0))
                    {
                        numericBox.Title = liAuxiliary.Text;
                        numericBox.Style = TextStyle.Integer;
                        numericBox.Value = Config.StepPercent;
                        numericBox.ShowDialog();
                        if (numericBox.DialogResult == DialogResult.OK)
                        {
                            Config.StepPercent = Math.Round(numericBox.Value, 0);
                            liAuxiliary.TailText = Config.StepPercent.ToString();
                            liAuxiliary.TailAdditionalText = string.Empty;
                            Config.StepPointList = Config.GetStepPointList();
                        }
                    }
                    break;
                case StepMode.StepValue:
                    // Built from the shown span: a lower value of one sixteenth of it, the same 16
                    // that caps PointsCount, and an upper value of the whole span. For a shown
                    // range of 0 to 160 with 2 decimals, these are 10.00 and 160.00.
                    using (var numericBox = new NewNumericBox(Math.Round((_ShowRange.URV - _ShowRange.LRV) / 16, _ShowRange.Decimals), Math.Round(_ShowRange.URV - _ShowRange.LRV, _ShowRange.Decimals), _ShowRange.Decimals))
                    {
                        numericBox.Title = liAuxiliary.Text;
                        numericBox.Style = TextStyle.Decimal;

                        // The stored step is in the source unit, so it is converted before being
                        // offered for editing.
                        numericBox.Value = SelreFen.Application.Core.Units.Convert(Config.StepValue, _SourceUnit, _TargetUnit);

                        numericBox.ShowDialog();
                        if (numericBox.DialogResult == DialogResult.OK)
                        {
                            // Stored back in the source unit and rounded to the input range's
                            // decimals.
                            Config.StepValue = Math.Round(SelreFen.Application.Core.Units.Convert(numericBox.Value, _TargetUnit, _SourceUnit), inputRange.Decimals);
                            // The row shows the typed display value rounded, not a reconversion of
                            // the stored value.
                            liAuxiliary.TailText = Math.Round(numericBox.Value, _ShowRange.Decimals).ToString();
                            liAuxiliary.TailAdditionalText = string.Empty;
                            Config.StepPointList = Config.GetStepPointList();
                        }
                    }
                    break;
                case StepMode.Custom:
                    liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_PointsList";
                    // Frequency channels use dynamic decimals per bound. Other channels use the
                    // Decimals computed by FitDecimal.
                    double tempLrv = Math.Round(_ShowRange.LRV, GetDynamicDecimals(_ShowRange.LRV, _ShowRange.Unit));
                    double tempUrv = Math.Round(_ShowRange.URV, GetDynamicDecimals(_ShowRange.URV, _ShowRange.Unit));
                    // Existing points are converted to the display unit for editing. On OK they
                    // are converted back, and PointsCount is set to the list length so the count
                    // and the list agree.
                    using (var setPointList = new StepPointSettingForm(tempLrv, tempUrv, _ShowRange.Decimals, _TargetUnit,
                        Config.StepPointList.Select(i => SelreFen.Application.Core.Units.Convert(i, _SourceUnit, _TargetUnit)).ToList(), _isFrequencyChannel,_ShowRange.Digits))

                    {
                        if (setPointList.ShowDialog() == DialogResult.OK)
                        {
                            Config.StepPointList = setPointList.PointList.Select(i => SelreFen.Application.Core.Units.Convert(i, _TargetUnit, _SourceUnit)).ToList();
                            Config.PointsCount = Config.StepPointList.Count;
                            liAuxiliary.TailAdditionalText = string.Empty;
                            liAuxiliary.TailText = Config.StepPointList.Count.ToString();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The two branches differ only in the NewNumericRangeBox overload. The frequency one also
        /// receives both bounds as preformatted text at their display decimals. After OK, both
        /// follow the same steps in order: new _ShowRange, display decimals, stored bounds, step
        /// cap, point list, row text.
        /// </summary>
        private void liRange_Tapped(object sender, EventArgs e)
        {
            if (_isFrequencyChannel == false)
            {
                // The dialog receives the current shown bounds, the input range's decimals and its
                // LRV and URV.
                using (var numericRangeBox = new NewNumericRangeBox(StringsManager.GetString("Model_Range"), _ShowRange.LRV, _ShowRange.URV,
                    inputRange.Decimals, inputRange.LRV, inputRange.URV, false, _TargetUnit))
                {
                    if (numericRangeBox.ShowDialog() == DialogResult.OK)
                    {
                        // Only the bounds change; the Digits and unit of the previous shown range
                        // are kept.
                        _ShowRange = new TRange(_ShowRange.Digits, numericRangeBox.Lower, numericRangeBox.Upper, _ShowRange.Unit);

                        UpdateDecimals();

                        Config.RangeLower = SelreFen.Application.Core.Unit.Convert(_ShowRange.LRV, _TargetUnit, _SourceUnit);
                        Config.RangeUpper = SelreFen.Application.Core.Unit.Convert(_ShowRange.URV, _TargetUnit, _SourceUnit);
                        // Caps the step at the new span. Shrinking to 0 to 5 while StepValue is 8
                        // sets it to 5, and the row is updated only when StepValue mode is
                        // displaying it.
                        if (TextConverter.IsGreaterEqual(Config.StepValue, Config.RangeUpper - Config.RangeLower))
                        {
                            Config.StepValue = Config.RangeUpper - Config.RangeLower;
                            if (Config.StepMode == StepMode.StepValue)
                            {
                                liAuxiliary.TailText = Math.Round(SelreFen.Application.Core.Units.Convert(Config.StepValue, _SourceUnit, _TargetUnit), _ShowRange.Decimals).ToString();
                            }
                        }

                        // Rebuilt after the bounds and step are final, so the list reflects both.
                        Config.StepPointList = Config.GetStepPointList();

                        liRange.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_ShowRange.LRV, _LRVDisplayDecimals, false), TextConverter.Format(_ShowRange.URV, _URVDisplayDecimals, false), _TargetUnit.Name);
                    }
                }
            }
            else
            {
                using (var numericRangeBox = new NewNumericRangeBox(StringsManager.GetString("Model_Range"), _ShowRange.LRV, _ShowRange.URV, TextConverter.Format(_ShowRange.LRV, _LRVDisplayDecimals, false), TextConverter.Format(_ShowRange.URV, _URVDisplayDecimals, false),
                        inputRange.LRV, inputRange.URV, inputRange.Decimals, inputRange.Decimals, false, _TargetUnit))
                {
                    if (numericRangeBox.ShowDialog() == DialogResult.OK)
                    {
                        // Same replacement as the other branch; the unit stays _TargetUnit and
                        // Digits is kept.
                        _ShowRange = new TRange(_ShowRange.Digits, numericRangeBox.Lower, numericRangeBox.Upper, _ShowRange.Unit);

                        UpdateDecimals();

                        Config.RangeLower = SelreFen.Application.Core.Unit.Convert(_ShowRange.LRV, _TargetUnit, _SourceUnit);
                        Config.RangeUpper = SelreFen.Application.Core.Unit.Convert(_ShowRange.URV, _TargetUnit, _SourceUnit);

                        // Same step cap as the other branch: a step at or above the new span is
                        // reduced to the span.
                        if (TextConverter.IsGreaterEqual(Config.StepValue, Config.RangeUpper - Config.RangeLower))
                        {
                            Config.StepValue = Config.RangeUpper - Config.RangeLower;
                            if (Config.StepMode == StepMode.StepValue)
                            {
                                liAuxiliary.TailText = Math.Round(SelreFen.Application.Core.Units.Convert(Config.StepValue, _SourceUnit, _TargetUnit), _ShowRange.Decimals).ToString();
                            }
                        }

                        Config.StepPointList = Config.GetStepPointList();

                        liRange.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_ShowRange.LRV, _LRVDisplayDecimals, false), TextConverter.Format(_ShowRange.URV, _URVDisplayDecimals, false), _TargetUnit.Name);
                    }
                }
            }
        }

        /// <summary>
        /// 显示Range上下限显示位数
        /// </summary>
        /// <param name="lrv"></param>
        /// <param name="urv"></param>
        private void FitDecimal(double lrv, double urv)
        {
            // The larger magnitude of the two bounds is truncated to long before its integer
            // digits are counted. Decimals is the remaining share of InputRange.Digits, or 0. For
            // bounds -20 and 150.5, the count is taken from 150; if Integerbits gives 3 and Digits
            // is 6, Decimals becomes 3.
            long intbit = TextConverter.Integerbits((long)Math.Max(Math.Abs(lrv), Math.Abs(urv)));
            Decimals = intbit < InputRange.Digits ? InputRange.Digits - (int)intbit : 0;
        }


        /// <summary>
        /// 动态小数位（频率通道）
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        private int GetDynamicDecimals(double value, SelreFen.Application.Core.Unit unit)
        {
            int result;
            // The out value from ESFrequencyChannel is not used; only the returned decimal count
            // is.
            int _decimals = Decimals;

            if (_isFrequencyChannel)
            {
                _decimals = VALBERA.Module.ElectricS.Channels.ESFrequencyChannel.GetDynamicDecimals(value, unit, out result);
            }
            return _decimals;
        }

        /// <summary>
        /// 更新Range上下限显示位数（频率通道为动态小数位）
        /// </summary>
        private void UpdateDecimals()
        {
            // For frequency channels, each bound gets its own decimals from its value and unit.
            // Otherwise both bounds use InputRange.Decimals.
            if (_isFrequencyChannel)
            {

                int result;
                _LRVDisplayDecimals = VALBERA.Module.ElectricS.Channels.ESFrequencyChannel.GetDynamicDecimals(_ShowRange.LRV, _ShowRange.Unit, out result);
                _URVDisplayDecimals = VALBERA.Module.ElectricS.Channels.ESFrequencyChannel.GetDynamicDecimals(_ShowRange.URV, _ShowRange.Unit, out result);

            }
            else
            {
                _LRVDisplayDecimals = _URVDisplayDecimals = InputRange.Decimals;
            }
        }

        #region Code generated by the WinForms Designer

        /// <summary>
        /// InitializeComponent does not create this container, so it stays null and Dispose passes
        /// straight to the base form.
        /// </summary>
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out 480-wide rows, each 75 high, stacked from y 120 under the title bar at y 50.
        /// The option lists for liStroke and lclStepMode must keep the enum order that the handlers
        /// cast SelectedIndex to. Texts here are localization keywords, and the constructor
        /// overwrites several of them.
        /// </summary>
        private void InitializeComponent()
        {
            this.liStroke = new VALBERA.Windows.Forms.ucListComboItem();
            this.ucTitleBar = new VALBERA.UI.Components.ucTitleBar();
            this.liCycleCount = new VALBERA.Windows.Forms.ucListItem();
            this.liCycleInterval = new VALBERA.Windows.Forms.ucListItem();
            this.liDwellTime = new VALBERA.Windows.Forms.ucListItem();
            this.lclStepMode = new VALBERA.Windows.Forms.ucListComboItem();
            this.liAuxiliary = new VALBERA.Windows.Forms.ucListItem();
            this.liRange = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            // 
            // liStroke
            // 
            this.liStroke.HeadText = "AutoStep_Stroke";
            this.liStroke.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            this.liStroke.Alignment = VALBERA.Windows.Forms.Alignment.Right;
            this.liStroke.HeadTextWidth = 240;
            this.liStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
            this.liStroke.LocalizeableOptionsTextKeywords = new string[] {
        "Stroke_RoundTrip",
        "Stroke_Oneway"};
            this.liStroke.Location = new System.Drawing.Point(0, 120);
            this.liStroke.Name = "liStroke";
            this.liStroke.OptionsTexts = new string[] {
        "Stroke_RoundTrip",
        "Stroke_Oneway"};
            this.liStroke.Size = new System.Drawing.Size(480, 75);
            this.liStroke.TabIndex = 0;
            this.liStroke.Text = "AutoStep_Stroke";
            this.liStroke.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.liStroke_OnOptionsSelectedChanged);
            // 
            // ucTitleBar
            // 
            this.ucTitleBar.LocalizableTitleKeyword = "AutoStep_Settings";
            this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.AutomaticStep;
            this.ucTitleBar.TabIndex = 1;
            this.ucTitleBar.Title = "AutoStep_Settings";
            // 
            // liCycleCount
            // 
            this.liCycleCount.LocalizableHeadTextKeyword = "AutoStep_CycleCount";
            this.liCycleCount.Location = new System.Drawing.Point(0, 195);
            this.liCycleCount.Name = "liCycleCount";
            this.liCycleCount.Size = new System.Drawing.Size(480, 75);
            this.liCycleCount.TabIndex = 2;
            this.liCycleCount.Text = "AutoStep_CycleCount";
            this.liCycleCount.TailText = "10";
            this.liCycleCount.Tapped += new System.EventHandler(this.liCycleCount_Tapped);
            // 
            // liCycleInterval
            // 
            this.liCycleInterval.LocalizableHeadTextKeyword = "AutoStep_CycleInterval";
            this.liCycleInterval.Location = new System.Drawing.Point(0, 270);
            this.liCycleInterval.Name = "liCycleInterval";
            this.liCycleInterval.Size = new System.Drawing.Size(480, 75);
            this.liCycleInterval.TabIndex = 3;
            this.liCycleInterval.Text = "AutoStep_CycleInterval";
            this.liCycleInterval.TailText = "5 s";
            this.liCycleInterval.Tapped += new System.EventHandler(this.liCycleInterval_Tapped);
            // 
            // liDwellTime
            // 
            this.liDwellTime.LocalizableHeadTextKeyword = "AutoStep_DwellTime";
            this.liDwellTime.Location = new System.Drawing.Point(0, 345);
            this.liDwellTime.Name = "liDwellTime";
            this.liDwellTime.Size = new System.Drawing.Size(480, 75);
            this.liDwellTime.TabIndex = 4;
            this.liDwellTime.Text = "AutoStep_DwellTime";
            this.liDwellTime.TailText = "2 s";
            this.liDwellTime.Tapped += new System.EventHandler(this.liDwellTime_Tapped);
            // 
            // lclStepMode
            // 
            this.lclStepMode.HeadText = "AutoStep_Mode";
            this.lclStepMode.LocalizableHeadTextKeyword = "AutoStep_Mode";
            this.lclStepMode.Alignment = VALBERA.Windows.Forms.Alignment.Right;
            this.lclStepMode.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            this.lclStepMode.HeadTextWidth = 240;
            this.lclStepMode.LocalizeableOptionsTextKeywords = new string[] {
        "StepMode_Point",
        "StepMode_Percent",
        "StepMode_Value",
        "StepMode_Custom"};
            this.lclStepMode.Location = new System.Drawing.Point(0, 420);
            this.lclStepMode.Name = "lclStepMode";
            this.lclStepMode.OptionsTexts = new string[] {
        "StepMode_Point",
        "StepMode_Percent",
        "StepMode_Value",
        "StepMode_Custom"};
            this.lclStepMode.Size = new System.Drawing.Size(480, 75);
            this.lclStepMode.TabIndex = 5;
            this.lclStepMode.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.lclStepMode_OnOptionsSelectedChanged);
            // 
            // liAuxiliary
            // 
            this.liAuxiliary.Location = new System.Drawing.Point(0, 495);
            this.liAuxiliary.Name = "liAuxiliary";
            this.liAuxiliary.Size = new System.Drawing.Size(480, 75);
            this.liAuxiliary.TabIndex = 6;
            this.liAuxiliary.Text = "ucListItem1";
            this.liAuxiliary.Tapped += new System.EventHandler(this.liAuxiliary_Tapped);
            // 
            // liRange
            // 
            this.liRange.LocalizableHeadTextKeyword = "Model_Range";
            this.liRange.Location = new System.Drawing.Point(0, 570);
            this.liRange.Name = "liRange";
            this.liRange.Size = new System.Drawing.Size(480, 75);
            this.liRange.TabIndex = 7;
            this.liRange.Text = "Model_Range";
            this.liRange.Tapped += new System.EventHandler(this.liRange_Tapped);
            // 
            // AutoStepSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liRange);
            this.Controls.Add(this.liAuxiliary);
            this.Controls.Add(this.lclStepMode);
            this.Controls.Add(this.liDwellTime);
            this.Controls.Add(this.liCycleInterval);
            this.Controls.Add(this.liCycleCount);
            this.Controls.Add(this.ucTitleBar);
            this.Controls.Add(this.liStroke);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AutoStepSettingForm";
            this.Text = "AutoStepSettingForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
