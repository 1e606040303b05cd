/*
 * Lets the user create, view or edit a limit-switch instrument record on a two-page flip tab
 * control. Page one holds name, SN, model, input range, accuracy, setpoint and action type; page
 * two holds deadband, manufacturer, owner, location and note. The constructor builds the controls
 * first, then RefreshTaskInfo fills the private working fields from the task's LimitSwitch or,
 * failing that, from the shared static profile. Tap handlers open dialogs that update those fields
 * and the row text. NewAndEdit validates them, builds a LimitSwitch from them, stores it, and on
 * creation writes them back to the profile as defaults.
 */
using VALBERA.App.Task.CreationProfile;
using VALBERA.App.Task.RunningInfoForm;
using VALBERA.App.Task.TestForm;
using VALBERA.App.Task.TestForm.Components;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Search;
using VALBERA.Module.Common;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALBERA.App.Task.Creation
{
    //关断开关
    public partial class LimitSwitchForm : InstrumentInfoForm
    {
        #region 参数

        /// <summary>
        /// Shared by every instance and loaded once by the static constructor. NewAndEdit
        /// overwrites and saves it after each new creation, so the next new form starts from the
        /// last values used.
        /// </summary>
        private static LimitSwitchCreationSettings SWProfile;
        /// <summary>
        /// Working input range; every setpoint and deadband text takes its Decimals and Unit from
        /// here, so it must be set before any of them is formatted.
        /// </summary>
        private VALBERA.Module.Common.TRange inPutRange;
        /// <summary>
        /// Shown as combo index 0 for Open and 1 otherwise; lcSwitchType_OnOptionsSelectedChanged
        /// casts the index straight back, so the enum's values must match the option order.
        /// </summary>
        private SwitchSetActionType _actionType;
        /// <summary>
        /// Kept in the units of inPutRange; lbInPut_Tapped converts it when the unit changes and
        /// clamps it into the range.
        /// </summary>
        private double _setPoint;
        /// <summary>
        /// Deadband bounds, in the units of inPutRange and converted together with the setpoint.
        /// </summary>
        private double _deadbandMin;
        private double _deadbandMax;
        /// <summary>
        /// Last mA and voltage ranges, handed to TransmitterOutputForm. Seeded from the profile in
        /// RefreshTaskInfo and replaced only when the dialog returns a custom range of the matching
        /// unit.
        /// </summary>
        private VALBERA.Module.Common.TRange _RangemA;
        private VALBERA.Module.Common.TRange _RangeV;
        /// <summary>
        /// Accuracy in percent, shown with three decimals and stored in a span tolerance on save.
        /// </summary>
        private double _accuracy;

        /// <summary>
        /// Runs once, before the first instance is built, so SWProfile is loaded before any
        /// RefreshTaskInfo reads it.
        /// </summary>
        static LimitSwitchForm()
        {
            //载入配置文件
            SWProfile = LimitSwitchCreationSettings.LimitSwitchProfile;
            SWProfile.Load();
        }

        #endregion 参数

        #region 控件

        ucFlipTabControl _tabControl = null;
        ucFlipTabPage _firstTabPage = null;
        ucFlipTabPage _secondTabPage = null;

        /// <summary>
        /// These rows are null until InitialTabControl runs; RefreshTaskInfo writes their TailText,
        /// so the constructor must call it after InitialTabControl.
        /// </summary>
        ucListItem lbName = null;
        ucListItem lbSN = null;
        ucListItem lbOwner = null;
        ucListItem lbManufacturer = null;
        ucListItem lbLocation = null;
        ucListItem lbModel = null;
        ucListItem lbNote = null;
        ucListItem lbInPut = null;
        ucListItem lbSetPoint = null;
        ucListItem lbAccuracy = null;
        ucListComboItem lcSwitchType = null;
        ucListItem lbDeadband = null;
        #endregion 控件

        #region 实现

        /// <summary>
        /// The base constructor runs first and supplies CreationMode, RefTask and _groupID, which
        /// InitialTabControl and RefreshTaskInfo depend on.
        /// </summary>
        public LimitSwitchForm(string category, CreationMode mode, TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            // Sets the 480x800 borderless client area that the fixed control positions below
            // assume.
            InitializeComponent();
            _runInfoFormType = typeof(LimitSwitchRunInfoForm);

            // Layout is suspended while about a dozen controls are added and filled, then resumed
            // without an immediate layout pass.
            SuspendLayout();

            // Controls must exist before RefreshTaskInfo fills their text.
            InitialTabControl();
            RefreshTaskInfo();

            ResumeLayout(false);
        }

        /// <summary>
        /// Builds both pages with fixed 75-pixel rows. The tab control sits at y=120 and is 620
        /// high, ending at y=740, which is where EDIT mode places a 60-pixel Save button to fill
        /// the form down to 800.
        /// </summary>
        private void InitialTabControl()
        {
            this._tabControl = new ucFlipTabControl();
            this._tabControl.Location = new System.Drawing.Point(0, 120);
            this._tabControl.Size = new System.Drawing.Size(480, 620);
            this._tabControl.Parent = this;

            this._firstTabPage = new ucFlipTabPage();
            this._secondTabPage = new ucFlipTabPage();

            this._tabControl.Controls.Add(this._firstTabPage);
            this._tabControl.Controls.Add(this._secondTabPage);

            lbName = new ucListItem();
            lbName.Size = new System.Drawing.Size(480, 75);
            lbName.Location = new System.Drawing.Point(0, 0);
            lbName.Parent = _firstTabPage;
            // The yellow asterisk marks a required field; NewAndEdit refuses to save while name or
            // SN is empty.
            lbName.HeadText = string.Format("{0}", StringsManager.GetString("Name"));
            lbName.TailAdditionalText = "*";
            lbName.TailAdditionalTextColor = System.Drawing.Color.Yellow;
            lbName.Tapped += keypadEdit_Tapped;

            lbSN = new ucListItem();
            lbSN.Size = new System.Drawing.Size(480, 75);
            lbSN.Location = new System.Drawing.Point(0, 75);
            lbSN.Parent = _firstTabPage;
            lbSN.HeadText = string.Format("{0}", StringsManager.GetString("SN"));
            lbSN.TailAdditionalText = "*";
            lbSN.TailAdditionalTextColor = System.Drawing.Color.Yellow;
            lbSN.Tapped += keypadEdit_Tapped;

            lbModel = new ucListItem();
            lbModel.Size = new System.Drawing.Size(480, 75);
            // Rows stack at 75-pixel steps: name 0, SN 75, model 150, input 225, accuracy 300,
            // setpoint 375, action type 450.
            lbModel.Location = new System.Drawing.Point(0, 150);
            lbModel.Parent = _firstTabPage;
            lbModel.HeadText = StringsManager.GetString("Model");
            lbModel.Tapped += keypadEdit_Tapped;

            lbInPut = new ucListItem();
            lbInPut.Size = new System.Drawing.Size(480, 75);
            lbInPut.Location = new System.Drawing.Point(0, 225);
            lbInPut.Parent = _firstTabPage;
            lbInPut.HeadText = StringsManager.GetString("Model_Range");
            lbInPut.Tapped += lbInPut_Tapped;

            lbAccuracy = new ucListItem();
            lbAccuracy.Size = new System.Drawing.Size(480, 75);
            lbAccuracy.Location = new System.Drawing.Point(0, 300);
            lbAccuracy.Parent = _firstTabPage;
            lbAccuracy.HeadText = StringsManager.GetString("Accuracy");
            lbAccuracy.Tapped += lbAccuracy_Tapped;

            lbSetPoint = new ucListItem();
            lbSetPoint.Size = new System.Drawing.Size(480, 75);
            lbSetPoint.Location = new System.Drawing.Point(0, 375);
            lbSetPoint.Parent = _firstTabPage;
            lbSetPoint.HeadText = StringsManager.GetString("Setpoint");
            lbSetPoint.Tapped += lbSetPoint_Tapped;

            lcSwitchType = new ucListComboItem();
            lcSwitchType.Size = new System.Drawing.Size(480, 75);
            lcSwitchType.Location = new System.Drawing.Point(0, 450);
            lcSwitchType.Alignment = Alignment.RightCenter;
            lcSwitchType.HeadTextAlignment = Alignment.LeftCenter;
            lcSwitchType.Parent = _firstTabPage;
            // Head and option texts come from localization keywords rather than literal strings.
            lcSwitchType.LocalizableHeadTextKeyword = "SetActionType";
            lcSwitchType.LocalizeableOptionsTextKeywords = new string[] { "Open", "Closed" };
            lcSwitchType.OptionsTexts = new string[] { "", "" };
            // Keeps _actionType in step with the combo selection.
            lcSwitchType.OnOptionsSelectedChanged += lcSwitchType_OnOptionsSelectedChanged;

            #region 仪表信息页

            // Second page order: deadband 0, manufacturer 75, owner 150, location 225, note 300;
            // the rows are placed by Location, not by the order they are created in.
            lbDeadband = new ucListItem();
            lbDeadband.Size = new System.Drawing.Size(480, 75);
            lbDeadband.Location = new System.Drawing.Point(0, 0);
            lbDeadband.Parent = _secondTabPage;
            lbDeadband.HeadText = StringsManager.GetString("Task_Deadband");
            lbDeadband.Tapped += lbDeadband_Tapped;

            lbOwner = new ucListItem();
            lbOwner.Size = new System.Drawing.Size(480, 75);
            lbOwner.Location = new System.Drawing.Point(0, 150);
            lbOwner.Parent = _secondTabPage;
            lbOwner.HeadText = StringsManager.GetString("Owner");
            lbOwner.Tapped += keypadEdit_Tapped;

            lbManufacturer = new ucListItem();
            lbManufacturer.Location = new System.Drawing.Point(0, 75);
            lbManufacturer.Size = new System.Drawing.Size(480, 75);
            lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
            lbManufacturer.Tapped += keypadEdit_Tapped;
            lbManufacturer.Parent = _secondTabPage;

            lbLocation = new ucListItem();
            lbLocation.Size = new System.Drawing.Size(480, 75);
            lbLocation.Location = new System.Drawing.Point(0, 225);
            lbLocation.Parent = _secondTabPage;
            lbLocation.HeadText = StringsManager.GetString("Location");
            lbLocation.Tapped += keypadEdit_Tapped;

            lbNote = new ucListItem();
            lbNote.Size = new System.Drawing.Size(480, 75);
            lbNote.Location = new System.Drawing.Point(0, 300);
            lbNote.Parent = _secondTabPage;
            lbNote.HeadText = StringsManager.GetString("Note");
            lbNote.Tapped += keypadEdit_Tapped;

            #endregion 仪表信息页

            // Always opens on the first page.
            _tabControl.SelectedIndex = 0;
            // VIEW mode disables every row, shows them as labels, hides Save and shows Menu and
            // Execute.
            if (CreationMode == CreationMode.VIEW)
            {
                lbInPut.Enabled = lbAccuracy.Enabled = lbSetPoint.Enabled = lcSwitchType.Enabled = lbDeadband.Enabled = false;

                lbName.Enabled = lbSN.Enabled = lbOwner.Enabled = lbManufacturer.Enabled = lbLocation.Enabled = lbModel.Enabled = lbNote.Enabled = false;

                btnSave.Visible = false;
                btnMenu.Visible = btnExecute.Visible = true;

                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbModel.ItemStyle =
                    lbNote.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Label;

                lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbSetPoint.ItemStyle = lbDeadband.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Label;

                lcSwitchType.TailImageVisible = false;
            }
            else if (CreationMode == CreationMode.EDIT)
            {
                //任务已执行测试时
                if (RefTask.Instrument.ResultCount > 0)
                {
                    // Once the instrument has any result, the measurement settings are locked so
                    // they stay consistent with recorded results; identity fields remain editable
                    // below.
                    lbInPut.Enabled = lbAccuracy.Enabled = lcSwitchType.Enabled = lbSetPoint.Enabled = lbDeadband.Enabled = false;

                    lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbSetPoint.ItemStyle = lbDeadband.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Label;

                    lcSwitchType.TailImageVisible = false;
                }
                else
                {
                    // With no results yet, all measurement rows stay editable and the combo shows
                    // its arrow image.
                    lbInPut.ItemStyle = lbAccuracy.ItemStyle = lbSetPoint.ItemStyle = lbDeadband.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Normal;

                    lcSwitchType.TailImageVisible = true;
                }

                // In EDIT mode identity fields are editable whether or not results exist.
                lbName.ItemStyle = lbSN.ItemStyle = lbOwner.ItemStyle = lbManufacturer.ItemStyle = lbLocation.ItemStyle = lbModel.ItemStyle =
                    lbNote.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Normal;

                btnMenu.Visible = false;
                btnExecute.Visible = false;

                // Save takes the full-width strip under the tab control, replacing Menu and
                // Execute.
                btnSave.Size = new System.Drawing.Size(480, 60);
                btnSave.Location = new System.Drawing.Point(0, 740);
                btnSave.Visible = true;
            }
            else
            {
                // Any other mode (new creation) shows Save and Execute but not Menu.
                btnMenu.Visible = false;
                btnSave.Visible = btnExecute.Visible = true;
            }
        }

        /// <summary>
        /// Loads the working fields and row texts from one of two sources: the existing LimitSwitch
        /// on RefTask, or the profile defaults. In the profile case only the name row is prefilled,
        /// with a name derived from the last saved one.
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            // The type test also fails when RefTask has no instrument, which falls through to the
            // profile defaults.
            if (RefTask != null && RefTask.Instrument is LimitSwitch)
            {
                LimitSwitch mSwitch = RefTask.Instrument as LimitSwitch;
                // A fresh TRange is built from the instrument's range values, so later edits to
                // inPutRange are not applied to the stored instrument until NewAndEdit.
                inPutRange = new VALBERA.Module.Common.TRange("", mSwitch.InputRange.Digits, mSwitch.InputRange.LRV, mSwitch.InputRange.URV,
                    mSwitch.InputRange.Unit, null, mSwitch.InputRange.Digits);
                _setPoint = (double)mSwitch.SetPoint;
                // Assumes the first error segment holds a SpanErrorTolerance, which is the shape
                // NewAndEdit creates.
                _accuracy = (double)(mSwitch.TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy;
                _actionType = mSwitch.SetActionType;
                _deadbandMin = mSwitch.DeadbandMin;
                _deadbandMax = mSwitch.DeadbandMax;

                lbName.TailText = mSwitch.Name;
                lbSN.TailText = mSwitch.SN;
                lbOwner.TailText = mSwitch.Owner;
                lbManufacturer.TailText = mSwitch.Manufacturer;
                lbLocation.TailText = mSwitch.Location;
                lbModel.TailText = mSwitch.Model;
                lbNote.TailText = mSwitch.Note;
            }
            else
            {
                // The default range comes from the profile through the base helper GetInputRange,
                // then is copied into a new TRange in the same way as the instrument branch.
                TRange temp = GetInputRange(SWProfile, ElectricUnit.mA);
                inPutRange = new VALBERA.Module.Common.TRange("", temp.Digits, temp.LRV, temp.URV, temp.Unit, null, temp.Digits);
                _deadbandMin = SWProfile.DeadbandMin;
                _deadbandMax = SWProfile.DeadbandMax;
                _actionType = SWProfile.SetActionType;
                _setPoint = SWProfile.SetPoint;
                _accuracy = SWProfile.Accuracy;
                lbName.TailText = GenerateNameIncreasedByNumber(SWProfile.Name);
            }
            // In both branches the remembered mA and voltage ranges come from the profile,
            // formatted with the current input range's digits.
            _RangemA = new VALBERA.Module.Common.TRange("", inPutRange.Digits, SWProfile.RangeMALrv, SWProfile.RangeMAUrv,
                                                ElectricUnit.mA, null, inPutRange.Digits);  //Note：X.007.505，解决关断开关量程(4-20mA)改完又初始化为(0-1mA)的Bug
            _RangeV = new VALBERA.Module.Common.TRange("", inPutRange.Digits, SWProfile.RangeVLrv, SWProfile.RangeVUrv,
                                                ElectricUnit.V, null, inPutRange.Digits);

            lbInPut.TailText = inPutRange.RangeText;
            lbSetPoint.TailText = string.Format("{0}{1}", TextConverter.Format(_setPoint, inPutRange.Decimals), inPutRange.UnitName);
            // Open maps to index 0; every other action type maps to 1.
            lcSwitchType.SelectedIndex = _actionType == SwitchSetActionType.Open ? 0 : 1;
            lbAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3));
            // Deadband text has the form "(min~max)unit", using the range's Decimals for both
            // bounds.
            lbDeadband.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_deadbandMin, inPutRange.Decimals),
                                                    TextConverter.Format(_deadbandMax, inPutRange.Decimals), inPutRange.Unit.Name);
        }

        /// <summary>
        /// Opens an accuracy picker offering PressureSwitch.AccuracyArray. The row is refreshed
        /// even on cancel, which just redraws the unchanged value.
        /// </summary>
        private void lbAccuracy_Tapped(object sender, EventArgs e)
        {
            using (AccuracyEditForm sform = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%", PressureSwitch.AccuracyArray))
            {
                if (sform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _accuracy = sform.Accuracy;
                }
                lbAccuracy.TailText = string.Format("{0}%", TextConverter.Format(_accuracy, 3));
            }
        }

        private void lbInPut_Tapped(object sender, EventArgs e)
        {
            // The unit is captured before the dialog so that a unit change can be detected and
            // values converted afterwards.
            Unit beforeUnit = inPutRange.Unit;
            using (TransmitterOutputForm sform = new TransmitterOutputForm(StringsManager.GetString("Model_Range"),
                inPutRange, _RangemA, _RangeV,
                true))
            {
                if (sform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Only a Common transmitter result is applied; any other type leaves
                    // inPutRange unchanged.
                    if (sform.TransmitterType == TransmitterType.Common)
                    {
                        // A custom mA range is remembered in _RangemA and a custom V or mV range
                        // in _RangeV, so reopening the dialog offers the last custom range for
                        // each signal type.
                        if (sform.IsRangeCustom)
                        {
                            if (sform.Output.Unit == ElectricUnit.mA)
                                _RangemA = sform.Output;
                        }
                        if (sform.IsRangeCustom)
                        {
                            if (sform.Output.Unit == ElectricUnit.V || sform.Output.Unit == ElectricUnit.mV)
                                _RangeV = sform.Output;
                        }
                        inPutRange = sform.Output;
                        lbInPut.TailText = inPutRange.RangeText;
                    }
                }
            }
            // Units are compared by Id. If only the bounds changed and the unit stayed the same,
            // values are not converted and are only clamped below.
            if (beforeUnit.Id != inPutRange.Unit.Id)
            {
                //换算设定值、死区（因为不知道下限是否可以为负数，在该传感器选择的量程内根据精度换算结果四舍五入，保证值的合理性）
                _setPoint = Math.Round(Unit.Convert(_setPoint, beforeUnit, inPutRange.Unit), inPutRange.Digits);
                _deadbandMax = Math.Round(Unit.Convert(_deadbandMax, beforeUnit, inPutRange.Unit), inPutRange.Decimals);
                _deadbandMin = Math.Round(Unit.Convert(_deadbandMin, beforeUnit, inPutRange.Unit), inPutRange.Decimals);
                lbSetPoint.TailText = string.Format("{0}{1}",
                    TextConverter.Format(_setPoint, inPutRange.Decimals), inPutRange.UnitName);
                lbDeadband.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_deadbandMin, inPutRange.Decimals),
                                                        TextConverter.Format(_deadbandMax, inPutRange.Decimals), inPutRange.Unit.Name);
            }
            // Min/Max handle a reversed range. With LRV 20 and URV 4, lower is 4 and upper is 20,
            // so a setpoint of 25 becomes 20 and a setpoint of 2 becomes 4.
            double lower = Math.Min(inPutRange.LRV, inPutRange.URV);
            double upper = Math.Max(inPutRange.LRV, inPutRange.URV);
            if (_setPoint > upper || _setPoint < lower)
            {
                _setPoint = _setPoint > upper ? upper : _setPoint;
                _setPoint = _setPoint < lower ? lower : _setPoint;
                lbSetPoint.TailText = string.Format("{0}{1}",
                    TextConverter.Format(_setPoint, inPutRange.Decimals), inPutRange.UnitName);
            }
            // Only the upper deadband bound is checked. It is reset to the span width: for a 4–20
            // range with _deadbandMax 25, it becomes 16.
            if (_deadbandMax > upper)
            {
                _deadbandMax = Math.Abs(inPutRange.URV - inPutRange.LRV);
                lbDeadband.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_deadbandMin, inPutRange.Decimals),
                                                        TextConverter.Format(_deadbandMax, inPutRange.Decimals), inPutRange.Unit.Name);
            }
        }

        /// <summary>
        /// The setpoint editor is limited to the current range, ordered low to high, and shows that
        /// range with the current unit. Cancel leaves _setPoint unchanged.
        /// </summary>
        private void lbSetPoint_Tapped(object sender, EventArgs e)
        {
            using (NumericBox sform = new NumericBox())
            {
                sform.Value = _setPoint;
                sform.Decimals = inPutRange.Decimals;
                sform.LowLimit = Math.Min(inPutRange.LRV, inPutRange.URV);
                sform.HighLimit = Math.Max(inPutRange.LRV, inPutRange.URV);
                sform.Title = StringsManager.GetString("Setpoint");
                sform.RangeText = string.Format("({0}~{1}){2}", TextConverter.Format(sform.LowLimit, inPutRange.Decimals), TextConverter.Format(sform.HighLimit, inPutRange.Decimals),
                    inPutRange.Unit.Name);  //Note：X.007.505，修正范围text在后面添加的单位符号非当前单位的Bug
                if (sform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _setPoint = Math.Round(sform.Value, inPutRange.Decimals);  //Note：X.007.505，增加换算时的四舍五入
                    lbSetPoint.TailText = string.Format("{0}{1}",
                    TextConverter.Format(_setPoint, inPutRange.Decimals), inPutRange.UnitName);
                }
            }
        }

        /// <summary>
        /// Returns false after a message popup if validation fails; otherwise it stores the record
        /// and returns true.
        /// </summary>
        protected override bool NewAndEdit()
        {
            if (string.IsNullOrEmpty(this.lbName.TailText) || string.IsNullOrEmpty(this.lbSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameSNCannotBeEmpty"), StringsManager.GetString("Task_Title"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                return false;
            }
            // A NaN in the setpoint or either deadband bound blocks the save.
            if (double.IsNaN(_setPoint) || double.IsNaN(_deadbandMax) || double.IsNaN(_deadbandMin))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Profibus_Error_Param_Parsed_Error"), StringsManager.GetString("Task_Title"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                return false;
            }

            // The fuzzy-search key is built from the free-text identity fields.
            TaskFuzzySearchKey key = new TaskFuzzySearchKey(lbName.TailText, lbSN.TailText, lbOwner.TailText,
                this.lbLocation.TailText, this.lbNote.TailText, this.lbManufacturer.TailText);
            // The error model is a single percent segment spanning LRV..URV with a span tolerance
            // of _accuracy at three digits, which is the shape RefreshTaskInfo reads back through
            // Errors[0].
            LimitSwitch limitSwitch = new LimitSwitch(lbName.TailText, lbSN.TailText, lbNote.TailText, lbManufacturer.TailText,
                                                    lbOwner.TailText, lbLocation.TailText, lbModel.TailText, CreationFlag.SelfBuilt, inPutRange,
                                                    new TError(new SegmentError(ErrorType.Percent, new SegmentInfo(inPutRange.LRV, inPutRange.URV, inPutRange.Unit),
                                                        new SpanErrorTolerance(new TValue(_accuracy, 3)))),
                                                        null, _groupID, 0, key, new TValue(_setPoint), _actionType, SwitchCategory.PressureSwitch,
                                                        _deadbandMin, _deadbandMax, 100);

            // In EDIT mode the new object is passed to the existing instrument's Edit, and that
            // existing instrument is written back to the table; RefTask keeps its original
            // instrument.
            if (CreationMode == CreationMode.EDIT)
            {
                if (RefTask.Instrument != null) RefTask.Instrument.Edit(limitSwitch);
                InstrumentTableManager.Update(RefTask.Instrument);
            }
            else
            {
                // On creation the new switch is added to the table and RefTask is replaced with a
                // task wrapping it.
                InstrumentTableManager.Add(limitSwitch);
                RefTask = new TTask(limitSwitch);

                #region 配置文件更新

                // Defaults are updated only on creation, so editing an existing switch never
                // changes what the next new form starts with.
                SWProfile.Name = this.lbName.TailText;
                SWProfile.InputLRV = inPutRange.LRV;
                SWProfile.InputURV = inPutRange.URV;
                SWProfile.InputDigits = inPutRange.Digits;
                SWProfile.InputUnitId = inPutRange.Unit.Id;

                SWProfile.DeadbandMax = this._deadbandMax;
                SWProfile.DeadbandMin = this._deadbandMin;
                SWProfile.SetActionType = this._actionType;
                SWProfile.SwitchCateGory = SwitchCategory.PressureSwitch;
                SWProfile.SetPoint = this._setPoint;
                SWProfile.Accuracy = this._accuracy;

                // Persists the profile so the defaults survive beyond this session.
                SWProfile.Save();
                #endregion 配置文件更新
            }
            return true;
        }

        /// <summary>
        /// The deadband editor allows 0 up to URV−LRV; for a 4–20 mA range that is 0~16 mA. The row
        /// is refreshed whether or not the dialog is confirmed.
        /// </summary>
        private void lbDeadband_Tapped(object sender, EventArgs e)
        {
            double min = 0;
            double max = inPutRange.URV - inPutRange.LRV;
            string rangeText = string.Format("({0}~{1}){2}", TextConverter.Format(min, inPutRange.Decimals), TextConverter.Format(max, inPutRange.Decimals),
                    inPutRange.Unit.Name);
            string title = StringsManager.GetString("Task_Deadband");
            using (NumericRangeBox sform = new NumericRangeBox(title, _deadbandMin, _deadbandMax, min, max, inPutRange.Decimals, inPutRange.Unit))
            {
                sform.RangeText = rangeText;
                if (sform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _deadbandMax = Math.Round(sform.Upper, inPutRange.Decimals);  //Note：X.007.505，增加进位
                    _deadbandMin = Math.Round(sform.Lower, inPutRange.Decimals);
                }
                lbDeadband.TailText = string.Format("({0}~{1}){2}", TextConverter.Format(_deadbandMin, inPutRange.Decimals),
                                                    TextConverter.Format(_deadbandMax, inPutRange.Decimals), inPutRange.Unit.Name);
            }
        }

        /// <summary>
        /// The selected index is cast directly to the enum: index 0 gives the value 0, index 1
        /// gives the value 1.
        /// </summary>
        private void lcSwitchType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            _actionType = (SwitchSetActionType)lcSwitchType.SelectedIndex;
        }

        #endregion 实现
    }
}
