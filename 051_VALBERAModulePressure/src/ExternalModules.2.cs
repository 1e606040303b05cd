/*
 * Lazily creates one shared controller for two serial pressure modules (A and B) and a
 * differential module, and runs one background polling thread per module. Start powers the
 * modules, connects both serial clients, then launches the threads. Each thread loops through a
 * ModuleStatus state machine, then waits on its own AutoResetEvent for its current interval. The
 * differential thread combines the raw sensor values of A and B. Sleep and PowerSleep set every
 * interval to -1 so the waits block indefinitely; WakeUp reconnects on a pool thread and Resume
 * restores the previous intervals, while Stop and Dispose abort the threads and close the serial
 * clients.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;

using SelreFen.Comm.Core;
using SelreFen.Protocols.Ascii;

using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Functions;
using VALBERA.Module.Enums;
using VALBERA.Core.Settings;
using VALBERA.Core;
using VALBERA.Resources;

namespace VALBERA.Module.Pressure
{
    public class ExternalModules
    {
        /// <summary>
        /// Baud rate each module is switched to after a successful handshake; the serial clients
        /// themselves are created at 4800.
        /// </summary>
        public const int RunningBaudRate = 9600;

        private static Object syncObject = new Object();
        /// <summary>
        /// Volatile so that a thread taking the unlocked fast path in Entity sees a fully published
        /// instance.
        /// </summary>
        private static volatile ExternalModules entity = null;
        /// <summary>
        /// Double-checked creation: the unlocked test skips the lock once the instance exists, and
        /// the second test inside the lock stops two threads that both saw null from building two
        /// instances.
        /// </summary>
        public static ExternalModules Entity
        {
            get
            {
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null) entity = new ExternalModules();
                    }
                }
                return entity;
            }
        }

        private ExternalModules()
        {
            // Module A uses dispatchers[0], which wraps commClients[0]; the static arrays are
            // initialised before this constructor can run, so the index is valid here.
            ExtPA = new PressureModule(new Guid(0, 0x64, 1, 0, 0, 0, 0, 0, 0, 0, 0x32),
                "EPMA", FunctionType.EPMA, ImagesManager.Channel.EPA, ImagesManager.Channel.EPA_Active, dispatchers[0], 1,
                false);

            // Module B is wired to dispatchers[1], and therefore to commClients[1].
            ExtPB = new PressureModule(new Guid(0, 0x64, 1, 0, 0, 0, 0, 0, 0, 0, 0x34),
                "EPMB", FunctionType.EPMB, ImagesManager.Channel.EPB, ImagesManager.Channel.EPB_Active, dispatchers[1], 1,
                false);

            // The differential module gets no dispatcher; its polling loop feeds it the raw values
            // read by A and B.
            ExtDiff = new DifferentialPressureModule(new Guid(0, 0x64, 1, 0, 0, 0, 0, 0, 0, 0, 0x37),
                "EPMDIFF", FunctionType.EPMDIFF, ImagesManager.Channel.DP, ImagesManager.Channel.DP_Active);
            // The over-range alarm is turned off for the differential module.
            ExtDiff.OverRangeAlarmEnabled = false;
        }

        /// <summary>
        /// Setters are private and used only by the constructor, so the three module references
        /// stay fixed for the singleton's lifetime.
        /// </summary>
        public PressureModule ExtPA { get => m_ExtPA; private set => m_ExtPA = value; }
        public PressureModule ExtPB { get => m_ExtPB; private set => m_ExtPB = value; }
        public DifferentialPressureModule ExtDiff { get => m_ExtDiff; private set => m_ExtDiff = value; }


        private Thread _moduleAThread = null;
        /// <summary>
        /// Per-module polling state: the current wait in milliseconds, the last positive wait
        /// (restored by Resume), and how many consecutive failed online cycles are tolerated before
        /// suspending.
        /// </summary>
        private int _preIntervalA = 100, _intervalA = 100, _retryCountA = 15;
        private bool _moduleAThreadExit = false;
        /// <summary>
        /// Signalled by Suspend and Resume to cut short the polling thread's current wait.
        /// </summary>
        private AutoResetEvent _moduleASuspendRunningEvent = new AutoResetEvent(false);

        private Thread _moduleBThread = null;
        private int _preIntervalB = 100, _intervalB = 100, _retryCountB = 15;
        private bool _moduleBThreadExit = false;
        private AutoResetEvent _moduleBSuspendRunningEvent = new AutoResetEvent(false);

        private Thread _moduleDiffThread = null;
        private int _preIntervalDiff = 100, _intervalDiff = 100, _retryCountDiff = 15;
        private bool _moduleDiffThreadExit = false;
        private AutoResetEvent _moduleDiffSuspendRunningEvent = new AutoResetEvent(false);

        public int IntervalA
        {
            get
            {
                return (this._intervalA);
            }
            private set
            {
                // Only a positive interval is remembered, so suspending twice keeps the real
                // value: 330 → Suspend saves 330 and sets -1 → a second Suspend sees -1 and leaves
                // the saved 330 → Resume sets 330 again.
                if (this._intervalA > 0) _preIntervalA = this._intervalA;
                this._intervalA = value;
            }
        }
        public int IntervalB
        {
            get
            {
                return (this._intervalB);
            }
            private set
            {
                if (this._intervalB > 0) _preIntervalB = this._intervalB;
                this._intervalB = value;
            }
        }
        public int IntervalDiff
        {
            get
            {
                return (this._intervalDiff);
            }
            private set
            {
                if (this._intervalDiff > 0) _preIntervalDiff = this._intervalDiff;
                this._intervalDiff = value;
            }
        }

        /// <summary>
        /// If any serial client fails to connect, this returns before any polling thread starts;
        /// the modules have still been powered on.
        /// </summary>
        public void Start()
        {
            PressureModule.PowerOn();

            foreach (iSerialCommClient commClient in commClients)
            {
                if (!commClient.Connect()) return;
            }


            // Flags are cleared first so threads created after an earlier Stop do not exit on
            // their first loop check.
            this._moduleAThreadExit = false;
            this._moduleBThreadExit = false;
            this._moduleDiffThreadExit = false;

            #region MODULE A
            this._moduleAThread = new Thread(new ThreadStart(this.OnModuleAPolling));
            this._moduleAThread.IsBackground = true;

            // Each thread's affinity is set before it starts.
            Helper.SetThreadAffinity(_moduleAThread);

            this._moduleAThread.Start();
            #endregion

            #region MODULE B
            this._moduleBThread = new Thread(new ThreadStart(this.OnModuleBPolling));
            this._moduleBThread.IsBackground = true;

            Helper.SetThreadAffinity(_moduleBThread);

            this._moduleBThread.Start();
            #endregion

            #region MODULE DIFF
            // The differential thread is created only when the differential application is
            // configured visible; otherwise its thread field stays null and Stop skips it.
            if (ApplicationsConfig.GetAppVisible("VALBERA.App.DifferentialPressureModule"))
            {
                this._moduleDiffThread = new Thread(new ThreadStart(this.OnModuleDiffPolling));
                this._moduleDiffThread.IsBackground = true;

                Helper.SetThreadAffinity(_moduleDiffThread);

                this._moduleDiffThread.Start();
            }
            #endregion
        }


        #region BUSINESS
        /// <summary>
        /// Polling loop for module A: Disconnected → Handshaken → Initialized → WorkingOnline, with
        /// failures going to Suspended, which stops the module and falls back to Disconnected for a
        /// fresh handshake on the next pass.
        /// </summary>
        private void OnModuleAPolling()
        {
            int trycount = 0;

            while (!this._moduleAThreadExit)
            {
                ModuleStatus status = ExtPA.ModuleStatus;

                switch (status)
                {
                    //Handshaking
                    case ModuleStatus.Disconnected:
                        // The port is reopened if something closed it, so each reconnect attempt
                        // starts from an open port.
                        if (!commClients[0].IsOpen) commClients[0].Open();

                        if (ExtPA.Handshake())
                        {
                            // Burst output is stopped before the baud rate change so the module is
                            // quiet while the link speed switches.
                            ExtPA.StopBurst();
                            ExtPA.ChangeBaudRate(RunningBaudRate);

                            ExtPA.SetModuleStatus(ModuleStatus.Handshaken);
                            status = ExtPA.ModuleStatus;
                        }
                        break;
                    //Initialize Module
                    case ModuleStatus.Handshaken:
                        if (ExtPA.Initialize())
                        {
                            ExtPA.SetModuleStatus(ModuleStatus.Initialized);
                            status = ExtPA.ModuleStatus;
                        }
                        else
                            ExtPA.SetModuleStatus(ModuleStatus.Suspended);
                        break;
                    //Start Burst
                    case ModuleStatus.Initialized:
                        {
                            // Burst mode polls every 100 ms and allows 15 failures; without burst
                            // the loop slows to 330 ms and allows 3, so about 16 × 100 ms or 4 ×
                            // 330 ms of consecutive failed cycles, plus the work time, pass before
                            // suspending.
                            this._retryCountA = 15;
                            this.IntervalA = 100;
                            if (!ExtPA.StartBurst())
                            {
                                this.IntervalA = 330;
                                this._retryCountA = 3;
                            }
                            // The failure counter restarts for each new online session.
                            trycount = 0;

                            ExtPA.SetModuleStatus(ModuleStatus.WorkingOnline);
                            status = ExtPA.ModuleStatus;

                            Sound.Login();
                            ExtPA.Start();
                            // The profile configuration is applied after the module is started.
                            ExtPA.SetConfig(ExtPA.ProfileConfig);                                                 
                        }
                        break;
                    //Do work
                    case ModuleStatus.WorkingOnline:
                        {
                            // One successful cycle resets the count, so only consecutive failures
                            // lead to suspension; trycount must exceed the limit, so with a limit
                            // of 15 the 16th failure in a row suspends.
                            if (ExtPA.DoOnlineWork())
                                trycount = 0;
                            else if (++trycount > this._retryCountA)
                            {
                                ExtPA.SetModuleStatus(ModuleStatus.Suspended);
                                Sound.Login();
                            }
                        }
                        break;
                    //Offline, try to connect next time
                    case ModuleStatus.Suspended:
                        ExtPA.Stop();
                        ExtPA.SetModuleStatus(ModuleStatus.Disconnected);
                        break;
                    //Do nothing in this loop including normal exit.
                    case ModuleStatus.Disposed:
                    // Disposed and unknown states do nothing, but the loop still waits and keeps
                    // checking the exit flag.
                    default:
                        break;
                }
                // Returns early when Suspend or Resume signals the event; with an interval of -1
                // it waits until signalled.
                this._moduleASuspendRunningEvent.WaitOne(this._intervalA, false);
            }
        }

        /// <summary>
        /// Same state machine as module A, using commClients[1] and B's own interval, retry and
        /// event fields.
        /// </summary>
        private void OnModuleBPolling()
        {
            int trycount = 0;

            while (!this._moduleBThreadExit)
            {
                ModuleStatus status = ExtPB.ModuleStatus;

                switch (status)
                {
                    //Handshaking
                    case ModuleStatus.Disconnected:
                        if (!commClients[1].IsOpen) commClients[1].Open();

                        if (ExtPB.Handshake())
                        {
                            ExtPB.StopBurst();
                            ExtPB.ChangeBaudRate(RunningBaudRate);

                            ExtPB.SetModuleStatus(ModuleStatus.Handshaken);
                            status = ExtPB.ModuleStatus;
                        }
                        break;
                    //Initialize Module
                    case ModuleStatus.Handshaken:
                        if (ExtPB.Initialize())
                        {
                            ExtPB.SetModuleStatus(ModuleStatus.Initialized);
                            status = ExtPB.ModuleStatus;
                        }
                        else
                            ExtPB.SetModuleStatus(ModuleStatus.Suspended);
                        break;
                    //Start Burst
                    case ModuleStatus.Initialized:
                        {
                            this._retryCountB = 15;

                            this.IntervalB = 100;
                            if (!ExtPB.StartBurst())
                            {
                                this.IntervalB = 330;
                                this._retryCountB = 3;
                            }
                            trycount = 0;

                            ExtPB.SetModuleStatus(ModuleStatus.WorkingOnline);
                            status = ExtPB.ModuleStatus;

                            Sound.Login();
                            ExtPB.Start();
                            ExtPB.SetConfig(ExtPB.ProfileConfig);                                                 
                        }
                        break;
                    //Do work
                    case ModuleStatus.WorkingOnline:
                        {
                            if (ExtPB.DoOnlineWork())
                                trycount = 0;
                            else if (++trycount > this._retryCountB)
                            {
                                ExtPB.SetModuleStatus(ModuleStatus.Suspended);
                                Sound.Login();
                            }
                        }
                        break;
                    //Offline, try to connect next time
                    case ModuleStatus.Suspended:
                        ExtPB.Stop();
                        ExtPB.SetModuleStatus(ModuleStatus.Disconnected);
                        break;
                    //Do nothing in this loop including normal exit.
                    case ModuleStatus.Disposed:
                    default:
                        break;
                }
                this._moduleBSuspendRunningEvent.WaitOne(this._intervalB, false);
            }
        }

        /// <summary>
        /// This loop does not handshake the differential module itself; in Disconnected it only
        /// slows to 1000 ms and waits for the module's status to change.
        /// </summary>
        private void OnModuleDiffPolling()
        {
            int trycount = 0;

            while (!this._moduleDiffThreadExit)
            {
                // When the differential function is disabled the state machine is skipped entirely
                // and polling idles at 1000 ms.
                if (DifferentialPressureModuleConfig.Enable)
                {


                    ModuleStatus status = ExtDiff.ModuleStatus;

                    switch (status)
                    {
                        case ModuleStatus.Disconnected:
                            this.IntervalDiff = 1000;
                            break;
                        //Initialize Module
                        case ModuleStatus.Handshaken:
                            if (ExtDiff.Initialize())
                            {
                                // Status is read again after Initialize, and the module is
                                // promoted only if it is still Handshaken.
                                if (ExtDiff.ModuleStatus == ModuleStatus.Handshaken)
                                {
                                    ExtDiff.SetModuleStatus(ModuleStatus.Initialized);
                                    this.IntervalDiff = 330;
                                }
                            }

                            break;
                        case ModuleStatus.Initialized:
                            ExtDiff.Start();
                            ExtDiff.SetConfig(ExtDiff.ProfileConfig);
                            // Promotion to WorkingOnline likewise happens only if Start and
                            // SetConfig left the status at Initialized.
                            if (ExtDiff.ModuleStatus == ModuleStatus.Initialized)
                            {
                                ExtDiff.SetModuleStatus(ModuleStatus.WorkingOnline);
                            }
                            break;
                        //Do work
                        case ModuleStatus.WorkingOnline:
                            // Each online cycle uses the latest raw sensor values of A and B; its
                            // result is not counted, so this module is never suspended by a
                            // failure limit here.
                            ExtDiff.DoOnlineWork(this.ExtPA.SensorRawVar, this.ExtPB.SensorRawVar);
                            break;
                        //Offline, try to connect next time
                        case ModuleStatus.Suspended:
                            ExtDiff.Stop();
                            ExtDiff.SetModuleStatus(ModuleStatus.Disconnected);
                            break;
                        //Do nothing in this loop including normal exit.
                        case ModuleStatus.Disposed:
                        default:
                            break;
                    }

                }
                else
                {
                    this.IntervalDiff = 1000;
                }
                // Same wait as the other loops: the interval, or until the event is signalled.
                this._moduleDiffSuspendRunningEvent.WaitOne(this._intervalDiff, false);
            }


        }
        #endregion

        /// <summary>
        /// Index 0 serves module A and index 1 module B; both start at 4800 baud, 8 data bits, no
        /// parity and two stop bits before the handshake switches the module to 9600.
        /// </summary>
        private static SelreFen.Comm.Core.iSerialCommClient[] commClients = new SelreFen.Comm.Core.iSerialCommClient[]
        {
            new SelreFen.Comm.Core.iSerialCommClient("COM5", 4800, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.Two),
            new SelreFen.Comm.Core.iSerialCommClient("COM6", 4800, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.Two),
        };

        /// <summary>
        /// Declared after commClients because static initialisers run in textual order and each
        /// dispatcher indexes into commClients.
        /// </summary>
        private static SelreFen.Protocols.Ascii.AsyncAsciiDispatcher[] dispatchers = new SelreFen.Protocols.Ascii.AsyncAsciiDispatcher[]
        {
            new AsyncAsciiDispatcher(commClients[0]),
            new AsyncAsciiDispatcher(commClients[1]),
        };

        #region PUBLIC METHODS
        /// <summary>
        /// Each thread is stopped the same way: set its exit flag, abort it, and wait up to 100 ms
        /// for it to end.
        /// </summary>
        public void Stop()
        {
            try
            {
                this._moduleAThreadExit = true;
                //Only in terminated by user when communication function is Idle.
                if (this._moduleAThread != null)
                {
                    this._moduleAThread.Abort();
                    this._moduleAThread.Join(100);
                }
            }
            catch { }
            finally
            {
                this._moduleAThread = null;
            }

            try
            {
                this._moduleBThreadExit = true;
                //Only in terminated by user when communication function is Idle.
                if (this._moduleBThread != null)
                {
                    this._moduleBThread.Abort();
                    this._moduleBThread.Join(100);
                }
            }
            catch { }
            finally
            {
                this._moduleBThread = null;
            }


            try
            {
                this._moduleDiffThreadExit = true;
                //Only in terminated by user when communication function is Idle.
                if (this._moduleDiffThread != null)
                {
                    this._moduleDiffThread.Abort();
                    this._moduleDiffThread.Join(100);
                }
            }
            catch { }
            finally
            {
                this._moduleDiffThread = null;
            }
            // The stabilisation manager is disposed after all three threads have been stopped.
            StabilizationManager.Entity.Dispose();
        }

        /// <summary>
        /// The events are signalled before the intervals become -1, so threads sleeping on a long
        /// interval wake now; a wait started once the interval is -1 blocks until Resume signals.
        /// </summary>
        void Suspend()
        {
            this._moduleASuspendRunningEvent.Set();
            this._moduleBSuspendRunningEvent.Set();
            this._moduleDiffSuspendRunningEvent.Set();

            this.IntervalA = -1;
            this.IntervalB = -1;
            this.IntervalDiff = -1;
        }

        /// <summary>
        /// Intervals are restored before signalling, so woken threads then wait on their real
        /// intervals instead of blocking again on -1.
        /// </summary>
        void Resume()
        {
            this.IntervalA = this._preIntervalA;
            this.IntervalB = this._preIntervalB;
            this.IntervalDiff = this._preIntervalDiff;

            this._moduleASuspendRunningEvent.Set();
            this._moduleBSuspendRunningEvent.Set();
            this._moduleDiffSuspendRunningEvent.Set();
        }

        /// <summary>
        /// Suspends polling, then cuts module power; WakeUp is needed to power the modules and
        /// reconnect afterwards.
        /// </summary>
        public static void PowerSleep()
        {
            Entity.Suspend();

            PressureModule.PowerOff();
        }

        /// <summary>
        /// Suspends polling but leaves the modules powered.
        /// </summary>
        public static void Sleep()
        {
            Entity.Suspend();
        }

        /// <summary>
        /// Runs the wake-up sequence on a thread-pool thread because it sleeps for several seconds
        /// and may power-cycle the modules.
        /// </summary>
        public static void WakeUp()
        {
            ThreadPool.QueueUserWorkItem((o) => { OnExternalModulesWakeupProc(); });
        }

        /// <summary>
        /// Retries connecting every serial client after a 1 s settle time; Resume is called only
        /// when all of them connect, otherwise polling stays suspended.
        /// </summary>
        static void OnExternalModulesWakeupProc()
        {
            PressureModule.PowerOn();

            Thread.Sleep(1000);
            bool done = false;
            int maxTryCount = 0, maxReset = 0;
            while (true)
            {
                // A round succeeds only if every client connects; the first failure ends the
                // round.
                done = true;

                foreach (iSerialCommClient commClient in commClients)
                {
                    if (!commClient.Connect())
                    {
                        done = false;
                        break;
                    }
                }
                if (done)
                {
                    break;
                }

                // maxTryCount goes 0, 1, 2 without acting, so the 4th failed round triggers one
                // power cycle (4 s off, 2 s on) and a new count; after another 4 failed rounds
                // maxReset is already 1 and the loop gives up, 8 rounds in all.
                if (maxTryCount++ > 2)
                {
                    if (maxReset++ < 1)
                    {
                        maxTryCount = 0;
                        PressureModule.PowerOff();
                        Thread.Sleep(4000);
                        PressureModule.PowerOn();
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        break;
                    }
                }
                // Pause between connection rounds, including the round right after a power cycle.
                Thread.Sleep(1000);
            }

            if (done)
            {
                Entity.Resume();
            }
        }
        #endregion

        #region Dispose ...
        /// <summary>
        /// Finalisation is suppressed because the explicit path has already released the threads
        /// and ports.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        ~ExternalModules()
        {
            // The finalizer path does no cleanup; it only marks the object disposed.
            Dispose(false);
        }

        /// <summary>
        /// Set after the first call, so later Dispose calls return immediately.
        /// </summary>
        bool disposed = false;
        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;

            if (disposing)
            {
                try
                {
                    // Threads are stopped before the ports are closed; any exception from either
                    // step is ignored.
                    this.Stop();
                    foreach (SelreFen.Comm.Core.iSerialCommClient commClient in commClients)
                    {
                        commClient.Close();
                    }
                }
                catch { }
                finally { }
            }
            disposed = true;
        }
        #endregion

        /// <summary>
        /// Backing fields for ExtPA, ExtPB and ExtDiff, assigned once by the constructor.
        /// </summary>
        private PressureModule m_ExtPA;
        private PressureModule m_ExtPB;
        private DifferentialPressureModule m_ExtDiff;
    }
}
