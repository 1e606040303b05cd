/*
 * Drives a current-output device through a serial command dispatcher and presents it as one
 * channel that can source current but not measure it. Output requests go through the StartOutput
 * overloads into InternalSetTargetValue, which sends the value and arms a target-arrival timer.
 * OutputLocker guards the target state, the timer and the output commands. The IExternalChannel
 * hooks cover set-up (baud rate, identity, ranges), connection (auto-upload or polling), per-cycle
 * online work (read live data, update process values, report slope changes) and offline work (stop
 * outputs, change the port rate). Events tell listeners about target, arrival, output type, slope
 * and module status changes.
 */
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Module.Output;
using VALBERA.Module.Testing;
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;
using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Conversion;
using SelreFen.IO.Log;
using SelreFen.Protocols.Cppi;

namespace VALBERA.Module.CurrentOutput
{
  public class CurrentOutputModule : BaseChannel, IOutputable, IGetSourceValue, IModule, IExternalChannel
  {
    #region Const

    /// <summary>
    /// Device address given to CurrentOutputCommands in the constructor, so every command built
    /// there goes to this address.
    /// </summary>
    public const byte Address = 1;

    public const int DefaultBaudRate = 9600;

    public const int RunningBaudRate = 9600;

    #endregion Const

    #region Event

    public event OnTargetChangedEventHandler OnTargetChanged;

    public event OnCurrentOutputOutputTypeChangedEventHandler OnChannelOutputTypeChanged;

    #endregion Event

    #region Property

    public override ChannelType ChannelType
    {
      get { return ChannelType.Electric; }
    }

    public override bool IsCanMeasure
    {
      get { return false; }
    }

    public override bool IsCanSource
    {
      get { return true; }
    }

    /// <summary>
    /// OnRunning sets this when a polled frame shows a change in source type or slope progress. An
    /// AutoResetEvent releases one waiter per Set and then resets itself.
    /// </summary>
    public AutoResetEvent BoardSlopeStateFresh_ResetEvent
    {
      get { return _BoardSlopeStateFresh_ResetEvent; }
    }

    /// <summary>
    /// Bound to the client passed to the constructor. Dispatcher and every device request in this
    /// class go through it.
    /// </summary>
    public CurrentOutputCommands Commands { get; private set; }

    /// <summary>
    /// Replaced as a whole only by a successful OnRunning poll. ContinueSlope and StopSlope read
    /// it, so they expect at least one poll to have succeeded.
    /// </summary>
    public CurrentOutPutLiveData LiveData { get; private set; }

    public override string ItemText
    {
      get { return Range != null ? Range.RangeText : string.Empty; }
    }

    /// <summary>
    /// When true, GetLiveData reads the last frame the device pushed instead of sending a live-data
    /// request.
    /// </summary>
    public bool IsBurst { get; private set; }

    /// <summary>
    /// Mode byte that CloseOutput sends along with the zero value. The constructor sets it to 0x00.
    /// </summary>
    public byte SourceMode { get; protected set; }

    public override ChannelSettings ChannelSettings
    {
      get
      {
        // 保存通道进程值函数配置
        if (_channelSettins == null)
        {
          // Built once from the serial number held at the first read, then cached for later reads.
          _channelSettins = CurrentOutputChannelSettings.GetElectricChSettings(this, sn);
        }
        return _channelSettins;
      }
    }

    public CurrentOutputChannelSettings CurrentOutputChannelSettings
    {
      get { return ChannelSettings as CurrentOutputChannelSettings; }
    }

    /// <summary>
    /// 设备实时数据发送时间间隔
    /// </summary>
    public int LivedataInterval
    {
      get { return livedataInterval; }
    }

    #endregion Property

    #region 构造函数

    public CurrentOutputModule(Guid id, String name, FunctionType funcType, System.Drawing.Image normal, System.Drawing.Image active, iSerialCommClient client) : base(id, name, funcType, normal, active)
    {
      // Module
      CommClient = null;

      // 4mA输出模块
      _BoardSlopeStateFresh_ResetEvent = new AutoResetEvent(false);

      // Channel
      _channelSettins = null;
      livedataInterval = 200;
      _tXferFunction = null;

      // LiveData
      Commands = new CurrentOutputCommands(client, CurrentOutputModule.Address);
      // Default range is 0.0 to 25.0 mA. Initialize rebuilds the same range after it reads the
      // device identity.
      InnerRange = new TRange("", (Int32)0, 0.0, 25.0, ElectricUnit.mA, string.Empty, 6);
      Range = new TRange(InnerRange);
      SourceMode = 0x00;
      SensorRawVar = new TVar(ElectricUnit.mA, 6, 2);
      SensorTrimmedVar = new TVar(ElectricUnit.mA, 6, 2);
      FilterVar = new TVar(ElectricUnit.mA, 6, 2);
      // SV, PV, FV, TV and TaredVar all refer to one TVar object. Setting TaredVar in
      // SetProcessValues therefore also changes what PV and SV report.
      SV = PV = FV = TV = TaredVar = new TVar(ElectricUnit.mA, 6, 2);
      ScaledVar = new TVar(Unit.Empty, 0, 0);

      // Only stepping and slope output are enabled. Filtering, stability, tare, statistics and
      // scaling are off for this channel.
      FilterSupport = false;
      StableSupport = false;
      TareSupport = false;
      StatisticSupport = false;
      ScaleSupport = false;
      StepSupport = true;
      SlopeSupport = true;
      IsExitAutoStep = IsExitSlope = false;

      // A slope-capable manager is created here. StopAllOutputs and StopSlope cast
      // OutputManagerEntity back to this type.
      _OutputManagerEntity = new OutputManagerWithSlope(this);

      // Output-type changes from the manager are raised again as OnChannelOutputTypeChanged.
      OutputManagerEntity.OnOutputTypeChanged += new OnOutputTypeChangedEventHandler(OutputManagerEntity_OnOutputTypeChanged);
    }

    #endregion 构造函数

    public bool StartBurst()
    {
      // Asks the device to push live data every LivedataInterval ms (200 by default). IsBurst
      // changes only when the device accepts, so a refused command leaves the previous mode in
      // place.
      if (Commands.SetAutoUpload(true, true, LivedataInterval))
      {
        IsBurst = true;
        return true;
      }
      return false;
    }

    public bool StopBurst()
    {
      // Turns off pushed data. On refusal IsBurst stays as it was.
      if (Commands.SetAutoUpload(false, true, LivedataInterval))
      {
        IsBurst = false;
        return true;
      }
      return false;
    }

    #region IQSModule接口

    public override TXferFunction TxferFunc
    {
      get { return _tXferFunction; }
    }

    public virtual bool SetProcessValues(params Double[] processValues)
    {
      // Each stage (raw, trimmed, filtered, tared) gets processValues[0] unchanged, because this
      // channel does no filtering or taring. Only the first element is read, so an empty array
      // throws IndexOutOfRangeException.
      if (SensorRawVar != null)
        TVar.SetValue(SensorRawVar, processValues[0], Unit);
      if (SensorTrimmedVar != null)
        TVar.SetValue(SensorTrimmedVar, processValues[0], Unit);

      // 传感器滤波后代码
      double filterCode = processValues[0];
      TVar.SetValue(FilterVar, filterCode, Unit);

      // 传感器清零后代码
      double taredCode = processValues[0];
      TVar.SetValue(TaredVar, taredCode, Unit);
      // The tared-value event is raised before the general process-value event.
      TriggerOnTaredVarChanged(TaredVar);

      TriggerOnProcessValueChanged();
      return true;
    }

    // 通+道函数修改事件
    private void ChannelSetting_OnChFuncItemConfigChanged(FeatureType item)
    {
      // Only scale-correction changes rebuild the transfer function. Every feature type still
      // saves the channel settings at the end.
      if (item == FeatureType.ScaleCorrect)
      {
        ScaleConfig scaleConfig = ChannelSettings.ScaleConfig;
        if (scaleConfig != null && scaleConfig.ScaleEnable)
        {
          // With scaling on, values go through a standard transfer function, and ScaledVar takes
          // the configured output unit, digits and decimals. A textual unit takes its display name
          // from the config.
          _tXferFunction = new TStandardXferFunction(scaleConfig);
          Unit unit = Units.GetUnitById(scaleConfig.OutputUnitID);
          if (unit is TextualUnit)
            unit.Name = scaleConfig.OutputUnitName;
          TVar.SetUnit(ScaledVar, unit, scaleConfig.OutputDigits, scaleConfig.OutputDecimals);
          // Statistics are cleared because the scaled unit or function has just changed.
          DataStatisticFunc.Reset();
        }
        else
        {
          // With scaling off, ScaledVar copies TaredVar's unit, digits and decimals.
          _tXferFunction = null;
          TVar.SetUnit(ScaledVar, TaredVar.Unit, TaredVar.Digits, TaredVar.Decimals);
          DataStatisticFunc.Reset();
        }

        TriggerOnChannelUnitChanged(ScaledVar.Unit);
        // The feature counts as active exactly when a transfer function exists.
        TriggerOnChannelFeatureStateChanged(item, _tXferFunction != null);
      }

      SaveChannelSettings();
    }

    private void OutputManagerEntity_OnOutputTypeChanged(IOutputable channel, OutputType currentType, OutputType preType)
    {
      TriggerOnChannelOutputTypeChanged(currentType);
    }

    #region Events

    public event OnProcessOutputStatusChangedEventHandler OnProcessOutputStatusChanged;

    public event OnTargetArrivalChangedEventHandler OnTargetArrivalChanged;

    public event OnSlopeStatusChangedEventHandler OnSlopeStatusChanged;

    public void TriggerOnProcessOutputStatusChanged(IOutputable output, OnTargetArrivalChangedEventHandler preAction, OnTargetArrivalChangedEventHandler currentAction)
    {
      // Fires only if the arrival callback differs before and after the call. For example,
      // starting output with a new tick handler fires it; reusing the same handler does not. The
      // status passed is IsAutoStepOutput.
      if (OnProcessOutputStatusChanged != null)
      {
        if (currentAction != preAction)
          OnProcessOutputStatusChanged(output, OutputManagerEntity.IsAutoStepOutput);
      }
    }

    private void TriggerOnChannelOutputTypeChanged(OutputType type)
    {
      if (OnChannelOutputTypeChanged != null)
        OnChannelOutputTypeChanged(type);
    }

    public void TriggerOnTargetArrivalChanged(bool isArrived, ref bool isStop)
    {
      // isStop is passed by reference, so handlers can set it and the caller sees the new value.
      if (OnTargetArrivalChanged != null)
        OnTargetArrivalChanged(this, isArrived, ref isStop);
    }

    public void TriggerOnSlopeStatusChanged(SourceType outputType, Byte slopeStage, Byte slopeState, UInt32 cycleCount)
    {
      if (OnSlopeStatusChanged != null)
        OnSlopeStatusChanged(FunctionType, outputType, slopeStage, slopeState, cycleCount);
    }

    #endregion Events

    #endregion IQSModule接口

    #region IOutputable接口

    /// <summary>
    /// Guards target state, lazy creation of the arrival timer, and the device output commands.
    /// </summary>
    private Object _OutputLocker = new Object();

    public Object OutputLocker
    {
      get { return _OutputLocker; }
    }

    private OutputManagerWithSlope _OutputManagerEntity = null;

    public OutputManager OutputManagerEntity
    {
      get { return _OutputManagerEntity; }
    }

    private TargetArrivalTimer _TargetArrivalTmr = null;

    protected TargetArrivalTimer TargetArrivalTmr
    {
      get
      {
        // Double-checked lazy creation under _OutputLocker, so concurrent first reads build only
        // one timer.
        if (_TargetArrivalTmr == null)
        {
          lock (_OutputLocker)
          {
            if (_TargetArrivalTmr == null)
              _TargetArrivalTmr = new TargetArrivalTimer(this);
          }
        }

        return _TargetArrivalTmr;
      }
    }

    public bool TargetArrived
    {
      get { return _TargetArrived; }
      protected set
      {
        // Acts only on a real change. It raises OnTargetArrivalChanged with a local stop flag,
        // then starts the timer on arrival or stops it otherwise.
        if (_TargetArrived != value)
        {
          _TargetArrived = value;
          Boolean boolTmp = false;
          if (OnTargetArrivalChanged != null)
            OnTargetArrivalChanged(this, _TargetArrived, ref boolTmp);
          if (_TargetArrived)
            TargetArrivalTmr.Start();
          else
            TargetArrivalTmr.Stop();
        }
      }
    }

    private Boolean _TargetArrived = false;

    public double Target
    {
      get { return _target; }
      protected set
      {
        // Holds the value after CalculateOutputValue, in Range units. OnTargetChanged fires only
        // when that value changes.
        if (_target != value)
        {
          _target = value;

          if (OnTargetChanged != null)
          {
            OnTargetChanged(this, value);
          }
        }
      }
    }

    private double _target;

    public double TargetInDisplayUnit
    {
      get { return _targetInDisplayUnit; }
      protected set
      {
        if (_targetInDisplayUnit != value)
        {
          // Keeps the value as the caller supplied it, before CalculateOutputValue. GetSourceValue
          // reports it when no slope is running.
          _targetInDisplayUnit = value;
        }
      }
    }

    private double _targetInDisplayUnit;

    public bool IsExitAutoStep { get; set; }

    public bool IsExitSlope { get; set; }

    public bool StartOutput(double tartgetValue)
    {
      // Resolves to the (Double, ChannelConfig, Boolean) overload with no config. Every
      // StartOutput overload ends in InternalSetTargetValue, and -1 is used as the delay when none
      // is given.
      return StartOutput(tartgetValue, null, false);
    }

    public bool StartOutput(double tartgetValue, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick)
    {
      return StartOutput(tartgetValue, delaySec, targetDelayArrivedTick, null, false);
    }

    public bool StartOutput(double targetValue, Unit unit, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick)
    {
      return StartOutput(targetValue, unit, delaySec, targetDelayArrivedTick, null, false);
    }

    public bool StartOutput(Double tartgetValue, Boolean isRawValue)
    {
      return StartOutput(tartgetValue, isRawValue, null, false);
    }

    public bool StartOutput(Double targetValue, ChannelConfig config, Boolean noSave)
    {
      return StartOutput(targetValue, -1, null, config, noSave);
    }

    public bool StartOutput(Double targetValue, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick, ChannelConfig config, Boolean noSave)
    {
      return InternalSetTargetValue(targetValue, delaySec, false, targetDelayArrivedTick, config, noSave);
    }

    public bool StartOutput(Double targetValue, Unit unit, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick, ChannelConfig config, Boolean noSave)
    {
      Double dblTmp = 0.0;
      // A null unit means the value is already in Range units. If conversion fails, the method
      // returns false and the device is not touched.
      if (unit == null)
      {
        return InternalSetTargetValue(targetValue, delaySec, false, targetDelayArrivedTick, config, noSave);
      }

      if (unit.Convert(targetValue, Range.Unit, out dblTmp))
      {
        return InternalSetTargetValue(dblTmp, delaySec, false, targetDelayArrivedTick, config, noSave);
      }
      return false;
    }

    public bool StartOutput(Double targetValue, Boolean isRawValue, ChannelConfig config, Boolean noSave)
    {
      return InternalSetTargetValue(targetValue, -1, isRawValue, null, config, noSave);
    }

    public bool StartOutput(TestingPoint testPoints)
    {
      if (testPoints != null)
      {
        // An illegal point value reuses the current Target, so the dwell time and tick are armed
        // again at the same output level.
        return StartOutput(testPoints.Point.IsIllegalValue ? Target : (double)testPoints.Point, testPoints.PointUnit, testPoints.DwellTimeSeconds, testPoints.TargetDelayArrivedTick, null, false);
      }
      return false;
    }

    public virtual double CalculateOutputValue(double outputValueInDisplayUnit, ChannelConfig config, out double amptitude, out double frequency)
    {
      // The base version returns the display value unchanged, with amplitude and frequency zero.
      // Overrides can derive the device value that InternalSetTargetValue sends.
      amptitude = frequency = 0.0;
      return outputValueInDisplayUnit;
    }

    protected virtual bool InternalSetTargetValue(Double value, int delaySec, Boolean isRawValue, OnTargetArrivalChangedEventHandler targetDelayArrivedTick, ChannelConfig config, Boolean noSave)
    {
      lock (OutputLocker)
      {
        // New targets are refused while a slope output is running.
        if (OutputManagerEntity.IsSlopeOutput)
        {
          return false;
        }
        // The previous handler is captured before the reset, so
        // TriggerOnProcessOutputStatusChanged can tell whether it changed.
        OnTargetArrivalChangedEventHandler preTargetDelayArrivedTick = TargetArrivalTmr.TargetArrivalTick;

        // The timer is cleared and stopped before the send, so an earlier dwell cannot fire while
        // the new value is taking effect.
        TargetArrivalTmr.Reset(-1, null);
        TargetArrivalTmr.Stop();

        double outputVal = 0;
        double ampl;
        double freq;
        outputVal = CalculateOutputValue(value, config, out ampl, out freq);

        // Source item 0; the mode byte is 1 for a raw value and 0 otherwise; the value is sent as
        // a float.
        if (Commands.SetSourceItem((Byte)0, (byte)(isRawValue ? 1 : 0), NumericConverter.ConvertToFloat(outputVal)))
        {
          // Writing the field directly skips the setter. The TargetArrived = true below then
          // always sees a change, so it raises the event and starts the timer even if the target
          // had already arrived.
          _TargetArrived = false;
          if (config != null)
            OnConfigChanged(config, noSave);

          Target = outputVal;
          TargetInDisplayUnit = value;

          // The timer is armed with the requested delay and tick only after the device accepted
          // the value.
          TargetArrivalTmr.Reset(delaySec, targetDelayArrivedTick);
          TargetArrived = true;

          TriggerOnProcessOutputStatusChanged(this, preTargetDelayArrivedTick, TargetArrivalTmr.TargetArrivalTick);
          return true;
        }

        // On failure the timer stays cleared, and the status check compares the old tick with the
        // requested one.
        TriggerOnProcessOutputStatusChanged(this, preTargetDelayArrivedTick, targetDelayArrivedTick);

        return false;
      }
    }

    /// <summary>
    /// Clears the arrival timer and reports the output as stopped. It sends no device command, so
    /// the present output level is left as it is.
    /// </summary>
    public bool StopOutput()
    {
      lock (OutputLocker)
      {
        // 清除时间到达计时器
        TargetArrivalTmr.Reset(-1, null);

        // 设置输出状态
        if (OnProcessOutputStatusChanged != null)
        {
          OnProcessOutputStatusChanged(this, false);
        }
      }
      return true;
    }

    public virtual bool CloseOutput()
    {
      lock (OutputLocker)
      {
        TargetArrivalTmr.Reset(-1, null);

        // Target is zeroed before the command is sent, so it reads 0 even if the device refuses.
        // The status event fires only on success.
        Target = 0;
        TargetInDisplayUnit = 0;
        bool bRet = Commands.SetSourceItem((byte)0, this.SourceMode, 0);
        if (bRet)
        {
          // 设置输出状态
          if (OnProcessOutputStatusChanged != null)
          {
            OnProcessOutputStatusChanged(this, false);
          }
        }

        return bRet;
      }
    }

    /// <summary>
    /// Only clears the arrival timer. The device and Target are left unchanged.
    /// </summary>
    public bool PauseProcessOutput()
    {
      lock (OutputLocker)
      {
        // 清除时间到达计时器
        TargetArrivalTmr.Reset(-1, null);
      }

      return true;
    }

    public bool StopAllOutputs()
    {
      Boolean _res = true;

      lock (OutputLocker)
      {
        OutputType curType = OutputManagerEntity.Type;
        // Slope outputs are stopped through the manager. When online, the type becomes OutputOff
        // only after StopSlope succeeds. When offline, the local state is reset regardless.
        if (curType == OutputType.Slope || curType == OutputType.SSlope)
        {
          OutputManagerWithSlope _manager = (OutputManagerWithSlope)OutputManagerEntity;
          _res = _manager.StopSlope();
          if (IsOnline)
          {
            //在线的情况下，必须先停止斜坡输出，然后再把输出类型设置为无输出
            if (_res)
            {
              _manager.OnModuleSlopeStatusChanged(SourceType.None, 0, 0, 0);
              _manager.Type = OutputType.OutputOff;
            }
          }
          else
          {
            _manager.OnModuleSlopeStatusChanged(SourceType.None, 0, 0, 0);
            _manager.Type = OutputType.OutputOff;
          }
        }
        else if (curType != OutputType.OutputOff)
        {
          // Other active types, such as stepping, stop through StopAutoStep. When output is
          // already off, CloseOutput drives the device to zero.
          _res = OutputManagerEntity.StopAutoStep();
        }
        else
          _res = CloseOutput();
      }

      return _res;
    }

    #region 斜坡

    public virtual bool StartSlope(SlopeConfig slopeConfig)
    {
      // Sends the whole slope config to the device. Progress comes back through live data in
      // OnRunning.
      return Commands.StartSlope(slopeConfig);
    }

    public bool PauseSlope()
    {
      // Slope state codes as used here: 1 pauses, 2 continues and 3 stops.
      return Commands.SetSlopeState(1);
    }

    public bool ContinueSlope()
    {
      // SourceType.None means the device is no longer running a slope, so continuing restarts it
      // from the saved slope config.
      if (LiveData.SourceType == SourceType.None)
        // 斜坡已经结束, 重新启动斜坡
        return StartSlope(ChannelSettings.SlopeConfig);
      else
        return Commands.SetSlopeState(2);
    }

    public bool StopSlope()
    {
      // If the device is already idle, only the local manager is moved to the none state, and no
      // command is sent.
      if (LiveData.SourceType == SourceType.None)
      {
        OutputManagerWithSlope _manager = OutputManagerEntity as OutputManagerWithSlope;
        if (_manager != null)
        {
          _manager.OnModuleSlopeStatusChanged(SourceType.None, 0, 0, 0);
          return true;
        }
        else
        {
          return false;
        }
      }
      else
      {
        LogHelper.WriteDebug(typeof(CurrentOutputModule), "ww");
        return Commands.SetSlopeState(3);
      }
    }

    #endregion 斜坡

    #endregion IOutputable接口

    #region IGetSourceValue接口

    /// <summary>
    /// Finds the serial client behind either dispatcher type. The async dispatcher clears its
    /// received data first. Other dispatcher types return false. Only the host port rate changes
    /// here; the device is not told.
    /// </summary>
    protected bool SetCommClientBaudRate(IDispatcher dispacther, Int32 baudRate)
    {
      iSerialCommClient client = null;
      if (dispacther is iCppiV2Dispatcher)
      {
        var cppi = dispacther as iCppiV2Dispatcher;
        client = cppi.Client as iSerialCommClient;
      }
      else if (dispacther is AsyncICppiV2Dispatcher)
      {
        var cppi = dispacther as AsyncICppiV2Dispatcher;
        cppi.ClearReceived();
        client = cppi.Client as iSerialCommClient;
      }

      if (client != null)
      {
        client.Client.BaudRate = baudRate;
        return true;
      }
      return false;
    }

    public bool ChangeBaudRate(int baudrate)
    {
      // Opens the port if needed, then tells the device its new rate with two stop bits. The 100
      // ms pause comes before the host port switches to the same rate.
      if (!(this.Dispatcher as AsyncICppiV2Dispatcher).Client.IsOpen)
      {
        (this.Dispatcher as AsyncICppiV2Dispatcher).Client.Connect();
      }
      Commands.SetBaudrate(baudrate, StopBits.Two);
      Thread.Sleep(100);
      SetCommClientBaudRate(this.Dispatcher, baudrate);
      return true;
    }

    public void GetSourceValue(out TValue outputValue, out Unit outputUnit, out Boolean isAbsolutePressure)
    {
      // 获取设备输出电流值
      if (OutputManagerEntity.IsSlopeOutput)
      {
        outputValue = new TValue(PV.Value, PV.Decimals);
      }
      else
      {
        outputValue = new TValue(this.TargetInDisplayUnit, PV.Decimals);
      }
      outputUnit = PV.Unit;
      isAbsolutePressure = false;
    }

    #region Diagnosis & Exception

    /// <summary>
    /// Gives a flag of 0 or 1 followed by the codes that are set. For example, with D_3V_ERR and
    /// AD_REF_ERR set, "1,201,204," is trimmed to "1,201,204". With none set, "0," becomes "0".
    /// </summary>
    public string GetDiagnosisCode()
    {
      StringBuilder sb = new StringBuilder();
      string str_Type = "0";
      if (LiveData.DiagnosisData.D_3V_ERR)
      {
        str_Type = "1";
        sb.Append("201,");
      }
      if (LiveData.DiagnosisData.AD_PWR_ERR)
      {
        str_Type = "1";
        sb.Append("203,");
      }
      if (LiveData.DiagnosisData.AD_REF_ERR)
      {
        str_Type = "1";
        sb.Append("204,");
      }
      if (LiveData.DiagnosisData.AD1_REF_DET_ERR)
      {
        str_Type = "1";
        sb.Append("205,");
      }
      if (LiveData.DiagnosisData.AD1_TMP_ERR)
      {
        str_Type = "1";
        sb.Append("206,");
      }
      if (LiveData.DiagnosisData.AD1_DLDO_PSM_ERR)
      {
        str_Type = "1";
        sb.Append("208,");
      }
      if (LiveData.DiagnosisData.AD1_ALDO_PSM_ERR)
      {
        str_Type = "1";
        sb.Append("209,");
      }

      string str_Value = str_Type + "," + sb.ToString();
      return str_Value.Trim(new char[] { ',' });
    }

    /// <summary>
    /// Same format as GetDiagnosisCode. With only STM32Error set, the result is "1,302".
    /// </summary>
    public string GetExceptionCode()
    {
      StringBuilder sb = new StringBuilder();
      string str_Type = "0";
      if (LiveData.Power24VError)
      {
        str_Type = "1";
        sb.Append("301,");
      }
      if (LiveData.STM32Error)
      {
        str_Type = "1";
        sb.Append("302,");
      }

      string str_Value = str_Type + "," + sb.ToString();
      return str_Value.Trim(new char[] { ',' });
    }

    #endregion Diagnosis & Exception

    #endregion IGetSourceValue接口

    #region IQSModule接口

    public event OnModuleStatusChangedEventHandler OnModuleStatusChanged;

    #endregion IQSModule接口

    #region 通道接口 ICChannel

    public IDispatcher Dispatcher
    {
      // Commands is set in the constructor, so the null branch only matters before construction
      // finishes.
      get
      {
        if (Commands != null)
          return Commands.Dispatcher;
        else
          return null;
      }
    }

    #endregion 通道接口ICChannel

    #region 模块相关

    #region 模块属性

    /// <summary>
    /// 4mA输出模块，预先定义
    /// </summary>
    public override ModuleType ModuleType
    {
      get
      {
        ModuleType _res = ModuleType.System;
        // Out4mA and Out420mA map to the embedded module types. Any other function type reports
        // System.
        switch (FunctionType)
        {
          case FunctionType.Out4mA:
            _res = ModuleType.EmbeddedOut4mA;
            break;
          case FunctionType.Out420mA:
            _res = ModuleType.EmbeddedOut420mA;
            break;
        }
        return _res;
      }
    }

    public String SN
    {
      get { return sn; }
      set { sn = value; }
    }

    public String DeviceType
    {
      get { return deviceType; }
      set { deviceType = value; }
    }

    public virtual iVersion SWVersion
    {
      get
      {
        return swVersion;
      }

      set
      {
        swVersion = value;
      }
    }

    public virtual iVersion HWVersion
    {
      get
      {
        return hwVersion;
      }
    }

    public ModuleStatus ModuleStatus
    {
      get
      { return moduleStatus; }
      protected set
      {
        if (moduleStatus != value)
        {
          moduleStatus = value;
          if (OnModuleStatusChanged != null)
            OnModuleStatusChanged(this, value);
        }
      }
    }

    public virtual IChannel[] Channels
    {
      get
      {
        // The module exposes itself as its only channel.
        return new IChannel[] { this };
      }
    }

    public IChannel Channel
    {
      get
      {
        return this;
      }
    }

    public override bool IsOnline
    {
      get
      {
        // Only BUSY counts as online. INITIALIZED does not, which changes how StopAllOutputs
        // resets slope state.
        return ModuleStatus == ModuleStatus.BUSY;
      }
    }

    #endregion 模块属性

    public bool Initialize()
    {
      // Burst is turned off first, so the identity queries run while the device is not pushing
      // data. The version and serial reads abort on failure; the device type read is best effort.
      if (!StopBurst()) return false;
      if (!Commands.GetFirmwareVersion(out swVersion))
      {
        return false;
      }
      if (!Commands.GetHardwareVersion(out hwVersion)) return false;
      if (!Commands.GetSerialNumber(out sn)) return false;
      Commands.GetDeviceType(out deviceType);

      InnerRange = new TRange("", (Int32)0, 0.0, 25.0, ElectricUnit.mA, string.Empty, 6);
      Range = new TRange(InnerRange);
      // The raw variable follows InnerRange and the rest follow Range. PV and SV point again to
      // TaredVar, as in the constructor.
      this.SensorRawVar = new TVar(InnerRange);
      this.SensorTrimmedVar = new TVar(Range);
      this.FilterVar = new TVar(Range);
      this.TaredVar = new TVar(Range);
      this.ScaledVar = new TVar(Range);
      this.PV = this.SV = this.TaredVar;
      this.Name = InnerRange.RangeText;
      // Setting INITIALIZED raises OnModuleStatusChanged if the status changed.
      ModuleStatus = ModuleStatus.INITIALIZED;

      return true;
    }

    /// <summary>
    /// Defaults to 10. DoConnect sets 15 when auto-upload is accepted and 3 when it is refused.
    /// </summary>
    private Int32 _retryCount = 10;

    public int MaxFailerCount
    {
      get { return _retryCount; }
    }

    /// <summary>
    /// DoConnect sets 100 ms with auto-upload and 330 ms with polling.
    /// </summary>
    private int _runnigPollingInterval = 200;  //单位是ms

    public int RunningPollingInterval
    {
      get { return _runnigPollingInterval; }
    }

    void IExternalChannel.SetModuleStatus(ModuleStatus status)
    {
      // This interface-only entry is the one place the hooks change ModuleStatus from outside.
      ModuleStatus = status;
    }

    #region

    bool IExternalChannel.DoHandShake()
    {
      return true;
    }

    bool IExternalChannel.DoInitialize()
    {
      // The device and port move to 9600 before burst is stopped and the identity is read.
      ChangeBaudRate(9600);
      StopBurst();
      return Initialize();
    }

    /// <summary>
    /// Tries a 100 ms auto-upload first. If that is refused, the unit is treated as lacking
    /// auto-upload, so fewer retries and slower polling are used. IsBurst is set to false in that
    /// case, so live data is requested by polling.
    /// </summary>
    bool IExternalChannel.DoConnect()
    {
      _retryCount = 15;
      this._runnigPollingInterval = 100;

      // 设置设备为自动传送模式 AND 更新传送时间间隔
      bool autoUpload = Commands.SetAutoUpload(true, true, 100);
      if (!autoUpload)
      {
        //如果一开始就没有设置成自动传送，说明老的模块不支持自动传送，这时再试就毫无意义
        _retryCount = 3;
        _runnigPollingInterval = 330;
      }

      IsBurst = autoUpload;

      // The profile config is applied only after the live-data mode has been chosen.
      SetConfig(ProfileConfig);
      return true;
    }

    bool IExternalChannel.DoOnlineWork()
    {
      return OnRunning();
    }

    bool IExternalChannel.DoOfflineWork()
    {
      // Outputs are stopped while the port is still at its running rate. After that only the host
      // port moves to 4800.
      StopAllOutputs();
      SetCommClientBaudRate(Commands.Dispatcher, 4800);
      return true;
    }

    #endregion

    #region Private Fields

    private iSerialCommClient CommClient;
    private AutoResetEvent _BoardSlopeStateFresh_ResetEvent;
    private CurrentOutputChannelSettings _channelSettins = null;
    protected TXferFunction _tXferFunction;

    // 模块状态的更新时间间隔
    private int livedataInterval = 200;
    /// <summary>
    /// prePollingInterval keeps the interval that was in effect before the last change.
    /// </summary>
    private int prePollingInterval = 200, pollingInterval = 200;
    private string sn = string.Empty, deviceType = string.Empty;
    private iVersion swVersion = iVersion.Default;
    private iVersion hwVersion = iVersion.Default;
    private ModuleStatus moduleStatus = ModuleStatus.UNINITIALIZED;
    private int _runMode = 0;

    /// <summary>
    /// 轮询的时间，单位ms，数据类型和设置的时间一致
    /// </summary>
    public int PollingInterval
    {
      get { return pollingInterval; }
      private set
      {
        // The old value is kept only when it is positive, so a zero or negative interval never
        // becomes the previous one.
        if (pollingInterval > 0) prePollingInterval = pollingInterval;
        pollingInterval = value;
      }
    }

    #endregion Private Fields

    public int RunMode { get => _runMode; set => _runMode = value; }

    #region Class  ResetEvent

    private AutoResetEvent suspendRunningEvent = new AutoResetEvent(false);

    #endregion

    #region OnRunning

    private Thread tRunning = null;
    private Boolean bExitRunningThread = false;

    private Boolean OnRunning()
    {
      // runFlag stays 0, so a polled read always passes true to Commands.GetLiveData.
      Int32 runFlag = 0;
      CurrentOutPutLiveData liveData;

      // 这只是用来标记斜坡运行的状态变化的
      SourceType preSourceType = SourceType.None;
      Byte preSlopeStage = 0;
      Byte preSlopeState = 0;
      UInt32 preSlopeCount = 0;
      Boolean bOutputStatusChanged = false;

      if (GetLiveData(runFlag, out liveData))
      {
        // The previous slope fields are saved before LiveData is replaced, so the change test can
        // compare old with new.
        preSourceType = this.LiveData.SourceType;
        preSlopeStage = this.LiveData.SlopeStage;
        preSlopeState = this.LiveData.SlopeState;
        preSlopeCount = this.LiveData.SlopeCount;
        bOutputStatusChanged = false;

        this.LiveData = liveData;

        //SourceSlope 源泉的斜坡输出状态是否发生变化
        if (!(preSourceType == this.LiveData.SourceType &&
          (this.LiveData.SourceType != SourceType.Slope || (
            preSlopeStage == this.LiveData.SlopeStage &&
            preSlopeState == this.LiveData.SlopeState &&
            preSlopeCount == this.LiveData.SlopeCount))))
          bOutputStatusChanged = true;

        // 当前输出的值
        SetProcessValues(new Double[] { this.LiveData.SourceValue });

        // On a change, the reset event is set first and the manager then receives the new slope
        // status.
        OutputManagerWithSlope manager = ((IOutputable)this).OutputManagerEntity as OutputManagerWithSlope;
        if (manager != null && bOutputStatusChanged)
        {
          // 让线程BoardSlopeStateFreshEntity继续
          BoardSlopeStateFresh_ResetEvent.Set();
          // 斜坡输出状态
          manager.OnModuleSlopeStatusChanged(this.LiveData.SourceType, this.LiveData.SlopeStage, this.LiveData.SlopeState, this.LiveData.SlopeCount);
        }

        return true;
      }

      return false;
    }

    private Boolean GetLiveData(Int32 runFlag, out CurrentOutPutLiveData liveData)
    {
      try
      {
        // In burst mode the last pushed frame is parsed only when its status is OK. Otherwise
        // control falls through and returns false.
        if (IsBurst)
        {
          var block = (Dispatcher as AsyncICppiV2Dispatcher).ReadLastBurstData();
          if (iCppiV2Telegram.IsStatusOk(block))
            return CurrentOutPutLiveData.Parse(block.Block, out liveData);
        }
        else
          return Commands.GetLiveData(runFlag == 0, out liveData);
      }
      catch (Exception ex)
      {
        // Read or parse exceptions are logged with their stack trace, and the cycle reports
        // failure with a default value.
        LogHelper.WriteInfo(typeof(CurrentOutputModule), ex.StackTrace);
      }

      liveData = default(CurrentOutPutLiveData);
      return false;
    }

    #endregion

    #endregion 模块相关
  }
}
