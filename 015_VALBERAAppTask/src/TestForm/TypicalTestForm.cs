using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.IO.Log;
using SelreFen.OS;
using VALBERA.App.Task.TestForm.Channels;
using VALBERA.App.Task.TestForm.Components;
using VALBERA.Core;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Instruments;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

namespace VALBERA.App.Task.TestForm
{
    /// <summary>
    /// The typical test of an instrument: its input is brought to each set point in turn (by the
    /// calibrator when the input channel can source, else by hand against the reference), and a
    /// reading of the input and the output is taken at each (Next). An output the operator reads
    /// off the instrument is entered by tapping its value or its row. The live table shows each
    /// point's readings and its error against the instrument's permissible error; when all points
    /// are read the summary (largest error, hysteresis, zero and span errors) gives the result,
    /// passed when no error is over its tolerance.
    /// </summary>
    public class TypicalTestForm : TestsForm
    {
        protected ucTestInfoBar testInfoBar;
        private ucZeroMenu zeroMenu = null;

        protected TestChannel _inputCH = null;
        protected TestChannel _outputCH = null;
        protected TProcessRunningPoint _currentPoint = null;
        protected TableRow _currentRow = null;
        private bool textBoxBound = false;
        private IContainer components = null;

        public TypicalTestForm(TRunningInfo runningInfo)
            : base(runningInfo)
        {
            InitializeComponent();
            SuspendLayout();
            InitailTestFormComponents();
            _inputCH = GetTestCh(RunningInfo.InputCH);
            _outputCH = GetTestCh(RunningInfo.OutputCH);
            inputChControl.TestCH = _inputCH;
            outputChControl.TestCH = _outputCH;
            inputChControl.IsInputChannel = true;
            outputChControl.IsInputChannel = false;
            inputChControl.Range = UUT.InputRange;
            outputChControl.Range = UUT.OutputRange;
            connectionGraph.Image = RunningInfo.ConnectionGraph;
            testInfoBar.RunningPointList = RunningInfo.RunningPointList;
            CreateDataTable();
            InitializeEvents(true);
            // Subscribed before the state is set, so the Ready layout comes from the handler.
            RunningInfo.OnRunningStateChanged += RunningInfo_OnRunningStateChanged;
            RunningInfo.RunningState = RunningState.Ready;
            ResumeLayout(false);
        }

        /// <summary>
        /// Whether the table shows the absolute error beside the error (an analog transmitter's,
        /// as its result shows it).
        /// </summary>
        protected bool ShowAbsoluteError
        {
            get
            {
                return (UUT is PressureTransmitter && ((PressureTransmitter)UUT).TransmitterType == TransmitterType.ElectricNormal)
                    || (UUT is TemperatureTransmitter && ((TemperatureTransmitter)UUT).TransmitterType == TransmitterType.ElectricNormal);
            }
        }

        private int ColumnCount
        {
            get { return ShowAbsoluteError ? 5 : 4; }
        }

        #region layout
        protected void InitailTestFormComponents()
        {
            testInfoBar = new ucTestInfoBar();
            testInfoBar.Location = new Point(0, 120);
            testInfoBar.Parent = this;

            pnlGraph = new ucPanel();
            pnlGraph.Size = new Size(480, 570);
            pnlGraph.Location = new Point(0, 120);
            pnlGraph.Parent = this;

            pnlData = new ucPanel();
            pnlData.Size = new Size(480, 570);
            pnlData.Location = new Point(0, 160);
            pnlData.Parent = this;

            pnlResultGeneral = new ucPanel();
            pnlResultGeneral.Size = new Size(480, 200);
            pnlResultGeneral.Location = new Point(0, 120);
            pnlResultGeneral.Parent = this;

            pnlResultData = new ucPanel();
            pnlResultData.Size = new Size(480, 420);
            pnlResultData.Location = new Point(0, 320);
            pnlResultData.Parent = this;

            pnlResultGraph = new ucPanel();
            pnlResultGraph.Size = new Size(480, 420);
            pnlResultGraph.Location = new Point(0, 320);
            pnlResultGraph.AutoScroll = true;
            pnlResultGraph.Parent = this;

            outputChControl = new ucTestChannel();
            outputChControl.Location = new Point(0, 5);
            outputChControl.Parent = pnlGraph;
            outputChControl.BottomBorder = true;

            inputChControl = new ucTestChannel();
            inputChControl.Location = new Point(0, 155);
            inputChControl.Parent = pnlGraph;
            inputChControl.BottomBorder = true;

            connectionGraph = new ucPictureBox();
            connectionGraph.Location = new Point(1, 300);
            connectionGraph.Size = new Size(475, 270);
            connectionGraph.SizeMode = PictureBoxSizeMode.CenterImage;
            connectionGraph.Parent = pnlGraph;
        }

        private void AddColumns(ucTable table)
        {
            int width = 480 / ColumnCount;
            for (int i = 0; i < ColumnCount; i++)
                table.AddColumn(string.Empty, width);
        }

        /// <summary>
        /// The head and one row per reading of each point, run in order; a point's rows are bound
        /// to it (Flag is the reading's index) and the point to its first row.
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
            AddColumns(dataTableHead);
            dataTableHead.AddRow(70, HeadTexts());

            normalDataTable = new ucTable();
            normalDataTable.Location = new Point(0, 70);
            normalDataTable.Size = new Size(480, 500);
            normalDataTable.Parent = pnlData;
            normalDataTable.PaddingTop = 0;
            normalDataTable.ColumnHeadHeight = 0;
            normalDataTable.ColumnHeadAlwaysVisible = false;
            AddColumns(normalDataTable);

            TRunningPointList points = RunningInfo.RunningPointList;
            for (int repeat = 0; repeat < points.Repeats; repeat++)
            {
                foreach (TRunningPoint point in points[repeat])
                {
                    for (int reading = 0; reading < point.ReadingCount; reading++)
                    {
                        TableRow row = normalDataTable.AddRow(50, reading == 0 ? SetText(point) : string.Empty);
                        row.Flag = reading;
                        row.BindingObject = point;
                        if (reading == 0)
                            point.BindingObject = row;
                        if (point.IsAutoSkip)
                            normalDataTable.SetRowText(row, null, null, TableCell.DefaultForeColor, ThemesManager.Theme.ListDarkBackClr, false);
                    }
                }
            }
        }

        private static string SetText(TRunningPoint point)
        {
            string arrow = point.ProcessDirection == ProcessDirection.DOWN ? "\u2193" : "\u2191";
            return string.Format("{0} {1}", point.SetValue, arrow);
        }

        private string[] HeadTexts()
        {
            List<string> texts = new List<string>
            {
                string.Format("{0}\n{1}", StringsManager.GetString("Setpoint"), UUT.InputRange.UnitName),
                string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), UUT.InputRange.UnitName),
                string.Format("{0}\n{1}", StringsManager.GetString("Task_Output"), UUT.OutputRange.UnitName)
            };
            if (ShowAbsoluteError)
                texts.Add(string.Format("{0}\n{1}", StringsManager.GetString("AbsoluteError"), UUT.OutputRange.UnitName));
            texts.Add(string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), UUT.TError == null ? string.Empty : UUT.TError.GetTErrorUnitName()));
            return texts.ToArray();
        }

        protected virtual void InitializeEvents(bool initial)
        {
            _inputCH.OnPVTextChanged -= _inputCH_OnPVTextChanged;
            _outputCH.OnPVTextChanged -= _outputCH_OnPVTextChanged;
            if (initial)
            {
                _inputCH.OnPVTextChanged += _inputCH_OnPVTextChanged;
                _outputCH.OnPVTextChanged += _outputCH_OnPVTextChanged;
            }
        }
        #endregion

        #region live values
        protected virtual void _inputCH_OnPVTextChanged(TestChannel testCh, string pvText, TValue pv)
        {
            UIHelper.UIThread(this, () => ShowLiveValue(1, testCh, pvText), () => { _inputCH.OnPVTextChanged -= _inputCH_OnPVTextChanged; });
        }

        protected virtual void _outputCH_OnPVTextChanged(TestChannel testCh, string pvText, TValue pv)
        {
            UIHelper.UIThread(this, () => ShowLiveValue(2, testCh, pvText), () => { _outputCH.OnPVTextChanged -= _outputCH_OnPVTextChanged; });
        }

        /// <summary>
        /// While a point is read, its row shows the channel's value as it comes: in the alarm
        /// colour over range, green once settled.
        /// </summary>
        private void ShowLiveValue(int column, TestChannel testCh, string pvText)
        {
            if (_currentRow == null || RunningInfo.RunningState != RunningState.AutoRunning)
                return;
            Color color = TableCell.ActiveForeColor;
            if (testCh.IsOverRange)
                color = alarmColor;
            else if (testCh.IsStabled)
                color = stabledColor;
            normalDataTable.SetCellText(_currentRow.Number, column, pvText, color);
        }
        #endregion

        #region state
        protected virtual void RunningInfo_OnRunningStateChanged(RunningState state)
        {
            UIHelper.UIThreadSafe(this, () =>
            {
                btnF1.Visible = btnF2.Visible = btnF3.Visible = btnF4.Visible = false;
                switch (state)
                {
                    case RunningState.Ready:
                        pnlResultGeneral.Visible = pnlResultData.Visible = pnlResultGraph.Visible = false;
                        pnlData.Visible = false;
                        testInfoBar.Visible = false;
                        pnlGraph.Location = new Point(0, 120);
                        pnlGraph.Visible = true;
                        connectionGraph.Visible = true;
                        if (_inputCH.ZeroEnable || _outputCH.ZeroEnable)
                        {
                            SetButton(btnF1, BtnSize2, 0, ImagesManager.BottomWhiteButton.Zero, ZeroMenu);
                            SetButton(btnF3, BtnSize2, 240, ImagesManager.BottomWhiteButton.Run, StartTest);
                        }
                        else
                            SetButton(btnF3, BtnSize1, 0, ImagesManager.BottomWhiteButton.Run, StartTest);
                        break;
                    case RunningState.AutoRunning:
                        SetButton(btnF1, BtnSize4, 0, pnlData.Visible ? ImagesManager.File.Picture : ImagesManager.File.Table, ChangeView);
                        SetButton(btnF2, BtnSize4, 120, ImagesManager.BottomWhiteButton.PrevStep, ManualPrev);
                        SetButton(btnF3, BtnSize4, 240, ImagesManager.BottomWhiteButton.Pause, PauseManualTest);
                        SetButton(btnF4, BtnSize4, 360, ImagesManager.BottomWhiteButton.NextStep, ManualNext);
                        break;
                    case RunningState.WaitTest:
                        SetButton(btnF1, BtnSize2, 0, pnlData.Visible ? ImagesManager.File.Picture : ImagesManager.File.Table, ChangeView);
                        SetButton(btnF3, BtnSize2, 240, ImagesManager.BottomWhiteButton.Run, ContinueManualTest);
                        break;
                    case RunningState.FinishedTest:
                        RunningInfo.RunningPointList.OnRunningPointChanged -= RunningPointList_OnRunningPointChanged;
                        if (_inputCH.IsCanAutoSource || _inputCH.IsCanSource)
                            _inputCH.StopSource();
                        InitialResultView();
                        testInfoBar.Visible = false;
                        pnlGraph.Visible = pnlData.Visible = false;
                        pnlResultGeneral.Visible = pnlResultData.Visible = true;
                        pnlResultGraph.Visible = false;
                        SetButton(btnF1, BtnSize4, 0, ImagesManager.File.Picture, ChangeView);
                        SetButton(btnF3, new Size(180, 60), 120, ImagesManager.BottomWhiteButton.Reset, Restart);
                        SetButton(btnF4, new Size(180, 60), 300, ImagesManager.BottomWhiteButton.Save, SaveResult);
                        break;
                }
                btnF1.Refresh();
                btnF2.Refresh();
                btnF3.Refresh();
                btnF4.Refresh();
            });
        }

        private static void SetButton(ucToolButton button, Size size, int left, Image image, EventHandler handler)
        {
            button.Size = size;
            button.Location = new Point(left, 740);
            button.Image = image;
            button.Tag = handler;
            button.Visible = true;
        }
        #endregion

        #region running
        protected virtual void StartTest(object sender, EventArgs e)
        {
            if (RunningInfo.RunningState == RunningState.Ready)
                StartManualTest(sender, e);
            else
                ManualNext(sender, e);
        }

        protected virtual void StartManualTest(object sender, EventArgs e)
        {
            string msg;
            if (!PreTestOperation(_inputCH, out msg))
            {
                GlobalPopupManager.ShowMessagePopup(msg, StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error, 5000);
                return;
            }
            RunningInfo.RunningPointList.OnRunningPointChanged -= RunningPointList_OnRunningPointChanged;
            RunningInfo.RunningPointList.OnRunningPointChanged += RunningPointList_OnRunningPointChanged;
            testInfoBar.Visible = true;
            connectionGraph.Visible = false;
            pnlGraph.Location = new Point(0, 160);
            pnlGraph.Visible = false;
            pnlData.Visible = true;
            // An output read off the instrument is entered by tapping its value.
            if (_outputCH.IsIndication && !textBoxBound)
            {
                textBoxBound = true;
                outputChControl.TextBoxTapped = new EventHandler(OutputTextBoxTapped);
            }
            RunningInfo.RunningPointList.Reset();
            RunningInfo.RunningState = RunningState.AutoRunning;
            if (!MoveToNextTestPoint())
                RunningInfo.RunningState = RunningState.FinishedTest;
        }

        protected virtual void PauseManualTest(object sender, EventArgs e)
        {
            RunningInfo.RunningPointList.StopCurrent();
            RunningInfo.RunningState = RunningState.WaitTest;
        }

        protected virtual void ContinueManualTest(object sender, EventArgs e)
        {
            RunningInfo.RunningState = RunningState.AutoRunning;
            RunningInfo.RunningPointList.RestartCurrent();
        }

        /// <summary>
        /// Takes a reading of the current point; the last one moves to the next point, the last
        /// point finishes the test.
        /// </summary>
        protected virtual void ManualNext(object sender, EventArgs e)
        {
            if (_currentPoint == null)
                return;
            if (TakeReading())
            {
                if (!MoveToNextTestPoint())
                    RunningInfo.RunningState = RunningState.FinishedTest;
            }
        }

        /// <summary>
        /// Steps back a reading; before the first reading of a point, to the previous point.
        /// </summary>
        protected virtual void ManualPrev(object sender, EventArgs e)
        {
            if (_currentPoint == null)
                return;
            if (_currentPoint.CurrentReadingIndex > 0)
            {
                _currentPoint.CurrentReadingIndex -= 1;
                HighlightRow(_currentPoint);
            }
            else
                MoveToPreviousTestPoint();
        }

        /// <summary>
        /// Records a reading of both channels at the current point, in its row; true once the
        /// point has all its readings. A channel with no value (a HART or bus device that does not
        /// answer) gives no reading: the prompt sounds and the point waits.
        /// </summary>
        protected virtual bool TakeReading()
        {
            TValue input = InputReading();
            TValue output = _outputCH.PV;
            if (input == null || output == null || double.IsNaN(input.Value) || double.IsNaN(output.Value))
            {
                VALBERA.Windows.Utils.PromptSound();
                return false;
            }
            RecordReading(_currentPoint, _currentPoint.CurrentReadingIndex, input, output);
            _currentPoint.CurrentReadingIndex += 1;
            return _currentPoint.IsReadingComplete;
        }

        /// <summary>
        /// The input of a reading: the reference channel's value, or the set point itself when
        /// the input is only set by hand with no reference.
        /// </summary>
        protected TValue InputReading()
        {
            if (_inputCH.IsIndication)
                return new TValue(_currentPoint.SetValue.Value, _currentPoint.SetValue.Decimals);
            return _inputCH.PV;
        }

        /// <summary>
        /// Keeps a reading of a point at its index (replacing one taken before) and shows the
        /// point's rows again.
        /// </summary>
        protected void RecordReading(TRunningPoint point, int readingIndex, TValue input, params TValue[] outputs)
        {
            TProcessRunningResultPoint record = RunningInfo.ProcessRunningResultPointList[point];
            if (record == null)
            {
                record = new TProcessRunningResultPoint(point, input, outputs);
                RunningInfo.ProcessRunningResultPointList[point] = record;
            }
            else
            {
                TResultProcessPoint result = record.ProcessResultPoint;
                Put(result.InputProcessValue, readingIndex, input);
                if (outputs != null && outputs.Length > 0)
                    Put(result.OutputProcessValue, readingIndex, outputs[0]);
                if (outputs != null && outputs.Length > 1)
                    Put(result.OutputSecondProcessValue, readingIndex, outputs[1]);
            }
            ShowPointRows(point);
        }

        private static void Put(List<TValue> values, int index, TValue value)
        {
            if (index < values.Count)
                values[index] = value;
            else
                values.Add(value);
        }

        /// <summary>
        /// A point's rows with its readings and, on its first row, its error against the
        /// permissible error (in the alarm colour when over it).
        /// </summary>
        protected void ShowPointRows(TRunningPoint point)
        {
            TProcessRunningResultPoint record = RunningInfo.ProcessRunningResultPointList[point];
            TableRow first = point.BindingObject as TableRow;
            if (record == null || first == null)
                return;
            TResultProcessPoint result = record.ProcessResultPoint;
            for (int reading = 0; reading < point.ReadingCount; reading++)
            {
                TableRow row = normalDataTable[first.Number + reading];
                string[] texts = result.ToValueTexts(reading);
                normalDataTable.SetCellText(row.Number, 1, texts[1], TableCell.DefaultForeColor);
                normalDataTable.SetCellText(row.Number, 2, OutputText(result, reading), TableCell.DefaultForeColor);
            }
            if (point.IsAutoSkip || result.OutputProcessValue.Count == 0)
                return;
            ErrorResult error = result.GetErrorResult(UUT);
            int column = 3;
            if (ShowAbsoluteError)
                normalDataTable.SetCellText(first.Number, column++, error.AbsoluteErrorTextWithoutUnit, TableCell.DefaultForeColor);
            normalDataTable.SetCellText(first.Number, column, error.RealErrorTextWithoutUnit, error.IsOver ? alarmColor : TableCell.DefaultForeColor);
        }

        /// <summary>
        /// The output text a reading row shows.
        /// </summary>
        protected virtual string OutputText(TResultProcessPoint result, int readingIndex)
        {
            return result.ToValueTexts(readingIndex)[2];
        }

        /// <summary>
        /// Passes over the points outside what the calibrator controls (kept as not read), to the
        /// next point to read; false when none is left.
        /// </summary>
        protected virtual bool MoveToNextTestPoint()
        {
            while (RunningInfo.RunningPointList.MoveNext())
            {
                _currentPoint = RunningInfo.RunningPointList.Current as TProcessRunningPoint;
                if (_currentPoint != null && !_currentPoint.IsAutoSkip)
                    return true;
            }
            _currentPoint = null;
            return false;
        }

        protected virtual bool MoveToPreviousTestPoint()
        {
            if (!RunningInfo.RunningPointList.IsPreviousHadTestPoint())
                return false;
            while (RunningInfo.RunningPointList.MovePrevious())
            {
                _currentPoint = RunningInfo.RunningPointList.Current as TProcessRunningPoint;
                if (_currentPoint != null && !_currentPoint.IsAutoSkip)
                {
                    _currentPoint.Reset();
                    HighlightRow(_currentPoint);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A new point: its row becomes the one read, then the calibrator sources its set value
        /// where it can and an indicated output starts from the nominal output for it (shown in
        /// that row, the row read before keeping its reading).
        /// </summary>
        protected virtual void RunningPointList_OnRunningPointChanged(TRunningPointList sender, TRunningPoint curPoint, TRunningPoint prePoint, RunningPointActionType changedType)
        {
            UIHelper.UIThread(this, () =>
            {
                TProcessRunningPoint point = curPoint as TProcessRunningPoint;
                switch (changedType)
                {
                    case RunningPointActionType.MoveNextPoint:
                    case RunningPointActionType.MovePreviousPoint:
                    case RunningPointActionType.WaitFinish:
                        if (point == null || point.IsAutoSkip)
                            break;
                        HighlightRow(point);
                        if (_inputCH.IsCanAutoSource || _inputCH.IsCanSource)
                            _inputCH.StartOutput(point.SetValue.Value);
                        if (_outputCH.IsIndication)
                            (_outputCH as IndicationTestChannel).Channel.SetProcessValues(UUT.XferFunction.GetNominalOutput(point.SetValue.Value));
                        break;
                    case RunningPointActionType.RestartFinish:
                        if (point != null && (_inputCH.IsCanAutoSource || _inputCH.IsCanSource))
                            _inputCH.StopSource();
                        break;
                }
            },
            () =>
            {
                RunningInfo.RunningPointList.OnRunningPointChanged -= RunningPointList_OnRunningPointChanged;
            });
        }

        /// <summary>
        /// Marks the row of the point's current reading as the one read, in view.
        /// </summary>
        protected void HighlightRow(TRunningPoint point)
        {
            TableRow first = point.BindingObject as TableRow;
            if (first == null)
                return;
            normalDataTable.SuspendLayout();
            foreach (TableRow row in normalDataTable.Rows)
            {
                normalDataTable.SetRowRecordable(row, false);
                TRunningPoint rowPoint = row.BindingObject as TRunningPoint;
                if (rowPoint != null)
                    normalDataTable.SetRowText(row, null, normalDataTable.RowFont, TableCell.DefaultForeColor,
                        rowPoint.IsAutoSkip ? ThemesManager.Theme.ListDarkBackClr : TableCell.DefaultBackColor, false);
                row[2].OnTableCellClick -= OutputTextBoxTapped;
            }
            int reading = Math.Min(point.CurrentReadingIndex, point.ReadingCount - 1);
            _currentRow = normalDataTable[first.Number + reading];
            normalDataTable.SetRowText(_currentRow, null, activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
            normalDataTable.SetRowRecordable(_currentRow, true);
            if (_outputCH.IsIndication)
            {
                _currentRow[2].OnTableCellClick += OutputTextBoxTapped;
                normalDataTable.SetCellText(_currentRow.Number, 2, _outputCH.PVText, TableCell.ActiveForeColor);
            }
            normalDataTable.EnableRowVisible(_currentRow);
            normalDataTable.ResumeLayout();
            normalDataTable.Invalidate();
        }

        /// <summary>
        /// Enters what the instrument indicates: the value typed is taken as its output and read.
        /// </summary>
        protected virtual void OutputTextBoxTapped(object sender, EventArgs e)
        {
            if (RunningInfo.RunningState != RunningState.AutoRunning && RunningInfo.RunningState != RunningState.WaitTest)
                return;
            using (NumericBox box = new NumericBox())
            {
                box.Title = StringsManager.GetString("ReadoutFormat_Value");
                box.Style = TextStyle.RealNumber;
                box.Decimals = UUT.OutputRange.Decimals;
                box.Value = double.IsNaN(_outputCH.PV.Value) ? 0 : _outputCH.PV.Value;
                if (box.ShowDialog() != DialogResult.OK)
                    return;
                if (RunningInfo.RunningState == RunningState.WaitTest)
                    ContinueManualTest(sender, e);
                (_outputCH as IndicationTestChannel).Channel.SetProcessValues(box.Value);
            }
            ManualNext(sender, e);
        }
        #endregion

        #region result
        /// <summary>
        /// The summary (tolerance, largest error and hysteresis, zero and span errors, the
        /// verdict), the readings repeat by repeat and their errors on a graph.
        /// </summary>
        protected virtual void InitialResultView()
        {
            pnlResultGeneral.Controls.Clear();
            pnlResultData.Controls.Clear();
            pnlResultGraph.Controls.Clear();
            TResultProcessPointList list = RunningInfo.ProcessRunningResultPointList.ConvertToResultPointList();
            ErrorResult maxError = TErrorCalculation.CalculateMaxError(UUT, list);
            ErrorResult hysteresis = TErrorCalculation.CalcMaxHysteresis(UUT, list);
            ErrorResult[] zeroSpan = TErrorCalculation.CalcZeroSpanError(UUT, list);
            _inspection = maxError != null && !maxError.IsOver && (hysteresis == null || !hysteresis.IsOver);

            ucTable general = NewTable(pnlResultGeneral, 0, 200, 4);
            TableRow row = general.AddRow(50, StringsManager.GetString("Tolerance"), "", "", "");
            general.MergeCells(row[1], 1, 3);
            general.SetCellText(row.Number, 1, maxError == null || maxError.SegmentError == null ? string.Empty : maxError.ToleranceText);
            row = general.AddRow(50, StringsManager.GetString("MaxError"), "", StringsManager.GetString("MaxHysteresis"), "");
            SetErrorText(general, row.Number, 1, maxError);
            SetErrorText(general, row.Number, 3, hysteresis);
            row = general.AddRow(50, StringsManager.GetString("ZeroError"), "", StringsManager.GetString("SpanError"), "");
            SetErrorText(general, row.Number, 1, zeroSpan == null ? null : zeroSpan[0]);
            SetErrorText(general, row.Number, 3, zeroSpan == null ? null : zeroSpan[1]);
            row = general.AddRow(50, StringsManager.GetString("Result"), "", "", "");
            general.MergeCells(row[1], 1, 3);
            general.SetCellText(row.Number, 1, StringsManager.GetString(_inspection ? "Pass" : "Fail"),
                _inspection ? stabledColor : alarmColor);

            InitialResultData(list);
            InitialResultGraph(list);
        }

        private static void SetErrorText(ucTable table, int row, int column, ErrorResult error)
        {
            if (error == null)
                return;
            table.SetCellText(row, column, error.RealErrorText, error.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
        }

        private ucTable NewTable(Control parent, int top, int height, int columns)
        {
            ucTable table = new ucTable();
            table.Location = new Point(0, top);
            table.Size = new Size(480, height);
            table.Parent = parent;
            table.PaddingTop = 0;
            table.ColumnHeadHeight = 0;
            table.ColumnHeadAlwaysVisible = false;
            for (int i = 0; i < columns; i++)
                table.AddColumn(string.Empty, 480 / columns);
            return table;
        }

        protected virtual void InitialResultData(TResultProcessPointList list)
        {
            ucTable head = NewTable(pnlResultData, 0, 60, ColumnCount);
            head.AddRow(60, HeadTexts());
            ucTable table = NewTable(pnlResultData, 60, 360, ColumnCount);
            for (int repeat = 0; repeat < list.Count; repeat++)
            {
                TableRow repeatRow = table.AddRow(30, string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), repeat + 1));
                table.MergeCells(repeatRow[0], 1, ColumnCount);
                table.SetRowText(repeatRow.Number, null, null, Color.Empty, ThemesManager.Theme.ListDarkBackClr);
                foreach (TResultProcessPoint point in list[repeat])
                {
                    TableRow row = table.AddRow(40, point.SetValue.ToString(), point.InputValue.ToString(), point.OutputValue.ToString());
                    if (double.IsNaN(point.InputValue.Value))
                        continue;
                    ErrorResult error = point.GetErrorResult(UUT);
                    int column = 3;
                    if (ShowAbsoluteError)
                        table.SetCellText(row.Number, column++, error.AbsoluteErrorTextWithoutUnit, TableCell.DefaultForeColor);
                    table.SetCellText(row.Number, column, error.RealErrorTextWithoutUnit, error.IsOver ? alarmColor : TableCell.DefaultForeColor);
                }
            }
        }

        protected virtual void InitialResultGraph(TResultProcessPointList list)
        {
            int top = 0;
            for (int repeat = 0; repeat < list.Count; repeat++)
            {
                ucLabel label = new ucLabel();
                label.Location = new Point(0, top);
                label.Size = new Size(460, 30);
                label.Transparent = false;
                label.BackColor = ThemesManager.Theme.ListDarkBackClr;
                label.Text = string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), repeat + 1);
                label.Parent = pnlResultGraph;
                top += label.Height;

                ucErrorGraph graph = new ucErrorGraph();
                graph.Location = new Point(0, top);
                graph.Size = new Size(460, 260);
                graph.Parent = pnlResultGraph;
                top += graph.Height;
                foreach (TResultProcessPoint point in list[repeat])
                {
                    if (double.IsNaN(point.InputValue.Value))
                        continue;
                    ErrorResult error = point.GetErrorResult(UUT);
                    graph.AddErrorGraphPoint(error.RealError.Value, TErrorCalculation.GetInputValuePercent(UUT.InputRange, point.InputValue),
                        error.IsOver, point.ProcessDirection);
                }
            }
        }

        /// <summary>
        /// Running: the live table or the channels. Finished: the readings or their graph.
        /// </summary>
        protected void ChangeView(object sender, EventArgs e)
        {
            if (RunningInfo.RunningState == RunningState.FinishedTest)
            {
                pnlResultData.Visible = !pnlResultData.Visible;
                pnlResultGraph.Visible = !pnlResultData.Visible;
                btnF1.Image = pnlResultData.Visible ? ImagesManager.File.Picture : ImagesManager.File.Table;
            }
            else
            {
                pnlData.Visible = !pnlData.Visible;
                pnlGraph.Visible = !pnlData.Visible;
                btnF1.Image = pnlData.Visible ? ImagesManager.File.Picture : ImagesManager.File.Table;
            }
            btnF1.Refresh();
        }

        /// <summary>
        /// Drops the readings and starts again from Ready.
        /// </summary>
        protected virtual void Restart(object sender, EventArgs e)
        {
            _currentPoint = null;
            _currentRow = null;
            RunningInfo.RunningPointList.Reset();
            RunningInfo.ProcessRunningResultPointList.Clear();
            pnlData.Controls.Clear();
            if (normalDataTable != null)
                normalDataTable.Dispose();
            if (dataTableHead != null)
                dataTableHead.Dispose();
            CreateDataTable();
            RunningInfo.RunningState = RunningState.Ready;
        }

        protected virtual void SaveResult(object sender, EventArgs e)
        {
            _inputCH.Reset();
            using (SaveInfoForm form = new SaveInfoForm(RunningInfo, _inspection))
            {
                if (form.ShowDialog() == DialogResult.OK)
                    DialogResult = DialogResult.OK;
            }
        }
        #endregion

        #region zero and leaving
        protected void ZeroMenu(object sender, EventArgs e)
        {
            if (zeroMenu == null)
                zeroMenu = new ucZeroMenu();
            zeroMenu.InputZeroEnable = _inputCH.ZeroEnable;
            zeroMenu.OutputZeroEnable = _outputCH.ZeroEnable;
            zeroMenu.InputZeroItem.ClickedHandler = new EventHandler((s, a) => Zero(_inputCH));
            zeroMenu.OutputZeroItem.ClickedHandler = new EventHandler((s, a) => Zero(_outputCH));
            zeroMenu.InitialMenuItems();
            zeroMenu.Show(btnF1, MenuPopupDirection.UpLeft);
        }

        /// <summary>
        /// Before the test or after it the screen just closes; during it, leaving is confirmed,
        /// and readings already taken show as the result.
        /// </summary>
        protected override void ExitTest(object sender, EventArgs e)
        {
            RunningState state = RunningInfo.RunningState;
            if (state == RunningState.Ready || state == RunningState.FinishedTest)
            {
                if (_inputCH.IsCanAutoSource || _inputCH.IsCanSource)
                    _inputCH.StopSource();
                DialogResult = DialogResult.Cancel;
                return;
            }
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskToExitTest"), StringsManager.GetString("Task_Title"),
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;
            if (_inputCH.IsCanAutoSource || _inputCH.IsCanSource)
                _inputCH.StopSource();
            if (RunningInfo.ProcessRunningResultPointList.ActualRunningResultPointCount > 0)
                RunningInfo.RunningState = RunningState.FinishedTest;
            else
                DialogResult = DialogResult.Cancel;
        }

        protected override void UnRegisterEvents()
        {
            InitializeEvents(false);
            RunningInfo.RunningPointList.OnRunningPointChanged -= RunningPointList_OnRunningPointChanged;
            RunningInfo.OnRunningStateChanged -= RunningInfo_OnRunningStateChanged;
            _inputCH.UnRegisterEvents();
            _outputCH.UnRegisterEvents();
            if (zeroMenu != null)
                zeroMenu.Dispose();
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
