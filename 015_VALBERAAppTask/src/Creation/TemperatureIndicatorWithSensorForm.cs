/*
 * Builds a two-page touch form for creating, editing or viewing a temperature indicator with a
 * sensor, then stores it as an instrument record. A static constructor loads one shared creation
 * profile. Each instance builds its list items in InitTabControl, then RefreshTaskInfo fills them
 * either from the task's existing instrument or from the profile defaults. Tap and combo handlers
 * change private fields such as sensor, CJC type, wire count, fixed CJC value, accuracy and input
 * range, and RepanelByTC re-lays out both pages whenever thermocouple-related choices change.
 * NewAndEdit checks name and SN, builds the instrument from those fields, and either updates the
 * existing record or adds a new one and writes the choices back to the profile.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.Documenting;
using SPages = VALBERA.UI.Base.SensorLibrary;
using VALBERA.UI.Fieldbus;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Instruments.Temperature;
using VALBERA.Documenting.Common;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using VALBERA.Module.Common;
using SelreFen.IO.Log;
using SelreFen.Formulae.Temperature;
using VALBERA.Module.ChannelConfigs;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Resources;
using VALBERA.UI.HART;
using VALBERA.UI.Base.SensorLibrary;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALBERA.UI.Components;
using VALBERA.Core;

namespace VALBERA.App.Task.Creation
{
    public class TemperatureIndicatorWithSensorForm : InstrumentInfoForm
    {
        /// <summary>
        /// Runs once for the type, before first use: it takes the shared profile object and loads
        /// it, and it catches any load exception without rethrowing so that creating the form does
        /// not fail on a bad profile.
        /// </summary>
        static TemperatureIndicatorWithSensorForm()
        {
            TIProfile = CreationProfile.TIndicatorWithSensorCreationSettings.TIProfile;

            try
            {
                TIProfile.Load();
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Shared by every instance of the form: RefreshTaskInfo reads it for defaults when there
        /// is no existing instrument, and NewAndEdit overwrites and saves it after adding a new
        /// instrument.
        /// </summary>
        private static CreationProfile.TIndicatorWithSensorCreationSettings TIProfile;
        /// <summary>
        /// InitTabControl must run before RefreshTaskInfo, because RefreshTaskInfo writes into the
        /// list items that InitTabControl creates. An exception in either step is logged and not
        /// rethrown, so the form can still show with only part of its items filled. Layout is
        /// resumed in every case.
        /// </summary>
        public TemperatureIndicatorWithSensorForm(string category, CreationMode mode, TTask refTask, Guid groupID)
            : base(category, mode, refTask, groupID)
        {
            InitializeComponent();

            try
            {
                // The run-info form type is a base-class member.
                _runInfoFormType = typeof(RunningInfoForm.TemperatureIndicatorWithSensorRunInfoForm);
                this.SuspendLayout();

                InitTabControl();
                RefreshTaskInfo();
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(TemperatureIndicatorWithSensorForm), ex.Message + ex.StackTrace);
            }

            this.ResumeLayout(false);
            this.Refresh();
        }

        /// <summary>
        /// Creates the flip tab control below the form header at y=120, with two pages of 480-pixel
        /// rows that are each 75 pixels high. Some items share a slot: wires and CJC type are both
        /// at 375, and CJC sensor and CJC value are both at 450. This works because RepanelByTC
        /// shows only one item of each pair in that slot, or moves the other item to the second
        /// page.
        /// </summary>
        private void InitTabControl()
        {
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new Point(0, 120);
            _tabControl.Size = new Size(480, 620);
            _tabControl.Parent = this;

            _firstTabPage = new ucFlipTabPage();
            _secondTabPage = new ucFlipTabPage();

            _tabControl.Controls.Add(_firstTabPage);
            _tabControl.Controls.Add(_secondTabPage);
#region "first page"
            liName = new ucListItem();
            liName.Size = new Size(480, 75);
            liName.Location = new Point(0, 0);
            liName.Parent = _firstTabPage;
            liName.HeadText = string.Format("{0}", StringsManager.GetString("Name"));
            // Name and SN both get a yellow asterisk, and NewAndEdit refuses to save while either
            // tail text is empty.
            liName.Tapped += new EventHandler(keypadEdit_Tapped);
            liName.TailAdditionalText = "*";
            liName.TailAdditionalTextColor = Color.Yellow;

            liSN = new ucListItem();
            liSN.Size = new Size(480, 75);
            liSN.Location = new Point(0, 75);
            liSN.Parent = _firstTabPage;
            liSN.HeadText = string.Format("{0}", StringsManager.GetString("SN"));
            liSN.Tapped += new EventHandler(keypadEdit_Tapped);
            liSN.TailAdditionalText = "*";
            liSN.TailAdditionalTextColor = Color.Yellow;

            liModel = new ucListItem();
            liModel.Size = new Size(480, 75);
            liModel.Location = new Point(0, 150);
            liModel.Parent = _firstTabPage;
            liModel.HeadText = StringsManager.GetString("Model");
            liModel.Tapped += new EventHandler(keypadEdit_Tapped);

            liInPut = new ucListItem();
            liInPut.Size = new Size(480, 75);
            liInPut.Location = new Point(0, 225);
            liInPut.Parent = _firstTabPage;
            liInPut.HeadText = StringsManager.GetString("Task_Input");
            liInPut.Tapped += new EventHandler(lbInPut_Tapped);

            liSensor = new ucListItem();
            liSensor.Size = new Size(480, 75);
            liSensor.Location = new Point(0, 300);
            liSensor.Parent = _firstTabPage;
            liSensor.HeadText = StringsManager.GetString("Sensor_Type");
            liSensor.Tapped += new EventHandler(liSensor_Tapped);

            liWires = new ucListComboItem();
            liWires.Size = new Size(480, 75);
            liWires.Location = new Point(0, 375);
            liWires.Parent = _firstTabPage;
            liWires.HeadText = StringsManager.GetString("Sensor_Wires");
            liWires.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(liWires_OnOptionsSelectedChanged);
            // The option order gives indexes 0 to 2 for 2, 3 and 4 wires. RefreshTaskInfo and
            // liWires_OnOptionsSelectedChanged convert between index and Wires value with an
            // offset of 2. For example, picking "3" gives index 1, which becomes the Wires value
            // 3.
            liWires.LocalizeableOptionsTextKeywords = new string[]{ "2", "3", "4" };
            liWires.OptionsTexts = new string[]{ "2", "3", "4" };
            liWires.Alignment = Alignment.Right;
            liWires.HeadTextAlignment = Alignment.Left;

            liCjcType = new ucListComboItem();
            liCjcType.Size = new Size(480, 75);
            liCjcType.Location = new Point(0, 375);
            liCjcType.Parent = _firstTabPage;
            liCjcType.HeadText = StringsManager.GetString("Sensor_CJCType");
            liCjcType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lbCjcType_OnOptionsSelectedChanged);
            // The option order must follow the numeric order of CJCType, because
            // lbCjcType_OnOptionsSelectedChanged casts the selected index straight to CJCType and
            // RefreshTaskInfo does the reverse.
            liCjcType.LocalizeableOptionsTextKeywords = new string[]{"Sensor_TCAuto", "Sensor_TCFixed", "Sensor_TCExt", "Sensor_TCAdapter"};
            liCjcType.OptionsTexts = new string[]{ "", "", "", "" };
            liCjcType.Alignment = Alignment.Right;
            liCjcType.HeadTextAlignment = Alignment.Left;

            liCjcSensor = new ucListItem();
            liCjcSensor.Size = new Size(480, 75);
            liCjcSensor.Location = new Point(0, 450);
            liCjcSensor.Parent = _firstTabPage;
            liCjcSensor.HeadText = StringsManager.GetString("Sensor_Type");
            liCjcSensor.Tapped += new EventHandler(liCjcSensor_Tapped);

            liCjcValue = new ucListItem();
            liCjcValue.Size = new Size(480, 75);
            liCjcValue.Location = new Point(0, 450);
            liCjcValue.Parent = _firstTabPage;
            liCjcValue.HeadText = StringsManager.GetString("Sensor_CJC_Fixed_Value");
            liCjcValue.Tapped += new EventHandler(lbCjcValue_Tapped);

            #endregion
            #region 2nd page
            // The second page starts with accuracy at 0, manufacturer at 75, owner at 150,
            // location at 225 and note at 300. RepanelByTC later moves these rows according to how
            // many rows wires and accuracy take at the top of this page.
            liAccuracy = new ucListItem();
            liAccuracy.Size = new Size(480, 75);
            liAccuracy.Location = new Point(0, 0);
            liAccuracy.Parent = _secondTabPage;
            liAccuracy.HeadText = StringsManager.GetString("Accuracy");
            liAccuracy.Tapped += new EventHandler(liAccuracy_Tapped);


            liOwner = new ucListItem();
            liOwner.Size = new Size(480, 75);
            liOwner.Location = new Point(0, 150);
            liOwner.Parent = _secondTabPage;
            liOwner.HeadText = StringsManager.GetString("Owner");
            liOwner.Tapped += new EventHandler(keypadEdit_Tapped);

            lbManufacturer = new ucListItem();
            lbManufacturer.Location = new Point(0, 75);
            lbManufacturer.Size = new Size(480, 75);
            lbManufacturer.HeadText = StringsManager.GetString("TASK_Manufacturer");
            lbManufacturer.Tapped += new EventHandler(keypadEdit_Tapped);
            lbManufacturer.Parent = _secondTabPage;

            liLocation = new ucListItem();
            liLocation.Size = new Size(480, 75);
            liLocation.Location = new Point(0, 225);
            liLocation.Parent = _secondTabPage;
            liLocation.HeadText = StringsManager.GetString("Location");
            liLocation.Tapped += new EventHandler(keypadEdit_Tapped);

            liNote = new ucListItem();
            liNote.Size = new Size(480, 75);
            liNote.Location = new Point(0, 300);
            liNote.Parent = _secondTabPage;
            liNote.HeadText = StringsManager.GetString("Note");
            liNote.Tapped += new EventHandler(keypadEdit_Tapped);
            #endregion
            _tabControl.SelectedIndex = 0;

            // View mode locks every item, hides Save, shows Menu and Execute, and hides the combo
            // arrows.
            if (this.CreationMode == CreationMode.VIEW)
            {
                liName.Enabled = liSN.Enabled = liOwner.Enabled = lbManufacturer.Enabled = liLocation.Enabled = liModel.Enabled = liNote.Enabled
                 = liInPut.Enabled = liSensor.Enabled = liWires.Enabled = liCjcType.Enabled = liCjcSensor.Enabled = liCjcValue.Enabled = liAccuracy.Enabled = false;
                btnSave.Visible = false;
                btnMenu.Visible = btnExecute.Visible = true;
                liName.ItemStyle = liSN.ItemStyle = liOwner.ItemStyle = lbManufacturer.ItemStyle = liLocation.ItemStyle = liModel.ItemStyle = liNote.ItemStyle
                = liInPut.ItemStyle = liAccuracy.ItemStyle = liSensor.ItemStyle = liCjcSensor.ItemStyle = liCjcValue.ItemStyle = ListItemStyle.EDITABLE;
                liWires.TailImageVisible = liCjcType.TailImageVisible = false;
            }
            else if (this.CreationMode == CreationMode.EDIT)
            {
                // Once the instrument has results, the items that define the measurement (input,
                // sensor, wires, CJC and accuracy) are locked, while the descriptive items further
                // down stay tappable.
                if (RefTask.Instrument.ResultCount > 0)
                {
                    liInPut.Enabled = liSensor.Enabled = liWires.Enabled = liCjcType.Enabled = liCjcSensor.Enabled = liCjcValue.Enabled = liAccuracy.Enabled = false;

                    liInPut.ItemStyle = liSensor.ItemStyle = liCjcValue.ItemStyle = liAccuracy.ItemStyle = ListItemStyle.EDITABLE;

                    liWires.TailImageVisible = liCjcType.TailImageVisible = false;
                }
                else
                {
                    liInPut.ItemStyle = liSensor.ItemStyle = liCjcValue.ItemStyle = liAccuracy.ItemStyle = ListItemStyle.TAPABLE;
                    liWires.TailImageVisible = liCjcType.TailImageVisible = true;
                }

                liName.ItemStyle = liSN.ItemStyle = liOwner.ItemStyle = lbManufacturer.ItemStyle = liLocation.ItemStyle = liModel.ItemStyle = liNote.ItemStyle
                 = liCjcSensor.ItemStyle = ListItemStyle.TAPABLE;

                // Edit mode shows only Save, stretched across the full width in the last 60 pixels
                // of the 800-pixel client area.
                btnMenu.Visible = btnExecute.Visible = false;
                btnSave.Size = new Size(480, 60);
                btnSave.Location = new Point(0, 740);
                btnSave.Visible = true;
            }
            else
            {
                // New mode shows Execute and Save but hides Menu.
                btnMenu.Visible = false;
                btnExecute.Visible = btnSave.Visible = true;
            }
        }

        /// <summary>
        /// With an existing indicator instrument, this copies its fields. Otherwise it takes the
        /// profile defaults, derives a new name from the profile name, and sets the range digits
        /// through GetRangeDecimals. Both paths then fill the combos and tail texts from the fields
        /// and call RepanelByTC.
        /// </summary>
        protected override void RefreshTaskInfo()
        {
            if (RefTask != null && RefTask.Instrument is TemperatureIndicatorWithSensor)
            {
                var ins = RefTask.Instrument as TemperatureIndicatorWithSensor;
                _InputRange = new TNoLimitRange(ins.InputRange);
                _OutputRange = new TNoLimitRange(ins.OutputRange);
                _tSensor = ins.TSensor;
                liName.TailText = ins.Name;
                liSN.TailText = ins.SN;
                liOwner.TailText = ins.Owner;
                lbManufacturer.TailText = ins.Manufacturer;
                liLocation.TailText = ins.Location;
                liModel.TailText = ins.Model;
                liNote.TailText = ins.Note;

                isTC = ins.IsTC;
                // Expects the first error segment to hold a SpanErrorTolerance, as NewAndEdit
                // builds it; any other tolerance type makes the cast null and the Accuracy read
                // throws, which the constructor's catch logs.
                _accuracy = (double)((ins.TError.Errors[0].Tolerace) as SpanErrorTolerance).Accuracy;

                _InputRange = ins.InputRange;
                _CjcSensor = ins.CJCSensor;
                _wire = ins.Wire;
                _CjcType = ins.CJCType;
                _CjcFixed = ins.CjcFixedValue;
                _CjcSensor = ins.CJCSensor;
            }
            else
            {
                _accuracy = TIProfile.Accuracy;
                _InputRange = GetInputRange(TIProfile, TemperatureUnit.C);
                _tSensor = TIProfile.TSensor;
                _wire = TIProfile.Wire;
                _CjcType = TIProfile.CJCType;
                _CjcSensor = TIProfile.CJCSensor;
                _CjcFixed = TIProfile.CjcFixedValue;
                isTC = TIProfile.IsTC;

                liName.TailText = GenerateNameIncreasedByNumber(TIProfile.Name);
                TRange.SetDigits(_InputRange, GetRangeDecimals(_InputRange, _accuracy));
            }

            // A wire value of 4 gives index 4 - 2 = 2, the "4" option.
            liWires.SelectedIndex = (int)_wire - 2;
            liInPut.TailText = _InputRange.RangeText;
            liAccuracy.TailText = string.Format("{0}%", VALBERA.Core.TextFormat.Format(_accuracy, 3, true));

            // The numeric CJCType value is used directly as the combo index.
            liCjcType.SelectedIndex = (int)_CjcType;

            liCjcValue.TailText = _CjcFixed.ToString();
            // With no CJC sensor, the item keeps whatever text it already had.
            if (_CjcSensor != null)
            {
                liCjcSensor.TailText = _CjcSensor.Name;
                liCjcSensor.TailAdditionalText = _CjcSensor.Sn;
            }

            // RepanelByTC can replace _CjcSensor and _wire in its default CJC branch, so it runs
            // after those fields are shown and may overwrite what they show.
            RepanelByTC();
            liSensor.TailText = _tSensor.Name;
            liSensor.TailAdditionalText = _tSensor.Sn;
        }

        /// <summary>
        /// First hides the three optional items, then shows and moves items according to isTC and
        /// _CjcType. notIsTC counts the rows taken at the top of the second page (wires and/or
        /// accuracy), and each descriptive item there moves down 75 pixels per counted row.
        /// Example: FROMEXT gives 2, so manufacturer lands at 150, owner at 225, location at 300
        /// and note at 375. Automatic compensation gives 0, so manufacturer starts at 0.
        /// </summary>
        private void RepanelByTC()
        {
            int notIsTC = 0;

            liCjcValue.Visible = false;
            liCjcSensor.Visible = false;
            liWires.Visible = false;

            // In NEW mode, and in EDIT without results, the wires combo is unlocked again here.
            // Otherwise a lock set by the default branch or by InitTabControl stays.
            if (CreationMode == CreationMode.NEW || (CreationMode == CreationMode.EDIT && RefTask.Instrument.ResultCount == 0))
            {
                liWires.Enabled = true;
                liWires.TailImageVisible = true;
                liCjcSensor.ItemStyle = ListItemStyle.TAPABLE;
            }
            // The wires item is put back on the first page on every pass, because earlier passes
            // through the thermocouple branches may have moved it to the second page. The
            // resistance branch depends on this reset and only sets its location.
            liWires.Parent = _firstTabPage;

            if (isTC)
            {
                switch (_CjcType)
                {
                    // External CJC: the CJC sensor row sits at 450 on page one, while wires (row
                    // 0) and accuracy (row 75) head page two.
                    case CJCType.FROMEXT:
                        liCjcSensor.Visible = true;
                        liAccuracy.Parent = _secondTabPage;
                        liAccuracy.Location = new Point(0, 75);
                        liWires.Visible = true;
                        liWires.Parent = _secondTabPage;
                        liWires.Location = new Point(0, 0);
                        notIsTC += 2;
                        break;
                    case CJCType.ConstantTemperature:
                        //产品类型为热电偶，CJC类型为固定值冷补，电阻和接线不显示，如有偏差，参考校准表的CJC 1一栏
                        liCjcValue.Visible = true;
                        // Accuracy alone heads page two, so notIsTC is 1.
                        liAccuracy.Parent = _secondTabPage;
                        liAccuracy.Location = new Point(0, 0);
                        notIsTC += 1;
                        break;
                    case CJCType.AUTOFROMSENSOR:
                        //产品类型选择为热电偶，CIC类型选择为自动冷补，界面变化为精度左移，选择冷端补偿类型后的效果见图
                        liAccuracy.Parent = _firstTabPage;
                        liAccuracy.Location = new Point(0, 450);
                        break;
                    // Besides changing the layout, every pass here replaces _CjcSensor with
                    // Pt100_385 and _wire with two-wire, whatever was chosen before, and locks the
                    // wires combo at index 0.
                    default:
                        //CIC类型选择为外部补偿，界面布局变化为：接线、冷端补偿目标值的Sensor Type
                        //Sensor Type根据校准表填写，如与校准表数值不一致可以进行选择更换
                        //Sensor No根据校准表的冷补铂电阻的Sn填写，如有偏差可以更改
                        liCjcSensor.Visible = true;
                        liWires.Visible = true;
                        liWires.Parent = _secondTabPage;
                        liWires.Location = new Point(0, 0);
                        liCjcSensor.TailAdditionalText = RTD.Pt100_385.Sn;
                        liCjcSensor.TailText = RTD.Pt100_385.Name;
                        liCjcSensor.ItemStyle = ListItemStyle.EDITABLE;
                        _CjcSensor = RTD.Pt100_385;

                        liWires.SelectedIndex = 0;
                        liWires.Enabled = false;
                        liWires.TailImageVisible = false;
                        _wire = Wires.TwoWire;

                        liAccuracy.Parent = _secondTabPage;
                        liAccuracy.Location = new Point(0, 75);
                        notIsTC += 2;
                        break;
                }
            }
            else
            {
                //产品类型如为电阻，CJC类型不显示，接线 目标值的Sensor Type
                //Sensor Type根据校准表填写，如与校准表数值不一致可以进行选择更换
                //Sensor No根据校准表的目标值的Sn填写，如有偏差可以更改
                liWires.Visible = true;
                // Without a thermocouple, wires takes the hidden CJC type slot at 375 and accuracy
                // takes 450 on page one, so page two needs no shift.
                liWires.Location = new Point(0, 375);

                liAccuracy.Parent = _firstTabPage;
                liAccuracy.Location = new Point(0, 450);
            }

            // Line positions on page two: owner 75 + 75n, manufacturer 75n, location 150 + 75n,
            // note 225 + 75n, where n is notIsTC.
            liCjcType.Visible = isTC;
            liOwner.Location = new Point(0, 75 + 75 * notIsTC);
            lbManufacturer.Location = new Point(0, 75 * notIsTC);
            liLocation.Location = new Point(0, 150 + 75 * notIsTC);
            liNote.Location = new Point(0, 225 + 75 * notIsTC);
        }

        /// <summary>
        /// Opens the sensor manager on the main-sensor group and adopts the selection only on OK.
        /// isTC is recomputed from the sensor's runtime type on every exit, even after Cancel, and
        /// the panel is laid out again, so switching between resistance and thermocouple sensors
        /// changes the visible rows.
        /// </summary>
        private void liSensor_Tapped(object sender, EventArgs e)
        {
            using (SensorMgrForm sensorMgrForm = new SensorMgrForm(_tSensor, SensorsGroup.TempTransmitterMainSensor, false, true))
            {
                if (sensorMgrForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _tSensor = sensorMgrForm.Selected;
                    liSensor.TailText = _tSensor.Name;
                    liSensor.TailAdditionalText = _tSensor.Sn;
                }
            }

            isTC = _tSensor is TC || _tSensor is StandardTC || _tSensor is CustomTC ? true : false;
            RepanelByTC();
        }

        private void liCjcSensor_Tapped(object sender, EventArgs e)
        {
            // The same sensor manager is used here, but limited to the CJC sensor group.
            using (SensorMgrForm sensorMgrForm = new SensorMgrForm(_CjcSensor, SensorsGroup.TempTransmitCJCSensor, false, false))
            {
                if (sensorMgrForm.ShowDialog() == DialogResult.OK)
                {
                    _CjcSensor = sensorMgrForm.Selected;
                    liCjcSensor.TailText = _CjcSensor.Name;
                    liCjcSensor.TailAdditionalText = _CjcSensor.Sn;
                }
            }

            RepanelByTC();
        }

        private void liAccuracy_Tapped(object sender, EventArgs e)
        {
            // The choices come from the pressure dial gauge accuracy list. On Cancel the old value
            // is kept, but the tail text is rewritten with three-digit formatting either way.
            using (AccuracyEditForm accuracyEditForm = new AccuracyEditForm(StringsManager.GetString("Accuracy"), "%",
                VALBERA.Documenting.Instruments.PressureDialGauge.AccuracyArray))
            {
                if (accuracyEditForm.ShowDialog() == DialogResult.OK)
                {
                    _accuracy = accuracyEditForm.Accuracy;
                }
                liAccuracy.TailText = string.Format("{0}%", VALBERA.Core.TextFormat.Format(_accuracy, 3, true));
            }
        }

        /// <summary>
        /// Takes the error band span × accuracy / 100, formats it with up to four decimals, and
        /// subtracts the length of its rounded whole-number text. The result counts the decimal
        /// point, then gets range.Integerbits added and is capped at 7. Example: span 100 at 0.25%
        /// gives 0.25, so "0.25" (length 4) minus "0" (length 1) is 3. A band of 2 gives 1 - 1 = 0,
        /// which is raised to 1.
        /// </summary>
        private int GetRangeDecimals(TRange range, double accuracy)
        {
            int decimals = 1;

            decimals = (range.Span * accuracy * 0.01).ToString("#####0.####").Length - Math.Round(range.Span * accuracy * 0.01, 0).ToString().Length;
            return Math.Min(Math.Max(decimals, 1) + range.Integerbits, 7);
        }

        /// <summary>
        /// A null result from EditRange leaves the range unchanged. Otherwise the edited bounds,
        /// unit and digits are wrapped in a new TNoLimitRange.
        /// </summary>
        private void lbInPut_Tapped(object sender, EventArgs e)
        {
            TRange tRange = EditRange(liInPut.HeadText, _InputRange);

            if (tRange != null)
            {
                _InputRange = new TNoLimitRange("", tRange.Digits, tRange.LRV, tRange.URV, tRange.Unit, null, tRange.Digits);
                liInPut.TailText = _InputRange.RangeText;
            }
        }

        private void lbCjcType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // The combo index is cast straight to CJCType, relying on the option order set in
            // InitTabControl.
            _CjcType = (CJCType)liCjcType.SelectedIndex;
            RepanelByTC();
        }

        /// <summary>
        /// _CjcFixed is always kept in °C, but it is edited in the input range's unit, with limits
        /// of -80 to 300 °C converted to that unit. Example: for °F, a stored 20 shows as 68 and
        /// the limits become -112 to 572. On OK, the value is rounded to the range's decimals,
        /// converted back to °C and stored as a float.
        /// </summary>
        private void lbCjcValue_Tapped(object sender, EventArgs e)
        {
            using (VALBERA.UI.Components.NumericBox numberBox = new VALBERA.UI.Components.NumericBox())
            {
                numberBox.Value = (double)SelreFen.Application.Core.Unit.Convert(_CjcFixed, TemperatureUnit.C, _InputRange.Unit);
                numberBox.Decimals = _InputRange.Decimals;
                numberBox.LowLimit = (double)SelreFen.Application.Core.Unit.Convert(-80, TemperatureUnit.C, _InputRange.Unit);
                numberBox.HighLimit = (double)SelreFen.Application.Core.Unit.Convert(300, TemperatureUnit.C, _InputRange.Unit);
                numberBox.Title = StringsManager.GetString("Setpoint");
                numberBox.RangeText = string.Format("({0}~{1}){2}", TextConverter.Format(numberBox.LowLimit, _InputRange.Decimals), TextConverter.Format(numberBox.HighLimit, _InputRange.Decimals), _InputRange.Unit);

                if (numberBox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _CjcFixed = System.Convert.ToSingle(SelreFen.Application.Core.Unit.Convert(Math.Round(numberBox.Value, _InputRange.Decimals), _InputRange.Unit, TemperatureUnit.C));
                    liCjcValue.TailText = string.Format("{0}{1}", TextConverter.Format(numberBox.Value, _InputRange.Decimals), _InputRange.Unit);
                }
            }
        }

        private void liWires_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 to 2 becomes Wires value 2 to 4.
            _wire = (Wires)(liWires.SelectedIndex + 2);
        }

        /// <summary>
        /// Returns false after a popup when name or SN is empty, false when building or storing
        /// throws, and true otherwise. The instrument gets one error segment covering the whole
        /// input range, with a span tolerance at _accuracy percent. A missing CJC sensor is stored
        /// as empty name and SN strings, and the fixed CJC value is rounded to the range's
        /// decimals.
        /// </summary>
        protected override bool NewAndEdit()
        {
            try
            {
                if (string.IsNullOrEmpty(liName.TailText) || string.IsNullOrEmpty(liSN.TailText))
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_NameSNCannotBeEmpty"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // Digits are recomputed here because the accuracy or the input range may have
                // changed since the form loaded.
                TRange.SetDigits(_InputRange, GetRangeDecimals(_InputRange, _accuracy));
                VALBERA.Documenting.Search.TaskFuzzySearchKey key = new VALBERA.Documenting.Search.TaskFuzzySearchKey(
                    liName.TailText, liSN.TailText, liOwner.TailText, liLocation.TailText, liNote.TailText, lbManufacturer.TailText);

                TemperatureIndicatorWithSensor task = new TemperatureIndicatorWithSensor
                    (liName.TailText, liSN.TailText, liNote.TailText, lbManufacturer.TailText, liOwner.TailText,
                     liLocation.TailText, liModel.TailText, (CreationFlag)0,
                     _InputRange, new TError(
                    ErrorCalType.Basic, new SegmentError(ErrorType.Other,
                    new SegmentInfo(_InputRange.LRV, _InputRange.URV, _InputRange.Unit), new SpanErrorTolerance(new SelreFen.Application.Core.TValue(_accuracy, 3)))),
                     null, _groupID, 0, key, isTC, _tSensor.Name, _tSensor.Sn, false,
                     _CjcType, _CjcSensor != null ? _CjcSensor.Name : "", _CjcSensor != null ? _CjcSensor.Sn : "", (float)Math.Round(_CjcFixed, _InputRange.Decimals),
                      _wire);

                if (CreationMode == CreationMode.EDIT)
                {
                    // In edit mode, the fields of the newly built instrument are copied into the
                    // existing one, which is then written back through the instrument table.
                    if (RefTask.Instrument != null) RefTask.Instrument.Edit(task);
                    VALBERA.Documenting.DataAccess.InstrumentTableManager.Update(RefTask.Instrument);
                }
                else
                {

                    VALBERA.Documenting.DataAccess.InstrumentTableManager.Add(task);
                    // The form's task is replaced by one that wraps the newly stored instrument.
                    RefTask = new TTask(task);

                    // These values become the defaults that RefreshTaskInfo reads for the next new
                    // form. Because TIProfile is static, they also apply to any other open
                    // instance.
                    TIProfile.Name = liName.TailText;
                    TIProfile.InputLRV = _InputRange.LRV;
                    TIProfile.InputURV = _InputRange.URV;
                    TIProfile.InputDigits = _InputRange.Digits;
                    TIProfile.InputUnitId = _InputRange.Unit.Id;
                    TIProfile.IsTC = isTC;
                    TIProfile.Wire = _wire;
                    TIProfile.TSensorName = _tSensor.Name;
                    TIProfile.TSensorSN = _tSensor.Sn;
                    TIProfile.CJCType = _CjcType;
                    TIProfile.CjcFixedValue = _CjcFixed;
                    TIProfile.Accuracy = _accuracy;

                    // No CJC sensor is saved as empty name and SN strings, the same as in the
                    // instrument itself.
                    if (_CjcSensor != null)
                    {
                        TIProfile.CJCSensorName = _CjcSensor.Name;
                        TIProfile.CJCSensorSN = _CjcSensor.Sn;
                    }
                    else
                    {
                        TIProfile.CJCSensorName = "";
                        TIProfile.CJCSensorSN = "";
                    }

                    TIProfile.Save();
                }
            }
            catch (System.Exception ex)
            {
                // Any failure while building or storing is logged, and the method returns false.
                SelreFen.IO.Log.LogHelper.WriteDebug(typeof(VALBERA.Documenting.Instruments.Temperature.TemperatureIndicatorWithSensor), ex.StackTrace);
                return false;
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The client area is 480 × 800, scaled by DPI and scrollable; the tab control and buttons
        /// are positioned inside it.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TemperatureIndicatorWithSensorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Name = "TemperatureIndicatorWithSensorForm";
            this.Text = "TemperatureIndicatorWithSensorForm";
            this.ResumeLayout(false);
        }

        ucFlipTabControl _tabControl = null;
        ucFlipTabPage _firstTabPage = null;
        ucFlipTabPage _secondTabPage = null;

        #region "界面变量"
        private ucListItem liName = null;
        private ucListItem liSN = null;
        private ucListItem liOwner = null;
        private ucListItem lbManufacturer = null;
        private ucListItem liLocation = null;
        private ucListItem liModel = null;
        private ucListItem liNote = null;
        private ucListItem liInPut = null;
        private ucListItem liAccuracy = null;
        private ucListItem liSensor = null;

        private ucListComboItem liWires = null;
        private ucListComboItem liCjcType = null;
        private ucListItem liCjcSensor = null;
        private ucListItem liCjcValue = null;
        #endregion

        #region "逻辑变量"
        /// <summary>
        /// Chooses between the thermocouple and resistance layouts in RepanelByTC; liSensor_Tapped
        /// sets it from the sensor's runtime type.
        /// </summary>
        bool isTC = false;
        Wires _wire = Wires.TwoWire;
        CJCType _CjcType = CJCType.ConstantTemperature;
        /// <summary>
        /// Always in °C, whatever the input range unit; lbCjcValue_Tapped converts it for display
        /// and editing.
        /// </summary>
        float _CjcFixed = 0.0f;
        /// <summary>
        /// A percentage of span, so 0.25 means 0.25 %; GetRangeDecimals and the span tolerance both
        /// use it that way.
        /// </summary>
        double _accuracy;
        TRange _InputRange;
        TRange _OutputRange;
        TemperatureSensor _tSensor;
        TemperatureSensor _CjcSensor;
        private System.ComponentModel.IContainer components = null;
        #endregion
    }
}
