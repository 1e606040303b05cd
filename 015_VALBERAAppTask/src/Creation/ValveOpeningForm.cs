/*
 * Creates, edits or views a valve-opening instrument task on a two-page flip tab form made of
 * tappable list items. RefreshTaskInfo fills the form from the referenced task's ValveOpening
 * instrument when there is one, and otherwise from the static PTProfile settings. The tap handlers
 * edit ranges, accuracy and output type in popup dialogs and store the results in fields.
 * NewAndEdit reads those fields to build a new ValveOpening, then either applies it to the
 * existing instrument or adds it and writes its values back to PTProfile. A HART popup menu starts
 * device polling and waits on an AutoResetEvent that the device-connected event signals.
 */
namespace VALBERA.App.Task.Creation
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using VALBERA.App.Task.CreationProfile;
    using VALBERA.App.Task.RunningInfoForm;
    using VALBERA.App.Task.TestForm.Components;
    using VALBERA.Documenting;
    using VALBERA.Documenting.Common;
    using VALBERA.Documenting.DataAccess;
    using VALBERA.Documenting.DataInterface.Instruments;
    using VALBERA.Documenting.Error;
    using VALBERA.Documenting.Instruments;
    using VALBERA.Documenting.Instruments.Valve;
    using VALBERA.Documenting.Search;
    using VALBERA.FieldBus.HART.Device;
    using VALBERA.FieldBus.HARTDD.Parser.Common;
    using VALBERA.Module.Base;
    using VALBERA.Module.BaseChannels;
    using VALBERA.Module.ChannelConfigs;
    using VALBERA.Module.Common;
    using VALBERA.Module.ElectricM;
    using VALBERA.Module.ElectricM.Channels;
    using VALBERA.Module.ElectricM.Hart;
    using VALBERA.Module.Functions;
    using VALBERA.Resources;
    using VALBERA.UI.Components;
    using VALBERA.UI.Components.Components;
    using VALBERA.UI.Components.PopupForms;
    using VALBERA.UI.HART;
    using VALBERA.Windows.Forms;
    using SelreFen.Application.Core;
    using SelreFen.Conversion;
    using SelreFen.IO.Log;

    /// <summary>
    /// Valve-opening instrument form. RefTask, CreationMode, _groupID, the buttons and the range
    /// helpers it calls are inherited, since this class uses them without declaring them.
    /// </summary>
    public class ValveOpeningForm : InstrumentInfoForm
    {
        ucFlipTabControl _tabControl = null;
        ucFlipTabPage _firstTabPage = null;
        ucFlipTabPage _secondTabPage = null;

        /// <summary>
        /// First-page and second-page identity items; each value lives in the item's TailText, and
        /// NewAndEdit reads it back from there when saving.
        /// </summary>
        ucListItem lbName = null; //仪表
        ucListItem lbSN = null;
        ucListItem lbOwner = null;
        ucListItem lbManufacturer = null;
        ucListItem lbLocation = null;
        ucListItem lbModel = null;
        ucListItem lbNote = null;

        /// <summary>
        /// Items for the input range, output type, HART output range and accuracy; their tap
        /// handlers replace the matching range, type and accuracy fields below.
        /// </summary>
        ucListItem lbInPut = null;
        ucListItem lbOutPut = null;
        ucListItem lbOutPutRange = null;
        ucListItem lbAccuracy = null;

        /// <summary>
        /// Popup menu built by InitHartMenu and shown from btnHART; the setup and service items are
        /// enabled only while a HART device is connected.
        /// </summary>
        ucMenu _HARTMenu = null;
        ucMenuItem itemHartSerach = null;
        ucMenuItem itemHartSetup = null;
        ucMenuItem itemHartService = null;

        /// <summary>
        /// inPutRange is always held as a TNoLimitRange copy; outPutRange is replaced outright by
        /// the output and output-range tap handlers.
        /// </summary>
        TRange inPutRange = null;
        TRange outPutRange = null;
        /// <summary>
        /// Static, so every instance of this form shares one settings object; it seeds new tasks
        /// and is overwritten whenever a new task is saved.
        /// </summary>
        static ValveOpeningCreationSettings PTProfile = ValveOpeningCreationSettings.ValveOpeningSettings;

        XferFunType xferFunType;

        /// <summary>
        /// Set only when an existing instrument is loaded, from its ResultCount; it stays 0 for a
        /// new task.
        /// </summary>
        int _resultsCount = 0;

        double _accuracy;

        TransmitterType transmitterType;
        HARTProcessType hartProcessType;
        /// <summary>
        /// Last custom analog output ranges, one in mA and one in V; they are passed to
        /// TransmitterOutputForm and saved to PTProfile with a new task.
        /// </summary>
        TRange _outputRangemA;
        TRange _outputRangeV;

        /// <summary>
        /// Starts unsignaled. Entity_OnHartDeviceConnected sets it, and the polling callback waits
        /// on it. Being auto-reset, each WaitOne consumes one signal, and a Set that arrives with
        /// no waiter stays latched until the next wait.
        /// </summary>
        System.Threading.AutoResetEvent _hartConnectedEvent = new System.Threading.AutoResetEvent(false);

        private System.ComponentModel.IContainer components = null;

        static ValveOpeningForm()
        {
            // The static constructor runs once, before the type is first used, so the profile is
            // loaded before any instance reads it.
            PTProfile.Load();
        }

        public ValveOpeningForm(string category, CreationMode mode, VALBERA.Documenting.TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            InitializeComponent();
            this._runInfoFormType = typeof(ValveOpeningRunInfoForm);
            
            // Layout stays suspended while the controls are created and filled. InitialTabControl
            // must run first, because RefreshTaskInfo writes into the items it creates.
            this.SuspendLayout();
            InitialTabControl();
            RefreshTaskInfo();
            this.ResumeLayout(false);
        }

        #region 初始化
        void InitialTabControl()
        {
            // The tab area starts 120 pixels down and fills 480×620 of the 800-pixel-tall client
            // area.
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new Point(0, 120);
            _tabControl.Size = new Size(480, 620);
            _tabControl.Parent = this;

            _firstTabPage = new ucFlipTabPage();
            _secondTabPage = new ucFlipTabPage();

            _tabControl.Controls.Add(_firstTabPage);
            _tabControl.Controls.Add(_secondTabPage);

            // Items are 75 pixels tall and stacked at multiples of 75: name 0, SN 75, model 150,
            // input 225, output 300, accuracy 375. The output-range item also starts at 375;
            // RefreshTaskInfo moves accuracy to 450 whenever the range item is shown.
            lbName = new ucListItem();
            lbName.Size = new System.Drawing.Size(480, 75);
            lbName.Location = new System.Drawing.Point(0, 0);
            lbName.Parent = _firstTabPage;
            lbName.HeadText = String.Format("{0}", StringsManager.GetString("Name"));
            // The yellow asterisk marks name and SN, the two fields that NewAndEdit refuses to
            // save when empty.
            lbName.TailAdditionalText = "*";
            lbName.TailAdditionalTextColor = Color.Yellow;
            // Plain text fields share keypadEdit_Tapped; items with structured values get their
            // own handlers below.
            lbName.Tapped += new EventHandler(keypadEdit_Tapped);

            lbSN = new ucListItem();
            lbSN.Size = new System.Drawing.Size(480, 75);
            lbSN.Location = new System.Drawing.Point(0, 75);
            lbSN.Parent = _firstTabPage;
            lbSN.HeadText = String.Format("{0}", StringsManager.GetString("SN"));
            lbSN.TailAdditionalText = "*";
            lbSN.TailAdditionalTextColor = Color.Yellow;
            lbSN.Tapped += new EventHandler(keypadEdit_Tapped);

            lbModel = new ucListItem();
            lbModel.Size = new System.Drawing.Size(480, 75);
            lbModel.Location = new System.Drawing.Point(0, 150);
            lbModel.Parent = _firstTabPage;
            lbModel.HeadText = StringsManager.GetString("Model");
            lbModel.Tapped += new EventHandler(keypadEdit_Tapped);

            lbInPut = new ucListItem();
            lbInPut.Size = new System.Drawing.Size(480, 75);
            lbInPut.Location = new System.Drawing.Point(0, 225);
            lbInPut.Parent = _firstTabPage;
            lbInPut.HeadText = StringsManager.GetString("Task_Input");
            lbInPut.Tapped += new EventHandler(lbInPut_Tapped);
            lbInPut.ItemStyle = ListItemStyle.NORMAL;

            lbOutPut = new ucListItem();
            lbOutPut.Size = new System.Drawing.Size(480, 75);
            lbOutPut.Location = new System.Drawing.Point(0, 300);
            lbOutPut.Parent = _firstTabPage;
            lbOutPut.HeadText = StringsManager.GetString("Task_Output");
            lbOutPut.Tapped += new EventHandler(lbOutPut_Tapped);

            lbAccuracy = new ucListItem();
            lbAccuracy.Size = new System.Drawing.Size(480, 75);
            lbAccuracy.Location = new System.Drawing.Point(0, 375);
            lbAccuracy.Parent = _firstTabPage;
            lbAccuracy.HeadText = StringsManager.GetString("Accuracy");
            lbAccuracy.Tapped += new EventHandler(lbAccuracy_Tapped);

            lbOutPutRange = new ucListItem();
            lbOutPutRange.Size = new System.Drawing.Size(480, 75);
            lbOutPutRange.Location = new System.Drawing.Point(0, 375);
            lbOutPutRange.Parent = _firstTabPage;
            lbOutPutRange.HeadText = StringsManager.GetString("HART_Output_Range");
            lbOutPutRange.Tapped += new EventHandler(lbOutPutRange_Tapped);

            // Second-page order: manufacturer 0, owner 75, location 150, note 225.
            lbOwner = new ucListItem();
            lbOwner.Size = new System.Drawing.Size(480, 75);
            lbOwner.Location = new System.Drawing.Point(0, 75);
            lbOwner.Parent = _secondTabPage;
            lbOwner.HeadText = StringsManager.GetString("Owner");
            lbOwner.Tapped += new EventHandler(keypadEdit_Tapped);

            lbManufacturer = new ucListItem();
            lbManufacturer.Location = new System.Drawing.Point(0, 0);
            lbManufacturer.Size = new System.Drawing.Size(480, 75);
            lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
            lbManufacturer.Tapped += new EventHandler(keypadEdit_Tapped);
            lbManufacturer.Parent = _secondTabPage;

            lbLocation = new ucListItem();
            lbLocation.Size = new System.Drawing.Size(480, 75);
            lbLocation.Location = new System.Drawing.Point(0, 150);
            lbLocation.Parent = _secondTabPage;
            lbLocation.HeadText = StringsManager.GetString("Location");
            lbLocation.Tapped += new EventHandler(keypadEdit_Tapped);

            lbNote = new ucListItem();
            lbNote.Size = new System.Drawing.Size(480, 75);
            lbNote.Location = new System.Drawing.Point(0, 225);
            lbNote.Parent = _secondTabPage;
            lbNote.HeadText = StringsManager.GetString("Note");
            lbNote.Tapped += new EventHandler(keypadEdit_Tapped);

            _tabControl.SelectedIndex = 0;

            // The menu is built before btnHART's handler is attached, so its items exist by the
            // first tap.
            InitHartMenu();
            btnHART.Tapped += new EventHandler(btnHART_Tapped);
            // VIEW mode disables the identity, input, output and accuracy items, shows them with
            // NORMAL style, hides Save and shows Menu and Execute.
            if (this.CreationMode == CreationMode.VIEW)
            {
                lbName.Enabled = lbSN.Enabled = lbOwner.Enabled = lbManufacturer.Enabled = lbLocation.Enabled = lbModel.Enabled = lbNote.Enabled = false;
                lbAccuracy.Enabled = lbInPut.Enabled = lbOutPut.Enabled = false;

                btnSave.Visible = false;
                btnMenu.Visible = btnExecute.Visible = true;

                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = lbOutPutRange.ItemStyle =ListItemStyle.NORMAL;
                lbAccuracy.ItemStyle = lbInPut.ItemStyle = lbOutPut.ItemStyle = ListItemStyle.NORMAL;

                // RefreshTaskInfo has not run yet, so the transmitter type is resolved here from
                // the instrument, or else from the profile. HART support is flagged when the host
                // enables HART and the type is anything other than ANALOG.
                transmitterType = (RefTask != null && RefTask.Instrument is ValveOpening) ? (RefTask.Instrument as ValveOpening).TransmitterType : PTProfile.TmType;
                if (VALBERA.Core.Settings.VALBERAHost.HARTEnable && transmitterType != TransmitterType.ANALOG)
                    IsHartSupport = true;
                ReFreshBtnLocation();
            }
            else if (this.CreationMode == CreationMode.EDIT)
            {
                // In EDIT mode, once the instrument has results, the items that define its ranges
                // and accuracy are locked with NORMAL style. Without results they stay editable
                // with GOTO style, and the identity items are always editable.
                if (RefTask.Instrument.ResultCount > 0)
                {
                    lbAccuracy.Enabled = lbInPut.Enabled = lbOutPut.Enabled = lbOutPutRange.Enabled = false;
                    lbOutPutRange.ItemStyle = lbAccuracy.ItemStyle = lbInPut.ItemStyle = lbOutPut.ItemStyle = ListItemStyle.NORMAL;
                }
                else
                {
                    lbOutPutRange.ItemStyle = lbAccuracy.ItemStyle = lbInPut.ItemStyle = lbOutPut.ItemStyle = ListItemStyle.GOTO;
                }

                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbModel.ItemStyle = lbNote.ItemStyle = ListItemStyle.GOTO;
                btnExecute.Visible = btnMenu.Visible = false;
                // Save becomes a full-width bar at the bottom: y 740 plus height 60 reaches the
                // 800-pixel client height.
                btnSave.Size = new System.Drawing.Size(480, 60);
                btnSave.Location = new System.Drawing.Point(0, 740);
                btnSave.Visible = true;
            }
            else
            {
                // New-task mode: Execute and Save are shown, and Menu is hidden.
                btnMenu.Visible = false;
                btnExecute.Visible = btnSave.Visible = true;
            }
        }
        #endregion

        /// <summary>
        /// Loads the form state from the referenced ValveOpening, or from PTProfile when there is
        /// none, then writes every display text. The HART branch also sets the output-range item's
        /// visibility and the accuracy item's position.
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            ValveOpening _instrument = null;

            if (RefTask != null && RefTask.Instrument is ValveOpening)
            {
                _instrument = RefTask.Instrument as ValveOpening;
                // The input range is rebuilt as a TNoLimitRange with an empty name, keeping the
                // source's digits, limits, unit, accuracy and digit limit.
                inPutRange = new TNoLimitRange("", _instrument.InputRange.Digits, _instrument.InputRange.LRV,
                    _instrument.InputRange.URV, _instrument.InputRange.Unit, _instrument.InputRange.Accuracy, _instrument.InputRange.DigitsLimit);
                outPutRange = _instrument.OutputRange;
                // Accuracy comes from the first error segment's SpanErrorTolerance, the same shape
                // NewAndEdit builds: one segment with a span tolerance.
                _accuracy = (double)(_instrument.TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy;
                xferFunType = _instrument.XferFunction.FunType;
                transmitterType = _instrument.TransmitterType;
                hartProcessType = _instrument.HartProcessType;

                // The result count is captured here; elsewhere in this class, EDIT-mode locking
                // reads RefTask.Instrument.ResultCount directly.
                this._resultsCount = _instrument.ResultCount;

                lbName.TailText = _instrument.Name;
                lbSN.TailText = _instrument.SN;
                lbOwner.TailText = _instrument.Owner;
                lbManufacturer.TailText = _instrument.Manufacturer;
                lbLocation.TailText = _instrument.Location;
                lbModel.TailText = _instrument.Model;
                lbNote.TailText = _instrument.Note;
            }
            else
            {
                // New task: the ranges come from the profile through the inherited helpers, with
                // mA passed as the unit argument.
                TRange fileInputRange = GetInputRange(PTProfile, ElectricUnit.mA);
                inPutRange = new TNoLimitRange("", fileInputRange.Digits, fileInputRange.LRV,
                    fileInputRange.URV, fileInputRange.Unit, fileInputRange.Accuracy, fileInputRange.DigitsLimit);

                outPutRange = GetOutputRange(PTProfile, ElectricUnit.mA);
                xferFunType = (XferFunType)PTProfile.TransferFunctionCode;
                _accuracy = PTProfile.Accuracy;
                transmitterType = PTProfile.TmType;
                hartProcessType = PTProfile.HType;

                // The suggested name is produced by GenerateNameIncreasedByNumber from the last
                // saved name in the profile.
                lbName.TailText = GenerateNameIncreasedByNumber(PTProfile.Name);

                //如何Hart回路类型为"温度变送器回路标定"和"温度变送器回路标定和微调"
                //此时的输出量程由被校准的Hart设备决定，其最低值：最高值：其单位=0:100:%
                //此时如果直接保存任务的话，其校验点就直接会以0--100%来算了，这个肯定是不正确的
                //所以这里根据hart的这两种情况直接把outputRange 替换成0---100% 这个是在保存前声明的一个新的 TRange对象
                if (hartProcessType == HARTProcessType.LOOPTEMCALTYPE || hartProcessType == HARTProcessType.LOOPTEMTRIMTYPE)
                {
                    // The 0–100 % range takes its decimals from the input range.
                    outPutRange = new TRange(inPutRange.Decimals, 0.0d, 100.0d, new TextualUnit("%"), null);
                }
            }

            //输出信息的文本描述

            if (transmitterType == TransmitterType.ANALOG)
            {
                // For analog output, the output item shows the range text itself.
                lbOutPut.TailText = outPutRange.RangeText;
            }
            else if (transmitterType == TransmitterType.HART)
            {
                // For HART, the output item shows the process type's localized description.
                // Process types whose integer value is below 40 hide the range item and keep
                // accuracy at 375; values of 40 or more show the range item at 375 and move
                // accuracy to 450.
                lbOutPut.TailText = string.Format("HART-{0}", StringsManager.GetString(hartProcessType.GetEnumDescription()));
                if ((int)hartProcessType < 40)
                {
                    this.lbOutPutRange.Visible = false;
                    this.lbAccuracy.Location = new Point(0, 375);
                }

                else
                {
                    this.lbOutPutRange.Visible = true;
                    this.lbAccuracy.Location = new Point(0, 450);
                }

                lbOutPutRange.TailText = outPutRange.RangeText;
            }
            else if (transmitterType == TransmitterType.Profibus)
            {
                // Profibus forces the linear LINEAR_A_AN transfer function, whatever type was
                // stored.
                xferFunType = XferFunType.LINEAR_A_AN;
                lbOutPut.TailText = StringsManager.GetString("Measure_Profibus");
            }

            // The remembered mA and V ranges are always reloaded from the profile, even for an
            // existing instrument, using the current output range's digits.
            _outputRangemA = new TNoLimitRange("", outPutRange.Digits, PTProfile.OutputRangeMALrv, PTProfile.OutputRangeMAUrv, ElectricUnit.mA, null, outPutRange.Digits);

            _outputRangeV = new TNoLimitRange("", outPutRange.Digits, PTProfile.OutputRangeVLrv, PTProfile.OutputRangeVUrv, ElectricUnit.V, null, outPutRange.Digits);

            lbInPut.TailText = inPutRange.RangeText;
            // Accuracy is formatted with the same precision argument, 3, that NewAndEdit passes to
            // TValue.
            lbAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3, false));
        }

        #region Tapped 事件处理
        private void lbAccuracy_Tapped(object sender, EventArgs e)
        {
            // The dialog offers PressureTransmitter.AccuracyArray. Any result other than OK keeps
            // the old accuracy, but the label is rewritten either way.
            using (AccuracyEditForm editForm = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%", PressureTransmitter.AccuracyArray))
            {
                if (editForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _accuracy = editForm.Accuracy;
                }
                lbAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3, false));
            }
        }

        private void lbInPut_Tapped(object sender, EventArgs e)
        {
            // EditRange returns null when cancelled. A returned range is rewrapped as a
            // TNoLimitRange, so inPutRange keeps that type.
            TRange newRange = EditRange(lbInPut.HeadText, inPutRange);
            if (newRange != null)
            {
                inPutRange = new TNoLimitRange("", newRange.Digits, newRange.LRV,
                                newRange.URV, newRange.Unit, newRange.Accuracy, newRange.DigitsLimit);
                lbInPut.TailText = inPutRange.RangeText;
               
            }
        }

        private void lbOutPut_Tapped(object sender, EventArgs e)
        {
            // The dialog gets the current type, the output range, both remembered analog ranges
            // and an Unknown wiring type. Nothing changes unless it returns OK.
            using (TransmitterOutputForm _transmitteroutputForm = new TransmitterOutputForm(StringsManager.GetString("Task_Output"),
                transmitterType, outPutRange, _outputRangemA, _outputRangeV, HartConnectWiringType.Unknown))
            {
                if (_transmitteroutputForm.ShowDialog() == DialogResult.OK)
                {
                    if (_transmitteroutputForm.TransmitterType == TransmitterType.ANALOG)
                    {
                        // A custom analog range is remembered per unit, so switching between mA
                        // and V later offers the last custom range for that unit.
                        if (_transmitteroutputForm.IsRangeCustom
                            && _transmitteroutputForm.Output.Unit == ElectricUnit.mA)
                            _outputRangemA = _transmitteroutputForm.Output;
                        if (_transmitteroutputForm.IsRangeCustom
                            && _transmitteroutputForm.Output.Unit == ElectricUnit.V)
                            _outputRangeV = _transmitteroutputForm.Output;

                        transmitterType = _transmitteroutputForm.TransmitterType;
                        outPutRange = _transmitteroutputForm.Output;

                        lbOutPut.TailText = outPutRange.RangeText;
                    }
                    else if (_transmitteroutputForm.TransmitterType == TransmitterType.HART)
                    {
                        // HART order: the dialog's output is taken first, HartProcessTypeChange
                        // then pushes the process item to the HART service, and then the AO
                        // channel's range replaces outPutRange.
                        outPutRange = _transmitteroutputForm.Output;

                        transmitterType = _transmitteroutputForm.TransmitterType;
                        hartProcessType = _transmitteroutputForm.ProcessType;

                        lbOutPut.TailText = string.Format("HART-{0}", StringsManager.GetString(_transmitteroutputForm.ProcessType.GetEnumDescription()));

                        HartProcessTypeChange();

                        outPutRange = ElectricityM.ChannelDic[FunctionType.AO].Range;
                        // The same threshold of 40 and the same 375/450 placement as in
                        // RefreshTaskInfo.
                        if ((int)hartProcessType < 40)
                        {
                            this.lbOutPutRange.Visible = false;
                            this.lbAccuracy.Location = new Point(0, 375);
                        }

                        else
                        {
                            this.lbOutPutRange.Visible = true;
                            lbOutPutRange.TailText = outPutRange.RangeText;
                            this.lbAccuracy.Location = new Point(0, 450);
                        }
                        // The loop-temperature types finally override the channel range with 0–100
                        // %, and the display text is set to match.
                        if (hartProcessType == HARTProcessType.LOOPTEMCALTYPE||hartProcessType==HARTProcessType.LOOPTEMTRIMTYPE)
                        {
                            lbOutPutRange.TailText = "(0~100) %";
                            outPutRange = new TRange(inPutRange.Decimals, 0.0d, 100.0d, new TextualUnit("%"), null);
                        }
                    }
                    else if (_transmitteroutputForm.TransmitterType == TransmitterType.Profibus)
                    {
                        // Profibus keeps the current outPutRange and sets only the type, the
                        // transfer function and the label.
                        xferFunType = XferFunType.LINEAR_A_AN;
                        transmitterType = _transmitteroutputForm.TransmitterType;
                        lbOutPut.TailText = StringsManager.GetString("Measure_Profibus");
                    }
                }
            }
        }

        private void lbOutPutRange_Tapped(object sender, EventArgs e)
        {
            TRange range = outPutRange;
            // The range editor is bounded to ±9999999 and starts from the current limits, decimals
            // and unit.
            using (NewNumericRangeBox box = new NewNumericRangeBox(StringsManager.GetString("HART_Output_Range"), range.LRV, range.URV, -9999999.0, 9999999.0, range.Decimals, range.Unit))
            {
                if (box.ShowDialog() == DialogResult.OK)
                {
                    // The edited limits and unit replace outPutRange; digits and accuracy come
                    // from the previous range.
                    outPutRange = new TNoLimitRange("", outPutRange.Digits, outPutRange.Decimals, box.Lower, box.Upper, box.Unit, outPutRange.Accuracy);
                    lbOutPutRange.TailText = outPutRange.RangeText;
                }
            }
        }

        private void lcXferFunTypes_OnOptionsSelectedChanged(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Returns false without touching storage when the name or SN is empty. Otherwise it saves
        /// and returns true.
        /// </summary>
        protected override bool NewAndEdit()
        {
        
            if (string.IsNullOrEmpty(this.lbName.TailText) || string.IsNullOrEmpty(this.lbSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(
                   StringsManager.GetString("Msg_NameSNCannotBeEmpty"),
                   StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // The fuzzy-search key is built from six of the text fields; the model is not among
            // them.
            TaskFuzzySearchKey key = new TaskFuzzySearchKey(lbName.TailText, lbSN.TailText, lbOwner.TailText, lbLocation.TailText, lbNote.TailText, lbManufacturer.TailText);
            // The error spec is percent of scale for ANALOG and percent of span for every other
            // type. It has one allowable segment spanning the whole input range with a span
            // tolerance of _accuracy. For example, input 0–100 with accuracy 0.5 gives a single
            // 0–100 segment with tolerance 0.5.
            ValveOpening _instrument = new ValveOpening(lbName.TailText, lbSN.TailText, lbNote.TailText, lbManufacturer.TailText, lbOwner.TailText, lbLocation.TailText, lbModel.TailText, CreationFlag.NONE,
                inPutRange,
                outPutRange,
                new TStandardXferFunction(xferFunType, inPutRange, outPutRange),
            new TError(transmitterType == TransmitterType.ANALOG ? ErrorCalType.PERCENT_OF_SCALE : ErrorCalType.PERCENT_OF_SPAN,
                new SegmentError(ErrorType.ALLOWABLE,
                    new SegmentInfo(inPutRange.LRV, inPutRange.URV, inPutRange.Unit), new SpanErrorTolerance(new TValue(_accuracy, 3)))), null,
                _groupID, 0, key, transmitterType, hartProcessType);
            _instrument.ResetOutputInfo(outPutRange);
            // EDIT applies the new instrument's values to the existing one and updates its table
            // row, keeping RefTask. The profile is not saved in this mode.
            if (this.CreationMode == CreationMode.EDIT)
            {
                if (RefTask.Instrument != null)
                    RefTask.Instrument.Edit(_instrument);

                InstrumentTableManager.Update(RefTask.Instrument);
            }
            else
            {
                // A new instrument is added to the table and wrapped in a new TTask. Its values,
                // plus the remembered mA and V ranges, are written to the profile and saved, so
                // the next new task starts from them; units are stored by Id.
                InstrumentTableManager.Add(_instrument);
                RefTask = new TTask(_instrument);
                PTProfile.Name = lbName.TailText;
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


                PTProfile.Accuracy = _accuracy;
                PTProfile.TransferFunctionCode = (int)xferFunType;

                PTProfile.HType = hartProcessType;
                PTProfile.TmType = transmitterType;

                PTProfile.Save();
            }

            return true;
        }


        #region HART
        /// <summary>
        /// Three 65-pixel items are stacked at 0, 65 and 130, which exactly fills the 195-pixel
        /// menu height.
        /// </summary>
        void InitHartMenu()
        {
            int width = 180;
            int height = 65;

            _HARTMenu = new ucMenu();
            _HARTMenu.Size = new Size(220, 195);

            //巡回检测按钮
            itemHartSerach = new ucMenuItem();
            itemHartSerach.Size = new Size(width, height);
            itemHartSerach.Location = new Point(0, 0);
            itemHartSerach.Image = ImagesManager.Menu.Search;
            itemHartSerach.ActiveImage = ImagesManager.Menu.Search;
            itemHartSerach.IsDefaultColorKey = true;
            
            itemHartSerach.Text = StringsManager.GetString("HART_Polling");
            itemHartSerach.ClickedHandler += new EventHandler(HARTSearchClick);
            itemHartSerach.Parent = _HARTMenu;

            //参数设置按钮
            itemHartSetup = new ucMenuItem();
            itemHartSetup.Size = new Size(width, height);
            itemHartSetup.Location = new Point(0, height);
            itemHartSetup.Image = ImagesManager.Menu.Settings;
            itemHartSetup.ActiveImage = ImagesManager.Menu.Settings;
            itemHartSetup.IsDefaultColorKey = true;
            itemHartSetup.Text = StringsManager.GetString("HART_Setup");
            itemHartSetup.ClickedHandler += new EventHandler(HARTSetupClick);
            itemHartSetup.Parent = _HARTMenu;

            //附加功能按钮
            itemHartService = new ucMenuItem();
            itemHartService.Size = new Size(width, height);
            itemHartService.Location = new Point(0, height * 2);
            itemHartService.Image = ImagesManager.Menu.Service;
            itemHartService.IsDefaultColorKey = true;
            itemHartService.ActiveImage = ImagesManager.Menu.Service;
            itemHartService.Text = StringsManager.GetString("HART_Service");
            itemHartService.ClickedHandler += new EventHandler(HARTServiceClick);
            itemHartService.Parent = _HARTMenu;
        }

        void btnHART_Tapped(object sender, EventArgs e)
        {
            // Setup and service read the online device's menu, so they are enabled only while a
            // device is connected; polling is always enabled.
            itemHartService.Enabled = itemHartSetup.Enabled = HartService.Entity.IsHartConnected;
            _HARTMenu.Show(btnHART, MenuPopupDirection.Left);
        }

        /// <summary>
        /// The handler is subscribed before polling starts, so no connect event is missed. The
        /// finally block unsubscribes it on every path, including the early return. Exceptions are
        /// logged with their stack trace only.
        /// </summary>
        void HARTSearchClick(object sender, EventArgs e)
        {
            try
            {
                HartService.Entity.OnHartDeviceConnected += new OnDeviceConnectedEventHandler(Entity_OnHartDeviceConnected);

                if (LoadHARTChannel())
                {
                    // Reading starts only when the polling form returns OK.
                    if ((DialogResult)HartFormManager.ShowHartForms("PollingForm") == DialogResult.OK)
                    {
                        HartService.Entity.StartToReadHart(false);
                        // The callback blocks inside the waiting box until the connected handler
                        // signals the search's end; OK only when it found a device. Any result
                        // other than OK ends the method.
                        var result = IWaitingMessageBox.Show(StringsManager.GetString("HARTConnectting"), "HART", (msgBox) =>
                        {
                            _hartConnectedEvent.WaitOne();
                            return HartService.Entity.IsHartConnected ? DialogResult.OK : DialogResult.Abort;
                        });
                        if (result != DialogResult.OK)   //启动连接失败，此处没有DialogResult.OK，取消和失败都直接返回，退出函数
                        {
                            return;
                        }
                    }
                }
                HartService.Entity.OnHartDeviceConnected -= new OnDeviceConnectedEventHandler(Entity_OnHartDeviceConnected);
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebug(typeof(ValveOpeningForm), ex.StackTrace);
            }
            finally
            {
                HartService.Entity.OnHartDeviceConnected -= new OnDeviceConnectedEventHandler(Entity_OnHartDeviceConnected);
            }
        }

        bool LoadHARTChannel()
        {
            // Loads the AO channel before the polling form opens; this method returns true in
            // every case.
            ElectricityM.Entity.LoadChannel(FunctionType.AO);
            EMHartChannel channel = ElectricityM.Entity.HARTChannel;

            return true;
        }

        void HARTSetupClick(object sender, EventArgs e)
        {
            // Finds the "SetupMenu" child in the online device's menu tree.
            ItemList.ShowSetupForm(HartMenu.FindChildMenu("SetupMenu", HartService.Entity.HART.OnlineHartDDDevice.Menu));
        }

        void HARTServiceClick(object sender, EventArgs e)
        {
            // Finds the "ServiceMenu" child, and also passes the current HART channel.
            ServiceForm.ShowServiceForm(HartMenu.FindChildMenu("ServiceMenu", HartService.Entity.HART.OnlineHartDDDevice.Menu),ElectricityM.Entity.HARTChannel);
        }

        /// <summary>
        /// The sender and the connected flag are ignored; the polling callback checks
        /// IsHartConnected itself after being released.
        /// </summary>
        void Entity_OnHartDeviceConnected(HartUniversalDevice sender, bool connected)
        {
            // A search reports its end either way (a device found, or none); both release the
            // polling wait.
            _hartConnectedEvent.Set();
        }

        /// <summary>
        /// AO表 根据Hart类型的改变进行对应的Hart标定量或标定类型的设置
        /// </summary>
        void HartProcessTypeChange()
        {
            // Each listed process type maps to exactly one HartProcessItem, always passed with
            // false. Any other type leaves the service's current item unchanged.
            switch (hartProcessType)
            {
                case HARTProcessType.DA_IPCAL:
                    HartService.Entity.SetProccessItem(HartProcessItem.CalZero, false);   //DA-I/P 输入校准 "下量程"类型 注意全部是false
                    break;
                case HARTProcessType.DA_TPCAL:
                    HartService.Entity.SetProccessItem(HartProcessItem.CalUpper, false);  //DA-T/P 输入校准     "全量程"类型
                    break;
                case HARTProcessType.DA_OPCAL:
                    HartService.Entity.SetProccessItem(HartProcessItem.CalCustom, false);  //DA-O/P 输出校准     "自定义"类型
                    break;
                case HARTProcessType.TM_IPCAL:
                    HartService.Entity.SetProccessItem(HartProcessItem.ElectricMeterLower, false);  //传感器回路输入校准    "下量程"类型
                    break;
                case HARTProcessType.TM_TPCAL:
                    HartService.Entity.SetProccessItem(HartProcessItem.ElectricMeterUpper, false);   //传感器回路 输入校准     "全量程"类型
                    break;
                case HARTProcessType.TM_OPCAL:
                    HartService.Entity.SetProccessItem(HartProcessItem.ElectricMeterCustom, false);   //传感器回路 输出校准        "自定义"类型
                    break;
                case HARTProcessType.LOOPMATRIM:
                    HartService.Entity.SetProccessItem(HartProcessItem.CalTrim, false);   //回路微调 类型（输出电流校准）
                    break;
                case HARTProcessType.LOOPTEMCALTYPE:
                    HartService.Entity.SetProccessItem(HartProcessItem.LoopTemCalType, false);   //温度变送器回路标定
                    break;
                case HARTProcessType.LOOPTEMTRIMTYPE:
                    HartService.Entity.SetProccessItem(HartProcessItem.LoopTemTrimType, false);     //温度变送器回路标定和微调
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Disposes the container when present, then defers to the base form.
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
        /// Borderless 480×800 form with no control box, DPI-based autoscaling and scrolling
        /// enabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ValveOpeningMeterForm";
            this.Text = "ValveOpeningMeterForm";
            this.ResumeLayout(false);
        }
    }
}
