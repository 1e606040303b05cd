using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.App.Task.RunningSettings;
using VALBERA.App.Task.TestForm;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.Temperature;
using VALBERA.Resources;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;

using DataAccess = VALBERA.Documenting.DataAccess;

namespace VALBERA.App.Task.RunningInfoForm
{
    /// <summary>
    /// The run settings of a temperature switch test: how many times the switch is taken through
    /// its set point. The temperature module simulates the switch's sensor (its TC or RTD with the
    /// cold junction compensation the task names) and ramps it over the test time; the electrical
    /// measure module's switch input reads the contact. The temperature switch with sensor form
    /// is this form with the sensor measured instead of simulated.
    /// </summary>
    public class TemperatureSwitchRunInfoForm : RunningInfoBaseForm
    {
        /// <summary>
        /// Shared by every instance, as in the other switch forms; the last reload wins.
        /// </summary>
        private static TemperatureSwitchRunInfoSettings _RunInfo = TemperatureSwitchRunInfoSettings.IndicatorRunInfo;

        public TemperatureSwitchRunInfoForm(VALBERA.Documenting.TTask task)
            : base(task)
        {
            InitializeComponent();
            _readingCount = 1;
            _readingIntervalSeconds = 2;

            if (_task.Instrument.TestInfo != null)
            {
                TProcessTestSettings processTestSettings = _task.Instrument.TestInfo.ProcessSetting;
                _setPointsCount = processTestSettings.TestPointList.Count;
                _setPoints.Clear();
                _setPoints.AddRange(processTestSettings.TestPointList);
                _readingCount = processTestSettings.ReadingTimes;
                _repeat = processTestSettings.Repeats;
            }
            else
            {
                TemperatureSwitchRunInfoSettings.GetCategoryRunningInfo();
                _RunInfo = TemperatureSwitchRunInfoSettings.IndicatorRunInfo;
                _repeat = _RunInfo.Repeat;
                _readingCount = _RunInfo.ReadingCount;
            }

            // The options are "1" to "3".
            _lcRepeats.SelectedIndex = Math.Max(0, Math.Min(2, _repeat - 1));
        }

        protected override void InitializeTabControl()
        {
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new Point(0, 120);
            _tabControl.Size = new Size(480, 620);
            _tabControl.Parent = this;

            _tabPage = new ucFlipTabPage();
            _tabControl.Controls.Add(_tabPage);

            _lcRepeats = new ucListComboItem();
            _lcRepeats.Size = new Size(480, 75);
            _lcRepeats.Alignment = Alignment.MiddleRight;
            _lcRepeats.HeadTextAlignment = Alignment.MiddleLeft;
            _lcRepeats.Location = new Point(0, 0);
            _lcRepeats.Parent = _tabPage;
            _lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
            _lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };
            _lcRepeats.OnOptionsSelectedChanged += lcRepeats_OnOptionsSelectedChanged;
        }

        /// <summary>
        /// The input is the temperature module's TC or RTD source, simulating the switch's sensor;
        /// the set point must lie within the sensor's limits. The output is the switch input.
        /// </summary>
        protected override bool LoadRefChannels()
        {
            TemperatureSwitch ts = _task.Instrument as TemperatureSwitch;
            if (ts == null) return false;

            double value;
            if (!ts.InputRange.Unit.Convert(ts.SetPoint.Value, Units.GetUnitById(ts.TSensor.TemperatureUnitId), out value)) return false;
            if (ts.TSensor.TMax < value || ts.TSensor.TMin > value)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_SetTargetFailedMessage"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            ChannelConfig config = ts.IsTC
                ? (ChannelConfig)new TCConfig(ts.TSensor, (TemperatureUnit)ts.InputRange.Unit, ts.InputRange.Decimals, ts.CJCType,
                    ts.CjcFixedValue, ts.CJCSensor, ts.Wire)
                : new RTDConfig(ts.TSensor, (TemperatureUnit)ts.InputRange.Unit, ts.Wire, ts.InputRange.Decimals);
            if (!VALBERA.Module.Temperature.Temperature.Entity.LoadSChannel(ts.IsTC ? FunctionType.Transmit_TC : FunctionType.Transmit_RTD,
                false, false, config))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            inputSensorStr = ts.TSensosInfoStr;
            _input = VALBERA.Module.Temperature.Temperature.Entity.CurrentSChannel;

            EMSwitchChannel output = ElectricityM.ChannelDic[FunctionType.ElectricityM_Switch] as EMSwitchChannel;
            if (!ElectricityM.Entity.LoadChannel(FunctionType.ElectricityM_Switch))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // The switch input records the simulated temperature at each contact change.
            output.OnGetSourceValue = _input as IGetSourceValue;
            _output = output;
            return true;
        }

        protected override bool SaveRunInfoSettings()
        {
            _RunInfo.Repeat = _repeat;
            _RunInfo.Save();
            return true;
        }

        protected override bool UpdateTaskInfo()
        {
            TemperatureSwitch instrument = _task.Instrument as TemperatureSwitch;
            // The set points are the switch's single set point.
            _setPoints.Clear();
            _setPoints.Add(new TPoint(instrument.SetPoint));
            TTestInfo testInfo = new TTestInfo(false, new TProcessTestSettings(_repeat, _stroke, _readingCount, _dwellTimeSeconds, _readingIntervalSeconds, _setPoints));
            instrument.TestInfo = testInfo;
            DataAccess.InstrumentTableManager.Update(instrument);
            return true;
        }

        protected override bool GetRunInfo()
        {
            TemperatureSwitch instrument = _task.Instrument as TemperatureSwitch;
            TContactRunningPoint runningPoint = new TContactRunningPoint(instrument.SetPoint, 0, ProcessDirection.Increase, 0, false,
                instrument.InputRange.LRV, instrument.InputRange.URV, 5);
            TRunningPointList runningPointList = new TRunningPointList(runningPoint);
            _runInfo = new TRunningInfo(ImagesManager.Wiring.Wiring_CalibrationTemperatureSwitch, _task, runningPointList, _input, _output,
                inputSensorStr, outputSensorStr);
            return true;
        }

        protected override DialogResult ShowTestForm()
        {
            TestsForm testForm = new TemperatureSwitchTestForm(_runInfo);
            DialogResult result = testForm.ShowDialog();
            testForm.Dispose();
            return result;
        }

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
            this.SuspendLayout();
            base.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            base.ClientSize = new System.Drawing.Size(480, 800);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            base.Name = "TemperatureSwitchRunInfoForm";
            this.Text = "TemperatureSwitchRunInfoForm";
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;
    }
}
