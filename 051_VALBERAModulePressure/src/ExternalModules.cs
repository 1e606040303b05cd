/*
 * Owns the external modules on two serial ports, COM5 (port A) and COM6 (port B). Each port has a
 * pressure module, a current clamp, a current output and a fieldbus module, and a differential
 * pressure module is fed from both pressure modules. A single lazily created instance starts one
 * background polling thread per port and one for the differential module. Each thread runs a
 * status state machine: it first lets the port's fieldbus module claim the port, then brings the
 * pressure module from handshake to online and back after repeated failures. Each thread sleeps on
 * its own AutoResetEvent, so the suspend, resume and wake-up paths can park it (interval -1) or
 * wake it early. A port can be handed to SCPI, which parks its thread, closes its pressure clients
 * and routes bytes from its SCPI client to the SCPI listener.
 */
using System;
using System.Linq;

using System.Threading;
using SelreFen.Comm;
using SelreFen.Comm.Core;
using SelreFen.Protocols.Ascii;
using SelreFen.IO.Log;
using VALBERA.Module.Base;
using VALBERA.Core.Settings;
using System.IO.Ports;
using VALBERA.Communication.Comm.Clients;
using SelreFen.Protocols.SCPI;
using VALBERA.Module.Functions;
using VALBERA.Resources;

namespace VALBERA.Module.Pressure
{
    public class ExternalModules
    {
        /// <summary>
        /// 模块的波特率
        /// </summary>
        public const int RunningBaudRate = 9600;
        /// <summary>
        /// SetPressureEnable sets this to true when a port is given to SCPI and to false when
        /// pressure use is restored; the wake-up path reads it together with ScpiUseCom to keep
        /// that port parked.
        /// </summary>
        public static bool ExternSCPIEnable = false;//使用外部SCPI

        #region 外部变量

        /// <summary>
        /// 外接压力模块A实例
        /// </summary>
        private PressureModule _extPA;

        /// <summary>
        /// 外接压力模块B实例
        /// </summary>
        private PressureModule _extPB;

        /// <summary>
        /// 外接压差实例
        /// </summary>
        private DifferentialPressureModule _extDiff;

        /// <summary>
        /// 外接压力模块A实例
        /// </summary>
        public PressureModule ExtPA
        {
            get
            {
                return _extPA;
            }
            private set
            {
                _extPA = value;
            }
        }

        /// <summary>
        /// 外接压力模块B实例
        /// </summary>
        public PressureModule ExtPB
        {
            get
            {
                return _extPB;
            }
            private set
            {
                _extPB = value;
            }
        }

        /// <summary>
        /// 外接压差实例
        /// </summary>
        public DifferentialPressureModule ExtDiff
        {
            get
            {
                return _extDiff;
            }
            private set
            {
                _extDiff = value;
            }
        }

        #endregion

        /// <summary>
        /// Current clamp, current output and fieldbus modules on ports A (COM5) and B (COM6),
        /// and the external serial link.
        /// </summary>
        public VALBERA.Module.CurrentClamp.CurrentClampModule ExtCCA { get; private set; }
        public VALBERA.Module.CurrentClamp.CurrentClampModule ExtCCB { get; private set; }
        public VALBERA.Module.CurrentOutput.CurrentOutputModule ExtCOA { get; private set; }
        public VALBERA.Module.CurrentOutput.CurrentOutputModule ExtCOB { get; private set; }
        public VALBERA.Module.Fieldbus.FieldbusModule ExtBusA { get; private set; }
        public VALBERA.Module.Fieldbus.FieldbusModule ExtBusB { get; private set; }
        public global::VALBERA.Module.ExternalModules.SerialClient.SerialClientChannel ExtSerial { get; private set; }

        /// <summary>
        /// Whether a module is online on port A, and its function.
        /// </summary>
        public bool ExtA_Online { get { return ExtA_Online_Type != FunctionType.Unknown; } }
        /// <summary>
        /// Reports the first online module on port A, checked in the order pressure, current clamp,
        /// current output, fieldbus; with both the pressure and the fieldbus module online it
        /// returns the pressure module's own FunctionType.
        /// </summary>
        public FunctionType ExtA_Online_Type
        {
            get { return OnlineType(ExtPA, ExtCCA, ExtCOA, ExtBusA, FunctionType.Ext_CC_A, FunctionType.Ext_CO_A); }
        }

        public bool ExtB_Online { get { return ExtB_Online_Type != FunctionType.Unknown; } }
        public FunctionType ExtB_Online_Type
        {
            get { return OnlineType(ExtPB, ExtCCB, ExtCOB, ExtBusB, FunctionType.Ext_CC_B, FunctionType.Ext_CO_B); }
        }

        /// <summary>
        /// Null entries are skipped, and Unknown means nothing on the port is online; the clamp and
        /// output types come from the caller so one helper serves both ports, while a fieldbus
        /// module yields ExtFieldbus for either port.
        /// </summary>
        private static FunctionType OnlineType(PressureModule pm, IModule cc, IModule co, IModule bus, FunctionType ccType, FunctionType coType)
        {
            if (pm != null && pm.IsOnline) return pm.FunctionType;
            if (cc != null && cc.IsOnline) return ccType;
            if (co != null && co.IsOnline) return coType;
            if (bus != null && bus.IsOnline) return FunctionType.ExtFieldbus;
            return FunctionType.Unknown;
        }

        #region 外接压力线程

        /// <summary>
        /// Created by Start and set back to null by Stop; runs OnModuleAPolling.
        /// </summary>
        private Thread _moduleAThread = null;

        /// <summary>
        /// Last positive value of _intervalA, kept by the IntervalA setter so Resume and the
        /// wake-up path can restore polling after the interval was set to -1.
        /// </summary>
        private int _preIntervalA = 100;

        /// <summary>
        /// Milliseconds the port A loop waits between passes; -1 makes WaitOne block until the
        /// event is set, which is how the thread is parked.
        /// </summary>
        private int _intervalA = 100;

        /// <summary>
        /// Consecutive failed online passes tolerated before module A is set to Busy: 15 in burst
        /// mode, 3 when StartBurst fails.
        /// </summary>
        private int _retryCountA = 15;

        /// <summary>
        /// Loop condition of OnModuleAPolling; Start clears it and Stop sets it.
        /// </summary>
        private bool _moduleAThreadExit = false;

        /// <summary>
        /// Serves as an interruptible sleep: Set wakes the port A thread before its interval ends,
        /// and a Set made while the thread is busy stays signalled, so its next wait returns at
        /// once.
        /// </summary>
        private AutoResetEvent _moduleASuspendRunningEvent =  new AutoResetEvent(false);
        #endregion

        /////////////////////////////////////////////////////////////////////////////////
        #region 内部压力线程

        private Thread _moduleBThread = null;

        /// <summary>
        /// Same roles as the port A fields, for the port B thread.
        /// </summary>
        private int _preIntervalB = 100;

        private int _intervalB = 100;

        private int _retryCountB = 15;

        private bool _moduleBThreadExit = false;

        private AutoResetEvent _moduleBSuspendRunningEvent = new AutoResetEvent(false);
		
		#endregion

        ////////////////////////////////////////////////////////////////////////
        #region 内部压差

        private Thread _moduleDiffThread = null;

        /// <summary>
        /// Same roles as the port A fields, for the differential pressure thread.
        /// </summary>
        private int _preIntervalDiff = 100;

        private int _intervalDiff = 100;

        private int _retryCountDiff = 15;

        private bool _moduleDiffThreadExit = false;
        private AutoResetEvent _moduleDiffSuspendRunningEvent = new AutoResetEvent(false);

		#endregion

        /// <summary>
        /// SCPI-side clients for COM5 (index 0, port A) and COM6 (index 1, port B). They use the
        /// same physical ports as commClients, so the code closes one set before opening the other.
        /// </summary>
        public static VALBERA.Communication.Comm.Clients.iSerialClient[] NotPressureComClients = new VALBERA.Communication.Comm.Clients.iSerialClient[]{
            new VALBERA.Communication.Comm.Clients.iSerialClient("COM5",9600,Parity.None,8,StopBits.Two),
            new VALBERA.Communication.Comm.Clients.iSerialClient("COM6",9600,Parity.None,8,StopBits.Two),
        };

        /// <summary>
        /// Indices 0 and 1 are the 4800 baud, two stop bit clients the pressure modules handshake
        /// on. Indices 2 and 3 are 9600 baud, one stop bit clients that the pressure module, clamp,
        /// output and fieldbus module of that port share. Indices 0 and 2 belong to port A, and 1
        /// and 3 to port B.
        /// </summary>
        private static iSerialCommClient[] commClients = new iSerialCommClient[]{
            new iSerialCommClient("COM5",4800,Parity.None,8,StopBits.Two),
            new iSerialCommClient("COM6",4800, Parity.None,8,StopBits.Two),
            //新
            new iSerialCommClient("COM5",9600, Parity.None,8,StopBits.One),
            new iSerialCommClient("COM6",9600, Parity.None,8,StopBits.One)
        };

        /// <summary>
        /// One Ascii dispatcher per port, built only over the 4800 baud clients and handed to the
        /// pressure modules.
        /// </summary>
        private static AsyncAsciiDispatcher[] dispatchers = new AsyncAsciiDispatcher[]{
            new AsyncAsciiDispatcher(commClients[0]),
            new AsyncAsciiDispatcher(commClients[1]),
        };

        /// <summary>
        /// Lock object that guards only the first creation of entity.
        /// </summary>
        private static object syncObject = new object();
        private static volatile ExternalModules entity = null;

        /// <summary>
        /// Double-checked lazy creation: the volatile field is read without the lock, and the
        /// second null check inside the lock stops two racing first callers from creating two
        /// instances.
        /// </summary>
        public static ExternalModules Entity
        {
            get
            {
                if (ExternalModules.entity == null)
                {
                    lock (ExternalModules.syncObject)
                    {
                        if (ExternalModules.entity == null)
                            ExternalModules.entity = new ExternalModules();
                    }
                }
                return ExternalModules.entity;
            }
        }	

        private bool disposed = false;

        /// <summary>
        /// Builds every module once, each with a fixed Guid. Port A modules get commClients[2] and
        /// port B modules get commClients[3], and the pressure modules also get their port's 4800
        /// baud dispatcher. Nothing polls until Start runs.
        /// </summary>
        private ExternalModules()
        {
            ExtPA = new PressureModule(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 50),
                "EPMA", VALBERA.Module.Base.FunctionType.EPMA, ImagesManager.Channel.EPA, ImagesManager.Channel.EPA_Active,
                dispatchers[0],
                commClients[2], 1, false);
            ExtPB = new PressureModule(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 52),
                "EPMB", VALBERA.Module.Base.FunctionType.EPMB, ImagesManager.Channel.EPB, ImagesManager.Channel.EPB_Active,
              
                dispatchers[1],
                commClients[3], 1, false);
            // The differential module gets no client; OnModuleDiffPolling feeds it the raw sensor
            // values of both pressure modules.
            ExtDiff = new DifferentialPressureModule(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 55),
                "EPMDIFF", VALBERA.Module.Base.FunctionType.EPMDIFF, ImagesManager.Channel.DP, ImagesManager.Channel.DP_Active);
            ///默认关闭差压模块超量程报警
            ExtDiff.OverRangeAlarmEnabled = false;
            ExtCCA = new VALBERA.Module.CurrentClamp.CurrentClampModule(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 72),
                "Ext_CC_A", FunctionType.Ext_CC_A, ImagesManager.Channel.mAIn, ImagesManager.Channel.mAIn_Active, commClients[2]);
            ExtCCB = new VALBERA.Module.CurrentClamp.CurrentClampModule(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 73),
                "Ext_CC_B", FunctionType.Ext_CC_B, ImagesManager.Channel.mAIn, ImagesManager.Channel.mAIn_Active, commClients[3]);
            ExtCOA = new VALBERA.Module.CurrentOutput.CurrentOutputModule(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 70),
                "Ext_CO_A", FunctionType.Ext_CO_A, ImagesManager.Channel.mAOut, ImagesManager.Channel.mAOut_Active, commClients[2]);
            ExtCOB = new VALBERA.Module.CurrentOutput.CurrentOutputModule(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 71),
                "Ext_CO_B", FunctionType.Ext_CO_B, ImagesManager.Channel.mAOut, ImagesManager.Channel.mAOut_Active, commClients[3]);
            // Each fieldbus module gets its own FieldbusDispatcher over its port's 9600 baud
            // client.
            ExtBusA = new VALBERA.Module.Fieldbus.FieldbusModule(new FieldbusDispatcher(commClients[2]), VALBERA.Module.Fieldbus.ExtNumberType.ExtA);
            ExtBusB = new VALBERA.Module.Fieldbus.FieldbusModule(new FieldbusDispatcher(commClients[3]), VALBERA.Module.Fieldbus.ExtNumberType.ExtB);
            ExtSerial = new global::VALBERA.Module.ExternalModules.SerialClient.SerialClientChannel();
        }

        /// <summary>
        /// Both ports are unsubscribed first, so repeated calls never attach the handler twice and
        /// switching ports leaves one listener at most. With initial true, "A" or "B" subscribes
        /// that port's SCPI client, and any other value leaves none subscribed.
        /// </summary>
        public void registerSCPIEvent(bool initial,string com)
        {
            NotPressureComClients[0].OnSerialCommandReceived -= new iSerialClient.OnSerialCommandReceivedEventHandler(ExternalModules_OnSerialCommandReceived);
            NotPressureComClients[1].OnSerialCommandReceived -= new iSerialClient.OnSerialCommandReceivedEventHandler(ExternalModules_OnSerialCommandReceived);
            if (initial)
            {
                if (com == "A")
                {
                    NotPressureComClients[0].OnSerialCommandReceived += new iSerialClient.OnSerialCommandReceivedEventHandler(ExternalModules_OnSerialCommandReceived);
                }
                else if (com == "B")
                {
                    NotPressureComClients[1].OnSerialCommandReceived += new iSerialClient.OnSerialCommandReceivedEventHandler(ExternalModules_OnSerialCommandReceived);
                }
            }
        }

        /// <summary>
        /// Passes each received buffer, with the client it came from, to the SCPI listener's
        /// command buffer.
        /// </summary>
        void ExternalModules_OnSerialCommandReceived(byte[] buffer, IClient clinet)
        {
            ScpiListener.Entity.WriteToCommandBuffer(buffer, clinet);
        }

        /// <summary>
        /// 外接压力模块A采集间隔
        /// </summary>
        public int IntervalA
        {
            get
            {
                return _intervalA;
            }
            // Saves the old value into _preIntervalA only when it is positive, so parking never
            // loses the value to restore. Going from 330 to -1 stores 330, and a second -1 keeps
            // 330 because -1 is not positive.
            private set
            {
                if (_intervalA > 0) _preIntervalA = _intervalA;
                _intervalA = value;
            }
        }

        /// <summary>
        /// 外接压力模块B采集间隔
        /// </summary>
        public int IntervalB
        {
            get
            {
                return _intervalB;
            }
            // Same save rule as IntervalA, for port B.
            private set
            {
                if (_intervalB > 0) _preIntervalB = _intervalB;
                _intervalB = value;
            }
        }

        /// <summary>
        /// 外接压差采集间隔
        /// </summary>
        public int IntervalDiff
        {
            get
            {
                return _intervalDiff;
            }
            // Same save rule as IntervalA, for the differential thread.
            private set
            {
                if (_intervalDiff > 0) _preIntervalDiff = _intervalDiff;
                _intervalDiff = value;
            }
        }

        #region 外接压力

        /// <summary>
        /// 开启外部压力模块
        /// </summary>
        public void Start()
        {
            // The modules are powered before any polling thread starts.
            PressureModule.PowerOn();

            // Cleared so that threads created after an earlier Stop run their loops again.
            _moduleAThreadExit = false;
            _moduleBThreadExit = false;
            _moduleDiffThreadExit = false;

            #region 外接压力模块A

            // Background threads do not keep the process alive at exit.
            _moduleAThread = new Thread(OnModuleAPolling);
            _moduleAThread.IsBackground = true;
            VALBERA.Core.Helper.SetThreadAffinity(_moduleAThread);
            _moduleAThread.Start();

            #endregion

            #region 外接压力模块B

            _moduleBThread = new Thread(OnModuleBPolling);
            _moduleBThread.IsBackground = true;
            VALBERA.Core.Helper.SetThreadAffinity(_moduleBThread);
            _moduleBThread.Start();

            #endregion

            #region 外接差压

            // The differential thread is created only when that application is visible in the
            // configuration; otherwise _moduleDiffThread stays null and Stop skips it.
            if (VALBERA.Core.Settings.ApplicationsConfig.GetAppVisible("VALBERA.App.DifferentialPressureModule"))
            {
                _moduleDiffThread = new Thread(OnModuleDiffPolling);
                _moduleDiffThread.IsBackground = true;
                VALBERA.Core.Helper.SetThreadAffinity(_moduleDiffThread);
                _moduleDiffThread.Start();
            }

            #endregion
            // All serial clients are closed once the threads are started; each port loop opens the
            // client it needs in its Unknown/Exception step.
            commClients[0].Close();
            commClients[1].Close();
            //RS485
            commClients[2].Close();
            commClients[3].Close();
            //COM5COM6
            NotPressureComClients[0].Close();
            NotPressureComClients[1].Close();
        }

        /// <summary>
        /// State machine for module A: Exception (and Unknown, the module's state before its first
        /// handshake) handshakes, WaitingToInitialize initializes, Initialized starts polling,
        /// Online polls (the state the module's IsOnline and the screens read). Any failure leads
        /// to Busy, which stops the module and returns it to Exception to retry. An FPM700_Pump
        /// skips initialization and goes straight to Online.
        /// </summary>
        private void OnModuleAPolling()
        {
            try
            {

                // pressurePollingCounter counts consecutive failed online passes of the pressure
                // module, and busPollingCounter those of the fieldbus module; both belong to this
                // thread alone.
                int pressurePollingCounter = 0;
                int busPollingCounter = 0;
                while (!_moduleAThreadExit)
                {
                    // A fieldbus module on the port takes the pressure module's place.
                    if (PollFieldbus(ExtBusA, ExtPA, commClients[0], commClients[2], 5, ref busPollingCounter))
                    {
                        // While the fieldbus module holds the port, the pressure state machine is
                        // skipped for the whole pass.
                        _moduleASuspendRunningEvent.WaitOne(_intervalA);
                        continue;
                    }
                    var pressureModuleStatus = ExtPA.ModuleStatus;
                    switch (pressureModuleStatus)
                    {
                        case ModuleStatus.Unknown:
                        case ModuleStatus.Exception:
                            // Both port A clients are closed and 50 ms allowed before the 4800
                            // baud client is reopened, so each handshake starts on a reopened port
                            // whatever client the previous pass left open.
                            commClients[0].Close();
                            commClients[2].Close();
                            Thread.Sleep(50);
                            if(!commClients[0].IsOpen)
                                commClients[0].Open();

                            if (ExtPA.Handshake())
                            {
                                // A pump model goes online right after the handshake, with no baud
                                // change, initialization or burst, and keeps whatever interval and
                                // retry count are current.
                                if (ExtPA.Model == PressureModelCategory.FPM700_Pump)
                                {
                                    ExtPA.SetModuleStatus(ModuleStatus.Online);
                                    ///打开模块时总会提示为新用户
                                    Core.Sound.Login();

                                    ExtPA.Start();
                                }
                                else
                                {
                                    // Other models stop burst output, are told to switch to
                                    // RunningBaudRate, and wait for initialization on the next
                                    // pass.
                                    ExtPA.StopBurst();
                                    ExtPA.ChangeBaudRate(RunningBaudRate);
                                    ExtPA.SetModuleStatus(ModuleStatus.WaitingToInitialize);
                                    pressureModuleStatus = ExtPA.ModuleStatus;
                                }
                            }
                            break;
                        case ModuleStatus.WaitingToInitialize:
                            // A failed initialization goes to Busy, so the next pass stops the
                            // module and returns it to Exception for a new handshake.
                            if (ExtPA.Initialize())
                            {
                                ExtPA.SetModuleStatus(ModuleStatus.Initialized);
                                pressureModuleStatus = ExtPA.ModuleStatus;
                            }
                            else
                                ExtPA.SetModuleStatus(ModuleStatus.Busy);
                            break;
                        case ModuleStatus.Initialized:
                            // Burst mode is tried first with a 100 ms interval and 15 tolerated
                            // failures; if StartBurst fails, the module is polled every 330 ms and
                            // dropped after 3 failures.
                            _retryCountA = 15;
                            IntervalA = 100;
                            if (!ExtPA.StartBurst())
                            {
                                IntervalA = 330;
                                _retryCountA = 3;
                            }
                            // The counter is reset so that failures from before the module came
                            // online do not count.
                            pressurePollingCounter = 0;
                            ExtPA.SetModuleStatus(ModuleStatus.Online);
                            pressureModuleStatus = ExtPA.ModuleStatus;
                            Core.Sound.Login();

                            ExtPA.Start();
                            ExtPA.SetConfig(ExtPA.ProfileConfig);
                            break;
                        case ModuleStatus.Online:
                            // With burst, 15 failures in a row bring the counter to 15, which is
                            // not above _retryCountA; the 16th, about 16 passes of 100 ms, sets
                            // Busy. Any success resets the count to 0.
                            if (ExtPA.DoOnlineWork())
                                pressurePollingCounter = 0;
                            else
                            {
                                if (++pressurePollingCounter > _retryCountA)
                                {
                                    ExtPA.SetModuleStatus(ModuleStatus.Busy);
                                    ///每离线一次发出一次提示音
                                    Core.Sound.Login();
                                }
                            }
                            break;
                        case ModuleStatus.Busy:
                            // Busy stops the module, restores the 100 ms interval and falls back
                            // to Exception, so the next pass handshakes again.
                            ExtPA.Stop();
                            IntervalA = 100;
                            pressurePollingCounter = 0;
                            ExtPA.SetModuleStatus(ModuleStatus.Exception);
                            break;
                    }
                    // Waits the interval, or until the suspend, resume or wake-up path sets the
                    // event; with an interval of -1 the thread stays here until a Set.
                    _moduleASuspendRunningEvent.WaitOne(_intervalA);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop and with it the thread after being logged; Start
                // creates a new one.
                LogHelper.WriteInfo(typeof(Int32), "--" + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// One pass of the fieldbus module of an external port, on the port's 9600 baud client
        /// (portNumber is the port the fieldbus service opens, 5 for COM5): while no pressure
        /// module is found there, the module's online test is tried; once it answers, the fieldbus
        /// service is pointed at the port, and the module is initialized, connected, and works
        /// online each pass until more than MaxFailerCount passes in a row fail; it then goes
        /// offline and is looked for again. True while the fieldbus module holds the port.
        /// </summary>
        private static bool PollFieldbus(VALBERA.Module.Fieldbus.FieldbusModule bus, PressureModule pressure, iSerialCommClient pressureClient, iSerialCommClient client, byte portNumber, ref int failures)
        {
            // The fieldbus module is driven through its IExternalChannel interface. When
            // Connected, each pass does online work, and more than MaxFailerCount consecutive
            // failures set Busy (with a count of 3, the fourth failure). Returning true makes the
            // caller skip the pressure module.
            IExternalChannel channel = bus;
            switch (bus.ModuleStatus)
            {
                case ModuleStatus.Connected:
                    if (channel.DoOnlineWork())
                        failures = 0;
                    else if (++failures > channel.MaxFailerCount)
                        channel.SetModuleStatus(ModuleStatus.Busy);
                    return true;
                // Initialization and connection each take one pass, and either failure goes to
                // Busy.
                case ModuleStatus.WaitingToInitialize:
                    channel.SetModuleStatus(channel.DoInitialize() ? ModuleStatus.Initialized : ModuleStatus.Busy);
                    return true;
                case ModuleStatus.Initialized:
                    // The failure count starts from zero for the connected phase.
                    failures = 0;
                    channel.SetModuleStatus(channel.DoConnect() ? ModuleStatus.Connected : ModuleStatus.Busy);
                    return true;
                // Busy does offline work, closes the 9600 client and returns to Exception; false
                // lets the pressure state machine run in this same pass.
                case ModuleStatus.Busy:
                    channel.DoOfflineWork();
                    client.Close();
                    channel.SetModuleStatus(ModuleStatus.Exception);
                    return false;
                default:
                    // Any other status (Exception, Unknown and the rest) means the fieldbus module
                    // is not on the port. It is probed only while the pressure module is in
                    // Exception or Unknown, so a pressure module that is waiting, initialized or
                    // online is left alone.
                    if (pressure.ModuleStatus != ModuleStatus.Exception && pressure.ModuleStatus != ModuleStatus.Unknown)
                        return false;
                    // The 4800 baud pressure client is closed before the 9600 client connects. If
                    // connecting or the handshake fails, the 9600 client is closed and false hands
                    // the pass to the pressure handshake, so each idle pass tries the fieldbus
                    // first and then the pressure module.
                    pressureClient.Close();
                    if (!client.Connect() || !channel.DoHandShake())
                    {
                        client.Close();
                        return false;
                    }
                    // After a good handshake the shared fieldbus service is pointed at this port's
                    // client, dispatcher and port number; these are static, so the port that
                    // answers last owns the service.
                    VALBERA.Module.Fieldbus.FieldbusService.SerialCommClient = client;
                    VALBERA.Module.Fieldbus.FieldbusService.Entity.Dispatcher = bus.Commands.Dispatcher;
                    VALBERA.Module.Fieldbus.FieldbusService.SerialPortNum = portNumber;
                    channel.SetModuleStatus(ModuleStatus.WaitingToInitialize);
                    return true;
            }
        }

        ////////////////////////////////////////////////////
        #region 内部压力

        private void OnModuleBPolling()
        {
            // Unlike the port A loop, an exception here ends the thread without being logged.
            try
            {

                int pressureBPollingCounter = 0;
                int busPollingCounter = 0;
                while (!_moduleBThreadExit)
                {
                    // Port B repeats the port A loop on COM6 with commClients[1] and [3], and
                    // gives port number 6 to the fieldbus service.
                    if (PollFieldbus(ExtBusB, ExtPB, commClients[1], commClients[3], 6, ref busPollingCounter))
                    {
                        _moduleBSuspendRunningEvent.WaitOne(_intervalB);
                        continue;
                    }
                    var pressureModuleStatus = ExtPB.ModuleStatus;
                    switch (pressureModuleStatus)
                    {
                        case ModuleStatus.Unknown:
                        case ModuleStatus.Exception:
                            commClients[1].Close();
                            commClients[3].Close();
                            Thread.Sleep(50);
                            if (!commClients[1].IsOpen)
                                commClients[1].Open();

                            if (ExtPB.Handshake())
                            {
                                if (ExtPB.Model == PressureModelCategory.FPM700_Pump)
                                {
                                    ExtPB.SetModuleStatus(ModuleStatus.Online);
                                    Core.Sound.Login();

                                    ExtPB.Start();
                                }
                                else
                                {
                                    ExtPB.StopBurst();
                                    ExtPB.ChangeBaudRate(RunningBaudRate);
                                    ExtPB.SetModuleStatus(ModuleStatus.WaitingToInitialize);
                                    pressureModuleStatus = ExtPA.ModuleStatus;
                                }
                            }
                            break;
                        case ModuleStatus.WaitingToInitialize:
                            if (ExtPB.Initialize())
                            {
                                ExtPB.SetModuleStatus(ModuleStatus.Initialized);
                                pressureModuleStatus = ExtPB.ModuleStatus;
                            }
                            else
                                ExtPB.SetModuleStatus(ModuleStatus.Busy);
                            break;
                        case ModuleStatus.Initialized:
                            _retryCountB = 15;
                            IntervalB = 100;
                            if (!ExtPB.StartBurst())
                            {
                                IntervalB = 330;
                                _retryCountB = 3;
                            }
                            pressureBPollingCounter = 0;
                            ExtPB.SetModuleStatus(ModuleStatus.Online);
                            pressureModuleStatus = ExtPB.ModuleStatus;
                            Core.Sound.Login();

                            ExtPB.Start();
                            ExtPB.SetConfig(ExtPB.ProfileConfig);
                            break;
                        case ModuleStatus.Online:
                            if (ExtPB.DoOnlineWork())
                                pressureBPollingCounter = 0;
                            else
                            {
                                if (++pressureBPollingCounter > _retryCountB)
                                {
                                    ExtPB.SetModuleStatus(ModuleStatus.Busy);
                                    ///每离线一次发出一次提示音
                                    Core.Sound.Login();
                                }
                            }
                            break;
                        case ModuleStatus.Busy:
                            ExtPB.Stop();
                            IntervalB = 100;
                            pressureBPollingCounter = 0;
                            ExtPB.SetModuleStatus(ModuleStatus.Exception);
                            break;
                    }
                    _moduleBSuspendRunningEvent.WaitOne(_intervalB);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 外接压差

        private void OnModuleDiffPolling()
        {
            // This loop has no exception handler, so an exception ends the thread; its failure
            // counter is never used below.
            int diffPollingCounter = 0;
            while (!_moduleDiffThreadExit)
            {
                // Nothing runs while the module is disabled in the settings, and the loop then
                // checks once a second.
                if (Core.Settings.DifferentialPressureModuleConfig.Enable)
                {
                    var diffModuleStatus = ExtDiff.ModuleStatus;
                    switch (diffModuleStatus)
                    {
                        // Exception only slows the loop to one pass a second; this loop never
                        // moves the module out of Exception itself, and it does not handle
                        // Unknown.
                        case ModuleStatus.Exception:
                            IntervalDiff = 1000;
                            break;
                        case ModuleStatus.WaitingToInitialize:
                            if (ExtDiff.Initialize())
                            {
                                // The status is checked again after Initialize so that a status
                                // changed during initialization is not overwritten with
                                // Initialized. On success the pass rate becomes 330 ms.
                                if (ExtDiff.ModuleStatus == ModuleStatus.WaitingToInitialize)
                                {
                                    ExtDiff.SetModuleStatus(ModuleStatus.Initialized);                                  
                                    IntervalDiff = 330;
                                }
                            }
                            break;
                        case ModuleStatus.Initialized:
                            ExtDiff.Start();
                            ExtDiff.SetConfig(ExtDiff.ProfileConfig);
                            // The same re-check stops Running from replacing a status changed by
                            // Start or SetConfig.
                            if (ExtDiff.ModuleStatus == ModuleStatus.Initialized)
                            {
                                ExtDiff.SetModuleStatus(ModuleStatus.Running);
                            }
                            break;
                        case ModuleStatus.Running:
                            // When either stored serial number differs from the current module's,
                            // both numbers are saved and the differential zero is cancelled. A
                            // failure here is logged, and the pass still goes on to compute.
                            if (!Core.Settings.DifferentialPressureModuleConfig.PASN.Equals(ExtPA.SN)
                                || !Core.Settings.DifferentialPressureModuleConfig.PBSN.Equals(ExtPB.SN))
                            {
                                try
                                {
                                    Core.Settings.DifferentialPressureModuleConfig.PASN = ExtPA.SN;
                                    Core.Settings.DifferentialPressureModuleConfig.PBSN = ExtPB.SN;
                                    ExtDiff.CancelZero();
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.WriteInfo(typeof(ExternalModules), ex.StackTrace);
                                }
                            }

                            // The differential value is computed from the raw sensor values both
                            // pressure modules hold at this moment, whatever their own status.
                            ExtDiff.DoOnlineWork(ExtPA.SensorRawVar, ExtPB.SensorRawVar);
                            break;
                        case ModuleStatus.Busy:
                            // Busy stops the module and leaves it in Exception, where this loop
                            // only idles.
                            ExtDiff.Stop();
                            ExtDiff.SetModuleStatus(ModuleStatus.Exception);
                            break;
                    }
                }
                else
                {
                    IntervalDiff = 1000;
                }

                // With an interval of -1 the thread stays parked until the event is set.
                _moduleDiffSuspendRunningEvent.WaitOne(_intervalDiff);
            }
        }

        #endregion

        /// <summary>
        /// 关闭外部压力模块
        /// </summary>
        public void Stop()
        {
            // Each thread gets the same treatment: its exit flag is set, the thread is aborted and
            // then joined for at most 100 ms. Exceptions are swallowed and the reference is
            // cleared in finally, so Start can later create a fresh thread.
            try
            {
                try
                {
                    _moduleAThreadExit = true;
                    if (_moduleAThread != null)
                    {
                        _moduleAThread.Abort();
                        _moduleAThread.Join(100);
                    }
                }
                catch { }
            }
            finally
            {
                _moduleAThread = null;
            }

            try
            {
                try
                {
                    _moduleBThreadExit = true;
                    if (_moduleBThread != null)
                    {
                        _moduleBThread.Abort();
                        _moduleBThread.Join(100);
                    }
                }
                catch { }
            }
            finally
            {
                _moduleBThread = null;
            }

            try
            {
                try
                {
                    _moduleDiffThreadExit = true;
                    if (_moduleDiffThread != null)
                    {
                        _moduleDiffThread.Abort();
                        _moduleDiffThread.Join(100);
                    }
                }
                catch { }
            }
            finally
            {
                _moduleDiffThread = null;
            }

            // The stabilization manager singleton is disposed after all three threads.
            StabilizationManager.Entity.Dispose();
        }

        /// <summary>
        /// The SCPI serial settings are read from the COM5 client; SetNotPressureComProp keeps both
        /// clients the same.
        /// </summary>
        public static int GetScpiComBaudrate()
        {
          return NotPressureComClients[0].BaudRate;
        }
        public static Parity GetScpiComParity()
        {

            return NotPressureComClients[0].Parity;
        }
        public static int GetScpiComDatabit()
        {
            return NotPressureComClients[0].DataBits;
        }
        public static StopBits GetScpiComStopbit()
        {
            return NotPressureComClients[0].StopBits;
        }
        /// <summary>
        /// Each client is closed before its settings change, and none is reopened here;
        /// SetPressureEnable opens the chosen one.
        /// </summary>
        public static void SetNotPressureComProp(int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            foreach (iSerialClient comm in NotPressureComClients)
            {
                comm.Close();
                comm.BaudRate = baudRate;
                comm.Parity = parity;
                comm.DataBits = dataBits;
                comm.StopBits = stopBits;
            }
        }

        /// <summary>
        /// "A" or "B", the port last handed to SCPI. It is set only when pressure is disabled on
        /// one of them and is not cleared on re-enable, so the wake-up path reads it together with
        /// ExternSCPIEnable.
        /// </summary>
        private string _scpiUseCom;

        /// <summary>
        /// 当前用于SCPI的串口（A/B）
        /// </summary>
        public string ScpiUseCom
        {
            get
            {
                return _scpiUseCom;
            }
            private set
            {
                _scpiUseCom = value;
            }
        }
        /// <summary>
        /// With enable true, both ports go back to the pressure modules: the SCPI clients are
        /// closed, the handler is removed and all threads resume. With enable false, port "A" or
        /// "B" is handed to SCPI.
        /// </summary>
        public static void SetPressureEnable(string com,bool enable)
        {
            try
            {
                if (enable)
                {
                    
                    foreach (iSerialClient comm in NotPressureComClients)
                    {
                        if (comm.IsOpen)
                        {
                            comm.Close();
                        }
                        
                    }

                    Entity.registerSCPIEvent(false, com);
                    Entity.Resume();


                }
                else
                {
                    // The port's thread is parked first, and the 3 s pause lets any pass already
                    // running finish before its clients are closed.
                    Entity.Suspend(com);
                    Thread.Sleep(3000);
                    if (com == "A")
                    {
                        // Busy makes the port's thread stop the module and handshake again once it
                        // is resumed.
                        Entity.ExtPA.SetModuleStatus(ModuleStatus.Busy);
                        commClients[0].Close();//RS232
                        commClients[2].Close();//RS485
                        // Both SCPI clients are closed and 300 ms allowed before only this port's
                        // client is reopened, its buffers emptied and the handler subscribed.
                        NotPressureComClients[0].Close();
                        NotPressureComClients[1].Close();
                        Thread.Sleep(300);
                        NotPressureComClients[0].Open();
                        NotPressureComClients[0].DiscardInBuffer();
                        NotPressureComClients[0].DiscardOutBuffer();
                        Entity.registerSCPIEvent(true, com);
                        Entity.ScpiUseCom = com;
                    }
                    else if (com == "B")
                    {
                        Entity.ExtPB.SetModuleStatus(ModuleStatus.Busy);
                        commClients[1].Close();
                        commClients[3].Close();
                        NotPressureComClients[0].Close();
                        NotPressureComClients[1].Close();
                        Thread.Sleep(300);
                        NotPressureComClients[1].Open();
                        NotPressureComClients[1].DiscardInBuffer();
                        NotPressureComClients[1].DiscardOutBuffer();
                        Entity.registerSCPIEvent(true, com);
                        Entity.ScpiUseCom = com;
                    }
                    
                }
               // This also becomes true when com is neither "A" nor "B", in which case nothing
               // else has changed.
               ExternSCPIEnable = !enable;
            }
            catch (Exception ex)
            {
                // Exceptions from either branch are logged and not rethrown.
                LogHelper.WriteInfo(typeof(Int32),ex.Message+ex.StackTrace);
            }
        }

        /// <summary>
        /// Wakes all three threads and sets every interval to -1. A woken thread runs one more pass
        /// and then waits with no timeout, so polling halts until Resume or the wake-up path.
        /// </summary>
        private void Suspend()
        {
            _moduleASuspendRunningEvent.Set();
            _moduleBSuspendRunningEvent.Set();
            _moduleDiffSuspendRunningEvent.Set();
            IntervalA = -1;
            IntervalB = -1;
            IntervalDiff =-1;
        }
        /// <summary>
        /// Parks only the given port. If the other port was parked, as when SCPI moves from A to B,
        /// its saved interval is restored and its thread woken, so switching ports resumes the
        /// first one.
        /// </summary>
        private void Suspend(string com)
        {
            if (com == "A")
            {
                _moduleASuspendRunningEvent.Set();
                IntervalA = -1;
                if (IntervalB == -1)
                {
                    IntervalB = _preIntervalB;
                      _moduleBSuspendRunningEvent.Set();
                }
            }
            else if (com == "B")
            {
                _moduleBSuspendRunningEvent.Set();
                IntervalB = -1;

                if (_intervalA == -1)
                {
                    IntervalA = _preIntervalA;
                    _moduleASuspendRunningEvent.Set();
                }

            }
        }
        /// <summary>
        /// Restores each interval from its saved value and wakes all three threads; because the
        /// setter ignores non-positive old values, restoring from -1 leaves the saved value
        /// unchanged.
        /// </summary>
        private void Resume()
        {
            IntervalA = _preIntervalA;
            IntervalB = _preIntervalB;
            IntervalDiff = _preIntervalDiff;
            _moduleASuspendRunningEvent.Set();
            _moduleBSuspendRunningEvent.Set();
            _moduleDiffSuspendRunningEvent.Set();
        }

        /// <summary>
        /// Every thread is parked before the modules are powered off.
        /// </summary>
        public static void PowerSleep()
        {
            Entity.Suspend();
            PressureModule.PowerOff();
        }
        /// <summary>
        /// Parks every thread but leaves module power on.
        /// </summary>
        public static void Sleep()
        {
            Entity.Suspend();
        }
        /// <summary>
        /// 唤醒
        /// </summary>
        public static void WakeUp()
        {
            // The wake-up work runs on a pool thread, so the caller does not wait out its 1 s
            // pause.
            ThreadPool.QueueUserWorkItem(a => OnExternalModulesWakeupProc());
        }
        private static void OnExternalModulesWakeupProc()
        {
            PressureModule.PowerOn();

            // Gives the modules 1 s after power-on before polling resumes.
            Thread.Sleep(1000);

            // A port handed to SCPI stays parked; only the other channels resume.
            if (ExternSCPIEnable && Entity.ScpiUseCom == "A")
            {
                Entity.IntervalB = Entity._preIntervalB;
                Entity.IntervalDiff = Entity._preIntervalDiff;
                Entity._moduleBSuspendRunningEvent.Set();
                Entity._moduleDiffSuspendRunningEvent.Set();
            }
            else if (ExternSCPIEnable && Entity.ScpiUseCom == "B")
            {
                Entity.IntervalA = Entity._preIntervalA;
                Entity.IntervalDiff = Entity._preIntervalDiff;
                Entity._moduleASuspendRunningEvent.Set();
                Entity._moduleDiffSuspendRunningEvent.Set();
            }
            else
            {
                Entity.Resume();
            }
        }

        /// <summary>
        /// The disposed flag makes every call after the first do nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ExternalModules()
        {
            Dispose(false);
        }
        /// <summary>
        /// Only the disposing path stops the threads and closes the four pressure-side clients,
        /// with exceptions swallowed; the finalizer path only sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;

            if (disposing)
            {
                try
                {
                    Stop();

                    // Only commClients are closed here; the SCPI clients keep their state.
                    foreach (var cc in commClients)
                    {
                        cc.Close();
                    }
                }
                catch
                {
                }
                finally
                {
                }
            }

            disposed = true;
        }
    }
}
