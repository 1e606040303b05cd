/*
 * Lets the user edit an automatic step configuration (stroke, cycle count, intervals, step mode
 * and its parameter, range and start delay) as a column of tappable rows. The constructor adapts
 * the incoming StepConfig to the input range, builds a shown range in the input range's unit, and
 * fills every row. Each tap handler opens a numeric or range dialog and, on OK, writes the value
 * back to Config and refreshes that row's text. Values are stored in Config in the source unit (or
 * in scale units when scaling is on) and shown in the target unit, so every write converts back.
 * Any change that affects the range or step rebuilds Config.StepPointList.
 */
using VALBERA.Module;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.Functions;
using VALBERA.Resources;
using VALBERA.Resources.Themes;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALBERA.UI.Base.SettingForms
{
	public class AutoStepSettingForm : ucForm
	{
		public TRange inputRange;

		/// <summary>
		/// Range the user sees and edits, held in the target unit; the step-value limits, the
		/// generated points and the range row text are all taken from it.
		/// </summary>
		private TRange _ShowRange;

		/// <summary>
		/// Unit the Config range, step and points are stored in: the scale unit when scaling is on,
		/// otherwise the config's own unit.
		/// </summary>
		private Unit _SourceUnit;

		private Unit _TargetUnit;

		/// <summary>
		/// Decimal budget set by FitDecimal; GetDynamicDecimals uses it for channels that are not
		/// frequency channels.
		/// </summary>
		private int Decimals;

		/// <summary>
		/// Display decimals for the range row's lower and upper texts, recomputed by UpdateDecimals
		/// whenever _ShowRange changes.
		/// </summary>
		private int _LRVDisplayDecimals;

		private int _URVDisplayDecimals;

		/// <summary>
		/// Selects whether the range and points go through the Scale* fields of Config and
		/// GetScalePointList instead of RangeLower/RangeUpper and GetStepPointList.
		/// </summary>
		private bool scaleEnable = false;

		private bool _isFrequencyChannel = false;

		private IContainer components = null;

		private ucListComboItem liStroke;

		private ucTitleBar ucTitleBar;

		private ucListItem liCycleCount;

		private ucListItem liCycleInterval;

		private ucListItem liDwellTime;

		private ucListComboItem lclStepMode;

		private ucListItem liAuxiliary;

		private ucListItem liRange;

		private ucListItem liDelaySeconds;

		public StepConfig Config { get; set; }

		public TRange InputRange
		{
			get
			{
				return inputRange;
			}
			set
			{
				inputRange = new TRange(value);
			}
		}

		/// <summary>
		/// Builds the form state in a fixed order: the config is adapted before it is read, the
		/// units are resolved before the shown range is converted, and the shown range exists
		/// before the decimals, the range text and the step check use it.
		/// </summary>
		public AutoStepSettingForm(StepConfig stepConfig, TRange inputRange, bool isFrequencyChannel, bool scaleEnable)
		{
			this.scaleEnable = scaleEnable;
			InitializeComponent();
			// Adaptation runs on the parameter before Config is built from it, so every value
			// shown comes from the adapted config.
			if (scaleEnable)
			{
				StepConfig.CheckAndAdaptScale(ref stepConfig, inputRange);
			}
			else
			{
				StepConfig.CheckAndAdapt(ref stepConfig, inputRange);
			}
			InputRange = inputRange;
			Config = new StepConfig(stepConfig);
			liStroke.SelectedIndex = (int)Config.Stroke;
			liCycleCount.TailText = Config.CycleTime.ToString();
			liCycleInterval.TailText = Config.CycleInterval + "s";
			liDwellTime.TailText = Config.DwellTimeSeconds + "s";
			lclStepMode.SelectedIndex = (int)Config.StepMode;
			liDelaySeconds.TailText = Config.DelaySeconds + "s";
			// CustomPoint has no range row, so the delay row is placed right under the range row
			// and is moved up again further down when the mode is CustomPoint.
			liRange.Visible = Config.StepMode != StepMode.CustomPoint;
			liDelaySeconds.Top = liRange.Bottom;
			_isFrequencyChannel = isFrequencyChannel;
			if (scaleEnable)
			{
				_SourceUnit = Units.GetUnitById(stepConfig.ScaleUnitID);
			}
			else
			{
				_SourceUnit = Units.GetUnitById(stepConfig.UnitID);
			}
			_TargetUnit = inputRange.Unit;
			double showLower = 0.0;
			double showUpper = 0.0;
			if (scaleEnable)
			{
				showLower = stepConfig.ScaleRangeLower;
				showUpper = stepConfig.ScaleRangeUpper;
			}
			else
			{
				// Without scaling, the stored range is converted from the source unit to the unit
				// the input range uses.
				showLower = Units.Convert(Config.RangeLower, _SourceUnit, _TargetUnit);
				showUpper = Units.Convert(Config.RangeUpper, _SourceUnit, _TargetUnit);
			}
			// Bounds that are NaN or lie outside the input range are clamped to it; for example a
			// stored -5..120 against an input range of 0..100 is shown as 0..100.
			if (double.IsNaN(showLower) || showLower < inputRange.LRV)
			{
				showLower = inputRange.LRV;
			}
			if (double.IsNaN(showUpper) || showUpper > inputRange.URV)
			{
				showUpper = inputRange.URV;
			}
			showLower = Math.Round(showLower, InputRange.Decimals);
			showUpper = Math.Round(showUpper, inputRange.Decimals);
			// Must run before the points are built, because it sets the Decimals that
			// GetDynamicDecimals falls back on.
			FitDecimal(showLower, showUpper);
			_ShowRange = new TNoLimitRange(inputRange.Digits, showLower, showUpper, _TargetUnit);
			UpdateDecimals();
			// The clamped and rounded bounds are written back in the source unit, so Config agrees
			// with what is displayed.
			if (!scaleEnable)
			{
				Config.RangeLower = Unit.Convert(showLower, _TargetUnit, _SourceUnit);
				Config.RangeUpper = Unit.Convert(showUpper, _TargetUnit, _SourceUnit);
			}
			liRange.TailText = $"({TextConverter.Format(_ShowRange.LRV, _LRVDisplayDecimals)}~{TextConverter.Format(_ShowRange.URV, _URVDisplayDecimals)}){_TargetUnit.Name}";
			if (scaleEnable)
			{
				// The step is reset to the full span when its size reaches or passes the span, or
				// when its sign differs from the span's; for example span 0..100 with step -10
				// gives -1000 against 1000, so the step becomes 100.
				if (TextConverter.IsGreaterEqual(Math.Abs(Config.StepValue), Math.Abs(Config.ScaleRangeUpper - Config.ScaleRangeLower)) || Config.StepValue * Math.Abs(Config.ScaleRangeUpper - Config.ScaleRangeLower) != (Config.ScaleRangeUpper - Config.ScaleRangeLower) * Math.Abs(Config.StepValue))
				{
					Config.StepValue = Config.ScaleRangeUpper - Config.ScaleRangeLower;
				}
				Config.StepPointList = Config.GetScalePointList();
			}
			else
			{
				if (TextConverter.IsGreaterEqual(Math.Abs(Config.StepValue), Math.Abs(Config.RangeUpper - Config.RangeLower)) || Config.StepValue * Math.Abs(Config.RangeUpper - Config.RangeLower) != (Config.RangeUpper - Config.RangeLower) * Math.Abs(Config.StepValue))
				{
					Config.StepValue = Config.RangeUpper - Config.RangeLower;
				}
				Config.StepPointList = Config.GetStepPointList();
			}
			liStroke.TailTextColor = Color.White;
			lclStepMode.TailTextColor = Color.White;
			// Sets up the auxiliary row so that its label and value match the active step mode.
			switch (Config.StepMode)
			{
			case StepMode.FixedPointCount:
				liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_PointsCount";
				liAuxiliary.Text = StringsManager.GetString("AutoStep_PointsCount");
				liAuxiliary.TailText = Config.PointsCount.ToString();
				break;
			case StepMode.PercentSize:
				liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_Size";
				liAuxiliary.Text = StringsManager.GetString("AutoStep_Size");
				liAuxiliary.TailText = ((int)Config.StepPercent).ToString();
				break;
			case StepMode.StepValue:
			{
				liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_Size";
				liAuxiliary.Text = StringsManager.GetString("AutoStep_Size");
				// The shift cancels the offset that a Celsius/Kelvin conversion adds, so a step
				// difference keeps its size; for example 5 °C shown in K gives 5 - 273.15 =
				// -268.15, which converts to 5.
				double temperatureShift = 0.0;
				if (_TargetUnit.Equals(TemperatureUnit.K) && _SourceUnit.Equals(TemperatureUnit.C))
				{
					temperatureShift = -273.15;
				}
				else if (_TargetUnit.Equals(TemperatureUnit.C) && _SourceUnit.Equals(TemperatureUnit.K))
				{
					temperatureShift = 273.15;
				}
				liAuxiliary.TailText = Math.Round(Units.Convert(Config.StepValue + temperatureShift, _SourceUnit, _TargetUnit), _ShowRange.Decimals).ToString();
				break;
			}
			case StepMode.CustomPoint:
				liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_PointsList";
				liAuxiliary.Text = StringsManager.GetString("AutoStep_PointsList");
				liAuxiliary.TailText = Config.PointsCount.ToString();
				// The range row is hidden in this mode, so the delay row moves up one row height
				// (rows are 75 high).
				liDelaySeconds.Top -= 75;
				break;
			}
		}

		private void liStroke_OnOptionsSelectedChanged(object sender, EventArgs e)
		{
			Config.Stroke = (Stroke)liStroke.SelectedIndex;
		}

		/// <summary>
		/// The dialog is limited to 0..100; the entered value is rounded to a whole count, and
		/// Config and the row change only on OK.
		/// </summary>
		private void liCycleCount_Tapped(object sender, EventArgs e)
		{
			using (NewNumericBox numericBox = new NewNumericBox(0.0, 100.0))
			{
				numericBox.Title = StringsManager.GetString("AutoStep_CycleCount");
				numericBox.Style = TextStyle.DecimalNumber;
				numericBox.Value = Config.CycleTime;
				numericBox.ShowDialog();
				if (numericBox.DialogResult == DialogResult.OK)
				{
					Config.CycleTime = (int)Math.Round(numericBox.Value);
					liCycleCount.TailText = Config.CycleTime.ToString();
				}
			}
		}

		private void liCycleInterval_Tapped(object sender, EventArgs e)
		{
			using (NewNumericBox numericBox = new NewNumericBox(0.0, 999999.0, 0, "s"))
			{
				numericBox.Title = StringsManager.GetString("AutoStep_CycleInterval");
				numericBox.Style = TextStyle.DecimalNumber;
				numericBox.Value = Config.CycleInterval;
				numericBox.ShowDialog();
				if (numericBox.DialogResult == DialogResult.OK)
				{
					// The dialog allows no decimals, so the cast only drops a fraction the box
					// should not produce; the cycle interval, dwell time and delay handlers below
					// work the same way.
					Config.CycleInterval = (int)numericBox.Value;
					liCycleInterval.TailText = Config.CycleInterval + "s";
				}
			}
		}

		private void liDwellTime_Tapped(object sender, EventArgs e)
		{
			using (NewNumericBox numericBox = new NewNumericBox(0.0, 999999.0, 0, "s"))
			{
				numericBox.Title = StringsManager.GetString("AutoStep_DwellTime");
				numericBox.Style = TextStyle.DecimalNumber;
				numericBox.Value = Config.DwellTimeSeconds;
				numericBox.ShowDialog();
				if (numericBox.DialogResult == DialogResult.OK)
				{
					Config.DwellTimeSeconds = (int)numericBox.Value;
					liDwellTime.TailText = Config.DwellTimeSeconds + "s";
				}
			}
		}

		private void liDelaySeconds_Tapped(object sender, EventArgs e)
		{
			using (NewNumericBox numericBox = new NewNumericBox(0.0, 999999.0, 0, "s"))
			{
				numericBox.Title = StringsManager.GetString("AutoStep_DelaySeconds");
				numericBox.Style = TextStyle.DecimalNumber;
				numericBox.Value = Config.DelaySeconds;
				numericBox.ShowDialog();
				if (numericBox.DialogResult == DialogResult.OK)
				{
					Config.DelaySeconds = (int)numericBox.Value;
					liDelaySeconds.TailText = Config.DelaySeconds + "s";
				}
			}
		}

		/// <summary>
		/// The selected index is cast straight to StepMode, so the order of the option keywords set
		/// in InitializeComponent must match the enum.
		/// </summary>
		private void lclStepMode_OnOptionsSelectedChanged(object sender, EventArgs e)
		{
			Config.StepMode = (StepMode)lclStepMode.SelectedIndex;
			Config.StepPointList = Config.GetStepPointList();
			// Resets the delay row to its normal place below the range row before the CustomPoint
			// case moves it up, so switching modes back and forth never shifts it twice.
			liDelaySeconds.Top = liRange.Bottom;
			switch (Config.StepMode)
			{
			case StepMode.FixedPointCount:
				liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_PointsCount";
				liAuxiliary.Text = StringsManager.GetString("AutoStep_PointsCount");
				liAuxiliary.TailText = Config.PointsCount.ToString();
				liAuxiliary.TailAdditionalText = string.Empty;
				break;
			case StepMode.PercentSize:
				liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_Size";
				liAuxiliary.Text = StringsManager.GetString("AutoStep_Size");
				liAuxiliary.TailText = Config.StepPercent.ToString();
				liAuxiliary.TailAdditionalText = string.Empty;
				break;
			case StepMode.StepValue:
			{
				liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_Size";
				liAuxiliary.Text = StringsManager.GetString("AutoStep_Size");
				double temperatureShift = 0.0;
				if (_TargetUnit.Equals(TemperatureUnit.K) && _SourceUnit.Equals(TemperatureUnit.C))
				{
					temperatureShift = -273.15;
				}
				else if (_TargetUnit.Equals(TemperatureUnit.C) && _SourceUnit.Equals(TemperatureUnit.K))
				{
					temperatureShift = 273.15;
				}
				liAuxiliary.TailText = Math.Round(Units.Convert(Config.StepValue + temperatureShift, _SourceUnit, _TargetUnit), _ShowRange.Decimals).ToString();
				liAuxiliary.TailAdditionalText = string.Empty;
				break;
			}
			case StepMode.CustomPoint:
				liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_PointsList";
				liAuxiliary.Text = StringsManager.GetString("AutoStep_PointsList");
				// Unlike the constructor, this counts the current point list instead of showing
				// PointsCount.
				liAuxiliary.TailText = Config.StepPointList.Count.ToString();
				liAuxiliary.TailAdditionalText = string.Empty;
				liDelaySeconds.Top -= 75;
				break;
			}
			liRange.Visible = Config.StepMode != StepMode.CustomPoint;
		}

		/// <summary>
		/// Opens the editor for the active step mode; each case changes Config only on OK and then
		/// refreshes the auxiliary row and the point list.
		/// </summary>
		private void liAuxiliary_Tapped(object sender, EventArgs e)
		{
			switch (Config.StepMode)
			{
			case StepMode.FixedPointCount:
				// A fixed point count is limited to 2..16 points.
				using (NewNumericBox newNumericBox = new NewNumericBox(2.0, 16.0))
				{
					newNumericBox.Title = liAuxiliary.Text;
					newNumericBox.Style = TextStyle.DecimalNumber;
					newNumericBox.Value = Config.PointsCount;
					newNumericBox.ShowDialog();
					if (newNumericBox.DialogResult == DialogResult.OK)
					{
						Config.PointsCount = (int)newNumericBox.Value;
						liAuxiliary.TailText = Config.PointsCount.ToString();
						liAuxiliary.TailAdditionalText = string.Empty;
						Config.StepPointList = Config.GetStepPointList();
					}
					break;
				}
			case StepMode.PercentSize:
				// A percent step is limited to 7..100 and stored rounded to a whole percent.
				using (NewNumericBox newNumericBox = new NewNumericBox(7.0, 100.0))
				{
					newNumericBox.Title = liAuxiliary.Text;
					newNumericBox.Style = TextStyle.DecimalNumber;
					newNumericBox.Value = Config.StepPercent;
					newNumericBox.ShowDialog();
					if (newNumericBox.DialogResult == DialogResult.OK)
					{
						Config.StepPercent = Math.Round(newNumericBox.Value, 0);
						liAuxiliary.TailText = Config.StepPercent.ToString();
						liAuxiliary.TailAdditionalText = string.Empty;
						Config.StepPointList = Config.GetStepPointList();
					}
					break;
				}
			case StepMode.StepValue:
			{
				double minimum;
				double maximum;
				// The step may range from a sixteenth of the span up to the whole span, keeping
				// its sign; a reversed range swaps the two bounds so the minimum stays below the
				// maximum, e.g. LRV 0, URV 160 allows 10..160, while LRV 160, URV 0 allows
				// -160..-10.
				if (_ShowRange.URV < _ShowRange.LRV)
				{
					minimum = Math.Round(_ShowRange.URV - _ShowRange.LRV, _ShowRange.Decimals);
					maximum = Math.Round((_ShowRange.URV - _ShowRange.LRV) / 16.0, _ShowRange.Decimals);
				}
				else
				{
					maximum = Math.Round(_ShowRange.URV - _ShowRange.LRV, _ShowRange.Decimals);
					minimum = Math.Round((_ShowRange.URV - _ShowRange.LRV) / 16.0, _ShowRange.Decimals);
				}
				using (NewNumericBox newNumericBox = new NewNumericBox(minimum, maximum, _ShowRange.Decimals))
				{
					newNumericBox.Title = liAuxiliary.Text;
					newNumericBox.Style = TextStyle.DecimalWithSign;
					// The start value is parsed back from the row text, so that text must always
					// hold a plain number.
					newNumericBox.Value = double.Parse(liAuxiliary.TailText);
					if (newNumericBox.ShowDialog() == DialogResult.OK)
					{
						double temperatureShift = 0.0;
						// This shift has the opposite sign to the one used for display, because
						// here the conversion runs from target to source; it cancels that
						// conversion's offset in the same way.
						if (_TargetUnit.Equals(TemperatureUnit.K) && _SourceUnit.Equals(TemperatureUnit.C))
						{
							temperatureShift = 273.15;
						}
						else if (_TargetUnit.Equals(TemperatureUnit.C) && _SourceUnit.Equals(TemperatureUnit.K))
						{
							temperatureShift = -273.15;
						}
						Config.StepValue = Units.Convert(Math.Round(newNumericBox.Value + temperatureShift, inputRange.Decimals), _TargetUnit, _SourceUnit);
						liAuxiliary.TailText = Math.Round(newNumericBox.Value, _ShowRange.Decimals).ToString();
						liAuxiliary.TailAdditionalText = string.Empty;
						// The points are built from the value as entered, in the target unit,
						// because GetStepPointList steps across _ShowRange and does the unit
						// conversion itself.
						Config.StepPointList = GetStepPointList(newNumericBox.Value);
					}
					break;
				}
			}
			case StepMode.CustomPoint:
			{
				liAuxiliary.LocalizableHeadTextKeyword = "AutoStep_PointsList";
				// The point editor gets the full input range, rounded with the channel's dynamic
				// decimals, and receives the current points converted into the target unit.
				double lrv = Math.Round(inputRange.LRV, GetDynamicDecimals(inputRange.LRV, inputRange.Unit));
				double urv = Math.Round(inputRange.URV, GetDynamicDecimals(inputRange.URV, inputRange.Unit));
				int decimals = inputRange.Decimals;
				Unit unit = _TargetUnit;
				using (StepPointSettingForm stepPointSettingForm = new StepPointSettingForm(lrv, urv, decimals, unit, Config.StepPointList.Select(point => Units.Convert(point, _SourceUnit, _TargetUnit)).ToList(), _isFrequencyChannel, _ShowRange.Digits))
				{
					if (stepPointSettingForm.ShowDialog() == DialogResult.OK)
					{
						// The edited points are converted back to the source unit, and PointsCount
						// follows the list length.
						Config.StepPointList = stepPointSettingForm.PointList.Select(point => Units.Convert(point, _TargetUnit, _SourceUnit)).ToList();
						Config.PointsCount = Config.StepPointList.Count;
						liAuxiliary.TailAdditionalText = string.Empty;
						liAuxiliary.TailText = Config.StepPointList.Count.ToString();
					}
					break;
				}
			}
			}
		}

		/// <summary>
		/// Both branches limit the dialog to the input range, whichever way round its bounds are
		/// given; the frequency branch passes the bounds pre-formatted with the dynamic display
		/// decimals.
		/// </summary>
		private void liRange_Tapped(object sender, EventArgs e)
		{
			if (!_isFrequencyChannel)
			{
				using (NewNumericRangeBox newNumericRangeBox = new NewNumericRangeBox(StringsManager.GetString("Model_Range"), _ShowRange.LRV, _ShowRange.URV, inputRange.Decimals, Math.Min(inputRange.LRV, inputRange.URV), Math.Max(inputRange.LRV, inputRange.URV), enableSign: false, _TargetUnit))
				{
					if (newNumericRangeBox.ShowDialog() == DialogResult.OK)
					{
						// The new range replaces _ShowRange, and the display decimals are
						// recomputed before the range text below is formatted with them.
						_ShowRange = new TNoLimitRange(_ShowRange.Digits, newNumericRangeBox.Lower, newNumericRangeBox.Upper, _ShowRange.Unit);
						UpdateDecimals();
						if (scaleEnable)
						{
							Config.ScaleRangeLower = _ShowRange.LRV;
							Config.ScaleRangeUpper = _ShowRange.URV;
							// Same sign and size check as in the constructor; if the step was
							// reset and the mode is StepValue, the row shows the new full span.
							if (TextConverter.IsGreaterEqual(Math.Abs(Config.StepValue), Math.Abs(Config.ScaleRangeUpper - Config.ScaleRangeLower)) || Config.StepValue * Math.Abs(Config.ScaleRangeUpper - Config.ScaleRangeLower) != (Config.ScaleRangeUpper - Config.ScaleRangeLower) * Math.Abs(Config.StepValue))
							{
								Config.StepValue = Config.ScaleRangeUpper - Config.ScaleRangeLower;
								if (Config.StepMode == StepMode.StepValue)
								{
									liAuxiliary.TailText = Math.Round(_ShowRange.URV - _ShowRange.LRV, _ShowRange.Decimals).ToString();
								}
							}
							Config.ScaleStepPointList = Config.GetScalePointList();
							Config.StepPointList = Config.GetScalePointList();
						}
						else
						{
							// Without scaling, the edited bounds are stored back in the source
							// unit before the step is checked against them.
							Config.RangeLower = Unit.Convert(_ShowRange.LRV, _TargetUnit, _SourceUnit);
							Config.RangeUpper = Unit.Convert(_ShowRange.URV, _TargetUnit, _SourceUnit);
							if (TextConverter.IsGreaterEqual(Math.Abs(Config.StepValue), Math.Abs(Config.RangeUpper - Config.RangeLower)) || Config.StepValue * Math.Abs(Config.RangeUpper - Config.RangeLower) != (Config.RangeUpper - Config.RangeLower) * Math.Abs(Config.StepValue))
							{
								Config.StepValue = Config.RangeUpper - Config.RangeLower;
								if (Config.StepMode == StepMode.StepValue)
								{
									liAuxiliary.TailText = Math.Round(_ShowRange.URV - _ShowRange.LRV, _ShowRange.Decimals).ToString();
								}
							}
							Config.StepPointList = Config.GetStepPointList();
						}
						liRange.TailText = $"({TextConverter.Format(_ShowRange.LRV, _LRVDisplayDecimals)}~{TextConverter.Format(_ShowRange.URV, _URVDisplayDecimals)}){_TargetUnit.Name}";
					}
				}
			}
			else
			{
				using (NewNumericRangeBox newNumericRangeBox = new NewNumericRangeBox(StringsManager.GetString("Model_Range"), _ShowRange.LRV, _ShowRange.URV, TextConverter.Format(_ShowRange.LRV, _LRVDisplayDecimals), TextConverter.Format(_ShowRange.URV, _URVDisplayDecimals), Math.Min(inputRange.LRV, inputRange.URV), Math.Max(inputRange.LRV, inputRange.URV), inputRange.Decimals, inputRange.Decimals, enableSign: false, _TargetUnit))
				{
					if (newNumericRangeBox.ShowDialog() == DialogResult.OK)
					{
						// Same update sequence as the branch above.
						_ShowRange = new TNoLimitRange(_ShowRange.Digits, newNumericRangeBox.Lower, newNumericRangeBox.Upper, _ShowRange.Unit);
						UpdateDecimals();
						if (scaleEnable)
						{
							Config.ScaleRangeLower = _ShowRange.LRV;
							Config.ScaleRangeUpper = _ShowRange.URV;
							if (TextConverter.IsGreaterEqual(Math.Abs(Config.StepValue), Math.Abs(Config.ScaleRangeUpper - Config.ScaleRangeLower)) || Config.StepValue * Math.Abs(Config.ScaleRangeUpper - Config.ScaleRangeLower) != (Config.ScaleRangeUpper - Config.ScaleRangeLower) * Math.Abs(Config.StepValue))
							{
								Config.StepValue = Config.ScaleRangeUpper - Config.ScaleRangeLower;
								if (Config.StepMode == StepMode.StepValue)
								{
									liAuxiliary.TailText = Math.Round(_ShowRange.URV - _ShowRange.LRV, _ShowRange.Decimals).ToString();
								}
							}
							Config.StepPointList = Config.GetScalePointList();
						}
						else
						{
							Config.RangeLower = Unit.Convert(_ShowRange.LRV, _TargetUnit, _SourceUnit);
							Config.RangeUpper = Unit.Convert(_ShowRange.URV, _TargetUnit, _SourceUnit);
							if (TextConverter.IsGreaterEqual(Math.Abs(Config.StepValue), Math.Abs(Config.RangeUpper - Config.RangeLower)) || Config.StepValue * Math.Abs(Config.RangeUpper - Config.RangeLower) != (Config.RangeUpper - Config.RangeLower) * Math.Abs(Config.StepValue))
							{
								Config.StepValue = Config.RangeUpper - Config.RangeLower;
								if (Config.StepMode == StepMode.StepValue)
								{
									liAuxiliary.TailText = Math.Round(_ShowRange.URV - _ShowRange.LRV, _ShowRange.Decimals).ToString();
								}
							}
							Config.StepPointList = Config.GetStepPointList();
						}
						liRange.TailText = $"({TextConverter.Format(_ShowRange.LRV, _LRVDisplayDecimals)}~{TextConverter.Format(_ShowRange.URV, _URVDisplayDecimals)}){_TargetUnit.Name}";
					}
				}
			}
		}

		/// <summary>
		/// Decimals becomes the input range's digit count minus the count Integerbits returns for
		/// the larger magnitude, and never drops below 0; for example, with 6 digits and a count of
		/// 3, Decimals is 3.
		/// </summary>
		private void FitDecimal(double lrv, double urv)
		{
			int integerDigits = TextConverter.Integerbits((long)Math.Max(Math.Abs(lrv), Math.Abs(urv)));
			Decimals = ((integerDigits < inputRange.Digits) ? (inputRange.Digits - integerDigits) : 0);
		}

		/// <summary>
		/// Frequency channels take their decimals from ESFrequencyChannel for each value; other
		/// channels use the fixed Decimals from FitDecimal.
		/// </summary>
		private int GetDynamicDecimals(double value, Unit unit)
		{
			int decimals = Decimals;
			if (_isFrequencyChannel)
			{
				return ESFrequencyChannel.GetDynamicDecimals(value, unit, out int _);
			}
			return decimals;
		}

		/// <summary>
		/// Non-frequency channels use the input range's decimals for both bounds, while frequency
		/// channels get separate counts for each bound based on its value.
		/// </summary>
		private void UpdateDecimals()
		{
			if (_isFrequencyChannel)
			{
				_LRVDisplayDecimals = ESFrequencyChannel.GetDynamicDecimals(_ShowRange.LRV, _ShowRange.Unit, out int _);
				_URVDisplayDecimals = ESFrequencyChannel.GetDynamicDecimals(_ShowRange.URV, _ShowRange.Unit, out int _);
			}
			else
			{
				_LRVDisplayDecimals = (_URVDisplayDecimals = inputRange.Decimals);
			}
		}

		/// <summary>
		/// Builds points from LRV in steps of stepValue, which is in the target unit, and returns
		/// them rounded and converted to the source unit. For example, LRV 0, URV 10, step 3 gives
		/// a truncated count of 3, so the points are 0, 3, 6, 9, and then 10 is added because 9
		/// falls short of URV. Modes other than StepValue go to the config's own generator.
		/// </summary>
		public List<double> GetStepPointList(double stepValue)
		{
			if (Config.StepMode != StepMode.StepValue)
			{
				return Config.GetStepPointList();
			}
			List<double> list = new List<double>();
			// Truncating keeps the last generated point inside the range; the absolute value keeps
			// the count non-negative when the range is reversed.
			int stepCount = Math.Abs((int)((_ShowRange.URV - _ShowRange.LRV) / stepValue));
			for (int i = 0; i < stepCount + 1; i++)
			{
				list.Add(_ShowRange.LRV + i * stepValue);
			}
			// The closing URV point is added only when the last point falls short of it, and the
			// comparison direction follows the range orientation.
			if (TextConverter.IsGreaterEqual(_ShowRange.URV, _ShowRange.LRV))
			{
				if (list[stepCount] < _ShowRange.URV)
				{
					list.Add(_ShowRange.URV);
				}
			}
			else if (list[stepCount] > _ShowRange.URV)
			{
				list.Add(_ShowRange.URV);
			}
			list = list.Select(point => Units.Convert(Math.Round(point, inputRange.Decimals), _TargetUnit, _SourceUnit)).ToList();
			return list;
		}

		/// <summary>
		/// Disposes the designer container along with the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the rows as a stack 75 pixels high starting at y = 120 below the title bar. The
		/// order of the option keywords for stroke and step mode is what the enum casts in the
		/// constructor and the change handlers depend on.
		/// </summary>
		private void InitializeComponent()
		{
			liStroke = new ucListComboItem();
			ucTitleBar = new ucTitleBar();
			liCycleCount = new ucListItem();
			liCycleInterval = new ucListItem();
			liDwellTime = new ucListItem();
			lclStepMode = new ucListComboItem();
			liAuxiliary = new ucListItem();
			liRange = new ucListItem();
			liDelaySeconds = new ucListItem();
			SuspendLayout();
			liStroke.HeadText = "AutoStep_Stroke";
			liStroke.HeadTextAlignment = Alignment.CenterVertical;
			liStroke.Alignment = Alignment.Right;
			liStroke.HeadTextWidth = 240;
			liStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
			liStroke.LocalizeableOptionsTextKeywords = new string[2]
			{
				"Stroke_RoundTrip",
				"Stroke_Oneway"
			};
			liStroke.Location = new Point(0, 120);
			liStroke.Name = "liStroke";
			liStroke.OptionsTexts = new string[2]
			{
				"Stroke_RoundTrip",
				"Stroke_Oneway"
			};
			liStroke.Size = new Size(480, 75);
			liStroke.TabIndex = 0;
			liStroke.Text = "AutoStep_Stroke";
			liStroke.OnOptionsSelectedChanged += liStroke_OnOptionsSelectedChanged;
			ucTitleBar.LocalizableTitleKeyword = "AutoStep_Settings";
			ucTitleBar.Location = new Point(0, 50);
			ucTitleBar.Name = "ucTitleBar";
			ucTitleBar.Style = TitleBarStyle.BackAndConfirm;
			ucTitleBar.TabIndex = 1;
			ucTitleBar.Title = "AutoStep_Settings";
			liCycleCount.LocalizableHeadTextKeyword = "AutoStep_CycleCount";
			liCycleCount.Location = new Point(0, 195);
			liCycleCount.Name = "liCycleCount";
			liCycleCount.Size = new Size(480, 75);
			liCycleCount.TabIndex = 2;
			liCycleCount.Text = "AutoStep_CycleCount";
			liCycleCount.TailText = "10";
			liCycleCount.Tapped += liCycleCount_Tapped;
			liCycleInterval.LocalizableHeadTextKeyword = "AutoStep_CycleInterval";
			liCycleInterval.Location = new Point(0, 270);
			liCycleInterval.Name = "liCycleInterval";
			liCycleInterval.Size = new Size(480, 75);
			liCycleInterval.TabIndex = 3;
			liCycleInterval.Text = "AutoStep_CycleInterval";
			liCycleInterval.TailText = "5 s";
			liCycleInterval.Tapped += liCycleInterval_Tapped;
			liDwellTime.LocalizableHeadTextKeyword = "AutoStep_DwellTime";
			liDwellTime.Location = new Point(0, 345);
			liDwellTime.Name = "liDwellTime";
			liDwellTime.Size = new Size(480, 75);
			liDwellTime.TabIndex = 4;
			liDwellTime.Text = "AutoStep_DwellTime";
			liDwellTime.TailText = "2 s";
			liDwellTime.Tapped += liDwellTime_Tapped;
			lclStepMode.HeadText = "AutoStep_Mode";
			lclStepMode.LocalizableHeadTextKeyword = "AutoStep_Mode";
			lclStepMode.Alignment = Alignment.Right;
			lclStepMode.HeadTextAlignment = Alignment.CenterVertical;
			lclStepMode.HeadTextWidth = 240;
			lclStepMode.LocalizeableOptionsTextKeywords = new string[4]
			{
				"StepMode_Point",
				"StepMode_Percent",
				"StepMode_Value",
				"StepMode_Custom"
			};
			lclStepMode.Location = new Point(0, 420);
			lclStepMode.Name = "lclStepMode";
			lclStepMode.OptionsTexts = new string[4]
			{
				"StepMode_Point",
				"StepMode_Percent",
				"StepMode_Value",
				"StepMode_Custom"
			};
			lclStepMode.Size = new Size(480, 75);
			lclStepMode.TabIndex = 5;
			lclStepMode.OnOptionsSelectedChanged += lclStepMode_OnOptionsSelectedChanged;
			liAuxiliary.Location = new Point(0, 495);
			liAuxiliary.Name = "liAuxiliary";
			liAuxiliary.Size = new Size(480, 75);
			liAuxiliary.TabIndex = 6;
			liAuxiliary.Text = "ucListItem1";
			liAuxiliary.Tapped += liAuxiliary_Tapped;
			liRange.LocalizableHeadTextKeyword = "Model_Range";
			liRange.Location = new Point(0, 570);
			liRange.Name = "liRange";
			liRange.Size = new Size(480, 75);
			liRange.TabIndex = 7;
			liRange.Text = "Model_Range";
			liRange.Tapped += liRange_Tapped;
			liDelaySeconds.LocalizableHeadTextKeyword = "AutoStep_DelaySeconds";
			liDelaySeconds.Location = new Point(0, 645);
			liDelaySeconds.Name = "liDelaySeconds";
			liDelaySeconds.Size = new Size(480, 75);
			liDelaySeconds.TabIndex = 4;
			liDelaySeconds.Text = "AutoStep_DelaySeconds";
			liDelaySeconds.TailText = "0 s";
			liDelaySeconds.Tapped += liDelaySeconds_Tapped;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			AutoScroll = true;
			base.ClientSize = new Size(480, 800);
			base.Controls.Add(liRange);
			base.Controls.Add(liAuxiliary);
			base.Controls.Add(lclStepMode);
			base.Controls.Add(liDwellTime);
			base.Controls.Add(liCycleInterval);
			base.Controls.Add(liCycleCount);
			base.Controls.Add(ucTitleBar);
			base.Controls.Add(liStroke);
			base.Controls.Add(liDelaySeconds);
			base.FormBorderStyle = FormBorderStyle.None;
			base.Name = "AutoStepSettingForm";
			Text = "AutoStepSettingForm";
			ResumeLayout(false);
		}
	}
}
