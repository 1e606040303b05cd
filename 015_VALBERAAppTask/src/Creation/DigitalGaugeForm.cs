/*
 * Creates, views or edits a digital pressure gauge instrument record through a two-page form of
 * tappable list items. The constructor builds the controls for the current creation mode.
 * RefreshTaskInfo then fills the working state (_range, _pressureType, _fsAccuracy, _rdAccuracy,
 * _errorDividePercent) from the referenced instrument, or from the shared creation profile when
 * there is none. The tap and selection handlers change that state and refresh the item texts.
 * NewAndEdit turns the state into a segmented error model and an instrument. For a new record it
 * also writes the values back into the profile so the next new gauge starts from them.
 */
namespace VALBERA.App.Task.Creation
{
	public class DigitalGaugeForm : InstrumentInfoForm
	{
		/// <summary>
		/// Shared by every instance of the form. The static constructor loads it once,
		/// RefreshTaskInfo reads it when there is no existing gauge, and NewAndEdit overwrites and
		/// saves it after each new creation.
		/// </summary>
		private static VALBERA.App.Task.CreationProfile.DigitalGaugeCreationSettings DPGProfile = VALBERA.App.Task.CreationProfile.DigitalGaugeCreationSettings.DigitalGaugeSettings;
		private VALBERA.Module.Common.TPressureRange _range;
		private float _fsAccuracy;
		private float _rdAccuracy;
		/// <summary>
		/// Percent of the range where full-scale accuracy hands over to reading accuracy. 100 means
		/// the whole range uses %FS and 0 means the whole range uses %RD. A value in between, say
		/// 30, gives %FS for 0–30 % and %RD for 30–100 %.
		/// </summary>
		private int _errorDividePercent;
		private System.ComponentModel.IContainer components = null;

		private VALBERA.Windows.Forms.ucFlipTabControl _tabControl = null;
		private VALBERA.Windows.Forms.ucFlipTabPage _firstTabPage = null;
		private VALBERA.Windows.Forms.ucFlipTabPage _secondTabPage = null;

		private VALBERA.Windows.Forms.ucListItem lbNote = null;
		private VALBERA.Windows.Forms.ucListItem lbLocation = null;
		private VALBERA.Windows.Forms.ucListItem lbOwner = null;
		private VALBERA.Windows.Forms.ucListItem lbManufacturer = null;
		private VALBERA.Windows.Forms.ucListItem lbAccuracy = null;
		private VALBERA.Windows.Forms.ucListItem lbRange = null;
		private VALBERA.Windows.Forms.ucListItem lbModel = null;
		private VALBERA.Windows.Forms.ucListItem lbSN = null;
		private VALBERA.Windows.Forms.ucListItem lbName = null;
		private VALBERA.Windows.Forms.ucListComboItem lcPType = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(480, 800);
			this.Name = "DigitalGaugeForm";
			this.Text = "DigitalGaugeForm";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Runs once before the first instance is built, so the profile defaults are already loaded
		/// when the first RefreshTaskInfo needs them.
		/// </summary>
		static DigitalGaugeForm()
		{
			DPGProfile.Load();
		}

		private SelreFen.Application.Core.PressureType _pressureType = SelreFen.Application.Core.PressureType.Gauge;

		public DigitalGaugeForm(string category, CreationMode mode, VALBERA.Documenting.TTask refTask, System.Guid groupID)
			: base(category, mode, refTask, groupID)
		{
			// The order matters: InitialTabControl creates the list items that RefreshTaskInfo
			// writes to, so calling RefreshTaskInfo first would hit null fields.
			InitializeComponent();
			_runInfoFormType = typeof(VALBERA.App.Task.RunningInfoForm.DigitalGaugeInfoForm);
			this.SuspendLayout();
			InitialTabControl();
			RefreshTaskInfo();
			this.ResumeLayout(false);
		}

		private void InitialTabControl()
		{
			//#TabControl Setting
			_tabControl = new VALBERA.Windows.Forms.ucFlipTabControl();
			// The tab control spans y 120 to 740, which leaves the 60-pixel strip down to the
			// 800-pixel client height for the save button placed in edit mode.
			_tabControl.Location = new System.Drawing.Point(0, 120);
			_tabControl.Size = new System.Drawing.Size(480, 620);
			_tabControl.Parent = this;

			//#TabPage Generation
			_firstTabPage = new VALBERA.Windows.Forms.ucFlipTabPage();
			_secondTabPage = new VALBERA.Windows.Forms.ucFlipTabPage();

			_tabControl.Controls.Add(_firstTabPage);
			_tabControl.Controls.Add(_secondTabPage);

			// === First Tab Page === Gauge Info
			lbName = new VALBERA.Windows.Forms.ucListItem();
			// Items are stacked at 75-pixel steps, so each Location.Y is 75 times the row index on
			// its page.
			lbName.Location = new System.Drawing.Point(0, 0);
			lbName.Size = new System.Drawing.Size(480, 75);
			lbName.HeadText = string.Format("{0}", VALBERA.Resources.StringsManager.GetString("Name"));
			// The yellow star marks a required field; NewAndEdit refuses to save while Name or SN
			// is empty.
			lbName.TailAdditionalText = "*";
			lbName.TailAdditionalTextColor = System.Drawing.Color.Yellow;
			lbName.Tapped += keypadEdit_Tapped;
			lbName.Parent = _firstTabPage;

			lbSN = new VALBERA.Windows.Forms.ucListItem();
			lbSN.Location = new System.Drawing.Point(0, 75);
			lbSN.Size = new System.Drawing.Size(480, 75);
			lbSN.HeadText = string.Format("{0}", VALBERA.Resources.StringsManager.GetString("SN"));
			lbSN.TailAdditionalText = "*";
			lbSN.TailAdditionalTextColor = System.Drawing.Color.Yellow;
			lbSN.Tapped += keypadEdit_Tapped;
			lbSN.Parent = _firstTabPage;

			lbModel = new VALBERA.Windows.Forms.ucListItem();
			lbModel.Location = new System.Drawing.Point(0, 150);
			lbModel.Size = new System.Drawing.Size(480, 75);
			lbModel.HeadText = VALBERA.Resources.StringsManager.GetString("Model");
			lbModel.Tapped += keypadEdit_Tapped;
			lbModel.Parent = _firstTabPage;

			lcPType = new VALBERA.Windows.Forms.ucListComboItem();
			lcPType.Location = new System.Drawing.Point(0, 225);
			lcPType.Alignment = VALBERA.Windows.Forms.Alignment.BottomCenter;
			lcPType.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.TopLeft;
			lcPType.Size = new System.Drawing.Size(480, 75);
			lcPType.OnOptionsSelectedChanged += lcPType_OnOptionsSelectedChanged;
			lcPType.LocalizableHeadTextKeyword = "Settings_PressureType";
			// Options are listed in PressureType order, because the selected index is cast
			// straight to PressureType and back. Reordering them would map a choice to the wrong
			// type.
			lcPType.LocalizeableOptionsTextKeywords = new string[]
				{
					"PressureType_Gauge",
					"PressureType_Absolute",
					"PressureType_Differential"
				};
			// One empty text per keyword; the visible option texts come from the localisable
			// keywords above.
			lcPType.OptionsTexts = new string[] { "", "", "" }; //#Localizeable
			lcPType.Parent = _firstTabPage;

			lbRange = new VALBERA.Windows.Forms.ucListItem();
			lbRange.Location = new System.Drawing.Point(0, 300);
			lbRange.Size = new System.Drawing.Size(480, 75);
			lbRange.Tapped += lbRange_Tapped;
			lbRange.HeadText = VALBERA.Resources.StringsManager.GetString("Range");
			lbRange.Parent = _firstTabPage;

			lbAccuracy = new VALBERA.Windows.Forms.ucListItem();
			lbAccuracy.Location = new System.Drawing.Point(0, 375);
			lbAccuracy.Size = new System.Drawing.Size(480, 75);
			lbAccuracy.Tapped += lbAccuracy_Tapped;
			lbAccuracy.HeadText = VALBERA.Resources.StringsManager.GetString("Accuracy");
			lbAccuracy.Parent = _firstTabPage;

			// === Second Tab Page === Detail Info
			lbOwner = new VALBERA.Windows.Forms.ucListItem();
			// On this page Manufacturer sits in row 0 and Owner in row 1, so the row order follows
			// Location, not the order the items are created in.
			lbOwner.Location = new System.Drawing.Point(0, 75);
			lbOwner.Size = new System.Drawing.Size(480, 75);
			lbOwner.HeadText = VALBERA.Resources.StringsManager.GetString("Owner");
			lbOwner.Tapped += keypadEdit_Tapped;
			lbOwner.Parent = _secondTabPage;

			lbManufacturer = new VALBERA.Windows.Forms.ucListItem();
			lbManufacturer.Location = new System.Drawing.Point(0, 0);
			lbManufacturer.Size = new System.Drawing.Size(480, 75);
			lbManufacturer.HeadText = VALBERA.Resources.StringsManager.GetString("TASK_Manufacturer");
			lbManufacturer.Tapped += keypadEdit_Tapped;
			lbManufacturer.Parent = _secondTabPage;

			lbLocation = new VALBERA.Windows.Forms.ucListItem();
			lbLocation.Location = new System.Drawing.Point(0, 150);
			lbLocation.Size = new System.Drawing.Size(480, 75);
			lbLocation.HeadText = VALBERA.Resources.StringsManager.GetString("Location");
			lbLocation.Tapped += keypadEdit_Tapped;
			lbLocation.Parent = _secondTabPage;

			lbNote = new VALBERA.Windows.Forms.ucListItem();
			lbNote.Location = new System.Drawing.Point(0, 225);
			lbNote.Size = new System.Drawing.Size(480, 75);
			lbNote.HeadText = VALBERA.Resources.StringsManager.GetString("Note");
			lbNote.Tapped += keypadEdit_Tapped;
			lbNote.Parent = _secondTabPage;

			// View mode disables every item, hides save and shows menu and execute. Any mode other
			// than VIEW or EDIT falls to the last branch, which shows save and execute for a new
			// record.
			if (CreationMode == CreationMode.VIEW)
			{
				lbName.Enabled = lbSN.Enabled = lbOwner.Enabled =
				lbManufacturer.Enabled = lbLocation.Enabled =
				lbModel.Enabled = lbNote.Enabled = false;

				lcPType.Enabled = lbAccuracy.Enabled = lbRange.Enabled = false;

				lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle =
				lbManufacturer.ItemStyle = lbLocation.ItemStyle =
				lbModel.ItemStyle = lbNote.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.View;

				lbRange.ItemStyle = lbAccuracy.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.View;
				lcPType.TailImageVisible = false;

				btnSave.Visible = false;
				btnMenu.Visible = btnExecute.Visible = true;
			}
			else if (CreationMode == CreationMode.EDIT)
			{
				// Once the instrument has results, pressure type, range and accuracy are locked.
				// Only the descriptive fields below stay editable.
				if (RefTask.Instrument.ResultCount > 0)
				{
					lcPType.Enabled = lbAccuracy.Enabled = lbRange.Enabled = false;
					lbRange.ItemStyle = lbAccuracy.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.View;
					lcPType.TailImageVisible = false;
				}
				else
				{
					lbRange.ItemStyle = lbAccuracy.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Edit;
					lcPType.TailImageVisible = true;
				}

				lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle =
				lbManufacturer.ItemStyle = lbLocation.ItemStyle =
				lbModel.ItemStyle = lbNote.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Edit;

				btnMenu.Visible = btnExecute.Visible = false;

				// In edit mode the save button takes the whole bottom strip, 480×60 at y 740.
				btnSave.Size = new System.Drawing.Size(480, 60);
				btnSave.Location = new System.Drawing.Point(0, 740);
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
			// Values come from the task only when its instrument is a digital gauge. In every
			// other case, including a null task, the saved profile supplies the defaults.
			if (RefTask != null && RefTask.Instrument is VALBERA.Documenting.Instruments.PressureDigitalGauge)
			{
				var inst = (RefTask.Instrument as VALBERA.Documenting.Instruments.PressureDigitalGauge);
				_range = new VALBERA.Module.Common.TPressureRange("", inst.InputRange.LRV, inst.InputRange.URV, (SelreFen.Application.Core.PressureUnit)inst.InputRange.Unit, inst.PType, inst.InputRange.Digits);
				_pressureType = inst.PType;
				// Decodes the split from the stored segments. With more than one segment it is the
				// first segment's upper bound, e.g. 0–30 FS and 30–100 RD gives 30. With one
				// segment it is 0 if that segment is a reading tolerance, otherwise 100. Errors[0]
				// is read, so at least one segment must exist.
				_errorDividePercent = inst.TError.Errors.Count > 1 ? inst.TError.Errors[0].SegmentInfo.Upper.ToInt32() : (inst.TError.Errors[0].Tolerace is VALBERA.Documenting.Error.ReadingErrorTolerance ? 0 : 100);
				var spanTolerance = inst.TError.Errors[0].Tolerace as VALBERA.Documenting.Error.SpanErrorTolerance;
				// FS accuracy comes from the first segment if it is a span tolerance. Otherwise
				// AccuracyArray[0] is used, so the accuracy dialog still opens with a value if the
				// user switches to %FS.
				_fsAccuracy = spanTolerance != null ? (float)spanTolerance.Accuracy : VALBERA.Documenting.Instruments.PressureDigitalGauge.AccuracyArray[0];
				// Reading accuracy is taken from the last segment, which in the split case is the
				// %RD part.
				var readingTolerance = inst.TError.Errors[inst.TError.Errors.Count - 1].Tolerace as VALBERA.Documenting.Error.ReadingErrorTolerance;
				_rdAccuracy = readingTolerance != null ? readingTolerance.Accuracy.ToFloat() : VALBERA.Documenting.Instruments.PressureDigitalGauge.AccuracyArray[0];

				lbName.TailText = inst.Name;
				lbSN.TailText = inst.SN;
				lbOwner.TailText = inst.Owner;
				lbManufacturer.TailText = inst.Manufacturer;
				lbLocation.TailText = inst.Location;
				lbModel.TailText = inst.Model;
				lbNote.TailText = inst.Note;
			}
			else
			{
				_pressureType = DPGProfile.PType;
				// The range defaults come from the profile through the base GetInputRange, with
				// kPa passed as the unit argument, and are rebuilt with the profile's pressure
				// type.
				var tmpRange = GetInputRange(DPGProfile, SelreFen.Application.Core.PressureUnit.kPa);
				_range = new VALBERA.Module.Common.TPressureRange("", tmpRange.LRV, tmpRange.URV, (SelreFen.Application.Core.PressureUnit)tmpRange.Unit, _pressureType, tmpRange.Digits);
				_errorDividePercent = DPGProfile.ErrorDividePercent;
				_fsAccuracy = DPGProfile.FsAccuracy;
				_rdAccuracy = DPGProfile.RdAccuracy;

				// Only the name is prefilled, derived from the last saved name. SN stays empty and
				// must be typed before saving.
				lbName.TailText = GenerateNameIncreasedByNumber(DPGProfile.Name);
			}
			lcPType.SelectedIndex = (int)_pressureType;
			lbRange.TailText = _range.RangeText;
			// The same three-way format is built in lbAccuracy_Tapped, so a change to one must be
			// copied to the other. A split of 30 shows as "(0~30)%:…%FS   (30~100)%:…%RD".
			if (_errorDividePercent == 100)
				lbAccuracy.TailText = string.Format("{0}%FS", SelreFen.Conversion.TextConverter.Format(_fsAccuracy, 3, false));
			else if (_errorDividePercent == 0)
				lbAccuracy.TailText = string.Format("{0}%RD", SelreFen.Conversion.TextConverter.Format(_rdAccuracy, 3, false));
			else
				lbAccuracy.TailText = string.Format("(0~{0})%:{1}%FS", _errorDividePercent, SelreFen.Conversion.TextConverter.Format(_fsAccuracy, 3, false))
									+ string.Format("   ({0}~100)%:{1}%RD", _errorDividePercent, SelreFen.Conversion.TextConverter.Format(_rdAccuracy, 3, false));
		}

		private void lbRange_Tapped(object sender, System.EventArgs e)
		{
			// A null result means the edit was cancelled and the range is kept unchanged.
			// Otherwise the range is rebuilt with the current _pressureType so range and selected
			// type stay consistent.
			var range = EditRange(lbRange.HeadText, _range);
			if (range != null)
			{
				_range = new VALBERA.Module.Common.TPressureRange("", range.LRV, range.URV, (SelreFen.Application.Core.PressureUnit)range.Unit, _pressureType, range.Digits);

				lbRange.TailText = _range.RangeText;
			}
		}

		private void lcPType_OnOptionsSelectedChanged(object sender, System.EventArgs e)
		{
			// Changes the existing _range in place to the new type and keeps its unit, then shows
			// the updated range text. _pressureType is updated afterwards, so later range edits
			// use the new type.
			VALBERA.Module.Common.TPressureRange.SetPUnitAndPType(_range, _range.PUnit, (SelreFen.Application.Core.PressureType)lcPType.SelectedIndex, _range);
			lbRange.TailText = _range.RangeText;
			_pressureType = (SelreFen.Application.Core.PressureType)lcPType.SelectedIndex;
		}

		private void lbAccuracy_Tapped(object sender, System.EventArgs e)
		{
			// The dialog opens with the current values. Only an OK result replaces the three
			// fields, and the dialog is disposed on both paths.
			ErrorDivideForm errorForm = new ErrorDivideForm(_fsAccuracy, _rdAccuracy, _errorDividePercent);
			if (errorForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				_fsAccuracy = errorForm.FsAccuracy;
				_rdAccuracy = errorForm.RdAccuracy;
				_errorDividePercent = errorForm.ErrorPercent;

				string errorTitle = "";
				if (_errorDividePercent == 0)
				{
					errorTitle = string.Format("{0}%RD", SelreFen.Conversion.TextConverter.Format(_rdAccuracy, 3, false));
				}
				else if (_errorDividePercent == 100)
				{
					errorTitle = string.Format("{0}%FS", SelreFen.Conversion.TextConverter.Format(_fsAccuracy, 3, false));
				}
				else
				{
					errorTitle = string.Format("(0~{0})%:{1}%FS", _errorDividePercent, SelreFen.Conversion.TextConverter.Format(_fsAccuracy, 3, false))
								+ string.Format("   ({0}~100)%:{1}%RD", _errorDividePercent, SelreFen.Conversion.TextConverter.Format(_rdAccuracy, 3, false));
				}
				lbAccuracy.TailText = errorTitle;
			}
			errorForm.Dispose();
		}

		protected override bool NewAndEdit()
		{
			// Enforces the two starred fields; nothing is built or stored while either is empty.
			if (string.IsNullOrEmpty(lbName.TailText) || string.IsNullOrEmpty(lbSN.TailText))
			{
				VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("Msg_NameSNCannotBeEmpty"), VALBERA.Resources.StringsManager.GetString("Task_Title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				return false;
			}

			string name = lbName.TailText;
			string sn = lbSN.TailText;
			string owner = lbOwner.TailText;
			string location = lbLocation.TailText;
			string note = lbNote.TailText;
			string manufacturer = lbManufacturer.TailText;

			// The search key is built from the same free-text fields that are stored on the
			// instrument.
			VALBERA.Documenting.Search.TaskFuzzySearchKey fuzzyKey = new VALBERA.Documenting.Search.TaskFuzzySearchKey(name, sn, owner, location, note, manufacturer);

			var inputRange = this._range;
			VALBERA.Documenting.Error.TError error = null;
			// Encodes the split as the inverse of RefreshTaskInfo. Zero becomes one reading
			// segment over 0–100, 100 becomes one span segment over 0–100, and any other value
			// becomes span 0–split followed by reading split–100. The first segment's upper bound
			// therefore reads back as the split.
			if (_errorDividePercent == 0)
			{
				VALBERA.Documenting.Common.ErrorDivideType errorDivideType = VALBERA.Documenting.Common.ErrorDivideType.SegmentedError;
				VALBERA.Documenting.Common.ErrorCalType errorCalType = VALBERA.Documenting.Common.ErrorCalType.Absolute;
				var errors = new System.Collections.Generic.List<VALBERA.Documenting.Error.SegmentError>();

				errors.Add(new VALBERA.Documenting.Error.SegmentError(
											VALBERA.Documenting.Common.ErrorType.Reading,
											new VALBERA.Documenting.Error.SegmentInfo(0d, 100d, new SelreFen.Application.Core.TextualUnit("%")),
											new VALBERA.Documenting.Error.ReadingErrorTolerance(new SelreFen.Application.Core.TValue(_rdAccuracy, 3))));

				error = new VALBERA.Documenting.Error.TError(errorDivideType, errorCalType, errors);
			}
			else if (_errorDividePercent == 100)
			{
				VALBERA.Documenting.Common.ErrorDivideType errorDivideType = VALBERA.Documenting.Common.ErrorDivideType.SegmentedError;
				VALBERA.Documenting.Common.ErrorCalType errorCalType = VALBERA.Documenting.Common.ErrorCalType.Absolute;
				var errors = new System.Collections.Generic.List<VALBERA.Documenting.Error.SegmentError>();

				errors.Add(new VALBERA.Documenting.Error.SegmentError(
											VALBERA.Documenting.Common.ErrorType.Span,
											new VALBERA.Documenting.Error.SegmentInfo(0d, 100d, new SelreFen.Application.Core.TextualUnit("%")),
											new VALBERA.Documenting.Error.SpanErrorTolerance(new SelreFen.Application.Core.TValue(_fsAccuracy, 3))));

				error = new VALBERA.Documenting.Error.TError(errorDivideType, errorCalType, errors);
			}
			else
			{
				VALBERA.Documenting.Common.ErrorDivideType errorDivideType = VALBERA.Documenting.Common.ErrorDivideType.SegmentedError;
				VALBERA.Documenting.Common.ErrorCalType errorCalType = VALBERA.Documenting.Common.ErrorCalType.Absolute;
				var errors = new System.Collections.Generic.List<VALBERA.Documenting.Error.SegmentError>();

				errors.Add(new VALBERA.Documenting.Error.SegmentError(
											VALBERA.Documenting.Common.ErrorType.Span,
											new VALBERA.Documenting.Error.SegmentInfo(0d, _errorDividePercent, new SelreFen.Application.Core.TextualUnit("%")),
											new VALBERA.Documenting.Error.SpanErrorTolerance(new SelreFen.Application.Core.TValue(_fsAccuracy, 3))));
				errors.Add(new VALBERA.Documenting.Error.SegmentError(
											VALBERA.Documenting.Common.ErrorType.Reading,
											new VALBERA.Documenting.Error.SegmentInfo(_errorDividePercent, 100d, new SelreFen.Application.Core.TextualUnit("%")),
											new VALBERA.Documenting.Error.ReadingErrorTolerance(new SelreFen.Application.Core.TValue(_rdAccuracy, 3))));

				error = new VALBERA.Documenting.Error.TError(errorDivideType, errorCalType, errors);
			}

			// The instrument is assembled from the form state, the group ID passed to the
			// constructor, CreationFlag.Normal and a count of 0.
			var inst = new VALBERA.Documenting.Instruments.PressureDigitalGauge(name, sn, note, manufacturer, owner,
				location, lbModel.TailText, VALBERA.Documenting.Common.CreationFlag.Normal, inputRange, error, null, this._groupID, 0, fuzzyKey, _pressureType);

			// When editing, inst is only a carrier for the new values: Edit applies it to the
			// task's existing instrument, and that existing object is what gets updated in
			// storage.
			if (CreationMode == CreationMode.EDIT)
			{
				if (RefTask.Instrument != null)
					RefTask.Instrument.Edit(inst);

				VALBERA.Documenting.DataAccess.InstrumentTableManager.Update(RefTask.Instrument);
			}
			else
			{
				// A new instrument is stored first and then wrapped in a new task assigned to
				// RefTask.
				VALBERA.Documenting.DataAccess.InstrumentTableManager.Add(inst);
				RefTask = new VALBERA.Documenting.TTask(inst);

				// Saves this record's settings as the defaults for the next new digital gauge:
				// name seed, range, pressure type and accuracy split.
				DPGProfile.Name = lbName.TailText;
				DPGProfile.InputLRV = _range.LRV;
				DPGProfile.InputURV = _range.URV;
				DPGProfile.InputDigits = _range.Digits;
				DPGProfile.InputUnitId = _range.Unit.Id;
				DPGProfile.PType = _pressureType;
				DPGProfile.ErrorDividePercent = _errorDividePercent;
				DPGProfile.FsAccuracy = _fsAccuracy;
				DPGProfile.RdAccuracy = _rdAccuracy;
				DPGProfile.Save();
			}

			// The method returns false only when the required-field check fails.
			return true;
		}
	}
}
