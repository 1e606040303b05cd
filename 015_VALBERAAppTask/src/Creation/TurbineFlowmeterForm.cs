/*
 * Lets the user create, view or edit a turbine flowmeter and its task. The static constructor
 * loads one shared settings object for the whole type. Each constructor call builds a two-page tab
 * control of list items, then RefreshTaskInfo fills them from the task's existing TurbineFlowmeter
 * or, failing that, from the saved defaults. Tap and selection handlers open dialogs and keep the
 * results in private fields (_inputRange, _outputRange, _accuracy, _decimals, xferFunType).
 * NewAndEdit reads those fields and the item texts to build a new TurbineFlowmeter, then either
 * applies it to the task's instrument or stores it as a new task and saves the values back as the
 * next defaults.
 */
namespace VALBERA.App.Task.Creation
{
    using System;
    using System.Text;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using VALBERA.App.Task.CreationProfile;
    using SelreFen.Application.Core;
    using VALBERA.Core;
    using VALBERA.Documenting;
    using VALBERA.Documenting.Search;
    using VALBERA.Documenting.Common;
    using VALBERA.Documenting.Error;
    using VALBERA.Documenting.Instruments;
    using VALBERA.Documenting.DataAccess;
    using VALBERA.Module.Common;
    using VALBERA.Module.Functions;
    using VALBERA.Resources;
    using VALBERA.UI.Components;
    using VALBERA.UI.Components.Components;
    using VALBERA.UI.Components.PopupForms;
    using VALBERA.Windows.Forms;
    using SelreFen.SensorLib;


    public class TurbineFlowmeterForm : InstrumentInfoForm
    {
        /// <summary>
        /// Runs once per type, before the first form is built, so every instance shares the same
        /// loaded creation settings through the static VMPrfile field.
        /// </summary>
        static TurbineFlowmeterForm()
        {
            VMPrfile = TurbineFlowmeterCreationSettings.VMPrfile;
            VMPrfile.Load();
        }
        /// <summary>
        /// 创建一个新的TurbineFlowmeterForm实例。
        /// </summary>
        /// <param name="category">用于显示的标题栏内容。</param>
        public TurbineFlowmeterForm(string category, CreationMode mode, TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            this.InitializeComponent();
            // Records which running-info form type goes with this instrument form.
            this._runInfoFormType = typeof(VALBERA.App.Task.RunningInfoForm.TurbineFlowmeterRunInfoForm);
            base.SuspendLayout();
            //参考TubeForm 创建界面
            this.InitialTabControl();
            // Must run after InitialTabControl, because it writes TailText and SelectedIndex into
            // list items that InitialTabControl creates; in the other order those fields are still
            // null and it would throw.
            this.RefreshTaskInfo();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// 初始化分页控件
        /// </summary>
        private void InitialTabControl()
        {
            // The tab control starts at y=120 and is 620 high, so it ends at y=740. In EDIT mode
            // the 60-pixel save button is placed at exactly 740, filling the 800-pixel form to its
            // bottom.
            this.tabControl = new ucFlipTabControl();//创建一个分页
            this.tabControl.Location = new Point(0, 120);
            this.tabControl.Size = new System.Drawing.Size(480, 620);
            this.tabControl.Parent = this;

            this._firstTabPage = new ucFlipTabPage();//创建第一个分页
            _secondTabPage = new ucFlipTabPage();//创建第二个分页

            this.tabControl.Controls.Add(_firstTabPage);//把第一个页子添加到分页控件
            this.tabControl.Controls.Add(_secondTabPage);//把第二个页子添加到分页控件

            //第一个页子参考Pressure压力变送器创建界面
            #region TabControl 第一个页子
            {
                //1
                this.lbName = new ucListItem();//创建集合控件中的一个项目
                // Rows are 75 pixels high and stacked at Y = 75 × row index: 0, 75, 150, 225, 300,
                // 375, 450. The seven rows on this page end at 525, inside the 620-pixel page.
                this.lbName.Size = new System.Drawing.Size(480, 75);
                this.lbName.Location = new System.Drawing.Point(0, 0);
                this.lbName.Parent = _firstTabPage;//添加到某个页子中
                this.lbName.HeadText = string.Format("{0}", StringsManager.GetString("Name"));//设置标题文本
                // The yellow asterisk marks Name and SN, the two fields NewAndEdit refuses to save
                // empty.
                this.lbName.TailAdditionalText = "*";
                this.lbName.TailAdditionalTextColor = System.Drawing.Color.Yellow;
                // Name, SN, Model, Owner, Manufacturer, Location and Note all share
                // keypadEdit_Tapped. NewAndEdit later reads their TailText.
                this.lbName.Tapped += new EventHandler(this.keypadEdit_Tapped);
                //2
                this.lbSN = new ucListItem();
                this.lbSN.Size = new System.Drawing.Size(480, 75);
                this.lbSN.Location = new System.Drawing.Point(0, 75);
                this.lbSN.Parent = _firstTabPage;
                this.lbSN.HeadText = string.Format("{0}", StringsManager.GetString("SN"));
                this.lbSN.TailAdditionalText = "*";
                this.lbSN.TailAdditionalTextColor = System.Drawing.Color.Yellow;
                this.lbSN.Tapped += new EventHandler(this.keypadEdit_Tapped);
                //3
                this.lbModel = new ucListItem();
                this.lbModel.Size = new System.Drawing.Size(480, 75);
                this.lbModel.Location = new System.Drawing.Point(0, 150);
                this.lbModel.Parent = _firstTabPage;
                this.lbModel.HeadText = StringsManager.GetString("Model");
                this.lbModel.Tapped += new EventHandler(this.keypadEdit_Tapped);
                //4
                this.lbInPut = new ucListItem();
                this.lbInPut.Size = new System.Drawing.Size(480, 75);
                this.lbInPut.Location = new System.Drawing.Point(0, 225);
                this.lbInPut.Parent = _firstTabPage;
                this.lbInPut.HeadText = StringsManager.GetString("Task_Input");
                // Input, output and accuracy have their own handlers, which open range or accuracy
                // dialogs instead of the keypad.
                this.lbInPut.Tapped += new EventHandler(lbInPut_Tapped);
                //5
                this.lbOutPut = new ucListItem();
                this.lbOutPut.Size= new System.Drawing.Size(480, 75);
                this.lbOutPut.Location = new System.Drawing.Point(0, 300);
                this.lbOutPut.Parent = _firstTabPage;
                this.lbOutPut.HeadText = StringsManager.GetString("Task_Output");
                this.lbOutPut.Tapped += new EventHandler(lbOutPut_Tapped);
                //6
                this.lbAccuracy = new ucListItem();
                this.lbAccuracy.Size = new System.Drawing.Size(480, 75);
                this.lbAccuracy.Location = new System.Drawing.Point(0, 375);
                this.lbAccuracy.Parent = _firstTabPage;
                this.lbAccuracy.HeadText = StringsManager.GetString("Accuracy");
                this.lbAccuracy.Tapped += new EventHandler(lbAccuracy_Tapped);
                //7
                this.lcDecimals = new ucListComboItem();
                this.lcDecimals.Size = new System.Drawing.Size(480, 75);
                this.lcDecimals.Location = new Point(0, 450);
                this.lcDecimals.HeadTextAlignment = Alignment.TopLeft;
                this.lcDecimals.Alignment = Alignment.MiddleRight;
                this.lcDecimals.Parent = _firstTabPage;
                this.lcDecimals.LocalizableHeadTextKeyword = "Decimals";
                // The option index equals the number of decimals: index 2 means 2 decimals.
                // lcDecimals_OnOptionsSelectedChanged stores SelectedIndex straight into
                // _decimals, and RefreshTaskInfo sets SelectedIndex from _decimals, so this
                // mapping relies on the decimals value staying between 0 and 3.
                this.lcDecimals.OptionsTexts = new String[] { "0", "1", "2", "3" };
                this.lcDecimals.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.lcDecimals_OnOptionsSelectedChanged);
            }
            #endregion

            //第二个页子参考ControlValve阀门定位器创建界面
            #region TabControl第二个页子
            {
                this.lcXferFunTypes = new ucListComboItem();
                this.lcXferFunTypes.Size = new System.Drawing.Size(480, 75);
                this.lcXferFunTypes.Location = new Point(0, 0);
                this.lcXferFunTypes.HeadTextAlignment = Alignment.TopLeft;
                this.lcXferFunTypes.Alignment = Alignment.MiddleRight;
                this.lcXferFunTypes.Parent = _secondTabPage;
                this.lcXferFunTypes.LocalizableHeadTextKeyword = "Task_TransferFunction";
                // The order Linear, SquareRoot, Anti_SquareRoot matters: the selected index is
                // cast to XferFunType in lcXferFunTypes_OnOptionsSelectedChanged and cast back in
                // RefreshTaskInfo. That relies on this list order matching the enum's values.
                this.lcXferFunTypes.LocalizeableOptionsTextKeywords = new String[]{
                        EnumDescription.GetEnumDescription(XferFunType.Linear),
                        EnumDescription.GetEnumDescription(XferFunType.SquareRoot),
                        EnumDescription.GetEnumDescription(XferFunType.Anti_SquareRoot)};
                // Three blank texts keep the option count equal to the three localizable keywords
                // above.
                this.lcXferFunTypes.OptionsTexts = new String[] { "", "", "" };
                this.lcXferFunTypes.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.lcXferFunTypes_OnOptionsSelectedChanged);

                //2
                this.lbOwner = new ucListItem();
                this.lbOwner.Size = new System.Drawing.Size(480, 75);
                // On the second page the rows sit at transfer function 0, manufacturer 75, owner
                // 150, location 225 and note 300, independent of the order they are created in
                // here.
                this.lbOwner.Location = new System.Drawing.Point(0, 150);
                this.lbOwner.Parent = _secondTabPage;
                this.lbOwner.HeadText = StringsManager.GetString("Owner");
                this.lbOwner.Tapped += new EventHandler(this.keypadEdit_Tapped);
                //3
                this.lbManufacturer = new ucListItem();
                this.lbManufacturer.Location = new System.Drawing.Point(0, 75);
                this.lbManufacturer.Size = new System.Drawing.Size(480, 75);
                this.lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
                this.lbManufacturer.Tapped += new EventHandler(keypadEdit_Tapped);
                this.lbManufacturer.Parent = this._secondTabPage;
                //4
                this.lbLocation = new ucListItem();
                this.lbLocation.Size = new System.Drawing.Size(480, 75);
                this.lbLocation.Location = new System.Drawing.Point(0, 225);
                this.lbLocation.Parent = _secondTabPage;
                this.lbLocation.HeadText = StringsManager.GetString("Location");
                this.lbLocation.Tapped += new EventHandler(this.keypadEdit_Tapped);
                //5
                this.lbNote = new ucListItem();
                this.lbNote.Size = new System.Drawing.Size(480, 75);
                this.lbNote.Location = new System.Drawing.Point(0, 300);
                this.lbNote.Parent = _secondTabPage;
                this.lbNote.HeadText = StringsManager.GetString("Note");
                this.lbNote.Tapped += new EventHandler(this.keypadEdit_Tapped);
            }
            #endregion


            //让指定下标的分页选项前置（打开）:0表示第一个页子
            tabControl.SelectedIndex = 0;

            //创建模式：
            if (this.CreationMode == CreationMode.VIEW)
            {
                // VIEW mode disables every descriptive and measurement item and hides the combo
                // arrows. Only the menu and execute buttons stay available.
                this.lbNote.Enabled = this.lbModel.Enabled = this.lbLocation.Enabled = this.lbManufacturer.Enabled = this.lbOwner.Enabled = this.lbSN.Enabled= this.lbName.Enabled= false;//产生任务__查看，基本信息不可编辑
                this.lcDecimals.Enabled = this.lbAccuracy.Enabled = this.lbInPut.Enabled = this.lbOutPut.Enabled = this.lcXferFunTypes.Enabled = false;//产生任务__查看，测量参数不可编辑
                this.lcXferFunTypes.TailImageVisible = this.lcDecimals.TailImageVisible = false;

                this.btnSave.Visible = false;
                this.btnMenu.Visible = this.btnExecute.Visible = true;
                this.lbName.ItemStyle = this.lbSN.ItemStyle = this.lbOwner.ItemStyle = this.lbManufacturer.ItemStyle = this.lbLocation.ItemStyle = this.lbModel.ItemStyle = this.lbNote.ItemStyle = ListItemStyle.Middle;
                this.lbInPut.ItemStyle = this.lbAccuracy.ItemStyle = this.lbOutPut.ItemStyle = ListItemStyle.Middle;
            }
            else if (this.CreationMode == CreationMode.EDIT)
            {
                // In EDIT mode, once the instrument has results, input, output, accuracy, decimals
                // and transfer function are locked. Name, SN and the other descriptive fields stay
                // editable either way.
                if (RefTask.Instrument.ResultCount > 0)
                {
                    this.lcDecimals.Enabled = this.lbAccuracy.Enabled = this.lbInPut.Enabled = this.lbOutPut.Enabled = this.lcXferFunTypes.Enabled = false;
                    this.lbOutPut.ItemStyle = this.lbAccuracy.ItemStyle = this.lbInPut.ItemStyle = ListItemStyle.Middle;
                    this.lcXferFunTypes.TailImageVisible = this.lcDecimals.TailImageVisible = false;
                }
                else
                {
                    this.lbInPut.ItemStyle = this.lbAccuracy.ItemStyle = this.lbOutPut.ItemStyle = ListItemStyle.First;
                    this.lcXferFunTypes.TailImageVisible = this.lcDecimals.TailImageVisible = true;
                }

                this.lbName.ItemStyle = this.lbSN.ItemStyle = this.lbOwner.ItemStyle = this.lbManufacturer.ItemStyle = this.lbLocation.ItemStyle = this.lbModel.ItemStyle = this.lbNote.ItemStyle = ListItemStyle.First;
                this.btnMenu.Visible = this.btnExecute.Visible = false;
                // Full-width save button at y=740, below the tab control that ends there.
                this.btnSave.Size = new Size(480, 60);
                this.btnSave.Location = new Point(0, 740);
                this.btnSave.Visible = true;
            }
            else
            {
                // Any other mode, such as creating a new task, offers save and execute but no
                // menu.
                this.btnMenu.Visible = false;
                this.btnSave.Visible = this.btnExecute.Visible = true;
            }
        }

        /// <summary>
        /// 用任务的参数初始化编辑界面
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            // The is-check guards the as-cast below. A missing task or another instrument type
            // falls through to the saved defaults.
            if (RefTask != null && RefTask.Instrument is TurbineFlowmeter)
            {
                TurbineFlowmeter flowmeter = RefTask.Instrument as TurbineFlowmeter;

                // Builds new range objects from the instrument's values. The handlers later
                // replace these fields with new objects rather than changing the instrument's own
                // ranges.
                _inputRange = new TNoLimitRange(flowmeter.InputRange.Digits, flowmeter.InputRange.LRV, flowmeter.InputRange.URV, flowmeter.InputRange.Unit, flowmeter.InputRange.Accuracy);
                _outputRange = new TNoLimitRange("", flowmeter.OutputRange.Digits, flowmeter.OutputRange.LRV, flowmeter.OutputRange.URV, flowmeter.OutputRange.Unit, flowmeter.OutputRange.Accuracy, flowmeter.OutputRange.DigitsLimit);
                // Reads the accuracy from the first error segment's tolerance. If that tolerance
                // is not a SpanErrorTolerance, the as-cast yields null and this line throws a
                // NullReferenceException. NewAndEdit always builds a single segment with a
                // SpanErrorTolerance.
                _accuracy = (double)(flowmeter.TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy;
                _decimals = flowmeter.Decimals;

                lbName.TailText = flowmeter.Name;
                lbSN.TailText = flowmeter.SN;
                lbOwner.TailText = flowmeter.Owner;
                lbManufacturer.TailText = flowmeter.Manufacturer;
                lbLocation.TailText = flowmeter.Location;
                lbModel.TailText = flowmeter.Model;
                lbNote.TailText = flowmeter.Note;
                xferFunType = flowmeter.XferFunction.FunType;
                _decimals = flowmeter.Decimals;
            }
            else
            {
                // New tasks start from the saved defaults. The input unit comes from the stored
                // flow unit, and the output range starts in mA.
                _inputRange = new TNoLimitRange(VMPrfile.InputDigits, VMPrfile.InputLRV, VMPrfile.InputURV, new TextualUnit(VMPrfile.FlowUnit), string.Empty);
                _outputRange = this.GetOutputRange(VMPrfile, ElectricUnit.mA);
                _decimals = VMPrfile.Decimals;
                _accuracy = VMPrfile.Accuracy;

                // Only the default path sets a name, derived from the last name NewAndEdit saved
                // into VMPrfile.Name. SN and the other text fields keep their current text.
                lbName.TailText = GenerateNameIncreasedByNumber(VMPrfile.Name);

            }

            lbInPut.TailText = _inputRange.RangeText;
            lbOutPut.TailText = _outputRange.RangeText;
            // In both branches the per-unit output ranges come from the settings, with LRV/URV
            // equal to their limits. lbOutPut_Tapped and OutputRangeBox_UnitHandle read their
            // LrvLimit/UrvLimit as the allowed bounds for each unit.
            _outputRangemA = new TNoLimitRange("", _outputRange.Digits, VMPrfile.OutputRangeMALrv, VMPrfile.OutputRangeMAUrv, ElectricUnit.mA, null, VMPrfile.OutputRangeMALrv, VMPrfile.OutputRangeMAUrv);
            _outputRangeV = new TNoLimitRange("", _outputRange.Digits, VMPrfile.OutputRangeVLrv, VMPrfile.OutputRangeVUrv, ElectricUnit.V, null, VMPrfile.OutputRangeVLrv, VMPrfile.OutputRangeVUrv);
            _outputRangeHz = new TNoLimitRange("", _outputRange.Digits, VMPrfile.OutputRangeHzLrv, VMPrfile.OutputRangeHzUrv, ElectricUnit.Hz, null, VMPrfile.OutputRangeHzLrv, VMPrfile.OutputRangeHzUrv);

            // The enum is cast to its index, matching the option order set up in
            // InitialTabControl.
            lcXferFunTypes.SelectedIndex = (int)xferFunType;
            lcDecimals.SelectedIndex = _decimals;
            // Uses the same formatting as lbAccuracy_Tapped (3 decimals, "%" suffix), so the label
            // looks the same after loading and after editing.
            lbAccuracy.TailText = string.Format("{0}%", TextFormat.Format(_accuracy, 3, true));
        }

        /// <summary>
        /// 用主界面参数更新任务中的参数，用户创建新任务
        /// </summary>
        protected override bool NewAndEdit()
        {
            // Name and SN are required. On failure the user sees a message, and false tells the
            // caller nothing was saved.
            if (string.IsNullOrEmpty(lbName.TailText) || string.IsNullOrEmpty(lbSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup
                (
                    StringsManager.GetString("Msg_NameSNCannotBeEmpty"),
                    StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );

                return false;
            }

            // The search key is built from the same texts the instrument stores, so fuzzy search
            // matches what was entered.
            TaskFuzzySearchKey key = new TaskFuzzySearchKey(lbName.TailText, lbSN.TailText, lbOwner.TailText, lbLocation.TailText,lbNote.TailText,lbManufacturer.TailText);
            // The error model is one point segment covering the full input span, with a span
            // tolerance of _accuracy. For example, input 0–100 with accuracy 0.5 gives a single
            // segment from 0 to 100 with a 0.5 span tolerance. The transfer function is built from
            // the currently selected type and both ranges.
            TurbineFlowmeter flowmeter = new TurbineFlowmeter(lbName.TailText, lbSN.TailText, lbNote.TailText, lbManufacturer.TailText, lbOwner.TailText, lbLocation.TailText, lbModel.TailText, CreationFlag.None, _inputRange, _outputRange,
                                                             new TStandardXferFunction(xferFunType, _inputRange, _outputRange),
                                                             new TError(new SegmentError(ErrorType.Point,
                                                                                         new SegmentInfo(_inputRange.LRV, _inputRange.URV, _inputRange.Unit),
                                                                                         new SpanErrorTolerance(new TValue(_accuracy, 3)))),
                                                             null, _groupID, EditState.Saved, key, _decimals);
            // Editing applies the new instrument's values to the task's existing instrument
            // through Edit, then updates that instrument's row in the table.
            if (this.CreationMode == CreationMode.EDIT)//任务编辑：位号编辑
            {
                if (RefTask.Instrument != null)
                    RefTask.Instrument.Edit(flowmeter);

                InstrumentTableManager.Update(RefTask.Instrument);
            }
            else
            {
                // A new instrument is added to the table and wrapped in a new task. Its name,
                // ranges, accuracy and decimals are saved as the defaults that RefreshTaskInfo
                // uses for the next new form.
                InstrumentTableManager.Add(flowmeter);

                RefTask = new TTask(flowmeter);
                VMPrfile.Name = lbName.TailText;
                VMPrfile.InputLRV = _inputRange.LRV;
                VMPrfile.InputURV = _inputRange.URV;
                VMPrfile.InputDigits = _inputRange.Digits;
                VMPrfile.InputUnitId = _inputRange.Unit.Id;
                VMPrfile.OutputLRV = _outputRange.LRV;
                VMPrfile.OutputURV = _outputRange.URV;
                VMPrfile.OutputDigits = _outputRange.Digits;
                VMPrfile.OutputUnitId = _outputRange.Unit.Id;
                VMPrfile.Accuracy = _accuracy;
                VMPrfile.Decimals = _decimals;
                VMPrfile.Save();
            }
            return true;
        }

        #region 各种列表项关闭后回调函数


        /// <summary>
        /// The dialog offers the choices in PressureDialGauge.AccuracyArray. On cancel _accuracy is
        /// unchanged, and the label is rewritten with the same value.
        /// </summary>
        private void lbAccuracy_Tapped(Object sender, EventArgs e)
        {
            using (var accuracyForm = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%", PressureDialGauge.AccuracyArray))
            {
                if (accuracyForm.ShowDialog() == DialogResult.OK)
                {
                    _accuracy = accuracyForm.Accuracy;
                }
                lbAccuracy.TailText = String.Format("{0}%", TextFormat.Format(_accuracy, 3, true));
            }

        }
        private void lbInPut_Tapped(Object sender, EventArgs e)
        {
            // The input bounds are fixed at 0 to 100000 whatever the flow unit is. The hint text
            // shows them formatted with the range's current decimals and unit name.
            double minLimit = 0;
            double maxLimit = 100000;

            using (NumericRangeBox rlistRange = new NumericRangeBox(lbInPut.HeadText, _inputRange.LRV, _inputRange.URV, _inputRange.Decimals,
                                                minLimit, maxLimit,true, _inputRange.Unit, false, this.InputRangeBox_UnitHandle))
            {
                TRange range = null;
                string unitText = String.Format("({0}~{1}){2}", TextFormat.Format(minLimit, _inputRange.Decimals, true), TextFormat.Format(maxLimit, _inputRange.Decimals, true), _inputRange.UnitName);
                rlistRange.RangeText = unitText;

                if (rlistRange.ShowDialog() == DialogResult.OK)
                {
                    range = new TNoLimitRange(_inputRange.Name, _inputRange.Digits, rlistRange.Lower, rlistRange.Upper, rlistRange.Unit, _inputRange.Accuracy, _inputRange.DigitsLimit);
                }

                // range stays null when the dialog is cancelled, so _inputRange and its label keep
                // their old values. A unit chosen in the dialog through InputRangeBox_UnitHandle
                // arrives here as rlistRange.Unit.
                if (range != null)
                {
                    _inputRange = new TNoLimitRange("", range.Digits, range.LRV, range.URV, range.Unit, range.Accuracy, range.DigitsLimit);
                    lbInPut.TailText = _inputRange.RangeText;
                }
            }
        }

        private void lbOutPut_Tapped(Object sender, EventArgs e)
        {
            // The allowed bounds come from the per-unit range matching the current output unit.
            // Any unit other than mA or V takes the Hz limits.
            double minLimit = 0;
            double maxLimit = 10000;

            if (_outputRange.Unit == ElectricUnit.mA)
            {
                minLimit = _outputRangemA.LrvLimit;
                maxLimit = _outputRangemA.UrvLimit;
            }
            else if (_outputRange.Unit == ElectricUnit.V)
            {
                minLimit = _outputRangeV.LrvLimit;
                maxLimit = _outputRangeV.UrvLimit;

            }
            else
            {
                minLimit = _outputRangeHz.LrvLimit;
                maxLimit = _outputRangeHz.UrvLimit;
            }

            using (NumericRangeBox rlistRange = new NumericRangeBox(lbOutPut.HeadText, _outputRange.LRV, _outputRange.URV, _outputRange.Decimals,
                                                minLimit, maxLimit, true, _outputRange.Unit, false, this.OutputRangeBox_UnitHandle))
            {
                if (rlistRange.ShowDialog() == DialogResult.OK)
                {
                    // The new output range keeps the old name, digits, accuracy and digit limit,
                    // and takes only the bounds and unit from the dialog.
                    _outputRange = new TNoLimitRange(_outputRange.Name, _outputRange.Digits, rlistRange.Lower, rlistRange.Upper, rlistRange.Unit, _outputRange.Accuracy, _outputRange.DigitsLimit);

                    // Records the entered bounds in the range kept for the chosen unit. Each of
                    // mA, V and Hz keeps its own pair, separate from the others.
                    if (rlistRange.Unit == ElectricUnit.mA)
                    {
                        TRange.SetLrvUrv(_outputRangemA, _outputRange.LRV, _outputRange.URV);
                    }

                    if (rlistRange.Unit == ElectricUnit.V)
                    {
                        TRange.SetLrvUrv(_outputRangeV, _outputRange.LRV, _outputRange.URV);
                    }

                    if (rlistRange.Unit == ElectricUnit.Hz)
                    {
                        TRange.SetLrvUrv(_outputRangeHz, _outputRange.LRV, _outputRange.URV);

                    }

                    lbOutPut.TailText = _outputRange.RangeText;
                    lcXferFunTypes.Visible = true;

                }
            }

        }


        private void lcXferFunTypes_OnOptionsSelectedChanged(Object sender, EventArgs e)//自定义事件响应函数
        {
            // Relies on the option order matching XferFunType; index 1 becomes
            // XferFunType.SquareRoot.
            xferFunType = (XferFunType)lcXferFunTypes.SelectedIndex;
        }

        private void lcDecimals_OnOptionsSelectedChanged(Object sender, EventArgs e)
        {
            // The index is the decimals count itself, because the options are "0" to "3".
            _decimals = lcDecimals.SelectedIndex;
        }

        /// <summary>
        /// Offers only V, mA and Hz for the output. When a unit is picked, it moves the open range
        /// dialog's unit, limits and hint text to that unit's stored limits. Cancelling leaves the
        /// dialog unchanged.
        /// </summary>
        private void OutputRangeBox_UnitHandle(NumericRangeBox rangeBox, ucButton btnUnit, Unit unit)
        {
            Unit u = null;
            var dict = new Dictionary<Unit, bool>() { {ElectricUnit.V,true}, 
                                                  {ElectricUnit.mA,true},
                                                  {ElectricUnit.Hz,true}};

            using (var unitform = new SelectionsBoxForm(dict, unit))
            {
                unitform.Title = rangeBox.Title;
                if (unitform.ShowDialog() == DialogResult.OK)
                {
                    u = unitform.unit;
                }
            }
            if (u != null)
            {
                rangeBox.Unit = u;
                if (u == ElectricUnit.V)
                {
                    rangeBox.LowLimit = _outputRangeV.LrvLimit;
                    rangeBox.HighLimit = _outputRangeV.UrvLimit;
                    rangeBox.RangeText = String.Format("({0}~{1}){2}", rangeBox.LowLimit, rangeBox.HighLimit, rangeBox.Unit.Name);
                }
                else if (u == ElectricUnit.mA)
                {
                    rangeBox.LowLimit = _outputRangemA.LrvLimit;
                    rangeBox.HighLimit = _outputRangemA.UrvLimit;
                    rangeBox.RangeText = String.Format("({0}~{1}){2}", rangeBox.LowLimit, rangeBox.HighLimit, rangeBox.Unit.Name);
                }
                else
                {
                    rangeBox.LowLimit = _outputRangeHz.LrvLimit;
                    rangeBox.HighLimit = _outputRangeHz.UrvLimit;
                    rangeBox.RangeText = String.Format("({0}~{1}){2}", rangeBox.LowLimit, rangeBox.HighLimit, rangeBox.Unit.Name);
                }
            }
        }


        /// <summary>
        /// The input unit is chosen from UnitSelectHelp.FlowUnits. Unlike the output handler, the
        /// dialog's limits and hint text stay as they are.
        /// </summary>
        private void InputRangeBox_UnitHandle(NumericRangeBox rangeBox, ucButton btnUnit, Unit unit)
        {
            Unit u = null;
            using (var unitform = new SelectionsBoxForm(UnitSelectHelp.FlowUnits, unit))
            {
                unitform.Title = rangeBox.Title;
                if (unitform.ShowDialog() == DialogResult.OK)
                {
                    u = unitform.unit;
                }
            }
            if (u != null)
            {
                rangeBox.Unit = u;
            }
        }


        #endregion

        #region Clear Resources
        /// <summary>
        /// 清除正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. The rest is left to the base form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 自动生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            //
            // DPFlowmeterForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);  // 96F, 96F
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);  // 480, 800
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DPFlowmeterForm";
            this.Text = "DPFlowmeterForm";

            this.ResumeLayout(false);
        }


        #endregion

        /// <summary>
        /// Static, so every instance reads and writes the same settings; a save in one form changes
        /// the defaults of the next.
        /// </summary>
        private static TurbineFlowmeterCreationSettings VMPrfile;
        private ucFlipTabControl tabControl;
        private ucFlipTabPage _firstTabPage = null;
        private ucFlipTabPage _secondTabPage = null;

        //属性列表1
        private ucListItem lbName = null;
        private ucListItem lbSN = null;
        private ucListItem lbOwner = null;
        private ucListItem lbManufacturer = null;
        private ucListItem lbLocation = null;
        private ucListItem lbModel = null;
        private ucListItem lbNote = null;
        private ucListItem lbAccuracy = null;
        private ucListItem lbInPut = null;
        private ucListItem lbOutPut = null;
        //属性列表2
        private ucListComboItem lcDecimals = null;
        private ucListComboItem lcXferFunTypes = null;

        /// <summary>
        /// These fields hold the values being edited. They are replaced by the handlers and read by
        /// NewAndEdit when the instrument is built.
        /// </summary>
        private TRange _inputRange = null;
        private TRange _outputRange = null;
        private double _accuracy;



        private Double _resolution = 0.001;

        /// <summary>
        /// 仪表分度值
        /// </summary>
        private Int32 _decimals = 0;

        /// <summary>
        /// 传递函数类型
        /// </summary>
        private XferFunType xferFunType;

        /// <summary>
        /// Per-unit output ranges. Their limits bound the output dialog for mA, V and Hz, and their
        /// LRV/URV record the last entered bounds in each unit.
        /// </summary>
        private TRange _outputRangemA;
        private TRange _outputRangeV;
        private TRange _outputRangeHz;
        private System.ComponentModel.IContainer components = null;
    }
}
