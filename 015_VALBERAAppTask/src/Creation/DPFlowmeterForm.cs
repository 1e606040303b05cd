using VALBERA.App.Task.CreationProfile;
using VALBERA.App.Task.RunningInfoForm;
using VALBERA.Core;
using VALBERA.Documenting;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Search;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Resources;
using VALBERA.UI.Components.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using System;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Application.Core;

namespace VALBERA.App.Task.Creation
{
    public class DPFlowmeterForm : InstrumentInfoForm
    {

        #region fields

        private static DPFlowmeterCreationSettings DPFProfile;
        private ucFlipTabControl tabControl;
        private TPressureRange _inputRange;
        private TRange _outputRange;
        private double _accuracy;
        private XferFunType xferFunType;
        private TRange _outputRangemA;
        private TRange _outputRangeV;
        private System.ComponentModel.IContainer components = null;

        #endregion fields

        static  DPFlowmeterForm()
        {
            DPFProfile = DPFlowmeterCreationSettings.DPFlowmeterSettings;
            DPFProfile.Load();
        }
        public DPFlowmeterForm(string category, CreationMode mode, TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            InitializeComponent();
            this._runInfoFormType = typeof(DPFlowmeterRunInfoForm);
            this.SuspendLayout();
            this.InitialTabControl();
            this.RefreshTaskInfo();
            this.ResumeLayout(false);
        }

        #region controls
        ucFlipTabPage _firstTabPage = null;
        ucFlipTabPage _secondTabPage = null;

        ucListItem lbName = null;
        ucListItem lbSN = null;
        ucListItem lbOwner = null;
        ucListItem lbLocation = null;
        ucListItem lbModel = null;
        ucListItem lbManufacturer = null;
        ucListItem lbNote = null;
        ucListItem lbAccuracy = null;
        ucListItem lbInPut = null;
        ucListItem lbOutPut = null;
        ucListComboItem lcXferFunTypes = null;
        

        void InitialTabControl()
        {
            tabControl = new ucFlipTabControl();
            tabControl.Location = new Point(0, 120);
            tabControl.Size = new Size(480, 620);
            tabControl.Parent = this;

            _firstTabPage = new ucFlipTabPage();
            _secondTabPage = new ucFlipTabPage();
            

            tabControl.Controls.Add(_firstTabPage);
            tabControl.Controls.Add(_secondTabPage);

            //controls of first tab
            lbName = new ucListItem();
            lbName.Size = new Size(480, 75);
            lbName.Location = new Point(0, 0);
            lbName.Parent = _firstTabPage;
            lbName.HeadText = string.Format("{0}", StringsManager.GetString("Name"));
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
            lbInPut.Size = new Size(480, 75);
            lbInPut.Location = new Point(0, 225);
            lbInPut.Parent = _firstTabPage;
            lbInPut.HeadText = StringsManager.GetString("Task_Input");
            lbInPut.Tapped += new EventHandler(lbInPut_Tapped);
            lbOutPut = new ucListItem();
            lbOutPut.Size = new Size(480, 75);
            lbOutPut.Location = new Point(0, 300);
            lbOutPut.Parent = _firstTabPage;
            lbOutPut.HeadText = StringsManager.GetString("Task_Output");
            lbOutPut.Tapped += new EventHandler(lbOutPut_Tapped);

            lbAccuracy = new ucListItem();
            lbAccuracy.Size = new Size(480, 75);
            lbAccuracy.Location = new Point(0, 375);
            lbAccuracy.Parent = _firstTabPage;
            lbAccuracy.HeadText = StringsManager.GetString("Accuracy");
            lbAccuracy.Tapped += new EventHandler(lbAccuracy_Tapped);

            
            lcXferFunTypes = new ucListComboItem();
            lcXferFunTypes.Size = new Size(480, 75);
            lcXferFunTypes.Location = new Point(0, 450);
            lcXferFunTypes.HeadTextAlignment = Alignment.MIDDLE;
            lcXferFunTypes.Alignment = Alignment.RIGHT;
            lcXferFunTypes.Parent = _firstTabPage;
            lcXferFunTypes.LocalizableHeadTextKeyword = "Task_TransferFunction";
            lcXferFunTypes.LocalizeableOptionsTextKeywords = new string[] { XferFunType.Linear.GetEnumDescription(), XferFunType.Square.GetEnumDescription(), XferFunType.SqrtX3.GetEnumDescription() };
            lcXferFunTypes.OptionsTexts = new string[] { "", "", "" };
            lcXferFunTypes.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcXferFunTypes_OnOptionsSelectedChanged);

            //controls of second tab
            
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
            lbManufacturer.Parent =_secondTabPage;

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



            tabControl.SelectedIndex = 0;

            if (this.CreationMode == CreationMode.VIEW)
            {
                lbNote.Enabled = lbModel.Enabled = lbLocation.Enabled = lbManufacturer.Enabled = lbOwner.Enabled = lbSN.Enabled = lbName.Enabled = false;
                lbAccuracy.Enabled = lbInPut.Enabled = lbOutPut.Enabled = lcXferFunTypes.Enabled = false;
                lcXferFunTypes.TailImageVisible = false;
                btnSave.Visible = false;
                btnExecute.Visible = btnMenu.Visible = true;
                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = ListItemStyle.Normal;
                lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbOutPut.ItemStyle = ListItemStyle.Normal;
            }
            else if (this.CreationMode == CreationMode.EDIT)
            {
                if (this.RefTask.Instrument.ResultCount > 0)
                {
                    lcXferFunTypes.Enabled = lbAccuracy.Enabled = lbInPut.Enabled = lbOutPut.Enabled = false;
                    lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbOutPut.ItemStyle = ListItemStyle.Normal;
                    lcXferFunTypes.TailImageVisible = false;
                }
                else
                {
                    lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbOutPut.ItemStyle = ListItemStyle.Editable;
                    lcXferFunTypes.TailImageVisible = true;
                }

                lbNote.ItemStyle = lbModel.ItemStyle = lbLocation.ItemStyle = lbManufacturer.ItemStyle = lbOwner.ItemStyle = lbSN.ItemStyle = lbName.ItemStyle = ListItemStyle.Editable;

                btnMenu.Visible = btnExecute.Visible = false;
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
        #endregion controls

        #region methods

        protected override void RefreshTaskInfo()
        {
            if (RefTask != null && RefTask.Instrument is DPFlowmeter)
            {
                DPFlowmeter dpf = RefTask.Instrument as DPFlowmeter;
                _inputRange = new TPressureRange("", dpf.InputRange.LRV, dpf.InputRange.URV, (PressureUnit)dpf.InputRange.Unit, PressureType.Gauge, dpf.InputRange.Digits);
                _outputRange = new TNoLimitRange("", dpf.OutputRange.Digits, dpf.OutputRange.LRV, dpf.OutputRange.URV, dpf.OutputRange.Unit, dpf.OutputRange.Accuracy, dpf.OutputRange.DigitsLimit);
                _accuracy = (double)(dpf.TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy;
                xferFunType = dpf.XferFunction.FunType;

                lbName.TailText = dpf.Name;
                lbSN.TailText = dpf.SN;
                lbOwner.TailText = dpf.Owner;
                lbManufacturer.TailText = dpf.Manufacturer;
                lbLocation.TailText = dpf.Location;
                lbModel.TailText = dpf.Model;
                lbNote.TailText = dpf.Note;
            }
            else
            {
                TRange range = GetInputRange(DPFProfile, PressureUnit.kPa);
                _inputRange = new TPressureRange("", range.LRV, range.URV, (PressureUnit)range.Unit, PressureType.Gauge, range.Digits);
                _outputRange = GetOutputRange(DPFProfile, ElectricUnit.mA);
                _accuracy = DPFProfile.Accuracy;
                lbName.TailText = GenerateNameIncreasedByNumber(DPFProfile.Name);
                
            }

            

            lbInPut.TailText = _inputRange.RangeText;
            lbOutPut.TailText = _outputRange.RangeText;
            _outputRangemA = new TNoLimitRange("", _outputRange.Digits, DPFProfile.OutputRangeMALrv, DPFProfile.OutputRangeMAUrv, ElectricUnit.mA, null, DPFProfile.OutputRangeMALrv, DPFProfile.OutputRangeMAUrv);
            _outputRangeV = new TNoLimitRange("", _outputRange.Digits, DPFProfile.OutputRangeVLrv, DPFProfile.OutputRangeVUrv, ElectricUnit.V, null, DPFProfile.OutputRangeVLrv, DPFProfile.OutputRangeVUrv);
            lcXferFunTypes.SelectedIndex =(int) xferFunType;
            lbAccuracy.TailText = string.Format("{0}%", TextFormat.Format(_accuracy, 3, true));
        }

        protected override bool NewAndEdit()
        {
            if (string.IsNullOrEmpty(lbName.TailText) || string.IsNullOrEmpty(lbSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameSNCannotBeEmpty"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

            TaskFuzzySearchKey taskKey = new TaskFuzzySearchKey(lbName.TailText, lbSN.TailText, lbOwner.TailText,
                lbLocation.TailText, lbNote.TailText, lbManufacturer.TailText);

            DPFlowmeter dpf = new DPFlowmeter(lbName.TailText, lbSN.TailText, lbNote.TailText, lbManufacturer.TailText, lbOwner.TailText,
                lbLocation.TailText,lbModel.TailText, CreationFlag.SINGLE,
                _inputRange, _outputRange,
                new TStandardXferFunction(xferFunType, _inputRange, _outputRange),
                new TError(new SegmentError(ErrorType.Calculation,
                    new SegmentInfo(_inputRange.LRV, _inputRange.URV, _inputRange.Unit),
                    new SpanErrorTolerance(new TValue(_accuracy, 3)))), null, _groupID, 0, taskKey);


            if (this.CreationMode == CreationMode.EDIT)
            {

                if (RefTask.Instrument != null)
                   RefTask.Instrument.Edit(dpf);

                Documenting.DataAccess.InstrumentTableManager.Update(RefTask.Instrument);
            }
            else
            {
                Documenting.DataAccess.InstrumentTableManager.Add(dpf);
                RefTask = new TTask(dpf);
                
                DPFProfile.Name = lbName.TailText;
                DPFProfile.InputLRV = _inputRange.LRV;
                DPFProfile.InputURV = _inputRange.URV;
                DPFProfile.InputDigits = _inputRange.Digits;
                DPFProfile.InputUnitId = _inputRange.Unit.Id;
                DPFProfile.OutputLRV = _outputRange.LRV;
                DPFProfile.OutputURV = _outputRange.URV;
                DPFProfile.OutputDigits = _outputRange.Digits;
                DPFProfile.OutputUnitId = _outputRange.Unit.Id;
                DPFProfile.Accuracy = _accuracy;

                DPFProfile.Save();
            }

            return true;
        }
        #endregion methods

        #region Event handlers
        private void lbAccuracy_Tapped(object sender, EventArgs e)
        {
            using (AccuracyEditForm form = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%", PressureDialGauge.AccuracyArray))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    _accuracy = form.Accuracy;
                }
                lbAccuracy.TailText = string.Format("{0}%", TextFormat.Format(_accuracy, 3, true));
            }
        }
        private void lbInPut_Tapped(object sender, EventArgs e)
        {
            TRange range = EditRange(lbInPut.HeadText, _inputRange);
            if (range != null)
            {
                _inputRange = new TPressureRange("", range.LRV, range.URV, (PressureUnit)range.Unit, PressureType.Gauge, range.Digits);
                lbInPut.TailText = _inputRange.RangeText;
            }
        }
        
        private void lbOutPut_Tapped(object sender, EventArgs e)
        {
            double limitLower = 0;
            double limitHigher = 10000;
            if (_outputRange.Unit == ElectricUnit.mA)
            {
                limitLower = _outputRangemA.LrvLimit;
                limitHigher = _outputRangemA.UrvLimit;
            }
            else if(_outputRange.Unit == ElectricUnit.V)
            {
                limitLower = _outputRangeV.LrvLimit;
                limitHigher = _outputRangeV.UrvLimit;
            }
            using (NumericRangeBox outPutRangeBox = new NumericRangeBox(StringsManager.GetString("Task_Output"), _outputRange.LRV, _outputRange.URV,
                _outputRange.Decimals, limitLower, limitHigher, true, _outputRange.Unit, false, this.RangeBox_UnitHandle))
            {
                if (outPutRangeBox.ShowDialog() == DialogResult.OK)
                {
                    _outputRange = new TNoLimitRange(_outputRange.Name, _outputRange.Digits, outPutRangeBox.Lower, outPutRangeBox.Upper, outPutRangeBox.Unit, _outputRange.Accuracy, _outputRange.DigitsLimit);
                    if (outPutRangeBox.Unit == ElectricUnit.mA) TRange.SetLrvUrv(_outputRangemA, _outputRange.LRV, _outputRange.URV);
                    if (outPutRangeBox.Unit == ElectricUnit.V) TRange.SetLrvUrv(_outputRangeV, _outputRange.LRV, _outputRange.URV);
                    lbOutPut.TailText = _outputRange.RangeText;
                    lcXferFunTypes.Visible = true;
                }
            }
        }
        private void lcXferFunTypes_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            xferFunType = (XferFunType)lcXferFunTypes.SelectedIndex;
        }

        void RangeBox_UnitHandle(NumericRangeBox rangeBox, ucButton btnUnit, Unit unit)
        {
            Unit curUnit = null;

            System.Collections.Generic.Dictionary<Unit, bool> dic = new System.Collections.Generic.Dictionary<Unit, bool>();
            dic.Add(ElectricUnit.V, true);
            dic.Add(ElectricUnit.mA, true);

            using (SelectionsBoxForm form = new SelectionsBoxForm(dic, unit))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    curUnit = form.unit;
                }
            }

            if (curUnit != null)
            {
                rangeBox.Unit = curUnit;
                if (curUnit == ElectricUnit.V)
                {
                    rangeBox.LowLimit = _outputRangeV.LrvLimit;
                    rangeBox.HighLimit = _outputRangeV.UrvLimit;
                    rangeBox.RangeText = string.Format("({0}~{1}){2}", rangeBox.LowLimit, rangeBox.HighLimit, rangeBox.Unit.Name);
                }
                else
                {
                    rangeBox.LowLimit = _outputRangemA.LrvLimit;
                    rangeBox.HighLimit = _outputRangemA.UrvLimit;
                    rangeBox.RangeText = string.Format("({0}~{1}){2}", rangeBox.LowLimit, rangeBox.HighLimit, rangeBox.Unit.Name);
                }
                rangeBox.Refresh();
            }
        }
        #endregion Event handlers

        #region Windows.Forms Designer generated code
        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>Required method for supporting the Designer. Do not edit using the code editor.</summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DPFlowmeterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96.0F, 96.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DPFlowmeterForm";
            this.Text = "DPFlowmeterForm";
            this.ResumeLayout(false);

        }
        #endregion
        #endregion


    }
}
