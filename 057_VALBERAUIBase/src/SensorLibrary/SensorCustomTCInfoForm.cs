/*
 * Shows, creates, edits and deletes one custom thermocouple sensor. Each sensor is built on a base
 * type (T, E, J, K or N) and carries either an offset or a polynomial correction. The constructors
 * build the rows, copy a CustomTCSensor into them through SetSensorInfo, and call Relayout to
 * spread the rows over one or two flip pages. Tap handlers open keypad, range, date and parameter
 * dialogs, which write into row tail texts or into the fields tMin, tMax and orderParam. OnOkClick
 * reads all of these back, validates them, and either adds a new record or updates the existing
 * one through TableUUTSensor. The flags isNew and isEdit together decide whether the form is in
 * create, edit or view mode, and the back, edit and delete buttons act on that.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using SelreFen.SensorLib;
using SelreFen.SensorLib.Sensors;
using SelreFen.SensorLib.Enums;
using VALBERA.Module.Temperature;
using VALBERA.Core;
using SelreFen.Formulae;
using SelreFen.Formulae.Temperature;
using VALBERA.Core.Settings;
using SelreFen.SensorLib.DataAccess;
using DataAccess = SelreFen.SensorLib.DataAccess;
using TCS = SelreFen.Formulae.Temperature.TCS;
using SelreFen.Application.Core;
using VALBERA.UI.Components.Components;
using SelreFen.Application.ExceptionV2;
using SelreFen.IO.Log;

namespace VALBERA.UI.Base.SensorLibrary
{
    public class SensorCustomTCInfoForm : ucForm
    {
        #region 变量
        /// <summary>
        /// Lower bound of the range dialog in liTRange_Click, converted from Celsius into the
        /// display unit before it is offered.
        /// </summary>
        public const double ABSOLUTEZERO = -273.15;
        private ucTitleBar titleBar;
        ucListItem liName;
        ucListItem liSN;
        ucListItem liRange;
        ucListComboItem liSensor;
        ucListComboItem liType;
        ucListItem liOffset;
        ucListItem liParameters;
        ucListItem liCalDate;
        ucListItem liNextCalDate;
        ucListItem liNote;
        ucToolButton btnDelete;
        ucToolButton btnEdit;
        ucListComboItem liOrder;
        /// <summary>
        /// isNew means the sensor is not stored yet; isEdit selects the editable layout in
        /// Relayout. The bool-only constructor leaves isEdit false, so a form opened on an existing
        /// sensor starts in the read-only layout.
        /// </summary>
        private bool isNew, isEdit;
        /// <summary>
        /// Display unit for the range and offset dialogs; tMin and tMax are held in Celsius,
        /// because liTRange_Click converts the dialog values back to Celsius before storing them.
        /// </summary>
        private TemperatureUnit unit;
        private double tMin;
        private double tMax;
        /// <summary>
        /// Polynomial correction parameters edited in SensorCalibratorParamsForm. For the
        /// polynomial type, CheckNoErrorParams requires exactly liOrder.SelectedIndex + 2 entries,
        /// so order 2 (index 1) needs 3.
        /// </summary>
        Dictionary<double, double> orderParam = new Dictionary<double, double>();
        private CustomTCSensor gp;
        /// <summary>
        /// page1 always sits in this panel; page2 is either a second flip page of the panel or
        /// parked hidden on the form, depending on the layout Relayout picks.
        /// </summary>
        ucFlipTabControl panel = new ucFlipTabControl();
        ucFlipTabPage page1 = new ucFlipTabPage();
        ucFlipTabPage page2 = new ucFlipTabPage();
        #endregion
        #region 构造函数
        /// <summary>
        /// Designer container; it stays null here, so Dispose only forwards to the base class.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.liName = new VALBERA.Windows.Forms.ucListItem();
            this.liSN = new VALBERA.Windows.Forms.ucListItem();
            this.liRange = new VALBERA.Windows.Forms.ucListItem();
            this.liSensor = new VALBERA.Windows.Forms.ucListComboItem();
            this.liType = new VALBERA.Windows.Forms.ucListComboItem();
            this.liOffset = new VALBERA.Windows.Forms.ucListItem();
            this.liOrder = new VALBERA.Windows.Forms.ucListComboItem();
            this.liParameters = new VALBERA.Windows.Forms.ucListItem();
            this.liCalDate = new VALBERA.Windows.Forms.ucListItem();
            this.liNextCalDate = new VALBERA.Windows.Forms.ucListItem();
            this.liNote = new VALBERA.Windows.Forms.ucListItem();
            this.btnDelete = new VALBERA.Windows.Forms.ucToolButton();
            this.btnEdit = new VALBERA.Windows.Forms.ucToolButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Size = new System.Drawing.Size(480, 70);
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.OkCancel;            
            // 
            // liName
            // 
            this.liName.Size = new System.Drawing.Size(480, 70);
            this.liName.LocalizableHeadTextKeyword = "Sensor_Name";
            this.liName.Tapped += new System.EventHandler(this.liName_Click);
            // 
            // liSN
            // 
            this.liSN.Size = new System.Drawing.Size(480, 70);
            this.liSN.LocalizableHeadTextKeyword = "SN";
            this.liSN.Tapped += new System.EventHandler(this.liSN_Click);
            // 
            // liRange
            // 
            this.liRange.Size = new System.Drawing.Size(480, 70);
            this.liRange.LocalizableHeadTextKeyword = "Sensor_TRange";
            this.liRange.Tapped += new System.EventHandler(this.liTRange_Click);
            // 
            // liSensor
            // 
            this.liSensor.Size = new System.Drawing.Size(480, 70);
            this.liSensor.LocalizableHeadTextKeyword = "Sensor";
            this.liSensor.HeadTextAlignment = Alignment.MiddleLeft;
            this.liSensor.HeadTextWidth = 240;
            this.liSensor.Alignment = VALBERA.Windows.Forms.Alignment.RightInMiddle;
            this.liSensor.OptionsTexts = new string[] { "T", "E", "J", "K", "N" };
            this.liSensor.TailTextColor = System.Drawing.Color.White;
            // 
            // liType
            // 
            this.liType.Size = new System.Drawing.Size(480, 70);
            this.liType.LocalizableHeadTextKeyword = "SPRTCalculator_Parameter_Type";
            this.liType.HeadTextAlignment = Alignment.MiddleLeft;
            this.liType.HeadTextWidth = 240;
            this.liType.Alignment = Alignment.RightInMiddle;
            liType.OptionsTexts = new string[] { StringsManager.GetString("Sensor_Offset"), StringsManager.GetString("Sensor_Polynomial") };
            this.liType.TailTextColor = System.Drawing.Color.White;
            this.liType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.liType_OnOptionsSelectedChanged);
            // 
            // liOffset
            // 
            this.liOffset.Size = new System.Drawing.Size(480, 70);
            this.liOffset.LocalizableHeadTextKeyword = "Sensor_Offset";
            this.liOffset.Tapped += new System.EventHandler(this.liOffset_Tapped);
            //
            //liOrder
            //
            this.liOrder.Size = new System.Drawing.Size(480, 70);
            this.liOrder.LocalizableHeadTextKeyword = "Sensor_NTC_Order";
            this.liOrder.HeadTextAlignment = Alignment.MiddleLeft;
            this.liOrder.HeadTextWidth = 240;
            this.liOrder.Alignment = Alignment.RightInMiddle;
            liOrder.OptionsTexts = new string[] { "1", "2", "3" };
            this.liOrder.TailTextColor = System.Drawing.Color.White;
            // 
            // liParameters
            // 
            this.liParameters.Size = new System.Drawing.Size(480, 70);
            this.liParameters.LocalizableHeadTextKeyword = "Sensor_Modified";
            this.liParameters.Tapped += new System.EventHandler(this.liParameters_Tapped);
            // 
            // liCalDate
            // 
            this.liCalDate.Size = new System.Drawing.Size(480, 70);
            this.liCalDate.LocalizableHeadTextKeyword = "Sensor_CalDate";
            this.liCalDate.Tapped += new System.EventHandler(this.liCalDate_Click);
            // 
            // liNextCalDate
            // 
            this.liNextCalDate.Size = new System.Drawing.Size(480, 70);
            this.liNextCalDate.LocalizableHeadTextKeyword = "Sensor_NextCalDate";
            this.liNextCalDate.Tapped += new System.EventHandler(this.liNextCalDate_Click);
            // 
            // liNote
            // 
            this.liNote.Size = new System.Drawing.Size(480, 70);
            this.liNote.LocalizableHeadTextKeyword = "Note";
            this.liNote.Tapped += new System.EventHandler(this.liNote_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Size = new System.Drawing.Size(240, 60);
            this.btnDelete.Location = new System.Drawing.Point(240, 740);
            this.btnDelete.TransParent = false;
            this.btnDelete.Tapped += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Size = new System.Drawing.Size(240, 60);
            this.btnEdit.Location = new System.Drawing.Point(0, 740);
            this.btnEdit.TransParent = false;
            this.btnEdit.Tapped += new System.EventHandler(this.btnEdit_Tapped);
            // 
            // SensorCustomTCInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SensorCustomTCInfoForm";
            this.Text = "SensorCustomTCInfoForm";
            this.Controls.Add(titleBar);
            this.Controls.Add(liName);
            this.Controls.Add(liSN);
            this.Controls.Add(liRange);
            this.Controls.Add(liSensor);
            this.Controls.Add(liType);
            this.Controls.Add(liOffset);
            this.Controls.Add(liOrder);
            this.Controls.Add(liParameters);
            this.Controls.Add(liCalDate);
            this.Controls.Add(liNextCalDate);            
            this.Controls.Add(liNote);
            this.Controls.Add(btnDelete);
            this.Controls.Add(btnEdit);
            this.ResumeLayout(false);
        }

        #endregion
        /// <summary>
        /// SetItemsEditEnable sets this to New, Edit or Check depending on the mode.
        /// </summary>
        public string Title
        {
            get
            {
                return this.titleBar.Title;
            }
            set
            {
                this.titleBar.Title = value;
            }
        }
        #endregion
        #region 属性
        /// <summary>
        /// The sensor being shown; on the first save of a new sensor, GetNewSensorInfo replaces it
        /// with a freshly built object.
        /// </summary>
        public CustomTCSensor sensorInfo
        {
            get { return gp; }
            private set { gp = value; }
        }
        #endregion
        #region 方法
        /// <summary>
        /// Order matters: InitializeComponent creates the rows, InitControls places them on page1,
        /// and only then can SetItemsEditEnable style them. Rows are editable only for a new
        /// sensor.
        /// </summary>
        public SensorCustomTCInfoForm(bool isNew)
        {
            //
            // 必须的设计器支持
            //
            InitializeComponent();
            this.isNew = isNew;
            // With DialogResult None, tapping a title button does not close the dialog by itself;
            // onBackClick and OnOkClick set DialogResult only once their checks pass.
            titleBar.LeftButton.DialogResult = DialogResult.None;
            titleBar.LeftButton.Tapped += new EventHandler(onBackClick);//返回
            titleBar.RightButton.Tapped += new EventHandler(OnOkClick); //保存         
            titleBar.RightButton.DialogResult = DialogResult.None;            
            titleBar.RightButton.Image = ImagesManager.General.Ok;
            btnDelete.Image = ImagesManager.File.File_Delete;
            btnEdit.Image = ImagesManager.BottomWhiteButton.Edit;            
            InitControls();
            SetItemsEditEnable(isNew);
        }

        //构造函数，新建一个传感器
        public SensorCustomTCInfoForm()
            : this(true)
        {
            // Default new sensor, with arguments in the same order as GetNewSensorInfo: empty
            // name, unit C, range -273 to 400, calibrated now with 365 days validity, empty SN,
            // note null, offset type 0 on base T, the form's empty orderParam, and offset 0.
            this.sensorInfo = new CustomTCSensor(Guid.NewGuid(), string.Empty, SensorType.UUT, ElectricUnit.mV.Id, TemperatureUnit.C.Id, -273, 400, DateTime.Now, 365, string.Empty, null, 0, TCS.TC.T.Name, orderParam, 0, false);
            // Set before Relayout so that a new sensor opens in the editable layout with the Edit
            // and Delete buttons hidden.
            this.isEdit = true;
            this.isNew = true;
            SetSensorInfo();
            Relayout();
        }

        public SensorCustomTCInfoForm(CustomTCSensor sensorInfo, bool isNew)
            : this(isNew)
        {
            // The save button is shown only for a new sensor; an existing one opens read-only
            // until btnEdit switches the form to edit mode.
            titleBar.RightButton.Visible = isNew;
            this.sensorInfo = sensorInfo;
            SetSensorInfo();
            Relayout();
        }
        #region 初始化
        /// <summary>
        /// 初始化控件属性
        /// </summary>
        private void InitControls()
        {
                // Rows are stacked 70 px apart. The offset and order rows share one slot, and only
                // one of them is ever visible; the parameters row shares the calibration date slot
                // until Relayout moves the date down.
                panel.Location = new System.Drawing.Point(0, 120);
                panel.AutoScroll = false;
                page1.AutoScroll = false;
                page2.AutoScroll = false;
                panel.Size = new System.Drawing.Size(480, 680);
                panel.FooterHeight = 30;
                panel.Parent = this;
                page1.Parent = panel;
                page2.Parent = this;
                // page2 stays hidden until Relayout decides that some rows must overflow onto it.
                page2.Visible = false;
                liName.Location = new System.Drawing.Point(0, 0);
                liSN.Location = new System.Drawing.Point(0, 70);
                liRange.Location = new System.Drawing.Point(0, 140);
                liSensor.Location = new System.Drawing.Point(0, 210);
                liType.Location = new System.Drawing.Point(0, 280);
                liOffset.Location=liOrder.Location = new System.Drawing.Point(0, 350);
                liCalDate.Location=liParameters.Location = new System.Drawing.Point(0, 420);
                liParameters.Visible = false;
                liNextCalDate.Location = new System.Drawing.Point(0, 490);
                liNote.Location = new System.Drawing.Point(0, 560);
                this.liName.Parent = page1;
                this.liSN.Parent = page1;
                this.liSensor.Parent = page1;
                this.liRange.Parent = page1;
                this.liType.Parent = page1;
                this.liOffset.Parent = page1;
                this.liOrder.Parent = page1;
                this.liParameters.Parent = page1;
        }
        /// <summary>
        /// 界面布局
        /// </summary>
        private void Relayout()
        {
            this.SuspendLayout();
            // Edit layout: the panel runs from 120 to 800 (120 + 680) because the Edit and Delete
            // buttons are hidden. With the offset type, every row fits on page1. With the
            // polynomial type, the parameters row takes y=420 and pushes the dates down, so the
            // note moves to the top of page2.
            if (this.isEdit)
            {
                this.panel.Size = new System.Drawing.Size(480, 680);
                panel.Parent = this;
                page1.Parent = panel;
                page2.Parent = this;
                page2.Visible = false;
                this.btnEdit.Visible = this.btnDelete.Visible = false;
                if (this.liType.SelectedIndex == 0)
                {
                    this.liCalDate.Location = new System.Drawing.Point(0, 420);
                    this.liNextCalDate.Location = new System.Drawing.Point(0, 490);
                    this.liNote.Location = new System.Drawing.Point(0, 560);
                    this.liCalDate.Parent = page1;
                    this.liNextCalDate.Parent = page1;
                    this.liNote.Parent = page1;
                    this.liParameters.Visible = false;
                }
                else
                {
                    this.liCalDate.Location = new System.Drawing.Point(0, 490);
                    this.liNextCalDate.Location = new System.Drawing.Point(0, 560);
                    this.liNote.Location = new System.Drawing.Point(0, 0);
                    this.liCalDate.Parent = page1;
                    this.liNextCalDate.Parent = page1;
                    // page1 now holds nine rows ending at y=630, so the note becomes the only row
                    // on page2, and page2 joins the panel as a second flip page.
                    this.liNote.Parent = page2;
                    page2.Parent = panel;
                    page2.Visible = true;
                    this.liParameters.Visible = true;
                }
            }
            else
            {
                this.btnEdit.Visible = this.btnDelete.Visible = true;
                // The panel ends at 120 + 620 = 740, which is exactly where the Edit and Delete
                // buttons start, so they stay uncovered.
                this.panel.Size = new System.Drawing.Size(480, 620);
                panel.Parent = this;
                page1.Parent = panel;
                page2.Parent = panel;
                page2.Visible = true;
                // View layout: the shorter panel always uses page2. The note goes there for the
                // offset type; for the polynomial type, the next calibration date also moves to
                // page2 at y=0, with the note below it at 70.
                if (liType.SelectedIndex == 0)
                {
                    this.liCalDate.Location = new System.Drawing.Point(0, 420);
                    this.liNextCalDate.Location = new System.Drawing.Point(0, 490);
                    this.liNote.Location = new System.Drawing.Point(0, 0);
                    this.liCalDate.Parent = page1;
                    this.liNextCalDate.Parent = page1;
                    this.liNote.Parent = page2;
                    this.liParameters.Visible = false;
                }
                else
                {
                    this.liCalDate.Location = new System.Drawing.Point(0, 490);
                    this.liNextCalDate.Location = new System.Drawing.Point(0, 0);
                    this.liNote.Location = new System.Drawing.Point(0, 70);
                    this.liCalDate.Parent = page1;
                    this.liNextCalDate.Parent = page2;
                    this.liNote.Parent = page2;
                    this.liParameters.Visible = true;
                }                
            }
            this.ResumeLayout();
            this.page1.Refresh();
            this.page2.Refresh();
            this.panel.Refresh();
        }

        //设置传感器信息
        private void SetSensorInfo()
        {
            // Copies the sensor into the rows and fields. The type is selected first, and the type
            // handler is called last so that row visibility and layout match the loaded correction
            // type.
            this.unit = TemperatureUnit.Parse(this.sensorInfo.TemperatureUnitId);
            this.liName.TailText = this.sensorInfo.Name;
            this.liSN.TailText = this.sensorInfo.SN;
            this.liType.SelectedIndex = this.sensorInfo.ParamType;
            this.liOffset.TailText = this.sensorInfo.OffsetOrOrder.ToString();
            // OffsetOrOrder holds the order (1 to 3) for polynomial sensors, so order 3 selects
            // index 2 of the options {1, 2, 3}.
            this.liOrder.SelectedIndex = (int)sensorInfo.OffsetOrOrder-1;
            this.liCalDate.TailText = this.sensorInfo.CalibrateDate.ToShortDateString();
            // The next calibration date is not stored as such; it is derived as CalibrateDate plus
            // IndateDays, so 365 days of validity shows a date one year after calibration.
            this.liNextCalDate.TailText = this.sensorInfo.CalibrateDate.AddDays(sensorInfo.IndateDays).ToShortDateString();
            this.liNote.TailText = this.sensorInfo.Note;
            this.liSensor.SelectedIndex = GetLiSensorIndex();
            this.tMin = this.sensorInfo.TMin;
            this.tMax = this.sensorInfo.TMax;
            this.unit = (TemperatureUnit)Units.GetUnitById(this.sensorInfo.TemperatureUnitId);
            // Shown as "(min~max)" followed by the unit name, for example "(-273~400)C".
            this.liRange.TailText = string.Format("({0}~{1}){2}", tMin, tMax, this.unit.Name);
            if (sensorInfo != null)
                orderParam = new Dictionary<double, double>(sensorInfo.SensorParameter);            
            // Called directly with null arguments; the handler reads only liType.SelectedIndex.
            this.liType_OnOptionsSelectedChanged(this.liType, null);
        }
        /// <summary>
        /// Maps the base type name onto its index in liSensor's options {T, E, J, K, N}; any other
        /// name falls back to index 0 (T). GetLiSensorSelectSensor does the reverse mapping.
        /// </summary>
        private int GetLiSensorIndex()
        {
            switch (sensorInfo.BaseTCName)
            {
                case "T":
                    return 0;
                case "E":
                    return 1;
                case "J":
                    return 2;
                case "K":
                    return 3;
                case "N":
                    return 4;
                default:
                    return 0;
            }
        }
        private string GetLiSensorSelectSensor()
        {
            switch (liSensor.SelectedIndex)
            {
                case 0:
                    return "T";
                case 1:
                    return "E";
                case 2:
                    return "J";
                case 3:
                    return "K";
                case 4:
                    return "N";
                default:
                    return "T";
            }
        }
        //设置控件是否可编辑
        private void SetItemsEditEnable(bool enable)
        {
            // One chained assignment gives every row the same enabled state.
            this.liName.Enabled =
            this.liSN.Enabled =
            this.liRange.Enabled =
            this.liSensor.Enabled =
            this.liType.Enabled =
            this.liOffset.Enabled =
            this.liParameters.Enabled =
            this.liOrder.Enabled =            
                this.liCalDate.Enabled =
                this.liNextCalDate.Enabled =
                this.liNote.Enabled =
                enable;

            // Editable text rows use the Link style; combo rows instead show or hide their tail
            // arrow image, then repaint.
            this.liName.ItemStyle =
            this.liSN.ItemStyle =
            this.liRange.ItemStyle =
            this.liOffset.ItemStyle =
            this.liParameters.ItemStyle =
            this.liCalDate.ItemStyle =
                            this.liNextCalDate.ItemStyle =
            this.liNote.ItemStyle = enable ? ListItemStyle.Link : ListItemStyle.Normal;
            this.liSensor.TailImageVisible =
            this.liType.TailImageVisible =
            this.liOrder.TailImageVisible = enable;
            this.liSensor.Refresh();
            this.liType.Refresh();
            this.liOrder.Refresh();


            // A new sensor shows New; an existing sensor in edit mode shows Edit; otherwise Check.
            // The left button shows Cancel while editing and Back while viewing.
            this.Title = enable ? (this.isNew ? StringsManager.GetString("New") : StringsManager.GetString("Edit")) : StringsManager.GetString("Check");
            titleBar.LeftButton.Image = enable ? ImagesManager.General.Cancel : ImagesManager.General.Back;
        }

        //返回按钮操作
        private void onBackClick(object sender, EventArgs e)
        {
            // Cancelling an edit of a stored sensor only drops back to the view layout and hides
            // save; the form stays open.
            if (isEdit && !isNew)
            {
                this.SetItemsEditEnable(false);
                isEdit = false;
                titleBar.RightButton.Visible = false;
                this.Relayout();
                return;
            }
            if (isNew)
            {
                // Leaving a new sensor asks before discarding; Cancel keeps the form open.
                if (VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("DataLogger_DiscardData"), this.sensorInfo.Name,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                {
                    return;
                }
            }
            this.DialogResult = DialogResult.Cancel;
        }

        //保存按钮操作
        private void OnOkClick(object sender, EventArgs e)
        {
            try
            {
                // Dates are parsed back from their short-date text. IndateDays becomes the
                // whole-day difference, so a next date 365 days after calibration stores 365.
                DateTime start = DateTime.Parse(liCalDate.TailText);
                DateTime end = DateTime.Parse(liNextCalDate.TailText);
                TimeSpan days = end - start;
                // Writes "0" into an empty offset, so the double.Parse of liOffset.TailText
                // further down always gets a value.
                this.CheckNotNullParams();
                List<string> errorStrings;               
                // On failure, the numbered list of problem rows is shown and the form stays open.
                if (!this.CheckNoErrorParams(out errorStrings))
                {                   
                    VALBERA.Core.Sound.Error();
                    this.ErrorMessage(errorStrings.ToArray());
                    return;
                }
                if (this.isNew)
                {
                    // Single quotes are doubled in the name and SN used for the duplicate check,
                    // and the same doubling applies to the stored values.
                    if (!SensorMgrForm.NameRepetitionCheck(this.liName.TailText.Replace("'", "''"), this.liSN.TailText, SystemSettings.SPRTDisplay,SensorsCheck.CustomTC))
                    {
                        // Its message contains "name", so the catch block marks the name or SN row
                        // instead of showing a popup.
                        throw new Exception("Name repetition");
                    }
                    GetNewSensorInfo(start, days);
                    this.sensorInfo.IsReadOnly = false;
                    DataAccess.TableUUTSensor.AddSensor(this.sensorInfo);
                    // Cleared once the record is added, so the form no longer treats the sensor as
                    // new.
                    isNew = false;
                }
                else//编辑
                {
                    // The edit path changes the existing object in place (old is the same
                    // reference as sensorInfo), then calls Update and writes it through
                    // UpdateSensor.
                    CustomTCSensor old = sensorInfo;
                    old.Name = this.liName.TailText.Replace("'", "''");
                    old.TMin = this.tMin;
                    old.TMax = this.tMax;
                    old.TemperatureUnitId = this.unit.Id;
                    old.SN = this.liSN.TailText.Replace("'", "''");
                    old.Note = this.liNote.TailText.Replace("'", "''");
                    old.IsReadOnly = false;
                    old.CalibrateDate = start;
                    old.IndateDays = (int)days.TotalDays;
                    old.SensorParameter =orderParam;
                    old.ParamType =(byte) this.liType.SelectedIndex;
                    old.BaseTCName = GetLiSensorSelectSensor();
                    // For the offset type, the number from the offset row is stored; for the
                    // polynomial type, the order is stored, for example index 2 gives 3.
                    old.OffsetOrOrder = this.liType.SelectedIndex == 0 ? double.Parse(this.liOffset.TailText) : liOrder.SelectedIndex+1;
                    old.Update();
                    DataAccess.TableUUTSensor.UpdateSensor(old);
                }
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // An error whose message mentions "name" marks the name or SN row, as sensors are
                // displayed; any other error is told in a message.
                if (ex.Message.ToLower().Contains("name"))
                {
                    // Duplicates are keyed by the display setting, so only the row in use is
                    // marked: the name row turns to the theme's error colour, while in SN mode the
                    // SN row is just repainted.
                    if (VALBERA.Core.Settings.SystemSettings.SPRTDisplay == VALBERA.Core.Settings.SensorDisplay.Name)
                    {
                        this.liName.TailTextColor = VALBERA.Resources.ThemesManager.Theme.ErrorTextClr;
                        this.liName.Refresh();
                    }
                    else
                    {
                        this.liSN.Refresh();
                    }
                }
                else
                {
                    VALBERA.Core.Sound.Error();
                    // Any other failure, including parse errors, is shown with the exception
                    // message under the save-error title.
                    VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(ex.Message, VALBERA.Resources.StringsManager.GetString("Sensor_MsgSaveError"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void GetNewSensorInfo(DateTime start, TimeSpan days)
        {
            // Builds a new sensor with a fresh Guid from the current rows and fields; the
            // correction value follows the same offset-or-order rule as the edit path.
            this.sensorInfo = new CustomTCSensor(System.Guid.NewGuid(), this.liName.TailText.Replace("'", "''"), SensorType.UUT, ElectricUnit.mV.Id, this.unit.Id, this.tMin, this.tMax, start, (int)days.TotalDays, this.liSN.TailText.Replace("'", "''"), this.liNote.TailText, (byte)liType.SelectedIndex,GetLiSensorSelectSensor(),orderParam,liType.SelectedIndex==0? double.Parse( liOffset.TailText):liOrder.SelectedIndex+1);
        }

        // 保存时将为空的参数置为零

        private bool CheckNotNullParams()
        {
            // Checks only the offset row, and always returns true.
            List<ucListItem> controls = new List<ucListItem>();
            controls.Add(this.liOffset);
            foreach (ucListItem control in controls)
            {
                if (string.IsNullOrEmpty(control.TailText))
                {
                    control.TailText = "0";
                }
            }
            return true;
        }

        //检查必填参数是否完整
        private bool CheckNoErrorParams(out List<string> errorItems)
        {
            // Errors are numbered in order of discovery. An empty name comes first, then an empty
            // SN, then a bad correction; for example, an empty SN plus a parameter count that does
            // not match gives "1、" with the SN head text and "2、" with the correction label.
            errorItems = new List<string>();           
            List<ucListItem> controls = new List<ucListItem>();
            bool result = true;
            controls.Add(this.liName);
                controls.Add(this.liSN);
            int n = 0;
            foreach (ucListItem control in controls)
            {
                if (string.IsNullOrEmpty(control.TailText))
                {
                    n = n + 1;
                    result = false;
                    errorItems.Add(n + "、" + control.HeadText);
                }
            }
            // Offset type: the offset must not be empty. Polynomial type: orderParam must hold
            // order + 1 entries, for example 4 for order 3.
            if ((liType.SelectedIndex == 0 && string.IsNullOrEmpty(this.liOffset.TailText))||(liType.SelectedIndex==1&&orderParam.Keys.Count!=liOrder.SelectedIndex+2 ))
            {
                result = false;
                n += 1;
                // The label names whichever correction row is in use: Offset when the offset row
                // is visible, otherwise Modified.
                errorItems.Add(n + "、" + (liOffset.Visible?StringsManager.GetString("Sensor_Offset"):StringsManager.GetString("Sensor_Modified")));
            }
            return result;
        }

        //错误信息弹出，列出错误项目
        private void ErrorMessage(string[] errorItems)
        {            
            // One item per line; the trailing line break is trimmed, and the list appears under
            // the "items must not be empty" heading.
            StringBuilder errorItemString = new StringBuilder();
            foreach (string errorItem in errorItems)
            {
                errorItemString.Append(errorItem);
                errorItemString.Append("\r\n");
            }
            VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(string.Format("{0}\r\n{1}",VALBERA.Resources.StringsManager.GetString("Sensor_MsgItemsNotNull") ,errorItemString.ToString().TrimEnd('\r', '\n')), VALBERA.Resources.StringsManager.GetString("Sensor_MsgSaveError"),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        #endregion

        #region 点击事件
        //姓名点击事件
        private void liName_Click(object sender, EventArgs e)
        {
            using (KeypadBox keyPadBox = new KeypadBox())
            {
                keyPadBox.Title = this.liName.HeadText;
                keyPadBox.PadText = this.liName.TailText;
                // The name is limited to 14 characters, like the SN and the note; only the note
                // may be left empty.
                keyPadBox.MaxLength = 14;
                if (keyPadBox.ShowDialog() == DialogResult.OK)
                {
                    this.liName.ForeColor = System.Drawing.Color.White;
                    this.liName.TailText = keyPadBox.PadText;
                }
            }
        }

        //温度范围点击事件
        private void liTRange_Click(object sender, EventArgs e)
        {            
            // The dialog receives the current range in the display unit, rounded to 4 decimals,
            // with limits from absolute zero to 9999 °C, also converted. On OK, the fields get the
            // values converted back to Celsius, while the text shows the values as entered.
            using (VALBERA.UI.Components.Components.NewNumericRangeBox newNumericRangeBox = new VALBERA.UI.Components.Components.NewNumericRangeBox(this.liRange.HeadText, Math.Round(this.unit.ConvertFromCelsius(this.tMin), 4), Math.Round(this.unit.ConvertFromCelsius(this.tMax), 4),
                 4, Math.Round(TemperatureUnit.ConvertFromCelsius(ABSOLUTEZERO, this.unit),4), Math.Round(TemperatureUnit.ConvertFromCelsius(9999f, this.unit), 4), false,unit,true, null))
            {
                newNumericRangeBox.Unit = unit;
                newNumericRangeBox.UnitVisible = true;
                if (newNumericRangeBox.ShowDialog() == DialogResult.OK)
                {
                    this.tMin = unit.ConvertToCelsius(newNumericRangeBox.Lower);
                    this.tMax = unit.ConvertToCelsius(newNumericRangeBox.Upper);
                    this.liRange.TailText = string.Format("({0}~{1}){2}", newNumericRangeBox.Lower, newNumericRangeBox.Upper, this.unit.Name);
                }
            }
        }

        //检定日期点击事件
        private void liCalDate_Click(object sender, EventArgs e)
        {
            // The date now shown is parsed and used as the dialog's starting date.
            DateTime minValue = DateTime.Parse(liCalDate.TailText);
            using (DateEditForm dateEditForm = new DateEditForm(false, new DateTimeEx(minValue)))
            {
                dateEditForm.Title = this.liCalDate.HeadText;
                if (dateEditForm.ShowDialog() == DialogResult.OK)
                {
                    liCalDate.TailText = dateEditForm.CurrentDate.ToShortDateString();
                }
            }
        }

        //下一检归日期点击事件
        private void liNextCalDate_Click(object sender, EventArgs e)
        {
            DateTime minValue = DateTime.Parse(liNextCalDate.TailText);
            using (DateEditForm dateEditForm = new DateEditForm(false, new DateTimeEx(minValue)))
            {
                dateEditForm.Title = this.liNextCalDate.HeadText;
                if (dateEditForm.ShowDialog() == DialogResult.OK)
                {
                    liNextCalDate.TailText = dateEditForm.CurrentDate.ToShortDateString();
                }
            }
        }

        //序列号点击事件
        private void liSN_Click(object sender, EventArgs e)
        {
            using (KeypadBox keyPadBox = new KeypadBox())
            {
                keyPadBox.Title = this.liSN.HeadText;
                keyPadBox.PadText = this.liSN.TailText;
                keyPadBox.MaxLength = 14;
                if (keyPadBox.ShowDialog() == DialogResult.OK)
                {
                    this.liSN.TailText = keyPadBox.PadText;
                }
            }
        }

        //说明点击事件
        private void liNote_Click(object sender, EventArgs e)
        {
            using (KeypadBox keyPadBox = new KeypadBox())
            {
                keyPadBox.Title = this.liNote.HeadText;
                keyPadBox.PadText = this.liNote.TailText;
                keyPadBox.IsEmptyable = true;
                keyPadBox.MaxLength = 14;
                if (keyPadBox.ShowDialog() == DialogResult.OK)
                {
                    this.liNote.TailText = keyPadBox.PadText;
                }
            }
        }
      
        /// <summary>
        /// A stored sensor that is in use cannot be edited. When sensor data security is on and a
        /// data password is set, the password must be entered before edit mode starts.
        /// </summary>
        private void btnEdit_Tapped(object sender, EventArgs e)
        {
            if (!this.isNew)
            {
                // Shows a warning and leaves the form in view mode.
                if (Temperature.IsSensorUnderUse(sensorInfo))
                {
                    VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("Sensor_MsgInUse"), this.sensorInfo.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            if (AuthorityManager.EnabledSensorDataSecurity)
            {
                string password = AuthorityManager.DataPassword;
                if (!string.IsNullOrEmpty(password))
                {
                    if (!AuthorityManagerHelper.CheckPassword(password, AuthorityManager.ManagerPasswords, StringsManager.GetString("Password"))) return;
                }
            }
            // Edit mode shows save, enables the rows and switches to the edit layout.
            this.isEdit = true;
            titleBar.RightButton.Visible = true;
            this.SetItemsEditEnable(true);
            this.Relayout();
        }

        /// <summary>
        /// Deleting needs four steps in order: an in-use check, a confirmation, the optional
        /// password, then deletion by Id. The form then closes with Cancel, not OK.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (!this.isNew)
            {
                if (Temperature.IsSensorUnderUse(sensorInfo))
                {
                    VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("Sensor_MsgInUse"), this.sensorInfo.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            if (VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("Sensor_DeleteSensors"), VALBERA.Resources.StringsManager.GetString("Sensor_CustomTC"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
            {
                return;
            }
            if (AuthorityManager.EnabledSensorDataSecurity)
            {
                string password = AuthorityManager.DataPassword;
                if (!string.IsNullOrEmpty(password))
                {
                    if (!AuthorityManagerHelper.CheckPassword(password, AuthorityManager.ManagerPasswords, StringsManager.GetString("Password"))) return;
                }
            }
            DataAccess.TableUUTSensor.DeleteSensor(this.sensorInfo.Id);
            this.DialogResult = DialogResult.Cancel;
        }

        private void liOffset_Tapped(object sender, EventArgs e)
        {
            // Offset is limited to -100 to 100 with 3 decimals, labelled with the display unit's
            // name.
            using (NewNumericBox offsetNumeric = new NewNumericBox(-100, 100, 3,unit.Name))
            {
                offsetNumeric.Value = double.Parse(liOffset.TailText);
                if (offsetNumeric.ShowDialog() == DialogResult.OK)
                {                    
                    liOffset.TailText = offsetNumeric.ValueText;
                }
            }
        }

        /// <summary>
        /// The offset type shows only the offset row; the polynomial type shows the order and
        /// parameters rows. Relayout then repositions the rows below them.
        /// </summary>
        private void liType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            this.SuspendLayout();
            if (liType.SelectedIndex == 0)
            {
                liOffset.Visible = true;
                liOrder.Visible = false;
                liParameters.Visible = false;
            }
            else
            {
                liOffset.Visible = false;
                liOrder.Visible = true;
                liParameters.Visible = true;
            }
            this.Relayout();
            this.ResumeLayout();
        }

        private void liParameters_Tapped(object sender, EventArgs e)
        {
            // Asks for order + 1 parameters, the same count CheckNoErrorParams demands. The
            // dictionary is replaced with a copy only on OK.
            using (SensorCalibratorParamsForm sensorCalibratorParamsForm = new SensorCalibratorParamsForm(liOrder.SelectedIndex + 2,orderParam,tMin,tMax))
            {
                if (sensorCalibratorParamsForm.ShowDialog() == DialogResult.OK)
                {
                    this.orderParam = new Dictionary<double, double>(sensorCalibratorParamsForm.ParamDic);
                }
            }
        }
        #endregion
        #endregion
    }
}
