/*
 * Lets the user create, edit or view a pressure dial gauge instrument record on a two-page flip
 * tab form. The constructor builds the list items, then RefreshTaskInfo fills the fields _range,
 * _accuracy, _pressureType and _resolution, either from the task's existing PressureDialGauge or
 * from the shared static profile. Tap handlers open editors that change these fields and rewrite
 * the matching item text; accuracy and range changes also re-derive the scale division through
 * DialPressureGaugeResolutionHelper. NewAndEdit checks name and serial number, builds a
 * PressureDialGauge from the item texts and fields, then either edits and updates the task's
 * instrument or adds a new one and writes its values back to the profile.
 */
using System;
using System.Collections.Generic;
using System.Text;

using VALBERA.Core;
using VALBERA.UI.Base;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

using VALBERA.Module.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Error;
using VALBERA.App.Task.CreationProfile;
using SelreFen.Application.Core;
using VALBERA.Documenting.Helper;

namespace VALBERA.App.Task.Creation
{
    /// <summary>
    /// Each list item shows its current value in TailText, and NewAndEdit reads the text fields
    /// straight from those TailText values, so the items are the only store for name, serial
    /// number, owner and the other free-text data.
    /// </summary>
    public class DialGaugeForm : InstrumentInfoForm
    {
        private ucFlipTabPage _firstTabPage = null;
        private ucFlipTabPage _secondTabPage = null;

        private ucListItem lbName = null;
        private ucListItem lbSN = null;
        private ucListItem lbOwner = null;
        private ucListItem lbManufacturer = null;
        private ucListItem lbLocation = null;
        private ucListItem lbModel = null;
        private ucListItem lbNote = null;

        private ucFlipTabControl tabControl;
        private ucListComboItem lcPType = null;
        private ucListItem lbAccuracy = null;
        private ucListItem lbRange = null;
        private ucListItem lbScaleDivision = null;

        /// <summary>User-defined or loaded from profile</summary>
        private TPressureRange _range; 
        private double _accuracy; 
        /// <summary>
        /// Its integer value doubles as the index of lcPType, so the enum order must match the
        /// three option keywords set on the combo item.
        /// </summary>
        private PressureType _pressureType = PressureType.PressureType_Gauge;
        /// <summary>
        /// Always overwritten by RefreshTaskInfo during construction.
        /// </summary>
        private double _resolution = 0.001;

        /// <summary> Profile </summary>
        private static DialGaugeCreationSettings PGProfile;

        /// <summary>
        /// Runs once per process, so every DialGaugeForm shares one loaded profile; values saved
        /// after a creation stay in memory and seed the next form without reloading.
        /// </summary>
        static DialGaugeForm()
        {
            PGProfile = DialGaugeCreationSettings.DialGaugeSettings;
            PGProfile.Load();
        }
        /// <summary>
        /// The order matters: the list items must exist before RefreshTaskInfo writes their
        /// TailText, so InitialTabControl comes first, and layout is suspended across both to avoid
        /// relayouts while controls are added.
        /// </summary>
        public DialGaugeForm(string category, CreationMode mode, VALBERA.Documenting.TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            InitializeComponent();
            _runInfoFormType = typeof(RunningInfoForm.DialGaugeRunInfoForm);

            SuspendLayout();
            InitialTabControl();
            RefreshTaskInfo();
            ResumeLayout(false);
        }

        void InitialTabControl()
        {
            // main tab control
            tabControl = new ucFlipTabControl();
            // The tab control spans y = 120 to 740 in the 480 x 800 client area, leaving the
            // bottom 60 pixels for the save button in edit mode.
            tabControl.Location = new System.Drawing.Point(0, 120);
            tabControl.Size = new System.Drawing.Size(480, 620);
            tabControl.Parent = this;

            //sub tab pages
            _firstTabPage = new ucFlipTabPage();
            _secondTabPage = new ucFlipTabPage();
            tabControl.Controls.Add(_firstTabPage);
            tabControl.Controls.Add(_secondTabPage);

            //sub tab item
            //firstTabPage
            lbName = new ucListItem(); // mandatory
            // Rows are 75 pixels high and stacked by Location: the first page holds seven rows
            // from y = 0 to y = 450, the last ending at 525.
            lbName.Size = new System.Drawing.Size(480, 75);
            lbName.Location = new System.Drawing.Point(0, 0);
            lbName.Parent = _firstTabPage;
            lbName.HeadText = string.Format("{0}", VALBERA.Resources.StringsManager.GetString("Name")); //name
            lbName.TailAdditionalText = "*";
            lbName.TailAdditionalTextColor = System.Drawing.Color.Yellow;
            lbName.Tapped += new EventHandler(keypadEdit_Tapped);

            lbSN = new ucListItem(); // mandatory
            lbSN.Size = new System.Drawing.Size(480, 75);
            lbSN.Location = new System.Drawing.Point(0, 75);
            lbSN.Parent = _firstTabPage;
            lbSN.HeadText = string.Format("{0}", VALBERA.Resources.StringsManager.GetString("SN"));
            lbSN.TailAdditionalText = "*";
            lbSN.TailAdditionalTextColor = System.Drawing.Color.Yellow;
            lbSN.Tapped += new EventHandler(keypadEdit_Tapped);

            lbModel = new ucListItem();
            lbModel.Size = new System.Drawing.Size(480, 75);
            lbModel.Location = new System.Drawing.Point(0, 150);
            lbModel.Parent = _firstTabPage;
            lbModel.HeadText = VALBERA.Resources.StringsManager.GetString("Model");
            lbModel.Tapped += new EventHandler(keypadEdit_Tapped);

            lcPType = new ucListComboItem();
            lcPType.Size = new System.Drawing.Size(480, 75);
            lcPType.Location = new System.Drawing.Point(0, 225);
            lcPType.Alignment = Alignment.Both;
            lcPType.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.Left;
            lcPType.Parent = _firstTabPage;
            lcPType.LocalizableHeadTextKeyword = "Settings_PressureType";
            // The three localized options map to indices 0, 1 and 2, which
            // lcPType_OnOptionsSelectedChanged casts directly to PressureType.
            lcPType.LocalizeableOptionsTextKeywords = new string[] { "PressureType_Gauge", "PressureType_Absolute", "PressureType_Differential" };
            // One placeholder per option keyword so the option array has the same length as the
            // keyword array.
            lcPType.OptionsTexts = new string[] { "", "", "" };
            lcPType.OnOptionsSelectedChanged+=new OnOptionsSelectedChangedHandler(lcPType_OnOptionsSelectedChanged);

            lbRange = new ucListItem();
            lbRange.Size = new System.Drawing.Size(480, 75);
            lbRange.Location = new System.Drawing.Point(0, 300);
            lbRange.Parent = _firstTabPage;
            lbRange.HeadText = VALBERA.Resources.StringsManager.GetString("Range");
            lbRange.Tapped += new EventHandler(lbRange_Tapped);

            lbAccuracy = new ucListItem();
            lbAccuracy.Size = new System.Drawing.Size(480, 75);
            lbAccuracy.Location = new System.Drawing.Point(0, 375);
            lbAccuracy.Parent = _firstTabPage;
            lbAccuracy.HeadText = VALBERA.Resources.StringsManager.GetString("Accuracy");
            lbAccuracy.Tapped += new EventHandler(lbAccuracy_Tapped);

            lbScaleDivision = new ucListItem();
            lbScaleDivision.Size = new System.Drawing.Size(480, 75);
            lbScaleDivision.Location = new System.Drawing.Point(0, 450);
            lbScaleDivision.Parent = _firstTabPage;
            lbScaleDivision.HeadText = VALBERA.Resources.StringsManager.GetString("DivisionValue");
            lbScaleDivision.Tapped += new EventHandler(lbScaleDivision_Tapped);

            //secondTabPage
            lbOwner = new ucListItem();
            lbOwner.Size = new System.Drawing.Size(480, 75);
            // On the second page the manufacturer takes the top row at y = 0 and owner sits below
            // it, so the visual order differs from the order the items are created in.
            lbOwner.Location = new System.Drawing.Point(0, 75);
            lbOwner.Parent = _secondTabPage;
            lbOwner.HeadText = VALBERA.Resources.StringsManager.GetString("Owner");
            lbOwner.Tapped += new EventHandler(keypadEdit_Tapped);

            lbManufacturer = new ucListItem();
            lbManufacturer.Location = new System.Drawing.Point(0, 0);
            lbManufacturer.Size = new System.Drawing.Size(480, 75);
            lbManufacturer.HeadText = VALBERA.Resources.StringsManager.GetString("TASK_Manufacturer");
            lbManufacturer.Tapped += new EventHandler(keypadEdit_Tapped);
            lbManufacturer.Parent = _secondTabPage;

            lbLocation = new ucListItem();
            lbLocation.Size = new System.Drawing.Size(480, 75);
            lbLocation.Location = new System.Drawing.Point(0, 150);
            lbLocation.Parent = _secondTabPage;
            lbLocation.HeadText = VALBERA.Resources.StringsManager.GetString("Location");
            lbLocation.Tapped += new EventHandler(keypadEdit_Tapped);

            lbNote = new ucListItem();
            lbNote.Size = new System.Drawing.Size(480, 75);
            lbNote.Location = new System.Drawing.Point(0, 225);
            lbNote.Parent = _secondTabPage;
            lbNote.HeadText = VALBERA.Resources.StringsManager.GetString("Note");
            lbNote.Tapped += new EventHandler(keypadEdit_Tapped);           

            // state
            tabControl.SelectedIndex = 0;

            //current form change mode
            if (CreationMode == CreationMode.VIEW)
            {
                // View mode disables every item, so no tap handler or combo change can alter the
                // loaded values.
                lbNote.Enabled = lbModel.Enabled = lbLocation.Enabled = lbManufacturer.Enabled = lbOwner.Enabled = lbSN.Enabled = lbName.Enabled = false; //not edit
                lbScaleDivision.Enabled = lbRange.Enabled = lbAccuracy.Enabled = lcPType.Enabled = false;
                //as launcher, application functions 
                btnSave.Visible = false;
                // In view mode the form acts as a launcher: saving is hidden and execute and menu
                // are shown instead.
                btnExecute.Visible = btnMenu.Visible = true;

                //item style
                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle
                    = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = lbAccuracy.ItemStyle
                    = lbRange.ItemStyle = lbScaleDivision.ItemStyle = ListItemStyle.Both;

                lcPType.TailImageVisible = false;
            }
            else if (CreationMode == CreationMode.EDIT)
            {
                // Once the instrument has any recorded result, pressure type, range, accuracy and
                // scale division are locked while the descriptive text fields stay editable.
                if (RefTask.Instrument.ResultCount > 0) // prevent the user from changing range and accuracy once results have been recorded
                {
                    lbAccuracy.Enabled = lbRange.Enabled = lcPType.Enabled = lbScaleDivision.Enabled =  false;
                    //item style
                    lbAccuracy.ItemStyle = lbRange.ItemStyle = lbScaleDivision.ItemStyle = ListItemStyle.Both;

                    lcPType.TailImageVisible = false;
                }
                else
                {
                    // Tail style with the combo arrow visible marks these items as editable when
                    // no results exist yet.
                    lbAccuracy.ItemStyle = lbRange.ItemStyle = lbScaleDivision.ItemStyle = ListItemStyle.Tail;
                    lcPType.TailImageVisible = true;
                }

                //item style
                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle
                    = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = ListItemStyle.Tail;
                btnMenu.Visible = btnExecute.Visible = false;
                // The save button takes the full width of the bottom 60 pixels, from y = 740 to
                // 800, directly below the tab control.
                btnSave.Size = new System.Drawing.Size(480, 60);
                btnSave.Location = new System.Drawing.Point(0, 740);
                btnSave.Visible = true;
            }
            else //create mode
            {
                btnMenu.Visible = false;
                // Create mode shows both save and execute, but no menu.
                btnSave.Visible = btnExecute.Visible = true;
            }
        }

        /// <summary>
        /// Fills the working fields and item texts from the task's instrument when it is a
        /// PressureDialGauge, otherwise from the shared profile defaults; the formatting of range,
        /// accuracy and division at the end is common to both paths.
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            if (RefTask != null && RefTask.Instrument is PressureDialGauge)
            {
                PressureDialGauge refPDialGauge = RefTask.Instrument as PressureDialGauge;

                _range = new TPressureRange("", refPDialGauge.InputRange.LRV, refPDialGauge.InputRange.URV,
                    (PressureUnit)refPDialGauge.InputRange.Unit, refPDialGauge.PType, refPDialGauge.InputRange.Digits);
                _pressureType = refPDialGauge.PType;
                // Reads the first error segment's tolerance as a SpanErrorTolerance, which matches
                // the single span segment that NewAndEdit stores.
                _accuracy = (double)(refPDialGauge.TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy;
                // A stored division of zero (within 0.00001) falls back to one step at the range's
                // decimal count; for example, two decimals give 0.1 squared, i.e. 0.01.
                _resolution = Math.Abs(refPDialGauge.ScaleDivision - 0.0) <= 0.00001 ? 
                        Math.Pow(0.10, _range.Decimals) : refPDialGauge.ScaleDivision;

                // system
                lbName.TailText = refPDialGauge.Name;
                lbSN.TailText = refPDialGauge.SN;

                // Owner
                lbOwner.TailText = refPDialGauge.Owner;
                lbManufacturer.TailText = refPDialGauge.Manufacturer;
                lbLocation.TailText = refPDialGauge.Location;
                lbModel.TailText = refPDialGauge.Model;
                lbNote.TailText = refPDialGauge.Note;
            }
            else
            {
                _pressureType = PGProfile.PType;
                // Builds the range from the profile's stored limits, with kPa passed as the unit
                // argument to GetInputRange.
                TRange tpr = GetInputRange(PGProfile, PressureUnit.kPa);
                _range = new TPressureRange("", tpr.LRV, tpr.URV, (PressureUnit)tpr.Unit, _pressureType, tpr.Digits);

                _accuracy = PGProfile.Accuracy;
                // The helper's suggested division for this span and accuracy wins; only when it
                // returns false does the profile's saved division apply.
                if (!DialPressureGaugeResolutionHelper.Instance.GetDefaultResolution(_range.Span, _accuracy, out _resolution))
                    _resolution = PGProfile.ScaleDivision;

                // The default name is derived from the last saved profile name through
                // GenerateNameIncreasedByNumber, not copied verbatim.
                lbName.TailText = GenerateNameIncreasedByNumber(PGProfile.Name);
            }

            // Range
            lcPType.SelectedIndex = (int)_pressureType;
            // Setting SelectedIndex here can raise lcPType_OnOptionsSelectedChanged, which already
            // needs _range to be assigned, as it is above on both paths.
            lbRange.TailText = _range.RangeText;

            // Accuracy
            lbAccuracy.TailText = string.Format("{0}%", TextFormat.Format(_accuracy, 3, true));

            // ScaleDivision
            lbScaleDivision.TailText = string.Format("{0:0.######}{1}", _resolution, _range.Unit.Name);
        }

        /// <summary>
        /// Keeps the range's unit and limits but changes its pressure type in place, passing _range
        /// as both source and target, then refreshes the range text that includes the type.
        /// </summary>
        void lcPType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            TPressureRange.SetPUnitAndPType(_range, _range.PUnit, (PressureType)lcPType.SelectedIndex, _range);// set PType to _range
            lbRange.TailText = _range.RangeText;
            _pressureType = (PressureType)lcPType.SelectedIndex;
        }

        /// <summary>
        /// Returns false, leaving the form open, when the name or serial number is empty; otherwise
        /// stores the instrument and returns true.
        /// </summary>
        protected override bool NewAndEdit()
        {
            // Check
            if (string.IsNullOrEmpty(lbName.TailText) || string.IsNullOrEmpty(lbSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(
                    VALBERA.Resources.StringsManager.GetString("Msg_NameSNCannotBeEmpty"),
                    VALBERA.Resources.StringsManager.GetString("Task_Title"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            int digits = 0;
            float accu;
            if (_accuracy <= 0.6f)
                accu = (float)Math.Round(_resolution / 10, 7);
            else
                accu = (float)Math.Round(_resolution / 5, 7);

            for (; digits < 7; digits++)
            {
                if (accu >= 1f)
                {
                    break;
                }

                accu = (float)Math.Round(accu * 10, 7);
            }
            TRange.SetDigits(_range, _range.Digits);
            // Add into database
            VALBERA.Documenting.Search.TaskFuzzySearchKey fuzzyKey = new VALBERA.Documenting.Search.TaskFuzzySearchKey(lbName.TailText,
                lbSN.TailText, lbOwner.TailText, lbLocation.TailText, lbNote.TailText, lbManufacturer.TailText);

            // The error model is one span segment covering LRV to URV in the range's unit, with
            // the accuracy wrapped as a value of three digits; RefreshTaskInfo expects exactly
            // this shape when it reads Errors[0].
            PressureDialGauge dialGauge = new PressureDialGauge(lbName.TailText, lbSN.TailText, lbNote.TailText, lbManufacturer.TailText,
                lbOwner.TailText, lbLocation.TailText, lbModel.TailText, Documenting.Common.CreationFlag.Created, _range,
                new TError(new SegmentError(
                        Documenting.Common.ErrorType.Span, 
                        new SegmentInfo(_range.LRV, _range.URV, _range.Unit), 
                        new SpanErrorTolerance(new TValue(_accuracy, 3)))), 
                 null, _groupID, 0, fuzzyKey, _pressureType, _resolution);

            if (CreationMode == CreationMode.EDIT)
            {
                // The edit copies the new gauge's values into the existing instrument object, and
                // that same object, which keeps its identity, is what Update writes to the table.
                if (RefTask.Instrument != null)
                    RefTask.Instrument.Edit(dialGauge);

                VALBERA.Documenting.DataAccess.InstrumentTableManager.Update(RefTask.Instrument);
            }
            else
            {
                VALBERA.Documenting.DataAccess.InstrumentTableManager.Add(dialGauge);
                // The new gauge becomes the form's task, so later actions on this form act on the
                // stored instrument.
                RefTask = new VALBERA.Documenting.TTask(dialGauge);

                // Writing the values into the profile and saving it means the next created gauge
                // starts from this one's range, type, accuracy and division.
                PGProfile.Name = lbName.TailText;
                PGProfile.InputLRV = _range.LRV;
                PGProfile.InputURV = _range.URV;
                PGProfile.InputDigits = _range.Digits;
                PGProfile.InputUnitId = _range.Unit.Id;
                PGProfile.PType = _pressureType; 
                PGProfile.Accuracy = _accuracy;
                PGProfile.ScaleDivision = _resolution;

                PGProfile.Save();
            }

            return true;
        }
        /// <summary>
        /// The accuracy text is refreshed even when the dialog is cancelled, which leaves it
        /// unchanged; the division changes only when the helper returns a suggestion for the new
        /// accuracy, otherwise the previous one is kept.
        /// </summary>
        void lbAccuracy_Tapped(object sender, EventArgs e)
        {
            using (AccuracyEditForm accForm = new AccuracyEditForm(VALBERA.Resources.StringsManager.GetString("Accuracy"), "%", PressureDialGauge.AccuracyArray))
            {
                if (accForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _accuracy = accForm.Accuracy;
                }

                lbAccuracy.TailText = string.Format("{0}%", TextFormat.Format(_accuracy, 3, true));
                // update resolution
                double resolution;
                if(DialPressureGaugeResolutionHelper.Instance.GetDefaultResolution(_range.Span, _accuracy, out resolution))
                {
                    _resolution = resolution;
                    lbScaleDivision.TailText = string.Format("{0:0.######}{1}", _resolution, _range.Unit.Name);
                }
            }
        }
        /// <summary>
        /// A null result from EditRange means the edit was cancelled, so nothing changes; otherwise
        /// the range is rebuilt with the current pressure type and the division is re-derived for
        /// the new span.
        /// </summary>
        void lbRange_Tapped(object sender, EventArgs e)
        {
            TRange newRange = EditRange(lbRange.HeadText, _range);

            if (newRange != null)
            {
                _range = new TPressureRange("", newRange.LRV, newRange.URV, (PressureUnit)(newRange.Unit), _pressureType, newRange.Digits);
                lbRange.TailText = _range.RangeText;

                DialPressureGaugeResolutionHelper.Instance.GetDefaultResolution(_range.Span, _accuracy, out _resolution);
                lbScaleDivision.TailText = string.Format("{0:0.######}{1}", _resolution, _range.Unit.Name);
            }
        }
        /// <summary>
        /// When the helper has suggested divisions for this span and accuracy, the user picks from
        /// them; otherwise a free numeric entry is offered instead.
        /// </summary>
        void lbScaleDivision_Tapped(object sender, EventArgs e)
        {
            Dictionary<string, double> dic = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionDictionary(_range.Span, _accuracy);

            // if there is no default resolutions, call input here
            if (dic.Count > 0)
            {
                List<float> data = new List<float>();
                foreach (var item in dic)
                {
                    // Only the dictionary values are offered as choices; the keys are not used.
                    data.Add((float)item.Value);
                }

                using (AccuracyEditForm accuForm = new AccuracyEditForm(lbScaleDivision.HeadText, _range.Unit.Name, data.ToArray()))
                {
                    if (accuForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        _resolution = accuForm.Accuracy;
                        lbScaleDivision.TailText = string.Format("{0:0.######}{1}", _resolution, _range.Unit.Name);
                    }
                }
            }
            else
            {
                using (VALBERA.UI.Components.NumericBox numbox = new VALBERA.UI.Components.NumericBox())
                {
                    numbox.Value = _resolution;
                    // The lower limit keeps the division positive, at 1e-6 or above, the smallest
                    // step the six-decimal text format can still show.
                    numbox.LowLimit = 1e-6;
                    numbox.Title = lbScaleDivision.HeadText;

                    if (numbox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        _resolution = numbox.Value;
                        lbScaleDivision.TailText = string.Format("{0:0.######}{1}", _resolution, _range.Unit.Name);
                    }
                }
            }
        }

        #region win form

        /// <summary> 
        /// Clean up all the resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Disposes the designer container, if one exists, before the base form releases its
            // own resources.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Never assigned by InitializeComponent, so the check in Dispose finds it null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DialGaugeForm   
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Name = "DialGaugeForm";
            this.Text = "DialGaugeForm";

            this.ResumeLayout(false);
        }
        #endregion
    }
}
