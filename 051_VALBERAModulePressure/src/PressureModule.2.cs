/*
 * Drives one pressure module over an ASCII command link and presents it as its own single channel.
 * Initialize reads the firmware version, an optional quartz work mode, the serial number and the
 * range, retrying each step. It then builds the range, the over-range limits and the chain of
 * pressure variables. Start registers a stabilization task and starts a background loop that feeds
 * the latest filtered value into the stability samples. Each DoOnlineWork call takes one reading,
 * either from burst data or by polling, and passes it to SetProcessValues, which filters it,
 * checks it against the over-range limits, tares it and feeds statistics. Configuration changes go
 * through SetConfig and the lazily loaded channel settings, which are keyed by serial number.
 */
namespace VALBERA.Module.Pressure
{
    using VALBERA.Module.BaseChannels;
    using VALBERA.Module.Base;
    using VALBERA.Module.ChannelConfigs;
    using VALBERA.Module.Common;
    using VALBERA.Module.Functions;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Threading;
    using System.Text;
    using SelreFen.Application.Core;
    using SelreFen.Comm.Core;
    using SelreFen.Comm.Dispatcher;
    using SelreFen.Protocols.Ascii;
    using VALBERA.Core;
    using VALBERA.Core.Platform;
    using VALBERA.Core.Settings;
    using SelreFen.Conversion;
    using SelreFen.IO.Log;

    /// <summary>
    /// Serves as both the module and its only channel: Channels and Channel both hand back this
    /// same instance.
    /// </summary>
    public class PressureModule : PressureChannel, IModule, IGetSourceValue
    {
        /// <summary>
        /// Tried in this order by MatchBaudRate; the first rate at which the module answers a
        /// firmware version query is the one kept.
        /// </summary>
        public static readonly int[] BaudRates = { 4800, 9600 };

        #region fields

        /// <summary>
        /// Registered with StabilizationManager in Start and removed in Stop; its callback is
        /// ControllerStabilizingTask.
        /// </summary>
        private StabilzingTask _StabilizingTask = null;
        /// <summary>
        /// Runs UpdateSamplePoint, which loops for as long as stabilizeUpdateThreadRunning stays
        /// true.
        /// </summary>
        private Thread _stabilizingUpdateTask = null;

        private bool firstTem = true;
        private int temperatureReadCount = 0;
        /// <summary>
        /// Start sets this before the thread starts, so the loop's first check passes; Stop clears
        /// it, and the loop ends after its current sleep.
        /// </summary>
        private bool stabilizeUpdateThreadRunning = false;
        /// <summary>
        /// Sleep period of the sample loop. The same value is passed to UpdateMeasureSamples as the
        /// sample interval, so the stability window is counted in these same 330 ms steps.
        /// </summary>
        private int updateStabilizeInterval = 330;//ms
        /// <summary>
        /// Written by SetProcessValues on the reading thread and read by the sample loop; it stays
        /// NaN until the first reading arrives.
        /// </summary>
        private float stabilizingPoint = float.NaN;
        //----------------
        private OnModuleStatusChangedEventHandler _OnModuleStatusChanged = null;

        /// <summary>
        /// Filled by GetSerialNumber during Initialize; it is also the key under which channel
        /// settings are loaded and saved.
        /// </summary>
        private string sn = string.Empty;
        /// <summary>
        /// Assign through SWVersion rather than directly, because the setter also derives Model,
        /// IsQuartzSensor and IsFactoryCalibrationEnable.
        /// </summary>
        private iVersion swVersion = iVersion.Default;
        /// <summary>
        ///Get the version of motherboard window hold
        /// </summary>
        private iVersion hwVersion = iVersion.Default;
        /// <summary>
        /// Starts OFFLINE, so IsOnline reads false until some caller sets the status to RUNNING.
        /// </summary>
        private ModuleStatus moduleStatus = ModuleStatus.OFFLINE;

        /// <summary>
        /// Holds the filtered value in kPa captured by the previous ZeroLimitedMatched read;
        /// GetPressureTypeDelta adds it to the barometric value for absolute ranges.
        /// </summary>
        private double delta_kPa = 0;

        /// <summary>
        /// Created on first access of ChannelSettings and cached from then on.
        /// </summary>
        private PressureChannelSettings _channelSettings = null;

        //做溢出判断的阀值
        private double _OverRangeHighLimitInkPaG = double.NaN; //表压,IsRow = false
        /// <summary>
        /// All eight limits stay NaN until SetOverrangeLimits runs. Any comparison with NaN is
        /// false, so before Initialize both IsOverRange and IsOverRangeAlarm evaluate to false.
        /// </summary>
        private double _OverRangeHighHighLimitInkPaG = double.NaN;
        private double _OverRangeLowLimitInkPaG = double.NaN;
        private double _OverRangeLowLowLimitInkPaG = double.NaN;
        private double _OverRangeHighLimitInkPaA = double.NaN; //绝压,IsRow = false
        private double _OverRangeHighHighLimitInkPaA = double.NaN;
        private double _OverRangeLowLimitInkPaA = double.NaN;
        private double _OverRangeLowLowLimitInkPaA = double.NaN;

        #endregion

        /// <summary>
        /// Read only in burst mode, where RunMode == 0 is passed as the flag to ReadLastBurstData.
        /// </summary>
        public int RunMode { get; set; }

        /// <summary>
        /// Takes one reading. On success it stores the reading in Livedata, pushes it through the
        /// processing chain and raises the process value event. When no reading is available it
        /// returns false and leaves every variable untouched.
        /// </summary>
        public bool DoOnlineWork()
        {
            if (GetLiveData(out PMLiveData temp1))
            {
                // update pressure
                Livedata = temp1;
                // The pressure in kPa fills both the filter input slot and the raw slot. The
                // barometric PV, converted to kPa, fills the third slot, which SetProcessValues
                // reads as the temperature argument.
                SetProcessValues(PType, Livedata.PressurekPa, Livedata.PressurekPa, Unit.Convert(BMP.Entity.PV.Value, BMP.Entity.PV.Unit, PressureUnit.kPa));

                // trigger event
                TriggerOnProcessValueChanged();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Order matters here: the task is registered first, and the loop flag is set before the
        /// thread starts.
        /// </summary>
        public void Start()
        {
            //添加PM模块的稳定时间任务
            _StabilizingTask = new StabilzingTask(null, ControllerStabilizingTask);
            StabilizationManager.Entity.Add(_StabilizingTask);

            // This must be true before Start is called on the thread, otherwise UpdateSamplePoint
            // exits at its first check.
            stabilizeUpdateThreadRunning = true;
            _stabilizingUpdateTask = new Thread(UpdateSamplePoint);
            VALBERA.Core.Helper.SetThreadAffinity(_stabilizingUpdateTask);
            _stabilizingUpdateTask.Start();
        }
        /// <summary>
        /// Resets the channel and signals the sample loop to end without waiting for it. It then
        /// marks the module unstable and unregisters the stabilization task.
        /// </summary>
        public void Stop()
        {
            this.Reset();
            stabilizeUpdateThreadRunning = false;

            // Cleared here so that no stable state from before the stop is reported afterwards.
            Stabled = false;

            StabilizationManager.Entity.Remove(_StabilizingTask);

            _stabilizingUpdateTask = null;
        }

        /// <summary>
        /// Expects the filter input in kPa at index 0, the raw value at index 1 and the temperature
        /// at index 2. Index 2 is read before any length check, so at least three values are
        /// needed; the Length &gt; 1 test only guards the raw value. The order is: raw and trimmed,
        /// then filter, FilterVar, over-range flags, stability point, tare, TaredVar, event, and
        /// finally statistics.
        /// </summary>
        public override bool SetProcessValues(PressureType dataPType, params double[] processValues)
        {
            float temperature = (float)processValues[2];
            double filterResult = processValues[0];

            if (processValues.Length > 1 && SensorRawVar != null)
                TVar.SetValue(SensorRawVar, processValues[1], PressureUnit.kPa);

            TVar.SetValue(SensorTrimmedVar, filterResult, PressureUnit.kPa);

            if (Filter.IsRunning)
            {
                // The filter receives the inner range span converted to kPa along with the value,
                // so filter settings scale with the sensor's full span.
                filterResult = Filter.GetFilterResult(filterResult, SelreFen.Application.Core.PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit));
            }
            TPressureVar.SetTypeAndValue(FilterVar as TPressureVar, filterResult, PressureUnit.kPa, InnerRange.PType, temperature);

            //------------------------------------------------
            //更新溢出判断标志
            if (InnerRange.PType == PressureType.Absolute)
            {
                // The check runs on the filtered value before tare, so taring never changes the
                // alarms. For example, with absolute limits of 0 and 105 kPa, a filtered reading
                // of 106 kPa sets IsOverRange.
                IsOverRange = filterResult < OverRangeLowLimitInkPaA || filterResult > OverRangeHighLimitInkPaA;
                IsOverRangeAlarm = filterResult < OverRangeLowLowLimitInkPaA || filterResult > OverRangeHighHighLimitInkPaA;
            }
            else
            {
                // Gauge ranges are compared against the gauge limits. Both sets of limits are
                // computed in kPa, which matches the kPa value held in filterResult.
                IsOverRange = filterResult < OverRangeLowLimitInkPaG || filterResult > OverRangeHighLimitInkPaG;
                IsOverRangeAlarm = filterResult < OverRangeLowLowLimitInkPaG || filterResult > OverRangeHighHighLimitInkPaG;
            }
            //------------------------------------------------

            //采用Filter处理后的结果计算稳定时间
            stabilizingPoint = (float)filterResult;

            //对filters处理后的结果进行Tare
            if (TareFunc.IsRunning)
            {
                // Tare comes last, so only TaredVar and the statistics see the tared value.
                filterResult = TareFunc.GetTaredValue(filterResult, PressureUnit.kPa);
            }

            TPressureVar.SetTypeAndValue(TaredVar as TPressureVar, filterResult, PressureUnit.kPa, InnerRange.PType, temperature);

            // The event is raised before statistics are updated, so handlers see the new value
            // while the max, min and average still reflect the previous set.
            TriggerOnTaredVarChanged(TaredVar);

            // Statistics accumulate the value stored in TaredVar. The max, min and average shown
            // through SV, TV and FV are therefore tared readings.
            if (DataStatisticFunc.IsRunning) DataStatisticFunc.AddNewValue(TaredVar.Value);

            return true;
        }
        /// <summary>
        /// Called by StabilizationManager. While the module is online, Stabled follows the sample
        /// statistics when stability detection runs and is false otherwise. While offline, Stabled
        /// is left as it is.
        /// </summary>
        private void ControllerStabilizingTask()
        {
            PressureModule module = this;
            if (module.IsOnline)
            {
                if (module.IsStableRunning)
                {
                    //update sample
                    module.Stabled = module.MeasureFuncSample.Statistics.StatisticInfo.IsStabled();
                }
                else
                {
                    module.Stabled = false;
                }
            }
        }
        /// <summary>
        /// live data
        /// </summary>
        /// <param name="liveData"></param>
        /// <returns></returns>
        public bool GetLiveData(out PMLiveData liveData)
        {
            // Burst mode parses only the last burst line, and only if it starts with "*P"; any
            // other line falls through to the failure result. Polling mode asks the module with
            // ReadPV. On failure the output is NaN in kPa and the method returns false.
            float pressure;			//与模块PV值有出入采用Float？
            string unitText = string.Empty;
            SelreFen.Application.Core.PressureUnit unit;

            if (IsBurst)
            {
                //burst mode
                var lastData = (Dispatcher as AsyncAsciiDispatcher).ReadLastBurstData(RunMode == 0);
                if (!string.IsNullOrEmpty(lastData) && lastData.StartsWith("*P"))
                {
                    AnalizeStr(lastData, out pressure, out unitText);
                    // The cast with as yields null when the name is not a known pressure unit.
                    unit = Units.GetUnitByName(unitText) as SelreFen.Application.Core.PressureUnit;

                    liveData = new PMLiveData(pressure, unit);
                    float temp;
                    PMCommands.GetModuleTemperature(out temp);
                    return true;
                }
            }
            else
            {
                //polling mode
                if (PMCommands.ReadPV(out pressure, out unitText))
                {
                    unit = Units.GetUnitByName(unitText) as SelreFen.Application.Core.PressureUnit;

                    liveData = new PMLiveData(pressure, unit);
                    return true;
                }
            }

            liveData = new PMLiveData(float.NaN, SelreFen.Application.Core.PressureUnit.kPa);
            return false;
        }
        public bool GetContinuousLiveData(out List<float> datas)
        {
            // The unit stays null until the first line whose unit name resolves. That unit then
            // applies to every later line in the batch.
            SelreFen.Application.Core.PressureUnit unit = null;
            float pressure;
            string unitText = string.Empty;


            datas = new List<float>();
            // Lines that are empty or do not start with "*P" are skipped. The method returns true
            // even when the resulting list is empty.
            List<string> burstDataStrs = (Dispatcher as AsyncAsciiDispatcher).ReadBurstDataList();
            for (int i = 0; i < burstDataStrs.Count; i++)
            {
                if (!string.IsNullOrEmpty(burstDataStrs[i]) && burstDataStrs[i].StartsWith("*P"))
                {
                    AnalizeStr(burstDataStrs[i], out pressure, out unitText);
                    if (unit == null)
                        unit = Units.GetUnitByName(unitText) as SelreFen.Application.Core.PressureUnit;
                    if (unit != null)
                        datas.Add(Unit.Convert(pressure, unit, PUnit));
                }
            }
            return true;
        }

        private void AnalizeStr(string temp, out float pv, out string unitText)
        {
            // Worked example: "*P   12.2434 kPa" becomes "12.2434 kPa" after the prefix is cut and
            // trimmed. The digits, '-' and '.' collect "12.2434", and the first other character
            // starts the unit text "kPa".
            pv = float.NaN;
            unitText = string.Empty;
            string temp1 = temp.Substring(2).Trim();//删除*P和开头的空格                
            int length = temp1.Length;
            /* SensorV3 解析问题，去掉前面的空格，
             * *P              12.2434 kPa
             * SensorV4 解析问题，前面没有空格
             * *P12.2673 kPa
             * */
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < length; i++)//分离字符
            {
                char c = temp1[i];
                // Only digits, the minus sign and the decimal point count as part of the number.
                // The first other character ends the number.
                if ((c >= '0' && c <= '9') || c == '-' || c=='.')
                    sb.Append(c);
                else
                {
                    // Keeps only the first space-separated token after the number. For example,
                    // "kPa G" yields "kPa". When the string holds only number characters, unitText
                    // stays empty.
                    unitText = temp1.Substring(i).Trim().Split(' ')[0];
                    break;
                }
            }
            TextConverter.TryParse(sb.ToString(), out pv);
        }
        /// <summary>
        /// 定时将稳定点加入测量样本
        /// </summary>
        private void UpdateSamplePoint()
        {
            // Adds the latest stability point every updateStabilizeInterval ms, whatever the
            // reading rate is. If no new reading arrives between two ticks, the same value is
            // added again.
            while (stabilizeUpdateThreadRunning)
            {
                if (IsStableRunning)
                    AddMeasureSampleData(stabilizingPoint);

                Thread.Sleep(updateStabilizeInterval);
            }
        }

        public int GetPMRate()
        {
            // Only rate-settable modules (EXP) are queried. The module's reported rate is returned
            // when the query succeeds; otherwise the rate stored in the settings is returned.
            if (isSupportRateSetting(this))
            {
                int driverRate;
                var getRateSuccess = PMCommands.GetMeasurementSpeed(out driverRate);
                // CurrentConfig builds a new PressureConfig on each access. The rate written below
                // goes into that object.
                var pSetting = CurrentConfig as PressureConfig;
                if (getRateSuccess)
                {
                    pSetting.PMReadingRate = driverRate;
                }
                return pSetting.PMReadingRate;
            }
            else
            {
                // Modules that cannot set a rate only report the rate kept in their channel
                // settings.
                var pSetting = ChannelSettings as PressureChannelSettings;
                return pSetting.PMReadingRate;
            }
        }
        public bool SetPMRate(int rate)
        {
            // Any module that is not EXP gets false at once, without any command being sent.
            if (isSupportRateSetting(this))
            {
                // Model and SWVersion are passed along with the rate, so the command depends on
                // the identification done in Initialize.
                bool s = PMCommands.SetMeasurementSpeed(rate, Model, SWVersion);
                if (s)
                {
                    var pSetting = ChannelSettings as PressureChannelSettings;
                    pSetting.PMReadingRate = rate;
                    // Only the general config is saved, because the reading rate is part of it and
                    // no advanced settings changed.
                    this.SaveChannelSettings(false);
                }
                return s;
            }
            return false;
        }
        /// <summary>
        /// 校准完成后：恢复速度；并设定Config的速度值
        /// </summary>
        public void InitPMRate()
        {
            // For EXP modules, the stored rate is written with up to three attempts, and the rate
            // the module actually reports is then stored. Other modules get a fixed rate in their
            // settings, 10 for firmware category "PMK2005" and 3 for the rest.
            if (isSupportRateSetting(this))
            {
                var pSetting = ChannelSettings as PressureChannelSettings;
                int currentRate = pSetting.PMReadingRate;
                // Stops at the first success. For example, if the first write fails and the second
                // succeeds, two writes are sent.
                for (int i = 0; i < 3; i++)
                {
                    if (SetPMRate(currentRate))//将应用程序设定的速度值写进去
                    {
                        break;
                    }
                }

                int tempSpeed;
                // The rate is read back whether or not any write succeeded, so the settings hold
                // the module's real speed whenever it can be read.
                var getSpeedSuccess = PMCommands.GetMeasurementSpeed(out tempSpeed);
                if (getSpeedSuccess)
                {
                    //存放在 ModuleSettings下，其他程序使用的时候更新模块速率
                    pSetting.PMReadingRate = tempSpeed;
                    this.SaveChannelSettings(false);
                }
            }
            else
            {
                //···················for MK2005 use·························

                //把channelSettings里的速度改了
                var pSetting = ChannelSettings as PressureChannelSettings;
                pSetting.PMReadingRate = 3;
                if (SWVersion.Category == "PMK2005")
                {
                    pSetting.PMReadingRate = 10;
                }
                this.SaveChannelSettings(false);
                // The stability config is applied again, which rebuilds the sample window and
                // clears the collected samples.
                if (IsStableRunning) ChannelSetting_OnChFuncItemConfigChanged(FeatureType.StabilityDetection);
            }
        }

        #region IModule ==========================================================================

        #region OnModuleStatusChanged Event ---------------------------------------------------------

        /// <summary>
        /// Add and remove are synchronized. The ModuleStatus setter raises the event only when the
        /// status actually changes.
        /// </summary>
        public event OnModuleStatusChangedEventHandler OnModuleStatusChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this._OnModuleStatusChanged += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this._OnModuleStatusChanged -= value; }
        }

        #endregion------------------------------------------------------------------------------------
        public override ModuleType ModuleType
        {
            get
            {
                // Any function type other than PM, BaP or EXP is reported as Xmitter.
                var result = ModuleType.Xmitter;
                switch (this.FunctionType)
                {
                    case FunctionType.PM://压力
                        result = ModuleType.PM;
                        break;
                    case FunctionType.BaP://大气压
                        result = ModuleType.Baro;
                        break;
                    case FunctionType.EXP://电气转换器
                        result = ModuleType.EXP;
                        break;
                }
                
                return result;
            }
        }

        public IDispatcher Dispatcher
        {
            // This is the dispatcher passed to the constructor, held by the command wrapper.
            get { return PMCommands.Dispatcher; }
        }

        public string SN
        {
            get { return sn; }
            protected set { sn = value; }
        }

        /// <summary>
        /// Get the version of PM firmware
        /// </summary>
        public virtual iVersion SWVersion
        {
            get { return swVersion; }
            protected set
            {
                swVersion = value;
                // Assigning the version derives the model and feature flags. Initialize relies on
                // this before it reads the serial number, which needs Model.
                SetPressureModuleFeatures(this, value);
            }
        }

        /// <summary>
        /// Get the version of motherboard window hold
        /// </summary>
        public virtual iVersion HWVersion
        {
            get { return hwVersion; }
            private set { hwVersion = value; }
        }

        public virtual ModuleStatus ModuleStatus
        {
            get { return moduleStatus; }
            // Nothing happens when the value is unchanged. For example, RUNNING to OFFLINE raises
            // the event once, while OFFLINE to OFFLINE raises nothing.
            protected set
            {
                if (moduleStatus != value)
                {
                    moduleStatus = value;

                    // InnerRange is emptied before the event is raised, so handlers already see
                    // the empty range for OFFLINE or NOSENSOR.
                    if (moduleStatus == ModuleStatus.OFFLINE || moduleStatus == ModuleStatus.NOSENSOR)
                        InnerRange = TPressureRange.Empty;

                    if (_OnModuleStatusChanged != null)
                        _OnModuleStatusChanged(this, value);
                }
            }
        }

        public virtual IChannel[] Channels { get { return new IChannel[] { this }; } }

        public override bool IsOnline
        {
            // Only RUNNING counts as online. Setting the property to false always maps to OFFLINE,
            // never to NOSENSOR.
            get { return ModuleStatus == ModuleStatus.RUNNING; }
            protected set { ModuleStatus = value ? ModuleStatus.RUNNING : ModuleStatus.OFFLINE; }
        }

        public IChannel Channel
        {
            get { return this; }
        }

        public virtual bool Initialize()
        {
            // 依次读版本、设置石英传感器工作模式、读序列号、读量程；每一步最多尝试4次
            int step = 0;
            // Steps run as a state machine: 0 reads the version, 1 sets the quartz mode, 10 reads
            // the serial number and 20 reads the range. int.MaxValue marks completion.
            int lastStep = step;
            int retryCount = 0;
            while (true)
            {
                switch (step)
                {
                    case 0:
                        if (PMCommands.GetFirmwareVersion(out var version))
                        {
                            SWVersion = new iVersion(version);
                            // IsQuartzSensor is known only after the SWVersion setter has run,
                            // which is why the version is read first.
                            step = IsQuartzSensor ? 1 : 10;
                        }
                        break;
                    case 1:
                        // set sensor working mode.
                        var modes = PressureType.Unknown;
                        if (PMCommands.GetQuartzSensorWorkMode(out modes))
                        {
                            // No command is sent when the sensor is already in absolute mode. If
                            // the write fails, the step stays at 1 and is retried.
                            if (modes == PressureType.Absolute || PMCommands.SetQuartzSensorWorkMode(PressureType.Absolute))
                                step = 10;
                        }
                        break;
                    case 10:
                        // 读序列号
                        if (PMCommands.GetSerialNumber(Model, out sn))
                            step = 20;
                        break;
                    case 20:
                        if (PMCommands.GetRange(out var maxRange, out var minRange, out var unitID, out var pressureType, out var accuracy))
                        {
                            var unit = Units.GetUnitById(unitID) as PressureUnit;
                            Accuracy = accuracy;
                            GetDigitLimits(this, SWVersion, out int digitLower, out int digitUpper);

                            // The margin is applied as a float literal widened to double, so 1.05f
                            // is about 1.0499999523. For maxRange 100, urv is therefore about
                            // 104.99999523 rather than exactly 105.
                            double urv = maxRange * (double)1.05f;
                            double lrv = minRange * (double)1.05f;

                            // An absolute range whose scaled upper value is negative is clamped to
                            // 0.
                            if (pressureType == PressureType.Absolute && urv < 0)
                                urv = 0;

                            // The maximum and minimum are rounded to seven decimals. The digit
                            // count comes from GetDigitLimits, which was just called.
                            InnerRange = new TPressureRange("", digitUpper, Math.Round((double)maxRange, 7), Math.Round((double)minRange, 7), unit, accuracy, urv, lrv, digitUpper, pressureType);

                            //做溢出
                            SetOverrangeLimits(InnerRange);

                            step = int.MaxValue;
                            // When the range text is longer than 20 characters, the name falls
                            // back to the minimum value followed by the unit.
                            Name = InnerRange.ToString().Length > 20 ? string.Format("{0}{1}", minRange, Units.GetUnitById(unitID)) : InnerRange.ToString();
                        }
                        break;
                }

                if (step == int.MaxValue)
                    break;

                // The counter grows only while the step stays the same. For example, four failures
                // in a row at step 0 move retryCount through 0, 1, 2 and 3, and the fourth check
                // returns false. Any step change resets it.
                if (lastStep == step)
                {
                    if (retryCount++ > 2)
                        return false;
                }
                else
                {
                    retryCount = 0;
                    lastStep = step;
                }
            }
            //get manufacture date
            PMCommands.GetMFRDate(out var mfrDate);
            // The result of the date query is not checked; whatever it returns is stored.
            MFRDate = mfrDate;
            // PRange starts as a copy of the sensor range, and SetConfig later changes its unit,
            // type and digits. SensorRawVar stays on InnerRange, while the other variables follow
            // PRange.
            PRange = new TPressureRange(InnerRange);
            SensorRawVar = new TPressureVar(InnerRange);
            SensorTrimmedVar = new TPressureVar(PRange);
            FilterVar = new TPressureVar(PRange);
            TaredVar = new TPressureVar(PRange);
            ScaledVar = new TVar(PRange);

            // PV and SV are bound to the new TaredVar, so displays read the fully processed value.
            PV = SV = TaredVar;

            // Runs last, because it uses Model, SWVersion and the settings keyed by the serial
            // number just read.
            InitPMRate();
            return true;
        }
        #endregion ==============================================================================

        #region From Old _PressureModule ========================================================

        public void SetModuleStatus(ModuleStatus status)
        {
            // Goes through the property setter, so the change check, the range clearing and the
            // event all apply.
            ModuleStatus = status;
        }
        /// <summary>
        /// 设置绝压和模块类型
        /// </summary>
        /// <param name="swVersion"></param>
        private void SetPressureModuleFeatures(PressureModule pm, iVersion swVersion)
        {
            // "DPS-EX" is tested before "DPS" because any category containing "DPS-EX" also
            // contains "DPS". An empty category gives MFC, and any unmatched non-empty category
            // gives CDP.
            if (pm == null || swVersion == null) return;

            if (swVersion.Category.IndexOf("DPS-EX") != -1)
            {
                pm.Model = PressureModelCategory.EXP;
            }
            else if (swVersion.Category.IndexOf("DPS") != -1)
            {
                pm.Model = PressureModelCategory.DPS;
            }
            else if (swVersion.Category.IndexOf("PMK") != -1)
            {
                pm.Model = PressureModelCategory.PMKII;
            }
            else if (swVersion.Category.IndexOf("273") != -1)
            {
                pm.Model = PressureModelCategory.Baro;
            }
            else
            {
                if (string.IsNullOrEmpty(swVersion.Category))
                {
                    pm.Model = PressureModelCategory.MFC;
                }
                else
                {
                    pm.Model = PressureModelCategory.CDP;
                }
            }

            // Factory calibration is disabled for MFC, for CDP 1.0 to 1.1 and for PMKII 1.0 to
            // 1.2. For example, PMKII 1.3 or CDP 2.0 enable it.
            if (pm.Model == PressureModelCategory.MFC || (pm.Model == PressureModelCategory.CDP && swVersion.Major == 1 && swVersion.Minor < 2)
                || (pm.Model == PressureModelCategory.PMKII && swVersion.Major == 1 && swVersion.Minor < 3))
            {
                pm.IsFactoryCalibrationEnable = false;
            }
            else
            {
                pm.IsFactoryCalibrationEnable = true;
            }

            // CDP with major version 3, 4 or 8 is a quartz sensor, shown with 7 digits. Every
            // other case uses 6. Digits are set only when a range already exists.
            if (pm.Model == PressureModelCategory.CDP && (swVersion.Major == 3 || swVersion.Major == 4 || swVersion.Major == 8))
            {
                pm.IsQuartzSensor = true;
                if (pm.InnerRange != null)
                    TRange.SetDigits(pm.InnerRange, 7);
            }
            else
            {
                pm.IsQuartzSensor = false;
                if (pm.InnerRange != null)
                    TRange.SetDigits(pm.InnerRange, 6);
            }
        }

        private void GetDigitLimits(PressureModule pm, iVersion swVersion,out int digitLower,out int digitUpper)
        {
            // Defaults to 4 and 6 digits. CDP quartz firmware raises the upper limit to 7 and
            // marks the module as quartz.
            digitLower = 4;
            digitUpper = 6;
            if (pm == null || swVersion == null) return;

            if (pm.Model == PressureModelCategory.CDP && (swVersion.Major == 3 || swVersion.Major == 4 || swVersion.Major == 8))
            {
                pm.IsQuartzSensor = true;
                digitLower = 4;
                digitUpper = 7;
            }
        }


        public override string ItemText
        {
            get
            {
                // Empty until Initialize creates PRange.
                return PRange != null ? PRange.RangeText : string.Empty;
            }
        }


        public PModuleCommands PMCommands { get; private set; }

        public virtual bool ZeroLimitedMatched
        {
            get
            {
                // Absolute ranges always give false. For gauge ranges, the delta stored by the
                // previous read is compared with URV times ModuleZeroLimit in kPa, and then the
                // current filtered value is stored. For example, with URV 100 kPa and a factor of
                // 0.1, a stored 12 kPa exceeds 10 kPa and gives false.
                bool result = false;

                if (!PRange.IsAbsolute)
                {
                    result = true;
                    var newValue = PressureUnit.ConverttoKPa(FilterVar.Value, FilterVar.Unit as PressureUnit);
                    if (Math.Abs(delta_kPa) > PressureUnit.ConverttoKPa((InnerRange.URV * OverRangeProfile.ModuleZeroLimit), InnerRange.PUnit))
                        result = false;

                    delta_kPa = newValue;
                }

                return result;
            }
        }

        /// <summary>
        /// if the Module supports direct calibrator
        /// </summary>
        /// <param name="PM"></param>
        /// <returns></returns>
        public static bool isSupportDirectCalibrator(PressureModule PM)
        {
            // True for EXP, or for category "CDP" with first token 3 or 5 to 8. For example, token
            // 4 gives false and token 6 gives true.
            if (PM.Model == PressureModelCategory.EXP ||
                (PM.SWVersion.Category == "CDP" && (PM.SWVersion.Token[0] == 3 || (PM.SWVersion.Token[0] > 4 && PM.SWVersion.Token[0] < 9))))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// if the Module supports sample frequency setting
        /// </summary>
        /// <param name="PM"></param>
        /// <returns></returns>
        public static bool isSupportRateSetting(PressureModule PM)
        {
            // Only EXP modules can set their sample rate. GetPMRate, SetPMRate, InitPMRate and
            // CurrentConfig all branch on this.
            if (PM.Model == PressureModelCategory.EXP) return true;
            
            return false;
        }

        public int GetDefaultRate()
        {
            // CDP gives 8 when its first version token is 1 and 3 otherwise. EXP asks the module,
            // logs the outcome and falls back to 3 when the query fails.
            switch (Model)
            {
                case PressureModelCategory.MFC:
                    return 3;
                case PressureModelCategory.CDP:
                    //(quartz only.)
                    if (SWVersion.Token[0] == 1)
                    {
                        return 8;
                    }
                    else
                    {
                        return 3;
                    }
                case PressureModelCategory.DPS:
                case PressureModelCategory.PMKII:
                    return 3;
                
                case PressureModelCategory.EXP:
                    int temp;
                    bool temp1 = PMCommands.GetMeasurementSpeed(out temp);
                    LogHelper.WriteInfo(typeof(int), temp1.ToString() + temp.ToString());
                    if (temp1)
                    {
                        return temp;
                    }
                    return 3;

                default:
                    return 3;
            }
        }
        /// <summary>
        /// Zeroing is offered only for gauge ranges, which matches the refusal of absolute ranges
        /// in ZeroLimitedMatched.
        /// </summary>
        public override bool ZeroEnable { get { return !PRange.IsAbsolute; } }

        public void GetSourceValue(out TValue outputValue, out Unit outputUnit, out bool isAbsolutePressure)
        {
            // Hands out PV, which is TaredVar after Initialize, together with its decimals and
            // unit. The absolute flag comes from the pressure type of that variable.
            outputValue = new TValue(PV.Value, PV.Decimals);
            outputUnit = PV.Unit;
            isAbsolutePressure = (PV as TPressureVar).PType == SelreFen.Application.Core.PressureType.Absolute;
        }

        public override ChannelSettings ChannelSettings
        {
            get
            {
                // The first access fixes the settings for the serial number held at that moment.
                // The change callback is hooked up, and each of the four features is then applied
                // once so the function objects match the loaded settings.
                if (_channelSettings == null)
                {
                    _channelSettings = PressureChannelSettings.GetPressureChSettings(this, SN);
                    _channelSettings.OnChannelFeatureSettingsChanged = ChannelSetting_OnChFuncItemConfigChanged;
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Filter);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Tare);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.StabilityDetection);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.DataStatistics);
                }

                return _channelSettings;
            }
        }
        public PressureChannelSettings PMChannelSettings { get { return ChannelSettings as PressureChannelSettings; } }
        public override ChannelConfig CurrentConfig
        {
            get
            {
                // A new config is built from the cached settings on every access. Changing the
                // returned object does not change the settings until it is passed to SetConfig.
                return new PressureConfig(PMChannelSettings.Digits, PMChannelSettings.UnitID, isSupportRateSetting(this), PMChannelSettings.PMReadingRate, PMChannelSettings.PType,
                    PMChannelSettings.FilterConfig, PMChannelSettings.TareConfig, PMChannelSettings.StableConfig, PMChannelSettings.DataStatisticsConfig);

            }
        }

        /// <summary>
        /// In configuration, dataItem.ModuleSettings.FormatSettings
        /// </summary>
        public override ChannelConfig ProfileConfig
        {
            get
            {
                // Loads the settings again by serial number instead of using the cached instance,
                // so the result reflects what is stored rather than what is active.
                PressureChannelSettings pressureModuleSettings = PressureChannelSettings.GetPressureChSettings(this, this.SN);
                return new PressureConfig(pressureModuleSettings.Digits, pressureModuleSettings.UnitID, isSupportRateSetting(this), pressureModuleSettings.PMReadingRate,
                    pressureModuleSettings.PType, pressureModuleSettings.FilterConfig, pressureModuleSettings.TareConfig, 
                    pressureModuleSettings.StableConfig, pressureModuleSettings.DataStatisticsConfig);

            }
        }
        public override bool SetConfig(ChannelConfig config)
        {
            bool result = false;
            bool advancedChanged = false;
            // Anything that is not a PressureConfig returns false with nothing changed.
            var pressureConfig = config as PressureConfig;
            var pressureModuleSetting = ChannelSettings as PressureChannelSettings;
            bool filterChanged = false;
            if (pressureConfig != null)
            {
                if (pressureModuleSetting.UnitID != pressureConfig.UnitID)
                {
                    pressureModuleSetting.UnitID = pressureConfig.UnitID;
                    filterChanged = true;
                }
                if (pressureModuleSetting.PType != pressureConfig.PType)
                {
                    pressureModuleSetting.PType = pressureConfig.PType;
                    filterChanged = true;
                }
                if (pressureModuleSetting.Digits != pressureConfig.Digits)
                {
                    pressureModuleSetting.Digits = pressureConfig.Digits;
                }

                //模块的计量单位和通道的计量单位不同
                TPressureRange.SetPUnitAndPType(PRange, (PressureUnit)Units.GetUnitById(pressureModuleSetting.UnitID),
                   pressureModuleSetting.PType, InnerRange);
                TRange.SetDigits(PRange, pressureModuleSetting.Digits);
                
                TVar.SetUnit(FilterVar, PRange.Unit, PRange.Digits, PRange.Decimals);
                TVar.SetUnit(TaredVar, PRange.Unit, PRange.Digits, PRange.Decimals);
                // Falls back to 100 when no atmosphere provider is set. The value is used only for
                // the gauge and absolute conversion of the two variables below.
                double atmosphere = 100;
                if (GetAtmosphere != null)
                    atmosphere = GetAtmosphere();
                TPressureVar.SetPType(FilterVar as TPressureVar, PRange.PType, atmosphere);
                TPressureVar.SetPType(TaredVar as TPressureVar, PRange.PType, atmosphere);

                // Advanced sections are compared with !=, and each change marks the advanced
                // config for saving.
                if (pressureModuleSetting.DataStatisticsConfig != pressureConfig.DataStatisticsConfig)
                {
                    advancedChanged = true;
                    pressureModuleSetting.DataStatisticsConfig = pressureConfig.DataStatisticsConfig;
                }
                if (pressureModuleSetting.FilterConfig != pressureConfig.FilterConfig)
                {
                    advancedChanged = true;
                    pressureModuleSetting.FilterConfig = pressureConfig.FilterConfig;
                }
                if (pressureModuleSetting.TareConfig != pressureConfig.TareConfig)
                {
                    filterChanged = true;
                    advancedChanged = true;
                    pressureModuleSetting.TareConfig = pressureConfig.TareConfig;
                }
                if (pressureModuleSetting.StableConfig != pressureConfig.StableConfig)
                {
                    advancedChanged = true;
                    pressureModuleSetting.StableConfig = pressureConfig.StableConfig;
                }
                // A change of unit, pressure type or tare would mix values on different bases, so
                // the statistics restart.
                if (filterChanged) this.DataStatisticFunc.Reset();

                // Listeners get a freshly built config. The general settings are always saved; the
                // advanced ones only when a section changed.
                TriggerOnChannelConfigChanged(CurrentConfig);
                SaveChannelSettings(advancedChanged);
                result = true;
            }

            return result;
        }

        //存储 OverRange 阀值
        public double OverRangeHighLimitInkPaG { get { return _OverRangeHighLimitInkPaG; } protected set { _OverRangeHighLimitInkPaG = value; } }
        /// <summary>
        /// Limits are held in kPa for both pressure types, so SetProcessValues can compare them
        /// with the kPa filter result without conversion.
        /// </summary>
        public double OverRangeHighHighLimitInkPaG { get { return _OverRangeHighHighLimitInkPaG; } protected set { _OverRangeHighHighLimitInkPaG = value; } }
        public double OverRangeLowLimitInkPaG { get { return _OverRangeLowLimitInkPaG; } protected set { _OverRangeLowLimitInkPaG = value; } }
        public double OverRangeLowLowLimitInkPaG { get { return _OverRangeLowLowLimitInkPaG; } protected set { _OverRangeLowLowLimitInkPaG = value; } }
        public double OverRangeHighLimitInkPaA { get { return _OverRangeHighLimitInkPaA; } protected set { _OverRangeHighLimitInkPaA = value; } }
        public double OverRangeHighHighLimitInkPaA { get { return _OverRangeHighHighLimitInkPaA; } protected set { _OverRangeHighHighLimitInkPaA = value; } }
        public double OverRangeLowLimitInkPaA { get { return _OverRangeLowLimitInkPaA; } protected set { _OverRangeLowLimitInkPaA = value; } }
        public double OverRangeLowLowLimitInkPaA { get { return _OverRangeLowLowLimitInkPaA; } protected set { _OverRangeLowLowLimitInkPaA = value; } }

        protected bool SetOverrangeLimits(TPressureRange innerRange)
        {
            // Computes the four limits for the sensor's own pressure type in kPa and then derives
            // the other type's limits. When the range is null it returns false and leaves all
            // limits as they were.
            bool result = false;
            PressureType rawType = innerRange != null ? innerRange.PType : PressureType.Unknown;

            double outLimit = double.NaN;
            double lowLimit = double.NaN;

            if (innerRange != null)
            {
                //绝压
                if (innerRange.IsAbsolute)
                {
                    // 如果产品支持负压
                    if (innerRange.LRV > 0)
                    {
                        // Each expression is computed in the range unit and converted to kPa
                        // before the clamp at 0. For example, with LRV 20, span 80 kPa and a
                        // factor of 0.5, the result is 20 - 40 = -20, which is clamped to 0.
                        outLimit = PressureUnit.ConverttoKPa(innerRange.LRV - innerRange.Span * OverRangeProfile.PLowLimit, innerRange.PUnit);
                        lowLimit = PressureUnit.ConverttoKPa(innerRange.LRV - innerRange.Span * OverRangeProfile.PLowLowLimit, innerRange.PUnit);
                        OverRangeHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * OverRangeProfile.PHighLimit, innerRange.PUnit);
                        OverRangeHighHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        OverRangeLowLimitInkPaA = outLimit > 0 ? outLimit : 0;
                        OverRangeLowLowLimitInkPaA = lowLimit > 0 ? lowLimit : 0;

                        SetOverRangeLimitInkPaNonRawType(rawType);

                        result = true;
                    }
                    //如果产品不支持负压
                    else
                    {
                        // When LRV is 0 or below, the absolute low limits are simply 0, and only
                        // the high limits scale with the span.
                        OverRangeHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * OverRangeProfile.PHighLimit, innerRange.PUnit);
                        OverRangeHighHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        OverRangeLowLimitInkPaA = 0;
                        OverRangeLowLowLimitInkPaA = 0;

                        SetOverRangeLimitInkPaNonRawType(rawType);

                        result = true;
                    }

                }
                //表压
                else
                {
                    // 如果产品支持负压
                    if (innerRange.LRV < 0)
                    {
                        // The margin scales with |LRV| rather than the span, and the result is
                        // clamped at -100 kPa. For example, LRV -100 kPa with a factor of 0.1
                        // gives -110, which is clamped to -100.
                        double lowP = PressureUnit.ConverttoKPa(innerRange.LRV - Math.Abs(innerRange.LRV) * OverRangeProfile.PLowLimit, innerRange.PUnit);
                        OverRangeLowLimitInkPaG = lowP >= -100 ? lowP : -100;

                        lowP = PressureUnit.ConverttoKPa(innerRange.LRV - Math.Abs(innerRange.LRV) * OverRangeProfile.PLowLowLimit, innerRange.PUnit);
                        OverRangeLowLowLimitInkPaG = lowP >= -100 ? lowP : -100;

                        if (innerRange.URV > 0)
                        {
                            OverRangeHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + Math.Abs(innerRange.URV) * OverRangeProfile.PHighLimit, innerRange.PUnit);
                            OverRangeHighHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + Math.Abs(innerRange.URV) * OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        }
                        else
                        {
                            // When the whole range sits at or below zero, the high limits are
                            // |LRV| times the factor. For example, LRV -80 kPa with a factor of
                            // 0.1 gives 8 kPa.
                            OverRangeHighLimitInkPaG = PressureUnit.ConverttoKPa(Math.Abs(innerRange.LRV) * OverRangeProfile.PHighLimit, innerRange.PUnit);
                            OverRangeHighHighLimitInkPaG = PressureUnit.ConverttoKPa(Math.Abs(innerRange.LRV) * OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        }

                        SetOverRangeLimitInkPaNonRawType(rawType);

                        result = true;
                    }
                    //如果产品不支持负压
                    else
                    {
                        // Gauge ranges that start at 0 or above get fixed low limits of -50 kPa.
                        // The high limits follow URV plus span times the factor, so 0 to 200 kPa
                        // with 0.1 gives 220 kPa.
                        OverRangeLowLowLimitInkPaG = -50;
                        OverRangeLowLimitInkPaG = -50;
                        OverRangeHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * OverRangeProfile.PHighLimit, innerRange.PUnit);
                        OverRangeHighHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * OverRangeProfile.PHighHighLimit, innerRange.PUnit);

                        SetOverRangeLimitInkPaNonRawType(rawType);

                        result = true;
                    }
                }
            }
            return result;
        }

        protected void SetOverRangeLimitInkPaNonRawType(PressureType rawType)
        {
            // The other type is derived from the raw type. Each of the four limits is converted in
            // kPa from the raw type to that other type.
            PressureType nonRawType = rawType == PressureType.Absolute ? PressureType.Gauge : PressureType.Absolute;

            if (rawType == PressureType.Absolute)
            {
                OverRangeHighLimitInkPaG = Helper.PTypeConvert(OverRangeHighLimitInkPaA, PressureUnit.kPa, rawType, nonRawType);
                OverRangeHighHighLimitInkPaG = Helper.PTypeConvert(OverRangeHighHighLimitInkPaA, PressureUnit.kPa, rawType, nonRawType);
                OverRangeLowLimitInkPaG = Helper.PTypeConvert(OverRangeLowLimitInkPaA, PressureUnit.kPa, rawType, nonRawType);
                OverRangeLowLowLimitInkPaG = Helper.PTypeConvert(OverRangeLowLowLimitInkPaA, PressureUnit.kPa, rawType, nonRawType);
            }
            else
            {
                OverRangeHighLimitInkPaA = Helper.PTypeConvert(OverRangeHighLimitInkPaG, PressureUnit.kPa, rawType, nonRawType);
                OverRangeHighHighLimitInkPaA = Helper.PTypeConvert(OverRangeHighHighLimitInkPaG, PressureUnit.kPa, rawType, nonRawType);
                OverRangeLowLimitInkPaA = Helper.PTypeConvert(OverRangeLowLimitInkPaG, PressureUnit.kPa, rawType, nonRawType);
                OverRangeLowLowLimitInkPaA = Helper.PTypeConvert(OverRangeLowLowLimitInkPaG, PressureUnit.kPa, rawType, nonRawType);
            }
        }

        public PMLiveData Livedata
		{
			// Holds the last successful reading taken by DoOnlineWork.
			get { return livedata; }
			private set { livedata = value; }
		}
		private PMLiveData livedata;
		
        /// <summary>
        /// Changed only by StartBurst and StopBurst. GetLiveData uses it to choose between burst
        /// data and polling.
        /// </summary>
        public bool IsBurst { get; private set; }



        public double GetPressureTypeDelta()
        {
            // Absolute ranges return the barometric value plus the stored delta. For example,
            // 101.3 kPa plus 0.2 kPa gives 101.5 kPa, converted to PUnit. Gauge ranges return the
            // barometric value alone.
            if (InnerRange.PType == PressureType.Absolute)
            {
                double value = Unit.Convert(BMP.Entity.PV.Value, BMP.Entity.PUnit, PressureUnit.kPa);
                value += delta_kPa;
                return Unit.Convert(value, PressureUnit.kPa, PUnit);
            }
            else
            {
                return Unit.Convert(BMP.Entity.PV.Value, BMP.Entity.PUnit, PUnit);
            }
        }
        public override bool Zero()
        {
            // Each getter call compares the delta stored by the previous read and then stores the
            // current value. The decision therefore rests on the prior reading. A refusal sounds
            // an error tone.
            if (ZeroLimitedMatched)
            {
                return PMCommands.Zero();
            }
            else
            {
                Sound.Error();
                return false;
            }
        }
        public override bool CancelZero()
        {
            // Uses the same gate as Zero but refuses without a sound. Reading the gate also
            // updates the stored delta.
            if (ZeroLimitedMatched)
            {
                return PMCommands.CancelZero();
            }
            else
            {
                return false;
            }
        }

        public VALBERA.Module.Common.TVar TemperatureVar {
            get => temperatureVar;
            protected set => temperatureVar = value;
        }
		private VALBERA.Module.Common.TVar temperatureVar;


        #endregion ==============================================================================
        #region PowerOn/Off
        public static bool PowerOn()
        {
            // Both static calls switch the same enable line, and both always return true.
            Gpios.SetExtABEnable(true);
            return true;
        }
        public static bool PowerOff()
        {
            Gpios.SetExtABEnable(false);
            return true;
        }
        #endregion

        /// <summary>
        /// 创建压力模块
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="funcType"></param>
        /// <param name="normal"></param>
        /// <param name="active"></param>
        /// <param name="dispatcher"></param>
        /// <param name="address"></param>
        /// <param name="isProxied"></param>
        public PressureModule(Guid id, string name, FunctionType funcType, Image normal, Image active, IDispatcher dispatcher, byte address, bool isProxied)
			: base(id, name, funcType, normal, active)
		{
            #region fields

            // The command wrapper bound to the dispatcher and address is created before anything
            // else, because Dispatcher and every module command go through it.
            this.IsSupportPressureTypeChange = VALBERAHost.IsSupportPTypeChange;

            PMCommands = new PModuleCommands(address, dispatcher, isProxied);

            // The variables start with an unknown type and an empty unit. Initialize replaces them
            // with range-based ones.
            this.SensorRawVar = new TPressureVar(PressureType.Unknown, SelreFen.Application.Core.Unit.Empty, 0, 0);
            this.SensorTrimmedVar = new TPressureVar(PressureType.Unknown, SelreFen.Application.Core.Unit.Empty, 0, 0);
            this.FilterVar = new TPressureVar(PressureType.Unknown, SelreFen.Application.Core.Unit.Empty, 0, 0);
            this.TaredVar = new TPressureVar(PressureType.Unknown, SelreFen.Application.Core.Unit.Empty, 0, 0);
            this.ScaledVar = new TVar(SelreFen.Application.Core.Unit.Empty, 0, 0);
            // All four display slots refer to the same TaredVar object, so one update shows in
            // each of them.
            this.SV = this.PV = this.FV = this.TV = this.TaredVar;

            this.FilterSupport = true;
            this.StableSupport = true;
            this.TareSupport = true;
            this.StatisticSupport = true;
            this.ScaleSupport = false;
            this.StepSupport = false;
            this.SlopeSupport = false;

            #endregion fields
		}
        public override bool SetUnit(Unit targetUnit)
        {
            PressureUnit unit = targetUnit as PressureUnit;
            // The unit must be listed in UnitOptions and enabled. The change then runs through
            // SetConfig, which also resets statistics and saves the settings.
            if (unit != null && UnitOptions.ContainsKey(unit) && UnitOptions[unit] == true)
            {
                var pSetting = CurrentConfig as PressureConfig;
                pSetting.UnitID = targetUnit.Id;
                SetConfig(pSetting);
                return true;
            }
            else
                return false;
        }

        private void ChannelSetting_OnChFuncItemConfigChanged(FeatureType item)
        {
            // Copies the named feature's config from the settings into its function object and
            // reports whether that feature now runs.
            switch (item)
            {
                case FeatureType.Filter:
                    Filter.Config = ChannelSettings.FilterConfig;
                    TriggerOnChannelFeatureStateChanged(item, Filter.IsRunning);
                    break;
                case FeatureType.Tare:
                    TareFunc.TareConfig = ChannelSettings.TareConfig;
                    TriggerOnChannelFeatureStateChanged(item, TareFunc.IsRunning);
                    break;
                case FeatureType.StabilityDetection:
                    if (IsStableRunning)
                    {
                        // The tolerance is StableTolerance percent of the span in kPa, and the
                        // same value is passed for both bounds. For example, 0.05 on a 200 kPa
                        // span gives 0.1 kPa. The old samples are cleared because they were judged
                        // under the previous window.
                        UpdateMeasureSamples(updateStabilizeInterval, ChannelSettings.StableConfig.StableTimeSeconds,
                              ChannelSettings.StableConfig.StableTolerance * 0.01 * SelreFen.Application.Core.PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit),
                              ChannelSettings.StableConfig.StableTolerance * 0.01 * SelreFen.Application.Core.PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit));
                        ClearMeasureSampleData();
                    }
                    TriggerOnChannelFeatureStateChanged(item, IsStableRunning);
                    break;
                case FeatureType.DataStatistics:
                    DataStatisticFunc.DataStatisticConfig = ChannelSettings.DataStatisticsConfig;
                    TriggerOnChannelFeatureStateChanged(item, DataStatisticFunc.IsRunning);
                    break;
            }

        }
        public override void SaveChannelSettings()
        {
            // Saves both the general and the advanced sections under the serial number.
            PressureChannelSettings.SaveGeneralConfig(SN, PMChannelSettings);
            PressureChannelSettings.SaveAdvancedConfig(SN, PMChannelSettings);
        }
        public void SaveChannelSettings(bool SaveAdvanceConfig)
        {
            // Passing false saves only the general section, as the rate setters do.
            if (SaveAdvanceConfig)
            {
                SaveChannelSettings();
            }
            else
            {
                PressureChannelSettings.SaveGeneralConfig(SN, PMChannelSettings);
            }
        }

        #region SetBaudRate
        /// <summary>
        /// EXP模块暂时为竖线模式，但波特率原理和其他模块相同
        /// </summary>
        /// <param name="dispacther"></param>
        /// <param name="baudRate"></param>
        /// <returns></returns>
        protected bool SetCommClientBaudRate(IDispatcher dispacther, int baudRate)
        {
            //Module PM use
            iSerialCommClient iSerialClient = null;
            // Changes only the local serial port, not the module. Bytes already received by the
            // async dispatcher are cleared first, so data read at the old rate is dropped. Returns
            // false when the client is not a serial client.
            if (dispacther is AsciiDispatcher)
            {
                AsciiDispatcher asciiDispatcher = dispacther as AsciiDispatcher;
                iSerialClient = asciiDispatcher.Client as iSerialCommClient;
            }
            else if (dispacther is AsyncAsciiDispatcher)
            {
                AsyncAsciiDispatcher asyncAsciiDispatcher = dispacther as AsyncAsciiDispatcher;
                asyncAsciiDispatcher.ClearReceived();
                iSerialClient = asyncAsciiDispatcher.Client as iSerialCommClient;
            }

            if (iSerialClient != null)
            {
                iSerialClient.Client.BaudRate = baudRate;

                return true;
            }
            return false;
        }
        public bool ChangeBaudRate(int baudrate)
        {
            // The module is told first, and the local port follows. A version query at the new
            // rate then confirms the link. If the confirmation fails, the local port stays
            // switched and the method returns false.
            if (PMCommands.SetBaudRate(baudrate))
            {
                SetCommClientBaudRate(Dispatcher, baudrate);

                string version;
                if (PMCommands.GetFirmwareVersion(out version))
                    return true;
            }

            return false;
        }
        // 匹配模块当前波特率
        public int MatchBaudRate()
        {
            // Each rate gets three version queries. For example, a module at 9600 fails three
            // times at 4800 and then answers at 9600, which is returned. When nothing answers, the
            // result is 0 and the port stays at the last rate tried.
            string version;
            for (int j = 0; j < BaudRates.Length; j++)
            {
                SetCommClientBaudRate(Dispatcher, BaudRates[j]);
                for (int i = 0; i < 3; i++)
                {
                    if (PMCommands.GetFirmwareVersion(out version))
                    {
                        return BaudRates[j];
                    }
                }
            }

            return 0;
        }

        public bool Handshake()
        {
            int AvalibleWaitSeconds = 0;
            int matchRate = 0;
            // The condition checks 0 < 1 and then 1 < 1, so MatchBaudRate runs one time. The
            // result is true exactly when a rate matched.
            while (AvalibleWaitSeconds++ < 1)
            {
                matchRate = MatchBaudRate();
                if (matchRate > 0)
                {
                    break;
                }
            }

            return matchRate > 0 ? true : false;
        }

        #endregion
        #region Burst
        /// <summary>
        /// Start Asynchronous Acquisition Data
        /// </summary>
        /// <returns></returns>
        public bool StartBurst()
        {
            // Cleared before the command is sent, so a failed start leaves the module in polling
            // mode.
            IsBurst = false;
            if (PMCommands.SetBurstStart())
            {
                IsBurst = true;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Stop Asynchronous Acquisition Data
        /// </summary>
        /// <returns></returns>
        public bool StopBurst()
        {
            // When the stop command fails, IsBurst keeps its current value.
            if (PMCommands.SetBurstStop())
            {
                IsBurst = false;
                return true;
            }
			return false;
        }

        #endregion

        #region PM Statistics
        /// <summary>
        /// While statistics run, SV, TV and FV show the maximum, minimum and average, formatted
        /// with the channel's decimals. Otherwise they are hidden and empty.
        /// </summary>
        public override bool SVVisible { get { return DataStatisticFunc.IsRunning; } }
        public override string SVItemText { get { return DataStatisticFunc.IsRunning ? DataStatistics.MAX_ITEMTEXT : String.Empty; } }
        public override string SVText { get { return DataStatisticFunc.IsRunning ? TextFormat.Format(DataStatisticFunc.Max, Decimals) : String.Empty; } }
        public override bool TVVisible { get { return DataStatisticFunc.IsRunning; } }
        public override string TVItemText { get { return DataStatisticFunc.IsRunning ? DataStatistics.MIN_ITEMTEXT : String.Empty; } }
        public override string TVText { get { return DataStatisticFunc.IsRunning ? TextFormat.Format(DataStatisticFunc.Min, Decimals) : String.Empty; } }
        public override bool FVVisible { get { return DataStatisticFunc.IsRunning; } }
        public override string FVItemText { get { return DataStatisticFunc.IsRunning ? DataStatistics.AVG_ITEMTEXT : String.Empty; } }
        public override string FVText { get { return DataStatisticFunc.IsRunning ? TextFormat.Format(DataStatisticFunc.Average, Decimals) : String.Empty; } }
        #endregion
    }
}
