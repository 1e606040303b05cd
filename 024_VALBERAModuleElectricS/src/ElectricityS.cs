using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;

using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.IO.Log;

using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.ElectricS.Diagnosis;
using VALBERA.Module.Output;

namespace VALBERA.Module.ElectricS
{
    /// <summary>
    /// Raised when the source module switches to another channel.
    /// </summary>
    public delegate void OnChannelChangedEventHandler(ElectricityS electricity);

    /// <summary>
    /// Raised when the output type (plain, auto step, slope) of the current channel changes.
    /// </summary>
    public delegate void OnChannelOutputTypeChangedEventHandler(ElectricityS electricity, OutputType type);

    /// <summary>
    /// The electrical source module (mA, V, mV, frequency, pulse and clock output) on its serial
    /// port. A background thread brings the module up and loads the channel kept in ESSettings;
    /// then the module's live data is polled into the loaded channel and its slope state.
    /// </summary>
    public class ElectricityS : IModule
    {
        public const byte Address = 1;

        public const int DefaultBaudRate = 9600;

        public static readonly iSerialCommClient CommClient = new iSerialCommClient("COM3", DefaultBaudRate, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.Two);

        public static readonly ESCommands Commands = new ESCommands(CommClient, Address);

        /// <summary>
        /// The channels by the function they source.
        /// </summary>
        public static readonly Dictionary<FunctionType, ElectricSChannel> ChannelDic;

        public delegate void OnElectricitySInitializedHandle(bool bInitOk);

        public static bool IsElectricityInitializedFinish = false;

        public static bool IsElectricityInitializedOk = false;

        public static event OnElectricitySInitializedHandle OnElectricitySInitialized = null;

        private static readonly object syncObject = new object();
        private static volatile ElectricityS entity = null;
        private static readonly AutoResetEvent initialRunningEvent = new AutoResetEvent(false);
        private static volatile bool exitInitialRunning = false;
        private static int initialInterval = -1;

        static ElectricityS()
        {
            ChannelDic = new Dictionary<FunctionType, ElectricSChannel>();
            ElectricSChannel[] channels = { new ESCurrentChannel(), new ESVoltageChannel(), new ESMillVoltageChannel(),
                new ESSmallSpanVoltageChannel(), new ESFrequencyChannel(), new ESPulseChannel(), new ESClockChannel() };
            foreach (ElectricSChannel ch in channels)
                ChannelDic[ch.FunctionType] = ch;
        }

        public static ElectricityS Entity
        {
            get
            {
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                            entity = new ElectricityS();
                    }
                }
                return entity;
            }
        }

        #region initializer

        public static void Initializer()
        {
            Thread t = new Thread(InitializeProc);
            t.IsBackground = true;
            t.Start();
            initialInterval = 500;
            initialRunningEvent.Set();
        }

        private static void TriggerOnElectricitySInitializedEvent(bool isOk)
        {
            IsElectricityInitializedOk = isOk;
            IsElectricityInitializedFinish = true;
            OnElectricitySInitializedHandle handler = OnElectricitySInitialized;
            if (handler != null)
                handler(isOk);
            if (!isOk)
            {
                VALBERA.Core.Sound.Error();
                VALBERA.Core.Power.PowerManager.ResetESAutoSleep(true);
            }
            ESModulePowerOnDiagnosis.PowerOnDiagnosis();
        }

        private static void InitializeProc()
        {
            while (!exitInitialRunning)
            {
                initialRunningEvent.WaitOne(initialInterval, false);
                if (Entity.ModuleStatus == ModuleStatus.Online || Entity.Flag)
                    continue;
                if (Connect())
                {
                    Entity.LoadChannel(ESChannelProfile.ChannelType, false, true, null);
                    Entity.ModuleStatus = ModuleStatus.Online;
                    TriggerOnElectricitySInitializedEvent(true);
                    Entity.Start();
                }
                else
                {
                    Entity.ModuleStatus = ModuleStatus.Offline;
                    if (!IsElectricityInitializedFinish)
                        TriggerOnElectricitySInitializedEvent(false);
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Powers the module and tries to reach it, power-cycling it once if it does not answer.
        /// </summary>
        private static bool Connect()
        {
            PowerOn();
            Thread.Sleep(1000);
            for (int power = 0; power < 2; power++)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (Entity.Initialize())
                        return true;
                    Thread.Sleep(1000);
                }
                PowerOff();
                Thread.Sleep(1000);
                PowerOn();
                Thread.Sleep(500);
            }
            return false;
        }

        public static void PowerSleep()
        {
            Entity.Flag = true;
            Entity.Suspend();
            CommClient.Close();
            PowerOff();
            Entity.ModuleStatus = ModuleStatus.Offline;
            IsElectricityInitializedFinish = false;
            IsElectricityInitializedOk = false;
        }

        public static void WakeUp()
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                if (Connect())
                {
                    Entity.LoadChannel(Entity.CurrentChannel.FunctionType, false, true, null);
                    Entity.ModuleStatus = ModuleStatus.Online;
                    TriggerOnElectricitySInitializedEvent(true);
                    Entity.Resume();
                }
                else
                {
                    Entity.ModuleStatus = ModuleStatus.Offline;
                    TriggerOnElectricitySInitializedEvent(false);
                }
                Entity.Flag = false;
            });
        }

        public static bool PowerOff()
        {
            VALBERA.Core.Platform.Gpios.SetESEnable(false);
            return true;
        }

        public static bool PowerOn()
        {
            VALBERA.Core.Platform.Gpios.SetESEnable(true);
            return true;
        }

        /// <summary>
        /// The calibration item of a channel's output item: its range and three default points
        /// (the range's ends and its middle), each target and reading allowed within 10 % of the
        /// range's full scale around its point (as the AC/DC module's items).
        /// </summary>
        public static CalibrationItemInfo GetCalItemInfo(FunctionType type, byte itemCode)
        {
            ElectricSChannel ch;
            if (!ChannelDic.TryGetValue(type, out ch))
                return null;
            TRange r = ch.InnerRange ?? ch.Range;
            if (r == null)
                return null;
            double[] points = { r.LRV, (r.LRV + r.URV) / 2, r.URV };
            double band = Math.Max(Math.Abs(r.LRV), Math.Abs(r.URV)) / 10;
            return new CalibrationItemInfo(ch, itemCode, r.RangeText, r.Unit, band, points,
                Array.ConvertAll(points, p => p - band), Array.ConvertAll(points, p => p + band));
        }

        /// <summary>
        /// The item for a linear correction of a channel's output: the calibration item itself.
        /// </summary>
        public static CalibrationItemInfo GetLinearCorrectInfo(FunctionType type, byte itemId)
        {
            return GetCalItemInfo(type, itemId);
        }

        #endregion

        #region events

        public event OnModuleStatusChangedEventHandler OnModuleStatusChanged = null;

        public event OnChannelChangedEventHandler OnChannelChanged = null;

        public event OnChannelOutputTypeChangedEventHandler OnChannelOutputTypeChanged = null;

        #endregion

        private readonly object statusLocker = new object();
        private ModuleStatus moduleStatus = ModuleStatus.None;
        private string sn = string.Empty;
        private iVersion swVersion = iVersion.Default;
        private iVersion hwVersion = iVersion.Default;
        private ElectricSChannel currentChannel;
        private readonly Stopwatch clock = new Stopwatch();

        private ElectricityS()
        {
            foreach (ElectricSChannel ch in ChannelDic.Values)
                ch.OutputManagerEntity.OnOutputTypeChanged += OutputManagerEntity_OnOutputTypeChanged;
            ElectricSChannel first;
            currentChannel = ChannelDic.TryGetValue(FunctionType.Source__mA, out first) ? first : null;
        }

        private void OutputManagerEntity_OnOutputTypeChanged(IOutputable channel, OutputType currentType, OutputType preType)
        {
            OnChannelOutputTypeChangedEventHandler handler = OnChannelOutputTypeChanged;
            if (handler != null && channel == currentChannel)
                handler(this, currentType);
        }

        #region IModule

        public ModuleType ModuleType { get { return ModuleType.ElectricityS; } }

        public IDispatcher Dispatcher { get { return Commands.Dispatcher; } }

        public string Name { get { return "ES"; } }

        public Image Image { get { return null; } }

        public string SN { get { return sn; } }

        public iVersion SWVersion { get { return swVersion; } }

        public iVersion HWVersion { get { return hwVersion; } }

        public IChannel[] Channels
        {
            get
            {
                List<IChannel> list = new List<IChannel>();
                foreach (ElectricSChannel ch in ChannelDic.Values)
                    list.Add(ch);
                return list.ToArray();
            }
        }

        public ModuleStatus ModuleStatus
        {
            get { return moduleStatus; }
            protected set
            {
                OnModuleStatusChangedEventHandler handler = null;
                lock (statusLocker)
                {
                    if (moduleStatus == value)
                        return;
                    moduleStatus = value;
                    if (value == ModuleStatus.Online)
                    {
                        initialInterval = -1;
                        Resume();
                    }
                    else if (value == ModuleStatus.Offline)
                    {
                        Suspend();
                        if (!Flag)
                        {
                            initialInterval = 500;
                            initialRunningEvent.Set();
                        }
                    }
                    handler = OnModuleStatusChanged;
                }
                if (handler != null)
                    handler(this, value);
            }
        }

        public bool IsOnline { get { return ModuleStatus == ModuleStatus.Online; } }

        /// <summary>
        /// Connects the port, reads the module's versions and serial number and tells the
        /// channels which generation of the module answered.
        /// </summary>
        public bool Initialize()
        {
            if (!CommClient.Connect())
                return false;
            if (!Commands.SetAutoUpload(false, true, PollingInterval))
                return false;
            iVersion sw, hw;
            if (!Commands.GetFirmwareVersion(out sw))
                return false;
            if (!Commands.GetHardwareVersion(out hw))
                return false;
            string serial;
            if (!Commands.GetSerialNumber(out serial))
                return false;
            swVersion = sw;
            hwVersion = hw;
            sn = serial;
            foreach (ElectricSChannel ch in ChannelDic.Values)
                ch.RefreshItemCode(isES2);
            ModuleStatus = ModuleStatus.Initialized;
            return true;
        }

        #endregion

        /// <summary>
        /// Set while the device sleeps, so a lost module is not brought up again meanwhile.
        /// </summary>
        public bool Flag { get; set; }

        /// <summary>
        /// True on the second generation of the module (hardware version 2 and later).
        /// </summary>
        public bool isES2
        {
            get { return hwVersion != null && hwVersion.Major >= 2; }
        }

        public ElectricSChannel CurrentChannel
        {
            get { return currentChannel; }
            private set
            {
                // Told on every load, the same channel too: a panel that showed another module's
                // channel in between takes this one again (as Temperature tells its channels).
                currentChannel = value;
                OnChannelChangedEventHandler handler = OnChannelChanged;
                if (handler != null)
                    handler(this);
            }
        }

        public ESClockChannel ClockChannel
        {
            get { return ChannelDic[FunctionType.Clock] as ESClockChannel; }
        }

        /// <summary>
        /// The last live data read from the module.
        /// </summary>
        public LiveData LiveData { get; private set; }

        public bool LoadChannel(FunctionType type)
        {
            return LoadChannel(type, false, false, null);
        }

        public bool LoadChannel(FunctionType type, bool original, bool noSave)
        {
            return LoadChannel(type, original, noSave, null);
        }

        /// <summary>
        /// Stops the outputs of the present channel and sets the module to the channel of that
        /// function, with raw values when original is set.
        /// </summary>
        public bool LoadChannel(FunctionType type, bool original, bool noSave, ChannelConfig config)
        {
            ElectricSChannel ch;
            if (!ChannelDic.TryGetValue(type, out ch))
                return false;
            if (currentChannel != null && currentChannel != ch && !currentChannel.StopAllOutputs())
                return false;
            if (!ch.Load(original ? (byte)1 : (byte)0, noSave, config))
                return false;
            CurrentChannel = ch;
            return true;
        }

        /// <summary>
        /// The clock channel counts seconds from here.
        /// </summary>
        public void StartClockInterval()
        {
            clock.Reset();
            clock.Start();
        }

        public void EndClockInterval()
        {
            clock.Stop();
        }

        public void Dispose()
        {
            try
            {
                exitInitialRunning = true;
                Stop();
                CommClient.Close();
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(typeof(ElectricityS), ex.Message);
            }
        }

        #region live data thread

        private readonly ManualResetEvent runningEvent = new ManualResetEvent(false);
        private Thread tRunning = null;
        private volatile bool bExitRunningThread = false;

        public int PollingInterval { get; private set; } = 200;

        public void Start()
        {
            ESModuleDiagnosisMapping.InitDiagItems();
            if (tRunning != null)
                return;
            bExitRunningThread = false;
            tRunning = new Thread(OnRunning);
            tRunning.IsBackground = true;
            tRunning.Start();
            Resume();
        }

        public void Stop()
        {
            bExitRunningThread = true;
            runningEvent.Set();
            Thread t = tRunning;
            tRunning = null;
            if (t != null)
                t.Join(500);
        }

        public void Suspend()
        {
            runningEvent.Reset();
        }

        public void Resume()
        {
            runningEvent.Set();
        }

        private void OnRunning()
        {
            int failures = 0;
            LiveData previous = default(LiveData);
            while (!bExitRunningThread)
            {
                runningEvent.WaitOne();
                if (bExitRunningThread)
                    break;
                LiveData liveData;
                if (Commands.GetLiveData(true, out liveData))
                {
                    failures = 0;
                    LiveData = liveData;
                    if (liveData.NormalMode)
                        OnLiveData(liveData, previous);
                    previous = liveData;
                }
                else if (++failures >= 3)
                {
                    failures = 0;
                    ModuleStatus = ModuleStatus.Offline;
                }
                Thread.Sleep(PollingInterval);
            }
        }

        /// <summary>
        /// Hands the output the module reports to the current channel, and a changed slope state
        /// to the channel's output manager.
        /// </summary>
        private void OnLiveData(LiveData liveData, LiveData previous)
        {
            ElectricSChannel ch = CurrentChannel;
            if (ch == null)
                return;
            if (ch == ClockChannel)
            {
                ch.SetProcessValues(clock.Elapsed.TotalSeconds);
                return;
            }
            if (ch.ItemCode != liveData.SourceItem)
                return;
            ch.SetProcessValues(liveData.SourceValue);
            if (liveData.SourceType != previous.SourceType || liveData.SlopeStage != previous.SlopeStage
                || liveData.SlopeState != previous.SlopeState || liveData.SlopeCount != previous.SlopeCount)
            {
                OutputManagerWithSlope manager = ch.OutputManagerEntity as OutputManagerWithSlope;
                if (manager != null)
                {
                    ch.BoardSlopeStateFresh_ResetEvent.Set();
                    manager.OnModuleSlopeStatusChanged(liveData.SourceType, liveData.SlopeStage, liveData.SlopeState, liveData.SlopeCount);
                }
            }
        }

        #endregion
    }
}
