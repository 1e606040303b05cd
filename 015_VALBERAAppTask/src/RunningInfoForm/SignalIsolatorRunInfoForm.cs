/*
 * Configures and starts a signal isolator test run: set points, repeat count, stroke, dwell time
 * and, for mA outputs, loop current. A shared static settings object is loaded once by the static
 * constructor. Each form fills the base-class fields either from the task's saved test info or
 * from those stored defaults. The overridden hooks do the rest: LoadRefChannels loads a
 * measurement channel for the isolator input and a simulation channel for its output, and
 * SaveRunInfoSettings writes the choices back. UpdateTaskInfo stores them on the instrument,
 * GetRunInfo builds the running point list from the loaded channels, and ShowTestForm runs the
 * test dialog.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.Temperature;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.Pressure;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.ExternalModules;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Resources;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Instruments;
using VALBERA.App.Task.RunningSettings;
using VALBERA.Windows.Forms;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.App.Task.TestForm;
using SelreFen.Application.Core;

namespace VALBERA.App.Task.RunningInfoForm
{
    public class SignalIsolatorRunInfoForm : RunningInfoBaseForm
    {
        /// <summary>
        /// Shared by every instance. It is filled once by the static constructor and replaced again
        /// whenever a form is opened for a new task.
        /// </summary>
        private static SignalIsolatorRunInfoSettings _RunInfo;
        static SignalIsolatorRunInfoForm()
        {
            _RunInfo = SignalIsolatorRunInfoSettings.SignalIsolatorRunInfo;
            _RunInfo.Load();
        }

        /// <summary>
        /// Starts off for each form; only the loop-current combo changes it. LoadRefChannels,
        /// SaveRunInfoSettings and UpdateTaskInfo read it.
        /// </summary>
        bool _loopCurrent = false;
        ucListComboItem _lcLoopCurrent = null;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The controls used below, including _lcLoopCurrent, must already exist from
        /// InitializeTabControl when this body runs, or these assignments throw.
        /// </summary>
        public SignalIsolatorRunInfoForm(TTask task)
            : base(task)
        {
            InitializeComponent();

            //任务创建时初始化数据

            SuspendLayout();

            // An existing test info means the task is being edited, so its stored process settings
            // take precedence over the saved defaults.
            if (_task.Instrument.TestInfo != null)
            {
                //任务修改时
                TProcessTestSettings testSetting = _task.Instrument.TestInfo.ProcessSetting;
                _setPointsCount = testSetting.TestPointList.Count;
                _setPoints.Clear();
                // Refills the existing list in place rather than replacing it.
                _setPoints.AddRange(testSetting.TestPointList);
                _readingCount = testSetting.ReadingTimes;
                _readingIntervalSeconds = testSetting.ReadingIntervalSeconds;
                _repeat = testSetting.Repeats;
                _stroke = testSetting.ProcessMode;
                _dwellTimeSeconds = testSetting.DwellTimeSeconds;
            }
            else
            {
                //任务新建时
                SignalIsolatorRunInfoSettings.GetCategoryRunningInfo();
                _RunInfo = SignalIsolatorRunInfoSettings.SignalIsolatorRunInfo;
                _setPointsCount = _RunInfo.SetPointsCount;
                // Set points are generated from the instrument's input range, and the count is
                // then taken from the returned list so the two always agree.
                _setPoints = GetTestPoints(_task.Instrument.InputRange, _RunInfo.SetPointsCount);
                _setPointsCount = _setPoints.Count;
                _readingCount = _RunInfo.ReadingCount;
                _readingIntervalSeconds = _RunInfo.ReadingIntervalSeconds;
                _repeat = _RunInfo.Repeat;
                _stroke = _RunInfo.Stroke;
                _dwellTimeSeconds = _RunInfo.DwellTimeSeconds;
                _electricSourceLoopPower = false;
            }
            // Applied after both branches, so every run uses one reading at a 2-second interval
            // whatever was stored.
            _readingCount = 1;
            _readingIntervalSeconds = 2;
            _liSetpoints.TailAdditionalText = _setPointsCount + "";
            _liSetpoints.TailText = ConvertToText(_setPoints);
            // Repeats 1–3 map to options 0–2, so _repeat must lie in that range. The stroke enum
            // value is used directly as the option index, so its order must match round trip, then
            // one-way.
            _lcRepeats.SelectedIndex = _repeat - 1;
            _lcStroke.SelectedIndex = (int)_stroke;
            _lbDwellTime.TailText=string.Format("{0}s", _dwellTimeSeconds);
                             
            // The loop-current choice is offered only for mA outputs; option 0 is On.
            if (UUT.OutputRange.Unit == ElectricUnit.mA)
            {
           
                _lcLoopCurrent.SelectedIndex = _loopCurrent? 0:1;
                _lcLoopCurrent.Visible = true;

            }
            ResumeLayout(false);
        }


        /// <summary>
        /// Builds one tab page with rows 75 px apart at y = 0, 75, 150, 225 and 300. The
        /// loop-current row at 300 stays hidden until the constructor sees an mA output.
        /// </summary>
        protected override void InitializeTabControl()
        {
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new System.Drawing.Point(0, 120);
            _tabControl.Size = new System.Drawing.Size(UIConstant.Width, 620);
            _tabControl.Parent = this;

            _tabPage = new ucFlipTabPage();
            _tabControl.Controls.Add(_tabPage);
            //设置点
            _liSetpoints = new ucListItem();
            _liSetpoints.Location = new System.Drawing.Point(0, 0);
            _liSetpoints.Size = new System.Drawing.Size(UIConstant.Width, 75);
            _liSetpoints.Parent = _tabPage;
            _liSetpoints.LocalizableHeadTextKeyword = "SetPoints";
            _liSetpoints.Tapped += liSetpoints_Tapped;

            //循环次数
            _lcRepeats = new ucListComboItem();
            _lcRepeats.Size = new System.Drawing.Size(UIConstant.Width, 75);
            _lcRepeats.Location = new System.Drawing.Point(0, 75);
            _lcRepeats.Alignment = Alignment.CenterRight;
            _lcRepeats.HeadTextAlignment = Alignment.CenterLeft;
            _lcRepeats.Parent = _tabPage;
            _lcRepeats.LocalizableHeadTextKeyword = StringConstants.Task_CycleCount;
            _lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };
            _lcRepeats.OnOptionsSelectedChanged += lcRepeats_OnOptionsSelectedChanged;

            _lcStroke = new ucListComboItem();
            _lcStroke.Size = new System.Drawing.Size(UIConstant.Width, 75);
            _lcStroke.Alignment = Alignment.CenterRight;
            _lcStroke.HeadTextAlignment = Alignment.CenterLeft;
            _lcStroke.Location = new System.Drawing.Point(0, 150);
            _lcStroke.Parent = _tabPage;
            _lcStroke.LocalizableHeadTextKeyword = StringConstants.AutoStep_Stroke;
            _lcStroke.OptionsTexts = new string[] { StringsManager.GetString(StringConstants.Stroke_RoundTrip), StringsManager.GetString(StringConstants.Stroke_Oneway) };
            _lcStroke.OnOptionsSelectedChanged += lcStroke_OnOptionsSelectedChanged;

            //驻留时间
            _lbDwellTime = new ucListItem();
            _lbDwellTime.Location = new System.Drawing.Point(0, 225);
            _lbDwellTime.Size = new System.Drawing.Size(UIConstant.Width, 75);
            _lbDwellTime.Parent = _tabPage;
            _lbDwellTime.HeadText= StringsManager.GetString(StringConstants.AutoStep_DwellTime);
            _lbDwellTime.Tapped += lbDwellTime_Tapped;

            //loop Current
            _lcLoopCurrent = new ucListComboItem();
            _lcLoopCurrent.Size = new System.Drawing.Size(UIConstant.Width, 75);
            _lcLoopCurrent.Location = new System.Drawing.Point(0, 300);
            _lcLoopCurrent.Alignment = Alignment.CenterRight;
            _lcLoopCurrent.HeadTextAlignment = Alignment.CenterLeft;
            _lcLoopCurrent.Parent = _tabPage;
            _lcLoopCurrent.LocalizableHeadTextKeyword = StringConstants.Loop_Current;
            _lcLoopCurrent.OptionsTexts = new string[] { StringsManager.GetString(StringConstants.Mode_On), StringsManager.GetString(StringConstants.Mode_Off) };
            _lcLoopCurrent.OnOptionsSelectedChanged += _lcLoopCurrent_OnOptionsSelectedChanged;
            _lcLoopCurrent.Visible = false;


        }

        /// <summary>
        /// Option 0 is On, so index 0 turns loop current on and any other index turns it off.
        /// </summary>
        void _lcLoopCurrent_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            _loopCurrent = _lcLoopCurrent.SelectedIndex==0?true:false;
        }

        #region virtual method

        /// <summary>
        /// Returns false if the instrument is not a SignalIsolator, if either unit is unsupported,
        /// or if a channel fails to load. A popup is shown for load failures and for an unsupported
        /// output unit, but not for an unsupported input unit.
        /// </summary>
        protected override bool LoadRefChannels()
        {
            SignalIsolator transmitter = _task.Instrument as SignalIsolator;
            if (transmitter == null)
                return false;
            //load input module

            //load UUT input module's channel
            ElectricSChannel inputcCannel = ElectricityS.Entity.CurrentChannel;
            ChannelConfig inputcCannelConfig = null;
            if (UUT.InputRange.Unit == ElectricUnit.mA)
                inputcCannel = ElectricityS.ChannelDic[FunctionType.MeasurementoMAIn];
            else if (UUT.InputRange.Unit == ElectricUnit.V)
            {
                inputcCannel = ElectricityS.ChannelDic[ElectricityS.Entity.isES2 ? FunctionType.MeasurementVESIn : FunctionType.MeasurementVIn];
                if (ElectricityS.Entity.isES2)
                {
                    // On this hardware a V input uses the ESV function with a default unit config;
                    // mV inputs always get an mV-specific config.
                    inputcCannelConfig = new ESVUnitConfig();
                }
            }
            else if (UUT.InputRange.Unit == ElectricUnit.mV)
            {
                inputcCannel = ElectricityS.ChannelDic[FunctionType.MeasurementmVIn];
                inputcCannelConfig = new ESVUnitConfig(ElectricUnit.mV);
            }
            else
                return false;

            if (!ElectricityS.Entity.LoadChannel(inputcCannel.FunctionType, false, true, inputcCannelConfig))
            {
                GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString(VALBERA.Resources.StringConstants.Calibration_ChannelLoadFailed), VALBERA.Resources.StringsManager.GetString(VALBERA.Resources.StringConstants.Task_Title), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // Taken from CurrentChannel after loading rather than from the dictionary entry, so
            // _input reflects what was actually loaded.
            _input = ElectricityS.Entity.CurrentChannel;


            //load output module
            ElectricMChannel outputchannel = ElectricityM.Entity.CurrentChannel;
            if (UUT.OutputRange.Unit == ElectricUnit.mA)
            {
                outputchannel = ElectricityM.ChannelDic[FunctionType.SimulationmA];
                // Loop power is applied before the output channel is loaded, and only for mA
                // outputs.
                ElectricityM.Entity.SetLoopPower(_loopCurrent);
            }
            else if (UUT.OutputRange.Unit == ElectricUnit.V)
                outputchannel = ElectricityM.ChannelDic[FunctionType.SimulationV];
            else
            {
                GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString(VALBERA.Resources.StringConstants.Calibration_ChannelLoadFailed), VALBERA.Resources.StringsManager.GetString(VALBERA.Resources.StringConstants.Task_Title), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (!ElectricityM.Entity.LoadChannel(outputchannel.FunctionType))
            {
                GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString(VALBERA.Resources.StringConstants.Calibration_ChannelLoadFailed), VALBERA.Resources.StringsManager.GetString(VALBERA.Resources.StringConstants.Task_Title), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            _output = ElectricityM.Entity.CurrentChannel;



            return true;
        }

        /// <summary>
        /// Writes the current choices into the shared settings and persists them; always reports
        /// success.
        /// </summary>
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
            SignalIsolator transmitter = _task.Instrument as SignalIsolator;
            // Snapshots the current fields, including the loop-current choice, into new test info
            // that replaces any earlier test info on the instrument.
            TTestInfo testInfo = new TTestInfo(new VALBERA.Documenting.Base.TestInfo.TTransmitterProcessTestSettings(_repeat, _stroke, _readingCount, _dwellTimeSeconds, _readingIntervalSeconds, _setPoints, _loopCurrent));
            transmitter.TestInfo = testInfo;
            InstrumentTableManager.Update(transmitter);
            return true;
        }

        protected override bool GetRunInfo()
        {
            // Passes unbounded limits to the running point list.
            TValue min = Double.NegativeInfinity;
            TValue max = Double.PositiveInfinity;
            TRunningPointList rPoints = new TRunningPointList(_setPoints, _stroke, _repeat, _dwellTimeSeconds, _readingCount, _readingIntervalSeconds, min, max);
            // When the list reports set points to be skipped, the user must confirm. Cancelling
            // returns false and leaves the previous _runInfo untouched.
            if (rPoints.IsSetPointAutoSkip())
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(StringConstants.Msg_AskSetPointOutOfCtrlRange), StringsManager.GetString(StringConstants.Task_Title), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                    return false;
            }
            // Uses the channels stored by LoadRefChannels, so that method must have succeeded
            // first.
            _runInfo = new TRunningInfo(ImagesManager.Wiring.Task_SignalIsolator, _task, rPoints, _input, _output);
            return true;
        }

        protected override DialogResult ShowTestForm()
        {
            // Runs the test modally, disposes the dialog and returns its result to the base flow.
            TestsForm testForm = new TypicalTestForm(_runInfo);
            DialogResult dResult = testForm.ShowDialog();
            testForm.Dispose();
            return dResult;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets only DPI scaling and the 480×800 client size; all rows are built in
        /// InitializeTabControl.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TransmitterRunInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Name = "TransmitterRunInfoForm";
            this.Text = "TransmitterRunInfoForm";
            this.ResumeLayout(false);
        }

    }
}
