using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.IO.Log;

using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricM.Diagnosis;

namespace VALBERA.Module.ElectricM
{
    /// <summary>
    /// The electrical measure module (mA, V, mV, frequency, pulse and HART input) on its serial
    /// port. A background thread brings the module up, loads the channel kept in EMSettings and
    /// then polls the module's live data into the loaded channel.
    /// </summary>
    public class ElectricityM : IModule
    {
        /// <summary>
        /// The module's codes of its measure items.
        /// </summary>
        public enum ItemCodes
        {
            Current = 0,
            MilliVoltage = 1,
            HART = 2,
            Voltage = 3,
            Frequency = 4,
            Pulse = 5,
            Switch = 6
        }

        public const byte Address = 1;

        public const int DefaultBaudRate = 9600;

        public static readonly iSerialCommClient CommClient = new iSerialCommClient("COM2", DefaultBaudRate, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.Two);

        public static readonly EMCommands Commands = new EMCommands(CommClient, Address);

        /// <summary>
        /// The channels by the function they measure.
        /// </summary>
        public static readonly Dictionary<FunctionType, ElectricMChannel> ChannelDic;

        public delegate void OnElectricityMInitializedHandle(bool bInitOk);

        public static bool IsElectricityInitializedFinish = false;

        public static bool IsElectricityInitializedOk = false;

        public static event OnElectricityMInitializedHandle OnElectricityMInitialized = null;

        private static readonly object syncObject = new object();
        private static volatile ElectricityM entity = null;
        private static readonly AutoResetEvent initialRunningEvent = new AutoResetEvent(false);
        private static volatile bool exitInitialRunning = false;
        private static int initialInterval = -1;

        static ElectricityM()
        {
            ChannelDic = new Dictionary<FunctionType, ElectricMChannel>();
            ElectricMChannel[] channels = { new EMCurrentChannel(), new EMVoltageChannel(), new EMMilliVoltageChannel(),
                new EMFrequencyChannel(), new EMPulseChannel(), new EMHartChannel(), new EMSwitchChannel() };
            foreach (ElectricMChannel ch in channels)
                ChannelDic[ch.FunctionType] = ch;
            ElectricMChannel.OnGetLoopPowerEnabled = () => Entity.LoopPowerEnabled;
        }

        public static ElectricityM Entity
        {
            get
            {
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                            entity = new ElectricityM();
                    }
                }
                return entity;
            }
        }

        #region initializer

        /// <summary>
        /// Starts bringing the module up in the background; OnElectricityMInitialized tells the
        /// result.
        /// </summary>
        public static void Initializer()
        {
            Thread t = new Thread(InitializeProc);
            t.IsBackground = true;
            t.Start();
            initialInterval = 500;
            initialRunningEvent.Set();
        }

        private static void TriggerOnElectricityMInitializedEvent(bool isOk)
        {
            IsElectricityInitializedOk = isOk;
            IsElectricityInitializedFinish = true;
            OnElectricityMInitializedHandle handler = OnElectricityMInitialized;
            if (handler != null)
                handler(isOk);
            if (!isOk)
                VALBERA.Core.Sound.Error();
            EMModulePowerOnDiagnosis.PowerOnDiagnosis();
        }

        private static void InitializeProc()
        {
            while (!exitInitialRunning)
            {
                initialRunningEvent.WaitOne(initialInterval, false);
                if (Entity.ModuleStatus == ModuleStatus.Online || Entity.Flag)
                    continue;
                bool ok = Connect();
                if (ok)
                {
                    Entity.LoadChannel(EMChannelProfile.ChannelType, true, null);
                    Entity.ModuleStatus = ModuleStatus.Online;
                    TriggerOnElectricityMInitializedEvent(true);
                    Entity.Start();
                }
                else
                {
                    Entity.ModuleStatus = ModuleStatus.Offline;
                    if (!IsElectricityInitializedFinish)
                        TriggerOnElectricityMInitializedEvent(false);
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

        /// <summary>
        /// Switches the module off for the device's sleep.
        /// </summary>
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

        /// <summary>
        /// Brings the module back after the device's sleep and reloads its channel.
        /// </summary>
        public static void WakeUp()
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                if (Connect())
                {
                    Entity.LoadChannel(Entity.CurrentChannel.FunctionType, true, null);
                    Entity.ModuleStatus = ModuleStatus.Online;
                    TriggerOnElectricityMInitializedEvent(true);
                    Entity.Resume();
                }
                else
                {
                    Entity.ModuleStatus = ModuleStatus.Offline;
                    TriggerOnElectricityMInitializedEvent(false);
                }
                Entity.Flag = false;
            });
        }

        public static bool PowerOff()
        {
            VALBERA.Core.Platform.Gpios.SetEMEnable(false);
            return true;
        }

        public static bool PowerOn()
        {
            VALBERA.Core.Platform.Gpios.SetEMEnable(true);
            return true;
        }

        /// <summary>
        /// The calibration item of a channel: its item code, range and three default points
        /// (the range's ends and its middle), each reference allowed within 10 % of the range's
        /// full scale around its point (as the AC/DC module's items).
        /// </summary>
        public static CalibrationItemInfo GetCalItemInfo(FunctionType type)
        {
            ElectricMChannel ch;
            if (!ChannelDic.TryGetValue(type, out ch) || ch.InnerRange == null)
                return null;
            Common.TRange r = ch.InnerRange;
            double[] points = { r.LRV, (r.LRV + r.URV) / 2, r.URV };
            double band = Math.Max(Math.Abs(r.LRV), Math.Abs(r.URV)) / 10;
            return new CalibrationItemInfo(ch, ch.ItemCode, r.RangeText, r.Unit, band, points,
                Array.ConvertAll(points, p => p - band), Array.ConvertAll(points, p => p + band));
        }

        #endregion

        #region events

        public event OnModuleStatusChangedEventHandler OnModuleStatusChanged = null;

        public event OnChannelChangedEventHandler OnChannelChanged = null;

        public event OnChannelProcessValueChangedEventHandler OnChannelProcessValueChanged = null;

        public event OnLoopPowerEnabledChangedEventHandler OnLoopPowerEnabledChanged = null;

        public void TriggerOnChannelChanged()
        {
            OnChannelChangedEventHandler handler = OnChannelChanged;
            if (handler != null)
                handler(this);
        }

        #endregion

        private readonly object statusLocker = new object();
        private ModuleStatus moduleStatus = ModuleStatus.None;
        private string sn = string.Empty;
        private iVersion swVersion = iVersion.Default;
        private iVersion hwVersion = iVersion.Default;
        private ElectricMChannel currentChannel;
        private bool loopPowerEnabled;

        private ElectricityM()
        {
            ElectricMChannel ch;
            currentChannel = ChannelDic.TryGetValue(FunctionType.EM_mA, out ch) ? ch : null;
        }

        #region IModule

        public ModuleType ModuleType { get { return ModuleType.ElectricityM; } }

        public IDispatcher Dispatcher { get { return Commands.Dispatcher; } }

        public string Name { get { return "EM"; } }

        public Image Image { get { return null; } }

        public string SN { get { return sn; } }

        public iVersion SWVersion { get { return swVersion; } }

        public iVersion HWVersion { get { return hwVersion; } }

        public IChannel[] Channels
        {
            get
            {
                List<IChannel> list = new List<IChannel>();
                foreach (ElectricMChannel ch in ChannelDic.Values)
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
        /// Connects the port and reads the module's versions and serial number.
        /// </summary>
        public bool Initialize()
        {
            if (!CommClient.Connect())
                return false;
            if (!Commands.SetAutoUpload(false, true, true, PollingInterval))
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
            ModuleStatus = ModuleStatus.Initialized;
            return true;
        }

        #endregion

        /// <summary>
        /// Set while the device sleeps, so a lost module is not brought up again meanwhile.
        /// </summary>
        public bool Flag { get; set; }

        /// <summary>
        /// The channel the module measures on.
        /// </summary>
        public ElectricMChannel CurrentChannel
        {
            get { return currentChannel; }
            private set
            {
                // Told on every load, the same channel too: a panel that showed another module's
                // channel in between takes this one again (as Temperature tells its channels).
                currentChannel = value;
                TriggerOnChannelChanged();
            }
        }

        public EMHartChannel HARTChannel
        {
            get { return ChannelDic[FunctionType.HART] as EMHartChannel; }
        }

        /// <summary>
        /// The last live data read from the module.
        /// </summary>
        public LiveData LiveData { get; private set; }

        /// <summary>
        /// Whether the module powers the loop (24 V).
        /// </summary>
        public bool LoopPowerEnabled
        {
            get { return loopPowerEnabled; }
            set
            {
                if (loopPowerEnabled == value)
                    return;
                loopPowerEnabled = value;
                OnLoopPowerEnabledChangedEventHandler handler = OnLoopPowerEnabledChanged;
                if (handler != null)
                    handler(this, value);
            }
        }

        /// <summary>
        /// Switches the loop power and sends it with the current channel's measure item.
        /// </summary>
        public bool SetLoopPower(bool enable)
        {
            ElectricMChannel ch = CurrentChannel;
            if (ch == null)
                return false;
            bool isRisingEdge = ch is EMPulseChannel ? ((EMPulseChannel)ch).IsRisingEdge : false;
            if (!Commands.SetMeasureItem(ch.ItemCode, isRisingEdge, enable))
                return false;
            LoopPowerEnabled = enable;
            return true;
        }

        public bool LoadChannel(FunctionType type)
        {
            return LoadChannel(type, false, null);
        }

        /// <summary>
        /// Sets the module to the channel of that function; the channel is then the current one.
        /// </summary>
        public bool LoadChannel(FunctionType type, bool noSave, ChannelConfig config)
        {
            ElectricMChannel ch;
            if (!ChannelDic.TryGetValue(type, out ch))
                return false;
            if (!ch.Load(noSave, config))
                return false;
            CurrentChannel = ch;
            return true;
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
                LogHelper.WriteError(typeof(ElectricityM), ex.Message);
            }
        }

        #region live data thread

        private readonly ManualResetEvent runningEvent = new ManualResetEvent(false);
        private Thread tRunning = null;
        private volatile bool bExitRunningThread = false;

        public int PollingInterval { get; private set; } = 200;

        public void Start()
        {
            EMModuleDiagnosisMapping.InitDiagItems();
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
            while (!bExitRunningThread)
            {
                runningEvent.WaitOne();
                if (bExitRunningThread)
                    break;
                LiveData liveData;
                if (Commands.GetLiveData(true, true, out liveData))
                {
                    failures = 0;
                    LiveData = liveData;
                    if (liveData.NormalMode)
                        OnLiveData(liveData);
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
        /// Hands a reading to the channel of the item the module measured.
        /// </summary>
        private void OnLiveData(LiveData liveData)
        {
            ElectricMChannel ch = CurrentChannel;
            if (ch == null || ch.ItemCode != liveData.MeasureItem)
                return;
            double raw = liveData.Original ? liveData.MeasureRawValue : liveData.MeasureValue;
            ch.SetProcessValues(raw, liveData.MeasureValue, liveData.FrequencyDutyCycle);
            OnChannelProcessValueChangedEventHandler handler = OnChannelProcessValueChanged;
            if (handler != null)
                handler(this);
        }

        #endregion
    }
}
