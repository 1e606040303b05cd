/*
 * Runs a two-dimensional AC correction for the AC current module over a grid of voltage rows and
 * frequency columns. In Ready it shows the stored readings from ADCurrent.Commands in tbResult,
 * and the left button swaps in tbResultCoe. The right button loads the AC channel, takes the point
 * lists from PointsCountEditForm and moves to Calibrating. In that state tbProcess gets two table
 * rows per voltage point, and live readings from the channel event fill the highlighted pair of
 * cells. Each right tap stores the latest reading at the linear index row * ColCount + col of
 * newCalData, and once every point is taken Save writes the data to the module and closes the
 * form.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using VALBERA.Core;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.OS;

namespace VALBERA.UI.Setup.Calibration
{
    public class ACCorrectProcessForm : ucForm
    {
        #region 变量
        /// <summary>
        /// Sent with CalItemId on every module command; it also picks the byte passed when the new
        /// calibration data is built.
        /// </summary>
        private CalibrationRole Role { get; set; }
        private const string nanStr = "----";

        /// <summary>
        /// Identifies the calibration item whose stored data is read in Ready and written by Save.
        /// </summary>
        private byte CalItemId;
        // 定义表列数（目标个数）
        private int ColCount = 0;
        // 定义表行数（输入源个数）
        private int RowCount = 0;
        // 定义小数点位数
        private int decimals;

        // 定义目标点数组(行)
        private float[] CalVPoints;
        // 定义目标点数组(列)
        private float[] CalFPoints;

        /// <summary>
        /// Latest live readings cached by CurrentChannel_OnProcessValueChanged; btnright_Tapped
        /// records these cached values, not a fresh read, into the current point.
        /// </summary>
        private double Frequency = 0d;
        private double Voltage = 0d;

        /// <summary>
        /// Gates the live update: while false, channel events change neither the cached readings
        /// nor the table.
        /// </summary>
        private bool refreshProcessValue;
        
        // 定义数据集
        private CalibrationDataFor2D historyCal;
        /// <summary>
        /// 当使用旧版本的时候，
        /// 校准保持私有协议不变，
        /// historyCal表示可以看到的修正系数，
        /// historyCalForCoe表示在代码内部使用的修正系数，
        /// </summary>
        private CalibrationDataFor2D historyCalForCoe;
        /// <summary>
        /// Built fresh each time Calibrating starts; its actual-point arrays are filled row-major,
        /// one slot per grid point.
        /// </summary>
        private CalibrationDataFor2D newCalData;

        // 定义校准表当前行列号
        private int currentCalIndex_Row;
        /// <summary>
        /// Together with currentCalIndex_Row this marks the active point; when row * ColCount + col
        /// equals ColCount * RowCount, every point has been taken.
        /// </summary>
        private int currentCalIndex_Col;
        /// <summary>
        /// Backing value of State; the property has no getter, so the handlers read this field.
        /// </summary>
        private CalibrationState state;
        /// <summary>
        /// Minimum column width in pixels, also used as the step for horizontal scrolling.
        /// </summary>
        private int cellWidth;
        private CalibrationState State
        {
            set
            {
                // Assigned before the switch so the handlers see the new state while the setup
                // below runs.
                state = value;
                switch (value)
                {
                    case CalibrationState.Ready:
                        InterceptHomeKey = false;
                        btnleft.Image = VALBERA.Resources.ImagesManager.File.Picture;
                        btnright.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Run;
                        btnleft.Visible = true;
                        tbProcess.Visible = false;
                        tbResult.Visible = true;
                        // If the read yields null, the counts and point arrays keep their current
                        // values, which are zero and null on the first Ready, so FilltbResult
                        // draws only the label column.
                        ADCurrent.Commands.GetCalibrationCorrectDataAC(Role, CalItemId, out historyCal);
                        if (historyCal != null)
                        {
                            ColCount = historyCal.PointCountFrequency;
                            RowCount = historyCal.PointCountVoltage;
                            CalVPoints = historyCal.CalibrationPointsVoltage;
                            CalFPoints = historyCal.CalibrationPointsFrequency;
                            lblTime.Text = historyCal.CalibrationDate.ToString(SelreFen.Application.Core.DateTimeEx.FinalDateFormat);
                        }
                        else
                        {
                            lblTime.Text = SelreFen.Application.Core.DateTimeEx.FinalDateFormat;
                        }
                        FilltbResult();
                        break;
                    case CalibrationState.Calibrating:
                        // Stays set while a calibration runs; HomeButton_Tapped clears it again
                        // before passing on the home tap.
                        InterceptHomeKey = true;
                        tbResult.Visible = false;
                        tbResultCoe.Visible = false;
                        lblTime.Visible = false;
                        btnleft.Visible = true;
                        tbProcess.Visible = true;

                        btnleft.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.PrevStep;
                        btnright.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.NextStep;

                        this.currentCalIndex_Row = 0;
                        this.currentCalIndex_Col = 0;

                        // Must run before the cells below are indexed, because it builds tbProcess
                        // and sets ColCount and RowCount from the chosen point lists.
                        InittbProcessAndNewData();

                        // Removing first keeps a single subscription if Calibrating is entered
                        // more than once; OnClosing removes it again.
                        ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
                        ADCurrent.Entity.CurrentChannel.OnProcessValueChanged += CurrentChannel_OnProcessValueChanged;

                        // Point (0,0) is highlighted: table row row*2 holds the voltage reading
                        // and row*2+1 the frequency reading, and column col+1 skips the merged
                        // voltage-label column.
                        var cell = tbProcess[currentCalIndex_Row * 2][currentCalIndex_Col + 1];
                        tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor
                            , TableCell.ActiveBackColor);
                        cell = tbProcess[currentCalIndex_Row * 2 + 1][currentCalIndex_Col + 1];
                        tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor
                            , TableCell.ActiveBackColor);

                        // Turned on last so no reading is written before the table exists.
                        refreshProcessValue = true;

                        break;
                    case CalibrationState.Complete:
                        break;
                }
            }
        }
                
        #endregion

        protected override void OnClosing(CancelEventArgs e)
        {
            // Stops channel events from reaching this form after it closes.
            ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
            base.OnClosing(e);
        }

        #region 主 窗口
        /// <summary>
        /// The AC2 correction of the AC/DC module: the grid of points the user chooses. Ready
        /// shows the stored readings, or with the left button the coefficients table.
        /// </summary>
        public ACCorrectProcessForm(CalibrationRole role, byte calItemId)
        {
            // CalibrationProcessControls.Add creates the shared layout, hands back the label,
            // tables and buttons, and wires the four tap handlers.
            InitializeComponent();
            CalibrationProcessControls.Add(this, titleBar, out lblTime, out tbResult, out tbProcess, out btnleft, out btnright,
                btnleft_Tapped, btnright_Tapped, HomeButton_Tapped, LeftButton_Tapped);
            // The coefficients table takes the exact bounds of tbResult so the two overlay each
            // other and btnleft_Tapped only swaps their visibility.
            tbResultCoe = new ucTable();
            tbResultCoe.Bounds = tbResult.Bounds;
            tbResultCoe.Visible = false;
            Controls.Add(tbResultCoe);
            Role = role;
            CalItemId = calItemId;
            decimals = 4;
            cellWidth = 90;
            // Set last, since the Ready branch uses Role, CalItemId and the controls created
            // above.
            State = CalibrationState.Ready;
        }

        private void HomeButton_Tapped(object sender, EventArgs e)
        {
            // Outside Ready the collected points would be lost, so the user must confirm; Cancel
            // leaves everything as it is.
            if (state != CalibrationState.Ready)
            {
                // 终止校准
                var dialogResult = GlobalPopupManager.ShowMessagePopup
                    (StringsManager.GetString("Calibration_Msg_AskToAbort"), StringsManager.GetString("Services_Calibration")
                    , MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (System.Windows.Forms.DialogResult.Cancel == dialogResult)
                {
                    return;
                }
            }

            // Releases the home-key interception set for Calibrating so the title bar's own home
            // handler can act.
            this.InterceptHomeKey = false;
            this.titleBar.btnHome_Tapped(sender, e);
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            if (state != CalibrationState.Ready)
            {
                // 终止校准
                var dialogResult = GlobalPopupManager.ShowMessagePopup
                    (StringsManager.GetString("Calibration_Msg_AskToAbort"), StringsManager.GetString("Services_Calibration")
                    , MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (System.Windows.Forms.DialogResult.Cancel == dialogResult)
                {
                    return;
                }
            }
            // Closing with Cancel skips Save, so nothing collected is sent to the module.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void btnleft_Tapped(object sender, EventArgs e)
        {
            // In Ready the left button only flips between the readings table and the coefficients
            // table.
            if (state == CalibrationState.Ready)
            {
                tbResultCoe.Visible = !tbResultCoe.Visible;
                tbResult.Visible = !tbResult.Visible;
                return;
            }
            // At the first point there is nowhere to go back to.
            if (currentCalIndex_Row * ColCount + currentCalIndex_Col == 0)
            {
                return;
            }
            // An index equal to the cell count means the highlight is past the last point, so
            // there is no cell to clear and only the right button's image goes from Save back to
            // NextStep; for example ColCount 3 and RowCount 2 give index 6.
            if (currentCalIndex_Row * ColCount + currentCalIndex_Col == ColCount * RowCount)
            {
                btnright.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.NextStep;
            }
            else
            {
                // Otherwise the point being left loses its text and highlight, since it has not
                // been recorded.
                var cell = tbProcess[currentCalIndex_Row * 2][currentCalIndex_Col + 1];
                tbProcess.SetCellText(cell, "", cell.Font, TableCell.DefaultForeColor
                    , TableCell.DefaultBackColor);
                cell = tbProcess[currentCalIndex_Row * 2 + 1][currentCalIndex_Col + 1];
                tbProcess.SetCellText(cell, "", cell.Font, TableCell.DefaultForeColor
                    , TableCell.DefaultBackColor);
            }
            // Steps back one point, wrapping to the last column of the row above; with ColCount 3,
            // (1,0) becomes (0,2).
            --currentCalIndex_Col;
            if (currentCalIndex_Col < 0)
            {
                --currentCalIndex_Row;
                currentCalIndex_Col = ColCount - 1;
            }
            {
                // The recorded text is kept and only the highlight returns; with refresh turned on
                // below, the next live update overwrites it.
                var cell = tbProcess[currentCalIndex_Row * 2][currentCalIndex_Col + 1];
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor
                    , TableCell.ActiveBackColor);
                cell = tbProcess[currentCalIndex_Row * 2 + 1][currentCalIndex_Col + 1];
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor
                    , TableCell.ActiveBackColor);
            }
            SetScrollPos_tbProcess();
            refreshProcessValue = true;
        }

        private void btnright_Tapped(object sender, EventArgs e)
        {
            if (state == CalibrationState.Ready)
            {
                // The channel must provide both voltage and frequency process values, because the
                // live update reads ACVar and HzVar.
                var config = new ACMConfig() { PVSetting = ACMPV.V_AND_HZ, ACMtype = ACMType.PT };
                if (!ChannelManager.Entity.LoadChannel(VALBERA.Module.Base.FunctionType.ACCurrent, config))
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                using (PointsCountEditForm pointsCountEditForm = new PointsCountEditForm())
                {
                    if (pointsCountEditForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // Both point lists are narrowed to float to match the calibration data
                        // arrays; closing the dialog any other way keeps the form in Ready.
                        this.CalVPoints = pointsCountEditForm.V.Select(x => (float)x).ToArray();
                        this.CalFPoints = pointsCountEditForm.F.Select(x => (float)x).ToArray();
                        State = CalibrationState.Calibrating;
                    }
                }
                return;
            }
            // Live refresh is paused while the highlight moves and turned back on at the end,
            // unless every point is recorded. After a save it stays off.
            refreshProcessValue = false;
            // Reached only after the last point, when the button shows Save: a tap then saves
            // without asking.
            if (currentCalIndex_Row * ColCount + currentCalIndex_Col >= ColCount * RowCount)
            {
                Save();
                return;
            }
            // Stores the cached live reading at the row-major index; with ColCount 3, point (1,2)
            // goes to slot 5.
            newCalData.ActualPointsVoltage[currentCalIndex_Row * ColCount + currentCalIndex_Col] = (float)Voltage;
            newCalData.ActualPointsFrequency[currentCalIndex_Row * ColCount + currentCalIndex_Col] = (float)Frequency;
            {
                var cell = tbProcess[currentCalIndex_Row * 2][currentCalIndex_Col + 1];
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor
                    , TableCell.DefaultBackColor);
                cell = tbProcess[currentCalIndex_Row * 2 + 1][currentCalIndex_Col + 1];
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.DefaultForeColor
                    , TableCell.DefaultBackColor);
            }
            // Advances one point, wrapping to column 0 of the next row; after the last point the
            // row equals RowCount.
            ++currentCalIndex_Col;
            if (currentCalIndex_Col >= ColCount)
            {
                ++currentCalIndex_Row;
                currentCalIndex_Col = 0;
            }
            // Example: ColCount 3 and RowCount 2 give 6 points; recording (1,2) moves to (2,0),
            // index 6, so the save question appears.
            if (currentCalIndex_Row * ColCount + currentCalIndex_Col >= ColCount * RowCount)
            {
                // 校准完成，保存并退出
                var result = GlobalPopupManager.ShowMessagePopup
                (StringsManager.GetString("Calibration_Msg_AskToSave"), StringsManager.GetString("Services_Calibration")
                , MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (DialogResult.OK == result)
                {
                    Save();
                }
                // Set even if saving was declined or failed, so the next right tap saves directly;
                // btnleft_Tapped can still step back.
                btnright.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Save;
            }
            else
            {
                // The next point gets the highlight and, through refreshProcessValue below, the
                // live readings.
                var cell = tbProcess[currentCalIndex_Row * 2][currentCalIndex_Col + 1];
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor
                    , TableCell.ActiveBackColor);
                cell = tbProcess[currentCalIndex_Row * 2 + 1][currentCalIndex_Col + 1];
                tbProcess.SetCellText(cell, cell.Text, cell.Font, TableCell.ActiveForeColor
                    , TableCell.ActiveBackColor);
            }
            SetScrollPos_tbProcess();
            refreshProcessValue = currentCalIndex_Row * ColCount + currentCalIndex_Col < ColCount * RowCount;
        }

        private void FilltbResult()
        {
            #region 初始化表
            tbResult.Clear();

            tbResult.Visible = true;

            // One label column plus ColCount columns share 470 px, but no column goes below
            // cellWidth: ColCount 3 gives 117, while ColCount 5 gives 78 and so falls back to 90.
            int width = (480 - 10) / (ColCount + 1) > cellWidth ? (480 - 10) / (ColCount + 1) : cellWidth;
            tbResult.AddColumn("", width);
            for (int i = 0; i < ColCount; i++)
            {
                tbResult.AddColumn(CalFPoints[i].ToString() + " Hz", width);
            }
            for (int i = 0; i < RowCount; i++)
            {
                tbResult.AddRow(100, new string[] { CalVPoints[i].ToString() + " V" });
            }
            // Readings are shown only when both actual-point arrays exist; otherwise the table
            // keeps just the point labels.
            if (historyCal != null && historyCal.ActualPointsFrequency != null
                && historyCal.ActualPointsVoltage != null)
            {
                // index runs row-major across the grid, in the order btnright_Tapped stores
                // readings, so cell (i, j) shows slot i * ColCount + j - 1.
                int index = 0;
                for (int i = 0; i < RowCount; i++)
                {
                    for (int j = 1; j - 1 < ColCount; j++)
                    {
                        var strInputValue = string.Format("{0} V\r\n{1} Hz",
                            TextFormat.Format(historyCal.ActualPointsVoltage[index], 6, this.decimals),
                            TextFormat.Format(historyCal.ActualPointsFrequency[index], 6, this.decimals));
                        tbResult.SetCellText(i, j, strInputValue);
                        index++;
                    }
                }
            }
            #endregion
            // Row labels for the coefficients table, one letter per voltage row.
            var abc = new string[] { "A", "B", "C", "D", "E" };

            #region 初始化表
            tbResultCoe.Clear();
            // With no coefficient data the table is left empty after Clear.
            if (historyCalForCoe != null)
            {
                int width2 = (480 - 60) / historyCalForCoe.PointCountFrequency > cellWidth
                    ? (480 - 10) / historyCalForCoe.PointCountFrequency : cellWidth;
                tbResultCoe.AddColumn("", 70);
                for (int i = 0; i < historyCalForCoe.PointCountFrequency; i++)
                {
                    tbResultCoe.AddColumn(i.ToString(), width2);
                }
                for (int i = 0; i < historyCalForCoe.PointCountVoltage; i++)
                {
                    tbResultCoe.AddRow(50, new[] { abc[i] });
                }
                if (historyCalForCoe.ParamPoints != null)
                {
                    int index = 0;
                    for (int i = 0; i < historyCalForCoe.PointCountVoltage; i++)
                    {
                        for (int j = 1; j - 1 < historyCalForCoe.PointCountFrequency; j++)
                        {
                            // Cells past the end of ParamPoints stay blank instead of throwing.
                            if (index >= historyCalForCoe.ParamPoints.Length)
                            {
                                continue;
                            }
                            var strInputValue = DoubleNumConverter.Format(
                                historyCalForCoe.ParamPoints[index], this.decimals);
                            tbResultCoe.SetCellText(i, j, strInputValue);
                            index++;
                        }
                    }
                }
            }
            #endregion
        }

        private void InittbProcessAndNewData()
        {
            // The counts come from the arrays just chosen, not from the stored data shown in
            // Ready.
            ColCount = CalFPoints.Length;
            RowCount = CalVPoints.Length;
            // The actual-point arrays start at zero, one slot per grid point; the byte after
            // CalItemId depends only on Role.
            newCalData = new CalibrationDataFor2D(CalItemId, (byte)(this.Role == CalibrationRole.Micom ? 85 : 70), (byte)RowCount, (byte)ColCount
                , CalVPoints, CalFPoints, new float[ColCount * RowCount], new float[ColCount * RowCount], DateTime.Now);

            // 新建校准表格
            this.tbProcess.Clear();

            // The 370 px left after the 100 px label column is shared among the frequency columns,
            // with cellWidth as the minimum: ColCount 2 gives 185, ColCount 5 gives 90.
            int width = (480 - 110) / ColCount > cellWidth ? (480 - 110) / ColCount : cellWidth;
            tbProcess.AddColumn("", 100);
            for (int i = 0; i < ColCount; i++)
            {
                tbProcess.AddColumn(CalFPoints[i].ToString() + " Hz", width);
            }
            // Two rows per voltage point: the voltage reading above and the frequency reading
            // below.
            for (int i = 0; i < RowCount * 2; i++)
            {
                tbProcess.AddRow(60, new string[0]);
            }
            // i is also incremented inside the loop, so only even rows start a merge; rows 2k and
            // 2k+1 of column 0 become one label for voltage point k.
            for (int i = 0; i < RowCount * 2; i++)
            {
                var cell = tbProcess.MergeCells(i, 0, i + 1, 0);
                cell.Text = CalVPoints[i / 2].ToString() + " V";
                i++;
            }

            #region
            // Every row's column-0 cell gets the handler, so either half of a merged label opens
            // the voltage editor.
            for (int i = 0; i < RowCount * 2; i++)
            {
                var cell = tbProcess[i][0];
                cell.OnTableCellClick += cell_OnCalVTableCellClick;
            }
            // Header columns 1 to ColCount are the frequency labels; column 0 gets no handler.
            for (int i = 1; i - 1 < ColCount; i++)
            {
                var cell = tbProcess.ColumnHead[i];
                cell.OnTableCellClick += cell_OnCalFTableCellClick;
            }
            #endregion
        }

        #endregion

        #region 子 窗口

        void cell_OnCalFTableCellClick(object sender, EventArgs e)
        {
            var cell = sender as TableCell;

            // Header column 0 is the label column, so column n edits frequency point n - 1.
            int col = cell.ColumnNumber - 1;
            using (NewNumericBox inputPanel = new NewNumericBox())
            {
                var cellValue = CalFPoints[col];
                inputPanel.Title = StringsManager.GetString("Calibration_Reference");
                try
                {
                    // The header text carries the " Hz" suffix, so this parse throws and the catch
                    // falls back to the point in CalFPoints.
                    inputPanel.Value = double.Parse(cell.Text);
                }
                catch
                {
                    inputPanel.Value = cellValue;
                }
                inputPanel.TextSelected = true;
                if (DialogResult.OK == inputPanel.ShowDialog())
                {
                    // The entered value goes into newCalData's reference frequencies, and the
                    // header shows it with decimals places.
                    newCalData.CalibrationPointsFrequency[col] = (float)inputPanel.Value;
                    var text = TextFormat.Format(newCalData.CalibrationPointsFrequency[col], this.decimals) + " Hz";
                    tbProcess.SetCellText(cell, text, tbProcess.ForeColor);
                }
            }
        }

        void cell_OnCalVTableCellClick(object sender, EventArgs e)
        {
            var cell = sender as TableCell;

            // Two table rows form one voltage point, so row 3 maps to point 1.
            int row = cell.RowNumber / 2;
            using (NewNumericBox inputPanel = new NewNumericBox())
            {
                var cellValue = CalVPoints[row];
                inputPanel.Title = StringsManager.GetString("Calibration_Reference");
                try
                {
                    // The label carries the " V" suffix, so this parse throws and the catch falls
                    // back to the point in CalVPoints.
                    inputPanel.Value = double.Parse(cell.Text);
                }
                catch
                {
                    inputPanel.Value = cellValue;
                }
                inputPanel.TextSelected = true;
                if (DialogResult.OK == inputPanel.ShowDialog())
                {
                    newCalData.CalibrationPointsVoltage[row] = (float)inputPanel.Value;
                    // Writing to column 0 of the clicked row updates the merged label.
                    tbProcess.SetCellText(cell.RowNumber, 0
                        , TextFormat.Format(newCalData.CalibrationPointsVoltage[row], this.decimals) + " V");
                }
            }
        }

        /// <param name="sender">发送当前实时值改变事件的对象</param>
        private void CurrentChannel_OnProcessValueChanged(IChannel sender)
        {
            // The event may arrive on another thread, so the work is moved onto the form's UI
            // thread.
            UIHelper.UIThread(this, new UIThreadDelegate(() =>
            {
                if (refreshProcessValue)
                {
                    // Cached only while refresh is on; btnright_Tapped turns it off before it
                    // records these values.
                    Frequency = ADCurrent.Entity.CurrentChannel.HzVar.Value;
                    Voltage = ADCurrent.Entity.CurrentChannel.ACVar.Value;
                    var strInputFrequency = string.Format("{0} Hz", TextFormat.Format(Frequency, this.decimals));
                    var strInputVoltage = string.Format("{0} V", TextFormat.Format(Voltage, this.decimals));
                    // Voltage goes to the upper row of the active pair and frequency to the lower.
                    tbProcess.SetCellText(currentCalIndex_Row * 2, currentCalIndex_Col + 1, strInputVoltage
                        , VALBERA.Resources.ThemesManager.Theme.HighlightTextClr);
                    tbProcess.SetCellText(currentCalIndex_Row * 2 + 1, currentCalIndex_Col + 1, strInputFrequency
                        , VALBERA.Resources.ThemesManager.Theme.HighlightTextClr);
                }
            }));
        }

        private void Save()
        {
            // Stamped at save time, replacing the time the data was created.
            newCalData.CalibrationDate = DateTime.Now;

            bool isSuccessful = false;
            // The second write runs only if the first succeeds, and both must succeed for the form
            // to close.
            if (ADCurrent.Commands.SetCalibrationDataACParam(newCalData))
            {
                isSuccessful = ADCurrent.Commands.SetCalibrationCorrectDataAC(newCalData);
            }
            if (isSuccessful)
            {
                // After a successful write the module is zeroed and the record stored, and
                // DialogResult OK then closes the form.
                ADCurrent.Commands.Zero(true);

                CalibrationRecordManager.SaveACCaliRecord(Role, newCalData);

                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                // On failure the form stays in Calibrating at the end, so another right tap
                // retries Save.
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_SaveFailed"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        private void SetScrollPos_tbProcess()
        {
            // One-based, so the offset reaches past the active point rather than stopping at its
            // top.
            int current_row = this.currentCalIndex_Row + 1;
            int current_col = this.currentCalIndex_Col + 1;

            int cell_height = 60;
            int cell_width = cellWidth;
            // Each point spans two 60 px rows plus an 80 px allowance; for point row 4 this gives
            // 5 * 120 + 80 = 680, and a 500 px table scrolls to 180.
            if (current_row * (cell_height * 2) + (cell_height + 20) > tbProcess.Height)
            {
                tbProcess.SetVScrollPos(current_row * (cell_height * 2) - tbProcess.Height + (cell_height + 20));
            }
            else
            {
                tbProcess.SetVScrollPos(0);
            }
            // Horizontal steps use cellWidth even when columns are wider; column 5 gives 6 * 90 +
            // 90 = 630, so a 480 px table scrolls to 150.
            if (current_col * cell_width + cell_width > tbProcess.Width)
            {
                tbProcess.SetHScrollPos(current_col * cell_width - tbProcess.Width + cell_width);
            }
            else
            {
                tbProcess.SetHScrollPos(0);
            }

            this.tbProcess.Invalidate();
        }

        #region Windows 窗体设计器生成的代码

        private ucLabel lblTime;
        private ucTable tbResult;
        private ucTable tbResultCoe;
        private ucTable tbProcess;
        private ucButton btnleft;
        private ucButton btnright;
        private System.ComponentModel.IContainer components;
        private VALBERA.UI.Components.ucTitleBar titleBar;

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
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.SuspendLayout();
            //
            // titleBar
            //
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.CloseOKTextBoxStyle;
            this.titleBar.TabIndex = 0;
            //
            // ACCorrectProcessForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ACCorrectProcessForm";
            this.Text = "ACCorrectProcessForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
