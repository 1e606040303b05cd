/*
 * Runs a guided calibration for one calibration item of an electric measuring, electric source,
 * temperature or AD current module, then stores the result in the module. The form opens in Ready,
 * showing the stored record allowed for the caller's role. The right button starts a run, and the
 * State setter rebuilds the process table for the module kind. Each right or left tap then moves
 * currentCalIndex one row forward or back through EM, ES, TM, TS or ACM handlers picked by
 * ModuleType and isSource. Measuring kinds copy live readings, gated by refreshProcessValue, into
 * newCalData; source kinds drive channel 0 to each point and take typed actual values. After the
 * last row, Save writes newCalData, records it and closes the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.UI.Components;
using PopupForms = VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using VALBERA.Windows.Forms.Extensions;
using SelreFen.Conversion;
using SelreFen.OS;
using VALBERA.Core;
using SelreFen.Application.Core;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using DataType = VALBERA.Module.Common.CalibrationType;
using VALBERA.Module.ElectricM;
using SelreFen.IO.Log;
using VALBERA.Module.ElectricS;
using VALBERA.UI.Base;
using VALBERA.Module.Temperature;
using VALBERA.Module;
using VALBERA.UI.Setup.Calibration;
using VALBERA.Module.ADCurrent;

namespace VALBERA.UI.Setup
{
    /// <summary>
    /// Calibration dialog. The fields below are shared by every step handler, so any one of them
    /// that changes currentCalIndex, pointsCount or newCalData changes what the others and the
    /// reading events see.
    /// </summary>
    public class ElectricCalibrationForm : ucForm
    {
        /// <summary>
        /// Placeholder text for table cells with no stored value, and for live electric readings
        /// that are NaN or infinite.
        /// </summary>
        private const string nanStr = "----";
        private const string nullTime = "------";
        /// <summary>
        /// Decimal places used both to round live readings and to format every number in the
        /// tables. Taken from the item's channel, or 3 when the item has no channel.
        /// </summary>
        private int decimals;

        #region -------------Controls-------------

        private ucLabel lblTime;
        private ucTable tbResult;
        private ucTable tbProcess;
        private ucButton btnleft;
        private ucButton btnright;
        private ucTitleBar titleBar;

        #endregion

        /// <summary>
        /// Gate for the three live-reading handlers: while false they neither touch the table nor
        /// update EMValue, TMValue or ACMValue. Each step method clears it before moving
        /// currentCalIndex and sets it again once the new row is set up, so a reading cannot land
        /// on a row while rows are being swapped.
        /// </summary>
        private bool refreshProcessValue;
        /// <summary>
        /// Half-width of the range offered when editing a value around a default point or a
        /// reference, e.g. limit 0.5 around 10 gives 9.5..10.5. targetCell_OnTableCellClick also
        /// uses it to decide when the actual value must follow a new reference.
        /// </summary>
        private double CaltoStandarlimit;              //差值用于归零后显示的bucharge值,当标准值与实际值差超过该值时重新校准
        /// <summary>
        /// Row count of the tables. In Ready it is the stored record's PointCount when one is
        /// shown; a run resets it to the item's default point count.
        /// </summary>
        private int pointsCount;
        /// <summary>
        /// Current row of tbProcess, from 0 to pointsCount. A value equal to pointsCount means
        /// every row is confirmed and the right button now saves.
        /// </summary>
        private int currentCalIndex;
        private byte CalItemId;
        private CalibrationItemInfo CaliItemInfo;
        private FunctionType CalItem;
        /// <summary>
        /// Last rounded reading from the ElectricityM handler. EM_btnStartNext copies it into the
        /// current row's actual value, so it may still hold an earlier row's reading if none has
        /// arrived since.
        /// </summary>
        private double EMValue;
        /// <summary>
        /// Value last sent to channel 0 by the source flows, or last typed as an actual value. On a
        /// failed output it is reset to the current row's point.
        /// </summary>
        private double StandarMeasureValue;
        /// <summary>
        /// Last rounded temperature reading, copied by TM_btnStartNext the same way EMValue is
        /// copied.
        /// </summary>
        private double TMValue;
        /// <summary>
        /// Last rounded AD current reading, copied by ACM_btnStartNext.
        /// </summary>
        private double ACMValue;
        /// <summary>
        /// historyCal is the stored record shown in Ready, after role filtering. newCalData is the
        /// record built during a run and written by Save.
        /// </summary>
        private CalibrationData historyCal, newCalData;
        /// <summary>
        /// Backing field of Role.
        /// </summary>
        private CalibrationRole al;

        /// <summary>
        /// 获取或设置一个值，表示校准角色
        /// </summary>
        private CalibrationRole Role
        {
            // The role picks which stored record type is shown and which type newCalData gets:
            // Check for Manufacturer, Calibration for every other role.
            get { return al; }
            set { al = value; }
        }

        /// <summary>
        /// Working list of calibration points, copied from the item's defaults when a run starts.
        /// In source flows it gives the output target for each step and follows edits made through
        /// the reference cell.
        /// </summary>
        private List<double> CalPoints;
        private string UnitStr;
        private ModuleType ModuleType;
        /// <summary>
        /// True when the item's channel is IOutputable. It only decides between the TM and TS flows
        /// for Temperature; ElectricS always uses the source flow.
        /// </summary>
        private bool isSource;
        /// <summary>
        /// Allowed difference between a live reading and its row's reference before the reading is
        /// drawn in the alarm color. Set by InitMaxError for some item types; it stays 0 for the
        /// others, so any difference alarms.
        /// </summary>
        private float _maxError;
        /// <summary>
        /// Backing field of State. The property has only a setter, so every handler reads this
        /// field.
        /// </summary>
        private CalibrationState state;

        /// <summary>
        /// 获取或设置一个值，表示校准界面的标题
        /// </summary>
        public string Title
        {
            set { titleBar.Title = value; }
        }

        /// <summary>获取或设置一个值，表示校准界面的状态</summary>
        private CalibrationState State
        {
            // Assigning State does more than store it: Ready reloads and shows the stored record,
            // and Calibrating rebuilds the process table and subscribes to live readings. Complete
            // is only stored. Source flows must prepare CalPoints, pointsCount and newCalData
            // before assigning Calibrating, because Source_InittbProcessAndNewData reads them.
            set
            {
                state = value;

                switch (value)
                {
                    case CalibrationState.Ready:

                        // Home-key interception is off in Ready and on in Calibrating, so it
                        // follows whether a run is active.
                        InterceptHomeKey = false;

                        //Left Buttom
                        btnleft.Image = ImagesManager.BottomWhiteButton.Reset;

                        //Right Button
                        btnright.Image = ImagesManager.BottomWhiteButton.Run;

                        btnleft.Visible = true;
                        tbProcess.Visible = false;
                        tbResult.Visible = true;

                        // Fills historyCal from the module command chosen by the item's function
                        // type.
                        GetHistroyData();

                        // Drops records the role should not see. Factory data is never shown.
                        // Manufacturer drops Calibration records, and Administrator or Maintenance
                        // drop Check records. Each of those roles therefore sees only the type it
                        // would itself write.
                        if (historyCal != null)
                        {
                            if (historyCal.DataType == (byte)DataType.Factory)
                            {
                                historyCal = null;
                            }
                            else if (historyCal.DataType == (byte)DataType.Calibration && Role == CalibrationRole.Manufacturer)
                            {
                                historyCal = null;
                            }
                            else if (historyCal.DataType == (byte)DataType.Check && (Role == CalibrationRole.Administrator || Role == CalibrationRole.Maintenance))
                            {
                                historyCal = null;
                            }
                        }

                        if (historyCal != null)
                        {
                            // The result table gets as many rows as the stored record has points,
                            // which can differ from the default count.
                            pointsCount = historyCal.PointCount;
                            lblTime.Text = historyCal.CalibrationDate.ToString(DateTimeEx.FinalDateFormat);
                            lblTime.Visible = true;
                        }
                        else
                        {
                            // With no record to show, the label gets the date format pattern text
                            // itself instead of a date.
                            lblTime.Text = DateTimeEx.FinalDateFormat;
                        }
                        // Rebuilds the two-column result table from pointsCount and the filtered
                        // historyCal.
                        FilltbResult();
                        break;

                    case CalibrationState.Calibrating:

                        InterceptHomeKey = true;

                        tbResult.Visible = false;
                        lblTime.Visible = false;
                        btnleft.Visible = true;
                        tbProcess.Visible = true;

                        btnright.Size = new System.Drawing.Size(239, 80);
                        btnright.Location = new System.Drawing.Point(241, 720);

                        //Left buttom
                        btnleft.Image = ImagesManager.BottomWhiteButton.PrevStep;

                        //Right Button
                        btnright.Image = ImagesManager.BottomWhiteButton.NextStep;

                        // Every run starts again at the first row, even after stepping back from a
                        // later one.
                        currentCalIndex = 0;

                        // Measuring kinds build the table and newCalData here and subscribe to
                        // their reading event. Removing the handler before adding it keeps a
                        // single subscription when a run is restarted from Ready.
                        if (ModuleType == Module.Base.ModuleType.ElectricM)
                        {
                            Measure_InittbProcessAndNewData();
                            ElectricityM.Entity.OnChannelProcessValueChanged -= EM_Entity_OnChannelProcessValueChanged;
                            ElectricityM.Entity.OnChannelProcessValueChanged += EM_Entity_OnChannelProcessValueChanged;
                        }
                        else if (ModuleType == Module.Base.ModuleType.ElectricS)
                        {
                            // Relies on ES_btnStartNext having already prepared CalPoints,
                            // pointsCount and newCalData and started the first output.
                            Source_InittbProcessAndNewData();
                        }
                        else if (ModuleType == Module.Base.ModuleType.Temperature && !isSource)
                        {
                            Measure_InittbProcessAndNewData();
                            Module.Temperature.Temperature.Entity.OnMChannelProcessValueChanged -= Entity_OnMChannelProcessValueChanged;
                            Module.Temperature.Temperature.Entity.OnMChannelProcessValueChanged += Entity_OnMChannelProcessValueChanged;
                        }
                        else if (ModuleType == Module.Base.ModuleType.Temperature && isSource)
                        {
                            Source_InittbProcessAndNewData();
                        }
                        else if (ModuleType == Module.Base.ModuleType.ACMoudle)
                        {
                            Measure_InittbProcessAndNewData();
                            ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
                            ADCurrent.Entity.CurrentChannel.OnProcessValueChanged += CurrentChannel_OnProcessValueChanged;
                        }

                        //Highlight 当前校准点行
                        for (int c = 0; c < 3; c++)
                        {
                            TableCell cell = tbProcess[currentCalIndex][c];
                            tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                        }

                        // Readings are let through only once the table and newCalData exist,
                        // because the handlers index both by currentCalIndex.
                        refreshProcessValue = true;

                        break;

                    case CalibrationState.Complete:
                        break;
                }
            }
        }

        /// <summary>
        /// One calibration item of a module (ElectricM, ElectricS, Temperature, ACMoudle): its
        /// points, units and decimals come from the item and its channel; a temperature item is a
        /// source when its channel outputs. Opens in Ready with the module's stored data.
        /// </summary>
        public ElectricCalibrationForm(CalibrationRole role, ModuleType moduleType, CalibrationItemInfo info)
        {
            // CalibrationProcessControls.Add creates the labels, tables and buttons, hands them
            // back through the out fields and wires the four tap handlers. It must run before
            // anything touches those controls.
            InitializeComponent();
            CalibrationProcessControls.Add(this, titleBar, out lblTime, out tbResult, out tbProcess, out btnleft, out btnright,
                btnleft_Tapped, btnright_Tapped, HomeButton_Tapped, LeftButton_Tapped);
            Role = role;
            ModuleType = moduleType;
            CaliItemInfo = info;
            CalItemId = info.ItemId;
            CalItem = info.FunType;
            // An item without a unit gets empty unit text in the column headers, shown as "()".
            UnitStr = info.CaliItemUnit != null ? info.CaliItemUnit.Name : string.Empty;
            // Falls back to 3 decimal places when the item has no channel.
            decimals = info.Channel != null ? info.Channel.Decimals : 3;
            CaltoStandarlimit = info.CalPointsLimit;
            isSource = info.Channel is IOutputable;
            // Initial row count; Ready may replace it with the stored record's point count.
            pointsCount = info.DefaultCalPoints.Length;
            // Must come before any reading can arrive, because IsExceed compares against
            // _maxError.
            InitMaxError();
            // Assigned last, because the setter uses Role, CalItem, pointsCount, UnitStr and
            // decimals set above.
            State = CalibrationState.Ready;
        }

        #region----------按钮事件----------

        /// <summary>
        /// 左下角home键
        /// </summary>
        private void HomeButton_Tapped(object sender, EventArgs e)
        {
            // Outside Ready, leaving needs an OK on the abort prompt; Cancel keeps the run as it
            // is.
            if (state != CalibrationState.Ready)
            {
                if (DialogResult.Cancel == PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_Msg_AskToAbort".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                {
                    return;
                }
            }

            // Interception is turned off before passing the tap on to the title bar's home action.
            InterceptHomeKey = false;
            titleBar.btnHome_Tapped(sender, e);
        }


        /// <summary>
        /// 左下角取消按钮
        /// </summary>
        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            // Same abort prompt as the home key, but the form closes itself instead of going home.
            if (state != CalibrationState.Ready)
            {
                if (DialogResult.Cancel == PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_Msg_AskToAbort".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                {
                    return;
                }
            }

            // Setting DialogResult on a form shown with ShowDialog closes it. OnClosing then
            // detaches the reading handlers.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 三个界面左下角的按钮事件
        /// </summary>
        private void btnleft_Tapped(object sender, EventArgs e)
        {
            try
            {
                //在校准过程中
                if (state == CalibrationState.Calibrating || state == CalibrationState.Complete)
                {
                    if (ModuleType == Module.Base.ModuleType.ElectricM)
                    {
                        EM_btnPrevious();
                    }
                    else if (ModuleType == Module.Base.ModuleType.ElectricS)
                    {
                        ES_btnPrevious();

                    }
                    else if (ModuleType == Module.Base.ModuleType.Temperature && !isSource)
                    {
                        TM_btnPrevious();
                    }
                    else if (ModuleType == Module.Base.ModuleType.Temperature && isSource)
                    {
                        TS_btnPrevious();
                    }
                    else if (ModuleType == Module.Base.ModuleType.ACMoudle)
                    {
                        ACM_btnPrevious();
                    }
                }
                else//恢复出厂状态
                {
                    // Nothing is cleared unless the user confirms with OK.
                    if (DialogResult.OK != PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_Msg_AskToResotre".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                        return;

                    bool Setresult = false;
                    // Temperature uses one clear command for measuring and source items alike.
                    // ACMoudle calls RestoreCalibrationData with the numeric item id and no role.
                    if (ModuleType == Module.Base.ModuleType.ElectricM)
                    {
                        Setresult = ElectricityM.Commands.ClearCalibrationData(Role, CaliItemInfo.ItemId);
                    }
                    else if (ModuleType == Module.Base.ModuleType.ElectricS)
                    {
                        Setresult = ElectricityS.Commands.ClearCalibrationData(Role, CaliItemInfo.ItemId);
                    }
                    else if (ModuleType == Module.Base.ModuleType.Temperature)
                    {
                        Setresult = Temperature.Commands.ClearCalibrationData(Role, CaliItemInfo.ItemId);
                    }
                    else if (ModuleType == Module.Base.ModuleType.ACMoudle)
                    {
                        Setresult = ADCurrent.Commands.RestoreCalibrationData((int)CaliItemInfo.ItemId);
                    }

                    if (Setresult)
                    {
                        PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_Msg_RestoreSucceed".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        // After a restore the result table shows placeholders only; pointsCount
                        // keeps its previous value.
                        historyCal = null;
                        FilltbResult();
                        this.lblTime.Text = DateTimeEx.FinalDateFormat;
                    }
                    else
                    {
                        Sound.Error();
                        PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_Msg_RestoreFailed".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception x)
            {
                LogHelper.WriteInfo(typeof(int), "restoreCaliData" + x.Message + x.StackTrace);
            }

        }

        /// <summary>
        /// 三个界面右下角的按钮事件
        /// </summary>
        private void btnright_Tapped(object sender, EventArgs e)
        {
            // Uses the same dispatch as the left button. Each handler decides for itself whether
            // to start, step forward or save, based on state and currentCalIndex.
            if (ModuleType == Module.Base.ModuleType.ElectricM)
            {
                EM_btnStartNext();
            }
            else if (ModuleType == Module.Base.ModuleType.ElectricS)
            {
                ES_btnStartNext();
            }
            else if (ModuleType == Module.Base.ModuleType.Temperature && !isSource)
            {
                TM_btnStartNext();
            }
            else if (ModuleType == Module.Base.ModuleType.Temperature && isSource)
            {
                TS_btnStartNext();
            }
            else if (ModuleType == Module.Base.ModuleType.ACMoudle)
            {
                ACM_btnStartNext();
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Closing"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.ComponentModel.CancelEventArgs"></see> that contains the event data.</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Detaches all three reading handlers whatever the module kind, because cancel and
            // home can leave the form with a subscription still active. Removing a handler that
            // was never attached does nothing in C#.
            Module.Temperature.Temperature.Entity.OnMChannelProcessValueChanged -= new OnMChannelProcessValueChangedEventHandler(Entity_OnMChannelProcessValueChanged);
            ElectricityM.Entity.OnChannelProcessValueChanged -= new OnChannelProcessValueChangedEventHandler(EM_Entity_OnChannelProcessValueChanged);
            ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;//解绑电流连接的事件
            base.OnClosing(e);
        }

        #endregion

        #region ----------共用方法----------

        /// <summary>
        /// 校准历史记录页面
        /// </summary>
        private void FilltbResult()
        {
            // Rebuilds the result table from scratch: pointsCount rows of placeholders, then the
            // stored reference and actual values written over them.
            tbResult.Clear();
            tbResult.Visible = true;
            tbResult.AddColumn(String.Format("{0}\r\n({1})", "Calibration_Reference".GetString(), UnitStr), 240);
            tbResult.AddColumn(String.Format("{0}\r\n({1})", "Calibration_AcutalValue".GetString(), UnitStr), 240);

            for (int i = 0; i < pointsCount; i++)
            {
                tbResult.AddRow(50, new string[] { nanStr, nanStr });
            }

            // Only values that are not NaN are written. A record with points [0, NaN, 10] keeps
            // "----" in row 1's reference cell.
            if (historyCal != null && historyCal.CalibrationPoints != null)
            {
                // Stops at the shorter of the stored point array and pointsCount, so a record
                // longer than the table cannot write past its last row.
                for (int i = 0; i < historyCal.CalibrationPoints.Length && i < pointsCount; i++)
                {
                    if (!float.IsNaN(historyCal.CalibrationPoints[i]))
                    {
                        tbResult.SetCellText(i, 0, TextConverter.Format(historyCal.CalibrationPoints[i], decimals, false));
                    }
                    if (!float.IsNaN(historyCal.ActualsPoints[i]))
                    {
                        tbResult.SetCellText(i, 1, TextConverter.Format(historyCal.ActualsPoints[i], decimals, false));
                    }
                }
            }
        }

        #endregion

        #region----------电测量----------

        /// <summary>
        /// 电测量，初始化tbProcess及newCalData
        /// </summary>
        private void Measure_InittbProcessAndNewData()
        {
            // Resets the point list and row count to the item's defaults, so edits from an earlier
            // run are dropped.
            pointsCount = CaliItemInfo.DefaultCalPoints.Length;
            CalPoints = CaliItemInfo.DefaultCalPoints.ToList();

            // Actual values start at zero and are filled one row at a time as the user steps
            // forward.
            double[] meaVar = new double[pointsCount];
            // The reference values start as a copy of the default points. Measure_OnTableCellClick
            // changes them, and live readings are judged against them.
            newCalData = new CalibrationData(CalItemId, (byte)(Role == CalibrationRole.Manufacturer ? DataType.Check : DataType.Calibration), (byte)pointsCount, CalPoints.ToArray(), meaVar, System.DateTime.Now);

            //Init tbProcess
            tbProcess.Clear();
            tbProcess.AddColumn(String.Format("{0}\r\n({1})", "Calibration_CalPoint".GetString(), UnitStr), 160);
            tbProcess.AddColumn(String.Format("{0}\r\n({1})", "Calibration_Reference".GetString(), UnitStr), 160);
            tbProcess.AddColumn(String.Format("{0}\r\n({1})", "Calibration_AcutalValue".GetString(), UnitStr), 160);

            for (int i = 0; i < pointsCount; i++)
            {
                string calstr = TextConverter.Format(CalPoints[i], decimals, false);
                // The reference column starts equal to the calibration point column until the user
                // edits it.
                string meastr = TextConverter.Format(newCalData.CalibrationPoints[i], decimals, false);
                tbProcess.AddRow(50, new string[] { calstr, meastr });

                // In measuring flows only the reference cell is editable. The handler is removed
                // before it is added so that a rebuilt table never carries it twice.
                tbProcess[i][1].Image = ImagesManager.General.EditSmall;
                tbProcess[i][1].OnTableCellClick -= Measure_OnTableCellClick;
                tbProcess[i][1].OnTableCellClick += Measure_OnTableCellClick;
            }
        }

        /// <summary>标准源设定值单元格点击事件：弹出编辑窗口</summary>
        private void Measure_OnTableCell_DefaultStandardClick(object sender, EventArgs e)
        {
            // Edits a calibration point (column 0) within its default plus or minus
            // CaltoStandarlimit, changing only CalPoints and the cell text. In the shown code only
            // ACM_btnPrevious attaches this handler.
            TableCell tableCell = sender as TableCell;
            int row = tableCell.RowNumber;
            double defVal = CaliItemInfo.DefaultCalPoints[row];
            double min = defVal - CaltoStandarlimit;      //标准值与实际值差-UK
            double max = defVal + CaltoStandarlimit;     //标准值与实际值差+UK

            // Lower bound clamped at 0 for this item, e.g. default 0.2 with limit 0.5 gives 0..0.7
            // instead of -0.3..0.7.
            if (CalItem == FunctionType.ElectricMValue)  //电流输入时最小值为0
            {
                min = min < 0 ? 0 : min;
            }

            // Raw temperature items get the same clamp at 0.
            if (ModuleType == ModuleType.Temperature && (CaliItemInfo.FunType == FunctionType.TemperatureSourceRaw || CaliItemInfo.FunType == FunctionType.TemperatureRaw))
            {
                min = min < 0 ? 0 : min;
            }

            using (NewNumericBox standarValBox = new NewNumericBox(min, max, decimals, UnitStr))
            {
                standarValBox.Title = "Calibration_CalPoint".GetString();

                // The box opens with the cell's number. If the text does not parse, such as a
                // placeholder, it opens with the default point.
                try { standarValBox.Value = double.Parse(tableCell.Text); }
                catch { standarValBox.Value = defVal; }
                standarValBox.TextSelected = true;//默认选中

                if (standarValBox.ShowDialog() == DialogResult.OK)
                {
                    CalPoints[row] = (float)standarValBox.Value;
                    tbProcess.SetCellText(row, 0, TextConverter.Format(CalPoints[row], decimals, false));
                }
            }
        }

        /// <summary>校准点输入值单元格点击事件：弹出编辑窗口</summary>
        private void Measure_OnTableCellClick(object sender, EventArgs e)
        {
            // Edits the reference value (column 1) within that row's standard low and high limits.
            // The value goes into newCalData.CalibrationPoints, which is both saved and used by
            // IsExceed for this row.
            TableCell tableCell = sender as TableCell;
            int row = tableCell.RowNumber;
            double min = CaliItemInfo.CalSTDLowLimits[row];
            double max = CaliItemInfo.CalSTDHighLimits[row];

            using (NewNumericBox standarValBox = new NewNumericBox(min, max, decimals, UnitStr))
            {
                double curVal = CalPoints[row];
                standarValBox.Title = "Calibration_Reference".GetString();

                // The box opens with the cell's number, or with the row's calibration point if the
                // text does not parse.
                try { standarValBox.Value = double.Parse(tableCell.Text); }
                catch { standarValBox.Value = curVal; }
                standarValBox.TextSelected = true;//默认选中

                if (standarValBox.ShowDialog() == DialogResult.OK)
                {
                    newCalData.CalibrationPoints[row] = (float)standarValBox.Value;
                    tbProcess.SetCellText(row, 1, TextConverter.Format(newCalData.CalibrationPoints[row], decimals, false));
                }
            }
        }

        #endregion

        #region----------电源----------

        /// <summary>
        /// 电源，初始化tbProcess及newCalData
        /// </summary>
        private void Source_InittbProcessAndNewData()
        {
            //Init tbProcess
            tbProcess.Clear();
            // Builds the three-column source table from CalPoints, which the source start step has
            // already filled. Every cell starts with the point's text, because reference and
            // actual both start at the default point.
            tbProcess.AddColumn(String.Format("{0}\r\n({1})", "Calibration_CalPoint".GetString(), UnitStr), 160);
            tbProcess.AddColumn(String.Format("{0}\r\n({1})", "Calibration_Reference".GetString(), UnitStr), 160);
            tbProcess.AddColumn(String.Format("{0}\r\n({1})", "Calibration_AcutalValue".GetString(), UnitStr), 160);

            for (int i = 0; i < pointsCount; i++)
            {
                string calstrVal = TextConverter.Format(CalPoints[i], decimals, false);
                tbProcess.AddRow(50, new string[] { calstrVal, calstrVal, calstrVal });
            }

            //Highlight 当前校准点行
            TableCell cell = tbProcess[currentCalIndex][0];
            tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);

            cell = tbProcess[currentCalIndex][1];
            tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
            // Editing the reference cell re-drives the output (targetCell_OnTableCellClick).
            cell.OnTableCellClick += targetCell_OnTableCellClick;
            cell.Image = ImagesManager.General.EditSmall;

            TableCell cell2 = tbProcess[currentCalIndex][2];
            tbProcess.SetCellText(cell2, cell2.Text, cell2.Font, ThemesManager.Theme.HighlightTextClr, TableCell.ActiveBackColor, true);
            // Editing the actual cell records what the external instrument measured
            // (measureCell_OnTableCellClick).
            cell2.OnTableCellClick += measureCell_OnTableCellClick;
            cell2.Image = ImagesManager.General.EditSmall;
        }

        /// <summary>
        /// 标准电调值单元格点击事件，弹出编辑窗口，用于校准点和仪表检测值相差较大的情况
        /// </summary>
        private void measureCell_OnTableCellClick(object sender, EventArgs e)
        {
            // Records an actual value for a source point, limited to the row's reference plus or
            // minus CaltoStandarlimit. A reference of 5.0 with limit 0.2 allows 4.8..5.2. No live
            // reading exists in source flows, so typed values, or the defaults, are the only
            // actual values saved.
            TableCell tableCell = sender as TableCell;
            int row = tableCell.RowNumber;
            float meaVal = newCalData.CalibrationPoints[row];
            double min = meaVal - CaltoStandarlimit;//标准值与实际值差-UK
            double max = meaVal + CaltoStandarlimit;//标准值与实际值差+UK

            using (NewNumericBox standarValBox = new NewNumericBox(min, max, decimals, UnitStr))
            {
                standarValBox.Title = "Calibration_AcutalValue".GetString();

                try { standarValBox.Value = double.Parse(tableCell.Text); }
                catch { standarValBox.Value = meaVal; }
                standarValBox.TextSelected = true;//默认选中

                if (standarValBox.ShowDialog() == DialogResult.OK)
                {
                    StandarMeasureValue = (float)standarValBox.Value;
                    newCalData.ActualsPoints[row] = (float)standarValBox.Value;
                    tbProcess.SetCellText(row, 2, TextConverter.Format(newCalData.ActualsPoints[row], decimals, false));
                }
            }
        }

        /// <summary>
        /// 调输出值单元格点击事件，弹出编辑窗口
        /// </summary>
        private void targetCell_OnTableCellClick(object sender, EventArgs e)
        {
            // Changes a source point's reference within the row's standard limits and drives
            // channel 0 to it.
            TableCell tableCell = sender as TableCell;
            int row = tableCell.RowNumber;
            double defVal = CaliItemInfo.DefaultCalPoints[row];
            double min = CaliItemInfo.CalSTDLowLimits[row];
            double max = CaliItemInfo.CalSTDHighLimits[row];

            using (NewNumericBox standarValBox = new NewNumericBox(min, max, decimals, UnitStr))
            {
                standarValBox.Title = "Calibration_Reference".GetString();

                try { standarValBox.Value = double.Parse(tableCell.Text); }
                catch { standarValBox.Value = defVal; }
                standarValBox.TextSelected = true;//默认选中

                if (standarValBox.ShowDialog() == DialogResult.OK)
                {
                    // Tries the output up to five times and stops at the first success. If all
                    // five fail, nothing changes and no message is shown.
                    for (int i = 0; i < 5; i++)
                    {
                        if (ChannelManager.Entity.StartOutput(0, standarValBox.Value))
                        {
                            newCalData.CalibrationPoints[row] = (float)standarValBox.Value;
                            tbProcess.SetCellText(row, 1, TextConverter.Format(newCalData.CalibrationPoints[row], decimals, false));

                            // If the row's actual value is now farther from the new reference than
                            // the limit, it is reset to the reference, so a later actual edit
                            // opens inside its allowed range. Actual 5.0 with new reference 6.0
                            // and limit 0.5 differ by 1.0, so the actual becomes 6.0.
                            if (TextConverter.Compare(Math.Abs(standarValBox.Value - newCalData.ActualsPoints[row]), CaltoStandarlimit) == 1)
                            {
                                newCalData.ActualsPoints[row] = (float)standarValBox.Value;
                                tbProcess.SetCellText(row, 2, TextConverter.Format(newCalData.ActualsPoints[row], decimals, false));
                            }

                            // Only the current row carries this handler, so row equals
                            // currentCalIndex here. Updating CalPoints makes a later step back
                            // output the edited value.
                            CalPoints[currentCalIndex] = (float)standarValBox.Value;
                            break;
                        }
                    }
                }
            }

        }

        #endregion
        #region----------表计测量----------

        #region---------EM----------

        private void EM_btnPrevious()
        {
            // Steps the EM run back one row, or back to Ready from the first row.
            refreshProcessValue = false;

            if (currentCalIndex == 0)
            {
                ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
                // Returning to Ready reloads the stored record and leaves the newly entered values
                // unsaved.
                State = CalibrationState.Ready;
            }
            else
            {
                // Past the last row (save was declined) there is no row to reset. Readings were
                // detached when that row was confirmed, so they are reattached and the button
                // shows Next again.
                if (currentCalIndex == pointsCount)
                {
                    btnright.Image = ImagesManager.BottomWhiteButton.NextStep;
                    ElectricityM.Entity.OnChannelProcessValueChanged -= EM_Entity_OnChannelProcessValueChanged;
                    ElectricityM.Entity.OnChannelProcessValueChanged += EM_Entity_OnChannelProcessValueChanged;
                }
                else
                {
                    // Clears the unconfirmed live reading from the row being left and draws it in
                    // the default colors.
                    tbProcess.SetCellText(currentCalIndex, 2, "");
                    for (int i = 0; i < 3; i++)
                    {
                        TableCell cell = tbProcess[currentCalIndex][i];
                        tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                    }
                }
                // The row stepped back to keeps its earlier actual value in newCalData until it is
                // confirmed again; live readings now overwrite its cell text.
                currentCalIndex--;

                // Makes the reference cell of the revisited row editable again, because confirming
                // it had removed the icon and handler.
                tbProcess[currentCalIndex][1].Image = ImagesManager.General.EditSmall;

                for (int i = 0; i < 3; i++)
                {
                    TableCell cell = tbProcess[currentCalIndex][i];
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                }

                tbProcess[currentCalIndex][1].OnTableCellClick -= Measure_OnTableCellClick;
                tbProcess[currentCalIndex][1].OnTableCellClick += Measure_OnTableCellClick;
                refreshProcessValue = true;
            }
        }

        /// <summary>EM校准界面中,右下角按钮的单击事件
        /// 首先判断当前界面是否为最后一个界面，不是的话往下走
        /// 是的话判断是否进行了历史值比较，是的话将最近的历史值赋给当前索引下的第二列，
        /// 保存当前的度数值，即A、B列是和历史值之差，保存后的按钮修改为save
        /// </summary>
        private void EM_btnStartNext()
        {
            // From Ready this starts the run. During a run it confirms the current row with the
            // latest reading, or saves once every row is confirmed.
            if (state == CalibrationState.Ready)
            {
                State = CalibrationState.Calibrating;
            }
            else if (state == CalibrationState.Calibrating)
            {
                //先让当前读取的数值停止改变
                refreshProcessValue = false;

                //如果是最后一次的校准点
                if (currentCalIndex >= pointsCount)
                {
                    Save();
                    return;
                }

                //给实际值赋值
                double actualValue = EMValue;
                newCalData.ActualsPoints[currentCalIndex] = NumericConverter.ConvertToFloat(actualValue);

                //将当前行换为白底黑字
                tbProcess[currentCalIndex][0].OnTableCellClick -= Measure_OnTableCell_DefaultStandardClick;
                tbProcess.SetCellText(currentCalIndex, 2, TextConverter.Format(actualValue, decimals, false));
                tbProcess[currentCalIndex][1].OnTableCellClick -= Measure_OnTableCellClick;
                tbProcess[currentCalIndex][1].Image = null;

                for (int i = 0; i < 3; i++)
                {
                    TableCell cell = tbProcess[currentCalIndex][i];
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);

                }
                // currentCalIndex can reach pointsCount here, and the branch below handles that
                // before any row is indexed.
                currentCalIndex++;

                if (currentCalIndex == pointsCount)
                {
                    // The save prompt appears once, right after the last row. If it is declined,
                    // the run stays with a Save button and readings detached.
                    if (DialogResult.OK == PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_Msg_AskToSave".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                    {
                        Save();
                    }

                    ElectricityM.Entity.OnChannelProcessValueChanged -= EM_Entity_OnChannelProcessValueChanged;

                    Module.Temperature.Temperature.Entity.OnMChannelProcessValueChanged -= Entity_OnMChannelProcessValueChanged;
                    btnright.Image = ImagesManager.BottomWhiteButton.Save;
                }
                else
                {
                    //高亮当前校准点行
                    for (int i = 0; i < 3; i++)
                    {
                        TableCell cell = tbProcess[currentCalIndex][i];
                        tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                    }
                }

                // Re-enabled even after the last row; by then the reading handlers are detached,
                // so nothing indexes past the table.
                refreshProcessValue = true;
            }
        }

        /// <summary>
        /// ElectricityM改变时间触发器，主要是将第二列更换了数值
        /// </summary>
        /// <param name="electricity"></param>
        private void EM_Entity_OnChannelProcessValueChanged(ElectricityM electricity)
        {
            // Runs the update on the UI thread. A reading that arrives while the gate is closed is
            // dropped, and EMValue keeps its previous value.
            UIHelper.UIThread(this, () =>
            {
                if (refreshProcessValue)
                {
                    TableCell cell = tbProcess[currentCalIndex, 2];
                    // The raw sensor value is rounded to the display decimals, so the saved actual
                    // matches the shown text; with 3 decimals, 10.00049 becomes 10.000.
                    EMValue = (float)Math.Round(electricity.CurrentChannel.SensorRawVar.Value, decimals);

                    string txt = string.Empty;
                    if (Double.IsNaN(EMValue) || Double.IsInfinity(EMValue))
                    {
                        txt = nanStr;
                    }
                    else
                    {
                        txt = TextConverter.Format(EMValue, decimals);
                    }

                    // Compares the reading with the row's reference; with _maxError 3, a reference
                    // of 10 and a reading of 13.5 show in the alarm color.
                    bool isExceed = IsExceed(EMValue, newCalData.CalibrationPoints[currentCalIndex]);

                    tbProcess.SetCellText(cell, txt, isExceed ? ThemesManager.Theme.AlarmTextClr : TableCell.ActiveForeColor);

                }
            });
        }

        /// <summary>
        /// 测量值与设定值是否一致,超过则显示红色,Inf与Nan显示红色
        /// </summary>
        private bool IsExceed(double setPoint, double measureValue)
        {
            // NaN or infinite on either side always counts as exceeded. Otherwise the difference
            // must be strictly greater than _maxError. The check is symmetric, so the order of the
            // arguments does not matter.
            if (Double.IsNaN(setPoint) || Double.IsInfinity(setPoint) || Double.IsNaN(measureValue) || Double.IsInfinity(measureValue))
                return true;
            else if (Math.Abs(setPoint - measureValue) > _maxError)
                return true;
            else
                return false;
        }
        #endregion
        #region----------电压----------
        /// <summary>
        /// ElectricityS的校准界面中，左下角按钮的点击事件
        /// </summary>
        private void ES_btnPrevious()
        {
            // Steps an electric source run back, and first drives the output to the previous row's
            // point.
            refreshProcessValue = false;
            if (currentCalIndex == 0)
            {
                State = CalibrationState.Ready;
            }
            else
            {
                StandarMeasureValue = CalPoints[currentCalIndex - 1];
                // If the output fails, the step is cancelled: a warning is shown,
                // StandarMeasureValue goes back to the current row's point, and the row stays as
                // it is.
                if (!ChannelManager.Entity.StartOutput(0, StandarMeasureValue))
                {
                    PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_SetTargetFailedMessage".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    StandarMeasureValue = CalPoints[currentCalIndex];

                    refreshProcessValue = true;
                    return;
                }

                TableCell cell;
                // Past the last row there is no current row to reset; only the Save image is
                // swapped back to Next.
                if (currentCalIndex == pointsCount)
                {
                    btnright.Image = ImagesManager.BottomWhiteButton.NextStep;
                }
                else
                {
                    cell = tbProcess[currentCalIndex][0];
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);

                    cell = tbProcess[currentCalIndex][1];
                    cell.OnTableCellClick -= targetCell_OnTableCellClick;
                    cell.Image = null;
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);

                    cell = tbProcess[currentCalIndex][2];
                    cell.OnTableCellClick -= measureCell_OnTableCellClick;
                    cell.Image = null;
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                }
                // Without -= before +=, single attachment relies on every path out of a row
                // removing its handlers, which the forward and back steps both do.
                currentCalIndex--;


                cell = tbProcess[currentCalIndex][0];
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);

                cell = tbProcess[currentCalIndex][1];
                cell.Image = ImagesManager.General.EditSmall;
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                cell.OnTableCellClick += targetCell_OnTableCellClick;

                TableCell cell2 = tbProcess[currentCalIndex][2];
                cell2.Image = ImagesManager.General.EditSmall;
                tbProcess.SetCellText(cell2, cell2.Text, cell2.Font, ThemesManager.Theme.HighlightTextClr, TableCell.ActiveBackColor, true);
                cell2.OnTableCellClick += measureCell_OnTableCellClick;
            }
        }

        /// <summary>
        /// ElectricityS的校准页面中，右下角按钮的事件
        /// </summary>
        private void ES_btnStartNext()
        {
            // From Ready this prepares the run and outputs the first point. State only becomes
            // Calibrating if that output succeeds, so a failure leaves the form in Ready.
            if (state == CalibrationState.Ready)
            {
                currentCalIndex = 0;

                pointsCount = CaliItemInfo.DefaultCalPoints.Length;
                CalPoints = CaliItemInfo.DefaultCalPoints.ToList();
                // Reference and actual values both start as copies of the default points, so an
                // untouched row saves its default for both.
                newCalData = new CalibrationData(CalItemId, (byte)(Role == CalibrationRole.Manufacturer ? DataType.Check : DataType.Calibration), (byte)pointsCount, CalPoints.ToArray(), CalPoints.ToArray(), System.DateTime.Now);

                StandarMeasureValue = CalPoints[0];

                if (!ChannelManager.Entity.StartOutput(0, StandarMeasureValue))
                {
                    PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_SetTargetFailedMessage".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                State = CalibrationState.Calibrating;
            }
            else
            {
                refreshProcessValue = false;

                // All rows are done and the button shows Save.
                if (currentCalIndex >= pointsCount)
                {
                    Save();
                    return;
                }

                #region 下一校准点的输出

                // The next row's point is output before anything else changes. If the output
                // fails, the step is abandoned and the current row stays active. The last row has
                // no next output, so confirming it never fails for that reason.
                if (currentCalIndex + 1 < pointsCount)
                {
                    StandarMeasureValue = CalPoints[currentCalIndex + 1];
                    if (!ChannelManager.Entity.StartOutput(0, StandarMeasureValue))
                    {
                        PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_SetTargetFailedMessage".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        StandarMeasureValue = CalPoints[currentCalIndex];
                        refreshProcessValue = true;
                        return;
                    }
                }
                #endregion

                //将当前的标准值设置为白底黑字
                TableCell cell = tbProcess[currentCalIndex][0];
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);

                cell = tbProcess[currentCalIndex][1];
                cell.OnTableCellClick -= targetCell_OnTableCellClick;
                cell.Image = null;
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);

                cell = tbProcess[currentCalIndex][2];
                cell.OnTableCellClick -= measureCell_OnTableCellClick;
                cell.Image = null;
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);

                currentCalIndex++;
                if (currentCalIndex >= pointsCount)
                {
                    // Save is offered once on reaching the end. If it is declined, a later right
                    // tap saves through the branch above.
                    if (DialogResult.OK == PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_Msg_AskToSave".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                    {
                        Save();
                    }
                    btnright.Image = ImagesManager.BottomWhiteButton.Save;
                }
                else
                {
                    //高亮当前行的第一列
                    TableCell currCell = tbProcess[currentCalIndex][0];
                    tbProcess.SetCellText(currCell, currCell.Text, currCell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);

                    //将第二列设置为编辑标志，点击有效
                    currCell = tbProcess[currentCalIndex][1];
                    currCell.Image = ImagesManager.General.EditSmall;
                    tbProcess.SetCellText(currCell, currCell.Text, currCell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                    currCell.OnTableCellClick += targetCell_OnTableCellClick;

                    //将第三列设置为编辑表示。点击有效
                    TableCell cell2 = tbProcess[currentCalIndex][2];
                    cell2.Image = ImagesManager.General.EditSmall;
                    tbProcess.SetCellText(cell2, cell2.Text, cell2.Font, ThemesManager.Theme.HighlightTextClr, TableCell.ActiveBackColor, true);
                    cell2.OnTableCellClick += measureCell_OnTableCellClick;
                }
                refreshProcessValue = true;
            }
        }

        #endregion
        #region----------温度----------

        /// <summary>
        /// 温度校准的校准页面中，左下角按钮的事件
        /// 这个只是更新一下校准的状态
        /// </summary>
        private void TM_btnPrevious()
        {
            // Same stepping as EM_btnPrevious, for the temperature reading event.
            refreshProcessValue = false;

            if (currentCalIndex == 0)
            {
                Module.Temperature.Temperature.Entity.OnMChannelProcessValueChanged -= Entity_OnMChannelProcessValueChanged;
                State = CalibrationState.Ready;
            }
            else
            {
                // Past the last row the reading handler was detached, so it is reattached with a
                // single subscription before stepping back.
                if (currentCalIndex == pointsCount)
                {
                    btnright.Image = ImagesManager.BottomWhiteButton.NextStep;
                    Module.Temperature.Temperature.Entity.OnMChannelProcessValueChanged -= Entity_OnMChannelProcessValueChanged;
                    Module.Temperature.Temperature.Entity.OnMChannelProcessValueChanged += Entity_OnMChannelProcessValueChanged;
                }
                else
                {
                    tbProcess.SetCellText(currentCalIndex, 2, "");
                    for (int i = 0; i < 3; i++)
                    {
                        TableCell cell = tbProcess[currentCalIndex][i];
                        tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                    }
                }
                currentCalIndex--;

                tbProcess[currentCalIndex][1].Image = ImagesManager.General.EditSmall;

                for (int i = 0; i < 3; i++)
                {
                    TableCell cell = tbProcess[currentCalIndex][i];
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                }

                tbProcess[currentCalIndex][1].OnTableCellClick -= Measure_OnTableCellClick;
                tbProcess[currentCalIndex][1].OnTableCellClick += Measure_OnTableCellClick;
                refreshProcessValue = true;
            }
        }

        /// <summary>
        /// 温度校准的校准页面中，右下角按钮的数据更新
        /// </summary>
        private void TM_btnStartNext()
        {
            // Same flow as EM_btnStartNext, but the actual value is the last temperature reading.
            if (state == CalibrationState.Ready)
            {
                State = CalibrationState.Calibrating;
            }
            else
            {
                //先让当前读取的数值停止改变
                refreshProcessValue = false;

                //如果是最后一次的校准点
                if (currentCalIndex >= pointsCount)
                {
                    Save();
                    return;
                }

                //给实际值赋值
                double actualValue = TMValue;
                // TMValue holds the last reading shown; it can date from an earlier row if no
                // reading has arrived since.
                newCalData.ActualsPoints[currentCalIndex] = NumericConverter.ConvertToFloat(actualValue);

                //将当前行换为白底黑字
                tbProcess.SetCellText(currentCalIndex, 2, TextConverter.Format(actualValue, decimals, false));
                tbProcess[currentCalIndex][0].OnTableCellClick -= Measure_OnTableCell_DefaultStandardClick;
                tbProcess[currentCalIndex][1].OnTableCellClick -= Measure_OnTableCellClick;
                tbProcess[currentCalIndex][1].Image = null;

                for (int i = 0; i < 3; i++)
                {
                    TableCell cell = tbProcess[currentCalIndex][i];
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);

                }
                currentCalIndex++;

                if (currentCalIndex >= pointsCount)
                {
                    if (DialogResult.OK == PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_Msg_AskToSave".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                    {
                        Save();
                    }

                    // Both reading events are detached at the end, so the table is frozen while
                    // the save prompt or Save button is shown.
                    ElectricityM.Entity.OnChannelProcessValueChanged -= EM_Entity_OnChannelProcessValueChanged;
                    Module.Temperature.Temperature.Entity.OnMChannelProcessValueChanged -= Entity_OnMChannelProcessValueChanged;

                    btnright.Image = ImagesManager.BottomWhiteButton.Save;
                }
                else
                {
                    //高亮当前校准点行
                    for (int i = 0; i < 3; i++)
                    {
                        TableCell cell = tbProcess[currentCalIndex][i];
                        tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                    }
                }

                refreshProcessValue = true;
            }
        }

        /// <summary>
        /// 更新温度界面第二列的数值
        /// </summary>
        /// <param name="entity"></param>
        private void Entity_OnMChannelProcessValueChanged(Module.Temperature.Temperature entity)
        {
            // Marshals to the UI thread and, while the gate is open, shows the rounded raw reading
            // of the temperature module's current measuring channel.
            UIHelper.UIThread(this, () =>
            {
                if (refreshProcessValue)
                {
                    TableCell cell = tbProcess[currentCalIndex, 2];
                    TMValue = (float)Math.Round(entity.CurrentMChannel.SensorRawVar.Value, decimals);
                    // Colors the reading with the same rule as the EM handler, but NaN or infinite
                    // readings are formatted directly instead of being replaced by the
                    // placeholder.
                    bool isExceed = IsExceed(TMValue, newCalData.CalibrationPoints[currentCalIndex]);

                    tbProcess.SetCellText(cell, TextConverter.Format(TMValue, decimals), isExceed ? ThemesManager.Theme.AlarmTextClr : TableCell.ActiveForeColor);
                }
            });
        }
        #endregion
        #region----------温度----------
        /// <summary>
        /// 温度源校准页面中，左下角按钮的点击事件
        /// </summary>
        private void TS_btnPrevious()
        {
            // Same stepping as ES_btnPrevious, but the target comes from newCalData's reference
            // array. targetCell_OnTableCellClick keeps that array equal to CalPoints for the row.
            refreshProcessValue = false;

            if (currentCalIndex == 0)
            {
                State = CalibrationState.Ready;
            }
            else
            {
                StandarMeasureValue = newCalData.CalibrationPoints[currentCalIndex - 1];
                if (!ChannelManager.Entity.StartOutput(0, StandarMeasureValue))
                {
                    PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_SetTargetFailedMessage".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    StandarMeasureValue = CalPoints[currentCalIndex];

                    refreshProcessValue = true;
                    return;
                }

                TableCell cell;
                if (currentCalIndex == pointsCount)
                {
                    btnright.Image = ImagesManager.BottomWhiteButton.NextStep;
                }
                else
                {
                    cell = tbProcess[currentCalIndex][0];
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);

                    cell = tbProcess[currentCalIndex][1];
                    cell.OnTableCellClick -= targetCell_OnTableCellClick;
                    cell.Image = null;
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);

                    cell = tbProcess[currentCalIndex][2];
                    cell.OnTableCellClick -= measureCell_OnTableCellClick;
                    cell.Image = null;
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                }
                currentCalIndex--;


                cell = tbProcess[currentCalIndex][0];
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);

                cell = tbProcess[currentCalIndex][1];
                cell.Image = ImagesManager.General.EditSmall;
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                cell.OnTableCellClick += targetCell_OnTableCellClick;

                TableCell cell2 = tbProcess[currentCalIndex][2];
                cell2.Image = ImagesManager.General.EditSmall;
                tbProcess.SetCellText(cell2, cell2.Text, cell2.Font, ThemesManager.Theme.HighlightTextClr, TableCell.ActiveBackColor, true);
                cell2.OnTableCellClick += measureCell_OnTableCellClick;
            }
        }

        /// <summary>
        /// 温度校准的校准页面中，右下角按钮的点击事件
        /// </summary>
        private void TS_btnStartNext()
        {
            // Same start and step flow as ES_btnStartNext, driving the temperature source output
            // on channel 0.
            if (state == CalibrationState.Ready)
            {
                currentCalIndex = 0;

                pointsCount = CaliItemInfo.DefaultCalPoints.Length;
                CalPoints = CaliItemInfo.DefaultCalPoints.ToList();
                newCalData = new CalibrationData(CalItemId, (byte)(Role == CalibrationRole.Manufacturer ? DataType.Check : DataType.Calibration), (byte)pointsCount, CalPoints.ToArray(), CalPoints.ToArray(), System.DateTime.Now);

                StandarMeasureValue = CalPoints[0];

                if (!ChannelManager.Entity.StartOutput(0, StandarMeasureValue))
                {
                    PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_SetTargetFailedMessage".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                State = CalibrationState.Calibrating;
            }
            else
            {
                refreshProcessValue = false;

                if (currentCalIndex >= pointsCount)
                {
                    Save();
                    return;
                }

                #region 下一校准点的输出

                // The next row's point is output before the current row is retired, so a failed
                // output leaves the run where it was.
                if (currentCalIndex + 1 < pointsCount)
                {
                    StandarMeasureValue = CalPoints[currentCalIndex + 1];
                    if (!ChannelManager.Entity.StartOutput(0, StandarMeasureValue))
                    {
                        PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_SetTargetFailedMessage".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        StandarMeasureValue = CalPoints[currentCalIndex];
                        refreshProcessValue = true;
                        return;
                    }
                }
                #endregion

                //将当前的标准值设置为白底黑字
                TableCell cell = tbProcess[currentCalIndex][0];
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);

                cell = tbProcess[currentCalIndex][1];
                cell.OnTableCellClick -= targetCell_OnTableCellClick;
                cell.Image = null;
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);

                cell = tbProcess[currentCalIndex][2];
                cell.Image = null;
                cell.OnTableCellClick -= measureCell_OnTableCellClick;
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);

                currentCalIndex++;
                if (currentCalIndex >= pointsCount)
                {
                    if (DialogResult.OK == PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_Msg_AskToSave".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                    {
                        Save();
                    }
                    btnright.Image = ImagesManager.BottomWhiteButton.Save;
                }
                else
                {
                    TableCell currCell = tbProcess[currentCalIndex][0];
                    tbProcess.SetCellText(currCell, currCell.Text, currCell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);

                    currCell = tbProcess[currentCalIndex][1];
                    currCell.Image = ImagesManager.General.EditSmall;
                    tbProcess.SetCellText(currCell, currCell.Text, currCell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                    currCell.OnTableCellClick += targetCell_OnTableCellClick;

                    TableCell cell2 = tbProcess[currentCalIndex][2];
                    cell2.Image = ImagesManager.General.EditSmall;
                    tbProcess.SetCellText(cell2, cell2.Text, cell2.Font, ThemesManager.Theme.HighlightTextClr, TableCell.ActiveBackColor, true);
                    cell2.OnTableCellClick += measureCell_OnTableCellClick;
                }
                refreshProcessValue = true;
            }
        }

        #endregion
        #region----------ADConvert----------
        /// <summary>
        /// ADConvert校准页面中，左下角按钮的事件
        /// </summary>
        private void ACM_btnPrevious()
        {
            // Same stepping as EM_btnPrevious for the AD current event. The revisited row also
            // gets the calibration point editor on column 0, and no edit icon is set.
            refreshProcessValue = false;

            if (currentCalIndex == 0)
            {
                ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
                State = CalibrationState.Ready;
            }
            else
            {
                if (currentCalIndex == pointsCount)
                {
                    btnright.Image = ImagesManager.BottomWhiteButton.NextStep;
                    ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
                    ADCurrent.Entity.CurrentChannel.OnProcessValueChanged += CurrentChannel_OnProcessValueChanged;
                }
                else
                {
                    tbProcess.SetCellText(currentCalIndex, 2, "");
                    for (int i = 0; i < 3; i++)
                    {
                        TableCell cell = tbProcess[currentCalIndex][i];
                        tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                    }
                }
                currentCalIndex--;

                for (int i = 0; i < 3; i++)
                {
                    TableCell cell = tbProcess[currentCalIndex][i];
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                }

                // Each editor is removed before it is added, so stepping back repeatedly keeps one
                // handler per cell.
                tbProcess[currentCalIndex][0].OnTableCellClick -= Measure_OnTableCell_DefaultStandardClick;
                tbProcess[currentCalIndex][0].OnTableCellClick += Measure_OnTableCell_DefaultStandardClick;
                tbProcess[currentCalIndex][1].OnTableCellClick -= Measure_OnTableCellClick;
                tbProcess[currentCalIndex][1].OnTableCellClick += Measure_OnTableCellClick;

                refreshProcessValue = true;
            }
        }

        /// <summary>
        /// ADConvert校准页面中，右下角按钮的事件
        /// </summary>
        private void ACM_btnStartNext()
        {
            // Same start and confirm flow as EM_btnStartNext, using ACMValue as the row's actual
            // value.
            if (state == CalibrationState.Ready)
            {
                State = CalibrationState.Calibrating;
            }
            else
            {
                refreshProcessValue = false;
                if (currentCalIndex >= pointsCount)
                {
                    Save();
                    return;
                }

                double actualValue = ACMValue;
                newCalData.ActualsPoints[currentCalIndex] = NumericConverter.ConvertToFloat(actualValue);
                tbProcess.SetCellText(currentCalIndex, 2, TextConverter.Format(actualValue, decimals, false));

                tbProcess[currentCalIndex][0].OnTableCellClick -= Measure_OnTableCell_DefaultStandardClick;
                tbProcess[currentCalIndex][1].OnTableCellClick -= Measure_OnTableCellClick;

                for (int i = 0; i < 3; i++)
                {
                    TableCell cell = tbProcess[currentCalIndex][i];
                    tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);
                }
                currentCalIndex++;

                if (currentCalIndex >= pointsCount)
                {
                    if (DialogResult.OK == PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_Msg_AskToSave".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                    {
                        Save();
                    }
                    // Only the AD current event is detached here. Save later removes the EM and
                    // temperature ones, and OnClosing removes this one again.
                    ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
                    btnright.Image = ImagesManager.BottomWhiteButton.Save;
                }
                else
                {
                    for (int i = 0; i < 3; i++)
                    {
                        TableCell cell = tbProcess[currentCalIndex][i];
                        tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                    }
                }
                refreshProcessValue = true;
            }
        }

        /// <summary>
        /// ADConvert校准界面中,修改第二列值的方法
        /// </summary>
        /// <param name="sender"></param>
        private void CurrentChannel_OnProcessValueChanged(IChannel sender)
        {
            // Reads the DC raw value from the module's current channel, not from sender, and
            // rounds it to the display decimals. Unlike the other handlers, it never applies the
            // alarm color.
            UIHelper.UIThread(this, () =>
            {
                if (refreshProcessValue)
                {
                    TableCell cell = tbProcess[currentCalIndex, 2];
                    ACMValue = (float)Math.Round(ADCurrent.Entity.CurrentChannel.DCVar_Raw.Value, decimals);
                    tbProcess.SetCellText(cell, TextConverter.Format(ACMValue, decimals), ThemesManager.Theme.HighlightTextClr);
                }
            });
        }

        #endregion
        #endregion
        #region   ----------获取历史数据----------

        /// <summary>
        /// 获得历史数据
        /// </summary>
        private void GetHistroyData()
        {
            // Chooses the module command from the item's function type, not from ModuleType. An
            // unlisted type leaves historyCal as it was, so Ready may show an earlier record.
            switch (CalItem)
            {
                case FunctionType.ElectricRValue:
                case FunctionType.ElectricUValue:
                case FunctionType.ElectricIValue:
                case FunctionType.ElectricMValue:
                    ElectricityM.Commands.GetCalibrationData(Role, CalItemId, out historyCal);
                    break;
                case FunctionType.ElectricRated:
                case FunctionType.ElectricUPValue:
                case FunctionType.ElectricUNValue:
                case FunctionType.ElectricIPValue:
                case FunctionType.ElectricINValue:
                case FunctionType.ElectricTriggerValue:
                    ElectricityS.Commands.GetCalibrationData(Role, CalItemId, out historyCal);
                    break;
                case FunctionType.TemperatureValue:
                case FunctionType.TemperatureRaw:
                case FunctionType.TemperatureSourceValue:
                case FunctionType.TemperatureSourceRaw:
                    Temperature.Commands.GetCalibrationData(Role, CalItemId, out historyCal);
                    break;
                case FunctionType.ACMoudleValue:
                    // AD current items read the DC record with an int item id.
                    ADCurrent.Commands.GetCalibrationDataDC(Role, (int)CalItemId, out historyCal);
                    break;
            }

        }

        /// <summary>
        /// 初始化最大误差
        /// </summary>
        private void InitMaxError()
        {
            // Thresholds are in the item's own unit. TemperatureValue 7.5 lets a reading of 107
            // against a reference of 100 pass and flags 108. Types not listed keep 0, so any
            // difference alarms.
            switch (CalItem)
            {
                case FunctionType.ElectricUValue:
                    _maxError = 3;
                    break;
                case FunctionType.ElectricIValue:
                    _maxError = 30;
                    break;
                case FunctionType.ElectricRValue:
                    _maxError = 3;
                    break;
                case FunctionType.ElectricMValue:
                    _maxError = 5000;
                    break;
                case FunctionType.TemperatureValue:  //校准模式下最大误差
                    _maxError = 7.5f;     
                    break;
                case FunctionType.TemperatureRaw:
                    _maxError = 400;
                    break;
            }
        }

        #endregion

        #region ----------校准质保存方法----------

        /// <summary>
        /// 保存校准结果
        /// </summary>
        private void Save()
        {
            // The record is stamped with the save time, not the time the run started.
            newCalData.CalibrationDate = DateTime.Now;

            bool result = false;
            if (ModuleType == ModuleType.ElectricM)
            {
                // Follow-up steps run only after the module accepts the data. ElectricM and
                // ACMoudle then call Zero(true) before the record is written.
                result = ElectricityM.Commands.SetCalibrationData(Role, newCalData);
                if (result)
                {
                    ElectricityM.Commands.Zero(true);
                    CalibrationRecordManager.SaveElectricMCaliRecord(Role, CaliItemInfo, newCalData);
                }
            }
            else if (ModuleType == ModuleType.ElectricS)
            {
                result = ElectricityS.Commands.SetCalibrationData(Role, newCalData);
                if (result)
                    CalibrationRecordManager.SaveElectricSCaliRecord(Role, CaliItemInfo, newCalData);
            }
            else if (ModuleType == ModuleType.Temperature)
            {
                result = Temperature.Commands.SetCalibrationData(Role, newCalData);
                if (result)
                {
                    // Source temperature items are only recorded. Measuring items first cancel the
                    // channel's zero, ignoring any exception from that, and are then recorded.
                    if (isSource)
                        CalibrationRecordManager.SaveTempetureSCaliRecord(Role, CaliItemInfo, newCalData);
                    else
                    {
                        try
                        {
                            if (CaliItemInfo.Channel != null)
                                CaliItemInfo.Channel.CancelZero();
                        }
                        catch
                        { }
                        CalibrationRecordManager.SaveTempetureMCaliRecord(Role, CaliItemInfo, newCalData);
                    }
                }
            }
            else if (ModuleType == ModuleType.ACMoudle)
            {
                result = ADCurrent.Commands.SetCalibrationDataDC(Role, newCalData);
                if (result)
                {
                    ADCurrent.Commands.Zero(true);
                    CalibrationRecordManager.SaveDCCaliRecord(Role, CaliItemInfo, newCalData);
                }
            }

            // On success the remaining reading handlers are detached and DialogResult OK closes
            // the dialog. On failure the form stays at the Save step, so another right tap tries
            // again.
            if (result)
            {
                ElectricityM.Entity.OnChannelProcessValueChanged -= EM_Entity_OnChannelProcessValueChanged;
                Module.Temperature.Temperature.Entity.OnMChannelProcessValueChanged -= Entity_OnMChannelProcessValueChanged;
                DialogResult = DialogResult.OK;
            }
            else
            {
                PopupForms.GlobalPopupManager.ShowMessagePopup("Calibration_Msg_SaveFailed".GetString(), "Services_Calibration".GetString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Standard designer disposal of the component container.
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
        /// Creates only the title bar and the borderless 480x800 form; the tables, label and
        /// buttons come from CalibrationProcessControls.Add in the constructor.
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
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.LanguageAndHome;
            this.titleBar.TabIndex = 0;
            // 
            // ucForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "EMCalibrationForm";
            this.Text = "EMCalibrationForm";
            this.ResumeLayout(false);

        }
    }
}
