/*
 * Drives one module instance through a shared serial client. A background startup routine powers
 * the device, retries Initialize with one power cycle in between, loads the channel configuration
 * and reports the outcome through a static event and static flags. It then starts a polling thread
 * that reads live data through the shared Commands object and passes each good reading to
 * CurrentChannel. Suspend and Resume share an AutoResetEvent and the polling interval to park and
 * wake that loop, and PowerSleep and WakeUp build on them. The static helpers all act on the
 * lazily created Entity singleton.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using SelreFen.Comm.Core;
using SelreFen.Application.Core;
using SelreFen.Comm;
using SelreFen.Comm.Dispatcher;
using SelreFen.Protocols;
using SelreFen.IO.Log;
using VALBERA.Core;
using VALBERA.Core.Platform;
using VALBERA.Module.ADCurrent.Channels;

#pragma warning disable 0169
#pragma warning disable 0219

namespace VALBERA.Module.ADCurrent
{
    public class ADCurrent : Base.IModule
    {
        public delegate void OnADCurrentInitializedHandle(bool bInitOk);
        /// <summary>
        /// Raised once per startup or wake-up attempt, after IsADCurrentInitializedOk and
        /// IsADCurrentInitializedFinish have been updated, so handlers can read either flag.
        /// </summary>
        public static event OnADCurrentInitializedHandle OnADCurrentInitialized = null;

        #region Thread Members
        /// <summary>
        /// Shared by the polling loop and Suspend/Resume: a Set cuts the current wait short, so a
        /// new interval takes effect at once.
        /// </summary>
        private AutoResetEvent suspendRunningEvent = new AutoResetEvent(false);
        private Thread tRunning = null;
        private bool bExitRunningThread = false;
        /// <summary>
        /// Keeps the last positive interval so Resume can restore it after Suspend has set the
        /// interval to -1.
        /// </summary>
        private int prePollingInterval = 100;
        private int pollingInterval = 100;
        public int PollingInterval
        {
            get { return this.pollingInterval; }
            private set
            {
                // A Suspend followed by another Suspend does not overwrite the saved value,
                // because -1 fails the > 0 test. Example: 100 is saved, the interval becomes -1, a
                // second Suspend leaves 100 saved, and Resume restores 100.
                if (this.pollingInterval > 0) this.prePollingInterval = this.pollingInterval;
                this.pollingInterval = value;
            }
        }
        #endregion

        public const byte Address = 0x01;

        public int RunMode { get; set; }

        public static List<double> Calibration_AC_Vpoints = new List<double> { 1, 50, 100, 200, 300 };
        public static List<double> Calibration_AC_Fpoints = new List<double> { 50, 200, 400, 800 };

        public static bool IsADCurrentInitializedFinish = false;
        public static bool IsADCurrentInitializedOk = false;

        /// <summary>
        /// Parks the polling loop and marks the module Offline. It also clears both static flags,
        /// so anything checking them sees the module as not initialized until a later WakeUp
        /// finishes.
        /// </summary>
        public static void PowerSleep()
        {
            ADCurrent.Entity.Suspend();
            PowerOff();
            ADCurrent.Entity.ModuleStatus = Base.ModuleStatus.Offline;

            ADCurrent.IsADCurrentInitializedFinish = false;
            ADCurrent.IsADCurrentInitializedOk = false;
        }

        public static void Sleep()
        {
            ADCurrent.Entity.Suspend();
        }
        /// <summary>
        /// Runs the wake-up sequence on a thread-pool thread so the caller is not blocked by its
        /// sleeps, which can add up to several seconds.
        /// </summary>
        public static void WakeUp()
        {
            ThreadPool.QueueUserWorkItem((o) => { OnADCurrentWakeupProc(); });
        }

        private static void OnADCurrentWakeupProc()
        {
            if (!ADCurrent.PowerOn())
            {
                TriggerOnADCurrentInitializedEvent(false);
            }

            // 如果上电后直接初始化有问题，则等一下重新初始化
            Thread.Sleep(1000);

            bool bInitializeOk = false;
            int nFailedTimes = 0;
            int nAgainTimes = 0;
            while (true)
            {
                if (ADCurrent.Entity.Initialize())
                {
                    bInitializeOk = true;
                    break;
                }
                // The post-increment compares the old count, so this fires on the fourth
                // consecutive failure (3 > 2). The first time, it power-cycles and resets the
                // count. The second time, it gives up, so there are at most eight Initialize
                // attempts.
                if (nFailedTimes++ > 2)
                {
                    if (nAgainTimes++ < 1)
                    {
                        nFailedTimes = 0;

                        ADCurrent.PowerOff();
                        Thread.Sleep(4000);
                        ADCurrent.PowerOn();
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        break;
                    }
                }
                // One-second pause between attempts, including right after the power cycle.
                Thread.Sleep(1000);
            }

            if (bInitializeOk)
            {
                // Reloads CurrentConfig rather than the profile config, and sets the status to
                // Online before raising the event so handlers see Online.
                ADCurrent.Entity.LoadChannel(false, true, ADCurrent.Entity.CurrentChannel.CurrentConfig);
                ADCurrent.Entity.ModuleStatus = Base.ModuleStatus.Online;
                TriggerOnADCurrentInitializedEvent(true);
                // The polling thread created by Start at startup is still alive but parked, so
                // Resume restores the interval and wakes it instead of starting a new thread.
                ADCurrent.Entity.Resume();
            }
            else
            {
                ADCurrent.Entity.ModuleStatus = Base.ModuleStatus.Offline;
                TriggerOnADCurrentInitializedEvent(false);
            }
        }

        /// <summary>
        /// Returns true and takes no other action; callers still order their sleeps around it.
        /// </summary>
        public static bool PowerOff()
        {
            return true;
        }

        public static bool PowerOn()
        {
            return true;
        }

        /// <summary>
        /// Returns at once; the outcome arrives through OnADCurrentInitialized and the static
        /// flags.
        /// </summary>
        public static void Initializer()
        {
            (new Thread(new ThreadStart(InitializeProc)) { IsBackground = true }).Start();
        }

        /// <summary>
        /// Same retry scheme as the wake-up routine: four failed attempts, one power cycle, then
        /// four more. On success, however, it loads ProfileConfig and starts the polling thread
        /// rather than resuming it.
        /// </summary>
        static void InitializeProc()
        {
            // Powers off, then on after 100 ms; a failed power-on only marks the module Offline
            // and initialization is still attempted.
            PowerOff();

            Thread.Sleep(100);

            // 如果上电后直接初始化有问题，则等一下重新初始化
            if (!ADCurrent.PowerOn()) ADCurrent.Entity.ModuleStatus = Base.ModuleStatus.Offline;

            Thread.Sleep(1000);

            bool bInitializeOk = false;
            int nFailedTimes = 0;
            int nAgainTimes = 0;
            while (true)
            {
                if (ADCurrent.Entity.Initialize())
                {
                    bInitializeOk = true;
                    break;
                }
                if (nFailedTimes++ > 2)
                {
                    if (nAgainTimes++ < 1)
                    {
                        nFailedTimes = 0;

                        ADCurrent.PowerOff();
                        Thread.Sleep(4000);
                        ADCurrent.PowerOn();
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        break;
                    }
                }
                Thread.Sleep(1000);
            }

            if (bInitializeOk)
            {
                ADCurrent.Entity.LoadChannel(false, true, ADCurrent.Entity.CurrentChannel.ProfileConfig);
                ADCurrent.Entity.ModuleStatus = Base.ModuleStatus.Online;
                TriggerOnADCurrentInitializedEvent(true);
                ADCurrent.Entity.Start();
            }
            else
            {
                TriggerOnADCurrentInitializedEvent(false);
                ADCurrent.Entity.ModuleStatus = Base.ModuleStatus.Offline;
            }
        }

        /// <summary>
        /// Sets both flags before invoking handlers. A failure also plays the error sound.
        /// </summary>
        static void TriggerOnADCurrentInitializedEvent(bool isOk)
        {
            ADCurrent.IsADCurrentInitializedOk = isOk;
            ADCurrent.IsADCurrentInitializedFinish = true;
            if (OnADCurrentInitialized != null) OnADCurrentInitialized(isOk);

            if (!isOk) Sound.Error();
        }

        /// <summary>
        /// Has no effect while a polling thread already exists; Stop clears tRunning so a later
        /// Start can create a fresh one.
        /// </summary>
        public void Start()
        {
            if (this.tRunning == null)
            {
                this.bExitRunningThread = false;
                this.tRunning = new Thread(new ThreadStart(this.OnRunning));
                this.tRunning.Priority = ThreadPriority.AboveNormal;
                this.tRunning.IsBackground = true;
                Helper.SetThreadAffinity(this.tRunning);
                this.tRunning.Start();
            }
        }
        public void Stop()
        {
            try
            {
                // The flag ends the loop at its next check. The Abort and the Join, which waits at
                // most 100 ms, try to end it sooner, and any exception they throw is swallowed.
                this.bExitRunningThread = true;
                if (this.tRunning != null)
                {
                    this.tRunning.Abort();
                    this.tRunning.Join(100);
                }
            }
            catch { }
            finally
            {
                this.tRunning = null;
            }
        }
        /// <summary>
        /// The Set wakes a loop that is waiting now. Once the loop reads the interval as -1,
        /// WaitOne blocks with no timeout until Resume sets the event again.
        /// </summary>
        public void Suspend()
        {
            this.suspendRunningEvent.Set();
            this.PollingInterval = -1;
        }
        public void Resume()
        {
            // Restores the interval first, so the woken loop waits with the old interval rather
            // than -1.
            this.PollingInterval = this.prePollingInterval;
            this.suspendRunningEvent.Set();
        }

        /// <summary>
        /// Each pass reads live data in raw or processed form, chosen by GetRawValue. A good
        /// reading is stored in LiveData and pushed to CurrentChannel; a failed read leaves both
        /// unchanged. Exceptions are logged and the loop goes on, so only bExitRunningThread or an
        /// abort ends it.
        /// </summary>
        private void OnRunning()
        {
            while (!this.bExitRunningThread)
            {
                try
                {
                    LiveData data = default(LiveData);
                    if (this.GetLiveData(this.GetRawValue, out data))
                    {
                        this.LiveData = data;
                        this.CurrentChannel.SetProcessValues(this.LiveData);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(typeof(ADCurrent), "OnRunning\n" + ex.Message + ex.StackTrace);
                }
                // The timeout defaults to 100 ms per poll; -1 means wait until the event is set.
                this.suspendRunningEvent.WaitOne(this.pollingInterval, false);
            }
        }

        private bool GetLiveData(bool original, out LiveData liveData)
        {
            return ADCurrent.Commands.GetLiveData(original, out liveData);
        }
        #region Simple singleton
        /// <summary>
        /// Double-checked locking: volatile makes the published instance visible to other threads,
        /// and the second null check inside the lock stops two threads from each creating one.
        /// </summary>
        private static object syncObject = new Object();
        private static volatile ADCurrent entity = null;
        public static ADCurrent Entity
        {
            get
            {
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                        {
                            entity = new ADCurrent();
                        }
                    }
                }
                return entity;
            }
        }
        #endregion
        #region Communicate Members

        /// <summary>
        /// Static initializers run in textual order, so CommClient exists before Commands is built
        /// from it on the next line.
        /// </summary>
        public static readonly VALBERA.Core.Platform.iI2CSerialCommClient CommClient = new VALBERA.Core.Platform.iI2CSerialCommClient("I2C3", 0x07, 0x3D, 100000, 1000);
        public static readonly ADCurrentCommands Commands = new ADCurrentCommands(ADCurrent.CommClient, ADCurrent.Address);
        #endregion

        #region Properties

        /// <summary>
        /// Builds a new item on each call, bound to the channel current at that time. Each entry of
        /// the first array pairs by index with the other two; for example, 30 pairs with 27.0 and
        /// 33.0, and the middle 0 pairs with -3.0 and 3.0.
        /// </summary>
        public static CalibrationItemInfo GetDCCalItemInfo
        {
            get
            {
                return new CalibrationItemInfo(
                        ADCurrent.Entity.CurrentChannel, 1, "DC", ElectricUnit.V, (double)1,
                        new double[] { -3, 0, 3, -30, 0, 30, -300, 0, 300 },
                        new double[] { -3.3, -0.3, 2.7, -33, -3.0, 27.0, -330, -30, 270 },
                        new double[] { -2.7, 0.3, 3.3, -27.0, 3.0, 33.0, -270, 30, 330 }
                    );
            }
        }
        public static CalibrationItemInfo GetHzCalItemInfo
        {
            get
            {
                return new CalibrationItemInfo(
                        ADCurrent.Entity.CurrentChannel, 2, "Hz", ElectricUnit.Hz, (double)1,
                        new double[] { 500 },
                        new double[] { 450 },
                        new double[] { 550 }
                    );
            }
        }
        /// <summary>
        /// Matches the item id 0 used by both AC calibration items below.
        /// </summary>
        public static byte GetACCalItemId
        {
            get { return 0; }
        }
        /// <summary>
        /// Points pair by index with the other two arrays, e.g. 0.3 with 0.0 and 0.6, and 300 with
        /// 270 and 330.
        /// </summary>
        public static CalibrationItemInfo GetACCalItemInfoByV
        {
            get
            {
                return new CalibrationItemInfo(
                        ADCurrent.Entity.CurrentChannel, 0, "AC", ElectricUnit.V, (double)1,
                        new double[] { 0.3, 3, 3, 30, 30, 300 },
                        new double[] { 0.0, 2.7, 0.0, 27, 0.0, 270 },
                        new double[] { 0.6, 3.3, 6, 33, 60, 330 }
                    );
            }
        }
        public static CalibrationItemInfo GetACCalItemInfoByF
        {
            get
            {
                return new CalibrationItemInfo(
                        ADCurrent.Entity.CurrentChannel, 0, "AC", ElectricUnit.Hz, (double)1,
                        new double[] { 60, 500, 60, 500, 60, 500 },
                        new double[] { 30, 450, 30, 450, 30, 450 },
                        new double[] { 100, 550, 100, 550, 100, 550 }
                    );
            }
        }
        public static CalibrationItemInfo GetACCalItemInfoByFOld
        {
            get
            {
                return new CalibrationItemInfo(
                        ADCurrent.Entity.CurrentChannel, 0, "AC", ElectricUnit.Hz, (double)1,
                        new double[] { 60, 500 },
                        new double[] { 30, 450 },
                        new double[] { 100, 550 }
                    );
            }
        }
        /// <summary>
        /// Compared with the firmware version in Initialize to set SupportAutoChannel.
        /// </summary>
        public static readonly iVersion AutoChannelVersion = new iVersion("ACM V00.00.00.17");
        public static readonly iVersion MultiFrequencyVersion = new iVersion("ACM V00.00.00.19");
        public LiveData LiveData { get; private set; }
        /// <summary>
        /// Set by LoadChannel; the polling loop passes it to GetLiveData on every read.
        /// </summary>
        public bool GetRawValue { get; set; }

        #endregion
        private ADCurrent()
        {
            this.GetRawValue = false;
            // The channel exists from construction, so the startup routines can read its configs
            // before the device has been initialized.
            this.CurrentChannel = new ACMChannel();
        }

        #region

        /// <summary>
        /// Get a Module's CurrentChannel.
        /// </summary>
        /// <returns>
        /// True or False
        /// </returns>
        public bool LoadChannel()
        {
            return this.LoadChannel(false, false, null);
        }

        /// <summary>
        /// Get a Module's CurrentChannel.
        /// </summary>
        /// <param name="original">
        /// Raw data mode or not
        /// </param>
        /// <param name="noSave">
        /// No save
        /// </param>
        /// <param name="config">
        /// Profile
        /// </param>
        /// <returns>
        /// True or False
        /// </returns>
        public bool LoadChannel(bool original, bool noSave, ChannelConfigs.ChannelConfig config)
        {
            // GetRawValue changes only when the channel load succeeds; on failure the previous
            // read mode stays.
            if (this.CurrentChannel.Load(noSave, config))
            {
                this.GetRawValue = original;
                return true;
            }
            return false;
        }
        #endregion
        #region IModuleResource Members
        #region IModuleSuite Members

        /// <summary>
        /// Stops polling before closing the serial client that the loop reads through; errors from
        /// either step are swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.Stop();

                CommClient.Close();
            }
            catch { }
            finally
            {

            }
        }

        #region OnModuleStatusChanged Event
        private Base.OnModuleStatusChangedEventHandler OnModuleStatusChangedEvent = null;
        public event Base.OnModuleStatusChangedEventHandler OnModuleStatusChanged
        {
            add { this.OnModuleStatusChangedEvent += value; }
            remove { this.OnModuleStatusChangedEvent -= value; }
        }
        #endregion

        public Base.ModuleType ModuleType
        {
            get { return Base.ModuleType.ADCurrent; }
        }
        public IDispatcher Dispatcher
        {
            get { if (ADCurrent.Commands != null) return ADCurrent.Commands.Dispatcher; else return null; }
        }

        private string name = String.Empty;
        public string Name
        {
            get { return this.name; }
        }

        public System.Drawing.Image Image
        {
            get { return null; }
        }

        private string sn = String.Empty;
        public string SN
        {
            get { return this.sn; }
        }

        private iVersion swVersion = iVersion.Default;
        public virtual iVersion SWVersion
        {
            get { return this.swVersion; }
        }

        private iVersion hwVersion = iVersion.Default;
        public virtual iVersion HWVersion
        {
            get { return this.hwVersion; }
        }

        protected bool _SupportAutoChannel = false;
        public bool SupportAutoChannel { get { return this._SupportAutoChannel; } private set { this._SupportAutoChannel = value; } }

        private Base.ModuleStatus moduleStatus = Base.ModuleStatus.Unknown;
        public Base.ModuleStatus ModuleStatus
        {
            get { return this.moduleStatus; }
            protected set
            {
                // Handlers run only on a real change, so setting the same status again raises
                // nothing.
                if (this.moduleStatus != value)
                {
                    this.moduleStatus = value;
                    if (OnModuleStatusChangedEvent != null) OnModuleStatusChangedEvent(this, value);
                }
            }
        }



        public Base.IChannel[] Channels
        {
            // Builds a new one-element array on every call; its element is never assigned here.
            get { Base.IChannel[] channels = new Base.IChannel[1]; return channels; }
        }
        #endregion
        #endregion

        #region IModule Members

        private ACMChannel channel;
        public ACMChannel CurrentChannel { private set => channel = value; get => channel; }

        public bool IsOnline
        {
            get { return ModuleStatus == Base.ModuleStatus.Online; }
        }

        /// <summary>
        /// Connects, then reads the firmware version, the hardware version and the serial number,
        /// in that order. It returns false at the first failure without changing ModuleStatus. On
        /// success it sets Ready, not Online; the startup routines set Online only after the
        /// channel has loaded.
        /// </summary>
        public bool Initialize()
        {
            if (ADCurrent.CommClient != null && !ADCurrent.CommClient.Connect()) return false;

            if (!ADCurrent.Commands.GetFirmwareVersion(out swVersion)
                || !ADCurrent.Commands.GetHardwareVersion(out hwVersion))
                return false;
            else
            {
                // Auto-channel support is off when AutoChannelVersion compares greater than the
                // reported firmware version, and on otherwise.
                if (ADCurrent.AutoChannelVersion > this.swVersion)
                    this._SupportAutoChannel = false;
                else
                    this._SupportAutoChannel = true;

                if (!ADCurrent.Commands.GetSerialNumber(out this.sn))
                    return false;
                else
                {
                    ModuleStatus = Base.ModuleStatus.Ready;
                    return true;
                }
            }
        }
        #endregion
    }
}
