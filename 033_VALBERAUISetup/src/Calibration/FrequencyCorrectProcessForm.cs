/*
 * Runs the frequency (Hz) calibration of one calibration item as a full-screen form that switches
 * between a Ready view and a step-by-step Calibrating view through the State setter. Ready reads
 * the stored Hz data, drops it when its type does not fit the role, and lists reference and actual
 * values in the result table. From Ready the left button restores the stored data and Run loads
 * the Hz channel and builds a process table with one row per default point. While
 * refreshProcessValue is set, the live frequency event writes each reading into the highlighted
 * row, and each Next tap keeps that reading as the row's actual value and advances
 * currentCalIndex. After the last row Save writes the data, zeroes the module and closes with OK,
 * while Prev walks back and from row 0 returns to Ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.Windows.Forms;
using VALBERA.Module.ADCurrent;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Resources;
using SelreFen.OS;
using SelreFen.IO.Log;
using SelreFen.Conversion;
using System.Drawing;
using System.ComponentModel;
using VALBERA.Resources.Themes;
using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module;
using VALBERA.Core;
using VALBERA.UI.Base;

namespace VALBERA.UI.Setup.Calibration
{
    /// <summary>
    /// Modal form whose result is OK only after a successful save, and Cancel when the user leaves
    /// through the left title-bar button.
    /// </summary>
    public class FrequencyCorrectProcessForm : ucForm
    {
        /// <summary>
        /// Placeholder shown in result cells that have no stored value, including every cell after
        /// a restore.
        /// </summary>
        private const string nanStr = "----";
        //锁点时间缺省值
        private const string nullTime = "------";
        /// <summary>
        /// Set to 3 in the constructor; used for every formatted value and as the precision of
        /// every numeric input box.
        /// </summary>
        private int decimals; //小数位数
        private ucLabel lblTime;
        private ucTable tbResult;
        private ucTable tbProcess;
        private ucButton btnleft;
        private ucButton btnright;

        /// <summary>
        /// Gate for the live frequency handler: while false, incoming readings are ignored, so the
        /// stepping code clears it before touching the current row and sets it again once the next
        /// row is highlighted.
        /// </summary>
        private bool refreshProcessValue = false;

        /// <summary>
        /// Half-width of the window the calibration-point and actual-value editors allow around a
        /// value, and the tolerance under which an actual value follows a new reference; read from
        /// the item info.
        /// </summary>
        private double CaltoStandarlimit;
        /// <summary>
        /// Row count of both tables: the default point count, replaced by the stored point count in
        /// Ready and reset to the default count when calibrating starts.
        /// </summary>
        private int pointsCount; //保存的校准点数
        //ACM额外添加的-当前校准点
        private int currentCalIndex = 0;
        private byte CalItemId; //当前校准项
        private CalibrationItemInfo CaliItemInfo; //当前校准项的信息
        /// <summary>
        /// Null when nothing was read, when the stored type is dropped for the current role, or
        /// after a restore.
        /// </summary>
        private CalibrationData historyCal; //历史校准数据
        /// <summary>
        /// Built fresh each time calibrating starts; its reference and actual arrays are edited in
        /// place and written by Save.
        /// </summary>
        private CalibrationData newCalData; //新的校准数据
        /// <summary>
        /// Latest raw frequency read by the live handler; Next copies it into the current row.
        /// </summary>
        private double hzValue = 0;
        /// <summary>
        /// Working copy of the default calibration points, one per process row, changed by the
        /// column-0 editor.
        /// </summary>
        private List<double> CalPoints;
        private string UnitStr;
        private bool isSource = false; //当前状态是否是发送

        /// <summary>
        /// Backing field read by the handlers; assign through State so the view is rebuilt.
        /// </summary>
        private CalibrationState state; //当前界面状态

        private System.ComponentModel.IContainer components = null;
        private ucTitleBar titleBar;

        private CalibrationRole role;

        private CalibrationRole Role
        {
            get { return role; }
            set { role = value; }
        }

        /// <summary>
        /// Setter-only property: assigning a state reconfigures buttons, tables and event wiring,
        /// and Ready also reloads stored data. Complete changes nothing but the field.
        /// </summary>
        private CalibrationState State
        {
            set
            {
                state = value;
                switch (value)
                {
                    case CalibrationState.Ready:
                        InterceptHomeKey = false;
                        btnleft.Image = ImagesManager.BottomWhiteButton.Reset;
                        btnright.Image = ImagesManager.BottomWhiteButton.Run;
                        btnleft.Visible = true;
                        // Roles other than Technician get no reset button; the run button then
                        // spans the whole 480-pixel bottom bar.
                        if (Role != CalibrationRole.Technician)
                        {
                            btnleft.Visible = false;
                            btnright.Size = new System.Drawing.Size(480, 80);
                            btnright.Location = new System.Drawing.Point(0, 720);
                        }
                        tbProcess.Visible = false;
                        tbResult.Visible = true;

                        ADCurrent.Commands.GetCalibrationDataHz(Role, CalItemId, out historyCal);
                        if (historyCal != null)
                        {
                            // Stored data is hidden when it is factory data, when it is manual
                            // data and the role is Technician, or when it is Ex data and the role
                            // is Safe or Advance; the table then shows placeholders.
                            if (historyCal.DataType == (byte)CalibrationType.Factory) historyCal = null;
                            else if (historyCal.DataType == (byte)CalibrationType.Manual && Role == CalibrationRole.Technician) historyCal = null;
                            else if (historyCal.DataType == (byte)CalibrationType.Ex && (Role == CalibrationRole.Safe || Role == CalibrationRole.Advance)) historyCal = null;
                        }

                        if (historyCal != null)
                        {
                            pointsCount = historyCal.PointCount;
                            lblTime.Text = historyCal.CalibrationDate.ToString(DateTimeEx.FinalDateFormat);
                        }
                        else
                        {
                            // With no stored data the label shows the date format string itself as
                            // an empty-date placeholder.
                            lblTime.Text = DateTimeEx.FinalDateFormat;
                        }

                        // Must follow the pointsCount update above, since the result table takes
                        // its row count from it.
                        FilltbResult();
                        break;
                    case CalibrationState.Calibrating:
                        // The home key is intercepted while calibrating so HomeButton_Tapped can
                        // ask before aborting.
                        InterceptHomeKey = true;
                        tbResult.Visible = false;
                        lblTime.Visible = false;
                        btnleft.Visible = true;
                        tbProcess.Visible = true;
                        // Both buttons now share the bottom bar: Prev on the left, Next from x 241
                        // with width 239.
                        btnright.Size = new System.Drawing.Size(239, 80);
                        btnright.Location = new System.Drawing.Point(241, 720);
                        btnleft.Image = ImagesManager.BottomWhiteButton.PrevStep;
                        btnright.Image = ImagesManager.BottomWhiteButton.NextStep;
                        // Restarts at the first row; the process table and newCalData are rebuilt,
                        // so values from an earlier run are discarded.
                        currentCalIndex = 0;
                        Measure_InittbProcessAndNewData();
                        // Removing before adding keeps exactly one subscription when Ready and
                        // Calibrating alternate.
                        ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
                        ADCurrent.Entity.CurrentChannel.OnProcessValueChanged += CurrentChannel_OnProcessValueChanged;

                        for (int col = 0; col < 3; col++)
                        {
                            TableCell c = tbProcess[currentCalIndex][col];
                            tbProcess.SetCellText(c, c.Text, c.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                        }

                        // Enabled last so the live handler writes only once the table and
                        // newCalData exist.
                        refreshProcessValue = true;
                        break;
                    case CalibrationState.Complete:
                        break;
                }
            }
        }

        public string Title { set { titleBar.Title = value; } }

        protected override void OnClosing(CancelEventArgs e)
        {
            //退出之前将量程切换为最高量程
            if (!ADCurrent.Commands.SetRangeIndex(0))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_SwitchRangeFailed"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Unsubscribed here so the channel stops calling into the closed form.
            ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
            base.OnClosing(e);
        }

        /// <summary>
        /// The Hz item of the AC/DC module. Opens in Ready with the stored data.
        /// </summary>
        public FrequencyCorrectProcessForm(CalibrationRole role)
        {
            InitializeComponent();
            // Creates the time label, both tables and both bottom buttons on this form, returns
            // them through out parameters, and wires the four tap handlers.
            CalibrationProcessControls.Add(this, titleBar, out lblTime, out tbResult, out tbProcess, out btnleft, out btnright,
                btnleft_Tapped, btnright_Tapped, HomeButton_Tapped, LeftButton_Tapped);
            Role = role;
            // Item id, point limit, unit and default points all come from the Hz item info;
            // pointsCount starts at the number of default points.
            CaliItemInfo = ADCurrent.GetHzCalItemInfo;
            CalItemId = CaliItemInfo.ItemId;
            CaltoStandarlimit = CaliItemInfo.CalPointsLimit;
            UnitStr = CaliItemInfo.CaliItemUnit.Name;
            pointsCount = CaliItemInfo.DefaultCalPoints.Length;
            decimals = 3;
            // Entering Ready reads the stored data and fills the result table, so the controls
            // created above must already exist.
            State = CalibrationState.Ready;
        }

        private void HomeButton_Tapped(object sender, EventArgs e)
        {
            // Outside Ready, leaving aborts a run, so the user must confirm; Cancel keeps the form
            // open.
            if (state != CalibrationState.Ready)
            {
                if (DialogResult.Cancel == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToAbort"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question)) return;
            }

            // Released before the tap is passed on so the title bar's own home handling is not
            // intercepted.
            InterceptHomeKey = false;
            titleBar.btnHome_Tapped(sender, e);
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            if (state != CalibrationState.Ready)
            {
                if (DialogResult.Cancel == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToAbort"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question)) return;
            }

            // Setting DialogResult closes the modal form with Cancel.
            this.DialogResult = DialogResult.Cancel;
        }

        //重置校准数据
        private void btnleft_Tapped(object sender, EventArgs e)
        {
            // The left button acts as Prev while calibrating and as Reset in Ready.
            if (state == CalibrationState.Calibrating || state == CalibrationState.Complete)
            {
                ACM_btnPrevious();
            }
            else
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToResotre"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // Restores the item's data on the module; on success historyCal is cleared, so
                    // the refilled table shows only placeholders.
                    if (ADCurrent.Commands.RestoreCalibrationData((int)CaliItemInfo.ItemId))
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_RestoreSucceed"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        //重置后就和原始校准点一样
                        historyCal = null;
                        FilltbResult();
                        lblTime.Text = DateTimeEx.FinalDateFormat;
                    }
                    else
                    {
                        Sound.Error();
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_RestoreFailed"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        private void btnright_Tapped(object sender, EventArgs e)
        {
            ACM_btnStartNext();
        }

        private void Save()
        {

            // The stored date is the save time, not the time calibrating started.
            newCalData.CalibrationDate = DateTime.Now;
            bool canClose = false;

            // Written for the current role; canClose is true only when the module accepted the
            // data.
            canClose = ADCurrent.Commands.SetCalibrationDataHz(Role, newCalData);

            if (canClose)
            {
                // After a successful write the module is zeroed and a record is saved before the
                // form closes with OK; on failure the form stays on the last step so the user can
                // tap Save again.
                ADCurrent.Commands.Zero(true);
                CalibrationRecordManager.SaveDCCaliRecord(Role, CaliItemInfo, newCalData);

            }

            if (canClose) DialogResult = DialogResult.OK;
            else GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_SaveFailed"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        //填充结果列表
        private void FilltbResult()
        {
            // Rebuilds the table from scratch: two 240-pixel columns for reference and actual
            // value, then pointsCount placeholder rows.
            tbResult.Clear();
            tbResult.Visible = true;
            tbResult.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString("Calibration_Reference"), UnitStr), 240);
            tbResult.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString("Calibration_AcutalValue"), UnitStr), 240);

            for (int i = 0; i < this.pointsCount; i++)
            {
                tbResult.AddRow(50, new String[] { nanStr, nanStr });
            }

            //如果有历史数据
            if (historyCal != null && historyCal.CalibrationPoints != null)
            {
                // Bounded by both the stored array length and pointsCount, so neither the table
                // nor the array is overrun; NaN entries keep the placeholder. ActualsPoints is
                // read at the same index as CalibrationPoints.
                for (int i = 0; i < historyCal.CalibrationPoints.Length && i < pointsCount; i++)
                {
                    if (!float.IsNaN(historyCal.CalibrationPoints[i]))
                    {
                        tbResult.SetCellText(i, 0, TextConverter.Format(historyCal.CalibrationPoints[i], decimals, true));
                    }
                    if (!float.IsNaN(historyCal.ActualsPoints[i]))
                    {
                        tbResult.SetCellText(i, 1, TextConverter.Format(historyCal.ActualsPoints[i], decimals, true));
                    }
                }
            }
        }

        private void Measure_InittbProcessAndNewData()
        {
            // Rows here always follow the default points, whatever count the stored data had.
            pointsCount = CaliItemInfo.DefaultCalPoints.Length;
            this.CalPoints = CaliItemInfo.DefaultCalPoints.ToList<double>();
            double[] atualData = new double[pointsCount];//每段范围的AD点
            // Actual values start as zeros and references as the default points; the data type is
            // Ex for Technician and Manual for every other role.
            this.newCalData = new CalibrationData(CalItemId, (byte)(Role == CalibrationRole.Technician ? CalibrationType.Ex : CalibrationType.Manual), (byte)this.pointsCount, CalPoints.ToArray(), atualData, DateTime.Now);

            tbProcess.Clear();
            tbProcess.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString("Calibration_CalPoint"), UnitStr), 160);
            tbProcess.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString("Calibration_Reference"), UnitStr), 160);
            // Three 160-pixel columns: calibration point, reference and live actual value.
            tbProcess.AddColumn(string.Format("{0}({1})\r\n{2}", StringsManager.GetString("Calibration_AcutalValue"), UnitStr, StringsManager.GetString("Calibration_ACM_Hz_Vprompt")), 160);

            for (int i = 0; i < pointsCount; i++)
            {
                string referenceText = TextConverter.Format(CalPoints[i], decimals, false);
                string actualText = TextConverter.Format(newCalData.CalibrationPoints[i], decimals, false);
                // Only two texts are given, so the actual column stays empty until the live
                // handler writes into it.
                tbProcess.AddRow(50, new String[] { referenceText, actualText });
                // Reference cells get an edit icon and an editor; removing first avoids double
                // handlers.
                tbProcess[i][1].Image = ImagesManager.General.EditSmall;
                tbProcess[i][1].OnTableCellClick -= Measure_OnTableCellClick;
                tbProcess[i][1].OnTableCellClick += Measure_OnTableCellClick;
            }
        }

        /// <summary>
        /// Edits a calibration point in column 0 within the default point plus or minus
        /// CaltoStandarlimit; e.g. default 50 with limit 0.5 allows 49.5 to 50.5.
        /// </summary>
        private void Measure_OnTableCell_DefaultStandardClick(object sender, EventArgs e)
        {
            TableCell cell = sender as TableCell;

            int row = cell.RowNumber;
            double defaultValue = CaliItemInfo.DefaultCalPoints[row];

            double lowLimit = defaultValue - CaltoStandarlimit;
            double highLimit = defaultValue + CaltoStandarlimit;

            using (NewNumericBox nb = new NewNumericBox(lowLimit, highLimit, decimals, UnitStr))
            {
                nb.Title = StringsManager.GetString("Calibration_CalPoint");
                try
                {
                    // The current cell text seeds the box; text that does not parse falls back to
                    // the default point.
                    nb.Value = double.Parse(cell.Text);
                }
                catch
                {
                    nb.Value = defaultValue;
                }
                nb.TextSelected = true;

                if (nb.ShowDialog() == DialogResult.OK)
                {
                    // Stored through a float cast, so it keeps only float precision.
                    CalPoints[row] = (float)nb.Value;
                    tbProcess.SetCellText(row, 0, TextConverter.Format(this.CalPoints[row], decimals, false));
                }
            }
        }

        /// <summary>
        /// Edits the reference in column 1 within the item's per-row standard limits; an accepted
        /// value replaces the reference in newCalData, which Save writes and the 10% check reads.
        /// </summary>
        private void Measure_OnTableCellClick(object sender, EventArgs e)
        {
            TableCell cell = sender as TableCell;

            int row = cell.RowNumber;

            double lowLimit = CaliItemInfo.CalSTDLowLimits[row];
            double highLimit = CaliItemInfo.CalSTDHighLimits[row];

            using (NewNumericBox nb = new NewNumericBox(lowLimit, highLimit, decimals, UnitStr))
            {
                double value = CalPoints[row];
                nb.Title = StringsManager.GetString("Calibration_Reference");
                try
                {
                    nb.Value = double.Parse(cell.Text);
                }
                catch
                {
                    nb.Value = value;
                }
                nb.TextSelected = true;

                if (nb.ShowDialog() == DialogResult.OK)
                {
                    newCalData.CalibrationPoints[row] = (float)nb.Value;
                    tbProcess.SetCellText(row, 1, TextConverter.Format(this.newCalData.CalibrationPoints[row], decimals, false));
                }
            }
        }

        /// <summary>
        /// Builds a process table whose three columns all start at the point value, highlights only
        /// the current row, and attaches editors to its reference and actual cells.
        /// </summary>
        private void Source_InittbProcessAndNewData()
        {
            tbProcess.Clear();
            tbProcess.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString("Calibration_CalPoint"), UnitStr), 160);
            tbProcess.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString("Calibration_Reference"), UnitStr), 160);
            tbProcess.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString("Calibration_AcutalValue"), UnitStr), 160);

            for (int i = 0; i < pointsCount; i++)
            {
                string pointText = TextConverter.Format(CalPoints[i], decimals, false);
                tbProcess.AddRow(50, new String[] { pointText, pointText, pointText });
            }

            //硬点突出显示
            TableCell c = tbProcess[currentCalIndex][0];
            tbProcess.SetCellText(c, c.Text, c.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
            //目标值突出显示
            c = tbProcess[currentCalIndex][1];
            tbProcess.SetCellText(c, c.Text, c.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
            c.OnTableCellClick += targetCell_OnTableCellClick;
            c.Image = ImagesManager.General.EditSmall;
            //测量值突出显示
            TableCell testcell = tbProcess[currentCalIndex][2];
            tbProcess.SetCellText(testcell, testcell.Text, testcell.Font, ThemesManager.Theme.HighlightTextClr, TableCell.ActiveBackColor, true);
            testcell.OnTableCellClick += measureCell_OnTableCellClick;
            testcell.Image = ImagesManager.General.EditSmall;
        }

        /// <summary>
        /// Edits a row's actual value in column 2 within the row's reference plus or minus
        /// CaltoStandarlimit; the cell text seeds the box and falls back to the reference.
        /// </summary>
        private void measureCell_OnTableCellClick(object sender, EventArgs e)
        {
            TableCell cell = sender as TableCell;

            int row = cell.RowNumber;

            float value = newCalData.CalibrationPoints[row];
            double lowLimit = value - CaltoStandarlimit;
            double highLimit = value + CaltoStandarlimit;

            using (NewNumericBox nb = new NewNumericBox(lowLimit, highLimit, decimals, UnitStr))
            {
                nb.Title = StringsManager.GetString("Calibration_AcutalValue");
                try

                {
                    nb.Value = double.Parse(cell.Text);

                }
                catch
                {
                    nb.Value = value;
                }
                nb.TextSelected = true;

                if (nb.ShowDialog() == DialogResult.OK)
                {
                    newCalData.ActualsPoints[row] = (float)nb.Value;
                    tbProcess.SetCellText(row, 2, TextConverter.Format(this.newCalData.ActualsPoints[row], decimals, false));
                }
            }
        }

        /// <summary>
        /// Edits a row's reference within the standard limits and, on OK, tries up to five times to
        /// start output at that value on channel 0.
        /// </summary>
        private void targetCell_OnTableCellClick(object sender, EventArgs e)
        {
            TableCell cell = sender as TableCell;

            int row = cell.RowNumber;

            double defaultValue = CaliItemInfo.DefaultCalPoints[row];

            double lowLimit = CaliItemInfo.CalSTDLowLimits[row];
            double highLimit = CaliItemInfo.CalSTDHighLimits[row];

            using (NewNumericBox nb = new NewNumericBox(lowLimit, highLimit, decimals, UnitStr))
            {
                nb.Title = StringsManager.GetString("Calibration_Reference");
                try
                {
                    nb.Value = double.Parse(cell.Text);
                }
                catch
                {
                    nb.Value = defaultValue;
                }
                nb.TextSelected = true;

                if (nb.ShowDialog() == DialogResult.OK)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        // Only a successful StartOutput updates the reference; if all five
                        // attempts fail nothing changes.
                        if (ChannelManager.Entity.StartOutput(0, nb.Value))
                        {
                            newCalData.CalibrationPoints[row] = (float)nb.Value;
                            tbProcess.SetCellText(row, 1, TextConverter.Format(this.newCalData.CalibrationPoints[row], decimals, false));
                            // An actual value within CaltoStandarlimit of the new reference is
                            // snapped to it; e.g. limit 0.5, reference 50 and actual 49.8 give
                            // actual 50.
                            if (TextConverter.Compare(Math.Abs(nb.Value - this.newCalData.ActualsPoints[row]), CaltoStandarlimit) == VALBERA.Core.Compare.Lesser)
                            {
                                newCalData.ActualsPoints[row] = (float)nb.Value;
                                tbProcess.SetCellText(row, 2, TextConverter.Format(this.newCalData.ActualsPoints[row], decimals, false));
                            }
                            break;
                        }
                    }
                }
            }
        }


        private void ACM_btnPrevious()
        {
            // Stops live updates so the handler does not write into a row while the highlight
            // moves.
            refreshProcessValue = false;
            //当前index
            if (currentCalIndex == 0)
            {
                // From the first row Prev leaves calibrating; Ready reloads the stored data and
                // the result table, discarding this run's values.
                ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
                this.State = CalibrationState.Ready;
            }
            else
            {

                // currentCalIndex equals pointsCount only after the last row was measured; no row
                // exists at that index, so only the right button goes back from Save to Next.
                if (currentCalIndex == pointsCount)
                {
                    btnright.Image = ImagesManager.BottomWhiteButton.NextStep;
                }
                else
                {
                    //取消执行用户当前测试值
                    tbProcess.SetCellText(currentCalIndex, 2, "");
                    //清除突出显示
                    for (int col = 0; col < 3; col++)
                    {
                        // Otherwise the current row's live value was just cleared and its
                        // highlight is removed before moving up.
                        TableCell c = tbProcess[currentCalIndex][col];
                        tbProcess.SetCellText(c, c.Text, c.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                    }
                }

                // Example: with three points, Prev from Save (index 3) reactivates row 2 with its
                // measured value, which the live handler then overwrites.
                currentCalIndex = currentCalIndex - 1;

                //突出显示记录当前的index
                for (int col = 0; col < 3; col++)
                {
                    TableCell c = tbProcess[currentCalIndex][col];
                    tbProcess.SetCellText(c, c.Text, c.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);

                }
                // Reattaches the column-0 and column-1 editors to the reactivated row, removing
                // first so repeated Prev and Next never stack handlers.
                tbProcess[currentCalIndex][0].OnTableCellClick -= Measure_OnTableCell_DefaultStandardClick;
                tbProcess[currentCalIndex][0].OnTableCellClick += Measure_OnTableCell_DefaultStandardClick;
                tbProcess[currentCalIndex][1].OnTableCellClick -= Measure_OnTableCellClick;
                tbProcess[currentCalIndex][1].OnTableCellClick += Measure_OnTableCellClick;
                refreshProcessValue = true;
            }
        }

        /// <summary>
        /// 开始、下一步
        /// </summary>
        private void ACM_btnStartNext()
        {
            // Run loads the Hz channel with a current setting before calibrating; if loading fails
            // the form stays in Ready.
            if (state == CalibrationState.Ready)
            {
                ChannelConfig cfg = new ACMConfig() { PVSetting = ACMPV.Current, ACMtype = ACMType.Ic };
                if (!ChannelManager.Entity.LoadChannel(FunctionType.ACM_Current_Hz, cfg))
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    // Range index 3 is selected before the state change; OnClosing selects index 0
                    // again.
                    ADCurrent.Commands.SetRangeIndex(3);
                    this.State = CalibrationState.Calibrating;
                }
            }
            else
            {
                // Stops live updates first so hzValue and the current cell stay fixed while the
                // step is recorded.
                refreshProcessValue = false;
                // Index at pointsCount means every row is measured and the right button shows
                // Save.
                if (currentCalIndex >= pointsCount)
                {
                    Save();
                }
                else
                {
                    // The last live reading becomes the row's actual value; if no reading arrived
                    // since the previous step, the earlier hzValue is used.
                    double value = this.hzValue;
                    this.newCalData.ActualsPoints[currentCalIndex] = NumericConverter.ConvertToFloat(value);

                    ////////////赋值记录当前的值
                    tbProcess.SetCellText(currentCalIndex, 2, TextConverter.Format(value, decimals, false));
                    //解除参照值和目标值的事件
                    tbProcess[currentCalIndex][0].OnTableCellClick -= Measure_OnTableCell_DefaultStandardClick;
                    tbProcess[currentCalIndex][1].OnTableCellClick -= Measure_OnTableCellClick;

                    //取消突出显示
                    for (int col = 0; col < 3; col++)
                    {
                        TableCell c = tbProcess[currentCalIndex][col];
                        tbProcess.SetCellText(c, c.Text, c.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                    }

                    currentCalIndex = currentCalIndex + 1;

                    // Example: with three points, the third Next sets index 3 and asks to save;
                    // Save on OK closes the form when the write succeeds.
                    if (currentCalIndex >= pointsCount)
                    {
                        if (DialogResult.OK == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToSave"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                        {
                            Save();
                        }
                        // Set whether or not the user saved, so a later tap on the right button
                        // saves; live updates stay off.
                        btnright.Image = ImagesManager.BottomWhiteButton.Save;
                    }
                    else
                    {

                        // Highlights the next row as the active one before live updates resume.
                        for (int col = 0; col < 3; col++)
                        {
                            TableCell c = tbProcess[currentCalIndex][col];
                            tbProcess.SetCellText(c, c.Text, c.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                        }

                        refreshProcessValue = true;
                    }
                }
            }
        }

        //刷新处理值显示
        private void CurrentChannel_OnProcessValueChanged(IChannel sender)
        {
            // Runs the update on the form's UI thread before touching controls.
            UIHelper.UIThread(this, () =>
            {
                if (refreshProcessValue)
                {
                    try
                    {
                        // Writes into the actual column of the current row.
                        TableCell cell = tbProcess[currentCalIndex, 2];
                        this.hzValue = ADCurrent.Entity.CurrentChannel.HzVar_Raw.Value;
                        //判断是否超过偏差10%
                        bool isExceed = IsExceed(this.hzValue, this.newCalData.CalibrationPoints[cell.RowNumber]);
                        string hzText = string.Format("{0} Hz", (TextConverter.Format(this.hzValue, decimals)));
                        tbProcess.SetCellText(cell, hzText, isExceed ? ThemesManager.Theme.AlarmTextClr : TableCell.ActiveForeColor);
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged with their stack trace only, and the cell keeps its
                        // last text.
                        LogHelper.WriteInfo(typeof(FrequencyCorrectProcessForm), ex.StackTrace);
                    }
                }
            });
        }


        //判断两个值，是否偏差10%;
        private bool IsExceed(double setPoint, double measureValue)
        {
            // Non-finite values on either side count as exceeding. The tolerance is 10% of the
            // second argument, which the live handler passes as the row's reference.
            if (Double.IsNaN(setPoint) || Double.IsInfinity(setPoint) || Double.IsNaN(measureValue) || Double.IsInfinity(measureValue))
                return true;
            //绝对偏差
            if (Math.Abs(setPoint - measureValue) > (measureValue) * 0.1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Disposes the designer container, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates only the title bar at y 50; the other controls are added by
        /// CalibrationProcessControls.Add in the constructor. The form is 480 by 800 pixels,
        /// borderless and scaled by DPI.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.BackHome;
            this.titleBar.TabIndex = 0;
            // 
            // FrequencyCorrectProcessForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrequencyCorrectProcessForm";
            this.Text = "FrequencyCorrectProcessForm";
            this.ResumeLayout(false);
        }
    }
}
