/*
 * Provides the form for creating, editing or viewing a temperature transmitter that has a sensor.
 * It lays out list rows on flip tab pages and fills private fields from the stored instrument or
 * from a static creation profile. Tapping a row opens a dialog that updates one field, and the
 * rows are then rearranged for thermocouple or RTD input, the cold-junction mode and the output
 * type. The constructor runs InitializeComponent, InitTabControl and RefreshTaskInfo in that
 * order, and RefreshTaskInfo picks the menu handlers before it builds the HART or fieldbus popup
 * menu. NewAndEdit turns the fields into an instrument record, stores it, and for a new record
 * writes the values back to the shared profile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using SelreFen.Conversion;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.TCS;
using VALBERA.App.Task.CreationProfile;
using VALBERA.Core;
using Settings = VALBERA.Core.Settings;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.Resources;
using VALBERA.Module.Pressure;
using VALBERA.UI.HART;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.FieldBus.HART.Device;
using VALBERA.Module.Base;
using VALBERA.Module.Functions;
using VALBERA.Module.Common;
using VALBERA.Documenting;
using VALBERA.Documenting.Search;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Base;
using VALBERA.UI.Fieldbus;
using VALBERA.UI.Base.Channels;
using VALBERA.Module.Fieldbus;
using VALBERA.Module.ElectricM.Hart;
using VALBERA.FieldBus.HARTDD.Parser.Common;
using SelreFen.Formulae.Temperature.RTDS;
using VALBERA.Documenting.Common;
using VALBERA.UI.Base.SensorLibrary;

namespace VALBERA.App.Task.Creation
{
	public partial class TemperatureTransmitterWithSensorForm : InstrumentInfoForm
	{
		// GUI panels
        private ucFlipTabControl _tabControl = null;
        /// <summary>
        /// Rows sit on up to three flip pages. The third page is created here but joins the tab
        /// control only when RepanelByTC counts more than two extra rows for the second page.
        /// </summary>
        private ucFlipTabPage _firstTabPage = null;
        private ucFlipTabPage _secondTabPage = null;
        private ucFlipTabPage _ThreeTabPage = null;
		private ucListItem liName = null;
		private ucListItem liSN = null;
		private ucListItem liOwner = null;
		private ucListItem lbManufacturer = null;
		private ucListItem liLocation = null;
		private ucListItem liModel = null;
		private ucListItem liNote = null;
		private ucListItem liInPut = null;
		private ucListItem liOutPut = null;
		private ucListItem lbOutPutRange = null;
		private ucListItem liAccuracy = null;
        private ucListItem liSensor = null;
        /// <summary>
        /// Option index and wire count differ by two: option "2" is index 0 and option "4" is index
        /// 2. RefreshTaskInfo and liWires_OnOptionsSelectedChanged both rely on this offset.
        /// </summary>
        private ucListComboItem liWires = null;
        /// <summary>
        /// The selected index is cast straight to CJCType in lbCjcType_OnOptionsSelectedChanged, so
        /// the order of the four option keywords has to follow the enum's numeric order.
        /// </summary>
        private ucListComboItem liCjcType = null;
        /// <summary>
        /// Shares its position with liCjcValue. RepanelByTC hides both first and then shows at most
        /// the one that the cold-junction mode needs.
        /// </summary>
        private ucListItem liCjcSensor = null;
        private ucListItem liCjcValue = null;
        /// <summary>
        /// The selected index is cast to XferFunType both ways, so the three options follow the
        /// order Linear, SquareRoot, PowSeries.
        /// </summary>
        private ucListComboItem lcXferFunTypes = null;
        private ucMenu _HARTMenu = null;

		// internal values
		private TemperatureSensor _tSensor;
		/// <summary>
		/// Can be null when no cold-junction sensor has been chosen. RefreshTaskInfo, NewAndEdit
		/// and the profile save all check for null before reading its name or SN.
		/// </summary>
		private TemperatureSensor _CjcSensor;

		/// <summary>
		/// Defaults only. RefreshTaskInfo replaces them from the instrument or the profile before
		/// the rows are filled.
		/// </summary>
		private VALBERA.Module.Common.Wires _wire = VALBERA.Module.Common.Wires.Four;
		private VALBERA.Module.ChannelConfigs.CJCType _CjcType = VALBERA.Module.ChannelConfigs.CJCType.Fixed;
		/// <summary>
		/// Kept in °C whatever the input unit is. lbCjcValue_Tapped converts to the input unit for
		/// editing and converts back when saving.
		/// </summary>
		private float _CjcFixed = 0;
		/// <summary>
		/// Accuracy in percent of span. NewAndEdit turns it into a full-scale-percent
		/// SpanErrorTolerance with three digits.
		/// </summary>
		private double _accuracy;
		/// <summary>
		/// Chooses the row layout in RepanelByTC. liSensor_Tapped recomputes it from the class of
		/// the chosen sensor.
		/// </summary>
		private bool isTC = false;
		private Module.Common.XferFunType xferFunType;

		/// <summary>
		/// The last custom mA and V output ranges. They are handed to the output dialog so that
		/// switching between mA and V keeps each one, and new records save them to the profile.
		/// </summary>
		private Module.Common.TRange _outputRangemA;
		private Module.Common.TRange _outputRangeV;
		/// <summary>
		/// Input and output spans used to build the transfer function and the error band in
		/// NewAndEdit.
		/// </summary>
		private Module.Common.TRange _InputRange;
		private Module.Common.TRange _OutputRange;
		/// <summary>
		/// None means a plain analog output. HART, FF and PA select the device menu handlers, the
		/// output text and whether the transfer function row is shown.
		/// </summary>
		private TransmitterType transmitterType;
		/// <summary>
		/// Holds the chosen process variable for HART and also for FF and PA records. RepanelByTC
		/// shows the output range row only for HART types whose numeric value is 40 or more.
		/// </summary>
		private HARTProcessType hartProcessType;
		private int _resultsCount = 0;

		/// <summary>
		/// One static profile serves every instance of this form. It holds the values of the last
		/// new record and supplies the defaults for the next one.
		/// </summary>
		private static TemperatureTransmitterWithSensorCreationSettings TIProfile = TemperatureTransmitterWithSensorCreationSettings.TIProfile;
        /// <summary>
        /// Auto-reset event: each Set releases one WaitOne in the HART connection dialogs and then
        /// resets itself.
        /// </summary>
        private System.Threading.AutoResetEvent _hartConnectedEvent = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// Set by Entity_OnFFPADeviceConnected only when a fieldbus device reports that it is
        /// online.
        /// </summary>
        private System.Threading.AutoResetEvent _FFPAConnectedEvent = new System.Threading.AutoResetEvent(false);

		/// <summary>
		/// Runs once per process before the first form is built. A failed load is swallowed, so the
		/// profile keeps whatever values it holds in memory.
		/// </summary>
		static TemperatureTransmitterWithSensorForm()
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
		/// InitTabControl must run before RefreshTaskInfo, because RefreshTaskInfo writes into rows
		/// that InitTabControl creates. Layout is suspended so the many row moves repaint once.
		/// </summary>
		public TemperatureTransmitterWithSensorForm(String category, CreationMode mode, TTask refTask, Guid groupID) : base(category, mode, refTask, groupID)
		{
			InitializeComponent();
            // Records the type of the running-info form for the base class to open when the task
            // is executed.
            _runInfoFormType = typeof(VALBERA.App.Task.RunningInfoForm.TemperatureTransmitterWithSensorRunInfoForm);
			this.SuspendLayout();

            InitTabControl();
			RefreshTaskInfo();

			this.ResumeLayout(false);
		}

		/// <summary>
		/// Creates every row at a fixed 480×75 size with a vertical step of 75 pixels, wires the
		/// tap and selection handlers, then locks or styles rows by creation mode. Rows that depend
		/// on the sensor or output type get their final page and position later in RepanelByTC.
		/// </summary>
		private void InitTabControl() {
			_tabControl = new ucFlipTabControl();
			_tabControl.Location = new System.Drawing.Point(0, 120);
			_tabControl.Size = new System.Drawing.Size(480, 620);
			_tabControl.Parent = this;

			// 第一个标签页
			_firstTabPage = new ucFlipTabPage();
			// 第二个标签页
			_secondTabPage = new ucFlipTabPage();
			// Only the first two pages are added here; RepanelByTC attaches or detaches the third
			// page.
			_ThreeTabPage = new ucFlipTabPage();
			_tabControl.Controls.Add (_firstTabPage);
			_tabControl.Controls.Add (_secondTabPage);


			this.liName = new ucListItem();
			this.liName.Size = new System.Drawing.Size(480, 75);
			this.liName.Location = new System.Drawing.Point(0, 0);
			this.liName.Parent = _firstTabPage;
			this.liName.HeadText = string.Format("{0}",StringsManager.GetString("Name"));
			this.liName.Tapped += new System.EventHandler(keypadEdit_Tapped);
            // The yellow asterisk marks name and SN as required, and NewAndEdit refuses to save
            // while either is empty.
            this.liName.TailAdditionalText = "*";
            liName.TailAdditionalTextColor = System.Drawing.Color.Yellow;



			this.liSN = new ucListItem();
			this.liSN.Size = new System.Drawing.Size(480, 75);
			this.liSN.Location = new System.Drawing.Point(0, 75);
			this.liSN.Parent = _firstTabPage;
			this.liSN.HeadText = string.Format("{0}",StringsManager.GetString("SN"));
			this.liSN.Tapped += new System.EventHandler(keypadEdit_Tapped);
            this.liSN.TailAdditionalText = "*";
            liSN.TailAdditionalTextColor = System.Drawing.Color.Yellow;

			this.liModel = new ucListItem();
			this.liModel.Size = new System.Drawing.Size(480, 75);
			this.liModel.Location = new System.Drawing.Point(0, 150);
			this.liModel.Parent = _firstTabPage;
			this.liModel.HeadText = StringsManager.GetString("Model");
			this.liModel.Tapped += new System.EventHandler(keypadEdit_Tapped);

			this.liInPut = new ucListItem();
			this.liInPut.Size = new System.Drawing.Size(480, 75);
			this.liInPut.Location = new System.Drawing.Point(0, 225);
			this.liInPut.Parent = _firstTabPage;
            this.liInPut.HeadText = StringsManager.GetString("Task_Input");
			this.liInPut.Tapped += new System.EventHandler(liInPut_Tapped);

            this.liSensor = new ucListItem();
            this.liSensor.Size = new System.Drawing.Size(480, 75);
            this.liSensor.Location = new System.Drawing.Point(0, 300);
            this.liSensor.Parent = _firstTabPage;
            this.liSensor.HeadText = StringsManager.GetString("Sensor_Type");
            this.liSensor.Tapped += new System.EventHandler(liSensor_Tapped);

            this.liWires = new ucListComboItem();
            this.liWires.Size = new System.Drawing.Size(480, 75);
            this.liWires.Location = new System.Drawing.Point(0, 375);
            this.liWires.Parent = _firstTabPage;
            this.liWires.HeadText = StringsManager.GetString("Sensor_Wires");
            this.liWires.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(liWires_OnOptionsSelectedChanged);
            this.liWires.LocalizeableOptionsTextKeywords = new string[]{"2","3","4"};
            this.liWires.OptionsTexts = new string[]{"2","3","4"};
            this.liWires.Alignment = Alignment.Center;
            this.liWires.HeadTextAlignment = Alignment.West;

            this.liCjcType = new ucListComboItem();
            this.liCjcType.Size = new System.Drawing.Size(480, 75);
            // Placed where liWires is. For a thermocouple, RepanelByTC either hides liWires or
            // moves it to the second page, and for an RTD it hides this row.
            this.liCjcType.Location = new System.Drawing.Point(0, 375);
            this.liCjcType.Parent = _firstTabPage;
            this.liCjcType.HeadText = StringsManager.GetString("Sensor_CJCType");
            this.liCjcType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lbCjcType_OnOptionsSelectedChanged);
            this.liCjcType.LocalizeableOptionsTextKeywords = new string[] { "Sensor_TCAuto", "Sensor_TCFixed", "Sensor_TCExt","Sensor_TCAdapter" };
            // Four empty texts, one for each localizable keyword above.
            this.liCjcType.OptionsTexts = new string[] { "", "", "","" };
            this.liCjcType.Alignment = Alignment.Center;
            this.liCjcType.HeadTextAlignment = Alignment.West;

            this.liCjcSensor = new ucListItem();
            this.liCjcSensor.Size = new System.Drawing.Size(480, 75);
            this.liCjcSensor.Location = new System.Drawing.Point(0, 450);
            this.liCjcSensor.Parent = _firstTabPage;
            this.liCjcSensor.HeadText = StringsManager.GetString("Sensor_Type");
            this.liCjcSensor.Tapped += new System.EventHandler(liCjcSensor_Tapped);

            this.liCjcValue = new ucListItem();
            this.liCjcValue.Size = new System.Drawing.Size(480, 75);
            this.liCjcValue.Location = new System.Drawing.Point(0, 450);
            this.liCjcValue.Parent = _firstTabPage;
            this.liCjcValue.HeadText = StringsManager.GetString("Sensor_CJC_Fixed_Value");
            this.liCjcValue.Tapped += new System.EventHandler(lbCjcValue_Tapped);

            this.liOutPut = new ucListItem();
            this.liOutPut.Size = new System.Drawing.Size(480, 75);
            this.liOutPut.Location = new System.Drawing.Point(0, 0);
            this.liOutPut.Parent = _secondTabPage;
			this.liOutPut.HeadText = StringsManager.GetString("Task_Output");
			this.liOutPut.Tapped += new System.EventHandler(liOutPut_Tapped);

			this.lbOutPutRange = new ucListItem();
			this.lbOutPutRange.Size = new System.Drawing.Size(480, 75);
			// Hidden until RepanelByTC finds a HART output with a process type value of 40 or
			// more.
			this.lbOutPutRange.Location = new System.Drawing.Point(0, 450);
			this.lbOutPutRange.Parent = _secondTabPage;
			this.lbOutPutRange.Visible = false;
			this.lbOutPutRange.HeadText = StringsManager.GetString("HART_Output_Range");
			this.lbOutPutRange.Tapped += new System.EventHandler(lbOutPutRange_Tapped);

			this.liAccuracy = new ucListItem();
			this.liAccuracy.Size = new System.Drawing.Size(480, 75);
			this.liAccuracy.Location = new System.Drawing.Point(0, 75);
			this.liAccuracy.Parent = _secondTabPage;
			this.liAccuracy.HeadText = StringsManager.GetString("Accuracy");
			this.liAccuracy.Tapped += new System.EventHandler(liAccuracy_Tapped);

			this.lcXferFunTypes = new ucListComboItem();
			this.lcXferFunTypes.Size = new System.Drawing.Size(480, 75);
			this.lcXferFunTypes.Location = new System.Drawing.Point(0, 150);
			this.lcXferFunTypes.HeadTextAlignment = Alignment.West;
			this.lcXferFunTypes.Alignment = Alignment.Center;
			this.lcXferFunTypes.Parent = _secondTabPage;
			this.lcXferFunTypes.LocalizableHeadTextKeyword = "Task_TransferFunction";
			// Options are built from the enum descriptions in enum order, which is the order the
			// index casts need.
			this.lcXferFunTypes.LocalizeableOptionsTextKeywords = new String[]{SelreFen.Application.Core.EnumDescription.GetEnumDescription(Module.Common.XferFunType.Linear),
                                                                 SelreFen.Application.Core.EnumDescription.GetEnumDescription(Module.Common.XferFunType.SquareRoot),
                                                                 SelreFen.Application.Core.EnumDescription.GetEnumDescription(Module.Common.XferFunType.PowSeries)};
			this.lcXferFunTypes.OptionsTexts = new String[] { "", "", "" };
			this.lcXferFunTypes.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcXferFunTypes_OnOptionsSelectedChanged);

			this.liOwner = new ucListItem();
			this.liOwner.Size = new System.Drawing.Size(480, 75);
			this.liOwner.Location = new System.Drawing.Point(0, 300);
			this.liOwner.Parent = _secondTabPage;
			this.liOwner.HeadText = StringsManager.GetString("Owner");
			this.liOwner.Tapped += new System.EventHandler(keypadEdit_Tapped);

            this.lbManufacturer = new ucListItem();
            this.lbManufacturer.Location = new System.Drawing.Point(0, 225);
            this.lbManufacturer.Size = new System.Drawing.Size(480, 75);
            this.lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
            this.lbManufacturer.Tapped += new EventHandler(keypadEdit_Tapped);
            this.lbManufacturer.Parent = _secondTabPage;

			this.liLocation = new ucListItem();
			this.liLocation.Size = new System.Drawing.Size(480, 75);
			this.liLocation.Location = new System.Drawing.Point(0, 375);
			this.liLocation.Parent = _secondTabPage;
			this.liLocation.HeadText = StringsManager.GetString("Location");
			this.liLocation.Tapped += new System.EventHandler(keypadEdit_Tapped);
			
			this.liNote = new ucListItem();
			this.liNote.Size = new System.Drawing.Size(480, 75);
			this.liNote.Location = new System.Drawing.Point(0, 450);
			this.liNote.Parent = _secondTabPage;
			this.liNote.HeadText = StringsManager.GetString("Note");
			this.liNote.Tapped += new System.EventHandler(keypadEdit_Tapped);
			// Opens on the first page whichever rows end up there.
			_tabControl.SelectedIndex = 0;


            //hart
            btnHART.Tapped += new System.EventHandler(btnHART_Tapped);
			// VIEW disables every row and shows Execute and Menu. EDIT keeps the identity rows
			// editable and keeps the measurement rows editable only while the instrument has no
			// results. NEW shows both Execute and Save.
			switch (this.CreationMode)
			{
				case Creation.CreationMode.VIEW:
					this.liName.Enabled = this.liSN.Enabled = this.liOwner.Enabled =
					this.lbManufacturer.Enabled = this.liLocation.Enabled = this.liModel.Enabled = this.liNote.Enabled = false;
					this.liWires.Enabled = this.liCjcType.Enabled = liCjcValue.Enabled = this.liInPut.Enabled =
					this.liOutPut.Enabled = this.liSensor.Enabled = this.liAccuracy.Enabled = this.liCjcSensor.Enabled = false;
					this.btnSave.Visible = false;
					this.btnExecute.Visible = this.btnMenu.Visible = true;
					this.liName.ItemStyle = this.liSN.ItemStyle = this.liOwner.ItemStyle =
					this.lbManufacturer.ItemStyle = this.liLocation.ItemStyle = this.liModel.ItemStyle = this.liNote.ItemStyle = ListItemStyle.Plain;
					this.liSensor.ItemStyle = liCjcValue.ItemStyle = this.liInPut.ItemStyle = this.liOutPut.ItemStyle =
					this.lbOutPutRange.ItemStyle = this.liAccuracy.ItemStyle = ListItemStyle.Plain;
                    this.liCjcType.TailImageVisible = this.liWires.TailImageVisible = false;
                    if (Settings.VALBERAHost.HARTEnable && transmitterType != TransmitterType.None)
                        IsHartSupport = true;
					ReFreshBtnLocation();
					break;

				case Creation.CreationMode.EDIT:
                    // Once the stored instrument has results, the rows that define the measurement
                    // are disabled and drawn plain. The name, SN, owner, manufacturer, location,
                    // model and note rows stay editable.
                    if (this.RefTask.Instrument.ResultCount > 0)
                    {
                        this.liCjcType.Enabled = this.liWires.Enabled = liCjcValue.Enabled = this.liInPut.Enabled =
                        this.liOutPut.Enabled = this.liSensor.Enabled = this.liAccuracy.Enabled = false;
                        this.lcXferFunTypes.Enabled = this.liCjcSensor.Enabled = this.lbOutPutRange.Enabled = false;
                        this.liSensor.ItemStyle = liCjcValue.ItemStyle = this.liInPut.ItemStyle = this.liOutPut.ItemStyle =
                        this.lbOutPutRange.ItemStyle = this.liAccuracy.ItemStyle = ListItemStyle.Plain;
                        this.liWires.TailImageVisible = this.liCjcType.TailImageVisible = false;
                    }
                    else
                    {
                        this.liSensor.ItemStyle = liCjcValue.ItemStyle = this.liInPut.ItemStyle = this.liOutPut.ItemStyle =
                        this.lbOutPutRange.ItemStyle = this.liAccuracy.ItemStyle = ListItemStyle.NoHighlightTransparent;
                        this.liWires.TailImageVisible = this.liCjcType.TailImageVisible = true;
                    }
                    this.liName.ItemStyle = this.liSN.ItemStyle = this.liOwner.ItemStyle =
                    this.lbManufacturer.ItemStyle = this.liLocation.ItemStyle = this.liModel.ItemStyle = this.liNote.ItemStyle =
                    ListItemStyle.NoHighlightTransparent;
					this.btnMenu.Visible=this.btnExecute.Visible = false;
					// In EDIT mode Save is the only bottom button, so it spans the full width at
					// the bottom edge.
					this.btnSave.Size=new Size(480,60);
					this.btnSave.Location=new Point(0,740);
					this.btnSave.Visible=true;
					break;

				default:
					this.btnMenu.Visible = false;
					this.btnExecute.Visible = this.btnSave.Visible = true;
					break;
			}
			

		}

        /// <summary>
        /// Loads the fields from the task's instrument when it is a
        /// TemperatureTransmitterWithSensor, and otherwise from the profile with a new name. It
        /// then rebinds the menu, adjusts the output type to what the host supports, lays out the
        /// rows and writes every row's text.
        /// </summary>
        protected override void RefreshTaskInfo()
		{
			if (this.RefTask != null && (this.RefTask.Instrument is TemperatureTransmitterWithSensor))
			{
				TemperatureTransmitterWithSensor instrument = this.RefTask.Instrument as TemperatureTransmitterWithSensor;

				this._InputRange = new Module.Common.TNoLimitRange(instrument.InputRange);
				this._OutputRange = new Module.Common.TNoLimitRange(instrument.OutputRange);

				this._tSensor = instrument.TSensor;
				this.xferFunType = instrument.XferFunction.FunType;

				this.transmitterType = instrument.TransmitterType;
                this.hartProcessType = instrument.HartProcessType;
				this._resultsCount = instrument.ResultCount;
                this.liName.TailText = instrument.Name;
                this.liSN.TailText = instrument.SN;
                this.liOwner.TailText = instrument.Owner;
                this.lbManufacturer.TailText = instrument.Manufacturer;
                this.liLocation.TailText = instrument.Location;
                this.liModel.TailText = instrument.Model;
                this.liNote.TailText = instrument.Note;
                isTC = instrument.IsTC;
                _wire = instrument.Wire;
                // Reads the tolerance of the first error segment as a SpanErrorTolerance. This
                // matches the single-segment TError that NewAndEdit builds.
                this._accuracy = (double)(instrument.TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy;

                this._InputRange = instrument.InputRange;
                this._OutputRange = instrument.OutputRange;
                _CjcType = instrument.CJCType;
                _CjcFixed = instrument.CjcFixedValue;
                _CjcSensor = instrument.CJCSensor;
			}
			else
			{

				// The profile stores the transfer function as an integer code, cast back to the
				// enum here.
				this.xferFunType = (Module.Common.XferFunType)TIProfile.TransferFunctionCode;
				this._accuracy = TIProfile.Accuracy;
				this.transmitterType = TIProfile.TmType;
				this.hartProcessType = TIProfile.HType;
				this._accuracy = TIProfile.Accuracy;
                // New records start from the profile's ranges, with °C passed to the range
                // helpers.
                this._InputRange = GetInputRange(TIProfile, TemperatureUnit.C);
                this._OutputRange = GetOutputRange(TIProfile, TemperatureUnit.C);
				this._tSensor = TIProfile.TSensor;
                _wire = TIProfile.Wire;
                _CjcType = TIProfile.CJCType;
                _CjcFixed = TIProfile.CjcFixedValue;
                isTC = TIProfile.IsTC;
				// A new record gets a name derived by the base helper from the last name saved in
				// the profile.
				this.liName.TailText = this.GenerateNameIncreasedByNumber(TIProfile.Name);

				this.transmitterType = TIProfile.TmType;
				this.hartProcessType = TIProfile.HType;
			}
			// RegisterMenuEvent has to come before InitHartMenu, because InitHartMenu binds the
			// three delegate fields and a null field there would fail.
			RegisterMenuEvent(true);
			InitHartMenu();
            // Without HART on the host, or a PA or FF record without fieldbus, the record is
            // shown as a plain analog output. The menu handlers were already chosen from the
            // stored type just above.
            if((!Settings.VALBERAHost.FieldbusEnable && transmitterType != TransmitterType.HART) || !Settings.VALBERAHost.HARTEnable)
            {
                // Example: with HART enabled and fieldbus disabled, a stored FF record becomes
                // None while a stored HART record keeps its type. With HART disabled, every type
                // becomes None.
                transmitterType = TransmitterType.None;
            }
            if (transmitterType == TransmitterType.None)
            {
                liOutPut.TailText = _OutputRange.RangeText;
                lcXferFunTypes.Visible = true;
            }
            else if (transmitterType == TransmitterType.HART)
            {
                liOutPut.TailText = string.Format("HART-{0}", StringsManager.GetString(SelreFen.Application.Core.EnumDescription.GetEnumDescription(hartProcessType)));
                lcXferFunTypes.Visible = true;
            }
            else if (transmitterType == TransmitterType.FF)
            {
                // FF and PA outputs are always linear, so the transfer function is forced to
                // Linear and its row is hidden. The text shows the bus name and the process
                // variable.
                xferFunType = Module.Common.XferFunType.Linear;
                lcXferFunTypes.Visible = false;
                liOutPut.TailText = string.Format("FF-{0}", StringsManager.GetString(SelreFen.Application.Core.EnumDescription.GetEnumDescription(hartProcessType)));
            }
            else if (transmitterType == TransmitterType.PA)
            {
                xferFunType = Module.Common.XferFunType.Linear;
                lcXferFunTypes.Visible = false;
                liOutPut.TailText = string.Format("PA-{0}", StringsManager.GetString(SelreFen.Application.Core.EnumDescription.GetEnumDescription(hartProcessType)));
            }

            // The device button appears only when viewing a record with a bus output. Its image
            // follows the type, and ReFreshBtnLocation rearranges the bottom buttons.
            if (this.CreationMode == Creation.CreationMode.VIEW && transmitterType != TransmitterType.None)
            {
                if (Settings.VALBERAHost.HARTEnable && transmitterType != TransmitterType.None)
                    IsHartSupport = true;
                btnHART.Visible = true;
                switch (transmitterType)
                {
                    case TransmitterType.HART: this.btnHART.Image = ImagesManager.BottomWhiteButton.Hart;
                        break;
                    case TransmitterType.FF: this.btnHART.Image = ImagesManager.BottomWhiteButton.FF;
                        break;
                    case TransmitterType.PA: this.btnHART.Image = ImagesManager.BottomWhiteButton.PA;
                        break;

                }
                this.ReFreshBtnLocation();
            }
            else
            {
                btnHART.Visible = false;
            }
			
			// Example: Wires.Three selects index 1, provided its value is three as the offset of
			// two assumes.
			this.liWires.SelectedIndex = (int)_wire - 2;
			this.liCjcType.SelectedIndex = (int)_CjcType;
			liCjcValue.TailText = this._CjcFixed.ToString();
			if (_CjcSensor != null)
			{
				this.liCjcSensor.TailText = _CjcSensor.Name;
				this.liCjcSensor.TailAdditionalText = _CjcSensor.Sn;
			}
            // Lays out the rows before the remaining tail texts are written. RepanelByTC may also
            // replace the cold-junction sensor and the wire count in Internal mode.
            RepanelByTC();
			// The remembered mA and V ranges are rebuilt from the profile on each refresh, with
			// the digits of the current output range.
			this._outputRangemA = new Module.Common.TNoLimitRange("", this._OutputRange.Digits,
                TIProfile.OutputRangeMALrv, TIProfile.OutputRangeMAUrv, SelreFen.Application.Core.ElectricUnit.mA, null, this._OutputRange.Digits);
			this._outputRangeV = new Module.Common.TNoLimitRange("", this._OutputRange.Digits,
                TIProfile.OutputRangeVLrv, TIProfile.OutputRangeVUrv, SelreFen.Application.Core.ElectricUnit.V, null, this._OutputRange.Digits);
			this.liInPut.TailText = this._InputRange.RangeText;
			this.lcXferFunTypes.SelectedIndex = (int)this.xferFunType;
			this.liAccuracy.TailText = String.Format("{0}%", TextConverter.Format(this._accuracy, 3, false));
			// Reads the sensor name without a null check, so both the instrument and the profile
			// must supply a sensor.
			this.liSensor.TailText = this._tSensor.Name;
            this.liSensor.TailAdditionalText = this._tSensor.Sn;
		}

        #region 菜单
        /// <summary>
        /// These three delegates hold the search, setup and service handlers. RegisterMenuEvent
        /// assigns them, and InitHartMenu binds them to the menu items.
        /// </summary>
        private delegate void SearchDelegate(object sender, EventArgs e);
        private delegate void SetupDelegate(object sender, EventArgs e);
        private delegate void ServiceDelegate(object sender, EventArgs e);
        private SearchDelegate searchDelegate;
        private SetupDelegate setupDelegate;
        private ServiceDelegate serviceDelegate;
        private VALBERA.Windows.Forms.ucMenuItem itemHartSerach;
        private VALBERA.Windows.Forms.ucMenuItem itemHartSetup;
        private VALBERA.Windows.Forms.ucMenuItem itemHartService;

        /// <summary>
        /// Clears all three handlers, then with initial set chooses the HART handlers for None and
        /// HART and the fieldbus handlers for PA and FF. Dispose calls it with false, which only
        /// clears the fields. The menu items keep the delegates they were bound to, because
        /// InitHartMenu binds their Invoke methods.
        /// </summary>
        private void RegisterMenuEvent(bool initial)
        {

            searchDelegate = null;
            setupDelegate = null;
            serviceDelegate = null;
            if (initial)
            {
                switch (this.transmitterType)
                {
                    case TransmitterType.None:
                    case TransmitterType.HART:

                        searchDelegate = new SearchDelegate(this.HARTSearchClick);
                        setupDelegate = new SetupDelegate(this.HARTSetupClick);
                        serviceDelegate = new ServiceDelegate(this.HARTServiceClick);
                        break;
                    case TransmitterType.PA:
                    case TransmitterType.FF:
                        searchDelegate = new SearchDelegate(this.FFPASerchClick);
                        setupDelegate = new SetupDelegate(this.FFPASetupClick);
                        serviceDelegate = new ServiceDelegate(this.FFPAServiceClick);
                        break;

                }
            }
        }

		/// <summary>
		/// Shows, hides and repositions rows for the current sensor, cold-junction mode and output
		/// type. i counts the rows on the second page that come before the transfer function row,
		/// and the rows after it are stacked from i. Example for an RTD with analog output: i is 1,
		/// accuracy sits at 0, transfer function at 75, manufacturer at 150, owner at 225, location
		/// at 300 and note at 375, all on the second page.
		/// </summary>
		private void RepanelByTC()
		{
            int i = 0;
            // Every optional row is hidden first, so each case below shows only the rows it needs.
            this.liCjcValue.Visible = false;
            this.liCjcSensor.Visible = false;
			this.liWires.Visible = false;
            // NEW mode, and EDIT without results, re-enable the wires row here, undoing the lock
            // the Internal branch applies. Otherwise the state set in InitTabControl is kept.
            if (CreationMode == CreationMode.NEW || (CreationMode == CreationMode.EDIT && RefTask.Instrument.ResultCount == 0))
            {
                this.liWires.Enabled = true;
                liWires.TailImageVisible = true;
                this.liCjcSensor.ItemStyle = ListItemStyle.NoHighlightTransparent;
            }
        
			// liWires goes back to the first page by default. The thermocouple cases that need it
			// move it to the second page.
			this.liWires.Parent = _firstTabPage;
            if (isTC)
            {
				switch (_CjcType)
				{
					// External: the wires row tops the second page, followed by output and
					// accuracy, so i is 3 and location and note move to the third page. The
					// cold-junction sensor row is shown on the first page.
					case VALBERA.Module.ChannelConfigs.CJCType.External:
						//output in sec
						this.liCjcSensor.Visible = true;
						this.liOutPut.Parent = this._secondTabPage;
						this.liOutPut.Location = new Point(0, 75);
						this.liAccuracy.Location = new Point(0, 150);
						this.liWires.Visible = true;
						this.liWires.Parent = _secondTabPage;
						this.liWires.Location = new Point(0, 0);
						i += 3;
						break;
					// Fixed: output and accuracy top the second page, so i is 2 and the
					// fixed-value row replaces the sensor row on the first page.
					case VALBERA.Module.ChannelConfigs.CJCType.Fixed:
						this.liCjcValue.Visible = true;
						this.liOutPut.Parent = this._secondTabPage;
						this.liOutPut.Location = new Point(0, 0);
						this.liAccuracy.Location = new Point(0, 75);
						i += 2;

						break;
					// Automatic: output takes the last slot on the first page and accuracy tops
					// the second page, so i is 1.
					case VALBERA.Module.ChannelConfigs.CJCType.Automatic:
						//output in fir
						this.liOutPut.Parent = this._firstTabPage;
						this.liOutPut.Location = new Point(0, 450);
						this.liAccuracy.Location = new Point(0, 0);
						i++;
						break;
                    // Internal is laid out like External, but the cold-junction sensor is fixed to
                    // RTD.Pt100_385 and the wire count is locked to two. The row is drawn plain
                    // and liWires is disabled.
                    case VALBERA.Module.ChannelConfigs.CJCType.Internal:
                        this.liCjcSensor.Visible = true;
                        this.liWires.Visible = true;
                        this.liWires.Parent = _secondTabPage;
                        this.liWires.Location = new Point(0, 0);
                        this.liCjcSensor.TailAdditionalText = RTD.Pt100_385.Sn;
                        this.liCjcSensor.TailText = RTD.Pt100_385.Name;
                        this.liCjcSensor.ItemStyle = ListItemStyle.Plain;
                        this._CjcSensor = RTD.Pt100_385;
                        this.liWires.SelectedIndex = 0;
                        this.liWires.Enabled = false;
                        this.liWires.TailImageVisible = false;
                        this._wire = Wires.Two;
                        this.liOutPut.Parent = this._secondTabPage;
                        this.liOutPut.Location = new Point(0, 75);
                        this.liAccuracy.Location = new Point(0, 150);
                        i += 3;
                        break;
				}


			}
			else
			{
				// RTD input: the wires row sits on the first page, output takes the first page's
				// last slot and accuracy tops the second page.
				i = 1;
				this.liCjcValue.Visible = false;
				this.liWires.Visible = true;
				this.liOutPut.Parent = _firstTabPage;
				this.liOutPut.Location = new Point(0, 450);
				this.liAccuracy.Location = new Point(0, 0);
                this.liWires.Location = new Point(0, 375);

			}
            this.liCjcType.Visible = isTC;
            // Adds the output range row directly under the output row when output is on the second
            // page, or at the top of the second page otherwise. Accuracy follows it. Example for a
            // Fixed thermocouple: output at 0, range at 75 and accuracy at 150 give i 3.
            if (transmitterType == TransmitterType.HART && (int)hartProcessType >= 40)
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
                this.lbOutPutRange.TailText = _OutputRange.RangeText;
                i++;
                this.liAccuracy.Location = new Point(0, this.lbOutPutRange.Location.Y + 75);
            }
            else
            {
                this.lbOutPutRange.Visible = false;
                // For PA and FF the hidden transfer function row is not counted. Example for an
                // RTD: i drops to 0 and manufacturer moves up to 75.
                if (transmitterType == TransmitterType.PA || transmitterType == TransmitterType.FF)
                {
                    lcXferFunTypes.Visible = false;
                    i--;
                }
                else
                {
                    lcXferFunTypes.Visible = true;
                }
                   
            }
            this.lcXferFunTypes.Location = new Point(0, i * 75);
            this.lbManufacturer.Location = new Point(0, 75 + i * 75);
			this.liOwner.Location = new Point(0, 150 + i * 75);
			// With i above 2 the owner row already sits at 375, so location and note move to the
			// top of the third page. Otherwise the third page is detached and both follow owner on
			// the second page.
			if (i > 2)
			{
                this._ThreeTabPage.Parent = this._tabControl;
				this.liLocation.Location = new Point(0, 0);
				this.liLocation.Parent = this._ThreeTabPage;
				this.liNote.Location = new Point(0, 75);
				this.liNote.Parent = this._ThreeTabPage;
			}
			else
			{
				this._ThreeTabPage.Parent = null;
				this.liLocation.Location = new Point(0, 225 + i * 75);
				this.liLocation.Parent = this._secondTabPage;
				this.liNote.Location = new Point(0, 300 + i * 75);
				this.liNote.Parent = this._secondTabPage;
			}
		}

		#region 传感器类型
		/// <summary>
		/// Opens the sensor library on the current sensor. isTC is recomputed after the dialog
		/// whether or not it was confirmed, and any StandardTC, TC or CustomTC counts as a
		/// thermocouple before the rows are laid out again.
		/// </summary>
		private void liSensor_Tapped(object sender, EventArgs e)
		{
			using (SensorMgrForm form = new SensorMgrForm(this._tSensor, SensorsGroup.TemperaterueSensor,false,true))
			{
				if (form.ShowDialog() == DialogResult.OK)
				{
					this._tSensor = form.Selected;
					this.liSensor.TailText = this._tSensor.Name;
					this.liSensor.TailAdditionalText = this._tSensor.Sn;
				}
			}
            isTC = _tSensor is StandardTC || _tSensor is TC || _tSensor is CustomTC;
			RepanelByTC();
		}

        /// <summary>
        /// Picks a sensor from the cold-junction group. The relayout afterwards keeps the shown
        /// rows matched to the current mode.
        /// </summary>
        private void liCjcSensor_Tapped(object sender, EventArgs e) {
            using (SensorMgrForm form = new SensorMgrForm(this._CjcSensor, SensorsGroup.CJCSensor, false,false)) {
                if (form.ShowDialog() == DialogResult.OK) {
                    this._CjcSensor = form.Selected;
                    this.liCjcSensor.TailText = this._CjcSensor.Name;
                    this.liCjcSensor.TailAdditionalText = this._CjcSensor.Sn;
                }
            }
            RepanelByTC();
		}
		#endregion
		#region 精度
		/// <summary>
		/// Offers the accuracy list of PressureDialGauge. The tail text is rewritten even after a
		/// cancel, in which case it shows the unchanged value.
		/// </summary>
		private void liAccuracy_Tapped(object sender, EventArgs e)
		{
			using (AccuracyEditForm frm = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%", Documenting.Instruments.PressureDialGauge.AccuracyArray))
			{
				if (frm.ShowDialog() == DialogResult.OK)
				{
					this._accuracy = frm.Accuracy;
				}
                liAccuracy.TailText = string.Format("{0}%", Core.TextFormat.Format(this._accuracy, 3, true));
			}
		}
		#endregion
		#region 输入量程
		/// <summary>
		/// EditRange returns null on cancel, which leaves the range untouched. A confirmed range is
		/// copied into a new TRange with an empty name and the dialog's digits.
		/// </summary>
		private void liInPut_Tapped(object sender, EventArgs e)
		{
			Module.Common.TRange v = EditRange(this.liInPut.HeadText,this._InputRange);
			if (v != null)
			{
				this._InputRange = new Module.Common.TRange("", v.Digits, v.LRV, v.URV, v.Unit, null, v.Digits);
				this.liInPut.TailText =this._InputRange.RangeText;
			}
		}
		#endregion

		#region 输出量程
		/// <summary>
		/// The dialog receives the current type and range plus the remembered mA and V ranges. Each
		/// branch stores the chosen type, and RepanelByTC then moves rows for it.
		/// </summary>
		private void liOutPut_Tapped(object sender, EventArgs e)
		{
			using (VALBERA.App.Task.TestForm.Components.TransmitterOutputForm outputForm = new App.Task.TestForm.Components.TransmitterOutputForm(
	StringsManager.GetString("Task_Output"), this.transmitterType, this._OutputRange, this._outputRangemA, this._outputRangeV, true))
			{
				if (outputForm.ShowDialog() == DialogResult.OK)
				{
					if (outputForm.TransmitterType == TransmitterType.None)
					{
						// A custom range is remembered under its own unit, so a custom mA span and
						// a custom V span are kept apart.
						if (outputForm.IsRangeCustom && outputForm.Output.Unit == SelreFen.Application.Core.ElectricUnit.mA)
							this._outputRangemA = outputForm.Output;
						if (outputForm.IsRangeCustom && outputForm.Output.Unit == SelreFen.Application.Core.ElectricUnit.V)
							this._outputRangeV = outputForm.Output;

						this.transmitterType = outputForm.TransmitterType;
						this._OutputRange = outputForm.Output;
						this.liOutPut.TailText = this._OutputRange.RangeText;
						lcXferFunTypes.Visible = true;

					}
					else if (outputForm.TransmitterType == TransmitterType.HART)
					{
						// The process type has to be stored before GetProcessUnit runs, because it
						// chooses the unit from this field. The output then resets to 0…100 with
						// six digits in the HART service's unit for that variable.
						this.hartProcessType = outputForm.ProcessType;

						this._OutputRange = new VALBERA.Module.Common.TRange(6, 0d, 100d, this.GetProcessUnit(), this._OutputRange.Accuracy);
						this.transmitterType = outputForm.TransmitterType;
                        this.liOutPut.TailText = string.Format("HART-{0}", StringsManager.GetString(SelreFen.Application.Core.EnumDescription.GetEnumDescription(outputForm.ProcessType)));
						lcXferFunTypes.Visible = true;
					}
					else if (outputForm.TransmitterType == TransmitterType.PA)
					{
                        this.xferFunType = Module.Common.XferFunType.Linear;
						lcXferFunTypes.Visible = false;
						this.transmitterType = outputForm.TransmitterType;
						this.hartProcessType = outputForm.ProcessType;
                        this.liOutPut.TailText = string.Format("PA-{0}", StringsManager.GetString(SelreFen.Application.Core.EnumDescription.GetEnumDescription(outputForm.ProcessType)));
					}
					else if (outputForm.TransmitterType == TransmitterType.FF)
					{
                        this.xferFunType = Module.Common.XferFunType.Linear;
						lcXferFunTypes.Visible = false;
						this.transmitterType = outputForm.TransmitterType;
						this.hartProcessType = outputForm.ProcessType;
                        this.liOutPut.TailText = string.Format("FF-{0}", StringsManager.GetString(SelreFen.Application.Core.EnumDescription.GetEnumDescription(outputForm.ProcessType)));
					}
				}
			}
			RepanelByTC();
		}
		#endregion



		/// <summary>
		/// Edits the HART output range with limits of ±9.999999e+06. The unit comes from the HART
		/// service for FV, SV with compensation and TV, and is Unit.Empty otherwise. On OK the new
		/// range keeps the previous digits, decimals and accuracy.
		/// </summary>
		private void lbOutPutRange_Tapped(object sender, EventArgs e)
		{

			SelreFen.Application.Core.Unit punit = SelreFen.Application.Core.Unit.Empty;
			switch (this.hartProcessType)
			{
				case HARTProcessType.HartFV:
					punit = VALBERA.Module.ElectricM.Hart.HartService.Entity.FVUnit;
					break;
				case HARTProcessType.HartSVWithComp:
					punit = VALBERA.Module.ElectricM.Hart.HartService.Entity.SVUnit;
					break;
				case HARTProcessType.HartTV:
					punit = VALBERA.Module.ElectricM.Hart.HartService.Entity.TVUnit;
					break;
			}

			Module.Common.TRange current = this._OutputRange;

			using (UI.Components.Components.NewNumericRangeBox rangBox = new VALBERA.UI.Components.Components.NewNumericRangeBox(
				VALBERA.Resources.StringsManager.GetString("HART_Output_Range"),
				current.LRV, current.URV, -9.999999e+06, 9.999999e+06, current.Decimals, punit))
			{
				try
				{
					if (rangBox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						this._OutputRange = new Module.Common.TNoLimitRange("", this._OutputRange.Digits, this._OutputRange.Decimals, rangBox.Lower, rangBox.Upper,rangBox.Unit, this._OutputRange.Accuracy);
						this.lbOutPutRange.TailText = this._OutputRange.RangeText;
					}
				}
				finally
				{
					if (rangBox != null)
						rangBox.Dispose();
				}
			}
		}

        #region 冷端型号
        /// <summary>
        /// Casts the option index to the cold-junction mode and relays out the rows, since each
        /// mode shows different rows.
        /// </summary>
        private void lbCjcType_OnOptionsSelectedChanged(object sender, EventArgs e) {
            this._CjcType = (VALBERA.Module.ChannelConfigs.CJCType)this.liCjcType.SelectedIndex;
			RepanelByTC();
		}
        /// <summary>
        /// The fixed value is stored in °C but edited in the input range's unit, with limits of -80
        /// to 300 °C converted to that unit. Example with an input range in °F: the limits show as
        /// -112 to 572. The entry is rounded to the input decimals before it is converted back to
        /// °C.
        /// </summary>
        private void lbCjcValue_Tapped(object sender, EventArgs e) {
            using (NumericBox _numberbox = new NumericBox()) {
                _numberbox.Value = Convert.ToSingle(SelreFen.Application.Core.Unit.Convert(this._CjcFixed, SelreFen.Application.Core.TemperatureUnit.C, this._InputRange.Unit));
                _numberbox.Decimals = _InputRange.Decimals;
                _numberbox.LowLimit = (double)SelreFen.Application.Core.Unit.Convert(-80f, SelreFen.Application.Core.TemperatureUnit.C, this._InputRange.Unit);
                _numberbox.HighLimit = (double)SelreFen.Application.Core.Unit.Convert(300f, SelreFen.Application.Core.TemperatureUnit.C, this._InputRange.Unit);
                _numberbox.Title = StringsManager.GetString("Setpoint");
                _numberbox.RangeText = string.Format("({0}~{1}){2}", SelreFen.Conversion.TextConverter.Format(_numberbox.LowLimit, _InputRange.Decimals, false),
                    SelreFen.Conversion.TextConverter.Format(_numberbox.HighLimit, _InputRange.Decimals, false), this._InputRange.Unit);
                if (_numberbox.ShowDialog() == DialogResult.OK) {
                    _CjcFixed = Convert.ToSingle(SelreFen.Application.Core.Unit.Convert(Math.Round(_numberbox.Value, _InputRange.Decimals),
                        _InputRange.Unit, SelreFen.Application.Core.TemperatureUnit.C));
                    this.liCjcValue.TailText = string.Format("{0}{1}", SelreFen.Conversion.TextConverter.Format(_numberbox.Value, _InputRange.Decimals, false), this._InputRange.Unit);
                }
            }
        }
        #endregion

        /// <summary>
        /// Adds two to the option index, so index 0 gives Wires with value 2.
        /// </summary>
        private void liWires_OnOptionsSelectedChanged(object sender, EventArgs e) {
            _wire = (VALBERA.Module.Common.Wires)(liWires.SelectedIndex + 2);
        }
		#region 传输函数
		/// <summary>
		/// Casts the option index straight to XferFunType.
		/// </summary>
		private void lcXferFunTypes_OnOptionsSelectedChanged(object sender, EventArgs e)
		{
			this.xferFunType = (Module.Common.XferFunType)this.lcXferFunTypes.SelectedIndex;
		}
		#endregion
		#endregion

		/// <summary>
		/// Refuses to save while name or SN is empty. Otherwise it builds a new instrument from the
		/// fields, applies it to the task's instrument in EDIT mode, or adds it and saves the
		/// profile in NEW mode, then returns true.
		/// </summary>
		protected override bool NewAndEdit()
		{
			if (string.IsNullOrEmpty(this.liName.TailText) || string.IsNullOrEmpty(this.liSN.TailText))
			{
				GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameSNCannotBeEmpty"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			else
			{
				// Name, SN, owner, location, note and manufacturer form the fuzzy search key
				// stored with the record.
				TaskFuzzySearchKey key = new TaskFuzzySearchKey(this.liName.TailText, this.liSN.TailText, this.liOwner.TailText
					, this.liLocation.TailText, this.liNote.TailText, this.lbManufacturer.TailText);
                // The error band is one full-scale-percent segment over the whole input span, and
                // RefreshTaskInfo reads the accuracy back from it. A missing cold-junction sensor
                // is stored as empty name and SN, and the fixed value is rounded to the input
                // decimals.
                var inst = new TemperatureTransmitterWithSensor(this.liName.TailText, this.liSN.TailText, this.liNote.TailText, 
                    this.lbManufacturer.TailText, this.liOwner.TailText, this.liLocation.TailText, this.liModel.TailText, 
                    CreationFlag.None, _InputRange, _OutputRange, 
                    new TStandardXferFunction(xferFunType, _InputRange, _OutputRange),
                    new TError(ErrorCalType.AddPct, new SegmentError(ErrorType.FullScalePercent,
                        new SegmentInfo(this._InputRange.LRV, this._InputRange.URV, _InputRange.Unit), new SpanErrorTolerance(new TValue(this._accuracy, 3)))),
                     null, _groupID, 0, key, isTC, this._tSensor.Name, this._tSensor.Sn, 
                     false, this._CjcType, this._CjcSensor != null ? _CjcSensor.Name : "", this._CjcSensor != null ? _CjcSensor.Sn : "", 
                     (float)Math.Round(_CjcFixed, _InputRange.Decimals), _wire, transmitterType, hartProcessType);
                inst.ResetOutputInfo();
				if (this.CreationMode == Creation.CreationMode.EDIT)
				{
					// In EDIT mode the stored instrument takes the new values through Edit and is
					// then written back to the instrument table.
					if (this.RefTask.Instrument != null)
						this.RefTask.Instrument.Edit(inst);
                    InstrumentTableManager.Update(RefTask.Instrument);
				}
				else
				{
                    InstrumentTableManager.Add(inst);
					this.RefTask = new TTask(inst);

                    // The profile keeps every field of the new record, including the remembered mA
                    // and V ranges, so the next new record starts from these values.
                    TIProfile.Name = this.liName.TailText;
                    TIProfile.InputLRV = _InputRange.LRV;
                    TIProfile.InputURV = _InputRange.URV;
                    TIProfile.InputDigits = _InputRange.Digits;
                    TIProfile.InputUnitId = _InputRange.Unit.Id;
                    TIProfile.IsTC = isTC;
					TIProfile.TSensorName =  this._tSensor.Name;
					TIProfile.TSensorSN =  this._tSensor.Sn;
                    TIProfile.Wire = _wire;
                    TIProfile.CJCType = this._CjcType;
                    TIProfile.CjcFixedValue = this._CjcFixed;
                    TIProfile.Accuracy = this._accuracy;
                    TIProfile.TransferFunctionCode = (int)this.xferFunType;
                    TIProfile.HType = this.hartProcessType;
                    TIProfile.TmType = this.transmitterType;
					TIProfile.OutputLRV = this._OutputRange.LRV;
					TIProfile.OutputURV = this._OutputRange.URV;
					TIProfile.OutputDigits = this._OutputRange.Digits;
					TIProfile.OutputUnitId = this._OutputRange.Unit.Id;
					TIProfile.OutputRangeMALrv = this._outputRangemA.LRV;
					TIProfile.OutputRangeMAUrv = this._outputRangemA.URV;

					TIProfile.OutputRangeVLrv = this._outputRangeV.LRV;
					TIProfile.OutputRangeVUrv = this._outputRangeV.URV;
                    if (this._CjcSensor != null) {
                        TIProfile.CJCSensorName = this._CjcSensor.Name;
                        TIProfile.CJCSensorSN = this._CjcSensor.Sn;
                    } else {
                        TIProfile.CJCSensorName = "";
                        TIProfile.CJCSensorSN = "";
                    }
					TIProfile.Save();
				}
                return true;
			}
		}
		/// <summary>
		/// Reads the unit that the HART service holds for FV, SV with compensation or TV. Any other
		/// process type gets Unit.Empty.
		/// </summary>
		private Unit GetProcessUnit()
		{
			Unit result = SelreFen.Application.Core.Unit.Empty;
			switch (this.hartProcessType)
			{
				case HARTProcessType.HartFV:
					result = VALBERA.Module.ElectricM.Hart.HartService.Entity.FVUnit;
					break;
				case HARTProcessType.HartSVWithComp:
					result = VALBERA.Module.ElectricM.Hart.HartService.Entity.SVUnit;
					break;
				case HARTProcessType.HartTV:
					result = VALBERA.Module.ElectricM.Hart.HartService.Entity.TVUnit;
					break;
			}
			return result;
		}

        #region HART菜单

        /// <summary>
        /// Builds a 220×195 popup with three 65-pixel items stacked at 0, 65 and 130. Each item
        /// binds the Invoke method of the delegate that RegisterMenuEvent chose, so which handlers
        /// run depends on the transmitter type at the time the menu was built.
        /// </summary>
        private void InitHartMenu()
		{
			int itemWidth = 180;
			int itemHeight = 65;
			_HARTMenu = new ucMenu();
			_HARTMenu.Size = new System.Drawing.Size(220, 195);
			this.itemHartSerach = new ucMenuItem();
			this.itemHartSerach.Size = new Size(itemWidth, itemHeight);
			this.itemHartSerach.Location = new Point(0, 0);
			this.itemHartSerach.Image = VALBERA.Resources.ImagesManager.Menu.Search;
            this.itemHartSerach.ActiveImage = VALBERA.Resources.ImagesManager.Menu.Search;
            this.itemHartSerach.IsDefaultColorKey = true;
			this.itemHartSerach.Text = VALBERA.Resources.StringsManager.GetString("HART_Polling");
			this.itemHartSerach.ClickedHandler += new EventHandler(this.searchDelegate.Invoke);
			this.itemHartSerach.Parent = this._HARTMenu;

			this.itemHartSetup = new ucMenuItem();
			this.itemHartSetup.Size = new Size(itemWidth, itemHeight);
			this.itemHartSetup.Location = new Point(0, itemHeight);
			this.itemHartSetup.Image = VALBERA.Resources.ImagesManager.Menu.Settings;
            this.itemHartSetup.ActiveImage = VALBERA.Resources.ImagesManager.Menu.Settings;
            this.itemHartSetup.IsDefaultColorKey = true;
			this.itemHartSetup.Text = VALBERA.Resources.StringsManager.GetString("HART_Setup");
			this.itemHartSetup.ClickedHandler += new EventHandler(this.setupDelegate.Invoke);
			this.itemHartSetup.Parent = this._HARTMenu;

			this.itemHartService = new ucMenuItem();
			this.itemHartService.Size = new Size(itemWidth, itemHeight);
			this.itemHartService.Location = new Point(0, 2 * itemHeight);
			this.itemHartService.Image = VALBERA.Resources.ImagesManager.Menu.Service;
            this.itemHartService.IsDefaultColorKey = true;
			this.itemHartService.ActiveImage = VALBERA.Resources.ImagesManager.Menu.Service;
			this.itemHartService.Text = VALBERA.Resources.StringsManager.GetString("HART_Service");
			this.itemHartService.ClickedHandler += new EventHandler(this.serviceDelegate.Invoke);
			this.itemHartService.Parent = this._HARTMenu;
            
		}

        /// <summary>
        /// Search stays enabled. Setup and service are enabled only when a device of the matching
        /// bus is connected; for PA and FF the fieldbus service must also be set to that bus. For
        /// any other type both items keep their previous state.
        /// </summary>
        private void btnHART_Tapped(object sender, EventArgs e)
        {
            switch (this.transmitterType)
            {
                case TransmitterType.PA:
                    this.itemHartService.Enabled = this.itemHartSetup.Enabled = FieldbusService.fieldbusType == FieldbusType.PA && FieldbusService.Entity.DeviceIsConnected();
                    break;
                case TransmitterType.FF:
                    this.itemHartService.Enabled = this.itemHartSetup.Enabled = FieldbusService.fieldbusType == FieldbusType.FF && FieldbusService.Entity.DeviceIsConnected();
                    break;
                case TransmitterType.HART:
                    this.itemHartService.Enabled = this.itemHartSetup.Enabled = HartService.Entity.IsHartConnected;
                    break;
            }
            this._HARTMenu.Show(this.btnHART, UI.Components.MenuPopupDirection.OnBottomLeft);
        }

        /// <summary>
        /// Loads the HART channel and shows the polling form. After OK it starts reading and waits
        /// in a message box until the search ends. If no device is connected, the method returns at
        /// that point.
        /// </summary>
        private void HARTSearchClick(object sender, EventArgs e)
        {
            try
            {
                // Subscribed before polling starts, so the callback that reports the search's end
                // can set _hartConnectedEvent for the wait below.
                HartService.Entity.OnHartDeviceConnected += this.Entity_OnHartDeviceConnected;
                this.LoadHARTChannel();
                if ((DialogResult)HartFormManager.ShowHartForms("PollingForm") == DialogResult.OK)
                {

                    HartService.Entity.StartToReadHart(false);
                    if (IWaitingMessageBox.Show(Resources.StringsManager.GetString("HARTConnectting"), "HART",
                            msgBox =>
                            {
                                // WaitOne has no timeout, so the dialog stays until
                                // Entity_OnHartDeviceConnected sets the event.
                                _hartConnectedEvent.WaitOne();
                                return HartService.Entity.IsHartConnected ? DialogResult.OK : DialogResult.Abort;
                            }) != DialogResult.OK)
                        return;
                }
               
                HartService.Entity.OnHartDeviceConnected -= this.Entity_OnHartDeviceConnected;
            }
            catch (Exception ex)
            {
                // Exceptions are written to the debug log with their stack trace and not rethrown.
                SelreFen.IO.Log.LogHelper.WriteDebug(typeof(TemperatureTransmitterWithSensorForm), ex.StackTrace);
            }
            finally
            {
                // A search that found no device returns early; the handler still goes.
                HartService.Entity.OnHartDeviceConnected -= this.Entity_OnHartDeviceConnected;
            }
        }

        /// <summary>
        /// Loads the dual-loop transmitter function so the electric module exposes its HART
        /// channel. The result is always true.
        /// </summary>
        private bool LoadHARTChannel()
        {
            ElectricityM.Entity.LoadChannel(FunctionType.DualLoopTransmitter);
            EMHartChannel hartChannel = ElectricityM.Entity.HARTChannel;
            return true;
        }

        /// <summary>
        /// Opens the setup form on the child menu named "SetupMenu" from the online device
        /// description, so a connected device with a loaded description is required.
        /// </summary>
        private void HARTSetupClick(object sender, EventArgs e)
        {
            var SetupMenu = HartMenu.FindChildMenu("SetupMenu", HartService.Entity.HART.OnlineHartDDDevice.Menu);
            ItemList.ShowSetupForm(SetupMenu);
        }

        /// <summary>
        /// Opens the service form on the device's "ServiceMenu" together with the electric module's
        /// HART channel.
        /// </summary>
        private void HARTServiceClick(object sender, EventArgs e)
        {
            var ServiceMenu = HartMenu.FindChildMenu("ServiceMenu", HartService.Entity.HART.OnlineHartDDDevice.Menu);
            ServiceForm.ShowServiceForm(ServiceMenu, ElectricityM.Entity.HARTChannel);
        }

        private void Entity_OnHartDeviceConnected(HartUniversalDevice sender, bool connected)
        {
            // A search reports its end either way (a device found, or none); both release the wait.
            _hartConnectedEvent.Set();
        }

        /// <summary>
        /// Makes sure a HART device is connected, offering to poll for one if needed. It then
        /// compares the device's range, unit and transfer function with the form and, once the user
        /// agrees, writes the unit, the range and the transfer function in that order. Finally it
        /// selects the process item, and it returns false on any refusal, write failure or
        /// exception.
        /// </summary>
        private bool ConfigHART()
        {
            try
            {
                float lrv, urv;
                Unit unit;
                if (!HartService.Entity.IsHartConnected)
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToConnectHART"), "HART",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        HartService.Entity.OnHartDeviceConnected += this.Entity_OnHartDeviceConnected;
                        if(PollingForm.ShowBox()!=DialogResult.OK)
                            return false;
                    }
                    else
                        return false;
               
                    HartService.Entity.StartToReadHart(false);
                    // The lambda returns once Entity_OnHartDeviceConnected reports the search's
                    // end; OK only when it found a device.
                    if (IWaitingMessageBox.Show(Resources.StringsManager.GetString("HARTConnectting"), "HART",
                            msgBox =>
                            {
                                _hartConnectedEvent.WaitOne();
                                return HartService.Entity.IsHartConnected ? DialogResult.OK : DialogResult.Abort;
                            }) != DialogResult.OK)
                        return false;
               
                    HartService.Entity.OnHartDeviceConnected -= this.Entity_OnHartDeviceConnected;
                }
              
                HartService.Entity.GetHartRange(out lrv, out urv, out unit);
                // && binds tighter than ||, so the transfer function is compared only when a
                // process type other than None is set. The device's values are rounded to the
                // form's decimals first; example with two decimals: a device URV of 99.996 rounds
                // to 100.00 and matches a form URV of 100.
                if (this._OutputRange.Unit != unit || this._OutputRange.LRV!=Math.Round(lrv,this._OutputRange.Decimals) ||
                    this._OutputRange.URV != Math.Round(urv, this._OutputRange.Decimals) || this.hartProcessType != VALBERA.Module.Common.HARTProcessType.None && (int)this.xferFunType != (int)VALBERA.Module.ElectricM.Hart.HartService.Entity.TransferFunction)
                {
                    if ( DialogResult.Yes == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToChangeHART"), "HART",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        string errorMsg=String.Empty;
                    if (IWaitingMessageBox.Show(StringsManager.GetString("HARTInfoChanging"), "HART", msgBox =>
                        {
                            // After a unit write, parameters are refreshed in the new unit and
                            // there is a 200 ms pause before the range is written. Each failure
                            // records its message and returns No, which ends the remaining writes.
                            bool reset=false;
                            if (this._OutputRange.Unit != unit)
                            {
                                if (!VALBERA.Module.ElectricM.Hart.HartService.Entity.SetPVUnit(this._OutputRange.Unit))
                                {
                                    errorMsg = Resources.StringsManager.GetString("ChangeHARTUnitFailed");
                                    return DialogResult.No;
                                }
                                else
                                {
                                    reset = true;
                                    if (!VALBERA.Module.ElectricM.Hart.HartService.Entity.RefreshParam(this._OutputRange.Unit))
                                    {
                                        errorMsg = Resources.StringsManager.GetString("ChangeHARTUnitFailed");
                                        return DialogResult.No;
                                    }
                                }

                            }

                            if (reset) System.Threading.Thread.Sleep(200);
                            if (this._OutputRange.LRV != Math.Round(lrv, this._OutputRange.Decimals) || this._OutputRange.URV != Math.Round(urv, this._OutputRange.Decimals))
                            {
                                if (!VALBERA.Module.ElectricM.Hart.HartService.Entity.SetHartRange((float)this._OutputRange.LRV, (float)this._OutputRange.URV, this._OutputRange.Unit))
                                {
                                    errorMsg = Resources.StringsManager.GetString("ChangeHARTRangeFailed");
                                    return DialogResult.No;
                                }
                            }
                            if (this.hartProcessType != VALBERA.Module.Common.HARTProcessType.None && (int)this.xferFunType != (int)VALBERA.Module.ElectricM.Hart.HartService.Entity.TransferFunction)
                            {
                                if (!VALBERA.Module.ElectricM.Hart.HartService.Entity.SetTransferFunction(this.xferFunType))
                                {
                                    errorMsg = Resources.StringsManager.GetString("ChangeHARTXFuncFailed");
                                    return DialogResult.No;
                                }
                            }
                            return DialogResult.Yes;
                        }) != DialogResult.Yes)
                        {
                            GlobalPopupManager.ShowMessagePopup(errorMsg, "HART", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                    else
                        return false;
                    
                }

                // None, Second, Third and Fourth select PV, SV, TV and QV. Any other process type
                // leaves the device's current selection unchanged.
                switch (this.hartProcessType)
                {
                    case HARTProcessType.None:
                        VALBERA.Module.ElectricM.Hart.HartService.Entity.SetProccessItem(VALBERA.Module.ElectricM.Hart.HartProcessItem.PV, false);
                        break;
                    case HARTProcessType.Second:
                        VALBERA.Module.ElectricM.Hart.HartService.Entity.SetProccessItem(VALBERA.Module.ElectricM.Hart.HartProcessItem.SV, false);
                        break;
                    case HARTProcessType.Third:
                        VALBERA.Module.ElectricM.Hart.HartService.Entity.SetProccessItem(VALBERA.Module.ElectricM.Hart.HartProcessItem.TV, false);
                        break;
                    case HARTProcessType.Fourth:
                        VALBERA.Module.ElectricM.Hart.HartService.Entity.SetProccessItem(VALBERA.Module.ElectricM.Hart.HartProcessItem.QV, false);
                        break;
                }
                return true;

            }
            catch (Exception ex)
            {
                SelreFen.IO.Log.LogHelper.WriteDebug(typeof(TemperatureTransmitterWithSensorForm), ex.StackTrace);
            }
            finally
            {
                // Runs on every exit path, including the early returns, so this form's handler
                // does not stay subscribed to the HART service.
                HartService.Entity.OnHartDeviceConnected -= this.Entity_OnHartDeviceConnected;
            }
            return false;
        }
        #endregion

        #region 非HART菜单
        /// <summary>
        /// FF polls through FieldbusFormManager, and PA through ucMeasureMenu.ShowFFPAForms when
        /// one is assigned. After OK, process reading starts and the first online external bus
        /// channel starts reading, with bus A checked before bus B.
        /// </summary>
        private void FFPASerchClick(object sender, EventArgs e)
        {
            if (transmitterType == TransmitterType.FF)
            {
                if ((DialogResult)FieldbusFormManager.ShowFieldbusForms(FieldbusType.FF, FieldbusFormType.Polling) == DialogResult.OK)
                {
                    FieldbusService.Entity.StartToReadProcessInfo();
                    if (ExternalModules.Entity.ExtBusA.IsOnline)
                        ExternalModules.Entity.ExtBusA.CurrentChannel.StartToRead();
                    else if (ExternalModules.Entity.ExtBusB.IsOnline)
                        ExternalModules.Entity.ExtBusB.CurrentChannel.StartToRead();
                }
            }
            else if (transmitterType == TransmitterType.PA)
            {
                if (ucMeasureMenu.ShowFFPAForms!=null && (DialogResult)ucMeasureMenu.ShowFFPAForms(FieldbusType.PA, FieldbusFormType.Polling) == DialogResult.OK)
                {
                    FieldbusService.Entity.StartToReadProcessInfo();
                    if (ExternalModules.Entity.ExtBusA.IsOnline)
                        ExternalModules.Entity.ExtBusA.CurrentChannel.StartToRead();
                    else if (ExternalModules.Entity.ExtBusB.IsOnline)
                        ExternalModules.Entity.ExtBusB.CurrentChannel.StartToRead();
                }
            }
        }



        /// <summary>
        /// Does nothing while no device address is set, and 0 counts as no device. Otherwise it
        /// opens the setup form for the record's bus and restarts process reading.
        /// </summary>
        private void FFPASetupClick(object sender, EventArgs e)
        {
            if (transmitterType == TransmitterType.FF || transmitterType == TransmitterType.PA)
            {
                if (FieldbusService.Entity.CurrentConnectDeviceAddr == 0)
                    return;
                FieldbusFormManager.ShowFieldbusForms(transmitterType == TransmitterType.FF?FieldbusType.FF:FieldbusType.PA, FieldbusFormType.Setup);
                FieldbusService.Entity.StartToReadProcessInfo();

            }
        }

        /// <summary>
        /// Same as FFPASetupClick but opens the service form.
        /// </summary>
        private void FFPAServiceClick(object sender, EventArgs e)
        {
            if (transmitterType == TransmitterType.FF || transmitterType == TransmitterType.PA)
            {
                if (FieldbusService.Entity.CurrentConnectDeviceAddr == 0)
                    return;
                FieldbusFormManager.ShowFieldbusForms(transmitterType == TransmitterType.FF ? FieldbusType.FF : FieldbusType.PA, FieldbusFormType.Service);
                FieldbusService.Entity.StartToReadProcessInfo();

            }
        }
        #endregion

        /// <summary>
        /// Only a successful connection sets the event; an error report leaves it unset.
        /// </summary>
        private void Entity_OnFFPADeviceConnected(bool connected, string errorInfo)
        {
            if (connected)
            {
                _FFPAConnectedEvent.Set();
            }
        }

        /// <summary>
        /// Maps a fieldbus parameter name to the matching process type. An unknown name gives None.
        /// </summary>
        private VALBERA.Module.Common.HARTProcessType GetProcessType(string paramName)
        {
            HARTProcessType processType = HARTProcessType.None;
            switch (paramName)
            {
                case "TRANS1_PRIMARY_VALUE": processType = HARTProcessType.LRV;
                    break;
                case "TRANS1_TRIMMED_VALUE": processType = HARTProcessType.LTV;
                    break;
                case "TRANS1_SENSOR_VALUE": processType = HARTProcessType.Meas;
                    break;
                case "TRANS1_SECONDARY_VALUE_1":processType = HARTProcessType.LMV1;
                    break;
                case "TRANS1_SECONDARY_VALUE_2":processType = HARTProcessType.LMV2;
                    break;
                case "FUNC1_OUT_VALUE":processType = HARTProcessType.FF;
                    break;
                case "PTB_PRIMARY_VALUE" :processType = HARTProcessType._1010PV;
                    break;
                case "AI_PV":processType = HARTProcessType._1011PV;
                    break;
                case "AI_OUT":processType = HARTProcessType._1011OUT;
                    break;
                case "AI_FIELD_VAL":processType = HARTProcessType._1011Field;
                    break;
                    
            }
            return processType;
        }

        /// <summary>
        /// Ensures a fieldbus device is connected and that its process variable matches the record,
        /// asking the user to pick one when the stored type has no parameter name. It then reads
        /// the parameter's unit and requires it to equal the input unit before starting to read.
        /// Exceptions are printed and rethrown.
        /// </summary>
        private bool ConfigFFPA(TransmitterType deviceType )
        {
            VALBERA.Module.Fieldbus.FieldbusType fldType = deviceType==TransmitterType.FF? VALBERA.Module.Fieldbus.FieldbusType.FF :VALBERA.Module.Fieldbus.FieldbusType.PA ;
            try
            {
                
                string paramName = string.Empty;

                SelreFen.IO.Log.LogHelper.WriteDebug(typeof(VALBERA.App.Task.RunningInfoForm.TemperatureIndicatorRunInfoFrom), string.Format(" is con{0}", FieldbusService.Entity.DeviceIsConnected()));
                if (!FieldbusService.Entity.DeviceIsConnected())
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToSearchPA"), transmitterType == TransmitterType.FF ? "FF H1" : "Profibus PA"
                                , MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        FieldbusService.Entity.DeviceOnlineEvent -= Entity_OnFFPADeviceConnected;
                        FieldbusService.Entity.DeviceOnlineEvent += Entity_OnFFPADeviceConnected;
                        FieldbusFormManager.ShowFieldbusForms(fldType, FieldbusFormType.Polling);
                        

                        if (!FieldbusService.Entity.DeviceIsConnected())
                        {
                            GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("DeviceNotConnected"), transmitterType == TransmitterType.FF ? "FF H1" : "Profibus PA", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                    else
                        return false;
                }
                // The process type's description is turned into a parameter name by the fieldbus
                // service. A null result leads to the manual selection below, which also updates
                // hartProcessType.
                paramName = SelreFen.Application.Core.EnumDescription.GetEnumDescription(this.hartProcessType);
                paramName = FieldbusService.GetProcessName(paramName);
                if (paramName!=null)
                {
					if (paramName != FieldbusService.Entity.GetProcessVariable().Name)
						FieldbusService.Entity.SetProcessVariableName(paramName);
                }
				else
                {
					if (!VALBERA.Module.Fieldbus.FieldbusIpcApi.CheckDeviceOnline(fldType, FieldbusService.Entity.CurrentConnectDeviceAddr))
					{
						GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("TransmitterOffline"), transmitterType == TransmitterType.FF ? "FF H1" : "Profibus PA", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
						return false;
					}
					FieldbusFormManager.ShowFieldbusForms(fldType, FieldbusFormType.ProcessVariable);
					paramName = FieldbusService.Entity.GetProcessVariable().Name;
					hartProcessType = GetProcessType(paramName);
                }
				// Waits 500 ms before unsubscribing and reading the unit.
				System.Threading.Thread.Sleep(500);
				FieldbusService.Entity.DeviceOnlineEvent -= Entity_OnFFPADeviceConnected;
				string unitStr = String.Empty;
				Unit unit = Unit.Empty;
				short ret = VALBERA.Module.Fieldbus.FieldbusIpcApi.GetParamUnit(fldType,
					FieldbusService.Entity.CurrentConnectDeviceAddr, paramName, ref unitStr);
				SelreFen.IO.Log.LogHelper.WriteDebug(typeof(VALBERA.App.Task.RunningInfoForm.TemperatureIndicatorRunInfoFrom), string.Format("ret{0},param{1},processName", ret,unitStr));
				if (!String.IsNullOrEmpty(unitStr))
				{
                    // The unit reply is split on commas. With two or more entries, PA keeps the
                    // first and FF the second, trimmed. An FF reply with one entry is used whole.
                    List<string> unitList = new List<string>(unitStr.Split(new char[] {','}));
                    if (fldType == VALBERA.Module.Fieldbus.FieldbusType.PA)
                    {
                        if (!String.IsNullOrEmpty(unitStr))
                            unitStr = unitList[0].Trim();
                    }
                    else
                    {
                        if (unitList.Count>1)
                            unitStr = unitList[1].Trim();
                    }
						
					unit = Units.GetUnitByName(unitStr);
					// When the text names no known unit, the numeric unit id is tried. An id of 0
					// or less, or an id with no known unit, makes the method return false.
					if (unit == null)
					{
                        int id = 0;
                        VALBERA.Module.Fieldbus.FieldbusIpcApi.GetParamUnitID(fldType,
					FieldbusService.Entity.CurrentConnectDeviceAddr, paramName, ref id);
                        if(id > 0)
                        {
                            unit = VALBERA.Module.Fieldbus.FieldbusUnit.GetUnitById(id);
                            if (unit == null)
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
                    if (!VALBERA.Module.Fieldbus.FieldbusIpcApi.CheckDeviceOnline(fldType, FieldbusService.Entity.CurrentConnectDeviceAddr))
                    {
                        GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("TransmitterOffline"), transmitterType == TransmitterType.FF ? "FF H1" : "Profibus PA", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                    }
                    else GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("ReadTransmitterParamFailed"), transmitterType == TransmitterType.FF ? "FF H1" : "Profibus PA", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
					
					return false;
                }

                // The device's unit is checked against the input range, not the output range, and
                // a mismatch shows an error and returns false.
                if (this._InputRange.Unit != unit)
                {
                    if (fldType == VALBERA.Module.Fieldbus.FieldbusType.PA)
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("PAUnitWrong"), StringsManager.GetString("Measure_Profibus"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("PAUnitWrong"), StringsManager.GetString("FF H1"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return false;
                }
                FieldbusService.Entity.StartToReadProcessInfo();
                if (ExternalModules.Entity.ExtBusA.IsOnline)
                    ExternalModules.Entity.ExtBusA.CurrentChannel.StartToRead();
                else if (ExternalModules.Entity.ExtBusB.IsOnline)
                    ExternalModules.Entity.ExtBusB.CurrentChannel.StartToRead();


                return true;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message + ex.StackTrace);
                throw;
            }
        }
	}
}
