namespace VALBERA.App.Task.Creation
{
    using VALBERA.App.Task.CreationProfile;
    using VALBERA.App.Task.RunningInfoForm;
    using VALBERA.Core;
    using VALBERA.Documenting;
    using VALBERA.Documenting.Common;
    using VALBERA.Documenting.DataAccess;
    using VALBERA.Documenting.Error;
    using VALBERA.Documenting.Instruments;
    using VALBERA.Documenting.Search;
    using VALBERA.Module.Common;
    using VALBERA.Resources;
    using VALBERA.UI.Components;
    using VALBERA.UI.Components.PopupForms;
    using VALBERA.Windows.Forms;
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using Flip = VALBERA.Windows.Forms.ucFlipTabControl;
    using SelreFen.Application.Core;

    public class FlowIntegratorForm : Creation.InstrumentInfoForm
    {
        /// <summary>
        /// The profile is static, so every instance of this form reads and writes the same
        /// defaults. The static constructor loads it once, before the first form is built.
        /// </summary>
        private static FlowIntegratorCreationSettings FVTProfile = FlowIntegratorCreationSettings.FVTSettings;

        static FlowIntegratorForm()
        {
            FVTProfile.Load();
        }

        private ucFlipTabPage _firstTabPage = null;
        private ucFlipTabPage _secondTabPage = null;

        private Flip tabControl;
        private ucListItem lbName = null;
        private ucListItem lbSN = null;
        private ucListItem lbOwner = null;
        private ucListItem lbLocation = null;
        private ucListItem lbModel = null;
        private ucListItem lbManufacturer = null;
        private ucListItem lbNote = null;
        private ucListItem lbFlowUnit;
        private ucListItem lbFrequency = null;
        private ucListItem lbVoltage = null;
        private ucListItem lbTotalFlow = null;
        private ucListItem lbKParam;
        private ucListComboItem lcDecimals;
        private ucListItem lbError;

        private int _decimals = 3;
        private TRange _inputRange;
        private TRange _outputRange;

        private double _frequency;
        private double _voltage;
        private double _kParam;
        private double _totalFlow;
        private double _permissibleeError;
        private double _accuracy;
        private TextualUnit _volumeUnit;
        private ElectricUnit _frequencyUnit;

        private System.ComponentModel.IContainer components = null;

        public FlowIntegratorForm(string category, Creation.CreationMode mode, TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            // InitializeComponent sets the 480x800 client area. InitialTabControl must run before
            // RefreshTaskInfo, because RefreshTaskInfo writes TailText into the list items it
            // creates.
            InitializeComponent();
            _runInfoFormType = typeof(FlowIntegratorRunInfoForm);
            this.SuspendLayout();
            InitialTabControl();
            RefreshTaskInfo();
            // The input range starts at 0..99999 with 3 decimals and no unit. NewAndEdit resets
            // its upper value from total flow and K param before saving.
            _inputRange = new TRange(3, 0, 99999, Unit.Empty, string.Empty);
            this.ResumeLayout(false);
        }

        private void InitialTabControl()
        {
            //创建TabControl
            tabControl = new Flip();
            // The tab control sits below the 120 px header and is 620 px high, so it ends at
            // y=740. In EDIT mode the save button is placed there.
            this.tabControl.Location = new System.Drawing.Point(0, 120);
            this.tabControl.Size = new System.Drawing.Size(480, 620);
            this.tabControl.Parent = this;

            _firstTabPage = new ucFlipTabPage();
            _secondTabPage = new ucFlipTabPage();
            tabControl.Controls.Add(_firstTabPage);
            tabControl.Controls.Add(_secondTabPage);

            lbName = new ucListItem();
            lbName.Size = new System.Drawing.Size(480, 75);
            lbName.Location = new System.Drawing.Point(0, 0);
            lbName.Parent = _firstTabPage;
            lbName.HeadText = string.Format("{0}", StringsManager.GetString("Name"));
            lbName.TailAdditionalText = "*";
            lbName.TailAdditionalTextColor = System.Drawing.Color.Yellow;
            lbName.Tapped += keypadEdit_Tapped;
            // 
            // lbSN
            // 
            lbSN = new ucListItem();
            lbSN.Size = new System.Drawing.Size(480, 75);
            lbSN.Location = new System.Drawing.Point(0, 75);
            lbSN.Parent = _firstTabPage;
            lbSN.HeadText = string.Format("{0}", StringsManager.GetString("SN"));
            lbSN.TailAdditionalText = "*";
            lbSN.TailAdditionalTextColor = System.Drawing.Color.Yellow;
            lbSN.Tapped += keypadEdit_Tapped;
            // 
            // lbModel
            // 
            lbModel = new ucListItem();
            lbModel.Size = new System.Drawing.Size(480, 75);
            lbModel.Location = new System.Drawing.Point(0, 150);
            lbModel.Parent = _firstTabPage;
            lbModel.HeadText = StringsManager.GetString("Model");
            lbModel.Tapped += keypadEdit_Tapped;
            //
            //lbFrequency
            //
            lbFrequency = new ucListItem();
            lbFrequency.Size = new System.Drawing.Size(480, 75);
            lbFrequency.Location = new System.Drawing.Point(0, 225);
            lbFrequency.Parent = _firstTabPage;
            lbFrequency.HeadText = StringsManager.GetString("Frequency");
            lbFrequency.Tapped += lbFrequency_Tapped;
            //
            //lbVoltage
            //
            lbVoltage = new ucListItem();
            lbVoltage.Size = new System.Drawing.Size(480, 75);
            lbVoltage.Location = new System.Drawing.Point(0, 300);
            lbVoltage.Parent = _firstTabPage;
            lbVoltage.HeadText = StringsManager.GetString("Amplitude");
            lbVoltage.Tapped += lbVoltage_Tapped;
            // 
            // lbFlowUnit
            // 
            lbFlowUnit = new ucListItem();
            lbFlowUnit.Size = new System.Drawing.Size(480, 75);
            lbFlowUnit.Location = new System.Drawing.Point(0, 375);
            lbFlowUnit.Parent = _firstTabPage;
            lbFlowUnit.HeadText = StringsManager.GetString("Task_FlowUnit");
            lbFlowUnit.Tapped += lbFlowUnit_Tapped;
            // 
            // lcDecimals
            // 
            lcDecimals = new ucListComboItem();
            lcDecimals.Size = new System.Drawing.Size(480, 75);
            lcDecimals.Location = new System.Drawing.Point(0, 450);
            lcDecimals.HeadTextAlignment = Windows.Forms.Alignment.CenterLeft;
            lcDecimals.Alignment = Windows.Forms.Alignment.CenterRight;
            lcDecimals.Parent = _firstTabPage;
            lcDecimals.LocalizableHeadTextKeyword = "Decimals";
            // The option text equals its index, so SelectedIndex is read and written directly as
            // the decimal count (0 to 3).
            lcDecimals.OptionsTexts = new string[] { "0", "1", "2", "3" };
            lcDecimals.OnOptionsSelectedChanged += lcDecimals_OnOptionsSelectedChanged;
            //第二页
            //
            //lbTotalFlow
            //
            lbTotalFlow = new ucListItem();
            lbTotalFlow.Size = new System.Drawing.Size(480, 75);
            lbTotalFlow.Location = new System.Drawing.Point(0, 0);
            lbTotalFlow.Parent = _secondTabPage;
            lbTotalFlow.HeadText = StringsManager.GetString("Task_TotalFlow");
            lbTotalFlow.Tapped += lbTotalFlow_Tapped;
            //
            //lbKParam
            //
            lbKParam = new ucListItem();
            lbKParam.Size = new System.Drawing.Size(480, 75);
            lbKParam.Location = new System.Drawing.Point(0, 75);
            lbKParam.Parent = _secondTabPage;
            lbKParam.HeadText = StringsManager.GetString("Task_Kparam");
            lbKParam.Tapped += lbKParam_Tapped;
            //
            //lbError
            //
            lbError = new ucListItem();
            lbError.Size = new System.Drawing.Size(480, 75);
            lbError.Location = new System.Drawing.Point(0, 150);
            lbError.Parent = _secondTabPage;
            lbError.HeadText = StringsManager.GetString("Tolerance");
            lbError.Tapped += lbError_Tapped;
            //
            // lbOwner
            //
            lbOwner = new ucListItem();
            lbOwner.Size = new System.Drawing.Size(480, 75);
            lbOwner.Location = new System.Drawing.Point(0, 300);
            lbOwner.Parent = _secondTabPage;
            lbOwner.HeadText = StringsManager.GetString("Owner");
            lbOwner.Tapped += keypadEdit_Tapped;
            // 
            // lbManufacturer
            // 
            lbManufacturer = new ucListItem();
            // Manufacturer is created after owner but sits above it (225 against 300), so rows are
            // ordered by Location, not by creation order.
            lbManufacturer.Location = new System.Drawing.Point(0, 225);
            lbManufacturer.Size = new System.Drawing.Size(480, 75);
            this.lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
            this.lbManufacturer.Tapped += keypadEdit_Tapped;
            lbManufacturer.Parent = _secondTabPage;
            // 
            // lbLocation
            // 
            lbLocation = new ucListItem();
            lbLocation.Size = new System.Drawing.Size(480, 75);
            lbLocation.Location = new System.Drawing.Point(0, 375);
            lbLocation.Parent = _secondTabPage;
            lbLocation.HeadText = StringsManager.GetString("Location");
            this.lbLocation.Tapped += keypadEdit_Tapped;
            // 
            // lbNote
            // 
            lbNote = new ucListItem();
            this.lbNote.Size = new System.Drawing.Size(480, 75);
            this.lbNote.Location = new System.Drawing.Point(0, 450);
            this.lbNote.Parent = _secondTabPage;
            this.lbNote.HeadText = StringsManager.GetString("Note");
            this.lbNote.Tapped += keypadEdit_Tapped;

            this.tabControl.SelectedIndex = 0;
            
            // VIEW mode disables every field, uses the plain arrow style, hides Save and shows
            // Menu and Execute.
            if (CreationMode == Creation.CreationMode.VIEW)
            {
                lbNote.Enabled = lbLocation.Enabled = lbModel.Enabled = lbManufacturer.Enabled = lbOwner.Enabled = lbSN.Enabled = lbName.Enabled = false;
                lbError.Enabled = lbKParam.Enabled = lcDecimals.Enabled = lbTotalFlow.Enabled = lbVoltage.Enabled = lbFlowUnit.Enabled = lbFrequency.Enabled = false;
                lcDecimals.TailImageVisible = false;
                btnSave.Visible = false;
                btnMenu.Visible = btnExecute.Visible = true;
                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbFlowUnit.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = ListItemStyle.LeftLabelArrow;
                lbFrequency.ItemStyle = lbVoltage.ItemStyle = lbTotalFlow.ItemStyle = lbKParam.ItemStyle = lbError.ItemStyle = ListItemStyle.LeftLabelArrow;
            }
            else if (CreationMode == Creation.CreationMode.EDIT)
            {
                // EDIT mode expects RefTask and its Instrument to be set. Once the instrument has
                // results, only the descriptive text fields stay editable. Frequency, amplitude,
                // flow unit, decimals, total flow, K param and tolerance are locked.
                if (RefTask.Instrument.ResultCount > 0)
                {
                    lbFrequency.Enabled = lbVoltage.Enabled = lbTotalFlow.Enabled = lbFlowUnit.Enabled = lcDecimals.Enabled = lbKParam.Enabled = lbError.Enabled = false;
                    lbFrequency.ItemStyle = lbVoltage.ItemStyle = lbTotalFlow.ItemStyle = lbFlowUnit.ItemStyle = lbKParam.ItemStyle = lbError.ItemStyle = ListItemStyle.LeftLabelArrow;
                    lcDecimals.TailImageVisible = false;
                }
                else
                {
                    lbFrequency.ItemStyle = lbVoltage.ItemStyle = lbTotalFlow.ItemStyle = lbFlowUnit.ItemStyle = lbKParam.ItemStyle = lbError.ItemStyle = ListItemStyle.LeftLabelTailEditor;
                    lcDecimals.TailImageVisible = true;
                }
                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = ListItemStyle.LeftLabelTailEditor;
                btnMenu.Visible = false;
                btnExecute.Visible = false;
                btnSave.Size = new System.Drawing.Size(480, 60);
                btnSave.Location = new System.Drawing.Point(0, 740);
                btnSave.Visible = true;
            }
            else
            {
                // CREATE mode shows Save and Execute but not Menu.
                btnMenu.Visible = false;
                btnSave.Visible = btnExecute.Visible = true;
            }
        }

        protected override void RefreshTaskInfo()
        {
            // Fields are filled from the instrument only when it is a FlowIntegrator. Otherwise
            // they are filled from the saved profile, and the name is generated from the last
            // saved name.
            if (RefTask != null && RefTask.Instrument is VALBERA.Documenting.Instruments.FlowIntegrator)
            {
                FlowIntegrator fv = RefTask.Instrument as FlowIntegrator;
                this._decimals = fv.Decimals;
                _frequency = fv.Frequency;
                _voltage = fv.Voltage;
                _totalFlow = fv.TotalFlow;
                _kParam = fv.KParam;
                _permissibleeError = fv.PermissibleeError;
                _volumeUnit = fv.FlowUnit;
                _frequencyUnit = fv.FrequencyUnit;

                lbName.TailText = fv.Name;
                lbSN.TailText = fv.SN;
                lbManufacturer.TailText = fv.Manufacturer;
                lbOwner.TailText = fv.Owner;
                lbLocation.TailText = fv.Location;
                lbModel.TailText = fv.Model;
                lbNote.TailText = fv.Note;
            }
            else
            {
                lbName.TailText = GenerateNameIncreasedByNumber(FVTProfile.Name);
                this._decimals = FVTProfile.Decimals;
                _frequency = FVTProfile.Frequency;
                _voltage = FVTProfile.Voltage;
                _totalFlow = FVTProfile.TotalFlow;
                _kParam = FVTProfile.KParam;
                _permissibleeError = FVTProfile.PermissibleeError;
                // The profile stores the flow unit by name and the frequency unit by id.
                // NewAndEdit writes them back in the same form.
                _volumeUnit = new TextualUnit(FVTProfile.FlowUnit);
                _frequencyUnit = Units.GetUnitById(FVTProfile.FrequencyUnitID) as ElectricUnit;
            }
            
            lbFlowUnit.TailText = _volumeUnit.Name;
            // This assumes _decimals is 0 to 3, the range of the option list.
            lcDecimals.SelectedIndex = _decimals;
            // Frequency always shows 3 decimals, amplitude 1 and K param 1. Total flow and
            // tolerance follow the chosen decimal count.
            lbFrequency.TailText = string.Format("{0} {1}", TextFormat.Format(_frequency, 3, true), _frequencyUnit.Name);
            lbVoltage.TailText = string.Format("{0} {1}", TextFormat.Format(_voltage, 1, true), ElectricUnit.V.Name);
            lbTotalFlow.TailText = string.Format("{0} {1}", TextFormat.Format(_totalFlow, _decimals, true), _volumeUnit.Name);
            lbKParam.TailText = string.Format("{0} {1}/P", TextFormat.Format(_kParam, 1, true), _volumeUnit.Name);
            lbError.TailText = string.Format("{0} {1}", TextFormat.Format(_permissibleeError, _decimals, true), _volumeUnit.Name);
        }

        protected override bool NewAndEdit()
        {
            // Name and SN are the fields marked with a yellow "*". Null or empty text blocks
            // saving. Text of only spaces passes.
            if (string.IsNullOrEmpty(lbName.TailText) ||
                string.IsNullOrEmpty(lbSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("Msg_NameSNCannotBeEmpty"),
                    StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return false;
            }
            // The output range has 6 decimals and no limit, and it is in the chosen volume unit.
            _outputRange = new TNoLimitRange(6, 0, 99999, _volumeUnit, string.Empty);
            // K param is volume per pulse ("/P"), so total flow divided by K param gives the pulse
            // count, capped at 99999. For example, 1000 / 0.5 gives 2000, and 1000000 / 1 gives
            // 99999. With K param 0 the upper value is 99999.
            this._inputRange.SetLrvUrv(0, _kParam == 0 ? 99999 : Math.Min(99999, _totalFlow / _kParam));
            // The search key holds only the descriptive text fields. Numeric settings are not part
            // of it.
            TaskFuzzySearchKey instrumentSearchKeyInfo = new TaskFuzzySearchKey(this.lbName.TailText, this.lbSN.TailText, this.lbOwner.TailText, this.lbLocation.TailText, this.lbNote.TailText, this.lbManufacturer.TailText);
            // The tolerance is a span tolerance of _permissibleeError at 3 decimals, applied over
            // the whole input range as one segment.
            var instrument = new VALBERA.Documenting.Instruments.FlowIntegrator(
                lbName.TailText,
                lbSN.TailText,
                lbNote.TailText,
                lbManufacturer.TailText,
                lbOwner.TailText,
                lbLocation.TailText,
                lbModel.TailText,
               CreationFlag.NORMAL,
               _inputRange,
               _outputRange,
               new VALBERA.Documenting.Error.TError(ErrorCalType.InputRatio, new SegmentError(ErrorType.Blunder, new SegmentInfo(_inputRange.LRV, _inputRange.URV, _inputRange.Unit), (Tolerance)new VALBERA.Documenting.Error.SpanErrorTolerance(new SelreFen.Application.Core.TValue(_permissibleeError, 3)))),
               null, _groupID, 0, instrumentSearchKeyInfo, _decimals,
               _volumeUnit, _frequencyUnit, _frequency, _voltage, _kParam, _totalFlow, _permissibleeError);



            // EDIT copies the new values into the existing instrument and then updates its table
            // row.
            if (CreationMode == Creation.CreationMode.EDIT)
            {
                if (RefTask.Instrument != null)
                    RefTask.Instrument.Edit(instrument);
                InstrumentTableManager.Update(RefTask.Instrument);
            }
            else
            {
                // Only a newly created record updates the defaults. Editing never changes the
                // profile.
                InstrumentTableManager.Add(instrument);
                RefTask = new TTask(instrument);
                // The saved name becomes the base that GenerateNameIncreasedByNumber uses for the
                // next new record.
                FVTProfile.Name = lbName.TailText;
                FVTProfile.FlowUnit = this._volumeUnit.Name;
                FVTProfile.FrequencyUnitID = _frequencyUnit.Id;
                FVTProfile.Frequency = _frequency;
                FVTProfile.Voltage = _voltage;
                FVTProfile.TotalFlow = _totalFlow;
                FVTProfile.Decimals = _decimals;
                FVTProfile.KParam = _kParam;
                FVTProfile.PermissibleeError = _permissibleeError;
                FVTProfile.Save();
            }
            return true;
        }

        private void lbFlowUnit_Tapped(object sender, EventArgs e)
        {
            Unit tbv = VALBERA.Core.UnitSelectHelp.VolumeUnits.FirstOrDefault(x => x.Key.Name.Equals(_volumeUnit.Name)).Key;
            // The selection dialog opens on the current unit.
            using (VALBERA.UI.Components.Components.SelectionsBoxForm sb = new UI.Components.Components.SelectionsBoxForm(VALBERA.Core.UnitSelectHelp.VolumeUnits, _volumeUnit))
            {
                if (sb.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The cast requires the chosen volume unit to be a TextualUnit. Every label
                    // that shows the volume unit is redrawn here, so the new unit appears at once.
                    _volumeUnit = (TextualUnit)sb.unit;
                    lbFlowUnit.TailText = sb.unit.Name;
                    lbError.TailText = string.Format("{0} {1}", TextFormat.Format(_permissibleeError, _decimals, true), _volumeUnit.Name);
                    lbTotalFlow.TailText = string.Format("{0} {1}", TextFormat.Format(_totalFlow, _decimals, true), _volumeUnit.Name);
                    lbKParam.TailText = string.Format("{0} {1}/P", TextFormat.Format(_kParam, _decimals, true), _volumeUnit.Name);
                }
            }
        }

        private void lbError_Tapped(object sender, EventArgs e)
        {
            using (NumericBox nb = new NumericBox())
            {
                nb.Title = lbError.HeadText;
                nb.Value = _permissibleeError;
                nb.LowLimit = 0;
                nb.HighLimit = 999999;
                if (nb.ShowDialog() == DialogResult.OK)
                {
                    lbError.TailText = string.Format("{0} {1}", TextFormat.Format(nb.Value, _decimals, true), _volumeUnit.Name);
                    // The value is stored rounded to the current decimal count, and the label is
                    // formatted with the same count, so what is shown and what is saved agree.
                    _permissibleeError = Math.Round(nb.Value, _decimals);
                }
            }
        }

        private void lbKParam_Tapped(object sender, EventArgs e)
        {
            using (NumericBox nb = new NumericBox())
            {
                nb.Title = lbKParam.HeadText;
                nb.Value = _kParam;
                nb.LowLimit = 0;
                nb.HighLimit = 999999;
                if (nb.ShowDialog() == DialogResult.OK)
                {
                    lbKParam.TailText = string.Format("{0} {1}/P", TextFormat.Format(nb.Value, _decimals, true), _volumeUnit.Name);
                    // The value is stored as entered, so the pulse count in NewAndEdit uses the
                    // entered K param whatever the decimal count.
                    _kParam = nb.Value;
                }
            }
        }

        private void lcDecimals_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Only the count changes here. Values already entered keep their earlier rounding, and
            // their labels are not redrawn.
            this._decimals = lcDecimals.SelectedIndex;
        }

        private void lbTotalFlow_Tapped(object sender, EventArgs e)
        {
            using (NumericBox nb = new NumericBox())
            {
                nb.Title = lbTotalFlow.HeadText;
                nb.Value = _totalFlow;
                nb.LowLimit = 0;
                nb.HighLimit = 999999;
                if (nb.ShowDialog() == DialogResult.OK)
                {
                    lbTotalFlow.TailText = string.Format("{0} {1}", TextFormat.Format(nb.Value, _decimals, true), _volumeUnit.Name);
                    _totalFlow = Math.Round(nb.Value, _decimals);
                }
            }
        }

        private void lbVoltage_Tapped(object sender, EventArgs e)
        {
            using (NumericBox nb = new NumericBox())
            {
                nb.Title = lbVoltage.HeadText;
                nb.Value = _voltage;
                nb.LowLimit = 0;
                // Amplitude is limited to 0 to 15 V.
                nb.HighLimit = 15;
                nb.RangeText = "(0-15)V";
                if (nb.ShowDialog() == DialogResult.OK)
                {
                    lbVoltage.TailText = string.Format("{0} V", TextFormat.Format(nb.Value, _decimals, true));
                    // Rounding follows the flow decimal count, so with 0 decimals 2.6 V is stored
                    // as 3.
                    _voltage = Math.Round(nb.Value, _decimals);
                }
            }
        }

        private void lbFrequency_Tapped(object sender, EventArgs e)
        {
            using (NumericBox nb = new NumericBox())
            {
                nb.Title = lbFrequency.HeadText;
                nb.Value = _frequency;
                // The dialog accepts 0.01 Hz at the least, but the stored value is rounded to the
                // decimal count. With 0 decimals, 0.01 Hz is stored as 0.
                nb.LowLimit = 0.01;
                nb.HighLimit = 50000;
                nb.RangeText = "(0.01-50000)Hz";
                if (nb.ShowDialog() == DialogResult.OK)
                {
                    // The label always shows the literal "Hz". The extra unit argument has no
                    // placeholder in the format string, so it is not shown.
                    lbFrequency.TailText = string.Format("{0} Hz", TextFormat.Format(nb.Value, _decimals, true), _volumeUnit.Name);
                    _frequency = Math.Round(nb.Value, _decimals);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the components container is released here. The list items are children of the
            // tab pages and are released through the base Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
    }
}
