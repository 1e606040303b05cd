/*
 * Builds the form used to create, edit or view a signal isolator instrument. The constructor lays
 * out two flip-tab pages of list items and sets their editability for the current creation mode.
 * RefreshTaskInfo then fills the fields from the task's existing SignalIsolator, or else from the
 * saved creation defaults held in the static LTProfile. The tap handlers open modal dialogs that
 * change the range, accuracy and transfer-function fields in place. NewAndEdit checks name and SN,
 * builds a SignalIsolator from those fields, and either edits the existing instrument or adds a
 * new one and writes its values back to LTProfile as the next defaults.
 */
using System;
using System.Text;

using VALBERA;
using SelreFen;
using VALBERA.UI;
using VALBERA.App.Task.RunningInfoForm;
using VALBERA.App.Task.TestForm.Components;
using VALBERA.Module.Common;

using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Module.Functions;
using VALBERA.Documenting;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Search;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.DataAccess;
using VALBERA.UI.Components.PopupForms;
using VALBERA.App.Task.CreationProfile;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Documenting.DataInterface.Instruments;
using SelreFen.OS;
using Newtonsoft.Json;
using SelreFen.IO.Profile;
using SelreFen.Conversion;

using SelreFen.Application.Core;

namespace VALBERA.App.Task.Creation
{
    public class SignalIsolatorForm : InstrumentInfoForm
    {
        /// <summary>
        /// Shared by every instance of the form and loaded once by the static constructor.
        /// RefreshTaskInfo reads it in both of its branches, and NewAndEdit overwrites and saves it
        /// only when a new instrument is created.
        /// </summary>
        static SignalIsolatorCreationSettings LTProfile;
        

        private System.ComponentModel.IContainer components = null;

        private ucFlipTabControl _tabControl = null;
        private ucFlipTabPage _firstTabPage = null;
        private ucFlipTabPage _secondTabPage = null;

        private ucListItem lbName = null;
        private ucListItem lbSN = null;
        private ucListItem lbOwner = null;
        private ucListItem lbManufacturer = null;
        private ucListItem lbLocation = null;
        private ucListItem lbModel = null;
        private ucListItem lbNote = null;

        private ucListItem lbInPut = null;
        private ucListItem lbOutPut = null;
        /// <summary>
        /// The option order here is Linear, SquareRoot, SquareRoot32. The code converts between
        /// SelectedIndex and XferFunType by a plain cast, so this order must match the enum's
        /// numeric values.
        /// </summary>
        private ucListComboItem lcXferFunTypes = null;

        private ucListItem lbAccuracy = null;
        /// <summary>
        /// Working copies of the instrument's measurement definition. RefreshTaskInfo seeds them,
        /// the tap and selection handlers change them, and NewAndEdit builds the instrument from
        /// them.
        /// </summary>
        private XferFunType xferFunType;
        private double _accuracy;
        private TRange inPutRange = null;
        private TRange outPutRange = null;

        /// <summary>
        /// Remembered custom ranges, one per unit family, handed to TransmitterOutputForm as its mA
        /// and V presets. A slot changes only when the user confirms a custom range in that unit,
        /// and the slots are saved to the profile on creation.
        /// </summary>
        private TRange _outputRangemA;
        private TRange _outputRangeV;
        private TRange _inputRangemA;
        private TRange _inputRangeV;

        private int _resultsCount = 0;

        public SignalIsolatorForm(string category, CreationMode mode, TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            // Runs first so the form's 480x800 borderless frame and DPI scaling exist before the
            // tab control is laid out on it.
            InitializeComponent();
            _runInfoFormType = typeof(SignalIsolatorRunInfoForm);
            SuspendLayout();

            // Must run before RefreshTaskInfo, which writes TailText into the list items created
            // here; in the other order those fields would still be null.
            InitialTabControl();

            RefreshTaskInfo();
            ResumeLayout(false);            
        }

        private void InitialTabControl()
        {
            // One TabControl - Can select from first tabpage or the second tabpage
            _tabControl = new ucFlipTabControl();
            // Starts 120 pixels down and is 620 high, so it ends at y = 740, where the edit-mode
            // Save button is placed.
            _tabControl.Location = new Point(0, 120);
            _tabControl.Size = new Size(480, 620);
            _tabControl.Parent = this;

            _firstTabPage = new ucFlipTabPage();
            _secondTabPage = new ucFlipTabPage();
            _tabControl.Controls.Add(_firstTabPage);
            _tabControl.Controls.Add(_secondTabPage);

            lbName = new ucListItem();
            lbName.Size = new Size(480, 75);
            lbName.Location = new Point(0, 0);
            lbName.Parent = _firstTabPage;
            lbName.HeadText = string.Format("{0}", StringsManager.GetString("Name"));
            // A yellow asterisk marks Name and SN as required, the two fields NewAndEdit refuses
            // to save when they are empty.
            lbName.TailAdditionalText = "*";
            lbName.TailAdditionalTextColor = Color.Yellow;
            lbName.Tapped += new EventHandler(keypadEdit_Tapped);

            lbSN = new ucListItem();
            lbSN.Size = new Size(480, 75);
            lbSN.Location = new Point(0, 75);
            lbSN.Parent = _firstTabPage;
            lbSN.HeadText = string.Format("{0}", StringsManager.GetString("SN"));
            lbSN.TailAdditionalText = "*";
            lbSN.TailAdditionalTextColor = Color.Yellow;
            lbSN.Tapped += new EventHandler(keypadEdit_Tapped);

            lbModel = new ucListItem();
            lbModel.Size = new Size(480, 75);
            lbModel.Location = new Point(0, 150);
            lbModel.Parent = _firstTabPage;
            lbModel.HeadText = StringsManager.GetString("Model");
            lbModel.Tapped += new EventHandler(keypadEdit_Tapped);

            lbInPut = new ucListItem();
            lbInPut.Size = new System.Drawing.Size(480, 75);
            lbInPut.Location = new System.Drawing.Point(0, 225);
            lbInPut.Parent = _firstTabPage;
            lbInPut.HeadText = StringsManager.GetString("Task_Input");
            lbInPut.Tapped += new System.EventHandler(lbInPut_Tapped);

            lbOutPut = new ucListItem();
            lbOutPut.Size = new System.Drawing.Size(480, 75);
            lbOutPut.Location = new System.Drawing.Point(0, 300);
            lbOutPut.Parent = _firstTabPage;
            lbOutPut.HeadText = StringsManager.GetString("Task_Output");
            lbOutPut.Tapped += new System.EventHandler(lbOutPut_Tapped);

            lbAccuracy = new ucListItem();
            lbAccuracy.Size = new System.Drawing.Size(480, 75);
            lbAccuracy.Location = new System.Drawing.Point(0, 375);
            lbAccuracy.Parent = _firstTabPage;
            lbAccuracy.HeadText = StringsManager.GetString("Accuracy");
            lbAccuracy.Tapped += new System.EventHandler(lbAccuracy_Tapped);

            lcXferFunTypes = new ucListComboItem();
            lcXferFunTypes.Size = new System.Drawing.Size(480, 75);
            lcXferFunTypes.Location = new System.Drawing.Point(0, 450);
            lcXferFunTypes.HeadTextAlignment = Alignment.LeftUp;
            lcXferFunTypes.Alignment = Alignment.LeftDown;
            lcXferFunTypes.Parent = _firstTabPage;
            lcXferFunTypes.LocalizableHeadTextKeyword = "Task_TransferFunction";
            lcXferFunTypes.LocalizeableOptionsTextKeywords = new string[] { 
                SelreFen.Application.Core.EnumDescription.GetEnumDescription(XferFunType.Linear), 
                SelreFen.Application.Core.EnumDescription.GetEnumDescription(XferFunType.SquareRoot), 
                SelreFen.Application.Core.EnumDescription.GetEnumDescription(XferFunType.SquareRoot32) };
            lcXferFunTypes.OptionsTexts = new string[] { "", "", "" };
            lcXferFunTypes.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcXferFunTypes_OnOptionsSelectedChanged);
          
            // On the second page Manufacturer sits at y = 0, Owner at 75, Location at 150 and Note
            // at 225, so the order of creation here is not the visual order.
            lbOwner = new ucListItem();
            lbOwner.Size = new Size(480, 75);
            lbOwner.Location = new Point(0, 75);
            lbOwner.Parent = _secondTabPage;
            lbOwner.HeadText = StringsManager.GetString("Owner");
            lbOwner.Tapped += new EventHandler(keypadEdit_Tapped);

           
            lbManufacturer = new ucListItem();
            lbManufacturer.Location = new Point(0, 0);
            lbManufacturer.Size = new Size(480, 75);
            lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
            lbManufacturer.Tapped += new EventHandler(keypadEdit_Tapped);
            lbManufacturer.Parent = _secondTabPage;                       

            lbLocation = new ucListItem();
            lbLocation.Size = new Size(480, 75);
            lbLocation.Location = new Point(0, 150);
            lbLocation.Parent = _secondTabPage;
            lbLocation.HeadText = StringsManager.GetString("Location");
            lbLocation.Tapped += new EventHandler(keypadEdit_Tapped);

            lbNote = new ucListItem();
            lbNote.Size = new Size(480, 75);
            lbNote.Location = new Point(0, 225);
            lbNote.Parent = _secondTabPage;
            lbNote.HeadText = StringsManager.GetString("Note");
            lbNote.Tapped += new EventHandler(keypadEdit_Tapped);

            _tabControl.SelectedIndex = 0;

            // In VIEW mode every item becomes a disabled label, Save is hidden and Execute and
            // Menu are shown. In EDIT mode the descriptive fields stay editable. Any other mode,
            // the new-instrument case, shows Save and Execute and hides Menu.
            if (CreationMode == CreationMode.VIEW)
            {
                lbName.Enabled = lbSN.Enabled = lbOwner.Enabled = lbManufacturer.Enabled = lbLocation.Enabled = lbModel.Enabled = lbNote.Enabled = false;
                lbAccuracy.Enabled = lbInPut.Enabled = lbOutPut.Enabled = lcXferFunTypes.Enabled = false;
                btnSave.Visible = false;
                btnExecute.Visible = btnMenu.Visible = true;
                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Label;
                lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbOutPut.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Label;
                lcXferFunTypes.TailImageVisible = false;
            }
            else if (CreationMode == CreationMode.EDIT)
            {
                // EDIT mode needs RefTask and its Instrument to be non-null here. Once the
                // instrument has any results (ResultCount > 0), the input, output, accuracy and
                // transfer-function items are locked as labels, while the name-like fields below
                // stay editable.
                if (RefTask.Instrument.ResultCount > 0)
                {
                    lbAccuracy.Enabled = lbInPut.Enabled = lbOutPut.Enabled = lcXferFunTypes.Enabled = false;
                    lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbOutPut.ItemStyle = ListItemStyle.Label;
                    lcXferFunTypes.TailImageVisible = false;
                }
                else
                {
                    lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbOutPut.ItemStyle = ListItemStyle.TextBox;
                    lcXferFunTypes.TailImageVisible = true;
                }
                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.TextBox;
                btnMenu.Visible = btnExecute.Visible = false;
                // The full-width Save button spans y = 740 to 800. That fills the strip between
                // the tab control's bottom edge (120 + 620) and the 800-pixel client height.
                btnSave.Size = new Size(480, 60);
                btnSave.Location = new Point(0, 740);
                btnSave.Visible = true;
            }
            else
            {
                btnMenu.Visible = false;
                btnSave.Visible = btnExecute.Visible = true;
            }
        }       

        protected override void RefreshTaskInfo()
        {            
            // A task whose instrument is not a SignalIsolator, or a missing task, falls through to
            // the profile defaults, just like a new creation.
            if (RefTask != null && RefTask.Instrument is SignalIsolator)
            {
                SignalIsolator ma = RefTask.Instrument as SignalIsolator;

                // The input range is copied into a new TNoLimitRange with the same digits, limits
                // and unit. The output range is used as the instrument's own object.
                this.inPutRange = new TNoLimitRange("", ma.InputRange.Digits, ma.InputRange.LRV, ma.InputRange.URV, ma.InputRange.Unit, null, ma.InputRange.Digits);
                this.outPutRange = ma.OutputRange;
                // Reads the tolerance of the first error segment. This matches NewAndEdit, which
                // always stores a single absolute segment with a SpanErrorTolerance.
                this._accuracy = (double)((ma.TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy);
                this.xferFunType = ma.XferFunction.FunType;
                _resultsCount = ma.ResultCount;

                lbName.TailText = ma.Name;
                lbSN.TailText = ma.SN;
                lbOwner.TailText = ma.Owner;
                lbManufacturer.TailText = ma.Manufacturer;
                lbLocation.TailText = ma.Location;
                lbModel.TailText = ma.Model;
                lbNote.TailText = ma.Note;
            }
            else
            {
                // Defaults are asked for in mA through the base-form helpers, which read
                // LTProfile.
                TRange range = GetInputRange(LTProfile, ElectricUnit.mA);
                this.inPutRange = new TNoLimitRange("", range.Digits, range.LRV, range.URV, range.Unit, null, range.Digits);
                this.outPutRange = GetOutputRange(LTProfile, ElectricUnit.mA);
                // The profile stores the transfer function as an int, the same value NewAndEdit
                // writes with (int)xferFunType, so the cast restores the saved choice.
                this.xferFunType = (XferFunType)LTProfile.TransferFunctionCode;
                this._accuracy = LTProfile.Accuracy;

                // Only the name is prefilled for a new instrument. It is derived from the last
                // saved name by the base helper, and the other text fields start empty.
                lbName.TailText = GenerateNameIncreasedByNumber(LTProfile.Name);                
            }

            lbOutPut.TailText = outPutRange.RangeText;
            lcXferFunTypes.Visible = true;

            // All four per-unit ranges are rebuilt from the profile on every refresh, even for an
            // existing instrument. Each takes its digit count from the current output range.
            _inputRangemA = new TNoLimitRange("", outPutRange.Digits, LTProfile.OutputRangeMALrv, LTProfile.OutputRangeMAUrv, ElectricUnit.mA, null, outPutRange.Digits);
            _inputRangeV = new TNoLimitRange("", outPutRange.Digits, LTProfile.OutputRangeVLrv, LTProfile.OutputRangeVUrv, ElectricUnit.V, null, outPutRange.Digits);
            _outputRangemA = new TNoLimitRange("", outPutRange.Digits, LTProfile.OutputRangeMALrv, LTProfile.OutputRangeMAUrv, ElectricUnit.mA, null, outPutRange.Digits);
            _outputRangeV = new TNoLimitRange("", outPutRange.Digits, LTProfile.OutputRangeVLrv, LTProfile.OutputRangeVUrv, ElectricUnit.V, null, outPutRange.Digits);

            lbInPut.TailText = inPutRange.RangeText;
            // Selects the option whose index equals the enum value, keeping the combo in step with
            // xferFunType.
            lcXferFunTypes.SelectedIndex = (int)xferFunType;
            lbAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3, false));
        }

        private void lbAccuracy_Tapped(object sender, EventArgs e)
        {
            // The dialog offers the accuracy choices from PressureTransmitter.AccuracyArray. The
            // using block disposes it once it closes.
            using (AccuracyEditForm frm = new AccuracyEditForm(VALBERA.Resources.StringsManager.GetString("Accuracy"),
                "%", PressureTransmitter.AccuracyArray))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    _accuracy = frm.Accuracy;
                }
                // Runs on cancel as well. In that case _accuracy is unchanged, so the text just
                // shows the old value again.
                lbAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3, false));
            }
        }

        private void lbInPut_Tapped(object sender, System.EventArgs e)
        {
            // The dialog gets the current input range and the remembered mA and V ranges to start
            // from.
            using (TransmitterOutputForm TOForm = new TransmitterOutputForm(VALBERA.Resources.StringsManager.GetString("Task_Input"), inPutRange,_inputRangemA, _inputRangeV, true))
            {
                if (TOForm.ShowDialog() == DialogResult.OK)
                {
                    // A custom mA result goes into the mA slot, and a custom V or mV result goes
                    // into the V slot, so mV shares the V slot. A non-custom choice leaves both
                    // slots alone and only replaces inPutRange.
                    if (TOForm.IsRangeCustom && TOForm.Output.Unit == ElectricUnit.mA) _inputRangemA = TOForm.Output;
                    if (TOForm.IsRangeCustom && (TOForm.Output.Unit == ElectricUnit.V || TOForm.Output.Unit == ElectricUnit.mV)) _inputRangeV = TOForm.Output;
                    inPutRange = TOForm.Output;
                    lbInPut.TailText = inPutRange.RangeText;
                }
            }
        }

        private void lbOutPut_Tapped(object sender, System.EventArgs e)
        {
            // Mirrors lbInPut_Tapped but works on the output range and its own pair of remembered
            // ranges.
            using (TransmitterOutputForm TOForm = new TransmitterOutputForm(VALBERA.Resources.StringsManager.GetString("Task_Output"), outPutRange, _outputRangemA, _outputRangeV, false))
            {
                if (TOForm.ShowDialog() == DialogResult.OK)
                {
                    if (TOForm.IsRangeCustom && TOForm.Output.Unit == ElectricUnit.mA) _outputRangemA = TOForm.Output;
                    if (TOForm.IsRangeCustom && (TOForm.Output.Unit == ElectricUnit.V || TOForm.Output.Unit == ElectricUnit.mV)) _outputRangeV = TOForm.Output;
                    outPutRange = TOForm.Output;
                    lbOutPut.TailText = outPutRange.RangeText;                  
                    lcXferFunTypes.Visible = true;
                }
            }
        }

        private void lcXferFunTypes_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Maps the option index straight to the enum. For example, index 1 becomes SquareRoot,
            // given the option order set in InitialTabControl.
            xferFunType = (XferFunType)lcXferFunTypes.SelectedIndex;
        }

        protected override bool NewAndEdit()
        {
            // Name and SN must be non-null and non-empty; text made only of spaces passes. On
            // failure a popup is shown and false is returned before anything is built or saved.
            if (string.IsNullOrEmpty(lbName.TailText) || string.IsNullOrEmpty(lbSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("Msg_NameSNCannotBeEmpty"),
                    VALBERA.Resources.StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);

                return false;
            }

            // The fuzzy search key covers name, SN, owner, location, note and manufacturer, but
            // not model.
            TaskFuzzySearchKey key = new TaskFuzzySearchKey(lbName.TailText, lbSN.TailText,
                lbOwner.TailText, lbLocation.TailText, lbNote.TailText, lbManufacturer.TailText);

            // The transfer function maps inPutRange onto outPutRange. The error model is one
            // absolute segment covering the whole input span from LRV to URV, with a span
            // tolerance of _accuracy.
            SignalIsolator SignalIsolator = new SignalIsolator(lbName.TailText, lbSN.TailText,
                lbNote.TailText, lbManufacturer.TailText, lbOwner.TailText, lbLocation.TailText, lbModel.TailText,
                CreationFlag.None, inPutRange, outPutRange,
                new TStandardXferFunction(xferFunType, inPutRange, outPutRange),
                new TError(new SegmentError(ErrorType.Absolute, new SegmentInfo(inPutRange.LRV, inPutRange.URV, inPutRange.Unit),
                    new SpanErrorTolerance(new TValue(_accuracy, 3)))),
                    null, _groupID, 0, key);

            // Edit copies the new values into the existing instrument object, and Update then
            // persists that object through the table manager.
            if (CreationMode == CreationMode.EDIT)
            {
                if (RefTask.Instrument != null) RefTask.Instrument.Edit(SignalIsolator);
                InstrumentTableManager.Update(RefTask.Instrument);
            }
            else
            {
                // The new instrument is stored and wrapped in a fresh TTask, so RefTask points at
                // the saved instrument after creation.
                InstrumentTableManager.Add(SignalIsolator);
                RefTask = new TTask(SignalIsolator);

                // Writes the confirmed values back as defaults for the next new signal isolator.
                // The saved name is what RefreshTaskInfo later derives the next suggested name
                // from.
                LTProfile.Name = lbName.TailText;
                LTProfile.InputLRV = inPutRange.LRV;
                LTProfile.InputURV = inPutRange.URV;
                LTProfile.InputDigits = inPutRange.Digits;
                LTProfile.InputUnitId = inPutRange.Unit.Id;
                LTProfile.InputRangeMALrv = _inputRangemA.LRV;
                LTProfile.InputRangeMAUrv = _inputRangemA.URV;
                LTProfile.InputRangeVLrv = _inputRangeV.LRV;
                LTProfile.InputRangeVUrv = _inputRangeV.URV;
                LTProfile.OutputLRV = outPutRange.LRV;
                LTProfile.OutputURV = outPutRange.URV;
                LTProfile.OutputDigits = outPutRange.Digits;
                LTProfile.OutputUnitId = outPutRange.Unit.Id;
                LTProfile.OutputRangeMALrv = _outputRangemA.LRV;
                LTProfile.OutputRangeMAUrv = _outputRangemA.URV;
                LTProfile.OutputRangeVLrv = _outputRangeV.LRV;
                LTProfile.OutputRangeVUrv = _outputRangeV.URV;
                LTProfile.Accuracy = _accuracy;
                LTProfile.TransferFunctionCode = (int)xferFunType;
                LTProfile.Save();
            }

            return true;
        }

        /// <summary>
        /// Runs once, before the first instance is built, so LTProfile is loaded before any
        /// RefreshTaskInfo reads it.
        /// </summary>
        static SignalIsolatorForm()
        {
            LTProfile = SignalIsolatorCreationSettings.SignalIsolatorSettings;
            LTProfile.Load();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when the form is disposed explicitly, then lets the
            // base form release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets only the form frame: 480x800 client size, no border, and DPI-based scaling at 96
        /// DPI. All list items are created later in InitialTabControl.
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
    }
}
