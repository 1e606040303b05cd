/*
 * Shows and edits a loop displayer instrument's details: name, SN, model, scale switch, range,
 * accuracy, owner, manufacturer, location and note, spread over two flip tab pages. The
 * constructor builds the controls first and then calls RefreshTaskInfo, which writes text into
 * them. RefreshTaskInfo takes its values from the referenced task's instrument if there is one,
 * and otherwise from the static creation profile that the static constructor loads. The tap
 * handlers open dialogs that replace the shared fields _range, scaleConfig, _fsAccuracy,
 * _rdAccuracy and _errorDividePercent. NewAndEdit turns those fields into a LoopDisplayer with a
 * segmented error model and either updates the existing instrument or adds a new one and writes
 * the values back to the profile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.IO.Log;

using VALBERA.App.Task.CreationProfile;
using VALBERA.Documenting;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Common;
using VALBERA.Module.Temperature;
using VALBERA.Resources;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using VALBERA.App.Task.TestForm.Components;
using VALBERA.Module.Functions;

namespace VALBERA.App.Task.Creation
{
    /// <summary>
    /// The base form supplies RefTask, CreationMode, _groupID, the btnSave, btnMenu and btnExecute
    /// buttons, and the NewAndEdit and RefreshTaskInfo hooks overridden here.
    /// </summary>
    public class LoopDisplerForm : InstrumentInfoForm
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The first page holds name, SN, model, scale, range and accuracy. The second page holds
        /// manufacturer, owner, location and note.
        /// </summary>
        private ucFlipTabControl tabControl;
        private ucFlipTabPage _firstTabPage = null;
        private ucFlipTabPage _secondTabPage = null;

        /// <summary>
        /// 仪表信息栏
        /// </summary>
        private ucListItem lbName = null;
        private ucListItem lbSN = null;
        private ucListItem lbOwner = null;
        private ucListItem lbManufacturer = null;
        private ucListItem lbLocation = null;
        private ucListItem lbModel = null;
        /// <summary>
        /// The switch decides what the range row edits: a scale config when on, or a plain
        /// transmitter range when off.
        /// </summary>
        private ucLabelSwitch lsScale = null;
        private ucListItem lbNote = null;
        private ucListItem lbAccuracy = null;
        private ucListItem lbRange = null;
        /// <summary>
        /// 变送输出范围
        /// </summary>
        private TRange _range;
        /// <summary>
        /// Default mA and V output ranges, built from the profile in RefreshTaskInfo. They are
        /// handed to TransmitterOutputForm and replaced when the user picks a custom range in that
        /// unit, so the dialog reopens with the last custom values.
        /// </summary>
        private TRange _RangemA;
        private TRange _RangeV;
        /// <summary>
        /// Stays null until it is read from the instrument, built from the profile, or created on
        /// demand when the scale switch is turned on.
        /// </summary>
        private ScaleConfig scaleConfig = null;
       /// <summary>
        /// 显示仪 精度的修饰
        /// </summary>
        private float _fsAccuracy;
        private float _rdAccuracy;
        /// <summary>
        /// Split point of the error model in percent of range. 0 means reading error only, 100
        /// means span (FS) error only, and a value such as 30 means FS error from 0 to 30 % and RD
        /// error from 30 to 100 %.
        /// </summary>
        private int _errorDividePercent;

        /// <summary>
        /// 仪表创建设置
        /// </summary>
        private static VALBERA.App.Task.CreationProfile.LoopDisplayerCreationSettings LIProfile  = VALBERA.App.Task.CreationProfile.LoopDisplayerCreationSettings.LoopDisplayerSettings;

        /// <summary>
        /// Runs once before the first instance is created, so every form of this type shares one
        /// loaded profile, and a save from one form changes the defaults the next form sees.
        /// </summary>
        static LoopDisplerForm()
        {
            LIProfile.Load();
        }

        /// <summary>
        /// 创建仪表对话框
        /// </summary>
        /// <param name="category"></param>
        /// <param name="mode"></param>
        /// <param name="refTask"></param>
        /// <param name="groupID"></param>
        public LoopDisplerForm(string category, CreationMode mode, TTask refTask, Guid groupID)
            :base(category, mode, refTask, groupID)
        {
            InitializeComponent();

            // Stored in a base-class field so the loop displayer running-info form type goes with
            // this instrument.
            _runInfoFormType = typeof(VALBERA.App.Task.RunningInfoForm.LoopDisplayerRunInfoForm);

            // Layout stays suspended while the many child controls are created and filled, and
            // resumes without an immediate relayout.
            this.SuspendLayout();

            // This must run before RefreshTaskInfo, which writes TailText into the list items
            // created here and would fail on null controls if the order were reversed.
            InitialTabControl();
            RefreshTaskInfo();

            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. Child controls are parented to the
            // form and its tab pages.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixed 480×800 borderless client area with DPI-based autoscaling.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TemperatureIndicator";
            this.Text = "InstrumentInfoForm";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 初始化TabControl
        /// </summary>
        private void InitialTabControl()
        {
            // The tab control sits at y = 120 and fills the screen width.
            tabControl = new ucFlipTabControl();
            tabControl.Location = new Point(0, 120);
            tabControl.Size = new Size(DeviceInfo.ScreenWidth, DeviceInfo.ListViewHeight);
            tabControl.Parent = this;

            _firstTabPage = new ucFlipTabPage();
            _secondTabPage = new ucFlipTabPage();

            tabControl.Controls.Add(_firstTabPage);
            tabControl.Controls.Add(_secondTabPage);


            // Rows are stacked by multiplying ListViewHeight2 by the row index: name 0, SN 1,
            // model 2, scale 3, range 4, accuracy 5.
            lbName = new ucListItem();
            lbName.Size = new Size(DeviceInfo.ListViewWidth, DeviceInfo.ListViewHeight2);
            lbName.Location = new Point(0, 0);
            lbName.Parent = this._firstTabPage;
            lbName.HeadText = string.Format("{0}", StringsManager.GetString("Name"));
            // The yellow asterisk marks the two fields that NewAndEdit refuses to save when empty.
            lbName.TailAdditionalText = "*";
            lbName.TailAdditionalTextColor = Color.Yellow;
            // Name, SN, model, owner, manufacturer, location and note all share the
            // keypadEdit_Tapped handler.
            lbName.Tapped += keypadEdit_Tapped;

            lbSN = new ucListItem();
            lbSN.Size = new Size(DeviceInfo.ListViewWidth, DeviceInfo.ListViewHeight2);
            lbSN.Location = new Point(0, DeviceInfo.ListViewHeight2);
            lbSN.Parent = this._firstTabPage;
            lbSN.HeadText = string.Format("{0}", StringsManager.GetString("SN"));
            lbSN.TailAdditionalText = "*";
            lbSN.TailAdditionalTextColor = Color.Yellow;
            lbSN.Tapped += new EventHandler(keypadEdit_Tapped);

            lbModel = new ucListItem();
            lbModel.Size = new Size(DeviceInfo.ListViewWidth, DeviceInfo.ListViewHeight2);
            lbModel.Location = new Point(0, DeviceInfo.ListViewHeight2 * 2);
            lbModel.Parent = this._firstTabPage;
            lbModel.HeadText = StringsManager.GetString("Model");
            lbModel.Tapped += new EventHandler(keypadEdit_Tapped);


            lsScale = new ucLabelSwitch();
            lsScale.Size = new Size(DeviceInfo.ListViewWidth, DeviceInfo.ListViewHeight2);
            lsScale.Location = new Point(0, DeviceInfo.ListViewHeight2 * 3);
            lsScale.Parent = this._firstTabPage;
            lsScale.HeadTextAlignment = Alignment.CenterLeft;
            lsScale.HeadTextWidth = DeviceInfo.ListViewWidth * 5 / 6;
            lsScale.HeadText = StringsManager.GetString("Scale");
            // Toggling the switch goes to lsScale_Tapped, which updates the range row text and
            // state.
            lsScale.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lsScale_Tapped);


            lbRange = new ucListItem();
            lbRange.Size = new Size(DeviceInfo.ListViewWidth, DeviceInfo.ListViewHeight2);
            lbRange.Location = new Point(0, DeviceInfo.ListViewHeight2 * 4);
            lbRange.Parent = this._firstTabPage;
            lbRange.HeadText = StringsManager.GetString("Range");
            lbRange.Tapped += lbRange_Tapped;

            lbAccuracy = new ucListItem();
            lbAccuracy.Size = new Size(DeviceInfo.ListViewWidth, DeviceInfo.ListViewHeight2);
            lbAccuracy.Location = new Point(0, DeviceInfo.ListViewHeight2 * 5);
            lbAccuracy.Parent = this._firstTabPage;
            lbAccuracy.HeadText = StringsManager.GetString("Accuracy");
            lbAccuracy.Tapped += lbAccuracy_Tapped;

            // Second-page order: manufacturer at row 0, owner at row 1, location at row 2, note at
            // row 3.
            lbOwner = new ucListItem();
            lbOwner.Location = new Point(0, DeviceInfo.ListViewHeight2);
            lbOwner.Size = new Size(DeviceInfo.ListViewWidth, DeviceInfo.ListViewHeight2);
            lbOwner.HeadText = StringsManager.GetString("Owner");
            lbOwner.Tapped += keypadEdit_Tapped;
            lbOwner.Parent = this._secondTabPage;

            lbManufacturer = new ucListItem();
            lbManufacturer.Location = new Point(0, 0);
            lbManufacturer.Size = new Size(DeviceInfo.ListViewWidth, DeviceInfo.ListViewHeight2);
            lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
            lbManufacturer.Tapped += keypadEdit_Tapped;
            lbManufacturer.Parent = this._secondTabPage;

            lbLocation = new ucListItem();
            lbLocation.Location = new Point(0, DeviceInfo.ListViewHeight2 * 2);
            lbLocation.Size = new Size(DeviceInfo.ListViewWidth, DeviceInfo.ListViewHeight2);
            lbLocation.HeadText = StringsManager.GetString("Location");
            lbLocation.Tapped += keypadEdit_Tapped;
            lbLocation.Parent = this._secondTabPage;

            lbNote = new ucListItem();
            lbNote.Location = new Point(0, DeviceInfo.ListViewHeight2 * 3);
            lbNote.Size = new Size(DeviceInfo.ListViewWidth, DeviceInfo.ListViewHeight2);
            lbNote.HeadText = StringsManager.GetString("Note");
            lbNote.Tapped += keypadEdit_Tapped;
            lbNote.Parent = this._secondTabPage;
            tabControl.SelectedIndex = 0;

            // In VIEW mode every list row becomes a disabled label and Save is hidden. lsScale is
            // not in this list, so the scale switch can still be toggled, and lsScale_Tapped or
            // RefreshTaskInfo can re-enable the range row for scale editing.
            if (CreationMode == CreationMode.VIEW)
            {
                this.lbNote.Enabled =

                this.lbModel.Enabled = this.lbLocation.Enabled = this.lbManufacturer.Enabled = this.lbOwner.Enabled = this.lbSN.Enabled = this.lbName.Enabled =
                        this.lbAccuracy.Enabled = this.lbRange.Enabled = false;
                this.btnSave.Visible = false;

                this.btnMenu.Visible = this.btnExecute.Visible = true;

                this.lbNote.ItemStyle = this.lbModel.ItemStyle = this.lbLocation.ItemStyle = this.lbManufacturer.ItemStyle =
                    this.lbOwner.ItemStyle = this.lbSN.ItemStyle = this.lbName.ItemStyle = this.lbAccuracy.ItemStyle = this.lbRange.ItemStyle = ListItemStyle.LabelOnly;
            }
            else if (CreationMode == CreationMode.EDIT)
            {
                // Once the instrument has results, accuracy and range become read-only labels in
                // EDIT mode. Otherwise they open their dialogs.
                if (this.RefTask.Instrument.ResultCount > 0)
                {
                    this.lbAccuracy.Enabled = this.lbRange.Enabled = false;
                    this.lbAccuracy.ItemStyle = this.lbRange.ItemStyle = ListItemStyle.LabelOnly;
                }
                else
                {
                    this.lbAccuracy.ItemStyle = this.lbRange.ItemStyle = ListItemStyle.Menu;
                }

                this.lbNote.ItemStyle = this.lbModel.ItemStyle = this.lbLocation.ItemStyle = this.lbManufacturer.ItemStyle =
                    this.lbOwner.ItemStyle = this.lbSN.ItemStyle = this.lbName.ItemStyle = ListItemStyle.Menu;

                this.btnMenu.Visible = this.btnExecute.Visible = false;

                // In EDIT mode Save is the only action button and spans the full width of the
                // bottom 60 pixels.
                btnSave.Size = new Size(DeviceInfo.ScreenWidth, 60);
                btnSave.Location = new Point(0, DeviceInfo.ScreenHeight - 60);
                btnSave.Visible = true;
            }
            else
            {
                // Any other mode, meaning NEW, shows Save and Execute and hides Menu.
                this.btnMenu.Visible = false;
                this.btnSave.Visible = btnExecute.Visible = true;
            }
        }

        /// <summary>
        /// 刷新任务信息
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            // An existing LoopDisplayer gives the range, error model, scale config and text
            // fields. Otherwise the profile gives the defaults.
            if (RefTask != null && RefTask.Instrument is LoopDisplayer)
            {
                //设置任务的input range
                _range = new TNoLimitRange("", (RefTask.Instrument as LoopDisplayer).InputRange.Digits,
                (RefTask.Instrument as LoopDisplayer).InputRange.LRV, (RefTask.Instrument as LoopDisplayer).InputRange.URV, (RefTask.Instrument as LoopDisplayer).InputRange.Unit,
                null, (RefTask.Instrument as LoopDisplayer).InputRange.Digits);


                // Two error segments: the split is the first segment's upper bound, for example
                // segments 0–40 FS and 40–100 RD give 40. One segment: 0 if it is a reading
                // tolerance, else 100.
                _errorDividePercent = (RefTask.Instrument as LoopDisplayer).TError.Errors.Count > 1 ?
                    ((RefTask.Instrument as LoopDisplayer).TError.Errors[0].SegmentInfo.Upper.ToInt32())
                    : ((RefTask.Instrument as LoopDisplayer).TError.Errors[0].Tolerace is ReadingErrorTolerance ? 0 : 100);

                // FS accuracy is read from the first segment only when it is a span tolerance.
                // Otherwise the profile default fills it, so the accuracy dialog still has a value
                // to offer.
                _fsAccuracy = (RefTask.Instrument as LoopDisplayer).TError.Errors[0].Tolerace is SpanErrorTolerance ?
                    (float)((RefTask.Instrument as LoopDisplayer).TError.Errors[0].Tolerace as SpanErrorTolerance).Accuracy
                    : LIProfile.FsAccuracy;
                // RD accuracy comes from the second segment when there are two, or from the single
                // segment when the split is 0. A single FS segment leaves RD at the first entry of
                // PressureDigitalGauge.AccuracyArray.
                _rdAccuracy = (RefTask.Instrument as LoopDisplayer).TError.Errors.Count > 1 ?
                    ((RefTask.Instrument as LoopDisplayer).TError.Errors[1].Tolerace as ReadingErrorTolerance).Accuracy.ToFloat()
                    : (_errorDividePercent == 0 ?
                        ((RefTask.Instrument as LoopDisplayer).TError.Errors[0].Tolerace as ReadingErrorTolerance).Accuracy.ToFloat()
                        : PressureDigitalGauge.AccuracyArray[0]);

                scaleConfig = (RefTask.Instrument as LoopDisplayer).ScaleConfig;


                this.lbName.TailText = RefTask.Instrument.Name;
                this.lbSN.TailText = RefTask.Instrument.SN;
                this.lbOwner.TailText = RefTask.Instrument.Owner;

                this.lbManufacturer.TailText = RefTask.Instrument.Manufacturer;
                this.lbLocation.TailText = RefTask.Instrument.Location;
                this.lbModel.TailText = RefTask.Instrument.Model;
                this.lbNote.TailText = RefTask.Instrument.Note;
            }
            else
            {

                 // With no instrument, the range comes from the profile through GetInputRange with
                 // mA as the unit argument.
                 TRange  InputRange = GetInputRange(LIProfile,SelreFen.Application.Core.ElectricUnit.mA);
                
                _range = new TNoLimitRange("", InputRange.Digits,
                InputRange.LRV, InputRange.URV, InputRange.Unit,
                null, InputRange.Digits);
                // Output unit ID 2000 is turned into a TextualUnit named by ScaleOutputUnitName.
                // Any other ID is looked up through Units.GetUnitById.
                scaleConfig = new VALBERA.Module.Functions.ScaleConfig(LIProfile.ScaleEnable, LIProfile.ScaleXferFuncType, 
                    new VALBERA.Module.Common.TRange("", LIProfile.ScaleInputDigits, LIProfile.ScaleOutputDecimals, LIProfile.ScaleInputLrv, LIProfile.ScaleInputUrv, SelreFen.Application.Core.Units.GetUnitById(LIProfile.ScaleInputUnitID),""),
                    new VALBERA.Module.Common.TRange("", LIProfile.ScaleOutputDigits, LIProfile.ScaleOutputDecimals, LIProfile.ScaleOutputLrv, LIProfile.ScaleOutputUrv,
                         LIProfile.ScaleOutputUnitID == 2000 ? new TextualUnit(LIProfile.ScaleOutputUnitName) : Units.GetUnitById(LIProfile.ScaleOutputUnitID), ""));
                _errorDividePercent = LIProfile.ErrorDividePercent;
                _fsAccuracy = LIProfile.FsAccuracy;
                _rdAccuracy = LIProfile.RdAccuracy;
                // Only the name is prefilled for a new instrument, made from the profile's last
                // name by GenerateNameIncreasedByNumber.
                this.lbName.TailText = GenerateNameIncreasedByNumber(LIProfile.Name);
            }
            // The mA and V defaults always come from the profile, even for an existing instrument,
            // and reuse the digits of the current range.
            _RangemA = new TNoLimitRange("", _range.Digits, LIProfile.RangeMALrv, LIProfile.RangeMAUrv, ElectricUnit.mA, null, _range.Digits);
            _RangeV = new TNoLimitRange("", _range.Digits, LIProfile.RangeVLrv, LIProfile.RangeVUrv, ElectricUnit.V, null, _range.Digits);
            // The switch is on only when a config exists and is enabled. The range row then shows
            // the scaled output as "(lrv~urv) unit", for example "(0~100) UNIT", and is enabled
            // even in VIEW mode.
            lsScale.SwitchOn = scaleConfig != null && scaleConfig.ScaleEnable;
            if (lsScale.SwitchOn ==true)
            {
                lbRange.TailText = string.Format("({0}~{1}) {2}", TextConverter.Format(scaleConfig.OutputLrv, scaleConfig.OutputDigits, false), TextConverter.Format(scaleConfig.OutputUrv, scaleConfig.OutputDigits, false), scaleConfig.OutputUnitName);
                lbRange.ItemStyle = ListItemStyle.Menu;
                lbRange.Enabled = true;
            }
            else
            {
                lbRange.TailText = _range.RangeText;
            }
            // This overrides the enabling above: for a saved instrument with results, the range
            // row and the scale switch are both locked in every mode except NEW.
            if ((this.CreationMode != VALBERA.App.Task.Creation.CreationMode.NEW))
            {
                if (this.RefTask.Instrument.ResultCount > 0)
                {
                    this.lbRange.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.LabelOnly;
                    this.lbRange.Enabled = false;
                    lsScale.Locked = true;
                }
            }
            // The same three text forms as lbAccuracy_Tapped. 100 gives "…%FS", 0 gives "…%RD",
            // and 30 gives "(0~30)%:…%FS   (30~100)%:…%RD", with 3 passed to TextConverter.Format.
            if (_errorDividePercent == 100)
                lbAccuracy.TailText = string.Format("{0}%FS", TextConverter.Format(_fsAccuracy, 3, false));
            else if (_errorDividePercent == 0)
                lbAccuracy.TailText = string.Format("{0}%RD", TextConverter.Format(_rdAccuracy, 3, false));
            else
                lbAccuracy.TailText = string.Format("(0~{0})%:{1}%FS", _errorDividePercent, TextConverter.Format(_fsAccuracy, 3, false))
                    + string.Format("   ({0}~100)%:{1}%RD", _errorDividePercent, TextConverter.Format(_rdAccuracy, 3, false));
        }
        /// <summary>
        /// 新建或编辑任务
        /// 名称或序列号为空则返回false，否则保存并返回true。
        /// </summary>
        /// <returns></returns>
        protected override bool NewAndEdit()
        {
            // Name and SN are required, matching the asterisks shown on those rows. An empty one
            // shows an error popup and returns false without saving.
            if (string.IsNullOrEmpty(lbName.TailText) || string.IsNullOrEmpty(lbSN.TailText))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameSNCannotBeEmpty"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            TRange.SetDigits(_range, _range.Digits);

            // The search key is built from the current row texts: name, SN, owner, location, note
            // and manufacturer.
            var _fuzzySearchKey = new VALBERA.Documenting.Search.TaskFuzzySearchKey(lbName.TailText, lbSN.TailText, lbOwner.TailText, lbLocation.TailText, lbNote.TailText, lbManufacturer.TailText);
            TError olderror = null;
            // The error model mirrors the split: 0 gives one reading segment over 0–100 %, 100
            // gives one span segment over 0–100 %, and for example 30 gives FS over 0–30 %
            // followed by RD over 30–100 %, all equal-step with line calculation.
            if (_errorDividePercent == 0)
            {
                ErrorDivideType errorDivideType = ErrorDivideType.EqualStep;
                ErrorCalType errorCalType = ErrorCalType.Line;
                List<SegmentError> seglist = new List<SegmentError>();
                seglist.Add(new SegmentError(ErrorType.ReadingError, new SegmentInfo(0, 100,new TextualUnit("%")), new ReadingErrorTolerance(new TValue(_rdAccuracy,3))));
                olderror = new TError(errorDivideType, errorCalType, seglist);
            }else if (_errorDividePercent == 100)
            {
                ErrorDivideType errorDivideType = ErrorDivideType.EqualStep;
                ErrorCalType errorCalType = ErrorCalType.Line;
                List<SegmentError> seglist = new List<SegmentError>();
                seglist.Add(new SegmentError(ErrorType.SpanError, new SegmentInfo(0, 100, new TextualUnit("%")), new SpanErrorTolerance(new TValue(_fsAccuracy,3))));
                olderror = new TError(errorDivideType, errorCalType, seglist);
            }
            else
            {
                ErrorDivideType errorDivideType = ErrorDivideType.EqualStep;
                ErrorCalType errorCalType = ErrorCalType.Line;
                List<SegmentError> seglist = new List<SegmentError>();
                seglist.Add(new SegmentError(ErrorType.SpanError, new SegmentInfo(0, _errorDividePercent,new TextualUnit("%")), new SpanErrorTolerance(new TValue(_fsAccuracy, 3))));
                seglist.Add(new SegmentError(ErrorType.ReadingError, new SegmentInfo(_errorDividePercent, 100, new TextualUnit("%")), new ReadingErrorTolerance(new TValue(_rdAccuracy, 3))));
                olderror = new TError(errorDivideType, errorCalType, seglist);
            }
            // A fresh LoopDisplayer is built in every mode from the row texts, _range, the error
            // model, the group ID and the current scaleConfig.
            LoopDisplayer LoopDisplayer = new LoopDisplayer(lbName.TailText,
                lbSN.TailText, lbNote.TailText, lbManufacturer.TailText, lbOwner.TailText, lbLocation.TailText, lbModel.TailText, CreationFlag.WholeTask,
                _range, olderror, null, _groupID, 0, _fuzzySearchKey,this.scaleConfig);
            
           
            // In EDIT mode the existing instrument takes the new object's values through Edit, and
            // then its table row is updated.
            if (CreationMode == CreationMode.EDIT)
            {
                if (RefTask.Instrument != null)
                    RefTask.Instrument.Edit(LoopDisplayer);
                InstrumentTableManager.Update(RefTask.Instrument);
            }
            else
            {
                // A new instrument is added to the table and wrapped in a new TTask. Its values
                // are then copied into the profile and saved, so the next new instrument starts
                // from them, including the name that GenerateNameIncreasedByNumber increments.
                InstrumentTableManager.Add(LoopDisplayer);
                RefTask = new TTask(LoopDisplayer);
                LIProfile.Name = lbName.TailText;
                LIProfile.InputLRV = _range.LRV;
                LIProfile.InputURV = _range.URV;
                LIProfile.InputDigits = _range.Digits;
                LIProfile.InputUnitId = _range.Unit.Id;
                LIProfile.ErrorDividePercent = _errorDividePercent;
                LIProfile.FsAccuracy = _fsAccuracy;
                LIProfile.RdAccuracy = _rdAccuracy;
                // Scale fields are written to the profile only when a config exists, so the
                // profile keeps its previous scale defaults otherwise.
                if (scaleConfig != null)
                {
                    LIProfile.ScaleEnable = scaleConfig.ScaleEnable;
                    LIProfile.ScaleInputDigits = scaleConfig.InputDigits;
                    LIProfile.ScaleInputLrv = scaleConfig.InputLrv;
                    LIProfile.ScaleInputUnitID = scaleConfig.InputUnitID;
                    LIProfile.ScaleInputUnitName = scaleConfig.InputUnitName;
                    LIProfile.ScaleInputUrv = scaleConfig.InputUrv;
                    LIProfile.ScaleOutputDecimals = scaleConfig.OutputDecimals;
                    LIProfile.ScaleOutputDigits = scaleConfig.OutputDigits;
                    LIProfile.ScaleOutputLrv = scaleConfig.OutputLrv;
                    LIProfile.ScaleOutputUnitID = scaleConfig.OutputUnitID;
                    LIProfile.ScaleOutputUnitName = scaleConfig.OutputUnitName;
                    LIProfile.ScaleOutputUrv = scaleConfig.OutputUrv;
                    LIProfile.ScaleXferFuncType = scaleConfig.XferFuncType;
                }
                LIProfile.Save();
            }
            
            return true;

        }
        /// <summary>
        /// The dialog opens with the current values. Only OK replaces all three fields and redraws
        /// the row text in the same format RefreshTaskInfo uses. Cancel leaves them unchanged, and
        /// the dialog is disposed either way.
        /// </summary>
        private void lbAccuracy_Tapped(object sender, EventArgs e)
        {
            ErrorDivideForm dlg = new ErrorDivideForm(_fsAccuracy, _rdAccuracy, _errorDividePercent);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                _fsAccuracy = dlg.FsAccuracy;
                _rdAccuracy = dlg.RdAccuracy;
                _errorDividePercent = dlg.ErrorPercent;
                string strShow = "";
                if (_errorDividePercent == 0)
                {
                    strShow = string.Format("{0}%RD", TextConverter.Format(_rdAccuracy, 3, false));
                }
                else if (_errorDividePercent == 100)
                {
                    strShow = string.Format("{0}%FS", TextConverter.Format(_fsAccuracy, 3, false));
                }
                else
                {
                    strShow = string.Format("(0~{0})%:{1}%FS", _errorDividePercent, TextConverter.Format(_fsAccuracy, 3, false))
                        + string.Format("   ({0}~100)%:{1}%RD", _errorDividePercent, TextConverter.Format(_rdAccuracy, 3, false));
                }
                lbAccuracy.TailText = strShow;
            }
            dlg.Dispose();
        }
        /// <summary>
        /// The range row has two meanings. With the scale switch on it edits the scale config. With
        /// the switch off it edits the plain transmitter output range.
        /// </summary>
        private void lbRange_Tapped(object sender, EventArgs e)
        {
            if (lsScale.SwitchOn)
            {
                // A default linear config is created on first use: input is the current _range,
                // output is 0 to 100 in a textual unit "UNIT".
                if (scaleConfig == null)
                {
                    scaleConfig = new ScaleConfig(true,XferFunType.Lin,  _range,
                        new TRange(7, 0, 100, new TextualUnit("UNIT"), ""));
                }
                scaleConfig.ScaleEnable = true;
                // The dialog gets the config and an input range rebuilt from the config's own
                // input fields. The using block disposes the dialog on every path.
                using (TaskScaleSettingForm taskScaleSettingForm = new TaskScaleSettingForm(scaleConfig,new VALBERA.Module.Common.TRange(scaleConfig.InputDigits,scaleConfig.InputLrv, scaleConfig.InputUrv, SelreFen.Application.Core.Units.GetUnitById(scaleConfig.InputUnitID),""), false))
                {
                    if (taskScaleSettingForm.ShowDialog() == DialogResult.OK)
                    {
                        scaleConfig = taskScaleSettingForm.Config;
                        lbRange.TailText = string.Format("({0}~{1}) {2}", TextConverter.Format(scaleConfig.OutputLrv, scaleConfig.OutputDigits, false), TextConverter.Format(scaleConfig.OutputUrv, scaleConfig.OutputDigits, false), scaleConfig.OutputUnitName);
                        // _range follows the scale input, so switching scale off later and saving
                        // both use the range chosen here.
                        _range = new TRange("", scaleConfig.InputDigits, scaleConfig.OutputDecimals, scaleConfig.InputLrv, scaleConfig.InputUrv, SelreFen.Application.Core.Units.GetUnitById(scaleConfig.InputUnitID),"");
                        // VIEW mode has no Save button, so the new scale is written at once to the
                        // instrument, the table and the profile.
                        if (CreationMode == VALBERA.App.Task.Creation.CreationMode.VIEW)
                        {
                            if(RefTask.Instrument!=null)
                            {
                                LoopDisplayer instrument = RefTask.Instrument as LoopDisplayer;
                                instrument.ScaleConfig = scaleConfig;
                                RefTask.Instrument.Edit(instrument);
                            }
                            InstrumentTableManager.Update(RefTask.Instrument);
                            if (scaleConfig != null)
                            {
                                LIProfile.ScaleEnable = scaleConfig.ScaleEnable;
                                LIProfile.ScaleInputDigits = scaleConfig.InputDigits;
                                LIProfile.ScaleInputLrv = scaleConfig.InputLrv;
                                LIProfile.ScaleInputUnitID = scaleConfig.InputUnitID;
                                LIProfile.ScaleInputUnitName = scaleConfig.InputUnitName;
                                LIProfile.ScaleInputUrv = scaleConfig.InputUrv;
                                LIProfile.ScaleOutputDecimals = scaleConfig.OutputDecimals;
                                LIProfile.ScaleOutputDigits = scaleConfig.OutputDigits;
                                LIProfile.ScaleOutputLrv = scaleConfig.OutputLrv;
                                LIProfile.ScaleOutputUnitID = scaleConfig.OutputUnitID;
                                LIProfile.ScaleOutputUnitName = scaleConfig.OutputUnitName;
                                LIProfile.ScaleOutputUrv = scaleConfig.OutputUrv;
                                LIProfile.ScaleXferFuncType = scaleConfig.XferFuncType;
                                LIProfile.Save();
                            }
                        }
                    }
                }
            }
            else
            {
                // Switching to plain-range editing first disables any existing scale config, so a
                // config kept in memory is no longer marked as enabled.
                if (scaleConfig != null)
                    scaleConfig.ScaleEnable = false;
                TransmitterOutputForm outForm = new TransmitterOutputForm(StringsManager.GetString("Model_Range"), _range, _RangemA, _RangeV, true);
                if (outForm.ShowDialog() == DialogResult.OK)
                {
                    // Only a PV result is applied. Custom mA output replaces _RangemA, custom V or
                    // mV output replaces _RangeV, and in every PV case _range becomes the chosen
                    // output.
                    if (outForm.TransmitterType == TransmitterType.PV)
                    {
                        //mA-based
                        if (outForm.IsRangeCustom && outForm.Output.Unit == SelreFen.Application.Core.ElectricUnit.mA)
                            _RangemA = outForm.Output;
                        //V-based
                        if (outForm.IsRangeCustom && (outForm.Output.Unit == SelreFen.Application.Core.ElectricUnit.V || outForm.Output.Unit == SelreFen.Application.Core.ElectricUnit.mV))
                            _RangeV = outForm.Output;
                        _range = outForm.Output;
                        lbRange.TailText = _range.RangeText;
                    }
                }
                // The output dialog is disposed whether it returned OK or not.
                outForm.Dispose();
            }

        }

        /// <summary>
        /// When turned on, this ensures a config exists, enables the range row as a menu and shows
        /// the scaled output range. When turned off, it disables the config and shows the plain
        /// range.
        /// </summary>
        private void lsScale_Tapped(object sender, EventArgs e)
        {
            if(lsScale.SwitchOn)
            {
                if (scaleConfig == null)
                {
                    // Same default as in lbRange_Tapped: linear, input from _range, output 0 to
                    // 100 "UNIT".
                    scaleConfig = new ScaleConfig(true, XferFunType.Lin, _range,
                        new TRange(7, 0, 100, new TextualUnit("UNIT"), ""));
                }
                lbRange.Enabled = true;
                lbRange.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Menu;
                lbRange.TailText = string.Format("({0}~{1}) {2}", TextConverter.Format(scaleConfig.OutputLrv, scaleConfig.OutputDigits, false), TextConverter.Format(scaleConfig.OutputUrv, scaleConfig.OutputDigits, false), scaleConfig.OutputUnitName);
                scaleConfig.ScaleEnable = true;
            }
            else
            {
                if (scaleConfig != null)
                    scaleConfig.ScaleEnable = false;
                this.lbRange.TailText = _range.RangeText;
                // Only VIEW mode relocks the range row when scale is turned off. In NEW and EDIT
                // it stays usable for plain range editing.
                if (CreationMode == VALBERA.App.Task.Creation.CreationMode.VIEW)
                {
                    lbRange.Enabled = false;
                    lbRange.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.LabelOnly;
                }
            }
        }
    }
}
