/*
 * Shows the stored results of one flow integrator test in a fixed 480×800 layout. The layout has a
 * one-row tolerance table and a data table with one block per process point, and each point is
 * compared against the device's total flow target. The constructor stores the device and the
 * result, adds the delete button and derives the flow target. Only after that does it build both
 * tables, which read those fields. The delete button removes nothing itself: after confirmation it
 * closes the form with DialogResult.OK for whoever opened it.
 */
using System;
using System.Text;
using System.Drawing;

using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Base;
using SelreFen.Application.Core;
using VALBERA.Documenting.Error;
using VALBERA.Core;
using SelreFen.Conversion;

namespace VALBERA.App.Task
{
    public class FlowIntegratorResultInfoForm : ucForm
    {
        #region 控件定义

        ucPanel _genaralPnl = new ucPanel();
        private ucToolButton btnDelete;    //删除按钮
        ucPanel _dataPnl = new ucPanel();
        ucPanel _standarPnl = new ucPanel();
        private ucTitleBar titleBar;

        /// <summary>
        /// Result being displayed. Its TestInfo decides whether any table is built, and its
        /// ResultData supplies the rows.
        /// </summary>
        TResultInfo _resultInfo = null;
        /// <summary>
        /// Device under test. It is held as Instrument and cast back to FlowIntegrator wherever
        /// PermissibleeError is needed.
        /// </summary>
        Instrument _uut = null;
        /// <summary>
        /// Target that every point is compared against: the device's TotalFlow with its configured
        /// decimals. It is set in the constructor before the data table is built.
        /// </summary>
        private TValue SetpointInFlow;

        const int ROW_HEIGHT = 45;
        /// <summary>
        /// Height of the tolerance row and of each first row of a point block. The tolerance panel
        /// is this tall too, so the data panel starts at 120 + 55 = 175.
        /// </summary>
        const int ROW_HEIGHT_H = 55;
        #endregion
        /// <summary>
        /// Theme colors are read once, when the form is created.
        /// </summary>
        private Color btnSelectedClr = ThemesManager.Theme.ActiveButtonColor;
        private Color btnDefaultClr = ThemesManager.Theme.ButtonBackClr;
        private System.ComponentModel.IContainer components = null;

        public FlowIntegratorResultInfoForm(FlowIntegrator device, TResultInfo resultInfo)
        {
            InitializeComponent();

            _uut = device;
            _resultInfo = resultInfo;

            titleBar.Title = StringsManager.GetString("DetailInfo");
            titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Style_2;

            btnDelete = new ucToolButton();
            btnDelete.Size = new System.Drawing.Size(480, 60);
            // Placed at y = 740 with height 60, so the button ends exactly at the 800-pixel client
            // height. The data panel above it ends at 175 + 500 = 675.
            btnDelete.Location = new System.Drawing.Point(0, 740);
            btnDelete.Tapped += new System.EventHandler(this.btnDelete_Tapped);
            btnDelete.Image = ImagesManager.File.File_Delete;
            btnDelete.BackColor = btnDefaultClr;
            this.Controls.Add(btnDelete);

            SetpointInFlow=new TValue(device.TotalFlow, device.Decimals);

            // Without test info no table is added, and the form shows only the title bar and the
            // delete button.
            if (_resultInfo.TestInfo != null)
            {
                InitialTypicalGeneralPanel();
                InitialTypicalDataPanel();
            }
        }

        private void btnDelete_Tapped(object sender, EventArgs e)
        {
            if (VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"),
                                    StringsManager.GetString("Task_Title"), System.Windows.Forms.MessageBoxButtons.OKCancel,
                                    System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
            {
                // Setting DialogResult closes the modal form and reports the confirmed delete.
                // Cancel in the popup leaves the form open.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        void InitialTypicalGeneralPanel()
        {
            _genaralPnl.Location = new Point(0, 120);
            _genaralPnl.Size = new Size(480, ROW_HEIGHT_H);
            _genaralPnl.Parent = this;

            ucTable rangeTable = new ucTable();
            rangeTable.Size = new System.Drawing.Size(480, ROW_HEIGHT_H);
            rangeTable.Location = new Point(0, 0);
            rangeTable.Parent = _genaralPnl;
            rangeTable.PaddingTop = 0;
            rangeTable.ColumnHeadHeight = 0;
            rangeTable.ColumnHeadAlwaysVisible = false;
            rangeTable.AddColumn(string.Empty, 120);
            rangeTable.AddColumn(string.Empty, 120);
            rangeTable.AddColumn(string.Empty, 120);
            rangeTable.AddColumn(string.Empty, 120);
            
            rangeTable.ColumnHeadHeight = 0;
            TableRow row = rangeTable.AddRow(ROW_HEIGHT_H, StringsManager.GetString("Tolerance"),"","","");
            // Merges cell 1 over one row and three columns, so the tolerance text fills the right
            // 360 pixels.
            rangeTable.MergeCells(row[1], 1, 3);
            // The text is the permissible error followed directly by the output unit name, with no
            // space between them.
            rangeTable.SetCellText(row.Number, 1, ((_uut) as FlowIntegrator).PermissibleeError.ToString() + _uut.OutputRange.UnitName); 
        }

        void InitialTypicalDataPanel()
        {
            _dataPnl.Size = new Size(480,500);
            _dataPnl.Location = new Point(0, 175);
            _dataPnl.Parent = this;

            ucTable dataTable = new ucTable();
            dataTable.Location = new Point(0, 0);
            dataTable.Size = new System.Drawing.Size(480, 500);
            dataTable.Parent = _dataPnl;

            dataTable.PaddingTop = 0;

            dataTable.ColumnHeadHeight = 50;
            dataTable.ColumnHeadAlwaysVisible = true;
            dataTable.AddColumn(string.Format("{0}", StringsManager.GetString("Task_Repeat")), 120);
            dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), _uut.InputRange.UnitName),120);
            dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Output"), _uut.OutputRange.UnitName),120);

            dataTable.AddColumn(string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), _uut.OutputRange.UnitName),120);

            // Each entry of this list is itself a sequence of points for one process index. That
            // index + 1 is shown in the first column.
            TResultProcessPointList processPointList = _resultInfo.ResultData.ProcessPointList;

            for (int processIndex = 0; processIndex < processPointList.Count; processIndex++)
            {
                TableRow row;
                foreach (TResultProcessPoint data in processPointList[processIndex])
                {
                    // Points with several readings get one row per reading. A point with a single
                    // reading, or one missing either reading list, falls to the single-row branch
                    // below.
                    if(data.ReadingCount > 1 && data.InputProcessValue != null && data.OutputProcessValue!=null)
                    {
                        row = dataTable.AddRow(ROW_HEIGHT_H, (processIndex + 1).ToString(), data.InputProcessValue[0].ToString(), data.OutputProcessValue[0].ToString());
                        // Adds rows for readings 1 to ReadingCount-1. If a reading list is shorter
                        // than ReadingCount, the missing cell stays empty instead of indexing past
                        // the end.
                        for(int readingIndex = 1; readingIndex < data.ReadingCount; readingIndex++)
                        {
                            dataTable.AddRow(string.Empty, 
                                readingIndex < data.InputProcessValue.Count ? data.InputProcessValue[readingIndex].ToString() : string.Empty,
                                readingIndex < data.OutputProcessValue.Count ? data.OutputProcessValue[readingIndex].ToString() : string.Empty
                                );
                        }
                        // Column 0 (repeat) and column 3 (error) are merged down across all rows
                        // of the block. The error written later into the first row therefore
                        // covers the whole block; for example, ReadingCount 3 merges three rows.
                        dataTable.MergeCells(row[0], data.ReadingCount, 1);
                        dataTable.MergeCells(row[3], data.ReadingCount, 1);
                    }
                    else 
                        row = dataTable.AddRow(ROW_HEIGHT_H, (processIndex + 1).ToString(), data.InputProcessValue != null ? data.InputProcessValue[0].ToString() : string.Empty, data.OutputValue.ToString());
                    ErrorResult   result = TErrorCalculation.CalculateSwitchSetPointDiviationError(_uut, SetpointInFlow, data.OutputValue);
                    // The error is the plain difference from the flow target. Example: target 100
                    // and output 100.5 give an error of 0.5.
                    double error = data.OutputValue.Value - SetpointInFlow.Value;
                    // Alarm when |error| exceeds the permissible error by more than 0.0001. With a
                    // permissible error of 0.3, an error of 0.5 gives 0.2 and is drawn in the
                    // alarm color; an error of exactly 0.3 is not.
                    bool isAlarm = (Math.Abs(error) - (_uut as FlowIntegrator).PermissibleeError) > 0.0001;
                    // Written into the block's first row, which after merging is the visible error
                    // cell.
                    dataTable.SetCellText(row.Number, 3,
                                          TextFormat.Format(error,3,true), isAlarm
                                              ? ThemesManager.Theme.AlarmTextClr
                                              : TableCell.DefaultForeColor);
                }
            }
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
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Style_1;
            this.titleBar.TabIndex = 0;
            // 
            // FlowIntegratorResultInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultMgrForm";
            this.Text = "ResultMgrForm";
            this.ResumeLayout(false);
        }
    }
}
