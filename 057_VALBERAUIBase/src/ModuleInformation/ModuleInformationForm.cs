/*
 * Shows a module's serial number, firmware version, pressure type and range as 70-pixel rows in
 * panelA, with each constructor filling and moving rows for one kind of module. For pressure
 * modules, InitialSubRanges reorders the rows and, for a multi-range module, adds one row per raw
 * auto range. A reused instance can instead call ShowModuleInfo and then DynamicShowModuleInfo to
 * follow status events from Entity.ExtPA and Entity.ExtPB. On a Normal status, Relayout shows
 * either both modules in panelA and panelB or one module in panelA. _currentType is shared between
 * these steps, and LeftButton_Tapped (wired by ClickLeftButtonHideForm) detaches the events,
 * resets state and closes.
 */
namespace VALBERA.UI.Base.ModuleInformation
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using VALBERA.Module.BaseChannels;
    using VALBERA.Module.Base;
    using VALBERA.Module.Common;
    using VALBERA.Module.CurrentClamp;
    using VALBERA.Module.CurrentOutput;
    using VALBERA.Module.Fieldbus;
    using VALBERA.Module.Pressure;
    using static VALBERA.Module.Pressure.ExternalModules;
    using VALBERA.Resources;
    using VALBERA.UI.Components;
    using VALBERA.Windows.Forms;
    using SelreFen.Application.Core;
    using SelreFen.OS;
    using SelreFen.IO.Log;

    /// <summary>
    /// Rows are placed by their Top inside their panel; every row is 480 wide and 70 high, so row n
    /// sits at 70 * n.
    /// </summary>
    public class ModuleInformationForm : ucThreadForm
    {
        private ucTitleBar ucTitleBar1;
        private ucListItem uclbRange;
        private ucListItem uclbPressureType;
        private ucListItem uclbSerialNumber;
        private ucListItem uclbFirmwareVersion;
        private ucListItem lbExtName;
        private ucListItem uclbRange1;
        private ucListItem uclbPressureType1;
        private ucListItem uclbSerialNumber1;
        private ucListItem uclbFirmwareVersion1;
        private ucLabel lbExtAInfo;
        private ucLabel lbExtBInfo;
        private ucPanel panelA;
        private ucPanel panelB;

        /// <summary>
        /// Function type of the module last shown; Unknown until ShowModuleInfo or a Normal status
        /// event sets it, and reset to Unknown on close.
        /// </summary>
        private FunctionType _currentType = FunctionType.Unknown;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Fills only the serial number and firmware rows from the arguments; the pressure type and
        /// range rows keep their designer text.
        /// </summary>
        public ModuleInformationForm(FunctionType type, string serialNumber, iVersion firmwareVersion)
        {
            this.InitializeComponent();

            this.panelA.Visible = true;
            this.ucTitleBar1.Title = StringsManager.GetString("Information_ModuleInfo");
            this.uclbSerialNumber.TailText = serialNumber;
            this.uclbFirmwareVersion.TailText = firmwareVersion.ToString();

            // Every module constructor sets this; the parameterless constructor leaves the base
            // value.
            InterceptHomeKey = false;
        }

        public ModuleInformationForm(PressureModule Module, string serialNumber,string firmwareVersion)
        {
            this.InitializeComponent();
            this.panelA.Visible = true;
            this.ucTitleBar1.Title = StringsManager.GetString("Information_ModuleInfo");
            this.uclbSerialNumber.TailText = serialNumber;
            this.uclbFirmwareVersion.TailText = firmwareVersion;
            // Absolute is shown as absolute; any other PType is shown as gauge.
            this.uclbPressureType.TailText = Module.InnerRange.PType == PressureType.Absolute ? StringsManager.GetString("PressureType_Absolute") : StringsManager.GetString("PressureType_Gauge");
            this.uclbRange.TailText = Module.InnerRange.RangeText;

            InterceptHomeKey = false;
            // Must run after the rows are filled, because it moves them and, for a single-range
            // module, replaces the range tail text with accuracy and range text.
            this.InitialSubRanges(Module);
        }

        /// <summary>
        /// Differential modules have no serial or firmware rows, so the remaining two rows move up
        /// to the top two slots.
        /// </summary>
        public ModuleInformationForm(DifferentialPressureModule Module)
        {
            this.InitializeComponent();
            this.ucTitleBar1.Title = StringsManager.GetString("Information_ModuleInfo");
            this.panelA.Visible = true;
            this.uclbPressureType.TailText = StringsManager.GetString("PressureType_Differential");
            this.uclbRange.TailText = Module.InnerRange.RangeText;

            this.uclbFirmwareVersion.Visible = false;
            this.uclbSerialNumber.Visible = false;

            // Order matters: range's old slot (y 70) is read before range is moved to the serial
            // slot (y 0), giving range at 0 and type at 70.
            this.uclbPressureType.Location = this.uclbRange.Location;
            this.uclbRange.Location = this.uclbSerialNumber.Location;

            InterceptHomeKey = false;
        }

        /// <summary>
        /// Pressure type is hidden and firmware takes its slot, so rows read serial 0, range 70,
        /// firmware 140.
        /// </summary>
        public ModuleInformationForm(CurrentClampModule module)
        {
            this.InitializeComponent();
            this.ucTitleBar1.Title = StringsManager.GetString("Information_ModuleInfo");
            this.panelA.Visible = true;
            this.uclbPressureType.Visible = false;
            this.uclbRange.TailText = module.InnerRange.RangeText;
            this.uclbSerialNumber.TailText = module.SN;
            this.uclbFirmwareVersion.Location = this.uclbPressureType.Location;
            this.uclbFirmwareVersion.TailText = module.SWVersion.Text;

            InterceptHomeKey = false; 
        }

        /// <summary>
        /// Rows are stacked by Bottom: the module name at 0, serial at 70, firmware at 140; type
        /// and range are hidden.
        /// </summary>
        public ModuleInformationForm(FieldbusModule module)
        {
            this.InitializeComponent();
            this.ucTitleBar1.Title = StringsManager.GetString("Information_ModuleInfo");
            this.panelA.Visible = true;
            this.uclbPressureType.Visible = false;
            this.uclbRange.Visible = false;

            this.lbExtName.Visible = true;
            this.uclbSerialNumber.Top = this.lbExtName.Bottom;
            this.uclbSerialNumber.TailText = module.SN;
            this.uclbFirmwareVersion.Top = this.uclbSerialNumber.Bottom;
            // EXT_A gives the module A text; any other value gives module B.
            this.lbExtName.TailText = module.ExtNumber == ExtNumberType.EXT_A ? StringsManager.GetString("Fieldbus_Module_A") : StringsManager.GetString("Fieldbus_Module_B");

            // Firmware text comes from FieldbusIpcApi.FetchVersionInformation applied to the
            // current channel's version text, not from the module's own version.
            this.uclbFirmwareVersion.TailText = FieldbusIpcApi.FetchVersionInformation(module.CurrentChannel.SWVersion.Text);

            InterceptHomeKey = false; 
        }

        /// <summary>
        /// Same layout as the current clamp form: serial 0, range 70, firmware moved to 140.
        /// </summary>
        public ModuleInformationForm(CurrentOutputModule module)
        {
            try
            {
                this.InitializeComponent();
                this.ucTitleBar1.Title = StringsManager.GetString("Information_ModuleInfo");
                InterceptHomeKey = false;
                this.panelA.Visible = true;
                this.uclbPressureType.Visible = false;

                this.uclbSerialNumber.TailText = module.SN;
                this.uclbRange.TailText = module.InnerRange.RangeText;
                this.uclbFirmwareVersion.Location = this.uclbPressureType.Location;
                this.uclbFirmwareVersion.TailText = module.SWVersion.Text;
                
            }
            catch (Exception ex) 
            {
                // Any exception is only logged at info level, so the form can still be shown with
                // the rows set before the failure.
                LogHelper.WriteInfo(typeof(ModuleInformationForm), ex.StackTrace);
            }

        }

        /// <summary>
        /// Builds the controls only; panelA stays hidden until ShowModuleInfo or Relayout.
        /// </summary>
        public ModuleInformationForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Fills panelA from the module's own SN and SWVersion and records its function type, which
        /// the status handler later compares against.
        /// </summary>
        public void ShowModuleInfo(PressureModule module)
        {
            this.panelA.Visible = true;
            this.ucTitleBar1.Title = StringsManager.GetString("Information_ModuleInfo");
            this.uclbSerialNumber.TailText = module.SN;
            this.uclbFirmwareVersion.TailText = module.SWVersion.ToString();
            this.uclbPressureType.TailText = module.InnerRange.PType == PressureType.Absolute ? StringsManager.GetString("PressureType_Absolute") : StringsManager.GetString("PressureType_Gauge");
            this.uclbRange.TailText = module.InnerRange.RangeText;
            this._currentType = module.FunctionType;
        }
        /// <summary>
        /// Both status bars are hidden, so the title bar moves up from 50 to 0 and panelA moves up
        /// from 120 to 70.
        /// </summary>
        public void NoStatusBarLayout()
        {
            this.StatusBarVisible = false;
            this.SDCStatusBarVisible = false;
            this.panelA.Location = new Point(0, 70);
            this.ucTitleBar1.Location = new Point(0, 0);
        }

        /// <summary>
        /// Removing before adding keeps exactly one handler attached even if this is called more
        /// than once; with DialogResult None, the button sets no dialog result, so closing goes
        /// through LeftButton_Tapped.
        /// </summary>
        public void ClickLeftButtonHideForm()
        {
            this.ucTitleBar1.LeftButton.Tapped -= new EventHandler(this.LeftButton_Tapped);
            this.ucTitleBar1.LeftButton.Tapped += new EventHandler(this.LeftButton_Tapped);
            this.ucTitleBar1.LeftButton.DialogResult = DialogResult.None;
        }

        /// <summary>
        /// Subscribes the status handler on both external pressure modules. It is detached by
        /// LeftButton_Tapped or by the second delegate passed to UIHelper.UIThread.
        /// </summary>
        public void DynamicShowModuleInfo(bool register)
        {
            this.RegisterPressureModuleEvent(true);
        }

        /// <summary>
        /// Events are detached first so no status change refreshes the form while it closes; the
        /// two-module layout is undone so a reused instance starts again in single view.
        /// </summary>
        public void LeftButton_Tapped(object sender, EventArgs e)
        {
            this.RegisterPressureModuleEvent(false);
            this.panelA.Location = new Point(0, 70);
            this.lbExtAInfo.Visible = this.panelB.Visible = this.lbExtBInfo.Visible = false;
            this._currentType = FunctionType.Unknown;
            base.Close();
        }

        /// <summary>
        /// Always removes first so that repeated subscription never leaves duplicate handlers; with
        /// true, it re-adds the handler to both ExtPA and ExtPB.
        /// </summary>
        private void RegisterPressureModuleEvent(bool initilal)
        {
            Entity.ExtPA.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
            Entity.ExtPB.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;

            if (initilal)
            {
                Entity.ExtPA.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
                Entity.ExtPB.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
            }
        }

        /// <summary>
        /// Statuses other than Normal are ignored. isNew is true when the sender's type differs
        /// from _currentType. For example, after ShowModuleInfo with a Temperature module, a Normal
        /// event from a module of another type switches to the two-module view.
        /// </summary>
        private void ExtP_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            UIHelper.UIThread(this, delegate 
            {
                if (status == ModuleStatus.Normal)
                {
                    bool isNew = this._currentType != (sender as PressureModule).FunctionType;
                    this._currentType = (sender as PressureModule).FunctionType;
                    this.Relayout(isNew);
                }
            }, delegate 
            {
                RegisterPressureModuleEvent(false);
            });
        }

        /// <summary>
        /// The two-module branch runs when the type changed or panelB is already shown, so once
        /// both modules are displayed the view stays that way. Otherwise only panelA is refreshed.
        /// </summary>
        private void Relayout(bool isNew)
        {
            UIHelper.UIThread(this, delegate 
            {
                PressureModule module = null;
                if (isNew || this.panelB.Visible)
                {
                    module = Entity.ExtPA;
                    this.lbExtAInfo.Text = StringsManager.GetString("DataLogger_ExtA") + StringsManager.GetString("Information_ModuleInfo");
                    this.uclbSerialNumber.TailText = module.SN;
                    this.uclbFirmwareVersion.TailText = module.SWVersion.ToString();
                    this.uclbPressureType.TailText = module.InnerRange.PType == PressureType.Absolute ? StringsManager.GetString("PressureType_Absolute") : StringsManager.GetString("PressureType_Gauge");
                    this.uclbRange.TailText = module.InnerRange.RangeText;

                    // The same variable is reused for the second module, whose data goes into the
                    // panelB rows.
                    module = Entity.ExtPB;
                    this.panelB.Visible = true;
                    this.lbExtBInfo.Text = StringsManager.GetString("DataLogger_ExtB") + StringsManager.GetString("Information_ModuleInfo");
                    this.uclbSerialNumber1.TailText = module.SN;
                    this.uclbFirmwareVersion1.TailText = module.SWVersion.ToString();
                    this.uclbPressureType1.TailText = module.InnerRange.PType == PressureType.Absolute ? StringsManager.GetString("PressureType_Absolute") : StringsManager.GetString("PressureType_Gauge");
                    this.uclbRange1.TailText = module.InnerRange.RangeText;

                    this.lbExtAInfo.Location = new Point(0, 70);
                    this.lbExtAInfo.Visible = this.lbExtBInfo.Visible = true;

                    // Trace with default sizes: label A spans 70 to 104, so panelA starts at 104
                    // and ends at 384; label B goes to 404 and ends at 438, where panelB starts.
                    this.panelA.Top = this.lbExtAInfo.Bottom;
                    this.lbExtBInfo.Top = this.panelA.Bottom + 20;
                    this.panelB.Top = this.lbExtBInfo.Bottom;

                    this.lbExtAInfo.BackColor = this.lbExtBInfo.BackColor = ThemesManager.Theme.ListDarkBackClr;
                }
                else
                {
                    // In single view, a Temperature type reads ExtPA; any other type reads ExtPB.
                    module = this._currentType == FunctionType.Temperature ? Entity.ExtPA : Entity.ExtPB;
                    this.uclbSerialNumber.TailText = module.SN;
                    this.uclbFirmwareVersion.TailText = module.SWVersion.ToString();
                    this.uclbPressureType.TailText = module.InnerRange.PType == PressureType.Absolute ? StringsManager.GetString("PressureType_Absolute") : StringsManager.GetString("PressureType_Gauge");
                    this.uclbRange.TailText = module.InnerRange.RangeText;
                }
            }, delegate
            {
                RegisterPressureModuleEvent(false);
            });
        }

        /// <summary>
        /// Rotates the rows: range at 70, type at 140, firmware at 210 become type at 70, firmware
        /// at 140, range at 210, with serial left at 0.
        /// </summary>
        private void InitialSubRanges(PressureModule module)
        {
            int t = this.uclbRange.Top;
            this.uclbRange.Top = this.uclbFirmwareVersion.Top;
            this.uclbFirmwareVersion.Top = this.uclbPressureType.Top;
            this.uclbPressureType.Top = t;

            bool isLicensed = false;
            List<ucListItem> temp = null;
            if (module.IsMultiRangeModule)
            {
                this.uclbRange.Visible = false;
                // isLicensed is true only when AutoRangeManager is null, and then every sub-range
                // row gets the error image.
                if (module.AutoRangeManager == null) isLicensed = true;
                
                // With the range row hidden, panelA holds three rows (210 high).
                this.panelA.Size = new Size(480, 70 * 3);

                temp = new List<ucListItem>();
                int sublen = module.RawAutoRanges.Length;
                for (int i = 0; i < sublen; i++)
                {
                    TPressureRange range = module.RawAutoRanges[i];

                    ucListItem temp2 = new ucListItem();
                    temp2.Size = new Size(480, 70);
                    temp2.ItemStyle = ListItemStyle.Normal;
                    // Sub-range rows belong to the form, not panelA, starting at 330, which is
                    // panelA's default top of 120 plus its 210 height. For example, i = 2 gives y
                    // 470.
                    temp2.Location = new Point(0, 330 + 70 * i);
                    temp2.Name = "lbSubRange" + i;
                    // The head text is the range label followed by the 1-based index.
                    temp2.HeadText = StringsManager.GetString("Model_Range") + (i + 1).ToString();
                    temp2.TailText = range.Accuracy;
                    temp2.TailAdditionalText = range.RangeText;
                    temp2.Visible = true;
                    temp2.Parent = this;
                    if (isLicensed)
                    {
                        temp2.HeadImage = ImagesManager.Message.Error;
                    }
                    temp.Add(temp2);
                }
            }
            else
            {
                // Single-range modules keep four rows. The range row shows accuracy as its tail
                // and the range text as additional text.
                this.panelA.Size = new System.Drawing.Size(480, 70 * 4);
                this.uclbRange.Visible = true;
                this.uclbRange.TailText = module.InnerRange.Accuracy;
                this.uclbRange.TailAdditionalText = module.InnerRange.RangeText;
            }
        }

        /// <summary>
        /// Disposes the designer container only for an explicit dispose, then lets the base form
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates all controls hidden except the title bar at y 50. panelA at y 120 holds the five
        /// rows, including the hidden module-name row. panelB at y 460 holds the second module's
        /// four rows, and both header labels start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.ucTitleBar1 = new VALBERA.UI.Components.ucTitleBar();
            this.uclbRange = new VALBERA.Windows.Forms.ucListItem();
            this.uclbPressureType = new VALBERA.Windows.Forms.ucListItem();
            this.uclbSerialNumber = new VALBERA.Windows.Forms.ucListItem();
            this.uclbFirmwareVersion = new VALBERA.Windows.Forms.ucListItem();
            this.uclbRange1 = new VALBERA.Windows.Forms.ucListItem();
            this.lbExtName = new VALBERA.Windows.Forms.ucListItem();
            this.uclbPressureType1 = new VALBERA.Windows.Forms.ucListItem();
            this.uclbSerialNumber1 = new VALBERA.Windows.Forms.ucListItem();
            this.uclbFirmwareVersion1 = new VALBERA.Windows.Forms.ucListItem();
            this.lbExtAInfo = new VALBERA.Windows.Forms.ucLabel();
            this.lbExtBInfo = new VALBERA.Windows.Forms.ucLabel();
            this.panelA = new VALBERA.Windows.Forms.ucPanel();
            this.panelB = new VALBERA.Windows.Forms.ucPanel();
            this.SuspendLayout();
            // 
            // ucTitleBar1
            // 
            this.ucTitleBar1.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar1.Name = "ucTitleBar1";
            this.ucTitleBar1.Style = VALBERA.UI.Components.TitleBarStyle.Normal;
            this.ucTitleBar1.TabIndex = 0;
            // 
            // uclbRange
            // 
            this.uclbRange.Enabled = false;
            this.uclbRange.LocalizableHeadTextKeyword = "Model_Range";
            this.uclbRange.Location = new System.Drawing.Point(0, 70);
            this.uclbRange.Name = "uclbRange";
            this.uclbRange.Size = new System.Drawing.Size(480, 70);
            this.uclbRange.TabIndex = 2;
            this.uclbRange.Text = "Model_Range";
            this.uclbRange.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Normal;
            // 
            // lbExtName
            // 
            this.lbExtName.Enabled = false;
            this.lbExtName.LocalizableHeadTextKeyword = "SimulateTransmitter_MeasureItem";
            this.lbExtName.Location = new System.Drawing.Point(0, 0);
            this.lbExtName.Name = "lbExtName";
            this.lbExtName.Size = new System.Drawing.Size(480, 70);
            this.lbExtName.TabIndex = 2;
            this.lbExtName.Text = "lbExtName";
            this.lbExtName.Visible = false;
            this.lbExtName.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Normal;
            // 
            // uclbPressureType
            // 
            this.uclbPressureType.Enabled = false;
            this.uclbPressureType.LocalizableHeadTextKeyword = "Model_PressureType";
            this.uclbPressureType.Location = new System.Drawing.Point(0, 140);
            this.uclbPressureType.Name = "uclbPressureType";
            this.uclbPressureType.Size = new System.Drawing.Size(480, 70);
            this.uclbPressureType.TabIndex = 3;
            this.uclbPressureType.Text = "Model_PressureType";
            this.uclbPressureType.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Normal;
            // 
            // uclbSerialNumber
            // 
            this.uclbSerialNumber.Enabled = false;
            this.uclbSerialNumber.Location = new System.Drawing.Point(0, 0);
            this.uclbSerialNumber.Name = "uclbSerialNumber";
            this.uclbSerialNumber.Size = new System.Drawing.Size(480, 70);
            this.uclbSerialNumber.TabIndex = 1;
            this.uclbSerialNumber.LocalizableHeadTextKeyword = "SN";
            this.uclbSerialNumber.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Normal;
            // 
            // uclbFirmwareVersion
            // 
            this.uclbFirmwareVersion.Enabled = false;
            this.uclbFirmwareVersion.LocalizableHeadTextKeyword = "Information_Firmware_Version";
            this.uclbFirmwareVersion.Location = new System.Drawing.Point(0, 210);
            this.uclbFirmwareVersion.Name = "uclbFirmwareVersion";
            this.uclbFirmwareVersion.Size = new System.Drawing.Size(480, 70);
            this.uclbFirmwareVersion.TabIndex = 5;
            this.uclbFirmwareVersion.Text = "Information_Software_Version";
            this.uclbFirmwareVersion.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Normal;
            // 
            // uclbRange1
            // 
            this.uclbRange1.Enabled = false;
            this.uclbRange1.LocalizableHeadTextKeyword = "Model_Range";
            this.uclbRange1.Location = new System.Drawing.Point(0, 70);
            this.uclbRange1.Name = "uclbRange";
            this.uclbRange1.Size = new System.Drawing.Size(480, 70);
            this.uclbRange1.TabIndex = 2;
            this.uclbRange1.Text = "Model_Range";
            this.uclbRange1.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Normal;
            // 
            // uclbPressureType1
            // 
            this.uclbPressureType1.Enabled = false;
            this.uclbPressureType1.LocalizableHeadTextKeyword = "Model_PressureType";
            this.uclbPressureType1.Location = new System.Drawing.Point(0, 140);
            this.uclbPressureType1.Name = "uclbPressureType";
            this.uclbPressureType1.Size = new System.Drawing.Size(480, 70);
            this.uclbPressureType1.TabIndex = 3;
            this.uclbPressureType1.Text = "Model_PressureType";
            this.uclbPressureType1.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Normal;
            // 
            // uclbSerialNumber1
            // 
            this.uclbSerialNumber1.Enabled = false;
            this.uclbSerialNumber1.Location = new System.Drawing.Point(0, 0);
            this.uclbSerialNumber1.Name = "uclbSerialNumber";
            this.uclbSerialNumber1.Size = new System.Drawing.Size(480, 70);
            this.uclbSerialNumber1.TabIndex = 1;
            this.uclbSerialNumber1.LocalizableHeadTextKeyword = "SN";
            this.uclbSerialNumber1.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Normal;
            // 
            // uclbFirmwareVersion1
            // 
            this.uclbFirmwareVersion1.Enabled = false;
            this.uclbFirmwareVersion1.LocalizableHeadTextKeyword = "Information_Firmware_Version";
            this.uclbFirmwareVersion1.Location = new System.Drawing.Point(0, 210);
            this.uclbFirmwareVersion1.Name = "uclbFirmwareVersion";
            this.uclbFirmwareVersion1.Size = new System.Drawing.Size(480, 70);
            this.uclbFirmwareVersion1.TabIndex = 5;
            this.uclbFirmwareVersion1.Text = "Information_Software_Version";
            this.uclbFirmwareVersion1.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Normal;
            // 
            // lbExtAInfo
            // 
            this.lbExtAInfo.Location = new System.Drawing.Point(0, 120);
            this.lbExtAInfo.Size = new System.Drawing.Size(480, 34);
            this.lbExtAInfo.Transparent = false;
            this.lbExtAInfo.Enabled = false;
            this.lbExtAInfo.Visible = false;
            // 
            // lbExtBInfo
            // 
            this.lbExtBInfo.Location = new System.Drawing.Point(0, 0);
            this.lbExtBInfo.Size = new System.Drawing.Size(480, 34);
            this.lbExtBInfo.Transparent = false;
            this.lbExtBInfo.Enabled = false;
            this.lbExtBInfo.Visible = false;
            // 
            // panelA
            // 
            this.panelA.Size = new Size(480 , 70 *4);
            this.panelA.Location = new System.Drawing.Point(0, 120);
            this.panelA.Visible = false;
            this.panelA.Controls.Add(this.uclbFirmwareVersion);
            this.panelA.Controls.Add(this.uclbPressureType);
            this.panelA.Controls.Add(this.uclbRange);
            this.panelA.Controls.Add(this.uclbSerialNumber);
            this.panelA.Controls.Add(this.lbExtName);
            // 
            // panelB
            // 
            this.panelB.Size = new System.Drawing.Size(480, 70 * 4);
            this.panelB.Location = new System.Drawing.Point(0, 460);
            this.panelB.Visible = false;
            this.panelB.Controls.Add(this.uclbFirmwareVersion1);
            this.panelB.Controls.Add(this.uclbPressureType1);
            this.panelB.Controls.Add(this.uclbRange1);
            this.panelB.Controls.Add(this.uclbSerialNumber1);
            // 
            // ModuleInformationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.panelA);
            this.Controls.Add(this.panelB);
            this.Controls.Add(this.lbExtAInfo);
            this.Controls.Add(this.lbExtBInfo);
            this.Controls.Add(this.ucTitleBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ModuleInformationForm";
            this.Text = "ModuleInformationForm";
            this.ResumeLayout(false);
        }
    }
}
