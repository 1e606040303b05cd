/*
 * Windows Forms page that creates, edits or shows a temperature transmitter record: identity
 * fields, input sensor and range, cold-junction compensation, output type and range, accuracy and
 * transfer function, plus HART, PA or FF device menus in VIEW mode. The constructor builds the
 * rows. RefreshTaskInfo fills them from the task's instrument or from the shared creation profile.
 * Each choice that changes which rows exist ends in RepanelByTC, which lays them out again over
 * two or three tab pages. NewAndEdit validates and saves the record. The bus helpers connect
 * through shared service singletons and align the device's unit, range and transfer function with
 * the record.
 */
using VALBERA.Module.ChannelConfigs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace VALBERA.App.Task.Creation
{
    using VALBERA.App.Task.CreationProfile;
    using VALBERA.Core.Settings;
    using VALBERA.Documenting;
    using VALBERA.Documenting.Base;
    using VALBERA.Documenting.Common;
    using VALBERA.Documenting.DataAccess;
    using VALBERA.Documenting.DataInterface;
    using VALBERA.Documenting.Error;
    using VALBERA.Documenting.Instruments;
    using VALBERA.Documenting.Search;
    using VALBERA.FieldBus.HART.Device;
    using VALBERA.Module.ChannelConfigs;
    using VALBERA.Module.Common;
    using VALBERA.Module.ElectricM;
    using VALBERA.Module.ElectricM.Channels;
    using VALBERA.Module.ElectricM.Hart;
    using VALBERA.Module.ElectricS;
    using VALBERA.Module.Fieldbus;
    using VALBERA.Module.Functions;
    using VALBERA.Resources;
    using VALBERA.Resources.Themes;
    using VALBERA.UI.Base.Channels;
    using VALBERA.UI.Base.SensorLibrary;
    using VALBERA.UI.Components;
    using VALBERA.UI.Components.Components;
    using VALBERA.UI.Components.PopupForms;
    using VALBERA.UI.Fieldbus;
    using VALBERA.UI.HART;
    using VALBERA.Windows.Forms;
    using SelreFen.Application.Core;
    using SelreFen.Conversion;
    using SelreFen.Formulae.Temperature;
    using SelreFen.Formulae.Temperature.RTDS;
    using SelreFen.Formulae.Temperature.TCS;
    using SelreFen.IO.Log;

    /// <summary>
    /// Relies on inherited members it doesn't declare, among them CreationMode, RefTask, _groupID,
    /// _runInfoFormType, the btnSave, btnExecute, btnMenu and btnHART buttons, EditRange and
    /// GenerateNameIncreasedByNumber. It overrides RefreshTaskInfo and NewAndEdit to fill and store
    /// the transmitter-specific fields.
    /// </summary>
    public class TemperatureTransmitterForm : InstrumentInfoForm
    {
        private IContainer components = null;
        private ucFlipTabControl _tabControl = null;
        private ucFlipTabPage _firstTabPage = null;
        private ucFlipTabPage _secondTabPage = null;
        /// <summary>
        /// Built with the other pages but not added to the tab control here. RepanelByTC attaches
        /// it only when the rows after the output group would overflow the second page, and
        /// detaches it otherwise.
        /// </summary>
        private ucFlipTabPage _ThreeTabPage = null;
        private ucListItem liName = null;
        private ucListItem liSN = null;
        private ucListItem liOwner = null;
        private ucListItem liLocation = null;
        private ucListItem liModel = null;
        private ucListItem lbManufacturer = null;
        private ucListItem liNote = null;
        private ucListItem liInPut = null;
        private ucListItem liOutPut = null;
        private ucListItem lbOutPutRange = null;
        private ucListItem liAccuracy = null;
        private ucListItem liSensor = null;
        /// <summary>
        /// liWires and liCjcType are both placed at y 375 on the first page. RepanelByTC hides one
        /// of them or moves liWires to the second page, so only one of them shows there at a time.
        /// </summary>
        private ucListComboItem liWires = null;
        private ucListComboItem liCjcType = null;
        /// <summary>
        /// liCjcSensor and liCjcValue share y 450. The CJC type decides which is visible: a sensor
        /// for external or adapter compensation, a fixed value for manual compensation. In the
        /// automatic case neither is visible, which leaves the slot to liOutPut.
        /// </summary>
        private ucListItem liCjcSensor = null;
        private ucListItem liCjcValue = null;
        private ucListComboItem lcXferFunTypes = null;
        private ucMenu _HARTMenu = null;
        private ucMenuItem itemHartSerach;
        private ucMenuItem itemHartSetup;
        private ucMenuItem itemHartService;
        /// <summary>
        /// RegisterMenuEvent picks these three handlers from transmitterType, and InitHartMenu
        /// wraps them into the menu items, so they must be set before that menu is built.
        /// </summary>
        private SearchDelegate searchDelegate;
        private SetupDelegate setupDelegate;
        private ServiceDelegate serviceDelegate;
        /// <summary>
        /// Shared by all instances of the form. RefreshTaskInfo reads defaults from it when no
        /// transmitter task is given, and NewAndEdit writes the last created transmitter back into
        /// it and saves it.
        /// </summary>
        private static TemperatureTransmitterCreationSettings TIProfile = TemperatureTransmitterCreationSettings.TIProfile;
        /// <summary>
        /// Input and output ranges as edited. RefreshTaskInfo loads them from the instrument or the
        /// profile, and NewAndEdit passes them into the new transmitter, its transfer function and
        /// its error model.
        /// </summary>
        private TRange _InputRange;
        private TRange _OutputRange;
        private TemperatureSensor _tSensor;
        /// <summary>
        /// May be null; NewAndEdit then stores an empty name and serial number for it, both in the
        /// transmitter and in the profile.
        /// </summary>
        private TemperatureSensor _CjcSensor;
        /// <summary>
        /// Accuracy in percent of span. It is saved as a span tolerance with three digits and shown
        /// with three decimals.
        /// </summary>
        private double _accuracy;
        private XferFunType xferFunType;
        /// <summary>
        /// Last custom mA and V output ranges. RefreshTaskInfo seeds them from the profile and they
        /// are handed to the output dialog, so switching between current and voltage output brings
        /// back each one's own range.
        /// </summary>
        private TRange _outputRangemA;
        private TRange _outputRangeV;
        private TransmitterType transmitterType;
        private HARTProcessType hartProcessType;
        /// <summary>
        /// True when the input sensor is a thermocouple type; it decides whether the CJC rows
        /// appear at all.
        /// </summary>
        private bool isTC = false;
        /// <summary>
        /// Defaults only until the constructor's call to RefreshTaskInfo, which sets both from the
        /// instrument or the profile.
        /// </summary>
        private Wires _wire = Wires.W4;
        private CJCType _CjcType = CJCType.Manul;
        /// <summary>
        /// Fixed cold-junction temperature. lbCjcValue_Tapped stores it in °C and converts it to
        /// and from the input range's unit for display.
        /// </summary>
        private float _CjcFixed = 0.0f;
        private int _resultsCount = 0;
        /// <summary>
        /// Starts unsignalled. Entity_OnHartDeviceConnected sets it, and the waiting boxes in
        /// HARTSearchClick and ConfigHART block on it.
        /// </summary>
        private AutoResetEvent _hartConnectedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Set by Entity_OnFFPADeviceConnected when a fieldbus device reports itself online.
        /// </summary>
        private AutoResetEvent _FFPAConnectedEvent = new AutoResetEvent(false); 

        /// <summary>
        /// Loads the creation profile once, before the first instance is built. Any exception from
        /// Load is swallowed, so a failed load never stops the form from opening, and the profile
        /// then keeps the values it held before the call.
        /// </summary>
        static TemperatureTransmitterForm()
        {
            try
            {
                TIProfile.Load();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Order matters. The designer setup comes first, then the rows are built, then
        /// RefreshTaskInfo writes into those rows. The last two steps run inside one suspended
        /// layout pass, which is resumed without forcing an immediate relayout.
        /// </summary>
        public TemperatureTransmitterForm(string category, VALBERA.App.Task.Creation.CreationMode mode, VALBERA.Documenting.TTask refTask, Guid groupID)
                : base(category, mode, refTask, groupID)
        {
            this.InitializeComponent();
            // The run-time page type opened for this task.
            this._runInfoFormType = typeof(VALBERA.App.Task.RunningInfoForm.TemperatureTransmitterRunInfoForm);
            base.SuspendLayout();
            this.InitTabControl();
            this.RefreshTaskInfo();
            base.ResumeLayout(false);

        }

        #region Init UI
        /// <summary>
        /// Creates every row as a 480×75 item at fixed y slots (0, 75, …, 450, seven per page),
        /// hooks each to its edit handler, then sets enablement and styles by CreationMode. For
        /// several rows these positions are only a starting point. RepanelByTC moves the output,
        /// accuracy, wires, transfer function, manufacturer, owner, location and note rows once the
        /// sensor and output type are known.
        /// </summary>
        private void InitTabControl()
        {
            _tabControl = new ucFlipTabControl();
            // The tab area spans y 120 to 740 of the 800-pixel form, leaving room below for the
            // bottom buttons, such as Save at y 740 in EDIT mode.
            _tabControl.Location = new Point(0, 120);
            _tabControl.Size = new Size(480, 620);
            _tabControl.Parent = this;
            _firstTabPage = new ucFlipTabPage();
            _secondTabPage = new ucFlipTabPage();
            _ThreeTabPage = new ucFlipTabPage();
            _tabControl.Controls.Add(_firstTabPage);
            _tabControl.Controls.Add(_secondTabPage);

            liName = new ucListItem();
            liName.Size = new Size(480, 75);
            liName.Location = new Point(0, 0);
            liName.Parent = _firstTabPage;
            liName.HeadText = string.Format("{0}", StringsManager.GetString(StringsManager.Keys.Name));
            liName.Tapped += new EventHandler(keypadEdit_Tapped);
            // The yellow asterisk marks name and serial number as required; NewAndEdit refuses to
            // save while either is empty.
            liName.TailAdditionalText = "*";
            liName.TailAdditionalTextColor = Color.Yellow;

            liSN = new ucListItem();
            liSN.Size = new Size(480, 75);
            liSN.Location = new Point(0, 75);
            liSN.Parent = _firstTabPage;
            liSN.HeadText = string.Format("{0}", StringsManager.GetString(StringsManager.Keys.SN));
            liSN.Tapped += new EventHandler(keypadEdit_Tapped);
            liSN.TailAdditionalText = "*";
            liSN.TailAdditionalTextColor = Color.Yellow;

            this.liModel = new ucListItem();
            this.liModel.Size = new Size(480, 75);
            this.liModel.Location = new Point(0, 150);
            this.liModel.Parent = this._firstTabPage;
            this.liModel.HeadText = StringsManager.GetString(StringsManager.Keys.Model);
            this.liModel.Tapped += new EventHandler(this.keypadEdit_Tapped);

            liInPut = new ucListItem();
            liInPut.Size = new Size(480, 75);
            liInPut.Location = new Point(0, 225);
            liInPut.Parent = _firstTabPage;
            liInPut.HeadText = StringsManager.GetString(StringsManager.Keys.Task_Input);
            liInPut.Tapped += new EventHandler(liInPut_Tapped);

            liSensor = new ucListItem();
            liSensor.Size = new Size(480, 75);
            liSensor.Location = new Point(0, 300);
            liSensor.Parent = _firstTabPage;
            liSensor.HeadText = StringsManager.GetString(StringsManager.Keys.Sensor_Type);
            liSensor.Tapped += new EventHandler(liSensor_Tapped);

            liWires = new ucListComboItem();
            liWires.Size = new Size(480, 75);
            liWires.Location = new Point(0, 375);
            liWires.Parent = _firstTabPage;
            liWires.HeadText = StringsManager.GetString(StringsManager.Keys.Sensor_Wires);
            liWires.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(liWires_OnOptionsSelectedChanged);
            // Options at index 0, 1 and 2 show 2, 3 and 4 wires. liWires_OnOptionsSelectedChanged
            // adds 2 to the index to get the Wires value, and RefreshTaskInfo subtracts 2 to
            // select it, so index 1 means (Wires)3.
            liWires.LocalizeableOptionsTextKeywords = new string[] { "2", "3", "4" };
            liWires.OptionsTexts = new string[] { "2", "3", "4" };
            liWires.Alignment = Alignment.Left;
            liWires.HeadTextAlignment = Alignment.Right;

            liCjcType = new ucListComboItem();
            liCjcType.Size = new Size(480, 75);
            liCjcType.Location = new Point(0, 375);
            liCjcType.Parent = _firstTabPage;
            liCjcType.HeadText = StringsManager.GetString(StringsManager.Keys.Sensor_CJCType);
            liCjcType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lbCjcType_OnOptionsSelectedChanged);
            // The keyword order must follow CJCType's numeric order.
            // lbCjcType_OnOptionsSelectedChanged casts the selected index straight to CJCType, and
            // RefreshTaskInfo casts the other way.
            liCjcType.LocalizeableOptionsTextKeywords = new string[]
                {
                        StringsManager.Keys.Sensor_TCAuto,
                        StringsManager.Keys.Sensor_TCFixed,
                        StringsManager.Keys.Sensor_TCExt,
                        StringsManager.Keys.Sensor_TCAdapter,
                };
            liCjcType.OptionsTexts = new string[] { "", "", "", "" };
            liCjcType.Alignment = Alignment.Left;
            liCjcType.HeadTextAlignment = Alignment.Right;

            liCjcSensor = new ucListItem();
            liCjcSensor.Size = new Size(480, 75);
            liCjcSensor.Location = new Point(0, 450);
            liCjcSensor.Parent = _firstTabPage;
            liCjcSensor.HeadText = StringsManager.GetString(StringsManager.Keys.Sensor_Type);
            liCjcSensor.Tapped += new EventHandler(liCjcSensor_Tapped);

            liCjcValue = new ucListItem();
            liCjcValue.Size = new Size(480, 75);
            liCjcValue.Location = new Point(0, 450);
            liCjcValue.Parent = _firstTabPage;
            liCjcValue.HeadText = StringsManager.GetString(StringsManager.Keys.Sensor_CJC_Fixed_Value);
            liCjcValue.Tapped += new EventHandler(lbCjcValue_Tapped);

            liOutPut = new ucListItem();
            liOutPut.Size = new Size(480, 75);
            liOutPut.Location = new Point(0, 0);
            liOutPut.Parent = _secondTabPage;
            liOutPut.HeadText = StringsManager.GetString(StringsManager.Keys.Task_Output);
            liOutPut.Tapped += new EventHandler(liOutPut_Tapped);

            lbOutPutRange = new ucListItem();
            lbOutPutRange.Size = new Size(480, 75);
            // Hidden until RepanelByTC finds a HART output whose process type is numbered at or
            // above HARTSPV.
            lbOutPutRange.Location = new Point(0, 450);
            lbOutPutRange.Parent = _secondTabPage;
            lbOutPutRange.Visible = false;
            lbOutPutRange.HeadText = StringsManager.GetString(StringsManager.Keys.HART_Output_Range);
            lbOutPutRange.Tapped += new EventHandler(lbOutPutRange_Tapped);

            liAccuracy = new ucListItem();
            liAccuracy.Size = new Size(480, 75);
            liAccuracy.Location = new Point(0, 75);
            liAccuracy.Parent = _secondTabPage;
            liAccuracy.HeadText = StringsManager.GetString(StringsManager.Keys.Accuracy);
            liAccuracy.Tapped += new EventHandler(liAccuracy_Tapped);

            lcXferFunTypes = new ucListComboItem();
            lcXferFunTypes.Size = new Size(480, 75);
            lcXferFunTypes.Location = new Point(0, 150);
            lcXferFunTypes.HeadTextAlignment = Alignment.Right;
            lcXferFunTypes.Alignment = Alignment.Left;
            lcXferFunTypes.Parent = _secondTabPage;
            lcXferFunTypes.LocalizableHeadTextKeyword = StringsManager.Keys.Task_TransferFunction;
            // Options are direct, Square and SquareRoot, in that order.
            // lcXferFunTypes_OnOptionsSelectedChanged and RefreshTaskInfo convert between index
            // and XferFunType by plain casts, so this order must match the enum's values.
            lcXferFunTypes.LocalizeableOptionsTextKeywords = new string[3] { SelreFen.Application.Core.EnumDescription.GetEnumDescription(XferFunType.direct), SelreFen.Application.Core.EnumDescription.GetEnumDescription(XferFunType.Square), SelreFen.Application.Core.EnumDescription.GetEnumDescription(XferFunType.SquareRoot) };
            lcXferFunTypes.OptionsTexts = new string[] { "", "", "" };
            lcXferFunTypes.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcXferFunTypes_OnOptionsSelectedChanged);

            liOwner = new ucListItem();
            liOwner.Size = new Size(480, 75);
            liOwner.Location = new Point(0, 300);
            liOwner.Parent = _secondTabPage;
            liOwner.HeadText = StringsManager.GetString(StringsManager.Keys.Owner);
            liOwner.Tapped += new EventHandler(keypadEdit_Tapped);

            lbManufacturer = new ucListItem();
            this.lbManufacturer.Location = new Point(0, 225);
            this.lbManufacturer.Size = new Size(480, 75);
            this.lbManufacturer.HeadText = StringsManager.GetString(StringsManager.Keys.TASK_Manufacturer);
            this.lbManufacturer.Tapped += new EventHandler(this.keypadEdit_Tapped);
            this.lbManufacturer.Parent = _secondTabPage;

            liLocation = new ucListItem();
            liLocation.Size = new Size(480, 75);
            liLocation.Location = new Point(0, 375);
            liLocation.Parent = _secondTabPage;
            liLocation.HeadText = StringsManager.GetString(StringsManager.Keys.Location);
            liLocation.Tapped += new EventHandler(keypadEdit_Tapped);

            liNote = new ucListItem();
            liNote.Size = new Size(480, 75);
            liNote.Location = new Point(0, 450);
            liNote.Parent = _secondTabPage;
            liNote.HeadText = StringsManager.GetString(StringsManager.Keys.Note);
            liNote.Tapped += new EventHandler(keypadEdit_Tapped);

            _tabControl.SelectedIndex = 0;
            btnHART.Tapped += new EventHandler(this.btnHART_Tapped);

            // VIEW mode makes every field read-only, hides Save and offers Execute and the menu.
            if (this.CreationMode == CreationMode.VIEW)
            {
                liName.Enabled = liSN.Enabled = liOwner.Enabled = this.lbManufacturer.Enabled = this.liLocation.Enabled = this.liModel.Enabled = this.liNote.Enabled = false;
                this.liWires.Enabled = this.liCjcType.Enabled = this.liCjcSensor.Enabled = this.liCjcValue.Enabled = this.liInPut.Enabled = this.liOutPut.Enabled = this.liSensor.Enabled = this.liAccuracy.Enabled = this.lcXferFunTypes.Enabled = false;
                btnSave.Visible = false;
                btnExecute.Visible = btnMenu.Visible = true;
                liName.ItemStyle = liSN.ItemStyle = liOwner.ItemStyle = this.lbManufacturer.ItemStyle = this.liLocation.ItemStyle = this.liModel.ItemStyle = this.liNote.ItemStyle = ListItemStyle.Readonly;
                this.liSensor.ItemStyle = this.liCjcValue.ItemStyle = this.liInPut.ItemStyle = this.liOutPut.ItemStyle = this.lbOutPutRange.ItemStyle = this.liAccuracy.ItemStyle = ListItemStyle.Readonly;
                this.liCjcType.TailImageVisible = this.liWires.TailImageVisible = false;
                if (VALBERAHost.HARTEnable && transmitterType != TransmitterType.Basic) IsHartSupport = true;
                this.ReFreshBtnLocation();
            }
            else if (this.CreationMode == CreationMode.EDIT)
            {
                // EDIT on an instrument that already has results locks the rows that define the
                // measurement: sensor, CJC, wires, input, output, output range, accuracy and
                // transfer function. Without results all of them stay editable.
                if (this.RefTask.Instrument.ResultCount > 0)
                {
                    this.lcXferFunTypes.Enabled = this.liCjcType.Enabled = this.liCjcSensor.Enabled = this.liWires.Enabled = this.liCjcValue.Enabled = this.liInPut.Enabled = this.liOutPut.Enabled = this.lbOutPutRange.Enabled = this.liSensor.Enabled = this.liAccuracy.Enabled = false;
                    this.liSensor.ItemStyle = this.liCjcValue.ItemStyle = this.liInPut.ItemStyle = this.liOutPut.ItemStyle = this.lbOutPutRange.ItemStyle = this.liAccuracy.ItemStyle = ListItemStyle.Readonly;
                    this.liWires.TailImageVisible = this.liCjcType.TailImageVisible = this.lcXferFunTypes.TailImageVisible = false;
                }
                else
                {
                    this.liSensor.ItemStyle = this.liCjcValue.ItemStyle = this.liInPut.ItemStyle = this.liOutPut.ItemStyle = this.lbOutPutRange.ItemStyle = this.liAccuracy.ItemStyle = ListItemStyle.Normal;
                    this.liWires.TailImageVisible = this.liCjcType.TailImageVisible = this.lcXferFunTypes.TailImageVisible = true;
                }
                // Identity rows stay editable in EDIT mode whether or not results exist.
                this.liNote.ItemStyle = liName.ItemStyle = liSN.ItemStyle = liOwner.ItemStyle = this.lbManufacturer.ItemStyle = this.liLocation.ItemStyle = this.liModel.ItemStyle = ListItemStyle.Normal;
                btnMenu.Visible = btnExecute.Visible = false;
                // Save spans the whole 480-pixel bottom strip at y 740, since Execute and the menu
                // are hidden in EDIT mode.
                btnSave.Size = new Size(480, 60);
                btnSave.Location = new Point(0, 740);
                btnSave.Visible = true;
            }
            else
            {
                // Any other mode offers Save and Execute without the menu.
                btnMenu.Visible = false;
                btnSave.Visible = btnExecute.Visible = true;
            }
        }

        /// <summary>
        /// Lays the rows out again for the current isTC, _CjcType, transmitterType and
        /// hartProcessType. yIndex counts the 75-pixel slots that the wires, output, output range
        /// and accuracy rows use at the top of the second page. Transfer function, manufacturer and
        /// owner follow those slots. Location and note follow them too, or move to a third page
        /// once yIndex exceeds 2. Example: a thermocouple with manual CJC and Basic output gives
        /// output at 0 and accuracy at 75, so yIndex is 2. Transfer function then sits at 150,
        /// manufacturer at 225, owner at 300, location at 375 and note at 450.
        /// </summary>
        private void RepanelByTC()
        {
            int yIndex = 0;
            // Every CJC row starts hidden, and the branches below show only the ones the current
            // configuration uses.
            this.liCjcValue.Visible = false;
            this.liCjcSensor.Visible = false;
            this.liWires.Visible = false;

            // NEW mode, and EDIT without results, re-enable the wires picker here, which undoes
            // the lock the adapter branch applies when the user switches away from it. Otherwise
            // the enablement set by InitTabControl stays.
            if (this.CreationMode == VALBERA.App.Task.Creation.CreationMode.NEW || (this.CreationMode == VALBERA.App.Task.Creation.CreationMode.EDIT && this.RefTask.Instrument.ResultCount == 0))
            {
                this.liWires.Enabled = true;
                this.liWires.TailImageVisible = true;
                this.liCjcSensor.ItemStyle = ListItemStyle.Normal;
            }

            // Reset to the first page before the branches. Only external and adapter compensation
            // move it to the second page.
            liWires.Parent = _firstTabPage;
            this.liCjcType.Visible = isTC;
            if (isTC)
            {
                switch (this._CjcType)
                {
                    // External CJC: the CJC sensor shows on the first page, and wires, output and
                    // accuracy fill slots 0, 75 and 150 of the second page, so yIndex becomes 3.
                    case VALBERA.Module.ChannelConfigs.CJCType.Ext:
                        this.liCjcSensor.Visible = true;
                        this.liOutPut.Parent = this._secondTabPage;
                        this.liOutPut.Location = new Point(0, 75);
                        this.liAccuracy.Location = new Point(0, 150);
                        this.liWires.Visible = true;
                        liWires.Parent = _secondTabPage;
                        liWires.Location = new Point(0, 0);
                        yIndex += 3;
                        break;
                    // Manual CJC: the fixed value shows on the first page, and output and accuracy
                    // take the first two slots of the second page.
                    case VALBERA.Module.ChannelConfigs.CJCType.Manul:
                        this.liCjcValue.Visible = true;
                        this.liOutPut.Parent = this._secondTabPage;
                        this.liOutPut.Location = new Point(0, 0);
                        this.liAccuracy.Location = new Point(0, 75);
                        yIndex += 2;
                        break;
                    // Automatic CJC needs no CJC row, so output fits at y 450 on the first page
                    // and only accuracy uses a slot on the second.
                    case VALBERA.Module.ChannelConfigs.CJCType.Auto:
                        this.liOutPut.Parent = this._firstTabPage;
                        this.liOutPut.Location = new Point(0, 450);
                        this.liAccuracy.Location = new Point(0, 0);
                        yIndex++;
                        break;
                    // Adapter CJC uses the same second-page layout as external CJC. In addition,
                    // the CJC sensor is fixed to the Pt100_385 RTD and shown read-only, and wiring
                    // is forced to two wires with the picker locked.
                    case VALBERA.Module.ChannelConfigs.CJCType.InternelAdapter:
                        this.liCjcSensor.Visible = true;
                        this.liOutPut.Parent = this._secondTabPage;
                        this.liWires.Visible = true;
                        liWires.Parent = _secondTabPage;
                        liWires.Location = new Point(0, 0);
                        this.liCjcSensor.TailAdditionalText = ((TemperatureSensor)SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385).Sn;
                        this.liCjcSensor.TailText = ((TemperatureSensor)SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385).Name;
                        this.liCjcSensor.ItemStyle = ListItemStyle.Readonly;
                        this._CjcSensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385;
                        this.liWires.SelectedIndex = 0;
                        this.liWires.Enabled = false;
                        this.liWires.TailImageVisible = false;
                        this._wire = Wires.W2;
                        this.liOutPut.Location = new Point(0, 75);
                        this.liAccuracy.Location = new Point(0, 150);
                        yIndex += 3;
                        break;
                }
            }
            else
            {
                // Not a thermocouple: no CJC rows appear, wires stay at y 375 on the first page
                // with output below at 450, and accuracy alone opens the second page.
                yIndex = 1;
                this.liCjcValue.Visible = false;
                this.liWires.Visible = true;
                this.liOutPut.Parent = this._firstTabPage;
                this.liOutPut.Location = new Point(0, 450);
                this.liAccuracy.Location = new Point(0, 0);
                liWires.Location = new Point(0, 375);
            }

            // HART with a process type at or above HARTSPV adds an output range row. It follows
            // the output row on the second page, or takes slot 0 there if output sits on the first
            // page, and accuracy moves one slot down. Example: external CJC puts output at 75, so
            // the range goes to 150, accuracy to 225 and yIndex to 4, which opens the third page.
            if (transmitterType == TransmitterType.HART && (int)hartProcessType >= (int)HARTProcessType.HARTSPV)
            {
                this.lbOutPutRange.Visible = true;
                if (this.liOutPut.Parent == this._secondTabPage)
                {
                    this.lbOutPutRange.Location = new Point(0, this.liOutPut.Location.Y + 75);
                }
                else
                {
                    this.lbOutPutRange.Location = new Point(0, 0);
                }
                this.lbOutPutRange.TailText = this._OutputRange.RangeText;
                yIndex++;
                this.liAccuracy.Location = new Point(0, this.lbOutPutRange.Location.Y + 75);
            }
            else
            {
                this.lbOutPutRange.Visible = false;
                // PA and FF outputs hide the transfer function row, so yIndex drops by one and
                // manufacturer moves up into that row's slot.
                if (transmitterType == TransmitterType.PA || transmitterType == TransmitterType.FF)
                {
                    this.lcXferFunTypes.Visible = false;
                    yIndex--;
                }
                else
                {
                    this.lcXferFunTypes.Visible = true;
                }
            }
            // The transfer function row goes right after the slots counted so far, with
            // manufacturer and owner in the next two.
            this.lcXferFunTypes.Location = new Point(0, yIndex * 75);
            lbManufacturer.Location = new Point(0, 75 + yIndex * 75);
            liOwner.Location = new Point(0, 150 + yIndex * 75);

            // With more than two slots used, location and note go to slots 0 and 75 of the third
            // page, which is attached to the tab control here.
            if (yIndex > 2)
            {
                this._ThreeTabPage.Parent = this._tabControl;
                liLocation.Location = new Point(0, 0);
                liLocation.Parent = _ThreeTabPage;
                liNote.Location = new Point(0, 75);
                liNote.Parent = _ThreeTabPage;
            }
            else
            {
                // Otherwise the third page is detached, and location and note follow owner on the
                // second page.
                _ThreeTabPage.Parent = null;
                liLocation.Location = new Point(0, 225 + yIndex * 75);
                liLocation.Parent = _secondTabPage;
                liNote.Location = new Point(0, 300 + yIndex * 75);
                liNote.Parent = _secondTabPage;
            }
        }
       #endregion

        #region Event

        #region Sensor Input
        /// <summary>
        /// Opens the sensor library on the source-temperature group with the current sensor
        /// preselected; only OK replaces it. The thermocouple test and RepanelByTC run even after
        /// Cancel, so the layout always matches the sensor held in _tSensor.
        /// </summary>
        private void liSensor_Tapped(object sender, EventArgs e)
        {
            using (SensorMgrForm formSensorLib = new SensorMgrForm(this._tSensor, SensorsGroup.TemperatureSource, false, false))
            {
                if (formSensorLib.ShowDialog() == DialogResult.OK)
                {
                    this._tSensor = formSensorLib.Selected;
                    this.liSensor.TailText = _tSensor.Name;
                    this.liSensor.TailAdditionalText = _tSensor.Sn;
                }
            }
            // Standard, generic and custom thermocouples all set isTC. Any other sensor type
            // clears it, which hides the CJC rows.
            if (_tSensor is StandardTC || _tSensor is TC || _tSensor is CustomTC)
                this.isTC = true;
            else
                this.isTC = false;

            RepanelByTC();
        }

        /// <summary>
        /// The CJC reference sensor comes from the measurement-temperature group, not the source
        /// group used for the input sensor. The layout is rebuilt afterwards even on Cancel.
        /// </summary>
        private void liCjcSensor_Tapped(object sender, EventArgs e)
        {
            using (SensorMgrForm formSensorLib = new SensorMgrForm(this._CjcSensor, SensorsGroup.TemperatureMeasure, false, false))
            {
                if (formSensorLib.ShowDialog() == DialogResult.OK)
                {
                    this._CjcSensor = formSensorLib.Selected;
                    this.liCjcSensor.TailText = this._CjcSensor.Name;
                    this.liCjcSensor.TailAdditionalText = _CjcSensor.Sn;
                }
            }
            RepanelByTC();
        }

        /// <summary>
        /// The preset accuracy choices come from PressureDialGauge.AccuracyArray. The row text is
        /// rewritten after the dialog even on Cancel, which then just reformats the unchanged
        /// value.
        /// </summary>
        private void liAccuracy_Tapped(object sender, EventArgs e)
        {
            using (AccuracyEditForm form = new AccuracyEditForm(StringsManager.GetString(StringsManager.Keys.Accuracy), @"%", VALBERA.Documenting.Instruments.PressureDialGauge.AccuracyArray))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this._accuracy = form.Accuracy;
                }
                liAccuracy.TailText = string.Format("{0}%", VALBERA.Core.TextFormat.Format(_accuracy, 3, true));
            }
        }

        /// <summary>
        /// A null result from EditRange leaves the input range and its row text unchanged.
        /// </summary>
        private void liInPut_Tapped(object sender, EventArgs e)
        {
            TRange result = EditRange(this.liInPut.HeadText, this._InputRange);
            if (result != null)
            {
                // The accepted range is rebuilt as a TNoLimitRange that keeps its bounds and unit
                // and passes its digits for both digit arguments.
                this._InputRange = new VALBERA.Module.Common.TNoLimitRange("", result.Digits, result.LRV, result.URV,
                    result.Unit, null, result.Digits);
                this.liInPut.TailText = this._InputRange.RangeText;
            }
        }
        #endregion

        #region Sensor Output
        /// <summary>
        /// Opens the output dialog with the current output type, output range and the remembered
        /// custom mA and V ranges. On OK each output kind updates different state: Basic stores the
        /// range, HART resets the range to 0 to 100 in the process unit, and PA and FF force a
        /// direct transfer function. RepanelByTC runs afterwards in every case, including Cancel.
        /// </summary>
        private void liOutPut_Tapped(object sender, EventArgs e)
        {
            using (Task.TestForm.Components.TransmitterOutputForm outputForm = new Task.TestForm.Components.TransmitterOutputForm(StringsManager.GetString(StringsManager.Keys.Task_Output),
                transmitterType,
                _OutputRange, _outputRangemA, _outputRangeV, true))
            {
                if (outputForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (outputForm.TransmitterType == VALBERA.Documenting.Common.TransmitterType.Basic)
                    {
                        // A custom range is also stored by its unit, so when the dialog next
                        // opens, mA and V each start from their own last custom range.
                        if (outputForm.IsRangeCustom && outputForm.Output.Unit == ElectricUnit.mA) _outputRangemA = outputForm.Output;
                        if (outputForm.IsRangeCustom && outputForm.Output.Unit == ElectricUnit.V) _outputRangeV = outputForm.Output;

                        transmitterType = outputForm.TransmitterType;
                        this._OutputRange = outputForm.Output;
                        this.liOutPut.TailText = this._OutputRange.RangeText;
                        this.lcXferFunTypes.Visible = true;

                    }
                    else if (outputForm.TransmitterType == VALBERA.Documenting.Common.TransmitterType.HART)
                    {
                        this.hartProcessType = outputForm.ProcessType;
                        // HART output starts from 0 to 100 in the unit that GetProcessUnit reads
                        // from the HART service for the chosen process type, keeping the previous
                        // output accuracy. lbOutPutRange_Tapped can change the bounds afterwards.
                        this._OutputRange = new TRange(6, 0, 100, this.GetProcessUnit(), this._OutputRange.Accuracy);
                        this.transmitterType = outputForm.TransmitterType;
                        this.liOutPut.TailText = "HART-" + StringsManager.GetString(EnumDescription.GetEnumDescription(outputForm.ProcessType));
                        this.lcXferFunTypes.Visible = true;
                    }
                    else if (outputForm.TransmitterType == VALBERA.Documenting.Common.TransmitterType.PA)
                    {
                        // Fieldbus outputs carry no transfer function, so it is reset to direct
                        // and its row hidden. The output range is left as it was.
                        this.xferFunType = XferFunType.direct;
                        this.lcXferFunTypes.Visible = false;
                        
                        this.transmitterType = outputForm.TransmitterType;
                        this.hartProcessType = outputForm.ProcessType;
                        this.liOutPut.TailText = "PA-" + StringsManager.GetString(EnumDescription.GetEnumDescription(outputForm.ProcessType));
                    }
                    else if (outputForm.TransmitterType == VALBERA.Documenting.Common.TransmitterType.FF)
                    {
                        this.xferFunType = XferFunType.direct;
                        this.lcXferFunTypes.Visible = false;
                        this.transmitterType = outputForm.TransmitterType;
                        this.hartProcessType = outputForm.ProcessType;
                        this.liOutPut.TailText = "FF-" + StringsManager.GetString(EnumDescription.GetEnumDescription(outputForm.ProcessType));
                    }
                }
            }
            RepanelByTC();
        }
        /// <summary>
        /// Edits the output range shown for HART process values. The unit offered follows the
        /// process type: the FV, SV or TV unit from the HART service, otherwise Unit.Empty. Bounds
        /// are limited to ±9999999, and the result keeps the old digits, decimals and accuracy.
        /// </summary>
        private void lbOutPutRange_Tapped(object sender, EventArgs e)
        {
            Unit unit = Unit.Empty;
            switch (hartProcessType)
            {
                case HARTProcessType.HARTFV:
                    unit = HartService.Entity.FVUnit;
                    break;
                case HARTProcessType.HARTSPV:
                    unit = HartService.Entity.SVUnit;
                    break;
                case HARTProcessType.HARTTV:
                    unit = HartService.Entity.TVUnit;
                    break;
            }
            TRange rang = _OutputRange;
            using (var numericRangeBox = new NewNumericRangeBox(StringsManager.GetString(StringsManager.Keys.HART_Output_Range), rang.LRV, rang.URV,
                -9999999.0, 9999999.0, rang.Decimals, unit))
            {
                if (numericRangeBox.ShowDialog() == DialogResult.OK)
                {
                    this._OutputRange = new VALBERA.Module.Common.TNoLimitRange("", this._OutputRange.Digits, this._OutputRange.Decimals, numericRangeBox.Lower, numericRangeBox.Upper, numericRangeBox.Unit, this._OutputRange.Accuracy);
                    this.lbOutPutRange.TailText = this._OutputRange.RangeText;
                }
            }
        }
        #endregion

        #region CJC
        /// <summary>
        /// Casts the option index to CJCType, so index 0 is (CJCType)0, then lays out the rows
        /// again for that compensation type.
        /// </summary>
        private void lbCjcType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            this._CjcType = (CJCType)this.liCjcType.SelectedIndex;
            RepanelByTC();
        }

        /// <summary>
        /// Edits the fixed CJC temperature in the input range's unit, while _CjcFixed stays in °C.
        /// The limits are -80 to 300 °C converted to that unit, for example -112 to 572 when the
        /// input is in °F. The entered value is rounded to the input decimals before converting
        /// back, so entering 77.0 with a °F input stores 25 °C.
        /// </summary>
        private void lbCjcValue_Tapped(object sender, EventArgs e)
        {
            using (NumericBox box = new NumericBox())
            {
                box.Value = (double)SelreFen.Application.Core.Unit.Convert(this._CjcFixed, TemperatureUnit.C, _InputRange.Unit);
                box.Decimals = _InputRange.Decimals;
                box.LowLimit = (double)SelreFen.Application.Core.Unit.Convert(-80f, TemperatureUnit.C, _InputRange.Unit);
                box.HighLimit = (double)SelreFen.Application.Core.Unit.Convert(300f, TemperatureUnit.C, _InputRange.Unit);
                box.Title = StringsManager.GetString(StringsManager.Keys.Setpoint);

                box.RangeText = string.Format("({0}~{1}){2}", SelreFen.Conversion.TextConverter.Format(box.LowLimit, _InputRange.Decimals, false),
                              SelreFen.Conversion.TextConverter.Format(box.HighLimit, _InputRange.Decimals, false),
                              _InputRange.Unit);

                if (box.ShowDialog() == DialogResult.OK)
                {
                    this._CjcFixed = System.Convert.ToSingle(SelreFen.Application.Core.Unit.Convert(Math.Round(box.Value, _InputRange.Decimals), this._InputRange.Unit, TemperatureUnit.C));
                    this.liCjcValue.TailText = string.Format("{0}{1}", SelreFen.Conversion.TextConverter.Format(box.Value, _InputRange.Decimals, false), _InputRange.Unit);

                }
            }
        }

        private void liWires_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            _wire = (Wires)(this.liWires.SelectedIndex + 2);
        }
        #endregion

        /// <summary>
        /// Records the transfer function by casting the option index; the row layout stays as it
        /// is.
        /// </summary>
        private void lcXferFunTypes_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            xferFunType = (XferFunType)this.lcXferFunTypes.SelectedIndex;
        }
        #endregion

        #region Task
        /// <summary>
        /// Fills every field in two steps. First come the state fields, taken from the task's
        /// TemperatureTransmitter if there is one and otherwise from the creation profile. Then
        /// come the row texts, visibility, HART button and menu derived from that state, ending
        /// with RepanelByTC. The mA and V custom ranges always come from the profile, even when
        /// editing or viewing an instrument.
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            if (this.RefTask != null && this.RefTask.Instrument is VALBERA.Documenting.Instruments.TemperatureTransmitter)
            {
                TemperatureTransmitter ti = this.RefTask.Instrument as TemperatureTransmitter;
                this._InputRange = new VALBERA.Module.Common.TNoLimitRange(ti.InputRange);
                this._OutputRange = new VALBERA.Module.Common.TNoLimitRange(ti.OutputRange);
                this._tSensor = ti.TSensor;
                this.xferFunType = ti.XferFunction.FunType;
                this.transmitterType = ti.TransmitterType;
                this.hartProcessType = ti.HartProcessType;
                this._resultsCount = ti.ResultCount;
                this.liName.TailText = ti.Name;
                this.liSN.TailText = ti.SN;
                this.liOwner.TailText = ti.Owner;
                this.lbManufacturer.TailText = ti.Manufacturer;
                this.liLocation.TailText = ti.Location;
                this.liModel.TailText = ti.Model;
                this.liNote.TailText = ti.Note;
                this.isTC = ti.IsTC;
                this._wire = ti.Wire;
                // Reads accuracy from the first segment error's tolerance, which NewAndEdit
                // creates as a SpanErrorTolerance. If the first tolerance is of another type, the
                // cast yields null and this line throws.
                this._accuracy = (double)(ti.TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy;
                this._InputRange = ti.InputRange;
                this._OutputRange = ti.OutputRange;
                this._CjcType = ti.CJCType;
                this._CjcSensor = ti.CJCSensor;
                this._CjcFixed = ti.CjcFixedValue;
            }
            else
            {
                // Without a transmitter task, every default comes from the profile. The ranges are
                // built by GetInputRange and GetOutputRange with TemperatureUnit.C, and the name
                // goes through GenerateNameIncreasedByNumber.
                this.xferFunType = (XferFunType)TIProfile.TransferFunctionCode;
                this._accuracy = TIProfile.Accuracy;
                this.transmitterType = TIProfile.TmType;
                this.hartProcessType = TIProfile.HType;
                this._accuracy = TIProfile.Accuracy;
                this._InputRange = GetInputRange(TIProfile, TemperatureUnit.C);
                this._OutputRange = GetOutputRange(TIProfile, TemperatureUnit.C);
                this._tSensor = TIProfile.TSensor;
                this._wire = TIProfile.Wire;
                this._CjcType = TIProfile.CJCType;
                this._CjcSensor = TIProfile.CJCSensor;
                this._CjcFixed = TIProfile.CjcFixedValue;
                this.isTC = TIProfile.IsTC;
                this.liName.TailText = GenerateNameIncreasedByNumber(TIProfile.Name);
                this.transmitterType = TIProfile.TmType;
                this.hartProcessType = TIProfile.HType;
                this.liName.TailText = GenerateNameIncreasedByNumber(TIProfile.Name);
            }
            // Menu handlers are chosen from the loaded transmitterType before the fallback below,
            // and InitHartMenu then binds them to the menu items, so RegisterMenuEvent must run
            // first.
            RegisterMenuEvent(true);
            InitHartMenu();
            // A bus output the unit cannot use is treated as Basic: any without HART support,
            // PA and FF without fieldbus support, as the output picker offers them.
            if ((!VALBERAHost.FieldbusEnable && transmitterType != Documenting.Common.TransmitterType.HART) || !VALBERAHost.HARTEnable)
            {
                this.transmitterType = Documenting.Common.TransmitterType.Basic;
            }
            // The output row text and the transfer function's visibility follow the type. Basic
            // shows the range, and the bus types show their process type behind a prefix. PA and
            // FF also force a direct transfer function and hide its row.
            if (transmitterType == Documenting.Common.TransmitterType.Basic)
            {
                this.liOutPut.TailText = this._OutputRange.RangeText;
                this.lcXferFunTypes.Visible = true;
            }
            else if (transmitterType == Documenting.Common.TransmitterType.HART)
            {
                this.liOutPut.TailText = "HART-" + StringsManager.GetString(EnumDescription.GetEnumDescription(hartProcessType));
                this.lcXferFunTypes.Visible = true;
            }
            else if (transmitterType == Documenting.Common.TransmitterType.PA || transmitterType == Documenting.Common.TransmitterType.FF)
            {
                xferFunType = XferFunType.direct;
                this.lcXferFunTypes.Visible = false;
                if (transmitterType == Documenting.Common.TransmitterType.PA)
                {
                    this.liOutPut.TailText = "PA-" + StringsManager.GetString(EnumDescription.GetEnumDescription(hartProcessType));
                }
                else
                {
                    this.liOutPut.TailText = "FF-" + StringsManager.GetString(EnumDescription.GetEnumDescription(hartProcessType));
                }
            }
            // Only VIEW mode on a bus transmitter shows the device button, with the image for its
            // bus; every other case hides it.
            if (CreationMode == VALBERA.App.Task.Creation.CreationMode.VIEW && transmitterType != VALBERA.Documenting.Common.TransmitterType.Basic)
            {
                if (VALBERAHost.HARTEnable && transmitterType != VALBERA.Documenting.Common.TransmitterType.Basic) IsHartSupport = true;
                this.btnHART.Visible = true;
                switch (transmitterType)
                {
                    case VALBERA.Documenting.Common.TransmitterType.HART:
                        this.btnHART.Image = ImagesManager.BottomWhiteButton.Hart;
                        break;
                    case VALBERA.Documenting.Common.TransmitterType.FF:
                        this.btnHART.Image = ImagesManager.BottomWhiteButton.FF;
                        break;
                    case VALBERA.Documenting.Common.TransmitterType.PA:
                        this.btnHART.Image = ImagesManager.BottomWhiteButton.PA;
                        break;
                }
                this.ReFreshBtnLocation();
            }
            else
            {
                btnHART.Visible = false;
            }

            // Selects the pickers from the loaded values. The wire index is the Wires value minus
            // 2, the inverse of liWires_OnOptionsSelectedChanged.
            liWires.SelectedIndex = ((int)this._wire - 2);
            liCjcType.SelectedIndex = (int)this._CjcType;
            liCjcValue.TailText = this._CjcFixed.ToString();

            // A missing CJC sensor leaves that row's texts as they are.
            if (_CjcSensor != null)
            {
                liCjcSensor.TailText = _CjcSensor.Name;
                liCjcSensor.TailAdditionalText = _CjcSensor.Sn;
            }

            // Runs after the pickers and sensor texts are set, so the new layout uses the loaded
            // CJC type and thermocouple flag.
            RepanelByTC();

            // Custom ranges for the output dialog, taken from the profile's mA and V bounds with
            // the output range's digits.
            _outputRangemA = new VALBERA.Module.Common.TNoLimitRange("", _OutputRange.Digits,
               TIProfile.OutputRangeMALrv, TIProfile.OutputRangeMAUrv, SelreFen.Application.Core.ElectricUnit.mA, null, _OutputRange.Digits);

            _outputRangeV = new VALBERA.Module.Common.TNoLimitRange("", _OutputRange.Digits,
              TIProfile.OutputRangeVLrv, TIProfile.OutputRangeVUrv, SelreFen.Application.Core.ElectricUnit.V, null, _OutputRange.Digits);

            this.liInPut.TailText = this._InputRange.RangeText;
            this.lcXferFunTypes.SelectedIndex = (int)xferFunType;
            liAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3, false));
            liSensor.TailText = _tSensor.Name;
            liSensor.TailAdditionalText = _tSensor.Sn;
        }

        /// <summary>
        /// Clears all three menu handlers. When initial is true, it picks the HART set for Basic
        /// and HART transmitters or the fieldbus set for PA and FF. Dispose calls it with false to
        /// drop the references.
        /// </summary>
        private void RegisterMenuEvent(bool initial)
        {
            searchDelegate = null;
            setupDelegate = null;
            serviceDelegate = null;
            if (initial)
            {
                switch (transmitterType)
                {
                    case TransmitterType.Basic:
                    case TransmitterType.HART:
                        searchDelegate = new SearchDelegate(HARTSearchClick);
                        setupDelegate = new SetupDelegate(HARTSetupClick);
                        serviceDelegate = new ServiceDelegate(HARTServiceClick);
                        break;
                    case TransmitterType.PA:
                    case TransmitterType.FF:
                        searchDelegate = new SearchDelegate(FFPASerchClick);
                        setupDelegate = new SetupDelegate(FFPASetupClick);
                        serviceDelegate = new ServiceDelegate(FFPAServiceClick);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns false without saving when name or serial number is empty. Otherwise it builds a
        /// complete TemperatureTransmitter from the current fields. In EDIT mode the existing
        /// instrument takes over its values and is updated in the instrument table. In any other
        /// mode the new one is added to the table and becomes RefTask, and its settings are written
        /// to the creation profile and saved.
        /// </summary>
        protected override bool NewAndEdit()
        {
            if (string.IsNullOrEmpty(this.liName.TailText) || string.IsNullOrEmpty(this.liSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(StringsManager.Keys.Msg_NameSNCannotBeEmpty),
                    StringsManager.GetString(StringsManager.Keys.Task_Title),
                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // Search key built from the free-text fields and passed into the transmitter for fuzzy
            // search.
            TaskFuzzySearchKey searchKey = new TaskFuzzySearchKey(liName.TailText, liSN.TailText, liOwner.TailText, liLocation.TailText, liNote.TailText, lbManufacturer.TailText);
            // The error model is one coherent segment across the input range, LRV to URV in the
            // input unit, with a span tolerance of _accuracy percent at three digits. The fixed
            // CJC value is rounded to the input decimals, so 25.456 with 1 decimal is stored as
            // 25.5.
            TemperatureTransmitter phantomTransmitter = new TemperatureTransmitter(liName.TailText, liSN.TailText, liNote.TailText,
                lbManufacturer.TailText, liOwner.TailText, liLocation.TailText, liModel.TailText, VALBERA.Documenting.Common.CreationFlag.Created,
                this._InputRange, this._OutputRange,
                new TStandardXferFunction(xferFunType, _InputRange, _OutputRange),
                new TError(ErrorCalType.Percentage, new SegmentError(ErrorType.Coherent, new SegmentInfo((TValue)(double)this._InputRange.LRV, (TValue)(double)this._InputRange.URV, this._InputRange.Unit),
                    new SpanErrorTolerance(new TValue(_accuracy, 3)))), null,
                _groupID, 0, searchKey,
                isTC, _tSensor.Name, _tSensor.Sn, false,
                _CjcType,
                _CjcSensor != null ? _CjcSensor.Name : "",
                _CjcSensor != null ? _CjcSensor.Sn : "",
                (float)Math.Round(_CjcFixed, _InputRange.Decimals),
                _wire,
                transmitterType, hartProcessType);
            phantomTransmitter.ResetOutputInfo();
            if (CreationMode == CreationMode.EDIT)
            {
                if (this.RefTask.Instrument != null)
                    this.RefTask.Instrument.Edit(phantomTransmitter);
                InstrumentTableManager.Update(this.RefTask.Instrument);
            }
            else
            {
                InstrumentTableManager.Add(phantomTransmitter);
                this.RefTask = new VALBERA.Documenting.TTask(phantomTransmitter);

                // From here the profile takes every setting of the transmitter just created, and
                // RefreshTaskInfo reads them back as defaults for the next one.
                TIProfile.Name = this.liName.TailText;

                TIProfile.InputLRV = _InputRange.LRV;
                TIProfile.InputURV = _InputRange.URV;
                TIProfile.InputDigits = _InputRange.Digits;
                TIProfile.InputUnitId = _InputRange.Unit.Id;
                TIProfile.IsTC = this.isTC;
                TIProfile.TSensorName = _tSensor.Name;
                TIProfile.TSensorSN = _tSensor.Sn;
                TIProfile.Wire = this._wire;
                TIProfile.CJCType = _CjcType;
                // A missing CJC sensor is stored as an empty name and serial number.
                if (_CjcSensor != null)
                {
                    TIProfile.CJCSensorName = _CjcSensor.Name;
                    TIProfile.CJCSensorSN = _CjcSensor.Sn;
                }
                else
                {
                    TIProfile.CJCSensorName = "";
                    TIProfile.CJCSensorSN = "";
                }
                TIProfile.CjcFixedValue = _CjcFixed;

                TIProfile.Accuracy = this._accuracy;
                TIProfile.TransferFunctionCode = (int)this.xferFunType;

                TIProfile.HType = this.hartProcessType;
                TIProfile.TmType = transmitterType;

                TIProfile.OutputLRV = _OutputRange.LRV;
                TIProfile.OutputURV = _OutputRange.URV;
                TIProfile.OutputDigits = _OutputRange.Digits;
                TIProfile.OutputUnitId = _OutputRange.Unit.Id;


                // The remembered custom mA and V ranges are saved too, so the output dialog offers
                // them again next time.
                TIProfile.OutputRangeMALrv = _outputRangemA.LRV;
                TIProfile.OutputRangeMAUrv = _outputRangemA.URV;

                TIProfile.OutputRangeVLrv = _outputRangeV.LRV;
                TIProfile.OutputRangeVUrv = _outputRangeV.URV;


                TIProfile.Save();
            }
            return true;
        }
        #endregion
        #region Hart
        /// <summary>
        /// Unit of the selected HART process value from the HART service. Normal and any other
        /// unlisted type give Unit.Empty.
        /// </summary>
        private Unit GetProcessUnit()
        {
            Unit unit = Unit.Empty;
            switch (hartProcessType)
            {
                case HARTProcessType.HARTFV:
                    unit = HartService.Entity.FVUnit;
                    break;
                case HARTProcessType.HARTSPV:
                    unit = HartService.Entity.SVUnit;
                    break;
                case HARTProcessType.HARTTV:
                    unit = HartService.Entity.TVUnit;
                    break;

            }
            return unit;
        }

        /// <summary>
        /// Builds the three-item device menu for polling search, setup and service. Each item is
        /// 180×65, stacked in a 220×195 popup, and its click handler wraps a delegate chosen by
        /// RegisterMenuEvent. The items use HART texts and images, but for PA and FF transmitters
        /// they call the fieldbus handlers.
        /// </summary>
        private void InitHartMenu()
        {
            int itemW = 180;
            int itemH = 65;
            _HARTMenu = new ucMenu();
            _HARTMenu.Size = new Size(220, 195);
            //初始化菜单
            itemHartSerach = new ucMenuItem();
            itemHartSerach.Size = new Size(itemW, itemH);
            itemHartSerach.Location = new Point(0, 0);
            itemHartSerach.Image = ImagesManager.Menu.Search;
            itemHartSerach.ActiveImage = ImagesManager.Menu.Search;
            itemHartSerach.IsDefaultColorKey = true;
            itemHartSerach.Text = StringsManager.GetString("HART_Polling");
            itemHartSerach.ClickedHandler += new EventHandler(searchDelegate);
            itemHartSerach.Parent = _HARTMenu;

            itemHartSetup = new ucMenuItem();
            itemHartSetup.Size = new Size(itemW, itemH);
            itemHartSetup.Location = new Point(0, itemH);
            itemHartSetup.Image = ImagesManager.Menu.Settings;
            itemHartSetup.ActiveImage = ImagesManager.Menu.Settings;
            itemHartSetup.IsDefaultColorKey = true;
            itemHartSetup.Text = StringsManager.GetString("HART_Setup");
            itemHartSetup.ClickedHandler += new EventHandler(setupDelegate);
            itemHartSetup.Parent = _HARTMenu;

            itemHartService = new ucMenuItem();
            itemHartService.Size = new Size(itemW, itemH);
            itemHartService.Location = new Point(0, itemH * 2);
            itemHartService.Image = ImagesManager.Menu.Service;
            itemHartService.IsDefaultColorKey = true;
            itemHartService.ActiveImage = ImagesManager.Menu.Service;
            itemHartService.Text = StringsManager.GetString("HART_Service");
            itemHartService.ClickedHandler += new EventHandler(serviceDelegate);
            itemHartService.Parent = _HARTMenu;
        }

        /// <summary>
        /// Before the menu shows, setup and service are enabled only when a matching device is
        /// connected. For PA the fieldbus service must be in Profibus mode, for FF in FF mode, and
        /// for HART the HART link must be up. Search stays enabled so a device can be found first.
        /// </summary>
        private void btnHART_Tapped(object sender, EventArgs e)
        {
            switch (transmitterType)
            {
                case TransmitterType.PA:
                    itemHartService.Enabled = itemHartSetup.Enabled = FieldbusService.fieldbusType == FieldbusType.Profibus &&
                            FieldbusService.Entity.DeviceIsConnected();
                    break;
                case TransmitterType.FF:
                    itemHartService.Enabled = itemHartSetup.Enabled = FieldbusService.fieldbusType == FieldbusType.FF &&
                             FieldbusService.Entity.DeviceIsConnected();
                    break;
                case TransmitterType.HART:
                    itemHartService.Enabled = itemHartSetup.Enabled = HartService.Entity.IsHartConnected;
                    break;
            }
            _HARTMenu.Show(btnHART, VALBERA.UI.Components.MenuPopupDirection.Down);//向下弹出菜单
        }

        /// <summary>
        /// Subscribes to the connect event, loads the HART channel and shows the polling form.
        /// After OK it starts reading and blocks in a waiting box until the event fires, returning
        /// early if no device was found. The finally block removes the handler on every path,
        /// including the early return and a cancelled polling form.
        /// </summary>
        private void HARTSearchClick(object sender, EventArgs e)
        {
            try
            {
                HartService.Entity.OnHartDeviceConnected += Entity_OnHartDeviceConnected;
                this.LoadHARTChannel();
                if ((DialogResult)HartFormManager.ShowHartForms("PollingForm") == DialogResult.OK)
                {
                    HartService.Entity.StartToReadHart();
                    // WaitOne returns once Entity_OnHartDeviceConnected reports the search's end;
                    // OK only when it found a device. The AutoResetEvent clears itself as soon as
                    // this wait is released.
                    if (IWaitingMessageBox.Show(StringsManager.GetString("HARTConnectting"), "HART",
                        (IWaitingMessageBox msgBox) => { _hartConnectedEvent.WaitOne(); return HartService.Entity.IsHartConnected ? DialogResult.OK : DialogResult.Abort; })
                        != DialogResult.OK)
                    {
                        return;
                    }
                }
                HartService.Entity.OnHartDeviceConnected -= Entity_OnHartDeviceConnected;
            }
            finally
            {
                HartService.Entity.OnHartDeviceConnected -= Entity_OnHartDeviceConnected;
            }
        }
        /// <summary>
        /// Loads the HART function channel on the electric module, whose HARTChannel
        /// HARTServiceClick later passes to the service form. It returns true in every case.
        /// </summary>
        private bool LoadHARTChannel()
        {
            ElectricityM.Entity.LoadChannel(VALBERA.Module.Base.FunctionType.HART);
            EMHartChannel hartChannel = ElectricityM.Entity.HARTChannel;
            return true;
        }
        /// <summary>
        /// Opens the setup menu from the online device's DD menu tree; btnHART_Tapped enables this
        /// item only while a HART device is connected.
        /// </summary>
        private void HARTSetupClick(object sender, EventArgs e)
        {
            VALBERA.FieldBus.HARTDD.Parser.Common.HartMenu sMenu = VALBERA.FieldBus.HARTDD.Parser.Common.HartMenu.FindChildMenu("SetupMenu", HartService.Entity.HART.OnlineHartDDDevice.Menu);
            ItemList.ShowSetupForm(sMenu);
        }

        /// <summary>
        /// Opens the service menu from the same DD tree, together with the HART channel loaded by
        /// LoadHARTChannel.
        /// </summary>
        private void HARTServiceClick(object sender, EventArgs e)
        {
            VALBERA.FieldBus.HARTDD.Parser.Common.HartMenu sMenu = VALBERA.FieldBus.HARTDD.Parser.Common.HartMenu.FindChildMenu("ServiceMenu", HartService.Entity.HART.OnlineHartDDDevice.Menu);
            VALBERA.UI.HART.ServiceForm.ShowServiceForm(sMenu, ElectricityM.Entity.HARTChannel);
        }

        /// <summary>
        /// A search reports its end either way (a device found, or none); both release the
        /// waiting box.
        /// </summary>
        private void Entity_OnHartDeviceConnected(HartUniversalDevice sender, bool connected)
        {
            _hartConnectedEvent.Set();
        }

        /// <summary>
        /// Makes sure a HART device is connected, then aligns it with this record. Without a
        /// connection it asks the user, shows the polling box, starts reading and waits for the
        /// connect event. It then compares the device's unit, range and transfer function with the
        /// record, offers to write any differences, and selects which process value to read. It
        /// returns true only on success. Exceptions are logged and turn into false, and the connect
        /// handler is removed on every exit.
        /// </summary>
        private bool ConfigHART()
        {
            try
            {
                if (!HartService.Entity.IsHartConnected)
                {

                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToConnectHART"), "HART",
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        // Subscribed before polling, so the waiting box below can be released by
                        // the search's end.
                        HartService.Entity.OnHartDeviceConnected += Entity_OnHartDeviceConnected;
                        if (PollingForm.ShowBox() != DialogResult.OK)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    HartService.Entity.StartToReadHart();
                    if (IWaitingMessageBox.Show(StringsManager.GetString("HARTConnectting"), "HART",
                        (IWaitingMessageBox msgBox) => { _hartConnectedEvent.WaitOne(); return HartService.Entity.IsHartConnected ? DialogResult.OK : DialogResult.Abort; })
                        != DialogResult.OK)
                    {
                        return false;
                    }
                    HartService.Entity.OnHartDeviceConnected -= Entity_OnHartDeviceConnected;
                }
                {
                    float lrv = 0;
                    float urv = 0;
                    SelreFen.Application.Core.Unit unit;
                    // Reads the device's current lower and upper range values and unit for
                    // comparison with the record.
                    HartService.Entity.GetHartRange(out lrv, out urv, out unit);

                    // The device's float bounds are rounded to the record's decimals before
                    // comparing, so with 2 decimals a device range of -0.004 to 100.001 equals a
                    // record of 0 to 100 and isn't rewritten. Because && binds tighter than ||, a
                    // transfer function difference counts only when the process type isn't Normal.
                    if (_OutputRange.Unit != unit ||
                        _OutputRange.LRV != Math.Round((double)lrv, _OutputRange.Decimals) ||
                        _OutputRange.URV != Math.Round((double)urv, _OutputRange.Decimals) ||
                        hartProcessType != HARTProcessType.Normal && (int)xferFunType != (int)HartService.Entity.TransferFunction)
                    {
                        if (DialogResult.OK == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToChangeHART"), "HART",
                           MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                        {
                            string errorMsg = string.Empty;
                            // Changes are written inside a waiting box, in the order unit, range,
                            // transfer function. The first failure stops the sequence, keeps its
                            // message in errorMsg and returns Cancel. That message is then shown
                            // below, and the method returns false.
                            DialogResult res = IWaitingMessageBox.Show(StringsManager.GetString("HARTInfoChanging"), "HART",
                                 (IWaitingMessageBox msgBox) =>
                                 {
                                     bool unitChanged = false;
                                     if (_OutputRange.Unit != unit)//标准单位不一致
                                     {
                                         if (!HartService.Entity.SetPVUnit(_OutputRange.Unit))
                                         {
                                             errorMsg = StringsManager.GetString("ChangeHARTUnitFailed");
                                             return DialogResult.Cancel;
                                         }
                                         unitChanged = true;
                                         // After a unit change, the parameters are refreshed in
                                         // the new unit before the range is written.
                                         if (!HartService.Entity.RefreshParam(_OutputRange.Unit))
                                         {
                                             errorMsg = StringsManager.GetString("ChangeHARTUnitFailed");
                                             return DialogResult.Cancel;
                                         }
                                     }

                                     if (unitChanged) System.Threading.Thread.Sleep(200);

                                     if (_OutputRange.LRV != Math.Round((double)lrv, _OutputRange.Decimals) ||
                                       _OutputRange.URV != Math.Round((double)urv, _OutputRange.Decimals))//标准量程不一致
                                     {
                                         if (!HartService.Entity.SetHartRange((float)_OutputRange.LRV, (float)_OutputRange.URV, _OutputRange.Unit))
                                         {
                                             errorMsg = StringsManager.GetString("ChangeHARTRangeFailed");
                                             return DialogResult.Cancel;
                                         }
                                     }
                                     if (hartProcessType != HARTProcessType.Normal && (int)xferFunType != (int)HartService.Entity.TransferFunction)//传递函数
                                     {
                                         if (!HartService.Entity.SetTransferFunction(xferFunType))
                                         {
                                             errorMsg = StringsManager.GetString("ChangeHARTXFuncFailed");
                                             return DialogResult.Cancel;
                                         }
                                     }
                                     return DialogResult.OK;
                                 }
                               );
                            if (res == DialogResult.Cancel)
                            {
                                GlobalPopupManager.ShowMessagePopup(errorMsg, "HART",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Information);
                                return false;
                            }
                        }
                        else return false;
                    }
                    // Selects the process item to read: PV alone for Normal, and PV with FV or TV
                    // for those types. HARTSPV makes no call, leaving whatever item the HART
                    // service already has selected.
                    switch (hartProcessType)
                    {
                        case HARTProcessType.Normal:
                            HartService.Entity.SetProccessItem(HartProcessItem.PV);
                            break;
                        case HARTProcessType.HARTFV:
                            HartService.Entity.SetProccessItem(HartProcessItem.PVFV);
                            break;
                        case HARTProcessType.HARTSPV:
                            break;
                        case HARTProcessType.HARTTV:
                            HartService.Entity.SetProccessItem(HartProcessItem.PVTV);
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged; the method then falls through to return false.
                LogHelper.WriteDebug(typeof(TemperatureTransmitterForm), ex.StackTrace);
            }
            finally
            {
                HartService.Entity.OnHartDeviceConnected -= Entity_OnHartDeviceConnected;
            }
            return false;
        }
        #endregion

        #region Profibus/FF
        /// <summary>
        /// Polling for fieldbus transmitters. FF uses the fieldbus form manager, and PA uses the
        /// ShowFFPAForms hook on ucMeasureMenu, which is skipped when unset. After OK both start
        /// reading process info, then start reading on external bus A if it is online, otherwise on
        /// bus B.
        /// </summary>
        private void FFPASerchClick(object sender, EventArgs e)
        {
            if (transmitterType == Documenting.Common.TransmitterType.FF)
            {
                if ((DialogResult)FieldbusFormManager.ShowFieldbusForms(FieldbusType.FF, FieldbusFormType.Polling) == DialogResult.OK)
                {
                    FieldbusService.Entity.StartToReadProcessInfo();

                    if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.IsOnline)
                    {
                        VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.CurrentChannel.StartToRead();
                    }
                    else if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.IsOnline)
                    {
                        VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.CurrentChannel.StartToRead();
                    }
                }
            }
            else if (transmitterType == Documenting.Common.TransmitterType.PA)
            {
                if (null != ucMeasureMenu.ShowFFPAForms && (DialogResult)ucMeasureMenu.ShowFFPAForms(FieldbusType.Profibus, FieldbusFormType.Polling) == DialogResult.OK)
                {
                    FieldbusService.Entity.StartToReadProcessInfo();
                    if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.IsOnline)
                    {
                        VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.CurrentChannel.StartToRead();
                    }
                    else if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.IsOnline)
                    {
                        VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.CurrentChannel.StartToRead();
                    }
                }
            }
        }
        /// <summary>
        /// Setup for a connected PA or FF device. Address 0 is taken as no device, and then nothing
        /// opens. Process info reading restarts once the form call returns.
        /// </summary>
        private void FFPASetupClick(object sender, EventArgs e)
        {
            if (transmitterType == Documenting.Common.TransmitterType.FF || transmitterType == Documenting.Common.TransmitterType.PA)
            {
                if (FieldbusService.Entity.CurrentConnectDeviceAddr == 0)
                    return;
                FieldbusFormManager.ShowFieldbusForms(transmitterType == Documenting.Common.TransmitterType.FF ? FieldbusType.FF : FieldbusType.Profibus, FieldbusFormType.Setup);
                FieldbusService.Entity.StartToReadProcessInfo();
            }
        }

        /// <summary>
        /// Works like FFPASetupClick but opens the service form instead.
        /// </summary>
        private void FFPAServiceClick(object sender, EventArgs e)
        {
            if (transmitterType == VALBERA.Documenting.Common.TransmitterType.FF || transmitterType == Documenting.Common.TransmitterType.PA)
            {
                if (FieldbusService.Entity.CurrentConnectDeviceAddr == 0)
                    return;
                FieldbusFormManager.ShowFieldbusForms(transmitterType == VALBERA.Documenting.Common.TransmitterType.FF ? FieldbusType.FF : FieldbusType.Profibus, FieldbusFormType.Service);
                FieldbusService.Entity.StartToReadProcessInfo();
            }
        }

        /// <summary>
        /// Signals _FFPAConnectedEvent only when the device came online; a failed connect and its
        /// error text are ignored.
        /// </summary>
        private void Entity_OnFFPADeviceConnected(bool connected, string errorInfo)
        {
            if (connected)
            {
                _FFPAConnectedEvent.Set();
            }
        }

        /// <summary>
        /// Maps a fieldbus parameter name to the process type stored in the record; unknown names
        /// give Normal.
        /// </summary>
        private HARTProcessType GetProcessType(string paramName)
        {
            HARTProcessType processType = HARTProcessType.Normal;
            switch (paramName)
            {
                case "TRANS1_PRIMARY_VALUE":
                    processType = HARTProcessType.PvAout;
                    break;
                case "TRANS1_TRIMMED_VALUE":
                    processType = HARTProcessType.PvTrim;
                    break;
                case "TRANS1_SENSOR_VALUE":
                    processType = HARTProcessType.PvSensor;
                    break;
                case "TRANS1_SECONDARY_VALUE_1":
                    processType = HARTProcessType.Pvsv1;
                    break;
                case "TRANS1_SECONDARY_VALUE_2":
                    processType = HARTProcessType.Pvsv2;
                    break;
                case "FUNC1_OUT_VALUE":
                    processType = HARTProcessType.Function1;
                    break;
                case "PTB_PRIMARY_VALUE":
                    processType = HARTProcessType.Preprocessed;
                    break;
                case "AI_PV":
                    processType = HARTProcessType.Pv;
                    break;
                case "AI_OUT":
                    processType = HARTProcessType.ComplexPv;
                    break;
                case "AI_FIELD_VAL":
                    processType = HARTProcessType.OriginalPv;
                    break;
            }
            return processType;
        }
        /// <summary>
        /// Prepares a PA or FF device for this record. It connects if needed, then makes the device
        /// read the process variable named by hartProcessType, or lets the user choose one and
        /// stores it back into hartProcessType. It reads that variable's unit and refuses a unit
        /// different from the input range's. On success it starts reading process info and the
        /// first online external bus. Declined or failed steps return false; exceptions are written
        /// to the console and rethrown.
        /// </summary>
        private bool ConfigFFPA(VALBERA.Documenting.Common.TransmitterType deviceType)
        {
            try
            {
                FieldbusType fieldbusType = deviceType == VALBERA.Documenting.Common.TransmitterType.FF ? FieldbusType.FF : FieldbusType.Profibus;
                string processName = string.Empty;
                LogHelper.WriteDebug(typeof(VALBERA.App.Task.RunningInfoForm.TemperatureIndicatorRunInfoFrom), string.Format(" is con{0}", FieldbusService.Entity.DeviceIsConnected()));
                if (!FieldbusService.Entity.DeviceIsConnected())
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToSearchPA"), transmitterType == Documenting.Common.TransmitterType.FF ? "FF H1" : "Profibus PA",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        // Removing the handler before adding it keeps a single subscription even
                        // if an earlier call left it attached.
                        FieldbusService.Entity.DeviceOnlineEvent -= Entity_OnFFPADeviceConnected;
                        FieldbusService.Entity.DeviceOnlineEvent += Entity_OnFFPADeviceConnected;
                        FieldbusFormManager.ShowFieldbusForms(fieldbusType, FieldbusFormType.Polling);
                        // The connection is checked right after the polling form; a device still
                        // offline ends the method with false.
                        if (!FieldbusService.Entity.DeviceIsConnected())
                        {
                            GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("DeviceNotConnected"), transmitterType == Documenting.Common.TransmitterType.FF ? "FF H1" : "Profibus PA",
                       MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                    else return false;
                }

                // The stored process type's description is translated to the device's parameter
                // name. A known name is written to the device only when it differs from the
                // current one.
                processName = EnumDescription.GetEnumDescription(hartProcessType);
                processName = FieldbusService.GetProcessName(processName);
                if (processName != null)
                {
                    if (processName != FieldbusService.Entity.GetProcessVariable().Name)
                        FieldbusService.Entity.SetProcessVariableName(processName);

                }
                else
                {
                    // No name is known for this process type. After checking that the device is
                    // still online, the user picks the process variable in the process info form,
                    // and the picked name is mapped back into hartProcessType.
                    if (!FieldbusIpcApi.CheckDeviceOnline(fieldbusType, FieldbusService.Entity.CurrentConnectDeviceAddr))
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("TransmitterOffline"), transmitterType == Documenting.Common.TransmitterType.FF ? "FF H1" : "Profibus PA",
                       MessageBoxButtons.OKCancel, MessageBoxIcon.Information);

                        return false;
                    }
                    FieldbusFormManager.ShowFieldbusForms(fieldbusType, FieldbusFormType.ProcessInfo);
                    processName = FieldbusService.Entity.GetProcessVariable().Name;
                    hartProcessType = GetProcessType(processName);
                }
                System.Threading.Thread.Sleep(500);

                FieldbusService.Entity.DeviceOnlineEvent -= Entity_OnFFPADeviceConnected;
                String processUnitName = String.Empty;
                SelreFen.Application.Core.Unit processUnit = SelreFen.Application.Core.Unit.Empty;
                // Reads the chosen parameter's unit as text separated by commas. Empty text is
                // reported below as an offline device or a failed read.
                short ret = FieldbusIpcApi.GetParamUnit(fieldbusType, FieldbusService.Entity.CurrentConnectDeviceAddr, processName, ref processUnitName);
                LogHelper.WriteDebug(typeof(VALBERA.App.Task.RunningInfoForm.TemperatureIndicatorRunInfoFrom), string.Format("ret{0},param{1},processName", ret, processUnitName));
                if (!string.IsNullOrEmpty(processUnitName))
                {
                    // Profibus takes the first element and FF the second, each trimmed, so "a, b"
                    // gives "a" on Profibus and "b" on FF. An FF text without a comma is used
                    // whole.
                    List<string> paramList = new List<string>(processUnitName.Split(','));

                    if (fieldbusType == FieldbusType.Profibus)
                    {
                        if (!string.IsNullOrEmpty(processUnitName))
                            processUnitName = paramList[0].Trim();
                    }
                    else
                    {
                        if (paramList.Count > 1)
                            processUnitName = paramList[1].Trim();
                    }

                    // A name the unit table doesn't know falls back to the parameter's numeric
                    // unit ID. An ID of 0 or less, or one FieldbusUnit can't map, ends with false.
                    processUnit = SelreFen.Application.Core.Units.GetUnitByName(processUnitName);
                    if (processUnit == null)
                    {
                        int unitID = 0;
                        FieldbusIpcApi.GetParamUnitID(fieldbusType, FieldbusService.Entity.CurrentConnectDeviceAddr, processName, ref unitID);
                        if (unitID > 0)
                        {
                            processUnit = FieldbusUnit.GetUnitById(unitID);
                            if (processUnit == null)
                                return false;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    if (!FieldbusIpcApi.CheckDeviceOnline(fieldbusType, FieldbusService.Entity.CurrentConnectDeviceAddr))
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("TransmitterOffline"), transmitterType == Documenting.Common.TransmitterType.FF ? "FF H1" : "Profibus PA",
                       MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                    }
                    else GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("ReadTransmitterParamFailed"), transmitterType == Documenting.Common.TransmitterType.FF ? "FF H1" : "Profibus PA",
                       MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                    return false;
                }

                // The device's process unit must equal the input range's unit. A mismatch shows an
                // error for the bus in use and returns false without changing the device.
                if (_InputRange.Unit != processUnit)//标准单位不一致
                {
                    if (fieldbusType == FieldbusType.Profibus)
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("PAUnitWrong"), StringsManager.GetString(StringsManager.Keys.Measure_Profibus),
                                                                  MessageBoxButtons.OK,
                                                                  MessageBoxIcon.Error);
                    }
                    else
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("PAUnitWrong"), StringsManager.GetString("FF H1"),
                      MessageBoxButtons.OK,
                      MessageBoxIcon.Error);
                    }
                    return false;
                }

                // Reading starts only after the process name and unit have been checked.
                FieldbusService.Entity.StartToReadProcessInfo();

                if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.IsOnline)
                {
                    VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.CurrentChannel.StartToRead();
                }
                else if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.IsOnline)
                {
                    VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.CurrentChannel.StartToRead();
                }
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
                throw;
            }

        }
        #endregion

        #region Desginer Generated
        /// <summary>
        /// Besides disposing the designer components, it clears the menu handler delegates through
        /// RegisterMenuEvent(false) before the base form disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            RegisterMenuEvent(false);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup for a borderless 480×800 form with DPI scaling.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TemperatureIndicator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TemperatureIndicator";
            this.Text = "InstrumentInfoForm";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// These delegate types share EventHandler's signature, so InitHartMenu can wrap the chosen
        /// handler in an EventHandler for each menu item.
        /// </summary>
        private delegate void SearchDelegate(object sender, EventArgs e);
        private delegate void ServiceDelegate(object sender, EventArgs e);
        private delegate void SetupDelegate(object sender, EventArgs e);
    }
}
