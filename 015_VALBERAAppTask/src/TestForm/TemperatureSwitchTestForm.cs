/*
 * Runs an automatic switch-point test on a temperature switch or limit switch by ramping the input
 * channel and recording the values at which the output channel's contact opens and closes. The
 * constructor builds the panels, binds the input and output test channels, derives the ramp
 * configuration from the instrument range and subscribes to channel events. StartAutoTest starts
 * the slope output. Each input PV update then plots a point and checks the time limit and the
 * no-action limit. Each output switch change records an open or close value, fills the live table,
 * and ends the round when three recent values agree or enough actions have been seen. Rounds
 * repeat up to _repeats, and StopAutoTest then sets RunningState.Finish, whose handler turns the
 * collected _openValues and _closeValues into result points and shows deviation, repeatability and
 * differential gap.
 */
using VALBERA.App.Task.TestForm.Channels;
using VALBERA.Core;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Module.Output;
using VALBERA.Module.Temperature;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.Formulae.Temperature;
using SelreFen.OS;
using SelreFen.OS.Threading;

namespace VALBERA.App.Task.TestForm
{
    public partial class TemperatureSwitchTestForm : TestsForm
    {
        /// <summary>
        /// _rangelow, _rangeup and _maxRate are set in StartAutoTest. For a TemperatureSwitch the
        /// two bounds are in Celsius, and _maxRate is a tenth of their span: 0 to 150 C gives 15.
        /// _isPassed is set in InitialReusltView and handed to SaveInfoForm.
        /// </summary>
        float _rangelow, _rangeup, _maxRate;
        bool _isPassed;
        #region // Controls

        /// <summary>
        /// Disposed by the designer Dispose override only when non-null; nothing here assigns it.
        /// </summary>
        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// zeroMenu is created on first use in ZeroMenu. switchChart and switchDataTable are
        /// disposed and rebuilt by InitialSwitchChart and Restart.
        /// </summary>
        private Components.ucZeroMenu zeroMenu = null;
        private Components.ucSwitchChart switchChart = null;
        private ucTable switchDataTable = null;
        #endregion

        #region // Private vars

        /// <summary>
        /// The input channel carries the slope output and reports PV; the output channel reports
        /// contact status changes.
        /// </summary>
        private TestChannel _inputCH = null;
        private TestChannel _outputCH = null;

        /// <summary>
        /// Number of test rounds and of result rows in the live table. It is read from TestInfo in
        /// InitialDataTable and set again later in the constructor, because the table is built
        /// before that assignment runs.
        /// </summary>
        private int _repeats = 1;
        /// <summary>
        /// Input range used for the slope. For a temperature switch it is narrowed to the sensor
        /// limits; StartTest sends the input to its LRV.
        /// </summary>
        VALBERA.Module.Common.TRange _Range;

        /// <summary>
        /// Both are read in InitialDataTable. _switchActionType decides which table column takes
        /// open versus close values and which list FitCondition checks.
        /// </summary>
        TValue _setValue = null;
        SwitchSetActionType _switchActionType = SwitchSetActionType.None;

        /// <summary>
        /// Tick count taken when the test starts. Chart X values are (now - _startTick) * 0.001
        /// seconds, so 12500 ms later gives 12.5.
        /// </summary>
        int _startTick = 0;
        /// <summary>
        /// Agreement threshold for FitCondition, computed in StartAutoTest as tolerance * 0.01 *
        /// span / 5. For example, a tolerance of 1 and a span of 200 give 0.4.
        /// </summary>
        double _condicationValue = 0;

        /// <summary>
        /// Starts at -1. StartSwitchTest increments it, and the status handler increments it after
        /// each matched open/close pair; table rows are addressed as 2 + index because two heading
        /// rows come first.
        /// </summary>
        int _currentTestIndex = -1;
        /// <summary>
        /// Values accumulated over all rounds. StopSwitchTest appends a round's values only if that
        /// round produced both opens and closes.
        /// </summary>
        List<TValue> _openValues = new List<TValue>();
        List<TValue> _closeValues = new List<TValue>();

        /// <summary>
        /// Values of the current round only; StartSwitchTest clears them.
        /// </summary>
        List<TValue> _eachOpenValues = new List<TValue>();
        List<TValue> _eachCloseValues = new List<TValue>();

        /// <summary>
        /// Taken from the same Repeats setting. It is both the number of opens and closes that ends
        /// a round and the number of near-zero PV samples needed before the next round starts.
        /// </summary>
        int _eachTestActionCount = 1;

        /// <summary>
        /// Track the lowest and highest switch action values seen; before the first action they
        /// hold the instrument range.
        /// </summary>
        double _chartAxisYmin = 0;
        double _chartAxisYmax = 0;
        int _adjustChartStep = 3;
        double _adjustChartPercent = 0.15;
        /// <summary>
        /// Minutes after _startTick at which the PV handler stops the whole test.
        /// </summary>
        int _totalTestTimeLimit = 30;


        /// <summary>
        /// Copied from the instrument's TestTime, which is also passed twice into SlopeConfig.
        /// </summary>
        uint testTime = 0;
        /// <summary>
        /// Start from StartSwitchTest until StopSwitchTest or StopAutoTest; switch changes are
        /// recorded only while it is Start.
        /// </summary>
        SWTestState _swTestState = SWTestState.Stop;
        /// <summary>
        /// Setting the slope state also rebinds the F3 button: TO_BE_START shows Run with
        /// StartTest, RUNNING shows Stop with PauseAutoTest, PAUSED shows Run with
        /// ContinueAutoTest. Any other value is only stored.
        /// </summary>
        int SlopeState
        {
            get
            {
                return _slopeState;
            }
            set
            {
                _slopeState = value;
                if (value == (int)OutputStatus.TO_BE_START)
                {
                    btnF3.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Run;
                    btnF3.Tag = new EventHandler(StartTest);
                }
                else if (value == (int)OutputStatus.RUNNING)
                {
                    btnF3.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Stop;
                    btnF3.Tag = new EventHandler(PauseAutoTest);
                }
                else if (value == (int)OutputStatus.PAUSED)
                {
                    btnF3.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Run;
                    btnF3.Tag = new EventHandler(ContinueAutoTest);
                }
            }
        }
        /// <summary>
        /// The initializer bypasses the property, so the button is not touched during construction.
        /// </summary>
        private int _slopeState = (int)OutputStatus.TO_BE_START;
        /// <summary>
        /// Taken from the input channel with an as-cast, so it is null when that channel's output
        /// manager is not an OutputManagerWithSlope.
        /// </summary>
        private OutputManagerWithSlope SlopeOutPutManager;
        private SlopeConfig SlopeConfig;
        private TemperatureSensor Sensor;
        #endregion

        #region // Constructors

        /// <summary>
        /// InitializeComponent must run first, then the custom controls are built, because the
        /// channel controls and connection graph assigned below must already exist. The state
        /// handler is subscribed before RunningState is set to Ready, so the Ready layout is
        /// applied at once.
        /// </summary>
        public TemperatureSwitchTestForm(TRunningInfo runningInfo)
            : base(runningInfo)
        {
            InitializeComponent();
            SuspendLayout();

            // Builds all panels, the chart and the live table; InitialDataTable inside it already
            // needs UUT.
            InitialTestFormComponents();

            _inputCH = GetTestCh(RunningInfo.InputCH);
            _outputCH = GetTestCh(RunningInfo.OutputCH);
            inputChControl.TestCH = _inputCH;
            outputChControl.TestCH = _outputCH;

            inputChControl.Range = runningInfo.Task.Instrument.InputRange;
            outputChControl.Range = runningInfo.Task.Instrument.OutputRange;
            // The per-round action count uses the same Repeats value as _repeats.
            _eachTestActionCount = runningInfo.Task.Instrument.TestInfo.ProcessSetting.Repeats;

            connectionGraph.Image = RunningInfo.ConnectionGraph;
            InitializeEvents(true);

            // Subscribing before the assignment below makes the Ready branch of
            // RunningInfo_OnRunningStateChanged lay out the initial view.
            RunningInfo.OnRunningStateChanged += RunningInfo_OnRunningStateChanged;
            RunningInfo.RunningState = RunningState.Ready;

            _repeats = runningInfo.Task.Instrument.TestInfo.ProcessSetting.Repeats;

            // The direct cast throws if the input channel is not IOutputable.
            SlopeOutPutManager = ((IOutputable)RunningInfo.InputCH).OutputManagerEntity as OutputManagerWithSlope;
            // Any UUT that is not a TemperatureSwitch goes to the LimitSwitch branch, which throws
            // unless UUT is a LimitSwitch.
            if (UUT is TemperatureSwitch)
            {
                double RangeLow, RangeUp;

                // The slope range is the overlap of the instrument range and the sensor's Celsius
                // limits converted to the range unit. For example, -50..200 C with a sensor of
                // 0..150 gives 0..150.
                RangeLow = Math.Max(UUT.InputRange.LRV, Unit.Convert(((TemperatureSwitch)(UUT as TemperatureInstrument)).TSensor.TMin, TemperatureUnit.C, UUT.InputRange.Unit));
                RangeUp = Math.Min(UUT.InputRange.URV, Unit.Convert(((TemperatureSwitch)(UUT as TemperatureInstrument)).TSensor.TMax, TemperatureUnit.C, UUT.InputRange.Unit));

                _Range = new VALBERA.Module.Common.TRange(UUT.InputRange.Decimals, RangeLow, RangeUp, UUT.InputRange.Unit);
                // Unlike the LimitSwitch branch, both values derived there from LRV and URV are 0
                // here.
                SlopeConfig = new SlopeConfig(0, _Range, 0, 0, ((TemperatureSwitch)(UUT as TemperatureInstrument)).TestTime, ((TemperatureSwitch)(UUT as TemperatureInstrument)).TestTime);
                testTime = ((TemperatureSwitch)(UUT as TemperatureInstrument)).TestTime;
                Sensor = ((TemperatureSwitch)(UUT as TemperatureInstrument)).TSensor;
            }
            else
            {
                // A limit switch ramps over its own input range without clamping.
                _Range = ((LimitSwitch)(UUT as LoopInstrument)).InputRange;
                // Convert.ToInt32 rounds fractions to the nearest even integer, and a negative
                // bound gives no dwell time (0). LRV and URV must lie within int range.
                SlopeConfig = new SlopeConfig(0, _Range, (uint)Math.Max(0, Convert.ToInt32(_Range.LRV)), (uint)Math.Max(0, Convert.ToInt32(_Range.URV)), ((LimitSwitch)(UUT as LoopInstrument)).TestTime, ((LimitSwitch)(UUT as LoopInstrument)).TestTime);
                testTime = ((LimitSwitch)(UUT as LoopInstrument)).TestTime;
            }

            ResumeLayout(false);
        }
        #endregion

        #region // Private methods

        /// <summary>
        /// Layout inside pnlGraph: the output channel control at y 5, the input channel control at
        /// y 155, and the connection graph, chart and live table all at y 310. Only visibility
        /// decides which of those three is seen.
        /// </summary>
        private void InitialTestFormComponents()
        {
            //Initializing graph panel....
            pnlGraph = new ucPanel();
            pnlGraph.Size = new System.Drawing.Size(480, 580);
            pnlGraph.Location = new System.Drawing.Point(0, 150);
            pnlGraph.Parent = this;

            InitialResultPnls();

            inputChControl = new Components.ucTestChannel();
            inputChControl.Location = new System.Drawing.Point(5, 155);
            inputChControl.Parent = pnlGraph;
            inputChControl.BottomBorder = false;

            outputChControl = new Components.ucTestChannel();
            outputChControl.Location = new System.Drawing.Point(5, 5);
            outputChControl.Parent = pnlGraph;
            inputChControl.BottomBorder = true;

            connectionGraph = new ucPictureBox();
            connectionGraph.Location = new System.Drawing.Point(1, 310);
            connectionGraph.Size = new System.Drawing.Size(475, 270);
            connectionGraph.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            connectionGraph.Parent = pnlGraph;

            InitialSwitchChart();
            InitialDataTable();
        }

        /// <summary>
        /// The data and graph result panels overlap at y 320 below the general panel; ChangeView
        /// swaps their visibility.
        /// </summary>
        private void InitialResultPnls()
        {
            pnlResultGeneral = new ucPanel();
            pnlResultGeneral.Size = new System.Drawing.Size(480, 200);
            pnlResultGeneral.Location = new System.Drawing.Point(0, 120);
            pnlResultGeneral.Parent = this;

            pnlResultGraph = new ucPanel();
            pnlResultGraph.Size = new System.Drawing.Size(480, 460);
            pnlResultGraph.Location = new System.Drawing.Point(0, 320);
            pnlResultGraph.Parent = this;

            pnlResultData = new ucPanel();
            pnlResultData.Size = new System.Drawing.Size(480, 460);
            pnlResultData.Location = new System.Drawing.Point(0, 320);
            pnlResultData.Parent = this;
        }

        /// <summary>
        /// Called again from Restart, so any existing chart is disposed first and a fresh one is
        /// built.
        /// </summary>
        private void InitialSwitchChart()
        {
            if (switchChart != null)
            {
                switchChart.Dispose();
                switchChart = null;
            }

            switchChart = new Components.ucSwitchChart();
            switchChart.Location = new System.Drawing.Point(0, 310);
            switchChart.Size = new System.Drawing.Size(480, 270);
            switchChart.Parent = pnlGraph;

            // Picks the bound with the larger magnitude so the widest Y label is measured. For LRV
            // -200 and URV 100 this is -200.
            double axisMax = Math.Abs(UUT.InputRange.LRV) > Math.Abs(UUT.InputRange.URV) ? UUT.InputRange.LRV : UUT.InputRange.URV;
            int integerBit = TextConverter.Integerbits(Math.Abs(axisMax)) + UUT.InputRange.Decimals;
            System.Drawing.Graphics go = CreateGraphics();
            // The label is formatted with the range decimals; the Graphics object is disposed
            // right after measuring.
            System.Drawing.SizeF size = go.MeasureString(TextConverter.Format(axisMax, integerBit, UUT.InputRange.Decimals).Trim(), switchChart.Font);

            // Left padding is the measured label width plus 10 pixels, so Y labels fit.
            switchChart.Padding = new Components.Padding((int)(size.Width + 10), 30, 30, 25);
            go.Dispose();
            switchChart.Clear();
            switchChart.BackColor = Resources.ThemesManager.Theme.SwitchChartBackClr;
            switchChart.ForeColor = Resources.ThemesManager.Theme.SwitchChartForeClr;
            switchChart.AxisX.OffsetValueLower = 0;
            // No upper offset limit while scrolling; StopAutoTest freezes it at the current
            // offset.
            switchChart.AxisX.OffsetValeUpper = double.MaxValue;
            switchChart.AxisX.IsScroll = true;
            switchChart.AxisX.Initialize(0, 90, 5);
            switchChart.AxisX.CoorFormat = Components.CoordinateFormat.TimeSpan;

            // The Y axis starts at the instrument range; the status handler later replaces these
            // extremes with action values.
            _chartAxisYmin = UUT.InputRange.LRV;
            _chartAxisYmax = UUT.InputRange.URV;

            switchChart.AxisY.Title = UUT.InputRange.UnitName;
            switchChart.AxisY.OffsetValueLower = 0;
            switchChart.AxisY.Decimals = 2;
            switchChart.AxisY.Initialize(_chartAxisYmin, _chartAxisYmax, 5);

            switchChart.SplitAreaScale = 0.2;
            switchChart.GridPenClr = Resources.ThemesManager.Theme.SwitchChartGridClr;
            switchChart.BorderPenClr = Resources.ThemesManager.Theme.SwitchChartBorderClr;


        }

        /// <summary>
        /// The table layout is row 0 for the setpoint, row 1 for the headings, then one row per
        /// repeat. Other methods rely on this when they address rows as 2 + index.
        /// </summary>
        private void InitialDataTable()
        {
            // A TemperatureInstrument must be a TemperatureSwitch here; otherwise the as-cast
            // yields null and the property read throws. If UUT matches neither branch, _setValue
            // stays null and the setpoint row below throws.
            if (UUT is TemperatureInstrument)
            {
                _setValue = (UUT as TemperatureSwitch).SetPoint;
                _switchActionType = (UUT as TemperatureSwitch).SetActionType;
            }
            else if (UUT is LoopInstrument)
            {
                _setValue = (UUT as LimitSwitch).SetPoint;
                _switchActionType = (UUT as LimitSwitch).SetActionType;
            }

            // When TestInfo is absent, _repeats keeps its current value.
            if (UUT.TestInfo != null) _repeats = UUT.TestInfo.ProcessSetting.Repeats;

            switchDataTable = new ucTable();
            switchDataTable.Location = new System.Drawing.Point(0, 310);
            switchDataTable.Size = new System.Drawing.Size(480, 270);
            switchDataTable.Parent = pnlGraph;

            switchDataTable.PaddingTop = 0;
            switchDataTable.ColumnHeadHeight = 0;
            switchDataTable.IsForwardingClickToParent = false;
            switchDataTable.AddColumn(string.Empty, 160);
            switchDataTable.AddColumn(string.Empty, 160);
            switchDataTable.AddColumn(string.Empty, 160);

            string unitName = UUT.InputRange.UnitName;

            // The setpoint value is placed in column 1 and merged with column 2.
            var row = switchDataTable.AddRow(50, StringsManager.GetString("Setpoint") + "\n" + unitName,
                _setValue.ToString() + "\n" + unitName, string.Empty);

            switchDataTable.MergeCells(row[1], 1, 2);

            switchDataTable.AddRow(50, StringsManager.GetString("Task_Repeat"),
                StringsManager.GetString("Switch_ActionPoint") + "\n" + unitName,
                StringsManager.GetString("Switch_ResetPoint") + "\n" + unitName);

            // Only the repeat numbers are written; switch values are filled in during the test.
            for (int i = 0; i < _repeats; i++)
            {
                switchDataTable.AddRow(40, (i + 1).ToString());
            }
        }

        /// <summary>
        /// With true, each handler is removed before it is added, so repeated calls leave a single
        /// subscription, since removing an absent handler has no effect. With false, the three
        /// subscriptions are removed; UnRegisterEvents uses this.
        /// </summary>
        private void InitializeEvents(bool initial)
        {
            if (initial)
            {
                _inputCH.OnPVTextChanged -= _inputCH_OnPVTextChanged;
                _outputCH.OnSwitchStatusChanged -= _outputCH_OnSwitchStatusChanged;
                VALBERA.Module.Temperature.Temperature.Entity.OnSChannelOutputTypeChanged += TemperatureSwitchTestForm_OnSChannelOutputTypeChanged;
                _inputCH.OnPVTextChanged += _inputCH_OnPVTextChanged;
                _outputCH.OnSwitchStatusChanged += _outputCH_OnSwitchStatusChanged;

            }
            else
            {
                VALBERA.Module.Temperature.Temperature.Entity.OnSChannelOutputTypeChanged -= TemperatureSwitchTestForm_OnSChannelOutputTypeChanged;
                _inputCH.OnPVTextChanged -= _inputCH_OnPVTextChanged;
                _outputCH.OnSwitchStatusChanged -= _outputCH_OnSwitchStatusChanged;
            }
        }

        /// <summary>
        /// Runs on the channel's thread. UpdatePV is marshalled to the form through
        /// UIHelper.UIThread, which is also given a delegate that unsubscribes this handler.
        /// </summary>
        private void _inputCH_OnPVTextChanged(TestChannel testCh, string pvText, TValue pv)
        {
            UIHelper.UIThread(this, UpdatePV, () =>
                {
                    _inputCH.OnPVTextChanged -= _inputCH_OnPVTextChanged;
                });

            void UpdatePV()
            {
                // PV is ignored outside Testing, so nothing is plotted while Ready or Paused.
                if (RunningInfo.RunningState != RunningState.Testing) return;

                //停止自动爬坡
                //1、信号超过仪表量程上限值，第一个动作值开始算起  
                float sss = 0;
                // The no-action check depends on the sign of URV. With URV above zero, the test
                // stops when PV reaches URV; otherwise it stops when PV falls to LRV. In both
                // cases this applies only while _currentTestIndex is still 0, before the first
                // open/close pair completes.
                if (UUT.InputRange.URV > sss)
                {
                    if (_currentTestIndex == 0 && (double)pv >= UUT.InputRange.URV)
                    {
                        StopAutoTest();
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NoActionPoint"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    if (_currentTestIndex == 0 && (double)pv <= UUT.InputRange.LRV)
                    {
                        StopAutoTest();
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NoActionPoint"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }



                //X坐标轴  
                var pointValue = (Native.GetTickCount() - _startTick) * 0.001;
                // Adds the current PV at the elapsed time in seconds.
                switchChart.AddPoint("Test" + "", Resources.ThemesManager.Theme.SwitchChartLineClr, 2, new Components.DataPoint(pointValue, (double)_inputCH.PV));

                // Within the 30-minute limit the handler carries on; past it the test stops and
                // the next-round check is skipped.
                if ((TimeSpan.FromMilliseconds(Native.GetTickCount() - _startTick).TotalMinutes < _totalTestTimeLimit))
                {
                    if (_eachOpenValues.Count >= 1 && _eachCloseValues.Count >= 1) AdjustAxis();
                }
                else
                {
                    StopAutoTest();
                    return;
                }

                // Between rounds the next round waits until PV comes back near zero. Each sample
                // within ±1% of span around 0 counts: a span of 200 accepts PV in [-2, 2). Samples
                // need not be consecutive, and the counter resets only when it reaches
                // _eachTestActionCount.
                if (!_switchTestRunning)
                {
                    var vector = 0;
                    var interval = UUT.InputRange.Span * 0.01;
                    if ((double)_inputCH.PV >= vector - interval && (double)_inputCH.PV < vector + interval)
                    {
                        _switchTestRunningSatifyCount++;
                        if (_switchTestRunningSatifyCount >= _eachTestActionCount)
                        {
                            _switchTestRunningSatifyCount = 0;
                            // Checked again under the lock because another caller may start a
                            // round between the first check and the lock.
                            lock (_switchTestRunningLocker)
                            {
                                if (!_switchTestRunning)
                                {
                                    _switchTestRunning = true;
                                    StartSwitchTest();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records a switch action value. Like the PV handler, it is marshalled to the UI thread
        /// and is given a delegate that unsubscribes it.
        /// </summary>
        private void _outputCH_OnSwitchStatusChanged(TestChannel testCh, SwitchStatus status, SwitchAction action)
        {
            UIHelper.UIThread(this, UpdateStatus, () =>
                {
                    _outputCH.OnSwitchStatusChanged -= _outputCH_OnSwitchStatusChanged;
                });

            void UpdateStatus()
            {
                // Actions are recorded only in Testing and only while a round is active.
                if (RunningInfo.RunningState != RunningState.Testing) return;
                if (_swTestState == SWTestState.Start)
                {

                    // Once a round already holds _eachTestActionCount opens and closes, further
                    // actions in that round are dropped.
                    if (_eachOpenValues.Count >= _eachTestActionCount && _eachCloseValues.Count >= _eachTestActionCount) return;
                    //Y 坐标最大最小值
                    if ((_closeValues.Count == 0 && _openValues.Count == 0) && (_eachOpenValues.Count == 0 && _eachCloseValues.Count == 0))
                        _chartAxisYmax = _chartAxisYmin = (double)action.Value;
                    else
                    {
                        // The first action of the whole test sets both Y extremes to its value;
                        // later actions only widen them.
                        if ((double)action.Value > _chartAxisYmax)
                            _chartAxisYmax = (double)action.Value;
                        if ((double)action.Value < _chartAxisYmin)
                            _chartAxisYmin = (double)action.Value;
                    }

                    //X坐标轴  
                    var pointValue = (Native.GetTickCount() - _startTick) * 0.001;
                    // The square marker is coloured by contact state, open or closed.
                    switchChart.AddMarker("Test" + "", pointValue, (double)action.Value, Components.MarkerStyle.Square,
                        status == SwitchStatus.Open ? Resources.ThemesManager.Theme.SwitchChartOpenedClr : Resources.ThemesManager.Theme.SwitchChartClosedClr);

                    if (status == SwitchStatus.Open)
                    {
                        _eachOpenValues.Add(action.Value);
                    }
                    else
                    {
                        _eachCloseValues.Add(action.Value);
                    }

                    // With Switching, opens go to the action-point column (1) and closes to the
                    // reset-point column (2); any other action type swaps them. For example, a
                    // close at 80.2 on row 2 + index lands in column 2 for Switching.
                    if (_switchActionType == SwitchSetActionType.Switching)
                        switchDataTable.SetCellText(2 + _currentTestIndex, status == SwitchStatus.Open ? 1 : 2, action.Value.ToString(), TableCell.DefaultForeColor);
                    else
                        switchDataTable.SetCellText(2 + _currentTestIndex, status == SwitchStatus.Open ? 2 : 1, action.Value.ToString(), TableCell.DefaultForeColor);

                    // After each matched open/close pair the index moves on, so the next pair is
                    // written to the next row.
                    if (_eachOpenValues.Count == _eachCloseValues.Count)
                    {
                        _currentTestIndex++;
                    }

                    //符合精度判定条件则停止此轮测试
                    if (_swTestState == SWTestState.Start && FitCondition())
                    {
                        // The round ends early once three recent values agree within
                        // _condicationValue, checked before the count limit.
                        StopSwitchTest();
                    }
                    //满足次数动作停止测试
                    else if (_eachOpenValues.Count >= _eachTestActionCount && _eachCloseValues.Count >= _eachTestActionCount)
                    {
                        StopSwitchTest();
                    }
                }
            }
        }

        private void tic(SwitchStatus status, SwitchAction action)
        {
        }
        /// <summary>
        /// Reacts to the slope output reporting its state and updates F3 directly, without going
        /// through SlopeState.
        /// </summary>
        private void TemperatureSwitchTestForm_OnSChannelOutputTypeChanged(VALBERA.Module.Temperature.Temperature entity, OutputType type)
        {
            UIHelper.UIThread(this, UpdateState, () =>
            {
                VALBERA.Module.Temperature.Temperature.Entity.OnSChannelOutputTypeChanged -= TemperatureSwitchTestForm_OnSChannelOutputTypeChanged;
            });

            void UpdateState()
            {

                #region //设置Stop按钮的状态...
                // Only matters while a test is running or paused.
                if (RunningInfo.RunningState == RunningState.Testing || RunningInfo.RunningState == RunningState.Paused)
                {
                    switch (type)
                    {
                        case OutputType.TestFinish:
                            // If there is no auto-test method, or it is still at its first repeat
                            // and first point, the finish ends the whole test.
                            if (SlopeOutPutManager.AutoTestMethod == null || (SlopeOutPutManager.AutoTestMethod.RepeatIndex == 0 && SlopeOutPutManager.AutoTestMethod.RunningPointsIndex == 0))
                            {
                                StopAutoTest();
                            }
                            else
                            {
                                // Otherwise F3 offers Continue.
                                btnF3.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Run;
                                btnF3.Tag = new EventHandler(ContinueAutoTest);
                            }
                            break;

                        case OutputType.TestRunning:
                            btnF3.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Stop;
                            btnF3.Tag = new EventHandler(PauseAutoTest);
                            break;
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Detaches the channel events before the base class handles closing.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            _inputCH.UnRegisterEvents();
            _outputCH.UnRegisterEvents();

            base.OnClosing(e);
        }

        #region // Operations

        /// <summary>
        /// Applies the button layout and runs the slope pause and continue work for each state,
        /// marshalled to the UI thread.
        /// </summary>
        private void RunningInfo_OnRunningStateChanged(RunningState state)
        {
            UIHelper.UIThreadSafe(this, UpdateState);

            void UpdateState()
            {
                // F2 and F4 are hidden first in every state.
                btnF4.Visible = btnF2.Visible = false;
                switch (state)
                {
                    case RunningState.Ready:
                        {
                            // Ready shows only the channel controls, with a full-width Run button
                            // and a Zero button when either channel supports zeroing.
                            btnF1.Visible = btnF2.Visible = btnF3.Visible = btnF4.Visible = false;
                            pnlGraph.Visible = true;
                            switchDataTable.Visible = false;
                            switchChart.Visible = false;
                            connectionGraph.Visible = false;

                            inputChControl.Visible = outputChControl.Visible = true;

                            btnF3.Size = BtnSize1;
                            btnF3.Location = new System.Drawing.Point(0, 740);

                            if (_inputCH.ZeroEnable || _outputCH.ZeroEnable)
                            {
                                btnF1.Visible = true;
                                btnF1.Size = BtnSize2;
                                btnF1.Location = new System.Drawing.Point(0, 740);
                                btnF1.Image = Resources.ImagesManager.BottomWhiteButton.Zero;
                                btnF1.Tag = new EventHandler(ZeroMenu);
                            }


                            btnF3.Visible = true;
                            btnF3.Image = Resources.ImagesManager.BottomWhiteButton.Run;
                            btnF3.Tag = new EventHandler(StartTest);

                            break;
                        }
                    case RunningState.Testing:

                        //检查是否需要启动测试;
                        if (_swTestState == SWTestState.Start || SlopeState == (int)OutputStatus.PAUSED)
                        {
                            //Slope State 
                            if (SlopeState == (int)OutputStatus.PAUSED)
                            {
                                // Resuming from pause restarts the slope. On failure the state is
                                // set back to Paused, and the break skips the Testing layout
                                // below.
                                if (!SlopeOutPutManager.ContinueSlope())
                                {
                                    Sound.Error();
                                    RunningInfo.RunningState = RunningState.Paused;
                                    break;
                                }
                                else
                                {
                                    SlopeState = (int)OutputStatus.RUNNING;
                                }
                            }
                        }

                        #region //切换测试模式
                        // The Testing layout shows the live chart, with F1 to switch views and F3
                        // to pause.
                        switchDataTable.Visible = false;
                        switchChart.Visible = true;
                        connectionGraph.Visible = false;

                        btnF4.Size = btnF2.Size = btnF1.Size = btnF3.Size = BtnSize2;
                        btnF1.Location = new System.Drawing.Point(0, 740);
                        btnF3.Location = new System.Drawing.Point(240, 740);

                        btnF1.Visible = true;
                        btnF1.Image = Resources.ImagesManager.File.Table;
                        btnF1.Tag = new EventHandler(ChangeView);

                        btnF3.Visible = true;
                        btnF3.Image = Resources.ImagesManager.BottomWhiteButton.Stop;
                        btnF3.Tag = new EventHandler(PauseAutoTest);
                        #endregion

                        break;
                    case RunningState.Paused:
                        {
                            //暂停方法
                            if (SlopeState == (int)OutputStatus.RUNNING)
                            {
                                // On a pause request a running slope is paused. If that fails, the
                                // state reverts to Testing, which re-enters this handler;
                                // SlopeState is still RUNNING then, so only the layout is rebuilt.
                                if (!SlopeOutPutManager.PauseSlope())
                                {
                                    Sound.Error();
                                    RunningInfo.RunningState = RunningState.Testing;

                                    break;
                                }
                                else
                                {
                                    SlopeState = (int)OutputStatus.PAUSED;
                                }
                            }
                            break;
                        }
                    case RunningState.Finish:
                        {
                            // Finish stops the input source if it can auto-source and resets the
                            // channel.
                            if (_inputCH.IsCanAutoSource) _inputCH.StopSource();
                            _inputCH.Reset();

                            // Results are shown only if any open or close value was kept. A test
                            // without a complete round goes straight back to Ready.
                            int max = _openValues.Count <= _closeValues.Count ? _closeValues.Count : _openValues.Count;
                            if (max > 0)
                            {
                                InitialReusltView();

                                pnlResultGeneral.Visible = true;
                                pnlResultData.Visible = true;
                                pnlResultGraph.Visible = false;
                                pnlGraph.Visible = false;

                                btnF1.Size = btnF3.Size = BtnSize2;

                                btnF1.Visible = true;
                                btnF1.Image = Resources.ImagesManager.BottomWhiteButton.Reset;
                                btnF1.Tag = new EventHandler(Restart);

                                btnF3.Visible = true;
                                btnF3.Location = new System.Drawing.Point(240, 740);
                                btnF3.Image = Resources.ImagesManager.BottomWhiteButton.Save;
                                btnF3.Tag = new EventHandler(SaveResult);

                            }
                            else
                                //直接关闭
                                RunningInfo.RunningState = RunningState.Ready;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Reuses one menu and enables entries only for channels that support zeroing.
        /// </summary>
        protected void ZeroMenu(object sender, EventArgs e)
        {
            if (zeroMenu == null) zeroMenu = new Components.ucZeroMenu();

            zeroMenu.InputZeroEnable = zeroMenu.OutputZeroEnable = false;
            if (_inputCH.ZeroEnable)
            {
                zeroMenu.InputZeroEnable = true;
                zeroMenu.InputZeroItem.ClickedHandler = InputZeroClick;
            }

            if (_outputCH.ZeroEnable)
            {
                zeroMenu.OutputZeroEnable = true;
                zeroMenu.OutputZeroItem.ClickedHandler = OutputZeroClick;
            }

            zeroMenu.InitialMenuItems();
            zeroMenu.Show(btnF2, MenuPopupDirection.TopRight);
        }

        private void InputZeroClick(object sender, EventArgs e)
        {
            Zero(_inputCH);
        }

        private void OutputZeroClick(object sender, EventArgs e)
        {
            Zero(_outputCH);
        }

        #region //5>> Auto Test Methods
        /// <summary>
        /// Sends the input to the slope range LRV before starting the auto test.
        /// </summary>
        protected virtual void StartTest(object sender, EventArgs e)
        {
            _inputCH.StartOutput(_Range.LRV);
            StartAutoTest(sender, e);
        }

        /// <summary>
        /// If the pre-test check fails, only a message is shown and the state does not change.
        /// </summary>
        private void StartAutoTest(object sender, EventArgs e)
        {
            if (!PreTestOperation(_inputCH, out var msg))
            {
                GlobalPopupManager.ShowMessagePopup(msg, StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Error, 5000);
            }
            else
            {
                // Clears the chart and every value list, and allows the first round to start.
                switchChart.Clear();
                _switchTestRunning = false;

                _openValues.Clear();
                _closeValues.Clear();

                _eachOpenValues.Clear();
                _eachCloseValues.Clear();

                // Range bounds are converted to Celsius for temperature switches.
                _rangelow = (float)UUT.InputRange.LRV;
                _rangeup = (float)UUT.InputRange.URV;
                if (UUT is TemperatureSwitch)
                {
                    _rangelow = (float)Units.Convert(UUT.InputRange.LRV, UUT.InputRange.Unit, TemperatureUnit.C);
                    _rangeup = (float)Units.Convert(UUT.InputRange.URV, UUT.InputRange.Unit, TemperatureUnit.C);
                }
                _maxRate = (_rangeup - _rangelow) * 0.1f;

                // Uses the first error entry's tolerance to set the agreement threshold.
                _condicationValue = (double)(UUT.TError.Errors[0].Tolerace.GetTolerange() * (TValue)0.01 * (TValue)UUT.InputRange.Span / (TValue)5d);

                // Reset to -1 so that StartSwitchTest below makes the first round index 0.
                _currentTestIndex = -1;
                _startTick = Native.GetTickCount();

                // If the slope parameters are rejected, the test beeps and stays in its current
                // state.
                if (!SlopeOutPutManager.SetSlopeParams(SlopeConfig))
                {
                    Sound.Error();
                }
                else
                {
                    // The order matters: the button switches to Pause, the round starts, and then
                    // the Testing state triggers the chart layout.
                    SlopeState = (int)OutputStatus.RUNNING;
                    StartSwitchTest();

                    RunningInfo.RunningState = RunningState.Testing;
                }
            }
        }

        /// <summary>
        /// Ends the whole test. The lock keeps concurrent callers from running the stop sequence at
        /// the same time.
        /// </summary>
        private void StopAutoTest()
        {
            lock (_switchAutoStopLocker)
            {
                int i = 0;
                // Tries up to three times to stop the slope; the steps after the loop run whether
                // or not a try succeeded.
                for (i = 0; i < 3; i++)
                {
                    if (_inputCH.StopSlope())
                    {
                        break;
                    }

                    //fault handler 
                    if (i == 3)
                    {
                        Sound.Error();
                        System.Threading.Thread.Sleep(200);
                    }
                }
                // Puts F3 back to Run with StartTest.
                SlopeState = (int)OutputStatus.TO_BE_START;
                // Freezes the X axis scroll at its current offset.
                switchChart.AxisX.OffsetValeUpper = switchChart.AxisX.OffsetValue;
                _swTestState = SWTestState.Stop;
                // Setting Finish triggers the result view, or a return to Ready when no values
                // were kept.
                RunningInfo.RunningState = RunningState.Finish;
            }
        }

        object _switchAutoStopLocker = new object();

        private void targetDelayArrivedTick(IOutputable output, bool arrived)
        {
            //Test start

            lock (_switchTestRunningLocker)
            {
                if (!_switchTestRunning)
                {
                    _switchTestRunning = true;
                    StartSwitchTest();
                }
            }
        }

        /// <summary>
        /// True from the start of a round until StopSwitchTest clears it before a further round.
        /// While it is true, the PV handler does not start a new round.
        /// </summary>
        bool _switchTestRunning = false;
        /// <summary>
        /// Lock object guarding the check and set of _switchTestRunning.
        /// </summary>
        object _switchTestRunningLocker = new object();
        /// <summary>
        /// Counts near-zero PV samples seen while waiting to start the next round.
        /// </summary>
        int _switchTestRunningSatifyCount = 0;

        /// <summary>
        /// Starts a round: it clears the per-round values, marks the round active and advances the
        /// index.
        /// </summary>
        private void StartSwitchTest()
        {
            _eachOpenValues.Clear();
            _eachCloseValues.Clear();

            _swTestState = SWTestState.Start;
            _currentTestIndex++;
            _switchTestRunning = true;

            // Blanks every value cell in the live table at the start of each round.
            UIHelper.UIThreadSafe(this, () =>
            {
                for (int i = 0; i < _repeats; i++)
                {
                    switchDataTable.SetCellText(2 + i, 1, "", TableCell.DefaultForeColor);
                    switchDataTable.SetCellText(2 + i, 2, "", TableCell.DefaultForeColor);
                }
            });

            // From the second round on, a dashed split line separates the rounds on the chart.
            if (_currentTestIndex > 0) UIHelper.UIThreadSafe(this,
                () => { switchChart.AddSplitLine("dashline", double.NaN, Resources.ThemesManager.Theme.SwitchChatSplitLineClr); });
        }

        /// <summary>
        /// Ends a round: it keeps the round's values, then either finishes the test or waits for
        /// the next round.
        /// </summary>
        private void StopSwitchTest()
        {
            _swTestState = SWTestState.Stop;

            // A round with only opens or only closes adds nothing to the totals.
            if (_eachOpenValues.Count > 0 && _eachCloseValues.Count > 0)
            {
                _openValues.AddRange(_eachOpenValues);
                _closeValues.AddRange(_eachCloseValues);
            }

            // The last round ends the test. With _repeats 3 this happens when the index is 2 or
            // more.
            if (_currentTestIndex >= _repeats - 1)
            {
                StopAutoTest();
            }
            else
            {
                // Clearing the flag lets the PV handler start the next round once PV is back near
                // zero.
                _switchTestRunning = false;
                UIHelper.UIThreadSafe(this,
                    () =>
                    {
                        switchChart.AddSplitLine("dashline", double.NaN, Resources.ThemesManager.Theme.SwitchChatSplitLineClr);
                    });
            }
        }

        /// <summary>
        /// Only changes the state; the slope pause itself happens in
        /// RunningInfo_OnRunningStateChanged.
        /// </summary>
        protected virtual void PauseAutoTest(object sender, EventArgs e)
        {
            RunningInfo.RunningState = RunningState.Paused;
        }

        protected virtual void ContinueAutoTest(object sender, EventArgs e)
        {
            RunningInfo.RunningState = RunningState.Testing;
        }

        /// <summary>
        /// Returns true when the last three values of the checked list differ pairwise by at most
        /// _condicationValue. With a threshold of 0.4, 50.1, 50.3, 50.2 passes (differences 0.2 and
        /// 0.1), while 50.1, 50.6, 50.5 fails.
        /// </summary>
        private bool FitCondition()
        {
            // Resetting checks close values; every other action type checks open values.
            var list = _switchActionType == SwitchSetActionType.Resetting ? _eachCloseValues : _eachOpenValues;
            if (list.Count >= 3)
            {
                // Compares only the three most recent values; fewer than three returns false.
                var lastIndex = list.Count - 3;
                var firstDiff = Math.Abs((float)(list[lastIndex] - list[lastIndex + 1]));
                if (firstDiff > _condicationValue) return false;

                var secondDiff = Math.Abs((float)(list[lastIndex + 1] - list[lastIndex + 2]));
                if (secondDiff > _condicationValue) return false;

                return true;
            }

            return false;
        }

        private void AdjustAxis()
        {
        }
        #endregion
        #endregion
        #endregion

        #region //4>> Operation
        private void StartManualTest(object sender, EventArgs e)
        {
            _openValues.Clear();
            _closeValues.Clear();

            RunningInfo.RunningState = RunningState.ManualTesting;
        }
        #region //5>> Manual Test Methods
        protected virtual void PauseManualTest(object sender, EventArgs e)
        {
            RunningInfo.RunningState = RunningState.ManualPaused;
        }

        protected virtual void ContinueManualTest(object sender, EventArgs e)
        {
            RunningInfo.RunningState = RunningState.ManualTesting;
        }
        #endregion

        private void StopTest(object sender, EventArgs e)
        {
            if (RunningInfo.RunningState == RunningState.Testing)
                StopAutoTest();
            else if (RunningInfo.RunningState == RunningState.ManualTesting)
                RunningInfo.RunningState = RunningState.Finish;
        }


        /// <summary>
        /// Builds the finished view: a summary table in pnlResultGeneral and a per-repeat value
        /// table in pnlResultData.
        /// </summary>
        private void InitialReusltView()
        {
            // Must run first, so RunningInfo's contact result lists hold this test's values before
            // they are read.
            ConvertToRunningResult();

            ucTable reusltTable = new ucTable();
            reusltTable.Size = new System.Drawing.Size(480, 200);
            reusltTable.Location = new System.Drawing.Point(0, 0);
            reusltTable.Parent = pnlResultGeneral;

            reusltTable.PaddingTop = 0;
            reusltTable.ColumnHeadHeight = 0;
            reusltTable.ColumnHeadAlwaysVisible = false;
            reusltTable.AddColumn(string.Empty, 120);
            reusltTable.AddColumn(string.Empty, 120);
            reusltTable.AddColumn(string.Empty, 120);
            reusltTable.AddColumn(string.Empty, 120);

            var lists = RunningInfo.ConvertToContactResultPointLists();
            string unitName = UUT.InputRange.UnitName;

            // Only the first list supplies the setpoint and averages; max is the longest list, at
            // least 1.
            var setpoint = lists[0].GetSetpointValue();
            int max = 1;
            foreach (var item in lists) if (max < item.Count) max = item.Count;


            // Any UUT that is not a TemperatureSwitch is read as a LimitSwitch.
            var _DeadbandMin = UUT is TemperatureSwitch ? (UUT as TemperatureSwitch).DeadbandMin : (UUT as LimitSwitch).DeadbandMin;
            var _DeadbandMax = UUT is TemperatureSwitch ? (UUT as TemperatureSwitch).DeadbandMax : (UUT as LimitSwitch).DeadbandMax;
            double avg = 0;
            // With Switching, the on average is taken from closes and the off average from opens;
            // otherwise the other way round. The avg out value is overwritten by the second call,
            // so repeatability uses the off-side average.
            var onAvg = lists[0].GetSwitchingValueAvg(_switchActionType == SwitchSetActionType.Switching ?
                SwitchStatus.Close : SwitchStatus.Open, out avg);
            var offAvg = lists[0].GetSwitchingValueAvg(_switchActionType == SwitchSetActionType.Switching ?
                SwitchStatus.Open : SwitchStatus.Close, out avg);

            // Setpoint deviation is measured from the off-side average.
            var error = TErrorCalculation.CalculateSwitchSetPointDiviationError(UUT, setpoint, offAvg);
            // Stays null with a single repeat, and the repeatability cell is then left empty.
            ErrorResult errorRepeat = null;
            if (max > 1)
                errorRepeat = TErrorCalculation.CalculateSwitchRepeatability(UUT, setpoint, avg);

            //差值
            var differentialGap = new SelreFen.Application.Core.TValue((double)Math.Abs((float)(onAvg - offAvg)), offAvg.Decimals);
            //差值误差
            var differentialGapError = 0d;
            // The gap error is the distance outside the deadband, and 0 inside it. With a deadband
            // of 2 to 5, a gap of 1.5 gives 0.5, a gap of 6 gives 1, and a gap of 3 gives 0.
            if (differentialGap < _DeadbandMin) differentialGapError = Math.Abs((float)(_DeadbandMin - differentialGap));
            else if (differentialGap > _DeadbandMax) differentialGapError = Math.Abs((float)(differentialGap - _DeadbandMax));

            // Pass or fail depends only on the setpoint deviation.
            _isPassed = !error.IsOver;
            var decimals = error.RealError.Decimals;

            // Values that exceed their limits are shown in the alarm colour; gap values are
            // formatted with the deviation's decimals.
            TableRow row = reusltTable.AddRow(50, StringsManager.GetString("Tolerance"), "", StringsManager.GetString("Accuracy_Grade"), "");
            reusltTable.MergeCells(row[1], 1, 3);
            reusltTable.SetCellText(row.Number, 1, error.ToleranceText);
            row = reusltTable.AddRow(50, StringsManager.GetString("SetPointDeviation"), "", StringsManager.GetString("Repeatability"), "");
            reusltTable.SetCellText(row.Number, 1, error.RealErrorText, error.IsOver ? Resources.ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            reusltTable.SetCellText(row.Number, 3, errorRepeat == null ? string.Empty : errorRepeat.RealErrorText, (errorRepeat != null && errorRepeat.IsOver) ? Resources.ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            row = reusltTable.AddRow(50, StringsManager.GetString("DifferentialGap"), "", StringsManager.GetString("DifferentialGapError"), "");
            reusltTable.SetCellText(row.Number, 1, TextConverter.Format((float)differentialGap, decimals, false), differentialGapError > 0 ? Resources.ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            reusltTable.SetCellText(row.Number, 3, TextConverter.Format(differentialGapError, decimals, false), differentialGapError > 0 ? Resources.ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);



            ucTable chartTable = new ucTable();
            chartTable.Location = new System.Drawing.Point(0, 0);
            chartTable.Size = new System.Drawing.Size(480, 270);
            chartTable.Parent = pnlResultData;

            chartTable.PaddingTop = 0;
            chartTable.ColumnHeadHeight = 0;
            chartTable.ColumnHeadAlwaysVisible = false;
            chartTable.AddColumn(string.Empty, 160);
            chartTable.AddColumn(string.Empty, 160);
            chartTable.AddColumn(string.Empty, 160);

            var row2 = chartTable.AddRow(60, StringsManager.GetString("Setpoint"), String.Format("{0} {1}", setpoint.ToString(), unitName));
            chartTable.MergeCells(row2[1], 1, 2);
            chartTable.AddRow(60, StringsManager.GetString("Task_Repeat"),
                StringsManager.GetString("Switch_ActionPoint") + "\n" + unitName,
                StringsManager.GetString("Switch_ResetPoint") + "\n" + unitName);

            // Records the row number of the first repeat row so values can be placed relative to
            // it.
            int beginRowNumber = 0;
            for (int i = 0; i < max; i++)
            {
                TableRow r = chartTable.AddRow(50, (i + 1).ToString());
                if (i == 0) beginRowNumber = r.Number;
            }

            // Each result list takes two columns starting at 1. With Resetting, closes go in the
            // first of the pair and opens in the second; otherwise it is reversed.
            int begin = 1;
            foreach (var item in lists)
            {
                for (int i = 0; i < max; i++)
                {
                    var closePoint = item[i, SwitchStatus.Close];
                    if (closePoint != null)
                        chartTable.SetCellText(beginRowNumber + i,
                         _switchActionType == SwitchSetActionType.Resetting ? begin : begin + 1,
                         closePoint.ActionValue.ToString());

                    var openPoint = item[i, SwitchStatus.Open];
                    if (openPoint != null)
                        chartTable.SetCellText(beginRowNumber + i,
                            _switchActionType == SwitchSetActionType.Resetting ? begin + 1 : begin,
                            openPoint.ActionValue.ToString());
                }
                begin += 2;
            }
        }

        /// <summary>
        /// Copies the collected open and close values into RunningInfo's first contact result list,
        /// using the first running point as the template for every entry.
        /// </summary>
        private void ConvertToRunningResult()
        {
            var pt = RunningInfo.RunningPointList[0][0] as TContactRunningPoint;
            if (RunningInfo.ContactRunningResultPointListArray[0] == null)
                RunningInfo.ContactRunningResultPointListArray[0] = new TContactRunningResultPointList();
            // The list is created if missing and cleared, so only this test's values remain.
            RunningInfo.ContactRunningResultPointListArray[0].Clear();
            // item is the larger of the two counts. At most _repeats entries are written for each
            // state, and missing indices are skipped: 4 opens, 3 closes and _repeats 3 give three
            // of each.
            int item = _openValues.Count <= _closeValues.Count ? _closeValues.Count : _openValues.Count;
            if (item > 0)
            {
                int max = 0;
                if (_repeats >= item)
                {
                    max = item;
                    for (int i = 0; i < max; i++)
                    {
                        if (_openValues.Count - 1 >= i)
                        {
                            // The template's RepeatIndex is set before each result point is built
                            // from it.
                            pt.RepeatIndex = i;
                            RunningInfo.ContactRunningResultPointListArray[0][i, SwitchStatus.Open] = new TContactRunningResultPoint(pt,
                                SwitchStatus.Open, _openValues[i]);
                        }
                        if (_closeValues.Count - 1 >= i)
                        {
                            pt.RepeatIndex = i;
                            RunningInfo.ContactRunningResultPointListArray[0][i, SwitchStatus.Close] = new TContactRunningResultPoint(pt,
                                SwitchStatus.Close, _closeValues[i]);
                        }
                    }
                }
                else//>repeats 用repeat次数来显示
                {
                    max = _repeats;
                    for (int i = 0; i < max; i++)
                    {
                        if (i < _openValues.Count)
                        {
                            pt.RepeatIndex = i;
                            RunningInfo.ContactRunningResultPointListArray[0][i, SwitchStatus.Open] = new TContactRunningResultPoint(pt,
                                SwitchStatus.Open, _openValues[i]);
                        }
                        if (i < _closeValues.Count)
                        {
                            pt.RepeatIndex = i;
                            RunningInfo.ContactRunningResultPointListArray[0][i, SwitchStatus.Close] = new TContactRunningResultPoint(pt,
                                SwitchStatus.Close, _closeValues[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the result panels, rebuilds the chart and live table from scratch, then returns
        /// to Ready.
        /// </summary>
        private new void Restart(object sender, EventArgs e)
        {
            pnlResultGeneral.Controls.Clear();
            pnlResultData.Controls.Clear();
            pnlResultGraph.Controls.Clear();

            InitialSwitchChart();

            // The old table is detached and disposed before InitialDataTable creates a new one.
            if (switchDataTable != null)
            {
                switchDataTable.RemoveAllRows();
                switchDataTable.Visible = false;//可能是内存回收问题.放一段时间就不正确显示
                switchDataTable.Parent = null;
                switchDataTable.Dispose();
                switchDataTable = null;
            }

            InitialDataTable();

            RunningInfo.RunningState = RunningState.Ready;
        }

        /// <summary>
        /// Resets the input, then shows the save dialog with the pass flag. Setting DialogResult to
        /// OK closes this modal form.
        /// </summary>
        private void SaveResult(object sender, EventArgs e)
        {
            _inputCH.Reset();
            var form = new SaveInfoForm(RunningInfo, _isPassed);
            if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            form.Dispose();
        }

        /// <summary>
        /// Toggles the F1 icon. In Finish it swaps the two result panels; otherwise it swaps the
        /// live table and the chart.
        /// </summary>
        private void ChangeView(object sender, EventArgs e)
        {
            btnF1.Image = btnF1.Image == Resources.ImagesManager.File.Table ?
                VALBERA.Resources.ImagesManager.File.Picture : VALBERA.Resources.ImagesManager.File.Table;

            if (RunningInfo.RunningState == RunningState.Finish)
            {
                pnlResultData.Visible = !pnlResultData.Visible;
                pnlResultGraph.Visible = !pnlResultGraph.Visible;
            }
            else
            {
                switchDataTable.Visible = !switchDataTable.Visible;
                switchChart.Visible = !switchChart.Visible;
            }

        }

        /// <summary>
        /// From Ready or Finish the form closes at once with Cancel. Otherwise the user must
        /// confirm leaving first.
        /// </summary>
        protected override void ExitTest(object sender, EventArgs e)
        {
            if (RunningInfo.RunningState == RunningState.Ready ||
                RunningInfo.RunningState == RunningState.Finish)
            {
                _inputCH.Reset();
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
            else
            {
                if (GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("Msg_AskToExitTest"),
                    StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Error) == System.Windows.Forms.DialogResult.Cancel) return;
                _inputCH.Reset();
                // A running or paused test is stopped into Finish, and the form stays open. In
                // other states, any sources are stopped and the form closes with Cancel.
                if (RunningInfo.RunningState == RunningState.Testing ||
                    RunningInfo.RunningState == RunningState.ManualTesting ||
                    RunningInfo.RunningState == RunningState.Paused ||
                    RunningInfo.RunningState == RunningState.ManualPaused)
                {
                    StopAutoTest();
                }
                else
                {
                    if (_inputCH.IsCanAutoSource || _inputCH.IsCanSource)
                        _inputCH.StopSource();
                    if (_outputCH.IsCanAutoSource || _outputCH.IsCanSource)
                        _outputCH.StopSource();

                    this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Removes the channel and temperature event subscriptions made by InitializeEvents(true).
        /// </summary>
        protected override void UnRegisterEvents()
        {
            InitializeEvents(false);
        }
        #endregion
    }
}
