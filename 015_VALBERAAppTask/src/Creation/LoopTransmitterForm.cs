/*
 * Lets a user create, view or edit a loop transmitter instrument. It builds two flip pages of
 * tappable list items and fills them either from the task's existing instrument or from the shared
 * creation profile. Range and accuracy are changed through dialogs. Accuracy is kept as three
 * fields (a full-scale figure, a reading figure and a split percent): RefreshTaskInfo derives them
 * from the instrument's error segments, and NewAndEdit turns them back into one or two segments.
 * On save, NewAndEdit checks name and SN, then either merges a new LoopTransmitter into the
 * existing instrument or adds it as a new task and writes the chosen values back to the profile.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using VALBERA.UI.Base;
using VALBERA.App.Task.TestForm.Components;
using VALBERA.Module.Common;
using VALBERA.Documenting;
using VALBERA.Documenting.Instruments;
using VALBERA.Resources;
using SelreFen.Application.Core;
using VALBERA.Documenting.Error;
using VALBERA.UI.Components.PopupForms;
using SelreFen.Conversion;
using System.ComponentModel;
using VALBERA.Documenting.Search;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Common;
using VALBERA.App.Task.CreationProfile;
using VALBERA.Windows.Forms;

namespace VALBERA.App.Task.Creation
{
    public class LoopTransmitterForm : InstrumentInfoForm
    {
        private IContainer components = null;
        /// <summary>
        /// Shared by every instance of the form. It is loaded once by the static constructor and
        /// saved after each creation, so a later form starts from the last values used.
        /// </summary>
        static LoopTransmitterCreationSettings LIProfile =
            LoopTransmitterCreationSettings.LoopTransmitterSettings;

        /// <summary>
        /// Input range shown on lbRange and passed to the LoopTransmitter built in NewAndEdit.
        /// </summary>
        private TRange _range;
        /// <summary>
        /// Last mA output range. Together with _RangeV it is handed to the range dialog, so a
        /// custom output for each unit is kept while the form is open.
        /// </summary>
        private TRange _RangemA;
        private TRange _RangeV;
        /// <summary>
        /// The accuracy state. _errorDividePercent picks its shape: 100 means full scale only, 0
        /// means reading only, and any other value splits the scale. For example, 30 gives a span
        /// error on 0–30% and a reading error on 30–100%.
        /// </summary>
        private float _fsAccuracy;
        private float _rdAccuracy;
        private int _errorDividePercent;

        #region controls

        private VALBERA.Windows.Forms.ucFlipTabControl tabControl;
        private VALBERA.Windows.Forms.ucFlipTabPage _firstTabPage = null;
        private VALBERA.Windows.Forms.ucFlipTabPage _secondTabPage = null;

        private VALBERA.Windows.Forms.ucListItem lbName = null;
        private VALBERA.Windows.Forms.ucListItem lbSN = null;
        private VALBERA.Windows.Forms.ucListItem lbOwner = null;
        private VALBERA.Windows.Forms.ucListItem lbManufacturer = null;
        private VALBERA.Windows.Forms.ucListItem lbLocation = null;
        private VALBERA.Windows.Forms.ucListItem lbModel = null;
        private VALBERA.Windows.Forms.ucListItem lbNote = null;
        private VALBERA.Windows.Forms.ucListItem lbAccuracy = null;
        private VALBERA.Windows.Forms.ucListItem lbRange = null;

        #endregion

        /// <summary>
        /// Runs before the type is first used, so the profile is loaded before RefreshTaskInfo or
        /// NewAndEdit reads it.
        /// </summary>
        static LoopTransmitterForm()
        {
            LIProfile.Load();
        }

        /// <summary>
        /// Order matters here: InitialTabControl creates the list items, and RefreshTaskInfo writes
        /// TailText into them, so swapping the two calls would touch null fields. Layout stays
        /// suspended while both run.
        /// </summary>
        public LoopTransmitterForm(string category, CreationMode mode, TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            InitializeComponent();
            _runInfoFormType = typeof(VALBERA.App.Task.RunningInfoForm.LoopTransmitterRunInfoForm);
            this.SuspendLayout();
            InitialTabControl();
            RefreshTaskInfo();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Disposes the component container only when one exists, then passes disposal on to the
        /// base form.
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
        /// Sets up a fixed 480x800 borderless client area that scales with DPI.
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

        /// <summary>
        /// Places the tab control below a 120-pixel header with rows 75 pixels high. Page one holds
        /// name, SN, model, range and accuracy at y 0, 75, 150, 225 and 300. Page two holds
        /// manufacturer, owner, location and note at 0 to 225. It then sets which items are enabled
        /// and which buttons show, based on CreationMode and, in edit mode, RefTask.
        /// </summary>
        void InitialTabControl()
        {
            tabControl = new VALBERA.Windows.Forms.ucFlipTabControl();
            tabControl.Location = new System.Drawing.Point(0, 120);
            tabControl.Size = new System.Drawing.Size(480, 620);
            tabControl.Parent = this;

            _firstTabPage = new VALBERA.Windows.Forms.ucFlipTabPage();
            _secondTabPage = new VALBERA.Windows.Forms.ucFlipTabPage();
            tabControl.Controls.Add(_firstTabPage);
            tabControl.Controls.Add(_secondTabPage);

            lbName = new VALBERA.Windows.Forms.ucListItem();
            lbName.Size = new System.Drawing.Size(480, 75);
            lbName.Location = new System.Drawing.Point(0, 0);
            lbName.Parent = _firstTabPage;
            lbName.HeadText = string.Format("{0}", StringsManager.GetString("Name"));
            // The yellow asterisk marks required fields, and NewAndEdit refuses to save when name
            // or SN is empty.
            lbName.TailAdditionalText = "*";
            lbName.TailAdditionalTextColor = System.Drawing.Color.Yellow;
            // Plain text fields share keypadEdit_Tapped, while range and accuracy open their own
            // dialogs.
            lbName.Tapped += new EventHandler(keypadEdit_Tapped);

            lbSN = new VALBERA.Windows.Forms.ucListItem();
            lbSN.Size = new System.Drawing.Size(480, 75);
            lbSN.Location = new System.Drawing.Point(0, 75);
            lbSN.Parent = _firstTabPage;
            lbSN.HeadText = string.Format("{0}", StringsManager.GetString("SN"));
            lbSN.TailAdditionalText = "*";
            lbSN.TailAdditionalTextColor = System.Drawing.Color.Yellow;
            lbSN.Tapped += new EventHandler(keypadEdit_Tapped);

            lbModel = new VALBERA.Windows.Forms.ucListItem();
            lbModel.Size = new System.Drawing.Size(480, 75);
            lbModel.Location = new System.Drawing.Point(0, 150);
            lbModel.Parent = _firstTabPage;
            lbModel.HeadText = StringsManager.GetString("Model");
            lbModel.Tapped += new EventHandler(keypadEdit_Tapped);

            lbRange = new VALBERA.Windows.Forms.ucListItem();
            lbRange.Size = new System.Drawing.Size(480, 75);
            lbRange.Location = new System.Drawing.Point(0, 225);
            lbRange.Parent = _firstTabPage;
            lbRange.HeadText = StringsManager.GetString("Range");
            lbRange.Tapped += new EventHandler(lbRange_Tapped);

            lbAccuracy = new VALBERA.Windows.Forms.ucListItem();
            lbAccuracy.Size = new System.Drawing.Size(480, 75);
            lbAccuracy.Location = new System.Drawing.Point(0, 300);
            lbAccuracy.Parent = _firstTabPage;
            lbAccuracy.HeadText = StringsManager.GetString("Accuracy");
            lbAccuracy.Tapped += new EventHandler(lbAccuracy_Tapped);

            lbOwner = new VALBERA.Windows.Forms.ucListItem();
            lbOwner.Location = new System.Drawing.Point(0, 75);
            lbOwner.Size = new System.Drawing.Size(480, 75);
            lbOwner.HeadText = StringsManager.GetString("Owner");
            lbOwner.Tapped += new EventHandler(keypadEdit_Tapped);
            lbOwner.Parent = _secondTabPage;

            lbManufacturer = new VALBERA.Windows.Forms.ucListItem();
            lbManufacturer.Location = new System.Drawing.Point(0, 0);
            lbManufacturer.Size = new System.Drawing.Size(480, 75);
            lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
            lbManufacturer.Tapped += new EventHandler(keypadEdit_Tapped);
            lbManufacturer.Parent = _secondTabPage;

            lbLocation = new VALBERA.Windows.Forms.ucListItem();
            lbLocation.Location = new System.Drawing.Point(0, 150);
            lbLocation.Size = new System.Drawing.Size(480, 75);
            lbLocation.HeadText = StringsManager.GetString("Location");
            lbLocation.Tapped += new EventHandler(keypadEdit_Tapped);
            lbLocation.Parent = _secondTabPage;

            lbNote = new VALBERA.Windows.Forms.ucListItem();
            lbNote.Location = new System.Drawing.Point(0, 225);
            lbNote.Size = new System.Drawing.Size(480, 75);
            lbNote.HeadText = StringsManager.GetString("Note");
            lbNote.Tapped += new EventHandler(keypadEdit_Tapped);
            lbNote.Parent = _secondTabPage;

            tabControl.SelectedIndex = 0;

            // View mode makes every item read-only, hides Save and shows Menu and Execute.
            if (CreationMode == CreationMode.VIEW)//查看
            {
                lbNote.Enabled = lbModel.Enabled = lbLocation.Enabled = lbManufacturer.Enabled =
                    lbOwner.Enabled = lbSN.Enabled = lbName.Enabled = false;
                lbAccuracy.Enabled = lbRange.Enabled = false;
                this.btnSave.Visible = false;
                this.btnMenu.Visible = btnExecute.Visible = true;
                this.lbNote.ItemStyle = this.lbModel.ItemStyle = this.lbLocation.ItemStyle = this.lbManufacturer.ItemStyle =
                    this.lbOwner.ItemStyle = this.lbSN.ItemStyle = this.lbName.ItemStyle = ListItemStyle.View;
                this.lbRange.ItemStyle = this.lbAccuracy.ItemStyle = ListItemStyle.View;
            }
            else if (CreationMode == CreationMode.EDIT)//编辑
            {
                // Once the instrument has at least one result, range and accuracy become view-only
                // in edit mode, while the text fields stay editable.
                if (RefTask.Instrument.ResultCount > 0)
                {
                    lbAccuracy.Enabled = lbRange.Enabled = false;
                    lbRange.ItemStyle = lbAccuracy.ItemStyle = ListItemStyle.View;
                }
                else
                {
                    lbRange.ItemStyle = lbAccuracy.ItemStyle = ListItemStyle.Active;
                }
                this.lbNote.ItemStyle = this.lbModel.ItemStyle = this.lbLocation.ItemStyle = this.lbManufacturer.ItemStyle =
                    this.lbOwner.ItemStyle = this.lbSN.ItemStyle = this.lbName.ItemStyle = ListItemStyle.Active;

                this.btnMenu.Visible = this.btnExecute.Visible = false;

                // Stretches Save to full width directly under the tab control, at y 740 (120 +
                // 620).
                this.btnSave.Size = new System.Drawing.Size(480, 60);
                this.btnSave.Location = new System.Drawing.Point(0, tabControl.Bottom);
                this.btnSave.Visible = true;
            }
            else//创建
            {
                // Any other mode is treated as create: Save and Execute show, Menu is hidden, and
                // item styles keep their defaults.
                this.btnMenu.Visible = false;
                this.btnSave.Visible = this.btnExecute.Visible = true;
            }
        }

        /// <summary>
        /// Fills the fields from one of two sources. If the task holds a LoopTransmitter, the range
        /// is copied from its InputRange and the accuracy is read from its error segments.
        /// Otherwise the defaults come from the profile, with an mA input range and a numbered
        /// name.
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            if (RefTask != null && RefTask.Instrument is LoopTransmitter)
            {
                LoopTransmitter source = RefTask.Instrument as LoopTransmitter;
                // Builds a fresh TNoLimitRange from the instrument's input range values, so the
                // form works on its own object. The digits value is passed to both digit
                // arguments.
                _range = new TNoLimitRange(
                    "",
                    source.InputRange.Digits,
                    source.InputRange.LRV,
                    source.InputRange.URV,
                    source.InputRange.Unit,
                    null,
                    source.InputRange.Digits);
                // A single reading tolerance means reading only, so the percent is 0. The FS
                // figure then takes the profile default, giving the dialog a starting value if the
                // user switches to FS.
                if (source.TError.Errors.Count == 1 && source.TError.Errors[0].Tolerace is ReadingErrorTolerance)
                {
                    _errorDividePercent = 0;
                    _fsAccuracy = LIProfile.FsAccuracy;
                    _rdAccuracy = (source.TError.Errors[0].Tolerace as ReadingErrorTolerance).Accuracy.ToFloat();
                }
                else
                {
                    // Here the first segment is read as a span tolerance. Its upper bound is the
                    // split percent when there are two segments, or 100 when there is one. The
                    // second segment, if present, gives the reading figure. For example, [0–30
                    // span 0.1, 30–100 reading 0.2] gives 30, 0.1 and 0.2.
                    _errorDividePercent = source.TError.Errors.Count > 1 ? source.TError.Errors[0].SegmentInfo.Upper.ToInt32() : 100;
                    _fsAccuracy = (float)(source.TError.Errors[0].Tolerace as VALBERA.Documenting.Error.SpanErrorTolerance).Accuracy;
                    _rdAccuracy = source.TError.Errors.Count > 1 ? (source.TError.Errors[1].Tolerace as ReadingErrorTolerance).Accuracy.ToFloat() : 0.0f;
                }

                lbName.TailText = source.Name;
                lbSN.TailText = source.SN;
                lbOwner.TailText = source.Owner;
                lbManufacturer.TailText = source.Manufacturer;
                lbLocation.TailText = source.Location;
                lbModel.TailText = source.Model;
                lbNote.TailText = source.Note;
            }
            else
            {
                // With no loop transmitter on the task, the base helper supplies the default input
                // range from the profile in mA, and the result is rewrapped as a TNoLimitRange.
                TRange range = base.GetInputRange(LIProfile, ElectricUnit.mA);
                _range = new TNoLimitRange("", range.Digits, range.LRV, range.URV, range.Unit, null, range.Digits);
                _errorDividePercent = LIProfile.ErrorDividePercent;
                _fsAccuracy = LIProfile.FsAccuracy;
                _rdAccuracy = LIProfile.RdAccuracy;

                // Only the name is prefilled in this branch, derived from the profile's last saved
                // name. The other text fields keep whatever they already hold.
                lbName.TailText = base.GenerateNameIncreasedByNumber(LIProfile.Name);
            }
            // In both branches the output ranges start from the profile's mA and V bounds, using
            // the input range's digit count.
            _RangemA = new TNoLimitRange("", _range.Digits, LIProfile.RangeMALrv, LIProfile.RangeMAUrv, ElectricUnit.mA, null, _range.Digits);
            _RangeV = new TNoLimitRange("", _range.Digits, LIProfile.RangeVLrv, LIProfile.RangeVUrv, ElectricUnit.V, null, _range.Digits);
            lbRange.TailText = _range.RangeText;

            // Builds the accuracy text with the same three shapes as lbAccuracy_Tapped, each
            // figure formatted through TextConverter.Format with 3. For example, a percent of 30
            // shows an FS part for (0~30)% followed by an RD part for (30~100)%.
            if (_errorDividePercent == 100)
                lbAccuracy.TailText = string.Format("{0}%FS", TextConverter.Format(_fsAccuracy, 3));
            else if (_errorDividePercent == 0)
                lbAccuracy.TailText = string.Format("{0}%RD", TextConverter.Format(_rdAccuracy, 3));
            else
                lbAccuracy.TailText = string.Format("(0~{0})%:{1}%FS", _errorDividePercent, TextConverter.Format(_fsAccuracy, 3)) +
                    string.Format("   ({0}~100)%:{1}%RD", _errorDividePercent, TextConverter.Format(_rdAccuracy, 3));
        }

        /// <summary>
        /// Returns false after an error popup when name or SN is empty. Otherwise it saves and
        /// returns true, and nothing else is checked first.
        /// </summary>
        protected override bool NewAndEdit()
        {
            if ((string.IsNullOrEmpty(lbName.TailText)) || (string.IsNullOrEmpty(lbSN.TailText)))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameSNCannotBeEmpty"), StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Applies the range's own digit count through TRange.SetDigits before the range is
            // stored.
            TRange.SetDigits(_range, _range.Digits);

            // The fuzzy search key takes six text fields; model is not among them.
            TaskFuzzySearchKey searchKey = new TaskFuzzySearchKey(lbName.TailText, lbSN.TailText, lbOwner.TailText, lbLocation.TailText, lbNote.TailText, lbManufacturer.TailText);

            TError tError = null;

            // Rebuilds the error model from the three accuracy fields, the reverse of
            // RefreshTaskInfo. A percent of 0 gives one reading segment over 0–100%, and 100 gives
            // one span segment over 0–100%. Any other value p gives span on 0..p and reading on
            // p..100. Every branch uses Scale and Value, and each tolerance wraps its figure in a
            // TValue with 3.
            if (_errorDividePercent == 0)
            {
                ErrorDivideType eType = ErrorDivideType.Scale;
                ErrorCalType cType = ErrorCalType.Value;
                List<SegmentError> e = new List<SegmentError>();
                e.Add(new SegmentError(ErrorType.Reading, new SegmentInfo(0, 100, new TextualUnit("%")), new ReadingErrorTolerance(new TValue(_rdAccuracy, 3))));
                tError = new TError(eType, cType, e);
            }
            else if (_errorDividePercent == 100)
            {
                ErrorDivideType eType = ErrorDivideType.Scale;
                ErrorCalType cType = ErrorCalType.Value;
                List<SegmentError> e = new List<SegmentError>();
                e.Add(new SegmentError(ErrorType.Span, new SegmentInfo(0, 100, new TextualUnit("%")), new SpanErrorTolerance(new TValue(_fsAccuracy, 3))));
                tError = new TError(eType, cType, e);
            }
            else
            {
                ErrorDivideType eType = ErrorDivideType.Scale;
                ErrorCalType cType = ErrorCalType.Value;
                List<SegmentError> e = new List<SegmentError>();
                e.Add(new SegmentError(ErrorType.Span, new SegmentInfo(0, _errorDividePercent, new TextualUnit("%")), new SpanErrorTolerance(new TValue(_fsAccuracy, 3))));
                e.Add(new SegmentError(ErrorType.Reading, new SegmentInfo(_errorDividePercent, 100, new TextualUnit("%")), new ReadingErrorTolerance(new TValue(_rdAccuracy, 3))));
                tError = new TError(eType, cType, e);
            }

            // Built in every mode and marked LOCAL in the form's group. In edit mode it only
            // carries the new values into the existing instrument.
            LoopTransmitter newcreateItem = new LoopTransmitter(
                lbName.TailText,
                lbSN.TailText,
                lbNote.TailText,
                lbManufacturer.TailText,
                lbOwner.TailText,
                lbLocation.TailText,
                lbModel.TailText,
                CreationFlag.LOCAL,
                _range,
                tError,
                null,
                _groupID,
                0,
                searchKey);
            // Edit copies the new values into the existing instrument and updates its table entry.
            // RefTask keeps pointing at the same task.
            if (CreationMode == CreationMode.EDIT)
            {
                if (RefTask.Instrument != null)
                    RefTask.Instrument.Edit(newcreateItem);
                InstrumentTableManager.Update(RefTask.Instrument);
            }
            else
            {
                // Create adds the instrument to the table and replaces RefTask with a task
                // wrapping it. It then saves the name, input range, unit id and accuracy to the
                // profile, so the next new form starts from these values and generates its name
                // from this one.
                InstrumentTableManager.Add((VALBERA.Documenting.DataInterface.Instruments.DIInstrument)newcreateItem);
                RefTask = new TTask(newcreateItem);
                LIProfile.Name = lbName.TailText;
                LIProfile.InputLRV = _range.LRV;
                LIProfile.InputURV = _range.URV;
                LIProfile.InputDigits = _range.Digits;
                LIProfile.InputUnitId = _range.Unit.Id;
                LIProfile.ErrorDividePercent = _errorDividePercent;
                LIProfile.FsAccuracy = _fsAccuracy;
                LIProfile.RdAccuracy = _rdAccuracy;
                LIProfile.Save();
            }
            return true;
        }

        /// <summary>
        /// Opens ErrorDivideForm seeded with the current figures. On OK it takes all three values
        /// back and rebuilds the label text with the same rules as RefreshTaskInfo. Any other
        /// result leaves the state unchanged, and the dialog is disposed either way.
        /// </summary>
        private void lbAccuracy_Tapped(object sender, EventArgs e)
        {
            ErrorDivideForm f = new ErrorDivideForm(_fsAccuracy, _rdAccuracy, _errorDividePercent);
            if (f.ShowDialog() == DialogResult.OK)
            {
                _fsAccuracy = f.FsAccuracy;
                _rdAccuracy = f.RdAccuracy;
                _errorDividePercent = f.ErrorPercent;

                string accuracy = "";
                if (_errorDividePercent == 0)
                {
                    accuracy = string.Format("{0}%RD", TextConverter.Format(_rdAccuracy, 3));
                }
                else if (_errorDividePercent == 100)
                {
                    accuracy = string.Format("{0}%FS", TextConverter.Format(_fsAccuracy, 3));
                }
                else
                {
                    accuracy = string.Format("(0~{0})%:{1}%FS", _errorDividePercent, TextConverter.Format(_fsAccuracy, 3)) +
                        string.Format("   ({0}~100)%:{1}%RD", _errorDividePercent, TextConverter.Format(_rdAccuracy, 3));
                }

                lbAccuracy.TailText = accuracy;
            }
            f.Dispose();
        }

        /// <summary>
        /// Gives the range dialog the input range and the remembered mA and V outputs. Results are
        /// applied only when the chosen type is Standard, and any other type is ignored.
        /// </summary>
        private void lbRange_Tapped(object sender, EventArgs e)
        {
            TransmitterOutputForm f = new TransmitterOutputForm(StringsManager.GetString("Task_Output"), _range, _RangemA, _RangeV, true);
            if (f.ShowDialog() == DialogResult.OK)
            {
                if (f.TransmitterType == TransmitterType.Standard)
                {
                    // A custom mA output replaces _RangemA, and a custom V or mV output replaces
                    // _RangeV. In every Standard case the chosen output becomes the input range
                    // that is shown and later saved.
                    if (f.IsRangeCustom && f.Output.Unit == ElectricUnit.mA)
                        _RangemA = f.Output;
                    if (f.IsRangeCustom && (f.Output.Unit == ElectricUnit.V || f.Output.Unit == ElectricUnit.mV))
                        _RangeV = f.Output;
                    this._range = f.Output;
                    this.lbRange.TailText = _range.RangeText;
                }
            }
            f.Dispose();
        }
    }
}
