/*
 * Drives a current clamp over a serial CPPI V2 link and presents it as a measuring channel and as
 * its own module. DoInitialize switches the link to the running baud rate, stops auto-upload and
 * calls Initialize, which reads the device identity and sets a 25 mA range. DoConnect turns on
 * auto-upload or falls back to polling, starts the stabilization thread and applies the profile
 * config. Each DoOnlineWork call fetches live data and feeds it through SetProcessValues
 * (over-range check, filter, tare, scaling, statistics). Changes in ChannelSettings come back
 * through ChannelSetting_OnChFuncItemConfigChanged, which rebuilds the filter, scaling and
 * statistics state that the display-slot properties read.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Threading;

using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Conversion;
using SelreFen.Protocols.Cppi;
using SelreFen.IO.Log;

using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Functions;
using VALBERA.Module.ExternalModules.CurrentClamp;

using SelreFen.Application.Core;

#endregion

namespace VALBERA.Module.CurrentClamp
{
    /// <summary>
    /// The instance is both the channel and the module: Channels returns an array holding only this
    /// object, and Dispatcher is the one owned by CClampCommands.
    /// </summary>
    public class CurrentClampModule : CurrentClampChannel, IExternalChannel, IModule
    {
        #region Const Value Declaration

        /// <summary>
        /// Module Common Address
        /// </summary>
        
        public const byte Address = 0x01;
        /// <summary>
        /// DoInitialize moves both the clamp and the local serial port to this speed; DoOfflineWork
        /// puts the local port back to 4800.
        /// </summary>
        public const int RunningBaudRate = 9600;

        #endregion

        #region CurrentClamp Module Range Constants

        /// <summary>
        /// Indexed by _CurrentRange: entry 0 is the ±25 mA range and entry 1 the ±100 mA range.
        /// Auto sends range code 2 but has no entry of its own, so it uses entry 1.
        /// </summary>
        public static TRange[] RangeList = new TRange[] {
            new TRange("", 4,2,-25, 25, ElectricUnit.mA, ""),
            new TRange("", 4,2,-100, 100,ElectricUnit.mA,"")
        };

        #endregion

        #region Member variables

        /// <summary>
        /// Non-null only while scaling is enabled in the scale config. When it is set, Unit,
        /// ItemText and the display slots switch to scaled output.
        /// </summary>
        protected TXferFunction _tXferFunction = null;

        /// <summary>
        /// Range code sent to the clamp by SetRange: 0 for 25 mA, 1 for 100 mA, 2 for Auto.
        /// </summary>
        private byte _CurrentRange = 0;
        private CurrentClampRangeModule _RangeModule = CurrentClampRangeModule.Range25;

        private CurrentClampChannelSettings _channelSettings = null;

        /// <summary>
        /// Reported through RunningPollingInterval in milliseconds. DoConnect sets it to 100, or to
        /// 330 when the clamp refuses auto-upload.
        /// </summary>
        int _runnigPollingInterval = 100;
        /// <summary>
        /// Reported through MaxFailerCount. DoConnect sets it to 35, or to 3 in the polling
        /// fallback.
        /// </summary>
        int _retryCount = 35;

        /// <summary>
        /// Created and registered with StabilizationManager in Start and removed again in Stop.
        /// </summary>
        StabilzingTask _StabilizingTask;

        #endregion

        #region Public Properties

        public override VALBERA.Module.Functions.TXferFunction TxferFunc
        {
            get { return _tXferFunction; }
        }
        public byte CurrentRange
        {
            get { return _CurrentRange; }
        }
        /// <summary>
        /// Does nothing when the value is unchanged. Otherwise it maps the mode to a range code,
        /// sends that code to the clamp, then updates the mode, the statistics, Name and listeners.
        /// </summary>
        public CurrentClampRangeModule RangeModule
        {
            get { return _RangeModule; }
            set
            {
                if (_RangeModule != value)
                {
                    switch (value)
                    {
                        case CurrentClampRangeModule.Range25:
                            _CurrentRange = 0;
                            break;
                        case CurrentClampRangeModule.Range100:
                            _CurrentRange = 1;
                            break;
                        case CurrentClampRangeModule.Auto:
                            _CurrentRange = 2;
                            break;
                    }
                    // Range is only replaced when the clamp accepts the command. For example, Auto
                    // sends code 2 but takes RangeList[1], the ±100 mA entry.
                    if (CClampCommands.SetRange(_CurrentRange))
                    {
                        if (value == CurrentClampRangeModule.Auto)
                        {
                            Range = RangeList[1];
                        }
                        else
                        {
                            Range = RangeList[_CurrentRange];
                        }
                    }

                    _RangeModule = value;

                    // Statistics collected in the old range would mix with values from the new
                    // one, so running statistics are reset.
                    if (DataStatisticFunc.IsRunning)
                    {
                        DataStatisticFunc.Reset();
                    }
                    // The channel name follows the active range text, so listeners notified below
                    // see the new name.
                    Name = Range.RangeText;
                    TriggerOnChannelConfigChanged(CurrentConfig);
                }

            }
        }

        public CClampModuleCommands CClampCommands { get; private set; }

        public CClampLiveData Livedata { get; private set; }

        /// <summary>
        /// With scaling active, readings are reported in the scaled output unit. Otherwise the base
        /// channel's unit is used.
        /// </summary>
        public override SelreFen.Application.Core.Unit Unit
        {
            get
            {
                if (_tXferFunction != null)
                    return ScaledVar.Unit;
                else
                    return base.Unit;
            }
        }

        /// <summary>
        /// True while the clamp pushes data on its own. GetLiveData then reads the last burst
        /// telegram instead of sending a request.
        /// </summary>
        public bool IsBurst { get; private set; }

        public override bool IsCanMeasure
        {
            get { return true; }
        }

        public override bool IsCanSource
        {
            get { return false; }
        }

        /// <summary>
        /// With scaling on, this shows the configured output range and unit name, e.g. "0–100"
        /// followed by the unit. Without scaling, it shows the range text, or "Auto" in auto mode.
        /// </summary>
        public override string ItemText
        {
            get
            {
                if (_tXferFunction != null)
                {
                    return TextConverter.FormatRange((float)ChannelSettings.ScaleConfig.OutputLrv, (float)ChannelSettings.ScaleConfig.OutputUrv, ChannelSettings.ScaleConfig.OutputDecimals) + ChannelSettings.ScaleConfig.OutputUnitName;
                }
                else
                {
                    return _RangeModule != CurrentClampRangeModule.Auto ? Range.RangeText : "Auto";
                }
            }
        }
        #endregion

        #region Constructor
        

        public CurrentClampModule(Guid id, string name, FunctionType funcType, System.Drawing.Image normal, System.Drawing.Image active, iSerialCommClient client) :
            base(id, name, funcType, normal, active)
        {
            CClampCommands = new CClampModuleCommands(client,Address);
            
            // These mA variables with 4 digits and 2 decimals stand until Initialize rebuilds them
            // from the device range.
            SensorRawVar = new TVar(ElectricUnit.mA, 4, 2);
            SensorTrimmedVar = new TVar(ElectricUnit.mA, 4, 2);
            FilterVar = new TVar(ElectricUnit.mA, 4, 2);
            TaredVar = new TVar(ElectricUnit.mA, 4, 2);
            TVar tvar;
            ScaledVar = new TVar(SelreFen.Application.Core.Unit.Empty, 0, 0);
            // Until Initialize runs, all four display references point at TaredVar. Initialize
            // repoints them at ScaledVar.
            SV = PV = FV = TV = tvar = TaredVar;

            // Channel Included Feature Supporting ....
            FilterSupport = true;
            StableSupport = true;
            TareSupport = true;
            StatisticSupport = true;
            ScaleSupport = true;
            StepSupport = false;
            SlopeSupport = false;
        }
        #endregion

        #region Burst

        public bool StartBurst()
        {
            // IsBurst is cleared first, so a refused command leaves the module in polling mode.
            IsBurst = false;
            if (CClampCommands.SetAutoUpload(true, true, false,100))
            {
                IsBurst = true;
                return true;
            }
            return false;            
        }

        public bool StopBurst()
        {
            // Auto-upload off. IsBurst stays true if the clamp does not confirm.
            if (CClampCommands.SetAutoUpload(false, true, false,100))
            {
                IsBurst = false;
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Changes only the local serial port speed, never the clamp's. The async dispatcher also
        /// drops received data so bytes sent at the old speed are not parsed at the new one.
        /// Returns false when neither dispatcher type yields a serial client.
        /// </summary>
        protected bool SetCommClientBaudRate(IDispatcher dispacther, int baudRate)
        {
            iSerialCommClient scc = null;
            if (dispacther is iCppiV2Dispatcher)
            {
                iCppiV2Dispatcher iCppiDispatcher = dispacther as iCppiV2Dispatcher;
                scc = iCppiDispatcher.Client as iSerialCommClient;
            }
            else if (dispacther is AsyncICppiV2Dispatcher)
            {
                AsyncICppiV2Dispatcher iCppiDispatcher = dispacther as AsyncICppiV2Dispatcher;
                iCppiDispatcher.ClearReceived();
                scc = iCppiDispatcher.Client as iSerialCommClient;

            }

            if (scc != null)
            {
                scc.Client.BaudRate = baudRate;
                return true;
            }

            return false;
        }

        public bool ChangeBaudRate(int baudrate)
        {
            // The baud-rate command needs an open port, so the client connects first if it is
            // closed.
            if (!(CClampCommands.Dispatcher as AsyncICppiV2Dispatcher).Client.IsOpen) {
                (CClampCommands.Dispatcher as AsyncICppiV2Dispatcher).Client.Connect();
            }
            // The clamp is told the new rate, with two stop bits, while the link still runs at the
            // old speed.
            CClampCommands.SetBaudrate(baudrate, System.IO.Ports.StopBits.Two);
            // Gives the clamp 300 ms to switch before the local port changes. Changing sooner
            // would garble the next exchange.
            System.Threading.Thread.Sleep(300);
            // The result of the local switch is ignored, so ChangeBaudRate returns true in every
            // case.
            SetCommClientBaudRate(CClampCommands.Dispatcher, baudrate);
            return true;
        }

        /// <summary>
        /// Gets Channel Setting Options
        /// </summary>
        public override VALBERA.Module.ChannelConfigs.ChannelSettings ChannelSettings
        {
            get
            {
                // Created once, on first access, keyed by SN. Initialize sets SN, so the settings
                // found depend on when this is first read.
                if (_channelSettings == null)
                {
                    _channelSettings = CurrentClampChannelSettings.GetCurrentClampChSettings(this,SN);

                    // Installs the handler first, then runs it for Filter, ScaleXfer and
                    // DataStatistics so the channel matches the loaded settings. Stable is not
                    // replayed here.
                    _channelSettings.OnChannelFeatureSettingsChanged = ChannelSetting_OnChFuncItemConfigChanged;
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Filter);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.ScaleXfer);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.DataStatistics);
                }
                return _channelSettings;
            }
        }

        /// <summary>
        /// Sets Channel Config
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public override bool SetConfig(ChannelConfig config)
        {
            try
            {
                bool bchg = false;
                bool feature = false;
                // Only a CurrentClampConfig is applied. Any other config type leaves everything
                // unchanged and returns false.
                VALBERA.Module.ChannelConfigs.CurrentClampConfig _cfg = config as VALBERA.Module.ChannelConfigs.CurrentClampConfig;
                var cs = ChannelSettings as CurrentClampChannelSettings;
                if (_cfg != null)
                {

                    // Digits are always copied, and the current Range is updated to match even
                    // when nothing else changed.
                    cs.Digits = _cfg.Digits;
                    TRange.SetDigits(Range, cs.Digits);

                    // The feature configs are compared with != and copied only when they differ.
                    if (cs.DataStatisticsConfig != _cfg.DataStatisticsConfig)
                    {
                        feature = true;
                        cs.DataStatisticsConfig = _cfg.DataStatisticsConfig;
                    }

                    if (cs.FilterConfig != _cfg.FilterConfig)
                    {
                        feature = true;
                        cs.FilterConfig = _cfg.FilterConfig;
                    }

                    if (cs.StableConfig != _cfg.StableConfig)
                    {
                        feature = true;
                        cs.StableConfig = _cfg.StableConfig;
                    }

                    // A change in any of the three feature configs resets the statistics, since
                    // earlier samples were taken under other settings.
                    if (feature)
                        DataStatisticFunc.Reset();

                    TriggerOnChannelConfigChanged(CurrentConfig);
                    bchg = true;
                }
                return bchg;
            }
            catch (Exception)
            {
                // Any exception while applying the config is swallowed and reported as false.
                return false;
            }
        }

        /// <summary>
        /// 用來實做通道參數設定改變後要更新 Channel的動作(!!!!)
        /// </summary>
        /// <param name="item">被設定改變的 因為哪一個 設定項目改變</param>
        private void ChannelSetting_OnChFuncItemConfigChanged(FeatureType item)
        {
            // Moves the stored settings for a single feature onto the live channel, then notifies
            // listeners whether that feature is now active.
            switch (item)
            {
                case FeatureType.Filter:
                    {
                        Filter.Config = ChannelSettings.FilterConfig;
                        TriggerOnChannelFeatureStateChanged(item, Filter.IsRunning);
                    }
                    break;
                case FeatureType.Stable:
                    {
                        if (IsStableRunning)
                        {
                            // The tolerance is a percentage of the inner range span, used for both
                            // bounds. For example, a span of 50 and a tolerance of 2 give 0.02 *
                            // 50 = 1 on each side.
                            UpdateMeasureSamples(updateStabilizeInterval,
                                ChannelSettings.StableConfig.StableTimeSeconds,
                                (ChannelSettings.StableConfig.StableTolerance * 0.01) * InnerRange.Span,
                                (ChannelSettings.StableConfig.StableTolerance * 0.01) * InnerRange.Span);
                            // Samples gathered under the old stability settings are discarded so
                            // they do not affect the new stability test.
                            ClearMeasureSampleData();
                        }
                        TriggerOnChannelFeatureStateChanged(item, IsStableRunning);
                    }
                    break;
                case FeatureType.ScaleXfer:
                    {
                        var cfg = ChannelSettings.ScaleConfig;
                        // Scaling applies only when a scale config exists and is enabled; a null
                        // config takes the same path as a disabled one.
                        if (cfg != null && cfg.ScaleEnable)
                        {
                            _tXferFunction = new TStandardXferFunction(cfg);
                            SelreFen.Application.Core.Unit u = SelreFen.Application.Core.Units.GetUnitById(cfg.OutputUnitID);
                            // A textual unit takes the configured output unit name, so a
                            // user-defined name shows instead of the unit's own.
                            if (u is TextualUnit)
                                (u as TextualUnit).Name = cfg.OutputUnitName;
                            ScaledVar.SetUnit(u, cfg.OutputDigits, cfg.OutputDecimals);
                            DataStatisticFunc.Reset();
                        }
                        else
                        {
                            _tXferFunction = null;
                            // Without scaling, ScaledVar takes TaredVar's unit and precision,
                            // because SetProcessValues then stores the tared value in it
                            // unchanged.
                            ScaledVar.SetUnit(base.TaredVar.Unit, TaredVar.Digits, TaredVar.Decimals);
                            DataStatisticFunc.Reset();
                        }
                        LogHelper.WriteInfo(typeof(CurrentClampModule), String.Format("unit{0}", ScaledVar.Unit.Name));
                        // Listeners are told about the unit first, then the scaling state.
                        TriggerOnChannelUnitChanged(ScaledVar.Unit);
                        TriggerOnChannelFeatureStateChanged(item, _tXferFunction != null);
     
                    }
                    break;
                case FeatureType.DataStatistics:
                    {
                        DataStatisticFunc.DataStatisticConfig = ChannelSettings.DataStatisticsConfig;

                        TriggerOnChannelFeatureStateChanged(item, DataStatisticFunc.IsRunning);
                    }
                    break;
            }
        }

        #region Measure Value Display Data

        /// <summary>
        /// With scaling on, SV shows the tared value in its own unit and TV, FV and the fifth slot
        /// show Max, Min and Average. Without scaling, SV, TV and FV show Max, Min and Average and
        /// the fifth slot is hidden.
        /// </summary>
        public override bool SVVisible
        {
            get
            {
                return _tXferFunction != null || DataStatisticFunc.IsRunning;
            }
        }

        public override string SVItemText
        {
            get
            {
                if (_tXferFunction != null)
                {
                    return TaredVar.UnitName;
                }
                else if (DataStatisticFunc.IsRunning)
                {
                    return VALBERA.Module.Functions.DataStatistics.MAX_ITEMTEXT;
                }
                else return String.Empty;
            }
        }

        public override string SVText
        {
            get
            {
                if (_tXferFunction != null)
                {
                    return TaredVar.ValueText;
                }
                else if (DataStatisticFunc.IsRunning)
                {
                    // Unscaled values use the channel's Decimals. The scaled branches below use
                    // ScaledVar.Decimals.
                    return VALBERA.Core.TextFormat.Format(DataStatisticFunc.Max, Decimals);
                }
                else return String.Empty;
            }
        }

        public override bool TVVisible
        {
            get
            {
                return DataStatisticFunc.IsRunning;
            }
        }

        public override string TVItemText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    if (_tXferFunction != null)
                    {
                        return VALBERA.Module.Functions.DataStatistics.MAX_ITEMTEXT;
                    }
                    else return VALBERA.Module.Functions.DataStatistics.MIN_ITEMTEXT;
                }
                else return String.Empty;
            }
        }

        public override string TVText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    if (_tXferFunction != null)
                    {
                        return VALBERA.Core.TextFormat.Format(DataStatisticFunc.Max, ScaledVar.Decimals);
                    }
                    else return VALBERA.Core.TextFormat.Format(DataStatisticFunc.Min, Decimals);
                }
                else return String.Empty;
            }
        }

        public override bool FVVisible
        {
            get
            {
                return DataStatisticFunc.IsRunning;
            }
        }

        public override string FVItemText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    if (_tXferFunction != null)
                    {
                        return VALBERA.Module.Functions.DataStatistics.MIN_ITEMTEXT;
                    }
                    else return VALBERA.Module.Functions.DataStatistics.AVG_ITEMTEXT;
                }
                else return String.Empty;
            }
        }

        public override string FVText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    if (_tXferFunction != null)
                    {
                        return VALBERA.Core.TextFormat.Format(DataStatisticFunc.Min, ScaledVar.Decimals);
                    }
                    else return VALBERA.Core.TextFormat.Format(DataStatisticFunc.Average, Decimals);
                }
                else return String.Empty;
            }
        }

        public override bool FifthVVisible
        {
            get
            {
                return _tXferFunction != null && DataStatisticFunc.IsRunning;
            }
        }

        public override string FifthVItemText
        {
            get
            {
                if (_tXferFunction != null && DataStatisticFunc.IsRunning)
                {
                    return VALBERA.Module.Functions.DataStatistics.AVG_ITEMTEXT;
                }
                else return String.Empty;
            }
        }

        public override string FifthVText
        {
            get
            {
                if (_tXferFunction != null && DataStatisticFunc.IsRunning)
                {
                    return VALBERA.Core.TextFormat.Format(DataStatisticFunc.Average, ScaledVar.Decimals);
                }
                else return String.Empty;
            }
        }
        #endregion


        //診斷代碼規則:
        //0：無診斷
        //1：有診斷
        //201: 3.0V供應電壓異常
        //203: 類比電路電源異常
        //204: 類比電路參考電源異常
        //205: AD1外掛參考回傳異常
        //206: AD1溫度分析數據失效
        //208: AD1數位線性式電源調整異常
        //209: AD1類比線性式電源調整異常
        public string GetDiagnosisCode()
        {
            // Builds "flag,codes", where the flag is 1 if any error bit is set. For example, with
            // D_3V_ERR and AD1_TMP_ERR set this returns "1,201,206". Livedata must have been
            // filled by DoOnlineWork first.
            var sb = new StringBuilder();
            string code = "0";
            if (Livedata.DiagnosisData.D_3V_ERR)
            {
                 code = "1";
                sb.Append("201,");
            }
            if (Livedata.DiagnosisData.AD_PWR_ERR)
            { 
                code = "1";
                sb.Append("203,");
            }
            if (Livedata.DiagnosisData.AD_REF_ERR)
            { 
                code = "1";
                sb.Append("204,");
            }
            if (Livedata.DiagnosisData.AD1_REF_DET_ERR)
            {
                code = "1";
                sb.Append("205,");
            }

            if(Livedata.DiagnosisData.AD1_TMP_ERR)
            {
                code = "1";
                sb.Append("206,");
            }

            if (Livedata.DiagnosisData.AD1_DLDO_PSM_ERR)
            { 
                code = "1";
                sb.Append("208,");
            }


            if (Livedata.DiagnosisData.AD1_ALDO_PSM_ERR)
            {
                code = "1";
                sb.Append("209,");
            }


            var disgnosis = code + "," + sb.ToString();
            // Trimming commas drops the trailing separator. With no errors "0," becomes "0".
            return disgnosis.Trim(new char[] { ',' });
        }
        public string GetExceptionCode()
        {
            
            // Same format as GetDiagnosisCode, with 301 for an AD error and 302 for an STM32
            // error. Both set gives "1,301,302".
            var sb = new StringBuilder();
            string code = "0";
            if (Livedata.ADError)
            {
                code = "1";
                sb.Append("301,");
            }
            if (Livedata.STM32Error)
            {
                code = "1";
                sb.Append("302,");
            }
            var exceptionCode = code + "," + sb.ToString();
            return exceptionCode.Trim(new char[] { ',' });
        }

        #region IExternalChannel Member
        /// <summary>
        /// Limit on consecutive failures, chosen in DoConnect by whether burst mode was accepted.
        /// </summary>
        public int MaxFailerCount
        {
            get { return _retryCount; }
        }
        public int RunningPollingInterval
        {
            get { return _runnigPollingInterval; }
        }
        public void SetModuleStatus(ModuleStatus status)
        {
            this.ModuleStatus = status;
        }
        public bool DoHandShake()
        {
            // The clamp needs no handshake, so this always succeeds.
            return true;
        }
        public bool DoInitialize()
        {
            // The clamp is moved to 9600 baud and auto-upload is stopped before Initialize. That
            // way identity queries run as plain request/response exchanges at the running speed.
            ChangeBaudRate(RunningBaudRate);
            StopBurst();
            return Initialize();
        }
        /// <summary>
        /// TCommProvider.ConnectVirtual進來的。
        /// </summary>
        /// <returns></returns>
        public bool DoConnect()
        {
            // Defaults are restored on every connect, so a previous polling fallback does not
            // carry over.
            _retryCount = 35;
            _runnigPollingInterval = 100;
            // If the clamp refuses auto-upload, the module falls back to slower polling with fewer
            // allowed failures and reads live data by request instead of burst.
            IsBurst = true;
            if (!CClampCommands.SetAutoUpload(true, true, false, 100))
            {
                _retryCount = 3;
                _runnigPollingInterval = 330;
                IsBurst = false;
            }
            // The stabilization thread starts before the profile config is applied, so SetConfig
            // runs against the settings loaded by ChannelSettings.
            Start();
            SetConfig(ProfileConfig);
            return true;
        }
        bool IExternalChannel.DoOnlineWork()
        {
            CClampLiveData liveData;
            liveData = default(CClampLiveData);

            // On failure Livedata keeps its previous value, and no process values are pushed.
            if (GetLiveData(out liveData))
            {
                Livedata = liveData;
                // The order matters: SetProcessValues reads index 0 as the raw reading and index 1
                // as the trimmed value.
                SetProcessValues(new double[] { liveData.RawValue, liveData.Value });
                TriggerOnProcessValueChanged();
                return true;
            }
            return false;          
        }

        public bool DoOfflineWork()
        {
            // Stops stabilization, then puts the local port back to 4800 baud. The clamp's own
            // rate is not changed here.
            Stop();
            SetCommClientBaudRate(CClampCommands.Dispatcher, 4800);
            return true;
        }
        /// <summary>
        /// RunMode=Even就是LiveData
        /// </summary>
        public int RunMode { get; set; }
        #endregion

        #region IStable 
        /// <summary>
        /// Each call creates a new stabilizing task and update thread. The running flag is set
        /// before the thread starts, so its loop does not end at once.
        /// </summary>
        public void Start()
        {
            _StabilizingTask = new StabilzingTask(null, ControllerStabilizingTask);
            StabilizationManager.Entity.Add(_StabilizingTask);
            stabilizeUpdateThreadRunning = true;
            // The thread runs UpdateSamplePoint until Stop clears stabilizeUpdateThreadRunning.
            _stabilizingUpdateTask = new Thread(UpdateSamplePoint);
            Helper.SetThreadAffinity(_stabilizingUpdateTask);
            _stabilizingUpdateTask.Start();
        }
        
        public void Stop()
        {
            // Clearing the flag ends UpdateSamplePoint after its current sleep. The thread is
            // released without being joined.
            Reset();
            stabilizeUpdateThreadRunning = false;
            Stabled = false;
            StabilizationManager.Entity.Remove(_StabilizingTask);
            _stabilizingUpdateTask = null;
        }

        private void ControllerStabilizingTask()
        {
            // Called through StabilizationManager. While offline, Stabled keeps its last value.
            CurrentClampModule m = this;
            if (m.IsOnline)
            {
                if (!m.IsStableRunning)
                {
                    m.Stabled = false;
                }
                else
                {
                    // Stabled follows the sample statistics only while the stability feature is
                    // running; otherwise it is forced to false.
                    m.Stabled = m.MeasureFuncSample.Statistics.StatisticInfo.IsStabled();
                }
            }
        }
        #endregion

        /// <summary>
        /// Expects two values: raw, then trimmed. Only the trimmed value goes through the pipeline;
        /// the raw one is just stored in SensorRawVar.
        /// </summary>
        public override bool SetProcessValues(params double[] processValues)
        {
            if (SensorRawVar != null)
                SensorRawVar.SetValue(processValues[0], InnerRange.Unit);

            if (SensorTrimmedVar != null)
            {
                SensorTrimmedVar.SetValue(processValues[1], InnerRange.Unit);
            }

            double d = processValues[1];
            // Outside the range limits the reading becomes negative or positive infinity in both
            // TaredVar and ScaledVar. Filter, tare, scaling and statistics are skipped, so
            // statistics never see an over-range value.
            if (SensorTrimmedVar.Value < Range.LrvLimit || SensorTrimmedVar.Value > Range.UrvLimit)
            {
                if (SensorTrimmedVar.Value < Range.LrvLimit)
                    d = double.NegativeInfinity;
                else
                    d = double.PositiveInfinity;
                IsOverRange = true;

                TaredVar.SetValue(d, Range.Unit);
                ScaledVar.SetValue(d, Range.Unit);
            }
            else
            {
                IsOverRange = false;
                // The order is filter, then tare, then scaling. Tare therefore works on the
                // filtered value, and scaling on the tared one.
                if (Filter.IsRunning)
                    d = Filter.GetFilterResult(d, InnerRange.Span);
                FilterVar.SetValue(d, InnerRange.Unit);

                if (TareFunc.IsRunning)
                    d = TareFunc.GetTaredValue(d, InnerRange.Unit);
                TaredVar.SetValue(d, InnerRange.Unit);

                // The property is read once into a local, so one sample uses a single transfer
                // function even if another thread swaps it.
                TXferFunction xferFunc = TxferFunc;
                if (xferFunc != null)
                {
                    d = xferFunc.GetNominalOutput(d);
                    ScaledVar.SetValue(d, ScaledVar.Unit);
                }
                else
                    ScaledVar.SetValue(d, InnerRange.Unit);

                // Statistics collect the scaled value, which equals the tared value when scaling
                // is off, so the Max, Min and Average shown in the SV/TV/FV/Fifth slots are in
                // the displayed units.
                if (DataStatisticFunc.IsRunning)
                    DataStatisticFunc.AddNewValue(ScaledVar.Value);
            }

            // FilterVar is the value passed with the tared-value event.
            TriggerOnTaredVarChanged(FilterVar);
            TriggerOnProcessValueChanged();
            return true;
        }

        public bool GetLiveData(out CClampLiveData liveData)
        {
            if (IsBurst)
            {
                // Takes the most recent telegram the clamp uploaded. The flag passed depends on
                // whether RunMode is 0.
                iCppiV2Telegram tel = (CClampCommands.Dispatcher as AsyncICppiV2Dispatcher).ReadLastBurstData(RunMode == 0);
                if (iCppiV2Telegram.IsStatusOk(tel))
                {
                    // A telegram with a bad status falls through and returns false with default
                    // live data.
                    return CClampLiveData.Parse(tel.Block, out liveData);
                }
            }
            else
            {
                // The polling path sends a live-data request and waits for the clamp's answer.
                return CClampCommands.GetLiveData(true, true, out liveData);
            }

            liveData = default(CClampLiveData);
            return false;
        }

        private void AnalizeStr(string temp, out float pv, out string unitText)
        {
            pv = float.NaN;
            unitText = string.Empty;

            string str = temp.Substring(2).Trim();
            StringBuilder sb = new StringBuilder();

            for (int i = 0, j = str.Length; i < j; i++)
            {
                char c = str[i];
                bool isUnitChar;
                switch (c)
                {
                    case '.':
                    case '-':
                        isUnitChar = false;
                        break;
                    default:
                        isUnitChar = c < '0' || c > '9';
                        break;
                }

                if (isUnitChar)
                {
                    unitText = str.Substring(i).Trim().Split(' ')[0];
                    break;
                }

                sb.Append(c);
            }

            TextConverter.TryParse(sb.ToString(), out pv);
        }

        private void UpdateSamplePoint()
        {
            // Every updateStabilizeInterval milliseconds, a sample point is added while stability
            // is running.
            while (stabilizeUpdateThreadRunning)
            {
                if (IsStableRunning)
                    AddMeasureSampleData(stabilizingPoint);
                Thread.Sleep(updateStabilizeInterval);
            }
        }

        #region Overrides
        public override bool Zero()
        {
            // The statistics are reset only when the clamp confirms the zero, since values from
            // before the zero no longer match.
            if (CClampCommands.Zero(false))
            {
                if (DataStatisticFunc != null)
                {
                    DataStatisticFunc.Reset();
                }
                return true;
            }
            return false;
        }

        public override bool CancelZero()
        {
            // Sends the same zero command with its flag set to cancel. Statistics are left as they
            // are.
            return CClampCommands.Zero(true);
        }
        #endregion

        #region IModule Members
        private Thread _stabilizingUpdateTask;
        private bool stabilizeUpdateThreadRunning = false;
        /// <summary>
        /// Milliseconds between sample points in UpdateSamplePoint, also passed to
        /// UpdateMeasureSamples.
        /// </summary>
        int updateStabilizeInterval = 330;
        float stabilizingPoint = float.NaN;

        private DateTime mfrDate = DateTime.MinValue;
        private string sn = string.Empty;
        private string deviceType = string.Empty;
        private iVersion swVersion = iVersion.Default;
        private iVersion hwVersion = iVersion.Default;
        /// <summary>
        /// The module starts in IOError until a status is set through SetModuleStatus or IsOnline.
        /// </summary>
        private ModuleStatus moduleStatus = ModuleStatus.IOError;

        public event OnModuleStatusChangedEventHandler OnModuleStatusChanged;

        public override ModuleType ModuleType
        {
            get
            {
                // FunctionType values other than the two clamp types give a default-constructed
                // ModuleType.
                ModuleType moduleType = new ModuleType();
                switch (FunctionType)
                {
                    case FunctionType.CurrentClamp250:
                        moduleType = ModuleType.CurrentClamp250;
                        break;
                    case FunctionType.CurrentClamp1k:
                        moduleType = ModuleType.CurrentClamp1k;
                        break;
                }
                return moduleType;
            }
        }

        public DateTime MFRDate
        {
            get { return mfrDate; }
            protected set { mfrDate = value; }
        }

        public IDispatcher Dispatcher
        {
            get { return this.CClampCommands.Dispatcher; }
        }

        public string SN
        {
            get { return sn; }
            set { sn = value; }
        }

        public string DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

        public virtual iVersion SWVersion
        {
            get { return swVersion; }
            set { swVersion = value; }
        }

        public virtual iVersion HWVersion
        {
            get { return hwVersion; }
            private set { hwVersion = value; }
        }
        public ModuleStatus ModuleStatus
        {
            get { return moduleStatus; }
            protected set
            {
                // The event is raised only on an actual change, so setting the same status twice
                // notifies once.
                if (moduleStatus != value)
                {
                    moduleStatus = value;
                    //暫時解決 沒辦法INIT 與 正常溝通無法接收 會顯示kPa的問題
                    if (moduleStatus == VALBERA.Module.Base.ModuleStatus.IOError || moduleStatus == VALBERA.Module.Base.ModuleStatus.Offline)
                        this.InnerRange = TPressureRange.Empty;
                    if (OnModuleStatusChanged != null)
                        OnModuleStatusChanged(this, value);
                }
            }
        }

        public IChannel[] Channels
        {
            // A new one-element array is returned on each read.
            get { return new IChannel[] { this }; }
        }

        public override bool IsOnline
        {
            get
            {
                return ModuleStatus == ModuleStatus.Online;
            }
            protected set
            {
                // Setting false always gives Offline, so an IOError status is replaced with
                // Offline too.
                ModuleStatus = value ? ModuleStatus.Online : ModuleStatus.Offline;
            }
        }

        public bool Initialize()
        {
            // Firmware version, hardware version and serial number are read in that order. The
            // first failed read aborts with false, leaving later fields and the range setup
            // untouched.
            if (!CClampCommands.GetFirmwareVersion(out swVersion))
            {
                LogHelper.WriteDebug(typeof(CurrentClampModule),"GetFirmwareVersion false");
                return false;
            }
            if (!CClampCommands.GetHardwareVersion(out hwVersion))
            {
                return false;
            }
            if (!CClampCommands.GetSerialNumber(out sn))
            {
                return false;
            }
            // The device type is read, but its result does not affect initialization.
            CClampCommands.GetDeviceType(out deviceType);

            // Initialization always starts in the ±25 mA range, sends range code 0 to the clamp,
            // and Range starts as a copy of InnerRange.
            InnerRange = new TRange("", 4, -25, 25, ElectricUnit.mA, String.Empty, 4);
            _RangeModule = CurrentClampRangeModule.Range25;
            CClampCommands.SetRange(0);
            Range = new TRange(InnerRange);
            
            // The variables are rebuilt from the ranges. Only the raw value follows InnerRange;
            // the others follow Range.
            SensorRawVar = new TVar(InnerRange);
            SensorTrimmedVar = new TVar(Range);
            FilterVar = new TVar(Range);
            TaredVar = new TVar(Range);
            ScaledVar = new TVar(Range);
            Name = Range.RangeText;
            TVar tvar;
            // Unlike the constructor, the display references now point at ScaledVar, which holds
            // the tared value when scaling is off.
            TV = FV = SV = PV = tvar = ScaledVar;
            return true;
        }

        #endregion
    }
}
