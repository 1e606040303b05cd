using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.OS;
using VALBERA.App.Task.TestForm.Channels;
using VALBERA.App.Task.TestForm.Components;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

namespace VALBERA.App.Task.TestForm
{
    /// <summary>
    /// The test of a pressure switch: the operator raises and lowers the pressure through the set
    /// point, the switch input records where the contact acts and where it resets, once per
    /// repeat. The result is the mean action and reset points, the action point's deviation from
    /// the set point against the permissible error (the verdict), the differential gap and, with
    /// several repeats, the repeatability.
    /// </summary>
    public class PressureSwitchTestForm : TestsForm
    {
        private TestChannel _inputCH = null;
        private TestChannel _outputCH = null;
        private ucTable switchDataTable = null;
        private int _repeats = 1;
        private int _currentRepeat = 0;
        private IContainer components = null;

        public PressureSwitchTestForm(TRunningInfo runningInfo)
            : base(runningInfo)
        {
            InitializeComponent();
            SuspendLayout();
            if (UUT.TestInfo != null && UUT.TestInfo.ProcessSetting != null)
                _repeats = Math.Max(1, (int)UUT.TestInfo.ProcessSetting.Repeats);
            InitialTestFormComponents();
            _inputCH = GetTestCh(RunningInfo.InputCH);
            _outputCH = GetTestCh(RunningInfo.OutputCH);
            inputChControl.TestCH = _inputCH;
            outputChControl.TestCH = _outputCH;
            inputChControl.Range = UUT.InputRange;
            outputChControl.Range = UUT.InputRange;
            connectionGraph.Image = RunningInfo.ConnectionGraph;
            _outputCH.OnSwitchStatusChanged += _outputCH_OnSwitchStatusChanged;
            RunningInfo.OnRunningStateChanged += RunningInfo_OnRunningStateChanged;
            RunningInfo.RunningState = RunningState.Ready;
            ResumeLayout(false);
        }

        private ISwitchInstrument Switch
        {
            get { return UUT as ISwitchInstrument; }
        }

        /// <summary>
        /// The set point of the switch under test: a pressure switch's, or a temperature switch's
        /// read through its own sensor (the temperature switch with sensor test is this one).
        /// </summary>
        private TValue SetPoint
        {
            get { return UUT is TemperatureSwitch ? ((TemperatureSwitch)UUT).SetPoint : ((PressureSwitch)UUT).SetPoint; }
        }

        /// <summary>
        /// The status the contact takes at the set point: it opens or it closes.
        /// </summary>
        private SwitchStatus ActionStatus
        {
            get { return Switch.SetActionType == SwitchSetActionType.Open ? SwitchStatus.Open : SwitchStatus.Closed; }
        }

        private TContactRunningResultPointList Records
        {
            get
            {
                if (RunningInfo.ContactRunningResultPointListArray[0] == null)
                    RunningInfo.ContactRunningResultPointListArray[0] = new TContactRunningResultPointList();
                return RunningInfo.ContactRunningResultPointListArray[0];
            }
        }

        private void InitialTestFormComponents()
        {
            pnlGraph = new ucPanel();
            pnlGraph.Size = new Size(480, 620);
            pnlGraph.Location = new Point(0, 120);
            pnlGraph.Parent = this;

            pnlResultGeneral = new ucPanel();
            pnlResultGeneral.Size = new Size(480, 620);
            pnlResultGeneral.Location = new Point(0, 120);
            pnlResultGeneral.Parent = this;

            outputChControl = new ucTestChannel();
            outputChControl.Location = new Point(0, 5);
            outputChControl.Parent = pnlGraph;
            outputChControl.BottomBorder = true;

            inputChControl = new ucTestChannel();
            inputChControl.Location = new Point(0, 155);
            inputChControl.Parent = pnlGraph;
            inputChControl.BottomBorder = true;

            connectionGraph = new ucPictureBox();
            connectionGraph.Location = new Point(1, 310);
            connectionGraph.Size = new Size(475, 300);
            connectionGraph.SizeMode = PictureBoxSizeMode.CenterImage;
            connectionGraph.Parent = pnlGraph;

            switchDataTable = new ucTable();
            switchDataTable.Location = new Point(0, 310);
            switchDataTable.Size = new Size(480, 300);
            switchDataTable.Parent = pnlGraph;
            switchDataTable.PaddingTop = 0;
            switchDataTable.ColumnHeadHeight = 0;
            switchDataTable.AddColumn(string.Empty, 160);
            switchDataTable.AddColumn(string.Empty, 160);
            switchDataTable.AddColumn(string.Empty, 160);
            CreateDataRows();
        }

        private void CreateDataRows()
        {
            string unit = UUT.InputRange.UnitName;
            switchDataTable.RemoveAllRows();
            TableRow row = switchDataTable.AddRow(50, string.Format("{0}\n{1}", StringsManager.GetString("Setpoint"), unit),
                SetPoint.ToString(), string.Empty);
            switchDataTable.MergeCells(row[1], 1, 2);
            switchDataTable.AddRow(50, StringsManager.GetString("Task_Repeat"),
                string.Format("{0}\n{1}", StringsManager.GetString("Switch_ActionPoint"), unit),
                string.Format("{0}\n{1}", StringsManager.GetString("Switch_ResetPoint"), unit));
            for (int i = 0; i < _repeats; i++)
                switchDataTable.AddRow(40, (i + 1).ToString());
        }

        private void RunningInfo_OnRunningStateChanged(RunningState state)
        {
            UIHelper.UIThreadSafe(this, () =>
            {
                btnF1.Visible = btnF2.Visible = btnF3.Visible = btnF4.Visible = false;
                switch (state)
                {
                    case RunningState.Ready:
                        pnlResultGeneral.Visible = false;
                        pnlGraph.Visible = true;
                        connectionGraph.Visible = true;
                        switchDataTable.Visible = false;
                        SetButton(btnF3, BtnSize1, 0, ImagesManager.BottomWhiteButton.Run, StartTest);
                        break;
                    case RunningState.AutoRunning:
                        connectionGraph.Visible = false;
                        switchDataTable.Visible = true;
                        SetButton(btnF3, BtnSize1, 0, ImagesManager.BottomWhiteButton.Stop, StopTest);
                        break;
                    case RunningState.Finished:
                        InitialResultView();
                        pnlGraph.Visible = false;
                        pnlResultGeneral.Visible = true;
                        SetButton(btnF1, BtnSize2, 0, ImagesManager.BottomWhiteButton.Reset, Restart);
                        SetButton(btnF3, BtnSize2, 240, ImagesManager.BottomWhiteButton.Save, SaveResult);
                        break;
                }
                btnF1.Refresh();
                btnF3.Refresh();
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

        private void StartTest(object sender, EventArgs e)
        {
            string msg;
            if (!PreTestOperation(_inputCH, out msg))
            {
                GlobalPopupManager.ShowMessagePopup(msg, StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error, 5000);
                return;
            }
            Records.Clear();
            _currentRepeat = 0;
            CreateDataRows();
            RunningInfo.RunningPointList.Reset();
            RunningInfo.RunningPointList.MoveNext();
            RunningInfo.RunningState = RunningState.AutoRunning;
        }

        /// <summary>
        /// Ends the test with the repeats recorded so far.
        /// </summary>
        private void StopTest(object sender, EventArgs e)
        {
            RunningInfo.RunningState = _currentRepeat > 0 || Records.ConvertToResultPointList().Points.Count > 0
                ? RunningState.Finished : RunningState.Ready;
        }

        /// <summary>
        /// A contact change during the test is recorded at the pressure it happened at: the
        /// action, then the reset, make up a repeat.
        /// </summary>
        private void _outputCH_OnSwitchStatusChanged(TestChannel testCh, SwitchStatus status, SwitchAction action)
        {
            UIHelper.UIThread(this, () =>
            {
                if (RunningInfo.RunningState != RunningState.AutoRunning || _currentRepeat >= _repeats)
                    return;
                TValue value = action.Value ?? _inputCH.PV;
                bool isAction = status == ActionStatus;
                // A reset before the repeat's action is the contact coming back from before the
                // test; it is not recorded.
                if (!isAction && Records[_currentRepeat, ActionStatus] == null)
                    return;
                Records[_currentRepeat, status] = new TContactRunningResultPoint(RunningInfo.RunningPointList.Current, status, value);
                switchDataTable.SetCellText(2 + _currentRepeat, isAction ? 1 : 2, value.ToString());
                if (Records[_currentRepeat, ActionStatus] != null && Records[_currentRepeat, Reset(ActionStatus)] != null)
                {
                    _currentRepeat++;
                    if (_currentRepeat >= _repeats)
                        RunningInfo.RunningState = RunningState.Finished;
                }
            },
            () => { _outputCH.OnSwitchStatusChanged -= _outputCH_OnSwitchStatusChanged; });
        }

        private static SwitchStatus Reset(SwitchStatus status)
        {
            return status == SwitchStatus.Open ? SwitchStatus.Closed : SwitchStatus.Open;
        }

        private void InitialResultView()
        {
            pnlResultGeneral.Controls.Clear();
            TResultContactPointList list = Records.ConvertToResultPointList();
            list.SetPoint = SetPoint;
            double actionSpan, resetSpan;
            TValue action = list.GetSwitchingValueAvg(ActionStatus, out actionSpan);
            TValue reset = list.GetSwitchingValueAvg(Reset(ActionStatus), out resetSpan);
            ErrorResult deviation = double.IsNaN(action.Value) ? null : TErrorCalculation.CalculateSwitchSetPointDiviationError(UUT, SetPoint, action);
            TValue gap = list.GetMaxDifferentialGap();
            ErrorResult repeatability = list.Count > 1 ? TErrorCalculation.CalculateSwitchRepeatability(UUT, SetPoint, actionSpan) : null;
            _inspection = deviation != null && !deviation.IsOver;

            ucTable table = new ucTable();
            table.Location = new Point(0, 0);
            table.Size = new Size(480, 620);
            table.Parent = pnlResultGeneral;
            table.PaddingTop = 0;
            table.ColumnHeadHeight = 0;
            table.AddColumn(string.Empty, 240);
            table.AddColumn(string.Empty, 240);
            table.AddRow(50, StringsManager.GetString("Setpoint"), SetPoint.ToString());
            table.AddRow(50, StringsManager.GetString("Switch_ActionPoint"), action.ToString());
            table.AddRow(50, StringsManager.GetString("Switch_ResetPoint"), reset.ToString());
            TableRow row = table.AddRow(50, StringsManager.GetString("SetPointDeviation"), deviation == null ? string.Empty : deviation.RealErrorText);
            if (deviation != null && deviation.IsOver)
                table.SetCellText(row.Number, 1, deviation.RealErrorText, alarmColor);
            table.AddRow(50, StringsManager.GetString("DifferentialGap"), gap.ToString());
            table.AddRow(50, StringsManager.GetString("Repeatability"), repeatability == null ? string.Empty : repeatability.RealErrorText);
            row = table.AddRow(50, StringsManager.GetString("Result"), StringsManager.GetString(_inspection ? "Pass" : "Fail"));
            table.SetCellText(row.Number, 1, StringsManager.GetString(_inspection ? "Pass" : "Fail"), _inspection ? stabledColor : alarmColor);
        }

        private void Restart(object sender, EventArgs e)
        {
            Records.Clear();
            _currentRepeat = 0;
            CreateDataRows();
            RunningInfo.RunningState = RunningState.Ready;
        }

        private void SaveResult(object sender, EventArgs e)
        {
            using (SaveInfoForm form = new SaveInfoForm(RunningInfo, _inspection))
            {
                if (form.ShowDialog() == DialogResult.OK)
                    DialogResult = DialogResult.OK;
            }
        }

        protected override void ExitTest(object sender, EventArgs e)
        {
            if (RunningInfo.RunningState == RunningState.AutoRunning
                && GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskToExitTest"), StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;
            DialogResult = DialogResult.Cancel;
        }

        protected override void UnRegisterEvents()
        {
            _outputCH.OnSwitchStatusChanged -= _outputCH_OnSwitchStatusChanged;
            RunningInfo.OnRunningStateChanged -= RunningInfo_OnRunningStateChanged;
            _inputCH.UnRegisterEvents();
            _outputCH.UnRegisterEvents();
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
            this.Name = "PressureSwitchTestForm";
            this.Text = "PressureSwitchTestForm";
            this.ResumeLayout(false);
        }
    }
}
