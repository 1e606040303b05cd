/*
 * Runs the AC calibration of the AC/DC current module as a form with two states. In Ready, the
 * State setter reads the stored 2D data (voltage points by frequency points) for every range and
 * shows it in tbResult; the right button loads the AC measurement channel and switches to
 * Calibrating. In Calibrating, tbProcess is rebuilt from default points and a cursor walks range
 * by range over two voltage rows and the frequency columns. Live channel readings fill the cursor
 * cells, and each right tap stores the latest reading into newCalDataDic. Assigning the row
 * property switches the hardware range, and after the last point Save writes every range and
 * closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SelreFen.Conversion;
using SelreFen.OS;

using VALBERA.Core;
using VALBERA.Module;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using SelreFen.Application.Core;
using VALBERA.Module.Base;
using VALBERA.Windows.Forms;
using SelreFen.IO.Log;
using VALBERA.Module.Fieldbus;

namespace VALBERA.UI.Setup.Calibration.Calibration.ACM
{
    public partial class ACCalibrationProcessNewForm : ucForm
    {
        #region 变量申明

        #region 常量
        /// <summary>
        /// 空字符串
        /// </summary>
        const string nanStr = "----";
        /// <summary>
        /// 空时间
        /// </summary>
        const string nullTime = "------";
        /// <summary>
        /// 频率保留小数位数
        /// </summary>
        const int FREQUENCY_DECIMALS = 3;
        #endregion

        #region UI

        /// <summary>
        /// Shows the stored calibration date in Ready and is hidden while calibrating or when no
        /// complete history exists.
        /// </summary>
        private ucLabel lblTime;
        /// <summary>
        /// tbResult shows stored readings in Ready and tbProcess is the live grid in Calibrating;
        /// the State setter keeps only one of them visible.
        /// </summary>
        private ucTable tbResult;
        private ucTable tbProcess;
        /// <summary>
        /// btnleft is Reset in Ready (AlarmM role only) and Previous while calibrating; btnright is
        /// Run in Ready, then Next, and Save at the last point.
        /// </summary>
        private ucButton btnleft;
        private ucButton btnright;
        #endregion


        /// <summary>
        /// 通道id索引
        /// </summary>
        private byte CalItemId;

        /// <summary>
        /// 小数点保留位数
        /// </summary>
        private int decimals;

        /// <summary>
        /// 电压校准信息
        /// </summary>
        private CalibrationItemInfo calInfoByV;

        /// <summary>
        /// 频率校准信息
        /// </summary>
        private CalibrationItemInfo calInfoByF;

        /// <summary>
        /// 电压校准点
        /// </summary>
        private List<float> CalVPoints;

        /// <summary>
        /// 频率校准点
        /// </summary>
        private List<float> CalFPoints;

        /// <summary>
        /// 列数
        /// </summary>
        private int ColCount;

        /// <summary>
        /// 行数
        /// </summary>
        private int RowCount;

        /// <summary>
        /// 300ac，3400ac，10000ac文本
        /// </summary>
        private List<string> gearsText;

        /// <summary>
        /// 300ac，3400ac，10000ac历史数据
        /// </summary>
        private Dictionary<string, CalibrationDataFor2D> historyCalDic;

        /// <summary>
        /// 300ac，3400ac，10000ac的新校准数据
        /// </summary>
        private Dictionary<string, CalibrationDataFor2D> newCalDataDic;

        /// <summary>
        /// 频率
        /// </summary>
        private double Frequency;

        /// <summary>
        /// 电压
        /// </summary>
        private double Voltage;

        /// <summary>
        /// 刷新值
        /// </summary>
        private bool refreshProcessValue;

        /// <summary>
        /// ACM的量程标志,在AD5通道里AC量程分为三档,需要手动切换
        /// 1:300ac
        /// 2:3400ac
        /// 3:10000ac
        /// </summary>
        private int ACMRangeIndex;

        /// <summary>
        /// 当前校准所在点的索引
        /// </summary>
        int currentCalIndex_Row = 0;

        /// <summary>
        /// 当前校准所在点频率索引
        /// </summary>
        int currentCalIndex_Col = 0;

        /// <summary>
        /// 当前校准的量程索引
        /// </summary>
        int currentGears = 0;

        /// <summary>
        /// 每一行的索引
        /// </summary>
        int CurrentCalIndex_Row
        {
            get
            {
                return currentCalIndex_Row;
            }
            set
            {
                // The setter stores the row and then calls ACM_ManualSwitchRange, which picks the
                // range from currentGears. Code that changes range must update currentGears before
                // assigning this property, as both button handlers do. The bool result is
                // discarded, so a failed switch only shows the warning popup.
                currentCalIndex_Row = value;
                ACM_ManualSwitchRange();
            }
        }

        /// <summary>
        /// 校准状态
        /// </summary>
        private CalibrationState state;
        #endregion

        /// <summary>
        /// 校准角色
        /// </summary>
        CalibrationRole Role
        {
            // Set once in the constructor. It decides which stored data type Ready accepts, which
            // data type new data is written with, and whether Reset is offered.
            get;
            set;
        }

        /// <summary>
        /// 校准状态控制
        /// </summary>
        CalibrationState State
        {
            // Setting State rebuilds the screen for that state. Ready re-reads the module each
            // time. The next Calibrating rebuilds newCalDataDic from defaults, so readings from an
            // earlier run are not kept.
            set
            {
                state = value;
                switch (value)
                {
                    case CalibrationState.Ready:
                        this.InterceptHomeKey = false;
                        btnright.Image = ImagesManager.BottomWhiteButton.Run;
                        // In Ready, only the AlarmM role gets the Reset button, and the bottom bar
                        // is split 240/240 at y 720; for other roles Run spans the full 480 width.
                        if (Role == CalibrationRole.AlarmM)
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
                        this.tbProcess.Visible = false;
                        this.tbResult.Visible = true;
                        // lblTime stays hidden unless every range has stored data below.
                        this.lblTime.Visible = false;
                        // The splash stays up through all reads and the table fill and is closed
                        // only after FilltbResult.
                        Guid guid = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString(eHMIResources.Calibration_Msg_ReadingData), StringsManager.GetString(eHMIResources.Calibration_ACM));
                        try
                        {
                            //获取校准数据          
                            for (int i = 0; i < gearsText.Count; i++)
                            {
                                CalibrationDataFor2D data = null;
                                // The loop index is sent as the range number, so the order of
                                // gearsText must match the module's range numbering.
                                ADCurrent.Commands.GetCalibrationDataAC(Role, CalItemId, (byte)i, out data);
                                // For AlarmM, only data of type 85 is accepted, and data of type
                                // 79 is dropped for any role. A dropped or missing range gets no
                                // fresh entry.
                                if (data != null && data.DataType != 85 && Role == CalibrationRole.AlarmM)
                                    data = null;
                                if (data != null && data.DataType == 79)
                                    data = null;
                                if (data != null)
                                {
                                    // Entries are added or replaced here but never removed, so an
                                    // entry from an earlier read in this form stays; only the
                                    // Reset path clears the dictionary.
                                    historyCalDic[gearsText[i]] = data;
                                }
                            }

                            //赋值
                            if (historyCalDic != null && historyCalDic.Count == gearsText.Count)
                            {
                                ColCount = historyCalDic[gearsText[0]].PointCountFrequency;
                                RowCount = 0;
                                CalVPoints.Clear();
                                CalFPoints.Clear();
                                for (int i = 0; i < gearsText.Count; i++)
                                {
                                    CalibrationDataFor2D data = historyCalDic[gearsText[i]];
                                    RowCount = RowCount + data.PointCountVoltage;
                                    CalVPoints.AddRange(data.CalibrationPointsVoltage);
                                    CalFPoints.AddRange(data.CalibrationPointsFrequency);
                                }
                                lblTime.Visible = true;
                                // Only the first range's date is shown.
                                lblTime.Text = historyCalDic[gearsText[0]].CalibrationDate.ToString(DateTimeEx.FinalDateFormat);
                            }
                            else
                            {
                                // Defaults are used when history is incomplete: ColCount is fixed
                                // at 2 and RowCount is the number of default voltage points.
                                // lblTime was hidden above, so the text set here is not shown.
                                CalVPoints.Clear();
                                CalFPoints.Clear();
                                CalVPoints.AddRange(calInfoByV.DefaultCalPoints.Select(x => NumericConverter.ConvertToFloat(x)).ToArray());
                                CalFPoints.AddRange(calInfoByF.DefaultCalPoints.Select(x => NumericConverter.ConvertToFloat(x)).ToArray());
                                ColCount = 2;
                                RowCount = CalVPoints.Count;
                                lblTime.Text = DateTimeEx.FinalDateFormat;
                            }

                        }
                        catch
                        {
                        }
                        // Runs even when a read threw, because the empty catch swallows the error;
                        // the table then uses whatever the point lists and counts held.
                        FilltbResult();
                        GlobalPopupManager.CloseSplashingPopup(guid);
                        break;
                    case CalibrationState.Calibrating:
                        // InterceptHomeKey is set only while measuring; HomeButton_Tapped clears
                        // it before forwarding a home request.
                        this.InterceptHomeKey = true;
                        //变换UI页面
                        this.tbResult.Visible = false;
                        // While calibrating, the left button is Previous and the right button is
                        // Next, each 240 px wide.
                        this.btnleft.Visible = true;
                        this.tbProcess.Visible = true;
                        btnleft.Image = ImagesManager.BottomWhiteButton.PrevStep;
                        btnright.Size = new Size(240, 80);
                        btnright.Location = new Point(240, 720);
                        btnright.Image = ImagesManager.BottomWhiteButton.NextStep;
                        //初始化校准索引
                        CurrentCalIndex_Row = 0;
                        // The row assignment above already switched to the range of currentGears.
                        // Calibrating is set only from Ready, and Ready is reached only from the
                        // constructor or from the first point where currentGears is 0, so that
                        // switch selects range index 1.
                        currentCalIndex_Col = 0;
                        currentGears = 0;
                        //初始化界面
                        InittbProcessAndNewData();
                        //进行校准时，订阅过程值变化事件
                        ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(CurrentChannel_OnProcessValueChanged);
                        // Removing the handler before adding it keeps a single subscription when
                        // Calibrating is entered again after going back to Ready.
                        ADCurrent.Entity.CurrentChannel.OnProcessValueChanged += new OnProcessValueChangedEventHandler(CurrentChannel_OnProcessValueChanged);
                        // Highlights the first point. For range 0 the grid row is
                        // CurrentCalIndex_Row*2 (voltage reading) and the row below it (frequency
                        // reading); measurement columns start at column 2.
                        TableCell tableCell = tbProcess[CurrentCalIndex_Row * 2][currentCalIndex_Col + 2];
                        tbProcess.SetCellText(tableCell, tableCell.Text, tableCell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                        tableCell = tbProcess[CurrentCalIndex_Row * 2 + 1][currentCalIndex_Col + 2];
                        tbProcess.SetCellText(tableCell, tableCell.Text, tableCell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                        // Live updates start only after the grid exists, because the handler
                        // writes into tbProcess cells.
                        refreshProcessValue = true;
                        break;
                    // Nothing sets Complete; saving closes the form through DialogResult instead.
                    case CalibrationState.Complete:
                        break;
                }
            }
        }

        #region UI控件事件
        /// <summary>
        /// 主页键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <summary>
        /// The AC item of the AC/DC module (newer firmware): a voltage pair by a frequency pair
        /// for each range, read and written range by range. Opens in Ready with the stored data.
        /// </summary>
        public ACCalibrationProcessNewForm(CalibrationRole role, byte calItemId)
        {
            InitializeComponent();
            // Builds the shared calibration layout around titleBar, returns the label, both tables
            // and both buttons, and wires the four tap handlers. This must run before State is
            // set, because the State setter uses every one of these controls.
            CalibrationProcessControls.Add(this, titleBar, out lblTime, out tbResult, out tbProcess, out btnleft, out btnright,
                btnleft_Tapped, btnright_Tapped, HomeButton_Tapped, LeftButton_Tapped);
            Role = role;
            CalItemId = calItemId;
            // The two info objects supply the default points and the per-point low/high limits
            // used by the edit dialogs.
            calInfoByV = ADCurrent.GetACCalItemInfoByV;
            calInfoByF = ADCurrent.GetACCalItemInfoByF;
            CalVPoints = new List<float>();
            CalFPoints = new List<float>();
            // Range names in the channel's order. A name's index is the range number sent to the
            // module and the position of that range's block in both tables.
            gearsText = new List<string>(VALBERA.Module.ADCurrent.Channels.ACMChannel.InnerACRanges.Select(r => r.RangeText));
            historyCalDic = new Dictionary<string, CalibrationDataFor2D>();
            newCalDataDic = new Dictionary<string, CalibrationDataFor2D>();
            // Set last, after the lists and dictionaries exist, because Ready reads module data
            // and fills tbResult right away.
            State = CalibrationState.Ready;
        }

        private void HomeButton_Tapped(object sender, EventArgs e)
        {
            // Outside Ready, the user must confirm leaving; Cancel keeps calibrating.
            if (state != CalibrationState.Ready)
                if (DialogResult.Cancel == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(eHMIResources.Calibration_Msg_AskToAbort), StringsManager.GetString(eHMIResources.Services_Calibration), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                    return;
            // Clears InterceptHomeKey before handing the tap to the title bar's own home handler.
            InterceptHomeKey = false;
            titleBar.btnHome_Tapped(sender, e);
        }

        /// <summary>
        /// 返回按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            if (state != CalibrationState.Ready)
                if (DialogResult.Cancel == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(eHMIResources.Calibration_Msg_AskToAbort), StringsManager.GetString(eHMIResources.Services_Calibration), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                    return;
            // Setting DialogResult closes the form, and OnClosing then resets the range and
            // unsubscribes.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 关闭时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Sends range index 0, a value ACM_ManualSwitchRange never selects (it uses 1 to 3). A
            // failure only warns, and closing goes on.
            if (!ADCurrent.Commands.SetRangeIndex(0))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(eHMIResources.Calibration_Msg_SwitchRangeFailed), StringsManager.GetString(eHMIResources.Services_Calibration), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            //取消过程值变化事件
            ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
            base.OnClosing(e);
        }

        /// <summary>
        /// 左（校准-上一步，历史-恢复默认）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnleft_Tapped(object sender, EventArgs e)
        {
            // In Ready, this is the Reset button, which is visible only for AlarmM.
            if (state == CalibrationState.Ready)
            {
                //检测是否要恢复
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(eHMIResources.Calibration_Msg_AskToResotre), StringsManager.GetString(eHMIResources.Services_Calibration), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // On success, historyCalDic is cleared and the lists reset to defaults, so
                    // FilltbResult takes its placeholder branch and shows "----" in every
                    // measurement cell.
                    bool restore = ADCurrent.Commands.RestoreCalibrationData(CalItemId);
                    if (restore)
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(eHMIResources.Calibration_Msg_RestoreSucceed), StringsManager.GetString(eHMIResources.Services_Calibration), MessageBoxButtons.OK);
                        historyCalDic.Clear();
                        CalVPoints.Clear();
                        CalFPoints.Clear();
                        CalVPoints.AddRange(calInfoByV.DefaultCalPoints.Select(x => NumericConverter.ConvertToFloat(x)).ToArray());
                        CalFPoints.AddRange(calInfoByF.DefaultCalPoints.Select(x => NumericConverter.ConvertToFloat(x)).ToArray());
                        ColCount = 2;
                        RowCount = CalVPoints.Count;
                        FilltbResult();
                        lblTime.Text = DateTimeEx.FinalDateFormat;
                    }
                    else
                    {
                        // On failure the table is left as it was.
                        Sound.Error();
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(eHMIResources.Calibration_Msg_RestoreFailed), StringsManager.GetString(eHMIResources.Services_Calibration), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            else
            {
                // Row*ColCount+Col is 0 only at row 0, column 0. Together with currentGears 0,
                // this is the first point, where Previous leaves calibration and goes back to
                // Ready, which re-reads stored data.
                if (currentGears == 0 && (CurrentCalIndex_Row * ColCount + currentCalIndex_Col) == 0)
                {
                    //取消过程值变化事件
                    ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
                    State = CalibrationState.Ready;
                    return;
                }
                else
                {
                    //去掉之前高亮
                    if ((currentGears + 1) == gearsText.Count && CurrentCalIndex_Row * currentCalIndex_Col == 1)
                    {
                        // At the last point (last range, row 1, column 1 when ColCount is 2, so
                        // the product is 1), the right button changes back from Save to Next. Both
                        // branches blank the text of the point being left and restore its default
                        // colors; its slot in newCalDataDic is not cleared.
                        btnright.Image = ImagesManager.BottomWhiteButton.NextStep;
                        // Each range block is 4 rows, with a separator row before every block
                        // after the first, so the row is 5*gear + 2*row. For example, gear 2, row
                        // 1 gives 8+2+2 = 12, with the frequency reading on row 13.
                        int tbProcessRowIndex = currentGears * 4 + CurrentCalIndex_Row * 2 + currentGears;
                        TableCell tableCell = tbProcess[tbProcessRowIndex][currentCalIndex_Col + 2];
                        tbProcess.SetCellText(tableCell, "", tableCell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                        tableCell = tbProcess[tbProcessRowIndex + 1][currentCalIndex_Col + 2];
                        tbProcess.SetCellText(tableCell, "", tableCell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                    }
                    else
                    {
                        int tbProcessRowIndex = currentGears * 4 + CurrentCalIndex_Row * 2 + currentGears;
                        TableCell tableCell = tbProcess[tbProcessRowIndex][currentCalIndex_Col + 2];
                        tbProcess.SetCellText(tableCell, "", tableCell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                        tableCell = tbProcess[tbProcessRowIndex + 1][currentCalIndex_Col + 2];
                        tbProcess.SetCellText(tableCell, "", tableCell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                    }

                    // Steps back one column and wraps to the previous row. CurrentCalIndex_Row--
                    // calls the setter with the same gear, so no range command is sent.
                    currentCalIndex_Col--;
                    if (currentCalIndex_Col < 0)
                    {
                        CurrentCalIndex_Row--;
                        if (currentCalIndex_Row < 0)
                        {
                            // currentGears is lowered before the row is assigned, so the setter
                            // switches the hardware to the previous range. The cursor lands on row
                            // 1, last column of that range.
                            currentGears--;
                            CurrentCalIndex_Row = 1;
                        }
                        currentCalIndex_Col = ColCount - 1;
                    }
                    //电压校准点编辑
                    if (currentCalIndex_Col == 0)
                    {
                        // Landing on column 0 reopens voltage editing for this row. The merged
                        // voltage cell gets its edit icon back, and both of its cells are
                        // unsubscribed and then subscribed, so the handler is attached once.
                        int tbProcessRowIndex = currentGears * 4 + CurrentCalIndex_Row * 2 + currentGears;
                        string gear = gearsText[currentGears];
                        MergedTableCell mergedTableCell = tbProcess.MergeCells(tbProcessRowIndex, 1, tbProcessRowIndex + 1, 1);
                        mergedTableCell.Image = ImagesManager.General.EditSmall;
                        // The voltage text uses the field decimals, which the range switch sets
                        // for the current range.
                        tbProcess.SetCellText(mergedTableCell.RowNumber, 1, TextConverter.Format(newCalDataDic[gear].CalibrationPointsVoltage[currentCalIndex_Row], decimals, false) + " V");
                        for (int i = 0; i < 2; i++)
                        {
                            TableCell cell = tbProcess[tbProcessRowIndex + i][1];
                            cell.OnTableCellClick -= cell_OnCalVTableCellClick;
                            cell.OnTableCellClick += cell_OnCalVTableCellClick;
                        }
                    }

                    // Highlights the previous point without changing its text, so it first shows
                    // the reading stored earlier; with refresh on, live readings overwrite it
                    // until Next stores a new one.
                    int index = currentGears * 4 + currentCalIndex_Row * 2 + currentGears;
                    TableCell tableCell1 = tbProcess[index][currentCalIndex_Col + 2];
                    tbProcess.SetCellText(tableCell1, tableCell1.Text, tableCell1.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                    tableCell1 = tbProcess[index + 1][currentCalIndex_Col + 2];
                    tbProcess.SetCellText(tableCell1, tableCell1.Text, tableCell1.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                    refreshProcessValue = true;

                    // Range 0 keeps its frequency points in the column headers, and other ranges
                    // keep them in the separator row above their block.
                    if (currentGears <= 0)
                    {
                        IsEditByFrequency();
                    }
                    else
                    {
                        IsEditByFrequencyRow();
                    }
                }
            }
        }

        /// <summary>
        /// 判断频率校准点列是否可编辑
        /// </summary>
        private void IsEditByFrequency()
        {
            // Keeps the first range's frequency headers editable only until they are measured. At
            // row 0 column 0 both are editable; at row 0 column 1 the first frequency column is
            // locked; on row 1 all are locked. The edit icon marks a subscribed header, and the
            // subscription changes only together with the icon, so the handler is never attached
            // twice.
            TableCell tableCell;
            if (currentCalIndex_Row == 0)
            {
                //频率校准点编辑
                for (int i = 2; i - 2 < ColCount; i++)
                {
                    tableCell = tbProcess.ColumnHead[i];
                    if (currentCalIndex_Col == 1 && i == 2)
                    {
                        if (tableCell.Image != null)
                        {
                            tableCell.Image = null;
                            tableCell.OnTableCellClick -= cell_OnCalFTableCellClick;
                            // Locking rewrites the header from newCalDataDic with three decimals,
                            // so it shows the value in force rather than the default.
                            tbProcess.SetCellText(tableCell, TextConverter.Format(newCalDataDic[gearsText[0]].CalibrationPointsFrequency[i - 2], 3, false) + " Hz", tbProcess.ForeColor);
                            tbProcess.Refresh();
                        }
                    }
                    else
                    {
                        if (tableCell.Image == null)
                        {
                            tableCell.Image = ImagesManager.General.EditSmall;
                            tableCell.OnTableCellClick += cell_OnCalFTableCellClick;
                            tbProcess.SetCellText(tableCell, TextConverter.Format(newCalDataDic[gearsText[0]].CalibrationPointsFrequency[i - 2], 3, false) + " Hz", tbProcess.ForeColor);
                            tbProcess.Refresh();
                        }
                    }
                }
            }
            else
            {
                for (int i = 2; i - 2 < ColCount; i++)
                {
                    tableCell = tbProcess.ColumnHead[i];
                    if (tableCell.Image != null)
                    {
                        tableCell.Image = null;
                        tableCell.OnTableCellClick -= cell_OnCalFTableCellClick;
                        tbProcess.SetCellText(tableCell, TextConverter.Format(newCalDataDic[gearsText[0]].CalibrationPointsFrequency[i - 2], 3, false) + " Hz", tbProcess.ForeColor);
                        tbProcess.Refresh();
                    }

                }
            }
        }

        /// <summary>
        /// 判断频率校准点行是否可编辑
        /// </summary>
        private void IsEditByFrequencyRow()
        {
            TableCell tableCell;
            // rowNumbre is the separator row above range currentGears, 5*gear-1, e.g. 4 for range
            // 1 and 9 for range 2. Callers use this method only when currentGears is above 0. The
            // rules match IsEditByFrequency but apply to that row and that range's data.
            int rowNumbre = currentGears * 4 + currentGears - 1;
            if (currentCalIndex_Row == 0)
            {
                //频率校准点编辑
                for (int i = 2; i - 2 < ColCount; i++)
                {
                    tableCell = tbProcess[rowNumbre][i];
                    if (currentCalIndex_Col == 1 && i == 2)
                    {
                        if (tableCell.Image != null)
                        {
                            tableCell.Image = null;
                            tableCell.OnTableCellClick -= cell_OnCalFTableRowCellClick;
                            tbProcess.SetCellText(tableCell, TextConverter.Format(newCalDataDic[gearsText[currentGears]].CalibrationPointsFrequency[i - 2], 3, false) + " Hz", tbProcess.ForeColor);
                            tbProcess.Refresh();
                        }
                    }
                    else
                    {
                        if (tableCell.Image == null)
                        {
                            tableCell.Image = ImagesManager.General.EditSmall;
                            tableCell.OnTableCellClick += cell_OnCalFTableRowCellClick;
                            tbProcess.SetCellText(tableCell, TextConverter.Format(newCalDataDic[gearsText[currentGears]].CalibrationPointsFrequency[i - 2], 3, false) + " Hz", tbProcess.ForeColor);
                            tbProcess.Refresh();
                        }
                    }
                }
            }
            else
            {
                for (int i = 2; i - 2 < ColCount; i++)
                {
                    tableCell = tbProcess[rowNumbre][i];
                    if (tableCell.Image != null)
                    {
                        tableCell.Image = null;
                        tableCell.OnTableCellClick -= cell_OnCalFTableRowCellClick;
                        tbProcess.SetCellText(tableCell, TextConverter.Format(newCalDataDic[gearsText[currentGears]].CalibrationPointsFrequency[i - 2], 3, false) + " Hz", tbProcess.ForeColor);
                        tbProcess.Refresh();
                    }

                }
            }
        }

        /// <summary>
        /// 右（校准-下一步，历史-开始校准）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnright_Tapped(object sender, EventArgs e)
        {
            // In Ready, this is Run.
            if (state == CalibrationState.Ready)
            {
                //加载AC5通道
                ChannelConfig configBase = new ACMConfig()
                {
                    PVSetting = ACMPV.PV1,
                    ACMtype = ACMType.Test
                };

                // Loads the AC measurement channel with PV1 in Test mode, and the live readings
                // come from this channel. On failure the state stays Ready.
                if (!ChannelManager.Entity.LoadChannel(FunctionType.ACMeasurement, configBase))
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(eHMIResources.Calibration_ChannelLoadFailed), StringsManager.GetString(eHMIResources.Services_Calibration), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                State = CalibrationState.Calibrating;
            }
            else
            {
                // Live updates stop while the cursor moves and are switched back on only after the
                // next point is highlighted. On the save path they are switched back on after the prompt.
                refreshProcessValue = false;
                //向校准数据添加数据
                string gears = gearsText[currentGears];
                // Stores the last live reading at index Row*ColCount+Col, e.g. row 1, column 0
                // with ColCount 2 gives index 2. The arrays are sized ColCount*RowCount, which is
                // more than the four slots used per range.
                newCalDataDic[gears].ActualPointsVoltage[CurrentCalIndex_Row * ColCount + currentCalIndex_Col] = (float)Voltage;
                newCalDataDic[gears].ActualPointsFrequency[CurrentCalIndex_Row * ColCount + currentCalIndex_Col] = (float)Frequency;
                // At the last point the save prompt appears. Cancel leaves the cursor there so
                // Next can store and prompt again, and a successful save closes the form through
                // DialogResult. This path returns before the frequency-edit check at the end.
                if ((currentGears + 1) == gearsText.Count && CurrentCalIndex_Row * currentCalIndex_Col >= 1)
                {
                    if (DialogResult.OK == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(eHMIResources.Calibration_Msg_AskToSave), StringsManager.GetString(eHMIResources.Services_Calibration), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                    {
                        Save();
                    }
                    refreshProcessValue = true;
                    return;
                }
                else
                {
                    // Un-highlights the point just stored, keeping its text, which now holds the
                    // stored reading.
                    int tbProcessRowIndex = currentGears * 4 + CurrentCalIndex_Row * 2 + currentGears;
                    TableCell tableCell = tbProcess[tbProcessRowIndex][currentCalIndex_Col + 2];
                    tbProcess.SetCellText(tableCell, tableCell.Text, tableCell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                    tableCell = tbProcess[tbProcessRowIndex + 1][currentCalIndex_Col + 2];
                    tbProcess.SetCellText(tableCell, tableCell.Text, tableCell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);

                    //向后跳出列
                    currentCalIndex_Col++;
                    // A column past the end wraps to the next row. CurrentCalIndex_Row++ calls the
                    // setter with the same gear, so the range is not changed yet.
                    if (currentCalIndex_Col >= ColCount)
                    {
                        CurrentCalIndex_Row++;
                        // After row 1 comes the next range. currentGears is raised before the row
                        // is assigned, so the setter switches the hardware and decimals to the new
                        // range.
                        if (currentCalIndex_Row >= 2)
                        {
                            //转下一做校准索引值
                            currentGears++;
                            CurrentCalIndex_Row = 0;
                        }
                        currentCalIndex_Col = 0; ;
                    }

                    //向后跳行 
                    if (currentCalIndex_Col > 0)
                    {
                        // A column above 0 means this row's voltage point was measured at column
                        // 0, so its voltage cell is locked: the icon is removed, the text
                        // rewritten and the click handlers detached. After wrapping to column 0
                        // this is skipped, and the new row keeps its icon from
                        // InittbProcessAndNewData.
                        gears = gearsText[currentGears];
                        tbProcessRowIndex = currentGears * 4 + CurrentCalIndex_Row * 2 + currentGears;

                        MergedTableCell mergedTableCell = tbProcess.MergeCells(tbProcessRowIndex, 1, tbProcessRowIndex + 1, 1);
                        mergedTableCell.Image = null;
                        tbProcess.SetCellText(mergedTableCell.RowNumber, 1, TextConverter.Format(newCalDataDic[gears].CalibrationPointsVoltage[currentCalIndex_Row], decimals, false) + " V");
                        for (int i = 0; i < 2; i++)
                        {
                            TableCell cell = tbProcess[tbProcessRowIndex + i][1];
                            cell.OnTableCellClick -= cell_OnCalVTableCellClick;
                        }
                    }

                    // Highlights the new point.
                    tbProcessRowIndex = currentGears * 4 + CurrentCalIndex_Row * 2 + currentGears;
                    tableCell = tbProcess[tbProcessRowIndex][currentCalIndex_Col + 2];
                    tbProcess.SetCellText(tableCell, tableCell.Text, tableCell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                    tableCell = tbProcess[tbProcessRowIndex + 1][currentCalIndex_Col + 2];
                    tbProcess.SetCellText(tableCell, tableCell.Text, tableCell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);

                    //最后一个校准点时显示保存按钮
                    if ((currentGears + 1) == gearsText.Count && CurrentCalIndex_Row * currentCalIndex_Col >= 1)
                    {
                        // The cursor has reached the last point: last range, Row*Col at least 1.
                        btnright.Image = ImagesManager.BottomWhiteButton.Save;
                    }
                    refreshProcessValue = true;
                }
            }
            // Runs after both branches except the early returns. Right after starting from Ready,
            // currentGears is 0, so the headers are checked; all of them are already editable at
            // row 0, column 0.
            if (currentGears <= 0)
            {
                IsEditByFrequency();
            }
            else
            {
                IsEditByFrequencyRow();
            }
        }

        /// <summary>
        /// 展现最终结果
        /// </summary>
        private void FilltbResult()
        {
            // Rebuilds tbResult from scratch with the tbProcess layout: column 0 holds the range
            // name, column 1 the voltage point, then ColCount frequency columns sharing 280 px
            // (140 each for 2), which with the 80 and 120 columns fills 480 px. ColCount must be
            // non-zero. erow counts the separator rows passed.
            int erow = 0;
            // This local value hides the field. It is 3 for the first range and drops by one per
            // range (3, 2, 1).
            int decimals = 3;
            tbResult.Clear();
            tbResult.Visible = true;
            int w = 280 / ColCount;
            tbResult.AddColumn("", 80);
            tbResult.AddColumn("", 120);
            for (int i = 0; i < ColCount; i++)
            {
                tbResult.AddColumn(CalFPoints[i] + " Hz", w);
            }
            // Each range gets 4 rows, and a 70 px separator is added before every fourth row after
            // the first. RowCount 6 gives 12 data rows plus 2 separators, 14 rows in all.
            for (int i = 0; i < RowCount * 2; i++)
            {
                if (i > 0 && i % 4 == 0)
                {
                    tbResult.AddRow(70);
                }
                tbResult.AddRow(37);
            }

            for (int i = 1; i < gearsText.Count; i++)
            {
                // Separator row 5i-1 holds range i's frequency pair, CalFPoints[2i] and [2i+1];
                // the first range's pair is in the column headers.
                tbResult.SetCellText(i * 4 + i - 1, 2, CalFPoints[i * 2] + " HZ");
                tbResult.SetCellText(i * 4 + i - 1, 3, CalFPoints[i * 2 + 1] + " HZ");
            }

            // Merges each voltage pair into one cell in column 1 and skips separator rows: when
            // i%4 equals the number of separators passed, i is on a separator, so it steps over
            // it. For RowCount 6 it merges 0–1, 2–3, skips 4, merges 5–6, 7–8, skips 9, merges
            // 10–11, 12–13, using CalVPoints indexes (i-erow)/2 = 0 to 5.
            for (int i = 0; i < RowCount * 2 + 2; i++)
            {
                if (i > 0 && i % 4 == erow)
                {
                    erow++;
                    i++;
                }
                MergedTableCell cell = tbResult.MergeCells(i, 1, i + 1, 1);
                cell.Text = CalVPoints[(i - erow) / 2] + " V";
                i++;
            }
            erow = 0;

            //显示文本
            if (historyCalDic == null || historyCalDic.Count < gearsText.Count || historyCalDic.Count <= 0)
            {
                // If any range lacks history, "----" goes into the four rows of every block in
                // every measurement column.
                for (int k = 0; k < gearsText.Count; k++)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        for (int j = 2; j < ColCount + 2; j++)
                        {
                            tbResult.SetCellText(i + k * 4 + k, j, nanStr);
                        }
                    }
                }
            }
            else
            {
                // For range k, point i goes to row 5k + (i/ColCount)*2 for voltage and the row
                // below it for frequency, in column i%ColCount+2. For example, k 1 and i 3 with
                // ColCount 2 give row 7, column 3.
                for (int k = 0; k < gearsText.Count; k++)
                {
                    string gear = gearsText[k];
                    string pointValue = string.Empty;
                    string pointValueF = string.Empty;
                    for (int i = 0; i < historyCalDic[gear].ActualPointsVoltage.Length; i++)
                    {
                        pointValue = historyCalDic[gear].ActualPointsVoltage == null ? nanStr : TextConverter.Format(historyCalDic[gear].ActualPointsVoltage[i], decimals, true);
                        pointValueF = historyCalDic[gear].ActualPointsFrequency == null ? nanStr : TextConverter.Format(historyCalDic[gear].ActualPointsFrequency[i], decimals, true);
                        int tbResultRowIndex = k * 4 + (i / ColCount) * 2 + k;
                        int tbResultColIndex = i % ColCount + 2;
                        tbResult.SetCellText(tbResultRowIndex, tbResultColIndex, pointValue);
                        tbResult.SetCellText(tbResultRowIndex + 1, tbResultColIndex, pointValueF);
                    }
                    decimals--;
                }
            }
            // Range labels merge rows 5i to 5i+3 in column 0. The loop runs RowCount/2 times,
            // which is one per range when every range has two voltage points.
            for (int i = 0; i < RowCount / 2; i++)
            {
                MergedTableCell mergedTableCell = tbResult.MergeCells(i * 4 + i, 0, (i + 1) * 4 - 1 + i, 0);
                mergedTableCell.Text = gearsText[i] ?? "-";
            }
            tbResult.Refresh();
        }

        /// <summary>
        /// 初始化过程表
        /// </summary>
        private void InittbProcessAndNewData()
        {
            // This method always starts from the default points, not the stored ones shown in
            // Ready, with ColCount 2 and RowCount equal to the number of default voltage points.
            CalVPoints.Clear();
            CalFPoints.Clear();
            CalVPoints.AddRange(calInfoByV.DefaultCalPoints.Select(x => NumericConverter.ConvertToFloat(x)).ToArray());
            CalFPoints.AddRange(calInfoByF.DefaultCalPoints.Select(x => NumericConverter.ConvertToFloat(x)).ToArray());
            ColCount = 2;
            RowCount = CalVPoints.Count;
            #region newCalData

            // newCalDataDic gets one entry per range, taking its two voltage and two frequency
            // points from the default lists at offset 2j, so the defaults must hold at least two
            // points per range.
            newCalDataDic.Clear();
            for (int j = 0; j < gearsText.Count; j++)
            {
                float[] voltagePoints = new float[2];
                float[] frequencyPoints = new float[2];
                System.Array.Copy(CalVPoints.ToArray(), j * 2, voltagePoints, 0, 2);
                System.Array.Copy(CalFPoints.ToArray(), j * 2, frequencyPoints, 0, 2);
                // Data type 85 is used for AlarmM and 70 otherwise; 85 is the type Ready accepts
                // for AlarmM. Save stamps the date again.
                CalibrationDataFor2D data = new CalibrationDataFor2D(CalItemId, Role == CalibrationRole.AlarmM ? (byte)85 : (byte)70, (byte)2, (byte)2, voltagePoints, frequencyPoints, new float[ColCount * RowCount], new float[ColCount * RowCount], DateTime.Now);
                newCalDataDic.Add(gearsText[j], data);
            }

            #endregion

            // Same layout as FilltbResult, with 40 px data rows.
            tbProcess.Clear();
            int w = 280 / ColCount;
            tbProcess.AddColumn("", 80);
            tbProcess.AddColumn("", 120);
            for (int i = 0; i < ColCount; i++)
            {
                tbProcess.AddColumn(CalFPoints[i] + " Hz", w);
            }
            for (int i = 0; i < RowCount * 2; i++)
            {
                if (i > 0 && i % 4 == 0)
                {
                    tbProcess.AddRow(70);
                }
                tbProcess.AddRow(40);
            }
            TableCell tableCell;
            int erow = 0;
            // Same voltage merge as in FilltbResult, plus an edit icon and a click handler on both
            // cells of each pair.
            for (int i = 0; i < RowCount * 2 + 2; i++)
            {
                if (i != 0 && i % 4 == erow)
                {
                    erow++;
                    i++;
                }
                MergedTableCell cell = tbProcess.MergeCells(i, 1, i + 1, 1);
                cell.Text = CalVPoints[(i - erow) / 2] + " V";
                cell.Image = ImagesManager.General.EditSmall;
                for (int j = 0; j < 2; j++)
                {
                    tableCell = tbProcess[i + j][1];
                    tableCell.OnTableCellClick += cell_OnCalVTableCellClick;
                }
                i++;
            }

            // The first range's frequency points are edited from the column headers.
            for (int i = 2; i - 2 < ColCount; i++)
            {
                tableCell = tbProcess.ColumnHead[i];
                tableCell.Image = ImagesManager.General.EditSmall;
                tableCell.OnTableCellClick += cell_OnCalFTableCellClick;
            }

            for (int i = 1; i < gearsText.Count; i++)
            {
                // Each later range's frequency points sit in its separator row 5i-1, with both
                // cells editable.
                int rowNumbr = i * 4 + (i - 1);
                tableCell = tbProcess[rowNumbr][2];
                tableCell.Text = CalFPoints[i * 2] + " Hz";
                tableCell.Image = ImagesManager.General.EditSmall;
                tableCell.OnTableCellClick += cell_OnCalFTableRowCellClick;
                tableCell = tbProcess[rowNumbr][3];
                tableCell.Image = ImagesManager.General.EditSmall;
                tableCell.OnTableCellClick += cell_OnCalFTableRowCellClick;
                tableCell.Text = CalFPoints[i * 2 + 1] + " Hz";
            }

            // Range labels, merged as in FilltbResult.
            for (int i = 0; i < RowCount / 2; i++)
            {
                MergedTableCell mergedTableCell = tbProcess.MergeCells(i * 4 + i, 0, (i + 1) * 4 - 1 + i, 0);
                mergedTableCell.Text = gearsText[i] ?? "-";
            }
        }

        /// <summary>
        /// 频率校准点行，点击cell弹出编辑框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cell_OnCalFTableRowCellClick(object sender, EventArgs e)
        {
            // Edits a frequency point in a separator row. Row 4 gives calIndexF 2+col and tabIndex
            // 1; row 9 gives calIndexF 4+col and tabIndex 2. The limits and fallback come from
            // default index calIndexF, while the value edited is point col of that range's data.
            TableCell cell = sender as TableCell;
            int col = cell.ColumnNumber - 2;
            int row = cell.RowNumber;
            int calIndexF = (row % 4) * 2 + 2 + col;
            float refVal = CalFPoints[calIndexF];
            double low = calInfoByF.CalSTDLowLimits[calIndexF];
            double high = calInfoByF.CalSTDHighLimits[calIndexF];
            using (NewNumericBox nb = new NewNumericBox(low, high, FREQUENCY_DECIMALS, "Hz"))
            {
                nb.Title = StringsManager.GetString(eHMIResources.Calibration_Reference);
                try
                {
                    // When the cell text doesn't parse as a number, the dialog starts from the
                    // default point.
                    nb.Value = double.Parse(cell.Text);
                }
                catch
                {
                    nb.Value = refVal;
                }

                nb.TextSelected = true;
                if (nb.ShowDialog() == DialogResult.OK)
                {
                    int tabIndex = row % 4 + 1;
                    // Only newCalDataDic and the cell change. CalFPoints keeps the defaults, so
                    // the limits and fallback values stay as they were.
                    newCalDataDic[gearsText[tabIndex]].CalibrationPointsFrequency[col] = (float)nb.Value;
                    string value = TextConverter.Format(newCalDataDic[gearsText[tabIndex]].CalibrationPointsFrequency[col], 3, false) + " Hz";
                    tbProcess.SetCellText(cell, value, tbProcess.ForeColor);
                }
            }
        }

        /// <summary>
        /// 频率校准点列，点击cell弹出编辑框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cell_OnCalFTableCellClick(object sender, EventArgs e)
        {
            // Header cells hold range 0's points, so col indexes both range 0's data and the
            // default list and limits.
            TableCell cell = sender as TableCell;
            int col = cell.ColumnNumber - 2;
            float refVal = CalFPoints[col];
            double low = calInfoByF.CalSTDLowLimits[col];
            double high = calInfoByF.CalSTDHighLimits[col];
            using (NewNumericBox nb = new NewNumericBox(low, high, FREQUENCY_DECIMALS, "Hz"))
            {
                nb.Title = StringsManager.GetString(eHMIResources.Calibration_Reference);
                try
                {
                    nb.Value = double.Parse(cell.Text);
                }
                catch
                {
                    nb.Value = refVal;
                }

                nb.TextSelected = true;
                if (nb.ShowDialog() == DialogResult.OK)
                {
                    newCalDataDic[gearsText[0]].CalibrationPointsFrequency[col] = (float)nb.Value;
                    string value = TextConverter.Format(newCalDataDic[gearsText[0]].CalibrationPointsFrequency[col], 3, false) + " Hz";
                    tbProcess.SetCellText(cell, value, tbProcess.ForeColor);
                }
            }
        }

        /// <summary>
        /// 电压校准点，点击cell弹出编辑框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cell_OnCalVTableCellClick(object sender, EventArgs e)
        {
            // tr is the range of the tapped row. Range blocks occupy rows 0–3, 5–8 and 10–13, and
            // RowNumber/4 gives 0 for rows 0–3, 1 for rows 4–7 and 2 for rows 8–11, so row 8,
            // which belongs to range 1, needs the extra test. Subtracting tr drops the separator
            // rows, and rowNumber/2 indexes the concatenated defaults; for example, row 7 gives 6,
            // then 3, which is range 1's second point (3 % 2 = 1).
            TableCell cell = sender as TableCell;
            float[] values = new float[2];
            int tr = 0;
            int tabIndex = cell.RowNumber / 4;
            if (tabIndex < 1)
            {
                tr = 0;
            }
            else if (tabIndex < 2 || (tabIndex == 2 && cell.RowNumber % 4 == 0))
            {
                tr = 1;
            }
            else
            {
                tr = 2;
            }
            int rowNumber = cell.RowNumber - tr;
            int calIndexV = rowNumber / 2;
            // These local decimals depend on the point index: 0–1 give 3, 2–3 give 2, higher give
            // 1. They are separate from the field.
            int decimals = 0;
            if (calIndexV > -1 && calIndexV < 2)
            {
                decimals = 3;
            }
            else if (calIndexV >= 2 && calIndexV < 4)
            {
                decimals = 2;
            }
            else
            {
                decimals = 1;
            }
            float refVal = CalVPoints[calIndexV];
            double low = calInfoByV.CalSTDLowLimits[calIndexV];
            double high = calInfoByV.CalSTDHighLimits[calIndexV];
            string gears = gearsText[tr];
            using (NewNumericBox nb = new NewNumericBox(low, high, decimals, "V"))
            {
                nb.Title = StringsManager.GetString(eHMIResources.Calibration_Reference);
                try
                {
                    // The dialog starts from the current edited value and falls back to the
                    // default if the lookup throws.
                    nb.Value = newCalDataDic[gears].CalibrationPointsVoltage[calIndexV % 2];
                }
                catch
                {
                    nb.Value = refVal;
                }

                nb.TextSelected = true;
                if (nb.ShowDialog() == DialogResult.OK)
                {
                    newCalDataDic[gears].CalibrationPointsVoltage[calIndexV % 2] = (float)nb.Value;
                    string value = TextConverter.Format(newCalDataDic[gears].CalibrationPointsVoltage[calIndexV % 2], decimals, false) + " V";
                    MergedTableCell mergedTableCell = null;
                    // An odd rowNumber is the second row of its pair, so the merge starts one row
                    // earlier; for example, row 8 (tr 1) gives rowNumber 7, which merges rows 7–8.
                    if (rowNumber % 2 != 0)
                    {
                        mergedTableCell = tbProcess.MergeCells(rowNumber - 1 + tr, 1, rowNumber + tr, 1);
                    }
                    else
                    {
                        mergedTableCell = tbProcess.MergeCells(rowNumber + tr, 1, rowNumber + 1 + tr, 1);
                    }
                    if (mergedTableCell.Image == null)
                    {
                        mergedTableCell.Image = ImagesManager.General.EditSmall;
                    }
                    tbProcess.SetCellText(mergedTableCell.RowNumber, 1, value);
                }
            }
        }
        #endregion

        #region DeltaT事件

        /// <summary>
        /// 通道获取到数据后就会触发 在这个函数里做校准动作
        /// </summary>
        /// <param name="sender">通道对象</param>
        private void CurrentChannel_OnProcessValueChanged(IChannel sender)
        {
            // The channel raises this event, and it is marshalled to the UI thread. While
            // refreshProcessValue is off (during cursor moves and the save prompt), readings are
            // ignored and Voltage and Frequency keep their last values.
            UIHelper.UIThread(this, () =>
            {
                if (refreshProcessValue)
                {
                    // Frequency comes from the raw Hz variable and Voltage from the fitted AC
                    // variable; these fields are what Next stores.
                    Frequency = ADCurrent.Entity.CurrentChannel.HzVar_Raw.Value;
                    Voltage = ADCurrent.Entity.CurrentChannel.ACVar_Fitted.Value;
                    string frequency = string.Format("{0} Hz", TextConverter.Format(Frequency, FREQUENCY_DECIMALS));
                    string voltage = string.Format("{0} V", TextConverter.Format(Voltage, decimals));
                    int tbProcessRowIndex = currentGears * 4 + currentCalIndex_Row * 2 + currentGears;
                    try
                    {
                        string gears = gearsText[currentGears];
                        {
                            // Each reading is compared with the current range's set point for this
                            // column (frequency) or row (voltage) and turns to the alarm color
                            // when outside the band.
                            bool isExceed = IsExceed(Frequency, newCalDataDic[gears].CalibrationPointsFrequency[currentCalIndex_Col]);
                            bool isExceedV = IsExceed(Voltage, newCalDataDic[gears].CalibrationPointsVoltage[currentCalIndex_Row]);
                            tbProcess.SetCellText(tbProcessRowIndex, currentCalIndex_Col + 2, voltage, isExceedV ? ThemesManager.Theme.AlarmTextClr : TableCell.ActiveForeColor);
                            tbProcess.SetCellText(tbProcessRowIndex + 1, currentCalIndex_Col + 2, frequency, isExceed ? ThemesManager.Theme.AlarmTextClr : TableCell.ActiveForeColor);
                        }
                    }
                    catch (Exception ex)
                    {
                        // On an error only the stack trace is logged, and the cells keep their
                        // previous text.
                        LogHelper.WriteInfo(typeof(ACCalibrationProcessNewForm), ex.StackTrace);
                    }
                }
            });
        }

        /// <summary>
        /// Returns true when either value is NaN or infinite, or when the two differ by more than a
        /// tenth of the second argument. Callers pass the reading first and the set point second,
        /// so with a 50 Hz set point a 54.9 reading differs by 4.9 ≤ 5 (false), while 55.1 is true.
        /// With a set point of 0, any difference counts.
        /// </summary>
        private bool IsExceed(double setPoint, double measureValue)
        {
            if (double.IsNaN(setPoint) || double.IsInfinity(setPoint) || double.IsNaN(measureValue) || double.IsInfinity(measureValue))
                return true;
            if (Math.Abs(setPoint - measureValue) > measureValue * 0.1)
                return true;
            return false;
        }
        #endregion


        #region 校准帮助函数

        /// <summary>
        /// ACM的手动量程切换
        /// </summary>
        /// <returns></returns>
        private bool ACM_ManualSwitchRange()
        {
            // Maps currentGears 0, 1, 2 to range index 1, 2, 3 and sets the field decimals to 4,
            // 3, 2 for the live voltage text; any other value gives range index 0 and leaves
            // decimals as they were. ACMRangeIndex caches the last index that switched
            // successfully and starts at 0, so the command is sent only on a change. After a
            // failure the cache keeps its old value, so the next assignment tries again.
            bool result = true;
            int RangeIndex = 0;
            switch (currentGears)
            {
                case 0:
                    RangeIndex = 1;
                    decimals = 4;
                    break;
                case 1:
                    RangeIndex = 2;
                    decimals = 3;
                    break;
                case 2:
                    RangeIndex = 3;
                    decimals = 2;
                    break;
                default:
                    break;
            }
            if (RangeIndex != ACMRangeIndex)
            {
                result = ADCurrent.Commands.SetRangeIndex((byte)RangeIndex);

                if (!result)
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(eHMIResources.Calibration_Msg_SwitchRangeFailed), StringsManager.GetString(eHMIResources.Services_Calibration), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    ACMRangeIndex = RangeIndex;
                }
            }
            return result;
        }

        /// <summary>
        /// 保存校准信息
        /// </summary>
        private void Save()
        {
            Guid guid = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString(eHMIResources.Calibration_Msg_SavingData), StringsManager.GetString(eHMIResources.Calibration_ACM));

            // Every range gets the same save time.
            for (int j = 0; j < gearsText.Count; j++)
            {
                newCalDataDic[gearsText[j]].CalibrationDate = DateTime.Now;
            }

            bool result = true;
            for (int j = 0; j < gearsText.Count; j++)
            {
                string gears = gearsText[j];
                // &= on bool evaluates both sides, so every range is written even after one fails;
                // result is true only if all writes succeed.
                result &= ADCurrent.Commands.SetCalibrationDataAC(Role, (byte)j, newCalDataDic[gears]);
            }
            GlobalPopupManager.CloseSplashingPopup(guid);
            if (result)
            {
                // On success, Zero(true) is sent, the record is stored, and setting DialogResult
                // closes the form.
                ADCurrent.Commands.Zero(true);
                //保存校准记录
                CalibrationRecordManager.SaveACCaliRecord(Role, newCalDataDic);

                DialogResult = DialogResult.OK;
            }
            else
            {
                // On failure the form stays in Calibrating at the last point, so Save can be tried
                // again from the right button.
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(eHMIResources.Calibration_Msg_SaveFailed), StringsManager.GetString(eHMIResources.Services_Calibration), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

    }
}
