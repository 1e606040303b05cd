/*
 * Lets the user review and adjust run settings for a pressure sensor task, then prepares and
 * starts the test through the base form's override hooks. The constructor takes set points,
 * repeats, stroke, dwell and reading timing from the instrument's saved test info if it has any,
 * otherwise from the shared PressureSensorRunInfoSettings. It shows those values in the list items
 * laid out by InitializeTabControl. LoadRefChannels picks a reference pressure input, or an
 * indication channel, and an electrical output channel. SaveRunInfoSettings and UpdateTaskInfo
 * persist the choices globally and on the instrument. GetRunInfo expands the choices into running
 * points, and ShowTestForm runs the test dialog with them.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using SelreFen.IO.Log;
using SelreFen.Conversion;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using VALBERA.Core.Settings;

using SelreFen.Application.Core;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.Pressure;
using VALBERA.Documenting;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Instruments.Pressure;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Base.TestInfo;
using VALBERA.App.Task.RunningSettings;
namespace VALBERA.App.Task.RunningInfoForm
{
    public class PressureSensorRunInfoForm : RunningInfoBaseForm
    {
        /// <summary>
        /// Shared by all instances. It is re-read in the constructor when there is no saved test
        /// info, and written back by SaveRunInfoSettings.
        /// </summary>
        private static PressureSensorRunInfoSettings _RunInfo = PressureSensorRunInfoSettings.PressureSensoRunInfo;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Loop power flag. It is passed to the electric module for mA outputs and stored in both
        /// the settings and the test info.
        /// </summary>
        private bool _loopCurrent = false;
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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Text = "PressureSensorRunInfoForm";
            this.AutoScroll = true;
        }

        public PressureSensorRunInfoForm(TTask task)
            : base(task)
        {
            InitializeComponent();
            // Saved test info takes priority, so the instrument's last process settings are shown
            // again. Only without it do the global settings apply.
            if (_task.Instrument.TestInfo!=null)
            {
                TProcessTestSettings processSettings = _task.Instrument.TestInfo.ProcessSetting;
                _setPointsCount = processSettings.TestPointList.Count;
                // Cleared and refilled, so the existing list instance is kept.
                _setPoints.Clear();
                _setPoints.AddRange(processSettings.TestPointList);
                _readingCount = processSettings.ReadingTimes;
                _readingIntervalSeconds = processSettings.ReadingIntervalSeconds;
                _repeat = processSettings.Repeats;
                _stroke = processSettings.ProcessMode;
                _dwellTimeSeconds = processSettings.DwellTimeSeconds;
            }
            else
            {
                // Called before PressureSensoRunInfo is re-read, so the field picks up whatever
                // this call loads.
                PressureSensorRunInfoSettings.GetCategoryRunningInfo();
                _RunInfo = PressureSensorRunInfoSettings.PressureSensoRunInfo;
                _setPointsCount = _RunInfo.SetPointsCount;
                // Points configured for this pressure instrument win. Otherwise points are derived
                // from the input range and the stored count.
                if (!GetConfigTestPoints(UUT as PressureInstrument, out _setPoints))
                    _setPoints = GetTestPoints(_task.Instrument.InputRange, _RunInfo.SetPointsCount);
                // Recounted because configured points may differ in number from the stored
                // SetPointsCount.
                _setPointsCount = _setPoints.Count;
                _readingCount = _RunInfo.ReadingCount;
                _readingIntervalSeconds = _RunInfo.ReadingIntervalSeconds;
                _repeat = _RunInfo.Repeat;
                _stroke = _RunInfo.Stroke;
                _dwellTimeSeconds = _RunInfo.DwellTimeSeconds;
                _electricSourceLoopPower=false;
            }
            // The count goes in the tail's additional text and the points themselves in its main
            // text.
            _liSetpoints.TailAdditionalText = _setPointsCount.ToString();
            _liSetpoints.TailText = ConvertToText(_setPoints);

            // The options are "1", "2" and "3", so repeat 2 selects index 1. Only repeats from 1
            // to 3 map to an option.
            _lcRepeats.SelectedIndex = _repeat - 1;
            // The stroke's integer value is used as the option index, so the option order (round
            // trip, one-way) must follow the enum order.
            _lcStroke.SelectedIndex = (int)_stroke;

            // Dwell is shown in seconds; for example, 30 becomes "30s".
            _lbDwellTime.TailText = string.Format("{0}s", _dwellTimeSeconds);
        }
        protected override void InitializeTabControl()
        {
            //表格
            _tabControl = new ucFlipTabControl();
            // Starts at y = 120, and its 680-pixel height reaches the bottom at 800.
            _tabControl.Location = new System.Drawing.Point(0, 120);
            _tabControl.Size = new System.Drawing.Size(480, 680);
            _tabControl.Parent = this;

            //初始化TabPage
            _tabPage = new ucFlipTabPage();
            _tabControl.Controls.Add(_tabPage);

            //初始化TabPage控件
            _liSetpoints = new ucListItem();
            // The four items are stacked 75 pixels apart, at y = 0, 75, 150 and 225.
            _liSetpoints.Location = new Point(0, 0);
            _liSetpoints.Size = new Size(480, 75);
            _liSetpoints.Parent = _tabPage;
            _liSetpoints.LocalizableHeadTextKeyword = "SetPoints";
            _liSetpoints.Tapped += liSetpoints_Tapped;

            _lcRepeats = new ucListComboItem();
            _lcRepeats.Size = new Size(480, 75);
            _lcRepeats.Location = new System.Drawing.Point(0, 75);
            _lcRepeats.Alignment = Alignment.Right;
            _lcRepeats.HeadTextAlignment = Alignment.Left;
            _lcRepeats.Parent = _tabPage;
            _lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
            _lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };
            _lcRepeats.OnOptionsSelectedChanged += this.lcRepeats_OnOptionsSelectedChanged;

            _lcStroke = new ucListComboItem();
            _lcStroke.Size = new Size(480, 75);
            _lcStroke.Alignment = Alignment.Right;
            _lcStroke.HeadTextAlignment = Alignment.Left;
            _lcStroke.Location = new System.Drawing.Point(0, 150);
            _lcStroke.Parent = _tabPage;
            _lcStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
            _lcStroke.OptionsTexts = new string[] {
                StringsManager.GetString("Stroke_RoundTrip"),
                StringsManager.GetString("Stroke_Oneway")};
            _lcStroke.OnOptionsSelectedChanged += this.lcStroke_OnOptionsSelectedChanged;

            _lbDwellTime = new ucListItem();
            _lbDwellTime.Location = new System.Drawing.Point(0, 225);
            _lbDwellTime.Size = new Size(480, 75);
            _lbDwellTime.Parent = _tabPage;
            _lbDwellTime.HeadText = StringsManager.GetString("AutoStep_DwellTime");            
            _lbDwellTime.Tapped += lbDwellTime_Tapped;

        }
        protected override bool LoadRefChannels()
        {
            // Choosing a reference needs the sensor's pressure type and pressure unit. The range
            // limits come from the task's instrument.
            PressureType ptype = (UUT as PressureInstrument).PType;
            PressureUnit IOUnit = UUT.InputRange.Unit as PressureUnit;
            TValue lrv = (TValue)_task.Instrument.InputRange.LRV;
            TValue urv = (TValue)_task.Instrument.InputRange.URV;
            // Candidate reference modules whose range fits lrv to urv in this unit and type.
            List<IChannel> pModules = GetFitPModules(lrv, urv,IOUnit,ptype, true);
            _complexRange = false;//暂不支持。

            // Default output channel. It is replaced below for mA or V outputs, and any other unit
            // keeps it.
            ElectricMChannel cChannel = ElectricityM.Entity.CurrentChannel;
            bool ok = false;
            // With no fitting module, the user may continue with an IndicationChannel over the
            // input range instead of a reference module. Answering No fails the load.
            if (pModules.Count<=0)
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_Task_No_Pressure"), StringsManager.GetString("Task_Title"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes) 
                {
                    _input = new IndicationChannel(_task.Name, _task.Instrument.InputRange);//使用指示.
                    ok = true;
                }
                else
                {
                    ok = false;
                }
               
            }
            else
            {
                if (pModules.Count>1)
                {
                    // With several fitting modules, the user picks one and cancelling fails the
                    // load. The dialog is disposed either way.
                    RefCHSettingForm dialog = new RefCHSettingForm(pModules, IOUnit, ptype);
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        _input = dialog.SelectedInputCH;
                        ok = true;
                    }
                    else ok = false;
                    dialog.Dispose();
                }
                else
                {
                    // A single fitting module is taken without asking.
                    _input = pModules[0];
                    ok = true;
                }
            }
            // 输出。
            if (UUT.OutputRange.Unit == ElectricUnit.mA)
            {
                // For current outputs the mA channel is used, and the module's loop power is set
                // from _loopCurrent before loading.
                cChannel = ElectricityM.ChannelDic[FunctionType.Current];
                ElectricityM.Entity.SetLoopPower(_loopCurrent);
            }
            else if (UUT.OutputRange.Unit == ElectricUnit.V)
                cChannel = ElectricityM.ChannelDic[FunctionType.Voltage];
            // The output channel is loaded even if the input choice has already failed. A load
            // failure shows a warning and makes the result false.
            if (!ElectricityM.Entity.LoadChannel(cChannel.FunctionType))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Task_Title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                ok = false;
            }
            // _output is assigned before the ok check, so it holds the channel even when false is
            // returned.
            _output = cChannel;
            if (!ok)
                return false;

            // 设置用的源类型。
            if (pModules.Count>0)
            {
                // Only a real reference module needs its source set up for this unit and type; the
                // indication channel skips this step. A failure here also fails the load.
                if (!SetPressureSuitableRef(IOUnit,ptype)) return false;
            }

            return true;
        }
        /// <summary>
        /// Collects online reference modules whose range, in the given unit and type, contains one
        /// target point. Each module must match pType unless the host supports changing it. The
        /// differential module is a candidate only when both A and B are online and differential
        /// mode is enabled. Example: ExtPA 0..700, ExtPB 0..2000 and target 1500 return only ExtPB.
        /// </summary>
        protected List<IChannel> GetFitSwitchChannel(double targetPoint, PressureUnit unit,PressureType pType)
        {
            List<IChannel> pmodules = new List<IChannel>();
            TValue lrv, urv;
            if (ExternalModules.Entity.ExtPA.IsOnline)
            {
                if (VALBERAHost.IsSupportPTypeChange || pType == ExternalModules.Entity.ExtPA.PType)
                {
                    GetPModuleRange(ExternalModules.Entity.ExtPA, unit, pType, out lrv, out urv);
                    if (IsRefModuleFitTatget((double)lrv, (double)urv, targetPoint))
                                pmodules.Add(ExternalModules.Entity.ExtPA);
                }
            }
            if (ExternalModules.Entity.ExtPB.IsOnline)
            {
                if (VALBERAHost.IsSupportPTypeChange ||  pType == ExternalModules.Entity.ExtPB.PType)
                {
                    GetPModuleRange(ExternalModules.Entity.ExtPB, unit, pType, out lrv, out urv);
                    if (IsRefModuleFitTatget((double)lrv, (double)urv, targetPoint))
                        pmodules.Add(ExternalModules.Entity.ExtPB);
                }
            }
            if (ExternalModules.Entity.ExtPA.IsOnline && ExternalModules.Entity.ExtPB.IsOnline
                && DifferentialPressureModuleConfig.Enable)
            {
                if (VALBERAHost.IsSupportPTypeChange || pType == ExternalModules.Entity.ExtDiff.PType)
                {
                    GetPModuleRange(ExternalModules.Entity.ExtDiff, unit, pType, out lrv, out urv);
                    if (IsRefModuleFitTatget((double)lrv, (double)urv, targetPoint))
                        pmodules.Add(ExternalModules.Entity.ExtDiff);
                }
            }
            return pmodules;
        }
        private bool IsRefModuleFitTatget(double lrv, double urv, double targetPoint)
        {
            // Both limits are inclusive, so a target of 700 fits a range of 0..700.
            if (TextConverter.IsGreaterEqual(targetPoint, lrv) && TextConverter.IsLessEqual(targetPoint, urv))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Copies the current choices into the shared settings object and saves it. It always
        /// reports success.
        /// </summary>
        protected override bool SaveRunInfoSettings()
        {
            _RunInfo.SetPointsCount = _setPointsCount;
            _RunInfo.ReadingCount = _readingCount;
            _RunInfo.Repeat = _repeat;
            _RunInfo.Stroke = _stroke;
            _RunInfo.DwellTimeSeconds = _dwellTimeSeconds;
            _RunInfo.ReadingIntervalSeconds = _readingIntervalSeconds;
            _RunInfo.LoopCurrent = _loopCurrent;
            _RunInfo.Save();
            return true;
        }

        #region run
        protected override bool UpdateTaskInfo()
        {
            // Assumes the task's instrument is a PressureSensor.
            PressureSensor peripheral=_task.Instrument as PressureSensor;
            // The settings are stored on the instrument and persisted through
            // InstrumentTableManager, which is where the constructor looks for saved test info.
            TTestInfo info = new TTestInfo(new TTransmitterProcessTestSettings(_repeat, _stroke, _readingCount, _dwellTimeSeconds, _readingIntervalSeconds, _setPoints, _loopCurrent));
            peripheral.TestInfo = info;
            InstrumentTableManager.Update(peripheral);
            return true;
        }
        protected override bool GetRunInfo()
        {
            // Infinite limits mean the running points get no control range bound from this form.
            TValue prv =(TValue)double.NegativeInfinity;
            TValue urv = (TValue)double.PositiveInfinity;
            TRunningPointList runningPoints = new TRunningPointList(_setPoints, _stroke, _repeat, _dwellTimeSeconds, _readingCount,
                                      _readingIntervalSeconds, (double)prv, (double)urv);
            // If the running list reports set points it will skip automatically, the user must
            // confirm with OK; any other answer aborts.
            if (runningPoints.IsSetPointAutoSkip())
            {
                if (GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("Msg_AskSetPointOutOfCtrlRange"),
                    StringsManager.GetString("Task_Title"),
                    System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.OK)
                    return false;
            }
            // Bundles the pressure transmitter image, the task, the points and the _input and
            // _output channels chosen by LoadRefChannels for the test form.
            _runInfo = new TRunningInfo(ImagesManager.Instruments.pressureTransmitter, _task, runningPoints, _input, _output);
            return true;
        }
        protected override System.Windows.Forms.DialogResult ShowTestForm()
        {
            // Exceptions from the test form are logged with message and stack trace and reported
            // as Cancel instead of propagating.
            try
            {
                var dialog = new TestForm.TypicalTestForm(_runInfo);
                System.Windows.Forms.DialogResult result = dialog.ShowDialog();
                dialog.Dispose();
                return result;
            }
            catch (System.Exception ex)
            {
                LogHelper.WriteInfo(typeof(int),"PRESSURESENSOR_  "+ex.Message+ex.StackTrace);
                return System.Windows.Forms.DialogResult.Cancel;
            }
        }
        #endregion
    }
}
