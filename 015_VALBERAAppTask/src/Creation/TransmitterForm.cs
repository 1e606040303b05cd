using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
#if PocketBeagle
#endif
using System.Text;
using System.Windows.Forms;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Documenting;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.Module.Functions;
using System.Threading;
using SelreFen.IO.Log;
using VALBERA.UI.HART;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Hart;
using Hart = VALBERA.Module.ElectricM.Hart;
using VALBERA.UI.Components.Components;
using VALBERA.FieldBus.HART.Device;
using VALBERA.FieldBus.HARTDD.Parser.Common;
using SelreFen.Conversion;
using VALBERA.UI.Fieldbus;
using VALBERA.Module.Fieldbus;
using VALBERA.UI.Base.Channels;
using VALBERA.App.Task.CreationProfile;
namespace VALBERA.App.Task.Creation
{
    public class TransmitterForm : InstrumentInfoForm
    {
        #region Field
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

        private ucListComboItem lcPType = null;
        private ucListItem lbInPut = null;
        private ucListItem lbOutPut = null;
        private ucListItem lbOutPutRange = null;
        private ucListComboItem lcXferFunTypes = null;
        private ucListItem lbAccuracy = null;

        private global::VALBERA.Windows.Forms.ucMenuItem itemHartSerach;
        private global::VALBERA.Windows.Forms.ucMenuItem itemHartSetup;
        private global::VALBERA.Windows.Forms.ucMenuItem itemHartService;

        private static TransmitterCreationSettings PTProfile = TransmitterCreationSettings.PressureTransmitterSettings;
        #endregion

        private PressureType _pressureType = PressureType.Gauge;
        private TPressureRange inPutRange = null;
        private TRange outPutRange = null;
        private TRange _outputRangemA;
        private TRange _outputRangeV;
        private VALBERA.UI.Components.ucMenu _HARTMenu = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            RegisterMenuEvent(false);
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Name = "TransmitterForm";
            this.Text = "TransmitterForm";
            this.ResumeLayout(false);
        }

        XferFunType xferFunType = XferFunType.Linear;
        double _accuracy;
        VALBERA.Documenting.Common.TransmitterType transmitterType = Documenting.Common.TransmitterType.Analog;
        HARTProcessType hartProcessType = HARTProcessType.None;
        int _resultsCount = 0;
        public TransmitterForm(string category, CreationMode mode, VALBERA.Documenting.TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            InitializeComponent();
            _runInfoFormType = typeof(VALBERA.App.Task.RunningInfoForm.PressureTransmitterRunInfoForm);
            this.SuspendLayout();
            InitialTabControl();
            RefreshTaskInfo();
            this.ResumeLayout(false);
        }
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
            this.lbName = new ucListItem() { Size = new System.Drawing.Size(480, 75), Location = new Point(0, 0), Parent = _firstTabPage, HeadText = string.Format("{0}", Resources.StringsManager.GetString("Name")), TailAdditionalText = "*", TailAdditionalTextColor = Color.Yellow };
            this.lbName.Tapped += new EventHandler(keypadEdit_Tapped);
            this.lbSN = new ucListItem() { Size = new System.Drawing.Size(480, 75), Location = new Point(0, 0 + 75), Parent = _firstTabPage, HeadText = string.Format("{0}", Resources.StringsManager.GetString("SN")), TailAdditionalText = "*", TailAdditionalTextColor = Color.Yellow };
            this.lbSN.Tapped += new EventHandler(keypadEdit_Tapped);
            this.lbModel = new ucListItem() { Size = new System.Drawing.Size(480, 75), Location = new Point(0, 0 + 150), Parent = _firstTabPage, HeadText = Resources.StringsManager.GetString("Model") }; this.lbModel.Tapped += new EventHandler(keypadEdit_Tapped);
            this.lcPType = new ucListComboItem() { Size = new System.Drawing.Size(480, 75), HeadTextAlignment = Alignment.RightCenter, Alignment = Alignment.Center, Location = new Point(0, 0 + 225), Parent = _firstTabPage, LocalizableHeadTextKeyword = "Settings_PressureType", LocalizeableOptionsTextKeywords = new string[] { "PressureType_Gauge", "PressureType_Absolute", "PressureType_Differential" }, OptionsTexts = new string[] { "", "", "" } };
            this.lcPType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcPType_OnOptionsSelectedChanged);
            this.lbInPut = new ucListItem() { Size = new System.Drawing.Size(480, 75), Location = new Point(0, 0 + 300), Parent = _firstTabPage, HeadText = Resources.StringsManager.GetString("Task_Input") }; this.lbInPut.Tapped += new EventHandler(lbInPut_Tapped);
            this.lbOutPut = new ucListItem() { Size = new System.Drawing.Size(480, 75), Location = new Point(0, 0 + 375), Parent = _firstTabPage, HeadText = Resources.StringsManager.GetString("Task_Output") }; 
            this.lbOutPut.Tapped += new EventHandler(lbOutPut_Tapped);
            this.lbOutPutRange = new ucListItem() { Size = new System.Drawing.Size(480, 75), Location = new Point(0, 0 + 450), Parent = _firstTabPage, Visible = false, HeadText = Resources.StringsManager.GetString("HART_Output_Range") }; 
            this.lbOutPutRange.Tapped += new EventHandler(lbOutPutRange_Tapped);
            this.lbAccuracy = new ucListItem() { Size = new System.Drawing.Size(480, 75), Location = new Point(0, 0 + 450), Parent = _firstTabPage, HeadText = Resources.StringsManager.GetString("Accuracy") }; this.lbAccuracy.Tapped += new EventHandler(lbAccuracy_Tapped);
            this.lcXferFunTypes = new ucListComboItem() { Size = new System.Drawing.Size(480, 75), Location = new Point(0, 0), HeadTextAlignment = Alignment.RightCenter, Alignment = Alignment.Center, Parent = _secondTabPage, LocalizableHeadTextKeyword = "Task_TransferFunction", LocalizeableOptionsTextKeywords = new string[] { SelreFen.Application.Core.EnumDescription.GetEnumDescription(XferFunType.Linear), SelreFen.Application.Core.EnumDescription.GetEnumDescription(XferFunType.Sqrt), SelreFen.Application.Core.EnumDescription.GetEnumDescription(XferFunType.Sqrt32) }, OptionsTexts = new string[] { "", "", "" } }; this.lcXferFunTypes.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcXferFunTypes_OnOptionsSelectedChanged);
            this.lbOwner = new ucListItem() { Size = new System.Drawing.Size(480, 75), Location = new Point(0, 0 + 150), Parent = _secondTabPage, HeadText = Resources.StringsManager.GetString("Owner") }; this.lbOwner.Tapped += new EventHandler(keypadEdit_Tapped);
            this.lbManufacturer = new ucListItem() { Location = new Point(0, 0 + 75), Size = new Size(480, 75), HeadText = Resources.StringsManager.GetString("TASK_Manufacturer") }; this.lbManufacturer.Tapped += new EventHandler(keypadEdit_Tapped);
            this.lbManufacturer.Parent = _secondTabPage;
            this.lbLocation = new ucListItem() { Size = new System.Drawing.Size(480, 75), Location = new Point(0, 0 + 225), Parent = _secondTabPage, HeadText = Resources.StringsManager.GetString("Location") }; this.lbLocation.Tapped += new EventHandler(keypadEdit_Tapped);
            this.lbNote = new ucListItem() { Size = new System.Drawing.Size(480, 75), Location = new Point(0, 0 + 300), Parent = _secondTabPage, HeadText = Resources.StringsManager.GetString("Note") }; this.lbNote.Tapped += new EventHandler(keypadEdit_Tapped);
            _tabControl.SelectedIndex = 0;
            this.btnHART.Tapped += new EventHandler(btnHART_Tapped);
            if (this.CreationMode == CreationMode.VIEW)//查看状态下将界面设置为不可点击
            {
                lbNote.Enabled = lbModel.Enabled = lbLocation.Enabled = lbManufacturer.Enabled = lbOwner.Enabled = lbSN.Enabled = lbName.Enabled = false;
                lcPType.Enabled = lbAccuracy.Enabled = lbInPut.Enabled = lbOutPut.Enabled = lcXferFunTypes.Enabled = false;
                btnSave.Visible = false; btnExecute.Visible = btnMenu.Visible = true;
                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = ListItemStyle.Highlighted;
                lbAccuracy.ItemStyle = lbInPut.ItemStyle = lbOutPut.ItemStyle = lbOutPutRange.ItemStyle = ListItemStyle.Highlighted;
                lcPType.TailImageVisible = lcXferFunTypes.TailImageVisible = false;
                ReFreshBtnLocation();

            }
            else if (this.CreationMode == CreationMode.EDIT)
            {
                if (RefTask.Instrument.ResultCount > 0)
                {
                    lcPType.Enabled = lbAccuracy.Enabled = lbInPut.Enabled = lbOutPut.Enabled = lcXferFunTypes.Enabled = lbOutPutRange.Enabled = false;
                    lbAccuracy.ItemStyle = lbInPut.ItemStyle = lbOutPut.ItemStyle = ListItemStyle.Highlighted;
                    lcPType.TailImageVisible = lcXferFunTypes.TailImageVisible = false;
                }
                else
                {
                    lbAccuracy.ItemStyle = lbInPut.ItemStyle = lbOutPut.ItemStyle = lbOutPutRange.ItemStyle = ListItemStyle.Normal;
                    lcPType.TailImageVisible = lcXferFunTypes.TailImageVisible = true;
                }

                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = ListItemStyle.Normal;
                btnExecute.Visible = btnMenu.Visible = false;
                btnSave.Size = new Size(480, 60);
                btnSave.Location = new Point(0, 800 - 60);
                btnSave.Visible = true;
            }
            else
            {
                btnMenu.Visible = false;

                btnSave.Visible = btnExecute.Visible = true;
            }
        }

        static TransmitterForm()
        {
            PTProfile.Load();
        }

        protected override void RefreshTaskInfo()
        {
            if (RefTask != null && RefTask.Instrument is Documenting.Instruments.PressureTransmitter)
            {
                Documenting.Instruments.PressureTransmitter pt = RefTask.Instrument as Documenting.Instruments.PressureTransmitter;
                this.inPutRange = new TPressureRange(string.Empty, pt.InputRange.LRV, pt.InputRange.URV, (PressureUnit)pt.InputRange.Unit, pt.PType, pt.InputRange.Digits);
                this.outPutRange = pt.OutputRange;
                this._pressureType = pt.PType;
                this._accuracy = (double)(pt.TError.Errors[0].Tolerace as Documenting.Error.SpanErrorTolerance).Accuracy;
                this.xferFunType = pt.XferFunction.FunType;
                this.transmitterType = pt.TransmitterType;
                this.hartProcessType = pt.HartProcessType;
                this._resultsCount = pt.ResultCount;

                this.lbName.TailText = pt.Name;
                this.lbSN.TailText = pt.SN;
                this.lbOwner.TailText = pt.Owner;
                this.lbLocation.TailText = pt.Location;
                this.lbModel.TailText = pt.Model;
                this.lbNote.TailText = pt.Note;
                this.lbOutPutRange.TailText = pt.OutputRange.RangeText;
                this.lbManufacturer.TailText = pt.Manufacturer;
            }
            else
            {
                this._pressureType = PTProfile.PType;

                TRange inr = GetInputRange(PTProfile, PressureUnit.kPa);
                this.inPutRange = new TPressureRange(string.Empty, inr.LRV, inr.URV, (PressureUnit)inr.Unit, _pressureType, inr.Digits);

                this.outPutRange = GetOutputRange(PTProfile, SelreFen.Application.Core.ElectricUnit.mA);
                this.xferFunType = (XferFunType)PTProfile.TransferFunctionCode;
                this._accuracy = PTProfile.Accuracy;
                this.transmitterType = PTProfile.TmType;
                this.hartProcessType = PTProfile.HType;

                this.lbOutPutRange.TailText = outPutRange.RangeText;
                this.lbName.TailText = GenerateNameIncreasedByNumber(PTProfile.Name);
            }

            RegisterMenuEvent(true);
            InitHartMenu();
            if ((!VALBERA.Core.Settings.VALBERAHost.FieldbusEnable && transmitterType != VALBERA.Documenting.Common.TransmitterType.HART)||!VALBERA.Core.Settings.VALBERAHost.HARTEnable)
            {
                this.transmitterType = VALBERA.Documenting.Common.TransmitterType.Analog;
            }
            if (transmitterType == VALBERA.Documenting.Common.TransmitterType.Analog)
            {
                this.lbOutPut.TailText = outPutRange.RangeText;
                this.lcXferFunTypes.Visible = true;
               
            }
            else if (transmitterType == VALBERA.Documenting.Common.TransmitterType.HART)
            {
                this.lbOutPut.TailText = string.Format("HART-{0}", Resources.StringsManager.GetString(EnumDescription.GetEnumDescription(this.hartProcessType)));
                this.lcXferFunTypes.Visible = true;
                if ((int)this.hartProcessType < (int)HARTProcessType.VAR1)
                {
                    this.lbOutPutRange.Visible = false;
                    this.lbAccuracy.Parent = _firstTabPage;
                    this.lbAccuracy.Location = new Point(0, 450);
                    this.lcXferFunTypes.Location = new Point(0, 0);
                    this.lbManufacturer.Location = new Point(0, 0 + 75);
                    this.lbOwner.Location = new Point(0, 0 + 150);
                    this.lbLocation.Location = new Point(0, 0 + 225);
                    this.lbNote.Location = new Point(0, 0 + 300);
                }
                else
                {

                    this.lbOutPutRange.Visible = true;
                    this.lbAccuracy.Parent = _secondTabPage;
                    this.lbAccuracy.Location = new Point(0, 0);
                    this.lcXferFunTypes.Location = new Point(0, 0 + 75);
                    this.lbManufacturer.Location = new Point(0, 0 + 150);
                    this.lbOwner.Location = new Point(0, 0 + 225);
                    this.lbLocation.Location = new Point(0, 0 + 300);
                    this.lbNote.Location = new Point(0, 0 + 375);
                }
            }
            else if (transmitterType == VALBERA.Documenting.Common.TransmitterType.PA || transmitterType == VALBERA.Documenting.Common.TransmitterType.FF)
            {
                this.xferFunType = XferFunType.Linear;
                this.lcXferFunTypes.Visible = false;
                this.lbManufacturer.Location = new Point(0, 0 + 0);
                this.lbOwner.Location = new Point(0, 0 + 75);
                this.lbLocation.Location = new Point(0, 0 + 150);
                this.lbNote.Location = new Point(0, 0 + 225);
                if (transmitterType == VALBERA.Documenting.Common.TransmitterType.PA)
                {
                    this.lbOutPut.TailText = string.Format("PA-{0}", Resources.StringsManager.GetString(EnumDescription.GetEnumDescription(this.hartProcessType)));
                }
                else
                {
                    this.lbOutPut.TailText = string.Format("FF-{0}", Resources.StringsManager.GetString(EnumDescription.GetEnumDescription(this.hartProcessType)));
                }

            }

            if ((this.CreationMode == CreationMode.NORMAL) && transmitterType != Documenting.Common.TransmitterType.Analog)
            {
                if (VALBERA.Core.Settings.VALBERAHost.HARTEnable&&transmitterType != Documenting.Common.TransmitterType.Analog) IsHartSupport = true;
                btnHART.Visible = true;
                switch (transmitterType)
                {
                    case Documenting.Common.TransmitterType.HART:
                        btnHART.Image = Resources.ImagesManager.BottomWhiteButton.Hart;
                        break;
                    case Documenting.Common.TransmitterType.FF:
                        btnHART.Image = Resources.ImagesManager.BottomWhiteButton.FF;
                        break;
                    case Documenting.Common.TransmitterType.PA:
                        btnHART.Image = Resources.ImagesManager.BottomWhiteButton.PA;
                        break;
                }

                ReFreshBtnLocation();
            }
            else
            {
                btnHART.Visible = false;
            }

            _outputRangemA = new TNoLimitRange(string.Empty, this.outPutRange.Digits, PTProfile.OutputRangeMALrv, PTProfile.OutputRangeMAUrv, ElectricUnit.mA, null, this.outPutRange.Digits);
            _outputRangeV = new TNoLimitRange(string.Empty, this.outPutRange.Digits, PTProfile.OutputRangeVLrv, PTProfile.OutputRangeVUrv, ElectricUnit.V, null, this.outPutRange.Digits);


            this.lcPType.SelectedIndex = (int)this._pressureType;
            this.lbInPut.TailText = this.inPutRange.RangeText;
            this.lcXferFunTypes.SelectedIndex = (int)this.xferFunType;
            this.lbAccuracy.TailText = string.Format("{0}%", TextConverter.Format(this._accuracy, 3));
        }

        #region Delegate
        delegate void SearchDelegate(object sender, EventArgs e);
        delegate void SetupDelegate(object sender, EventArgs e);
        delegate void ServiceDelegate(object sender, EventArgs e);
        #endregion
        SearchDelegate searchDelegate;
        SetupDelegate setupDelegate;
        ServiceDelegate serviceDelegate;
        private void RegisterMenuEvent(bool initial)
        {
            this.searchDelegate = null;
            this.setupDelegate = null;
            this.serviceDelegate = null;
            if (initial)
            {
                switch (this.transmitterType)
                {
                    case Documenting.Common.TransmitterType.Analog:
                    case Documenting.Common.TransmitterType.HART:
                        this.searchDelegate = new SearchDelegate(HARTSearchClick);
                        this.setupDelegate = new SetupDelegate(HARTSetupClick);
                        this.serviceDelegate = new ServiceDelegate(HARTServiceClick);
                        break;
                    case Documenting.Common.TransmitterType.PA:
                    case Documenting.Common.TransmitterType.FF:
                        this.searchDelegate = new SearchDelegate(FFPASerchClick);
                        this.setupDelegate = new SetupDelegate(FFPASetupClick);
                        this.serviceDelegate = new ServiceDelegate(FFPAServiceClick);
                        break;
                }
            }
        }
        #region Event

        private void lcPType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            TPressureRange.SetPUnitAndPType(inPutRange, this.inPutRange.PUnit, (PressureType)this.lcPType.SelectedIndex, this.inPutRange);
            this.lbInPut.TailText = this.inPutRange.RangeText;
            this._pressureType = (PressureType)(this.lcPType.SelectedIndex);
        }
        private void lbAccuracy_Tapped(object sender, EventArgs e)
        {
            using (AccuracyEditForm form = new AccuracyEditForm(Resources.StringsManager.GetString("Accuracy"), "%", Documenting.Instruments.PressureTransmitter.AccuracyArray))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this._accuracy = form.Accuracy;
                }
                this.lbAccuracy.TailText = string.Format("{0}%", TextConverter.Format(this._accuracy, 3));
            }

        }
        private void lbInPut_Tapped(object sender, EventArgs e)
        {
            TRange inPut = this.EditRange(this.lbInPut.HeadText, this.inPutRange);
            if (inPut != null)
            {
                this.inPutRange = new TPressureRange(string.Empty, inPut.LRV, inPut.URV, (PressureUnit)inPut.Unit, this._pressureType, inPut.Digits);
                this.lbInPut.TailText = this.inPutRange.RangeText;
            }
        }
        private void lbOutPut_Tapped(object sender, EventArgs e)
        {
            VALBERA.App.Task.TestForm.Components.TransmitterOutputForm form = new VALBERA.App.Task.TestForm.Components.TransmitterOutputForm(Resources.StringsManager.GetString("Task_Output"), this.transmitterType, this.outPutRange, _outputRangemA, _outputRangeV, false);
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.TransmitterType == VALBERA.Documenting.Common.TransmitterType.Analog)
                {
                    if (form.IsRangeCustom && form.Output.Unit == SelreFen.Application.Core.ElectricUnit.mA) this._outputRangemA = form.Output;
                    if (form.IsRangeCustom && form.Output.Unit == SelreFen.Application.Core.ElectricUnit.V) this._outputRangeV = form.Output;
                    this.transmitterType = form.TransmitterType;
                    this.outPutRange = form.Output;
                    this.lbOutPut.TailText = this.outPutRange.RangeText;
                    this.lcXferFunTypes.Visible = true;
                    this.lbOutPutRange.Visible = false;
                    this.lbAccuracy.Parent = _firstTabPage;
                    this.lbAccuracy.Location = new Point(0, 0 + 450);
                    this.lcXferFunTypes.Location = new Point(0, 0);
                    this.lbManufacturer.Location = new Point(0, 0 + 75);
                    this.lbOwner.Location = new Point(0, 0 + 150);
                    this.lbLocation.Location = new Point(0, 0 + 225);
                    this.lbNote.Location = new Point(0, 0 + 300);
                }
                else if (form.TransmitterType == VALBERA.Documenting.Common.TransmitterType.HART)
                {
                    this.outPutRange = form.Output;
                    this.transmitterType = form.TransmitterType;
                    this.hartProcessType = form.ProcessType;
                    this.lbOutPut.TailText = string.Format("HART-{0}", Resources.StringsManager.GetString(EnumDescription.GetEnumDescription(form.ProcessType)));
                    this.lcXferFunTypes.Visible = true;
                    if ((int)this.hartProcessType < (int)HARTProcessType.VAR1)
                    {
                        this.lbOutPutRange.Visible = false;
                        this.lbAccuracy.Parent = _firstTabPage;
                        this.lbAccuracy.Location = new Point(0, 0 + 450);
                        this.lcXferFunTypes.Location = new Point(0, 0);
                        this.lbManufacturer.Location = new Point(0, 0 + 75);
                        this.lbOwner.Location = new Point(0, 0 + 150);
                        this.lbLocation.Location = new Point(0, 0 + 225);
                        this.lbNote.Location = new Point(0, 0 + 300);
                    }
                    else
                    {
                        this.lbOutPutRange.Visible = true;
                        this.outPutRange = new TRange(6,0,100,this.GetProcessUnit(),this.outPutRange.Accuracy);
                        this.lbOutPutRange.TailText = this.outPutRange.RangeText;
                        this.lbAccuracy.Parent = _secondTabPage;
                        this.lbAccuracy.Location = new Point(0, 0 + 0);
                        this.lcXferFunTypes.Location = new Point(0, 0 + 75);
                        this.lbManufacturer.Location = new Point(0, 0 + 150);
                        this.lbOwner.Location = new Point(0, 0 + 225);
                        this.lbLocation.Location = new Point(0, 0 + 300);
                        this.lbNote.Location = new Point(0, 0 + 375);
                    }
                }
                else if (form.TransmitterType == VALBERA.Documenting.Common.TransmitterType.PA)
                {
                    this.outPutRange = form.Output;
                    this.xferFunType = XferFunType.Linear;
                    this.lcXferFunTypes.Visible = false;
                    this.lbManufacturer.Location = new Point(0, 0 + 0);
                    this.lbOwner.Location = new Point(0, 0 + 75);
                    this.lbLocation.Location = new Point(0, 0 + 150);
                    this.lbNote.Location = new Point(0, 0 + 225);
                    this.transmitterType = form.TransmitterType;
                    this.hartProcessType = form.ProcessType;
                    this.lbOutPut.TailText = string.Format("PA-{0}", Resources.StringsManager.GetString(EnumDescription.GetEnumDescription(form.ProcessType)));
                }
                else if (form.TransmitterType == VALBERA.Documenting.Common.TransmitterType.FF)
                {
                    this.outPutRange = form.Output;
                    this.xferFunType = XferFunType.Linear;
                    this.lcXferFunTypes.Visible = false;
                    this.lbManufacturer.Location = new Point(0, 0 + 0);
                    this.lbOwner.Location = new Point(0, 0 + 75);
                    this.lbLocation.Location = new Point(0, 0 + 150);
                    this.lbNote.Location = new Point(0, 0 + 225);
                    this.transmitterType = form.TransmitterType;
                    this.hartProcessType = form.ProcessType;
                    this.lbOutPut.TailText = string.Format("FF-{0}", Resources.StringsManager.GetString(EnumDescription.GetEnumDescription(form.ProcessType)));
                }
            }
            form.Dispose();
        }
        private void lbOutPutRange_Tapped(object sender, EventArgs e)
        {
            TRange temp = this.outPutRange;
            using (NewNumericRangeBox form = new NewNumericRangeBox(Resources.StringsManager.GetString("HART_Output_Range"), temp.LRV, temp.URV, -9999999, 9999999, temp.Decimals, GetProcessUnit()))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.outPutRange = new TNoLimitRange(string.Empty, this.outPutRange.Digits, this.outPutRange.Decimals, form.Lower, form.Upper, form.Unit, this.outPutRange.Accuracy);
                    this.lbOutPutRange.TailText = this.outPutRange.RangeText;
                }
            }
        }
        private void lcXferFunTypes_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            this.xferFunType = (XferFunType)(this.lcXferFunTypes.SelectedIndex);
        }
        #endregion
        protected override bool NewAndEdit()
        {
            if (string.IsNullOrEmpty(this.lbName.TailText) || string.IsNullOrEmpty(this.lbSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(Resources.StringsManager.GetString("Msg_NameSNCannotBeEmpty"), Resources.StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else
            {
                VALBERA.Documenting.Search.TaskFuzzySearchKey searchKey = new VALBERA.Documenting.Search.TaskFuzzySearchKey(this.lbName.TailText, this.lbSN.TailText, this.lbOwner.TailText, this.lbLocation.TailText, this.lbNote.TailText, this.lbManufacturer.TailText);
                Documenting.Instruments.PressureTransmitter pt = new Documenting.Instruments.PressureTransmitter(
                    this.lbName.TailText, this.lbSN.TailText, this.lbNote.TailText, this.lbManufacturer.TailText,
                    this.lbOwner.TailText, this.lbLocation.TailText, this.lbModel.TailText,
                     VALBERA.Documenting.Common.CreationFlag.Full, this.inPutRange, this.outPutRange,
                    new TStandardXferFunction(this.xferFunType, this.inPutRange, this.outPutRange),
                    new Documenting.Error.TError(this.transmitterType == Documenting.Common.TransmitterType.Analog ? Documenting.Common.ErrorCalType.OutSelfCal : Documenting.Common.ErrorCalType.InSpecifiedSensor
                        , new VALBERA.Documenting.Error.SegmentError(VALBERA.Documenting.Common.ErrorType.Accumulative
                        , new VALBERA.Documenting.Error.SegmentInfo(this.inPutRange.LRV, this.inPutRange.URV, this.inPutRange.Unit)
                        , new VALBERA.Documenting.Error.SpanErrorTolerance(new SelreFen.Application.Core.TValue(this._accuracy, 3)))), null, this._groupID, 0, searchKey, this._pressureType, this.transmitterType, this.hartProcessType);

                pt.ResetOutputInfo();
                if (this.CreationMode == CreationMode.EDIT)
                {
                    if (RefTask.Instrument != null) RefTask.Instrument.Edit(pt);
                    VALBERA.Documenting.DataAccess.InstrumentTableManager.Update(RefTask.Instrument);
                }
                else
                {
                    VALBERA.Documenting.DataAccess.InstrumentTableManager.Add(pt);
                    RefTask = new VALBERA.Documenting.TTask(pt);
                    PTProfile.Name = this.lbName.TailText;
                    PTProfile.InputLRV = inPutRange.LRV;
                    PTProfile.InputURV = inPutRange.URV;
                    PTProfile.InputDigits = inPutRange.Digits;
                    PTProfile.InputUnitId = inPutRange.Unit.Id;
                    PTProfile.OutputLRV = outPutRange.LRV;
                    PTProfile.OutputURV = outPutRange.URV;
                    PTProfile.OutputDigits = outPutRange.Digits;
                    PTProfile.OutputUnitId = outPutRange.Unit.Id;
                    PTProfile.OutputRangeMALrv = _outputRangemA.LRV;
                    PTProfile.OutputRangeMAUrv = _outputRangemA.URV;
                    PTProfile.OutputRangeVLrv = _outputRangeV.LRV;
                    PTProfile.OutputRangeVUrv = _outputRangeV.URV;
                    PTProfile.PType = this._pressureType;
                    PTProfile.Accuracy = this._accuracy;
                    PTProfile.TransferFunctionCode = (int)this.xferFunType;
                    PTProfile.HType = this.hartProcessType;
                    PTProfile.TmType = this.transmitterType;
                    PTProfile.Save();
                }
                return true;
            }
        }

        private Unit GetProcessUnit()
        {
            Unit result = Unit.Empty;
            switch (hartProcessType)
            {
                case HARTProcessType.FVALUEF:
                    result = Hart.HartService.Entity.FVUnit;
                    break;
                case HARTProcessType.FVALUES:
                    result = Hart.HartService.Entity.SVUnit;
                    break;
                case HARTProcessType.FVALUET:
                    result = Hart.HartService.Entity.TVUnit;
                    break;

            }
            return result;
        }
        private void InitHartMenu()
        {
            int itemHeight = 180;
            int itemWidth = 65;
            _HARTMenu = new VALBERA.UI.Components.ucMenu();
            _HARTMenu.Size = new Size(itemHeight + 40, (itemWidth) * 3);

            this.itemHartSerach = new global::VALBERA.Windows.Forms.ucMenuItem();
            this.itemHartSerach.Size = new System.Drawing.Size(itemHeight, itemWidth);
            this.itemHartSerach.Location = new System.Drawing.Point(0, 0);
            this.itemHartSerach.Image = VALBERA.Resources.ImagesManager.Menu.Search;
            this.itemHartSerach.ActiveImage = VALBERA.Resources.ImagesManager.Menu.Search;
            this.itemHartSerach.IsDefaultColorKey = true;
            this.itemHartSerach.Text = Resources.StringsManager.GetString("HART_Polling");
            this.itemHartSerach.ClickedHandler += new System.EventHandler(searchDelegate);
            this.itemHartSerach.Parent = _HARTMenu;
            // 
            // itemHartSetup
            // 
            this.itemHartSetup = new global::VALBERA.Windows.Forms.ucMenuItem();
            this.itemHartSetup.Size = new System.Drawing.Size(itemHeight, itemWidth);
            this.itemHartSetup.Location = new System.Drawing.Point(0, 0 + itemWidth);
            this.itemHartSetup.Image = VALBERA.Resources.ImagesManager.Menu.Settings;
            this.itemHartSetup.ActiveImage = VALBERA.Resources.ImagesManager.Menu.Settings;
            this.itemHartSetup.IsDefaultColorKey = true;
            this.itemHartSetup.Text = Resources.StringsManager.GetString("HART_Setup");
            this.itemHartSetup.ClickedHandler += new System.EventHandler(setupDelegate);
            this.itemHartSetup.Parent = _HARTMenu;
            // 
            // itemHartService
            // 
            this.itemHartService = new global::VALBERA.Windows.Forms.ucMenuItem();
            this.itemHartService.Size = new System.Drawing.Size(itemHeight, itemWidth);
            this.itemHartService.Location = new System.Drawing.Point(0, 0 + itemWidth * 2);
            this.itemHartService.Image = VALBERA.Resources.ImagesManager.Menu.Service;
            this.itemHartService.IsDefaultColorKey = true;
            this.itemHartService.ActiveImage = VALBERA.Resources.ImagesManager.Menu.Service;
            this.itemHartService.Text = Resources.StringsManager.GetString("HART_Service");
            this.itemHartService.ClickedHandler += new System.EventHandler(serviceDelegate);
            this.itemHartService.Parent = _HARTMenu;
        }

        private void btnHART_Tapped(object sender, EventArgs e)
        {
            switch (this.transmitterType)
            {
                case VALBERA.Documenting.Common.TransmitterType.FF:
                    this.itemHartService.Enabled = this.itemHartSetup.Enabled = FieldbusService.fieldbusType == FieldbusType.FF && FieldbusService.Entity.DeviceIsConnected();
                    break;
                case VALBERA.Documenting.Common.TransmitterType.PA:
                    this.itemHartService.Enabled = this.itemHartSetup.Enabled = FieldbusService.fieldbusType == FieldbusType.PROFIBUS && FieldbusService.Entity.DeviceIsConnected();
                    break;

                case VALBERA.Documenting.Common.TransmitterType.HART:
                    this.itemHartService.Enabled = this.itemHartSetup.Enabled = Hart.HartService.Entity.IsHartConnected;

                    break;
            }

            this._HARTMenu.Show(btnHART, MenuPopupDirection.RightTop);
        }
        private void HARTSearchClick(object sender, EventArgs e)
        {
            try
            {
                Hart.HartService.Entity.OnHartDeviceConnected += new OnDeviceConnectedEventHandler(Entity_OnHartDeviceConnected);
                LoadHARTChannel();
                if ((DialogResult)HartFormManager.ShowHartForms("PollingForm") == DialogResult.OK)
                {
                    Hart.HartService.Entity.StartToReadHart(false);
                    if (IWaitingMessageBox.Show(Resources.StringsManager.GetString("HARTConnectting"), "HART", (msgBox) =>
                    {
                        _hartConnectedEvent.WaitOne();
                        return Hart.HartService.Entity.IsHartConnected ? DialogResult.OK : DialogResult.Abort;
                    }) != DialogResult.OK) return;

                }
                Hart.HartService.Entity.OnHartDeviceConnected -= new OnDeviceConnectedEventHandler(Entity_OnHartDeviceConnected);
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebug(typeof(TransmitterForm), ex.StackTrace);
            }
            finally
            {
                Hart.HartService.Entity.OnHartDeviceConnected -= new OnDeviceConnectedEventHandler(Entity_OnHartDeviceConnected);
            }
        }
        private bool LoadHARTChannel()
        {
            ElectricityM.Entity.LoadChannel(VALBERA.Module.Base.FunctionType.HART);
            VALBERA.Module.ElectricM.Channels.EMHartChannel hartChannel = ElectricityM.Entity.HARTChannel;
            return true;
        }
        private void HARTSetupClick(object sender, EventArgs e)
        {
            ItemList.ShowSetupForm(HartMenu.FindChildMenu("SetupMenu", Hart.HartService.Entity.HART.OnlineHartDDDevice.Menu));
        }
        private void HARTServiceClick(object sender, EventArgs e)
        {
            ServiceForm.ShowServiceForm(HartMenu.FindChildMenu("ServiceMenu", Hart.HartService.Entity.HART.OnlineHartDDDevice.Menu), ElectricityM.Entity.HARTChannel);
        }

        AutoResetEvent _hartConnectedEvent = new AutoResetEvent(false);
        void Entity_OnHartDeviceConnected(HartUniversalDevice sender, bool connected)
        {
            // A search reports its end either way (a device found, or none); both release the wait.
            this._hartConnectedEvent.Set();
        }

        #region FFPA

        AutoResetEvent _FFPAConnectedEvent = new AutoResetEvent(false);

        private void FFPASerchClick(object sender, EventArgs e)
        {
            if (transmitterType == VALBERA.Documenting.Common.TransmitterType.FF)
            {
                if ((DialogResult)FieldbusFormManager.ShowFieldbusForms(FieldbusType.FF, FieldbusFormType.Measurement) == DialogResult.OK)
                {
                    FieldbusService.Entity.StartToReadProcessInfo();

                    if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.IsOnline)
                    {
                        VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.CurrentChannel.StartToRead();
                    }
                    else if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.IsOnline)
                    {
                        VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.CurrentChannel.StartToRead();
                    }
                }
            }
            else if (transmitterType == VALBERA.Documenting.Common.TransmitterType.PA)
            {
                if (ucMeasureMenu.ShowFFPAForms != null && (DialogResult)ucMeasureMenu.ShowFFPAForms(FieldbusType.PROFIBUS, FieldbusFormType.Measurement) == DialogResult.OK)
                {
                    FieldbusService.Entity.StartToReadProcessInfo();

                    if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.IsOnline)
                    {
                        VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.CurrentChannel.StartToRead();
                    }
                    else if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.IsOnline)
                    {
                        VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.CurrentChannel.StartToRead();
                    }
                }
            }
        }
        private void FFPASetupClick(object sender, EventArgs e)
        {
            if (transmitterType == VALBERA.Documenting.Common.TransmitterType.FF || transmitterType == VALBERA.Documenting.Common.TransmitterType.PA)
            {
                if (FieldbusService.Entity.CurrentConnectDeviceAddr == 0) return;
                FieldbusFormManager.ShowFieldbusForms(transmitterType == VALBERA.Documenting.Common.TransmitterType.FF ? FieldbusType.FF : FieldbusType.PROFIBUS, FieldbusFormType.Setup);

                FieldbusService.Entity.StartToReadProcessInfo();
            }
        }
        private void FFPAServiceClick(object sender, EventArgs e)
        {
            if (transmitterType == VALBERA.Documenting.Common.TransmitterType.FF || transmitterType == VALBERA.Documenting.Common.TransmitterType.PA)
            {
                if (FieldbusService.Entity.CurrentConnectDeviceAddr == 0) return;
                FieldbusFormManager.ShowFieldbusForms(transmitterType == VALBERA.Documenting.Common.TransmitterType.FF ? FieldbusType.FF : FieldbusType.PROFIBUS, FieldbusFormType.Service);

                FieldbusService.Entity.StartToReadProcessInfo();
            }
        }

        void Entity_OnFFPADeviceConnected(bool connected, string errorInfo)
        {

            if (connected)
            {
                _FFPAConnectedEvent.Set();
            }
        }

        private VALBERA.Module.Common.HARTProcessType GetProcessType(string paramName)
        {

            VALBERA.Module.Common.HARTProcessType result = VALBERA.Module.Common.HARTProcessType.None;
            switch (paramName)
            {

                case "TRANS1_PRIMARY_VALUE":
                    result = Module.Common.HARTProcessType.PRIMARYVALUE;
                    break;
                case "TRANS1_TRIMMED_VALUE":
                    result = Module.Common.HARTProcessType.TRIMMEDVALUE;
                    break;
                case "TRANS1_SENSOR_VALUE":
                    result = Module.Common.HARTProcessType.SENVALUE;
                    break;

                case "TRANS1_SECONDARY_VALUE_1":
                    result = Module.Common.HARTProcessType.SECONDARYVALUE1;
                    break;
                case "TRANS1_SECONDARY_VALUE_2":
                    result = Module.Common.HARTProcessType.SECONDARYVALUE2;
                    break;
                case "FUNC1_OUT_VALUE":
                    result = Module.Common.HARTProcessType.FUNCOUTVALUE;
                    break;

                case "PTB_PRIMARY_VALUE":
                    result = Module.Common.HARTProcessType.PTBPRIMARYVALUE;
                    break;
                case "AI_PV":
                    result = Module.Common.HARTProcessType.AI_PV;
                    break;
                case "AI_OUT":
                    result = Module.Common.HARTProcessType.AI_OUT;
                    break;
                case "AI_FIELD_VAL":
                    result = Module.Common.HARTProcessType.AI_FIELD_VAL;
                    break;

                default:
                    break;
            }
            return result;
        }
        private bool ConfigFFPA( VALBERA.Documenting.Common.TransmitterType deviceType)
        {
            try
            {
                FieldbusType ffpaType = deviceType == VALBERA.Documenting.Common.TransmitterType.FF ? FieldbusType.FF : FieldbusType.PROFIBUS;
                string processName = string.Empty;
                if (!FieldbusService.Entity.DeviceIsConnected())
                {
                    if (GlobalPopupManager.ShowMessagePopup(Resources.StringsManager.GetString("AskToSearchPA"), transmitterType == VALBERA.Documenting.Common.TransmitterType.FF ? "FF H1" : "Profibus PA", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        FieldbusService.Entity.DeviceOnlineEvent -= new FieldbusService.DeviceOnlineHander(Entity_OnFFPADeviceConnected);
                        FieldbusService.Entity.DeviceOnlineEvent += new FieldbusService.DeviceOnlineHander(Entity_OnFFPADeviceConnected);
                        FieldbusFormManager.ShowFieldbusForms(ffpaType, FieldbusFormType.Measurement);
                        if (!FieldbusService.Entity.DeviceIsConnected())
                        {

                            GlobalPopupManager.ShowMessagePopup(Resources.StringsManager.GetString("DeviceNotConnected"), transmitterType == VALBERA.Documenting.Common.TransmitterType.FF ? "FF H1" : "Profibus PA", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                    else return false;
                }
                processName = SelreFen.Application.Core.EnumDescription.GetEnumDescription(hartProcessType);
                processName = FieldbusService.GetProcessName(processName);
                if (processName != null)
                {
                    if (processName != FieldbusService.Entity.GetProcessVariable().Name) FieldbusService.Entity.SetProcessVariableName(processName);
                }
                else
                {
                    if (!FieldbusIpcApi.CheckDeviceOnline(ffpaType, FieldbusService.Entity.CurrentConnectDeviceAddr))
                    {
                        GlobalPopupManager.ShowMessagePopup(Resources.StringsManager.GetString("TransmitterOffline"), transmitterType == VALBERA.Documenting.Common.TransmitterType.FF ? "FF H1" : "Profibus PA", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    FieldbusFormManager.ShowFieldbusForms(ffpaType, FieldbusFormType.MeasurementSettingProcessParam);
                    processName = FieldbusService.Entity.GetProcessVariable().Name;
                    hartProcessType = GetProcessType(processName);

                }
                Thread.Sleep(500);
                FieldbusService.Entity.DeviceOnlineEvent -= new FieldbusService.DeviceOnlineHander(Entity_OnFFPADeviceConnected);
                string unitStr = string.Empty;
                Unit unit = Unit.Empty;
                short status = FieldbusIpcApi.GetParamUnit(ffpaType, FieldbusService.Entity.CurrentConnectDeviceAddr, processName, ref unitStr);
                if (!string.IsNullOrEmpty(unitStr))
                {
                    List<string> temp = new List<string>(unitStr.Split(','));
                    if (ffpaType == FieldbusType.PROFIBUS)
                    {
                        if (!string.IsNullOrEmpty(unitStr)) unitStr = temp[0].Trim();
                    }
                    else
                    {
                        if (temp.Count > 1) unitStr = temp[1].Trim();
                        
                    }

                    unit = SelreFen.Application.Core.Units.GetUnitByName(unitStr);

                    if (unit == null)
                    {
                        int unitId = 0;
                        FieldbusIpcApi.GetParamUnitID(ffpaType, FieldbusService.Entity.CurrentConnectDeviceAddr, processName, ref unitId);
                        if (unitId > 0)
                        {
                            unit = FieldbusUnit.GetUnitById(unitId);
                            if (unit == null) return false;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    if (!FieldbusIpcApi.CheckDeviceOnline(ffpaType, FieldbusService.Entity.CurrentConnectDeviceAddr))
                        GlobalPopupManager.ShowMessagePopup(Resources.StringsManager.GetString("TransmitterOffline"), transmitterType == VALBERA.Documenting.Common.TransmitterType.FF ? "FF H1" : "Profibus PA", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                    else GlobalPopupManager.ShowMessagePopup(Resources.StringsManager.GetString("ReadTransmitterParamFailed"), transmitterType == VALBERA.Documenting.Common.TransmitterType.FF ? "FF H1" : "Profibus PA", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                    return false;
                }
                if (inPutRange.Unit != unit)
                {
                    if (ffpaType == FieldbusType.PROFIBUS)
                    {
                        GlobalPopupManager.ShowMessagePopup(Resources.StringsManager.GetString("PAUnitWrong"), Resources.StringsManager.GetString("Measure_Profibus"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        GlobalPopupManager.ShowMessagePopup(Resources.StringsManager.GetString("PAUnitWrong"), Resources.StringsManager.GetString("FF H1"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return false;
                }
                FieldbusService.Entity.StartToReadProcessInfo();

                if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.IsOnline)
                {
                    VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.CurrentChannel.StartToRead();
                }
                else if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.IsOnline)
                {
                    VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.CurrentChannel.StartToRead();
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + ex.StackTrace);
                throw;
            }
        }
        #endregion
    }
}
