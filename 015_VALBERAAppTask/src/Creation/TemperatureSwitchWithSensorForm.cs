/*
 * Drives the create, edit and view screen for a temperature switch instrument that has its own
 * temperature sensor. The constructor builds two flip pages of list rows, then RefreshTaskInfo
 * fills private fields from the referenced instrument or from a static creation profile, and
 * RepanelByTC shows and places rows to suit thermocouple or non-thermocouple sensors and the
 * chosen CJC mode. Tap and selection handlers open dialogs and write back into those fields.
 * NewAndEdit checks name and SN, builds an instrument from the fields, and either updates the
 * referenced one or adds a new one and saves the choices to the profile.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Documenting;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Search;
using VALBERA.UI.Components.Components;
using VALBERA.Windows.Forms;
using TextFormat = VALBERA.Core.TextFormat;
using VALBERA.App.Task.CreationProfile;
using VALBERA.App.Task.RunningInfoForm;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.UI.Base.SensorLibrary;
using VALBERA.UI.Components;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using Unit = SelreFen.Application.Core.Unit;


namespace VALBERA.App.Task.Creation
{
    /// <summary>
    /// Built on InstrumentInfoForm, which supplies CreationMode, RefTask, _groupID, the save, menu
    /// and execute buttons, and the EditRange helper used here.
    /// </summary>
    public class TemperatureSwitchWithSensorForm:InstrumentInfoForm
    {
        #region Local Controls

        /// <summary>
        /// Holds two pages: the first takes identity and sensor rows, the second accuracy,
        /// setpoint, switch and descriptive rows, though RepanelByTC moves the wires and accuracy
        /// rows between pages.
        /// </summary>
        ucFlipTabControl _tabControl = null;
        ucFlipTabPage _firstTabPage = null;
        ucFlipTabPage _secondTabPage = null;
        ucListItem liName = null;
        ucListItem liSN = null;
        ucListItem liOwner = null;
        ucListItem lbManufacturer = null;
        ucListItem liLocation = null;
        ucListItem liModel = null;
        ucListItem liNote = null;
        ucListItem liInPut = null;
        ucListItem liSensor = null;
        ucListComboItem liWires = null;
        ucListComboItem liCjcType = null;
        /// <summary>
        /// Shares position 450 with liCjcValue; RepanelByTC shows at most one of the two in every
        /// case, so they never overlap on screen.
        /// </summary>
        ucListItem liCjcSensor = null;
        ucListItem liCjcValue = null;
        ucListItem liAccuracy = null;
        ucListItem lbSetPoint = null;
        ucListComboItem lcSwitchType = null;
        ucListItem lbDeadband = null;
        #endregion

        #region Local Fields

        /// <summary>
        /// Static, so every instance of this form reads and writes the same creation settings; a
        /// new instrument saved here seeds the defaults of the next new one.
        /// </summary>
        private static TemperatureSwitchWithSensorCreationSettings TIProfile;
        /// <summary>
        /// Its LRV, URV, Decimals and Unit bound the setpoint and deadband dialogs and format every
        /// numeric tail text on the form.
        /// </summary>
        private TRange _InputRange;
        private TRange _OutputRange;
        private TemperatureSensor _tSensor;
        /// <summary>
        /// True when the main sensor is a thermocouple; RepanelByTC uses it to decide whether the
        /// CJC rows appear at all.
        /// </summary>
        private bool isTC = false;
        private CJCType _CjcType = CJCType.CJC_FIXED;
        private Wires _wire = Wires._4Wire;
        /// <summary>
        /// Held in degrees Celsius; lbCjcValue_Tapped converts it to the input unit for entry and
        /// converts the entered value back.
        /// </summary>
        private float _CjcFixed = 0f;
        /// <summary>
        /// May be null, in which case its row keeps its previous text and NewAndEdit saves empty
        /// strings for its name and SN.
        /// </summary>
        private TemperatureSensor _CjcSensor;
        private SwitchSetActionType _actionType; 
        private SwitchCategory _switchCategory;
        private double _setPoint;
        private double _deadbandMin;
        private double _deadbandMax;
        private double _accuracy;
        private System.ComponentModel.IContainer components = null;
        #endregion

        /// <summary>
        /// Runs once for the type before the first instance is made, so all instances start from
        /// the same loaded profile. An exception from Load is caught and dropped, and the form goes
        /// on with whatever values the profile already holds.
        /// </summary>
        static TemperatureSwitchWithSensorForm()
        {
            TIProfile = TemperatureSwitchWithSensorCreationSettings.TIProfile;
            try
            {
                TIProfile.Load();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Order matters: InitialTabControl must create every row before RefreshTaskInfo writes
        /// tail texts into them, and layout stays suspended so the many position changes are
        /// applied in one pass.
        /// </summary>
        public TemperatureSwitchWithSensorForm(string category, CreationMode mode, TTask refTask, Guid groupID) : base(category, mode, refTask, groupID)
        {
            InitializeComponent();
            // Tells the base form which run-info form to open for this instrument kind.
            base._runInfoFormType = typeof(TemperatureSwitchWithSensorRunInfoForm);
            this.SuspendLayout();
            InitialTabControl();
            RefreshTaskInfo();
            this.ResumeLayout(false);          
        }
        /// <summary>
        /// Builds every row at a fixed 480 by 75 size, then sets enabled state and styles by
        /// creation mode. Positions given here are only a start; RepanelByTC later moves rows to
        /// suit the sensor and CJC type.
        /// </summary>
        private void InitialTabControl()
        {
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new Point(0, 120);
            _tabControl.Size = new Size(480, 620);
            _tabControl.Parent = this;

            _firstTabPage = new ucFlipTabPage();
            _secondTabPage = new ucFlipTabPage();

            _tabControl.Controls.Add(_firstTabPage);
            _tabControl.Controls.Add(_secondTabPage);

            #region First Tab Page
            liName = new ucListItem();
            liName.Size = new Size(480, 75);
            liName.Location = new Point(0, 0);
            liName.Parent = _firstTabPage;
            liName.HeadText = string.Format("{0}", VALBERA.Resources.StringsManager.GetString("Name"));
            liName.Tapped += keypadEdit_Tapped;
            // The yellow star marks name and SN as required; NewAndEdit refuses to save when
            // either is empty.
            liName.TailAdditionalText = "*";
            liName.TailAdditionalTextColor = Color.Yellow;

            liSN = new ucListItem();
            liSN.Size = new Size(480, 75);
            liSN.Location = new Point(0, 75);
            liSN.Parent = _firstTabPage;
            liSN.HeadText = string.Format("{0}", VALBERA.Resources.StringsManager.GetString("SN"));
            liSN.Tapped += keypadEdit_Tapped;
            liSN.TailAdditionalText = "*";
            liSN.TailAdditionalTextColor = Color.Yellow;

            liModel = new ucListItem();
            liModel.Size = new Size(480, 75);
            liModel.Location = new Point(0, 150);
            liModel.Parent = _firstTabPage;
            liModel.HeadText = VALBERA.Resources.StringsManager.GetString("Model");
            liModel.Tapped += keypadEdit_Tapped;

            liInPut = new ucListItem();
            liInPut.Size = new Size(480, 75);
            liInPut.Location = new Point(0, 225);
            liInPut.Parent = _firstTabPage;
            liInPut.HeadText = VALBERA.Resources.StringsManager.GetString("Model_Range");
            liInPut.Tapped += lbInPut_Tapped;

            liSensor = new ucListItem();
            liSensor.Size = new Size(480, 75);
            liSensor.Location = new Point(0, 300);
            liSensor.Parent = _firstTabPage;
            liSensor.HeadText = VALBERA.Resources.StringsManager.GetString("Sensor_Type");
            liSensor.Tapped += liSensor_Tapped;

            liWires = new ucListComboItem();
            liWires.Size = new Size(480, 75);
            liWires.Location = new Point(0, 525);
            liWires.Parent = _firstTabPage;
            liWires.HeadText = VALBERA.Resources.StringsManager.GetString("Sensor_Wires");
            liWires.OnOptionsSelectedChanged += liWires_OnOptionsSelectedChanged;
            // The option order 2, 3, 4 matches the SelectedIndex + 2 mapping used in
            // liWires_OnOptionsSelectedChanged and RefreshTaskInfo.
            liWires.LocalizeableOptionsTextKeywords = new[] { "2", "3", "4" };
            liWires.OptionsTexts = new[] { "2", "3", "4" };
            liWires.Alignment = Alignment.Right;
            liWires.HeadTextAlignment = Alignment.Left;

            liCjcType = new ucListComboItem();
            liCjcType.Size = new Size(480, 75);
            liCjcType.Location = new Point(0, 375);
            liCjcType.Parent = _firstTabPage;
            liCjcType.HeadText = VALBERA.Resources.StringsManager.GetString("Sensor_CJCType");
            liCjcType.OnOptionsSelectedChanged += lbCjcType_OnOptionsSelectedChanged;
            // The selected index is cast straight to CJCType and CJCType is cast back to an index,
            // so this option order must follow the enum's underlying values.
            liCjcType.LocalizeableOptionsTextKeywords = new[] { "Sensor_TCAuto", "Sensor_TCFixed", "Sensor_TCExt", "Sensor_TCAdapter" };
            liCjcType.OptionsTexts = new[] { "", "", "", "" };
            liCjcType.Alignment = Alignment.Right;
            liCjcType.HeadTextAlignment = Alignment.Left;

            liCjcSensor = new ucListItem();
            liCjcSensor.Size = new Size(480, 75);
            liCjcSensor.Location = new Point(0, 450);
            liCjcSensor.Parent = _firstTabPage;
            liCjcSensor.HeadText = VALBERA.Resources.StringsManager.GetString("Sensor_Type");
            liCjcSensor.Tapped += liCjcSensor_Tapped;

            liCjcValue = new ucListItem();
            liCjcValue.Size = new Size(480, 75);
            liCjcValue.Location = new Point(0, 450);
            liCjcValue.Parent = _firstTabPage;
            liCjcValue.HeadText = VALBERA.Resources.StringsManager.GetString("Sensor_CJC_Fixed_Value");
            liCjcValue.Tapped += lbCjcValue_Tapped;
            #endregion

            #region Second Tab Page
            liAccuracy = new ucListItem();
            liAccuracy.Size = new Size(480, 75);
            liAccuracy.Location = new Point(0, 0);
            liAccuracy.Parent = _secondTabPage;
            liAccuracy.HeadText = VALBERA.Resources.StringsManager.GetString("Accuracy");
            liAccuracy.Tapped += liAccuracy_Tapped;

            lbSetPoint = new ucListItem();
            lbSetPoint.Size = new Size(480, 75);
            lbSetPoint.Location = new Point(0, 75);
            lbSetPoint.Parent = _secondTabPage;
            lbSetPoint.HeadText = VALBERA.Resources.StringsManager.GetString("Setpoint");
            lbSetPoint.Tapped += lbSetPoint_Tapped;

            lcSwitchType = new ucListComboItem();
            lcSwitchType.Size = new Size(480, 75);
            lcSwitchType.Location = new Point(0, 150);
            lcSwitchType.Parent = _secondTabPage;
            lcSwitchType.Alignment = Alignment.Right;
            lcSwitchType.HeadTextAlignment = Alignment.Left;
            lcSwitchType.OnOptionsSelectedChanged += lcSwitchType_OnOptionsSelectedChanged;
            lcSwitchType.LocalizableHeadTextKeyword = "SetActionType";
            // As with the CJC list, the index is cast to SwitchSetActionType, so Open and Closed
            // must keep that enum's order.
            lcSwitchType.LocalizeableOptionsTextKeywords = new[] { "Open", "Closed" };
            lcSwitchType.OptionsTexts = new[] { "", "" };

            lbDeadband = new ucListItem();
            lbDeadband.Size = new Size(480, 75);
            lbDeadband.Location = new Point(0, 225);
            lbDeadband.Parent = _secondTabPage;
            lbDeadband.HeadText = VALBERA.Resources.StringsManager.GetString("Task_Deadband");
            lbDeadband.Tapped += lbDeadband_Tapped;

            liOwner = new ucListItem();
            liOwner.Size = new Size(480, 75);
            liOwner.Location = new Point(0, 300);
            liOwner.Parent = _secondTabPage;
            liOwner.HeadText = VALBERA.Resources.StringsManager.GetString("Owner");
            liOwner.Tapped += keypadEdit_Tapped;

            lbManufacturer = new ucListItem();
            // Starts at the same spot as liOwner; RepanelByTC gives the two rows separate
            // positions.
            lbManufacturer.Location = new Point(0, 300);
            lbManufacturer.Size = new Size(480, 75);
            lbManufacturer.HeadText = VALBERA.Resources.StringsManager.GetString("TASK_Manufacturer");
            lbManufacturer.Tapped += keypadEdit_Tapped;
            lbManufacturer.Parent = _secondTabPage;

            liLocation = new ucListItem();
            liLocation.Size = new Size(480, 75);
            liLocation.Location = new Point(0, 375);
            liLocation.Parent = _secondTabPage;
            liLocation.HeadText = VALBERA.Resources.StringsManager.GetString("Location");
            liLocation.Tapped += keypadEdit_Tapped;

            liNote = new ucListItem();
            liNote.Size = new Size(480, 75);
            liNote.Location = new Point(0, 450);
            liNote.Parent = _secondTabPage;
            liNote.HeadText = VALBERA.Resources.StringsManager.GetString("Note");
            liNote.Tapped += keypadEdit_Tapped;

            #endregion


            _tabControl.SelectedIndex = 0;

            // View mode locks every row, draws all of them with a transparent back, hides save and
            // shows menu and execute.
            if (CreationMode == CreationMode.VIEW)
            {
                liNote.Enabled = liModel.Enabled = liLocation.Enabled = lbManufacturer.Enabled = liOwner.Enabled = liSN.Enabled = liName.Enabled = false;
                liWires.Enabled = liCjcType.Enabled = liCjcSensor.Enabled = liCjcValue.Enabled = liInPut.Enabled = liSensor.Enabled = liAccuracy.Enabled = lcSwitchType.Enabled = lbSetPoint.Enabled = lbDeadband.Enabled = false;
                btnSave.Visible = false;
                btnMenu.Visible = btnExecute.Visible = true;
                liName.ItemStyle = liSN.ItemStyle = liOwner.ItemStyle = lbManufacturer.ItemStyle= liLocation.ItemStyle = liModel.ItemStyle= liNote.ItemStyle=ListItemStyle.TransparentBack;;
                liSensor.ItemStyle = liCjcSensor.ItemStyle = liCjcValue.ItemStyle = liInPut.ItemStyle = liAccuracy.ItemStyle = lbSetPoint.ItemStyle = lbDeadband.ItemStyle = ListItemStyle.TransparentBack;
                liWires.TailImageVisible = liCjcType.TailImageVisible = false;
            }
            else if (CreationMode == CreationMode.EDIT)
            {
                // Once the instrument has results, the measurement setup (range, sensor, CJC,
                // accuracy, setpoint, switch type, deadband) is locked while name, SN and the
                // descriptive rows stay editable.
                if (RefTask.Instrument.ResultCount > 0)
                {
                    liWires.Enabled = liCjcType.Enabled = liCjcSensor.Enabled = liCjcValue.Enabled = liInPut.Enabled = liSensor.Enabled = liAccuracy.Enabled = lcSwitchType.Enabled = lbSetPoint.Enabled = lbDeadband.Enabled = false;
                    liSensor.ItemStyle = liCjcValue.ItemStyle = liInPut.ItemStyle = liAccuracy.ItemStyle = lbSetPoint.ItemStyle = lbDeadband.ItemStyle = ListItemStyle.TransparentBack;
                    liWires.TailImageVisible = liCjcType.TailImageVisible = false;
                }
                else
                {
                    liSensor.ItemStyle = liCjcValue.ItemStyle = liInPut.ItemStyle = liAccuracy.ItemStyle = lbSetPoint.ItemStyle = lbDeadband.ItemStyle = ListItemStyle.DefaultBack;
                    liWires.TailImageVisible = liCjcType.TailImageVisible = true;

                }
                liName.ItemStyle = liSN.ItemStyle = liOwner.ItemStyle = lbManufacturer.ItemStyle = liLocation.ItemStyle = liModel.ItemStyle = liNote.ItemStyle = ListItemStyle.DefaultBack;
                // In edit mode save replaces menu and execute and stretches across the full width
                // at the bottom of the 800-pixel form.
                btnMenu.Visible = btnExecute.Visible = false;
                btnSave.Size = new Size(480, 60);
                btnSave.Location = new Point(0, 740);
                btnSave.Visible = true;
            }
            else
            {
                // Any other mode, such as NEW, shows save and execute and hides the menu.
                btnMenu.Visible = false;
                btnSave.Visible = btnExecute.Visible = true;
            }
        }
        private void liWires_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 gives the enum value 2, which the adapter case in RepanelByTC pairs with
            // Wires._2Wire.
            _wire = (Wires)(liWires.SelectedIndex + 2);
        }
        private void lcSwitchType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            _actionType = (SwitchSetActionType)lcSwitchType.SelectedIndex;
        }
        private void lbSetPoint_Tapped(object sender, EventArgs e)
        {
            // Entry is limited to the input range in the range's own unit; only OK changes the
            // field, and the value is rounded to the range's decimals, e.g. 37.46 with one decimal
            // becomes 37.5.
            using (NumericBox numericBox = new NumericBox())
            {
                numericBox.Value = _setPoint;
                numericBox.Decimals = _InputRange.Decimals;
                numericBox.LowLimit = _InputRange.LRV;
                numericBox.HighLimit = _InputRange.URV;
                numericBox.Title = VALBERA.Resources.StringsManager.GetString("Setpoint");
                numericBox.RangeText = string.Format("({0}~{1}){2}", TextConverter.Format(numericBox.LowLimit, _InputRange.Decimals, false), TextConverter.Format(numericBox.HighLimit, _InputRange.Decimals, false), _InputRange.Unit.Name);

                if (numericBox.ShowDialog() == DialogResult.OK)
                {
                    _setPoint = Math.Round(numericBox.Value, _InputRange.Decimals);
                    lbSetPoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, _InputRange.Decimals, false), _InputRange.UnitName);
                }
            }
        }
        #region Refresh
        /// <summary>
        /// Fills fields and tail texts from the referenced instrument when it is a
        /// TemperatureSwitchWithSensor, otherwise from the shared profile. The shared tail runs
        /// after isTC and _CjcType are set, since the layout RepanelByTC builds depends on both.
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            if (RefTask != null && RefTask.Instrument is VALBERA.Documenting.Instruments.TemperatureSwitchWithSensor)
            {
                VALBERA.Documenting.Instruments.TemperatureSwitchWithSensor T = RefTask.Instrument as VALBERA.Documenting.Instruments.TemperatureSwitchWithSensor;
                _InputRange = new TNoLimitRange(T.InputRange);
                _OutputRange = new TNoLimitRange(T.OutputRange);
                _tSensor = T.TSensor;
                liName.TailText = T.Name;
                liSN.TailText = T.SN;
                liOwner.TailText = T.Owner;
                lbManufacturer.TailText = T.Manufacturer;
                liLocation.TailText = T.Location;
                liModel.TailText = T.Model;
                liNote.TailText = T.Note;
                isTC = T.IsTC;
                // Accuracy is read from the first error segment's span tolerance, matching the
                // single segment NewAndEdit builds.
                _accuracy = (double)(T.TError.Errors[0].Tolerace as VALBERA.Documenting.Error.SpanErrorTolerance).Accuracy;
                _InputRange = T.InputRange;
                _wire = T.Wire;
                _CjcType = T.CJCType;
                _CjcFixed = T.CjcFixedValue;
                _CjcSensor = T.CJCSensor;
                _switchCategory = T.SwitchCategory;
                _actionType =  T.SetActionType;
                _deadbandMin = T.DeadbandMin;
                _deadbandMax =  T.DeadbandMax;
                _setPoint = (double)T.SetPoint;
            }
            else
            {
                _accuracy = TIProfile.Accuracy;
                // Default range comes from the profile through the base helper, with Celsius
                // passed in.
                _InputRange = GetInputRange(TIProfile, SelreFen.Application.Core.TemperatureUnit.C);
                _tSensor = TIProfile.TSensor;
                _wire = TIProfile.Wire;
                _CjcType = TIProfile.CJCType;
                _CjcFixed = TIProfile.CjcFixedValue;
                isTC = TIProfile.IsTC;
                // The new name is derived from the profile's last saved name through
                // GenerateNameIncreasedByNumber, so successive creations start from the name used
                // before.
                liName.TailText = GenerateNameIncreasedByNumber(TIProfile.Name);
                _switchCategory = TIProfile.SwitchCateGory;
                _actionType = TIProfile.SetActionType;
                _deadbandMin = TIProfile.DeadbandMin;
                _deadbandMax =TIProfile.DeadbandMax;
                _setPoint = TIProfile.SetPoint;
                _CjcSensor = TIProfile.CJCSensor;
            }
            liInPut.TailText = _InputRange.RangeText;
            liAccuracy.TailText = string.Format("{0}%", TextFormat.Format(_accuracy, 3, true));
            // Inverse of the wires handler: a Wires value of 4 gives index 2, the "4" option.
            liWires.SelectedIndex = ((int)_wire) - 2;
            liCjcType.SelectedIndex = (int)_CjcType;
            liCjcValue.TailText = _CjcFixed.ToString();
            // With no CJC sensor the row keeps whatever text it already shows.
            if (_CjcSensor != null)
            {
                liCjcSensor.TailText = _CjcSensor.Name;
                liCjcSensor.TailAdditionalText = _CjcSensor.Sn;
            }
            // Runs before the sensor and setpoint rows are filled; in the adapter case it also
            // overwrites _CjcSensor and _wire.
            RepanelByTC();
            liSensor.TailText = _tSensor.Name;
            liSensor.TailAdditionalText = _tSensor.Sn;
            lbSetPoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, _InputRange.Decimals, false), _InputRange.Unit.Name);
            lcSwitchType.SelectedIndex = (int)_actionType;
            lbDeadband.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_deadbandMin, _InputRange.Decimals, false), TextConverter.Format(_deadbandMax, _InputRange.Decimals, false), _InputRange.Unit.Name);
        }
        #endregion

        #region Tapped
        /// <summary>
        /// After the dialog, OK or not, isTC is recomputed from the sensor's type, with StandardTC,
        /// TC and CustomTC counting as thermocouples, and the layout is redone.
        /// </summary>
        private void liSensor_Tapped(object sender, EventArgs e)
        {
            using (SensorMgrForm sensorMgrForm = new SensorMgrForm(_tSensor, SensorsGroup.VLT, false, true))
            {
                if (sensorMgrForm.ShowDialog() == DialogResult.OK)
                {
                    _tSensor = sensorMgrForm.Selected;
                    liSensor.TailText = _tSensor.Name;
                    liSensor.TailAdditionalText = _tSensor.Sn;
                }
            }
            this.isTC = (_tSensor is StandardTC || _tSensor is TC || _tSensor is CustomTC);
            RepanelByTC();
        }
        private void liCjcSensor_Tapped(object sender, EventArgs e)
        {
            // Offers the RTD sensor group as the cold junction reference; the layout is redone
            // afterwards even when the dialog is cancelled.
            using (SensorMgrForm sensorMgrForm = new SensorMgrForm(_CjcSensor, SensorsGroup.RTD, false, false))
            {
                if (sensorMgrForm.ShowDialog() == DialogResult.OK)
                {
                    _CjcSensor = sensorMgrForm.Selected;
                    liCjcSensor.TailText = _CjcSensor.Name;
                    liCjcSensor.TailAdditionalText = _CjcSensor.Sn;
                }
            }
            RepanelByTC();
        }

        /// <summary>
        /// Starts from all optional rows hidden and default page sizes, then each case turns on
        /// only what it needs. The remaining second-page rows are stacked in 75-pixel steps below
        /// the rows counted in count.
        /// </summary>
        private void RepanelByTC()
        {
            // Number of rows above the switch type row on the second page: 2 when accuracy and
            // setpoint are there, 1 when only setpoint is.
            int count = 0;
            liCjcValue.Visible = false;
            liCjcSensor.Visible = false;
            liWires.Visible = false;
            _tabControl.FooterHeight = 35;

            // A new instrument, or one edited without results, gets the wires row unlocked again
            // here, after an adapter choice locked it. Otherwise the enabled state set in
            // InitialTabControl is kept.
            if (CreationMode == CreationMode.NEW || (CreationMode == CreationMode.EDIT && RefTask.Instrument.ResultCount == 0))
            {
                liWires.Enabled = true;
                liWires.TailImageVisible = true;
                liCjcSensor.ItemStyle = ListItemStyle.DefaultBack;
            }

            // The wires row returns to the first page every time, before the cases decide its
            // visibility and position.
            liWires.Parent = _firstTabPage;
            _secondTabPage.Size = new Size(480, 525);
            _firstTabPage.Size = new Size(480, 525);
            if (isTC)
            {
                liAccuracy.Parent = _secondTabPage;
                switch (_CjcType)
                {
                    // Both pages grow to 600 pixels with a smaller footer so the CJC sensor row at
                    // 450 and the wires row at 525 fit on the first page.
                    case CJCType.CJC_AUTO:
                        _tabControl.FooterHeight = 20;
                        _secondTabPage.Size = new Size(480, 600);
                        _firstTabPage.Size = new Size(480, 600);
                        liCjcSensor.Visible = true;
                        liAccuracy.Location = new Point(0, 0);
                        lbSetPoint.Location = new Point(0, 78);
                        liWires.Visible = true;
                        liWires.Location = new Point(0, 525);
                        count += 2;
                        break;
                    // Only the fixed value row is added on the first page, at 450; no wires row,
                    // and only the second page grows.
                    case CJCType.CJC_FIXED:
                        _tabControl.FooterHeight = 20;
                        _secondTabPage.Size = new Size(480, 600);
                        liCjcValue.Visible = true;
                        liAccuracy.Location = new Point(0, 0);
                        lbSetPoint.Location = new Point(0, 75);
                        count += 2;
                        break;
                    // No CJC row, so accuracy takes the free slot 450 on the first page and
                    // setpoint moves to the top of the second page.
                    case CJCType.CJC_NO:
                        liAccuracy.Parent = _firstTabPage;
                        liAccuracy.Location = new Point(0, 450);
                        lbSetPoint.Location = new Point(0, 0);
                        count++;
                        break;
                    // The CJC sensor is forced to RTD.Pt100_385 and shown read-only, and wires are
                    // forced to 2-wire and locked; these writes overwrite _CjcSensor and _wire,
                    // which is why the block above unlocks the wires row for the other modes.
                    case CJCType.CJC_ADAPTER:
                        _tabControl.FooterHeight = 20;
                        _secondTabPage.Size = new Size(480, 600);
                        _firstTabPage.Size = new Size(480, 600);
                        liCjcSensor.Visible = true;
                        liWires.Visible = true;
                        liWires.Location = new Point(0, 525);
                        liCjcSensor.TailAdditionalText = RTD.Pt100_385.Sn;
                        liCjcSensor.TailText = RTD.Pt100_385.Name;
                        liCjcSensor.ItemStyle = ListItemStyle.TransparentBack;
                        _CjcSensor = RTD.Pt100_385;
                        liWires.SelectedIndex = 0;
                        liWires.Enabled = false;
                        liWires.TailImageVisible = false;
                        _wire = Wires._2Wire;
                        liAccuracy.Location = new Point(0, 0);
                        lbSetPoint.Location = new Point(0, 75);
                        count += 2;
                        break;
                }
            }
            else
            {
                // Non-thermocouple sensor: the wires row takes the slot right under the sensor row
                // (375, where CJC type would sit), and accuracy goes to 450 on the first page.
                liWires.Visible = true;
                liWires.Top = liSensor.Bottom;
                liCjcValue.Visible = false;
                liAccuracy.Parent = _firstTabPage;
                liAccuracy.Location = new Point(0, 450);
                lbSetPoint.Location = new Point(0, 0);
                count = 1;
            }
            liCjcType.Visible = isTC;
            // With count 2: switch type 150, deadband 225, manufacturer 300, owner 375, location
            // 450, note 525; with count 1 each row moves up 75 so note ends at 450.
            lcSwitchType.Location = new Point(0, count * 75);
            lbDeadband.Location = new Point(0, 75 + count * 75);
            lbManufacturer.Location = new Point(0, 150 + count * 75);
            liOwner.Location = new Point(0, 225 + count * 75);
            liLocation.Location = new Point(0, 300 + count * 75);
            liNote.Location = new Point(0, 375 + count * 75);
        }

        private void liAccuracy_Tapped(object sender, EventArgs e)
        {
            // Offers the preset list PressureDialGauge.AccuracyArray; the tail text is rewritten
            // even on cancel, showing the unchanged value.
            using (AccuracyEditForm accuracyEditForm = new AccuracyEditForm(VALBERA.Resources.StringsManager.GetString("Accuracy"), "%", VALBERA.Documenting.Instruments.PressureDialGauge.AccuracyArray))
            {
                if (accuracyEditForm.ShowDialog() == DialogResult.OK)
                {
                    _accuracy = accuracyEditForm.Accuracy;
                }
                liAccuracy.TailText = string.Format("{0}%", TextFormat.Format(_accuracy, 3, true));
            }
        }
        private void lbInPut_Tapped(object sender, EventArgs e)
        {
            // The unit is captured before editing so values can be converted if the new range uses
            // another unit.
            Unit oriUnit = _InputRange.Unit;
            // When EditRange returns null the range stays as it was, and the unit and bound checks
            // below run against it unchanged.
            TRange range = base.EditRange(liInPut.HeadText, _InputRange);
            if (range != null)
            {
                // The new range is rebuilt as a TNoLimitRange with an empty name, passing Digits
                // for both digit arguments.
                _InputRange = new TNoLimitRange("", range.Digits, range.LRV, range.URV, range.Unit, null, range.Digits);
                liInPut.TailText =  _InputRange.RangeText;
            }
            // On a unit change the setpoint and deadband maximum are converted, e.g. a setpoint of
            // 50 in Celsius becomes 122 when the range switches to Fahrenheit.
            if (oriUnit.Id != _InputRange.Unit.Id)
            {
                _setPoint = Math.Round(Unit.Convert(_setPoint, oriUnit, _InputRange.Unit), _InputRange.Digits);
                _deadbandMax = Math.Round(Unit.Convert(_deadbandMax, oriUnit, _InputRange.Unit), _InputRange.Decimals);
                lbSetPoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, _InputRange.Decimals, false), _InputRange.UnitName);
                lbDeadband.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_deadbandMin, _InputRange.Decimals, false), TextConverter.Format(_deadbandMax, _InputRange.Decimals, false), _InputRange.Unit.Name);
            }

            // Ordering the bounds keeps the check valid for reversed ranges: LRV 100 with URV 0
            // still gives 0 to 100.
            var LSP = Math.Min(_InputRange.URV, _InputRange.LRV);
            var USP = Math.Max(_InputRange.URV, _InputRange.LRV);
            // Clamps into the range, e.g. with 0 to 100 a setpoint of 150 becomes 100 and -5
            // becomes 0.
            if (_setPoint > USP || _setPoint < LSP)
            {
                _setPoint = _setPoint > USP ? USP : _setPoint;
                _setPoint = _setPoint < LSP ? LSP : _setPoint;
                lbSetPoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, _InputRange.Decimals, false), _InputRange.UnitName);
            }

            // A maximum above the top of the range or below the minimum is reset to the full span,
            // e.g. range -50 to 150 gives 200.
            if (_deadbandMax > USP || _deadbandMax < _deadbandMin)
            {
                _deadbandMax = Math.Abs(_InputRange.URV - _InputRange.LRV);
                lbDeadband.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_deadbandMin, _InputRange.Decimals, false), TextConverter.Format(_deadbandMax, _InputRange.Decimals, false), _InputRange.Unit.Name);
            }
        }
        private void lbCjcType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // The index becomes the CJC mode directly; the relayout that follows may, for the
            // adapter, override the CJC sensor and wires.
            _CjcType= (CJCType)liCjcType.SelectedIndex;
            RepanelByTC();
        }
        private void lbCjcValue_Tapped(object sender, EventArgs e)
        {
            using (NumericBox numericBox = new NumericBox())
            {
                // The fixed value is edited in the input unit, within -80 to 300 Celsius converted
                // to that unit, e.g. -112 to 572 for Fahrenheit.
                numericBox.Value = Unit.Convert(_CjcFixed, SelreFen.Application.Core.TemperatureUnit.C, _InputRange.Unit);
                numericBox.Decimals = _InputRange.Decimals;
                numericBox.LowLimit = Unit.Convert(-80, SelreFen.Application.Core.TemperatureUnit.C, _InputRange.Unit);
                numericBox.HighLimit = Unit.Convert(300, SelreFen.Application.Core.TemperatureUnit.C, _InputRange.Unit);;
                numericBox.Title = VALBERA.Resources.StringsManager.GetString("Setpoint");
                numericBox.RangeText = string.Format("({0}~{1}){2}", TextConverter.Format(numericBox.LowLimit, _InputRange.Decimals, false), TextConverter.Format(numericBox.HighLimit, _InputRange.Decimals, false), _InputRange.Unit);

                if (numericBox.ShowDialog() == DialogResult.OK)
                {
                    // The entry is rounded in the input unit, then converted back so _CjcFixed
                    // stays in Celsius.
                    _CjcFixed = (Single)Unit.Convert(Math.Round(numericBox.Value, _InputRange.Decimals), _InputRange.Unit, SelreFen.Application.Core.TemperatureUnit.C);
                    liCjcValue.TailText = string.Format("{0}{1}", TextConverter.Format(numericBox.Value, _InputRange.Decimals, false), _InputRange.Unit);
                }
            }
        }
        private void lbDeadband_Tapped(object sender, EventArgs e)
        {
            // Limits run from 0 to the span URV - LRV, e.g. range 0 to 200 allows a deadband of 0
            // to 200.
            double min = 0;
            double max = _InputRange.URV - _InputRange.LRV;
            string rangeText = string.Format("({0}~{1}){2}", TextConverter.Format(min, _InputRange.Decimals, false), TextConverter.Format(max, _InputRange.Decimals, false), _InputRange.Unit.Name);
            string title = VALBERA.Resources.StringsManager.GetString("Task_Deadband");
            using (NumericRangeBox input = new VALBERA.UI.Components.Components.NumericRangeBox(title, _deadbandMin, _deadbandMax, min, max, _InputRange.Decimals,_InputRange.Unit))
            {
                input.RangeText = rangeText;
                if (input.ShowDialog() == DialogResult.OK)
                {
                    // Both bounds are rounded to the range's decimals; the tail text is rewritten
                    // even on cancel.
                    _deadbandMax = Math.Round(input.Upper, _InputRange.Decimals);
                    _deadbandMin = Math.Round(input.Lower, _InputRange.Decimals);
                }
                lbDeadband.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_deadbandMin, _InputRange.Decimals, false), TextConverter.Format(_deadbandMax, _InputRange.Decimals, false), _InputRange.Unit.Name);
            }
        }
        #endregion
        #region Save
        protected override bool NewAndEdit()
        {
            // Returns false after the message so saving stops and nothing is written.
            if (string.IsNullOrEmpty(liName.TailText) || string.IsNullOrEmpty(liSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("Msg_NameSNCannotBeEmpty"), VALBERA.Resources.StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            else
            {
                TaskFuzzySearchKey key = new TaskFuzzySearchKey(liName.TailText, liSN.TailText, liOwner.TailText, liLocation.TailText, liNote.TailText,lbManufacturer.TailText);
                // The error model is one percentage-of-span segment across the whole input range
                // carrying _accuracy; a missing CJC sensor is saved as empty name and SN, and the
                // Celsius CJC value is rounded to the input range's decimals.
                VALBERA.Documenting.Instruments.TemperatureSwitchWithSensor ts = new VALBERA.Documenting.Instruments.TemperatureSwitchWithSensor(liName.TailText, liSN.TailText, liNote.TailText, lbManufacturer.TailText, liOwner.TailText,
                    liLocation.TailText, liModel.TailText, CreationFlag.Auto, _InputRange, new VALBERA.Documenting.Error.TError(ErrorCalType.PercentageSpan, new SegmentError(VALBERA.Documenting.Common.ErrorType.Accuracy, new SegmentInfo(_InputRange.LRV, _InputRange.URV, _InputRange.Unit), new SpanErrorTolerance(new SelreFen.Application.Core.TValue(_accuracy, 3)))), null, _groupID, 0,
                      key, isTC, _tSensor.Name, _tSensor.Sn,false, _CjcType, _CjcSensor != null ? _CjcSensor.Name: "", _CjcSensor != null ? _CjcSensor.Sn:"", (float)Math.Round(_CjcFixed,_InputRange.Decimals), _wire, _setPoint, _actionType, _switchCategory, _deadbandMin, _deadbandMax, 100u);
                // Edit keeps the existing instrument object, copies the new values into it through
                // Edit, then writes it to the table.
                if (CreationMode == CreationMode.EDIT)
                {
                    if (RefTask.Instrument != null)
                        RefTask.Instrument.Edit(ts);
                    VALBERA.Documenting.DataAccess.InstrumentTableManager.Update(RefTask.Instrument);
                }
                else
                {
                    // A new instrument is added, wrapped in a new TTask for the base form, and its
                    // settings are stored in the shared profile so the next new form starts from
                    // them.
                    VALBERA.Documenting.DataAccess.InstrumentTableManager.Add(ts);
                    RefTask = new TTask(ts);
                    TIProfile.Name = liName.TailText;
                    TIProfile.InputLRV = _InputRange.LRV;
                    TIProfile.InputURV = _InputRange.URV;
                    TIProfile.InputDigits = (_InputRange.Digits);
                    TIProfile.InputUnitId= (_InputRange.Unit.Id);
                    TIProfile.IsTC = isTC;
                    TIProfile.TSensorName = _tSensor.Name;
                    TIProfile.TSensorSN = _tSensor.Sn;
                    TIProfile.CJCType = _CjcType;
                    TIProfile.CjcFixedValue = _CjcFixed;
                    TIProfile.Accuracy = _accuracy;
                    TIProfile.Wire = _wire;
                    TIProfile.DeadbandMax = _deadbandMax;
                    TIProfile.DeadbandMin = _deadbandMin; ;
                    TIProfile.SetActionType = _actionType;
                    TIProfile.SwitchCateGory = _switchCategory;
                    TIProfile.SetPoint = _setPoint;
                    // The profile keeps the CJC sensor by name and SN, with empty strings when
                    // there is none.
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
                    // Persists the static profile that every instance of this form shares.
                    TIProfile.Save();
                }
                return true;
            }
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Disposes the components container when disposing, then lets the base form release its
        /// own resources.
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

        #region Component Designer generated code

        /// <summary>
        /// Sets a borderless 480 by 800 client area scaled by DPI from a 96 baseline; the
        /// constructor calls it before any rows are built.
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
    }
}
