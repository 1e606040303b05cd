/*
 * Runs a flow-integrator test screen. It lays out the channel panels and one data-table row per
 * repeat, then steps through the running point list as the operator presses Run, Next, Previous
 * and Pause. Input PV changes unlock output entry once flow falls to zero. A typed output value is
 * pushed into the indication channel and recorded as a reading through ReadingCurrentTestPoint and
 * RecordProcessTestPoint. The OnRunningPointChanged and OnReadingIndexChanged handlers restyle the
 * bound rows and write each finished reading's output and its error, which is the recorded output
 * minus the integrator's total flow. RunningInfo.RunningState is the shared switch: its changes
 * reach RunningInfo_OnRunningStateChanged, which rebuilds the bottom buttons and, on FinishedTest,
 * the result tables, while Restart rebuilds the tables and returns to Ready.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Windows.Forms;
using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Error;
using VALBERA.App.Task.TestForm.Channels;
using VALBERA.App.Task.TestForm.Components;
using SelreFen.Application.Core;
using SelreFen.OS;
using SelreFen.IO.Log;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;

namespace VALBERA.App.Task.TestForm
{
    /// <summary>
    /// Relies on UUT being a FlowIntegrator: the constructor, every tolerance check and the
    /// tolerance header cast UUT to it and read TotalFlow, KParam, Decimals and PermissibleeError.
    /// </summary>
    public class FlowIntegratorTestForm : TestsForm
    {

        /// <summary>
        /// Shows the running point list; it is hidden in Ready and FinishedTest and made visible
        /// when StartManualTest begins a run.
        /// </summary>
        protected ucTestInfoBar testInfoBar;
        protected ucTestStartMenu startMenu;
        /// <summary>
        /// Total flow of the integrator, kept with its decimals; every error in this form is the
        /// recorded output minus this value.
        /// </summary>
        private TValue SetpointInFlow;
        /// <summary>
        /// Total flow divided by KParam, e.g. 1000 / 10 = 100; recorded as the input of every
        /// reading and written into the input column of finished rows.
        /// </summary>
        private double setPointValue;

        /// <summary>
        /// Resolved from RunningInfo in the constructor; most handlers dereference both channels
        /// without null checks, so they must be set before any event is wired.
        /// </summary>
        protected TestChannel _inputCH = null;
        protected TestChannel _outputCH = null;
        /// <summary>
        /// Point the operator is on; assigned only by MoveToNextTestPoint and
        /// MoveToPreviousTestPoint and used as the key when readings are recorded.
        /// </summary>
        protected TProcessRunningPoint _currentPoint = null;
        protected int _currentErrorGraphPointIndex = -1;
        protected bool _currentPointCanAutoRead = false;
        /// <summary>
        /// Row being filled; change it through CurrentRow so the output-cell tap handler follows
        /// the selection.
        /// </summary>
        protected TableRow _currentRow = null;
        private System.ComponentModel.IContainer components = null;

        #region overrided properties
        /// <summary>
        /// Setting a different non-null row attaches OutputTextBoxTapped to that row's output cell
        /// (column 2) when the output channel is an indication channel. The handler is removed
        /// before it is added, so selecting the same row again never stacks it. The setter does not
        /// detach it from the old row; the point-change and reading-index handlers do that when a
        /// row is finished.
        /// </summary>
        public virtual TableRow CurrentRow
        {
            get
            {
                return _currentRow;
            }
            set
            {
                if (_currentRow != value)
                {
                    _currentRow = value;
                    if (_currentRow != null && _outputCH.IsIndication)
                    {
                        _currentRow[2].OnTableCellClick -= OutputTextBoxTapped;
                        _currentRow[2].OnTableCellClick += OutputTextBoxTapped;
                    }
                }
            }
        }
        #endregion

        #region constructor Function
        /// <summary>
        /// Order matters here: the controls must exist before channels are assigned to them,
        /// CreateDataTable needs the point list and the units of UUT, and the state handler is
        /// subscribed before RunningState is set to Ready so that this first transition can reach
        /// it.
        /// </summary>
        public FlowIntegratorTestForm(TRunningInfo runningInfo)
            :base(runningInfo)
        {
            this.InitializeComponent();
            //-----------------------------------------
            this.SuspendLayout();
            InitailTestFormComponents();
            FlowIntegrator FI = UUT as FlowIntegrator;
            // Target value for all error calculations: TotalFlow rounded to the integrator's
            // decimals.
            this.SetpointInFlow = new TValue(FI.TotalFlow, FI.Decimals);
            // Example: TotalFlow 500 and KParam 5 give 100; a KParam of 0 gives Infinity, or NaN
            // when TotalFlow is also 0, by double arithmetic.
            this.setPointValue = (UUT as FlowIntegrator).TotalFlow / (UUT as FlowIntegrator).KParam;
            //-----------------------------------------
            _inputCH = GetTestCh(RunningInfo.InputCH);
            _outputCH = GetTestCh(RunningInfo.OutputCH);
            inputChControl.TestCH = _inputCH;
            outputChControl.TestCH = _outputCH;
            // Both ranges come from the task's instrument, not from UUT.
            inputChControl.Range = runningInfo.Task.Instrument.InputRange;
            outputChControl.Range = runningInfo.Task.Instrument.OutputRange;
            connectionGraph.Image = RunningInfo.ConnectionGraph;
            //-----------------------------------------
            testInfoBar.RunningPointList = RunningInfo.RunningPointList;
            CreateDataTable();
            // PV handlers are attached before the state is set, so channel readings reach the form
            // from the start.
            InitializeEvents(true);
            RunningInfo.OnRunningStateChanged += RunningInfo_OnRunningStateChanged;
            RunningInfo.RunningState = VALBERA.Documenting.Common.RunningState.Ready;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds the fixed 480-pixel-wide layout by hand: the info bar and graph panel both start
        /// at y = 120, and the data panel starts at y = 160. Which of them is visible is decided
        /// later by the state handler and ChangeView.
        /// </summary>
        protected void InitailTestFormComponents()
        {

            testInfoBar = new ucTestInfoBar();
            testInfoBar.Location = new Point(0, 120);
            testInfoBar.Parent = this;

            pnlGraph = new ucPanel();
            pnlGraph.Size = new Size(480, 570);
            pnlGraph.Location = new System.Drawing.Point(0, 120);
            pnlGraph.Parent = this;

            pnlData = new ucPanel();
            pnlData.Size = new Size(480, 570);
            pnlData.Location = new System.Drawing.Point(0, 160);
            pnlData.Parent = this;
            // Result panels are created here, before the channel controls, so they exist before
            // any state change touches them.
            InitialResultPnls();
            inputChControl = new ucTestChannel();
            inputChControl.Location = new Point(0, 155);
            // Inside the graph panel the output control sits at the top (y = 5), the input control
            // below it at y = 155 and the connection picture at y = 300.
            inputChControl.Parent = pnlGraph;
            inputChControl.BottomBorder = true;

            outputChControl = new ucTestChannel();
            outputChControl.Location = new System.Drawing.Point(0, 5);
            outputChControl.Parent = pnlGraph;
            outputChControl.BottomBorder = true;

            connectionGraph = new ucPictureBox();
            connectionGraph.Location = new System.Drawing.Point(1, 300);
            connectionGraph.Size = new Size(475, 270);
            connectionGraph.SizeMode = PictureBoxSizeMode.CenterImage;
            connectionGraph.Parent = pnlGraph;

        }

        /// <summary>
        /// Creates the three panels shown after FinishedTest: a 50-pixel tolerance strip at y = 120
        /// and a 460-pixel data panel directly below at y = 170. The result graph panel gets a
        /// parent only, with no size or location.
        /// </summary>
        protected virtual void InitialResultPnls()
        {
            pnlResultGeneral = new ucPanel();
            pnlResultGeneral.Size = new Size(480, 50);
            pnlResultGeneral.Location = new Point(0, 120);
            pnlResultGeneral.Parent = this;

            pnlResultGraph = new ucPanel();
            pnlResultGraph.Parent = this;

            pnlResultData = new ucPanel();
            pnlResultData.Size = new Size(480, 460);
            pnlResultData.Location = new System.Drawing.Point(0, 170);
            pnlResultData.Parent = this;
        }

        /// <summary>
        /// Builds a header table 70 pixels high over a body table at y = 70, each with four
        /// 120-pixel columns filling the 480-pixel panel. The body gets one 50-pixel row per
        /// repeat. Row and point reference each other through BindingObject, which is how the later
        /// handlers find a point's row and a row's point.
        /// </summary>
        protected virtual void CreateDataTable()
        {
            dataTableHead = new ucTable();
            dataTableHead.Location = new Point(0, 0);
            dataTableHead.Size = new Size(480, 70);
            dataTableHead.Parent = pnlData;
            dataTableHead.PaddingTop = 0;
            dataTableHead.ColumnHeadAlwaysVisible = false;
            dataTableHead.ColumnHeadHeight = 0;

            // Column order used by every handler: 0 repeat, 1 input, 2 output, 3 error; cells are
            // addressed by these indexes.
            dataTableHead.AddColumn(string.Empty, 120);
            dataTableHead.AddColumn(string.Empty, 120);
            dataTableHead.AddColumn(string.Empty, 120);
            dataTableHead.AddColumn(string.Empty, 120);

            dataTableHead.AddRow(70, new string[]
            {
                string.Format("{0}", StringsManager.GetString("Task_Repeat")),
                string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), UUT.InputRange.UnitName),
                string.Format("{0}\n{1}", StringsManager.GetString("Task_Output"), UUT.OutputRange.UnitName),
                string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), UUT.OutputRange.UnitName)
            });

            normalDataTable = new ucTable();
            normalDataTable.Location = new Point(0, 70);
            normalDataTable.Size = new Size(480, 500);
            normalDataTable.Parent = pnlData;
            normalDataTable.PaddingTop = 0;
            normalDataTable.ColumnHeadHeight = 0;
            normalDataTable.ColumnHeadAlwaysVisible = false;

            normalDataTable.AddColumn(string.Empty, 120);
            normalDataTable.AddColumn(string.Empty, 120);
            normalDataTable.AddColumn(string.Empty, 120);
            normalDataTable.AddColumn(string.Empty, 120);

            // Example: Repeats = 3 gives rows labelled 0, 1 and 2 when each repeat starts with a
            // process point.
            for (int np = 0; np < RunningInfo.RunningPointList.Repeats; np++)
            {
                var points = RunningInfo.RunningPointList[np];
                // Only the first point of each repeat is examined; a repeat whose first point is
                // not a TProcessRunningPoint gets no row.
                TRunningPoint tp = points[0];

                if (tp is TProcessRunningPoint)
                {
                    TProcessRunningPoint pp = tp as TProcessRunningPoint;
                    var row = normalDataTable.AddRow(50, np.ToString(), null);
                    // The low byte of Flag is compared with reading indexes later; 0 marks the row
                    // as showing the first reading.
                    row.Flag = 0;
                    row.BindingObject = tp;
                    // Restart calls this method again, which rebinds every point to a freshly
                    // created row.
                    tp.BindingObject = row;
                }
            }
        }

        /// <summary>
        /// With true, the handlers are detached before they are attached, so two calls still leave
        /// one subscription per channel. With false, the handlers are only detached;
        /// UnRegisterEvents uses this.
        /// </summary>
        protected virtual void InitializeEvents(bool initial)
        {
            if (initial)
            {
                _inputCH.OnPVTextChanged -= _inputCH_OnPVTextChanged;
                _outputCH.OnPVTextChanged -= _outputCH_OnPVTextChanged;
                _inputCH.OnPVTextChanged += _inputCH_OnPVTextChanged;
                _outputCH.OnPVTextChanged += _outputCH_OnPVTextChanged;
            }
            else
            {
                _inputCH.OnPVTextChanged -= _inputCH_OnPVTextChanged;
                _outputCH.OnPVTextChanged -= _outputCH_OnPVTextChanged;
            }
        }
        #endregion

        #region eventHanlding
        /// <summary>
        /// Last input PV seen; used to detect the step from a positive flow down to zero.
        /// </summary>
        double prePV = 0.0;
        /// <summary>
        /// StartManualTest assigns the output text box tap handler only while this is 0 and then
        /// increments it, so later starts do not assign it again.
        /// </summary>
        int token = 0;
        /// <summary>
        /// True while flow has stopped; OutputTextBoxTapped opens value entry only when this is
        /// set.
        /// </summary>
        bool isCanRecordFlow = false;

        /// <summary>
        /// Tracks from the input PV whether flow has stopped. Example: readings 4.2, 1.0, 0 set
        /// isCanRecordFlow at the 0, and a later 0.3 clears it. A zero after a zero, or after a
        /// negative value, changes nothing. The update runs through UIHelper.UIThread, whose second
        /// delegate detaches this handler.
        /// </summary>
        protected virtual void _inputCH_OnPVTextChanged(TestChannel testCh, string pvText, TValue pv)
        {
            UIHelper.UIThread(this, () =>
            {
                if (prePV > 0.0 && pv.Value == 0.0 && !isCanRecordFlow) //停止工作 当前为0
                {
                    isCanRecordFlow = true;
                }
                else if (isCanRecordFlow && pv.Value != 0.0)//工作中
                {
                    isCanRecordFlow = false;
                }
                prePV = pv.Value;
            },
            () =>
            {
                _inputCH.OnPVTextChanged -= _inputCH_OnPVTextChanged;
            });
        }

        /// <summary>
        /// Copies the output PV text into the output cell of the current row. Over-range wins over
        /// stabled: an over-range reading is drawn in alarmColor even when it is also stable.
        /// Otherwise a stable reading gets stabledColor, and any other reading the active fore
        /// color. Nothing is written while no row is current, as in Ready or right after Restart.
        /// </summary>
        protected virtual void _outputCH_OnPVTextChanged(TestChannel testCh, string pvText, TValue pv)
        {
            UIHelper.UIThread(this, () =>
            {

                if (CurrentRow != null)
                {
                    var color = TableCell.ActiveForeColor;
                    if (testCh.IsOverRange) color = alarmColor;
                    else if (testCh.IsStabled) color = stabledColor;
                    // The row number plus column 2 address the output cell of the current row.
                    normalDataTable.SetCellText(CurrentRow.Number, 2, pvText, color);
                }
            },
            () =>
            {
                _outputCH.OnPVTextChanged -= _outputCH_OnPVTextChanged;
            });
        }

        /// <summary>
        /// Subscribed by StartManualTest and detached on FinishedTest. When the walk moves between
        /// process points, this handler restarts the input source at the new set value and seeds
        /// the indication output channel. It also moves the reading-index subscription from the old
        /// point to the new one, writes the finished point's result into its row and highlights the
        /// new row. The condition also admits a move with no new point, so the last point left
        /// still gets its result written. WaitFinish restarts the source and RestartFinish stops
        /// it.
        /// </summary>
        protected virtual void RunningPointList_OnRunningPointChanged(TRunningPointList sender, TRunningPoint curPoint, TRunningPoint prePoint, RunningPointActionType changedType)
        {
            UIHelper.UIThread(this, () =>
            {
                switch (changedType)
                {
                    case RunningPointActionType.MovePreviousPoint:
                        if (curPoint is TProcessRunningPoint || (curPoint == null && prePoint is TProcessRunningPoint))
                        {
                            TProcessRunningResultPoint rp = null;
                            double errorValue = 0;
                            // Starts as over tolerance; only a computed result can clear it.
                            bool isOverError = true;//超差

                            normalDataTable.SuspendLayout();

                            // Stops reading-index events from the point being left, so its later
                            // reading changes no longer restyle rows.
                            if (prePoint != null)
                            {
                                if (prePoint.IsReadMulti)
                                    prePoint.OnReadingIndexChanged -= curPoint_OnReadingIndexChanged;
                            }

                            if (curPoint != null)
                            {
                                rp = RunningInfo.ProcessRunningResultPointList[curPoint];
                                // The error and pass flag computed here come from curPoint's
                                // result. The row of prePoint in the loop below uses its own
                                // result.
                                errorValue = rp.ProcessResultPoint.OutputValue.Value - SetpointInFlow.Value;
                                // Tolerance test: |error| minus PermissibleeError must exceed
                                // 0.0001 to count as over. Example: setpoint 100, output 100.5 and
                                // PermissibleeError 0.5 give 0.5 − 0.5 = 0, which is within;
                                // output 100.6 gives 0.1, which is over. The 0.0001 margin keeps
                                // an error equal to the limit from failing through rounding.
                                isOverError = Math.Abs(errorValue) - (UUT as FlowIntegrator).PermissibleeError > 0.0001;


                                _currentPointCanAutoRead = true;


                                // Operation on Input channel
                                if (_inputCH.IsCanSource)
                                {
                                    // Unlike the MoveNextPoint branch, this branch checks only
                                    // IsCanSource before it drives the input source to the point's
                                    // set value.
                                    _inputCH.StartOutput((double)curPoint.SetValue);
                                }

                                // Operation on Output channel
                                if (_outputCH.IsIndication)
                                {
                                    (_outputCH as IndicationTestChannel).ScaledValue = 0;
                                    (_outputCH as IndicationTestChannel).Channel.SetProcessValues(SetpointInFlow.Value);
                                }

                                // Detach before attach, so stepping back onto a point subscribes
                                // it exactly once.
                                if (curPoint.IsReadMulti)
                                {
                                    curPoint.OnReadingIndexChanged -= curPoint_OnReadingIndexChanged;
                                    curPoint.OnReadingIndexChanged += curPoint_OnReadingIndexChanged;
                                }
                            }

                            
                            // One pass over all rows. The row bound to prePoint gets its result
                            // and loses the tap handler, the row bound to curPoint is highlighted,
                            // and every row is marked not recordable.
                            foreach (TableRow row in normalDataTable.Rows)
                            {
                                if (prePoint != null && row.BindingObject == prePoint)
                                {
                                    var prePointResult = RunningInfo.ProcessRunningResultPointList[prePoint];
                                    if (prePointResult != null)
                                    {
                                        // A missing result for prePoint leaves its output and
                                        // error cells as they were.
                                        errorValue = prePointResult.ProcessResultPoint.OutputValue.Value - SetpointInFlow.Value;
                                        isOverError = Math.Abs(errorValue) - (UUT as FlowIntegrator).PermissibleeError > 0.0001;
                                        // Passes null as the point, so UpdateRowText draws these
                                        // cells in default colors, plus the alarm color for an
                                        // error beyond tolerance.
                                        UpdateRowText(row, null, errorValue, isOverError, prePointResult.ProcessResultPoint.ToValueTexts(row.Flag & 0xFF), false);
                                    }

                                    if (_outputCH.IsIndication)
                                        row[2].OnTableCellClick -= OutputTextBoxTapped;
                                }
                                else if (curPoint != null && row.BindingObject == curPoint)
                                {
                                    // A single-reading point gets its whole row highlighted and
                                    // the live output text copied in. A multi-reading point has
                                    // cells 0–2 highlighted, and only while the row's reading byte
                                    // is 0.
                                    if ((curPoint as TProcessRunningPoint).ReadingCount == 1)
                                    {
                                        // Setting CurrentRow also attaches the tap handler to this
                                        // row's output cell.
                                        CurrentRow = row;
                                        if (_outputCH.IsIndication)
                                            normalDataTable.SetCellText(CurrentRow.Number, 2, _outputCH.PVText, TableCell.ActiveForeColor);
                                        normalDataTable.SetRowText(row, null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                    }
                                    else if ((row.Flag & 0xFF) == 0)
                                    {
                                        CurrentRow = row;
                                        normalDataTable.SetCellText(row[0], null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                        normalDataTable.SetCellText(row[1], null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                        normalDataTable.SetCellText(row[2], null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                    }
                                }

                                // Every row is cleared from recording on each move, so no row
                                // stays recordable afterwards.
                                normalDataTable.SetRowRecordable(row, false);
                            }
                            normalDataTable.Invalidate();
                            // Scrolls to CurrentRow, which stays the previous row if no row
                            // matched curPoint.
                            normalDataTable.EnableRowVisible(CurrentRow);
                            normalDataTable.ResumeLayout();
                        }
                        break;
                    // Works like MovePreviousPoint, with two differences. The error and pass flag
                    // come from prePoint's result and are computed before the loop. The indication
                    // channel is seeded with the transfer function's nominal output for the total
                    // flow rather than the raw total flow.
                    case RunningPointActionType.MoveNextPoint:
                        if (curPoint is TProcessRunningPoint || (curPoint == null && prePoint is TProcessRunningPoint))
                        {
                            TProcessRunningResultPoint rp = null;
                            double errorValue = 0;
                            bool isOverError = true;//超差
                            if (prePoint != null)
                            {
                                if (prePoint.IsReadMulti)
                                    prePoint.OnReadingIndexChanged -= curPoint_OnReadingIndexChanged;
                                // Result of the point just left; its output minus the total flow
                                // becomes the error written to its row.
                                rp = RunningInfo.ProcessRunningResultPointList[prePoint];
                                errorValue = rp.ProcessResultPoint.OutputValue.Value - SetpointInFlow.Value;
                                isOverError = Math.Abs(errorValue) - (UUT as FlowIntegrator).PermissibleeError > 0.0001;
                            }

                            if (curPoint != null)
                            {
                                _currentPointCanAutoRead = true;
                                // Here either source flag is enough to start the input source at
                                // the new set value.
                                if (_inputCH.IsCanAutoSource || _inputCH.IsCanSource)
                                {
                                    _inputCH.StartOutput((double)curPoint.SetValue);
                                }
                                if (_outputCH.IsIndication)
                                {
                                    (_outputCH as IndicationTestChannel).ScaledValue = 0;
                                    (_outputCH as IndicationTestChannel).Channel.SetProcessValues(UUT.XferFunction.GetNominalOutput(SetpointInFlow.Value));
                                }

                                if (curPoint.IsReadMulti)
                                {
                                    curPoint.OnReadingIndexChanged -= curPoint_OnReadingIndexChanged;
                                    curPoint.OnReadingIndexChanged += curPoint_OnReadingIndexChanged;
                                }
                            }
                            
                            
                            normalDataTable.SuspendLayout();

                            foreach (TableRow row in normalDataTable.Rows)
                            {
                                if (prePoint != null && row.BindingObject == prePoint)
                                {
                                    // rp is set only when prePoint exists, so the first move of a
                                    // run writes nothing here.
                                    if (rp != null)
                                        UpdateRowText(row, null, errorValue, isOverError, rp.ProcessResultPoint.ToValueTexts(row.Flag & 0xFF), false);
                                    if (_outputCH.IsIndication)
                                        row[2].OnTableCellClick -= OutputTextBoxTapped;
                                }
                                else if (row.BindingObject == curPoint && curPoint != null)
                                {
                                    // A multi-reading point matches when its row's reading byte
                                    // equals the point's current reading index; rows are created
                                    // with byte 0, so the first reading matches.
                                    if ((curPoint as TProcessRunningPoint).ReadingCount == 1 || (row.Flag & 0xFF) == (curPoint as TProcessRunningPoint).CurrentReadingIndex)
                                    {
                                        CurrentRow = row;
                                        if (_outputCH.IsIndication)
                                            normalDataTable.SetCellText(CurrentRow.Number, 2, _outputCH.PVText, TableCell.ActiveForeColor);
                                        normalDataTable.SetCellText(row[0], null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                        normalDataTable.SetCellText(row[1], null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                        normalDataTable.SetCellText(row[2], null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                        // The error cell is highlighted only for points that are
                                        // not read multiple times, and a fifth cell only when UUT
                                        // is an absolute PressureTransmitter.
                                        if (!curPoint.IsReadMulti)
                                        {
                                            normalDataTable.SetCellText(row[3], null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                            if ((UUT is PressureTransmitter) && (UUT as PressureTransmitter).TransmitterType == TransmitterType.Absolute)
                                                normalDataTable.SetCellText(row[4], null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                        }
                                    }
                                }

                                normalDataTable.SetRowRecordable(row, false);
                            }
                            normalDataTable.Invalidate();
                            normalDataTable.EnableRowVisible(CurrentRow);
                            normalDataTable.ResumeLayout();
                        }
                        break;
                    // When waiting ends on a process point, the input source restarts at the set
                    // value.
                    case RunningPointActionType.WaitFinish:
                        if (curPoint is TProcessRunningPoint)
                        {
                            if (_inputCH.IsCanAutoSource || _inputCH.IsCanSource)   
                            {
                                _inputCH.StartOutput((double)curPoint.SetValue);
                            }
                        }
                        break;
                    case RunningPointActionType.RestartFinish:
                        if (curPoint is TProcessRunningPoint)
                        {
                            // RestartFinish stops the input source for a process point.
                            if (_inputCH.IsCanAutoSource || _inputCH.IsCanSource)   _inputCH.StopSource();
                        }
                        break;
                }
            },
            () =>
            {
                RunningInfo.RunningPointList.OnRunningPointChanged -= RunningPointList_OnRunningPointChanged;
            });
        }

        /// <summary>
        /// Handles a change of reading index within one multi-reading point. The row is first
        /// highlighted as current, then its output and error cells are overwritten with the texts
        /// of the reading just left. MoveNextPoint writes reading readingIndex − 1 and
        /// MovePreviousPoint writes readingIndex + 1. Example: with ReadingCount 3, a move forward
        /// to index 2 writes the texts of reading 1. Runs through UIHelper.UIThreadSafe on the
        /// table.
        /// </summary>
        protected virtual void curPoint_OnReadingIndexChanged(TRunningPoint processRunningPoint, int readingIndex, RunningPointActionType changedType)
        {
            UIHelper.UIThreadSafe(normalDataTable, () =>
            {
                switch (changedType)
                {
                    case RunningPointActionType.MoveNextPoint:
                        // Index 0 has no earlier reading to write, and an index of ReadingCount or
                        // more is outside the point, so only 1 to ReadingCount − 1 are handled.
                        if (readingIndex > 0 && readingIndex < (processRunningPoint as TProcessRunningPoint).ReadingCount)
                        {
                            TProcessRunningResultPoint rp = null;
                            double errorValue = 0;
                            bool isOverError = true;//超差

                            // The error is recomputed from the point's whole current result, not
                            // from the single reading.
                            rp = RunningInfo.ProcessRunningResultPointList[processRunningPoint];
                            if (rp != null)
                            {
                                errorValue = rp.ProcessResultPoint.OutputValue.Value - SetpointInFlow.Value;
                                isOverError = Math.Abs(errorValue) - (UUT as FlowIntegrator).PermissibleeError > 0.0001;
                            }

                            // CreateDataTable attached this row to the point; a point without a
                            // row is ignored.
                            TableRow parentRow = processRunningPoint.BindingObject as TableRow;
                            if (parentRow != null)
                            {
                                // Each point has a single row, so every reading uses the parent
                                // row. A null result from the indexer leaves the highlight
                                // unchanged.
                                TableRow curRow = normalDataTable[parentRow.Number];
                                if (curRow != null)
                                {
                                    CurrentRow = curRow;
                                    if (_outputCH.IsIndication)
                                        normalDataTable.SetCellText(CurrentRow.Number, 2, _outputCH.PVText, TableCell.ActiveForeColor);
                                    normalDataTable.SetCellText(curRow[0], null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                    normalDataTable.SetCellText(curRow[1], null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                    normalDataTable.SetCellText(curRow[2], null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                }


                                normalDataTable.SuspendLayout();

                                TableRow preRow = normalDataTable[parentRow.Number];
                                if (preRow != null)
                                {
                                    // The point is passed here, so when this row is current its
                                    // input and output cells keep the active colors.
                                    if (rp != null)
                                        UpdateRowText(preRow, processRunningPoint as TProcessRunningPoint, errorValue, isOverError, rp.ProcessResultPoint.ToValueTexts(readingIndex - 1), false); 
                                    if (_outputCH.IsIndication)
                                        preRow[2].OnTableCellClick -= OutputTextBoxTapped;

                                    normalDataTable.SetRowRecordable(preRow, false);
                                }


                                normalDataTable.Invalidate();
                                normalDataTable.EnableRowVisible(CurrentRow);

                                normalDataTable.ResumeLayout();
                            }
                        }
                        break;
                    case RunningPointActionType.MovePreviousPoint:
                        // Unlike the forward case, index 0 is accepted, because stepping back to
                        // the first reading still leaves reading 1 to write.
                        if (readingIndex >= 0 && readingIndex < (processRunningPoint as TProcessRunningPoint).ReadingCount)
                        {
                            TProcessRunningResultPoint rp = null;
                            double errorValue = 0;
                            bool isOverError = true;//超差

                            rp = RunningInfo.ProcessRunningResultPointList[processRunningPoint];
                            if (rp != null)
                            {
                                errorValue = rp.ProcessResultPoint.OutputValue.Value - SetpointInFlow.Value;
                                isOverError = Math.Abs(errorValue) - (UUT as FlowIntegrator).PermissibleeError > 0.0001;
                            }

                            TableRow parentRow = processRunningPoint.BindingObject as TableRow;
                            if (parentRow != null)
                            {
                                TableRow curRow = normalDataTable[parentRow.Number];
                                if (curRow != null)
                                {
                                    CurrentRow = curRow;

                                    if (_outputCH.IsIndication)
                                        normalDataTable.SetCellText(CurrentRow.Number, 2, _outputCH.PVText, TableCell.ActiveForeColor);
                                    normalDataTable.SetCellText(curRow[0], null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                    normalDataTable.SetCellText(curRow[1], null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                    normalDataTable.SetCellText(curRow[2], null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
                                }


                                normalDataTable.SuspendLayout();

                                TableRow preRow = normalDataTable[parentRow.Number];
                                if (preRow != null)
                                {
                                    if (rp != null)
                                        UpdateRowText(preRow, processRunningPoint as TProcessRunningPoint, errorValue, isOverError, rp.ProcessResultPoint.ToValueTexts(readingIndex + 1), false);
                                    if (_outputCH.IsIndication)
                                        preRow[2].OnTableCellClick -= OutputTextBoxTapped;

                                    normalDataTable.SetRowRecordable(preRow, false);
                                }
                                normalDataTable.Invalidate();
                                normalDataTable.EnableRowVisible(CurrentRow);

                                normalDataTable.ResumeLayout();
                            }
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// Makes up to three attempts to close the input channel's electrical output and stops at
        /// the first attempt that reports success. It then unregisters both channels' events before
        /// the base close. The casts assume the input is an ElectricTestChannel over an
        /// ElectricSChannel.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (_inputCH != null && ((_inputCH as ElectricTestChannel).Channel as ElectricSChannel).CloseOutput())
                {
                    break;
                }
            }
            _inputCH.UnRegisterEvents();
            _outputCH.UnRegisterEvents();
            base.OnClosing(e);
        }

        /// <summary>
        /// Rebuilds the view and the four bottom buttons for each state; each button's action is
        /// stored as an EventHandler in its Tag. Ready shows the channel controls with one wide Run
        /// button. AutoRunning shows view toggle, Previous, Pause and Next. WaitTest keeps F1 and
        /// turns F3 into a Run that continues, and FinishedTest shows the results with Reset and
        /// Save. ManualRunning and Pausing leave the layout as it is, and all four buttons are
        /// refreshed at the end.
        /// </summary>
        protected virtual void RunningInfo_OnRunningStateChanged(VALBERA.Documenting.Common.RunningState state)
        {
            UIHelper.UIThreadSafe(this, () =>
            {
                switch (state)
                {
                    case RunningState.Ready:
                        // Ready: only the graph panel with both channel controls is visible; the
                        // connection picture stays hidden.
                        btnF1.Visible = btnF2.Visible = btnF3.Visible = btnF4.Visible = false;
                        pnlResultGeneral.Visible = false;
                        pnlResultData.Visible = false;
                        pnlResultGraph.Visible = false;
                        pnlData.Visible = false;
                        pnlGraph.Visible = true;
                        testInfoBar.Visible = false;
                        connectionGraph.Visible = false;
                        inputChControl.Visible = outputChControl.Visible = true;
                        pnlGraph.Location = new Point(0, 120);
                        btnF3.Size = this.BtnSize1;
                        btnF3.Location = new Point(0, 740);
                        btnF3.Visible = true;
                        btnF3.Image = ImagesManager.BottomWhiteButton.Run;
                        btnF3.Tag = new EventHandler(StartTest);
                        break;
                    case RunningState.ManualRunning:
                        break;
                    case RunningState.Pausing:
                        break;
                    case RunningState.AutoRunning:
                        // Four equal buttons at x = 0, 120, 240 and 360 across the 480-pixel
                        // width.
                        btnF1.Size = btnF2.Size = btnF3.Size = btnF4.Size = this.BtnSize4;
                        btnF1.Location = new Point(0, 740);
                        btnF2.Location = new Point(120, 740);
                        btnF3.Location = new Point(240, 740);
                        btnF4.Location = new Point(360, 740);
                        btnF1.Visible = true;
                        btnF1.Image = ImagesManager.File.Table;
                        btnF1.Tag = new EventHandler(ChangeView);
                        btnF2.Visible = true;
                        btnF2.Image = ImagesManager.BottomWhiteButton.PrevStep;
                        btnF2.Tag = new EventHandler(ManualPrev);
                        btnF3.Visible = true;
                        btnF3.Image = ImagesManager.BottomWhiteButton.Pause;
                        btnF3.Tag = new EventHandler(PauseManualTest);
                        btnF4.Visible = true;
                        btnF4.Image = ImagesManager.BottomWhiteButton.NextStep;
                        btnF4.Tag = new EventHandler(ManualNext);
                        break;
                    case RunningState.WaitTest:
                        // F1 keeps the image and handler set in AutoRunning; F3 sits beside it at
                        // x = 240.
                        btnF4.Visible = btnF2.Visible = false;
                        btnF3.Size = btnF1.Size = this.BtnSize2;
                        btnF1.Location = new Point(0, 740);
                        btnF3.Location = new Point(240, 740);
                        btnF3.Visible = true;
                        btnF3.Image = ImagesManager.BottomWhiteButton.Run;
                        btnF3.Tag = new EventHandler(ContinueManualTest);
                        break;
                    // Detaching here means a later Restart followed by StartManualTest leaves
                    // exactly one subscription.
                    case RunningState.FinishedTest:
                        //取消Runningpoint事件，在检测完毕的时候
                        RunningInfo.RunningPointList.OnRunningPointChanged -= RunningPointList_OnRunningPointChanged;
                        // The source is stopped before the input channel is reset to zero flow.
                        if (_inputCH.IsCanAutoSource || _inputCH.IsCanSource)   _inputCH.StopSource();
                        _inputCH.Reset();//将流量清零

                        // Result tables are built from the recorded results before the result
                        // panels are shown.
                        InitialReusltView();
                        
                        testInfoBar.Visible = false;
                        pnlResultGeneral.Visible = true;
                        pnlResultData.Visible = true;
                        pnlResultGraph.Visible = false;
                        pnlGraph.Location = new Point(0, 120);
                        pnlGraph.Visible = pnlData.Visible = false;
                        btnF2.Visible = btnF1.Visible = false;
                        // Reset at x = 0 and Save at x = 240, both BtnSize2.
                        btnF4.Size = btnF3.Size = this.BtnSize2;
                        btnF3.Location = new Point(0, 740);
                        btnF4.Location = new Point(240, 740);
                        btnF3.Visible = true;
                        btnF3.Image = ImagesManager.BottomWhiteButton.Reset;
                        btnF3.Tag = new EventHandler(Restart);
                        btnF4.Visible = true;
                        btnF4.Image = ImagesManager.BottomWhiteButton.Save;
                        btnF4.Tag = new EventHandler(SaveResult);
                        break;
                    default:
                        break;
                }
                btnF1.Refresh();
                btnF2.Refresh();
                btnF3.Refresh();
                btnF4.Refresh();
            });
        }

        /// <summary>
        /// In Ready the Run button starts a run; in any other state the same handler acts as Next.
        /// </summary>
        protected virtual void StartTest(object sender, EventArgs e)
        {
            if (RunningInfo.RunningState == RunningState.Ready)
                StartManualTest(sender, e);
            else
                ManualNext(sender, e);
        }
        /// <summary>
        /// Shows an error popup and stays in Ready when PreTestOperation on the input channel
        /// fails. Otherwise it subscribes to point changes, shows the info bar and moves the graph
        /// panel down to y = 160. It then resets the point list, switches to AutoRunning and moves
        /// to the first point that is not auto-skipped.
        /// </summary>
        protected virtual void StartManualTest(object sender, EventArgs e)
        {
            string msg;
            if (!PreTestOperation(_inputCH, out msg))
            {
                GlobalPopupManager.ShowMessagePopup(msg, StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Error, 5000); return;
            }
            RunningInfo.RunningPointList.OnRunningPointChanged += RunningPointList_OnRunningPointChanged;
            testInfoBar.Visible = true;
            connectionGraph.Visible = false;
            pnlGraph.Location = new Point(0, 160);
            // token keeps the text box handler from being assigned again on later starts.
            if (_outputCH.IsIndication && token == 0)
            {
                token++;
                outputChControl.TextBoxTapped = new EventHandler(OutputTextBoxTapped);
            }
            // The list is reset before MoveToNextTestPoint so the walk begins from the list's
            // reset position.
            RunningInfo.RunningPointList.Reset();
            RunningInfo.RunningState = VALBERA.Documenting.Common.RunningState.AutoRunning;            
            
            MoveToNextTestPoint();
        }

        /// <summary>
        /// Stops the current point and drives the input source to 0 instead of stopping it. It then
        /// enters WaitTest, where F3 continues the run.
        /// </summary>
        protected virtual void PauseManualTest(object sender, EventArgs e)
        {
            RunningInfo.RunningPointList.StopCurrent();
            if (_inputCH.IsCanAutoSource || _inputCH.IsCanSource)   
            {
                _inputCH.StartOutput(0);
            }
            RunningInfo.RunningState = VALBERA.Documenting.Common.RunningState.WaitTest;
        }

        /// <summary>
        /// Reverses PauseManualTest: the state returns to AutoRunning with its four-button layout,
        /// then the current point restarts.
        /// </summary>
        protected virtual void ContinueManualTest(object sender, EventArgs e)
        {
            RunningInfo.RunningState = VALBERA.Documenting.Common.RunningState.AutoRunning;
            RunningInfo.RunningPointList.RestartCurrent();
        }

        /// <summary>
        /// Records the current reading and steps the reading index back. ReadingCurrentTestPoint
        /// returns true only when the index was already 0, and only then does the previous
        /// non-skipped point become current.
        /// </summary>
        protected virtual void ManualPrev(object sender, EventArgs e)
        {
            if (ReadingCurrentTestPoint(false, Documenting.Base.RunningPointActionType.MovePreviousPoint))
            {

                MoveToPreviousTestPoint();
            }
        }

        /// <summary>
        /// Records the current output as a reading and advances the reading index. Once the point
        /// reports its readings complete it moves on, and when no point remains the run becomes
        /// FinishedTest.
        /// </summary>
        protected virtual void ManualNext(object sender, EventArgs e)
        {
                if (ReadingCurrentTestPoint(false, Documenting.Base.RunningPointActionType.MoveNextPoint))
                { 
                    if (!MoveToNextTestPoint())
                        RunningInfo.RunningState = VALBERA.Documenting.Common.RunningState.FinishedTest;
                }
            
            
        }

        /// <summary>
        /// Opens value entry only while flow is stopped, as tracked by the input PV handler, and
        /// outside Ready. The box starts at the output channel's PV, with the input range's
        /// decimals; Cancel discards the entry.
        /// </summary>
        protected virtual void OutputTextBoxTapped(object sender, EventArgs e)
        {
            if (isCanRecordFlow)
            {
                if (!(RunningInfo.RunningState == VALBERA.Documenting.Common.RunningState.Ready))
                {
                    using (NumericBox frm = new NumericBox())
                    {
                        frm.Title = StringsManager.GetString("ReadoutFormat_Value");
                        frm.Value = _outputCH.PV.ToDouble();
                        frm.Decimals = UUT.InputRange.Decimals;
                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            OnNumericBoxPadEnterEventHandler(frm.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resumes a paused run first. It then stores the typed value as the indication channel's
        /// process value before ReadingCurrentTestPoint reads _outputCH.PV; from there it follows
        /// ManualNext. The cast assumes an indication output channel, the only case in which the
        /// tap handlers are attached.
        /// </summary>
        protected virtual void OnNumericBoxPadEnterEventHandler(double value)
        {
            if (RunningInfo.RunningState == VALBERA.Documenting.Common.RunningState.WaitTest)
            {
                RunningInfo.RunningState = VALBERA.Documenting.Common.RunningState.AutoRunning;
                RunningInfo.RunningPointList.RestartCurrent();
            }
            (_outputCH as IndicationTestChannel).Channel.SetProcessValues(value);//设置工艺值
            if (ReadingCurrentTestPoint(false, Documenting.Base.RunningPointActionType.MoveNextPoint))
            {
                if (!MoveToNextTestPoint())
                    RunningInfo.RunningState = VALBERA.Documenting.Common.RunningState.FinishedTest;
            }
        }

        /// <summary>
        /// Acts only in ManualRunning: restarts the input source at the current point's set value
        /// and allows automatic reading again.
        /// </summary>
        protected virtual void OnModelessNumericBoxClosed()
        {
            if (RunningInfo.RunningState == VALBERA.Documenting.Common.RunningState.ManualRunning)
            {
                if (_inputCH.IsCanAutoSource || _inputCH.IsCanSource)   
                {
                    _inputCH.StartOutput((double)_currentPoint.SetValue);
                }
                _currentPointCanAutoRead = true;
            }
        }






        /// <summary>
        /// Builds the tolerance strip: one 50-pixel row with the label in cell 0 and cells 1–3
        /// merged into one cell that shows PermissibleeError. It then fills the result data table
        /// and shows its panel.
        /// </summary>
        protected virtual void InitialReusltView()
        {
            ucTable dataResultTableHeader = new ucTable();
            dataResultTableHeader.Size = new System.Drawing.Size(480, 50);
            dataResultTableHeader.Location = new System.Drawing.Point(0, 0);
            dataResultTableHeader.Parent = pnlResultGeneral;
            dataResultTableHeader.PaddingTop = 0;

            dataResultTableHeader.ColumnHeadAlwaysVisible = false;

            dataResultTableHeader.AddColumn(string.Empty, 120);
            dataResultTableHeader.AddColumn(string.Empty, 120);
            dataResultTableHeader.AddColumn(string.Empty, 120);
            dataResultTableHeader.AddColumn(string.Empty, 120);
            dataResultTableHeader.ColumnHeadHeight = 0;

            TResultProcessPointList processResultList = RunningInfo.ProcessRunningResultPointList.ConvertToResultPointList();
            
            TableRow row = dataResultTableHeader.AddRow(50, new string[]
            {
                StringsManager.GetString("Tolerance"),
                "",
                "",
                ""
            });
            dataResultTableHeader.MergeCells(row[1], 1, 3);
            dataResultTableHeader.SetCellText(row.Number, 1, (UUT as FlowIntegrator).PermissibleeError.ToString());
            
            InitialResultData();
            
            pnlResultData.Visible = true;
        }

        /// <summary>
        /// Lists the recorded results per repeat, numbered from 1. A multi-reading result takes
        /// ReadingCount rows: the first row carries the repeat number and the first input and
        /// output, and the others carry the later readings. The repeat and error cells are merged
        /// down across those rows. Any other result takes one row with the first input and the
        /// overall output value.
        /// </summary>
        protected virtual void InitialResultData()
        {
            ucTable dataResultTable = new ucTable();
            dataResultTable.Location = new System.Drawing.Point(0, 0);
            dataResultTable.Size = new System.Drawing.Size(480, 460);
            dataResultTable.Parent = pnlResultData;
            dataResultTable.DefaultRowHeight = 50;
            dataResultTable.PaddingTop = 0;

            dataResultTable.ColumnHeadHeight = 50;
            dataResultTable.ColumnHeadAlwaysVisible = true;

            dataResultTable.AddColumn(string.Format("{0}", StringsManager.GetString("Task_Repeat")), 120);
            dataResultTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), UUT.InputRange.UnitName), 120);
            dataResultTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Output"), UUT.OutputRange.UnitName), 120);
            dataResultTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), UUT.OutputRange.UnitName), 120);

            TResultProcessPointList processResultList = RunningInfo.ProcessRunningResultPointList.ConvertToResultPointList();
            for (int i = 0; i < processResultList.Count; i++)
            {
                TableRow row;
                foreach (TResultProcessPoint resultProcessPoint in processResultList[i])
                {
                    // Both value lists must exist for the multi-row layout; otherwise the
                    // single-row branch is used.
                    if (resultProcessPoint.ReadingCount > 1 && resultProcessPoint.InputProcessValue != null && resultProcessPoint.OutputProcessValue != null)
                    {
                        row = dataResultTable.AddRow(50, (i + 1).ToString(),
                            resultProcessPoint.InputProcessValue[0].ToString(), resultProcessPoint.OutputProcessValue[0].ToString());
                        for (int j = 1; j < resultProcessPoint.ReadingCount; j++)
                        {
                            // A reading past the end of either value list shows an empty cell.
                            dataResultTable.AddRow(string.Empty,
                                j < resultProcessPoint.InputProcessValue.Count? resultProcessPoint.InputProcessValue[j].ToString() : string.Empty,
                                j < resultProcessPoint.OutputProcessValue.Count? resultProcessPoint.OutputProcessValue[j].ToString() : string.Empty);
                        }
                        // Example: ReadingCount 3 adds three rows, and columns 0 and 3 are merged
                        // over all three.
                        dataResultTable.MergeCells(row[0], resultProcessPoint.ReadingCount);
                        dataResultTable.MergeCells(row[3], resultProcessPoint.ReadingCount);
                    }
                    else
                    {
                        row = dataResultTable.AddRow(50, (i + 1).ToString(),
                            resultProcessPoint.InputProcessValue[0].ToString(), resultProcessPoint.OutputValue.ToString());
                    }
                    TErrorCalculation.CalculateSwitchSetPointDiviationError(UUT, SetpointInFlow, resultProcessPoint.OutputValue);

                    // Table error is the overall output minus the total flow, written to column 3
                    // with three decimals and in the alarm color when it exceeds tolerance by more
                    // than 0.0001.
                    double err = resultProcessPoint.OutputValue.Value - SetpointInFlow.Value;

                    //允许偏差
                    bool isOverErr = Math.Abs(err) - (UUT as FlowIntegrator).PermissibleeError > 0.0001;
                    dataResultTable.SetCellText(row.Number, 3, TextFormat.Format(err, 3, true),
                        isOverErr ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
                }
            }
        }

        /// <summary>
        /// Returns to Ready for a new run. It clears the current point and row, resets the point
        /// list and empties the results and result panels. It then disposes both data tables and
        /// rebuilds them. With CurrentRow null the output PV handler writes nothing into the old
        /// rows, and CreateDataTable rebinds every point to a new row.
        /// </summary>
        protected virtual void Restart(object sender, EventArgs e)
        {
            _currentErrorGraphPointIndex = -1;
            _currentPoint = null;
            CurrentRow = null;
            RunningInfo.RunningPointList.Reset();
            RunningInfo.ProcessRunningResultPointList.Clear();
            pnlResultGeneral.Controls.Clear();
            pnlResultData.Controls.Clear();
            pnlResultGraph.Controls.Clear();
            if (dataTableHead != null) 
            {
                dataTableHead.RemoveAllRows();
                dataTableHead.Visible = false;
                dataTableHead.Parent = null;
                dataTableHead.Dispose();
                dataTableHead = null;
            }
            if (normalDataTable != null)
            {
                normalDataTable.RemoveAllRows();
                normalDataTable.Visible = false;
                normalDataTable.Parent = null;
                normalDataTable.Dispose();
                normalDataTable= null;
            }
            CreateDataTable();
            // Ready brings back the single Run button through the state handler.
            RunningInfo.RunningState = Documenting.Common.RunningState.Ready;
        }
        /// <summary>
        /// Resets the input channel, then shows the save form; confirming it closes this form with
        /// OK.
        /// </summary>
        protected virtual void SaveResult(object sender, EventArgs e)
        {
            _inputCH.Reset();
            SaveInfoForm frm = new SaveInfoForm(RunningInfo, _inspection);
            if (frm.ShowDialog() == DialogResult.OK)
                DialogResult = DialogResult.OK;
            frm.Dispose();
        }
        #endregion

        #region Other Functions
        /// <summary>
        /// Advances through the list, records each auto-skip point as skipped and keeps going.
        /// Returns true at the first point that is not auto-skipped, or false when MoveNext runs
        /// out. The cast assumes every point reached is a TProcessRunningPoint.
        /// </summary>
        protected virtual bool MoveToNextTestPoint()
        {
            while (RunningInfo.RunningPointList.MoveNext())
            {
                _currentPoint = (RunningInfo.RunningPointList.Current as TProcessRunningPoint);
                // Auto-skip points are recorded and passed over without stopping.
                if (_currentPoint.IsAutoSkip)
                {
                    ReadingCurrentTestPoint(true, VALBERA.Documenting.Base.RunningPointActionType.MoveNextPoint);
                }
                else return true;
            }
            return false;
        }

        /// <summary>
        /// Steps back only if an earlier test point exists. Each step resets both the newly current
        /// point and the point that was current on entry, and skips auto-skip points as the forward
        /// walk does. Returns true at the first point that is not skipped.
        /// </summary>
        protected virtual bool MoveToPreviousTestPoint()
        {
            if (RunningInfo.RunningPointList.IsPreviousHadTestPoint())
            {
                TRunningPoint prePoint = RunningInfo.RunningPointList.Current;
                while (RunningInfo.RunningPointList.MovePrevious())
                {
                    _currentPoint = (RunningInfo.RunningPointList.Current as TProcessRunningPoint);
                    // Both resets run on every backward step, so the point left is reset again for
                    // each skip point passed.
                    _currentPoint.Reset();
                    if (prePoint != null)
                        prePoint.Reset();
                    if (_currentPoint.IsAutoSkip)
                    {
                        ReadingCurrentTestPoint(true, VALBERA.Documenting.Base.RunningPointActionType.MovePreviousPoint);
                    }
                    else return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Records the current point as skipped, then moves on as Next does.
        /// </summary>
        protected virtual bool SkipTestPoint()
        {
            ReadingCurrentTestPoint(true, VALBERA.Documenting.Base.RunningPointActionType.MoveNextPoint);
            return MoveToNextTestPoint();
        }

        #region private Methods
        /// <summary>
        /// Records or skips one reading of _currentPoint and tells the caller whether to move to
        /// another point. Next records and advances the index, returning what IsReadingComplete
        /// reports. Previous records and steps the index back, returning false, but at index 0 it
        /// returns true so the caller moves to the previous point. Any other action type returns
        /// true without recording.
        /// </summary>
        private bool ReadingCurrentTestPoint(bool isSkiped, RunningPointActionType actionType)
        {
            if (isSkiped)
            {
                // A skipped point that already has a result keeps it; otherwise undefined values
                // are stored.
                TRunningResultPoint rp = RunningInfo.ProcessRunningResultPointList[_currentPoint];
                if (rp == null)
                {
                    RecordProcessTestPoint(TValue.Undefined, TValue.Undefined);
                }
                // Setting the index to ReadingCount marks every reading of the point as done.
                _currentPoint.CurrentReadingIndex = _currentPoint.ReadingCount;
                return true;
            }
            else
            {
                if (actionType == RunningPointActionType.MoveNextPoint)
                {
                    // The recorded input is the derived setpoint (total flow / KParam), not a
                    // measured input value.
                    TValue sp = new TValue(setPointValue);
                    RecordProcessTestPoint(sp, _outputCH.PV);
                    // Example: with ReadingCount 2, the first Next moves the index from 0 to 1,
                    // and whether the point is complete is decided by IsReadingComplete.
                    _currentPoint.CurrentReadingIndex += 1;
                    return _currentPoint.IsReadingComplete;
                }
                else if (actionType == RunningPointActionType.MovePreviousPoint)
                {
                    TValue sp = new TValue(setPointValue);
                    RecordProcessTestPoint(sp, _outputCH.PV);
                    if (_currentPoint.CurrentReadingIndex > 0)
                    {
                        _currentPoint.CurrentReadingIndex -= 1;
                        return false;
                    }
                    return true;
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Stores a reading under _currentPoint in the results of its repeat. When
        /// TProcessRunningResultPointList.Find locates an existing entry, that entry gets a new
        /// TResultProcessPoint built from the point, the input and all outputs. Otherwise a new
        /// running result is created and stored keyed by the point. With params, outputs is null
        /// only when a caller passes null explicitly, and then nothing is stored.
        /// </summary>
        private void RecordProcessTestPoint(TValue input, params TValue[] outputs)
        {
            var processResutPoints = RunningInfo.ProcessRunningResultPointList[_currentPoint.RepeatIndex];

            if (outputs != null)
            {
                int rindex = TProcessRunningResultPointList.Find(processResutPoints, _currentPoint);

                if (rindex != -1)
                {
                    TProcessRunningResultPoint rp = processResutPoints[rindex];
                    TResultProcessPoint result = rp.ProcessResultPoint;

                    rp.ProcessResultPoint = new TResultProcessPoint(_currentPoint, input, outputs);
                }
                else
                {
                    TProcessRunningResultPoint rp = new TProcessRunningResultPoint(_currentPoint, input, outputs);
                    RunningInfo.ProcessRunningResultPointList[_currentPoint] = rp;
                }
            }
        }

        /// <summary>
        /// Writes a finished row. Cell 1 always shows setPointValue, cell 2 shows texts[2], and
        /// cell 3 shows the error with three decimals, in alarmColor when isover. Active colors
        /// apply only when CurrentRow is this row and is bound to runningPoint, and the error cell
        /// shares them only for single-reading points. A null runningPoint gives default colors,
        /// because every row from CreateDataTable is bound to a point.
        /// </summary>
        protected void UpdateRowText(TableRow row, TProcessRunningPoint runningPoint, double errorValue, bool isover, string[] texts, bool isInvalidate)
        {
            Color fcolor = TableCell.DefaultForeColor;
            Color bcolor = TableCell.DefaultBackColor;
            Font font = normalDataTable.RowFont;

            Color fcolor1 = TableCell.DefaultForeColor;
            Color bcolor1 = TableCell.DefaultBackColor;
            Font font1 = normalDataTable.RowFont;

            Color fcolor2 = TableCell.DefaultForeColor;
            Color bcolor2 = TableCell.DefaultBackColor;
            Font font2 = normalDataTable.RowFont;

            // A null texts array leaves the output cell empty.
            if (texts == null) texts = new string[] { null, string.Empty, string.Empty };

            TProcessRunningPoint currentPoint = runningPoint;
            if (CurrentRow != null && CurrentRow.BindingObject == runningPoint)
            {
                if (CurrentRow == row)
                {
                    fcolor = TableCell.ActiveForeColor;
                    bcolor = TableCell.ActiveBackColor;
                    font = activedFont;
                }

                if (currentPoint != null)
                {
                    if (currentPoint.ReadingCount == 1)
                    {
                        fcolor2 = fcolor;
                        bcolor2 = bcolor;
                        font2 = font;
                    }
                    else
                    {
                        fcolor1 = TableCell.ActiveForeColor;
                        bcolor1 = TableCell.ActiveBackColor;
                        font1 = activedFont;
                    }
                }
            }

            // Only element 2 of texts is used; the input cell ignores texts and always shows
            // setPointValue.
            normalDataTable.SetCellText(row[1], setPointValue.ToString(), font, fcolor, bcolor, isInvalidate);
            normalDataTable.SetCellText(row[2], texts[2], font, fcolor, bcolor, isInvalidate);
            normalDataTable.SetCellText(row[3], TextFormat.Format(errorValue, 3, true), font2, isover ? alarmColor : fcolor2, bcolor2, isInvalidate);
        }

        #endregion

        /// <summary>
        /// Toggles F1's image between table and picture and swaps which of two panels is visible.
        /// After FinishedTest those are the result data and result graph panels; otherwise they are
        /// the live data and channel graph panels. Errors are logged, not rethrown.
        /// </summary>
        protected void ChangeView(object sender, EventArgs e)
        {

            try
            {
                btnF1.Image = btnF1.Image == ImagesManager.File.Table ? ImagesManager.File.Picture : ImagesManager.File.Table;

                if (RunningInfo.RunningState == VALBERA.Documenting.Common.RunningState.FinishedTest)
                {
                    pnlResultData.Visible = !pnlResultData.Visible;
                    pnlResultGraph.Visible = !pnlResultGraph.Visible;
                }
                else
                {
                    pnlData.Visible = !pnlData.Visible;
                    pnlGraph.Visible = !pnlGraph.Visible;
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(int), "changeview:" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// In Ready or FinishedTest it stops any sourcing on both channels and closes with Cancel.
        /// Otherwise it asks for confirmation, and on OK it resets the input and stops the sources.
        /// If the run then holds at least one actual result, it switches to FinishedTest to show
        /// the results instead of closing; if not, it closes with Cancel.
        /// </summary>
        protected override void ExitTest(object sender, EventArgs e)
        {
            

            if (RunningInfo.RunningState == VALBERA.Documenting.Common.RunningState.Ready || RunningInfo.RunningState == VALBERA.Documenting.Common.RunningState.FinishedTest)
            {
                if (_inputCH.IsCanAutoSource || _inputCH.IsCanSource)   _inputCH.StopSource();
                if (_outputCH.IsCanAutoSource || _outputCH.IsCanSource)   _outputCH.StopSource();

                DialogResult = DialogResult.Cancel;
            }
            else
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskToExitTest"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK)
                {
                    _inputCH.Reset();
                    if (_inputCH.IsCanAutoSource || _inputCH.IsCanSource)   _inputCH.StopSource();
                    if (_outputCH.IsCanAutoSource || _outputCH.IsCanSource)   _outputCH.StopSource();

                    if ((RunningInfo.RunningState == Documenting.Common.RunningState.WaitTest
                     || RunningInfo.RunningState == Documenting.Common.RunningState.Pausing
                     || RunningInfo.RunningState == Documenting.Common.RunningState.AutoRunning
                     || RunningInfo.RunningState == Documenting.Common.RunningState.ManualRunning)
                    && RunningInfo.ProcessRunningResultPointList.ActualRunningResultPointCount > 0)
                    {
                        // FinishedTest keeps the form open and, through the state handler, shows
                        // the results with Reset and Save.
                        RunningInfo.RunningState = Documenting.Common.RunningState.FinishedTest;
                    }
                    else
                        DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Detaches the PV handlers from both channels.
        /// </summary>
        protected override void UnRegisterEvents()
        {
            InitializeEvents(false);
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
        /// Sets an 480 x 800 client area at 96 DPI with DPI scaling; the layout code places all
        /// controls at fixed pixel positions inside this area.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Name = "TypicalTestForm";
            this.Text = "TypicalTestForm";
            this.ResumeLayout(false);
        }
    }
}
