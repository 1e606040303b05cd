/*
 * Shows the details of one stored test result for a device under test, in a fixed 480-by-800
 * layout. The constructor uses the device type and the test settings to pick which panel builders
 * to run: the switch panel, the tapping or typical general/data/graph panels, or the contact
 * panel. It then builds the standards panel in every case. Each builder reads the shared
 * _resultInfo and _uut and gets its error figures from TErrorCalculation. Once built, the bottom
 * radio buttons only toggle panel visibility, and the delete button sets DialogResult.OK after
 * confirmation. The Write...ToCSV methods rebuild the same figures as delimited text in a
 * StringBuilder, using CsvFormatEx separators and number formatting.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Resources;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Error;
using VALBERA.Module.Common;
using VALBERA.App.Task.TestForm.Components;
using VALBERA.Documenting.Instruments;
using SelreFen.Application.Core;
using VALBERA.Module.Functions;
using SelreFen.OS;
using VALBERA.Core;

namespace VALBERA.App.Task
{
    /// <summary>
    /// The panels are fields created up front, but only those whose builder ran get a parent and
    /// contents. The others stay detached, so setting their Visible flag in the tap handlers shows
    /// nothing.
    /// </summary>
    public class ResultInfoForm : ucForm
    {
        #region 变量定义

        /// <summary>
        /// Height of the summary rows, and of the numbered repeat rows in the contact and switch
        /// tables.
        /// </summary>
        private const int ROW_HEIGHT = 45;

        /// <summary>
        /// Taller height for rows whose cells hold two lines, a caption and a unit separated by
        /// "\n".
        /// </summary>
        private const int ROW_HEIGHT_H = 55;

        private System.ComponentModel.IContainer components = null;

        ucTitleBar titleBar;

        /// <summary>
        /// Section captions for the input and output standard lists; InitStandarPnl parents and
        /// positions them inside _standarPnl.
        /// </summary>
        ucLabel lblInput = new ucLabel();
        ucLabel lblOutput = new ucLabel();

        /// <summary>
        /// Bottom bar: the three radio buttons choose which panel group is shown, while btnDelete
        /// asks for confirmation and is not part of the selection colouring.
        /// </summary>
        ucToolButton btnDelete;

        ucRadioButton btnData;
        ucRadioButton btnChart;
        ucRadioButton btnDevice;

        /// <summary>
        /// 常规信息
        /// </summary>
        ucPanel _genaralPnl = new ucPanel();
        /// <summary>
        /// 数据
        /// </summary>
        ucPanel _dataPnl = new ucPanel();
        /// <summary>
        /// 曲线
        /// </summary>
        ucPanel _graphPnl = new ucPanel();
        /// <summary>
        /// 触点
        /// </summary>
        ucPanel _contactPnl = new ucPanel();
        /// <summary>
        /// 开关
        /// </summary>
        ucPanel _switchPnl = new ucPanel();
        /// <summary>
        /// 外部信息面板
        /// </summary>
        ucPanel _standarPnl = new ucPanel();

        /// <summary>
        /// Set once by the constructor before any builder runs; every panel builder and CSV writer
        /// dereferences both without a null check.
        /// </summary>
        TResultInfo _resultInfo = null;
        Instrument _uut = null;
        /// <summary>
        /// Taken from the theme at construction; the tap handlers paint the selected radio button
        /// with the first colour and the other two with the second.
        /// </summary>
        Color btnSelectedClr = ThemesManager.Theme.RadioItemActivedBackColor;
        Color btnDefaultClr = ThemesManager.Theme.ButtonBackClr;
        /// <summary>
        /// True for pressure, limit, temperature and sensor-equipped temperature switches.
        /// btnData_Tapped uses it to show the switch panel instead of the general, data and contact
        /// panels.
        /// </summary>
        bool isSwitch = false;
        /// <summary>
        /// Decimal places for the differential gap and its error on the switch panel.
        /// </summary>
        int swDataDecimals = 5;

        #endregion

        #region 窗体设计

        /// <summary>
        /// Disposes the designer container only when called from Dispose() and the container
        /// exists, then defers to the base class.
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
        /// Creates only the title bar and sizes the borderless form to 480 by 800 with DPI scaling.
        /// Every other control is added later with absolute coordinates that assume this size.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.Normal;
            this.titleBar.TabIndex = 0;
            // 
            // ResultMgrForm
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

        #endregion

        #region 构造函数

        /// <summary>
        /// Builds the whole view at once, in a required order. Device and result are stored first
        /// because the builders read them. The buttons are laid out for the four-button case and
        /// adjusted for switches, the result panels are built, and then the standards panel.
        /// Finally btnData_Tapped sets the initial visibility.
        /// </summary>
        public ResultInfoForm(Instrument device, TResultInfo resultInfo)
        {
            InitializeComponent();

            _uut = device;
            _resultInfo = resultInfo;

            // The title bar offers only the close control.
            titleBar.Title = StringsManager.GetString("DetailInfo");
            titleBar.Style = TitleBarStyle.OnlyClose;

            //数据
            btnData = new ucRadioButton();
            // Four 120-pixel buttons fill the 480-pixel width along the bottom 60 pixels (y 740 to
            // 800); the data button starts checked.
            btnData.Size = new Size(120, 60);
            btnData.Location = new Point(0, 740);
            btnData.Tapped += new EventHandler(btnData_Tapped);
            btnData.Image = ImagesManager.File.Table;
            btnData.Checked = true;
            //图
            btnChart = new ucRadioButton();
            // Chart button in the second slot (x 120); it is hidden for switch devices.
            btnChart.Size = new Size(120, 60);
            btnChart.Location = new Point(120, 740);
            btnChart.Tapped += new EventHandler(btnChart_Tapped);
            btnChart.Image = ImagesManager.File.Picture;
            //表
            btnDevice = new ucRadioButton();
            // Standards button in the third slot; it shows the input/output standards and the
            // note.
            btnDevice.Size = new Size(120, 60);
            btnDevice.Location = new Point(240, 740);
            btnDevice.Tapped += new EventHandler(btnDevice_Tapped);
            btnDevice.Image = ImagesManager.BottomWhiteButton.ChannelInfo;
            //删除
            btnDelete = new ucToolButton();
            // Delete button in the last slot; it keeps btnDefaultClr because the tap handlers
            // never recolour it.
            btnDelete.Size = new Size(120, 60);
            btnDelete.Location = new Point(360, 740);
            btnDelete.Tapped += new EventHandler(btnDelete_Tapped);
            btnDelete.Image = ImagesManager.File.File_Delete;
            btnDelete.BackColor = btnDefaultClr;

            this.Controls.Add(btnData);
            this.Controls.Add(btnChart);
            this.Controls.Add(btnDevice);
            this.Controls.Add(btnDelete);

            // Switch devices get three 160-pixel buttons (3 × 160 = 480) with the chart button
            // hidden, and no graph is built. Their results are read from contact point lists.
            if (device is PressureSwitch || device is LimitSwitch || device is TemperatureSwitch || device is TemperatureSwitchWithSensor)
            {
                isSwitch = true;
                btnData.Size = btnDevice.Size = btnDelete.Size = new Size(160, 60);
                btnDevice.Location = new Point(160, 740);
                btnDelete.Location = new Point(320, 740);
                btnChart.Visible = false;
                InitialSwitchPanel();
                _switchPnl.Visible = true;
            }
            else
            {
                // With no TestInfo, no result panel is built, so only the standards panel can
                // appear.
                if (_resultInfo.TestInfo != null)
                {
                    if (_resultInfo.TestInfo.IndicationEnable)
                    {
                        // Dial gauge settings with tapping enabled select the tapping builders,
                        // which add not-tapped and tapped output columns and a displacement check.
                        // Any other indicating test uses the typical builders.
                        if (_resultInfo.TestInfo.ProcessSetting is TDialGaugeProcessTestSettings && (_resultInfo.TestInfo.ProcessSetting as TDialGaugeProcessTestSettings).TapEnable)
                        {
                            InitailTappingGeneralPanel();
                            InitialTappingDataPanel();
                            InitialTappingGraphPanel();
                        }
                        else
                        {
                            InitialTypicalGeneralPanel();
                            InitialTypicalDataPanel();
                            InitialTypicalGraphPanel();
                        }
                    }
                    else
                    {
                        // Tests without indication are shown in a single contact panel; no general
                        // or graph panel is built for them.
                        InitialContactPanel();
                    }

                }
            }
            // Runs for every device type after the result panels, so the standards panel exists
            // before the first visibility toggle.
            InitStandarPnl();
            // Called directly with a null sender to apply the data view's visibility and button
            // colours as the starting state.
            btnData_Tapped(null, new EventArgs());
        }


        #endregion

        #region 事件

        /// <summary>
        /// 删除按钮
        /// </summary>
        private void btnDelete_Tapped(object sender, EventArgs e)
        {
            // Only OK in the prompt sets DialogResult to OK; cancelling leaves the form as it is.
            // Nothing is deleted here, so the removal depends on whoever reads the dialog result.
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"),
                StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                base.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// 表按钮
        /// </summary>
        private void btnDevice_Tapped(object sender, EventArgs e)
        {
            // Hides every result panel and shows only the standards list.
            _genaralPnl.Visible = false;
            _graphPnl.Visible = false;
            _dataPnl.Visible = false;
            _contactPnl.Visible = false;
            _switchPnl.Visible = false;
            _standarPnl.Visible = true;

            // Only the three radio buttons are recoloured; the delete button keeps its colour.
            btnDevice.BackColor = btnSelectedClr;
            btnChart.BackColor = btnData.BackColor = btnDefaultClr;
        }
        /// <summary>
        /// 图按钮
        /// </summary>
        private void btnChart_Tapped(object sender, EventArgs e)
        {
            // Shows the general summary above the graphs and hides the data, contact and switch
            // panels. For switch devices this button is not visible, so it cannot be tapped.
            _genaralPnl.Visible = true;
            _graphPnl.Visible = true;
            _dataPnl.Visible = false;
            _contactPnl.Visible = false;
            _switchPnl.Visible = false;

            btnChart.BackColor = btnSelectedClr;
            btnData.BackColor = btnDevice.BackColor = btnDefaultClr;
        }
        /// <summary>
        /// 数据按钮
        /// </summary>
        private void btnData_Tapped(object sender, EventArgs e)
        {
            // For switches only the switch panel is shown. Otherwise general, data and contact are
            // all made visible, and any of them the constructor did not build has no parent, so
            // only the built set appears.
            _genaralPnl.Visible = !isSwitch;
            _dataPnl.Visible = !isSwitch;
            _switchPnl.Visible = isSwitch;
            _graphPnl.Visible = false;
            _contactPnl.Visible = !isSwitch;

            btnData.BackColor = btnSelectedClr;
            btnChart.BackColor = btnDevice.BackColor = btnDefaultClr;
        }
        #endregion

        #region 子函数

        /// <summary>
        /// Stacks its contents top-down using a running height: a 40-pixel caption, one 80-pixel
        /// item per input standard, the same for output standards, then the note. Example with two
        /// input standards and one output standard: input caption at 0, items at 40 and 120, output
        /// caption at 200, its item at 240, note at 320.
        /// </summary>
        private void InitStandarPnl()
        {
            // Placed at y 120 like the other panels and 500 pixels tall, so with the example above
            // everything fits above the button bar.
            _standarPnl.Size = new Size(UCConstants.MaxWidth, 500);
            _standarPnl.Location = new Point(0, 120);
            _standarPnl.Parent = this;
            // Both captions start at (0,0) and are moved once the running height is known.
            lblInput.Location = new Point(0, 0);
            lblInput.Name = "lblInput";
            lblInput.Size = new System.Drawing.Size(UCConstants.MaxWidth, 40);
            lblInput.TextImageRelationStyle = TextImageRelationStyle.TextBeforeImage;
            lblInput.Transparent = false;
            lblInput.Parent = _standarPnl;

            //
            // lblOutput
            // 
            lblOutput.Location = new Point(0, 0);
            lblOutput.Name = "lblOutput";
            lblOutput.Size = new System.Drawing.Size(UCConstants.MaxWidth, 40);
            lblOutput.TextImageRelationStyle = TextImageRelationStyle.TextBeforeImage;
            lblOutput.Transparent = false;
            lblOutput.Parent = _standarPnl;

            lblInput.BackColor = lblOutput.BackColor = ThemesManager.Theme.ListDarkBackClr;
            int height = 0;

            //Input Standard
            if (_resultInfo.InputStandards != null && _resultInfo.InputStandards.Length > 0)
            {
                // A caption and its items appear only when the array is non-null and non-empty;
                // otherwise the caption is hidden and adds no height.
                lblInput.Location = new System.Drawing.Point(0, height);
                lblInput.Visible = true;
                lblInput.Text = StringsManager.GetString("UUT_InputStandard");
                height += lblInput.Height;

                for (int i = 0; i < _resultInfo.InputStandards.Length; i++)
                {
                    ucListItem item = new ucListItem();
                    item.Size = new Size(lblInput.Width, 80);
                    item.Location = new Point(0, height);
                    // The standard is stored in Tag so that item_OnDrawItem can draw it when the
                    // item paints.
                    item.Tag = _resultInfo.InputStandards[i];
                    item.OnDrawItem += new ucListItem.OnDrawItemHandler(item_OnDrawItem);
                    item.Parent = _standarPnl;
                    height += item.Height;
                }
            }
            else
                lblInput.Visible = false;

            //Output Standard
            if (_resultInfo.OutputStandards != null && _resultInfo.OutputStandards.Length > 0)
            {
                // Output standards continue from the height reached after the input section, or
                // from 0 when there were none.
                lblOutput.Location = new System.Drawing.Point(0, height);
                lblOutput.Visible = true;
                lblOutput.Text = StringsManager.GetString("UUT_OutputStandard");
                height += lblOutput.Height;

                for (int i = 0; i < _resultInfo.OutputStandards.Length; i++)
                {
                    ucListItem item = new ucListItem();
                    // Items take their width from lblInput, which is sized to UCConstants.MaxWidth
                    // just like lblOutput.
                    item.Size = new Size(lblInput.Width, 80);
                    item.Location = new Point(0, height);
                    item.Tag = _resultInfo.OutputStandards[i];
                    item.OnDrawItem += new ucListItem.OnDrawItemHandler(item_OnDrawItem);
                    item.Parent = _standarPnl;
                    height += item.Height;
                }
            }
            else
                lblOutput.Visible = false;

            //Note
            if (!String.IsNullOrEmpty(_resultInfo.Note))
            {
                // The note is added only when non-empty and does not advance the height, since
                // nothing follows it.
                ucLabel label = new ucLabel();
                label.Size = new Size(lblInput.Width, 80);
                label.Location = new Point(0, height);
                label.Text = StringsManager.GetString("Note") + ": " + _resultInfo.Note;
                label.Parent = _standarPnl;
            }
        }

        /// <summary>
        /// Paints one standard as two 40-pixel lines across 480 pixels. The first line has the
        /// model left-aligned in 0–140, the serial centred in 140–360 and the version right-aligned
        /// in 360–480. The second line has the range and the accuracy in the left and right
        /// 240-pixel halves. Items whose Tag is not a TStandardInfo stay blank.
        /// </summary>
        void item_OnDrawItem(ucListItem listItem, Graphics g)
        {
            TStandardInfo info = listItem.Tag as TStandardInfo;
            if (info != null)
            {
                System.Drawing.Font f = listItem.Font;
                StringFormat format = new StringFormat();
                // NoWrap keeps each field on one line inside its fixed rectangle.
                format.FormatFlags = StringFormatFlags.NoWrap;
                var brush = new System.Drawing.SolidBrush(listItem.ForeColor);

                format.Alignment = StringAlignment.Near;
                g.DrawString(info.ModuleModel, f, brush, new Rectangle(0, 0, 140, 40), format);

                format.Alignment = StringAlignment.Center;
                g.DrawString(info.ModuleSN, f, brush, new Rectangle(140, 0, 220, 40), format);

                format.Alignment = StringAlignment.Far;
                g.DrawString(info.ModuleVersion, f, brush, new Rectangle(360, 0, 120, 40), format);

                format.Alignment = StringAlignment.Near;
                g.DrawString(info.ModuleRange, f, brush, new Rectangle(0, 40, 240, 40), format);

                format.Alignment = StringAlignment.Far;
                g.DrawString(info.ModuleAccuracy, f, brush, new Rectangle(240, 40, 240, 40), format);

                // A new brush is created on every paint, so it is released here.
                brush.Dispose();
            }
        }
        #endregion

        #region 典型参比
        /// <summary>
        /// 常规信息选项卡
        /// </summary>
        private void InitialTypicalGeneralPanel()
        {
            // Summary block at y 120, 150 pixels tall: three 45-pixel rows (135 pixels) in four
            // 120-pixel columns.
            _genaralPnl.Location = new Point(0, 120);
            _genaralPnl.Size = new Size(UCConstants.MaxWidth, 150);
            _genaralPnl.Parent = this;

            ucTable table1 = new ucTable();
            table1.Size = new Size(UCConstants.MaxWidth, 150);
            table1.Location = new Point(0, 0);
            table1.Parent = _genaralPnl;
            table1.PaddingTop = 0;
            table1.ColumnHeadHeight = 0;
            table1.ColumnHeadAlwaysVisible = false;

            // Empty column captions with ColumnHeadHeight 0, so the first added row is data, not a
            // header.
            table1.AddColumn(string.Empty, 120);
            table1.AddColumn(string.Empty, 120);
            table1.AddColumn(string.Empty, 120);
            table1.AddColumn(string.Empty, 120);

            // All three figures are computed over every repeat's process points. Hysteresis and
            // the zero/span entries may be null, and those show as empty cells.
            var resultPointList = _resultInfo.ResultData.ProcessPointList;
            var maxError = TErrorCalculation.CalculateMaxError(_uut, resultPointList);
            var maxHysteresis = TErrorCalculation.CalcMaxHysteresis(_uut, resultPointList);//最大滞环误差
            var zeroSpanError = TErrorCalculation.CalcZeroSpanError(_uut, resultPointList);//零点，量程误差
            TableRow row;

            // The tolerance text fills the merged cell spanning columns 1 to 3.
            row = table1.AddRow(ROW_HEIGHT, StringsManager.GetString("Tolerance"), "", "", "");
            table1.MergeCells(row[1], 1, 3);
            table1.SetCellText(row.Number, 1, maxError.ToleranceText);

            row = table1.AddRow(ROW_HEIGHT, StringsManager.GetString("MaxError"), "", StringsManager.GetString("MaxHysteresis"), "");
            // Values outside tolerance (IsOver) are drawn in the alarm colour, others in the
            // default colour; the same rule applies to every error cell below.
            table1.SetCellText(row.Number, 1, maxError.RealErrorText, maxError.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            table1.SetCellText(row.Number, 3, maxHysteresis == null ? string.Empty : maxHysteresis.RealErrorText, maxHysteresis != null && maxHysteresis.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

            row = table1.AddRow(ROW_HEIGHT, StringsManager.GetString("ZeroError"), "", StringsManager.GetString("SpanError"), "");
            // Index 0 holds the zero error and index 1 the span error.
            table1.SetCellText(row.Number, 1, zeroSpanError[0] == null ? string.Empty : zeroSpanError[0].RealErrorText, zeroSpanError[0] != null && zeroSpanError[0].IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            table1.SetCellText(row.Number, 3, zeroSpanError[1] == null ? string.Empty : zeroSpanError[1].RealErrorText, zeroSpanError[1] != null && zeroSpanError[1].IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);



        }

        /// <summary>
        /// 数据选项卡
        /// </summary>
        private void InitialTypicalDataPanel()
        {
            // Sits directly under the 150-pixel general panel (120 + 150 = 270) and reaches the
            // button bar at 740 (270 + 470).
            _dataPnl.Size = new Size(UCConstants.MaxWidth, 470);
            _dataPnl.Location = new Point(0, 270);
            _dataPnl.Parent = this;

            ucTable table1 = new ucTable();
            table1.Location = new Point(0, 0);
            // A 55-pixel header strip; the body table starts 50 pixels below the top of the panel.
            table1.Size = new Size(UCConstants.MaxWidth, ROW_HEIGHT_H);
            table1.Parent = _dataPnl;
            table1.PaddingTop = 0;
            table1.ColumnHeadHeight = 0;
            table1.ColumnHeadAlwaysVisible = false;

            // Electric-normal pressure, temperature and sensor-equipped temperature transmitters
            // get a fifth, absolute-error column; every other device gets four columns. The same
            // condition is repeated for the body table so header and body columns match.
            if (!((_uut is PressureTransmitter && (_uut as PressureTransmitter).TransmitterType == TransmitterType.ElectricNormal) ||
                (_uut is TemperatureTransmitter && (_uut as TemperatureTransmitter).TransmitterType == TransmitterType.ElectricNormal) ||
                (_uut is TemperatureTransmitterWithSensor && (_uut as TemperatureTransmitterWithSensor).TransmitterType == TransmitterType.ElectricNormal)))
            {
                if (_uut is LoopDisplayer)
                {
                    var displayer = _uut as LoopDisplayer;
                    // For a loop displayer with scaling enabled, every header shows the scaled
                    // output unit; otherwise every header shows the input range unit. All four
                    // columns share this one unit, including the error column.
                    string unitName = (displayer.ScaleConfig != null && displayer.ScaleConfig.ScaleEnable) ? displayer.ScaleConfig.OutputUnitName : _uut.InputRange.UnitName;

                    table1.AddColumn(string.Empty, 120);
                    table1.AddColumn(string.Empty, 120);
                    table1.AddColumn(string.Empty, 120);
                    table1.AddColumn(string.Empty, 120);
                    table1.AddRow(50, string.Format("{0}\n{1}", StringsManager.GetString("Setpoint"), unitName) ,
                        string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), unitName) ,
                        string.Format("{0}\n{1}", StringsManager.GetString("Task_Output"), unitName),
                        string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), unitName));
                }
                else
                {
                    table1.AddColumn(string.Empty, 120);
                    table1.AddColumn(string.Empty, 120);
                    table1.AddColumn(string.Empty, 120);
                    table1.AddColumn(string.Empty, 120);
                    // Setpoint and input use the input unit, output uses the output unit, and the
                    // error column uses the unit from the device's error definition.
                    table1.AddRow(50, string.Format("{0}\n{1}", StringsManager.GetString("Setpoint"),_uut.InputRange.UnitName) ,
                        string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), _uut.InputRange.UnitName) ,
                        string.Format("{0}\n{1}", StringsManager.GetString("Task_Output"),_uut.OutputRange.UnitName),
                        string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"),_uut.TError.GetTErrorUnitName()));
                }
            }
            else
            {


                // Five columns, each a fifth of the width, with a bold 12-point row font to fit
                // the extra column.
                table1.RowFont = new System.Drawing.Font("Lucida Sans Unicode", 12f, FontStyle.Bold);

                table1.AddColumn(string.Empty, UCConstants.MaxWidth / 5);
                table1.AddColumn(string.Empty, UCConstants.MaxWidth / 5);
                table1.AddColumn(string.Empty, UCConstants.MaxWidth / 5);
                table1.AddColumn(string.Empty, UCConstants.MaxWidth / 5);
                table1.AddColumn(string.Empty, UCConstants.MaxWidth / 5);

                table1.AddRow(ROW_HEIGHT_H, string.Format("{0}\n{1}", StringsManager.GetString("Setpoint"), _uut.InputRange.UnitName),
                string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), _uut.InputRange.UnitName),
                string.Format("{0}\n{1}", StringsManager.GetString("Task_Output"), _uut.OutputRange.UnitName),
                // The column shows only for analog transmitters, whose error is taken on the
                // output (OutSelfCal): the absolute error is in the output's unit.
                string.Format("{0}\n{1}", StringsManager.GetString("AbsoluteError"), _uut.OutputRange.UnitName),
                string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), _uut.TError.GetTErrorUnitName()));
            }

            // The body table takes the remaining 420 pixels of the panel (50 + 420 = 470).
            ucTable resultTable = new ucTable();
            resultTable.Location = new Point(0, 50);
            resultTable.Size = new Size(UCConstants.MaxWidth, 420);
            resultTable.Parent = _dataPnl;
            resultTable.PaddingTop = 0;
            resultTable.ColumnHeadHeight = 0;
            resultTable.ColumnHeadAlwaysVisible = false;

            if (!((_uut is PressureTransmitter && (_uut as PressureTransmitter).TransmitterType == TransmitterType.ElectricNormal) ||
                (_uut is TemperatureTransmitter && (_uut as TemperatureTransmitter).TransmitterType == TransmitterType.ElectricNormal) ||
                (_uut is TemperatureTransmitterWithSensor && (_uut as TemperatureTransmitterWithSensor).TransmitterType == TransmitterType.ElectricNormal)))
            {
                // Column order: set value, input, output, error.
                resultTable.AddColumn(string.Empty, 120);
                resultTable.AddColumn(string.Empty, 120);
                resultTable.AddColumn(string.Empty, 120);
                resultTable.AddColumn(string.Empty, 120);

                // The outer index is the repeat; the inner items are that repeat's process points.
                TResultProcessPointList processPointList = _resultInfo.ResultData.ProcessPointList;

                for (int i = 0; i < processPointList.Count; i++)
                {

                    // Each repeat starts with a 30-pixel band labelled with its 1-based number,
                    // merged across all four columns on a dark background.
                    TableRow repeatRow = resultTable.AddRow(30, string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), i + 1));
                    resultTable.MergeCells(repeatRow[0], 1, 4);
                    resultTable.SetRowText(repeatRow.Number, null, null, Color.Empty, ThemesManager.Theme.ListDarkBackClr);

                    foreach (TResultProcessPoint point in processPointList[i])
                    {
                        TableRow row;
                        // A point with several readings gets one row per reading. The null checks
                        // fall back to the single-value layout when the reading lists are missing.
                        if (point.ReadingCount > 1 && point.InputProcessValue != null && point.OutputProcessValue != null)
                        {
                            // Only three values are given here, leaving the error cell to
                            // SetCellText below.
                            row = resultTable.AddRow(point.SetValue.ToString(), point.InputProcessValue[0].ToString(), point.OutputProcessValue[0].ToString());
                            for (int repeatIndex2 = 1; repeatIndex2 < point.ReadingCount; repeatIndex2++)
                            {
                                // Extra rows leave the set value empty and show empty text where a
                                // list holds fewer readings than ReadingCount. Example:
                                // ReadingCount 3 with two input readings gives rows (set, in0,
                                // out0), ("", in1, out1), ("", "", out2).
                                resultTable.AddRow(string.Empty, repeatIndex2 < point.InputProcessValue.Count ? point.InputProcessValue[repeatIndex2].ToString() : string.Empty,
                                   repeatIndex2 < point.OutputProcessValue.Count ? point.OutputProcessValue[repeatIndex2].ToString() : string.Empty);
                            }
                            // The set value and error cells of the first row are merged down over
                            // all ReadingCount rows, so one value covers every reading.
                            resultTable.MergeCells(row[0], point.ReadingCount, 1);
                            resultTable.MergeCells(row[3], point.ReadingCount, 1);
                            
                        }
                        else
                        {
                            // Single-reading points use InputValue and OutputValue directly.
                            row = resultTable.AddRow(point.SetValue.ToString(), point.InputValue.ToString(), point.OutputValue.ToString());
                        }

                        // The error goes on the point's first row, which for multi-reading points
                        // is the merged cell. The unit is omitted because the header carries it.
                        var errorResult = point.GetErrorResult(_uut);
                        resultTable.SetCellText(row.Number, 3, errorResult.RealErrorTextWithoutUnit, errorResult.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
                    }

                }
            }
            else
            {
                resultTable.RowFont = new System.Drawing.Font("Lucida Sans Unicode", 12f, FontStyle.Bold);

                // Column order: set value, input, output, absolute error, relative error.
                resultTable.AddColumn(string.Empty, UCConstants.MaxWidth / 5);
                resultTable.AddColumn(string.Empty, UCConstants.MaxWidth / 5);
                resultTable.AddColumn(string.Empty, UCConstants.MaxWidth / 5);
                resultTable.AddColumn(string.Empty, UCConstants.MaxWidth / 5);
                resultTable.AddColumn(string.Empty, UCConstants.MaxWidth / 5);

                TResultProcessPointList processPointList = _resultInfo.ResultData.ProcessPointList;

                for (int i = 0; i < processPointList.Count; i++)
                {

                    TableRow repeatRow = resultTable.AddRow(30, string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), i + 1));
                    resultTable.MergeCells(repeatRow[0], 1, 5);
                    resultTable.SetRowText(repeatRow.Number, null, null, Color.Empty, ThemesManager.Theme.ListDarkBackClr);

                    foreach (TResultProcessPoint point in processPointList[i])
                    {
                        TableRow row;
                        if (point.ReadingCount > 1 && point.InputProcessValue != null && point.OutputProcessValue != null)
                        {
                            row = resultTable.AddRow(point.SetValue.ToString(), point.InputProcessValue[0].ToString(), point.OutputProcessValue[0].ToString());

                            for (int repeatIndex2 = 1; repeatIndex2 < point.ReadingCount; repeatIndex2++)
                            {
                                resultTable.AddRow(string.Empty, repeatIndex2 < point.InputProcessValue.Count ? point.InputProcessValue[repeatIndex2].ToString() : string.Empty,
                                   repeatIndex2 < point.OutputProcessValue.Count ? point.OutputProcessValue[repeatIndex2].ToString() : string.Empty);
                            }
                            resultTable.MergeCells(row[0], point.ReadingCount, 1);
                            resultTable.MergeCells(row[3], point.ReadingCount, 1);
                            // In this layout the absolute-error column is merged too, alongside
                            // the set value and error.
                            resultTable.MergeCells(row[4], point.ReadingCount, 1);
                        }
                        else
                        {
                            row = resultTable.AddRow(point.SetValue.ToString(), point.InputValue.ToString(), point.OutputValue.ToString());                          
                        }

                        var errorResult = point.GetErrorResult(_uut);
                        // The absolute error is never alarm-coloured; only the last column follows
                        // IsOver.
                        resultTable.SetCellText(row.Number, 3, errorResult.AbsoluteErrorTextWithoutUnit, TableCell.DefaultForeColor);
                        resultTable.SetCellText(row.Number, 4, errorResult.RealErrorTextWithoutUnit, errorResult.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
                    }

                }
            }

        }

        /// <summary>
        /// 曲线选项卡
        /// </summary>
        private void InitialTypicalGraphPanel()
        {
            // Same position and size as the typical data panel; the tap handlers show one or the
            // other.
            _graphPnl.Size = new Size(UCConstants.MaxWidth, 470);
            _graphPnl.Location = new Point(0, 270);
            _graphPnl.Parent = this;
            _graphPnl.SuspendLayout();

            // jj is the running y offset of the next control and ends as the total content height.
            int jj = 0;
            var resultPointList = _resultInfo.ResultData.ProcessPointList;
            ucLabel lblRepeat = null;
            for (int i = 0; i < resultPointList.Count; i++)
            {
                // Each repeat gets a 30-pixel band followed by a 260-pixel graph, so two repeats
                // need 580 pixels, more than the 470-pixel panel.
                lblRepeat = new ucLabel();
                lblRepeat.Location = new Point(0, jj);
                lblRepeat.Size = new Size(_graphPnl.Size.Width, 30);
                lblRepeat.Transparent = false;
                lblRepeat.Parent = _graphPnl;
                lblRepeat.BackColor = ThemesManager.Theme.ListDarkBackClr;
                lblRepeat.Text = string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), (i + 1));
                jj += lblRepeat.Height;

                ucErrorGraph graph = new ucErrorGraph();
                graph.Size = new Size(_graphPnl.Size.Width, 260);
                graph.Location = new Point(0, jj);
                // Clicks on the graph are passed on to the panel.
                graph.IsForwardingClickToParent = true;
                graph.Parent = _graphPnl;
                jj += graph.Height;

                foreach (var point in resultPointList[i])
                {
                    // A loop displayer with scaling reports inputs in scaled units, so
                    // GetNominalInput converts them back to the nominal input before taking the
                    // percentage of the input range. Without scaling, the raw input value is used.
                    if (_uut is LoopDisplayer)
                    {
                        var displayer = _uut as LoopDisplayer;

                        var inValue = (displayer.ScaleConfig != null && displayer.ScaleConfig.ScaleEnable) ? new TStandardXferFunction(displayer.ScaleConfig).GetNominalInput((double)point.InputValue) : point.InputValue.Value;

                        // Each point is plotted as error against input percentage, flagged when
                        // over tolerance and tagged with its process direction.
                        graph.AddErrorGraphPoint((double)point.GetErrorResult(_uut).RealError, TErrorCalculation.GetInputValuePercent(_uut.InputRange, (TValue)inValue), point.GetErrorResult(_uut).IsOver, point.ProcessDirection);
                    }
                    else
                    {
                        graph.AddErrorGraphPoint((double)point.GetErrorResult(_uut).RealError, TErrorCalculation.GetInputValuePercent(_uut.InputRange, point.InputValue), point.GetErrorResult(_uut).IsOver, point.ProcessDirection);
                    }

                }

            }
            // Gives the panel its visible height and the total content height jj so it can scroll
            // through all repeats. Layout resumes only after every child has been added.
            _graphPnl.SetScrollInfo(new SCROLLINFO(0, _graphPnl.Height, 0, jj));
            _graphPnl.ResumeLayout(true);
        }

        /// <summary>
        /// 写典型参比的CSV文件
        /// </summary>
        private void WriteTypicalGeneralToCSV(StringBuilder sb)
        {
            // Writes two lines: a header of five captions and one line of values. {6} is
            // CsvFormatEx's list separator and {5} its line break.
            sb.AppendFormat("{0}{6}{1}{6}{2}{6}{3}{6}{4}{5}", StringsManager.GetString("Tolerance"), StringsManager.GetString("MaxError"), StringsManager.GetString("MaxHysteresis"),
                StringsManager.GetString("ZeroError"), StringsManager.GetString("SpanError"), CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);

            // Uses the same calculations as InitialTypicalGeneralPanel, so the exported figures
            // match the screen.
            var resultPointList = _resultInfo.ResultData.ProcessPointList;
            var maxError = TErrorCalculation.CalculateMaxError(_uut, resultPointList);
            var maxHysteresis = TErrorCalculation.CalcMaxHysteresis(_uut, resultPointList);//最大滞环误差
            var zeroSpanError = TErrorCalculation.CalcZeroSpanError(_uut, resultPointList);//零点，量程误差

            // A missing hysteresis, zero or span result becomes an empty field, keeping five
            // fields per line.
            sb.AppendFormat("{0}{6}{1}{6}{2}{6}{3}{6}{4}{5}", CsvFormatEx.FormatNumberText(maxError.ToleranceText), CsvFormatEx.FormatNumberText(maxError.RealErrorText),
                    maxHysteresis == null ? string.Empty : CsvFormatEx.FormatNumberText(maxHysteresis.RealErrorText), zeroSpanError[0] == null ? string.Empty : CsvFormatEx.FormatNumberText(zeroSpanError[0].RealErrorText),
                    zeroSpanError[1] == null ? string.Empty : CsvFormatEx.FormatNumberText(zeroSpanError[1].RealErrorText),
                    CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);

        }
        /// <summary>
        /// 写典型参比的数据CSV文件
        /// </summary>
        private void WriteTypicalDataToCSV(StringBuilder sb)
        {
            // The headers carry the unit in parentheses. The export has four columns and no
            // absolute-error column for any device.
            sb.AppendFormat("{0}({1}){9}{2}({3}){9}{4}({5}){9}{6}({7}){8}", StringsManager.GetString("Setpoint"), _uut.InputRange.UnitName,
                StringsManager.GetString("Task_Input"), _uut.InputRange.UnitName,
                StringsManager.GetString("Task_Output"), _uut.OutputRange.UnitName,
                StringsManager.GetString("Task_Error"), _uut.TError.GetTErrorUnitName(), CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);

            var resultPointList = _resultInfo.ResultData.ProcessPointList;
            // Repeats are written one after another, with no separating line.
            for (int i = 0; i < resultPointList.Count; i++)
            {
                foreach (var point in resultPointList[i])
                {
                    var errorResult = point.GetErrorResult(_uut);

                    if (point.ReadingCount > 1 && point.InputProcessValue != null && point.OutputProcessValue != null)
                    {
                        // For multi-reading points, the first line carries the set value and error
                        // and later lines leave both empty, mirroring the merged table cells.
                        sb.AppendFormat("{0}{5}{1}{5}{2}{5}{3}{4}", CsvFormatEx.FormatNumberText(point.SetValue.ToString()), CsvFormatEx.FormatNumberText(point.InputProcessValue[0].ToString()),
                       CsvFormatEx.FormatNumberText(point.OutputProcessValue[0].ToString()), CsvFormatEx.FormatNumberText(errorResult.RealErrorTextWithoutUnit),
                       CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);

                        for (int repeatIndex2 = 1; repeatIndex2 < point.ReadingCount; repeatIndex2++)
                        {
                            sb.AppendFormat("{0}{5}{1}{5}{2}{5}{3}{4}", string.Empty
                                , repeatIndex2 < point.InputProcessValue.Count ? CsvFormatEx.FormatNumberText((point.InputProcessValue[repeatIndex2]).ToString()) : String.Empty
                                   , repeatIndex2 < point.OutputProcessValue.Count ? CsvFormatEx.FormatNumberText(point.OutputProcessValue[repeatIndex2].ToString()) : String.Empty
                                   , string.Empty, CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);
                        }
                    }
                    else
                    {
                        // Single-reading points produce one line from InputValue and OutputValue.
                        sb.AppendFormat("{0}{5}{1}{5}{2}{5}{3}{4}", CsvFormatEx.FormatNumberText(point.SetValue.ToString()), CsvFormatEx.FormatNumberText(point.InputValue.ToString()),
                                        CsvFormatEx.FormatNumberText(point.OutputValue.ToString()), CsvFormatEx.FormatNumberText(errorResult.RealErrorTextWithoutUnit),
                                        CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);
                    }
                }
            }


        }

        #endregion

        #region 带振荡表校准
        /// <summary>
        /// Tapping variant of the summary: four 45-pixel rows in a 200-pixel block, with every
        /// error figure taken from the tapped calculations.
        /// </summary>
        private void InitailTappingGeneralPanel()
        {
            _genaralPnl.Location = new Point(0, 120);
            _genaralPnl.Size = new Size(UCConstants.MaxWidth, 200);
            _genaralPnl.Parent = this;

            ucTable table1 = new ucTable();
            table1.Size = new Size(UCConstants.MaxWidth, 200);
            table1.Location = new Point(0, 0);
            table1.Parent = _genaralPnl;
            table1.PaddingTop = 0;
            table1.ColumnHeadHeight = 0;
            table1.ColumnHeadAlwaysVisible = false;

            table1.AddColumn(string.Empty, 120);
            table1.AddColumn(string.Empty, 120);
            table1.AddColumn(string.Empty, 120);
            table1.AddColumn(string.Empty, 120);

            var resultPointList = _resultInfo.ResultData.ProcessPointList;
            var maxError = TErrorCalculation.CalculateMaxTappedError(_uut, resultPointList);
            var maxHysteresis = TErrorCalculation.CalcMaxTappedHysteresis(_uut, resultPointList);//最大滞环误差
            var zeroSpanError = TErrorCalculation.CalcTappedZeroSpanError(_uut, resultPointList);//零点，量程误差
            // The displacement tolerance depends only on the device; the maximum displacement is
            // taken over all points.
            var tappingTolerance = TErrorCalculation.GetTappingDisplacementTolerance(_uut);
            var maxTappingDisplacement = TErrorCalculation.GetMaxTappingDisplacement(_uut, resultPointList);

            TableRow row;
            row = table1.AddRow(ROW_HEIGHT, StringsManager.GetString("Tolerance"), "", "", "");
            table1.MergeCells(row[1], 1, 3);
            table1.SetCellText(row.Number, 1, maxError.ToleranceText);

            row = table1.AddRow(ROW_HEIGHT, StringsManager.GetString("MaxError"), "", StringsManager.GetString("MaxHysteresis"), "");
            table1.SetCellText(row.Number, 1, maxError.RealErrorText, maxError.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            table1.SetCellText(row.Number, 3, maxHysteresis == null ? string.Empty : maxHysteresis.RealErrorText, maxHysteresis != null && maxHysteresis.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

            row = table1.AddRow(ROW_HEIGHT, StringsManager.GetString("ZeroError"), "", StringsManager.GetString("SpanError"), "");
            table1.SetCellText(row.Number, 1, zeroSpanError[0] == null ? string.Empty : zeroSpanError[0].RealErrorText, zeroSpanError[0] != null && zeroSpanError[0].IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
            table1.SetCellText(row.Number, 3, zeroSpanError[1] == null ? string.Empty : zeroSpanError[1].RealErrorText, zeroSpanError[1] != null && zeroSpanError[1].IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

            row = table1.AddRow(ROW_HEIGHT, StringsManager.GetString("Task_TappingTolerance"), "", StringsManager.GetString("Task_TappedDisplacement"), "");
            // An illegal tolerance or displacement shows as an empty cell; valid values show the
            // output unit on a second line.
            table1.SetCellText(row.Number, 1, tappingTolerance.IsIllegalValue ? "" : string.Format("{0}\n{1}", tappingTolerance, _uut.OutputRange.UnitName));
            // The displacement is alarm-coloured when it exceeds the tolerance, compared as
            // floats.
            table1.SetCellText(row.Number, 3, maxTappingDisplacement.IsIllegalValue ? "" : string.Format("{0}\n{1}", maxTappingDisplacement, _uut.OutputRange.UnitName), (float)maxTappingDisplacement > (float)tappingTolerance ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

        }
        private void InitialTappingDataPanel()
        {
            // Starts under the 200-pixel tapping summary (120 + 200 = 320) and ends at the button
            // bar at 740.
            _dataPnl.Size = new Size(UCConstants.MaxWidth, 420);
            _dataPnl.Location = new Point(0, 320);
            _dataPnl.Parent = this;

            ucTable table1 = new ucTable();
            table1.Location = new Point(0, 0);
            table1.Size = new Size(UCConstants.MaxWidth, 420);
            table1.Parent = _dataPnl;
            table1.RowFont = new System.Drawing.Font("Lucida Sans Unicode", 12f, FontStyle.Bold);
            table1.PaddingTop = 0;
            table1.ColumnHeadHeight = 0;
            table1.ColumnHeadAlwaysVisible = false;

            // Six equal columns: set value, input, not-tapped output, tapped output, displacement,
            // error. Header and body share this one table.
            table1.AddColumn(string.Empty, UCConstants.MaxWidth / 6);
            table1.AddColumn(string.Empty, UCConstants.MaxWidth / 6);
            table1.AddColumn(string.Empty, UCConstants.MaxWidth / 6);
            table1.AddColumn(string.Empty, UCConstants.MaxWidth / 6);
            table1.AddColumn(string.Empty, UCConstants.MaxWidth / 6);
            table1.AddColumn(string.Empty, UCConstants.MaxWidth / 6);

            table1.AddRow(50, string.Format("{0}\n{1}", StringsManager.GetString("Setpoint"), _uut.InputRange.UnitName),
               string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), _uut.InputRange.UnitName),
               string.Format("{0}\n{1}", StringsManager.GetString("Task_NotTapped"), _uut.OutputRange.UnitName),
                string.Format("{0}\n{1}", StringsManager.GetString("Task_Tapped"), _uut.OutputRange.UnitName),
               string.Format("{0}\n{1}", StringsManager.GetString("Task_TappedDisplacement"), _uut.OutputRange.UnitName),
                string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), _uut.TError.GetTErrorUnitName()));

            var resultPointList = _resultInfo.ResultData.ProcessPointList;
            for (int i = 0; i < resultPointList.Count; i++)
            {
                TableRow repeatRow = table1.AddRow(30, string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), i + 1));
                table1.MergeCells(repeatRow[0], 1, 6);
                table1.SetRowText(repeatRow.Number, null, null, Color.Empty, ThemesManager.Theme.ListDarkBackClr);

                foreach (var point in resultPointList[i])
                {
                    TableRow row;
                    if (point.ReadingCount > 1 && point.InputProcessValue != null && point.OutputProcessValue != null)
                    {
                        // Multi-reading points list each reading on its own row, as in the typical
                        // data panel, with the tapped reading in the fourth column.
                        row = table1.AddRow(point.SetValue.ToString(), point.InputProcessValue[0].ToString(), point.OutputProcessValue[0].ToString(), point.OutputSecondProcessValue[0].ToString());

                        for (int repeatIndex2 = 1; repeatIndex2 < point.ReadingCount; repeatIndex2++)
                        {
                            table1.AddRow(string.Empty, repeatIndex2 < point.InputProcessValue.Count ? point.InputProcessValue[repeatIndex2].ToString() : string.Empty,
                               repeatIndex2 < point.OutputProcessValue.Count ? point.OutputProcessValue[repeatIndex2].ToString() : string.Empty,
                               repeatIndex2 < point.OutputSecondProcessValue.Count ? point.OutputSecondProcessValue[repeatIndex2].ToString() : string.Empty);
                        }

                        // Set value, displacement and error are merged down over the point's
                        // readings; input and both outputs stay per reading.
                        table1.MergeCells(row[0], point.ReadingCount, 1);
                        table1.MergeCells(row[4], point.ReadingCount, 1);
                        table1.MergeCells(row[5], point.ReadingCount, 1);

                    }
                    else
                    {
                        // Single-reading points use the plain values, with OutputSecondValue as
                        // the tapped reading.
                        row = table1.AddRow(point.SetValue.ToString(), point.InputValue.ToString(), point.OutputValue.ToString(), point.OutputSecondValue.ToString());
                    }

                    // The tolerance is read again for each point, although it depends only on the
                    // device.
                    var tolerance = TErrorCalculation.GetTappingDisplacementTolerance(_uut);
                    // The point's displacement goes in column 4 and turns alarm-coloured when it
                    // is above the tolerance.
                    var displacement = point.GetTappedDisplacement();
                    table1.SetCellText(row.Number, 4, displacement.ToString(), (float)displacement > (float)tolerance ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

                    // The true argument is passed the same way in the tapping graph and the
                    // tapping CSV writer, so all three show the same error.
                    var errorResult = point.GetErrorResult(_uut, true);
                    table1.SetCellText(row.Number, 5, errorResult.RealErrorTextWithoutUnit, errorResult.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
                }


            }
        }
        private void InitialTappingGraphPanel()
        {
            // Graph panel 400 pixels tall at y 320. Each graph is 400 − 140 = 260 pixels, as in
            // the typical graph panel.
            _graphPnl.Size = new Size(UCConstants.MaxWidth, 400);
            _graphPnl.Location = new Point(0, 320);
            _graphPnl.Parent = this;
            _graphPnl.SuspendLayout();

            int jj = 0;
            var resultPointList = _resultInfo.ResultData.ProcessPointList;
            ucLabel lblRepeat = null;
            for (int i = 0; i < resultPointList.Count; i++)
            {
                lblRepeat = new ucLabel();
                lblRepeat.Location = new Point(0, jj);
                lblRepeat.Size = new Size(_graphPnl.Size.Width, 30);
                lblRepeat.Transparent = false;
                lblRepeat.Parent = _graphPnl;
                lblRepeat.BackColor = ThemesManager.Theme.ListDarkBackClr;
                lblRepeat.Text = string.Format("{0} {1}", StringsManager.GetString("Task_Repeat"), (i + 1));
                jj += lblRepeat.Height;

                ucErrorGraph graph = new ucErrorGraph();
                graph.Size = new Size(_graphPnl.Size.Width, _graphPnl.Size.Height - 140);
                graph.Location = new Point(0, jj);
                graph.IsForwardingClickToParent = true;
                graph.Parent = _graphPnl;
                jj += graph.Height;

                foreach (var point in resultPointList[i])
                {
                    // Each point is plotted like the typical graph, using the same error call as
                    // the tapping data panel; no loop-displayer scaling is applied in this
                    // variant.
                    graph.AddErrorGraphPoint((double)point.GetErrorResult(_uut, true).RealError, TErrorCalculation.GetInputValuePercent(_uut.InputRange, point.InputValue), point.GetErrorResult(_uut, true).IsOver, point.ProcessDirection);
                }

            }
            // Uses the literal 400, which equals the panel height set above, as the visible
            // height.
            _graphPnl.SetScrollInfo(new SCROLLINFO(0, 400, 0, jj));
            _graphPnl.ResumeLayout(true);
        }

        private void WriteTappingGeneralToCSV(StringBuilder sb)
        {
            // Seven fields per line: the five summary captions plus the tapping tolerance and the
            // maximum displacement. {8} is the separator and {7} the line break.
            sb.AppendFormat("{0}{8}{1}{8}{2}{8}{3}{8}{4}{8}{5}{8}{6}{7}", StringsManager.GetString("Tolerance"), StringsManager.GetString("MaxError"), StringsManager.GetString("MaxHysteresis"),
                StringsManager.GetString("ZeroError"), StringsManager.GetString("SpanError"), StringsManager.GetString("Task_TappingTolerance"), StringsManager.GetString("Task_TappedDisplacement")
                ,CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);

            var resultPointList = _resultInfo.ResultData.ProcessPointList;
            var maxError = TErrorCalculation.CalculateMaxTappedError(_uut, resultPointList);
            var maxHysteresis = TErrorCalculation.CalcMaxTappedHysteresis(_uut, resultPointList);//最大滞环误差
            var zeroSpanError = TErrorCalculation.CalcTappedZeroSpanError(_uut, resultPointList);//零点，量程误差
            var tappingTolerance = TErrorCalculation.GetTappingDisplacementTolerance(_uut);
            var maxTappingDisplacement = TErrorCalculation.GetMaxTappingDisplacement(_uut, resultPointList);

            // Tolerance and displacement are written with the output unit appended directly to the
            // number; illegal values become empty fields.
            sb.AppendFormat("{0}{8}{1}{8}{2}{8}{3}{8}{4}{8}{5}{8}{6}{7}",
                CsvFormatEx.FormatNumberText(maxError.ToleranceText), CsvFormatEx.FormatNumberText(maxError.RealErrorText),
                maxHysteresis == null ? string.Empty : CsvFormatEx.FormatNumberText(maxHysteresis.RealErrorText), zeroSpanError[0] == null ? string.Empty : CsvFormatEx.FormatNumberText(zeroSpanError[0].RealErrorText),
                zeroSpanError[1] == null ? string.Empty : CsvFormatEx.FormatNumberText(zeroSpanError[1].RealErrorText),
                tappingTolerance.IsIllegalValue ? "" : String.Format("{0}{1}", CsvFormatEx.FormatNumberText(tappingTolerance.ToString()), _uut.OutputRange.UnitName),
                maxTappingDisplacement.IsIllegalValue ? "" : String.Format("{0}{1}", CsvFormatEx.FormatNumberText(maxTappingDisplacement.ToString()), _uut.OutputRange.UnitName)
                , CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);
        }

        private void WriteTappingDataToCSV(StringBuilder sb)
        {
            // Six headers with units in parentheses; {13} is the separator and {12} the line
            // break.
            sb.AppendFormat("{0}({1}){13}{2}({3}){13}{4}({5}){13}{6}({7}){13}{8}({9}){13}{10}({11}){12}", 
                StringsManager.GetString("Setpoint"), _uut.InputRange.UnitName,StringsManager.GetString("Task_Input"), _uut.InputRange.UnitName,
               StringsManager.GetString("Task_NotTapped"), _uut.OutputRange.UnitName, StringsManager.GetString("Task_Tapped"), _uut.OutputRange.UnitName,
               StringsManager.GetString("Task_TappedDisplacement"), _uut.OutputRange.UnitName, StringsManager.GetString("Task_Error"), _uut.TError.GetTErrorUnitName()
                ,CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);

            var resultPointList = _resultInfo.ResultData.ProcessPointList;
            for (int i = 0; i < resultPointList.Count; i++)
            {
                foreach (var point in resultPointList[i])
                {
                    var displacement = point.GetTappedDisplacement();
                    var errorResult = point.GetErrorResult(_uut, true);

                    if (point.ReadingCount > 1 && point.InputProcessValue != null && point.OutputProcessValue != null)
                    {
                        sb.AppendFormat("{0}{7}{1}{7}{2}{7}{3}{7}{4}{7}{5}{6}", CsvFormatEx.FormatNumberText(point.SetValue.ToString()), CsvFormatEx.FormatNumberText(point.InputProcessValue[0].ToString()),
                           CsvFormatEx.FormatNumberText(point.OutputProcessValue[0].ToString()),
                           CsvFormatEx.FormatNumberText(point.OutputSecondProcessValue[0].ToString()),
                           CsvFormatEx.FormatNumberText(displacement.ToString()),
                           CsvFormatEx.FormatNumberText(errorResult.RealErrorTextWithoutUnit), CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);

                        // Extra reading lines fill only input and both outputs; displacement and
                        // error stay on the point's first line.
                        for (int repeatIndex2 = 1; repeatIndex2 < point.ReadingCount; repeatIndex2++)
                        {
                            sb.AppendFormat("{0}{7}{1}{7}{2}{7}{3}{7}{4}{7}{5}{6}", string.Empty
                                   , repeatIndex2 < point.InputProcessValue.Count ? CsvFormatEx.FormatNumberText(point.InputProcessValue[repeatIndex2].ToString()) : string.Empty
                                   , repeatIndex2 < point.OutputProcessValue.Count ? CsvFormatEx.FormatNumberText(point.OutputProcessValue[repeatIndex2].ToString()) : string.Empty
                                   , repeatIndex2 < point.OutputSecondProcessValue.Count ? CsvFormatEx.FormatNumberText(point.OutputSecondProcessValue[repeatIndex2].ToString()) : string.Empty
                                   , string.Empty, string.Empty, CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);
                        }
                    }
                    else
                    {
                        // Single-reading points write one line that includes OutputSecondValue as
                        // the tapped reading.
                        sb.AppendFormat("{0}{7}{1}{7}{2}{7}{3}{7}{4}{7}{5}{6}", CsvFormatEx.FormatNumberText(point.SetValue.ToString()), CsvFormatEx.FormatNumberText(point.InputValue.ToString()),
                                        CsvFormatEx.FormatNumberText(point.OutputValue.ToString()), CsvFormatEx.FormatNumberText(point.OutputSecondValue.ToString()),
                                    CsvFormatEx.FormatNumberText(displacement.ToString()), CsvFormatEx.FormatNumberText(errorResult.RealErrorTextWithoutUnit),
                                        CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);
                    }
                }
            }
        }
        #endregion


        #region 触点

        /// <summary>
        /// Contact panel at y 90, 390 pixels tall. Its rows are: setpoint, column captions, one
        /// numbered row per repeat, setpoint deviation, and differential gap. Each contact point
        /// list owns two columns, closed then opened, starting at column 1.
        /// </summary>
        private void InitialContactPanel()
        {
            _contactPnl.Location = new Point(0, 90);
            _contactPnl.Size = new Size(UCConstants.MaxWidth, 390);
            _contactPnl.Parent = this;

            ucTable table1 = new ucTable();
            table1.Location = new Point(0, 0);
            table1.Size = new Size(UCConstants.MaxWidth, 390);
            table1.Parent = _contactPnl;
            table1.PaddingTop = 0;
            table1.ColumnHeadHeight = 0;
            table1.IsForwardingClickToParent = false;

            var resultContactPointLists = _resultInfo.ResultData.ContactPointLists;
            int listCount = resultContactPointLists.Count;
            var unitName = _uut.InputRange.UnitName;
            string setpoint1 = string.Empty;
            string setpoint2 = string.Empty;
            // Setpoint captions come from the first two lists only; a missing list leaves its
            // caption empty.
            if (listCount >= 1) setpoint1 = resultContactPointLists[0].GetSetpointValue().ToString();
            if (listCount >= 2) setpoint2 = resultContactPointLists[1].GetSetpointValue().ToString();

            // One list fits in three columns (96 + 192 + 192 = 480). Otherwise, five 96-pixel
            // columns hold two lists, using a bold 12-point font.
            if (listCount == 1)
            {
                table1.AddColumn(string.Empty, 96);
                table1.AddColumn(string.Empty, 192);
                table1.AddColumn(string.Empty, 192);
            }
            else
            {
                table1.RowFont = new System.Drawing.Font("Lucida Sans Unicode", 12f, FontStyle.Bold);

                table1.AddColumn(string.Empty, 96);
                table1.AddColumn(string.Empty, 96);
                table1.AddColumn(string.Empty, 96);
                table1.AddColumn(string.Empty, 96);
                table1.AddColumn(string.Empty, 96);
            }




            TableRow row = table1.AddRow(ROW_HEIGHT_H, string.Format("{0}\n{1}", StringsManager.GetString("Setpoint"), unitName),
                string.Format("{0}\n{1}", setpoint1, unitName), string.Empty
                , string.Format("{0}\n{1}", setpoint2, unitName), string.Empty);

            // Each setpoint spans its list's closed and opened columns.
            table1.MergeCells(row[1], 1, 2);
            table1.MergeCells(row[3], 1, 2);

            table1.AddRow(60, StringsManager.GetString("Task_Repeat"), string.Format("{0}\n{1}", StringsManager.GetString("ClosedValue"), unitName)
                , string.Format("{0}\n{1}", StringsManager.GetString("OpenedValue"), unitName)
                , string.Format("{0}\n{1}", StringsManager.GetString("ClosedValue"), unitName)
                , string.Format("{0}\n{1}", StringsManager.GetString("OpenedValue"), unitName));

            // The number of repeat rows is the longest list's count, with a minimum of 1, so a
            // shorter list leaves blank cells.
            int pointCount = 1;
            foreach (var list in resultContactPointLists)
                if (pointCount < list.Count)
                    pointCount = list.Count;

            // beginIndex is the table row number of the first repeat row; values are placed later
            // by adding offsets to it.
            int beginIndex = 0;
            for (int i = 0; i < pointCount; i++)
            {
                row = table1.AddRow(ROW_HEIGHT, (i + 1).ToString());
                if (i == 0) beginIndex = row.Number;
            }
            // These two rows sit at beginIndex + pointCount and beginIndex + pointCount + 1.
            row = table1.AddRow(ROW_HEIGHT_H, string.Format("{0}\n{1}", StringsManager.GetString("SetPointDeviation"), unitName));
            row = table1.AddRow(ROW_HEIGHT_H, string.Format("{0}\n{1}", StringsManager.GetString("DifferentialGap"), unitName));

            // Only the differential gap row is merged, so each list's gap fills both of its
            // columns.
            table1.MergeCells(row[1], 1, 2);
            table1.MergeCells(row[3], 1, 2);



            // column is the list's closed column; opened is column + 1, and the next list starts
            // two columns further.
            int column = 1;
            foreach (var list in resultContactPointLists)
            {

                for (int i = 0; i < pointCount; i++)
                {
                    // The indexer looks up the point by repeat index and switch status; a null
                    // result leaves the cell empty.
                    var point1 = list[i, SwitchStatus.Close];
                    if (point1 != null)
                        table1.SetCellText(beginIndex + i, column, point1.ActionValue.ToString());

                    var point2 = list[i, SwitchStatus.Open];
                    if (point2 != null)
                        table1.SetCellText(beginIndex + i, column + 1, point2.ActionValue.ToString());
                }


                // The setpoint is read again per list, so each list's deviations are measured
                // against its own setpoint.
                var setPoint = list.GetSetpointValue();

                // The largest deviation among the opening points goes under the opened column, and
                // that of the closing points under the closed column. Each is alarm-coloured when
                // over tolerance.
                var maxSetDiffActionPoint = list.GetMaxSetPointDiviation(setPoint, SwitchStatus.Open);
                var maxSetDiffResetPoint = list.GetMaxSetPointDiviation(setPoint, SwitchStatus.Close);

                if (maxSetDiffActionPoint != null)
                {
                    var errorResult = TErrorCalculation.CalculateSetPointDiviationError(this._uut, setPoint, maxSetDiffActionPoint);
                    table1.SetCellText(beginIndex + pointCount, column + 1, errorResult.AbsoluteError.ToString(), errorResult.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
                }

                if (maxSetDiffResetPoint != null)
                {
                    var errorResult = TErrorCalculation.CalculateSetPointDiviationError(this._uut, setPoint, maxSetDiffResetPoint);
                    table1.SetCellText(beginIndex + pointCount, column, errorResult.AbsoluteError.ToString(), errorResult.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
                }

                // The differential gap is written only when both deviations exist; it goes into
                // the merged cell starting at the list's closed column.
                if (maxSetDiffActionPoint != null && maxSetDiffResetPoint != null)
                {
                    var errorResult = TErrorCalculation.CalculateDifferentialGapError(this._uut, setPoint, list.GetMaxDifferentialGap());
                    table1.SetCellText(beginIndex + pointCount + 1, column, errorResult.AbsoluteError.ToString(), errorResult.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
                }



                column += 2;
            }

        }


        /// <summary>
        /// Writes the contact panel as text: two header lines, one line per repeat, then the
        /// setpoint-deviation and differential-gap lines. Each output line holds every list's
        /// columns, so each line is built in its own StringBuilder while the lists are walked, and
        /// all are appended at the end.
        /// </summary>
        private void WriteContactToCSV(StringBuilder sb)
        {
            #region 全局变量
            var resultContactPointLists = _resultInfo.ResultData.ContactPointLists;
            int listCount = resultContactPointLists.Count;
            string unitName = _uut.InputRange.UnitName;
            string setpoint1 = string.Empty;
            string setpoint2 = string.Empty;
            if (listCount >= 1) setpoint1 = resultContactPointLists[0].GetSetpointValue().ToString();
            if (listCount >= 2) setpoint2 = resultContactPointLists[1].GetSetpointValue().ToString();
            #endregion

            // One list gives a setpoint line with value and unit in separate fields, plus a
            // three-field caption line. Two or more lists give five-field lines covering the first
            // two lists.
            if (listCount == 1)
            {
                sb.AppendFormat("{0}{4}{1}{4}{2}{3}",
                    StringsManager.GetString("Setpoint"), CsvFormatEx.FormatNumberText(setpoint1), unitName, CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);

                sb.AppendFormat("{0}{4}{1}{4}{2}{3}",
                    StringsManager.GetString("Task_Repeat"), StringsManager.GetString("ClosedValue"), StringsManager.GetString("OpenedValue"),
                    CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);
            }
            else
            {
                sb.AppendFormat("{0}{6}{1}{6}{2}{6}{3}{6}{4}{5}",
                    StringsManager.GetString("Setpoint"), CsvFormatEx.FormatNumberText(setpoint1), unitName, CsvFormatEx.FormatNumberText(setpoint2), unitName,
                    CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);


                sb.AppendFormat("{0}{6}{1}{6}{2}{6}{3}{6}{4}{5}",
                    StringsManager.GetString("Task_Repeat"), StringsManager.GetString("ClosedValue"), StringsManager.GetString("OpenedValue"),
                    StringsManager.GetString("ClosedValue"), StringsManager.GetString("OpenedValue"),
                    CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);

            }




            // Same repeat-row count as the panel: the longest list's count, with a minimum of 1.
            int pointCount = 1;
            foreach (TResultContactPointList list in resultContactPointLists)
                if (pointCount < list.Count)
                    pointCount = list.Count;

            StringBuilder[] contactBuilders = new StringBuilder[pointCount];

            // The row caption and the unit are joined without a separator into the first field.
            StringBuilder setDiffActionPointBuilder = new StringBuilder();
            setDiffActionPointBuilder.AppendFormat("{0}{1}",StringsManager.GetString("SetPointDeviation"), unitName);

            StringBuilder diffGapBuilder = new StringBuilder();
            diffGapBuilder.AppendFormat("{0}{1}",StringsManager.GetString("DifferentialGap"),unitName);
            
            // Each repeat line starts with its 1-based number.
            for (int i = 0; i < pointCount; i++)
            {
                if (contactBuilders[i] == null) contactBuilders[i] = new StringBuilder();
                contactBuilders[i].AppendFormat("{0}", (i + 1).ToString());
            }


            foreach (var list in resultContactPointLists)
            {
                for (int i = 0; i < pointCount; i++)
                {
                    var point1 = list[i, SwitchStatus.Close];
                    var point2 = list[i, SwitchStatus.Open];


                    // Every list appends a separator and its closed value, then a separator and
                    // its opened value. Missing points give empty fields, so column positions stay
                    // aligned across lines.
                    contactBuilders[i].AppendFormat("{2}{0}{2}{1}",
                        point1 != null ? CsvFormatEx.FormatNumberText(point1.ActionValue.ToString()) : String.Empty,
                        point2 != null ? CsvFormatEx.FormatNumberText(point2.ActionValue.ToString()) : String.Empty, CsvFormatEx.ListSeparator.Symbol);

                }

                var setPoint = list.GetSetpointValue();

                var maxSetDiffActionPoint = list.GetMaxSetPointDiviation(setPoint, SwitchStatus.Open);
                var maxSetDiffResetPoint = list.GetMaxSetPointDiviation(setPoint, SwitchStatus.Close);
                VALBERA.Documenting.Error.ErrorResult errorResult1 = null;
                VALBERA.Documenting.Error.ErrorResult errorResult2 = null;
                // errorResult1 comes from the closing points and errorResult2 from the opening
                // points, matching the closed-then-opened field order.
                if (maxSetDiffResetPoint != null)
                    errorResult1 = TErrorCalculation.CalculateSetPointDiviationError(this._uut, setPoint, maxSetDiffResetPoint);
                if (maxSetDiffActionPoint != null)
                    errorResult2 = TErrorCalculation.CalculateSetPointDiviationError(this._uut, setPoint, maxSetDiffActionPoint);


                setDiffActionPointBuilder.AppendFormat("{2}{0}{2}{1}",
                    errorResult1 != null ? CsvFormatEx.FormatNumberText(errorResult1.AbsoluteError.ToString()) : String.Empty,
                    errorResult2 != null ? CsvFormatEx.FormatNumberText(errorResult2.AbsoluteError.ToString()) : String.Empty, CsvFormatEx.ListSeparator.Symbol);


                // A list without both deviations adds nothing to the gap line. Otherwise it adds
                // the gap and an empty field for its second column.
                if (maxSetDiffActionPoint != null && maxSetDiffResetPoint != null)
                {
                    var errorResult = TErrorCalculation.CalculateDifferentialGapError(this._uut, setPoint, list.GetMaxDifferentialGap());
                    diffGapBuilder.AppendFormat("{2}{0}{2}{1}", CsvFormatEx.FormatNumberText(errorResult.AbsoluteError.ToString()), String.Empty, CsvFormatEx.ListSeparator.Symbol);
                }



            }

            // Repeat lines go out first in index order, followed by the deviation and gap lines,
            // each ended by the CSV line break.
            for (int i = 0; i < pointCount; i++)
            {
                sb.AppendFormat("{0}{1}", contactBuilders[i].ToString(), CsvFormatEx.LineBreak.Symbol);
            }
            // The whole line, caption included, is passed through FormatNumberText.
            sb.AppendFormat("{0}{1}", CsvFormatEx.FormatNumberText(setDiffActionPointBuilder.ToString()), CsvFormatEx.LineBreak.Symbol);
            sb.AppendFormat("{0}{1}", CsvFormatEx.FormatNumberText(diffGapBuilder.ToString()), CsvFormatEx.LineBreak.Symbol);
        }
        #endregion

        #region 开关差压
        /// <summary>
        /// Switch view at y 120, 580 pixels tall (ending at 700): a three-row summary table on top
        /// and a reading table below. The summary figures use only the first contact point list.
        /// </summary>
        private void InitialSwitchPanel()
        {
            _switchPnl.Location = new Point(0, 120);
            _switchPnl.Size = new Size(UCConstants.MaxWidth, 580);
            _switchPnl.Parent = this;

            ucTable table1 = new ucTable();
            table1.Size = new Size(UCConstants.MaxWidth, 180);
            table1.Location = new Point(0, 0);
            table1.Parent = _switchPnl;
            table1.PaddingTop = 0;
            table1.ColumnHeadHeight = 0;
            table1.ColumnHeadAlwaysVisible = false;

            table1.AddColumn(string.Empty, 120);
            table1.AddColumn(string.Empty, 120);
            table1.AddColumn(string.Empty, 120);
            table1.AddColumn(string.Empty, 120);

            // The first list is indexed directly, so the result must hold at least one contact
            // point list, and the device must implement ISwitchInstrument.
            var resultPointList = _resultInfo.ResultData.ContactPointLists;
            var unitName = _uut.InputRange.UnitName;

            //设定值
            TValue setPointValue = resultPointList[0].GetSetpointValue();
            // The action type decides which switch status is the action point. For ActionRise,
            // closing readings are the action point and opening readings the reset point;
            // otherwise the reverse.
            SwitchSetActionType actionType = (_uut as ISwitchInstrument).SetActionType;

            // maxDataIndex is the longest list's count, with a minimum of 1, and sets the number
            // of reading rows.
            int maxDataIndex = 1;
            foreach (TResultContactPointList list in resultPointList)
                if (maxDataIndex < list.Count) maxDataIndex = list.Count;

            //开关死区
            double deadbandMin = (_uut as ISwitchInstrument).DeadbandMin;
            double deadbandMax = (_uut as ISwitchInstrument).DeadbandMax;
            double absdoutPressure = 0;
            //平均
            TValue avgValue = resultPointList[0].GetSwitchingValueAvg(actionType == SwitchSetActionType.ActionRise ? SwitchStatus.Open : SwitchStatus.Close, out absdoutPressure);
            // avgValue is the reset-point average and avgValue2 the action-point average. The set
            // point deviation compares the setpoint with the action average. The shared out
            // variable keeps the value from this second call.
            TValue avgValue2 = resultPointList[0].GetSwitchingValueAvg(actionType == SwitchSetActionType.ActionRise ? SwitchStatus.Close : SwitchStatus.Open, out absdoutPressure);
            ErrorResult setPointError = TErrorCalculation.CalculateSwitchSetPointDiviationError(_uut, setPointValue, avgValue2);

            //重复性
            ErrorResult repeatabilityError = null;
            // Repeatability is computed only when there is more than one reading row, using the
            // value left by the action-point average.
            if (maxDataIndex > 1)
            {
                repeatabilityError = TErrorCalculation.CalculateSwitchRepeatability(_uut, setPointValue, absdoutPressure);
            }
            //差压死区
            TValue differentialGap = new TValue(Math.Abs((float)(avgValue2 - avgValue)),avgValue2.Decimals);

            //差压死区误差
            double differentialGapError = 0;
            // The gap is the absolute difference of the two averages, with the action average's
            // decimals. Its error is the distance outside the allowed deadband and stays 0 inside
            // it. Example: a deadband of 0.2 to 0.5 with a gap of 0.6 gives an error of about 0.1
            // (float arithmetic); a gap of 0.3 gives 0.
            if ((double)differentialGap < deadbandMin)
                differentialGapError = Math.Abs((float)((TValue)deadbandMin - differentialGap));
            else if ((double)differentialGap > deadbandMax)
                differentialGapError = Math.Abs((float)(differentialGap - (TValue)deadbandMax));

            // The tolerance text, taken from the set point deviation result, spans columns 1 to 3.
            TableRow row = table1.AddRow(ROW_HEIGHT_H, StringsManager.GetString("Tolerance"), "", "", "");
            table1.MergeCells(row[1], 1, 3);
            table1.SetCellText(row.Number, 1, setPointError.ToleranceText);

            row = table1.AddRow(ROW_HEIGHT_H, StringsManager.GetString("SetPointDeviation"), "", StringsManager.GetString("Repeatability"), "");

            // The set point deviation is alarm-coloured when over tolerance; repeatability shows
            // empty with a single reading row.
            table1.SetCellText(row.Number, 1, setPointError.RealErrorText,
                setPointError.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

            table1.SetCellText(row.Number, 3, repeatabilityError == null ? String.Empty : repeatabilityError.RealErrorText,
                repeatabilityError != null && repeatabilityError.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

            row = table1.AddRow(ROW_HEIGHT_H, StringsManager.GetString("DifferentialGap"), "", StringsManager.GetString("DifferentialGapError"), "");

            // Gap and gap error are both alarm-coloured when the error is above 0, and both are
            // formatted to swDataDecimals places.
            table1.SetCellText(row.Number, 1, VALBERA.Core.TextFormat.Format((double)differentialGap, swDataDecimals),
               differentialGapError > 0 ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);

            table1.SetCellText(row.Number, 3, VALBERA.Core.TextFormat.Format(differentialGapError, swDataDecimals),
                differentialGapError > 0 ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);


            //------------------數據
            ucTable table2 = new ucTable();
            // Reading table below the 180-pixel summary, 400 pixels tall, with an 80-pixel repeat
            // column and two 200-pixel value columns.
            table2.Location = new Point(0, 180);
            table2.Size = new Size(UCConstants.MaxWidth, 400);
            table2.Parent = _switchPnl;
            table2.PaddingTop = 0;
            table2.ColumnHeadHeight = 0;
            table2.ColumnHeadAlwaysVisible = false;

            table2.AddColumn(string.Empty, 80);
            table2.AddColumn(string.Empty, 200);
            table2.AddColumn(string.Empty, 200);

            // The setpoint spans both value columns; the next row names the action and reset
            // points with the unit.
            row = table2.AddRow(ROW_HEIGHT_H, StringsManager.GetString("Setpoint"), string.Format("{0} {1}", setPointValue.ToString(), unitName));
            table2.MergeCells(row[1], 1, 2);

            table2.AddRow(ROW_HEIGHT_H, StringsManager.GetString("Task_Repeat"),
                string.Format("{0}\n{1}", StringsManager.GetString("Switch_ActionPoint"), unitName),
                string.Format("{0}\n{1}", StringsManager.GetString("Switch_ResetPoint"), unitName));



            // beginIndex is the row number of the first reading row and serves as the base for
            // placing values.
            int beginIndex = 0;
            for (int i = 0; i < maxDataIndex; i++)
            {
                row = table2.AddRow(ROW_HEIGHT, (i + 1).ToString());
                if (i == 0) beginIndex = row.Number;
            }

            int column = 1;
            foreach (var list in resultPointList)
            {

                for (int i = 0; i < maxDataIndex; i++)
                {
                    // Placement follows the action type, so the action-point column holds action
                    // readings for either direction. A missing point leaves its cell empty.
                    var point1 = list[i, SwitchStatus.Close];
                    if (point1 != null)
                        table2.SetCellText(beginIndex + i, actionType == SwitchSetActionType.ActionRise ? column : column + 1, point1.ActionValue.ToString());

                    var point2 = list[i, SwitchStatus.Open];
                    if (point2 != null)
                        table2.SetCellText(beginIndex + i, actionType == SwitchSetActionType.ActionRise ? column + 1 : column, point2.ActionValue.ToString());
                }
            }
            
        }

        /// <summary>
        /// Writes the switch view as text using the same calculations as InitialSwitchPanel. The
        /// output is a five-field summary header and value line, a reading header, and one line per
        /// reading index with action and reset values.
        /// </summary>
        private void WriteSwitchToCSV(StringBuilder sb)
        {
            var resultPointList = _resultInfo.ResultData.ContactPointLists;
            var unitName = _uut.InputRange.UnitName;

            //设定值
            TValue setPointValue = resultPointList[0].GetSetpointValue();
            SwitchSetActionType actionType = (_uut as PressureSwitch).SetActionType;

            int maxDataIndex = 1;
            foreach (TResultContactPointList list in resultPointList)
                if (maxDataIndex < list.Count) maxDataIndex = list.Count;

            //开关死区
            double deadbandMin = (_uut as PressureSwitch).DeadbandMin;
            double deadbandMax = (_uut as PressureSwitch).DeadbandMax;
            double absdoutPressure = 0;
            //平均
            TValue avgValue = resultPointList[0].GetSwitchingValueAvg(actionType == SwitchSetActionType.ActionRise ? SwitchStatus.Open : SwitchStatus.Close, out absdoutPressure);
            // As on the panel, avgValue2 is the action-point average, and the out variable keeps
            // this call's value for repeatability.
            TValue avgValue2 = resultPointList[0].GetSwitchingValueAvg(actionType == SwitchSetActionType.ActionRise ? SwitchStatus.Close : SwitchStatus.Open, out absdoutPressure);
            ErrorResult setPointError = TErrorCalculation.CalculateSwitchSetPointDiviationError(_uut, setPointValue, avgValue2);

            //重复性
            ErrorResult repeatabilityError = null;
            if (maxDataIndex > 1)
            {
                repeatabilityError = TErrorCalculation.CalculateSwitchRepeatability(_uut, setPointValue, absdoutPressure);
            }
            //差压死区
            TValue differentialGap = new TValue(Math.Abs((float)(avgValue2 - avgValue)), avgValue2.Decimals);

            // Same deadband rule as the panel, but the gap error here is formatted with the gap's
            // own decimals instead of swDataDecimals.
            double differentialGapError = 0;
            if ((double)differentialGap < deadbandMin)
                differentialGapError = Math.Abs((float)((TValue)deadbandMin - differentialGap));
            else if ((double)differentialGap > deadbandMax)
                differentialGapError = Math.Abs((float)(differentialGap - (TValue)deadbandMax));
          

            sb.AppendFormat("{0}{6}{1}{6}{2}{6}{3}{6}{4}{5}",
                StringsManager.GetString("Tolerance"), StringsManager.GetString("SetPointDeviation"), StringsManager.GetString("Repeatability"), StringsManager.GetString("DifferentialGap"), StringsManager.GetString("DifferentialGapError"),
                CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);

            sb.AppendFormat("{0}{6}{1}{6}{2}{6}{3}{6}{4}{5}",
                CsvFormatEx.FormatNumberText(setPointError.ToleranceText),
                CsvFormatEx.FormatNumberText(setPointError.RealErrorText),
                repeatabilityError == null ? string.Empty : CsvFormatEx.FormatNumberText(repeatabilityError.RealErrorText),
                CsvFormatEx.FormatNumberText(differentialGap.ToString()),
                CsvFormatEx.FormatNumberText(VALBERA.Core.TextFormat.Format(differentialGapError, differentialGap.Decimals)),
                CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);
            //数据

            sb.AppendFormat("{0}{4}{1}{4}{2}{3}", StringsManager.GetString("Task_Repeat"),
                StringsManager.GetString("Switch_ActionPoint"), StringsManager.GetString("Switch_ResetPoint"),
                CsvFormatEx.LineBreak.Symbol, CsvFormatEx.ListSeparator.Symbol);


            // One builder per reading index, each starting with its 1-based number.
            StringBuilder[] contactBuilders = new StringBuilder[maxDataIndex];

            for (int i = 0; i < maxDataIndex; i++)
            {
                if (contactBuilders[i] == null) contactBuilders[i] = new StringBuilder();
                contactBuilders[i].AppendFormat("{0}", (i + 1).ToString());
            }

            // Each list appends two fields to every line, so with several lists the lines grow by
            // two fields per list.
            foreach (var list in resultPointList)
            {
                for (int i = 0; i < maxDataIndex; i++)
                {
                    // point1 is the action point and point2 the reset point for either action
                    // type, matching the panel's column choice.
                    var point1 = list[i, actionType == SwitchSetActionType.ActionRise ? SwitchStatus.Close : SwitchStatus.Open];
                    var point2 = list[i, actionType == SwitchSetActionType.ActionRise ? SwitchStatus.Open : SwitchStatus.Close];


                    contactBuilders[i].AppendFormat("{2}{0}{2}{1}",
                        point1 != null ? CsvFormatEx.FormatNumberText(point1.ActionValue.ToString()) : String.Empty,
                        point2 != null ? CsvFormatEx.FormatNumberText(point2.ActionValue.ToString()) : String.Empty, CsvFormatEx.ListSeparator.Symbol);

                }
            }

            // The reading lines are appended in index order after the data header, each ended by
            // the CSV line break.
            for (int i = 0; i < maxDataIndex; i++)
            {
                sb.AppendFormat("{0}{1}", contactBuilders[i].ToString(), CsvFormatEx.LineBreak.Symbol);
            }
        }

        #endregion
    }
}
