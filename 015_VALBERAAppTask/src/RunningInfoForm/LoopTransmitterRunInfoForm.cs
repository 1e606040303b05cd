/*
 * Sets up and launches a loop transmitter test run. The constructor takes set points, repeats,
 * stroke, reading count and interval, dwell time and the loop-current flag from the instrument's
 * stored test settings when present, otherwise from the shared category run-info settings, and
 * shows them in list rows. Those rows are built in InitializeTabControl, so they must exist before
 * the constructor body runs. The overrides then share the same fields: they pick the output
 * channel from the UUT's output unit, persist the choices to the settings and to the instrument's
 * test info, build the running point list, and open the test form modally.
 */
#region

using System;
using System.Windows.Forms;
using VALBERA.App.Task.RunningSettings;
using VALBERA.App.Task.TestForm;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Base.TestInfo;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Resources;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;

#endregion

namespace VALBERA.App.Task.RunningInfoForm
{
    public partial class LoopTransmitterRunInfoForm : RunningInfoBaseForm
    {
        /// <summary>
        /// Static, so every instance shares it; the constructor reassigns it after
        /// GetCategoryRunningInfo so later reads and SaveRunInfoSettings use the reloaded object.
        /// </summary>
        private static LoopTransmitterRunInfoSettings _RunInfo = LoopTransmitterRunInfoSettings.LoopTransmitterRunInfo;

        public LoopTransmitterRunInfoForm(TTask task)
            : base(task)
        {
            SuspendLayout();
            _readingCount = 1;
            _readingIntervalSeconds = 2;

            if (_task.Instrument.TestInfo != null)
            {
                var testSettings = _task.Instrument.TestInfo.ProcessSetting as TTransmitterProcessTestSettings;
                _setPointsCount = testSettings.TestPointList.Count;
                // Copies into the existing list in place instead of keeping a reference to the
                // settings' list.
                _setPoints.Clear();
                _setPoints.AddRange(testSettings.TestPointList);
                _readingCount = testSettings.ReadingTimes;
                _repeat = testSettings.Repeats;
                _stroke = testSettings.ProcessMode;
                _readingIntervalSeconds = testSettings.ReadingIntervalSeconds;
                _dwellTimeSeconds = testSettings.DwellTimeSeconds;
                _loopCurrent = testSettings.LoopCurrent;
            }
            else
            {
                LoopTransmitterRunInfoSettings.GetCategoryRunningInfo();
                _RunInfo = LoopTransmitterRunInfoSettings.LoopTransmitterRunInfo;
                _setPointsCount = _RunInfo.SetPointsCount;
                // Test points are derived from the instrument's input range and the saved count.
                _setPoints = GetTestPoints(_task.Instrument.InputRange, _RunInfo.SetPointsCount);
                // The count shown and saved is taken from the list actually returned rather than
                // from the requested count.
                _setPointsCount = _setPoints.Count;
                _readingCount = _RunInfo.ReadingCount;
                _repeat = _RunInfo.Repeat;
                _stroke = _RunInfo.Stroke;
                _readingIntervalSeconds = _RunInfo.ReadingIntervalSeconds;
                _dwellTimeSeconds = _RunInfo.DwellTimeSeconds;
                _loopCurrent = _RunInfo.LoopCurrent;
            }

            _liSetpoints.TailAdditionalText = _setPointsCount.ToString();
            _liSetpoints.TailText = ConvertToText(_setPoints);
            // Repeats 1 to 3 map to option indices 0 to 2; for example, repeat 2 selects index 1,
            // the "2" entry.
            _lcRepeats.SelectedIndex = _repeat - 1;
            // The index follows the enum's integer value, so the option order set in
            // InitializeTabControl must line up with the enum.
            _lcStroke.SelectedIndex = (int) _stroke;
            _lbDwellTime.TailText = String.Format("{0}s", _dwellTimeSeconds);
            // The loop-current choice only applies to mA outputs, so the row stays hidden
            // otherwise; index 0 means on.
            if (this.UUT.OutputRange.Unit == ElectricUnit.mA)
            {
                _lcLoopCurrent.SelectedIndex = _loopCurrent ? 0 : 1;
                _lcLoopCurrent.Visible = true;
            }
            ResumeLayout(false);
        }

        #region Override

        protected override void InitializeTabControl()
        {
            // Rows are 75 pixels tall and stacked at y = 0, 75, 150, 225 and 300 on a single tab
            // page.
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
            _lcRepeats.Alignment = Alignment.MiddleRight;
            _lcRepeats.HeadTextAlignment = Alignment.MiddleLeft;
            _lcRepeats.Location = new System.Drawing.Point(0, 75);
            _lcRepeats.Parent = _tabPage;
            _lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
            _lcRepeats.OptionsTexts = new string[] {"1", "2", "3"};
            _lcRepeats.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcRepeats_OnOptionsSelectedChanged);

            _lcStroke = new ucListComboItem();
            _lcStroke.Size = new System.Drawing.Size(480, 75);
            _lcStroke.Location = new System.Drawing.Point(0, 150);
            _lcStroke.Alignment = Alignment.MiddleRight;
            _lcStroke.HeadTextAlignment = Alignment.MiddleLeft;
            _lcStroke.Parent = _tabPage;
            _lcStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
            _lcStroke.OptionsTexts = new string[] {StringsManager.GetString("Stroke_RoundTrip"), StringsManager.GetString("Stroke_Oneway")};
            _lcStroke.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcStroke_OnOptionsSelectedChanged);

            _lbDwellTime = new ucListItem();
            _lbDwellTime.Location = new System.Drawing.Point(0, 225);
            _lbDwellTime.Size = new System.Drawing.Size(480, 75);
            _lbDwellTime.Parent = _tabPage;
            _lbDwellTime.HeadText = StringsManager.GetString("AutoStep_DwellTime");
            _lbDwellTime.Tapped += new EventHandler(lbDwellTime_Tapped);

            _lcLoopCurrent = new ucListComboItem();
            _lcLoopCurrent.Size = new System.Drawing.Size(480, 75);
            _lcLoopCurrent.Location = new System.Drawing.Point(0, 300);
            _lcLoopCurrent.Alignment = Alignment.MiddleRight;
            _lcLoopCurrent.HeadTextAlignment = Alignment.MiddleLeft;
            _lcLoopCurrent.Parent = _tabPage;
            _lcLoopCurrent.LocalizableHeadTextKeyword = "Loop_Current";
            _lcLoopCurrent.Visible = false;
            // Option order fixes the meaning of the indices: 0 is on, 1 is off, matching the
            // constructor and the selection handler.
            _lcLoopCurrent.OptionsTexts = new string[] {StringsManager.GetString("Mode_On"), (StringsManager.GetString("Mode_Off"))};
            _lcLoopCurrent.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(_lcLoopCurrent_OnOptionsSelectedChanged);
        }

        #endregion

        #region Implement Abstract Method

        private ReadoutFormatType _readoutFormat = default(ReadoutFormatType);
        private ucListComboItem _lcLoopCurrent = null;
        private bool _loopCurrent = false;

        /// <summary>
        /// Returns false, which stops setup, when the instrument is not a LoopTransmitter, the
        /// output unit is neither mA nor V, or the channel fails to load.
        /// </summary>
        protected override bool LoadRefChannels()
        {
            var inst = _task.Instrument as LoopTransmitter;
            if (inst == null) return false;

            var outputCh = ElectricityM.Entity.CurrentChannel;
            if (UUT.OutputRange.Unit == ElectricUnit.mA)
            {
                outputCh = ElectricityM.ChannelDic[FunctionType.ACmA];
                // Loop power is switched according to the user's choice only on the mA path; the V
                // path leaves it untouched.
                ElectricityM.Entity.SetLoopPower(_loopCurrent);
            }
            else if (UUT.OutputRange.Unit == ElectricUnit.V)
                outputCh = ElectricityM.ChannelDic[FunctionType.ACV];
            else
                return false;

            if (!ElectricityM.Entity.LoadChannel(outputCh.FunctionType))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The output reference is read back from the module after loading, not taken from
            // outputCh.
            _output = ElectricityM.Entity.CurrentChannel;

            // The input side is a UUT indication channel over the instrument's input range;
            // GetRunInfo needs both _input and _output set by this method.
            _input = new IndicationChannel(_task.Name, _task.Instrument.InputRange);
            (_input as IndicationChannel).SetCanSource();

            return true;
        }

        /// <summary>
        /// Writes the edited values into the shared static settings object and saves it, so a form
        /// opened without stored test info can start from them.
        /// </summary>
        protected override bool SaveRunInfoSettings()
        {
            _RunInfo.SetPointsCount = _setPointsCount;
            _RunInfo.ReadingCount = _readingCount;
            _RunInfo.Repeat = _repeat;
            _RunInfo.Stroke = _stroke;
            _RunInfo.LoopCurrent = _loopCurrent;
            _RunInfo.Save();
            return true;
        }

        /// <summary>
        /// Packs every run parameter into a new test info on the instrument and updates the
        /// instrument table; this is the data the constructor's first branch reads back next time.
        /// </summary>
        protected override bool UpdateTaskInfo()
        {
            var inst = _task.Instrument as LoopTransmitter;

            // 將Test_Info設定存入Instrument
            var tInfo = new TTestInfo(new TTransmitterProcessTestSettings(_repeat, _stroke, _readingCount, _dwellTimeSeconds, _readingIntervalSeconds, _setPoints,_loopCurrent));
            inst.TestInfo = tInfo;
            InstrumentTableManager.Update((DIInstrument)inst);

            return true;
        }

        protected override bool GetRunInfo()
        {
            // With the bounds set to negative and positive infinity, the limits handed to the
            // running point list exclude no set point.
            TValue min = (TValue) double.NegativeInfinity;
            TValue max = (TValue) double.PositiveInfinity;

            var runningPoints = new TRunningPointList(_setPoints, _stroke, _repeat, _dwellTimeSeconds, _readingCount, _readingIntervalSeconds, (double) min, (double) max);
            // Auto Skip Setpoints Out of Control
            if (runningPoints.IsSetPointAutoSkip())
            {
                // When the list reports set points to be skipped automatically, the user must
                // confirm with OK; any other answer returns false and the run is not prepared.
                var varRlt = GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskSetPointOutOfCtrlRange"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (varRlt != DialogResult.OK) return false;
            }

            // Combines the wiring image, the task, the expanded running points and the channels
            // from LoadRefChannels into the run info that the test form receives.
            _runInfo = new TRunningInfo(ImagesManager.Wiring.Task_SignalIsolator, _task, runningPoints, _input, _output);
            return true;
        }

        protected override DialogResult ShowTestForm()
        {
            TestsForm frmTest = null;
            frmTest = new TypicalTestForm(_runInfo);
            // The dialog is modal; the form is disposed once it closes, and its result is passed
            // back to the caller.
            var drlt = frmTest.ShowDialog();
            frmTest.Dispose();
            return drlt;
        }

        #endregion

        private void _lcLoopCurrent_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 means loop current on, in line with the option order and the constructor's
            // mapping.
            _loopCurrent = _lcLoopCurrent.SelectedIndex == 0 ? true : false;
        }
    }
}
