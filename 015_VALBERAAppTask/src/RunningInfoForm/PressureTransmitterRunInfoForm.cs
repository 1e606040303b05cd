using System;
using System.Collections.Generic;
using System.Drawing;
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
    /// The run settings of a pressure transmitter test: set points, repeats, stroke, dwell time
    /// and, for a current output, whether the calibrator powers the loop. The reference is the
    /// pressure module that covers the range (or the pressure set by hand); the output is read
    /// by the electrical measure module (mA or V), over HART (the process value chosen for the
    /// task) or from the fieldbus module.
    /// </summary>
    public class PressureTransmitterRunInfoForm : RunningInfoBaseForm
    {
        private static TransmitterRunInfoSettings _RunInfo = TransmitterRunInfoSettings.TransmitterRunInfo;
        private ucLabelSwitch _lsLoopCurrent = null;
        private bool _loopCurrent = false;
        private System.ComponentModel.IContainer components = null;

        public PressureTransmitterRunInfoForm(TTask task)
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
                TransmitterRunInfoSettings.GetCategoryRunningInfo();
                _RunInfo = TransmitterRunInfoSettings.TransmitterRunInfo;
                // Points kept for this kind and range come first; else they are spread evenly.
                if (!GetConfigTestPoints(UUT as PressureInstrument, out _setPoints))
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
            // Loop power matters only to a current output.
            _lsLoopCurrent.Visible = Transmitter.TransmitterType == TransmitterType.Analog && UUT.OutputRange.Unit == ElectricUnit.mA;
        }

        private PressureTransmitter Transmitter
        {
            get { return (PressureTransmitter)UUT; }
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
            // The options follow Stroke's values: round trip 0, one way 1.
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
            _lsLoopCurrent.OnOptionsSelectedChanged += lsLoopCurrent_OnOptionsSelectedChanged;
        }

        private void lsLoopCurrent_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            _loopCurrent = _lsLoopCurrent.SwitchOn;
        }

        /// <summary>
        /// The reference pressure module and the channel the output is read on.
        /// </summary>
        protected override bool LoadRefChannels()
        {
            PressureType pType = Transmitter.PType;
            PressureUnit unit = UUT.InputRange.Unit as PressureUnit;
            TValue lrv, urv;
            GetPressureCtrlRange(_setPoints, null, unit, pType, out lrv, out urv);
            if (lrv == null || urv == null)
            {
                lrv = UUT.InputRange.LRV;
                urv = UUT.InputRange.URV;
            }
            List<IChannel> modules = GetFitPModules(lrv, urv, unit, pType, false);
            if (modules.Count == 0)
            {
                // No module covers the points: the pressure may be set and read by hand.
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_Task_No_Pressure"), StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return false;
                _input = new IndicationChannel(_task.Name, UUT.InputRange);
            }
            else if (!GetPressureSuitableRefChannel(modules, unit, pType) || !SetPressureSuitableRef(unit, pType))
                return false;

            if (!LoadOutputChannel())
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private bool LoadOutputChannel()
        {
            switch (Transmitter.TransmitterType)
            {
                case TransmitterType.HART:
                    if (!ElectricityM.Entity.LoadChannel(FunctionType.HART))
                        return false;
                    HartService.Entity.SetProccessItem(HartItem(Transmitter.HartProcessType), false);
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
                    else
                        return false;
                    if (!ElectricityM.Entity.LoadChannel(((BaseChannel)channel).FunctionType))
                        return false;
                    _output = channel;
                    return true;
            }
        }

        /// <summary>
        /// The HART item that shows the process value the task reads.
        /// </summary>
        private static HartProcessItem HartItem(HARTProcessType type)
        {
            switch (type)
            {
                case HARTProcessType.PERCENT: return HartProcessItem.PercentOfRange;
                case HARTProcessType.AO: return HartProcessItem.PVAO;
                case HARTProcessType.CA: return HartProcessItem.LoopCurrent;
                case HARTProcessType.SV: return HartProcessItem.SV;
                case HARTProcessType.TV: return HartProcessItem.TV;
                case HARTProcessType.FV: return HartProcessItem.FV;
                default: return HartProcessItem.PV;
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
            _runInfo = new TRunningInfo(ImagesManager.Wiring.Task_Transmitter_TwoWires, _task, points, _input, _output);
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
                LogHelper.WriteInfo(typeof(PressureTransmitterRunInfoForm), ex.Message + ex.StackTrace);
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
            this.Name = "PressureTransmitterRunInfoForm";
            this.Text = "PressureTransmitterRunInfoForm";
            this.ResumeLayout(false);
        }
    }
}
