/*
 * Sets up a test of a temperature switch that has its own temperature sensor. The constructor
 * takes the repeat count and reading count from the instrument's saved test info, or from shared
 * category settings if there is none. LoadRefChannels loads a thermocouple or RTD measuring
 * channel as `_input` and the electrical switch channel as `_output`. GetRunInfo puts those
 * channels and one contact point at the instrument set point into `_runInfo`, which ShowTestForm
 * then hands to the modal test form. UpdateTaskInfo and SaveRunInfoSettings write the chosen
 * settings back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using VALBERA.App.Task.RunningSettings;
using VALBERA.App.Task.TestForm;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Instruments;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.Fieldbus;
using VALBERA.Module.Temperature;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using SelreFen.Application;
using SelreFen.Application.Core;
using SelreFen.Formulae;
using SelreFen.IO.Log;
using SelreFen.IO.Profile;
using SelreFen.OS;
using SelreFen.SensorLib;
using Unit = SelreFen.Application.Core.Unit;
using VALBERA.Resources;
using VALBERA.Documenting.Common;

using DataAccess = VALBERA.Documenting.DataAccess;

namespace VALBERA.App.Task.RunningInfoForm {
  /// <summary>
  /// 温度开关带传感器示值表测试信息窗体
  /// </summary>
  public class TemperatureSwitchWithSensorRunInfoForm : RunningInfoBaseForm {

    private uint _testTime;
    /// <summary>
    /// This static object is shared by every instance. The constructor may reassign it, and
    /// SaveRunInfoSettings writes the repeat count into it.
    /// </summary>
    private static TemperatureSwitchRunInfoSettings _RunInfo = TemperatureSwitchRunInfoSettings.IndicatorRunInfo;
    private TRange _slopeRange;
    private ReadoutFormatType _readoutFormat = 0;

    /// <summary>
    /// 构造方法
    /// </summary>
    /// <param name="task"></param>
    public TemperatureSwitchWithSensorRunInfoForm(VALBERA.Documenting.TTask task) : base(task) {
      // These are defaults: one reading every 2 seconds. Both branches below replace the reading
      // count, but the interval stays at 2.
      _readingCount = 1;
      _readingIntervalSeconds = 2;

      // If the instrument has saved test info, it supplies the set points, reading count and
      // repeats. Otherwise the category settings supply repeats and reading count.
      if (_task.Instrument.TestInfo != null) {
        TProcessTestSettings processTestSettings = _task.Instrument.TestInfo.ProcessSetting;
        _setPointsCount = processTestSettings.TestPointList.Count;
        // The list is cleared first so that AddRange does not add to any set points already there.
        _setPoints.Clear();
        _setPoints.AddRange(processTestSettings.TestPointList);
 
        _readingCount = processTestSettings.ReadingTimes;
        _repeat = processTestSettings.Repeats;

   
      } else {
        // The category settings are fetched before IndicatorRunInfo is read again into the static
        // field.
        TemperatureSwitchRunInfoSettings.GetCategoryRunningInfo();
        _RunInfo = TemperatureSwitchRunInfoSettings.IndicatorRunInfo;
        _repeat = _RunInfo.Repeat;
        _readingCount = _RunInfo.ReadingCount;
      }

      // The task's instrument must be a TemperatureSwitchWithSensor. For any other type the
      // as-cast gives null and reading TestTime throws.
      _testTime = (_task.Instrument as TemperatureSwitchWithSensor).TestTime;

      // This needs `_lcRepeats` to exist already. The options are "1", "2" and "3", so the index
      // is repeat − 1: a repeat of 2 selects index 1. A repeat outside 1–3 gives an invalid index.
      _lcRepeats.SelectedIndex = _repeat - 1;
    }


    #region 初始化子控件

    /// <summary>
    /// 设置tabControl的参数
    /// </summary>
    protected override void InitializeTabControl() {
      //创建选项卡主对象
      _tabControl = new ucFlipTabControl();
      // The tab control sits 120 pixels down, under the top area of the 480×800 client.
      _tabControl.Location = new Point(0, 120); //480*(800-120)
      _tabControl.Size = new Size(480, 620);
      _tabControl.Parent = this;

      _tabPage = new ucFlipTabPage();
      _tabControl.Controls.Add(_tabPage);

      _lcRepeats = new ucListComboItem();
      _lcRepeats.Size = new Size(480, 75);
      _lcRepeats.Alignment = Alignment.MiddleRight;
      _lcRepeats.HeadTextAlignment = Alignment.MiddleLeft;
      _lcRepeats.Location = new Point(0, 0);
      _lcRepeats.Parent = _tabPage;
      _lcRepeats.LocalizableHeadTextKeyword = "Task_CycleCount";
      // Each option text is the repeat count it stands for. The handler is attached after the
      // options are filled in.
      _lcRepeats.OptionsTexts = new string[] { "1", "2", "3" };
      _lcRepeats.OnOptionsSelectedChanged += lcRepeats_OnOptionsSelectedChanged;
    }


    /// <summary>
    /// Returns false in four cases: wrong instrument type, failed unit conversion, set point
    /// outside the sensor range, or failed channel load. A popup is shown only for the range and
    /// load failures.
    /// </summary>
    protected override bool LoadRefChannels() {
      //定义输入,输出量
      if (!(_task.Instrument is TemperatureSwitchWithSensor TTS)) return false;

      double value;
      // The set point is converted into the sensor's own temperature unit, so the TMin/TMax check
      // compares like with like. For example, 100 °C checked against a °F sensor is compared as
      // 212.
      if (!TTS.InputRange.Unit.Convert(TTS.SetPoint.Value, Units.GetUnitById(TTS.TSensor.TemperatureUnitId), out value)) return false;
      if (TTS.TSensor.TMax < value || TTS.TSensor.TMin > value) {
        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_SetTargetFailedMessage"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return false;
      }

      // The thermocouple config also takes the cold-junction type, its fixed value and its sensor.
      // The RTD config takes only the wire setting and decimals.
      if (TTS.IsTC) {
        //load TC模块        
        TCConfig config = new TCConfig(TTS.TSensor, (TemperatureUnit)TTS.InputRange.Unit, TTS.InputRange.Decimals, TTS.CJCType, TTS.CjcFixedValue,
          TTS.CJCSensor, TTS.Wire);
        if (!VALBERA.Module.Temperature.Temperature.Entity.LoadMChannel(FunctionType.TemperatureM_T, false, config)) {
          GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return false;
        }
      }

      else {
        RTDConfig config = new RTDConfig(TTS.TSensor, (TemperatureUnit)TTS.InputRange.Unit, TTS.Wire, TTS.InputRange.Decimals);
        if (!VALBERA.Module.Temperature.Temperature.Entity.LoadMChannel(FunctionType.TemperatureM_RTD, false, config)) {
          GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return false;
        }
      }

      inputSensorStr = TTS.TSensosInfoStr;
      // CurrentMChannel is read after loading, so `_input` is the channel just loaded.
      _input = VALBERA.Module.Temperature.Temperature.Entity.CurrentMChannel;

      // The channel object is taken from the dictionary and then configured after LoadChannel
      // succeeds.
      EMSwitchChannel output = ElectricityM.ChannelDic[FunctionType.ElectricityM_Switch] as EMSwitchChannel;
      //定义输出

      if (!ElectricityM.Entity.LoadChannel(FunctionType.ElectricityM_Switch)) return false;

      //加载目标温度到输出量
      if (_input is IGetSourceValue) {
        ///This step transfer the setting of source to output module(only for OD 955/959) when test
        output.OnGetSourceValue = _input as IGetSourceValue;
      } else {
        // Setting null means the output channel keeps no source left over from an earlier load.
        output.OnGetSourceValue = null;
      }

      _output = output;
      return true;
    }
    /// <summary>
    /// Reports the input's present value, keeping its decimals and unit. It always reports
    /// isAbsolutePressure as false.
    /// </summary>
    private void ChannelManager_OnGetSourceValue(out TValue outputValue, out Unit outputUnit, out bool isAbsolutePressure) {
      TVar target = _input.PV;
      outputValue = new TValue(target.Value, target.Decimals);
      outputUnit = target.Unit;
      isAbsolutePressure = false;
    }

    #endregion
    /// <summary>
    /// Only Repeat is written back to the shared settings.
    /// </summary>
    protected override bool SaveRunInfoSettings() {
      _RunInfo.Repeat = _repeat;
      _RunInfo.Save();
      return true;
    }

    protected override bool UpdateTaskInfo() {
      TemperatureSwitchWithSensor instrument = _task.Instrument as TemperatureSwitchWithSensor;
      // Stores the current repeats, stroke, reading count, dwell, interval and set points on the
      // instrument and updates its database row. The next construction of this form reads them
      // back through its first branch.
      TTestInfo testInfo = new TTestInfo(false, new TProcessTestSettings(_repeat, _stroke, _readingCount, _dwellTimeSeconds, _readingIntervalSeconds, _setPoints));
      instrument.TestInfo = testInfo;
      DataAccess.InstrumentTableManager.Update(instrument);
      return true;
    }

    protected override bool GetRunInfo() {
      TValue OutputLower = double.NegativeInfinity;
      TValue OutputUpper = double.PositiveInfinity;
      TemperatureSwitchWithSensor instrument = _task.Instrument as TemperatureSwitchWithSensor;

      // Builds one increasing-direction point at the instrument set point, bounded by the input
      // range's LRV and URV.
      TContactRunningPoint runningPoint = new TContactRunningPoint(instrument.SetPoint, 0, ProcessDirection.Increase, 0, false,
          instrument.InputRange.LRV, instrument.InputRange.URV, 5);
      TRunningPointList runningPointList = new TRunningPointList(runningPoint);
      _runInfo = new TRunningInfo(ImagesManager.Wiring.Task_Transducer, _task, runningPointList, _input, _output, inputSensorStr, outputSensorStr);

      return true;
    }

    #region 显示子窗体

    /// <summary>
    /// The test form is shown modally and disposed once it closes. Its result is returned to the
    /// caller.
    /// </summary>
    protected override DialogResult ShowTestForm() {
      TestsForm testForm = new TemperatureSwitchWithSensorTestForm(_runInfo);
      DialogResult result = testForm.ShowDialog();
      testForm.Dispose();
      return result;
    }

    #endregion

    /// <summary>
    /// `components` is disposed only on an explicit dispose, before the base form releases its own
    /// resources.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region 控件初始化

    /// <summary>
    /// Designer layout: a borderless 480×800 client with DPI scaling and auto-scroll.
    /// </summary>
    private void InitializeComponent() {
      this.SuspendLayout();
      // 
      // TemperatureSwitchRunInfoForm
      // 
      base.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      base.ClientSize = new System.Drawing.Size(480, 800);
      base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      base.Name = "TemperatureSwitchRunInfoForm";
      this.Text = "TemperatureSwitchRunInfoForm";
      this.ResumeLayout(false);

    }

    #endregion

    #region 成员变量
    private System.ComponentModel.IContainer components = null;
    #endregion
  }
}
