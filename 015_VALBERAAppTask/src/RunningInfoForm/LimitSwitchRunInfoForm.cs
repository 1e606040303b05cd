/*
 * Builds the run-setup screen for a limit switch task, where only the repeat count and a travel
 * time can be edited. The constructor takes repeats and reading count from the stored test info or
 * the static settings, and takes the travel time from the instrument. LoadRefChannels loads an
 * electric source channel that matches the input unit, plus the EM switch channel as the output,
 * and links the two through IGetSourceValue. UpdateTaskInfo and GetRunInfo both build the single
 * test point from the instrument's SetPoint. ShowTestForm opens LimitSwitchTestForm, and any
 * exception becomes a Cancel result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.Base;
using VALBERA.UI.Base.SettingForms;
using VALBERA.Resources.Themes;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Temperature.Channels;
using VALBERA.Module.Temperature;
using VALBERA.Module.Fieldbus;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Module.ExternalModules;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.ElectricS;
using VALBERA.App.Task.TestForm;
namespace VALBERA.App.Task.RunningInfoForm
{
    public class LimitSwitchRunInfoForm : RunningInfoBaseForm
    {
        /// <summary>
        /// Static and shared by every instance of this form. This class never calls Load on it; the
        /// constructor's fallback branch reassigns it after GetCategoryRunningInfo runs.
        /// </summary>
        private static VALBERA.App.Task.RunningSettings.LimitSwitchRunInfoSettings _RunInfo = VALBERA.App.Task.RunningSettings.LimitSwitchRunInfoSettings.IndicatorRunInfo;
        /// <summary>
        /// Kept in seconds. The edit dialog limits it to 1–600 and stores it as a ushort value.
        /// </summary>
        private uint _testTime = 0;  //行程时间
        private TRange _slopeRange;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LimitSwitchRunInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Name = "LimitSwitchRunInfoForm";
            this.Text = "LimitSwitchRunInfoForm";
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components = null;

        //显示读数格式
        ReadoutFormatType _readoutFormat = ReadoutFormatType.Percent;

        /// <summary>
        /// 行程时间
        /// </summary>
        ucListItem _lbTestTime = null;
        public LimitSwitchRunInfoForm(TTask task) : base(task)
        {
            // Set before the branch so that the stored branch can override the reading count. The
            // reading interval stays at 2 seconds in both branches.
            _readingCount = 1;
            _readingIntervalSeconds = 2;
            if(_task.Instrument.TestInfo != null)
            {
                var p = _task.Instrument.TestInfo.ProcessSetting;
                _setPointsCount = p.TestPointList.Count;
                this._setPoints.Clear();
                this._setPoints.AddRange(p.TestPointList);
                _readingCount = p.ReadingTimes;
                // Only the points, reading count and repeats come from stored info; stroke, dwell
                // time and other fields keep their base-form values.
                _repeat = p.Repeats;
            }
            else
            {
                VALBERA.App.Task.RunningSettings.LimitSwitchRunInfoSettings.GetCategoryRunningInfo();
                _RunInfo = VALBERA.App.Task.RunningSettings.LimitSwitchRunInfoSettings.IndicatorRunInfo;
                _repeat = _RunInfo.Repeat;
                _readingCount = _RunInfo.ReadingCount;
            }
            // The instrument must be a LimitSwitch here, because the cast result is used without a
            // null check.
            _testTime = (_task.Instrument as LimitSwitch).TestTime; //行程时间
            // Repeat values 1–3 map to option indices 0–2.
            _lcRepeats.SelectedIndex = _repeat - 1;
            //设置行程时间
            _lbTestTime.TailText = _testTime.ToString();
        }
        /// <summary>
        /// 设置行程时间
        /// </summary>
        protected override void InitializeTabControl()
        {
            // Two rows on a single tab page: the repeat selector at the top, then the travel time
            // row directly below it.
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new Point(0, 120);
            _tabControl.Size = new Size(480, 620);
            _tabControl.Parent = this;
            _tabPage = new ucFlipTabPage();
            _tabControl.Controls.Add(_tabPage);
            _lcRepeats = new ucListComboItem();
            _lcRepeats.Size = new Size(480, 75);
            _lcRepeats.Alignment = VALBERA.Windows.Forms.Alignment.VCenter | VALBERA.Windows.Forms.Alignment.Left;
            _lcRepeats.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.HCenter | VALBERA.Windows.Forms.Alignment.VCenter;
            _lcRepeats.Location = new Point(0, (int)(0 * Scale));
            _lcRepeats.Parent = _tabPage;
            _lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
            _lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };
            _lcRepeats.OnOptionsSelectedChanged += this.lcRepeats_OnOptionsSelectedChanged;
            //设置行程时间
            _lbTestTime = new ucListItem();
            _lbTestTime.Size = new Size(480, 75);
            _lbTestTime.Location = new Point(0, 75);
            _lbTestTime.Parent = _tabPage;
            _lbTestTime.LocalizableHeadTextKeyword = "RunningTime";
            _lbTestTime.Tapped += new EventHandler(_lbTestTime_Tapped);
            // At this point it shows the field's initial value; the constructor sets the text
            // again once it has read the time from the instrument.
            _lbTestTime.TailText = _testTime.ToString();
        }

        /// <summary>
        /// 设置行程时间
        /// </summary>
        void _lbTestTime_Tapped(object sender, EventArgs e)
        {
            // Edits the travel time within 1–600. On OK the new value is shown with an "s" suffix
            // and written straight to the instrument object, independently of SaveRunInfoSettings.
            using (NumericBox numeric = new NumericBox())
            {
                numeric.Style = TextStyle.Decimal;
                numeric.LowLimit = 1;
                numeric.HighLimit = 600;
                numeric.Value = _testTime;
                numeric.Title = this._lbTestTime.HeadText;
                numeric.RangeText = string.Format("({0} ~ {1})",
                    numeric.LowLimit, numeric.HighLimit);
                if (numeric.ShowDialog() == DialogResult.OK)
                {
                    this._testTime = (ushort)numeric.Value;
                    _lbTestTime.TailText = string.Format("{0}s",_testTime);
                    (_task.Instrument as LimitSwitch).TestTime = _testTime;
                }
            }
        }

        /// <summary>
        /// A null result, when the instrument is not a LimitSwitch, returns false without a
        /// message. Unlike the flowmeter form, units other than mA, V and mV are rejected with a
        /// warning instead of falling back to frequency.
        /// </summary>
        protected override bool LoadRefChannels()
        {
            LimitSwitch limitSwitch = _task.Instrument as LimitSwitch;
            if (limitSwitch == null)
            {
                return false;
            }
            ElectricSChannel ESch = ElectricityS.Entity.CurrentChannel;
            ChannelConfig config = null;
            if (UUT.InputRange.Unit == ElectricUnit.mA)
                ESch = ElectricityS.ChannelDic[FunctionType.ES_mAInput];
            else if (UUT.InputRange.Unit == ElectricUnit.V)
            {
                ESch = ElectricityS.ChannelDic[ElectricityS.Entity.isES2 ? FunctionType.ES2_VOutput_Api : FunctionType.ES_VInput];
                config = new ESVUnitConfig();
            }
            else if (UUT.InputRange.Unit == ElectricUnit.mV)
            {
                ESch = ElectricityS.ChannelDic[FunctionType.ES_mVInput];
                config = new ESVUnitConfig(ElectricUnit.mV);
            }
            else
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(
                        "Calibration_ChannelLoadFailed"),
                         StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (!ElectricityS.Entity.LoadChannel(ESch.FunctionType, false, true, config))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(
                            "Calibration_ChannelLoadFailed"),
                             StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            _input = ElectricityS.Entity.CurrentChannel;

            //加载标准设备（信号电平元件）
            EMSwitchChannel switchChannel = ElectricityM.ChannelDic[FunctionType.EM_Switch] as EMSwitchChannel;
            // The EM switch channel is the reference output, and if it fails to load the run
            // cannot start.
            if (!ElectricityM.Entity.LoadChannel(FunctionType.EM_Switch))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(
                            "Calibration_ChannelLoadFailed"),
                            StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // The switch channel reads source values from the input channel when that channel
            // supports it. Otherwise the link is cleared, so the shared channel object keeps no
            // link from an earlier load.
            if (_input is IGetSourceValue)
            {
                switchChannel.OnGetSourceValue = _input as IGetSourceValue;
            }
            else
                switchChannel.OnGetSourceValue = null;
            _output = switchChannel;
            return true;
        }

        /// <summary>
        /// Builds a value from the input channel's PV using its decimals and unit, and always
        /// reports the value as not absolute pressure.
        /// </summary>
        private void ChannelManager_OnGetSourceValue(out TValue outputValue, out Unit outputUnit, out bool isAbsolutePressure)
        {
            TVar pv = _input.PV;

            outputValue = new TValue(pv.Value, pv.Decimals);
            outputUnit = pv.Unit;
            isAbsolutePressure = false;
        }

        #region//保存配置
        /// <summary>
        /// Only the repeat count is persisted; the travel time lives on the instrument instead.
        /// </summary>
        protected override bool SaveRunInfoSettings()
        {
            _RunInfo.Repeat = _repeat;
            _RunInfo.Save();
            return true;
        }
        #endregion
        /// <summary>
        /// Replaces the set points with the instrument's single SetPoint before building the test
        /// info, so any points loaded in the constructor are discarded.
        /// </summary>
        protected override bool UpdateTaskInfo()
        {
            var inst = _task.Instrument as LimitSwitch;
            
            this._setPoints.Clear();
            this._setPoints.Add(new TPoint(((_task.Instrument as LimitSwitch).SetPoint)));
            TTestInfo testInfo = new TTestInfo(false, new TProcessTestSettings(_repeat, _stroke, _readingCount, _dwellTimeSeconds, _readingIntervalSeconds, _setPoints));
            inst.TestInfo = testInfo;
            VALBERA.Documenting.DataAccess.InstrumentTableManager.Update(inst);

            return true;
        }

        protected override bool GetRunInfo()
        {
            TValue minValue = (TValue)double.NegativeInfinity;
            TValue maxValue = (TValue)double.PositiveInfinity;
            // Passed as the last argument of the contact point, together with the bounds of the
            // instrument's input range.
            const double ACCURACY = 5;

            // Despite its name, this holds the LimitSwitch instrument, whose SetPoint and input
            // range define the single contact point.
            LimitSwitch min = _task.Instrument as LimitSwitch;
            TContactRunningPoint p1 = new TContactRunningPoint(min.SetPoint, 0,  ProcessDirection.Auto, 
                   0, false, min.InputRange.LRV, min.InputRange.URV, ACCURACY);


            // A list of exactly one point; repeats, stroke and dwell time are not passed here.
            TRunningPointList list = new TRunningPointList(p1);
            _runInfo = new TRunningInfo(ImagesManager.Wiring.SwitchNormal, _task, list, _input, _output);
            return true;
        }

        protected override DialogResult ShowTestForm()
        {
            // Exceptions thrown while creating or showing the test form are logged with their
            // message and stack trace, and the method then reports Cancel.
            try
            {
                TestsForm f = new LimitSwitchTestForm(_runInfo);
                var r = f.ShowDialog();
                f.Dispose();
                return r;
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(LimitSwitchTestForm), "LimitSwitchTestForm:" + ex.Message + ex.StackTrace);
            }
            return DialogResult.Cancel;
        }
    }
}
