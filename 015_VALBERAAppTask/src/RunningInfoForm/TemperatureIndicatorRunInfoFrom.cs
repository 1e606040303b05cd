/*
 * Collects the run settings for a temperature indicator test and builds the running info passed to
 * the test dialog. Settings come from test info stored on the instrument, or else from the shared
 * TemperatureIndicatorRunInfoSettings. They are shown in four rows: set points, repeat count,
 * stroke and dwell time. Before a run, LoadRefChannels checks that the set points lie within the
 * sensor's limits and picks an accuracy grade from the instrument's first error tolerance. It then
 * loads a thermocouple or RTD channel on the temperature module as input, with an indication
 * channel as output. The remaining hooks store the choices, build the running info and show the
 * test dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Documenting;
using VALBERA.Module.Base;
using VALBERA.Documenting.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Temperature;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.DataAccess;
using VALBERA.Resources;
using SelreFen.IO.Log;
using VALBERA.App.Task.RunningSettings;

namespace VALBERA.App.Task.RunningInfoForm
{
    public class TemperatureIndicatorRunInfoFrom : RunningInfoBaseForm
    {
        /// <summary>
        /// The indicator RunInfo.
        /// </summary>
        private static TemperatureIndicatorRunInfoSettings _RunInfo = TemperatureIndicatorRunInfoSettings.IndicatorRunInfo;

        /// <summary>
        /// Saved test settings on the instrument take precedence over the stored defaults. Both
        /// branches overwrite the reading count and interval set just above.
        /// </summary>
        public TemperatureIndicatorRunInfoFrom(TTask task) : base(task)
        {
            _readingCount = 1;
            _readingIntervalSeconds = 2;

            if (_task.Instrument.TestInfo != null)
            {
                TProcessTestSettings test = _task.Instrument.TestInfo.ProcessSetting;
                _setPointsCount = test.TestPointList.Count;
                // The saved points are copied into the existing list instead of replacing it.
                _setPoints.Clear();
                _setPoints.AddRange(test.TestPointList);
                _readingCount = test.ReadingTimes;
                _repeat = test.Repeats;
                _stroke = test.ProcessMode;
                _readingIntervalSeconds = test.ReadingIntervalSeconds;
                _dwellTimeSeconds = test.DwellTimeSeconds;
            }
            else
            {
                TemperatureIndicatorRunInfoSettings.GetCategoryRunningInfo();
                _RunInfo = TemperatureIndicatorRunInfoSettings.IndicatorRunInfo;
                _setPointsCount = _RunInfo.SetPointsCount;
                // Unlike the digital gauge form, there is no lookup of configured points here.
                // Points are generated from the input range and the stored count, and the count is
                // then re-read from what was generated.
                _setPoints = GetTestPoints(_task.Instrument.InputRange, _RunInfo.SetPointsCount);
                _setPointsCount = _setPoints.Count;
                _readingCount = _RunInfo.ReadingCount;
                _repeat = _RunInfo.Repeat;
                _stroke = _RunInfo.Stroke;
                _readingIntervalSeconds = _RunInfo.ReadingIntervalSeconds;
                _dwellTimeSeconds = _RunInfo.DwellTimeSeconds;
            }

            _liSetpoints.TailAdditionalText = _setPointsCount.ToString();
            _liSetpoints.TailText = ConvertToText(_setPoints);

            // The repeat options run from "1" to "3", so a repeat of 3 selects index 2. The
            // stroke's numeric value is its index, with round trip first.
            _lcRepeats.SelectedIndex = _repeat - 1;
            _lcStroke.SelectedIndex = (int)_stroke;
            // Dwell time is shown with an "s" suffix, for example 30 becomes "30s".
            _lbDwellTime.TailText = string.Format("{0}s", _dwellTimeSeconds);
        }

        /// <summary>
        /// Same layout as the digital gauge form, plus a dwell time row at 225. Its label is set
        /// straight from the string table rather than by keyword.
        /// </summary>
        protected override void InitializeTabControl()
        {
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new System.Drawing.Point(0, 120);
            _tabControl.Size = new System.Drawing.Size(480, 620);
            _tabControl.Parent = this;

            _tabPage = new ucFlipTabPage();
            _tabControl.Controls.Add(_tabPage);

            _liSetpoints = new ucListItem();
            _liSetpoints.Location = new System.Drawing.Point(0, 0);
            _liSetpoints.Size = new System.Drawing.Size(480, 75);
            _liSetpoints.Parent = _tabPage;
            _liSetpoints.LocalizableHeadTextKeyword = "SetPoints";
            _liSetpoints.Tapped += new EventHandler(liSetpoints_Tapped);

            _lcRepeats = new ucListComboItem();
            _lcRepeats.Size = new System.Drawing.Size(480, 75);
            _lcRepeats.Alignment = Alignment.CenterRight;
            _lcRepeats.HeadTextAlignment = Alignment.MiddleLeft;
            _lcRepeats.Location = new System.Drawing.Point(0, 75);
            _lcRepeats.Parent = _tabPage;
            _lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
            _lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };
            _lcRepeats.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcRepeats_OnOptionsSelectedChanged);

            _lcStroke = new ucListComboItem();
            _lcStroke.Size = new System.Drawing.Size(480, 75);
            _lcStroke.Location = new System.Drawing.Point(0, 150);
            _lcStroke.Alignment = Alignment.CenterRight;
            _lcStroke.HeadTextAlignment = Alignment.MiddleLeft;
            _lcStroke.Parent = _tabPage;
            _lcStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
            _lcStroke.OptionsTexts = new string[] { 
                StringsManager.GetString("Stroke_RoundTrip"),
                StringsManager.GetString("Stroke_Oneway")
            };
            _lcStroke.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcStroke_OnOptionsSelectedChanged);

            _lbDwellTime = new ucListItem();
            _lbDwellTime.Location = new System.Drawing.Point(0, 225);
            _lbDwellTime.Size = new System.Drawing.Size(480, 75);
            _lbDwellTime.Parent = _tabPage;
            _lbDwellTime.HeadText = StringsManager.GetString("AutoStep_DwellTime");
            _lbDwellTime.Tapped += new EventHandler(lbDwellTime_Tapped);
        }
        protected override bool LoadRefChannels()
        {
            // Any other instrument type makes the load fail without showing a message.
            if (!(_task.Instrument is TemperatureIndicator)) return false;

            TemperatureIndicator instrument = (TemperatureIndicator)_task.Instrument;
            Unit unit = instrument.InputRange.Unit;

            double max;
            // The highest and lowest set points are converted from the input range unit into the
            // sensor's temperature unit, so they can be compared with TMax and TMin. A failed
            // conversion aborts without a message.
            if (!unit.Convert((double)_setPoints.Max(i => i.SetValue), Units.GetUnitById(instrument.TSensor.TemperatureUnitId), out max)) return false;
            double min;
            if (!unit.Convert((double)_setPoints.Min(i => i.SetValue), Units.GetUnitById(instrument.TSensor.TemperatureUnitId), out min)) return false;

            // A set point beyond either sensor limit aborts with a warning. For example, with TMax
            // of 400 and a highest point converting to 450, no channel is loaded.
            if (instrument.TSensor.TMax < max || instrument.TSensor.TMin > min)
            {
                GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("Calibration_SetTargetFailedMessage"),
                    StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            // The grade comes from the first error entry's tolerance only. A tolerance of 1 or
            // more gives grade 1, 0.1 up to 1 gives grade 2, and anything smaller keeps grade 3; a
            // tolerance of 0.5 gives grade 2.
            int grade = 3;
            if (instrument.TError.Errors[0].Tolerace.GetTolerange().Value >= 1)
            {
                grade = 1;
            }
            else if (instrument.TError.Errors[0].Tolerace.GetTolerange().Value >= 0.1)
            {
                grade = 2;
            }

            // Thermocouples also need the CJC type, fixed value and sensor, while RTDs need only
            // the wire setting and grade. If either load fails, a warning is shown and the method
            // returns false.
            if (instrument.IsTC)
            {
                TCConfig tcConfig = new TCConfig(instrument.TSensor,
                    (TemperatureUnit)instrument.InputRange.Unit,
                    grade,
                    instrument.CJCType,
                    (double)instrument.CjcFixedValue,
                    instrument.CJCSensor,
                    instrument.Wire);
                if (!VALBERA.Module.Temperature.Temperature.Entity.LoadSChannel(FunctionType.Transmit_TC, false, false, tcConfig))
                {
                    GlobalPopupManager.ShowMessagePopup(
                        StringsManager.GetString("Calibration_ChannelLoadFailed"),
                        StringsManager.GetString("Task_Title"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }
            }
            else
            {
                RTDConfig rtdConfig = new RTDConfig(instrument.TSensor,
                    (TemperatureUnit)instrument.InputRange.Unit,
                    instrument.Wire,
                    grade);
                if (!VALBERA.Module.Temperature.Temperature.Entity.LoadSChannel(FunctionType.Transmit_RTD, false, false, rtdConfig))
                {
                    GlobalPopupManager.ShowMessagePopup(
                        StringsManager.GetString("Calibration_ChannelLoadFailed"),
                        StringsManager.GetString("Task_Title"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }
            }

            // The input is the module's current source channel, so it must be read only after
            // LoadSChannel has succeeded. The sensor description string is later passed into the
            // running info.
            inputSensorStr =((TemperatureInstrument)_task.Instrument).TSensosInfoStr;
            _input = VALBERA.Module.Temperature.Temperature.Entity.CurrentSChannel;

            // The output is an indication channel over the instrument's input range.
            _output = new IndicationChannel(_task.Name, _task.Instrument.InputRange);
            return true;
        }
        /// <summary>
        /// As in the digital gauge form, only four values are written back. The stored dwell time
        /// and reading interval stay unchanged.
        /// </summary>
        protected override bool SaveRunInfoSettings()
        {
            _RunInfo.SetPointsCount = _setPointsCount;
            _RunInfo.ReadingCount = _readingCount;
            _RunInfo.Repeat = _repeat;
            _RunInfo.Stroke = _stroke;
            _RunInfo.Save();
            return true;
        }
        protected override bool UpdateTaskInfo()
        {
            // The cast throws InvalidCastException for any other instrument type. Storing and
            // updating the record makes the constructor use these settings next time.
            TemperatureIndicator instrument = (TemperatureIndicator)_task.Instrument;
            TTestInfo test = new TTestInfo(new TProcessTestSettings(
                _repeat, _stroke, _readingCount, _dwellTimeSeconds, _readingIntervalSeconds, _setPoints));
            instrument.TestInfo = test;

            InstrumentTableManager.Update(instrument);
            return true;
        }
        protected override bool GetRunInfo()
        {
            // Infinite bounds mean this form adds no limit to the running point list.
            // IsSetPointAutoSkip then reports whether any points are flagged.
            TValue minValue = double.NegativeInfinity;//下限
            TValue maxValue = double.PositiveInfinity;//上限

            TRunningPointList intputPoints = new TRunningPointList(_setPoints, _stroke, _repeat, _dwellTimeSeconds, _readingCount, _readingIntervalSeconds, (double)minValue, (double)maxValue);//记录运行信息
            // Flagged points need an OK from the user. Any other answer returns false, and no
            // running info is built.
            if (intputPoints.IsSetPointAutoSkip())//有点过量程
            {
                if (GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("Msg_AskSetPointOutOfCtrlRange"),
                    StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question) != DialogResult.OK)
                {
                    return false;
                }
            }
            // Unlike the digital gauge form, the input and output sensor description strings are
            // also passed, together with the transducer wiring image.
            _runInfo = new TRunningInfo(ImagesManager.Wiring.Task_Transducer, _task, intputPoints, _input, _output, inputSensorStr, outputSensorStr);//出runInfo 放了这些参数---准备开始校准或示值误差  
            return true;
        }

        protected override DialogResult ShowTestForm()
        {
            try
            {
                // The dialog runs modally and is disposed after it returns. Its result goes back
                // to the caller.
                TestForm.TestsForm testsForm = new TestForm.TypicalTestForm(_runInfo);//向runInfo中填充数据 并传给testsForm
                DialogResult result = testsForm.ShowDialog();
                testsForm.Dispose();

                return result;
            }
            catch (Exception e)
            {
                // Any failure while building or showing the test form is logged and reported to
                // the caller as Cancel.
                LogHelper.WriteInfo(typeof(int), "test:--" + e.Message + e.StackTrace);
                return DialogResult.Cancel;
            }
        }

        #region
        /// <summary>
        /// The component container is released only on an explicit dispose, and the base form is
        /// disposed in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The client area is 455 pixels high while the tab control ends at 740 (120 plus 620), so
        /// AutoScroll lets the lower rows scroll into view.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TemperatureIndicatorRunInfoFrom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TemperatureIndicatorRunInfoFrom";
            this.Text = "TemperatureIndicatorRunInfoFrom";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Stays null unless components are added to it, which is why Dispose checks for null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
}
