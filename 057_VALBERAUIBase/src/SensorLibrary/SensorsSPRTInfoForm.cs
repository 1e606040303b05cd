/*
 * Shows one platinum resistance thermometer sensor record from the sensor library and lets the
 * user view it, create it, edit it or delete it. Each constructor copies the sensor into list
 * items through SetSensorInfo, picks the low- and high-range coefficient sets (LRType, HRType) and
 * calls ReShowListItems, which lays only the relevant rows onto flip pages. Edits live only in the
 * items' tail texts until OK, which checks them, parses them back and adds or updates the record
 * through TableUUTSensor. The temperature range is kept in Celsius in tMin/tMax, and changing it
 * reruns GetLRHRFromRange to choose the coefficient sets. The isNew and isEdit flags decide the
 * title, the buttons, the page size and what Back does.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Core;
using VALBERA.Core.Settings;
using VALBERA.Module.Temperature;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using SelreFen.SensorLib;
using SelreFen.SensorLib.DataAccess;
using SelreFen.SensorLib.Sensors;
using SelreFen.Application.Core;
using VALBERA.UI.Components.Components;

namespace VALBERA.UI.Base.SensorLibrary
{
    /// <summary>
    /// Modal form whose DialogResult reports the outcome: OK after a successful save, Cancel after
    /// Back or after a delete.
    /// </summary>
    public class SensorsSPRTInfoForm : ucForm
    {
        #region PubValue
        /// <summary>
        /// 绝对零度
        /// </summary>
        public const double ABSOLUTEZERO = -273.15;

        // 低区间下拉列表 标记路径
        public static readonly string[] LR_TYPE_STRINGS =  {
            "a4,b4:(-189.3442~0.01)℃", 
            "a5,b5:(-38.8344~0)℃","None"};
        // 高区间下拉列表 标记路径
        public static readonly string[] HR_TYPE_STRINGS = { 
            "a6,b6,c6,d,W660_323:(0~961.78)℃", 
            "a7,b7,c7:(0~660.323)℃",
            "a8,b8:(0~419.527)℃",
            "a9,b9:(0~231.928)℃", 
            "a10:(0~156.5985)℃",
            "a11:(0~29.7646)℃"};

        #region IDispose
        /// <summary>
        /// Disposes the designer container when disposing managed resources, then lets the base
        /// form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        /// <summary>
        /// Designer setup: only titleBar, btnDelete and btnEdit are added to the form here. The
        /// positions and sizes given to the list items are overwritten by ReShowListItems, which
        /// moves them onto flip pages.
        /// </summary>
        private void InitializeComponent()
        {
            this.liHRType = new VALBERA.Windows.Forms.ucListComboItem();
            this.liLRType = new VALBERA.Windows.Forms.ucListComboItem();
            this.liD = new VALBERA.Windows.Forms.ucListItem();
            this.liNote = new VALBERA.Windows.Forms.ucListItem();
            this.liSN = new VALBERA.Windows.Forms.ucListItem();
            this.liNextCalDate = new VALBERA.Windows.Forms.ucListItem();
            this.liCalDate = new VALBERA.Windows.Forms.ucListItem();
            this.liTRange = new VALBERA.Windows.Forms.ucListItem();
            this.liA4 = new VALBERA.Windows.Forms.ucListItem();
            this.liW660_323 = new VALBERA.Windows.Forms.ucListItem();
            this.liB4 = new VALBERA.Windows.Forms.ucListItem();
            this.liC = new VALBERA.Windows.Forms.ucListItem();
            this.liB = new VALBERA.Windows.Forms.ucListItem();
            this.liA = new VALBERA.Windows.Forms.ucListItem();
            this.liRtp = new VALBERA.Windows.Forms.ucListItem();
            this.liName = new VALBERA.Windows.Forms.ucListItem();
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.btnDelete = new VALBERA.Windows.Forms.ucToolButton();
            this.btnEdit = new VALBERA.Windows.Forms.ucToolButton();
            this.SuspendLayout();
            // 
            // btnEdit
            // 
            this.btnEdit.Size = new System.Drawing.Size(240, 60);
            this.btnEdit.Location = new System.Drawing.Point(0, 740);
            this.btnEdit.Border = true;
            this.btnEdit.Visible = false;
            this.btnEdit.Tapped += new System.EventHandler(this.btnEdit_Tapped);
            // 
            // liHRType
            // 
            this.liHRType.HeadText = "Positive temperature params";
            this.liHRType.LocalizableHeadTextKeyword = "Sensor_SPRT_HRType";
            this.liHRType.Location = new System.Drawing.Point(0, 220);
            this.liHRType.Name = "liHRType";
            this.liHRType.Size = new System.Drawing.Size(480, 75);
            this.liHRType.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.LeftCenter;
            this.liHRType.HeadTextWidth = 190;
            this.liHRType.TabIndex = 17;
            this.liHRType.Alignment = VALBERA.Windows.Forms.Alignment.CenterCenter;
            this.liHRType.OptionsTexts = new string[] {
                "A6,B6,C6,D,W660_323", 
                "A7,B7,C7", 
                "A8,B8",
                "A9,B9",
                "A10",
                "A11"};
            this.liHRType.TailTextColor = System.Drawing.Color.White;
            this.liHRType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.liHRType_OnOptionsSelectedChanged);
            // 
            // liLRType
            // 
            this.liLRType.HeadText = "Negative temperature params";
            this.liLRType.LocalizableHeadTextKeyword = "Sensor_SPRT_LRType";
            this.liLRType.Location = new System.Drawing.Point(0, 165);
            this.liLRType.Name = "liLRType";
            this.liLRType.Size = new System.Drawing.Size(480, 75);
            this.liLRType.TabIndex = 16;
            this.liLRType.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.LeftCenter;
            this.liLRType.HeadTextWidth = 240;
            this.liLRType.Alignment = VALBERA.Windows.Forms.Alignment.CenterCenter;
            this.liLRType.OptionsTexts = new string[] {"A4,B4","A5,B5"};
            this.liLRType.TailTextColor = System.Drawing.Color.White;
            this.liLRType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.liLRType_OnOptionsSelectedChanged);
            // 
            // liD
            // 
            this.liD.HeadText = "d";
            this.liD.LocalizableHeadTextKeyword = "";
            this.liD.Location = new System.Drawing.Point(5, 495);
            this.liD.Name = "liD";
            this.liD.Size = new System.Drawing.Size(530, 55);
            this.liD.TabIndex = 7;
            this.liD.Tapped += new System.EventHandler(this.liD_Click);
            // 
            // liNote
            // 
            this.liNote.HeadText = "Note";
            this.liNote.LocalizableHeadTextKeyword = "Note";
            this.liNote.Location = new System.Drawing.Point(0, 825);
            this.liNote.Name = "liNote";
            this.liNote.Size = new System.Drawing.Size(480, 75);
            this.liNote.TabIndex = 15;
            this.liNote.Tapped += new System.EventHandler(this.liNote_Click);
            // 
            // liSN
            // 
            this.liSN.HeadText = "Serial Number";
            this.liSN.LocalizableHeadTextKeyword = "SN";
            this.liSN.Location = new System.Drawing.Point(0, 55);
            this.liSN.Name = "liSN";
            this.liSN.Size = new System.Drawing.Size(480, 75);
            this.liSN.TabIndex = 14;
            this.liSN.Tapped += new System.EventHandler(this.liSN_Click);
            // 
            // liNextCalDate
            // 
            this.liNextCalDate.HeadText = "Next calibration date";
            this.liNextCalDate.LocalizableHeadTextKeyword = "Sensor_NextCalDate";
            this.liNextCalDate.Location = new System.Drawing.Point(0, 770);
            this.liNextCalDate.Name = "liNextCalDate";
            this.liNextCalDate.Size = new System.Drawing.Size(480, 55);
            this.liNextCalDate.TabIndex = 13;
            this.liNextCalDate.Tapped += new System.EventHandler(this.liNextCalDate_Click);
            // 
            // liCalDate
            // 
            this.liCalDate.HeadText = "Calibration date";
            this.liCalDate.LocalizableHeadTextKeyword = "Sensor_CalDate";
            this.liCalDate.Location = new System.Drawing.Point(0, 715);
            this.liCalDate.Name = "liCalDate";
            this.liCalDate.Size = new System.Drawing.Size(480, 75);
            this.liCalDate.TabIndex = 12;
            this.liCalDate.Tapped += new System.EventHandler(this.liCalDate_Click);
            // 
            // liTRange
            // 
            this.liTRange.HeadText = "Temperature range";
            this.liTRange.LocalizableHeadTextKeyword = "Sensor_TRange";
            this.liTRange.Location = new System.Drawing.Point(5, 110);
            this.liTRange.Name = "liTRange";
            this.liTRange.Size = new System.Drawing.Size(530, 55);
            this.liTRange.TabIndex = 11;
            this.liTRange.Tapped += new System.EventHandler(this.liTRange_Click);
            // 
            // liA4
            // 
            this.liA4.HeadText = "a4";
            this.liA4.LocalizableHeadTextKeyword = "";
            this.liA4.Location = new System.Drawing.Point(5, 330);
            this.liA4.Name = "liA4";
            this.liA4.Size = new System.Drawing.Size(530, 55);
            this.liA4.TabIndex = 8;
            this.liA4.Tapped += new System.EventHandler(this.liA4_Click);
            // 
            // liW660_323
            // 
            this.liW660_323.HeadText = "W(660.323℃)";
            this.liW660_323.LocalizableHeadTextKeyword = "";
            this.liW660_323.Location = new System.Drawing.Point(5, 660);
            this.liW660_323.Name = "liW660_323";
            this.liW660_323.Size = new System.Drawing.Size(530, 55);
            this.liW660_323.TabIndex = 10;
            this.liW660_323.Tapped += new System.EventHandler(this.liW660_323_Click);
            // 
            // liB4
            // 
            this.liB4.HeadText = "b4";
            this.liB4.LocalizableHeadTextKeyword = "";
            this.liB4.Location = new System.Drawing.Point(5, 385);
            this.liB4.Name = "liB4";
            this.liB4.Size = new System.Drawing.Size(530, 55);
            this.liB4.TabIndex = 9;
            this.liB4.Text = "ucListItem1";
            this.liB4.Tapped += new System.EventHandler(this.liB4_Click);
            // 
            // liC
            // 
            this.liC.HeadText = "c";
            this.liC.LocalizableHeadTextKeyword = "";
            this.liC.Location = new System.Drawing.Point(5, 440);
            this.liC.Name = "liC";
            this.liC.Size = new System.Drawing.Size(530, 55);
            this.liC.TabIndex = 6;
            this.liC.Tapped += new System.EventHandler(this.liC_Click);
            // 
            // liB
            // 
            this.liB.HeadText = "b";
            this.liB.LocalizableHeadTextKeyword = "";
            this.liB.Location = new System.Drawing.Point(5, 605);
            this.liB.Name = "liB";
            this.liB.Size = new System.Drawing.Size(530, 55);
            this.liB.TabIndex = 5;
            this.liB.Tapped += new System.EventHandler(this.liB_Click);
            // 
            // liA
            // 
            this.liA.HeadText = "a";
            this.liA.LocalizableHeadTextKeyword = "";
            this.liA.Location = new System.Drawing.Point(5, 550);
            this.liA.Name = "liA";
            this.liA.Size = new System.Drawing.Size(530, 55);
            this.liA.TabIndex = 4;
            this.liA.Tapped += new System.EventHandler(this.liA_Click);
            // 
            // liRtp
            // 
            this.liRtp.HeadText = "Rtp (Ω)";
            this.liRtp.LocalizableHeadTextKeyword = "";
            this.liRtp.Location = new System.Drawing.Point(5, 275);
            this.liRtp.Name = "liRtp";
            this.liRtp.Size = new System.Drawing.Size(530, 55);
            this.liRtp.TabIndex = 3;
            this.liRtp.Tapped += new System.EventHandler(this.liRtp_Click);
            // 
            // liName
            // 
            this.liName.HeadText = "Model/Name";
            this.liName.LocalizableHeadTextKeyword = "Sensor_Name";
            this.liName.Location = new System.Drawing.Point(5, 0);
            this.liName.Name = "liName";
            this.liName.Size = new System.Drawing.Size(530, 55);
            this.liName.TabIndex = 0;
            this.liName.Tapped += new System.EventHandler(this.liName_Click);
            // 
            // titleBar
            // 
            this.titleBar.LocalizableTitleKeyword = "";
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 10;
            this.titleBar.Title = "";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.None_BeigeText_Ok_Cancel;
            // 
            // btnDelete
            // 
            this.btnDelete.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.btnDelete.Location = new System.Drawing.Point(240, 740);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(240, 60);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.TransParent = false;
            this.btnDelete.Tapped += new System.EventHandler(this.btnDelete_Click);
            // 
            // SensorsSPRTInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnEdit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SensorsSPRTInfoForm";
            this.Text = "Setup_SensorsSPRTInfoForm";
            this.ResumeLayout(false);

        }
        #endregion
        #region Components

        /// <summary>
        /// Designer container released in Dispose; it stays null unless components are registered
        /// in it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;//组件

        private ucTitleBar titleBar;//标题

        /// <summary>
        /// Sensor being shown. It is the caller's object when one is passed in, and it is updated
        /// in place on save. For a new sensor it is replaced by GetNewSensorInfo.
        /// </summary>
        private SPRTSensor sensorInfo = null;//传感器对象（库数据）

        #region Params控件
        private ucListItem liName;
        /// <summary>
        /// The a, b, c and d rows are shared by all high-range sets; ReShowListItems renames their
        /// heads (a6, a7, ...) to match the chosen set.
        /// </summary>
        private ucListItem liRtp; private ucListItem liD; private ucListItem liC; private ucListItem liB; private ucListItem liA;
        /// <summary>
        /// Rows shared by both low-range sets; their heads read a4/b4 or a5/b5 depending on LRType.
        /// </summary>
        private ucListItem liA4; private ucListItem liB4;
        private ucListItem liW660_323;
        private ucListItem liTRange;
        private ucListItem liCalDate;
        private ucListItem liNextCalDate;
        private ucListItem liSN;
        private ucListItem liNote;
        private ucToolButton btnDelete;
        /// <summary>
        /// Combo choosing the high-range coefficient set; its option index equals HRType.
        /// </summary>
        private ucListComboItem liHRType;
        /// <summary>
        /// Combo choosing the low-range coefficient set; its option index equals LRType.
        /// </summary>
        private ucListComboItem liLRType;
        private ucToolButton btnEdit;
        #endregion

        #region Valus
        //内部温度变量
        private double tMin;
        /// <summary>
        /// Range limits are always stored in Celsius; they are converted to the display unit only
        /// for text and dialogs.
        /// </summary>
        private double tMax;
        /// <summary>
        /// Display unit taken from the sensor's TemperatureUnitId and written back as its Id on
        /// save.
        /// </summary>
        private TemperatureUnit unit;
        #endregion

        /// <summary>
        /// 0 means a4/b4 and 1 means a5/b5. 2 matches the "None" entry of LR_TYPE_STRINGS, and
        /// ReShowListItems hides both low-range rows for it.
        /// </summary>
        private byte LRType = 0; // 低温参数列表 下标
        /// <summary>
        /// Index 0 to 5 into the high-range sets, in the same order as HR_TYPE_STRINGS and the
        /// liHRType options.
        /// </summary>
        private byte HRType = 0; // 高温参数列表 下标
        /// <summary>
        /// True while the sensor has not been stored yet. It controls the Back confirmation, the
        /// Add vs Update branch in OnOkClick, and whether delete is offered.
        /// </summary>
        private bool isNew = true; // 是否为新增状态
        /// <summary>
        /// Ordered list of the rows currently laid out. It is cleared and rebuilt on every
        /// ReShowListItems call.
        /// </summary>
        private List<ucListItem> itemlist = new List<ucListItem>(); // 所有Item集合
        /// <summary>
        /// Paged container created here rather than in InitializeComponent and sized by
        /// ReShowListItems; its pages are rebuilt on every layout pass.
        /// </summary>
        private ucFlipTabControl flipTapControl = new ucFlipTabControl(); // 控件
        /// <summary>
        /// Mirrors the last SetItemsEditEnable argument. SetLRParamsEnable and SetHRParamsEnable do
        /// nothing while it is false.
        /// </summary>
        private bool isEdit = false; //是否可编辑
        #endregion

        #region Propertys
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get { return titleBar.Title; } set { titleBar.Title = value; } }

        /// <summary>
        /// 传感器信息（Libary）
        /// </summary>
        public SPRTSensor SensorInfo
        {
            // Returns the field as it is: the object passed in, or the record created by the last
            // successful save of a new sensor.
            get
            {

                return sensorInfo;
            }
        }
        #endregion

        #region set
        /// <summary>
        /// Shared setup run first by every public constructor. It wires the title bar buttons and
        /// creates the flip control, then enters edit mode when isNew is true, so a new sensor
        /// opens editable and an existing one opens read-only.
        /// </summary>
        private SensorsSPRTInfoForm(bool isNew)
        {
            InitializeComponent();

            this.isNew = isNew;

            this.SuspendLayout();

            // DialogResult.None stops the left button from closing the form by itself, so
            // onBackClick can first leave edit mode or ask before discarding.
            titleBar.LeftButton.DialogResult = DialogResult.None;//back按钮不直接退出
            titleBar.LeftButton.Tapped += new EventHandler(onBackClick);//取消按钮事件由back完成
            titleBar.RightButton.Tapped += new EventHandler(OnOkClick);//保存按钮
            // The save button likewise must not close the form on its own; OnOkClick sets
            // DialogResult only after a successful save.
            titleBar.RightButton.DialogResult = DialogResult.None;//保存按钮为新功能
            titleBar.RightButton.Image = ImagesManager.General.Ok;
            btnDelete.Image = ImagesManager.File.File_Delete;
            btnEdit.Image = ImagesManager.BottomWhiteButton.Edit;

            // The flip area starts 120 px down, below the title bar; ReShowListItems later resizes
            // it to 680 px high in edit mode and 620 px in view mode.
            flipTapControl.Location = new Point(0, 120);
            flipTapControl.Size = new Size(480, 620);
            flipTapControl.AutoScroll = false;
            flipTapControl.Parent = this;

            // Must run before any ReShowListItems call, because isEdit decides whether pages hold
            // 9 or 8 rows.
            SetItemsEditEnable(isNew);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// 新建传感器
        /// </summary>
        public SensorsSPRTInfoForm()
            : this(true)
        {
            // Default new record: -40 to 155 °C, calibrated now with a 365-day period, all
            // coefficients 0. For that range GetLRHRFromRange gives LR 1 (a5,b5) and HR 4 (a10).
            sensorInfo = new SPRTSensor(
                Guid.NewGuid(), string.Empty,//ID;UUT型号
                ElectricUnit.ohm.Id,
                 TemperatureUnit.C.Id,
                -40,                        //TMin 最小范围
                155,                       //TMax 最大范围
                DateTimeEx.Now.DateTime,    //校准日期
                365,                        //周期
                string.Empty, string.Empty, //SN和Note
                0, 0, 0, 0, 0, 0, 0, 0,//Rtp,W660_323,a,b,c,d,a4,b4
                false,
                0, 0);//Low_Range,High_Range

            this.SuspendLayout();

            SetSensorInfo(sensorInfo);
            // Derives LRType/HRType from the default range and enables only the matching combos
            // and rows; this works because isEdit is already true here.
            JudgeLHParamsEnable();

            LRType = SensorInfo.LRType;
            HRType = SensorInfo.HRType;
            liLRType.SelectedIndex = LRType;
            liHRType.SelectedIndex = HRType;
            // The combos are set before the re-layout, so that ReShowListItems renames and shows
            // rows for the same indices the combos display.
            ReShowListItems(LRType, HRType);//传感器参数重新显示

            this.ResumeLayout(false);
        }
        /// <summary>
        /// Opens a stored sensor in view mode; LRType/HRType come straight from the record, with no
        /// recomputation from its range.
        /// </summary>
        public SensorsSPRTInfoForm(SPRTSensor Tsensor)
            : this(false)
        {
            // Keeps a reference to the caller's object, so a later save changes that same object.
            sensorInfo = Tsensor;

            this.SuspendLayout();

            SetSensorInfo(Tsensor);

            LRType = SensorInfo.LRType;
            HRType = SensorInfo.HRType;
            liLRType.SelectedIndex = LRType;
            liHRType.SelectedIndex = HRType;
            ReShowListItems(LRType, HRType);

            this.ResumeLayout(false);
        }
        /// <summary>
        /// Same as the stored-sensor constructor but lets the caller choose new or existing. It
        /// also reruns JudgeLHParamsEnable, which only affects row enabling when isNew puts the
        /// form in edit mode.
        /// </summary>
        public SensorsSPRTInfoForm(SPRTSensor Tsensor, bool isNew)
            : this(isNew)
        {
            sensorInfo = Tsensor;

            this.SuspendLayout();

            SetSensorInfo(Tsensor);
            JudgeLHParamsEnable();

            LRType = SensorInfo.LRType;
            HRType = SensorInfo.HRType;
            liLRType.SelectedIndex = LRType;
            liHRType.SelectedIndex = HRType;
            ReShowListItems(LRType, HRType);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Variant that can hide Edit and Delete for a read-only view. The hiding happens after the
        /// private constructor, so it overrides the visibility SetItemsEditEnable set.
        /// </summary>
        public SensorsSPRTInfoForm(SPRTSensor Tsensor, bool isNew, bool isReadOnly)
            : this(isNew)
        {
            sensorInfo = Tsensor;

            this.SuspendLayout();
            SetSensorInfo(Tsensor);

            if (isReadOnly)
            {
                btnEdit.Visible = false;
                btnDelete.Visible = false;
            }

            LRType = SensorInfo.LRType;
            HRType = SensorInfo.HRType;
            liLRType.SelectedIndex = LRType;
            liHRType.SelectedIndex = HRType;
            ReShowListItems(LRType, HRType);

            this.ResumeLayout(false);
        }
        #endregion

        #region 设置新增可编辑界面
        /// <summary>
        /// 是否编辑状态
        /// </summary>
        /// <param name="enable"></param>
        private void SetItemsEditEnable(bool enable)
        {
            // Recorded first because SetLRParamsEnable, SetHRParamsEnable and ReShowListItems read
            // isEdit.
            isEdit = enable;

            // Chained assignment: every editable row and both combos, plus the combos' tail
            // images, get the same enable value.
            liName.Enabled
                = liSN.Enabled
                = liTRange.Enabled
                = liRtp.Enabled
                = liA.Enabled
                = liB.Enabled
                = liC.Enabled
                = liD.Enabled
                = liA4.Enabled
                = liB4.Enabled
                = liW660_323.Enabled
                = liCalDate.Enabled
                = liNextCalDate.Enabled
                = liNote.Enabled
                = liLRType.Enabled
                = liHRType.Enabled
                = liLRType.TailImageVisible
                = liHRType.TailImageVisible
                = enable;

            liName.ItemStyle = liSN.ItemStyle
                = liTRange.ItemStyle
                = liRtp.ItemStyle
                = liA.ItemStyle
                = liB.ItemStyle
                = liC.ItemStyle
                = liD.ItemStyle
                = liA4.ItemStyle
                = liB4.ItemStyle
                = liW660_323.ItemStyle
                = liCalDate.ItemStyle
                = liNextCalDate.ItemStyle
                = liNote.ItemStyle
                = enable ? ListItemStyle.Normal : ListItemStyle.NoBackColor;

            // In edit mode Edit is hidden; Delete shows only when viewing a stored sensor, since a
            // new one has nothing to delete.
            btnEdit.Visible = !enable;
            btnDelete.Visible = !enable && !isNew;

            titleBar.RightButton.Visible = enable;

            // Title is "Edit" for an existing sensor in edit mode, "New" for an unsaved one, and
            // "Check" in view mode.
            Title = enable ? !isNew ? StringsManager.GetString("Edit") : StringsManager.GetString("New")
                : StringsManager.GetString("Check");

            titleBar.LeftButton.Image = enable ? ImagesManager.General.Cancel : ImagesManager.General.Back;

        }
        #endregion

        #region 取消保存事件
        /// <summary>
        /// 后退事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onBackClick(object sender, EventArgs e)
        {
            // Editing a stored sensor: Back returns to view mode and reloads every row from
            // sensorInfo, discarding unsaved text, because edits are never written to the object
            // before OK.
            if (isEdit && !isNew)
            {
                // Turned off first so the following ReShowListItems lays out 8-row view pages.
                SetItemsEditEnable(false);
                LRType = sensorInfo.LRType;
                HRType = sensorInfo.HRType;
                liLRType.SelectedIndex = LRType;
                liHRType.SelectedIndex = HRType;
                ReShowListItems(LRType, HRType);
                SetSensorInfo(sensorInfo);
            }
            else
            {
                if (isNew)
                {
                    // For a new sensor the user must confirm discarding; Cancel on the popup keeps
                    // the form open.
                    if (GlobalPopupManager.ShowMessagePopup(
                        StringsManager.GetString("DataLogger_DiscardData"), sensorInfo.Name,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning)
                        == DialogResult.Cancel) { return; }
                }
                // Viewing a stored sensor, or discarding a new one, closes the modal form with
                // Cancel.
                this.DialogResult = DialogResult.Cancel;
            }
        }
        #endregion

        #region SetValues
        /// <summary>
        /// 将传感器信息(Libary)设置至界面
        /// </summary>
        /// <param name="Tsensor"></param>
        private void SetSensorInfo(TemperatureSensorInfo Tsensor)
        {
            // 库信息设置到控件上
            liName.TailText = Tsensor.Name;
            liSN.TailText = Tsensor.SN;
            liNote.TailText = Tsensor.Note;
            // The unit is parsed before SetTRanges, which formats the range text in it.
            unit = TemperatureUnit.Parse(Tsensor.TemperatureUnitId);

            // The argument must be an SPRTSensor at run time, since all coefficients are read
            // through this cast.
            var sensor = Tsensor as SPRTSensor;
            liRtp.TailText = sensor.Rtp.ToString();
            liW660_323.TailText = sensor.W660_323.ToString();

            // Coefficients are shown in the system's double display format, while Rtp and W660_323
            // use plain ToString. The click handlers parse these same texts back with
            // double.Parse.
            liA.TailText = DoubleNumConverter.Format(sensor.a, SystemSettings.DoubleDisplayFormat);
            liB.TailText = DoubleNumConverter.Format(sensor.b, SystemSettings.DoubleDisplayFormat);
            liC.TailText = DoubleNumConverter.Format(sensor.c, SystemSettings.DoubleDisplayFormat);
            liD.TailText = DoubleNumConverter.Format(sensor.d, SystemSettings.DoubleDisplayFormat);
            liA4.TailText = DoubleNumConverter.Format(sensor.a4, SystemSettings.DoubleDisplayFormat);
            liB4.TailText = DoubleNumConverter.Format(sensor.b4, SystemSettings.DoubleDisplayFormat);

            // Range stays in Celsius; SetTRanges also refreshes tMin/tMax, which
            // JudgeLHParamsEnable and OnOkClick read.
            SetTRanges((float)Tsensor.TMin, (float)Tsensor.TMax, unit);
            SetDateRanges(Tsensor.CalibrateDate, Tsensor.NextCalDate);
        }
        #endregion

        #region Item_Click
        private void liName_Click(object sender, EventArgs e)
        {
            // Text entry limited to 14 characters; the row changes only when the keypad returns
            // OK.
            using (KeypadBox dlg = new KeypadBox())
            {
                dlg.Title = liName.HeadText;
                dlg.PadText = liName.TailText;
                dlg.MaxLength = 14;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    liName.ForeColor = Color.White;
                    liName.TailText = dlg.PadText;

                }
            }
        }
        /// <summary>
        /// Rtp editor. Text that does not parse, such as an empty row, starts the dialog at 1, and
        /// the result is formatted with TextFormat.Format using 6.
        /// </summary>
        private void liRtp_Click(object sender, EventArgs e)
        {
            using (NewNumericBox dlg = new NewNumericBox(0, 1100, 6))
            {
                dlg.Title = liRtp.HeadText;
                try
                {
                    dlg.Value = double.Parse(liRtp.TailText);
                }
                catch
                {
                    dlg.Value = 1;
                }
                dlg.TextSelected = true;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    liRtp.TailText = TextFormat.Format(dlg.Value, 6, false);

                }
            }
        }
        /// <summary>
        /// W(660.323 °C) editor. Unparseable text starts the dialog at 0, and the chosen value is
        /// stored with plain ToString.
        /// </summary>
        private void liW660_323_Click(object sender, EventArgs e)
        {
            using (NewNumericBox dlg = new NewNumericBox(-1, 1, 15))
            {
                dlg.Title = liW660_323.HeadText;
                try
                {
                    dlg.Value = double.Parse(liW660_323.TailText);
                }
                catch
                {
                    dlg.Value = 0;
                }
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    liW660_323.TailText = dlg.Value.ToString();
                }
            }
        }

        /// <summary>
        /// The coefficient editors (a, b, c, d, a4, b4) share this pattern: the dialog is seeded
        /// from the row text, falling back to 0 when it does not parse. Input uses scientific
        /// notation, and on OK the value is written back in the system double display format.
        /// </summary>
        private void liA_Click(object sender, EventArgs e)
        {
            using (NewNumericBox dlg = new NewNumericBox(-1, 1, 15) { IsScientificNum = true })
            {
                dlg.Title = liA.HeadText;

                try
                {
                    dlg.Value = double.Parse(liA.TailText);
                }
                catch
                {
                    dlg.Value = 0;
                }
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    liA.TailText = DoubleNumConverter.Format(dlg.Value, SystemSettings.DoubleDisplayFormat);
                }
            }
        }

        private void liB_Click(object sender, EventArgs e)
        {
            using (NewNumericBox dlg = new NewNumericBox(-1, 1, 15) { IsScientificNum = true })
            {
                dlg.Title = liB.HeadText;

                try
                {
                    dlg.Value = double.Parse(liB.TailText);
                }
                catch
                {
                    dlg.Value = 0;
                }

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    liB.TailText = DoubleNumConverter.Format(dlg.Value, SystemSettings.DoubleDisplayFormat);
                }
            }
        }

        private void liC_Click(object sender, EventArgs e)
        {
            using (NewNumericBox dlg = new NewNumericBox(-1, 1, 15) { IsScientificNum = true })
            {
                dlg.Title = liC.HeadText;

                try
                {
                    dlg.Value = double.Parse(liC.TailText);
                }
                catch
                {
                    dlg.Value = 0;
                }

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    liC.TailText = DoubleNumConverter.Format(dlg.Value, SystemSettings.DoubleDisplayFormat);
                }
            }
        }

        private void liD_Click(object sender, EventArgs e)
        {
            using (NewNumericBox dlg = new NewNumericBox(-1, 1, 15) { IsScientificNum = true })
            {
                dlg.Title = liD.HeadText;

                try
                {
                    dlg.Value = double.Parse(liD.TailText);
                }
                catch
                {
                    dlg.Value = 0;
                }

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    liD.TailText = DoubleNumConverter.Format(dlg.Value, SystemSettings.DoubleDisplayFormat);
                }
            }
        }

        private void liA4_Click(object sender, EventArgs e)
        {
            using (NewNumericBox dlg = new NewNumericBox(-1, 1, 15) { IsScientificNum = true })
            {
                dlg.Title = liA4.HeadText;

                try
                {
                    dlg.Value = double.Parse(liA4.TailText);
                }
                catch
                {
                    dlg.Value = 0;
                }

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    liA4.TailText = DoubleNumConverter.Format(dlg.Value, SystemSettings.DoubleDisplayFormat);
                }
            }
        }

        private void liB4_Click(object sender, EventArgs e)
        {
            using (NewNumericBox dlg = new NewNumericBox(-1, 1, 15) { IsScientificNum = true })
            {
                dlg.Title = liB4.HeadText;

                try
                {
                    dlg.Value = double.Parse(liB4.TailText);
                }
                catch
                {
                    dlg.Value = 0;
                }

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    liB4.TailText = DoubleNumConverter.Format(dlg.Value, SystemSettings.DoubleDisplayFormat);
                }
            }
        }

        /// <summary>
        /// Edits the range in the display unit, rounded to 4 decimals. The allowed bounds are
        /// absolute zero and 9999 °C, both converted to the unit.
        /// </summary>
        private void liTRange_Click(object sender, EventArgs e)
        {
            using (var dlg = new NewNumericRangeBox(liTRange.HeadText
                , Math.Round(unit.ConvertFromCelsius(tMin), 4)
                , Math.Round(unit.ConvertFromCelsius(tMax), 4)
                , 4
                , Math.Round(TemperatureUnit.ConvertFromCelsius(ABSOLUTEZERO, unit), 4)
                , Math.Round(TemperatureUnit.ConvertFromCelsius(9999, unit), 4)
                , false
                , unit
                , true
                ))
            {
                dlg.Unit = unit;
                dlg.UnitVisible = true;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Converts the result back to Celsius before storing. For example, in °C a new
                    // range of 0 to 500 gives LR 0xff and HR 1 (a7,b7,c7).
                    this.SetTRanges(unit.ConvertToCelsius(dlg.Lower), unit.ConvertToCelsius(dlg.Upper), unit);
                    //重新判断显示哪个参数
                    JudgeLHParamsEnable();
                    liLRType.SelectedIndex = LRType;
                    liHRType.SelectedIndex = HRType;
                    ReShowListItems(LRType, HRType);
                }
            }

        }
        //判断参数是否可更改（通过参数范围自动确定）
        private void JudgeLHParamsEnable()
        {
            // 0xff is GetLRHRFromRange's marker for a range that does not reach that region, for
            // example a lower limit of 0 °C or above.
            byte LR, HR;
            GetLRHRFromRange(tMin, tMax, out LR, out HR);
            if (LR != 0xff)
            {
                // LRType 2 in the else branch hides the a4/b4 rows in ReShowListItems. HRType 0
                // keeps the full a6 set shown but disabled.
                SetLRParamsEnable(true); LRType = LR;
            }
            else { SetLRParamsEnable(false); LRType = 2; }

            if (HR != 0xff)
            {
                SetHRParamsEnable(true); HRType = HR;
            }
            else { SetHRParamsEnable(false); HRType = 0; }
        }
        /// <summary>
        /// 设置低频率参数是否可更改
        /// </summary>
        /// <param name="enable"></param>
        private void SetLRParamsEnable(bool enable)
        {
            // Has no effect in view mode, so JudgeLHParamsEnable cannot enable rows of a read-only
            // form.
            if (isEdit)
            {
                liLRType.Enabled = enable;
                liA4.Enabled = enable;
                liB4.Enabled = enable;

                liLRType.TailImageVisible = enable;

                liA4.ItemStyle = liB4.ItemStyle = enable ? ListItemStyle.Normal : ListItemStyle.NoBackColor;
            }
        }
        /// <summary>
        /// 设置高频率参数是否可更改
        /// </summary>
        /// <param name="enable"></param>
        private void SetHRParamsEnable(bool enable)
        {
            if (isEdit)
            {
                liHRType.Enabled = enable;
                liA.Enabled = enable;
                liB.Enabled = enable;
                liC.Enabled = enable;
                liD.Enabled = enable;
                liW660_323.Enabled = enable;

                liHRType.TailImageVisible = enable;

                liW660_323.ItemStyle = liA.ItemStyle = liB.ItemStyle = liC.ItemStyle = liD.ItemStyle
                    = enable ? ListItemStyle.Normal : ListItemStyle.NoBackColor;
            }
        }
        /// <summary>
        /// The displayed short date is parsed back with DateTime.Parse, so the round trip depends
        /// on the current culture's short date format.
        /// </summary>
        private void liCalDate_Click(object sender, EventArgs e) //校准日期
        {
            DateTime dt = DateTime.Parse(liCalDate.TailText);
            using (var dateEdit = new DateEditForm(false, new DateTimeEx(dt)))
            {
                dateEdit.Title = liCalDate.HeadText;
                if (dateEdit.ShowDialog() == DialogResult.OK)
                {
                    liCalDate.TailText = dateEdit.CurrentDate.ToShortDateString();
                }
            }
        }
        private void liNextCalDate_Click(object sender, EventArgs e)//下一次校准日期
        {

            DateTime dt = DateTime.Parse(liNextCalDate.TailText);
            using (var dateEdit = new DateEditForm(false, new DateTimeEx(dt)))
            {
                dateEdit.Title = liNextCalDate.HeadText;
                if (dateEdit.ShowDialog() == DialogResult.OK)
                {
                    liNextCalDate.TailText = dateEdit.CurrentDate.ToShortDateString();
                }
            }
        }

        private void liSN_Click(object sender, EventArgs e)
        {
            using (KeypadBox dlg = new KeypadBox())
            {
                dlg.Title = liSN.HeadText;
                dlg.PadText = liSN.TailText;
                dlg.MaxLength = 14;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    liSN.TailText = dlg.PadText;

                }
            }
        }
        private void liNote_Click(object sender, EventArgs e)
        {
            using (KeypadBox dlg = new KeypadBox())
            {
                dlg.Title = liNote.HeadText;
                dlg.PadText = liNote.TailText;
                // Unlike name and SN, the note may be left empty.
                dlg.IsEmptyable = true;
                dlg.MaxLength = 14;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    liNote.TailText = dlg.PadText;

                }
            }
        }
        #endregion

        #region OnEvents
        /// <summary>
        /// Save path: fill empty coefficients, check required rows, then add or update the record.
        /// Any exception keeps the form open with an error sound.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            try
            {
                DateTime CalDate = DateTime.Parse(liCalDate.TailText);
                DateTime NextCalDate = DateTime.Parse(liNextCalDate.TailText);
                // The calibration period is the whole number of days between the two dates. For
                // example, dates 365 days apart store IndateDays 365; a next date before the
                // calibration date gives a negative count.
                TimeSpan days = NextCalDate - CalDate; //周期(下一次 - 当前校准)

                #region 参数处理（不为空检查）
                //参数为空则自动赋值为0
                CheckNotNullParams();
                #endregion

                #region 检验
                List<string> errorItems = new List<string>();
                // CheckNoErrorParams returns true when nothing is missing, so this branch handles
                // empty name, SN or Rtp.
                if (!CheckNoErrorParams(out errorItems))
                {
                    Sound.Error();
                    ErrorMessage(errorItems.ToArray());
                    return;
                }
                #endregion

                if (isNew) //新增
                {
                    // A false result throws, so the catch block can mark the name row; the check
                    // passes both name and SN with the SPRT display setting.
                    if (!SensorMgrForm.NameRepetitionCheck(liName.TailText, liSN.TailText,
                        SystemSettings.SPRTDisplay, SensorsCheck.SPRTs))
                    {
                        throw new Exception("Name repetition");//名称或SN重复
                    }

                    // Builds a fresh SPRTSensor from the rows, replacing sensorInfo, so SensorInfo
                    // returns the stored record afterwards.
                    GetNewSensorInfo(CalDate, days);
                    sensorInfo.IsReadOnly = false;

                    TableUUTSensor.AddSensor(sensorInfo);
                    // Cleared after a successful add, so the state matches the record that now
                    // exists.
                    this.isNew = false;

                    //修改
                }
                else
                {
                    // Writes straight into the existing object; the caller holding it sees the new
                    // values even before UpdateSensor runs.
                    var sensor = sensorInfo;
                    // Each single quote in the text fields is doubled before storing, here and in
                    // GetNewSensorInfo.
                    sensor.Name = liName.TailText.Replace("'", "''");
                    sensor.Rtp = double.Parse(liRtp.TailText);
                    sensor.W660_323 = double.Parse(liW660_323.TailText);
                    sensor.a = double.Parse(liA.TailText);
                    sensor.b = double.Parse(liB.TailText);
                    sensor.c = double.Parse(liC.TailText);
                    sensor.d = double.Parse(liD.TailText);
                    // Rows hidden for the chosen set are still parsed and saved with whatever text
                    // they hold.
                    sensor.a4 = double.Parse(liA4.TailText);
                    sensor.b4 = double.Parse(liB4.TailText);

                    sensor.TMin = tMin;
                    sensor.TMax = tMax;
                    sensor.TemperatureUnitId = unit.Id;
                    sensor.SN = liSN.TailText.Replace("'", "''");
                    sensor.Note = liNote.TailText.Replace("'", "''");
                    sensor.IsReadOnly = false;
                    sensor.CalibrateDate = CalDate;
                    sensor.IndateDays = (int)days.TotalDays;
                    sensor.LRType = LRType;
                    sensor.HRType = HRType;

                    TableUUTSensor.UpdateSensor(sensor);

                }
                base.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Sound.Error();

                // Any exception whose message contains "name" is treated as a duplicate. The name
                // row turns the error colour only when sensors are displayed by name; otherwise
                // the SN row is just refreshed.
                if (ex.Message.ToLower().Contains("name"))
                {
                    if (SystemSettings.SPRTDisplay == SensorDisplay.SensorName)
                    {
                        liName.TailTextColor = ThemesManager.Theme.ErrorTextClr;
                        liName.Refresh();
                    }
                    else
                    {
                        liSN.Refresh();
                    }
                }

                // The form stays open so the user can correct the input.
                return;
            }
        }
        /// <summary>
        ///  参数为空则自动赋值为0
        /// </summary>
        /// <returns></returns>
        private bool CheckNotNullParams()
        {
            // Only the coefficient rows are filled; Rtp is left out and is instead required by
            // CheckNoErrorParams. The method always returns true.
            List<ucListItem> list = new List<ucListItem>();
            list.Add(liW660_323);
            list.Add(liA);
            list.Add(liB);
            list.Add(liC);
            list.Add(liD);
            list.Add(liA4);
            list.Add(liB4);
            foreach (var item in list)
            {
                if (string.IsNullOrEmpty(item.TailText))
                {
                    item.TailText = "0";
                }
            }
            return true;
        }
        /// <summary>
        ///  检查参数是否有为空的，藏起字段顺序后续赋值
        /// </summary>
        /// <param name="errorItems"></param>
        /// <returns></returns>
        private bool CheckNoErrorParams(out List<string> errorItems)
        {
            // Lists each empty required row as "n、head text", numbered from 1 in the order name,
            // SN, Rtp.
            errorItems = new List<string>();
            List<ucListItem> list = new List<ucListItem>();//输入后无法为空的参数
            bool isHavError = true;
            list.Add(liName);
            list.Add(liSN);
            list.Add(liRtp);
            int i = 0;
            foreach (ucListItem item in list)
            {
                if (string.IsNullOrEmpty(item.TailText))
                {
                    i++;
                    isHavError = false;
                    errorItems.Add(string.Format("{0}、{1}", i, item.HeadText));
                }
            }
            // Pads the list to 3 entries, because ErrorMessage reads indexes 0 to 2. The loop
            // bound reads errorItems.Count again on each pass: with one error the first two passes
            // add blanks and the third stops at 3 entries; with two errors one blank is added.
            if (errorItems.Count < list.Count)//要删除的字段是藏起来的，避免显示时报错，要补全空字段
            {
                for (int rCount = 0; rCount < list.Count + 1 - errorItems.Count; rCount++)
                {
                    errorItems.Add(string.Empty);
                }
            }
            return isHavError;
        }
        /// <summary>
        /// 显示错误字段提示框
        /// </summary>
        /// <param name="errorItems"></param>
        private void ErrorMessage(string[] errorItems)
        {
            // One popup listing up to three missing fields under a "must not be empty" heading;
            // blank padding entries show as empty lines.
            GlobalPopupManager.ShowMessagePopup(
                string.Format("{0}\r\n{1}\r\n{2}\r\n{3}", StringsManager.GetString("Sensor_MsgItemsNotNull")
                , errorItems[0], errorItems[1], errorItems[2]),
                       StringsManager.GetString("Sensor_MsgSaveError"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        #endregion

        #region 通用功能
        /// <summary>
        /// 设置温度范围
        /// </summary>
        /// <param name="tmin"></param>
        /// <param name="tmax"></param>
        /// <param name="unit"></param>
        private void SetTRanges(double tmin, double tmax, TemperatureUnit unit)
        {
            // Both limits are stored in Celsius. The text shows them converted and rounded to 4
            // decimals, for example "(-40~155)" followed by the unit name for Celsius.
            if (tMin != tmin)
                tMin = tmin;
            if (tMax != tmax)
                tMax = tmax;

            string Range = string.Format("({0}~{1}){2}", Math.Round(unit.ConvertFromCelsius(tmin), 4), Math.Round(unit.ConvertFromCelsius(tmax), 4), unit.Name);
            this.liTRange.TailText = Range;
        }

        /// <summary>
        /// 设置时间范围
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        private void SetDateRanges(DateTimeEx start, DateTimeEx end)
        {
            // Dates are shown as short date strings, the same form the date click handlers and
            // OnOkClick parse back.
            liCalDate.TailText = start.DateTime.ToShortDateString();
            liNextCalDate.TailText = end.DateTime.ToShortDateString();
        }

        /// <summary>
        /// 通过界面信息获取传感器信息(Libary)
        /// </summary>
        /// <param name="start"></param>
        /// <param name="days"></param>
        /// <returns></returns>
        private void GetNewSensorInfo(DateTime start, TimeSpan days)
        {
            // Each call makes a new Guid, so the record gets its id here rather than from the
            // constructor's default sensor.
            sensorInfo = new SPRTSensor(Guid.NewGuid(), liName.TailText.Replace("'","''"),
                ElectricUnit.ohm.Id, unit.Id,
                tMin, tMax,
                start, (int)days.TotalDays,
                liSN.TailText.Replace("'", "''"), liNote.TailText.Replace("'", "''"),
                double.Parse(liRtp.TailText), double.Parse(liW660_323.TailText), double.Parse(liA.TailText),
                double.Parse(liB.TailText), double.Parse(liC.TailText), double.Parse(liD.TailText),
                double.Parse(liA4.TailText), double.Parse(liB4.TailText),
                LRType, HRType);
        }

        private void btnEdit_Tapped(object sender, EventArgs e)
        {
            if (!isNew)  //新增状态不检查
            {
                // A sensor that Temperature reports as in use cannot be edited; new sensors skip
                // this check.
                if (Temperature.IsSensorUnderUse(sensorInfo))
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Sensor_MsgInUse"), sensorInfo.Name,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }


            // 数据保护
            if (AuthorityManager.EnabledSensorDataSecurity)
            {
                string pwd = AuthorityManager.DataPassword;
                if (!string.IsNullOrEmpty(pwd))
                {
                    if (!AuthorityManagerHelper.CheckPassword(pwd, AuthorityManager.ManagerPasswords
                        , StringsManager.GetString("Password"))) return;
                }
            }

            // Edit mode enables all rows; the re-layout then switches to 9-row pages with the
            // combos editable.
            SetItemsEditEnable(true);
            ReShowListItems(LRType, HRType);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (!isNew)  //新增状态不检查
            {
                if (Temperature.IsSensorUnderUse(sensorInfo))
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Sensor_MsgInUse"), sensorInfo.Name,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // Deletion needs confirmation and, when data security is on, the data password. The
            // form then closes with Cancel rather than OK.
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Sensor_DeleteSensors"),
                            StringsManager.GetString("Sensor_SPRT"),
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // 进入数据保护
                if (AuthorityManager.EnabledSensorDataSecurity)
                {
                    string pwd = AuthorityManager.DataPassword;
                    if (!string.IsNullOrEmpty(pwd))
                    {
                        if (!AuthorityManagerHelper.CheckPassword(pwd, AuthorityManager.ManagerPasswords
                            , StringsManager.GetString("Password"))) return;
                    }
                }

                TableUUTSensor.DeleteSensor(sensorInfo.Id);
                base.DialogResult = DialogResult.Cancel;
            }

        }
        #endregion

        #region 高低区间算法，以及各个范围参数选项变动事件
        /// <summary>
        /// 低区范围参数Option[Index]值变动的时候，传递到类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void liLRType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // A manual choice is applied at once; it lasts until the range is changed again, which
            // reruns JudgeLHParamsEnable.
            LRType = (byte)(this.liLRType.SelectedIndex);
            ReShowListItems(LRType, HRType);
        }
        /// <summary>
        /// 高区范围参数Option[Index]值变动的时候，传递到类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void liHRType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            HRType = (byte)(this.liHRType.SelectedIndex);
            ReShowListItems(LRType, HRType);
        }

        /// <summary>
        /// 重新显示项目
        /// </summary>
        /// <param name="lrtype"></param>
        /// <param name="hrtype"></param>
        private void ReShowListItems(byte lrtype, byte hrtype)
        {
            // Flags collect which optional rows the chosen sets need; the first four follow hrtype
            // and the last two follow lrtype.
            bool isWidth = false;//b
            bool isF = false;//c
            bool isE = false;//d
            bool W660_Screan = false; //W660_323
            bool l4para = false; //a4
            bool h4para = false; //b4

            #region 低温处理
            // Index 2 (or anything above 1) hides both low-range rows.
            switch (lrtype)
            {
                case 0://-189.3442~0.01
                    liA4.HeadText = "a4";
                    liB4.HeadText = "b4";
                    l4para = true;
                    h4para = true;
                    break;
                case 1://-38.8344~0
                    liA4.HeadText = "a5";
                    liB4.HeadText = "b5";
                    l4para = true;
                    h4para = true;
                    break;
                default: //None
                    l4para = false;
                    h4para = false;
                    break;
            }
            #endregion
            #region 高温处理
            // Sets with fewer coefficients leave the unused rows' head texts unchanged, but those
            // rows are hidden below. For example, set 4 (a10) shows only the a row.
            switch (hrtype)
            {

                case 0://0~961.78
                    liA.HeadText = "a6";
                    liB.HeadText = "b6";
                    liC.HeadText = "c6";
                    isWidth = true; isF = true; isE = true; W660_Screan = true;
                    break;
                case 1:
                    liA.HeadText = "a7";//0~660.323
                    liB.HeadText = "b7";
                    liC.HeadText = "c7";
                    isWidth = true; isF = true; isE = false; W660_Screan = false;
                    break;
                case 2:
                    liA.HeadText = "a8";//0~419.527
                    liB.HeadText = "b8";
                    isWidth = true; isF = false; isE = false; W660_Screan = false;
                    break;
                case 3:
                    liA.HeadText = "a9";//0~231.928
                    liB.HeadText = "b9";
                    isWidth = true; isF = false; isE = false; W660_Screan = false;
                    break;
                case 4:
                    liA.HeadText = "a10";//0~156.5985
                    isWidth = false; isF = false; isE = false; W660_Screan = false;
                    break;
                case 5:
                    liA.HeadText = "a11";//0~29.7646
                    isWidth = false; isF = false; isE = false; W660_Screan = false;
                    break;

            }
            #endregion
            #region 参数，高低区间项目开关处理
            // Rows and combos are moved back onto the form before the old pages are cleared and
            // disposed. Disposing a control disposes its children, so without this the shared rows
            // would be destroyed.
            for (int i = 0; i < itemlist.Count; i++) { itemlist[i].Parent = this; }
            liHRType.Parent = this; liLRType.Parent = this;
            itemlist.RemoveRange(0, itemlist.Count);
            var tabpagecol = flipTapControl.TabPages;
            flipTapControl.TabPages.Clear();
            for (int i = tabpagecol.Count - 1; i >= 0; i--) { tabpagecol[i].Dispose(); }
            ucFlipTabPage tp1 = new ucFlipTabPage();//一页
            // Rows always shown: name, SN, range, Rtp and a. The optional ones follow in a fixed
            // order, then the dates and note.
            itemlist.Add(liName);
            itemlist.Add(liSN);
            itemlist.Add(liTRange);
            itemlist.Add(liRtp);
            itemlist.Add(liA);

            liB.Visible = isWidth;
            liC.Visible = isF;
            liD.Visible = isE;
            liW660_323.Visible = W660_Screan;
            liA4.Visible = l4para;
            liB4.Visible = h4para;

            if (isWidth) { itemlist.Add(liB); }
            if (isF) { itemlist.Add(liC); }
            if (isE) { itemlist.Add(liD); }
            if (W660_Screan) { itemlist.Add(liW660_323); }
            if (l4para) { itemlist.Add(liA4); }
            if (h4para) { itemlist.Add(liB4); }

            itemlist.Add(liCalDate);
            itemlist.Add(liNextCalDate);
            itemlist.Add(liNote);

            tp1.Parent = flipTapControl;
            int pagecount = 0;
            // Edit mode holds 9 rows per page, and the first page keeps slots 3 and 4 (y 210 and
            // 280) for the two combos. With all 14 rows, indexes 0 to 6 land on page 1 in slots 0,
            // 1, 2 and 5 to 8. Index 7 opens page 2 at y 0, and pages after the first hold a full
            // 9.
            if (isNew || isEdit)//新增编辑显示9个
            {
                flipTapControl.Size = new Size(480, 680);
                for (int i = 0; i < itemlist.Count; i++)
                {
                    if (i > (pagecount + 1) * 9 - 3)
                    {
                        tp1 = new ucFlipTabPage();
                        tp1.Parent = flipTapControl;
                        tp1.AutoScroll = false;
                        pagecount++;
                    }

                    // Rows after index 2 skip two slots to make room for the combos; subtracting
                    // pagecount × 9 restarts each new page at y 0.
                    itemlist[i].Location = new Point(0, ((i > 2 ? i + 2 : i) - pagecount * 9) * 70);
                    itemlist[i].Size = new Size(480, 70);
                    tp1.Controls.Add(itemlist[i]);
                    if (i == 2)
                    {
                        liHRType.Location = new Point(0, 210);
                        liHRType.Size = new Size(480, 70);
                        liHRType.Parent = tp1;
                        liLRType.Location = new Point(0, 280);
                        liLRType.Size = new Size(480, 70);
                        liLRType.Parent = tp1;
                    }
                }
            }
            else //只显示8个
            {
                // View mode uses the same scheme with 8 rows per page: page 1 takes indexes 0 to 5
                // plus the two combos, and the next page starts at index 6.
                flipTapControl.Size = new Size(480, 620);
                for (int i = 0; i < itemlist.Count; i++)
                {
                    if (i > (pagecount + 1) * 8 - 3)
                    {
                        tp1 = new ucFlipTabPage();
                        tp1.Parent = flipTapControl;
                        tp1.AutoScroll = false;
                        pagecount++;
                    }
                    itemlist[i].Location = new Point(0, ((i > 2 ? i + 2 : i) - pagecount * 8) * 70);
                    itemlist[i].Size = new Size(480, 70);
                    tp1.Controls.Add(itemlist[i]);
                    if (i == 2)
                    {
                        liHRType.Location = new Point(0, 210);
                        liHRType.Size = new Size(480, 70);
                        liHRType.Parent = tp1;
                        liLRType.Location = new Point(0, 280);
                        liLRType.Size = new Size(480, 70);
                        liLRType.Parent = tp1;
                    }
                }
                #endregion
            }
            // Each layout pass returns to the first page.
            flipTapControl.SelectedIndex = 0;
        }
        /// <summary>
        /// 根据范围，自动获取应该使用的高频率与低频率参数列表
        /// </summary>
        /// <param name="lrv"></param>
        /// <param name="urv"></param>
        /// <param name="lrType"></param>
        /// 参数返回序号
        /// <param name="hrType"></param>
        public static void GetLRHRFromRange(double lrv, double urv, out byte lrType, out byte hrType)
        {
            // Only the lower limit picks the low set: below -40 °C gives 0 (a4,b4), -40 up to
            // below 0 gives 1 (a5,b5), and 0 or above gives 0xff. For example, -40 itself gives 1.
            lrType = 0;
            hrType = 0;

            if (lrv < 0)
            {
                if (lrv < -40)
                {
                    lrType = 0;
                }
                else
                {
                    lrType = 1;
                }
            }
            else { lrType = 0xff; }//禁用所有Lr参数
            // The upper limit picks the first threshold it exceeds: above 660.323, 420, 232, 157,
            // 30 or 0 °C gives 0 to 5 in that order. For example, 155 gives 4 and 500 gives 1; 0
            // or below gives 0xff.
            if (urv > 660.323)
            {
                hrType = 0;
            }
            else if (urv > 420.0000)
            {
                hrType = 1; //a7,b7,c7
            }
            else if (urv > 232)
            {
                hrType = 2; //a8,b8
            }
            else if (urv > 157)
            {
                hrType = 3; //a9,b9
            }
            else if (urv > 30)
            {
                hrType = 4; //a10
            }
            else if (urv > 0)
            {
                hrType = 5; //a11
            }
            else { hrType = 0xff; } //禁用所有Hr参数
        }

        #endregion

    }
}
