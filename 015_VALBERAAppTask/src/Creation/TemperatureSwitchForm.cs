/*
 * Provides the screen for creating, viewing or editing a temperature switch instrument. It lays
 * out two flip-tab pages of list rows. It keeps the values being edited in private fields, and the
 * rows only display them. The constructor must build the rows with InitialTabControl before
 * RefreshTaskInfo fills them. RefreshTaskInfo loads the fields either from the task's existing
 * TemperatureSwitch or from a shared static creation profile. The tap and option handlers open
 * dialogs, write the result back into the fields and refresh the row text. RepanelByTC re-arranges
 * rows whenever the thermocouple or cold-junction settings change. NewAndEdit turns the fields
 * into a TemperatureSwitch and either edits the stored instrument or adds a new one, saving the
 * choices as defaults for the next creation.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using VALBERA.Core;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Search;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.Fieldbus;
using VALBERA.Resources;
using VALBERA.UI.Base.SensorLibrary;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using System.Reflection;
using System.Drawing.Imaging;
using SelreFen.IO.Log;

namespace VALBERA.App.Task.Creation
{
    /// <summary>
    /// Working values live in the private fields below and reach the instrument only through
    /// NewAndEdit. Cancelling a dialog leaves the matching field unchanged.
    /// </summary>
    public class TemperatureSwitchForm : InstrumentInfoForm
    {
        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// At start the first page holds identity, range and sensor rows and the second page holds
        /// accuracy, setpoint, switch and contact rows. RepanelByTC moves the accuracy row and the
        /// wires row between pages.
        /// </summary>
        private Windows.Forms.ucFlipTabControl _tabControl = null;
        private Windows.Forms.ucFlipTabPage _firstTabPage = null;
        private Windows.Forms.ucFlipTabPage _secondTabPage = null;

        /// <summary>
        /// For plain text rows such as name, SN, owner, manufacturer, location, model and note, the
        /// TailText itself is the stored value: NewAndEdit reads these strings directly.
        /// </summary>
        private ucListItem liName = null;
        private ucListItem liSN = null;
        private ucListItem liOwner = null;
        private ucListItem lbManufacturer = null;
        private ucListItem liLocation = null;
        private ucListItem liModel = null;
        private ucListItem liNote = null;
        private ucListItem liInPut = null;
        private ucListItem liSensor = null;
        /// <summary>
        /// Option index and Wires value are converted as index + 2 one way and value − 2 the other,
        /// so index 0 pairs with Wires.Two.
        /// </summary>
        private ucListComboItem liWires = null;
        /// <summary>
        /// The selected index is cast straight to CJCType, so the option order must follow the enum
        /// order.
        /// </summary>
        private ucListComboItem liCjcType = null;
        private ucListItem liCjcValue = null;
        private ucListItem liCjcSensor = null;
        private ucListItem liAccuracy = null;
        private ucListItem lbSetPoint = null;
        private ucListComboItem lcSwitchType = null;
        private ucListItem lbDeadband = null;

        /// <summary>
        /// Its Decimals, Unit, LRV and URV drive the limits, rounding and formatting of the
        /// setpoint, deadband and fixed CJC value.
        /// </summary>
        private VALBERA.Module.Common.TRange _InputRange=null;
        private VALBERA.Module.Common.TRange _OutputRange=null;
        /// <summary>
        /// Read without null checks in RefreshTaskInfo and NewAndEdit, so it must hold a sensor
        /// once the form is shown.
        /// </summary>
        private TemperatureSensor _tSensor = null;
        /// <summary>
        /// May be null; NewAndEdit and the profile save write empty name and SN strings in that
        /// case.
        /// </summary>
        private TemperatureSensor _CjcSensor;
        /// <summary>
        /// True when the main sensor is a thermocouple. It decides whether the cold-junction rows
        /// appear at all.
        /// </summary>
        private bool isTC = false;
        private CJCType _CJCType= CJCType.Fixed;
        private Module.Common.Wires _wire = Wires.Four;
        /// <summary>
        /// Held in degrees Celsius, whatever the input range unit is. lbCjcValue_Tapped converts it
        /// for display and back again.
        /// </summary>
        private float _CjcFixed = 0;
        private SwitchSetActionType _actionType;
        private SwitchCategory _switchCategory;
        /// <summary>
        /// The setpoint and the deadband limits are held in the input range unit. lbInPut_Tapped
        /// converts them when that unit changes.
        /// </summary>
        private double _setPoint;
        private double _deadbandMin;
        private double _deadbandMax;
        /// <summary>
        /// Accuracy in percent, displayed with three decimals and written into the instrument's
        /// span error tolerance.
        /// </summary>
        private double _accuracy;              
        /// <summary>
        /// Static, so every instance of the form shares it. It supplies the defaults for a new
        /// switch and is overwritten after each successful creation.
        /// </summary>
        private static Task.CreationProfile.TemperatureSwitchCreationSettings TIProfile = CreationProfile.TemperatureSwitchCreationSettings.TIProfile;
        

        /// <summary>
        /// Runs once per process, before the first instance is built. A failed load is swallowed so
        /// the form still opens with whatever values the profile already holds.
        /// </summary>
        static TemperatureSwitchForm()
        {
            try
            {
                TIProfile.Load();
            }
            catch (Exception)
            {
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

        /// <summary>
        /// Fixes the form at 480 by 800 pixels with no border and DPI-based scaling. Layout is
        /// suspended while these properties are set.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 800);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "TemperatureIndicator";
            this.Text = "InstrumentInfoForm";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Steps run in a fixed order. The base class sets up the mode and the reference task, then
        /// the rows are created, then RefreshTaskInfo fills them. Calling RefreshTaskInfo earlier
        /// would dereference rows that do not exist yet.
        /// </summary>
        public TemperatureSwitchForm(string category,CreationMode mode, TTask refTask, Guid groupID)
            : base(category,mode, refTask, groupID)
        {
            InitializeComponent();
            // Records in the inherited field which form type shows this instrument while it is
            // running.
            this._runInfoFormType = typeof(RunningInfoForm.TemperatureSwitchRunInfoForm);
            // Layout stays suspended while about twenty rows are created, positioned and parented,
            // then resumes once without forcing an immediate layout pass.
            SuspendLayout();
            InitialTabControl();
            this.RefreshTaskInfo();
            ResumeLayout(false);
        }

        /// <summary>
        /// Creates every row in 75-pixel slots on the two pages and hooks up its handler. It then
        /// sets enabled state, item style and the visible buttons according to the creation mode.
        /// Many of the positions set here are only a starting point that RepanelByTC replaces.
        /// </summary>
        private void InitialTabControl()
        {

            _tabControl = new Windows.Forms.ucFlipTabControl();
            _tabControl.Location = new Point(0, 120);
            // The tab control starts 120 pixels down and is 180 pixels shorter than the normal
            // height, which leaves room for the header and the buttons.
            _tabControl.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, Windows.Forms.ucBaseControl.NormalHeight - 180);
            _tabControl.Parent = this;
            
            this._firstTabPage = new Windows.Forms.ucFlipTabPage();
            this._secondTabPage = new Windows.Forms.ucFlipTabPage();
            this._tabControl.Controls.Add(this._firstTabPage);
            this._tabControl.Controls.Add(this._secondTabPage);

            liName = new ucListItem();
            liName.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            liName.Location = new Point(0, 0);
            liName.Parent = this._firstTabPage;
            liName.HeadText = String.Format("{0}", StringsManager.GetString("Name"));
            liName.Tapped += new EventHandler(this.keypadEdit_Tapped);
            // The yellow asterisk marks a required field; NewAndEdit refuses to save when name or
            // SN is empty.
            liName.TailAdditionalText = "*";
            liName.TailAdditionalTextColor = Color.Yellow;

            liSN = new ucListItem();
            liSN.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            liSN.Location = new Point(0, 75);
            liSN.Parent = this._firstTabPage;
            liSN.HeadText = String.Format("{0}", StringsManager.GetString("SN"));
            liSN.Tapped += new EventHandler(this.keypadEdit_Tapped);
            liSN.TailAdditionalText = "*";
            liSN.TailAdditionalTextColor = Color.Yellow; 

            liModel = new ucListItem();
            liModel.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            liModel.Location = new Point(0, 150);
            liModel.Parent = this._firstTabPage;
            liModel.HeadText = StringsManager.GetString("Model");
            liModel.Tapped += new EventHandler(keypadEdit_Tapped);

            liInPut = new ucListItem();
            liInPut.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            liInPut.Location = new Point(0, 225);
            liInPut.Parent = this._firstTabPage;
            liInPut.HeadText = StringsManager.GetString("Model_Range");
            liInPut.Tapped += new EventHandler(this.lbInPut_Tapped);

            liSensor = new ucListItem();
            liSensor.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            liSensor.Location = new Point(0, 300);
            liSensor.Parent = this._firstTabPage;
            liSensor.HeadText = StringsManager.GetString("Sensor_Type");
            liSensor.Tapped += new EventHandler(this.liSensor_Tapped);

            liWires = new ucListComboItem();
            liWires.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            // This starting slot is overwritten by RepanelByTC, which either hides the row or
            // places it at 525 or directly under the sensor row.
            liWires.Location = new Point(0, 525);
            liWires.Parent = this._firstTabPage;
            liWires.HeadText = StringsManager.GetString("Sensor_Wires");
            liWires.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(liWires_OnOptionsSelectedChanged);
            liWires.LocalizeableOptionsTextKeywords = new string[]{
                "2",
                "3",
                "4"};

            liWires.OptionsTexts = new string[] { "2", "3", "4" };
            liWires.Alignment = Alignment.Right;
            liWires.HeadTextAlignment = Alignment.Left;

            liCjcType = new ucListComboItem();
            liCjcType.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            liCjcType.Location = new Point(0, 375);
            liCjcType.Parent = this._firstTabPage;
            liCjcType.HeadText = StringsManager.GetString("Sensor_CJCType");
            liCjcType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.lbCjcType_OnOptionsSelectedChanged);
            liCjcType.LocalizeableOptionsTextKeywords = new string[]{
                "Sensor_TCAuto",
                "Sensor_TCFixed",
                "Sensor_TCExt",
                "Sensor_TCAdapter"};

            // Four placeholder texts, one for each localizable keyword above; the visible text
            // comes from the keywords.
            liCjcType.OptionsTexts = new string[] { "", "", "", "" };
            liCjcType.Alignment = Alignment.Right;
            liCjcType.HeadTextAlignment = Alignment.Left;

            liCjcSensor = new ucListItem();
            liCjcSensor.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            // Shares y = 450 with the CJC value row. RepanelByTC never makes both visible: the
            // value row shows only for a fixed CJC, and the sensor row only for the adapter-module
            // and inner-RTD types.
            liCjcSensor.Location = new Point(0, 450);
            liCjcSensor.Parent = this._firstTabPage;
            liCjcSensor.HeadText = StringsManager.GetString("Sensor_Type");
            liCjcSensor.Tapped += new EventHandler(this.liCjcSensor_Tapped);

            liCjcValue = new ucListItem();
            liCjcValue.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            liCjcValue.Location = new Point(0, 450);
            liCjcValue.Parent = this._firstTabPage;
            liCjcValue.HeadText = StringsManager.GetString("Sensor_CJC_Fixed_Value");
            liCjcValue.Tapped += new EventHandler(this.lbCjcValue_Tapped);

            // The second-page rows start at 0, 75, 150 and so on. RepanelByTC later moves the
            // switch-type, deadband, manufacturer, owner, location and note rows by the number of
            // rows above them.
            liAccuracy = new ucListItem();
            liAccuracy.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            liAccuracy.Location = new Point(0, 0);
            liAccuracy.Parent = this._secondTabPage;
            liAccuracy.HeadText = StringsManager.GetString("Accuracy");
            liAccuracy.Tapped += new EventHandler(this.liAccuracy_Tapped);

            lbSetPoint = new ucListItem();
            lbSetPoint.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            lbSetPoint.Location = new Point(0, 75);
            lbSetPoint.Parent = this._secondTabPage;
            lbSetPoint.HeadText = StringsManager.GetString("Setpoint");
            lbSetPoint.Tapped += new EventHandler(this.lbSetPoint_Tapped);

            lcSwitchType = new ucListComboItem();
            lcSwitchType.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            lcSwitchType.Location = new Point(0, 150);
            lcSwitchType.Parent = this._secondTabPage;
            lcSwitchType.Alignment = Alignment.Right;
            lcSwitchType.HeadTextAlignment = Alignment.Left;
            lcSwitchType.OnOptionsSelectedChanged
                += new OnOptionsSelectedChangedHandler(lcSwitchType_OnOptionsSelectedChanged);
            lcSwitchType.LocalizableHeadTextKeyword = "SetActionType";
            lcSwitchType.LocalizeableOptionsTextKeywords = new string[]{
                "Open",
                "Closed"};

            // Two placeholders matching the Open and Closed keywords. The chosen index is cast to
            // SwitchSetActionType.
            lcSwitchType.OptionsTexts = new string[] { "", "" };

            lbDeadband = new ucListItem();
            lbDeadband.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            lbDeadband.Location = new Point(0, 225);
            lbDeadband.Parent = this._secondTabPage;
            lbDeadband.HeadText = StringsManager.GetString("Task_Deadband");
            lbDeadband.Tapped += new EventHandler(this.lbDeadband_Tapped);

            liOwner = new ucListItem();
            liOwner.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            liOwner.Location = new Point(0, 375);
            liOwner.Parent = this._secondTabPage;
            liOwner.HeadText = StringsManager.GetString("Owner");
            liOwner.Tapped += new EventHandler(this.keypadEdit_Tapped);

            lbManufacturer = new ucListItem();
            lbManufacturer.Location = new Point(0, 300);
            lbManufacturer.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
            lbManufacturer.Tapped += new EventHandler(this.keypadEdit_Tapped);
            lbManufacturer.Parent = this._secondTabPage;

            liLocation = new ucListItem();
            liLocation.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            liLocation.Location = new Point(0, 450);
            liLocation.Parent = this._secondTabPage;
            liLocation.HeadText = StringsManager.GetString("Location");
            liLocation.Tapped += new EventHandler(this.keypadEdit_Tapped);

            liNote = new ucListItem();
            liNote.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 75);
            liNote.Location = new Point(0, 525);
            liNote.Parent = this._secondTabPage;
            liNote.HeadText = StringsManager.GetString("Note");
            liNote.Tapped += new EventHandler(keypadEdit_Tapped);

            // Opens the form on the first page.
            _tabControl.SelectedIndex = 0;

            // View mode locks every row and shows them in the normal, non-clickable style. Only
            // the menu and execute buttons remain.
            if (this.CreationMode == CreationMode.VIEW)
            {
                this.liName.Enabled = this.liSN.Enabled = this.liOwner.Enabled =
                    this.lbManufacturer.Enabled = this.liLocation.Enabled = this.liModel.Enabled = this.liNote.Enabled = false;
                this.liWires.Enabled = this.liCjcType.Enabled= this.liCjcSensor.Enabled = this.liCjcValue.Enabled =
                this.liInPut.Enabled  = this.liSensor.Enabled = this.liAccuracy.Enabled = 
                this.lcSwitchType.Enabled = this.lbSetPoint.Enabled= this.lbDeadband.Enabled = false;
               
                btnSave.Visible = false;
                btnMenu.Visible = btnExecute.Visible = true;                
                this.liName.ItemStyle = 
                    this.liSN.ItemStyle=
                    this.liOwner.ItemStyle=
                    this.lbManufacturer.ItemStyle=
                    this.liLocation.ItemStyle= 
                    this.liModel.ItemStyle= this.liNote.ItemStyle = ListItemStyle.Normal;
                this.liSensor.ItemStyle = 
                    this.liCjcSensor.ItemStyle =
                    this.liCjcValue.ItemStyle =
                    this.liInPut.ItemStyle = 
                    this.liAccuracy.ItemStyle= 
                    this.lbSetPoint.ItemStyle = this.lbDeadband.ItemStyle= ListItemStyle.Normal;            

                this.liWires.TailImageVisible =
                    this.liCjcType.TailImageVisible = false;
            }
            else if (this.CreationMode == CreationMode.EDIT)
            {
                // Once the instrument has results, the measurement-related rows are locked so
                // existing results keep their configuration. The identity rows below stay
                // editable.
                if (RefTask.Instrument.ResultCount > 0)
                {
                    this.liWires.Enabled = this.liCjcType.Enabled = this.liCjcSensor.Enabled = this.liCjcValue.Enabled =
                   this.liInPut.Enabled = this.liSensor.Enabled = this.liAccuracy.Enabled =
                   this.lcSwitchType.Enabled = this.lbSetPoint.Enabled = this.lbDeadband.Enabled = false;
                    this.liSensor.ItemStyle = this.liCjcValue.ItemStyle =
                    this.liInPut.ItemStyle =
                    this.liAccuracy.ItemStyle =
                    this.lbSetPoint.ItemStyle = this.lbDeadband.ItemStyle = ListItemStyle.Normal;
                    this.liWires.TailImageVisible =
                   this.liCjcType.TailImageVisible = false;
                }
                else
                {
                    this.liSensor.ItemStyle = this.liCjcValue.ItemStyle =
                   this.liInPut.ItemStyle =
                   this.liAccuracy.ItemStyle =
                   this.lbSetPoint.ItemStyle = this.lbDeadband.ItemStyle = ListItemStyle.Clickable;

                    this.liWires.TailImageVisible =
                  this.liCjcType.TailImageVisible = true;
                }
                

                // In edit mode the identity rows are clickable whether or not results exist.
                this.liName.ItemStyle = 
                this.liSN.ItemStyle =
                this.liOwner.ItemStyle =
                this.lbManufacturer.ItemStyle =
                this.liLocation.ItemStyle =
                this.liModel.ItemStyle = this.liNote.ItemStyle = ListItemStyle.Clickable;
          
                // Edit mode shows only a full-width save button along the bottom 60 pixels.
                btnMenu.Visible = btnExecute.Visible = false;
                this.btnSave.Size = new Size(Windows.Forms.ucBaseControl.NormalWidth, 60);
                this.btnSave.Location = new System.Drawing.Point(0, Windows.Forms.ucBaseControl.NormalHeight - 60);
                this.btnSave.Visible = true;
            }
            else
            { 
                // Any other mode, such as creating a new instrument, offers both save and execute
                // but no menu.
                btnMenu.Visible = false;
                this.btnExecute.Visible = this.btnSave.Visible = true;
            }
        }
        private void liWires_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // For example, option index 1 ("3") becomes the Wires value 3.
            this._wire = (Wires)(this.liWires.SelectedIndex + 2);
        }
        
        private void lcSwitchType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 (Open) and 1 (Closed) are cast directly to the action type.
            this._actionType = (SwitchSetActionType)(this.lcSwitchType.SelectedIndex);
        }

        /// <summary>
        /// The numeric dialog is limited to LRV..URV of the input range. On OK the value is rounded
        /// to the range's decimals, so with 1 decimal 12.34 is stored as 12.3.
        /// </summary>
        private void lbSetPoint_Tapped(object sender, EventArgs e)
        {         
            using (VALBERA.UI.Components.NumericBox ibox = new VALBERA.UI.Components.NumericBox())
            {
                ibox.Value = this._setPoint;
                ibox.Decimals = this._InputRange.Decimals;
                ibox.LowLimit = this._InputRange.LRV;
                ibox.HighLimit = this._InputRange.URV;
                ibox.Title = StringsManager.GetString("Setpoint");

                ibox.RangeText = String.Format("({0}~{1}){2}",
                    TextConverter.Format(ibox.LowLimit, _InputRange.Decimals, false),
                    TextConverter.Format(ibox.HighLimit, _InputRange.Decimals, false)
                    , _InputRange.Unit.Name);

                if (ibox.ShowDialog() == DialogResult.OK)
                {
                    this._setPoint = Math.Round(ibox.Value, this._InputRange.Decimals);
                    this.lbSetPoint.TailText = String.Format("{0}{1}",
                           TextConverter.Format(_setPoint, _InputRange.Decimals, false), this._InputRange.UnitName);
                }
            }
        }

        /// <summary>
        /// Two sources fill the fields. An existing TemperatureSwitch on the task is used when
        /// there is one; otherwise the static profile is used. The shared tail then pushes every
        /// field into its row and calls RepanelByTC to lay out the thermocouple-dependent rows.
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            if (RefTask != null && RefTask.Instrument is TemperatureSwitch)
            {
                TemperatureSwitch tswitch = RefTask.Instrument as TemperatureSwitch;
                this._InputRange = new TRange(tswitch.InputRange);
                this._OutputRange = new TRange(tswitch.OutputRange);
                this._tSensor = tswitch.TSensor;

                liName.TailText = tswitch.Name;
                liSN.TailText = tswitch.SN;

                liOwner.TailText = tswitch.Owner;
                lbManufacturer.TailText = tswitch.Manufacturer;
                liLocation.TailText = tswitch.Location;
                liModel.TailText = tswitch.Model;
                liNote.TailText = tswitch.Note;
                this.isTC = tswitch.IsTC;
                // Accuracy comes from the first error segment. That segment's tolerance must be a
                // SpanErrorTolerance, because otherwise the as-cast yields null and reading
                // Accuracy throws.
                this._accuracy = (double)(tswitch.TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy;
                this._InputRange = tswitch.InputRange;
                this._wire = tswitch.Wire;
                this._CJCType = tswitch.CJCType;
                this._CjcFixed = tswitch.CjcFixedValue;
                this._CjcSensor = tswitch.CJCSensor;
                this._switchCategory = tswitch.SwitchCategory;
                this._actionType = tswitch.SetActionType;
                this._deadbandMin=tswitch.DeadbandMin;
                this._deadbandMax = tswitch.DeadbandMax; ;
                this._setPoint = (double)tswitch.SetPoint;
            }
            else
            {
                this._accuracy = TIProfile.Accuracy;
                // The range is built from the profile through the inherited GetInputRange, passing
                // Celsius.
                this._InputRange = this.GetInputRange(TIProfile,TemperatureUnit.C);
                this._tSensor = TIProfile.TSensor;
                this._wire = TIProfile.Wire;
                this._CJCType = TIProfile.CJCType;
                this._CjcSensor = TIProfile.CJCSensor;
                this._CjcFixed = TIProfile.CjcFixedValue;
                this.isTC = TIProfile.IsTC;

                // A new instrument's name is derived from the last saved profile name by the
                // inherited GenerateNameIncreasedByNumber.
                liName.TailText = GenerateNameIncreasedByNumber(TIProfile.Name);
                this._switchCategory = TIProfile.SwitchCateGory;
                this._actionType = TIProfile.SetActionType;
                this._deadbandMin = TIProfile.DeadbandMin;
                this._deadbandMax = TIProfile.DeadbandMax;                
                this._setPoint = TIProfile.SetPoint;
            }
        
            // Converts the wire enum back to an option index, for example Wires value 4 becomes
            // index 2.
            this.liWires.SelectedIndex = (int)(this._wire) - 2;
            this.liInPut.TailText = this._InputRange.RangeText;
            this.liAccuracy.TailText = String.Format("{0}%", TextFormat.Format(this._accuracy, 3, true));
            // Works because the option order matches the CJCType enum order.
            this.liCjcType.SelectedIndex = (int)(this._CJCType);
            this.liCjcValue.TailText = this._CjcFixed.ToString();
            // With no CJC sensor the row keeps its previous text.
            if (this._CjcSensor != null)
            {
                this.liCjcSensor.TailText = this._CjcSensor.Name;
                this.liCjcSensor.TailAdditionalText = this._CjcSensor.Sn;
            }
            // Must run after isTC and _CJCType are loaded above. For the inner-RTD type it also
            // overwrites _CjcSensor and _wire, so those loaded values are replaced.
            RepanelByTC();
            this.liSensor.TailText = this._tSensor.Name;
            this.liSensor.TailAdditionalText = this._tSensor.Sn;
            this.lbSetPoint.TailText = 
                String.Format("{0}{1}", TextConverter.Format(this._setPoint,this._InputRange.Decimals,false), this._InputRange.Unit.Name);
            // Index 0 selects Open and 1 selects Closed, as in the handler above.
            this.lcSwitchType.SelectedIndex = (int)this._actionType;
            this.lbDeadband.TailText =
                    String.Format("({0}~{1}){2}", 
                    TextConverter.Format(this._deadbandMin, _InputRange.Decimals, false),
                    TextConverter.Format(this._deadbandMax, _InputRange.Decimals, false),
                    this._InputRange.Unit.Name);
        }

        /// <summary>
        /// Lets the user pick a temperature sensor. Afterwards isTC is recomputed and the layout is
        /// rebuilt even when the dialog is cancelled.
        /// </summary>
        private void liSensor_Tapped(object sender, EventArgs e)
        {
            using (SensorMgrForm selectSensor =
                new SensorMgrForm(this._tSensor, SensorsGroup.Temperature, false, false))
            {
                if (selectSensor.ShowDialog() == DialogResult.OK)
                {
                    this._tSensor = selectSensor.Selected;
                    this.liSensor.TailText = this._tSensor.Name;
                    this.liSensor.TailAdditionalText = this._tSensor.Sn;
                }
            }

            // Only these three thermocouple kinds count as TC. Any other sensor, such as an RTD,
            // hides the cold-junction rows.
            this.isTC = this._tSensor is StandardTC || this._tSensor is TC || this._tSensor is CustomTC;
            RepanelByTC();

        }
       
        /// <summary>
        /// The cold-junction sensor choice is limited to the RTD group.
        /// </summary>
        private void liCjcSensor_Tapped(object sender, EventArgs e)
        {
            using (SensorMgrForm selectSensor =
                 new SensorMgrForm(this._CjcSensor, SensorsGroup.RTD, false, false))
            {
                if (selectSensor.ShowDialog() == DialogResult.OK)
                {
                    this._CjcSensor = selectSensor.Selected;
                    this.liCjcSensor.TailText = this._CjcSensor.Name;
                    this.liCjcSensor.TailAdditionalText = this._CjcSensor.Sn;
                }
            }
            // With the inner-RTD type, this call resets the sensor to Pt100_385 and so replaces
            // whatever was just picked.
            RepanelByTC();

        }

        /// <summary>
        /// Rebuilds the layout from isTC and _CJCType. It first hides the optional rows, restores
        /// the default footer and page sizes, and then applies one case. Here y counts the rows
        /// placed above the switch-type row on the second page: 2 when accuracy and setpoint are
        /// both there, 1 when only the setpoint is.
        /// </summary>
        private void RepanelByTC()
        {
            int y = 0;
            this.liCjcValue.Visible = false;
            this.liCjcSensor.Visible = false;
            this.liWires.Visible = false;
            // The default footer height is 35; cases that enlarge the pages to 600 shrink it to
            // 20.
            this._tabControl.FooterHeight = 35;
            // NEW mode, and EDIT without results, re-enable the wires row here, undoing a lock
            // left by an earlier InnerRtd choice. In the other modes nothing here enables it again.
            if (this.CreationMode == CreationMode.NEW || (this.CreationMode == CreationMode.EDIT && RefTask.Instrument.ResultCount == 0))
            {
                this.liWires.Enabled = true;
                this.liWires.TailImageVisible = true;
                this.liCjcSensor.ItemStyle = ListItemStyle.Clickable;
            }
           
            // The wires row is put back on the first page every time, because the cases below only
            // change its position.
            this.liWires.Parent = this._firstTabPage;
            // Both pages return to 525 pixels before any case enlarges them, so earlier calls
            // leave no size behind.
            this._secondTabPage.Size = new Size(ucBaseControl.NormalWidth, 525);
            this._firstTabPage.Size = new Size(ucBaseControl.NormalWidth, 525);
         
            if (this.isTC)
            {
                // Thermocouple layouts start with accuracy on the second page. Only the Outer case
                // moves it back.
                this.liAccuracy.Parent = this._secondTabPage;
                switch (this._CJCType)
                {
                    // Adapter module: the CJC sensor row is shown at 450 and the wires row at 525,
                    // both pages grow to 600, and accuracy and setpoint fill the first two slots
                    // of page two.
                    case CJCType.AdapterModule:
                        this._tabControl.FooterHeight = 20;
                        this._secondTabPage.Size = new Size(ucBaseControl.NormalWidth, 600);
                        this._firstTabPage.Size = new Size(ucBaseControl.NormalWidth, 600);
                        this.liCjcSensor.Visible = true;
                        this.liAccuracy.Location = new Point(0, 0);
                        this.lbSetPoint.Location = new Point(0, 75);
                        this.liWires.Visible = true;
                        this.liWires.Location = new Point(0, 525);
                        y += 2;
                        break;
                    // Fixed CJC: only the fixed-value row is shown, at 450, and the wires row
                    // stays hidden. Only the second page is enlarged.
                    case CJCType.Fixed:
                        this._tabControl.FooterHeight = 20;
                        this._secondTabPage.Size = new Size(ucBaseControl.NormalWidth, 600);
                        this.liCjcValue.Visible = true;
                        this.liAccuracy.Location = new Point(0, 0);
                        this.lbSetPoint.Location = new Point(0, 75);
                        y += 2;
                        break;
                    // Outer CJC: neither cold-junction row is shown, so accuracy takes the free
                    // 450 slot on page one and the setpoint moves to the top of page two, giving y
                    // = 1.
                    case CJCType.Outer:
                        this.liAccuracy.Parent = this._firstTabPage;
                        this.liAccuracy.Location = new Point(0, 450);
                        this.lbSetPoint.Location = new Point(0, 0);
                        y++;
                        break;
                    // Inner RTD: the cold-junction sensor is forced to Pt100_385 and the wiring to
                    // two wires on every call. Both the wires row and the sensor row are shown but
                    // can no longer be changed.
                    case CJCType.InnerRtd:
                        this._tabControl.FooterHeight = 20;
                        this._secondTabPage.Size = new Size(ucBaseControl.NormalWidth, 600);
                        this._firstTabPage.Size = new Size(ucBaseControl.NormalWidth, 600);
                        this.liCjcSensor.Visible = true;
                        this.liWires.Visible = true;
                        this.liWires.Location = new Point(0, 525);
                        this.liCjcSensor.TailAdditionalText = RTD.Pt100_385.Sn;
                        this.liCjcSensor.TailText = RTD.Pt100_385.Name;
                        this.liCjcSensor.ItemStyle = ListItemStyle.Normal;
                        this._CjcSensor = RTD.Pt100_385;
                        this.liWires.SelectedIndex = 0;
                        this.liWires.Enabled = false;
                        this.liWires.TailImageVisible = false;
                        this._wire = Wires.Two;
                        this.liAccuracy.Location = new Point(0, 0);
                        this.lbSetPoint.Location = new Point(0, 75);
                        y += 2;
                        break;
                }
            }
            else
            {
                // Non-thermocouple layout: wires sit directly under the sensor row (300 + 75 =
                // 375), accuracy moves to 450 on page one, and only the setpoint stays on page
                // two.
                this.liWires.Visible = true;
                this.liWires.Top = liSensor.Bottom;
                this.liCjcValue.Visible = false;
                this.liAccuracy.Parent = this._firstTabPage;
                this.liAccuracy.Location = new Point(0, 450);
                this.lbSetPoint.Location = new Point(0, 0);
                y = 1;
            }

            // The CJC type row only matters for thermocouples.
            this.liCjcType.Visible = this.isTC;
            
            // With y = 2 the rows land at 150, 225, 300, 375, 450 and 525. With y = 1 each moves
            // up one slot, to 75 through 450.
            this.lcSwitchType.Location = new Point(0, y * 75);
            this.lbDeadband.Location = new Point(0, 75 + y * 75);

            this.lbManufacturer.Location = new Point(0, 150 + y * 75);
            this.liOwner.Location = new Point(0, 225 + y * 75);
            this.liLocation.Location = new Point(0, 300 + y * 75);            
            this.liNote.Location = new Point(0, 375 + y * 75);
            
        }
        /// <summary>
        /// Offers the accuracy choices from PressureDialGauge.AccuracyArray. The tail text is
        /// rewritten on cancel too, which simply shows the unchanged value again.
        /// </summary>
        private void liAccuracy_Tapped(object sender, EventArgs e)
        {
            using (AccuracyEditForm acbox =
                new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%", VALBERA.Documenting.Instruments.PressureDialGauge.AccuracyArray))
            {
                if (acbox.ShowDialog() == DialogResult.OK)
                {
                    this._accuracy = acbox.Accuracy;
                }
                this.liAccuracy.TailText = String.Format("{0}%", TextFormat.Format(this._accuracy, 3, true));
            
            }
        }
        /// <summary>
        /// After a range edit, keeps the setpoint and deadband consistent with the new range. It
        /// converts them when the unit changed, clamps the setpoint into the range and resets an
        /// out-of-range deadband maximum.
        /// </summary>
        void lbInPut_Tapped(object sender, EventArgs e)
        {
            SelreFen.Application.Core.Unit originUnit = this._InputRange.Unit;
            VALBERA.Module.Common.TRange trange = EditRange(liInPut.HeadText, this._InputRange);
            if (trange != null)
            {
                // The new range reuses the dialog's Digits for both digit arguments and passes an
                // empty name.
                this._InputRange = new TRange("", trange.Digits, trange.LRV, trange.URV, trange.Unit, null, trange.Digits);
                this.liInPut.TailText = this._InputRange.RangeText;
            }

            // If the dialog was cancelled the range is unchanged, the unit Ids match and nothing
            // is converted.
            if (originUnit.Id != this._InputRange.Unit.Id)
            {
                this._setPoint = Math.Round(SelreFen.Application.Core.Unit.Convert(this._setPoint, originUnit, this._InputRange.Unit), this._InputRange.Digits);
                this._deadbandMax = Math.Round(SelreFen.Application.Core.Unit.Convert(this._deadbandMax, originUnit, this._InputRange.Unit), this._InputRange.Decimals);
                this.lbSetPoint.TailText =
                    String.Format("{0}{1}", TextConverter.Format(this._setPoint, this._InputRange.Decimals, false), this._InputRange.UnitName);
                this.lbDeadband.TailText =
                    String.Format("({0}~{1}){2}",
                    TextConverter.Format(this._deadbandMin, this._InputRange.Decimals, false),
                    TextConverter.Format(this._deadbandMax, this._InputRange.Decimals, false),
                    this._InputRange.Unit.Name);
            }

            // Min and Max let a reversed range (LRV above URV) clamp correctly.
            double lower = Math.Min(this._InputRange.LRV, this._InputRange.URV);
            double upper = Math.Max(this._InputRange.LRV, this._InputRange.URV);
            if (this._setPoint > upper || this._setPoint < lower)
            {
                // For a 0~100 range, a setpoint of 150 becomes 100 and −10 becomes 0.
                this._setPoint =this._setPoint > upper?upper:this._setPoint;
                this._setPoint = this._setPoint < lower ? lower : this._setPoint;
                this.lbSetPoint.TailText =
                    String.Format("{0}{1}", TextConverter.Format(this._setPoint, this._InputRange.Decimals, false), this._InputRange.UnitName);
            }

            if (this._deadbandMax > upper || this._deadbandMax < this._deadbandMin)
            {
                // The maximum falls back to the full span. For a −50~150 range it becomes 200.
                this._deadbandMax = Math.Abs(this._InputRange.URV - this._InputRange.LRV);
                this.lbDeadband.TailText =
                    String.Format("({0}~{1}){2}",
                    TextConverter.Format(this._deadbandMin, this._InputRange.Decimals, false),
                    TextConverter.Format(this._deadbandMax, this._InputRange.Decimals, false),
                    this._InputRange.Unit.Name);
            }
        }
        /// <summary>
        /// Stores the new cold-junction type and re-lays out the rows, since each type shows a
        /// different set of rows.
        /// </summary>
        private void lbCjcType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            this._CJCType = (CJCType)liCjcType.SelectedIndex;
            RepanelByTC();
        }
        /// <summary>
        /// Edits the fixed cold-junction temperature in the input range's unit while keeping it
        /// stored in Celsius. The limits of −80 and 300 °C are converted too; in Fahrenheit they
        /// become −112 and 572.
        /// </summary>
        private void lbCjcValue_Tapped(object sender, EventArgs e)
        {
            using (VALBERA.UI.Components.NumericBox ibox = new VALBERA.UI.Components.NumericBox())
            {
                ibox.Value = Unit.Convert(this._CjcFixed, TemperatureUnit.C, this._InputRange.Unit);
                ibox.Decimals = this._InputRange.Decimals;
                ibox.LowLimit = Unit.Convert(-80.0f, TemperatureUnit.C, this._InputRange.Unit);
                ibox.HighLimit = Unit.Convert(300.0f, TemperatureUnit.C, this._InputRange.Unit);
                ibox.Title = StringsManager.GetString("Setpoint");
                ibox.RangeText = String.Format("({0}~{1}){2}",
                    TextConverter.Format(ibox.LowLimit, this._InputRange.Decimals, false),
                    TextConverter.Format(ibox.HighLimit, this._InputRange.Decimals, false)
                    , this._InputRange.Unit.ToString());

                if (ibox.ShowDialog() == DialogResult.OK)
                {

                    // The entry is rounded in the display unit first and then converted to Celsius
                    // and narrowed to float.
                    this._CjcFixed = Convert.ToSingle(
                        Unit.Convert(
                        Math.Round(ibox.Value, this._InputRange.Decimals), this._InputRange.Unit, TemperatureUnit.C));


                    this.liCjcValue.TailText = String.Format("{0}{1}"
                        , TextConverter.Format(ibox.Value, this._InputRange.Decimals, false), this._InputRange.Unit);
                }
            }
        }
        /// <summary>
        /// The deadband must lie between 0 and the span URV − LRV. A 0~200 range therefore allows a
        /// deadband of up to 200.
        /// </summary>
        private void lbDeadband_Tapped(object sender, EventArgs e)
        {
            double lower = 0;
            double upper = this._InputRange.URV - this._InputRange.LRV;
            string RangeText = String.Format("({0}~{1}){2}",
                         TextConverter.Format(lower, _InputRange.Decimals, false),
                        TextConverter.Format(upper, _InputRange.Decimals, false)
                       , _InputRange.Unit.Name);
            string title = VALBERA.Resources.StringsManager.GetString("Task_Deadband");
            using (NumericRangeBox rangebox = new NumericRangeBox(title, this._deadbandMin, this._deadbandMax, lower, upper, this._InputRange.Decimals, this._InputRange.Unit))
            {

                rangebox.RangeText = RangeText;
                if (rangebox.ShowDialog() == DialogResult.OK)
                {
                    // Both ends are rounded to the range's decimals before being stored.
                    this._deadbandMax = Math.Round(rangebox.Upper,this._InputRange.Decimals);
                    this._deadbandMin = Math.Round(rangebox.Lower, this._InputRange.Decimals);
                }
                // Refreshed whether or not the dialog was accepted.
                this.lbDeadband.TailText =
                    String.Format("({0}~{1}){2}",
                    TextConverter.Format(this._deadbandMin, _InputRange.Decimals, false),
                    TextConverter.Format(this._deadbandMax, _InputRange.Decimals, false),
                    this._InputRange.Unit.Name);
            }
        }
       
        /// <summary>
        /// Returns false only when name or SN is empty. Otherwise it builds a TemperatureSwitch
        /// from the current fields, then either applies it to the existing instrument or adds it as
        /// a new one, and returns true.
        /// </summary>
        protected override bool NewAndEdit()
        {
            if (String.IsNullOrEmpty(liName.TailText) || String.IsNullOrEmpty(liSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameSNCannotBeEmpty")
                    , StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // The search key is built from the free-text identity fields.
            TaskFuzzySearchKey fuzzyKey = 
                new TaskFuzzySearchKey(liName.TailText, liSN.TailText, liOwner.TailText, liLocation.TailText, liNote.TailText, lbManufacturer.TailText);

            // The error model is a single segment spanning LRV..URV of the input range, with a
            // span tolerance equal to the accuracy at 3 decimals. The fixed CJC value is rounded
            // to the range's decimals here.
            TemperatureSwitch temperatureSwitch =
                new TemperatureSwitch(
                    liName.TailText, liSN.TailText, liNote.TailText, lbManufacturer.TailText, liOwner.TailText, liLocation.TailText, liModel.TailText, CreationFlag.None,
                    this._InputRange,
                    new TError(ErrorCalType.FSOA, new SegmentError(ErrorType.SpecialPoint, new SegmentInfo((TValue)this._InputRange.LRV, (TValue)this._InputRange.URV, this._InputRange.Unit), new SpanErrorTolerance(new TValue(this._accuracy, 3)))), null, this._groupID, 0, fuzzyKey,
                    isTC, this._tSensor.Name, this._tSensor.Sn, false, this._CJCType, this._CjcSensor != null ? this._CjcSensor.Name : "", this._CjcSensor != null ? this._CjcSensor.Sn : "", (float)Math.Round(this._CjcFixed, this._InputRange.Decimals), this._wire,
                    (TValue)this._setPoint, this._actionType, this._switchCategory, this._deadbandMin, this._deadbandMax, 100);

            // Edit mode copies the new values into the stored instrument through Edit and then
            // writes it to the instrument table. No new TTask is created.
            if (this.CreationMode == CreationMode.EDIT)
            {
                if (this.RefTask.Instrument != null) this.RefTask.Instrument.Edit(temperatureSwitch);
                InstrumentTableManager.Update(this.RefTask.Instrument);
            }
            else
            {
                // New mode stores the instrument, wraps it in a new reference task, and records
                // the choices in the shared profile as defaults for the next new form.
                InstrumentTableManager.Add(temperatureSwitch);

                this.RefTask = new TTask(temperatureSwitch);


                TIProfile.Name = this.liName.TailText;
                TIProfile.InputLRV = this._InputRange.LRV;
                TIProfile.InputURV = this._InputRange.URV;
                TIProfile.InputDigits = this._InputRange.Digits;
                TIProfile.InputUnitId = this._InputRange.Unit.Id;
                TIProfile.IsTC = this.isTC;
                TIProfile.TSensorName = this._tSensor.Name;
                TIProfile.TSensorSN = this._tSensor.Sn;
                // Always written as false here.
                TIProfile.InnerCJCEnable = false;
                TIProfile.CJCType = this._CJCType;
                TIProfile.CjcFixedValue = this._CjcFixed;
                TIProfile.Accuracy = this._accuracy;

                TIProfile.DeadbandMax = this._deadbandMax;
                TIProfile.DeadbandMin = this._deadbandMin;
                TIProfile.SetActionType = this._actionType;
                TIProfile.SwitchCateGory = this._switchCategory;
                TIProfile.SetPoint = this._setPoint;

                // Without a CJC sensor the profile is saved with empty name and SN strings.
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
                // Save is not wrapped in a try block here, so a failure propagates out of
                // NewAndEdit after the instrument has already been added.
                TIProfile.Save();
            }
            return true;
        } 
    }
}
