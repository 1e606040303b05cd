/*
 * Runs an automatic test of a limit or temperature switch: a slope output drives the input channel
 * while the output channel reports each switch opening and closing, and the values where the
 * switch acts are recorded for each repeat. StartAutoTest configures the slope and opens the first
 * cycle through StartSwitchTest. _outputCH_OnSwitchStatusChanged stores each action value, fills
 * the live table and ends a cycle through StopSwitchTest, which either opens the next cycle or
 * calls StopAutoTest. _inputCH_OnPVTextChanged plots the readings, enforces the time limit and
 * starts a new cycle once the reading settles near zero. StopAutoTest merges the values and sets
 * RunningState.Finished; RunningInfo_OnRunningStateChanged then builds the result tables through
 * ConvertToRunningResult. Each state change rearranges the bottom buttons, and the channel event
 * handlers do their work through UIHelper.UIThread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;

using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.IO.Log;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.App.Task.TestForm.Channels;
using VALBERA.App.Task.TestForm.Components;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Instruments;
using SelreFen.OS;
using VALBERA.Module.Functions;
using VALBERA.Module.Output;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using DialogResult = System.Windows.Forms.DialogResult;

namespace VALBERA.App.Task.TestForm
{
    /// <summary>
    /// Live and result views share one form. Which panels and buttons show is decided only by the
    /// current RunningInfo.RunningState and by ChangeView toggles.
    /// </summary>
    public class LimitSwitchTestForm : TestsForm
    {
        #region ComponentInstances
        /// <summary>
        /// Created on first use in ZeroMenu and reused after that; it is disposed in OnClosing.
        /// </summary>
        private ucZeroMenu zeroMenu = null;
        /// <summary>
        /// 曲线图组件
        /// </summary>
        private ucSwitchChart switchChart = null;

        /// <summary>
        /// 表格组件
        /// </summary>
        private ucTable switchDataTable = null;

        #endregion

        /// <summary>
        /// Number of repeat rows in the live table and the number of cycles allowed before
        /// StopSwitchTest ends the whole test. It is read again from the UUT in InitialDataTable
        /// whenever the table is rebuilt.
        /// </summary>
        private int _repeats = 1;
        /// <summary>
        ///  Setpoint 值
        /// </summary>
        private TValue _setValue = null;
        /// <summary>
        /// 开关动作类型
        /// </summary>
        private SwitchSetActionType _switchActionType = SwitchSetActionType.LowLow;

        /// <summary>
        /// 创始时间
        /// </summary>
        private int _startTick = 0;

        /// <summary>
        /// 输入量程
        /// </summary>
        private float _rangelow;    //输入量程最小值，SG使用
        private float _rangeup;     //输入量程最大值，SG使用
        private float _maxRate;     //输入变换最大速率，SG使用
        /// <summary>
        /// 条件输出值（该值越小值越精确）
        /// </summary>
        private double _condicationValue = 0;
        /// <summary>
        /// 试验测试通道
        /// </summary>
        private TestChannel _inputCH = null;
        /// <summary>
        /// 开关测试通道
        /// </summary>
        private TestChannel _outputCH = null;
        /// <summary>
        /// 开关闭合值记录表
        /// </summary>
        private List<TValue> _openValues = new List<TValue>();
        /// <summary>
        /// 开关断开值记录表
        /// </summary>
        private List<TValue> _closeValues = new List<TValue>();

        /// <summary>
        /// 当研测试闭合值记录表
        /// </summary>
        private List<TValue> _eachOpenValues = new List<TValue>();
        /// <summary>
        /// 当前测试断开值记录表
        /// </summary>
        private List<TValue> _eachCloseValues = new List<TValue>();

        /// <summary>
        /// 当前测试项
        /// </summary>
        private int _currentTestIndex = -1;

        /// <summary>
        /// 坐标轴Y轴最小值(显示的最小值)
        /// </summary>
        private double _chartAxisYmin = 0;
        /// <summary>
        /// Highest action value seen so far, paired with _chartAxisYmin. The first action of a run
        /// sets both to that value, later actions only widen them, and AdjustAxis fits the Y axis
        /// to this pair.
        /// </summary>
        private double _chartAxisYmax = 0;
        /// <summary>
        /// Divisor for gradual axis moves in AdjustAxis: each call closes one third of the gap to
        /// the target scale and lower bound.
        /// </summary>
        private int _adjustChartStep = 3;
        /// <summary>
        /// Fraction of the visible Y range kept as margin above and below the observed action
        /// values, so the values fill the middle 70% of the axis.
        /// </summary>
        private double _adjustChartPercent = 0.15;
        /// <summary>
        /// 一次动作检测的个数
        /// </summary>
        private int _eachTestActionCount = 1;
        private bool a = false;
        /// <summary>
        /// Held by every thread that tic starts, so stop and reconfigure sequences on the slope
        /// output run one after another.
        /// </summary>
        private object syncObject = new object();
        /// <summary>
        /// True while a switch cycle is open. StopSwitchTest clears it between cycles so the PV
        /// handler can open the next one, and reads and writes that start a cycle go through
        /// _switchTestRunningLocker.
        /// </summary>
        private bool _switchTestRunning = false;
        private object _switchTestRunningLocker = new object();
        /// <summary>
        /// Counts in-band readings near zero while no cycle is running. It is reset only when it
        /// passes 5.
        /// </summary>
        private int _switchTestRunningSatifyCount = 0;

        // 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public LimitSwitchTestForm(TRunningInfo runningInfo)
            : base(runningInfo)
        {
            // Designer setup runs first so the form size and scaling exist before the child
            // controls below are placed.
            InitializeComponent();

            SuspendLayout();


            // Builds all panels, the chart and the live table. InitialSwitchChart and
            // InitialDataTable read UUT.InputRange directly, so they do not depend on _Range,
            // which is assigned later in this constructor.
            InitialTestFormComponents();
            // The channels must exist before InitializeEvents, because that method subscribes to
            // their events and would fail on null fields.
            _inputCH = GetTestCh(RunningInfo.InputCH);
            _outputCH = GetTestCh(RunningInfo.OutputCH);
            inputChControl.TestCH = this._inputCH;
            outputChControl.TestCH = this._outputCH;
            inputChControl.Range = runningInfo.Task.Instrument.InputRange;
            outputChControl.Range = runningInfo.Task.Instrument.OutputRange;
            connectionGraph.Image = RunningInfo.ConnectionGraph;

            // The handlers are attached before the state is set to AutoReady, so that assignment
            // can reach RunningInfo_OnRunningStateChanged and lay out the ready screen.
            InitializeEvents(true);
            RunningInfo.OnRunningStateChanged += new OnRunningStateChangedEventHandler(RunningInfo_OnRunningStateChanged);
            RunningInfo.RunningState = RunningState.AutoReady;
           
            // Both the cycle limit and the per-cycle action count come from the same repeat
            // setting. With 3 repeats, a single cycle may record up to three open and three close
            // actions before StopSwitchTest runs.
            _repeats = runningInfo.Task.Instrument.TestInfo.ProcessSetting.Repeats;
           _eachTestActionCount = _repeats;
          

            // The input channel must be an IOutputable whose output manager is slope-capable.
            // Every start, stop, pause and resume of the ramp goes through this manager.
            SlopeOutPutManager = (runningInfo.InputCH as IOutputable).OutputManagerEntity as OutputManagerWithSlope;
            // A temperature switch ramps over the overlap of its input range and its sensor
            // limits. For example, an input range of 0..300 with a sensor range of -50..250 gives
            // a ramp range of 0..250.
            if (this.UUT is TemperatureSwitch)
            {
                double lrv = Math.Max(this.UUT.InputRange.LRV, (this.UUT as VALBERA.Documenting.Instruments.TemperatureSwitch).TSensor.TMin);
                double urv = Math.Min(this.UUT.InputRange.URV, (this.UUT as VALBERA.Documenting.Instruments.TemperatureSwitch).TSensor.TMax);
                this._Range = new TRange(UUT.InputRange.Decimals, lrv, urv, UUT.InputRange.Unit);
                // The same TestTime is passed for both duration arguments. tic rebuilds a config
                // of this shape from a scaled time when it reverses the ramp.
                SlopeConfig = new SlopeConfig(1, _Range, 0, 0,
                    (this.UUT as TemperatureSwitch).TestTime,
                    (this.UUT as TemperatureSwitch).TestTime);
                this.testTime = (this.UUT as TemperatureSwitch).TestTime;
            }
            else
            {
                // Any UUT that is not a TemperatureSwitch is cast to LimitSwitch here, and its
                // full input range is used unchanged as the ramp range.
                this._Range = (this.UUT as LimitSwitch).InputRange;
                SlopeConfig = new SlopeConfig(3, _Range, 1, 1,
                    (this.UUT as LimitSwitch).TestTime,
                    (this.UUT as LimitSwitch).TestTime);
                this.testTime = (this.UUT as LimitSwitch).TestTime;
            }
            // Pairs with the SuspendLayout call above, so the controls added during construction
            // are laid out together.
            this.ResumeLayout(false);
        }


        /// <summary>
        /// 初始化试验功能
        /// </summary>
        private void InitialTestFormComponents()
        {
            // The graph panel hosts the channel readouts at the top. Below them, the connection
            // picture, the live chart and the live table share one 480x270 slot at y=310, and only
            // visibility decides which one shows.
            pnlGraph = new ucPanel();
            this.pnlGraph.Size = new Size(480, 580);
            this.pnlGraph.Location = new Point(0, 150);
            this.pnlGraph.Parent = this;

            // The result panels are created now but stay hidden until the Finished state shows
            // them.
            InitialResultPnls();

            inputChControl = new ucTestChannel();
            this.inputChControl.Location = new Point(5, 155);
            this.inputChControl.Parent = this.pnlGraph;
            this.inputChControl.BottomBorder = false;

            // The output channel readout sits at the top of the panel and the input readout 150 px
            // below it.
            outputChControl = new ucTestChannel();
            this.outputChControl.Location = new Point(5, 5);
            this.outputChControl.Parent = this.pnlGraph;
            this.outputChControl.BottomBorder = true;

            connectionGraph = new ucPictureBox();
            this.connectionGraph.Location = new Point(1, 310);
            this.connectionGraph.Size = new Size(475, 270);
            this.connectionGraph.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.connectionGraph.Parent = this.pnlGraph;


            //Declare and initial flow chart
            InitialSwitchChart();

            // InitialDataTable also loads _setValue and _switchActionType from the UUT, and the
            // live switch handler later depends on both.
            InitialDataTable();


        }

        /// <summary>
        /// 初始化结果页面
        /// </summary>
        private void InitialResultPnls()
        {
            // pnlResultGraph and pnlResultData below share the same bounds, so ChangeView can swap
            // between them in the Finished state by toggling both.
            pnlResultGeneral = new ucPanel();
            pnlResultGeneral.Size = new Size(480, 200);
            pnlResultGeneral.Location = new Point(0, 120);
            pnlResultGeneral.Parent = this;

            pnlResultGraph = new ucPanel();
            this.pnlResultGraph.Size = new Size(480, 460);
            this.pnlResultGraph.Location = new Point(0, 270);
            this.pnlResultGraph.Parent = this;

            pnlResultData = new ucPanel();
            this.pnlResultData.Size = new Size(480, 460);
            this.pnlResultData.Location = new Point(0, 270);
            this.pnlResultData.Parent = this;
        }

        /// <summary>
        /// Initializes the flow chart. 初始化曲线图
        /// </summary>
        private void InitialSwitchChart()
        {
            // Restart calls this method again, so any previous chart is disposed first instead of
            // being left attached to pnlGraph.
            if (this.switchChart != null)
            {
                this.switchChart.Dispose();
                this.switchChart = null;
            }
            this.switchChart = new ucSwitchChart();
            this.switchChart.Location = new Point(0, 310);
            this.switchChart.Size = new Size(480, 270);
            this.switchChart.Parent = this.pnlGraph;


            // Calculate padding of y axis of chart.
            double m = Math.Abs(this.UUT.InputRange.LRV) > Math.Abs(this.UUT.InputRange.URV) ? this.UUT.InputRange.LRV : this.UUT.InputRange.URV;
            // The left padding is sized to the widest Y label, taken as the range bound with the
            // larger magnitude. For LRV -100 and URV 50 the bound is -100, formatted with its
            // integer digits plus the range decimals, measured in the chart font and widened by 10
            // px.
            int yIntergerBits = TextConverter.Integerbits(Math.Abs(m)) + this.UUT.InputRange.Decimals;
            Graphics g = this.CreateGraphics();
            SizeF sizeF = g.MeasureString(TextConverter.Format(m, yIntergerBits, this.UUT.InputRange.Decimals).Trim(), this.switchChart.Font);
            switchChart.Padding = new Padding((int)sizeF.Width + 10, 30, 30, 25);
            // The Graphics object comes from CreateGraphics and is released right after measuring.
            g.Dispose();

            this.switchChart.Clear();
            this.switchChart.BackColor = ThemesManager.Theme.SwitchChartBackClr;
            this.switchChart.ForeColor = ThemesManager.Theme.SwitchChartForeClr;
            // The upper X offset starts unbounded so the time axis can scroll as points arrive.
            // StopAutoTest later caps it at the offset reached when the test ends.
            this.switchChart.AxisX.OffsetValueLower = 0;
            this.switchChart.AxisX.OffsetValeUpper = double.MaxValue;
            this.switchChart.AxisX.IsScroll = true;
            this.switchChart.AxisX.Initialize(0, 90, 5);
            this.switchChart.AxisX.CoorFormat = CoordinateFormat.TimeSpan;
            // The Y axis starts on the full input range. After one open and one close have been
            // recorded, AdjustAxis narrows it around the action values.
            this._chartAxisYmin = this.UUT.InputRange.LRV;
            this._chartAxisYmax = this.UUT.InputRange.URV;

            this.switchChart.AxisY.Title = this.UUT.InputRange.UnitName;
            this.switchChart.AxisY.OffsetValueLower = 0;
            this.switchChart.AxisY.Decimals = 2;
            this.switchChart.AxisY.Initialize(_chartAxisYmin, _chartAxisYmax, 5);
            this.switchChart.SplitAreaScale = 0.2;
            this.switchChart.GridPenClr = ThemesManager.Theme.SwitchChartGridClr;
            this.switchChart.BorderPenClr = ThemesManager.Theme.SwitchChartBorderClr;
        }

        /// <summary>
        /// 初始化数据表格
        /// </summary>
        private void InitialDataTable()
        {
            // The setpoint and action type decide which live column each switch status fills. If
            // the UUT matches neither instrument type, the earlier values of these fields are
            // kept.
            if (this.UUT is TemperatureInstrument)
           {
               _setValue = (this.UUT as TemperatureSwitch).SetPoint;
               _switchActionType = (this.UUT as TemperatureSwitch).SetActionType;
           }
            else if(this.UUT is VALBERA.Documenting.Instruments.LoopInstrument)
           {
               _setValue = (this.UUT as LimitSwitch).SetPoint;
               _switchActionType = (this.UUT as LimitSwitch).SetActionType;
           }
            // A repeat count stored on the UUT replaces the one taken in the constructor and sets
            // how many repeat rows are added below.
            if (this.UUT.TestInfo != null) _repeats = this.UUT.TestInfo.ProcessSetting.Repeats;

            switchDataTable = new ucTable();
            this.switchDataTable.Location = new Point(0, 310);
            this.switchDataTable.Size = new Size(480, 270);
            this.switchDataTable.Parent = this.pnlGraph;

            // The table has no column header. Row 0 holds the setpoint, row 1 holds the column
            // titles and rows from 2 hold the repeats; the live switch handler writes at row 2 +
            // _currentTestIndex to match this layout.
            switchDataTable.PaddingTop = 0;
            switchDataTable.ColumnHeadHeight = 0;
            switchDataTable.IsForwardingClickToParent = false;

            // Column 0 holds the row labels, column 1 the action points and column 2 the reset
            // points.
            switchDataTable.AddColumn(string.Empty, 160);
            switchDataTable.AddColumn(string.Empty, 160);
            switchDataTable.AddColumn(string.Empty, 160);

            string uit = this.UUT.InputRange.UnitName;
            TableRow spRow = switchDataTable.AddRow(50,
                string.Format("{0}\n{1}", StringsManager.GetString("Setpoint"), uit),
                string.Format("{0}\n{1}", _setValue.ToString(), uit),
                string.Empty);
            // The setpoint value cell spans columns 1 and 2.
            switchDataTable.MergeCells(spRow[1], 1, 2);

            switchDataTable.AddRow(50,
                StringsManager.GetString("Task_Repeat"),
                string.Format("{0}\n{1}", StringsManager.GetString("Switch_ActionPoint"), uit),
                string.Format("{0}\n{1}", StringsManager.GetString("Switch_ResetPoint"), uit));
            // Init table row number, line  or column 
            for (int i = 0; i < _repeats; i++)
                switchDataTable.AddRow(40, (i + 1).ToString());

        }

        #region Test Operations

        // 初始化事件
        /// <summary>
        /// 初始化/取消测试事件
        /// </summary>
        /// <param name="initial"> true(initial), fase(unregiste)</param>
        private void InitializeEvents(bool initial)
        {
            // Each handler is removed before it is added. Removing a handler that is not attached
            // does nothing, so calling this method twice does not attach any handler twice.
            if (initial)
            {
                _inputCH.OnPVTextChanged -= _inputCH_OnPVTextChanged;
                _outputCH.OnSwitchStatusChanged -= _outputCH_OnSwitchStatusChanged;
                _inputCH.OnPVTextChanged += new TestChannel.OnPVTextChangeHandler(_inputCH_OnPVTextChanged);
                _outputCH.OnSwitchStatusChanged += new TestChannel.OnSwitchStatusChangeHandler(_outputCH_OnSwitchStatusChanged);
                VALBERA.Module.ElectricS.ElectricityS.Entity.OnChannelOutputTypeChanged += new VALBERA.Module.ElectricS.OnChannelOutputTypeChangedEventHandler(Entity_OnChannelOutputTypeChanged);
            }
            else
            {
                // Detaching is the path used by UnRegisterEvents.
                VALBERA.Module.ElectricS.ElectricityS.Entity.OnChannelOutputTypeChanged -= Entity_OnChannelOutputTypeChanged;
                _inputCH.OnPVTextChanged -= _inputCH_OnPVTextChanged;
                _outputCH.OnSwitchStatusChanged -= _outputCH_OnSwitchStatusChanged;
            }
        }

        /// <summary>
        /// Handles every new process-value reading from the input channel. It acts only while the
        /// automatic test runs and a cycle state is Start.
        /// </summary>
        private void _inputCH_OnPVTextChanged(TestChannel testCh, string pvText, TValue pv)
        {
            // The reading is handled on the UI thread because it updates the chart and may stop
            // the test. The second delegate detaches this same handler.
            UIHelper.UIThread(
                this,
                () =>
                {
                    // Readings that arrive while the test is paused, ready or finished are ignored
                    // entirely.
                    if (RunningInfo.RunningState == RunningState.AutoRunning
                        && _swTestState == SWTestState.Start)
                    {
                        // The reference point is zero. For a range whose upper value is above
                        // zero, reaching URV before any open or close in the current cycle ends
                        // the test with a no-action-point message. For a range at or below zero,
                        // the same happens when the reading reaches LRV.
                        float fPV = 0;
                        if (((UUT.InputRange.URV > fPV) && (_eachOpenValues.Count == 0) 
                            && (_eachCloseValues.Count == 0) && (double)pv >= (double)UUT.InputRange.URV))
                        {
                            this.StopAutoTest();
                            //测试失败
                            GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NoActionPoint"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        else if (((UUT.InputRange.URV <= fPV) && (_eachOpenValues.Count == 0) 
                            && (_eachCloseValues.Count == 0) && (double)pv <= (double)UUT.InputRange.LRV))
                        {
                            this.StopAutoTest();
                            //测试失败
                            GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NoActionPoint"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }

                        // Elapsed time since StartAutoTest, in milliseconds. It is converted to
                        // seconds for the chart: 12,500 ms gives x = 12.5.
                        long interval = Native.GetTickCount() - _startTick;
                        double x = (Native.GetTickCount() - _startTick) * 0.001;

                        // 增加实时曲线点
                        this.switchChart.AddPoint("Test", ThemesManager.Theme.SwitchChartLineClr, 2, new DataPoint(x, pv));
                        // 判断测试时间是否超过限定时间
                        if (TimeSpan.FromMilliseconds(interval).TotalMinutes < _totalTestTimeLimit)
                        {
                            // The axis is only fitted once the current cycle has at least one open
                            // and one close, so the tracked minimum and maximum can differ.
                            if (_eachOpenValues.Count >= 1 && _eachCloseValues.Count >= 1)
                                AdjustAxis();
                        }
                        else //超时
                        {
                            // The run is stopped once it reaches _totalTestTimeLimit minutes after
                            // the start tick, whatever stage the cycle is in.
                            StopAutoTest();
                            return;
                        }

                        // Between cycles, the next cycle begins once the ramp has brought the
                        // reading back near zero.
                        if (!_switchTestRunning)
                        {
                            float ystart = 0.0f;
                            // The band around zero is ±1% of the input span, closed below and open
                            // above. A span of 200 gives readings from -2 up to but not including
                            // 2.
                            double accuracy = this.UUT.InputRange.Span * 0.01;
                            if (pv >= ystart - accuracy && pv < ystart + accuracy)
                            {
                                // Only in-band readings raise the counter. The sixth in-band
                                // reading since the last reset starts the next cycle.
                                this._switchTestRunningSatifyCount++;
                                //连续5次达到条件
                                if (this._switchTestRunningSatifyCount > 5)
                                {
                                    this._switchTestRunningSatifyCount = 0;
                                    // The flag is checked again under the lock, matching
                                    // targetDelayArrivedTick, so only one caller starts a cycle.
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
                },
                () => { _inputCH.OnPVTextChanged -= _inputCH_OnPVTextChanged; });
        }

        /// <summary>
        /// Records each switch opening or closing reported by the output channel during a running
        /// cycle, and decides when the cycle ends.
        /// </summary>
        private void _outputCH_OnSwitchStatusChanged(TestChannel testCh, SwitchStatus status, SwitchAction action)
        {
            UIHelper.UIThread(
                this,
                () =>
                {
                    // 是否已进入自动测试状态
                    if (RunningInfo.RunningState == RunningState.AutoRunning
                        && _swTestState == SWTestState.Start)
                    {
                        // Once both current-cycle lists hold _eachTestActionCount values, later
                        // status changes are dropped until StartSwitchTest clears the lists.
                        if (_eachOpenValues.Count >= _eachTestActionCount
                            && _eachCloseValues.Count >= _eachTestActionCount)
                            return;
                        // The very first action of a run, with every list still empty, sets both
                        // tracked Y bounds to its value. Later actions only widen them.
                        if (_closeValues.Count == 0 && _openValues.Count == 0
                            && _eachOpenValues.Count == 0 && _eachCloseValues.Count == 0)
                            this._chartAxisYmax = this._chartAxisYmin = action.Value;
                        else
                        {
                            if (action.Value > _chartAxisYmax) this._chartAxisYmax = action.Value;
                            if (action.Value < _chartAxisYmin) this._chartAxisYmin = action.Value;
                        }
                        // The marker is placed at the same elapsed-seconds X as the PV points, on
                        // the same "Test" series, and its colour shows whether the switch opened
                        // or closed.
                        double x = (Native.GetTickCount() - _startTick) * 0.001;
                        this.switchChart.AddMarker("Test", x, action.Value, MarkerStyle.Square, status == SwitchStatus.Opened ? ThemesManager.Theme.SwitchChartOpenedClr : ThemesManager.Theme.SwitchChartClosedClr);
                        // The action value goes to the current-cycle list for its status. These
                        // lists only reach _openValues and _closeValues in StopSwitchTest or
                        // StopAutoTest.
                        if (status == SwitchStatus.Opened)
                        {
                            _eachOpenValues.Add(action.Value);
                        }
                        else
                        {
                            _eachCloseValues.Add(action.Value);
                        }

                        // For HighHigh an opening is the action point (column 1) and a closing the
                        // reset point (column 2); for every other type the columns are swapped.
                        // With _currentTestIndex 0 the value goes to row 2, the first repeat row.
                        if (_switchActionType == SwitchSetActionType.HighHigh)
                            this.switchDataTable.SetCellText(2 + this._currentTestIndex, status == SwitchStatus.Opened ? 1 : 2, action.Value.ToString());
                        else
                            this.switchDataTable.SetCellText(2 + this._currentTestIndex, status == SwitchStatus.Opened ? 2 : 1, action.Value.ToString());

                        //检测一组测试工程是否结束
                        if (_eachOpenValues.Count == _eachCloseValues.Count && _currentTestIndex < _repeats)
                        {
                            // The row index advances only when the open and close counts are
                            // equal, that is after each complete pair. With 3 repeats, pairs fill
                            // rows 2, 3 and 4, and the index reaches 3.
                            this._currentTestIndex ++;
                           
                        }

                        // A cycle ends early when FitCondition finds the last three action values
                        // close enough, or else when both lists reach _eachTestActionCount.
                        if (_swTestState == SWTestState.Start && FitCondition())  //满足条件则结束测试
                        {
                            this.StopSwitchTest();
                        }
                        else if (_eachOpenValues.Count >= _eachTestActionCount
                            && _eachCloseValues.Count >= _eachTestActionCount)
                        {
                            this.StopSwitchTest();
                        }
                    }
                },
                () =>
                {
                    _outputCH.OnSwitchStatusChanged -= _outputCH_OnSwitchStatusChanged;
                });
        }

        /// <summary>
        /// Reconfigures the ramp on a background thread. The lock on syncObject keeps two calls from
        /// interleaving their stop and set commands.
        /// </summary>
        void tic(SwitchStatus status, SwitchAction action)
        {
        
            // Runs on a new thread because the sequence sleeps for up to about 1.5 s and must not
            // block the caller.
            new Thread(delegate()
            {
                lock (this.syncObject)

                {

                    // A status equal to the action edge (Opened for HighHigh, Closed otherwise)
                    // restarts the full configured ramp. Any other status reverses the ramp from
                    // the action value back toward LRV.
                    if (status == (this._switchActionType == SwitchSetActionType.HighHigh ? SwitchStatus.Opened :
                    SwitchStatus.Closed))
                    {
                        // The ramp is stopped before new parameters are set, with up to three
                        // attempts. The loop breaks with count below 3 on success, so count equal
                        // to 3 means every attempt failed.
                        int count;
                        // 多次调用，以防停止失败
                        for (                        count = 0; count < 3; count++)
                        {
                            if (SlopeOutPutManager.StopSlope())
                            {
                                break;
                            }
                        }
                        // When the ramp cannot be stopped, the sequence gives up after the error
                        // sound, without sending new parameters.
                        if (count == 3)
                        {
                            Sound.Error();
                            return;
                        }

                        // Waits one second after the stop before the full ramp is sent again.
                        Thread.Sleep(1000);       

                        //设置测试信号，为正向输出
                        if (!SlopeOutPutManager.SetSlopeParams(SlopeConfig))
                        {
                            Sound.Error();
                        
                        
                            Thread.Sleep(100);
                        }
                    }
                    else
                    {
                        // Same stop-with-three-attempts rule as the branch above.
                        int count;
                        // 多次调用，以防停止失败
                        for (count = 0; count < 3; count++)
                        {
                            if (SlopeOutPutManager.StopSlope())
                            {
                                break;
                            }
                        }
                        if (count == 3)
                        {
                            Sound.Error();
                            return;
                        }
                        // After a 200 ms pause, the reverse duration is scaled by how far the
                        // action value sits into the range. For a 0..100 range, a testTime of 60
                        // and an action at 25, the duration is 25/100*60 = 15; Convert.ToUInt32
                        // rounds to the nearest whole number.
                        Thread.Sleep(200);
                        // 以其实测时间计算测试持续时间
                        uint time = Convert.ToUInt32(Math.Abs(action.Value.Value - _Range.LRV) / (_Range.URV - _Range.LRV) * testTime);
                        double lrv, urv;
                        // An action below LRV falls back to the full testTime over LRV to URV. An
                        // action above URV ramps from URV to LRV with the scaled time. Otherwise
                        // the ramp runs from the action value down to LRV.
                        if (((time < 0) || (action.Value.Value < _Range.LRV)))
                        {
                            time = testTime;
                            ////时间有错误则以默认测试时间测试
                            lrv = _Range.LRV;
                            urv = _Range.URV;
                        }
                        else if (action.Value.Value > _Range.URV)
                        {
                            lrv = _Range.URV;
                            urv = _Range.LRV;
                        }
                        else
                        {
                            lrv = action.Value.Value;
                            urv = _Range.LRV;
                        }


                        // A new range is built so the configured _Range itself is not changed.
                        TRange _Range2 = new TRange(_Range.Digits, lrv, urv, _Range.Unit);


                        if (!SlopeOutPutManager.SetSlopeParams(new SlopeConfig(1, _Range2, 0, 0, time, time)))
                        {
                            Sound.Error();
                        
                        
                            Thread.Sleep(100);
                        }
                    }
                    // The short wait happens while the lock is still held, so a queued sequence
                    // starts at least 300 ms after this one.
                    Thread.Sleep(300);
                    this.a = false;
                }
            }).Start();

        }

        // 电源输出类型改变事件处理方法
        private void Entity_OnChannelOutputTypeChanged(VALBERA.Module.ElectricS.ElectricityS entity, VALBERA.Module.Output.OutputType type)
        {
            // Reacts when the power source changes its output type, only while the automatic test
            // is running or paused, and only for the SlopeStop and SlopePause types. The second
            // delegate detaches this handler.
            UIHelper.UIThread(
                this,
                () =>
                {
                    if ((RunningInfo.RunningState == RunningState.AutoRunning
                        || RunningInfo.RunningState == RunningState.AutoPause)
                        && (type == VALBERA.Module.Output.OutputType.SlopeStop
                        || type == VALBERA.Module.Output.OutputType.SlopePause))
                    {
                        // 被点了暂停
                        if (type == VALBERA.Module.Output.OutputType.SlopeStop)
                        {
                            // A stop with no test method, or one still at its first repeat and
                            // first point, ends the whole test. A stop after that turns F3 into a
                            // Run button that resumes through ContinueAutoTest.
                            if (SlopeOutPutManager.AutoTestMethod == null
                                || (SlopeOutPutManager.AutoTestMethod.RepeatIndex == 0
                                && SlopeOutPutManager.AutoTestMethod.RunningPointsIndex == 0))
                            {
                                // 这是个坑
                                this.StopAutoTest();

                            }
                            else
                            {
                                btnF3.Image = ImagesManager.BottomWhiteButton.Run;
                                this.btnF3.Tag = new EventHandler(ContinueAutoTest);
                            }
                        }
                        else
                        {
                            // On SlopePause, F3 is set back to the Pause button.
                            btnF3.Image = ImagesManager.BottomWhiteButton.Pause;
                            this.btnF3.Tag = new EventHandler(PauseAutoTest);
                        }
                    }
                },
                () => { VALBERA.Module.ElectricS.ElectricityS.Entity.OnChannelOutputTypeChanged -= Entity_OnChannelOutputTypeChanged; });
        }

        #endregion

        /// <summary>
        /// The channel events are unregistered before the base close logic runs, so readings that
        /// arrive during shutdown no longer reach this form.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            _inputCH.UnRegisterEvents();
            _outputCH.UnRegisterEvents();
            if (this.zeroMenu != null)
            {
                this.zeroMenu.Dispose();
            }
            base.OnClosing(e);
        }

        #region Events

        // 运行状态改变事件
        private void RunningInfo_OnRunningStateChanged(RunningState state)
        {
            // Every state change lays out the screen on the UI thread. F2 and F4 are hidden first
            // in every case, so each state below only shows the buttons it uses.
            UIHelper.UIThreadSafe(
                 this,
                 () =>
                 {
                     this.btnF2.Visible = this.btnF4.Visible = false;
                     switch (state)
                     {
                         case RunningState.AutoReady:
                             #region Initial

                             // Ready layout: the channel readouts are shown, and the chart, table
                             // and connection picture are hidden.
                             this.btnF1.Visible = this.btnF2.Visible = this.btnF3.Visible = this.btnF4.Visible = false;

                             pnlGraph.Visible = true;
                             this.switchDataTable.Visible = false;
                             this.switchChart.Visible = false;
                             this.connectionGraph.Visible = false;
                             this.inputChControl.Visible = this.outputChControl.Visible = true;

                             btnF1.Visible = true;
                             btnF1.Image = ImagesManager.General.Back;
                             btnF1.Tag = new EventHandler(ExitTest);
                             btnF1.Size = this.BtnSize2;
                             btnF1.Location = new Point(0, 740);

                             btnF3.Size = this.BtnSize2;
                             btnF3.Location = new Point(240, 740);

                             // F1 starts as the Back button, but when either channel supports
                             // zeroing the same slot becomes the Zero menu button, so Back is not
                             // offered in that case.
                             if (_inputCH.ZeroEnable || _outputCH.ZeroEnable)
                             {
                                 this.btnF1.Visible = true;
                                 btnF1.Size = this.BtnSize2;
                                 btnF1.Location = new Point(0, 740);
                                 btnF1.Image = ImagesManager.BottomWhiteButton.Zero;
                                 this.btnF1.Tag = new EventHandler(ZeroMenu);
                             }

                             btnF3.Visible = true;
                             btnF3.Image = ImagesManager.BottomWhiteButton.Run;
                             btnF3.Tag = new EventHandler(StartTest);
                             #endregion
                             break;
                         case RunningState.AutoRunning:
                             LogHelper.WriteInfo(typeof(RunningState), "AutoRunning:" + SlopeOutPutManager.Type);
                             // Entering AutoRunning after a slope stop resumes the ramp. If
                             // resuming fails, the state moves to AutoPause and the running layout
                             // below is skipped.
                             if (SlopeOutPutManager.Type == OutputType.SlopeStop)
                             {
                                 if (!SlopeOutPutManager.ContinueSlope())
                                 {
                                     Sound.Error();
                                     LogHelper.WriteInfo(typeof(RunningState), "!SlopeOutPutManager.ContinueSlope()");
                                     RunningInfo.RunningState = RunningState.AutoPause;
                                     break;
                                 }
                             }
                             #region Initial
                             // Running layout: the live chart is shown, F1 swaps between chart and
                             // table through ChangeView, and F3 pauses the test.
                             this.switchDataTable.Visible = false;
                             this.switchChart.Visible = true;
                             this.connectionGraph.Visible = false;

                             btnF1.Visible = this.btnF2.Visible = this.btnF3.Visible = this.btnF4.Visible = false;
                             this.btnF1.Size  = this.btnF2.Size = this.btnF3.Size = this.btnF4.Size = this.BtnSize2;
                             btnF1.Location = new Point(0, 740);
                             this.btnF3.Location  = new Point(240, 740);
                            
                             btnF1.Visible = true;
                             btnF1.Image = ImagesManager.File.Table;
                             btnF1.Tag = new EventHandler(ChangeView);

                             btnF3.Visible = true;
                             btnF3.Image = ImagesManager.BottomWhiteButton.Pause;
                             btnF3.Tag = new EventHandler(PauseAutoTest);
                             #endregion
                             break;
                         case RunningState.AutoPause:
                             // The ramp is paused only when the manager reports SlopePause. If
                             // PauseSlope fails, the state goes back to AutoRunning.
                             if (SlopeOutPutManager.Type == OutputType.SlopePause)
                             {
                                 if (!SlopeOutPutManager.PauseSlope())
                                 {
                                     Sound.Error();
                                     RunningInfo.RunningState = RunningState.AutoRunning;
                                 }
                             }
                             break;
                         // Finished: the input source is stopped when it can be driven
                         // automatically, and the input channel is reset.
                         case RunningState.Finished:
                             // 停止外输出
                             // 断开开放端口
                             if(_inputCH.IsCanAutoSource)
                                 _inputCH.StopSource();
                             this._inputCH.Reset();
                             //判断是否能显示数据
                             int valueCount = (this._openValues.Count <= this._closeValues.Count) ? this._closeValues.Count : this._openValues.Count;
                             // The result view is shown only when at least one open or close value
                             // was merged. With none, the form goes back to the ready screen.
                             if (valueCount > 0)
                             {
                                 // The result tables are built before the panels are shown; the
                                 // data panel is visible first and the graph panel hidden.
                                 InitialReusltView();

                                 pnlResultGeneral.Visible = true;
                                 pnlResultData.Visible = true;
                                 pnlResultGraph.Visible = false;
                                 // 显示Result pnl,实现跳转
                                 pnlGraph.Visible = false;

                                 btnF1.Visible = true;
                                 btnF1.Image = ImagesManager.BottomWhiteButton.Reset;
                                 // Reset rebuilds the live views through Restart, and Save opens
                                 // the save dialog with the pass flag.
                                 this.btnF1.Tag = new EventHandler(Restart);
                                 btnF3.Visible = true;
                                 btnF3.Image = ImagesManager.BottomWhiteButton.Save;
                                 this.btnF3.Tag = new EventHandler(SaveResult);
                             }
                             else
                             {
                                 RunningInfo.RunningState = RunningState.AutoReady;
                             }
                             break;
                     }
                 });
        }

        /// <summary>
        /// 弹出菜单点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ZeroMenu(object sender, EventArgs e)
        {
            // The menu items are switched off first and then on again only for channels that
            // support zeroing, so a reused menu does not keep an item from an earlier call.
            if(this.zeroMenu == null) this.zeroMenu = new ucZeroMenu();
            this.zeroMenu.InputZeroEnable = this.zeroMenu.OutputZeroEnable = false;

            if (_inputCH.ZeroEnable)
            {
                zeroMenu.InputZeroEnable = true;
                zeroMenu.InputZeroItem.ClickedHandler = new EventHandler(InputZeroClick);
            }
            if (_outputCH.ZeroEnable)
            {
                zeroMenu.OutputZeroEnable = true;
                zeroMenu.OutputZeroItem.ClickedHandler = new EventHandler(OutputZeroClick);
            }
            zeroMenu.InitialMenuItems();
            // The menu pops up and to the left, anchored to btnF2.
            zeroMenu.Show(this.btnF2, MenuPopupDirection.UpLeft);
        }

        private void InputZeroClick(object sender, EventArgs e)
        {
            this.Zero(this._inputCH);
        }
        private void OutputZeroClick(object sender, EventArgs e)
        {
            this.Zero(this._outputCH);
        }

        /// <summary>
        /// 启动自动化测试操作
        /// </summary>
        protected virtual void StartTest(object sender, EventArgs e)
        {
            // Declared protected virtual so a derived form can change what the Run button does.
            this.StartAutoTest(sender, e);
        }
        /// <summary>
        /// Starts the automatic test.  启动自动化测试操作
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void StartAutoTest(object sender, EventArgs e)
        {
            string message = string.Empty;
            // When the pre-test check fails, its message is shown and no state is touched, so the
            // form stays ready.
            if (!PreTestOperation(_inputCH, out message))
            {
                GlobalPopupManager.ShowMessagePopup(message, StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Hand, 5000);
            }
            else
            {
                // The chart, the cycle flag and all four value lists are cleared so a new run
                // shares nothing with the previous one.
                this.switchChart.Clear();
                _switchTestRunning = false;
                // Clear the result record table
                this._openValues.Clear();
                this._closeValues.Clear();
                this._eachOpenValues.Clear();
                this._eachCloseValues.Clear();

                // For a temperature switch, the range bounds are converted to degrees Celsius.
                // _maxRate is 10% of that span: 0..250 gives 25.
                _rangelow = (float)UUT.InputRange.LRV;
                _rangeup = (float)UUT.InputRange.URV;
                if (UUT is TemperatureSwitch)
                {
                    _rangelow =
                     (float)Units.Convert(UUT.InputRange.LRV, UUT.InputRange.Unit, TemperatureUnit.C);
                    _rangeup =
                     (float)Units.Convert(UUT.InputRange.URV, UUT.InputRange.Unit, TemperatureUnit.C);
                }
                _maxRate = (_rangeup - _rangelow) * 0.1f;

                // Stability threshold for FitCondition, computed as the first tolerance value
                // times 0.01 times the span, divided by 5. A tolerance of 1 on a span of 200 gives
                // 0.4.
                _condicationValue = (double)(UUT.TError.Errors[0].Tolerace.GetTolerange() *
                    0.01 * UUT.InputRange.Span / 5);

                // Starts at -1 because StartSwitchTest increments it, so the first cycle writes at
                // index 0 and gets no split line.
                _currentTestIndex = -1;

                // Start test tick
                _startTick = Native.GetTickCount();
                // The start tick and the Start state are set before the ramp begins, so the
                // earliest readings and switch events are timed from here and accepted.
                _swTestState = SWTestState.Start;

                // The body returns on failure, so this runs at most once. When the ramp cannot be
                // configured, the form falls back to AutoReady without running a cycle.
                while (!SlopeOutPutManager.SetSlopeParams(SlopeConfig))
                {
                    Sound.Error();
                    RunningInfo.RunningState = RunningState.AutoReady;
                    return;
                }

                StartSwitchTest();

       

                // AutoRunning is set last. The state handler then shows the chart and the pause
                // button.
                RunningInfo.RunningState = RunningState.AutoRunning;
            }
        }

        /// <summary>
        /// Stops the auto test.  停止自动化实验
        /// </summary>
        private void StopAutoTest()
        {
            // The PV handler, the switch handler, the power-source handler and ExitTest can all
            // call this method, and the lock keeps two stops from running at the same time.
            lock (this._switchAutoStopLocker)
            {
                // Caps the X scroll at the current offset so the chart stops moving.
                this.switchChart.AxisX.OffsetValeUpper = this.switchChart.AxisX.OffsetValue;
                _swTestState = SWTestState.Stop;

                int i;
                // Up to three attempts to stop the ramp. A complete failure gives an error sound
                // and a 500 ms wait, and the test still finishes.
                for (i = 0; i < 3; i++)
                {
                    if (SlopeOutPutManager.StopSlope()) { break; }
                }
                if (i == 3)
                {
                    Sound.Error();
                    Thread.Sleep(500);
                }
                
                //停止测试时，若已动作测试个数小于测试总个数
                //且断开测试记录个数等于闭合测试记录个数，则可计算整个测试的切换正常绩效值
                //否则，不可计算
                if (this._openValues.Count == this._closeValues.Count
                    && this._openValues.Count < this._currentTestIndex)
                {
                    //加上产生此问题的未计入的测试数据
                    if (this._eachOpenValues.Count > 0) this._openValues.AddRange(this._eachOpenValues);
                    // Both current-cycle lists are merged together. When the run ends inside its
                    // first cycle with two full pairs and a third open, both totals start at 0, 0
                    // is less than the index 2, so 3 opens and 2 closes move into the totals.
                    if (this._eachCloseValues.Count > 0) this._closeValues.AddRange(this._eachCloseValues);
                }

                // Finished triggers the result view when any value was merged, or a return to
                // ready when none was.
                RunningInfo.RunningState = RunningState.Finished;
            }
        }

        /// <summary>
        /// 目标延时时间到达接口  暂时没有调用
        /// </summary>
        /// <param name="output"></param>
        /// <param name="arrived"></param>
        private void targetDelayArrivedTick(IOutputable output,bool arrived)
        {
            // Same lock and double check as the PV handler, so a cycle is started at most once
            // whichever path gets here first.
            lock (_switchTestRunningLocker)
            {
                if (!_switchTestRunning)
                {
                    _switchTestRunning = true;
                    StartSwitchTest();
                }
            }
        }

        #region 使用连续测试方法测试开关
        /// <summary>
        /// Opens a switch cycle. It clears the per-cycle lists and moves the row index on, so
        /// values from the previous cycle cannot count toward this one.
        /// </summary>
        private void StartSwitchTest()
        {
            this._eachOpenValues.Clear();
            this._eachCloseValues.Clear();
            _swTestState = SWTestState.Start;
            _currentTestIndex ++;
            _switchTestRunning = true;


            //added fig -> chart
            if (this._currentTestIndex > 0) UIHelper.UIThreadSafe(
                this,
                () =>
                {
                    this.switchChart.AddSplitLine("dashline", double.NaN, ThemesManager.Theme.SwitchChatSplitLineClr);
                });
        }

        /// <summary>
        /// Closes the current cycle. Once the index has reached the last repeat (_repeats - 1), the
        /// whole test ends; otherwise the cycle values are merged and the next cycle waits for the
        /// PV handler.
        /// </summary>
        private void StopSwitchTest()
        {
            _swTestState = SWTestState.Stop;

            if (this._currentTestIndex >= this._repeats - 1) StopAutoTest();
            else
            {
                // Merging happens here only for cycles that are not the last; StopAutoTest merges
                // the last one.
                this._openValues.AddRange(this._eachOpenValues);
                this._closeValues.AddRange(this._eachCloseValues);
                // Clearing the flag lets the PV handler start the next cycle once the reading
                // returns near zero.
                _switchTestRunning = false;

                //added fig -> chart
                UIHelper.UIThreadSafe(
                    this,
                    () =>
                    {
                        this.switchChart.AddSplitLine("dashline", double.NaN, ThemesManager.Theme.SwitchChatSplitLineClr);
                    });
            }
        }
        #endregion

        /// <summary>
        /// 暂停还数
        /// </summary>
        protected virtual void PauseAutoTest(object sender, EventArgs e)
        {
            // Only the state changes here. The state handler pauses the ramp, and rolls the state
            // back if that fails.
            RunningInfo.RunningState = RunningState.AutoPause;
        }

        /// <summary>
        /// 继续
        /// </summary>
        protected virtual void ContinueAutoTest(object sender, EventArgs e)
        {
            LogHelper.WriteInfo(typeof(int), "ContinueAutoTest(object sender, EventArgs e)");
            // The AutoRunning handler resumes a stopped ramp and restores the running layout.
            RunningInfo.RunningState = RunningState.AutoRunning;
        }

        /// <summary>
        /// 判断动作过程值是否符合绩效要求
        /// </summary>
        /// <returns>true, 达到；false，未达到</returns>
        private bool FitCondition()
        {
            // HighLow checks the closing values; every other action type checks the opening
            // values.
            List<TValue> actionValues = (_switchActionType == SwitchSetActionType.HighLow) ? _eachCloseValues : _eachOpenValues;
            int valueCount = actionValues.Count;
            // The last three values must each differ from the one before by no more than
            // _condicationValue. With a threshold of 0.4, the values 50.1, 50.3, 50.2 differ by
            // 0.2 and 0.1, so the result is true. Fewer than three values always gives false.
            if (valueCount >= 3) //判断最近三个动作变化是否足够小
            {
                int endIndex = valueCount - 3;

                double v2to1 = Math.Abs((float)(actionValues[endIndex] - actionValues[endIndex + 1]));
                if (v2to1 > _condicationValue)
                    return false;
                double v3to2 = Math.Abs((float)(actionValues[endIndex + 1] - actionValues[endIndex + 2]));
                if (v3to2 > _condicationValue)
                    return false;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Adjusts the axis. 根据采集到的最大值和最小值，调整坐标
        /// </summary>
        private void AdjustAxis()
        {
            // Nothing is fitted until the tracked extremes differ, for example when only one
            // action value has been seen.
            if (_chartAxisYmax <= _chartAxisYmin)
                return;

            double actualUpper = _chartAxisYmax;
            double actualLower = _chartAxisYmin;

            // The target view puts the action range in the middle 70% of the axis. For min 40, max
            // 60 and 200 px, the visible span is 20/0.7 = 28.57, the scale is 0.143 per pixel and
            // the lower bound is 40 - 4.29 = 35.71.
            double totalAxisYScale = (actualUpper - actualLower) / (1 - 2 * _adjustChartPercent) / this.switchChart.AxisY.PixelLength;
            double totalAxisYLower = actualLower - _adjustChartPercent * (actualUpper - actualLower) / (1 - 2 * _adjustChartPercent);

            // 刚开始时，一下子调整可视区域
            // 一般情况下，调整步伐
            if (Math.Abs(totalAxisYScale - switchChart.AxisY.Scale) / totalAxisYScale <= _adjustChartPercent)
            {
                switchChart.AxisY.Lower = totalAxisYLower;
                switchChart.AxisY.Scale = totalAxisYScale;
            }
            else
            {
                switchChart.AxisY.Lower += (totalAxisYLower - switchChart.AxisY.Lower) / _adjustChartStep;
                switchChart.AxisY.Scale += (totalAxisYScale - switchChart.AxisY.Scale) / _adjustChartStep;
            }
        }

        /// <summary>
        /// 实时采集模式中，开始测试
        /// </summary>
        private void StartManualTest(object sender, EventArgs e)
        {
            // Clear the result record table
            // 清空记录值
            this._openValues.Clear();
            // Only the totals are cleared here; the per-cycle lists are left as they are.
            this._closeValues.Clear();

            // Start the new test
            RunningInfo.RunningState = RunningState.ManualRunning;
        }
        /// <summary>
        /// 实时采集模式中，暂停测试
        /// </summary>
        protected virtual void PauseManualTest(object sender, EventArgs e)
        {
            // The state handler has no case for the manual states, so these transitions only hide
            // F2 and F4.
            RunningInfo.RunningState = RunningState.ManualPause;
        }

        /// <summary>
        /// 继续测试
        /// </summary>
        protected virtual void ContinueManualTest(object sender, EventArgs e)
        {
            RunningInfo.RunningState = RunningState.ManualRunning;
        }

        /// <summary>
        /// 测试停止
        /// </summary>
        private void StopTest(object sender, EventArgs e)
        {
            // An automatic test ends through StopAutoTest, which stops the ramp and merges values.
            // A manual test goes straight to Finished.
            if (RunningInfo.RunningState == RunningState.AutoRunning)
                this.StopAutoTest();
            else if (RunningInfo.RunningState == RunningState.ManualRunning)
                RunningInfo.RunningState = RunningState.Finished;
        }

        /// <summary>
        /// 显示结果
        /// </summary>
        private void InitialReusltView()
        {
            // The result array in RunningInfo is filled first, before the result point lists are
            // read from it below.
            this.ConvertToRunningResult();

            // 结果概述
            #region pnlResultGeneral
            ucTable generalResultTable = new ucTable();
            generalResultTable.Size = new Size(480, 200);
            generalResultTable.Location = new Point(0, 0);
            generalResultTable.Parent = this.pnlResultGeneral;

            generalResultTable.PaddingTop = 0;
            generalResultTable.ColumnHeadHeight = 0;
            // The general table has four 120 px columns: label and value pairs, two per row.
            generalResultTable.ColumnHeadAlwaysVisible = false;

            generalResultTable.AddColumn(string.Empty, 120);
            generalResultTable.AddColumn(string.Empty, 120);
            generalResultTable.AddColumn(string.Empty, 120);
            generalResultTable.AddColumn(string.Empty, 120);

            List<TResultContactPointList> list = RunningInfo.ConvertToContactResultPointLists();

            string unit = this.UUT.InputRange.UnitName;
            // The setpoint shown and the averages below come from the first result list only.
            TValue setPointValue = list[0].GetSetpointValue();

            // Max count of repeats
            int maxRepeats = 1;
            // The data table gets as many repeat rows as the longest result list, and at least
            // one.
            foreach (var testList in list)
            {
                if (maxRepeats < testList.Count)
                    maxRepeats = testList.Count;
            }
            // Compute Value
            double maxDeadband = 0, minDeadband = 0;
            if (UUT is TemperatureSwitch)
            {
                maxDeadband = (UUT as TemperatureSwitch).DeadbandMax;
                minDeadband = (UUT as TemperatureSwitch).DeadbandMin;
            }
            else 
            {
                maxDeadband = (UUT as LimitSwitch).DeadbandMax;
                minDeadband = (UUT as LimitSwitch).DeadbandMin;
            }

            TValue avgActionPoint, avgResetPoint;
            double actionSpan;

            // For HighHigh, openings average to the action point and closings to the reset point;
            // for other types it is the reverse.
            avgActionPoint = list[0].GetSwitchingValueAvg(_switchActionType == SwitchSetActionType.HighHigh ? SwitchStatus.Opened : SwitchStatus.Closed, out actionSpan);
            avgResetPoint = list[0].GetSwitchingValueAvg(_switchActionType == SwitchSetActionType.HighHigh ? SwitchStatus.Closed : SwitchStatus.Opened, out actionSpan);

            // SP Deviation
            ErrorResult spDeviationResult = TErrorCalculation.CalculateSwitchSetPointDiviationError(UUT, setPointValue, avgResetPoint);
            ErrorResult repeatabilityResult = null;
            // Repeatability is only computed when more than one repeat exists; otherwise its cell
            // stays empty.
            if (maxRepeats > 1)
                repeatabilityResult = TErrorCalculation.CalculateSwitchRepeatability(UUT, setPointValue, actionSpan);

            // Deadband Actual Value
            TValue deadbandValue = new TValue(Math.Abs(avgActionPoint - avgResetPoint), avgActionPoint.Decimals);
            double deadbandError = 0.0;
            // The deadband error is the distance outside the allowed band. With limits 2..5, a
            // deadband of 6.3 gives 1.3 and a deadband of 1.5 gives 0.5. Inside the band it is 0.
            if (deadbandValue < minDeadband)
                deadbandError = Math.Abs(minDeadband - deadbandValue);
            else if (deadbandValue > maxDeadband)
                deadbandError = Math.Abs(deadbandValue - maxDeadband);

            // Pass or fail depends only on the set-point deviation. The deadband and repeatability
            // results only colour their cells.
            _isPassed = !spDeviationResult.IsOver;
            // The deadband values are formatted with the decimals of the set-point error, so all
            // error cells use the same precision.
            int errorDecimals = spDeviationResult.RealError.Decimals;

            // The tolerance text spans columns 1 to 3 of its row.
            TableRow row = generalResultTable.AddRow(50,
                StringsManager.GetString("Tolerance"), "", "", "");
            generalResultTable.MergeCells(row[1], 1, 3); 
            generalResultTable.SetCellText(row.Number, 1, spDeviationResult.ToleranceText);

            row = generalResultTable.AddRow(50,
               StringsManager.GetString("SetPointDeviation"), "", StringsManager.GetString("Repeatability"), "");

            generalResultTable.SetCellText(row.Number, 1, spDeviationResult.RealErrorText, spDeviationResult.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            generalResultTable.SetCellText(row.Number, 3, repeatabilityResult == null ? string.Empty : repeatabilityResult.RealErrorText, repeatabilityResult != null && repeatabilityResult.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

            row = generalResultTable.AddRow(50,
                StringsManager.GetString("DifferentialGap"), "", StringsManager.GetString("DifferentialGapError"), "");
            generalResultTable.SetCellText(row.Number, 1, TextConverter.Format((float)deadbandValue, errorDecimals, false), deadbandError > 0 ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            generalResultTable.SetCellText(row.Number, 3, TextConverter.Format(deadbandError, errorDecimals, false), deadbandError > 0 ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);


            #endregion

            #region  this.pnlResultData

            ucTable resultTable = new ucTable();
            resultTable.Location = new Point(0, 60);
            resultTable.Size = new Size(480, 270);
            resultTable.Parent = this.pnlResultData;

            resultTable.PaddingTop = 0;
            resultTable.ColumnHeadHeight = 0;
            resultTable.ColumnHeadAlwaysVisible = false;

            resultTable.AddColumn(string.Empty, 160);
            resultTable.AddColumn(string.Empty, 160);
            resultTable.AddColumn(string.Empty, 160);

            // Same setpoint, title and repeat row layout as the live table, with taller header
            // rows.
            TableRow spRow = resultTable.AddRow(60,
                StringsManager.GetString("Setpoint"),
                string.Format("{0}\n{1}", setPointValue.ToString(), unit),
                string.Empty);
            resultTable.MergeCells(spRow[1], 1, 2);

            resultTable.AddRow(60,
                StringsManager.GetString("Task_Repeat"),
                string.Format("{0}\n{1}", StringsManager.GetString("Switch_ActionPoint"), unit),
                string.Format("{0}\n{1}", StringsManager.GetString("Switch_ResetPoint"), unit));

            int startRowNum = 0;
            for (int i = 0; i < maxRepeats; i++)
            {
                TableRow dataRow = resultTable.AddRow(40, (i + 1).ToString());
                // Keeps the number of the first repeat row, so each repeat i is written at
                // startRowNum + i.
                if (i == 0) startRowNum = dataRow.Number;
            }

            // 填写新的行数据
            int columnStartIndex = 1;

            // The status-to-column rule is the one used in the live handler: for HighHigh, Opened
            // goes to the action column and Closed to the reset column. Missing points leave their
            // cells empty.
            foreach (TResultContactPointList resultList in list)
            {
                for (int i = 0; i < maxRepeats; i++)
                {
                    TResultContactPoint value;
                    value = resultList[i, SwitchStatus.Opened];
                    if (value != null)
                        resultTable.SetCellText(startRowNum + i, _switchActionType == SwitchSetActionType.HighHigh ? columnStartIndex : columnStartIndex + 1, value.ActionValue.ToString());
                    value = resultList[i, SwitchStatus.Closed];
                    if (value != null)
                        resultTable.SetCellText(startRowNum + i, _switchActionType == SwitchSetActionType.HighHigh ? columnStartIndex + 1 : columnStartIndex, value.ActionValue.ToString());
                }
            }

            #endregion
        }

        private void ConvertToRunningResult()
        {
            // Every result point is built from the first running point. Its RepeatIndex is set to
            // the row just before each point is built.
            TContactRunningPoint runningPoint = RunningInfo.RunningPointList[0][0] as TContactRunningPoint;
            if (RunningInfo.ContactRunningResultPointListArray[0] == null)
                RunningInfo.ContactRunningResultPointListArray[0] = new TContactRunningResultPointList();
            // The entry is created when absent and always cleared, so a restarted test does not
            // keep rows from earlier.
            RunningInfo.ContactRunningResultPointListArray[0].Clear();

            // valueCount is the larger of the two totals. At most _repeats rows are written, and a status
            // with fewer values leaves its later rows empty.
            int valueCount = (this._openValues.Count <= this._closeValues.Count) ? this._closeValues.Count : this._openValues.Count;
            // Both branches write min(_repeats, valueCount) rows. With _repeats 3, 3 opens and 2
            // closes, rows 0 to 2 get opens and row 2 has no closed entry.
            if (valueCount > 0)
            {
                int rowCount = 0;
                if (_repeats >= valueCount)
                {
                    rowCount = valueCount;
                    for (int i = 0; i < rowCount; i++)
                    {
                        if (_openValues.Count - 1 >= i)
                        {
                            runningPoint.RepeatIndex = i;
                            RunningInfo.ContactRunningResultPointListArray[0][i, SwitchStatus.Opened] = new TContactRunningResultPoint(runningPoint, SwitchStatus.Opened, _openValues[i]);
                        }
                        if (_closeValues.Count - 1 >= i)
                        {
                            runningPoint.RepeatIndex = i;
                            RunningInfo.ContactRunningResultPointListArray[0][i, SwitchStatus.Closed] = new TContactRunningResultPoint(runningPoint, SwitchStatus.Closed, _closeValues[i]);
                        }
                    }
                }
                else
                {
                    rowCount = _repeats;
                    for (int i = 0; i < rowCount; i++)
                    {
                        if (i < _openValues.Count)
                        {
                            runningPoint.RepeatIndex = i;
                            RunningInfo.ContactRunningResultPointListArray[0][i, SwitchStatus.Opened] = new TContactRunningResultPoint(runningPoint, SwitchStatus.Opened, _openValues[i]);
                        }
                        if (i < _closeValues.Count)
                        {
                            runningPoint.RepeatIndex = i;
                            RunningInfo.ContactRunningResultPointListArray[0][i, SwitchStatus.Closed] = new TContactRunningResultPoint(runningPoint, SwitchStatus.Closed, _closeValues[i]);
                        }
                    }
                }

            }

        }

        /// <summary>
        /// 重测
        /// </summary>
        private void Restart(object sender, EventArgs e)
        {
            // The result tables built by InitialReusltView are removed from the panels, so the
            // next Finished state adds fresh ones.
            this.pnlResultGeneral.Controls.Clear();
            this.pnlResultData.Controls.Clear();
            this.pnlResultGraph.Controls.Clear();
            // The chart is rebuilt, which resets the Y axis to the full input range.
            InitialSwitchChart();
            if (this.switchDataTable != null)
            {
                // The live table is detached and disposed before InitialDataTable adds a new one
                // to pnlGraph, so two tables never share the slot.
                switchDataTable.RemoveAllRows();
                this.switchDataTable.Visible = false;
                this.switchDataTable.Parent = null;
                this.switchDataTable.Dispose();
                this.switchDataTable = null;
            }
            InitialDataTable();

            // Returning to AutoReady shows the ready layout with the Run button again.
            RunningInfo.RunningState = RunningState.AutoReady;
        }

        /// <summary>
        /// 保存结果
        /// </summary>
        private void SaveResult(object sender, EventArgs e)
        {
            // The input channel is reset before the save dialog opens. Only an OK from the dialog
            // closes this form with OK.
            _inputCH.Reset();
            SaveInfoForm fr = new SaveInfoForm(RunningInfo, _isPassed);
            if (fr.ShowDialog() == DialogResult.OK)
                this.DialogResult = DialogResult.OK;
            fr.Dispose();
        }

        /// <summary>
        /// Change the info dialalng
        /// </summary>
        private void ChangeView(object sender, EventArgs e)
        {
            // The F1 icon alternates between Table and Picture on every press.
            this.btnF1.Image = this.btnF1.Image == ImagesManager.File.Table ? ImagesManager.File.Picture : ImagesManager.File.Table;
            if (RunningInfo.RunningState == RunningState.Finished)
            {
                // One of each pair is visible and the other hidden, so toggling both swaps the
                // views: the result panels when finished, otherwise the live table and chart.
                this.pnlResultData.Visible = !this.pnlResultData.Visible;
                this.pnlResultGraph.Visible = !this.pnlResultGraph.Visible;
            }
            else
            {
                this.switchDataTable.Visible = !this.switchDataTable.Visible;
                this.switchChart.Visible = !this.switchChart.Visible;
            }
        }

        protected override void ExitTest(object sender, EventArgs e)
        {

            // In the ready or finished state the form closes at once, with no confirmation, after
            // stopping any sources and resetting the input channel.
            if (RunningInfo.RunningState == RunningState.AutoReady
                || RunningInfo.RunningState == RunningState.Finished)
            {
                if (this._inputCH.IsCanAutoSource || _inputCH.IsCanSource) this._inputCH.StopSource();
                if (_outputCH.IsCanAutoSource || _outputCH.IsCanSource) this._outputCH.StopSource();
                this._inputCH.Reset();
                base.DialogResult = DialogResult.Cancel;
                return;
            }

            // In any other state the user confirms first; Cancel leaves everything running.
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskToExitTest"),
                StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) == DialogResult.Cancel)
                return;
            this._inputCH.Reset();
           
            // A running or paused test is stopped and the live table rebuilt, and the method
            // returns without closing the form, which stays on the screen StopAutoTest leads to.
            if (((RunningInfo.RunningState == RunningState.AutoRunning) || (RunningInfo.RunningState == RunningState.ManualRunning)
                || (RunningInfo.RunningState == RunningState.AutoPause) || (RunningInfo.RunningState == RunningState.ManualPause)))
            {
                StopAutoTest(); if (this._inputCH.IsCanAutoSource || _inputCH.IsCanSource) this._inputCH.StopSource();
                if (_outputCH.IsCanAutoSource || _outputCH.IsCanSource) this._outputCH.StopSource();

                if (this.switchDataTable != null)
                {
                    this.switchDataTable.RemoveAllRows();
                    this.switchDataTable.Visible = false;
                    this.switchDataTable.Parent = null;
                    this.switchDataTable.Dispose();
                    this.switchDataTable = null;
                }
                InitialDataTable();
                return;
            }
            // Any other state (for example a manual ready state) stops the sources and closes with
            // Cancel.
            if (this._inputCH.IsCanAutoSource || _inputCH.IsCanSource) this._inputCH.StopSource();
            if (_outputCH.IsCanAutoSource || _outputCH.IsCanSource) this._outputCH.StopSource();
            base.DialogResult = DialogResult.Cancel;

        }

        protected override void UnRegisterEvents()
        {
            // The base form calls this to detach the channel and power-source handlers.
            this.InitializeEvents(false);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing">true if managed resources should be discarded; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when it exists, then lets the base form release the
            // rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Name = "TemperatureSwitchTestForm";
            this.Text = "TemperatureSwitchTestForm";
            this.ResumeLayout(false);

        }

        #endregion

        #region 对象变量声明

        /// <summary>
        /// Ramp range set in the constructor: the input range clipped to the sensor limits for a
        /// temperature switch, the full input range otherwise. tic reads it to build reverse ramps.
        /// </summary>
        private VALBERA.Module.Common.TRange _Range;
        private OutputManagerWithSlope SlopeOutPutManager;
        /// <summary>
        /// Full ramp configuration. StartAutoTest applies it, and tic applies it again after the
        /// action edge.
        /// </summary>
        private VALBERA.Module.Functions.SlopeConfig SlopeConfig;
        /// <summary>
        /// 当前测试实例是否测试成功
        /// </summary>
        private bool _isPassed;
        /// <summary>
        /// Limit in minutes, compared against the elapsed TimeSpan in the PV handler.
        /// </summary>
        private int _totalTestTimeLimit = 30;
        /// <summary>
        /// Default ramp duration from the UUT. tic scales it by the action position and uses it
        /// unscaled when the action is below LRV.
        /// </summary>
        private uint testTime = 0;
        /// <summary>
        /// Start while a cycle accepts readings and switch events; Stop between cycles and after
        /// the test ends.
        /// </summary>
        private SWTestState _swTestState = SWTestState.Stop;
        /// <summary>
        /// Lock held by StopAutoTest for the whole of its run.
        /// </summary>
        private object _switchAutoStopLocker = new object();
        private IContainer components = null;
        #endregion
    }
}
