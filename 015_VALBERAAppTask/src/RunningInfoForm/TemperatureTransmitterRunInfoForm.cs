using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.IO.Log;
using VALBERA.App.Task.RunningSettings;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Base.TestInfo;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Hart;
using VALBERA.Module.Pressure;
using VALBERA.Resources;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

namespace VALBERA.App.Task.RunningInfoForm
{
    /// <summary>
    /// The run settings of a temperature transmitter test: set points, repeats, stroke, dwell
    /// time and, for a current output, whether the calibrator powers the loop. The temperature
    /// module simulates the transmitter's sensor (its TC or RTD with the cold junction
    /// compensation the task names) at each point; the output is read by the electrical measure
    /// module, over HART or from the fieldbus module.
    /// </summary>
    public class TemperatureTransmitterRunInfoForm : RunningInfoBaseForm
    {
        private static TemperatureTransmitterRunInfoSettings _RunInfo = TemperatureTransmitterRunInfoSettings.TransmitterRunInfo;
        private ucLabelSwitch _lsLoopCurrent = null;
        private bool _loopCurrent = false;
        private System.ComponentModel.IContainer components = null;

        public TemperatureTransmitterRunInfoForm(TTask task)
            : base(task)
        {
            InitializeComponent();
            if (_task.Instrument.TestInfo != null)
            {
                TProcessTestSettings settings = _task.Instrument.TestInfo.ProcessSetting;
                _setPoints.Clear();
                _setPoints.AddRange(settings.TestPointList);
                _readingCount = settings.ReadingTimes;
                _readingIntervalSeconds = settings.ReadingIntervalSeconds;
                _repeat = settings.Repeats;
                _stroke = settings.ProcessMode;
                _dwellTimeSeconds = settings.DwellTimeSeconds;
                TTransmitterProcessTestSettings transmitter = settings as TTransmitterProcessTestSettings;
                _loopCurrent = transmitter != null && transmitter.LoopCurrent;
            }
            else
            {
                TemperatureTransmitterRunInfoSettings.GetCategoryRunningInfo();
                _RunInfo = TemperatureTransmitterRunInfoSettings.TransmitterRunInfo;
                _setPoints = GetTestPoints(_task.Instrument.InputRange, _RunInfo.SetPointsCount);
                _readingCount = _RunInfo.ReadingCount;
                _readingIntervalSeconds = _RunInfo.ReadingIntervalSeconds;
                _repeat = _RunInfo.Repeat;
                _stroke = _RunInfo.Stroke;
                _dwellTimeSeconds = _RunInfo.DwellTimeSeconds;
                _loopCurrent = _RunInfo.LoopCurrent;
            }
            _setPointsCount = _setPoints.Count;
            _liSetpoints.TailAdditionalText = _setPointsCount.ToString();
            _liSetpoints.TailText = ConvertToText(_setPoints);
            _lcRepeats.SelectedIndex = Math.Max(0, Math.Min(2, _repeat - 1));
            _lcStroke.SelectedIndex = (int)_stroke;
            _lbDwellTime.TailText = string.Format("{0}s", _dwellTimeSeconds);
            _lsLoopCurrent.SwitchOn = _loopCurrent;
            _lsLoopCurrent.Visible = Transmitter.TransmitterType == TransmitterType.Analog && UUT.OutputRange.Unit == ElectricUnit.mA;
        }

        protected TemperatureTransmitter Transmitter
        {
            get { return (TemperatureTransmitter)UUT; }
        }

        protected override void InitializeTabControl()
        {
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new Point(0, 120);
            _tabControl.Size = new Size(480, 620);
            _tabControl.Parent = this;

            _tabPage = new ucFlipTabPage();
            _tabControl.Controls.Add(_tabPage);

            _liSetpoints = new ucListItem();
            _liSetpoints.Location = new Point(0, 0);
            _liSetpoints.Size = new Size(480, 75);
            _liSetpoints.Parent = _tabPage;
            _liSetpoints.LocalizableHeadTextKeyword = "SetPoints";
            _liSetpoints.Tapped += liSetpoints_Tapped;

            _lcRepeats = new ucListComboItem();
            _lcRepeats.Size = new Size(480, 75);
            _lcRepeats.Location = new Point(0, 75);
            _lcRepeats.Alignment = Alignment.Right;
            _lcRepeats.HeadTextAlignment = Alignment.Left;
            _lcRepeats.Parent = _tabPage;
            _lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
            _lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };
            _lcRepeats.OnOptionsSelectedChanged += lcRepeats_OnOptionsSelectedChanged;

            _lcStroke = new ucListComboItem();
            _lcStroke.Size = new Size(480, 75);
            _lcStroke.Location = new Point(0, 150);
            _lcStroke.Alignment = Alignment.Right;
            _lcStroke.HeadTextAlignment = Alignment.Left;
            _lcStroke.Parent = _tabPage;
            _lcStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
            _lcStroke.OptionsTexts = new string[] { StringsManager.GetString("Stroke_RoundTrip"), StringsManager.GetString("Stroke_Oneway") };
            _lcStroke.OnOptionsSelectedChanged += lcStroke_OnOptionsSelectedChanged;

            _lbDwellTime = new ucListItem();
            _lbDwellTime.Location = new Point(0, 225);
            _lbDwellTime.Size = new Size(480, 75);
            _lbDwellTime.Parent = _tabPage;
            _lbDwellTime.HeadText = StringsManager.GetString("AutoStep_DwellTime");
            _lbDwellTime.Tapped += lbDwellTime_Tapped;

            _lsLoopCurrent = new ucLabelSwitch();
            _lsLoopCurrent.Size = new Size(480, 75);
            _lsLoopCurrent.Location = new Point(0, 300);
            _lsLoopCurrent.HeadTextWidth = 240;
            _lsLoopCurrent.OptionsPaddingLeft = 175;
            _lsLoopCurrent.Alignment = Alignment.Vertical | Alignment.ParentCenter;
            _lsLoopCurrent.HeadTextAlignment = Alignment.Left | Alignment.ParentCenter;
            _lsLoopCurrent.Parent = _tabPage;
            _lsLoopCurrent.LocalizableHeadTextKeyword = "LoopPower";
            _lsLoopCurrent.OnOptionsSelectedChanged += (s, e) => _loopCurrent = _lsLoopCurrent.SwitchOn;
        }

        /// <summary>
        /// The grade the temperature module works to, from the permissible error: 1 from 1 up, 2
        /// from 0.1, else 3.
        /// </summary>
        protected int Grade
        {
            get
            {
                double tolerance = UUT.TError.Errors[0].Tolerace.GetTolerange().Value;
                return tolerance >= 1 ? 1 : (tolerance >= 0.1 ? 2 : 3);
            }
        }

        protected override bool LoadRefChannels()
        {
            TemperatureInstrument instrument = Transmitter;
            double max, min;
            Unit sensorUnit = Units.GetUnitById(instrument.TSensor.TemperatureUnitId);
            if (!instrument.InputRange.Unit.Convert(_setPoints.Max(p => p.SetValue.Value), sensorUnit, out max)
                || !instrument.InputRange.Unit.Convert(_setPoints.Min(p => p.SetValue.Value), sensorUnit, out min))
                return false;
            // The sensor must reach every point.
            if (instrument.TSensor.TMax < max || instrument.TSensor.TMin > min)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_SetTargetFailedMessage"),
                    StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (!LoadInputChannel() || !LoadOutputChannel())
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"),
                    StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            inputSensorStr = instrument.TSensosInfoStr;
            return true;
        }

        /// <summary>
        /// The temperature module simulating the transmitter's sensor.
        /// </summary>
        protected virtual bool LoadInputChannel()
        {
            TemperatureInstrument instrument = Transmitter;
            ChannelConfig config = instrument.IsTC
                ? (ChannelConfig)new TCConfig(instrument.TSensor, (TemperatureUnit)instrument.InputRange.Unit, Grade, instrument.CJCType,
                    (double)instrument.CjcFixedValue, instrument.CJCSensor, instrument.Wire)
                : new RTDConfig(instrument.TSensor, (TemperatureUnit)instrument.InputRange.Unit, instrument.Wire, Grade);
            if (!VALBERA.Module.Temperature.Temperature.Entity.LoadSChannel(instrument.IsTC ? FunctionType.Transmit_TC : FunctionType.Transmit_RTD,
                false, false, config))
                return false;
            _input = VALBERA.Module.Temperature.Temperature.Entity.CurrentSChannel;
            return true;
        }

        private bool LoadOutputChannel()
        {
            switch (Transmitter.TransmitterType)
            {
                case TransmitterType.HART:
                    if (!ElectricityM.Entity.LoadChannel(FunctionType.HART))
                        return false;
                    HartService.Entity.SetProccessItem(Transmitter.HartProcessType == HARTProcessType.SV ? HartProcessItem.SV
                        : Transmitter.HartProcessType == HARTProcessType.TV ? HartProcessItem.TV
                        : Transmitter.HartProcessType == HARTProcessType.FV ? HartProcessItem.FV : HartProcessItem.PV, false);
                    _output = ElectricityM.Entity.HARTChannel;
                    return true;
                case TransmitterType.PA:
                case TransmitterType.FF:
                    foreach (VALBERA.Module.Fieldbus.FieldbusModule bus in new[] { ExternalModules.Entity.ExtBusA, ExternalModules.Entity.ExtBusB })
                    {
                        if (bus != null && bus.IsOnline)
                        {
                            _output = bus.CurrentChannel;
                            return _output != null;
                        }
                    }
                    return false;
                default:
                    IChannel channel;
                    if (UUT.OutputRange.Unit == ElectricUnit.mA)
                    {
                        channel = ElectricityM.ChannelDic[FunctionType.Current];
                        ElectricityM.Entity.SetLoopPower(_loopCurrent);
                    }
                    else if (UUT.OutputRange.Unit == ElectricUnit.V)
                        channel = ElectricityM.ChannelDic[FunctionType.Voltage];
                    else if (UUT.OutputRange.Unit == ElectricUnit.mV)
                        channel = ElectricityM.ChannelDic[FunctionType.mV];
                    else
                        return false;
                    if (!ElectricityM.Entity.LoadChannel(((BaseChannel)channel).FunctionType))
                        return false;
                    _output = channel;
                    return true;
            }
        }

        protected override bool SaveRunInfoSettings()
        {
            _RunInfo.SetPointsCount = _setPointsCount;
            _RunInfo.ReadingCount = _readingCount;
            _RunInfo.Repeat = _repeat;
            _RunInfo.Stroke = _stroke;
            _RunInfo.DwellTimeSeconds = _dwellTimeSeconds;
            _RunInfo.ReadingIntervalSeconds = _readingIntervalSeconds;
            _RunInfo.LoopCurrent = _loopCurrent;
            _RunInfo.Save();
            return true;
        }

        protected override bool UpdateTaskInfo()
        {
            UUT.TestInfo = new TTestInfo(new TTransmitterProcessTestSettings(_repeat, _stroke, _readingCount, _dwellTimeSeconds,
                _readingIntervalSeconds, _setPoints, _loopCurrent));
            InstrumentTableManager.Update(UUT);
            return true;
        }

        protected override bool GetRunInfo()
        {
            TRunningPointList points = new TRunningPointList(_setPoints, _stroke, _repeat, _dwellTimeSeconds, _readingCount,
                _readingIntervalSeconds, double.NegativeInfinity, double.PositiveInfinity);
            _runInfo = new TRunningInfo(ImagesManager.Wiring.Task_Transducer, _task, points, _input, _output, inputSensorStr, outputSensorStr);
            return true;
        }

        protected override DialogResult ShowTestForm()
        {
            try
            {
                using (TestForm.TestsForm form = new TestForm.TypicalTestForm(_runInfo))
                    return form.ShowDialog();
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(TemperatureTransmitterRunInfoForm), ex.Message + ex.StackTrace);
                return DialogResult.Cancel;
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Name = "TemperatureTransmitterRunInfoForm";
            this.Text = "TemperatureTransmitterRunInfoForm";
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// A temperature transmitter with its own sensor: the sensor sits with the calibrator's in a
    /// bath, so the temperature module measures (its reading is the input) rather than
    /// simulates.
    /// </summary>
    public class TemperatureTransmitterWithSensorRunInfoForm : TemperatureTransmitterRunInfoForm
    {
        public TemperatureTransmitterWithSensorRunInfoForm(TTask task)
            : base(task)
        {
        }

        protected override bool LoadInputChannel()
        {
            TemperatureInstrument instrument = Transmitter;
            ChannelConfig config = instrument.IsTC
                ? (ChannelConfig)new TCConfig(instrument.TSensor, (TemperatureUnit)instrument.InputRange.Unit, instrument.InputRange.Decimals,
                    instrument.CJCType, instrument.CjcFixedValue, instrument.CJCSensor, instrument.Wire)
                : new RTDConfig(instrument.TSensor, (TemperatureUnit)instrument.InputRange.Unit, instrument.Wire, instrument.InputRange.Decimals);
            if (!VALBERA.Module.Temperature.Temperature.Entity.LoadMChannel(instrument.IsTC ? FunctionType.TemperatureM_T : FunctionType.TemperatureM_RTD,
                false, config))
                return false;
            _input = VALBERA.Module.Temperature.Temperature.Entity.CurrentMChannel;
            return true;
        }
    }

    /// <summary>
    /// A temperature indicator with its own sensor: the indicator's run settings and test.
    /// </summary>
    public class TemperatureIndicatorWithSensorRunInfoForm : TemperatureIndicatorRunInfoFrom
    {
        public TemperatureIndicatorWithSensorRunInfoForm(TTask task)
            : base(task)
        {
        }
    }
}
