/*
 * Provides the create, edit and view screen for an I/P converter instrument, built on the shared
 * instrument info form. A static settings profile is loaded once and supplies the defaults for new
 * instruments. The constructor builds two tab pages of tappable rows, then fills them, from the
 * task's instrument if one exists or from the profile if not. Tap handlers open editor dialogs and
 * keep the form's range, pressure type, transfer function and accuracy fields in step with the
 * visible rows. On save, NewAndEdit builds an instrument from those fields and either updates the
 * existing record or adds a new one and writes the choices back to the profile.
 */
using VALBERA.App.Task.CreationProfile;
using VALBERA.App.Task.TestForm.Components;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Search;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Resources;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALBERA.App.Task.Creation
{
    public class IPConverterForm : InstrumentInfoForm
    {
        /// <summary>
        /// Shared by every instance of this form: it gives the defaults for a new instrument, and
        /// each successful creation overwrites it and saves it.
        /// </summary>
        private static IPConvertCreationSettings IPProfile;

        static IPConverterForm()
        {
            // Runs once, before the first form is built, so every form reads the same profile that
            // was loaded here.
            IPProfile = IPConvertCreationSettings.IPConvertGaugeSettings;
            IPProfile.Load();
        }

        private ucFlipTabControl _tabControl = null;
        private ucFlipTabPage _firstTabPage = null;
        private ucFlipTabPage _secondTabPage = null;

        private ucListItem lbName = null;
        private ucListItem lbSN = null;
        private ucListItem lbOwner = null;
        private ucListItem lbLocation = null;
        private ucListItem lbModel = null;
        private ucListItem lbNote = null;
        private ucListItem lbManufacturer = null;
        private ucListComboItem lcPType = null;
        private ucListItem lbInPut = null;
        private ucListItem lbOutPut = null;
        private ucListComboItem lcXferFunTypes = null;
        private ucListItem lbAccuracy = null;

        /// <summary>
        /// The working values below are what NewAndEdit saves; the row texts only display them,
        /// apart from the descriptive text rows, which are read directly.
        /// </summary>
        private PressureType _pressureType = PressureType.Gauge;
        private TRange inPutRange = null;
        private TPressureRange outPutRange = null;

        private XferFunType xferFunType;
        private double _accuracy;

        private IContainer components = null;

        /// <summary>
        /// The base constructor runs first, so CreationMode and RefTask are set before
        /// InitialTabControl and RefreshTaskInfo read them.
        /// </summary>
        public IPConverterForm(string category, CreationMode mode, VALBERA.Documenting.TTask refTask, System.Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            InitializeComponent();
            // Records which running-info form type goes with this task kind, for the base form to
            // use.
            _runInfoFormType = typeof(VALBERA.App.Task.RunningInfoForm.IPConverterRunInfoForm);

            // RefreshTaskInfo writes into the rows that InitialTabControl creates, so the two
            // calls must stay in this order. Layout is suspended while both run.
            this.SuspendLayout();
            InitialTabControl();
            RefreshTaskInfo();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds both tab pages as stacks of 480×75 rows and then enables or hides controls by
        /// CreationMode. The first page holds seven rows at y = 0, 75, …, 450. The second page
        /// holds five rows at y = 0 to 300, and the order there comes from the Location values, not
        /// from the order the rows are created in.
        /// </summary>
        private void InitialTabControl()
        {
            _tabControl = new ucFlipTabControl();
            // Starts below the form's header area at y = 120. With a height of 620 it ends at y =
            // 740, which is where the full-width save button is placed in edit mode.
            _tabControl.Location = new Point(0, 120);
            _tabControl.Size = new Size(480, 620);
            _tabControl.Parent = this;

            _firstTabPage = new ucFlipTabPage();
            _secondTabPage = new ucFlipTabPage();

            _tabControl.Controls.Add(_firstTabPage);
            _tabControl.Controls.Add(_secondTabPage);
            #region _firstTabPage
            #region 名称
            lbName = new ucListItem();
            lbName.Size = new Size(480, 75);
            lbName.Location = new Point(0, 0);
            lbName.Parent = _firstTabPage;
            lbName.HeadText = string.Format("{0}", StringsManager.GetString("Name"));
            // The yellow asterisk marks the required fields. NewAndEdit rejects a save when Name
            // or SN is empty.
            lbName.TailAdditionalText = "*";
            lbName.TailAdditionalTextColor = Color.Yellow;
            lbName.Tapped += new EventHandler(keypadEdit_Tapped);
            #endregion

            #region 编号
            lbSN = new ucListItem();
            lbSN.Size = new Size(480, 75);
            lbSN.Location = new Point(0, 75);
            lbSN.Parent = _firstTabPage;
            lbSN.HeadText = string.Format("{0}", StringsManager.GetString("SN"));
            lbSN.TailAdditionalText = "*";
            lbSN.TailAdditionalTextColor = Color.Yellow;
            lbSN.Tapped += new EventHandler(keypadEdit_Tapped);
            #endregion

            #region 型号
            lbModel = new ucListItem();
            lbModel.Size = new Size(480, 75);
            lbModel.Location = new Point(0, 150);
            lbModel.Parent = _firstTabPage;
            lbModel.HeadText = StringsManager.GetString("Model");
            lbModel.Tapped += new EventHandler(keypadEdit_Tapped);
            #endregion

            #region 压力类型
            lcPType = new ucListComboItem();
            lcPType.Size = new Size(480, 75);
            lcPType.Location = new Point(0, 225);
            lcPType.Alignment = Alignment.MiddleRight;
            lcPType.HeadTextAlignment = Alignment.MiddleLeft;
            lcPType.Parent = _firstTabPage;
            lcPType.LocalizableHeadTextKeyword = "Settings_PressureType";
            // Index and enum are cast directly in both directions, (int)_pressureType in
            // RefreshTaskInfo and (PressureType)SelectedIndex in the change handler. This keyword
            // order must therefore follow PressureType's numeric values.
            lcPType.LocalizeableOptionsTextKeywords = new string[] { "PressureType_Gauge", "PressureType_Absolute", "PressureType_Differential" };
            // Empty placeholders, one per option. The visible option texts come from the
            // localizable keywords above.
            lcPType.OptionsTexts = new string[] { string.Empty, string.Empty, string.Empty };
            lcPType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcPType_OnOptionsSelectedChanged);
            #endregion

            #region 输入
            lbInPut = new ucListItem();
            lbInPut.Size = new Size(480, 75);
            lbInPut.Location = new Point(0, 300);
            lbInPut.Parent = _firstTabPage;
            lbInPut.HeadText = StringsManager.GetString("Task_Input");
            lbInPut.Tapped += new EventHandler(lbInPut_Tapped);
            #endregion

            #region 输出
            lbOutPut = new ucListItem();
            lbOutPut.Size = new Size(480, 75);
            lbOutPut.Location = new Point(0, 375);
            lbOutPut.Parent = _firstTabPage;
            lbOutPut.HeadText = StringsManager.GetString("Task_Output");
            lbOutPut.Tapped += new EventHandler(lbOutPut_Tapped);
            #endregion

            #region 精度
            lbAccuracy = new ucListItem();
            lbAccuracy.Size = new Size(480, 75);
            lbAccuracy.Location = new Point(0, 450);
            lbAccuracy.Parent = _firstTabPage;
            lbAccuracy.HeadText = StringsManager.GetString("Accuracy");
            lbAccuracy.Tapped += new EventHandler(lbAccuracy_Tapped);
            #endregion
            #endregion

            #region _secondTabPage
            #region 转换函数
            lcXferFunTypes = new ucListComboItem();
            lcXferFunTypes.Size = new Size(480, 75);
            lcXferFunTypes.Location = new Point(0, 0);
            lcXferFunTypes.Alignment = Alignment.MiddleRight;
            lcXferFunTypes.HeadTextAlignment = Alignment.MiddleLeft;
            lcXferFunTypes.Parent = _secondTabPage;
            lcXferFunTypes.LocalizableHeadTextKeyword = "Task_TransferFunction";
            // Index 0 is Linear and index 1 is SquareRoot. RefreshTaskInfo and the change handler
            // both rely on this order.
            lcXferFunTypes.LocalizeableOptionsTextKeywords = new string[] { EnumDescription.GetEnumDescription(XferFunType.Linear), EnumDescription.GetEnumDescription(XferFunType.SquareRoot) };
            lcXferFunTypes.OptionsTexts = new string[] { string.Empty, string.Empty };
            lcXferFunTypes.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcXferFunTypes_OnOptionsSelectedChanged);
            #endregion

            #region Owner
            lbOwner = new ucListItem();
            lbOwner.Size = new Size(480, 75);
            lbOwner.Location = new Point(0, 150);
            lbOwner.Parent = _secondTabPage;
            lbOwner.HeadText = StringsManager.GetString("Owner");
            lbOwner.Tapped += new EventHandler(keypadEdit_Tapped);
            #endregion

            #region Manufacturer
            lbManufacturer = new ucListItem();
            lbManufacturer.Location = new Point(0, 75);
            lbManufacturer.Size = new Size(480, 75);
            lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
            lbManufacturer.Tapped += new EventHandler(keypadEdit_Tapped);
            lbManufacturer.Parent = _secondTabPage;
            #endregion

            #region Location
            lbLocation = new ucListItem();
            lbLocation.Size = new Size(480, 75);
            lbLocation.Location = new Point(0, 225);
            lbLocation.Parent = _secondTabPage;
            lbLocation.HeadText = StringsManager.GetString("Location");
            lbLocation.Tapped += new EventHandler(keypadEdit_Tapped);
            #endregion

            #region 备注
            lbNote = new ucListItem();
            lbNote.Size = new Size(480, 75);
            lbNote.Location = new Point(0, 300);
            lbNote.Parent = _secondTabPage;
            lbNote.HeadText = StringsManager.GetString("Note");
            lbNote.Tapped += new EventHandler(keypadEdit_Tapped);
            #endregion
            #endregion

            //设置默认选项
            _tabControl.SelectedIndex = 0;
            #region 根据不同状态设置状态
            // View mode shows a read-only record: every row is disabled and drawn as a plain
            // value, the combo arrows are hidden, and Menu and Execute replace Save.
            if (CreationMode == CreationMode.VIEW)
            {
                this.lbNote.Enabled = this.lbModel.Enabled = this.lbLocation.Enabled = this.lbManufacturer.Enabled = this.lbOwner.Enabled = this.lbSN.Enabled = this.lbName.Enabled
                    = this.lcPType.Enabled = this.lbAccuracy.Enabled = this.lbInPut.Enabled = this.lbOutPut.Enabled = this.lcXferFunTypes.Enabled = false;
                this.btnSave.Visible = false;
                this.btnMenu.Visible = this.btnExecute.Visible = true;
                this.lbName.ItemStyle = this.lbSN.ItemStyle = this.lbOwner.ItemStyle = this.lbManufacturer.ItemStyle = this.lbLocation.ItemStyle = this.lbModel.ItemStyle = this.lbNote.ItemStyle = ListItemStyle.Value;
                this.lbInPut.ItemStyle = this.lbAccuracy.ItemStyle = this.lbOutPut.ItemStyle = ListItemStyle.Value;
                this.lcPType.TailImageVisible = this.lcXferFunTypes.TailImageVisible = false;
            }
            else if (CreationMode == CreationMode.EDIT)
            {
                // Once the instrument has results, the fields that define the measurement are
                // locked: input, output, accuracy, pressure type and transfer function. The
                // descriptive text fields stay editable.
                if (RefTask.Instrument.ResultCount > 0)
                {
                    this.lcXferFunTypes.Enabled = this.lbOutPut.Enabled = this.lbInPut.Enabled = this.lbAccuracy.Enabled = this.lcPType.Enabled = false;
                    this.lbInPut.ItemStyle = this.lbAccuracy.ItemStyle = this.lbOutPut.ItemStyle = ListItemStyle.Value;
                    this.lcPType.TailImageVisible = this.lcXferFunTypes.TailImageVisible = false;
                }
                else
                {
                    this.lbInPut.ItemStyle = this.lbAccuracy.ItemStyle = this.lbOutPut.ItemStyle = ListItemStyle.Sign;
                    this.lcPType.TailImageVisible = this.lcXferFunTypes.TailImageVisible = true;
                }
                this.lbName.ItemStyle = this.lbSN.ItemStyle = this.lbOwner.ItemStyle = this.lbManufacturer.ItemStyle = this.lbLocation.ItemStyle = this.lbModel.ItemStyle = this.lbNote.ItemStyle = ListItemStyle.Sign;
                this.btnMenu.Visible = this.btnExecute.Visible = false;
                // In edit mode Save is the only bottom button, so it spans the full 480 width at y
                // = 740 and fills the rest of the 800-high client area.
                this.btnSave.Size = new Size(480, 60);
                this.btnSave.Location = new Point(0, 740);
                this.btnSave.Visible = true;
            }
            else
            {
                // New-instrument mode: Save and Execute are shown, and Menu is hidden.
                this.btnMenu.Visible = false;
                this.btnExecute.Visible = this.btnSave.Visible = true;
            }
            #endregion
        }

        protected override void RefreshTaskInfo()
        {
            // An existing I/P converter task loads its own values. Any other case, including no
            // task at all, falls back to the shared profile defaults.
            if (RefTask != null && RefTask.Instrument is VALBERA.Documenting.Instruments.IPConverter)
            {
                VALBERA.Documenting.Instruments.IPConverter instrument = RefTask.Instrument as VALBERA.Documenting.Instruments.IPConverter;
                inPutRange = instrument.InputRange;
                // The output range is rebuilt as a TPressureRange, so it also carries the
                // instrument's pressure type and unit as a PressureUnit.
                outPutRange = new TPressureRange(string.Empty, instrument.OutputRange.LRV, instrument.OutputRange.URV,
                    (PressureUnit)instrument.OutputRange.Unit, instrument.PType, instrument.OutputRange.Digits);
                _pressureType = instrument.PType;
                // Accuracy is read from the first error segment, which is expected to hold a span
                // tolerance, matching how NewAndEdit builds it.
                _accuracy = (double)(instrument.TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy;
                xferFunType = instrument.XferFunction.FunType;

                lbName.TailText = instrument.Name;
                lbSN.TailText = instrument.SN;
                lbOwner.TailText = instrument.Owner;
                lbManufacturer.TailText = instrument.Manufacturer;
                lbLocation.TailText = instrument.Location;
                lbModel.TailText = instrument.Model;
                lbNote.TailText = instrument.Note;
            }
            else
            {
                _pressureType = IPProfile.PType;
                // The default input is built in mA and the default output in kPa. The output is
                // then rewrapped with the profile's pressure type.
                inPutRange = GetInputRange(IPProfile, ElectricUnit.mA);
                TRange tempRange = GetOutputRange(IPProfile, PressureUnit.kPa);
                outPutRange = new TPressureRange(string.Empty, tempRange.LRV, tempRange.URV, (PressureUnit)tempRange.Unit, _pressureType, tempRange.Digits);
                xferFunType = (XferFunType)IPProfile.TransferFunctionCode;
                _accuracy = IPProfile.Accuracy;
                // A new instrument gets a name generated from the last name saved in the profile,
                // so repeated creations do not all start with the same name.
                lbName.TailText = GenerateNameIncreasedByNumber(IPProfile.Name);
            }

            // This block shows the working values the same way for both branches, so the rows
            // always match the fields NewAndEdit will save.
            lcPType.SelectedIndex = (int)_pressureType;
            lbInPut.TailText = inPutRange.RangeText;
            lbOutPut.TailText = outPutRange.RangeText;
            // Linear maps to index 0, and any other transfer function type maps to index 1
            // (SquareRoot).
            lcXferFunTypes.SelectedIndex = xferFunType == XferFunType.Linear ? 0 : 1;
            lbAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3, false));
        }

        /// <summary>
        /// Changing the pressure type keeps the output unit and updates the output range's pressure
        /// type in place, then redraws its text.
        /// </summary>
        private void lcPType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            TPressureRange.SetPUnitAndPType(outPutRange, outPutRange.PUnit, (PressureType)lcPType.SelectedIndex, outPutRange);
            lbOutPut.TailText = outPutRange.RangeText;
            // The field is updated last. Later output edits in lbOutPut_Tapped rebuild the range
            // with this value.
            _pressureType = (PressureType)lcPType.SelectedIndex;
        }

        /// <summary>
        /// The editor offers the accuracy choices defined on the IPConverter type, with "%" as the
        /// unit.
        /// </summary>
        private void lbAccuracy_Tapped(object sender, EventArgs e)
        {
            using (AccuracyEditForm accuracyForm = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%", VALBERA.Documenting.Instruments.IPConverter.AccuracyArray))
            {
                if (accuracyForm.ShowDialog() == DialogResult.OK)
                {
                    _accuracy = accuracyForm.Accuracy;
                }
                // The label is redrawn even after Cancel. In that case it shows the unchanged
                // _accuracy.
                lbAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3, false));
            }
        }

        /// <summary>
        /// Opens the input-range dialog seeded with the current range. The range is replaced only
        /// when the dialog returns OK with a non-null Input. Cancel leaves both the field and the
        /// label unchanged.
        /// </summary>
        private void lbInPut_Tapped(object sender, EventArgs e)
        {
            TRange range = null;
            using (IPConverterInputForm ipConverterInputForm = new IPConverterInputForm(StringsManager.GetString("Task_Input"), inPutRange))
            {
                if (ipConverterInputForm.ShowDialog() == DialogResult.OK)
                {
                    range = ipConverterInputForm.Input;
                }

                if (range != null)
                {
                    inPutRange = range;
                    lbInPut.TailText = inPutRange.RangeText;
                }
            }
        }

        private void lbOutPut_Tapped(object sender, EventArgs e)
        {
            // EditRange returns null when nothing is accepted, and in that case the current output
            // stays as it is.
            TRange range = EditRange(lbOutPut.HeadText, outPutRange);
            if (range != null)
            {
                // The edited range is rewrapped with the current _pressureType, so the output
                // keeps the pressure type chosen in the combo.
                outPutRange = new TPressureRange(string.Empty, range.LRV, range.URV, (PressureUnit)range.Unit, _pressureType, range.Digits);
                lbOutPut.TailText = outPutRange.RangeText;
            }
        }

        private void lcXferFunTypes_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // The option index is cast straight to the enum, so index 0 gives Linear and index 1
            // gives SquareRoot.
            xferFunType = (XferFunType)lcXferFunTypes.SelectedIndex;
        }

        /// <summary>
        /// Called by the base form when saving. It returns false, with an error popup, when Name or
        /// SN is empty; otherwise it persists the instrument and returns true.
        /// </summary>
        protected override bool NewAndEdit()
        {
            if (string.IsNullOrEmpty(lbName.TailText) || string.IsNullOrEmpty(lbSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameSNCannotBeEmpty"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else
            {
                // The search key is built from the descriptive text fields, so the instrument can
                // be found later by any of them.
                TaskFuzzySearchKey searchKey = new TaskFuzzySearchKey(lbName.TailText, lbSN.TailText, lbOwner.TailText, lbLocation.TailText, lbNote.TailText, lbManufacturer.TailText);
                // A new instrument object is built in both modes. In edit mode it is only the
                // source of values copied into the existing instrument.
                VALBERA.Documenting.Instruments.IPConverter newInstrument = new VALBERA.Documenting.Instruments.IPConverter(
                    lbName.TailText,
                    lbSN.TailText,
                    lbNote.TailText,
                    lbManufacturer.TailText,
                    lbOwner.TailText,
                    lbLocation.TailText,
                    lbModel.TailText,
                    VALBERA.Documenting.Common.CreationFlag.Default,
                    inPutRange,
                    outPutRange,
                    new TStandardXferFunction(xferFunType, inPutRange, (VALBERA.Module.Common.TRange)outPutRange),
                    new TError(
                        new SegmentError(
                            VALBERA.Documenting.Common.ErrorType.AbsoluteError, new SegmentInfo(inPutRange.LRV, inPutRange.URV, inPutRange.Unit), new SpanErrorTolerance(new SelreFen.Application.Core.TValue(_accuracy, 3)))),
                    null, _groupID, 0, searchKey, _pressureType);

                if (CreationMode == CreationMode.EDIT)
                {
                    // Edit copies the new values into the existing instrument, keeping its
                    // identity, and the table row is then updated from it.
                    if (RefTask.Instrument != null) RefTask.Instrument.Edit(newInstrument);
                    InstrumentTableManager.Update(RefTask.Instrument);
                }
                else
                {
                    InstrumentTableManager.Add(newInstrument);

                    // After a creation the form points at a task for the new instrument, so later
                    // actions work on the saved record.
                    this.RefTask = new VALBERA.Documenting.TTask(newInstrument);

                    // The profile is overwritten with everything just used and saved, so the next
                    // new I/P converter starts from these values.
                    IPProfile.Name = lbName.TailText;
                    IPProfile.InputLRV = inPutRange.LRV;
                    IPProfile.InputURV = inPutRange.URV;
                    IPProfile.InputDigits = inPutRange.Digits;
                    IPProfile.InputUnitId = inPutRange.Unit.Id;

                    IPProfile.OutputLRV = outPutRange.LRV;
                    IPProfile.OutputURV = outPutRange.URV;
                    IPProfile.OutputDigits = outPutRange.Digits;
                    IPProfile.OutputUnitId = outPutRange.Unit.Id;

                    IPProfile.PType = _pressureType;
                    IPProfile.Accuracy = _accuracy;
                    IPProfile.TransferFunctionCode = (int)xferFunType;
                    IPProfile.Save();
                }

                return true;
            }
        }

        /// <summary>
        /// Disposes the designer container when disposing, then lets the base form release its own
        /// resources.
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
        /// Sets the 480×800 client size with DPI auto-scaling. All controls are created in
        /// InitialTabControl, not here.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // IPConverterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Name = "IPConverterForm";
            this.Text = "IPConverterForm";
            this.ResumeLayout(false);

        }
    }
}
