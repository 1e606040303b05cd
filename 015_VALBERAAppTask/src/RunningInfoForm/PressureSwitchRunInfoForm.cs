/*
 * Configures and starts a pressure switch test run. The repeat count comes from the instrument's
 * saved test settings when they exist, or from the static run-info settings otherwise.
 * LoadRefChannels picks a reference pressure channel from the online external modules whose range
 * covers the switch set point, asking the user when there is a choice, then loads the electric
 * switch channel as the output. GetRunInfo packs a single contact point with those input and
 * output channels into the run info that ShowTestForm hands to the test dialog.
 * SaveRunInfoSettings and UpdateTaskInfo write the chosen repeat count back so the next run starts
 * from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using VALBERA.Core.Settings;
using VALBERA.Module.Pressure;
using VALBERA.Documenting.Base;
using VALBERA.Documenting;
using VALBERA.Documenting.Common;
using VALBERA.UI.Components.PopupForms;
using VALBERA.App.Task.RunningSettings;
using SelreFen.Conversion;
using SelreFen.Application.Core;
using VALBERA.Module.Temperature.Channels;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM.Channels;
using SelreFen.IO.Log;
using VALBERA.Module.ElectricM;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.App.Task.TestForm;
using VALBERA.Module;

namespace VALBERA.App.Task.RunningInfoForm
{
    public class PressureSwitchRunInfoForm : RunningInfoBaseForm
    {
        #region Fields.

        /// <summary>
        /// Shared by every instance of the form, and loaded once by the static constructor before
        /// any instance exists.
        /// </summary>
        static SwitchRunInfoSettings _RunInfo = SwitchRunInfoSettings.SwitchRunInfo;
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region Disposing.

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Name = "PressureSwitchRunInfoForm";
            this.Text = "PressureSwitchRunInfoForm";
            this.ResumeLayout(false);
        }


        #endregion
        #endregion
        #region Constructors.

        /// <summary>
        /// Constructor.
        /// </summary>
        static PressureSwitchRunInfoForm()
        {
            _RunInfo.Load();
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="task"></param>
        public PressureSwitchRunInfoForm(TTask task)
            : base(task)
        {
            InitializeComponent();
            this.SuspendLayout();

            // Per-instrument settings take precedence, and the last saved run-info value is only a
            // fallback.
            if (_task.Instrument.TestInfo != null)
            {
                // read repeats setting from instrument's testInfo setting
                TProcessTestSettings instrumentTestInfo = _task.Instrument.TestInfo.ProcessSetting;
                _repeat = instrumentTestInfo.Repeats;
            }
            else
            {
                _repeat = _RunInfo.Repeat;
            }
            // The options are "1", "2" and "3", so the index is the repeat count minus one. For
            // example, a repeat of 2 selects index 1. The list control is created in
            // InitializeTabControl.
            _lcRepeats.SelectedIndex = _repeat - 1;

            this.ResumeLayout(false);
        }
        #endregion
        #region Override methods.

        /// <summary>
        /// Initializes tab control.
        /// </summary>
        protected override void InitializeTabControl()
        {
            // The tab control sits below the top 120 pixels and spans the full 480-pixel client
            // width.
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new Point(0, 120);
            _tabControl.Size = new Size(480, 690);
            _tabControl.Parent = this;

            _tabPage = new ucFlipTabPage();
            _tabControl.Controls.Add(_tabPage);

            _lcRepeats = new ucListComboItem();
            _lcRepeats.Size = new Size(480, 75);
            _lcRepeats.Location = new Point(0, 0);
            _lcRepeats.Alignment = Alignment.MiddleLeft;
            _lcRepeats.HeadTextAlignment = Alignment.MiddleCenter;
            _lcRepeats.Parent = _tabPage;
            _lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
            // Option position plus one gives the repeat count, matching the index arithmetic in
            // the constructor.
            _lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };
            _lcRepeats.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(lcRepeats_OnOptionsSelectedChanged);
        }

        /// <summary>
        /// Load refence channel.
        /// </summary>
        /// <returns>yes:ok, null:failed.</returns>
        protected override bool LoadRefChannels()
        {
            PressureType pType = ((PressureInstrument)UUT).PType;
            PressureUnit showupUnit = UUT.InputRange.Unit as PressureUnit;
            TValue lrv = _task.Instrument.InputRange.LRV;
            TValue urv = _task.Instrument.InputRange.URV;

            // Candidates are only the external modules whose range, converted to the display unit
            // and pressure type, holds the switch set point.
            List<IChannel> channels = GetFitSwitchChannel(((PressureSwitch)_task.Instrument).SetPoint.Value, showupUnit, pType);
            _complexRange = false;

            //load config pressure ref. 

            bool rslt = false;
            // With no fitting module, the user may continue with an IndicationChannel built from
            // the task name and the instrument input range. Declining makes the method return
            // false.
            if (channels.Count <= 0)
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_Task_No_Pressure"), StringsManager.GetString("Task_Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    _input = new IndicationChannel(_task.Name, _task.Instrument.InputRange);
                    rslt = true;
                }
                else
                {
                    rslt = false;
                }
            }
            else
            {
                SwitchCategory switchCategory = ((PressureSwitch)UUT).SwitchCategory;
                // The selection dialog appears when several modules fit or the switch category is
                // not Normal. A single fit with a Normal category is used directly.
                if (channels.Count > 1 || switchCategory != SwitchCategory.Normal)
                {
                    RefCHSettingForm frmChSetting = new RefCHSettingForm(channels, showupUnit, pType);
                    if (frmChSetting.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        _input = frmChSetting.SelectedInputCH;
                        rslt = true;
                    }
                    else
                        rslt = false;
                    // The dialog is disposed whether the user confirmed or cancelled.
                    frmChSetting.Dispose();
                }
                else
                {
                    _input = channels[0];
                    rslt = true;
                }
            }
            if (!rslt)
                return false;

            // SetPressureSuitableRef runs only when a real module was found, so the
            // IndicationChannel path skips it.
            if (channels.Count > 0)
            {
                if (SetPressureSuitableRef(showupUnit, pType) == false)
                    return false;
            }

            // electric switch module.
            EMSwitchChannel switchChannel = ElectricityM.ChannelDic[FunctionType.Switch] as EMSwitchChannel;
            // Failure to load the switch channel shows a warning and aborts before any source is
            // wired.
            if (ElectricityM.Entity.LoadChannel(FunctionType.Switch) == false)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"),
                    StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (_input is IGetSourceValue)
            {
                //根据switchchannel不同的数据源来使用不同的 OnGetSourceValue. 
                switchChannel.OnGetSourceValue = _input as IGetSourceValue;
            }
            else
            {
                switchChannel.OnGetSourceValue = null;
            }
            // This output and _input are the two channels that GetRunInfo places into the running
            // info.
            _output = switchChannel;

            return true;
        }
        /// <summary>
        /// The checks run in a fixed order: module A, then module B, then the differential module.
        /// The differential module is tried only when both A and B are online and the differential
        /// config is enabled. A module's pressure type must equal pType unless the host supports
        /// type change. The list order decides which channel is channels[0] when only one fits.
        /// </summary>
        protected List<IChannel> GetFitSwitchChannel(double targetPoint, PressureUnit unit, PressureType pType)
        {
            List<IChannel> foundChannels = new List<IChannel>();
            TValue lrv, urv;
            if (ExternalModules.Entity.ExtPA.IsOnline)
            {
                if (VALBERAHost.IsSupportPTypeChange || pType == ExternalModules.Entity.ExtPA.PType)
                {
                    GetPModuleRange(ExternalModules.Entity.ExtPA, unit, pType, out lrv, out urv);
                    if (IsRefModuleFitTatget(lrv, urv, targetPoint)) foundChannels.Add(ExternalModules.Entity.ExtPA);
                }
            }

            if (ExternalModules.Entity.ExtPB.IsOnline)
            {
                if (VALBERAHost.IsSupportPTypeChange || pType == ExternalModules.Entity.ExtPB.PType)
                {
                    GetPModuleRange(ExternalModules.Entity.ExtPB, unit, pType, out lrv, out urv);
                    if (IsRefModuleFitTatget(lrv, urv, targetPoint)) foundChannels.Add(ExternalModules.Entity.ExtPB);
                }
            }

            if (ExternalModules.Entity.ExtPA.IsOnline && ExternalModules.Entity.ExtPB.IsOnline && DifferentialPressureModuleConfig.Enable)
            {
                if (VALBERAHost.IsSupportPTypeChange || pType == ExternalModules.Entity.ExtDiff.PType)
                {
                    GetPModuleRange(ExternalModules.Entity.ExtDiff, unit, pType, out lrv, out urv);
                    if (IsRefModuleFitTatget(lrv, urv, targetPoint)) foundChannels.Add(ExternalModules.Entity.ExtDiff);
                }
            }
            return foundChannels;
        }
        /// <summary>
        /// Both bounds are inclusive, using TextConverter comparisons. With lrv 0 and urv 100, a
        /// target of 100 fits and a target of 100.5 does not.
        /// </summary>
        private bool IsRefModuleFitTatget(double lrv, double urv, double targetPoint)
        {
            if (TextConverter.IsGreaterEqual(targetPoint, lrv) && TextConverter.IsLessEqual(targetPoint, urv))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The output value copies the PV value together with its decimal count and unit. The
        /// absolute flag is true only when the PV is a TPressureVar of type Absolute, and false for
        /// any other variable.
        /// </summary>
        private void ChannelManager_OnGetSourceValue(out TValue outputValue, out Unit outputUnit, out bool isAbsolutePressure)
        {
            TVar var = _input.PV;
            outputValue = new TValue(var.Value, var.Decimals);
            outputUnit = var.Unit;

            isAbsolutePressure = false;
            TPressureVar pVar = var as TPressureVar;
            if (pVar != null)
                isAbsolutePressure = (pVar.PType == PressureType.Absolute);
        }

        /// <summary>
        /// Saves setting to run info.
        /// </summary>
        /// <returns>true: succeeded; false: failed.</returns>
        protected override bool SaveRunInfoSettings()
        {
            // Only the repeat count is persisted here. The other test parameters are not written
            // to run info.
            _RunInfo.Repeat = _repeat;
            _RunInfo.Save();
            return true;
        }

        /// <summary>
        /// Update the instrument test information.
        /// </summary>
        /// <returns></returns>
        protected override bool UpdateTaskInfo()
        {
            PressureSwitch instr = _task.Instrument as PressureSwitch;
            // Builds new test info from the current repeat, stroke, reading count, dwell, interval
            // and set points. The result replaces the instrument's TestInfo and is written to the
            // instrument table, so the constructor reads this repeat on the next run.
            TTestInfo newTestInfo = new TTestInfo(false, new TProcessTestSettings(_repeat, _stroke, _readingCount, _dwellTimeSeconds, _readingIntervalSeconds, _setPoints));
            instr.TestInfo = newTestInfo;
            InstrumentTableManager.Update(instr);
            return true;
        }
        /// <summary>
        /// Gets running information.
        /// </summary>
        /// <returns>true: succeeded; false: failed.</returns>
        protected override bool GetRunInfo()
        {
            PressureSwitch switchInstrument = _task.Instrument as PressureSwitch;
            // Exactly one running point is built, at the switch set point with direction Up,
            // bounded by the instrument input range LRV and URV.
            TContactRunningPoint targetPoint = new TContactRunningPoint(switchInstrument.SetPoint, 0, ProcessDirection.Up, 0, false, switchInstrument.InputRange.LRV, switchInstrument.InputRange.URV, 5d);
            TRunningPointList points = new TRunningPointList(targetPoint);

            // Uses the switch wiring image and the channels chosen in LoadRefChannels.
            _runInfo = new TRunningInfo(ImagesManager.Wiring.Task_Switch, _task, points, _input, _output);
            return true;
        }
        /// <summary>
        /// Shows test form.
        /// </summary>
        /// <returns>Returns DialogResult.</returns>
        protected override DialogResult ShowTestForm()
        {
            try
            {
                // The using block disposes the test form after its dialog closes, whatever result
                // it returns.
                using (TestsForm testForm = new PressureSwitchTestForm(_runInfo))
                {
                    return testForm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // An exception from the test form is logged and not rethrown. The caller receives
                // Cancel in that case.
                LogHelper.WriteInfo(typeof(int), "PSWITCH___ " + ex.Message + ex.StackTrace);
                return System.Windows.Forms.DialogResult.Cancel;
            }
        }
        #endregion
    }
}
