/*
 * Creates, edits or shows a pressure sensor instrument record in a two-page touch form. The
 * constructor lays out the list items, then RefreshTaskInfo fills the form's working fields: from
 * the task's existing PressureSensor, or from the shared creation settings when there is none. Tap
 * and selection handlers open edit dialogs and update the private range, pressure type, transfer
 * function and accuracy fields, each with its row's text. NewAndEdit checks name and serial
 * number, builds a PressureSensor from those fields, and updates or adds it in
 * InstrumentTableManager. On creation it also writes the values back into the shared settings and
 * saves them.
 */
using System;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SelreFen.IO.Log;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using SelreFen.Conversion;
using SelreFen.Formulae;
using SelreFen.OS;

using VALBERA.Documenting;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Instruments.Pressure;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Search;
using VALBERA.Resources;

using VALBERA.Module;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;

using VALBERA.Windows;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components.PopupForms;

using VALBERA.App.Task.RunningInfoForm;
using VALBERA.App.Task.TestForm;
using VALBERA.App.Task.TestForm.Components;
using VALBERA.App.Task.CreationProfile;

namespace VALBERA.App.Task.Creation
{
    public class PressureSensorForm : InstrumentInfoForm
    {
        #region member fields
        /// <summary>
        /// Static, so every instance of this form reads and writes the same settings object. A
        /// creation saved here becomes the default for the next new sensor.
        /// </summary>
        private static PressureSensorCreationSettings pressureSensorSettings =
            PressureSensorCreationSettings.PressureSensorSettings;
        /// <summary>
        /// Output range currently chosen for the sensor; NewAndEdit uses it as the output side of
        /// the transfer function.
        /// </summary>
        private TRange _range;
        /// <summary>
        /// The last custom mA and V output ranges. They are handed to TransmitterOutputForm so that
        /// switching the output unit can offer the earlier custom values again.
        /// </summary>
        private TRange _RangemA;
        private TRange _RangeV;
        /// <summary>
        /// Set by casting the combo's SelectedIndex, so the enum's numeric values must follow the
        /// option order Standard, Square_Root.
        /// </summary>
        private XferFunType xferFunType;
        /// <summary>
        /// Accuracy as a percentage. It becomes the span tolerance of the single error segment
        /// built in NewAndEdit.
        /// </summary>
        private double _accuracy;
        #endregion

        #region controls

        IContainer components = null;
        ucFlipTabControl _tabControl = null;
        ucFlipTabPage _firstTabPage = null;
        ucFlipTabPage _secondTabPage = null;
        ucListItem lbName = null;
        ucListItem lbSN = null;
        ucListItem lbOwner = null;
        ucListItem lbManufacturer = null;
        ucListItem lbLocation = null;
        ucListItem lbModel = null;
        ucListItem lbNote = null;
        ucListItem lbInPut = null;
        ucListItem lbOutPut = null;
        ucListComboItem lcPType = null;
        ucListComboItem lcXferFunTypes = null;
        ucListItem lbAccuracy = null;
        /// <summary>
        /// Built in RefreshTaskInfo; the pressure type and input handlers read it, so it must exist
        /// before they fire.
        /// </summary>
        TPressureRange inPutRange = null;

        #endregion

        /// <summary>
        /// Cast to and from lcPType.SelectedIndex, which ties the enum values to the option order
        /// Gauge, Absolute, Differential.
        /// </summary>
        private PressureType _pressureType = PressureType.Gauge;
        int _resultsCount = 0;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "PressureSensorForm";
            this.AutoScroll = true;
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
        /// The order matters: InitialTabControl must create the list items before RefreshTaskInfo
        /// writes their tail texts. Layout is suspended around both calls so the many size and
        /// location changes are applied together.
        /// </summary>
        public PressureSensorForm(string category, CreationMode mode, TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {

            InitializeComponent();

            // Stores PressureSensorRunInfoForm as the run-info form type in the inherited field.
            _runInfoFormType = typeof(PressureSensorRunInfoForm);

            this.SuspendLayout();

            InitialTabControl();

            RefreshTaskInfo();

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds two flip pages of 480 by 75 rows, stacked at multiples of 75 pixels. The first
        /// page holds identity, pressure type, input, output and accuracy. The second holds the
        /// transfer function and the descriptive fields. The rows are then enabled or disabled and
        /// the buttons shown or hidden according to CreationMode.
        /// </summary>
        private void InitialTabControl()
        {
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new System.Drawing.Point(0, 120);
            _tabControl.Size = new System.Drawing.Size(480, 620);
            _tabControl.Parent = this;
            _firstTabPage = new ucFlipTabPage();
            _secondTabPage = new ucFlipTabPage();
            _tabControl.Controls.Add(_firstTabPage);
            _tabControl.Controls.Add(_secondTabPage);

            //tabpage1
            lbName = new ucListItem();
            lbName.Size = new System.Drawing.Size(480, 75);
            lbName.Location = new System.Drawing.Point(0, 0);
            lbName.Parent = _firstTabPage;
            lbName.HeadText = string.Format("{0}",
                StringsManager.GetString("Name"));
            // The yellow asterisk marks Name and SN, the two fields NewAndEdit refuses to save
            // empty.
            lbName.TailAdditionalText = "*";
            lbName.TailAdditionalTextColor = Color.Yellow;
            lbName.Tapped += new EventHandler(keypadEdit_Tapped);

            lbSN = new ucListItem();
            lbSN.Size = new System.Drawing.Size(480, 75);
            lbSN.Location = new System.Drawing.Point(0, 75);
            lbSN.Parent = _firstTabPage;
            lbSN.HeadText = string.Format("{0}", StringsManager.GetString("SN"));
            lbSN.TailAdditionalText = "*";
            lbSN.TailAdditionalTextColor = Color.Yellow;
            lbSN.Tapped += new EventHandler(keypadEdit_Tapped);

            lbModel = new ucListItem();
            lbModel.Size = new System.Drawing.Size(480, 75);
            lbModel.Location = new System.Drawing.Point(0, 150);
            lbModel.Parent = _firstTabPage;
            lbModel.HeadText = StringsManager.GetString("Model");
            lbModel.Tapped += new EventHandler(keypadEdit_Tapped);

            lcPType = new ucListComboItem();
            lcPType.Size = new System.Drawing.Size(480, 75);
            lcPType.Location = new System.Drawing.Point(0, 225);
            lcPType.Alignment = Alignment.CenterCenter;
            lcPType.HeadTextAlignment = Alignment.CenterLeft;
            lcPType.Parent = _firstTabPage;
            lcPType.LocalizableHeadTextKeyword = "Settings_PressureType";
            // Keyword order must match the PressureType enum, because both handlers and
            // RefreshTaskInfo convert between the enum and SelectedIndex by a plain cast.
            lcPType.LocalizeableOptionsTextKeywords = new string[] 
			{ 
				"PressureType_Gauge",
				"PressureType_Absolute",
                "PressureType_Differential"
			};
            // One empty entry per option keyword, keeping the two arrays the same length.
            lcPType.OptionsTexts = new string[] {"", "", ""};
            lcPType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcPType_OnOptionsSelectedChanged);

            lbInPut = new ucListItem();
            lbInPut.Size = new System.Drawing.Size(480, 75);
            lbInPut.Location = new System.Drawing.Point(0, 300);
            lbInPut.Parent = _firstTabPage;
            lbInPut.HeadText = StringsManager.GetString("Task_Input");
            lbInPut.Tapped += new EventHandler(lbInPut_Tapped);

            lbOutPut = new ucListItem();
            lbOutPut.Size = new System.Drawing.Size(480, 75);
            lbOutPut.Location = new System.Drawing.Point(0, 375);
            lbOutPut.Parent = _firstTabPage;
            lbOutPut.HeadText = StringsManager.GetString("Task_Output");
            lbOutPut.Tapped += new EventHandler(lbOutPut_Tapped);

            lbAccuracy = new ucListItem();
            lbAccuracy.Size = new System.Drawing.Size(480, 75);
            lbAccuracy.Location = new System.Drawing.Point(0, 450);
            lbAccuracy.Parent = _firstTabPage;
            lbAccuracy.HeadText = StringsManager.GetString("Accuracy");
            lbAccuracy.Tapped += new EventHandler(lbAccuracy_Tapped);

            //tabpage2
            lcXferFunTypes = new ucListComboItem();
            lcXferFunTypes.Size = new System.Drawing.Size(480, 75);
            lcXferFunTypes.Location = new System.Drawing.Point(0, 0);
            lcXferFunTypes.Alignment = Alignment.CenterCenter;
            lcXferFunTypes.HeadTextAlignment = Alignment.CenterLeft;
            lcXferFunTypes.Parent = _secondTabPage;
            lcXferFunTypes.LocalizableHeadTextKeyword = "Task_TransferFunction";
            // The option keywords come from the enum descriptions in enum order, which the cast in
            // lcXferFunTypes_OnOptionsSelectedChanged depends on.
            lcXferFunTypes.LocalizeableOptionsTextKeywords = new string[] 
			{ 
				XferFunType.Standard.GetEnumDescription(),
				XferFunType.Square_Root.GetEnumDescription(),
			};
            lcXferFunTypes.OptionsTexts = new string[] { "", "" };
            lcXferFunTypes.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcXferFunTypes_OnOptionsSelectedChanged);

            lbOwner = new ucListItem();
            lbOwner.Size = new System.Drawing.Size(480, 75);
            // Positions on the second page run transfer function 0, manufacturer 75, owner 150,
            // location 225 and note 300, whatever the construction order.
            lbOwner.Location = new System.Drawing.Point(0, 150);
            lbOwner.Parent = _secondTabPage;
            lbOwner.HeadText = StringsManager.GetString("Owner");
            lbOwner.Tapped += new EventHandler(keypadEdit_Tapped);

            lbManufacturer = new ucListItem();
            lbManufacturer.Location = new System.Drawing.Point(0, 75);
            lbManufacturer.Size = new System.Drawing.Size(480, 75);
            lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
            lbManufacturer.Tapped += new EventHandler(keypadEdit_Tapped);
            lbManufacturer.Parent = _secondTabPage;

            lbLocation = new ucListItem();
            lbLocation.Size = new System.Drawing.Size(480, 75);
            lbLocation.Location = new System.Drawing.Point(0, 225);
            lbLocation.Parent = _secondTabPage;
            lbLocation.HeadText = StringsManager.GetString("Location");
            lbLocation.Tapped += new EventHandler(keypadEdit_Tapped);

            lbNote = new ucListItem();
            lbNote.Size = new System.Drawing.Size(480, 75);
            lbNote.Location = new System.Drawing.Point(0, 300);
            lbNote.Parent = _secondTabPage;
            lbNote.HeadText = StringsManager.GetString("Note");
            lbNote.Tapped += new EventHandler(keypadEdit_Tapped);

            _tabControl.SelectedIndex = 0;

            // View mode disables every row, shows them in form style, and shows only the menu and
            // execute buttons.
            if (this.CreationMode == CreationMode.VIEW)
            {
                lbName.Enabled = lbSN.Enabled = lbOwner.Enabled = lbManufacturer.Enabled
                    = lbLocation.Enabled = lbModel.Enabled = lbNote.Enabled = false;

                lbAccuracy.Enabled = lbInPut.Enabled = lbOutPut.Enabled = lcXferFunTypes.Enabled = lcPType.Enabled = false;

                btnSave.Visible = false;
                btnMenu.Visible = btnExecute.Visible = true;

                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle
                    = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = ListItemStyle.Form;
                lbInPut.ItemStyle = lbOutPut.ItemStyle = lbAccuracy.ItemStyle = ListItemStyle.Form;
                lcXferFunTypes.TailImageVisible = false;
            }
            else if (this.CreationMode == CreationMode.EDIT)
            {
                // Once the instrument has results, the rows that define the measurement are
                // locked: input, output, accuracy, transfer function and pressure type. The
                // descriptive fields below stay editable.
                if (RefTask.Instrument.ResultCount > 0)
                {
                    lbAccuracy.Enabled = lbInPut.Enabled = lbOutPut.Enabled = lcXferFunTypes.Enabled = lcPType.Enabled = false;
                    lbOutPut.ItemStyle = lbAccuracy.ItemStyle = ListItemStyle.Form;
                    lbInPut.ItemStyle = ListItemStyle.Form;
                    lcXferFunTypes.TailImageVisible = false;
                }
                else
                {
                    lbInPut.ItemStyle = ListItemStyle.StandardEdit;
                    lbOutPut.ItemStyle = lbAccuracy.ItemStyle = ListItemStyle.StandardEdit;
                    lcXferFunTypes.TailImageVisible = true;
                }

                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle
                    = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = ListItemStyle.StandardEdit;

                btnExecute.Visible = btnMenu.Visible = false;

                // In edit mode the save button is the only button, spanning the full width under
                // the tab control, which ends at y 740.
                btnSave.Size = new Size(480, 60);
                btnSave.Location = new System.Drawing.Point(0, 740);
                btnSave.Visible = true;
            }
            else
            {
                // Creation mode: everything stays editable and both execute and save are offered.
                btnMenu.Visible = false;
                btnExecute.Visible = btnSave.Visible = true;
            }
        }

        private void lcPType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Passes the current input range and its current unit together with the newly selected
            // type, so only the pressure type changes. The row text and _pressureType follow it.
            TPressureRange.SetPUnitAndPType(inPutRange,
               (PressureUnit)inPutRange.Unit, (PressureType)lcPType.SelectedIndex, inPutRange);
            lbInPut.TailText = inPutRange.RangeText;
            _pressureType = (PressureType)lcPType.SelectedIndex;
        }

        void lbAccuracy_Tapped(object sender, EventArgs e)
        {
            // The dialog is offered the percentages in PressureTransmitter.AccuracyArray, with "%"
            // as the unit.
            using (AccuracyEditForm form = new AccuracyEditForm(
                StringsManager.GetString("Accuracy"), "%", PressureTransmitter.AccuracyArray))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    _accuracy = form.Accuracy;
                }
                // Runs after OK and after cancel alike, so the row always shows the value held in
                // _accuracy, formatted with 3 as the precision argument.
                lbAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3));
            }
        }

        private void lcXferFunTypes_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            xferFunType = (XferFunType)lcXferFunTypes.SelectedIndex;
        }

        private void lbInPut_Tapped(object sender, EventArgs e)
        {
            // EditRange returns null when nothing is accepted, and then the input range is left
            // unchanged.
            TRange range = EditRange(lbInPut.HeadText, this.inPutRange);
            if (range != null)
            {
                // The returned range is rebuilt as a TPressureRange with the current
                // _pressureType, keeping its limits, unit and digits, so the pressure type is not
                // lost.
                inPutRange = new TPressureRange(string.Empty,
                    range.LRV, range.URV, (PressureUnit)range.Unit, _pressureType, range.Digits);
                lbInPut.TailText = inPutRange.RangeText;
            }
        }

        void lbOutPut_Tapped(object sender, EventArgs e)
        {
            // Receives the active output range plus the remembered custom mA and V ranges; false
            // is passed as the last argument.
            using (TransmitterOutputForm form = new TransmitterOutputForm(StringsManager.GetString("Task_Output"),
                _range, _RangemA, _RangeV, false))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // A custom mA result is remembered in _RangemA, and a custom V or mV result in
                    // _RangeV. The accepted output always becomes _range, custom or not.
                    if (form.IsRangeCustom && form.Output.Unit == ElectricUnit.mA) _RangemA = form.Output;
                    if (form.IsRangeCustom && (form.Output.Unit == ElectricUnit.V || form.Output.Unit == ElectricUnit.mV)) _RangeV = form.Output;
                    _range = form.Output;
                    lbOutPut.TailText = _range.RangeText;
                }

            }
        }

        /// <summary>
        /// Fills the working fields and row texts. For an existing PressureSensor the values come
        /// from the instrument; otherwise they come from the shared creation settings.
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            if (RefTask != null && RefTask.Instrument is PressureSensor)
            {
                PressureSensor pressureSensor = RefTask.Instrument as PressureSensor;
                inPutRange = new TPressureRange(string.Empty,
                        pressureSensor.InputRange.LRV, pressureSensor.InputRange.URV,
                        (PressureUnit)pressureSensor.InputRange.Unit, pressureSensor.PType, pressureSensor.InputRange.Digits);
                _range = pressureSensor.OutputRange;
                _pressureType = pressureSensor.PType;
                // Expects the first error entry's tolerance to be a SpanErrorTolerance, the shape
                // NewAndEdit builds with one accuracy segment.
                _accuracy = (double)((pressureSensor.TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy);
                xferFunType = pressureSensor.XferFunction.FunType;
                // Instrument fields are copied only in this branch; a new sensor gets a generated
                // name and leaves the other text rows empty.
                _resultsCount = pressureSensor.ResultCount;

                lbName.TailText = pressureSensor.Name;
                lbSN.TailText = pressureSensor.SN;
                lbOwner.TailText = pressureSensor.Owner;
                lbManufacturer.TailText = pressureSensor.Manufacturer;
                lbLocation.TailText = pressureSensor.Location;
                lbModel.TailText = pressureSensor.Model;
                lbNote.TailText = pressureSensor.Note;
            }
            else
            {
                // New sensors start as gauge type. The input range comes from the settings, with
                // kPa passed as the unit, and the output range with mA.
                _pressureType = PressureType.Gauge;
                TRange range = GetInputRange(pressureSensorSettings, PressureUnit.kPa);
                inPutRange = new TPressureRange(string.Empty,
                    range.LRV, range.URV, (PressureUnit)range.Unit, _pressureType, range.Digits);
                _range = GetOutputRange(pressureSensorSettings, ElectricUnit.mA);
                xferFunType = (XferFunType)pressureSensorSettings.TransferFunctionCode;
                _accuracy = pressureSensorSettings.Accuracy;
                // The default name is built from the last saved name, increased by a number.
                lbName.TailText = GenerateNameIncreasedByNumber(pressureSensorSettings.Name);
            }
            // Both branches rebuild the custom mA and V ranges from the settings, using the output
            // range's digit count. An edited sensor therefore still starts with the last saved
            // custom ranges.
            _RangemA = new TNoLimitRange(String.Empty, _range.Digits, pressureSensorSettings.OutputRangeMALrv, pressureSensorSettings.OutputRangeMAUrv, ElectricUnit.mA, null, _range.Digits);
            _RangeV = new TNoLimitRange(String.Empty, _range.Digits, pressureSensorSettings.OutputRangeVLrv, pressureSensorSettings.OutputRangeVUrv, ElectricUnit.V, null, _range.Digits);
            lbInPut.TailText = inPutRange.RangeText;
            lbOutPut.TailText = _range.RangeText;

            // Chooses the combo options by casting the enums, the inverse of the casts in the
            // selection handlers.
            lcXferFunTypes.SelectedIndex = (int)xferFunType;
            lcPType.SelectedIndex = (int)_pressureType;

            // The accuracy row uses the same percent format as lbAccuracy_Tapped.
            lbAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3));
        }

        /// <summary>
        /// Returns false without saving when Name or SN is empty; otherwise it stores the sensor
        /// and returns true.
        /// </summary>
        protected override bool NewAndEdit()
        {
            if (string.IsNullOrEmpty(lbName.TailText) || string.IsNullOrEmpty(lbSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameSNCannotBeEmpty"), StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else
            {
                // The search key is built from the same texts as the instrument: name, SN, owner,
                // location, note and manufacturer.
                TaskFuzzySearchKey fuzzySearch =
                    new TaskFuzzySearchKey(lbName.TailText, lbSN.TailText, lbOwner.TailText,
                        lbLocation.TailText, lbNote.TailText, lbManufacturer.TailText);

                // The transfer function maps the input range onto the output range with the chosen
                // curve. The error model is classical arithmetic with one accuracy segment
                // covering the whole input span, from LRV to URV in the input unit, with a
                // tolerance of _accuracy given 3 digits.
                PressureSensor instrument = new PressureSensor(
                    lbName.TailText, lbSN.TailText, lbNote.TailText,
                    lbManufacturer.TailText, lbOwner.TailText, lbLocation.TailText, lbModel.TailText,
                    (CreationFlag)0, inPutRange, _range,
                    new TStandardXferFunction(xferFunType, inPutRange, _range),
                    new TError(ErrorCalType.Arithmetic_Classical,
                        new SegmentError(ErrorType.Accuracy,
                            new SegmentInfo(inPutRange.LRV, inPutRange.URV, inPutRange.Unit),
                            new SpanErrorTolerance(new TValue(_accuracy, 3))))
                    , null, _groupID, 0, fuzzySearch, _pressureType);
                // In edit mode the new object is only a carrier of values: Edit copies it into the
                // task's existing instrument, and then that instrument is written back to the
                // table.
                if (this.CreationMode == CreationMode.EDIT)
                {
                    if(RefTask.Instrument != null)
                        RefTask.Instrument.Edit(instrument);
                    InstrumentTableManager.Update(RefTask.Instrument);
                }
                else
                {
                    // A new sensor is added to the table and wrapped in a new TTask, so RefTask
                    // refers to the saved instrument from here on.
                    InstrumentTableManager.Add(instrument);
                    RefTask = new TTask(instrument);

                    // The values just used become the defaults for the next new sensor, including
                    // the custom mA and V ranges. Save persists them.
                    pressureSensorSettings.Name = lbName.TailText;
                    pressureSensorSettings.InputLRV = inPutRange.LRV;
                    pressureSensorSettings.InputURV = inPutRange.URV;
                    pressureSensorSettings.InputDigits = inPutRange.Digits;
                    pressureSensorSettings.InputUnitId = inPutRange.Unit.Id;
                    pressureSensorSettings.OutputLRV = _range.LRV;
                    pressureSensorSettings.OutputURV = _range.URV;
                    pressureSensorSettings.OutputDigits = _range.Digits;
                    pressureSensorSettings.OutputUnitId = _range.Unit.Id;
                    pressureSensorSettings.OutputRangeMALrv = _RangemA.LRV;
                    pressureSensorSettings.OutputRangeMAUrv = _RangemA.URV;
                    pressureSensorSettings.OutputRangeVLrv = _RangeV.LRV;
                    pressureSensorSettings.OutputRangeVUrv = _RangeV.URV;
                    pressureSensorSettings.Accuracy = _accuracy;
                    pressureSensorSettings.TransferFunctionCode = (int)xferFunType;

                    pressureSensorSettings.Save();
                }
                return true;
            }
        }
    }
}
