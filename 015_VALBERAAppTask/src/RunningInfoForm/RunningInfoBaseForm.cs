/*
 * Collects a test's run settings in a fixed-size touch dialog and hands control to a test screen
 * when they are complete. The constructor builds the title bar and the two bottom buttons, then
 * calls the InitializeTabControl hook so subclasses can add rows; the row handlers here write the
 * user's choices into the protected fields. Next calls StartTest, which stores pressure setpoints
 * in the profile and then runs LoadRefChannels, SaveRunInfoSettings, UpdateTaskInfo and GetRunInfo
 * in that order, stopping at the first false; on success the result of ShowTestForm becomes this
 * dialog's result. The pressure helpers work out the span the setpoints and contact points cover,
 * list the online external modules whose range contains it, and let the user pick one when several
 * fit.
 */
using VALBERA.Core;
using VALBERA.Core.Settings;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.Pressure;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.IO.Log;

namespace VALBERA.App.Task.RunningInfoForm
{
    public class RunningInfoBaseForm : ucForm
    {
        #region Fields

        protected ucToolButton btnPreStep;
        protected ucToolButton btnNextStep;
        private ucTitleBar titleBar;
        private IContainer components = null;

        protected ucFlipTabControl _tabControl = null;
        protected ucFlipTabPage _tabPage = null;
        protected ucFlipTabPage _secondTabPage = null;

        protected ucListItem _liSetpoints = null;
        protected ucListComboItem _lcRepeats = null;
        protected ucListComboItem _lcStroke = null;
        protected ucListItem _lbDwellTime = null;

        protected Documenting.TTask _task = null;
        /// <summary>
        /// Run count taken from the repeats combo, whose first option maps to 1.
        /// </summary>
        protected ushort _repeat = 1;
        protected Stroke _stroke = Stroke.Down;
        /// <summary>
        /// Shown count of setpoints; it starts at 5 while _setPoints starts empty, and both are
        /// rewritten together only when the setpoints editor returns OK.
        /// </summary>
        protected int _setPointsCount = 5;
        protected List<TPoint> _setPoints = new List<TPoint>();
        protected ushort _readingCount = 1;
        protected ushort _dwellTimeSeconds = 1;
        protected ushort _readingIntervalSeconds = 1;
        /// <summary>
        /// Reference channel chosen by GetPressureSuitableRefChannel; later steps such as
        /// SetPressureSuitableRef read it as a PressureChannel.
        /// </summary>
        protected IChannel _input = null;
        protected IChannel _output = null;
        protected bool _complexRange = false;
        protected ExtRefIntCtrlType _extRefIntCtrlType = ExtRefIntCtrlType.Disabled;
        protected bool _electricMeasureLoopPower = false;
        protected bool _electricSourceLoopPower = false;

        protected TRunningInfo _runInfo = null;

        protected string inputSensorStr = string.Empty;
        protected string outputSensorStr = string.Empty;

        protected Instrument UUT
        {
            // Shorthand for the task's instrument; it needs _task, which is set in the
            // constructor.
            get { return _task.Instrument; }
        }

        /// <summary>
        /// How much the screen is scaled against the 96 DPI the forms are laid out for; the run
        /// forms place their rows by it.
        /// </summary>
        protected new float Scale
        {
            get { return AutoScaleFactor.Height; }
        }

        // The external pressure modules, as the module search below names them.
        private static PressureModule ExtPA { get { return ExternalModules.Entity.ExtPA; } }
        private static PressureModule ExtPB { get { return ExternalModules.Entity.ExtPB; } }
        private static DifferentialPressureModule ExtDiff { get { return ExternalModules.Entity.ExtDiff; } }
        #endregion
        #region Methods

        #region init
        public RunningInfoBaseForm(TTask task)
        {
            InitializeComponent();

            _task = task;

            // Layout stays suspended while the buttons and the subclass rows are added, so the
            // form is laid out once at ResumeLayout.
            SuspendLayout();

            titleBar.Style = TitleBarStyle.Cancel;
            titleBar.Title = StringsManager.GetString("ExecutionInfo");
            titleBar.LeftButton.Tapped += LeftButton_Tapped;

            // Two 240-wide buttons side by side fill the 480-wide client area, and at y 740 with
            // height 60 they reach its 800-pixel bottom edge.
            btnPreStep = new ucToolButton();
            btnPreStep.Size = new System.Drawing.Size(240, 60);
            btnPreStep.Location = new System.Drawing.Point(0, 740);
            btnPreStep.Image = ImagesManager.BottomWhiteButton.PrevStep;
            // Previous step shares the title bar's cancel handler, so both leave the dialog with
            // Cancel.
            btnPreStep.Tapped += LeftButton_Tapped;
            btnPreStep.Parent = this;

            btnNextStep = new ucToolButton();
            btnNextStep.Size = new System.Drawing.Size(240, 60);
            btnNextStep.Location = new System.Drawing.Point(240, 740);
            btnNextStep.Image = ImagesManager.BottomWhiteButton.NextStep;
            btnNextStep.Tapped += RightButton_Tapped;
            btnNextStep.Parent = this;

            // This virtual call runs the subclass override before the subclass's own constructor
            // body, so an override can rely only on base fields and field initialisers.
            InitializeTabControl();

            ResumeLayout(false);
        }
        protected virtual void InitializeTabControl() { }
        #endregion
        #region Events
        private void LeftButton_Tapped(Object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void RightButton_Tapped(Object sender, EventArgs e)
        {
            // A failed StartTest leaves the dialog open; otherwise the test form's result becomes
            // this dialog's result, and the base ShowTestForm returns None, which does not close
            // it.
            if (StartTest())
                DialogResult = ShowTestForm();
        }

        protected void liSetpoints_Tapped(Object sender, EventArgs e)
        {
            var range = _task.Instrument.InputRange;

            // A loop displayer with output scaling enabled is edited in its scaled output units
            // rather than its raw input range.
            if (_task.Instrument is LoopDisplayer)
            {
                var uut = _task.Instrument as LoopDisplayer;
                if (uut.ScaleConfig != null && uut.ScaleConfig.ScaleEnable)
                {
                    // A unit id of 2000 becomes a TextualUnit carrying the configured name; any
                    // other id is looked up in Units.
                    range = new TRange("",
                        uut.ScaleConfig.OutputDigits,
                        uut.ScaleConfig.OutputDecimals,
                        uut.ScaleConfig.OutputLrv,
                        uut.ScaleConfig.OutputUrv,
                        uut.ScaleConfig.OutputUnitID == 2000 ? new TextualUnit(uut.ScaleConfig.OutputUnitName) : Units.GetUnitById(uut.ScaleConfig.OutputUnitID),
                        "");
                }
            }
            var lrv = range.LRV;
            var urv = range.URV;
            var unit = range.Unit.Name;
            var decimals = range.Decimals;


            // The editor opens with the current setpoints as plain doubles and is limited to the
            // chosen range's LRV and URV.
            var form = new SetpointsEditForm(lrv, urv, unit, decimals, _setPoints.ConvertAll<double>(x => x.SetValue.ToDouble()), false);
            form.Title = _liSetpoints.HeadText;

            if (form.ShowDialog() == DialogResult.OK)
            {
                _setPointsCount = form.PointsCount;
                // Returned values are rebuilt as TPoints with the range's decimals, and the count
                // and summary text are refreshed together so the row matches the list.
                _setPoints = form.PointList.ConvertAll<TPoint>(x => new TPoint(x, range.Decimals));
                _liSetpoints.TailAdditionalText = _setPointsCount.ToString();
                _liSetpoints.TailText = ConvertToText(_setPoints);
            }

            form.Dispose();
        }

        protected void lcRepeats_OnOptionsSelectedChanged(Object sender, EventArgs e)
        {
            _repeat = (ushort)(_lcRepeats.SelectedIndex + 1);
        }

        protected void lcStroke_OnOptionsSelectedChanged(Object sender, EventArgs e)
        {
            // The combo's option order must match the Stroke enum's order, because the index is
            // cast straight to it.
            _stroke = (Stroke)_lcStroke.SelectedIndex;
        }

        protected void lbDwellTime_Tapped(Object sender, EventArgs e)
        {
            using (var numBox = new NumericBox())
            {
                numBox.Title = _lbDwellTime.TailText;
                numBox.Style = TextStyle.RealNumber;
                // Dwell time is limited to 1 to 600 seconds, and the same limits are shown in the
                // range text.
                numBox.LowLimit = 1;
                numBox.HighLimit = 600;
                numBox.Value = _dwellTimeSeconds;
                numBox.Title = _lbDwellTime.HeadText;
                numBox.RangeText = string.Format("({0} ~ {1})", numBox.LowLimit, numBox.HighLimit);
                if (numBox.ShowDialog() == DialogResult.OK)
                {
                    _dwellTimeSeconds = (ushort)numBox.Value;
                    _lbDwellTime.TailText = string.Format("{0}s", _dwellTimeSeconds);
                }
            }
        }

        /// <summary>
        /// Spreads count points evenly from LRV to URV inclusive; for example LRV 0, URV 10 and
        /// count 5 give an increment of 2.5 and points 0, 2.5, 5, 7.5 and 10.
        /// </summary>
        protected List<TPoint> GetTestPoints(TRange range, int count)
        {
            List<TPoint> cmpPoints = new List<TPoint>(count);
            // A count of 0 or 1 still yields one point, the LRV, with one more decimal than the
            // range.
            if (count <= 1)
                cmpPoints.Add(new TPoint(range.LRV, range.Decimals + 1));
            else
            {
                var increment = (range.URV - range.LRV) / (count - 1);
                for (int i = 0; i < count; i++)
                {
                    var p = range.LRV + i * increment;
                    cmpPoints.Add(new TPoint(p, range.Decimals));
                }
            }
            return cmpPoints;
        }

        /// <summary>
        /// Looks up setpoints saved for an instrument with the same category, unit id, pressure
        /// type and exact LRV and URV, and returns them with one more decimal than the input range.
        /// </summary>
        protected bool GetConfigTestPoints(PressureInstrument uut, out List<TPoint> points)
        {
            points = new List<TPoint>();
            SetpointsConfig setPointConfig = null;
            if (SetpointsConfig.LoadProfile(out setPointConfig))
            {
                int idx = setPointConfig.SetpointsList.FindIndex(
                        x => x.Category == uut.InstrumentCategory
                             && x.UnitID == uut.InputRange.Unit.Id
                             && x.PType == uut.PType
                             && x.RangeLrv == uut.InputRange.LRV
                             && x.RangeUrv == uut.InputRange.URV
                        );
                // A matching entry with a null or empty point list counts as not found, so false
                // means the caller has no saved points to use.
                if (idx >= 0
                    && setPointConfig.SetpointsList[idx].Points != null
                    && setPointConfig.SetpointsList[idx].Points.Count > 0)
                {
                    for (int i = 0; i < setPointConfig.SetpointsList[idx].Points.Count; i++)
                        points.Add(new TPoint(setPointConfig.SetpointsList[idx].Points[i], uut.InputRange.Decimals + 1));

                    return true;
                }
                else
                    return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Stores the current setpoints under the same key GetConfigTestPoints searches, replacing
        /// the points of an existing entry or appending a new one; nothing is saved if the profile
        /// cannot be loaded.
        /// </summary>
        protected void SaveConfigTestPoints(PressureInstrument uut, List<TPoint> points)
        {
            SetpointsConfig setPointConfig = null;
            if (!SetpointsConfig.LoadProfile(out setPointConfig))
                return;

            int idx = setPointConfig.SetpointsList.FindIndex(
                x => x.Category == uut.InstrumentCategory
                     && x.UnitID == uut.InputRange.Unit.Id
                     && x.PType == uut.PType
                     && x.RangeLrv == uut.InputRange.LRV
                     && x.RangeUrv == uut.InputRange.URV
                );
            if (idx >= 0)
            {
                setPointConfig.SetpointsList[idx].Points.Clear();
                setPointConfig.SetpointsList[idx].Points.AddRange(points.ConvertAll<double>(x => x.SetValue.ToDouble()));
            }
            else
            {
                // Once the list holds more than 100 entries the oldest, at index 0, is dropped
                // before appending, so it levels off at 101.
                if (setPointConfig.SetpointsList.Count > 100)
                    setPointConfig.SetpointsList.RemoveAt(0);
                setPointConfig.SetpointsList.Add(
                        new SetPoints(
                            uut.InstrumentCategory,
                            uut.InputRange.Unit.Id,
                            uut.PType,
                            uut.InputRange.Decimals,
                            uut.InputRange.LRV,
                            uut.InputRange.URV,
                            uut.TError.Errors[0].Tolerace.GetTolerange(),
                            points.ConvertAll<double>(x => x.SetValue.ToDouble())
                            ));
            }
            SetpointsConfig.SaveProfile(setPointConfig);
        }


        protected string ConvertToText(List<TPoint> pointList)
        {
            var pString = new StringBuilder();
            var pCount = pointList.Count;
            for (int i = 0; i < pCount; i++)
            {
                // At most six points are written; with seven or more the text becomes the first
                // six followed by "...", for example "1, 2, 3, 4, 5, 6, ...".
                if (i > 5)
                {
                    pString.Append("...");
                    break;
                }
                pString.Append(pointList[i]);
                if (i < pCount - 1)
                {
                    pString.Append(", ");
                }
            }
            return pString.ToString();
        }

        #endregion
        #region methods

        /// <summary>
        /// The four hooks below make up StartTest's sequence; each returns false in the base, so a
        /// subclass must override all of them for a test to start.
        /// </summary>
        protected virtual bool LoadRefChannels()
        {
            return false;
        }
        protected virtual bool SaveRunInfoSettings()
        {
            return false;
        }
        protected virtual bool UpdateTaskInfo()
        {
            return false;
        }
        protected virtual bool GetRunInfo()
        {
            return false;
        }

        /// <summary>
        /// 开始试验
        /// </summary>
        protected virtual bool StartTest()
        {
            try
            {
                // Setpoints are saved before any channel check, so they stay in the profile even
                // if a later step fails; differential pressure gauges and non-pressure units are
                // skipped.
                if (UUT.InputRange.Unit is PressureUnit && UUT is PressureInstrument && UUT.InstrumentCategory != InstrumentCategory.DifferentialPressureGauge)
                    SaveConfigTestPoints(UUT as PressureInstrument, _setPoints);
                //if all ch is online but no suitable, return false
                if (!LoadRefChannels())
                    return false;

                if (!SaveRunInfoSettings())
                    return false;

                if (!UpdateTaskInfo())
                    return false;

                if (!GetRunInfo())
                    return false;

                return true;
            }
            catch (Exception e)
            {
                // Any exception is logged with its stack trace and reported as false, so the
                // dialog stays open instead of failing.
                LogHelper.WriteInfo(typeof(RunningInfoBaseForm), "-- " + e.Message + e.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// get PressureCtrlRange in instrument pressure unit
        /// </summary>
        protected void GetPressureCtrlRange(List<TPoint> setPoints, List<ElectricContactPoint> contacts, PressureUnit unit,
                                            PressureType pType, out TValue lrv, out TValue urv)
        {
            var decimals = _task.Instrument.InputRange.Decimals;
            lrv = urv = (TValue)null;
            //根据设定点获取量程
            if ((setPoints != null) && (setPoints.Count > 0))
            {
                // The first setpoint seeds both bounds, and the rest widen them; for setpoints 2,
                // 0, 8 the span becomes 0 to 8.
                for (int i = 0; i < setPoints.Count; i++)
                {
                    if (i == 0)
                    {
                        urv = lrv = setPoints[0].SetValue;
                    }
                    else
                    {
                        if (setPoints[i].SetValue < lrv)
                            lrv = setPoints[i].SetValue;
                        if (setPoints[i].SetValue > urv)
                            urv = setPoints[i].SetValue;
                    }
                }
            }

            //根据接点压力设定点获取量程
            if ((contacts != null) && (contacts.Count > 0))
            {
                for (int i = 0; i < contacts.Count; i++)
                {
                    // When no setpoints were given, the first contact's ContactLower seeds both
                    // bounds, and each ContactValue then widens them.
                    if (i == 0 && (lrv == (TValue)null || urv == (TValue)null))
                    {
                        urv = lrv = new TValue(contacts[i].ContactLower, decimals);
                    }
                    if (contacts[i].ContactValue < lrv)
                        lrv = new TValue(contacts[i].ContactValue, decimals);
                    if (contacts[i].ContactValue > urv)
                        urv = new TValue(contacts[i].ContactValue, decimals);
                }

                // Only when contacts are present is the span clamped to the instrument's input
                // range, since contact values may fall outside it.
                if (lrv < UUT.InputRange.LRV)
                    lrv = UUT.InputRange.LRV;
                if (urv > UUT.InputRange.URV)
                    urv = UUT.InputRange.URV;
            }
        }

        /// <summary>
        /// Expresses a module's range in the caller's pressure type and then the caller's unit, so
        /// it can be compared with the span from GetPressureCtrlRange.
        /// </summary>
        protected void GetPModuleRange(PressureChannel module, PressureUnit unit, PressureType pType,
                                      out TValue mLrv, out TValue mUrv)
        {
            int absDigits = 0;
            mLrv = new TValue(Unit.Convert(Helper.PTypeConvert(module.PRange.LRV, (PressureUnit)module.PRange.Unit, module.PRange.PType, pType),
                                                module.PRange.Unit, unit), module.PRange.Decimals);
            mUrv = new TValue(Unit.Convert(Helper.PTypeConvert(module.PRange.URV, (PressureUnit)module.PRange.Unit, module.PRange.PType, pType),
                                                module.PRange.Unit, unit), module.PRange.Decimals);

            // Decimals are the module's digit count minus the integer digits of the larger
            // magnitude, floored at 0; for example 6 digits with 3 integer digits leaves 3
            // decimals.
            int integerBits = TextConverter.Integerbits((long)Math.Max(Math.Abs((float)mLrv), Math.Abs((float)mUrv)));
            absDigits = module.PRange.Digits - integerBits;

            // Conversion may leave the bounds reversed, so they are swapped to keep mLrv the lower
            // one.
            if (mLrv > mUrv)
            {
                var temp = mLrv.Value;
                mLrv.Value = mUrv.Value;
                mUrv.Value = temp;
            }
            if (absDigits < 0)
                absDigits = 0;
            mLrv.Decimals = absDigits;
            mUrv.Decimals = absDigits;
        }

        /// <summary>
        /// True only when the module range covers the whole requested span, ends included.
        /// </summary>
        protected bool IsRefModuleFit(TValue mLrv, TValue mUrv, TValue lrv, TValue urv)
        {
            if (mLrv <= lrv
                && mUrv >= urv)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Modules are tried in the order A, B, differential; each must be online and either match
        /// the pressure type or run on a host that supports changing it.
        /// </summary>
        protected List<IChannel> GetFitPModules(TValue lrv, TValue urv, PressureUnit unit, PressureType pType, bool control)
        {
            var result = new List<IChannel>();

            TValue mLrv;
            TValue mUrv;

            if (ExtPA.IsOnline)
            {
                if (VALBERAHost.IsSupportPTypeChange
                    || pType == ExtPA.PType)
                {
                    GetPModuleRange(ExtPA, unit, pType, out mLrv, out mUrv);
                    if (IsRefModuleFit(mLrv, mUrv, lrv, urv))
                        result.Add(ExtPA);
                }
            }
            if (ExtPB.IsOnline)
            {
                if (VALBERAHost.IsSupportPTypeChange
                    || pType == ExtPB.PType)
                {
                    GetPModuleRange(ExtPB, unit, pType, out mLrv, out mUrv);
                    if (IsRefModuleFit(mLrv, mUrv, lrv, urv))
                        result.Add(ExtPB);
                }
            }
            // The differential module counts only when both A and B are online and it is enabled
            // in its configuration.
            if (ExtPA.IsOnline
                && ExtPB.IsOnline
                && DifferentialPressureModuleConfig.Enable)
            {
                if (VALBERAHost.IsSupportPTypeChange
                    || pType == ExtDiff.PType)
                {
                    GetPModuleRange(ExtDiff, unit, pType, out mLrv, out mUrv);
                    if (IsRefModuleFit(mLrv, mUrv, lrv, urv))
                        result.Add(ExtDiff);
                }
            }
            return result;
        }

        protected bool GetPressureSuitableRefChannel(List<IChannel> inputs, PressureUnit unit, PressureType pType)
        {
            // With no fitting channel the result is false and _input is left unchanged.
            if ((inputs.Count) > 0)
            {
                if (inputs.Count == 1)
                {
                    // A single fitting channel is taken without asking the user.
                    _input = inputs[0];
                    return true;
                }
                else
                {
                    var result = false;
                    // With several candidates the user picks one; cancelling returns false and
                    // keeps the previous _input.
                    var form = new RefCHSettingForm(inputs, unit, pType);
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        _input = form.SelectedInputCH;
                        result = true;
                    }
                    form.Dispose();
                    return result;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Set suitable reference 
        /// </summary>
        protected bool SetPressureSuitableRef(PressureUnit pUnit, PressureType pType)
        {
            (_input as PressureChannel).PType = pType;
            (_input as PressureChannel).PUnit = pUnit;
            // Reached only after _input's pressure type and unit have been overwritten, which
            // needs _input to be a PressureChannel already; the result is always true.
            return true;
        }

        /// <summary>
        /// 根据模块类型，显示试验窗口
        /// </summary>
        protected virtual DialogResult ShowTestForm()
        {
            return DialogResult.None;
        }


        #endregion
        #region designer

        /// <summary>
        /// Releases the designer component container, if any, before the base form's resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.OkCancel;
            this.titleBar.TabIndex = 0;
            // 
            // RunningInfoBaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "RunningInfoBaseForm";
            this.Text = "RunningInfoBaseForm";
            this.ResumeLayout(false);
        }

        #endregion
        #endregion
    }
}
