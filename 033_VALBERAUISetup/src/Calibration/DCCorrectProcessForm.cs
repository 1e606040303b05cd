/*
 * Runs a DC calibration of the AD current channel on a touch form. It first shows the stored
 * calibration points, then steps through the default calibration points one row at a time. For
 * each row it switches the instrument range per block of three rows, shows the live raw DC reading
 * and records that reading when Next is tapped. The private State setter drives the screen: Ready
 * loads and filters the stored data into tbResult, while Calibrating builds tbProcess and
 * newCalData and subscribes to process-value events. CurrentCalIndex is the row cursor shared by
 * the buttons, the event callback and the cell editor, and assigning it also switches the device
 * range. Save writes the new data, zeros the channel and closes the form with OK; closing always
 * returns the device to range 0 and drops the subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using VALBERA.UI.Base;
using VALBERA.Module.Common;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ADCurrent;
using VALBERA.Core;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;
using VALBERA.Resources;
namespace VALBERA.UI.Setup.Calibration
{
    public class DCCorrectProcessForm : ucForm
    {
        /// <summary>
        /// Placeholder text for a cell that has no value, either a missing or NaN stored point or a
        /// live reading not yet taken.
        /// </summary>
        private const string nanStr = "----";
        private const string nullTime = "------";

        /// <summary>
        /// Number of decimals used to format readings. ACM_ManualSwitchRange keeps it in step with
        /// the current row: 4, 3 or 2.
        /// </summary>
        private int decimals;
        private ucLabel lblTime;

        private ucTable tbResult;
        private ucTable tbProcess;

        private ucButton btnleft;
        private ucButton btnright;

        private CalibrationRole Role { get; set; }
        /// <summary>
        /// Gates the process-value callback: live readings are written into the current row only
        /// while this is true. It is cleared before any step that moves or captures the cursor.
        /// </summary>
        private bool refreshProcessValue;            
        
        private double CaltoStandarlimit;
        
        /// <summary>
        /// Number of calibration rows. It comes from the default points, but Ready replaces it with
        /// the stored PointCount when stored data is kept.
        /// </summary>
        private int pointsCount;
        private byte CalItemId;
        private CalibrationItemInfo CaliItemInfo;   
      
        private double StandarMeasureValue;
        /// <summary>
        /// Most recent live reading, rounded to the current decimals. ACM_btnStartNext stores it as
        /// the measured value of the current row.
        /// </summary>
        private double ACMValue;
        /// <summary>
        /// Range index last sent successfully to the device. It starts at 0, so the first range
        /// switch is always sent.
        /// </summary>
        private int ACMRangeIndex;
        
        /// <summary>
        /// Stored calibration read from the device. It is set to null when its DataType is filtered
        /// out for the current role, or after a restore.
        /// </summary>
        private CalibrationData historyCal;
        private CalibrationData newCalData;
        /// <summary>
        /// One range label per block of three rows. It is placed into the merged first column of
        /// both tables.
        /// </summary>
        private List<string> gearsText;
        private List<double> CalPoints;
        private string UnitStr;
        private bool isSource;
                        
        /// <summary>
        /// Write-only; forwards the text to the title bar.
        /// </summary>
        public string Title
        {
            set
            {
                titleBar.Title = value;
            }
        }

        private int currentCalIndex;
        /// <summary>
        /// Row cursor for the calibration pass. It runs from 0 to pointsCount, where pointsCount
        /// means every row has been captured. Every assignment calls ACM_ManualSwitchRange, so
        /// moving the cursor may send a range change to the device.
        /// </summary>
        private int CurrentCalIndex 
        {        
            get
            {
                return currentCalIndex;
            }
            set
            {
                currentCalIndex = value;
                ACM_ManualSwitchRange(); 
            }        
        }

        private CalibrationState state;
        /// <summary>
        /// Switches the screen between its modes. Assigning Ready or Calibrating rebuilds the
        /// buttons and tables, so the fields read here (Role, CalItemId, gearsText, tables) must
        /// already be set.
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
                        // Reloads stored data on every entry into Ready, including when Previous
                        // returns here from row 0.
                        GetHistroyData();

                        btnright.Image = ImagesManager.BottomWhiteButton.Run;
                        // Only the OEM role keeps the left button, as Reset. For other roles the
                        // right button is widened to the full 480-pixel form width.
                        if (Role != CalibrationRole.OEM)
                        {
                            btnleft.Visible = false;
                            btnright.Size = new Size(480, 80);
                            btnright.Location = new Point(0, 720);
                        }
                        else
                        {
                            btnleft.Image = ImagesManager.BottomWhiteButton.Reset;
                        }

                        tbProcess.Visible = false;
                        tbResult.Visible = true;

                        //历史数据DataType不对，则不显示
                        if (historyCal != null)
                        {
                            // DataType 85 is what this form writes when Role is OEM, and 70
                            // otherwise (see Measure_InittbProcessAndNewData). The checks below
                            // decide per role which stored record types are shown at all.
                            if (historyCal.DataType == 79) //厂家数据，还原到出厂不显示
                            {
                                historyCal = null;
                            }
                            else if (historyCal.DataType == 70 && Role == CalibrationRole.OEM) //客户类型，OEM不显示
                            {
                                historyCal = null;
                            }
                            else if (historyCal.DataType == 85 && (Role == CalibrationRole.Factory || Role == CalibrationRole.DCS))
                            {
                                historyCal = null;
                            }
                        }
                        if (historyCal != null)  //有存到DCA的历史数据
                        {
                            // The stored record decides how many result rows are drawn.
                            pointsCount = historyCal.PointCount;
                            lblTime.Text = historyCal.CalibrationDate.ToString(DateTimeEx.FinalDateFormat);
                        }
                        else //没有DCA中的历史数据
                        {
                            // Without stored data, the date format pattern itself is shown in
                            // place of a date.
                            lblTime.Text = DateTimeEx.FinalDateFormat;
                        }

                        FilltbResult();
                        break;
                    case CalibrationState.Calibrating:
                        // During calibration the home key is intercepted, so HomeButton_Tapped can
                        // ask before aborting.
                        InterceptHomeKey = true;

                        tbResult.Visible = false;
                        lblTime.Visible = false;
                        btnleft.Visible = true;
                        tbProcess.Visible = true;
                        
                        btnright.Size = new Size(239, 80);
                        btnright.Location = new Point(241, 720);
                        btnleft.Image = ImagesManager.BottomWhiteButton.PrevStep;                   
                        btnright.Image = ImagesManager.BottomWhiteButton.NextStep;                                          

                        // Setting the cursor to 0 switches the device to range 1 before the table
                        // is built. The reading shown for row 0 therefore comes from the matching
                        // range.
                        CurrentCalIndex = 0;
                        Measure_InittbProcessAndNewData();

                        // Removing the handler before adding it keeps a single subscription when
                        // Ready and Calibrating are entered repeatedly.
                        ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
                        ADCurrent.Entity.CurrentChannel.OnProcessValueChanged += CurrentChannel_OnProcessValueChanged;

                        // Highlights columns 1 to 3 of row 0 as the active row; column 0 is the
                        // merged range label.
                        for (int i = 1; i < 4; i++)
                        {
                            TableCell c = tbProcess[CurrentCalIndex][i];
                            tbProcess.SetCellText(c, c.Text, c.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                        }
                        // Enabled last, so the callback cannot touch tbProcess before it has been
                        // rebuilt.
                        refreshProcessValue = true;
                        break;
                    // Complete makes no changes to the screen.
                    case CalibrationState.Complete:
                        break;
                }
            }
        }

        /// <summary>
        /// The DC item of the AC/DC module: its points in blocks of three per range (3, 30 and
        /// 300 V), shown under the range's name. Opens in Ready with the stored data.
        /// </summary>
        public DCCorrectProcessForm(CalibrationRole role)
        {
            // The title bar has to exist before CalibrationProcessControls.Add places the shared
            // controls around it and wires the four handlers.
            InitializeComponent();
            CalibrationProcessControls.Add(this, titleBar, out lblTime, out tbResult, out tbProcess, out btnleft, out btnright,
                btnleft_Tapped, btnright_Tapped, HomeButton_Tapped, LeftButton_Tapped);
            Role = role;
            CaliItemInfo = ADCurrent.GetDCCalItemInfo;
            CalItemId = CaliItemInfo.ItemId;
            CaltoStandarlimit = CaliItemInfo.CalPointsLimit;
            UnitStr = CaliItemInfo.CaliItemUnit.Name;
            pointsCount = CaliItemInfo.DefaultCalPoints.Length;
            // Labels come from the inner DC ranges in order. Entry i labels rows 3i to 3i+2.
            gearsText = new List<string>(VALBERA.Module.ADCurrent.Channels.ACMChannel.InnerDCRanges.Select(r => r.RangeText));
            decimals = 4;
            // Set last because the Ready branch reads the role, item id and range labels assigned
            // above.
            State = CalibrationState.Ready;
        }

        #region Event Handle
        private void HomeButton_Tapped(object sender, EventArgs e)
        {
            // Outside Ready, a Cancel in the confirmation keeps the form open.
            if (state != CalibrationState.Ready)//测试状态下才提示
            {
                if (DialogResult.Cancel == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToAbort"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                {
                    return;
                }
            }

            // Cleared before forwarding, so the title bar's own home action is not intercepted
            // again.
            InterceptHomeKey = false;
            titleBar.btnHome_Tapped(sender, e);
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            if (state != CalibrationState.Ready)//测试状态下才提示
            {
                if (DialogResult.Cancel == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToAbort"), StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                {
                    return;
                }
            }
            // Setting DialogResult closes the modal form without saving.
            DialogResult = DialogResult.Cancel;
        }

        void btnleft_Tapped(object sender, EventArgs e)
        {
            // The same button is Previous during calibration and Reset in Ready. For non-OEM roles
            // it is hidden in Ready.
            if (state == CalibrationState.Calibrating || state == CalibrationState.Complete)
            {
                ACM_btnPrevious();
            }
            else//restore
            {
                if (GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("Calibration_Msg_AskToResotre"),
                    StringsManager.GetString("Services_Calibration"),
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // Asks the device to restore the data of this calibration item. On success the
                    // result table is redrawn with placeholders only.
                    bool ret = ADCurrent.Commands.RestoreCalibrationData(CaliItemInfo.ItemId);
                    if (ret)
                    {
                        GlobalPopupManager.ShowMessagePopup(
                            StringsManager.GetString("Calibration_Msg_RestoreSucceed"),
                            StringsManager.GetString("Services_Calibration"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        historyCal = null;
                        FilltbResult();
                        lblTime.Text = DateTimeEx.FinalDateFormat;
                        
                    }
                    else
                    {
                        Sound.Error();
                        GlobalPopupManager.ShowMessagePopup(
                            StringsManager.GetString("Calibration_Msg_RestoreFailed"),
                            StringsManager.GetString("Services_Calibration"),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        private void btnright_Tapped(object sender, EventArgs e)
        {
            // Start in Ready; Next or Save during calibration.
            ACM_btnStartNext();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Returns the device to range index 0 however the form closes. A failure is only
            // reported and does not stop the close.
            bool ret = ADCurrent.Commands.SetRangeIndex(0);
            if (!ret)
            {
                GlobalPopupManager.ShowMessagePopup(
                StringsManager.GetString("Calibration_Msg_SwitchRangeFailed"),
                StringsManager.GetString("Services_Calibration"),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Detaching keeps the channel from calling back into a closed form.
            ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
            base.OnClosing(e);
        }
        #endregion

        #region Init Ui
        /// <summary>
        /// Rebuilds the result table from historyCal. It has three 160-pixel columns filling the
        /// 480-pixel width and pointsCount placeholder rows, which are then filled from the stored
        /// points.
        /// </summary>
        private void FilltbResult()
        {
            int pointdecimal = decimals;

            tbResult.Clear();
            tbResult.Visible = true;
           
            tbResult.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString("Calibration_ACM_Range"), UnitStr), 160);
            tbResult.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString("Calibration_Reference"), UnitStr), 160);
            tbResult.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString("Calibration_AcutalValue"), UnitStr), 160);

            for (int i = 0; i < pointsCount; i++)
            {
                tbResult.AddRow(50, new string[] { "", nanStr, nanStr});
            }

            //when there is history data
            if (historyCal != null && historyCal.CalibrationPoints != null)
            {
                // Stops at whichever is shorter, the stored points or pointsCount. ActualsPoints
                // is read with the same index.
                for (int i = 0; i < historyCal.CalibrationPoints.Length && i < pointsCount; i++)
                {
                    // Decimals drop by one at every block of three. Example: rows 0 to 2 use 4,
                    // rows 3 to 5 use 3, and rows 6 to 8 use 2.
                    if (i>0&&i%3==0)
                    {
                        pointdecimal--;
                    }

                    // NaN values leave the placeholder text in the cell.
                    if (!float.IsNaN(historyCal.CalibrationPoints[i]))
                    {
                        tbResult.SetCellText(i, 1, TextConverter.Format(historyCal.CalibrationPoints[i], pointdecimal));
                    }

                    if (!float.IsNaN(historyCal.ActualsPoints[i]))
                    {
                        tbResult.SetCellText(i, 2, TextConverter.Format(historyCal.ActualsPoints[i], pointdecimal));
                    }
                }
            }

            // Merges column 0 in blocks of three rows. Example: block 1 spans rows 3 to 5 and
            // shows gearsText[1]. A remainder of one or two rows gets no label.
            for (int i = 0; i < pointsCount / 3; i++)
            {
                MergedTableCell mtc = tbResult.MergeCells(i * 3, 0, (i + 1) * 3 - 1, 0);
                mtc.Text = gearsText[i]!=null? gearsText[i] : "-";
            }
            tbResult.Refresh();
        }

        /// <summary>
        /// Starts a fresh pass. It resets pointsCount to the default length, copies the default
        /// points as the editable references, and creates newCalData with zeroed actual values. The
        /// DataType is 85 for OEM and 70 for other roles.
        /// </summary>
        private void Measure_InittbProcessAndNewData()
        {
            pointsCount = CaliItemInfo.DefaultCalPoints.Length;

            CalPoints = CaliItemInfo.DefaultCalPoints.ToList<double>();
            double[] actulas = new double[pointsCount];
            newCalData = new CalibrationData(CalItemId, Role == CalibrationRole.OEM ? (byte)85 : (byte)70, (byte)pointsCount, CalPoints.ToArray(), actulas, DateTime.Now);

            tbProcess.Clear();

            tbProcess.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString("Calibration_ACM_Range"), UnitStr), 110);
            tbProcess.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString("Calibration_CalPoint"), UnitStr), 120);
            tbProcess.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString("Calibration_Reference"), UnitStr), 125);
            tbProcess.AddColumn(string.Format("{0}\r\n({1})", StringsManager.GetString("Calibration_AcutalValue"), UnitStr), 125);

            for (int i = 0; i < pointsCount; i++)
            {
                // The default point is shown twice: column 1 is fixed, and column 2 is the
                // editable reference.
                string CalStandPointStr = TextConverter.Format(CalPoints[i], decimals, false);
                string CalactualValueStr = TextConverter.Format(newCalData.CalibrationPoints[i], decimals, false);

                tbProcess.AddRow(50, new string[] { "", CalStandPointStr, CalStandPointStr, CalactualValueStr });

                // The measured column starts as the placeholder until a live reading or a capture
                // fills it.
                tbProcess.SetCellText(i, 3, nanStr); // 实测值作废
                tbProcess[i][2].Image = ImagesManager.General.EditSmall;
                // Detach before attach so a cell never fires the editor twice.
                tbProcess[i][2].OnTableCellClick -= Measure_OnTableCellClick;
                tbProcess[i][2].OnTableCellClick += Measure_OnTableCellClick;
            }
            for (int i = 0; i < pointsCount / 3; i++)
            {
                MergedTableCell mtc = tbProcess.MergeCells(i * 3, 0, (i + 1) * 3 - 1, 0);

                mtc.Text = gearsText[i] != null ? gearsText[i] : "-";
            }

            tbResult.Refresh();
        }

       /// <summary>
       /// Opens a numeric editor for a row's reference value and stores the confirmed value in
       /// newCalData.CalibrationPoints. The row number selects both the decimals (4, 3 or 2 by
       /// block) and the allowed range from CalSTDLowLimits and CalSTDHighLimits.
       /// </summary>
       private void Measure_OnTableCellClick(object sender, EventArgs e)
       {
           TableCell tc = sender as TableCell;
           int dec = 0;

           int i = tc.RowNumber;


           if (i > -1 && i < 3)
           {
               dec = 4;
           }
           else if (i >= 3 && i < 6)
           {
               dec = 3;
           }
           else
           {
               dec = 2;
           }

           double minValue = CaliItemInfo.CalSTDLowLimits[i];
           double maxValue = CaliItemInfo.CalSTDHighLimits[i];

           using (NewNumericBox nb = new NewNumericBox(minValue, maxValue, dec, UnitStr))
           {
               double defaultValue = CalPoints[i];
               nb.Title = StringsManager.GetString("Calibration_Reference");
               try
               {
                   // Starts from the cell's current text. If that text does not parse, the editor
                   // falls back to the default point for the row.
                   nb.Value = double.Parse(tc.Text);
               }
               catch
               {
                   nb.Value = defaultValue;
               }
               nb.TextSelected = true;

               if (nb.ShowDialog() == DialogResult.OK)
               {
                   // Only the reference changes; a reading already captured for this row is kept.
                   newCalData.CalibrationPoints[i] = (float)nb.Value;
                   tbProcess.SetCellText(i, 2, TextConverter.Format(newCalData.CalibrationPoints[i], dec, false));
               }
           }                
       }
        #endregion

        #region  ACM
       /// <summary>
       /// Maps the cursor to a device range and display decimals. Rows 0 to 2 use range 1 with 4
       /// decimals, rows 3 to 5 use range 2 with 3, and all later indices use range 3 with 2,
       /// including index pointsCount after the last row. A command is sent only when the range
       /// differs from ACMRangeIndex. If it fails, the cached index stays unchanged, so the next
       /// cursor move retries.
       /// </summary>
       private bool ACM_ManualSwitchRange()
       {
           bool ret = true;
           int rangeIndex = 0;

           if (CurrentCalIndex > -1 && CurrentCalIndex < 3)
           {
               rangeIndex = 1;
               decimals = 4;
           }
           else if (CurrentCalIndex >= 3 && CurrentCalIndex < 6)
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
               ret = ADCurrent.Commands.SetRangeIndex((byte)rangeIndex);
               if (!ret)
               {
                   GlobalPopupManager.ShowMessagePopup(
                       StringsManager.GetString("Calibration_Msg_SwitchRangeFailed"),
                       StringsManager.GetString("Services_Calibration"),
                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
               }
               else
               {
                   ACMRangeIndex = rangeIndex;
               }
           }
           return ret;
       }

       private void ACM_btnPrevious()
       {
           // Stops live updates while the cursor moves back.
           refreshProcessValue = false;
           if (CurrentCalIndex == 0)
           {
               // Going back from row 0 leaves calibration. Ready then reloads the stored data and
               // results.
               ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= CurrentChannel_OnProcessValueChanged;
               State = CalibrationState.Ready;
           }
           else
           {
               // At index pointsCount no row is active; only the Save image on the right button is
               // turned back into Next.
               if (CurrentCalIndex == pointsCount)
               {
                   btnright.Image = ImagesManager.BottomWhiteButton.NextStep;
               }
               else
               {
                   // Clears the row being left and returns it to default colours, since its
                   // reading is no longer current.
                   tbProcess.SetCellText(CurrentCalIndex, 3, "");
                   for (int i = 1; i < 4; i++)
                   {
                       TableCell c = tbProcess[CurrentCalIndex][i];
                       tbProcess.SetCellText(c, c.Text, c.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);//颜色
                   }
               }
               // The decrement may switch the range back. Example: moving from row 3 to row 2
               // sends range 1 and sets 4 decimals.
               CurrentCalIndex -= 1;

               // The row being returned to becomes editable again and active. Its stored actual
               // value stays until Next captures a new one.
               tbProcess[CurrentCalIndex][2].Image = ImagesManager.General.EditSmall;
               for (int i = 1; i < 4; i++)
               {
                   TableCell c = tbProcess[CurrentCalIndex][i];
                   tbProcess.SetCellText(c, c.Text, c.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
               }
               tbProcess[CurrentCalIndex][2].OnTableCellClick -= Measure_OnTableCellClick;
               tbProcess[CurrentCalIndex][2].OnTableCellClick += Measure_OnTableCellClick;

               refreshProcessValue = true;
           }
       }

       /// <summary>
       /// In Ready, loads the AD current channel with PV2 and the electrical type, and enters
       /// Calibrating if that succeeds. During calibration, each call captures the current row's
       /// reading and advances. Once every row is captured, the call saves instead.
       /// </summary>
       private void ACM_btnStartNext()
        {
            if (state == CalibrationState.Ready)
            {
                //自动应用通道
                ACMConfig config = new ACMConfig
                {
                    PVSetting = ACMPV.PV2,
                    ACMtype = ACMType.Electrical
                };
                if (!ChannelManager.Entity.LoadChannel(FunctionType.ADCurrent, config))
                {
                    GlobalPopupManager.ShowMessagePopup(
                        StringsManager.GetString("Calibration_ChannelLoadFailed"),
                        StringsManager.GetString("Services_Calibration"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                    //切换界面
                    State = CalibrationState.Calibrating;
            }
            else
            {
                // Freezes live updates so ACMValue cannot change while it is being captured.
                refreshProcessValue = false;

                //保存
                if (CurrentCalIndex >= pointsCount)
                {
                    Save();
                }
                else
                {
                    //新的校正数据记录到NewCal中
                    double actualValue = ACMValue ;
                    // Uses the last reading shown by the callback, not a fresh one from the
                    // device.
                    newCalData.ActualsPoints[CurrentCalIndex] = NumericConverter.ConvertToFloat(actualValue);

                    tbProcess.SetCellText(CurrentCalIndex, 3, TextConverter.Format(actualValue, decimals, false));
                    // Locks the captured row: the reference can no longer be edited and the edit
                    // icon is removed.
                    tbProcess[CurrentCalIndex][2].OnTableCellClick -= Measure_OnTableCellClick;
                    tbProcess[CurrentCalIndex][2].Image = null;
                    for (int i = 1; i < 4; i++)
                    {
                        TableCell c = tbProcess[CurrentCalIndex][i];
                        tbProcess.SetCellText(c, c.Text, c.Font, TableCell.DefaultForeColor, TableCell.DefaultBackColor, true);//颜色
                    }

                    // Advancing may switch range. Example: after capturing row 2 the cursor
                    // becomes 3 and range 2 is sent.
                    CurrentCalIndex += 1;
                    //结束所有点的校正
                    if (CurrentCalIndex >= pointsCount)
                    {
                        //弹出保存的提示
                        if (DialogResult.OK == GlobalPopupManager.ShowMessagePopup(
                            StringsManager.GetString("Calibration_Msg_AskToSave"),
                            StringsManager.GetString("Services_Calibration"),
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                        {
                            Save();
                        }
                        // The button shows Save even if the prompt was cancelled, so the user can
                        // save later or go back.
                        btnright.Image = ImagesManager.BottomWhiteButton.Save;                          
                    }
                    else
                    {
                        for (int i = 1; i < 4; i++)
                        {
                            TableCell c = tbProcess[CurrentCalIndex][i];
                            tbProcess.SetCellText(c, c.Text, c.Font, TableCell.ActiveForeColor, TableCell.ActiveBackColor, true);
                        }
                    }
                    // Live updates resume only while a row is still active.
                    refreshProcessValue = CurrentCalIndex < pointsCount;
                }
            }
        }
        #endregion

        #region Callback Processor
        /// <summary>
        /// Runs on each process-value event. It marshals to the UI thread and, while enabled,
        /// writes the rounded raw DC value into the current row's measured cell. The cell turns
        /// alarm-coloured when IsExceed flags the reading against that row's reference.
        /// </summary>
        void CurrentChannel_OnProcessValueChanged(IChannel sender)
        {
            this.UIThread(delegate
            {
                if (refreshProcessValue)
                {
                    TableCell cell = tbProcess[CurrentCalIndex, 3];
                    ACMValue = (float)Math.Round(ADCurrent.Entity.CurrentChannel.DCVar_Raw.Value, decimals);
                    bool exceed = IsExceed(ACMValue, newCalData.CalibrationPoints[CurrentCalIndex]);
                    tbProcess.SetCellText(cell, TextConverter.Format(ACMValue, decimals), exceed ? ThemesManager.Theme.AlarmTextClr : TableCell.ActiveForeColor);
                }
            });
        }
        #endregion

        #region Helper

        /// <summary>
        /// Returns true when either value is NaN or infinite, or when the difference exceeds 10% of
        /// measureValue. Example: 3.2 against 3.0 gives 0.2, which is within 0.3, so false; 3.4
        /// against 3.0 gives 0.4, so true.
        /// </summary>
        private bool IsExceed(double setPoint, double measureValue)
        {
            if (double.IsNaN(setPoint) || double.IsInfinity(setPoint) 
                || double.IsNaN(measureValue) || double.IsInfinity(measureValue))
                return true;

            if (Math.Abs(setPoint - measureValue) > measureValue * 0.1)
                return true;
            return false;
        }

        private void GetHistroyData()
        {
            // Overwrites historyCal with whatever the device returns for this role and item.
            ADCurrent.Commands.GetCalibrationDataDC(Role, CalItemId, out this.historyCal);       
        }

        /// <summary>
        /// Stamps the current time and writes newCalData to the device. On success it zeros the
        /// channel, saves a calibration record and closes the form with OK. On failure it warns and
        /// keeps the form open so the user can retry.
        /// </summary>
        private void Save()
        {
            newCalData.CalibrationDate = DateTime.Now;
            bool ret = ADCurrent.Commands.SetCalibrationDataDC(Role, newCalData);          
            
            if (ret)
            {
                ADCurrent.Commands.Zero(true);
                CalibrationRecordManager.SaveDCCaliRecord(Role, CaliItemInfo, newCalData);
            }
            if (ret)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("Calibration_Msg_SaveFailed"),
                    StringsManager.GetString("Services_Calibration"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

        private IContainer components;
        private ucTitleBar titleBar;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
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
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.PromoteOperator;
            this.titleBar.TabIndex = 0;
            // 
            // DCCorrectProcessForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DCCorrectProcessForm";
            this.Text = "DCCorrectProcessForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
