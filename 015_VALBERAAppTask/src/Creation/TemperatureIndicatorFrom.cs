/*
 * Creates, edits or shows a temperature indicator record on a fixed 480×800 form whose fields are
 * 75-pixel rows on two flip pages. The constructor builds the rows and sets which are editable for
 * the creation mode. RefreshTaskInfo then fills the shared fields, either from the referenced
 * instrument or from a static settings profile that persists between creations. Tap and selection
 * handlers update those fields: input range, accuracy, sensor, wire count, CJC type, CJC sensor
 * and CJC fixed value. RepanelByTC rearranges the rows whenever the sensor or CJC choice changes
 * what must be shown. NewAndEdit checks name and SN, derives the range digits from span and
 * accuracy, and builds the instrument with a span error model. It then either edits the referenced
 * instrument or adds a new one and saves the choices back to the profile.
 */
namespace VALBERA.App.Task.Creation
{
    using VALBERA.App.Task.CreationProfile;
    using VALBERA.App.Task.RunningInfoForm;
    using VALBERA.Core;
    using VALBERA.Documenting;
    using VALBERA.Documenting.Base;
    using VALBERA.Documenting.Common;
    using VALBERA.Documenting.DataAccess;
    using VALBERA.Documenting.DataInterface.Instruments;
    using VALBERA.Documenting.Error;
    using VALBERA.Documenting.Instruments;
    using VALBERA.Documenting.Search;
    using VALBERA.Module.ChannelConfigs;
    using VALBERA.Module.Common;
    using VALBERA.Resources;
    using VALBERA.UI.Components;
    using VALBERA.UI.Components.PopupForms;
    using VALBERA.Windows.Forms;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using SelreFen.Application.Core;
    using SelreFen.Conversion;
    using SelreFen.Formulae.Temperature;
    using SelreFen.Formulae.Temperature.RTDS;
    using SelreFen.Formulae.Temperature.TCS;

    /// <summary>
    /// Concrete InstrumentInfoForm for temperature indicators; the base supplies CreationMode,
    /// RefTask, _groupID, the Save, Menu and Execute buttons and the EditRange, GetInputRange and
    /// name helpers used below.
    /// </summary>
    public class TemperatureIndicatorFrom : InstrumentInfoForm
    {
        /// <summary>
        /// One settings object shared by every instance of this form: RefreshTaskInfo reads
        /// defaults from it for a new instrument, and NewAndEdit overwrites and saves it after each
        /// successful creation.
        /// </summary>
        private static TIndicatorCreationSettings TIProfile = TIndicatorCreationSettings.TIProfile;
        private double _accuracy;
        /// <summary>
        /// RTD used for cold-junction compensation when the CJC type needs one; it may stay null,
        /// and NewAndEdit then stores an empty name and SN for it.
        /// </summary>
        private TemperatureSensor _CjcSensor;
        /// <summary>
        /// Fixed CJC temperature held in °C; lbCjcValue_Tapped converts it to the input range unit
        /// for entry and back to °C for storage.
        /// </summary>
        private float _CjcFixed = 0f;
        /// <summary>
        /// The initial values of this field and _wire are replaced in both branches of
        /// RefreshTaskInfo during construction.
        /// </summary>
        private VALBERA.Module.ChannelConfigs.CJCType _CjcType = VALBERA.Module.ChannelConfigs.CJCType.Fixed;
        /// <summary>
        /// Input range edited on this form; its Digits are recomputed from span and accuracy before
        /// the instrument is built.
        /// </summary>
        private TRange _InputRange;
        private TRange _OutputRange;
        private TemperatureSensor _tSensor;
        private VALBERA.Module.Common.Wires _wire = VALBERA.Module.Common.Wires.Three;
        private IContainer components;
        private ucFlipTabControl _tabControl;
        private ucFlipTabPage _firstTabPage;
        private ucFlipTabPage _secondTabPage;
        private ucListItem liName;
        private ucListItem liSN;
        private ucListItem liOwner;
        private ucListItem lbManufacturer;
        private ucListItem liLocation;
        private ucListItem liModel;
        private ucListItem liNote;
        private ucListItem liInPut;
        private ucListItem liAccuracy;
        private ucListItem liSensor;
        private ucListComboItem liWires;
        private ucListComboItem liCjcType;
        private ucListItem liCjcSensor;
        private ucListItem liCjcValue;
        /// <summary>
        /// True when the chosen temperature sensor is a thermocouple type; it decides whether the
        /// CJC rows appear and how RepanelByTC places Wires and Accuracy.
        /// </summary>
        private bool isTC;

        /// <summary>
        /// Loads the shared profile once, before first use of the form type; a failed load is
        /// swallowed and the form still uses TIProfile as it stands.
        /// </summary>
        static TemperatureIndicatorFrom()
        {
            try
            {
                TIProfile.Load();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Order matters: InitTabControl must create every list item and set its enabled state
        /// before RefreshTaskInfo fills the rows and RepanelByTC moves them. Layout is suspended
        /// around both so the many position changes do not each trigger layout.
        /// </summary>
        public TemperatureIndicatorFrom(string category, CreationMode mode, TTask refTask, Guid groupID) : base(category, mode, refTask, groupID)
        {
            this.InitializeComponent();
            base._runInfoFormType = typeof(TemperatureIndicatorRunInfoFrom);
            base.SuspendLayout();
            this.InitTabControl();
            this.RefreshTaskInfo();
            base.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the digits for a range whose allowed error is accuracy percent of span. It
        /// counts the characters after the integer part of span × accuracy × 0.01, formatted with
        /// up to four decimals, including the decimal point. Example: span 100 and accuracy 0.1
        /// give 0.1, so "0.1" (3 chars) minus "0" (1 char) is 2. Span 200 and accuracy 0.5 give 1,
        /// so "1" minus "1" is 0.
        /// </summary>
        private int GetRangeDecimals(TRange range, double accuracy)
        {
            int decimals = 1;
            decimals = ((range.Span * accuracy) * 0.01).ToString("#####0.####").Length - Math.Round((range.Span * accuracy) * 0.01, 0).ToString().Length;
            // The fraction width is raised to at least 1, Integerbits is added, and the total is
            // capped at 7; so the first example above yields min(2 + Integerbits, 7).
            return Math.Min(Math.Max(decimals, 1) + range.Integerbits, 7);
        }

        /// <summary>
        /// Only sets the form's size, DPI scaling and border; every list item is created in code by
        /// InitTabControl.
        /// </summary>
        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            base.ClientSize = new System.Drawing.Size(480, 800);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            base.Name = "TemperatureIndicator";
            this.Text = "InstrumentInfoForm";
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Builds both pages and their 75-pixel rows (0x4b = 75, 0xe1 = 225, 0x177 = 375), then
        /// applies per-mode enabled states. On page one Wires and CjcType share y 375, and
        /// CjcSensor and CjcValue share y 450. RepanelByTC shows at most one row of each pair. The
        /// second-page positions set here are provisional, because RepanelByTC moves those rows.
        /// </summary>
        private void InitTabControl()
        {
            this._tabControl = new ucFlipTabControl();
            // The pages span y 120 to 740, leaving the bottom 60 pixels for the Save button that
            // EDIT mode places there.
            this._tabControl.Location = new System.Drawing.Point(0, 120);
            this._tabControl.Size = new System.Drawing.Size(480, 620);
            this._tabControl.Parent = this;
            this._firstTabPage = new ucFlipTabPage();
            this._secondTabPage = new ucFlipTabPage();
            this._tabControl.Controls.Add(this._firstTabPage);
            this._tabControl.Controls.Add(this._secondTabPage);
            this.liName = new ucListItem();
            this.liName.Size = new System.Drawing.Size(480, 75);
            this.liName.Location = new System.Drawing.Point(0, 0);
            this.liName.Parent = this._firstTabPage;
            this.liName.HeadText = string.Format("{0}", StringsManager.GetString("Name"));
            this.liName.Tapped += new EventHandler(this.keypadEdit_Tapped);
            // The yellow asterisk marks Name and SN as required; NewAndEdit refuses to save when
            // either is empty.
            this.liName.TailAdditionalText = "*";
            this.liName.TailAdditionalTextColor = Color.Yellow;
            this.liSN = new ucListItem();
            this.liSN.Size = new System.Drawing.Size(480, 75);
            this.liSN.Location = new System.Drawing.Point(0, 0x4b);
            this.liSN.Parent = this._firstTabPage;
            this.liSN.HeadText = string.Format("{0}", StringsManager.GetString("SN"));
            this.liSN.Tapped += new EventHandler(this.keypadEdit_Tapped);
            this.liSN.TailAdditionalText = "*";
            this.liSN.TailAdditionalTextColor = Color.Yellow;
            this.liModel = new ucListItem();
            this.liModel.Size = new System.Drawing.Size(480, 75);
            this.liModel.Location = new System.Drawing.Point(0, 150);
            this.liModel.Parent = this._firstTabPage;
            this.liModel.HeadText = StringsManager.GetString("Model");
            this.liModel.Tapped += new EventHandler(this.keypadEdit_Tapped);
            this.liInPut = new ucListItem();
            this.liInPut.Size = new System.Drawing.Size(480, 75);
            this.liInPut.Location = new System.Drawing.Point(0, 0xe1);
            this.liInPut.Parent = this._firstTabPage;
            this.liInPut.HeadText = StringsManager.GetString("Task_Input");
            this.liInPut.Tapped += new EventHandler(this.lbInPut_Tapped);
            this.liSensor = new ucListItem();
            this.liSensor.Size = new System.Drawing.Size(480, 75);
            this.liSensor.Location = new System.Drawing.Point(0, 300);
            this.liSensor.Parent = this._firstTabPage;
            this.liSensor.HeadText = StringsManager.GetString("Sensor_Type");
            this.liSensor.Tapped += new EventHandler(this.liSensor_Tapped);
            this.liWires = new ucListComboItem();
            this.liWires.Size = new System.Drawing.Size(480, 75);
            this.liWires.Location = new System.Drawing.Point(0, 0x177);
            this.liWires.Parent = this._firstTabPage;
            this.liWires.HeadText = StringsManager.GetString("Sensor_Wires");
            this.liWires.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.liWires_OnOptionsSelectedChanged);
            // Option index 0, 1, 2 becomes Wires value index + 2 in
            // liWires_OnOptionsSelectedChanged, and RefreshTaskInfo applies the reverse, so these
            // options must keep this order.
            this.liWires.LocalizeableOptionsTextKeywords = new string[] { "2", "3", "4" };
            this.liWires.OptionsTexts = new string[] { "2", "3", "4" };
            this.liWires.Alignment = Alignment.TailCenter;
            this.liWires.HeadTextAlignment = Alignment.HeadCenter;
            this.liCjcType = new ucListComboItem();
            this.liCjcType.Size = new System.Drawing.Size(480, 75);
            this.liCjcType.Location = new System.Drawing.Point(0, 0x177);
            this.liCjcType.Parent = this._firstTabPage;
            this.liCjcType.HeadText = StringsManager.GetString("Sensor_CJCType");
            this.liCjcType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.lbCjcType_OnOptionsSelectedChanged);
            // The selected index is cast straight to CJCType in
            // lbCjcType_OnOptionsSelectedChanged, and RefreshTaskInfo casts the enum back to an
            // index, so this option order must match the enum's numeric values.
            this.liCjcType.LocalizeableOptionsTextKeywords = new string[] { "Sensor_TCAuto", "Sensor_TCFixed", "Sensor_TCExt", "Sensor_TCAdapter" };
            this.liCjcType.OptionsTexts = new string[] { "", "", "", "" };
            this.liCjcType.Alignment = Alignment.TailCenter;
            this.liCjcType.HeadTextAlignment = Alignment.HeadCenter;
            this.liCjcSensor = new ucListItem();
            this.liCjcSensor.Size = new System.Drawing.Size(480, 75);
            this.liCjcSensor.Location = new System.Drawing.Point(0, 450);
            this.liCjcSensor.Parent = this._firstTabPage;
            this.liCjcSensor.HeadText = StringsManager.GetString("Sensor_Type");
            this.liCjcSensor.Tapped += new EventHandler(this.liCjcSensor_Tapped);
            this.liCjcValue = new ucListItem();
            this.liCjcValue.Size = new System.Drawing.Size(480, 75);
            this.liCjcValue.Location = new System.Drawing.Point(0, 450);
            this.liCjcValue.Parent = this._firstTabPage;
            this.liCjcValue.HeadText = StringsManager.GetString("Sensor_CJC_Fixed_Value");
            this.liCjcValue.Tapped += new EventHandler(this.lbCjcValue_Tapped);
            this.liAccuracy = new ucListItem();
            this.liAccuracy.Size = new System.Drawing.Size(480, 75);
            this.liAccuracy.Location = new System.Drawing.Point(0, 0);
            this.liAccuracy.Parent = this._secondTabPage;
            this.liAccuracy.HeadText = StringsManager.GetString("Accuracy");
            this.liAccuracy.Tapped += new EventHandler(this.liAccuracy_Tapped);
            this.liOwner = new ucListItem();
            this.liOwner.Size = new System.Drawing.Size(480, 75);
            this.liOwner.Location = new System.Drawing.Point(0, 150);
            this.liOwner.Parent = this._secondTabPage;
            this.liOwner.HeadText = StringsManager.GetString("Owner");
            this.liOwner.Tapped += new EventHandler(this.keypadEdit_Tapped);
            this.lbManufacturer = new ucListItem();
            this.lbManufacturer.Location = new System.Drawing.Point(0, 0x4b);
            this.lbManufacturer.Size = new System.Drawing.Size(480, 0x4b);
            this.lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
            this.lbManufacturer.Tapped += new EventHandler(this.keypadEdit_Tapped);
            this.lbManufacturer.Parent = this._secondTabPage;
            this.liLocation = new ucListItem();
            this.liLocation.Size = new System.Drawing.Size(480, 75);
            this.liLocation.Location = new System.Drawing.Point(0, 0xe1);
            this.liLocation.Parent = this._secondTabPage;
            this.liLocation.HeadText = StringsManager.GetString("Location");
            this.liLocation.Tapped += new EventHandler(this.keypadEdit_Tapped);
            this.liNote = new ucListItem();
            this.liNote.Size = new System.Drawing.Size(480, 75);
            this.liNote.Location = new System.Drawing.Point(0, 300);
            this.liNote.Parent = this._secondTabPage;
            this.liNote.HeadText = StringsManager.GetString("Note");
            this.liNote.Tapped += new EventHandler(this.keypadEdit_Tapped);
            this._tabControl.SelectedIndex = 0;
            // VIEW disables every row and shows Menu and Execute instead of Save; RepanelByTC does
            // not re-enable Wires in this mode.
            if (base.CreationMode == CreationMode.VIEW)
            {
                this.liNote.ItemStyle = this.liModel.ItemStyle = this.liLocation.ItemStyle = this.lbManufacturer.ItemStyle = this.liOwner.ItemStyle = this.liSN.ItemStyle = this.liName.ItemStyle = ListItemStyle.Normal;
                this.liSensor.ItemStyle = this.liCjcSensor.ItemStyle = this.liCjcValue.ItemStyle = this.liInPut.ItemStyle = this.liAccuracy.ItemStyle = ListItemStyle.Normal;
                this.liNote.Enabled = this.liModel.Enabled = this.liLocation.Enabled = this.lbManufacturer.Enabled = this.liOwner.Enabled = this.liSN.Enabled = this.liName.Enabled = false;
                this.liWires.Enabled = this.liCjcType.Enabled = this.liCjcSensor.Enabled = this.liCjcValue.Enabled = this.liInPut.Enabled = this.liSensor.Enabled = this.liAccuracy.Enabled = false;
                this.btnSave.Visible = false;
                this.btnMenu.Visible = this.btnExecute.Visible = true;
                this.liWires.TailImageVisible = this.liCjcType.TailImageVisible = false;
            }
            else if (base.CreationMode == CreationMode.EDIT)
            {
                // Once the instrument has results, the rows that define the measurement (input
                // range, accuracy, sensor, wires and CJC settings) are locked, while the
                // descriptive rows below stay editable.
                if (base.RefTask.Instrument.ResultCount > 0)
                {
                    this.liAccuracy.ItemStyle = ListItemStyle.Normal;
                    this.liSensor.ItemStyle = this.liCjcValue.ItemStyle = this.liInPut.ItemStyle = ListItemStyle.Normal;
                    this.liAccuracy.Enabled = this.liCjcType.Enabled = this.liInPut.Enabled = this.liCjcValue.Enabled = this.liCjcSensor.Enabled = this.liWires.Enabled = this.liSensor.Enabled = false;
                    this.liWires.TailImageVisible = this.liCjcType.TailImageVisible = false;
                }
                else
                {
                    this.liAccuracy.ItemStyle = ListItemStyle.ImageVisible;
                    this.liSensor.ItemStyle = this.liCjcValue.ItemStyle = this.liInPut.ItemStyle = ListItemStyle.ImageVisible;
                    this.liWires.TailImageVisible = this.liCjcType.TailImageVisible = true;
                }
                this.liNote.ItemStyle = this.liModel.ItemStyle = this.liLocation.ItemStyle = this.lbManufacturer.ItemStyle = this.liOwner.ItemStyle = this.liSN.ItemStyle = this.liName.ItemStyle = ListItemStyle.ImageVisible;
                this.liCjcSensor.ItemStyle = ListItemStyle.ImageVisible;
                this.btnExecute.Visible = false;
                this.btnMenu.Visible = false;
                // Save spans the full width at y 740, directly under the tab control (120 + 620).
                this.btnSave.Size = new System.Drawing.Size(480, 60);
                this.btnSave.Location = new System.Drawing.Point(0, 740);
                this.btnSave.Visible = true;
            }
            else
            {
                // Any other mode, such as NEW, keeps every row enabled and offers Save and
                // Execute.
                this.btnMenu.Visible = false;
                this.btnSave.Visible = this.btnExecute.Visible = true;
            }
        }

        /// <summary>
        /// Stores the chosen CJC type and relays out the rows, because each type shows different
        /// CJC rows and moves Accuracy and Wires.
        /// </summary>
        private void lbCjcType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            this._CjcType = (VALBERA.Module.ChannelConfigs.CJCType) this.liCjcType.SelectedIndex;
            this.RepanelByTC();
        }

        /// <summary>
        /// Edits the fixed CJC temperature in the input range's unit. The stored °C value and the
        /// -80..300 °C limits are converted for display, with the range's decimals. Cancel leaves
        /// both the value and the row text unchanged.
        /// </summary>
        private void lbCjcValue_Tapped(object sender, EventArgs e)
        {
            using (NumericBox box = new NumericBox())
            {
                box.Value = (double) Unit.Convert(this._CjcFixed, TemperatureUnit.C, this._InputRange.Unit);
                box.Decimals = this._InputRange.Decimals;
                box.LowLimit = (double) Unit.Convert(-80f, TemperatureUnit.C, this._InputRange.Unit);
                box.HighLimit = (double) Unit.Convert(300f, TemperatureUnit.C, this._InputRange.Unit);
                box.Title = StringsManager.GetString("Setpoint");
                box.RangeText = string.Format("({0}~{1}){2}", new object[] { TextConverter.Format(box.LowLimit, this._InputRange.Decimals, false), TextConverter.Format(box.HighLimit, this._InputRange.Decimals, false), this._InputRange.Unit });
                if (box.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The entry is rounded to the range's decimals in the display unit before
                    // conversion, so the stored °C value matches what was shown.
                    this._CjcFixed = Convert.ToSingle((double) Unit.Convert(Math.Round(box.Value, this._InputRange.Decimals), this._InputRange.Unit, TemperatureUnit.C));
                    // The row shows the entry in the range unit, whereas RefreshTaskInfo initially
                    // shows the bare stored °C number.
                    this.liCjcValue.TailText = string.Format("{0}{1}", TextConverter.Format(box.Value, this._InputRange.Decimals, false), this._InputRange.Unit);
                }
            }
        }

        /// <summary>
        /// EditRange from the base returns null on cancel, leaving the range as it was.
        /// </summary>
        private void lbInPut_Tapped(object sender, EventArgs e)
        {
            TRange range = base.EditRange(this.liInPut.HeadText, this._InputRange);
            if (range != null)
            {
                // The result is rewrapped as a TNoLimitRange with an empty name, passing its own
                // Digits for both digit arguments.
                this._InputRange = new TNoLimitRange("", range.Digits, range.LRV, range.URV, range.Unit, null, new int?(range.Digits));
                this.liInPut.TailText = this._InputRange.RangeText;
            }
        }

        /// <summary>
        /// Accuracy is a percentage of span chosen from the PressureDialGauge.AccuracyArray
        /// presets.
        /// </summary>
        private void liAccuracy_Tapped(object sender, EventArgs e)
        {
            using (AccuracyEditForm form = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%", PressureDialGauge.AccuracyArray))
            {
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this._accuracy = form.Accuracy;
                }
                // The row text is rewritten even on cancel, showing the current accuracy with
                // three decimals.
                this.liAccuracy.TailText = string.Format("{0}%", TextFormat.Format(this._accuracy, 3, true));
            }
        }

        /// <summary>
        /// Chooses the CJC sensor from the RTD group only. RepanelByTC runs even on cancel, and in
        /// ExternalAdapter mode it replaces any choice made here with RTD.Pt100_385.
        /// </summary>
        private void liCjcSensor_Tapped(object sender, EventArgs e)
        {
            using (VALBERA.UI.Base.SensorLibrary.SensorMgrForm form = new VALBERA.UI.Base.SensorLibrary.SensorMgrForm(this._CjcSensor, VALBERA.UI.Base.SensorLibrary.SensorsGroup.RTD, false, false))
            {
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this._CjcSensor = form.Selected;
                    this.liCjcSensor.TailText = this._CjcSensor.Name;
                    this.liCjcSensor.TailAdditionalText = this._CjcSensor.Sn;
                }
            }
            this.RepanelByTC();
        }

        /// <summary>
        /// Chooses the measuring sensor from the temperature group. After the dialog closes, either
        /// way, isTC is recomputed and the rows are relaid out, since a thermocouple brings in the
        /// CJC rows.
        /// </summary>
        private void liSensor_Tapped(object sender, EventArgs e)
        {
            using (VALBERA.UI.Base.SensorLibrary.SensorMgrForm form = new VALBERA.UI.Base.SensorLibrary.SensorMgrForm(this._tSensor, VALBERA.UI.Base.SensorLibrary.SensorsGroup.Temperature, false, false))
            {
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this._tSensor = form.Selected;
                    this.liSensor.TailText = this._tSensor.Name;
                    this.liSensor.TailAdditionalText = this._tSensor.Sn;
                }
            }
            // Only StandardTC, TC and CustomTC count as thermocouples; any other sensor type, or a
            // null sensor, gives false.
            this.isTC = (((this._tSensor is StandardTC) || (this._tSensor is TC)) || (this._tSensor is CustomTC)) ? true : false;
            this.RepanelByTC();
        }

        private void liWires_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0, 1, 2 (options "2", "3", "4") becomes Wires value 2, 3, 4; for example index
            // 1 gives (Wires)3.
            this._wire = (VALBERA.Module.Common.Wires) (this.liWires.SelectedIndex + 2);
        }

        /// <summary>
        /// Checks the required fields, builds a TemperatureIndicator from the form's fields and
        /// stores it. Returns true on success, and false when the check fails or anything inside
        /// the try throws.
        /// </summary>
        protected override bool NewAndEdit()
        {
            try
            {
                // Only Name and SN are required; empty Owner, Location, Note, Manufacturer or
                // Model are passed through as they are.
                if (string.IsNullOrEmpty(this.liName.TailText) || string.IsNullOrEmpty(this.liSN.TailText))
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameSNCannotBeEmpty"), StringsManager.GetString("Task_Title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    return false;
                }
                // Digits are recomputed from the current span and accuracy right before the range
                // goes into the instrument, so range or accuracy edits made on the form are
                // reflected.
                TRange.SetDigits(this._InputRange, this.GetRangeDecimals(this._InputRange, this._accuracy));
                TaskFuzzySearchKey fuzzySearchKey = new TaskFuzzySearchKey(this.liName.TailText, this.liSN.TailText, this.liOwner.TailText, this.liLocation.TailText, this.liNote.TailText, this.lbManufacturer.TailText);
                // The error model is one span error: a single distributed segment from LRV to URV
                // in the input unit, with tolerance TValue(_accuracy, 3). RefreshTaskInfo reads
                // accuracy back from Errors[0] as a SpanErrorTolerance, so the two must agree. The
                // fixed CJC value is rounded to the range's decimals. _tSensor is read without a
                // null check, so a missing sensor ends in the catch and returns false.
                TemperatureIndicator instrument = new TemperatureIndicator(this.liName.TailText, this.liSN.TailText, this.liNote.TailText, this.lbManufacturer.TailText, this.liOwner.TailText, this.liLocation.TailText, this.liModel.TailText, CreationFlag.Normal, this._InputRange, new TError(ErrorCalType.Span, new SegmentError(ErrorType.Distribute, new SegmentInfo((double) this._InputRange.LRV, (double) this._InputRange.URV, this._InputRange.Unit), new SpanErrorTolerance(new TValue(this._accuracy, 3)))), (TTestInfo) null, base._groupID, 0, fuzzySearchKey, this.isTC, this._tSensor.Name, this._tSensor.Sn, false, this._CjcType, (this._CjcSensor != null) ? this._CjcSensor.Name : "", (this._CjcSensor != null) ? this._CjcSensor.Sn : "", (float) Math.Round((double) this._CjcFixed, this._InputRange.Decimals), this._wire);
                // EDIT applies the built instrument to RefTask.Instrument and updates that record,
                // returning before the profile is touched.
                if (base.CreationMode == CreationMode.EDIT)
                {
                    if (base.RefTask.Instrument != null)
                    {
                        base.RefTask.Instrument.Edit(instrument);
                    }
                    InstrumentTableManager.Update(base.RefTask.Instrument);
                    return true;
                }
                // Otherwise the new record is added and becomes this form's RefTask, so later
                // actions on the form refer to it.
                InstrumentTableManager.Add(instrument);
                base.RefTask = new TTask(instrument);
                TIProfile.Name = this.liName.TailText;
                TIProfile.InputLRV = this._InputRange.LRV;
                TIProfile.InputURV = this._InputRange.URV;
                TIProfile.InputDigits = this._InputRange.Digits;
                TIProfile.InputUnitId = this._InputRange.Unit.Id;
                TIProfile.IsTC = this.isTC;
                TIProfile.Wire = this._wire;
                TIProfile.TSensorName = this._tSensor.Name;
                TIProfile.TSensorSN = this._tSensor.Sn;
                // CJC name and SN are cleared when no CJC sensor is set, so values from an earlier
                // creation are not kept in the profile.
                if (this._CjcSensor != null)
                {
                    TIProfile.CJCSensorName = this._CjcSensor.Name;
                    TIProfile.CJCSensorSN = this._CjcSensor.Sn;
                }
                else
                {
                    TIProfile.CJCSensorName = "";
                    TIProfile.CJCSensorSN = "";
                }
                TIProfile.CJCType = this._CjcType;
                TIProfile.CjcFixedValue = this._CjcFixed;
                TIProfile.Accuracy = this._accuracy;
                // Save runs inside the try, so a failure to write the profile returns false even
                // though the instrument was already added.
                TIProfile.Save();
            }
            catch (Exception exception)
            {
                // Any exception is logged with its stack trace, and the method then returns
                // false.
                SelreFen.IO.Log.LogHelper.WriteDebug(typeof(TemperatureIndicator), exception.StackTrace);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills fields and rows from the referenced TemperatureIndicator when there is one,
        /// otherwise from the shared profile with a generated name. RepanelByTC needs isTC and
        /// _CjcType already set, and the sensor row is filled only after it.
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            if ((base.RefTask != null) && (base.RefTask.Instrument is TemperatureIndicator))
            {
                TemperatureIndicator instrument = base.RefTask.Instrument as TemperatureIndicator;
                this._InputRange = new TNoLimitRange(instrument.InputRange);
                this._OutputRange = new TNoLimitRange(instrument.OutputRange);
                this._tSensor = instrument.TSensor;
                this.liName.TailText = instrument.Name;
                this.liSN.TailText = instrument.SN;
                this.liOwner.TailText = instrument.Owner;
                this.lbManufacturer.TailText = instrument.Manufacturer;
                this.liLocation.TailText = instrument.Location;
                this.liModel.TailText = instrument.Model;
                this.liNote.TailText = instrument.Note;
                this.isTC = instrument.IsTC;
                // Relies on the first error's tolerance being a SpanErrorTolerance, as NewAndEdit
                // builds it; any other type makes the as-cast yield null and the read throw.
                this._accuracy = (double) (instrument.TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy;
                this._InputRange = instrument.InputRange;
                this._CjcSensor = instrument.CJCSensor;
                this._wire = instrument.Wire;
                this._CjcType = instrument.CJCType;
                this._CjcFixed = instrument.CjcFixedValue;
                this._CjcSensor = instrument.CJCSensor;
            }
            else
            {
                // No instrument of this type yet: defaults come from the last saved profile, and
                // the base form builds the input range, passing °C.
                this._accuracy = TIProfile.Accuracy;
                this._InputRange = base.GetInputRange(TIProfile, TemperatureUnit.C);
                this._tSensor = TIProfile.TSensor;
                this._wire = TIProfile.Wire;
                this._CjcType = TIProfile.CJCType;
                this._CjcSensor = TIProfile.CJCSensor;
                this._CjcFixed = TIProfile.CjcFixedValue;
                this.isTC = TIProfile.IsTC;
                this.liName.TailText = base.GenerateNameIncreasedByNumber(TIProfile.Name);
                // Digits are derived from span and accuracy here too, as NewAndEdit does; the
                // loaded-instrument branch keeps the digits the instrument already has.
                TRange.SetDigits(this._InputRange, this.GetRangeDecimals(this._InputRange, this._accuracy));
            }
            // Reverse of liWires_OnOptionsSelectedChanged: Wires value 2..4 becomes option index
            // 0..2.
            this.liWires.SelectedIndex = ((int) this._wire) - 2;
            this.liInPut.TailText = this._InputRange.RangeText;
            this.liAccuracy.TailText = string.Format("{0}%", TextFormat.Format(this._accuracy, 3, true));
            // The enum value is used directly as the option index, mirroring
            // lbCjcType_OnOptionsSelectedChanged.
            this.liCjcType.SelectedIndex = (int) this._CjcType;
            this.liCjcValue.TailText = this._CjcFixed.ToString();
            // With no CJC sensor the row texts stay as they are, unless RepanelByTC fills them for
            // ExternalAdapter.
            if (this._CjcSensor != null)
            {
                this.liCjcSensor.TailText = this._CjcSensor.Name;
                this.liCjcSensor.TailAdditionalText = this._CjcSensor.Sn;
            }
            // In ExternalAdapter mode this may overwrite _CjcSensor, _wire and the Wires selection
            // made just above.
            this.RepanelByTC();
            // _tSensor is read without a null check, so both branches above must leave a sensor
            // set.
            this.liSensor.TailText = this._tSensor.Name;
            this.liSensor.TailAdditionalText = this._tSensor.Sn;
        }

        /// <summary>
        /// Shows and places the optional rows for the current sensor and CJC type. A
        /// non-thermocouple shows Wires at 375 and Accuracy at 450 on page one. A thermocouple
        /// shows CjcType at 375, and at 450 either CjcSensor or CjcValue, or Accuracy for
        /// Automatic. Wires and Accuracy move to the top of page two when page one has no room.
        /// </summary>
        private void RepanelByTC()
        {
            int rowsAbove = 0;
            // All three optional rows start hidden, so each case below turns on only the rows it
            // uses.
            this.liCjcValue.Visible = this.liCjcSensor.Visible = this.liWires.Visible = false;
            // NEW, and EDIT without results, re-enable Wires here, undoing the lock set by the
            // ExternalAdapter case. Otherwise the enabled state set in InitTabControl is kept.
            if ((base.CreationMode == CreationMode.NEW) || ((base.CreationMode == CreationMode.EDIT) && (base.RefTask.Instrument.ResultCount == 0)))
            {
                this.liWires.Enabled = true;
                this.liWires.TailImageVisible = true;
                this.liCjcSensor.ItemStyle = ListItemStyle.ImageVisible;
            }
            // Wires is put back on page one each time, because the external CJC cases move it to
            // page two.
            this.liWires.Parent = this._firstTabPage;
            if (this.isTC)
            {
                switch (this._CjcType)
                {
                    // External sensor: the CJC RTD row goes on page one, and Wires then Accuracy
                    // fill the top two rows of page two.
                    case VALBERA.Module.ChannelConfigs.CJCType.ExternalSensor:
                        this.liCjcSensor.Visible = true;
                        this.liAccuracy.Parent = this._secondTabPage;
                        this.liAccuracy.Location = new System.Drawing.Point(0, 0x4b);
                        this.liWires.Visible = true;
                        this.liWires.Parent = this._secondTabPage;
                        this.liWires.Location = new System.Drawing.Point(0, 0);
                        rowsAbove += 2;
                        break;

                    // Fixed: the value row goes on page one, Accuracy alone takes the top of page
                    // two, and Wires stays hidden.
                    case VALBERA.Module.ChannelConfigs.CJCType.Fixed:
                        this.liCjcValue.Visible = true;
                        this.liAccuracy.Parent = this._secondTabPage;
                        this.liAccuracy.Location = new System.Drawing.Point(0, 0);
                        rowsAbove++;
                        break;

                    // Automatic: no extra CJC row, so Accuracy takes the free 450 slot on page one
                    // and page two starts with Manufacturer.
                    case VALBERA.Module.ChannelConfigs.CJCType.Automatic:
                        this.liAccuracy.Parent = this._firstTabPage;
                        this.liAccuracy.Location = new System.Drawing.Point(0, 450);
                        break;

                    // External adapter: same layout as ExternalSensor, but the CJC sensor is
                    // forced to RTD.Pt100_385, shown in Normal style, and Wires is forced to three
                    // and locked. Because liCjcSensor_Tapped ends with RepanelByTC, a later sensor
                    // choice is overridden here again.
                    case VALBERA.Module.ChannelConfigs.CJCType.ExternalAdapter:
                        this.liCjcSensor.Visible = true;
                        this.liWires.Visible = true;
                        this.liWires.Parent = this._secondTabPage;
                        this.liWires.Location = new System.Drawing.Point(0, 0);
                        this.liCjcSensor.TailAdditionalText = RTD.Pt100_385.Sn;
                        this.liCjcSensor.TailText = RTD.Pt100_385.Name;
                        this.liCjcSensor.ItemStyle = ListItemStyle.Normal;
                        this._CjcSensor = RTD.Pt100_385;
                        this.liWires.SelectedIndex = ((int) VALBERA.Module.Common.Wires.Three) - 2;
                        this.liWires.Enabled = false;
                        this.liWires.TailImageVisible = false;
                        this._wire = VALBERA.Module.Common.Wires.Three;
                        this.liAccuracy.Parent = this._secondTabPage;
                        this.liAccuracy.Location = new System.Drawing.Point(0, 0x4b);
                        rowsAbove += 2;
                        break;
                }
            }
            else
            {
                // Non-thermocouple: Wires returns to 375 on page one, the slot CjcType would use,
                // since the external cases left it at (0, 0). Accuracy takes 450.
                this.liWires.Visible = true;
                this.liWires.Location = new System.Drawing.Point(0, 0x177);
                this.liAccuracy.Parent = this._firstTabPage;
                this.liAccuracy.Location = new System.Drawing.Point(0, 450);
            }
            // CjcType is shown only for thermocouples; otherwise Wires occupies its 375 slot.
            this.liCjcType.Visible = this.isTC;
            // rowsAbove counts the rows placed above Manufacturer on the second page (Wires and/or
            // Accuracy). Manufacturer, Owner, Location and Note move down 75 px per counted row.
            // ExternalSensor gives rowsAbove 2, putting Manufacturer at 150 and Note at 375. Fixed gives
            // rowsAbove 1, putting Manufacturer at 75. Automatic or a non-thermocouple gives rowsAbove 0,
            // putting Manufacturer at 0.
            this.lbManufacturer.Location = new System.Drawing.Point(0, rowsAbove * 0x4b);
            this.liOwner.Location = new System.Drawing.Point(0, 0x4b * (1 + rowsAbove));
            this.liLocation.Location = new System.Drawing.Point(0, 150 + (rowsAbove * 0x4b));
            this.liNote.Location = new System.Drawing.Point(0, 0xe1 + (rowsAbove * 0x4b));
        }
    }
}
