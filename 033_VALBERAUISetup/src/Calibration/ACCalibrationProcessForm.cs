/*
 * Runs the on-screen AC calibration of the module: a table of voltage points (rows, two table rows
 * each) by frequency points (columns), stepped through one cell pair at a time while live readings
 * are shown and captured. The State setter switches between Ready, which loads the stored
 * calibration and shows it in tbResult, and Calibrating, which builds tbProcess and a fresh
 * newCalData from the default points, subscribes to channel updates and highlights the first pair.
 * btnright_Tapped stores the current reading and advances, and btnleft_Tapped steps back or
 * restores defaults; the cursor is a row and column pair mapped to the flat index Row * ColCount +
 * Col in newCalData's measured arrays. Setting the cursor row also switches the measuring range
 * and the display decimals. Save writes newCalData to the module and closes the form with OK, and
 * every close returns the range to 0 and unsubscribes.
 */
using VALBERA.Core;
using VALBERA.Module;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;

namespace VALBERA.UI.Setup.Calibration
{
    public partial class ACCalibrationProcessForm : ucForm
    {
        /// <summary>
        /// Set by the caller. It decides whether Reset is offered in Ready, which stored data are
        /// discarded, and the type byte written into newCalData.
        /// </summary>
        private CalibrationRole Role { get; set; }
        /// <summary>
        /// 校准项ID
        /// </summary>
        private byte CalItemId;
        /// <summary>
        /// 小数位数
        /// </summary>
        private int decimals;
        /// <summary>
        /// 电压校准信息类
        /// </summary>
        private CalibrationItemInfo calInfoByV;
        /// <summary>
        /// 频率校准信息类
        /// </summary>
        private CalibrationItemInfo calInfoByF;
        /// <summary>
        /// 所有的电压点
        /// </summary>
        private float[] CalVPoints;
        /// <summary>
        /// 所有频率点
        /// </summary>
        private float[] CalFPoints;
        /// <summary>
        /// 频率点数
        /// </summary>
        private int ColCount;
        /// <summary>
        /// 电压点数
        /// </summary>
        private int RowCount;
        /// <summary>
        /// 所有的挡位（绿色显示）
        /// </summary>
        private List<string> gearsText;
        /// <summary>
        /// 频率测量值
        /// </summary>
        private double Frequency;
        /// <summary>
        /// 电压测量值
        /// </summary>
        private double Voltage;
        /// <summary>
        /// 是否更新测量值
        /// </summary>
        private bool refreshProcessValue;
        /// <summary> 
        /// AC电测量板当前量程
        /// </summary>
        private int ACMRangeIndex;
        /// <summary>
        /// 校准记录
        /// </summary>
        private CalibrationDataFor2D historyCal;
        /// <summary>
        /// 备份数据
        /// </summary> 
        private CalibrationDataFor2D newCalData;
        /// <summary>
        /// 当前校准电压Index
        /// </summary>
        int currentCalIndex_Row;
        /// <summary>
        /// 当前校准频率Index
        /// </summary>
        int currentCalIndex_Col;
        /// <summary>
        /// 当前校准行索引
        /// </summary>
        private int CurrentCalIndex_Row
        {
            get
            {
                return currentCalIndex_Row;
            }
            // Every assignment runs ACM_ManualSwitchRange, so the range and the decimals field
            // follow the row. Moving the cursor by writing currentCalIndex_Row directly would
            // leave the module on the previous range.
            set
            {
                currentCalIndex_Row = value;
                ACM_ManualSwitchRange();
            }
        }
        /// <summary>
        /// 状态
        /// </summary>
        private CalibrationState state;
        /// <summary>
        /// Write-only. The setter stores the value in state, which the tap handlers read, and
        /// rebuilds the screen for it, so assigning the same state again reruns the whole setup.
        /// </summary>
        private CalibrationState State
        {
            set
            {
                state = value;
                switch (value)
                {
                    case CalibrationState.Ready:
                        //获取数据
                        ADCurrent.Commands.GetCalibrationDataAC(Role, CalItemId, out historyCal);
                        btnright.Image = ImagesManager.BottomWhiteButton.Run;
                        InterceptHomeKey = false;
                        // Only the Metering role gets the left Reset button; otherwise the right
                        // button spans the full 480-pixel width.
                        if (Role == CalibrationRole.Metering)
                        {
                            btnleft.Visible = true;
                            btnleft.Image = ImagesManager.BottomWhiteButton.Reset;
                            btnright.Size = new Size(240, 80);
                            btnright.Location = new Point(240, 720);
                        }
                        else
                        {
                            btnleft.Visible = false;
                            btnright.Size = new Size(480, 80);
                            btnright.Location = new Point(0, 720);
                        }

                        tbProcess.Visible = false;
                        tbResult.Visible = true;
                        lblTime.Visible = false;
                        // Stored data are dropped, and defaults shown instead, when the role is
                        // Metering and the type byte is anything but 85, or for any role when it
                        // is 79. After these checks historyCal is either null or used for display.
                        if (historyCal != null && historyCal.DataType != 85 && Role == CalibrationRole.Metering)
                            historyCal = null; //用于被跨模块校准过的，再现场校准时
                        if (historyCal != null && historyCal.DataType == 79)
                            historyCal = null; //交流显示的电压的历史数据再AT不能用于自检校准，被跨模块校准过的，再现场校准时

                        // With stored data, point counts and positions come from the record and
                        // its date is shown; without, the item's default points are converted to
                        // float and no date is shown.
                        if (historyCal != null)
                        {
                            ColCount = historyCal.PointCountFrequency;
                            RowCount = historyCal.PointCountVoltage;
                            CalVPoints = historyCal.CalibrationPointsVoltage;
                            CalFPoints = historyCal.CalibrationPointsFrequency;
                            lblTime.Text = historyCal.CalibrationDate.ToString(DateTimeEx.FinalDateFormat);
                            lblTime.Visible = true;
                        }
                        else
                        {
                            //将默认校准值显示在gui上
                            CalVPoints = calInfoByV.DefaultCalPoints.Select(x => NumericConverter.ConvertToFloat(x)).ToArray();
                            CalFPoints = calInfoByF.DefaultCalPoints.Select(x => NumericConverter.ConvertToFloat(x)).ToArray();
                            ColCount = CalFPoints.Length;
                            RowCount = CalVPoints.Length;
                        }

                        // FilltbResult reads CalVPoints, CalFPoints, RowCount and historyCal, so
                        // all four must be set before this call.
                        FilltbResult();

                        break;
                    case CalibrationState.Calibrating:
                        //页面跳转接入判断
                        InterceptHomeKey = true;
                        tbResult.Visible = false; //不需要清空tbResult
                        lblTime.Visible = false;

                        btnleft.Visible = true;
                        tbProcess.Visible = true;
                        btnleft.Image = ImagesManager.BottomWhiteButton.PrevStep;
                        btnright.Size = new Size(240, 80);
                        btnright.Location = new Point(240, 720);
                        btnright.Image = ImagesManager.BottomWhiteButton.NextStep;

                        // Assigned through the property, so row 0 also switches to its range and
                        // sets decimals before the first reading is shown.
                        CurrentCalIndex_Row = 0;
                        currentCalIndex_Col = 0;

                        // A run always starts from the default points, not from historyCal, and
                        // newCalData is rebuilt, so values from an earlier pass are dropped.
                        InittbProcessAndNewData();

                        // Removing before adding keeps exactly one subscription when Calibrating
                        // is entered more than once.
                        ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
                        ADCurrent.Entity.CurrentChannel.OnProcessValueChanged += CurrentChannel_OnProcessValueChanged;                            

                        // Voltage point r uses table rows 2r (voltage) and 2r+1 (frequency);
                        // frequency point c is column c+2, after the range and voltage-point
                        // columns. Both cells of the current pair get the active colours.
                        TableCell cell = tbProcess[CurrentCalIndex_Row * 2][currentCalIndex_Col + 2];
                        tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                        cell = tbProcess[CurrentCalIndex_Row * 2 + 1][currentCalIndex_Col + 2];
                        tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                        // Only from here do live readings write into the highlighted pair.
                        refreshProcessValue = true;
                        break;
                    case CalibrationState.Complete:
                        break;
                }
            }
        }

        private const string nanStr = "----";

        //锰材料显示格式已设定此处不用变，三位
        private const int FREQUENCY_DECIMALS = 3;
        private const string nullTime = "------";
        public ACCalibrationProcessForm()
        {
            InitializeComponent();
            tbResult.Visible = false;
        }

        /// <summary>
        /// The AC item of the AC/DC module (firmware up to MultiFrequencyVersion): voltage points
        /// (rows, two per range) by one frequency pair (columns). Opens in Ready with the stored
        /// data.
        /// </summary>
        public ACCalibrationProcessForm(CalibrationRole role, byte calItemId)
        {
            InitializeComponent();
            CalibrationProcessControls.Add(this, titleBar, out lblTime, out tbResult, out tbProcess, out btnleft, out btnright,
                btnleft_Tapped, btnright_Tapped, HomeButton_Tapped, LeftButton_Tapped);
            Role = role;
            CalItemId = calItemId;
            calInfoByV = ADCurrent.GetACCalItemInfoByV;
            calInfoByF = ADCurrent.GetACCalItemInfoByFOld;
            gearsText = new List<string>(VALBERA.Module.ADCurrent.Channels.ACMChannel.InnerACRanges.Select(r => r.RangeText));
            State = CalibrationState.Ready;
        }

        private void HomeButton_Tapped(object sender, EventArgs e)
        {
            // In Ready nothing has been measured, so Home leaves without asking; otherwise a
            // Cancel answer keeps the user on the screen.
            if (state != CalibrationState.Ready)
            {
                if (DialogResult.Cancel == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToAbort"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                {
                    return;
                }
            }
            // Cleared before forwarding so the title bar's home action is not intercepted again.
            InterceptHomeKey = false;
            titleBar.btnHome_Tapped(sender, e);
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            if (state != CalibrationState.Ready)
            {
                if (DialogResult.Cancel == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToAbort"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                {
                    return;
                }
            }
            // Setting DialogResult closes the form, which runs OnClosing.
            DialogResult = DialogResult.Cancel;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Every close, in any state, returns the module to range 0; a failed switch is
            // reported but does not stop the close.
            if (!ADCurrent.Commands.SetRangeIndex(0))
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_SwitchRangeFailed"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            // Unsubscribed so the channel no longer calls into the closed form.
            ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
            base.OnClosing(e);
        }

        private void btnleft_Tapped(object sender, EventArgs e)
        {
            // In Ready the left button is Reset: after confirmation the module's calibration for
            // this item is restored and the default points are shown with dashes for every
            // measured cell.
            if (state == CalibrationState.Ready)
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToResotre"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    if (ADCurrent.Commands.RestoreCalibrationData(CalItemId))
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_RestoreSucceed"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        historyCal = null;
                        CalVPoints = calInfoByV.DefaultCalPoints.Select(x => NumericConverter.ConvertToFloat(x)).ToArray();
                        CalFPoints = calInfoByF.DefaultCalPoints.Select(x => NumericConverter.ConvertToFloat(x)).ToArray();
                        ColCount = CalFPoints.Length;
                        RowCount = CalVPoints.Length;
                        FilltbResult();
                        lblTime.Text = nullTime;
                        lblTime.Visible = false;
                    }
                    else
                    {
                        Sound.Error();
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_RestoreFailed"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            else
            {
                // Flat index 0 means the cursor is on the first pair, so stepping back returns to
                // Ready; unsubscribing first stops readings from arriving while the Ready screen
                // is rebuilt.
                if (CurrentCalIndex_Row * ColCount + currentCalIndex_Col == 0)
                {
                    ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged; //很重要
                    State = CalibrationState.Ready;
                }
                else
                {
                    TableCell cell;
                    //恢复到前一个状态
                    if (CurrentCalIndex_Row * ColCount + currentCalIndex_Col == ColCount * RowCount)
                    {
                        btnright.Image = ImagesManager.BottomWhiteButton.NextStep;
                    }
                    else
                    {
                        // Otherwise the current, unconfirmed pair is emptied and returned to
                        // default colours before the cursor moves.
                        cell = tbProcess[CurrentCalIndex_Row * 2][currentCalIndex_Col + 2];
                        tbProcess.SetCellText(cell, "", cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                        cell = tbProcess[CurrentCalIndex_Row * 2 + 1][currentCalIndex_Col + 2];
                        tbProcess.SetCellText(cell, "", cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                    }

                    // Steps back one column, wrapping to the last column of the previous row; with
                    // ColCount 2, row 3 column 0 becomes row 2 column 1, and the row setter
                    // switches range if needed.
                    currentCalIndex_Col--;
                    if (currentCalIndex_Col < 0)
                    {
                        CurrentCalIndex_Row--;
                        currentCalIndex_Col = ColCount - 1;
                    }
                    // Back on column 0, nothing in this row is confirmed, so its voltage point
                    // becomes editable again; handlers are removed before adding so a cell never
                    // gets two.
                    if (currentCalIndex_Col == 0)
                    {
                        MergedTableCell cell1 = tbProcess.MergeCells(CurrentCalIndex_Row * 2, 1, CurrentCalIndex_Row * 2 + 1, 1);                         
                        cell1.Image = ImagesManager.General.EditSmall;
                        // decimals already matches this row's range, set by the row setter.
                        tbProcess.SetCellText(cell1.RowNumber, 1, TextConverter.Format(newCalData.CalibrationPointsVoltage[CurrentCalIndex_Row], decimals, false) + " V");
                        for (int i = 0; i < 2; i++)
                        {
                            TableCell cell3 = tbProcess[CurrentCalIndex_Row * 2 + i][1];
                            cell3.OnTableCellClick -= cell_OnCalVTableCellClick;
                            cell3.OnTableCellClick += cell_OnCalVTableCellClick;
                        }
                    }

                    // The previous pair keeps its reading as text but turns active again, and live
                    // values overwrite it; its stored values change only when it is confirmed
                    // again.
                    cell = tbProcess[CurrentCalIndex_Row * 2][currentCalIndex_Col + 2];
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                    cell = tbProcess[CurrentCalIndex_Row * 2 + 1][currentCalIndex_Col + 2];
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                    refreshProcessValue = true;

                    // Frequency heads are editable only while the cursor is on the first voltage
                    // row.
                    IsEditByFrequency();
                }
            }
        }

        /// <summary>
        /// 只有当电压行时，频率校准点可编辑
        /// </summary>
        private void IsEditByFrequency()
        {
            TableCell cell;           
            // On row 0 every head gets the edit icon and click handler, except that with the
            // cursor on column 1 the first head (column 2) is locked because its first reading is
            // confirmed. On any later row every head is locked. The Image checks make each change
            // happen once, so a handler is never added twice.
            if (currentCalIndex_Row == 0)
            {
                for (int i = 2; i - 2 < ColCount; i++)
                {
                    cell = tbProcess.ColumnHead[i];
                    if (currentCalIndex_Col == 1 && i == 2)
                    {
                        //在第二次进入循环时就判断和设定式样，避免了点击跳转后还传送编辑图标
                        if (cell.Image != null)
                        {
                            cell.Image = null;
                            cell.OnTableCellClick -= cell_OnCalFTableCellClick;

                            // Head text is rewritten from newCalData so an edited frequency stays
                            // shown after the icon is removed.
                            tbProcess.SetCellText(cell, TextConverter.Format(newCalData.CalibrationPointsFrequency[i - 2], FREQUENCY_DECIMALS, false) + " Hz", tbProcess.ForeColor);
                            tbProcess.Refresh();
                        }
                    }
                    else
                    {
                        if (cell.Image == null)
                        {
                            cell.Image = ImagesManager.General.EditSmall;
                            cell.OnTableCellClick += cell_OnCalFTableCellClick;

                            tbProcess.SetCellText(cell, TextConverter.Format(newCalData.CalibrationPointsFrequency[i - 2], FREQUENCY_DECIMALS, false) + " Hz", tbProcess.ForeColor);
                            tbProcess.Refresh();
                        }

                    }
                }
            }
            else
            {
                for (int i = 2; i - 2 < ColCount; i++)
                {
                    cell = tbProcess.ColumnHead[i];
                    if (cell.Image != null)
                    {
                        cell.Image = null;
                        cell.OnTableCellClick -= cell_OnCalFTableCellClick;

                        tbProcess.SetCellText(cell, TextConverter.Format(newCalData.CalibrationPointsFrequency[i - 2], FREQUENCY_DECIMALS, false) + " Hz", tbProcess.ForeColor);
                        tbProcess.Refresh();
                    }
                }
            }
        }

        private void btnright_Tapped(object sender, EventArgs e)
        {
            if (state == CalibrationState.Ready)
            {
                // Starting a run first loads the AC metering channel with this fixed
                // configuration; if loading fails the form stays in Ready.
                ChannelConfig cc = new ACMConfig { PVSetting = ACMPV.AV0000, ACMtype = ACMType.ACW };
                if (!ChannelManager.Entity.LoadChannel(FunctionType.ACMetering, cc))
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                State = CalibrationState.Calibrating;
            }
            else
            {
                // Live updates are stopped first and turned back on at the end only if a pair is
                // left to measure.
                refreshProcessValue = false;
                // The cursor is already past the end and the button shows Save, so this tap saves.
                if (CurrentCalIndex_Row * ColCount + currentCalIndex_Col >= ColCount * RowCount)
                {
                    Save();
                    return;
                }
                // The last live values become this pair's measured values at Row * ColCount + Col;
                // with ColCount 2, row 3 column 1 writes element 7.
                newCalData.ActualPointsVoltage[CurrentCalIndex_Row * ColCount + currentCalIndex_Col] = (float)Voltage;
                newCalData.ActualPointsFrequency[CurrentCalIndex_Row * ColCount + currentCalIndex_Col] = (float)Frequency;

                //恢复到未确认状态
                TableCell cell = tbProcess[CurrentCalIndex_Row * 2][currentCalIndex_Col + 2];
                // The confirmed pair keeps its reading as text in default colours.
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                cell = tbProcess[CurrentCalIndex_Row * 2 + 1][currentCalIndex_Col + 2];
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);

                // Advances one column, wrapping to column 0 of the next row; the row setter
                // switches range when the row enters another band.
                currentCalIndex_Col++;
                if (currentCalIndex_Col >= ColCount)
                {
                    CurrentCalIndex_Row++;
                    currentCalIndex_Col = 0;
                }
                // After the last pair the user is offered a save; if declined, the button turns
                // into Save so a later tap saves through the branch above.
                if (CurrentCalIndex_Row * ColCount + currentCalIndex_Col >= ColCount * RowCount)
                {
                    if (DialogResult.OK == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToSave"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                    {
                        Save();
                    }
                    btnright.Image = ImagesManager.BottomWhiteButton.Save;
                }
                else//移动到新行需要通知
                {
                    // Leaving column 0 means this row has a confirmed reading, so its voltage
                    // point is locked: icon removed and click handlers detached. A row just
                    // entered at column 0 stays editable.
                    if (currentCalIndex_Col > 0)
                    {
                        MergedTableCell cell1 = tbProcess.MergeCells(CurrentCalIndex_Row * 2, 1, CurrentCalIndex_Row * 2 + 1, 1);                                             
                        cell1.Image = null;
                        tbProcess.SetCellText(cell1.RowNumber, 1, TextConverter.Format(newCalData.CalibrationPointsVoltage[currentCalIndex_Row], decimals, false) + " V");
                        for (int i = 0; i < 2; i++)
                        {
                            TableCell cell3 = tbProcess[CurrentCalIndex_Row * 2 + i][1];
                            cell3.OnTableCellClick -= cell_OnCalVTableCellClick;
                        }
                    }
                    //点击左下角按钮，回到之前的状态，设置恢复到进入后的状态
                    cell = tbProcess[CurrentCalIndex_Row * 2][currentCalIndex_Col + 2];
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                    cell = tbProcess[CurrentCalIndex_Row * 2 + 1][currentCalIndex_Col + 2];
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                }
                // Live readings resume only while a pair remains.
                refreshProcessValue = CurrentCalIndex_Row * ColCount + currentCalIndex_Col < ColCount * RowCount;
            }
            // Runs in both states, so the heads are set again after entering Calibrating as well
            // as after each step.
            IsEditByFrequency();
        }

        /// <summary>
        /// 设置历史数据在gui里显示
        /// </summary>
        private void FilltbResult()
        {
            // Voltage and frequency readings share this count, which drops by one every four table
            // rows: rows 0-3 (points 0-1) use 3, rows 4-7 use 2, rows 8-11 use 1, and it keeps
            // falling after that.
            int DecimalForVoltage = 3;
            tbResult.Clear();
            tbResult.Visible = true;
            // Frequency columns share 280 pixels after the 80 and 120 pixel columns, filling the
            // 480-pixel width; two points give 140 each. CalFPoints must not be empty, since its
            // length is the divisor.
            int width = 280 / CalFPoints.Length;
            tbResult.AddColumn("", 80);
            tbResult.AddColumn("", 120);
            for (int i = 0; i < CalFPoints.Length; i++)
            {
                tbResult.AddColumn(CalFPoints[i] + " Hz", width);
            }
            for (int i = 0; i < CalVPoints.Length * 2; i++)
            {
                tbResult.AddRow(37);
            }
            // Each voltage label merges its two table rows in column 1; the extra i++ makes the
            // loop step by two.
            for (int i = 0; i < CalVPoints.Length * 2; i++)
            {
                MergedTableCell cell = tbResult.MergeCells(i, 1, i + 1, 1);
                cell.Text = CalVPoints[i / 2].ToString() + " V";
                i++;
            }
            //给GUI的cell赋值
            int index = 0;
            for (int i = 0; i < CalVPoints.Length * 2; i++)
            {
                if (i > 0 && i % 4 == 0) DecimalForVoltage--;//根据row从0-3显示3位，4-7显示2位,大于等于8显示1位

                for (int j = 2; j - 2 < CalFPoints.Length; j++)
                {
                    string voltageText = string.Empty;
                    string frequencyText = string.Empty;
                    if (historyCal == null)
                    {
                        voltageText = frequencyText = nanStr;
                    }
                    else
                    {
                        // Each array is checked for null on its own, so one missing array shows
                        // dashes in that half only.
                        voltageText = historyCal.ActualPointsVoltage == null ? nanStr : TextConverter.Format(historyCal.ActualPointsVoltage[index], DecimalForVoltage, true);
                        frequencyText = historyCal.ActualPointsFrequency == null ? nanStr : TextConverter.Format(historyCal.ActualPointsFrequency[index], DecimalForVoltage, true);
                    }

                    tbResult.SetCellText(i, j, voltageText);
                    tbResult.SetCellText(i + 1, j, frequencyText);
                    index++;
                }
                i++;
            }
            // Column 0 gets one range label per four table rows, that is per two voltage points;
            // gearsText must hold at least RowCount / 2 entries, and an odd last point gets no
            // label.
            for (int i = 0; i < RowCount / 2; i++)
            {
                MergedTableCell gearCell = tbResult.MergeCells(i * 4, 0, (i + 1) * 4 - 1, 0);
                gearCell.Text = gearsText[i] == null ? "-" : gearsText[i];
            }
            tbResult.Refresh();
        }

        /// <summary>
        /// 还未对tbProcess进行初始化，对两个进行初始化
        /// </summary>
        private void InittbProcessAndNewData()
        {
            // The default points replace any shown from historyCal, so a run always uses the
            // item's default layout.
            CalVPoints = calInfoByV.DefaultCalPoints.Select(x => NumericConverter.ConvertToFloat(x)).ToArray();
            CalFPoints = calInfoByF.DefaultCalPoints.Select(x => NumericConverter.ConvertToFloat(x)).ToArray();
            ColCount = CalFPoints.Length;
            RowCount = CalVPoints.Length; 
            // Type byte is 85 for Metering and 70 otherwise; the measured arrays have one zeroed
            // slot per pair, ColCount * RowCount, and the date is stamped again in Save.
            newCalData = new CalibrationDataFor2D(CalItemId,
                (byte)(Role == CalibrationRole.Metering ? 85 : 70),
                (byte)RowCount,
                (byte)ColCount,
                CalVPoints,
                CalFPoints,
                new float[ColCount * RowCount],
                new float[ColCount * RowCount],
                            DateTime.Now);

            tbProcess.Clear();

            // Same width scheme as the result table, with 40-pixel rows instead of 37.
            int columnWith = 280 / ColCount;

            tbProcess.AddColumn("", 80);
            tbProcess.AddColumn("", 120);
            for (int i = 0; i < ColCount; i++)
            {
                tbProcess.AddColumn(CalFPoints[i] + " Hz", columnWith);
            }
            for (int i = 0; i < RowCount * 2; i++)
            {
                tbProcess.AddRow(40);
            }

            for (int i = 0; i < RowCount * 2; i++)
            {
                MergedTableCell cell = tbProcess.MergeCells(i, 1, i + 1, 1);
                cell.Text = CalVPoints[i / 2].ToString() + " V";
                cell.Image = ImagesManager.General.EditSmall;
                i++;
            }
            // Both halves of each merged voltage cell get the handler, so a tap on either row
            // opens the editor.
            for (int i = 0; i < RowCount * 2; i++)
            {
                //增加点击事件
                TableCell cell = tbProcess[i][1];
                cell.OnTableCellClick += cell_OnCalVTableCellClick;
            }
            // Frequency heads start editable; IsEditByFrequency locks them as readings are
            // confirmed.
            for (int i = 2; i - 2 < ColCount; i++)
            {
                TableCell cell = tbProcess.ColumnHead[i];
                cell.Image = ImagesManager.General.EditSmall;
                cell.OnTableCellClick += cell_OnCalFTableCellClick;
            }
            for (int i = 0; i < RowCount / 2; i++)
            {
                MergedTableCell gearCell = tbProcess.MergeCells(i * 4, 0, (i + 1) * 4 - 1, 0);
                gearCell.Text = gearsText[i] == null ? "-" : gearsText[i];
            }
        }

        private void cell_OnCalFTableCellClick(object sender, EventArgs e)
        {
            TableCell cell = sender as TableCell;
            // Column 2 is frequency point 0, so the index is the column minus 2; it picks the
            // default value and the reference limits.
            int index = cell.ColumnNumber - 2;
            float defaultValue = CalFPoints[index];
            double min = calInfoByF.CalSTDLowLimits[index];
            double max = calInfoByF.CalSTDHighLimits[index];
            using (NewNumericBox box = new NewNumericBox(min, max, FREQUENCY_DECIMALS, "Hz"))
            {
                box.Title = StringsManager.GetString("Calibration_Reference");
                // The dialog starts from the cell text when it parses as a number, and from the
                // default point otherwise, as when the text carries the unit suffix.
                try
                {
                    box.Value = double.Parse(cell.Text);
                }
                catch
                {
                    box.Value = defaultValue;
                }

                box.TextSelected = true;
                if (box.ShowDialog() == DialogResult.OK)
                {
                    // The edited reference goes into newCalData, which Save writes; the head shows
                    // it with three decimals.
                    newCalData.CalibrationPointsFrequency[index] = (float)box.Value;
                    string displayValue = TextConverter.Format(newCalData.CalibrationPointsFrequency[index], FREQUENCY_DECIMALS, false) + " Hz";
                    tbProcess.SetCellText(cell, displayValue, tbProcess.ForeColor);
                }
            }
        }

        private void cell_OnCalVTableCellClick(object sender, EventArgs e)
        {
            TableCell cell = sender as TableCell;
            // Two table rows per voltage point, so row 5 is point 2. These decimals are local:
            // points 0-1 use 3, points 2-3 use 2, later points 1, apart from the decimals field.
            int index = cell.RowNumber / 2;
            int decimals = 0;
            if (index >= 0 && index < 2)
            {
                decimals = 3;
            }
            else if (index >= 2 && index < 4)
            {
                decimals = 2;
            }
            else { decimals = 1; }
            float defaultValue = CalVPoints[index];
            double min = calInfoByV.CalSTDLowLimits[index];
            double max = calInfoByV.CalSTDHighLimits[index];

            using (NewNumericBox box = new NewNumericBox(min, max, decimals, "V"))
            {
                box.Title = StringsManager.GetString("Calibration_Reference");
                try
                {
                    box.Value = double.Parse(cell.Text);
                }
                catch
                {
                    box.Value = defaultValue;
                }

                box.TextSelected = true;
                if (box.ShowDialog() == DialogResult.OK)
                {
                    newCalData.CalibrationPointsVoltage[index] = (float)box.Value;
                    // Row number with column 1 addresses the merged voltage cell.
                    tbProcess.SetCellText(cell.RowNumber, 1, TextConverter.Format(newCalData.CalibrationPointsVoltage[index], decimals, false) + " V");
                }
            }
        }

        private void CurrentChannel_OnProcessValueChanged(IChannel sender)
        {
            // Table updates go through UIHelper.UIThread for this form.
            UIHelper.UIThread(this, () =>
                {
                    // While paused, Frequency and Voltage keep their last values, which
                    // btnright_Tapped stores when the pair is confirmed.
                    if (refreshProcessValue)
                    {
                        Frequency = ADCurrent.Entity.CurrentChannel.HzVar_Raw.Value;
                        Voltage = ADCurrent.Entity.CurrentChannel.ACVar_Fitted.Value;

                        // Frequency always shows three decimals; voltage uses the decimals field
                        // set for the current row's range.
                        string freq = string.Format("{0} Hz", TextConverter.Format(Frequency, FREQUENCY_DECIMALS));
                        string volt = string.Format("{0} V", TextConverter.Format(Voltage, decimals));
                        tbProcess.SetCellText(CurrentCalIndex_Row * 2, currentCalIndex_Col + 2, volt, ThemesManager.Theme.HighlightTextClr);
                        tbProcess.SetCellText(CurrentCalIndex_Row * 2 + 1, currentCalIndex_Col + 2, freq, ThemesManager.Theme.HighlightTextClr);
                    }
                });
        }

        /// <summary>
        /// Out of tolerance when either value is NaN or infinite, or the deviation exceeds 10% of
        /// the measured value; set point 110 against measured 100 differs by exactly 10, not more,
        /// so the result is false.
        /// </summary>
        private bool IsExceed(double setPoint, double measureValue)
        {
            if (double.IsNaN(setPoint) || double.IsInfinity(setPoint) || double.IsNaN(measureValue) || double.IsInfinity(measureValue))
                return true;
            if (Math.Abs(setPoint - measureValue) > measureValue * 0.1)
                return true;
            return false;
        }

        /// <summary>
        /// Maps the cursor row to a range and display decimals: rows 0-1 give range 1 with 4, rows
        /// 2-3 range 2 with 3, any other row range 3 with 2. The command is sent only when the
        /// range differs from the last one set successfully; ACMRangeIndex starts at 0, so the
        /// first row always switches. On failure ACMRangeIndex is left as is, so the next row
        /// change retries, though decimals has already changed.
        /// </summary>
        private bool ACM_ManualSwitchRange()
        {
            bool returnvalue = true;
            int rangeIndex = 0;
            if (currentCalIndex_Row > -1 && currentCalIndex_Row < 2)
            {
                rangeIndex = 1;
                decimals = 4;
            }
            else if (currentCalIndex_Row >= 2 && currentCalIndex_Row < 4)
            {
                rangeIndex = 2;
                decimals = 3;
            }
            else
            {
                rangeIndex = 3;
                decimals = 2;
            }
            if (rangeIndex != ACMRangeIndex)
            {
                //  switching
                returnvalue = ADCurrent.Commands.SetRangeIndex((byte)rangeIndex);
                if (!returnvalue)
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_SwitchRangeFailed"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    ACMRangeIndex = rangeIndex;
                }
            }
            return returnvalue;
        }

        private void Save()
        {
            // The date is stamped at save time, replacing the one given when the run began.
            newCalData.CalibrationDate = DateTime.Now;
            bool result = false;
            result = ADCurrent.Commands.SetCalibrationDataAC(Role, newCalData);
            // On success the module is zeroed, a calibration record is stored and the form closes
            // with OK; on failure the user stays on the finished screen with Save still on the
            // right button.
            if (result)
            {
                ADCurrent.Commands.Zero(true);
                //增加校准项存储逻辑
                CalibrationRecordManager.SaveACCaliRecord(Role, newCalData);
                DialogResult = DialogResult.OK;
            }
            else
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_SaveFailed"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }  
        }
    }
}
