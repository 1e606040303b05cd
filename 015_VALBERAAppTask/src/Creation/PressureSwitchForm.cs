/*
 * Lets the user create, edit or view a pressure switch instrument on a touch form. The constructor
 * builds two flip tab pages of list items. RefreshTaskInfo then fills the working fields either
 * from the task's existing PressureSwitch or from a static creation profile that all instances
 * share. The tap and selection handlers change those fields: range, pressure type, set point,
 * accuracy, deadband and action type. They also redraw the affected item text, converting or
 * clamping dependent values when the range or pressure type changes. On save, NewAndEdit builds a
 * new PressureSwitch from the fields. In edit mode it applies that to the existing instrument;
 * otherwise it adds it to the instrument table and writes the values back into the profile as the
 * next defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.App.Task.CreationProfile;
using VALBERA.App.Task.RunningInfoForm;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Search;
using VALBERA.Module.Common;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using DIInstrument = VALBERA.Documenting.DataInterface.Instruments.DIInstrument;
using PressureType = SelreFen.Application.Core.PressureType;
using InstrumentTableManager = VALBERA.Documenting.DataAccess.InstrumentTableManager;

using SwitchCategory = VALBERA.Module.Common.SwitchCategory;

using VALBERA.UI.Fieldbus;

namespace VALBERA.App.Task.Creation
{
    public class PressureSwitchForm : InstrumentInfoForm
    {
        /// <summary>
        /// Shared by every instance. It is loaded once by the static constructor and saved by
        /// NewAndEdit after each new instrument, so a fresh form starts from the last values
        /// created.
        /// </summary>
        private readonly static SwitchCreationSettings PSProfile;

        /// <summary>
        /// Current input range. Its unit and decimals control how the set point and deadband are
        /// converted, rounded and shown, and lbInPut_Tapped replaces it after each accepted edit.
        /// </summary>
        private TPressureRange inPutRange;

        private ucFlipTabControl _tabControl = null;
        private ucFlipTabPage _firstTabPage = null;
        private ucFlipTabPage _secondTabPage = null;

        ucListItem lbName = null;
        ucListItem lbSN = null;
        ucListItem lbOwner = null;
        ucListItem lbManufacturer = null;
        ucListItem lbLocation = null;
        ucListItem lbModel = null;
        ucListItem lbNote = null;

        ucListComboItem lcPType = null;
        ucListItem lbInPut = null;
        ucListItem lbSetPoint = null;
        ucListItem lbAccuracy = null;

        ucListComboItem lcSwitchType = null;
        ucListItem lbDeadband = null;

        /// <summary>
        /// Working values edited by the handlers and read by NewAndEdit; the list items only
        /// display them as text.
        /// </summary>
        PressureType _pressureType = PressureType.Gauge;
        private SwitchSetActionType _actionType;
        private double _setPoint;
        private double _deadbandMin;
        private double _deadbandMax;
        private double _accuracy;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Loads the profile before any instance exists, because RefreshTaskInfo reads it in new
        /// mode.
        /// </summary>
        static PressureSwitchForm()
        {
            PSProfile = SwitchCreationSettings.PressureSwitchProfile;
            PSProfile.Load();
        }

        /// <summary>
        /// The order matters: InitialTabControl must create the list items before RefreshTaskInfo
        /// writes text into them and selects combo options.
        /// </summary>
        public PressureSwitchForm(String category, CreationMode mode, TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            InitializeComponent();
            _runInfoFormType = typeof(PressureSwitchRunInfoForm);
            
            // Layout is suspended while about a dozen child controls are created and positioned.
            SuspendLayout();            
            InitialTabControl();
            RefreshTaskInfo();
            ResumeLayout(false);
        }

        /// <summary>
        /// Places the tab control below the header at y=120 and stacks 75-pixel rows on each page.
        /// The first page holds identity, range, accuracy and set point; the second holds action
        /// type, deadband and the descriptive fields. It then enables items and buttons according
        /// to the creation mode.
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

            //First TabPage of FlipTabControl
            lbName = new ucListItem();
            lbName.Size = new Size(480, 75);
            lbName.Location = new Point(0, 0);
            lbName.Parent = _firstTabPage;
            lbName.HeadText = string.Format("{0}", StringsManager.GetString("Name"));
            // The yellow asterisk marks the two fields that NewAndEdit refuses to save when empty.
            lbName.TailAdditionalText = "*";
            lbName.TailAdditionalTextColor = Color.Yellow;
            lbName.Tapped += keypadEdit_Tapped;

            lbSN = new ucListItem();
            lbSN.Size = new Size(480, 75);
            lbSN.Location = new Point(0, 75);
            lbSN.Parent = _firstTabPage;
            lbSN.HeadText = string.Format("{0}", StringsManager.GetString("SN"));
            lbSN.TailAdditionalText = "*";
            lbSN.TailAdditionalTextColor = Color.Yellow;
            lbSN.Tapped += keypadEdit_Tapped;

            lbModel = new ucListItem();
            lbModel.Size = new Size(480, 75);
            lbModel.Location = new Point(0, 150);
            lbModel.Parent = _firstTabPage;
            lbModel.HeadText = StringsManager.GetString("Model");
            lbModel.Tapped += keypadEdit_Tapped;

            lcPType = new ucListComboItem();
            lcPType.Size = new Size(480, 75);
            lcPType.Location = new Point(0, 225);
            lcPType.Alignment = Alignment.MiddleRight;
            lcPType.HeadTextAlignment = Alignment.MiddleLeft;
            lcPType.Parent = _firstTabPage;
            lcPType.LocalizableHeadTextKeyword = "Settings_PressureType";
            // SelectedIndex is cast directly to and from PressureType, so this option order must
            // follow that enum's numbering.
            lcPType.LocalizeableOptionsTextKeywords = new String[] { "PressureType_Gauge", "PressureType_Absolute", "PressureType_Differential" };
            // One blank entry per option keyword.
            lcPType.OptionsTexts = new String[] { "", "", "" };
            lcPType.OnOptionsSelectedChanged += lcPType_OnOptionsSelectedChanged;

            lbInPut = new ucListItem();
            lbInPut.Size = new Size(480, 75);
            lbInPut.Location = new Point(0, 300);
            lbInPut.Parent = _firstTabPage;
            lbInPut.HeadText = StringsManager.GetString("Range");
            lbInPut.Tapped += new System.EventHandler(lbInPut_Tapped);

            lbAccuracy = new ucListItem();
            lbAccuracy.Size = new Size(480, 75);
            lbAccuracy.Location = new Point(0, 375);
            lbAccuracy.Parent = _firstTabPage;
            lbAccuracy.HeadText = StringsManager.GetString("Accuracy");
            lbAccuracy.Tapped += new System.EventHandler(lbAccuracy_Tapped);

            lbSetPoint = new ucListItem();
            lbSetPoint.Size = new Size(480, 75);
            lbSetPoint.Location = new Point(0, 450);
            lbSetPoint.Parent = _firstTabPage;
            lbSetPoint.HeadText = StringsManager.GetString("Setpoint");
            lbSetPoint.Tapped += new System.EventHandler(lbSetPoint_Tapped);

            //Second TabPage of FlipTabControl
            lcSwitchType = new ucListComboItem();
            lcSwitchType.Size = new Size(480, 75);
            lcSwitchType.Location = new Point(0, 0);
            lcSwitchType.Alignment = Alignment.MiddleRight;
            lcSwitchType.HeadTextAlignment = Alignment.MiddleLeft;
            lcSwitchType.Parent = _secondTabPage;
            lcSwitchType.LocalizableHeadTextKeyword = "SetActionType";
            // When loading, index 0 is chosen for SwitchSetActionType.High and 1 otherwise; the
            // change handler casts the index straight to SwitchSetActionType.
            lcSwitchType.LocalizeableOptionsTextKeywords = new String[] { "Open", "Closed" };
            lcSwitchType.OptionsTexts = new String[] { "", "" };
            lcSwitchType.OnOptionsSelectedChanged += lcSwitchType_OnOptionsSelectedChanged;

            lbDeadband = new ucListItem();
            lbDeadband.Size = new Size(480, 75);
            lbDeadband.Location = new Point(0, 75);
            lbDeadband.Parent = _secondTabPage;
            lbDeadband.HeadText = StringsManager.GetString("Task_Deadband");
            lbDeadband.Tapped += lbDeadband_Tapped;

            lbOwner = new ucListItem();
            lbOwner.Size = new Size(480, 75);
            lbOwner.Location = new Point(0, 225);
            lbOwner.Parent = _secondTabPage;
            lbOwner.HeadText = StringsManager.GetString("Owner");
            lbOwner.Tapped += keypadEdit_Tapped;

            lbManufacturer = new ucListItem();
            lbManufacturer.Location = new Point(0, 150);
            lbManufacturer.Size = new Size(480, 75);
            lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
            lbManufacturer.Tapped += keypadEdit_Tapped;
            lbManufacturer.Parent = _secondTabPage;

            lbLocation = new ucListItem();
            lbLocation.Size = new Size(480, 75);
            lbLocation.Location = new Point(0, 300);
            lbLocation.Parent = _secondTabPage;
            lbLocation.HeadText = StringsManager.GetString("Location");
            lbLocation.Tapped += keypadEdit_Tapped;

            lbNote = new ucListItem();
            lbNote.Size = new Size(480, 75);
            lbNote.Location = new Point(0, 375);
            lbNote.Parent = _secondTabPage;
            lbNote.HeadText = StringsManager.GetString("Note");
            lbNote.Tapped += keypadEdit_Tapped;

            _tabControl.SelectedIndex = 0;

            // View mode turns every item into a read-only label, hides Save and shows Menu and
            // Execute.
            if (CreationMode == CreationMode.VIEW)
            {
                lbName.Enabled = lbSN.Enabled = lbOwner.Enabled = lbManufacturer.Enabled = lbLocation.Enabled = lbModel.Enabled = lbNote.Enabled = false;

                lcPType.Enabled = lbAccuracy.Enabled = lbInPut.Enabled = lbSetPoint.Enabled = lcSwitchType.Enabled = lbDeadband.Enabled = false;

                btnSave.Visible = false;
                btnMenu.Visible = btnExecute.Visible = true;

                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = ListItemStyle.Label;
                lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbSetPoint.ItemStyle = lbDeadband.ItemStyle = ListItemStyle.Label;

                lcPType.TailImageVisible = lcSwitchType.TailImageVisible = false;
            }
            else if (CreationMode == CreationMode.EDIT)
            {
                // Once the instrument has recorded results, the values that define the measurement
                // are locked. The descriptive fields below stay editable.
                if (RefTask.Instrument.ResultCount > 0)
                {
                    lcPType.Enabled = lbAccuracy.Enabled = lbInPut.Enabled = lcSwitchType.Enabled = lbSetPoint.Enabled = lbDeadband.Enabled = false;
                    lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbSetPoint.ItemStyle = lbDeadband.ItemStyle = ListItemStyle.Label;
                    lcPType.TailImageVisible = lcSwitchType.TailImageVisible = false;
                }
                else
                {
                    lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbSetPoint.ItemStyle = lbDeadband.ItemStyle = ListItemStyle.Edit;
                    lcPType.TailImageVisible = lcSwitchType.TailImageVisible = true;
                }

                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = ListItemStyle.Edit;


                // In edit mode Save is the only button and is stretched across the bottom of the
                // 800-pixel-high client area.
                btnMenu.Visible = btnExecute.Visible = false;
                btnSave.Size = new Size(480, 60);
                btnSave.Location = new Point(0, 740);
                btnSave.Visible = true;
            }
            else
            {
                // New mode: Save and Execute are shown, and the items keep their default style and
                // enabled state.
                btnMenu.Visible = false;
                btnSave.Visible = btnExecute.Visible = true;
            }
        }

        /// <summary>
        /// Fills the working fields from one of two sources, then formats every value-bearing item.
        /// Descriptive items are only filled from an existing switch; in new mode all of them
        /// except the generated name stay as constructed.
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            if (RefTask != null && RefTask.Instrument is PressureSwitch)
            {
                var pressureSwitch = RefTask.Instrument as PressureSwitch;
                // Rebuilds the range as a TPressureRange carrying the switch's own pressure type,
                // so later type changes can update it in place.
                inPutRange = new TPressureRange("", (pressureSwitch as PressureInstrument).InputRange.LRV, (pressureSwitch as PressureInstrument).InputRange.URV, (PressureUnit)(pressureSwitch as PressureInstrument).InputRange.Unit, pressureSwitch.PType, (pressureSwitch as PressureInstrument).InputRange.Digits);
                _setPoint = pressureSwitch.SetPoint;
                _pressureType = pressureSwitch.PType;
                // Accuracy comes from the first error's tolerance, read as a SpanErrorTolerance,
                // the same shape NewAndEdit writes.
                _accuracy = ((pressureSwitch as Instrument).TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy;
                _actionType = pressureSwitch.SetActionType;
                _deadbandMin = pressureSwitch.DeadbandMin;
                _deadbandMax = pressureSwitch.DeadbandMax;

                lbName.TailText = (pressureSwitch as Instrument).Name;
                lbSN.TailText = (pressureSwitch as Instrument).SN;
                lbOwner.TailText = (pressureSwitch as Instrument).Owner;
                lbManufacturer.TailText = (pressureSwitch as Instrument).Manufacturer;
                lbLocation.TailText = (pressureSwitch as Instrument).Location;
                lbModel.TailText = (pressureSwitch as Instrument).Model;
                lbNote.TailText = (pressureSwitch as Instrument).Note;
            }
            else
            {
                // Profile path. GetInputRange is asked for kPa, and the resulting range takes the
                // profile's pressure type.
                _pressureType = PSProfile.PType;               
                var inputRangeKPa = GetInputRange(PSProfile, PressureUnit.kPa);
                inPutRange = new TPressureRange("", inputRangeKPa.LRV, inputRangeKPa.URV, (PressureUnit)inputRangeKPa.Unit, _pressureType, inputRangeKPa.Digits);

                _deadbandMin = PSProfile.DeadbandMin;
                _deadbandMax = PSProfile.DeadbandMax;
                _actionType = PSProfile.SetActionType;
                _setPoint = PSProfile.SetPoint;
                _accuracy = PSProfile.Accuracy;

                // The profile name is passed through GenerateNameIncreasedByNumber to give the new
                // switch its default name.
                lbName.TailText = GenerateNameIncreasedByNumber(PSProfile.Name);
            }

            // Accuracy is always shown with 3 decimals; the set point and deadband use the range's
            // decimals and unit.
            lcPType.SelectedIndex = (int)_pressureType;
            lbInPut.TailText = inPutRange.RangeText;
            lbSetPoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, inPutRange.Decimals), inPutRange.UnitName);
            lcSwitchType.SelectedIndex = _actionType == SwitchSetActionType.High ? 0 : 1;
            lbAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3));
            lbDeadband.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_deadbandMin, inPutRange.Decimals), TextConverter.Format(_deadbandMax, inPutRange.Decimals), inPutRange.PUnit.Name);
        }

        /// <summary>
        /// Applies the newly chosen pressure type to the range, then shifts the set point by 100
        /// kPa expressed in the range unit. It adds the shift when moving to Absolute and subtracts
        /// it when leaving Absolute; Gauge to Differential and back gives no shift. Example: a kPa
        /// range with 2 decimals and a set point of 50 becomes 150.00 on Absolute and 50.00 again
        /// on Gauge; for a bar range the shift is 1.
        /// </summary>
        private void lcPType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            TPressureRange.SetPUnitAndPType(inPutRange, inPutRange.PUnit, ((PressureType)(lcPType.SelectedIndex)), inPutRange);
            lbInPut.TailText = inPutRange.RangeText;

            // Captured before _pressureType is overwritten below, so the handler can tell whether
            // the previous type was Absolute.
            int originType = (int)_pressureType;
            PressureType currentType = (PressureType)(lcPType.SelectedIndex);

            // Only inside this branch are the set point shifted and _pressureType updated. If the
            // range unit is not a PressureUnit, the range still takes the new type but
            // _pressureType keeps the old one.
            if ((inPutRange.Unit) is PressureUnit)
            {
                if (currentType == PressureType.Absolute)
                {
                    _setPoint += Math.Round(Units.Convert(100f, PressureUnit.kPa, inPutRange.Unit), inPutRange.Decimals);
                }
                else if (originType == (int)PressureType.Absolute)
                {
                    _setPoint -= Math.Round(Units.Convert(100f, PressureUnit.kPa, inPutRange.Unit), inPutRange.Decimals);

                }
                _pressureType = currentType;
                lbSetPoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, inPutRange.Decimals), inPutRange.UnitName);
            }
        }

        /// <summary>
        /// Chooses an accuracy from PressureSwitch.AccuracyArray. Cancelling keeps the old value,
        /// and the label is redrawn in both cases.
        /// </summary>
        void lbAccuracy_Tapped(object sender, EventArgs e)
        {
            using (AccuracyEditForm accFrm = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%", PressureSwitch.AccuracyArray))
            {
                if (accFrm.ShowDialog() == DialogResult.OK)
                {
                    _accuracy = accFrm.Accuracy;
                }

                lbAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3));
            }
        }

        /// <summary>
        /// Edits the range, then keeps the dependent values consistent with it: conversion on a
        /// unit change, clamping of the set point and capping of the deadband.
        /// </summary>
        private void lbInPut_Tapped(object sender, System.EventArgs e)
        {
            // Saved before the edit so the set point and deadband can be converted from the old
            // unit.
            Unit prevUnit = inPutRange.Unit;
            TRange newRange = EditRange(lbInPut.HeadText, inPutRange);
            // A null result leaves the range untouched; the checks below still run against the
            // unchanged range.
            if (newRange != null)
            {
                // The new range keeps the current pressure type rather than any type carried by
                // the edited range.
                inPutRange = new TPressureRange("", newRange.LRV, newRange.URV, (PressureUnit)newRange.Unit, _pressureType, newRange.Digits);
                lbInPut.TailText = inPutRange.RangeText;
            }


            if (prevUnit.Id != inPutRange.Unit.Id)
            {
                // The values are converted from the previous unit to the new one and rounded.
                _setPoint = Math.Round(Unit.Convert(_setPoint, prevUnit, inPutRange.Unit), inPutRange.Digits);
                _deadbandMax = Math.Round(Unit.Convert(_deadbandMax, prevUnit, inPutRange.Unit), inPutRange.Decimals);
                _deadbandMin = Math.Round(Unit.Convert(_deadbandMin, prevUnit, inPutRange.Unit), inPutRange.Decimals);
                lbSetPoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, inPutRange.Decimals), inPutRange.UnitName);
                lbDeadband.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_deadbandMin, inPutRange.Decimals), TextConverter.Format(_deadbandMax, inPutRange.Decimals), inPutRange.PUnit.Name);
            }

            // Min and Max are used because LRV may be larger than URV.
            double minRange = Math.Min(inPutRange.LRV, inPutRange.URV);
            double maxRangle = Math.Max(inPutRange.LRV, inPutRange.URV);

            // Clamps the set point into the range. Example: range 0 to 1000 with set point 1200
            // gives 1000; set point -5 gives 0.
            if (_setPoint > maxRangle || _setPoint < minRange)
            {
                _setPoint = _setPoint > maxRangle ? maxRangle : _setPoint;
                _setPoint = _setPoint < minRange ? minRange : _setPoint;
                lbSetPoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, inPutRange.Decimals), inPutRange.UnitName);
            }

            // Only the upper deadband is checked. It is reset to the full span. Example: range 200
            // to 500 with deadbandMax 600 gives 300.
            if (_deadbandMax > maxRangle)
            {
                _deadbandMax = Math.Abs(inPutRange.URV - inPutRange.LRV);
                lbDeadband.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_deadbandMin, inPutRange.Decimals), TextConverter.Format(_deadbandMax, inPutRange.Decimals), inPutRange.PUnit.Name);
            }
        }

        /// <summary>
        /// The numeric box limits entry to LRV..URV of the current range. An accepted value is
        /// rounded to the range's decimals; cancelling changes nothing.
        /// </summary>
        private void lbSetPoint_Tapped(object sender, System.EventArgs e)
        {
            using (var nBox = new NumericBox())
            {
                nBox.Value = _setPoint;
                nBox.Decimals = inPutRange.Decimals;
                nBox.LowLimit = inPutRange.LRV;
                nBox.HighLimit = inPutRange.URV;
                nBox.Title = StringsManager.GetString("Setpoint");
                nBox.RangeText = string.Format("({0}~{1}){2}", TextConverter.Format(nBox.LowLimit, inPutRange.Decimals), TextConverter.Format(nBox.HighLimit, inPutRange.Decimals), inPutRange.PUnit.Name);

                if (nBox.ShowDialog() == DialogResult.OK)
                {
                    _setPoint = Math.Round(nBox.Value, inPutRange.Decimals);
                    lbSetPoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, inPutRange.Decimals), inPutRange.UnitName);
                }
            }
        }

        /// <summary>
        /// Returns false only when the name or serial number is empty; otherwise it saves and
        /// returns true.
        /// </summary>
        protected override bool NewAndEdit()
        {
            if (string.IsNullOrEmpty(lbName.TailText) || string.IsNullOrEmpty(lbSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameSNCannotBeEmpty"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Search key built from the descriptive texts of the list items.
            var fuzzySerachKey = new TaskFuzzySearchKey(lbName.TailText, lbSN.TailText, lbOwner.TailText, lbLocation.TailText, lbNote.TailText, lbManufacturer.TailText);
            // The error model is a single segment spanning the whole input range with a span
            // tolerance of the current accuracy at 3 decimals. The switch category is always Oiel.
            var ins = new PressureSwitch(lbName.TailText, lbSN.TailText, lbNote.TailText, lbManufacturer.TailText, lbOwner.TailText, lbLocation.TailText, lbModel.TailText, CreationFlag.Normal
                                         , inPutRange, new TError(new SegmentError(ErrorType.Normal, new SegmentInfo(inPutRange.LRV, inPutRange.URV, inPutRange.Unit), new SpanErrorTolerance(new TValue(_accuracy, 3))))
                                         , null, _groupID, 0, fuzzySerachKey, _pressureType, new TValue(_setPoint), _actionType, SwitchCategory.Oiel, _deadbandMin, _deadbandMax);

            #region NewAndEdit
            if (CreationMode == CreationMode.EDIT)
            {
                // The edited values are copied into the existing instrument when it is present.
                // The table update below runs either way.
                if (RefTask.Instrument != null)
                    RefTask.Instrument.Edit(ins);
                InstrumentTableManager.Update((DIInstrument)RefTask.Instrument);
            }
            else
            {
                InstrumentTableManager.Add(ins);
                // The form's task now wraps the newly added instrument.
                RefTask = new TTask(ins);

                // Stores the values just saved so the next new pressure switch form opens with
                // them; the range is stored in its current unit along with that unit's id.
                PSProfile.Name = lbName.TailText;
                PSProfile.InputLRV = inPutRange.LRV;
                PSProfile.InputURV = inPutRange.URV;
                PSProfile.InputDigits = inPutRange.Digits;
                PSProfile.InputUnitId = inPutRange.Unit.Id;
                PSProfile.PType = _pressureType;
                PSProfile.DeadbandMax = _deadbandMax;
                PSProfile.DeadbandMin = _deadbandMin;
                PSProfile.SetActionType = _actionType;
                PSProfile.SwitchCateGory = SwitchCategory.Oiel;
                PSProfile.SetPoint = _setPoint;
                PSProfile.Accuracy = _accuracy;
                PSProfile.Save();
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Deadband limits run from 0 to URV minus LRV. Example: a range of 0 to 600 allows
        /// (0~600). Accepted bounds are rounded to the range's decimals; cancelling keeps the old
        /// ones, and the label is redrawn in both cases.
        /// </summary>
        private void lbDeadband_Tapped(object sender, EventArgs e)
        {
            double min = 0;
            double max = inPutRange.URV - inPutRange.LRV;
            string desText = string.Format("({0}~{1}){2}", TextConverter.Format(min, inPutRange.Decimals), TextConverter.Format(max, inPutRange.Decimals), inPutRange.PUnit.Name);
            string title = StringsManager.GetString("Task_Deadband");
            using (var doubleRange = new NumericRangeBox(title, _deadbandMin, _deadbandMax, min, max, inPutRange.Decimals, inPutRange.Unit))
            {
                doubleRange.RangeText = desText;
                if (doubleRange.ShowDialog() == DialogResult.OK)
                {
                    _deadbandMax = Math.Round(doubleRange.Upper, inPutRange.Decimals);
                    _deadbandMin = Math.Round(doubleRange.Lower, inPutRange.Decimals);
                }

                lbDeadband.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_deadbandMin, inPutRange.Decimals), TextConverter.Format(_deadbandMax, inPutRange.Decimals), inPutRange.PUnit.Name);
            }
        }

        /// <summary>
        /// The selected index is cast straight to the action type, with no mapping.
        /// </summary>
        private void lcSwitchType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            _actionType = (SwitchSetActionType)lcSwitchType.SelectedIndex;
        }




        #region FormGenerater
        /// <summary>
        /// Disposes the designer container when present, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixes the client area at 480 by 800 with DPI-based scaling, matching the absolute
        /// positions used in InitialTabControl.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PressureSwitchForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Name = "PressureSwitchForm";
            this.Text = "PressureSwitchForm";
            this.ResumeLayout(false);

        }
        #endregion




    }
}
