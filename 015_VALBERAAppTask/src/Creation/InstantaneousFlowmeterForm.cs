/*
 * Lets the user view, create or edit an instantaneous flowmeter instrument on a fixed 480×800
 * two-page form, and on save either updates the task's instrument or adds a new instrument and
 * task. The constructor builds the controls first and then calls RefreshTaskInfo, which fills the
 * working fields (ranges, accuracy, transfer function, decimals) from the existing instrument or
 * from a shared settings profile. Tap and selection handlers edit only those working fields and
 * the row texts. NewAndEdit, called by the base form, validates them, builds the instrument from
 * them and, when creating, writes them back to the profile as defaults for the next creation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Text;

using SelreFen.Application.Core;
using SelreFen.Formulae;
using SelreFen.SensorLib;
using SelreFen.IO.Profile;
using SelreFen.IO.Log;

using VALBERA.Communication;
using VALBERA.Core;
using VALBERA.Documenting;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.DataInterface;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Search;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;
using VALBERA.Module.Functions;
using VALBERA.Module.Temperature;
using VALBERA.Resources;
using VALBERA.UI;
using VALBERA.UI.HART;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using VALBERA.Module.ExternalModules;

using SelreFen.OS;
using VALBERA.App.Base;
using VALBERA.Windows;
using VALBERA.App.Task.CreationProfile;
using VALBERA.App.Task.RunningInfoForm;

namespace VALBERA.App.Task.Creation
{
    public class InstantaneousFlowmeterForm : InstrumentInfoForm
    {
        #region Val
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Working input range: copied from the instrument or built from the profile, replaced on
        /// each confirmed input edit, and used as both the transfer-function input and the error
        /// segment when saving.
        /// </summary>
        private Module.Common.TRange _inputRange;
        /// <summary>
        /// Working output range, replaced only when the output dialog returns OK.
        /// </summary>
        private Module.Common.TRange _outputRange;
        /// <summary>
        /// Accuracy shown with a "%" suffix and saved as the span error tolerance of the single
        /// error segment.
        /// </summary>
        private double _accuracy;
        private Module.Common.XferFunType xferFunType;
        /// <summary>
        /// Per-unit limit ranges (mA, V, Hz, mV) built from the profile in RefreshTaskInfo. Their
        /// LrvLimit/UrvLimit bound the input dialog for the chosen unit, and a confirmed input edit
        /// stores its LRV/URV into the matching one.
        /// </summary>
        private Module.Common.TRange _inputRangemA;
        private Module.Common.TRange _inputRangeV;
        private Module.Common.TRange _inputRangeHz;
        private Module.Common.TRange _inputRangemV;
        /// <summary>
        /// Static, so every instance of this form shares the one profile object that the static
        /// constructor loads. A save from one creation affects the defaults seen by the next.
        /// </summary>
        private static InstantaneousFlowmeterCreationSettings IFlowmeterProfile;

        private ucFlipTabControl tabControl;
        private ucFlipTabPage _firstTabPage = null;
        private ucFlipTabPage _secondTabPage = null;
        private ucListItem lbName;
        private ucListItem lbSN;
        private ucListItem lbOwner;
        private ucListItem lbManufacturer;
        private ucListItem lbLocation;
        private ucListItem lbModel;
        private ucListItem lbNote;

        private ucListItem lbAccuracy;
        private ucListItem lbInPut;
        private ucListItem lbOutPut;
        private ucListComboItem lcXferFunTypes;
        private ucListComboItem lcDecimals;

        /// <summary>
        /// Holds the selected index of lcDecimals, which is also the decimal count, because the
        /// options are "0" to "3" in order.
        /// </summary>
        int _decimals = 0;
        #endregion

        #region Constructor
        /// <summary>
        /// Runs once before the first instance is created, so the profile is loaded before any
        /// constructor calls RefreshTaskInfo.
        /// </summary>
        static InstantaneousFlowmeterForm()
        {
            IFlowmeterProfile = InstantaneousFlowmeterCreationSettings.IFlowmeterSettings;
            IFlowmeterProfile.Load();
        }

        public InstantaneousFlowmeterForm(string category, CreationMode mode,
            TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            // Order matters: InitialTabControl creates the list items that RefreshTaskInfo writes
            // into, so reversing the two calls would dereference null controls. _runInfoFormType
            // is set here so the base form knows which run form to open for this instrument.
            InitializeComponent();
            this._runInfoFormType = typeof(InstantaneousFlowmeterRunInfoForm);
            base.SuspendLayout();
            InitialTabControl();
            RefreshTaskInfo();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Disposes the designer container, then lets the base form release the rest.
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

        #region Init
        /// <summary>
        /// Sets the fixed 480×800 borderless client area that the absolute control positions in
        /// InitialTabControl rely on.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DPFlowmeterForm";
            this.Text = "DPFlowmeterForm";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds both tab pages with absolute coordinates and wires each row to its handler, then
        /// applies the creation mode's enabled, read-only and button rules. The tab control spans y
        /// 120 to 740, leaving y 740 to 800 for the save button in EDIT mode.
        /// </summary>
        private void InitialTabControl()
        {
            tabControl = new ucFlipTabControl();
            tabControl.Location = new System.Drawing.Point(0, 120);
            tabControl.Size = new System.Drawing.Size(480, 620);
            tabControl.Parent = this;

            this._firstTabPage = new ucFlipTabPage();
            this._secondTabPage = new ucFlipTabPage();
            tabControl.Controls.Add(_firstTabPage);
            tabControl.Controls.Add(_secondTabPage);

            // First page rows are stacked every 75 px: name 0, SN 75, model 150, input 225, output
            // 300, decimals 375, accuracy 450.
            lbName = new ucListItem();
            lbName.Size = new System.Drawing.Size(480, 75);
            lbName.Location = new System.Drawing.Point(0, 0);
            lbName.Parent = _firstTabPage;
            lbName.HeadText = string.Format("{0}", StringsManager.GetString("Name"));
            // The yellow asterisk marks the required fields. NewAndEdit refuses to save while the
            // name or the SN is empty.
            lbName.TailAdditionalText = "*";
            lbName.TailAdditionalTextColor = Color.Yellow;
            lbName.Tapped += keypadEdit_Tapped;

            lbSN = new ucListItem();
            lbSN.Size = new System.Drawing.Size(480, 75);
            lbSN.Location = new System.Drawing.Point(0, 75);
            lbSN.Parent = _firstTabPage;
            lbSN.HeadText = string.Format("{0}", StringsManager.GetString("SN"));
            lbSN.TailAdditionalText = "*";
            lbSN.TailAdditionalTextColor = Color.Yellow;
            lbSN.Tapped += keypadEdit_Tapped;

            lbModel = new ucListItem();
            lbModel.Size = new System.Drawing.Size(480, 75);
            lbModel.Location = new System.Drawing.Point(0, 150);
            lbModel.Parent = _firstTabPage;
            lbModel.HeadText = StringsManager.GetString("Model");
            lbModel.Tapped += keypadEdit_Tapped;

            lbInPut = new ucListItem();
            lbInPut.Size = new System.Drawing.Size(480, 75);
            lbInPut.Location = new System.Drawing.Point(0, 225);
            lbInPut.Parent = _firstTabPage;
            lbInPut.HeadText = StringsManager.GetString("Task_Input");
            lbInPut.Tapped += lbInPut_Tapped;

            lbOutPut = new ucListItem();
            lbOutPut.Size = new System.Drawing.Size(480, 75);
            lbOutPut.Location = new System.Drawing.Point(0, 300);
            lbOutPut.Parent = _firstTabPage;
            lbOutPut.HeadText = StringsManager.GetString("Task_Output");
            lbOutPut.Tapped += lbOutPut_Tapped;

            lcDecimals = new ucListComboItem();
            lcDecimals.Size = new System.Drawing.Size(480, 75);
            lcDecimals.Location = new System.Drawing.Point(0, 375);
            lcDecimals.HeadTextAlignment = Alignment.HCenter_VCenter;
            lcDecimals.Alignment = Alignment.HLeft_VCenter;
            lcDecimals.Parent = _firstTabPage;
            lcDecimals.LocalizableHeadTextKeyword = "Decimals";
            // The option index equals the decimal count, so index 2 means two decimals. Both
            // lcDecimals_OnOptionsSelectedChanged and RefreshTaskInfo depend on this.
            lcDecimals.OptionsTexts = new string[] { "0", "1", "2", "3"};
            lcDecimals.OnOptionsSelectedChanged += lcDecimals_OnOptionsSelectedChanged;

            lbAccuracy = new ucListItem();
            lbAccuracy.Size = new System.Drawing.Size(480, 75);
            lbAccuracy.Location = new System.Drawing.Point(0, 450);
            lbAccuracy.Parent = _firstTabPage;
            lbAccuracy.HeadText = StringsManager.GetString("Accuracy");
            lbAccuracy.Tapped += lbAccuracy_Tapped;

            // Second page rows: transfer function 0, manufacturer 75, owner 150, location 225,
            // note 300.
            lcXferFunTypes = new ucListComboItem();
            lcXferFunTypes.Size = new System.Drawing.Size(480, 75);
            lcXferFunTypes.Location = new System.Drawing.Point(0, 0);
            lcXferFunTypes.HeadTextAlignment = Alignment.HCenter_VCenter;
            lcXferFunTypes.Alignment = Alignment.HLeft_VCenter;
            lcXferFunTypes.Parent = _secondTabPage;
            lcXferFunTypes.LocalizableHeadTextKeyword = "Task_TransferFunction";
            // The keyword order must match the numeric values of XferFunType. The selected index
            // is cast straight to the enum and back, so reordering these would save a different
            // function than the one shown.
            lcXferFunTypes.LocalizeableOptionsTextKeywords = new string[]
            {
             SelreFen.Application.Core.EnumDescription.GetEnumDescription(XferFunType.Linear),
             SelreFen.Application.Core.EnumDescription.GetEnumDescription(XferFunType.Squareroot),
             SelreFen.Application.Core.EnumDescription.GetEnumDescription(XferFunType.Flow)
            };
            // One placeholder text per localizable keyword, keeping the option count at three.
            lcXferFunTypes.OptionsTexts = new string[]{ "", "", "" };
            lcXferFunTypes.OnOptionsSelectedChanged += lcXferFunTypes_OnOptionsSelectedChanged;

            lbOwner = new ucListItem();
            lbOwner.Size = new System.Drawing.Size(480, 75);
            lbOwner.Location = new System.Drawing.Point(0, 150);
            lbOwner.Parent = _secondTabPage;
            lbOwner.HeadText = StringsManager.GetString("Owner");
            lbOwner.Tapped += keypadEdit_Tapped;

            lbManufacturer = new ucListItem();
            lbManufacturer.Location = new Point(0, 75);
            lbManufacturer.Size = new Size(480, 75);
            lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
            lbManufacturer.Tapped += keypadEdit_Tapped;
            lbManufacturer.Parent = _secondTabPage;

            lbLocation = new ucListItem();
            lbLocation.Size = new System.Drawing.Size(480, 75);
            lbLocation.Location = new System.Drawing.Point(0, 225);
            lbLocation.Parent = _secondTabPage;
            lbLocation.HeadText = StringsManager.GetString("Location");
            lbLocation.Tapped += keypadEdit_Tapped;

            lbNote = new ucListItem();
            lbNote.Size = new System.Drawing.Size(480, 75);
            lbNote.Location = new System.Drawing.Point(0, 300);
            lbNote.Parent = _secondTabPage;
            lbNote.HeadText = StringsManager.GetString("Note");
            lbNote.Tapped += keypadEdit_Tapped;

            tabControl.SelectedIndex = 0;

            // VIEW mode disables every row and shows them read-only. It replaces Save with the
            // menu and execute buttons, so nothing on this form can be changed.
            if (CreationMode == CreationMode.VIEW)
            {
                lbNote.Enabled = lbModel.Enabled
                    = lbLocation.Enabled = lbManufacturer.Enabled = lbOwner.Enabled = lbSN.Enabled = lbName.Enabled = false;

                lcDecimals.Enabled = lbAccuracy.Enabled
                    = lbInPut.Enabled = lbOutPut.Enabled = lcXferFunTypes.Enabled = false;

                lcXferFunTypes.TailImageVisible = lcDecimals.TailImageVisible = false;

                btnSave.Visible = false;
                btnMenu.Visible = btnExecute.Visible = true;

                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = ListItemStyle.ReadOnly;
                lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbOutPut.ItemStyle = ListItemStyle.ReadOnly;
            }
            else if (CreationMode == CreationMode.EDIT)
            {
                // Once the instrument has recorded results, the rows that define the measurement
                // (decimals, accuracy, input, output, transfer function) are locked. The
                // descriptive rows stay editable.
                if (RefTask.Instrument.ResultCount > 0)
                {
                    lcDecimals.Enabled = lbAccuracy.Enabled = lbInPut.Enabled = lbOutPut.Enabled = lcXferFunTypes.Enabled = false;
                    lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbOutPut.ItemStyle = ListItemStyle.ReadOnly;
                    lcXferFunTypes.TailImageVisible =lcDecimals.TailImageVisible=false;
                }
                else
                {
                    lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbOutPut.ItemStyle = ListItemStyle.Normal;
                    lcXferFunTypes.TailImageVisible = lcDecimals.TailImageVisible = true;
                }
                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = ListItemStyle.Normal;

                btnMenu.Visible = btnExecute.Visible = false;

                // In EDIT mode Save alone fills the full-width strip below the tab control.
                btnSave.Size = new Size(480, 60);
                btnSave.Location = new Point(0, 740);
                btnSave.Visible = true;
            }
            else
            {
                // Creating a new instrument: Save and Execute are shown and the menu is hidden.
                btnMenu.Visible = false;
                btnExecute.Visible = btnSave.Visible = true;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Called by the base form when saving. It returns false to keep the form open when
        /// validation fails and true after the instrument is stored.
        /// </summary>
        protected override bool NewAndEdit()
        {
            if (string.IsNullOrEmpty(lbName.TailText)
                || string.IsNullOrEmpty(lbSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameSNCannotBeEmpty")
                        , StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }

            // The search key covers name, SN, owner, location, note and manufacturer; the model is
            // not part of it.
            TaskFuzzySearchKey fuzzyKey = new TaskFuzzySearchKey(lbName.TailText
                , lbSN.TailText
                , lbOwner.TailText
                , lbLocation.TailText
                , lbNote.TailText
                , lbManufacturer.TailText);

            // The transfer function is built from the selected type and the two working ranges.
            // The error model is one static segment spanning the whole input range, from
            // _inputRange.LRV to URV, with _accuracy as a span tolerance; RefreshTaskInfo later
            // reads it back as Errors[0].
            Documenting.Instruments.InstantaneousFlowmeter instrument = new Documenting.Instruments.InstantaneousFlowmeter(lbName.TailText, lbSN.TailText, lbNote.TailText,
                lbManufacturer.TailText, lbOwner.TailText, lbLocation.TailText, lbModel.TailText, CreationFlag.Instrument, _inputRange,
               _outputRange, new TStandardXferFunction(xferFunType, _inputRange, _outputRange)
               , new TError(new SegmentError(ErrorType.Static, new SegmentInfo(_inputRange.LRV, _inputRange.URV, _inputRange.Unit), new SpanErrorTolerance(new TValue(_accuracy, 3)))), null, _groupID, 0, fuzzyKey, _decimals);

            if (CreationMode == CreationMode.EDIT)
            {
                // Edits the existing instrument from the newly built one instead of replacing it,
                // then persists that same instrument object.
                if (RefTask.Instrument != null) RefTask.Instrument.Edit(instrument);
                InstrumentTableManager.Update(RefTask.Instrument);
            }
            else
            {
                // New instrument: it is stored, wrapped in a new task, and its values become the
                // profile defaults. The next creation then starts from this name, these ranges and
                // units, this accuracy and these decimals.
                InstrumentTableManager.Add(instrument);
                RefTask = new TTask(instrument);
                IFlowmeterProfile.Name = lbName.TailText;
                IFlowmeterProfile.InputLRV = _inputRange.LRV;
                IFlowmeterProfile.InputURV = _inputRange.URV;
                IFlowmeterProfile.InputDigits = _inputRange.Digits;
                IFlowmeterProfile.InputUnitId = _inputRange.Unit.Id;
                IFlowmeterProfile.OutputLRV = _outputRange.LRV;
                IFlowmeterProfile.OutputURV = _outputRange.URV;
                IFlowmeterProfile.OutputDigits = _outputRange.Digits;
                IFlowmeterProfile.OutputUnitId = _outputRange.Unit.Id;
                IFlowmeterProfile.Accuracy = _accuracy;
                IFlowmeterProfile.Decimals = _decimals;
                IFlowmeterProfile.Save();
            }

           
            return true;
        }

        /// <summary>
        /// Loads the working fields either from the task's instrument (edit and view) or from the
        /// profile (new). Then, in both cases, it updates the row texts, the selections and the
        /// per-unit limit ranges.
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            if (RefTask != null && RefTask.Instrument is Documenting.Instruments.InstantaneousFlowmeter)
            {
                Documenting.Instruments.InstantaneousFlowmeter instrument = RefTask.Instrument as Documenting.Instruments.InstantaneousFlowmeter;
                // Builds new range objects from the instrument's values, so the form's fields are
                // separate objects from the instrument's range properties.
                _inputRange = new TNoLimitRange((instrument).InputRange.Digits, (instrument).InputRange.LRV,
                    (instrument).InputRange.URV, (instrument).InputRange.Unit, (instrument).InputRange.Accuracy);
                _outputRange = new TNoLimitRange(string.Empty, (instrument).OutputRange.Digits, (instrument).OutputRange.LRV,
                    (instrument).OutputRange.URV, (instrument).OutputRange.Unit, (instrument).OutputRange.Accuracy, (instrument).OutputRange.DigitsLimit);
                // Reads the first error segment's tolerance as a SpanErrorTolerance, the shape
                // NewAndEdit always builds.
                _accuracy = (double)((instrument).TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy;

                xferFunType = (instrument).XferFunction.FunType;
                _decimals = (instrument).Decimals;
                
                lbName.TailText = (instrument).Name;
                lbSN.TailText = (instrument).SN;
                lbOwner.TailText = (instrument).Owner;
                lbManufacturer.TailText = (instrument).Manufacturer;
                lbLocation.TailText = (instrument).Location;
                lbModel.TailText = (instrument).Model;
                lbNote.TailText = (instrument).Note;
            }
            else  //Create NewTask
            {
                // New task defaults: the input range is in mA, and the output range uses the
                // profile's output unit name with an empty range name.
                TRange inputRange = GetInputRange(IFlowmeterProfile, ElectricUnit.mA);
                _inputRange = new TNoLimitRange(inputRange.Digits, inputRange.LRV, inputRange.URV, inputRange.Unit, inputRange.Accuracy);
                TRange outputRange = GetOutputRange(IFlowmeterProfile, new TextualUnit(IFlowmeterProfile.OutputRangeUnitName));
               
                _outputRange = new TNoLimitRange(outputRange.Digits, outputRange.LRV, outputRange.URV, new TextualUnit(IFlowmeterProfile.OutputRangeUnitName), string.Empty);
                
                _accuracy = IFlowmeterProfile.Accuracy;
                _decimals = IFlowmeterProfile.Decimals;

                // Starts from the last saved name and derives a new one with an increased number.
                lbName.TailText = GenerateNameIncreasedByNumber(IFlowmeterProfile.Name);
            }
            lbInPut.TailText = _inputRange.RangeText;
            lbOutPut.TailText = _outputRange.RangeText;
            // Decimals map directly to the option index, for example a stored value of 3 selects
            // the fourth option, "3".
            lcDecimals.SelectedIndex = _decimals;

            // The per-unit ranges are rebuilt on every refresh from the profile, with limits equal
            // to the profile's LRV/URV for that unit. Any values stored by earlier input edits are
            // discarded. Their digits are taken from the working output range.
            _inputRangemA = new TNoLimitRange(string.Empty, _outputRange.Digits, IFlowmeterProfile.InputRangeMALrv, IFlowmeterProfile.InputRangeMAUrv,
                ElectricUnit.mA, null, IFlowmeterProfile.InputRangeMALrv, IFlowmeterProfile.InputRangeMAUrv);

            _inputRangeV = new TNoLimitRange(string.Empty, _outputRange.Digits, IFlowmeterProfile.InputRangeVLrv, IFlowmeterProfile.InputRangeVUrv,
                ElectricUnit.V, null, IFlowmeterProfile.InputRangeVLrv, IFlowmeterProfile.InputRangeVUrv);

            _inputRangeHz = new TNoLimitRange(string.Empty, _outputRange.Digits, IFlowmeterProfile.InputRangeHzLrv, IFlowmeterProfile.InputRangeHzUrv,
                ElectricUnit.Hz, null, IFlowmeterProfile.InputRangeHzLrv, IFlowmeterProfile.InputRangeHzUrv);

            _inputRangemV = new TNoLimitRange(string.Empty, _outputRange.Digits, IFlowmeterProfile.InputRangemVLrv, IFlowmeterProfile.InputRangemVUrv,
                ElectricUnit.mV, null, IFlowmeterProfile.InputRangemVLrv, IFlowmeterProfile.InputRangemVUrv);

            // Selects the option whose index equals the enum's numeric value; see the keyword
            // order in InitialTabControl.
            lcXferFunTypes.SelectedIndex = (int)xferFunType;
            // The accuracy is formatted to three places and trailing zeros are trimmed before "%"
            // is appended.
            lbAccuracy.TailText = string.Format("{0}%"
                , TextFormat.TrimEndZeros(TextFormat.Format(_accuracy, 3, true)));
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Offers the accuracy choices from PressureDialGauge.AccuracyArray. Cancelling keeps the
        /// previous value, and the text is redrawn either way.
        /// </summary>
        private void lbAccuracy_Tapped(object sender, EventArgs e)
        {
            using (AccuracyEditForm aef = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%"
                , Documenting.Instruments.PressureDialGauge.AccuracyArray))
            {
                if (aef.ShowDialog() == DialogResult.OK)
                {
                    _accuracy = aef.Accuracy;
                }
                lbAccuracy.TailText = string.Format("{0}%"
                    , TextFormat.TrimEndZeros(TextFormat.Format(_accuracy, 3, true)));
            }
        }

        /// <summary>
        /// The 0 to 10000 defaults are always overwritten below. Any input unit other than mA, V or
        /// mV falls into the Hz branch and takes the Hz limits.
        /// </summary>
        private void lbInPut_Tapped(object sender, EventArgs e)
        {
            double lowLimit = 0;
            double highLimit = 10000;

            if (_inputRange.Unit == ElectricUnit.mA)
            {
                lowLimit = _inputRangemA.LrvLimit;
                highLimit = _inputRangemA.UrvLimit;
            }
            else if (_inputRange.Unit == ElectricUnit.V)
            {
                lowLimit = _inputRangeV.LrvLimit;
                highLimit = _inputRangeV.UrvLimit;
            }
            else if (_inputRange.Unit == ElectricUnit.mV)
            {
                lowLimit = _inputRangemV.LrvLimit;
                highLimit = _inputRangemV.UrvLimit;
            }
            else
            {
                lowLimit = _inputRangeHz.LrvLimit;
                highLimit = _inputRangeHz.UrvLimit;
            }
            // The unit handler lets the user switch units inside the dialog.
            // InputRangeBox_UnitHandle then replaces the dialog's limits with those of the new
            // unit.
            using (NumericRangeBox rangeBox = new NumericRangeBox(lbInPut.HeadText
                , _inputRange.LRV, _inputRange.URV, _inputRange.Decimals
                , lowLimit, highLimit, true, _inputRange.Unit,false, new NumericRangeBoxUnitHandler(InputRangeBox_UnitHandle)))
            {
                if (rangeBox.ShowDialog() == DialogResult.OK)
                {
                    // The new range takes its bounds and unit from the dialog and keeps the old
                    // name, digits, accuracy and digit limit.
                    _inputRange = new TNoLimitRange(_inputRange.Name, _inputRange.Digits, rangeBox.Lower,
                                                    rangeBox.Upper, rangeBox.Unit, _inputRange.Accuracy, _inputRange.DigitsLimit);
                    // The confirmed bounds are copied into the per-unit range for the chosen unit.
                    // That range holds them until the next RefreshTaskInfo rebuilds it.
                    if (rangeBox.Unit == ElectricUnit.mA)
                    {
                        TRange.SetLrvUrv(this._inputRangemA, _inputRange.LRV, _inputRange.URV);
                    }
                    if (rangeBox.Unit == ElectricUnit.V)
                    {
                        TRange.SetLrvUrv(_inputRangeV, _inputRange.LRV, _inputRange.URV);
                    }
                    if (rangeBox.Unit == ElectricUnit.Hz)
                    {
                        TRange.SetLrvUrv(_inputRangeHz, _inputRange.LRV, _inputRange.URV);
                    }
                    if (rangeBox.Unit == ElectricUnit.mV)
                    {
                        TRange.SetLrvUrv(_inputRangemV, _inputRange.LRV, _inputRange.URV);
                    }
                    lbInPut.TailText = _inputRange.RangeText;
                    lcXferFunTypes.Visible = true;
                }
            }
        }
        /// <summary>
        /// Output limits are fixed at 0 to 1000000 whatever the unit; OutputRangeBox_UnitHandle
        /// changes only the unit.
        /// </summary>
        private void lbOutPut_Tapped(object sender, EventArgs e)
        {
            double lowLimit = 0;
            double highLimit = 1000000;
            using (NumericRangeBox rangeBox = new NumericRangeBox(lbOutPut.HeadText
                , _outputRange.LRV, _outputRange.URV, _outputRange.Decimals
                , lowLimit, highLimit, true, _outputRange.Unit,false, new NumericRangeBoxUnitHandler(OutputRangeBox_UnitHandle)))
            {
                TRange newRange = null;
                // The dialog's range hint is both limits formatted to the output range's decimals,
                // in parentheses and joined by "~", followed by the unit name.
                string s = string.Format("({0}~{1}){2}"
                    , TextFormat.Format(lowLimit, _outputRange.Decimals, true)
                    , TextFormat.Format(highLimit, _outputRange.Decimals, true)
                    , _outputRange.UnitName);

                rangeBox.RangeText = s;

                if (rangeBox.ShowDialog() == DialogResult.OK)
                {
                    newRange = new TNoLimitRange(_outputRange.Name, _outputRange.Digits, rangeBox.Lower,
                                                        rangeBox.Upper, rangeBox.Unit, _outputRange.Accuracy, _outputRange.DigitsLimit);
                }

                // newRange stays null on cancel, so the output range and its text are left
                // unchanged.
                if (newRange != null)
                {
                    // The confirmed range is copied once more with an empty name, matching how
                    // RefreshTaskInfo names output ranges.
                    _outputRange = new TNoLimitRange(string.Empty, newRange.Digits, newRange.LRV, newRange.URV, newRange.Unit, newRange.Accuracy, newRange.DigitsLimit);
                    lbOutPut.TailText = _outputRange.RangeText;
                }
            }
        }

        /// <summary>
        /// Valid because option index and decimal count coincide.
        /// </summary>
        private void lcDecimals_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            _decimals = lcDecimals.SelectedIndex;
        }

        /// <summary>
        /// Valid only while the option order matches XferFunType's numeric values.
        /// </summary>
        private void lcXferFunTypes_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            xferFunType = (XferFunType)lcXferFunTypes.SelectedIndex;
        }

        /// <summary>
        /// Runs when the input dialog's unit button is pressed. It offers V, mA and Hz, adds mV
        /// only when ElectricityS.Entity.isES2 is set, and on OK moves the dialog to the chosen
        /// unit's limits.
        /// </summary>
        private void InputRangeBox_UnitHandle(NumericRangeBox rangeBox, ucButton btnUnit, Unit unit)
        {
            Unit selectedUnit = null;
            Dictionary<Unit, bool> units = new Dictionary<Unit, bool>();
            units.Add(ElectricUnit.V, true);
            units.Add(ElectricUnit.mA, true);
            units.Add(ElectricUnit.Hz, true);
            if (ElectricityS.Entity.isES2) { units.Add(ElectricUnit.mV, true); }

            using (SelectionsBoxForm sbf = new SelectionsBoxForm(units, unit))
            {
                sbf.Title = rangeBox.Title;

                if (sbf.ShowDialog() == DialogResult.OK)
                {
                    selectedUnit = sbf.unit;
                }
            }

            // When the selection is cancelled, selectedUnit stays null and the dialog keeps its
            // unit and limits.
            if (selectedUnit != null)
            {
                rangeBox.Unit = selectedUnit;
                if (selectedUnit == ElectricUnit.V)
                {
                    rangeBox.LowLimit = this._inputRangeV.LrvLimit;
                    rangeBox.HighLimit = this._inputRangeV.UrvLimit;
                    // The hint is built from the limits just set. For example, V limits of 0 and
                    // 10 give "(0~10)V".
                    rangeBox.RangeText = string.Format("({0}~{1}){2}", rangeBox.LowLimit, rangeBox.HighLimit, rangeBox.Unit.Name);
                }
                else if (selectedUnit == ElectricUnit.mA)
                {
                    rangeBox.LowLimit = this._inputRangemA.LrvLimit;
                    rangeBox.HighLimit = this._inputRangemA.UrvLimit;
                    rangeBox.RangeText = string.Format("({0}~{1}){2}", rangeBox.LowLimit, rangeBox.HighLimit, rangeBox.Unit.Name);
                }
                else if (selectedUnit == ElectricUnit.mV)
                {
                    rangeBox.LowLimit = this._inputRangemV.LrvLimit;
                    rangeBox.HighLimit = this._inputRangemV.UrvLimit;
                    rangeBox.RangeText = string.Format("({0}~{1}){2}", rangeBox.LowLimit, rangeBox.HighLimit, rangeBox.Unit.Name);
                }
                else
                {
                    rangeBox.LowLimit = this._inputRangeHz.LrvLimit;
                    rangeBox.HighLimit = this._inputRangeHz.UrvLimit;
                    rangeBox.RangeText = string.Format("({0}~{1}){2}", rangeBox.LowLimit, rangeBox.HighLimit, rangeBox.Unit.Name);
                }
            }
        }
        /// <summary>
        /// Offers the flow units and switches only the dialog's unit. The fixed 0 to 1000000 limits
        /// and the hint text set in lbOutPut_Tapped stay as they were.
        /// </summary>
        private void OutputRangeBox_UnitHandle(NumericRangeBox rangeBox, ucButton btnUnit, Unit unit)
        {
            Unit selectedUnit = null;
            
            using (SelectionsBoxForm sbf = new SelectionsBoxForm(UnitSelectHelp.FlowUnits, unit))
            {
                sbf.Title = rangeBox.Title;

                if (sbf.ShowDialog() == DialogResult.OK)
                {
                    selectedUnit = sbf.unit;
                }
            }

            if (selectedUnit != null)
            {
                rangeBox.Unit = selectedUnit;
            }
        }
        #endregion
    }
}
