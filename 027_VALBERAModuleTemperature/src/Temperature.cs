/*
 * Drives a temperature module over one shared serial link and exposes one active measure channel
 * and one active source channel, picked from fixed dictionaries of thermocouple and RTD channels.
 * A background initializer thread builds the singleton instance. It power-cycles the module,
 * retries the connection, switches the baud rate, starts automatic upload and loads the channels,
 * then marks the module online and starts a second thread that polls live data into the channels.
 * The two threads hand off through ModuleStatus: going online parks the initializer and wakes the
 * poller, and going offline does the reverse unless Flag is set for sleep or wake-up. Channel
 * events are re-raised as module events, and static helpers map item codes and calibration
 * settings onto the channel dictionaries.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using VALBERA.Module.Base;
using VALBERA.Module.Functions;
using VALBERA.Module.Temperature.Channels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.Output;
using VALBERA.Module.Temperature.Diagnosis;

using SelreFen.Application.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Comm.Core;
using SelreFen.Conversion;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.Protocols.Cppi;
using SelreFen.SensorLib;
using SelreFen.IO.Log;
using SelreFen.Protocols;


namespace VALBERA.Module.Temperature
{
    /// <summary>
    /// Temperature class provides the facility to process all of temperature channel functions.
    /// </summary>
    public class Temperature : IModule
    {
        #region "Static data definitions"

        /// <summary>
        /// Slave address value
        /// </summary>
        public const byte Address = 1;

        /// <summary>
        /// Default baud rate value
        /// </summary>
        public const int DefaultBaudRate = 9600;

        /// <summary>
        /// Gets the shared serial communication client instance.
        /// </summary>
        public static readonly iSerialCommClient CommClient = new iSerialCommClient("COM4", Temperature.DefaultBaudRate, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.Two);

        /// <summary>
        /// Gets the shared temperature commands instance.
        /// </summary>
        public static readonly TMCommands Commands = new TMCommands(CommClient, Address);

        /// <summary>
        /// Set only around the channel loads in InitializeProc, so the CurrentMChannel and
        /// CurrentSChannel setters do not raise their channel-changed events while the start-up
        /// pair is being loaded.
        /// </summary>
        private static bool isInitializeing = false;

        /// <summary>
        /// Baud rate used while the module is running.
        /// </summary>
        public static uint RunningBaudRate = 115200u;

        /// <summary>
        /// Gets the Temperatrue measure channels dictionary
        /// </summary>
        public static readonly Dictionary<VALBERA.Module.Base.FunctionType, TemperatureMChannel> MChannelDic;

        /// <summary>
        /// Gets the temperature source channels dictionary
        /// </summary>
        public static readonly Dictionary<VALBERA.Module.Base.FunctionType, TemperatureSChannel> SChannelDic;

        /// <summary>
        /// Runs once before any static or instance member is used, after the field initializers
        /// above have created CommClient and then Commands. The instance is only built through
        /// Entity, so the dictionaries filled here already exist when the instance field
        /// initializers index them with the saved profile types.
        /// </summary>
        static Temperature()
        {
            // The two RTD ranges and the thermocouple millivolt range are set up before any
            // channel object is built, so the channel constructors below run against initialized
            // tables.
            RTD.InitializeRTD400(0, 400);
            RTD.InitializeRTD4K(0, 4000);
            TC.InitializeTCmV(-10, 75);

            // Each entry pairs a sensor with one span given in two scales. In the first entry the
            // last pair is the first pair times 100 (-10 to -1000, 75 to 7500); in the second
            // entry the two pairs are equal.
            List<TemperatureSensor.TemperatureSensorInitialRangeInfos> tcRanges = new List<TemperatureSensor.TemperatureSensorInitialRangeInfos>();
            tcRanges.Add(new TemperatureSensor.TemperatureSensorInitialRangeInfos(TC._10uVPerDegree, -10, 75, -1000, 7500));
            tcRanges.Add(new TemperatureSensor.TemperatureSensorInitialRangeInfos(TC._1mVPerDegree, -10, 75, -10, 75));
            TC.InitializeTCs(tcRanges);

            // One measure channel object per function type. These instances live for the whole
            // process and are reused on every load, so their state carries over across channel
            // switches.
            MChannelDic = new Dictionary<VALBERA.Module.Base.FunctionType, TemperatureMChannel>
            {
                { FunctionType.TC_Measure, new TC_MChannel() },
                { FunctionType.RTD_Measure, new RTD_MChannel() }
            };

            // Same for the source side. LoadSChannel and the live-data loop look channels up here
            // by function type, and LoadSChannel rejects a type that is not a key.
            SChannelDic = new Dictionary<VALBERA.Module.Base.FunctionType, TemperatureSChannel>
            {
                { FunctionType.TC_Source, new TC_SChannel() },
                { FunctionType.RTD_Source, new RTD_SChannel() }
            };
        }

        #region Singleton
        /// <summary>
        /// Lock object for the double-checked creation in Entity. Because entity is volatile, a
        /// thread that sees it non-null also sees a fully constructed instance.
        /// </summary>
        private static object syncObject = new object();
        private static volatile Temperature entity = null;

        /// <summary>
        /// Temperature TM-A100s module when the module is initialized complete, will fire the event.
        /// <param name="bInitOk">True is successful, otherwise is failed.</param>
        /// </summary>
        public delegate void OnTemperatureInitializedHandle(bool bInitOk);
        /// <summary>
        /// Gets a Boolean value is to indicate the Temperatrue module is initialized whether finish.
        /// </summary>
        public static bool IsTemperatureInitializedFinish = false;
        /// <summary>
        /// Gets a Boolean value is to indicate the Temperatrue module is initialized whether successful.
        /// </summary>
        public static bool IsTemperatureInitializedOk = false;
        /// <summary>
        /// Occurs when Temperatrue module is initialized complete.
        /// </summary>
        public static event OnTemperatureInitializedHandle OnTemperatureInitialized = null;
        #endregion

        #region TemperatrueModule Initializer

        /// <summary>
        /// Triggers the Temperatrue module is initialized event.
        /// </summary>
        /// <param name="isOk">True is successful, otherwise is failed.</param>
        private static void TriggerOnTemperatureInitializedEvent(bool isOk)
        {
            // Both flags are written before the event is raised, so handlers already see the
            // outcome, as do TriggerOnMChannelChanged and TriggerOnSChannelChanged, which test
            // them.
            IsTemperatureInitializedOk = isOk;
            IsTemperatureInitializedFinish = true;
            if (OnTemperatureInitialized != null)
                OnTemperatureInitialized(isOk);
            // On failure an error sound plays and the auto-sleep reset is called with true; the
            // success path skips both.
            if (!isOk)
            {
                VALBERA.Core.Sound.Error();
                VALBERA.Core.Power.PowerManager.ResetTMSAutoSleep(true);
            }

            // Runs after every outcome, success or failure, once the event handlers have returned.
            VALBERA.Module.Temperature.Diagnosis.TMSModulePowerOnDiagnosis.PowerOnDiagnosis();
        }

        /// <summary>
        /// Temperatrue module background initializer entry point.
        /// </summary>
        public static void Initializer()
        {
            // The initialization loop runs on its own background thread, so the caller is not held
            // up by the power-cycle and retry delays and the thread does not keep the process
            // alive.
            Thread t = new Thread(new ThreadStart(InitializeProc));
            t.IsBackground = true;
            t.Start();
            // Sets the interval to 500 ms and signals the event. If the new thread has already
            // entered WaitOne with -1, the signal releases it, so the first pass starts at once.
            ResumeInitialRunning();
        }

        /// <summary>
        /// A -1 interval makes the WaitOne in InitializeProc block until the event is signalled
        /// again. Reset drops any pending signal so the loop does not run one more pass.
        /// </summary>
        private static void SuspendInitialRunning()
        {
            _initialInterval = -1;
            _initialRunningEvent.Reset();
        }

        /// <summary>
        /// Called from Initializer and whenever ModuleStatus turns OffLine while Flag is false. The
        /// loop then reruns every 500 ms, or at once for the pending signal.
        /// </summary>
        private static void ResumeInitialRunning()
        {
            _initialInterval = 500;
            _initialRunningEvent.Set();
        }

        /// <summary>
        /// Temperatrue module SR-A100 initialization thread proc.
        /// </summary>
        private static void InitializeProc()
        {
            // Runs a small state machine on Entity.ModuleStatus. None or OffLine leads to power
            // cycling and connection attempts that end in Initializeing or OffLine, and
            // Initializeing leads to channel loading and OnLine. Once OnLine, the interval is -1
            // and the loop sleeps in WaitOne until an OffLine transition wakes it. It ends only
            // when Stop sets _exitInitialRunning.
            ModuleStatus moduleStatus = ModuleStatus.None;
            int iTryToResume = 0;

            while (!_exitInitialRunning)
            {
                // Returns after the interval or on a signal; with -1 there is no timeout.
                _initialRunningEvent.WaitOne(_initialInterval, false);

                moduleStatus = Entity.ModuleStatus;

                switch (moduleStatus)
                {
                    case ModuleStatus.Initializeing:
                        // The saved profile may name a TC measure with a TC source, or an RTD
                        // measure with an RTD source; in those cases one side is swapped to the
                        // other kind. Example: TC_Measure and TC_Source with LoadChannelCode 4
                        // keep the TC source and load RTD_Measure. With any other code they keep
                        // the TC measure and load RTD_Source.
                        FunctionType initialMChannel = TMChannelProfile.MChannelType;
                        FunctionType initialSChannel = TMChannelProfile.SChannelType;

                        if (initialMChannel == FunctionType.TC_Measure && initialSChannel == FunctionType.TC_Source)
                        {
                            if (entity.LoadChannelCode == 4)
                                initialMChannel = FunctionType.RTD_Measure;
                            else
                                initialSChannel = FunctionType.RTD_Source;
                        }
                        else if (initialMChannel == FunctionType.RTD_Measure && initialSChannel == FunctionType.RTD_Source)
                        {
                            // Mirror rule for an RTD pair: code 3 keeps the RTD source and
                            // switches the measure side to TC_Measure, otherwise the source side
                            // becomes TC_Source. Codes 3 and 4 are what LoadSChannel stores when a
                            // source was loaded on top of a matching measure channel.
                            if (entity.LoadChannelCode == 3)
                                initialMChannel = FunctionType.TC_Measure;
                            else
                                initialSChannel = FunctionType.TC_Source;
                        }

                        // The source is loaded before the measure. Each load rewrites
                        // LoadChannelCode against the other current channel, so the stored code
                        // afterwards comes from the measure load (0, 1 or 2).
                        isInitializeing = true;

                        Entity.LoadSChannel(initialSChannel);
                        Entity.LoadMChannel(initialMChannel);

                        isInitializeing = false;

                        // This transition suspends this loop and resumes the live-data interval.
                        // Start, called after the event, creates the polling thread only if none
                        // exists.
                        Entity.ModuleStatus = ModuleStatus.OnLine;

                        Thread.Sleep(500);

                        TriggerOnTemperatureInitializedEvent(true);
                        Entity.Start();
                        break;

                    // From None or OffLine the module is power-cycled with 100 ms off and 1 s to
                    // settle before any command. The Ok flag is cleared first, so channel-changed
                    // events stay quiet until the next success.
                    case ModuleStatus.None:
                    case ModuleStatus.OffLine:
                        IsTemperatureInitializedOk = false;
                        PowerOff();
                        Thread.Sleep(100);
                        if (!PowerOn())
                            Entity.ModuleStatus = ModuleStatus.OffLine;
                        Thread.Sleep(1000);

                        int count = 0;
                        int poweronCount = 0;
                        while (true)
                        {
                            // Initialize connects, changes the baud rate and reads the identity
                            // data; StartBurst then enables automatic upload, and both must
                            // succeed in the same attempt. count is compared before it is
                            // incremented, so the fourth failure (count 3 > 2) triggers a power
                            // cycle and resets count. The fourth failure after that finds
                            // poweronCount at 1 and gives up with OffLine: eight attempts in all,
                            // each failure followed by 1 s.
                            if (Entity.Initialize() && Entity.StartBurst())
                            {
                                Entity.ModuleStatus = ModuleStatus.Initializeing;
                                break;
                            }
                            else
                            {
                                if (count++ > 2)
                                {
                                    if (poweronCount++ < 1)
                                    {
                                        count = 0;
                                        PowerOff();
                                        Thread.Sleep(1000);
                                        PowerOn();
                                        // After the extra power cycle the host port goes back to
                                        // DefaultBaudRate, so the next Initialize starts talking
                                        // at that rate before switching both sides to
                                        // RunningBaudRate.
                                        CommClient.Client.BaudRate = DefaultBaudRate;
                                        Thread.Sleep(500);
                                    }
                                    else
                                    {
                                        // If the status really changes, the setter wakes this loop
                                        // again at 500 ms unless Flag is set; if it was already
                                        // OffLine, the setter does nothing.
                                        Entity.ModuleStatus = ModuleStatus.OffLine;
                                        break;
                                    }
                                }
                            }
                            Thread.Sleep(1000);
                        }
                        break;

                }
                // A pass that neither reaches OnLine nor changes the status, while no sleep or
                // wake-up is under way, signals the event so the next WaitOne returns at once
                // after a 500 ms pause. This happens for three such passes, and the fourth resets
                // the counter and leaves the normal interval in place. The counter is reset only
                // in that branch, so the three quick retries are counted across the loop's whole
                // life.
                if (Entity.ModuleStatus != ModuleStatus.OnLine && moduleStatus == Entity.ModuleStatus && !entity.Flag)
                {
                    if (iTryToResume++ < 3)
                    {
                        _initialRunningEvent.Set();
                        Thread.Sleep(500);
                    }
                    else
                        iTryToResume = 0;
                }

            }

        }

        #region Initializer background thread control

        /// <summary>
        /// Wait time in ms for the initialization loop, where -1 means wait until signalled. It
        /// starts at -1, so the loop blocks until ResumeInitialRunning.
        /// </summary>
        private static int _initialInterval = -1;
        /// <summary>
        /// One Set releases a single WaitOne and then clears itself.
        /// </summary>
        private static AutoResetEvent _initialRunningEvent = new AutoResetEvent(false);
        /// <summary>
        /// Set only by Stop; volatile so the loop thread sees the change without a lock.
        /// </summary>
        private static volatile bool _exitInitialRunning = false;

        #endregion

        #endregion

        /// <summary>
        /// Gets the current Temperature entity instance.
        /// </summary>
        public static Temperature Entity
        {
            // The unlocked test skips the lock once the instance exists. The second test inside
            // the lock stops two racing threads from both constructing one.
            get
            {
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                        {
                            entity = new Temperature();
                        }
                    }
                }

                return entity;
            }
        }
        #endregion

        #region File-scoped methods

        /// <summary>
        /// Gets the function type by item code.
        /// </summary>
        /// <param name="itemCode">Item code.</param>
        /// <returns>Function type is relative to the item code.</returns>
        public static FunctionType GetFunctionType(int itemCode)
        {
            // -1 is the result for an unknown item code. OnRunning compares against the same cast
            // to skip items it cannot map.
            FunctionType type = (FunctionType)(-1);
            switch (itemCode)
            {
                // All six RTD measure item codes map to one channel type; the item code, not the
                // channel type, carries the variant.
                case (int)TMItemCodes.RTD_M_TC:
                case (int)TMItemCodes.RTD_M_P100_100:
                case (int)TMItemCodes.RTD_M_P10_392:
                case (int)TMItemCodes.RTD_M_N10_392:
                case (int)TMItemCodes.RTD_M_P10_385:
                case (int)TMItemCodes.RTD_M_N10_385:
                    type = FunctionType.RTD_Measure;
                    break;

                case (int)TMItemCodes.TC_M_TC:
                    type = FunctionType.TC_Measure;
                    break;

                case (int)TMItemCodes.RTD_S_P10_392:
                case (int)TMItemCodes.RTD_S_N10_392:
                case (int)TMItemCodes.RTD_S_P200_200:
                    type = FunctionType.RTD_Source;
                    break;


                case (int)TMItemCodes.TC_S_TC:
                    type = FunctionType.TC_Source;
                    break;
            }

            return type;
        }

        /// <summary>
        /// Gets a Boolean value indicates the sensor whether under using.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool IsSensorUnderUse(TemperatureSensorInfo info)
        {
            if (info != null)
            {
                // The sensor bound to each of the four channels is compared by Id, source channels
                // first. A binding that is null or not a TemperatureSensorInfo is skipped, and a
                // null argument returns false without any lookup.
                TemperatureSensorInfo RTDSensorInfo = SChannelDic[FunctionType.TC_Source].Sensor.BindingSensorInfo as TemperatureSensorInfo;

                if (RTDSensorInfo != null)
                {
                    if (info.Id == RTDSensorInfo.Id)
                        return true;
                }

                TemperatureSensorInfo RTD4KSensorInfo = SChannelDic[FunctionType.RTD_Source].Sensor.BindingSensorInfo as TemperatureSensorInfo;

                if (RTD4KSensorInfo != null)
                {
                    if (info.Id == RTD4KSensorInfo.Id)
                        return true;
                }

                TemperatureSensorInfo TCSensorInfo = MChannelDic[FunctionType.TC_Measure].Sensor.BindingSensorInfo as TemperatureSensorInfo;

                if (TCSensorInfo != null)
                {
                    if (info.Id == TCSensorInfo.Id)
                        return true;
                }


                TemperatureSensorInfo RTDMSensorInfo = MChannelDic[FunctionType.RTD_Measure].Sensor.BindingSensorInfo as TemperatureSensorInfo;

                if (RTDMSensorInfo != null)
                {
                    if (info.Id == RTDMSensorInfo.Id)
                        return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Gets the calibration item informations.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="is4Kohm"></param>
        /// <param name="isCjcCalibration"></param>
        /// <returns></returns>
        public static CalibrationItemInfo GetCalItemInfo(FunctionType type, bool is4Kohm, bool isCjcCalibration)
        {
            // The item code is computed first from the same arguments. is4Kohm matters only for
            // RTD types and isCjcCalibration only for TC types.
            byte itemCode = GetCalItemId(type, is4Kohm, isCjcCalibration);

            switch (type)
            {
                case FunctionType.RTD_Measure:
                    {

                        // The three arrays run in parallel, one column per point, and in every
                        // column the second value lies below and the third above the first (400
                        // sits between 350 and 1200). Measure items pass NaN in the slot before
                        // the arrays, while source items pass a number there.
                        if (is4Kohm)
                            return new CalibrationItemInfo(
                                                MChannelDic[FunctionType.RTD_Measure],
                                                itemCode,
                                                "R4K",
                                                ElectricUnit.ohm,
                                                double.NaN,
                                                new double[] { 1, 400, 2000, 4000 },
                                                new double[] { 0, 350, 1800, 3800 },
                                                new double[] { 201, 1200, 2200, 4100 });
                        else
                            return new CalibrationItemInfo(
                                                MChannelDic[FunctionType.RTD_Measure],
                                                itemCode,
                                                "R400",
                                                ElectricUnit.ohm,
                                                double.NaN,
                                                new double[] { 25, 100, 400 },
                                                new double[] { 5, 90, 380 },
                                                new double[] { 45, 300, 410 });
                    }
                // The CJC item has an empty array and uses the shorter constructor. The mV item
                // passes 5 where the RTD measure items pass NaN.
                case FunctionType.TC_Measure:
                    if (isCjcCalibration)
                        return new CalibrationItemInfo(MChannelDic[FunctionType.TC_Measure], itemCode, "CJC", ElectricUnit.mV, double.NaN, new double[] { });
                    else
                        return new CalibrationItemInfo(
                                                MChannelDic[FunctionType.TC_Measure],
                                                itemCode,
                                                "mV",
                                                ElectricUnit.mV,
                                                5,
                                                new double[] { -10, 0, 75 },
                                                new double[] { -15, -5, 70 },
                                                new double[] { -5, 5, 80 });
                // The R400 points equal the measure R400 set. The R4K set has three columns
                // instead of four, with 200 in the slot before the arrays against 20 for R400.
                case FunctionType.RTD_Source:
                    {
                        if (is4Kohm)
                            return new CalibrationItemInfo(
                                    SChannelDic[FunctionType.RTD_Source],
                                    itemCode,
                                    "R4K",
                                    ElectricUnit.ohm,
                                    200,
                                    new double[] { 100, 1000, 4000 },
                                    new double[] { 0, 800, 3800 },
                                    new double[] { 300, 1200, 4100 });
                        else
                            return new CalibrationItemInfo(
                                    SChannelDic[FunctionType.RTD_Source],
                                    itemCode,
                                    "R400",
                                    ElectricUnit.ohm,
                                    20,
                                    new double[] { 25, 100, 400 },
                                    new double[] { 5, 90, 380 },
                                    new double[] { 45, 300, 410 });
                    }

                // The CJC item passes 1 instead of NaN; the mV points are the same as for TC
                // measure.
                case FunctionType.TC_Source:
                    if (isCjcCalibration)
                        return new CalibrationItemInfo(SChannelDic[FunctionType.TC_Source], itemCode, "CJC", ElectricUnit.mV, 1, new double[] { });
                    else
                        return new CalibrationItemInfo(
                                SChannelDic[FunctionType.TC_Source],
                                itemCode,
                                "mV",
                                ElectricUnit.mV,
                                5,
                                new double[] { -10, 0, 75 },
                                new double[] { -15, -5, 70 },
                                new double[] { -5, 5, 80 });

            }

            // Reached only for a type outside the four handled above, so the caller gets null
            // instead of an item.
            return null;
        }

        /// <summary>
        /// Gets the calibration item code
        /// </summary>
        /// <param name="type"></param>
        /// <param name="is4Kohm"></param>
        /// <param name="isCjcCalibration"></param>
        /// <returns></returns>
        public static byte GetCalItemId(FunctionType type, bool is4Kohm, bool isCjcCalibration)
        {
            // Stays 0 for any type not handled below.
            byte itemCode = 0;

            switch (type)
            {
                case FunctionType.RTD_Measure:
                    {
                        if (is4Kohm)
                        {
                            // RTD measure codes always use the four-wire variant, through a static
                            // lookup on RTD_MChannel.
                            itemCode =  RTD_MChannel.GetItemCode(RTD.RTD_R4k, Wires.Four);
                        }
                        else
                        {
                            itemCode =  RTD_MChannel.GetItemCode(RTD.RTD_R400, Wires.Four);
                        }
                    }
                    break;
                case FunctionType.TC_Measure:
                    {
                        if (isCjcCalibration)
                        {
                            // CJC calibration has its own fixed code; otherwise the code is
                            // whatever the TC measure channel reports at this moment.
                            itemCode =  (byte)TMItemCodes.TC_M_CJC_SET;
                        }
                        else
                        {
                            itemCode = MChannelDic[FunctionType.TC_Measure].ItemCode;
                        }
                    }
                    break;

                case FunctionType.RTD_Source:
                    {

                        if (is4Kohm)
                        {
                            // RTD source codes come from the dictionary's instance, with false as
                            // the second argument for both ranges.
                            itemCode = (SChannelDic[FunctionType.RTD_Source] as RTD_SChannel).GetItemCode(RTD.RTD_R4k, false);
                        }
                        else
                        {
                            itemCode = (SChannelDic[FunctionType.RTD_Source] as RTD_SChannel).GetItemCode(RTD.RTD_R400, false);
                        }
                    }
                    break;


                case FunctionType.TC_Source:
                    // TC source ignores isCjcCalibration and returns the channel's current item
                    // code.
                    itemCode = SChannelDic[FunctionType.TC_Source].ItemCode;
                    break;
            }

            return itemCode;
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Occurs when Module Channel resolution changed.
        /// </summary>
        public event OnMChannelResolutionChangedEventHandler OnMChannelResolutionChanged = null;
        /// <summary>
        /// Occurs when Module Channel overrange changed.
        /// </summary>
        public event OnMChannelOverrangeChangedEventHandler OnMChannelOverrangeChanged = null;
        /// <summary>
        /// Occurs when Module Channel overrange alarm changed.
        /// </summary>
        public event OnMChannelOverrangeAlarmChangedEventHandler OnMChannelOverrangeAlarmChanged = null;
        /// <summary>
        /// Occurs when Module Channel process value changed.
        /// </summary>
        public event OnMChannelProcessValueChangedEventHandler OnMChannelProcessValueChanged = null;
        /// <summary>
        /// Occurs when Module Channel feature state changed.
        /// </summary>
        public event OnMChannelFeatureTypeChangedEventHandler OnMChannelFeatureTypeChanged = null;
        /// <summary>
        /// Occurs when Module Channel channel config changed.
        /// </summary>
        public event OnMChannelConfigChangedEventHandler OnMChannelConfigChanged = null;
        /// <summary>
        /// Occurs when Module Channel changed.
        /// </summary>
        public event OnMChannelChangedEventHandler OnMChannelChanged = null;

        /// <summary>
        /// Triggers OnMChannelChanged event.
        /// </summary>
        private void TriggerOnMChannelChanged()
        {
            // Forwarded only after a finished and successful initialization, so measure-channel
            // changes during start-up or while asleep are not announced. The isInitializeing test
            // in CurrentMChannel adds a second gate.
            if (OnMChannelChanged != null && IsTemperatureInitializedOk && IsTemperatureInitializedFinish)
                OnMChannelChanged(this);
        }

        /// <summary>
        /// Triggers OnMChannelResolutionChanged event.
        /// </summary>
        /// <param name="digits">The digits out of decimal filed.</param>
        /// <param name="decimals">The digits out of decimal filed.</param>
        private void TriggerOnMChannelResolutionChanged(int digits, int decimals)
        {
            // The module, not the channel, is passed as sender. Only the current channel is
            // subscribed, so these events always describe it.
            if (OnMChannelResolutionChanged != null)
            {
                OnMChannelResolutionChanged(this, digits, decimals);
            }
        }
        /// <summary>
        /// Triggers OnMChannelOverrangeChanged event.
        /// </summary>
        /// <param name="isOverrange">Indicates whether overrange or not.</param>
        private void TriggerOnMChannelOverrangeChanged(bool isOverrange)
        {
            if (OnMChannelOverrangeChanged != null)
            {
                OnMChannelOverrangeChanged(this, isOverrange);
            }
        }
        /// <summary>
        /// Triggers OnMChannelOverrangeAlarmChanged event.
        /// </summary>
        /// <param name="isOverrangeAlarm">Indicates whether overrange alarm or not.</param>
        private void TriggerOnMChannelOverrangeAlarmChanged(bool isOverrangeAlarm)
        {
            if (OnMChannelOverrangeAlarmChanged != null)
            {
                OnMChannelOverrangeAlarmChanged(this, isOverrangeAlarm);
            }
        }
        /// <summary>
        /// Triggers OnMChannelFeatureTypeChanged event.
        /// </summary>
        /// <param name="type">The feature type.</param>
        /// <param name="isRunning">True means running, Otherwise is stoped.</param>
        private void TriggerOnMChannelFeatureTypeChanged(FeatureType type, bool isRunning)
        {
            if (OnMChannelFeatureTypeChanged != null)
            {
                // Unlike the other triggers, the feature event carries no sender.
                OnMChannelFeatureTypeChanged(type, isRunning);
            }
        }
        /// <summary>
        /// Triggers the OnMChannelProcessValueChanged event.
        /// </summary>
        private void TriggerOnMChannelProcessValueChanged()
        {
            if (OnMChannelProcessValueChanged != null)
            {
                OnMChannelProcessValueChanged(this);
            }
        }
        /// <summary>
        /// Triggers OnMChannelConfigChanged event.
        /// </summary>
        /// <param name="config"></param>
        private void TriggerOnMChannelConfigChanged(ChannelConfig config)
        {
            if (OnMChannelConfigChanged != null) OnMChannelConfigChanged(this, config);
        }


        /// <summary>
        /// Manages the OnResolutionChanged/OnOverrangeChanged/OnOverrangeAlarmChanged/OnProcessValueChanged event for a measure channel.
        /// </summary>
        /// <param name="channel">Temperature measure channel.</param>
        /// <param name="register">Register or unregister flag.</param>
        private void RegisterMChannelEvents(TemperatureMChannel channel, bool register)
        {
            // Every handler is removed before it is added, so registering an already subscribed
            // channel still leaves one subscription, and false only removes. In C# removing an
            // absent handler does nothing, and a new delegate for the same instance method matches
            // the one added before.
            if (channel != null)
            {
                channel.OnChannelFeatureStateChanged -= new OnChannelFeatureStateChangedEventHandler(channel_OnChannelFeatureStateChanged);
                channel.OnResolutionChanged -= new OnResolutionChangedEventHandler(channel_OnResolutionChanged);
                channel.OnOverrangeChanged -= new OnOverrangeChangedEventHandler(channel_OnOverrangeChanged);
                channel.OnOverrangeAlarmChanged -= new OnOverrangeAlarmChangedEventHandler(channel_OnOverrangeAlarmChanged);
                channel.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(channel_OnProcessValueChanged);
                channel.OnChannelConfigChanged -= new OnConfigChangedEventHandler(channel_OnChannelConfigChanged);
                if (register)
                {
                    channel.OnChannelFeatureStateChanged += new OnChannelFeatureStateChangedEventHandler(channel_OnChannelFeatureStateChanged);
                    channel.OnResolutionChanged += new OnResolutionChangedEventHandler(channel_OnResolutionChanged);
                    channel.OnOverrangeChanged += new OnOverrangeChangedEventHandler(channel_OnOverrangeChanged);
                    channel.OnOverrangeAlarmChanged += new OnOverrangeAlarmChangedEventHandler(channel_OnOverrangeAlarmChanged);
                    channel.OnProcessValueChanged += new OnProcessValueChangedEventHandler(channel_OnProcessValueChanged);
                    channel.OnChannelConfigChanged += new OnConfigChangedEventHandler(channel_OnChannelConfigChanged);

                    // After subscribing, the current config, resolution, overrange, alarm and
                    // feature states are pushed out at once. Module subscribers then reflect the
                    // new channel without waiting for its next change.
                    channel_OnChannelConfigChanged(channel, channel.CurrentConfig);
                    channel_OnResolutionChanged(channel, channel.Digits, channel.Decimals);
                    channel_OnOverrangeChanged(channel, channel.IsOverRange);
                    channel_OnOverrangeAlarmChanged(channel, channel.IsOverRangeAlarm);
                    InitiallizeMChannelFeatureState(channel);
                }
            }
        }

        /// <summary>
        /// Module measure channel configuration changed event.
        /// </summary>
        /// <param name="sender">Source channel.</param>
        /// <param name="config"></param>
        private void channel_OnChannelConfigChanged(IChannel sender, ChannelConfig config)
        {
            TriggerOnMChannelConfigChanged(config);
        }
        /// <summary>
        /// Module measure channel process value changed event.
        /// </summary>
        /// <param name="sender">Source channel.</param>
        private void channel_OnProcessValueChanged(IChannel sender)
        {
            TriggerOnMChannelProcessValueChanged();
        }
        /// <summary>
        /// Module measure channel overrange changed event.
        /// </summary>
        /// <param name="sender">Source channel.</param>
        /// <param name="isOverrangeAlarm">Indicates whether overrange or not.</param>
        private void channel_OnOverrangeAlarmChanged(IChannel sender, bool isOverrangeAlarm)
        {
            TriggerOnMChannelOverrangeAlarmChanged(isOverrangeAlarm);
        }

        /// <summary>
        /// Module measure channel overrange changed event.
        /// </summary>
        /// <param name="sender">Source channel.</param>
        /// <param name="isOverrange">Indicates whether overrange or not.</param>
        private void channel_OnOverrangeChanged(IChannel sender, bool isOverrange)
        {
            TriggerOnMChannelOverrangeChanged(isOverrange);
        }

        /// <summary>
        /// Module measure channel resolution changed event.
        /// </summary>
        /// <param name="sender">Source channel.</param>
        /// <param name="digits">The digits out of decimal filed.</param>
        /// <param name="decimals">The digits of decimal filed.</param>
        private void channel_OnResolutionChanged(IChannel sender, int digits, int decimials)
        {
            TriggerOnMChannelResolutionChanged(digits, decimials);
        }

        /// <summary>
        /// Module measure channel resolution changed event.
        /// </summary>
        /// <param name="sender">Source channel.</param>
        /// <param name="type">The feature type.</param>
        /// <param name="isRunning">True means running, Otherwise is stoped.</param>
        private void channel_OnChannelFeatureStateChanged(IChannel sender, FeatureType item, bool isRunning)
        {
            TriggerOnMChannelFeatureTypeChanged(item, isRunning);
        }

        /// <summary>
        /// Initializes the measureming channel all feature running state
        /// </summary>
        /// <param name="channel">The measuring channel.</param>
        private void InitiallizeMChannelFeatureState(TemperatureMChannel channel)
        {
            // All four features are reported every time, with false for any feature the channel
            // does not support. Scale counts as running when a transfer function is set; the
            // others use IsRunning of their function objects. Nothing is raised when there is no
            // subscriber.
            if (channel != null)
            {
                if (OnMChannelFeatureTypeChanged != null)
                {
                    if (channel.FilterSupport)
                        OnMChannelFeatureTypeChanged(FeatureType.Filter, channel.Filter.IsRunning);
                    else
                        OnMChannelFeatureTypeChanged(FeatureType.Filter, false);

                    if (channel.ScaleSupport)
                        OnMChannelFeatureTypeChanged(FeatureType.Scale, channel.TxferFunc != null);
                    else
                        OnMChannelFeatureTypeChanged(FeatureType.Scale, false);

                    if (channel.StatisticSupport)
                        OnMChannelFeatureTypeChanged(FeatureType.Statistic, channel.DataStatisticFunc.IsRunning);
                    else
                        OnMChannelFeatureTypeChanged(FeatureType.Statistic, false);

                    if (channel.TareSupport)
                        OnMChannelFeatureTypeChanged(FeatureType.Tare, channel.TareFunc.IsRunning);
                    else
                        OnMChannelFeatureTypeChanged(FeatureType.Tare, false);
                }
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Occurs when Source Channel target changed.
        /// </summary>
        public event OnSChannelTargetChangedEventHandler OnSChannelTargetChanged = null;
        /// <summary>
        /// Occurs when Source Channel process value changed.
        /// </summary>
        public event OnSChannelProcessValueChangedEventHandler OnSChannelProcessValueChanged = null;
        /// <summary>
        /// Occurs when Source Channel output type changed.
        /// </summary>
        public event OnSChannelOutputTypeChangedEventHandler OnSChannelOutputTypeChanged = null;
        /// <summary>
        /// Occurs when Source Channel channel configuration changed.
        /// </summary>
        public event OnSChannelConfigChangedEventHandler OnSChannelConfigChanged = null;
        /// <summary>
        /// Occurs when Source Channel changed.
        /// </summary>
        public event OnSChannelChangedEventHandler OnSChannelChanged = null;

        /// <summary>
        /// Triggers OnSChannelChanged event.
        /// </summary>
        private void TriggerOnSChannelChanged()
        {
            // Only IsTemperatureInitializedOk is tested here, while the measure trigger also
            // requires the finish flag.
            if (OnSChannelChanged != null && IsTemperatureInitializedOk)
                OnSChannelChanged(this);
        }

        /// <summary>
        /// Triggers the OnSChannelTargetChanged event.
        /// </summary>
        /// <param name="target">The current target value.</param>
        private void TriggerOnSChannelTargetChanged(double target)
        {
            if (OnSChannelTargetChanged != null)
            {
                OnSChannelTargetChanged(this, target);
            }
        }

        /// <summary>
        /// Triggers the OnSChannelProcessValueChanged event.
        /// </summary>
        private void TriggerOnSChannelProcessValueChanged()
        {
            if (OnSChannelProcessValueChanged != null)
            {
                OnSChannelProcessValueChanged(this);
            }
        }

        /// <summary>
        /// Triggers the OnSChannelOutputTypeChanged event.
        /// </summary>
        /// <param name="type">The current output type.</param>
        private void TriggerOnSChannelOutputTypeChanged(OutputType type)
        {
            if (OnSChannelOutputTypeChanged != null) OnSChannelOutputTypeChanged(this, type);
        }

        /// <summary>
        /// Triggers the OnSChannelChannelConfigChanged event.
        /// </summary>
        /// <param name="config">The current output type.</param>
        private void TriggerOnSChannelConfigChanged(ChannelConfig config)
        {
            if (OnSChannelConfigChanged != null) OnSChannelConfigChanged(this, config);
        }

        /// <summary>
        /// Manages the OnTargetChanged/OnProcessValueChanged/OnChannelConfigChanged/OnOutputTypeChanged event for a source channel.
        /// </summary>
        /// <param name="channel">Temperature source channel.</param>
        /// <param name="register">Register or unregister flag.</param>
        private void RegisterSChannelEvents(TemperatureSChannel channel, bool register)
        {
            // Same remove-then-add pattern as the measure side, including the output-type event of
            // the channel's output manager. Unlike the measure side, no current state is replayed
            // on registration.
            if (channel != null)
            {
                channel.OnTargetChanged -= new OnTargetChangedEventHandler(Schannel_OnTargetChanged);
                channel.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(Schannel_OnProcessValueChanged);
                channel.OutputManagerEntity.OnOutputTypeChanged -= new OnOutputTypeChangedEventHandler(OutputManagerEntity_OnOutputTypeChanged);
                channel.OnChannelConfigChanged -= new OnConfigChangedEventHandler(Schannel_OnChannelConfigChanged);

                if (register)
                {
                    channel.OnTargetChanged += new OnTargetChangedEventHandler(Schannel_OnTargetChanged);
                    channel.OnProcessValueChanged += new OnProcessValueChangedEventHandler(Schannel_OnProcessValueChanged);
                    channel.OutputManagerEntity.OnOutputTypeChanged += new OnOutputTypeChangedEventHandler(OutputManagerEntity_OnOutputTypeChanged);
                    channel.OnChannelConfigChanged += new OnConfigChangedEventHandler(Schannel_OnChannelConfigChanged);
                }
            }
        }

        /// <summary>
        /// Source channel output type changed event.
        /// </summary>
        /// <param name="channel">Source channel.</param>
        /// <param name="currentType">Current output type.</param>
        /// <param name="preType">Previous output type.</param>
        private void OutputManagerEntity_OnOutputTypeChanged(IOutputable channel, OutputType currentType, OutputType preType)
        {
            // The previous output type is dropped; only the new one reaches module subscribers.
            TriggerOnSChannelOutputTypeChanged(currentType);
        }

        /// <summary>
        /// Source channel target changed event.
        /// </summary>
        /// <param name="sender">Source channel.</param>
        /// <param name="target">The target value.</param>
        private void Schannel_OnTargetChanged(IChannel sender, double target)
        {
            TriggerOnSChannelTargetChanged(target);
        }
        /// <summary>
        /// Source channel process value changed event.
        /// </summary>
        /// <param name="sender">Source channel.</param>
        private void Schannel_OnProcessValueChanged(IChannel sender)
        {
            TriggerOnSChannelProcessValueChanged();
        }
        /// <summary>
        /// Source channel output configuration changed event.
        /// </summary>
        /// <param name="sender">Source channel.</param>
        /// <param name="config">The channel configuration.</param>
        private void Schannel_OnChannelConfigChanged(IChannel sender, ChannelConfig config)
        {
            TriggerOnSChannelConfigChanged(config);
        }

        /// <summary>
        /// Gets the using measure channel.
        /// <para>Setter on reinitialize the measuring channel.</para>
        /// </summary>
        public TemperatureMChannel CurrentMChannel
        {
            get { return _currentMChannel; }
            // The old channel loses its handlers and is reset before the field moves, then the new
            // channel is subscribed, which also replays its state. Reloading the same type passes
            // the same object, so it is reset and then subscribed again.
            private set
            {
                RegisterMChannelEvents(_currentMChannel, false);
                _currentMChannel.Reset();
                _currentMChannel = value;
                RegisterMChannelEvents(_currentMChannel, true);
                if (!isInitializeing)
                {
                    TriggerOnMChannelChanged();
                }
            }
        }

        /// <summary>
        /// Gets the using source channel.
        /// <para>Setter on reinitialize the sourcing channel.</para>
        /// </summary>
        public TemperatureSChannel CurrentSChannel
        {
            get { return _currentSChannel; }
            // Unlike the measure setter this one is public and does not reset the outgoing
            // channel. Stopping its outputs happens in LoadSChannel before the swap.
            set
            {
                RegisterSChannelEvents(_currentSChannel, false);
                _currentSChannel = value;
                RegisterSChannelEvents(_currentSChannel, true);
                if (!isInitializeing)
                {
                    TriggerOnSChannelChanged();
                }
            }
        }

        /// <summary>
        /// Gets the live data inteval.
        /// </summary>
        public int LivedataInterval
        {
            get { return livedataInterval; }
        }

        /// <summary>
        /// Temperatrue module Get the raw data of livedata
        /// </summary>
        public LiveData LiveData
        {
            get
            {
                return liveData;
            }
            private set
            {
                liveData = value;
            }
        }
        /// <summary>
        /// Gets the temperature sensored value.
        /// </summary>
        public float AutoCJC_Celsius
        {
            get
            {
                return LiveData.ColdEndValue;
            }
        }
        /// <summary>
        /// Gets the raw termpearure sensored value.
        /// </summary>
        public float AutoCJC_Raw_Celsius
        {
            get
            {
                return LiveData.ColdEndRawValue;
            }
        }
        /// <summary>
        /// Gets a bool value is to indicate wheater module is bursting.
        /// </summary>
        public bool IsBurst
        {
            get { return isBurst; }
            private set { isBurst = value; }
        }

        /// <summary>
        /// Passed to SetAutoUpload in StartBurst and StopBurst. It is separate from
        /// pollingInterval, which paces OnRunning.
        /// </summary>
        private int livedataInterval = 330;
        /// <summary>
        /// Gets the Temperature Channel in loaded
        /// </summary>
        public byte LoadChannelCode
        {
            get
            {
                return _LoadChannelcode;
            }
            // Each change is also written to TMChannelProfile, so InitializeProc reads the last
            // stored value at the next start-up.
            private set
            {
                _LoadChannelcode = value;
                TMChannelProfile.LoadChannelcode = value;
            }
        }
        /// <summary>
        /// These run when Entity first builds the instance, after the static constructor, so the
        /// dictionaries are already filled when the profile types index them.
        /// </summary>
        private TemperatureMChannel _currentMChannel = MChannelDic[TMChannelProfile.MChannelType];
        private TemperatureSChannel _currentSChannel = SChannelDic[TMChannelProfile.SChannelType];
        private byte _LoadChannelcode = TMChannelProfile.LoadChannelcode;

        #endregion

        #region Private property definitions

        /// <summary>
        /// Occurs when module status changed.
        /// </summary>
        public event OnModuleStatusChangedEventHandler OnModuleStatusChanged = null;

        private string name = string.Empty;
        private string sn = string.Empty;
        /// <summary>
        /// Filled through out arguments by Initialize; until then they hold iVersion.Default.
        /// </summary>
        private iVersion swVersion = iVersion.Default;
        private iVersion hwVersion = iVersion.Default;
        /// <summary>
        /// Guards the status setter so two threads cannot interleave a status write with its
        /// suspend and resume calls.
        /// </summary>
        private object obj = new object();
        /// <summary>
        /// Starts as None, which sends InitializeProc down the power-on path on its first pass.
        /// </summary>
        private ModuleStatus moduleStatus = ModuleStatus.None;

        #endregion

        #region Public property definitions

        /// <summary>
        /// Gets the module type.
        /// </summary>
        public ModuleType ModuleType
        {
            get
            {
                return ModuleType.TM_A100s;
            }
        }

        /// <summary>
        /// Gets the dispatcher associated with the module.
        /// </summary>
        public IDispatcher Dispatcher
        {
            get
            {
                // Commands is created by a static field initializer, so the else branch is only a
                // guard.
                if (Commands != null)
                    return Commands.Dispatcher;
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        public Image Image
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the sn.
        /// </summary>
        public string SN
        {
            get
            {
                return sn;
            }
        }

        /// <summary>
        /// Gets the software version.
        /// </summary>
        public virtual iVersion SWVersion
        {
            get
            {
                return swVersion;
            }
        }

        /// <summary>
        /// Gets the hardware version.
        /// </summary>
        public virtual iVersion HWVersion
        {
            get
            {
                return hwVersion;
            }
        }

        /// <summary>
        /// Whether is switch communication mode
        /// </summary>
        public bool Flag
        {
            // PowerSleep sets it and the wake-up procedure clears it at the end. While it is true,
            // going OffLine does not restart the initializer loop, and InitializeProc skips its
            // quick retries.
            get { return isSwitchFlag; }
            set { isSwitchFlag = value; }
        }

        /// <summary>
        /// Gets/Sets module status.
        /// <para>Setter trigger the OnModuleStatusChanged event.</para>
        /// </summary>
        public ModuleStatus ModuleStatus
        {
            get
            {
                return moduleStatus;
            }
            protected set
            {
                // Writing the current value does nothing, so no thread is suspended or resumed
                // twice and no duplicate event fires. Example: None to OffLine suspends live data,
                // wakes the initializer unless Flag is set, and raises the event; OffLine to
                // OffLine does nothing.
                if (moduleStatus != value)
                {
                    lock (obj)
                    {
                        moduleStatus = value;

                        // Inside the lock the getter returns the value just written.
                        if (ModuleStatus == ModuleStatus.OnLine)
                        {
                            SuspendInitialRunning();
                            ResumeLiveDataRunning();
                            if (OnModuleStatusChanged != null)
                                OnModuleStatusChanged(this, value);
                        }
                        else if (ModuleStatus == ModuleStatus.OffLine)
                        {
                            SuspendLiveDataRunning();
                            if (!Flag)
                            {
                                ResumeInitialRunning();
                            }
                            if (OnModuleStatusChanged != null)
                                OnModuleStatusChanged(this, value);
                        }
                        else if (ModuleStatus == ModuleStatus.Ready)
                        {
                            // Ready runs the threads like OnLine but raises no status event. None
                            // and Initializeing only store the value.
                            SuspendInitialRunning();
                            ResumeLiveDataRunning();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns all child channels.
        /// </summary>
        public IChannel[] Channels
        {
            get
            {
                // The array has one element, and that element is null.
                return new IChannel[1];
            }
        }

        /// <summary>
        /// Gets a Boolean value to indicate module is online.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                // Ready also runs the live-data loop, yet it reports false here.
                return ModuleStatus == ModuleStatus.OnLine;
            }
        }
        #endregion

        #region Internal constructors
        private Temperature()
        {
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Start to Burst
        /// </summary>
        /// <returns></returns>
        public bool StartBurst()
        {
            // IsBurst changes only when the command succeeds. GetLiveData uses it to choose
            // between reading pushed frames and polling by command.
            if (Temperature.Commands.SetAutoUpload(true, true, true, LivedataInterval))
            { IsBurst = true; return true; }
            else
                return false;
        }

        /// <summary>
        /// Stop Burst
        /// </summary>
        /// <returns></returns>
        public bool StopBurst()
        {
            if (Temperature.Commands.SetAutoUpload(false, true, true, LivedataInterval))
            { IsBurst = false; return true; }
            else
                return false;
        }

        /// <summary>
        /// Loads a specified measure channel by function type.
        /// </summary>
        /// <param name="type">Function type relates to the measure channel.</param>
        /// <returns>True success</returns>
        public bool LoadMChannel(FunctionType type)
        {
            // Delegates with noSave false and no config.
            return LoadMChannel(type, false, null);
        }

        /// <summary>
        /// Loads a specified measure channel by function type.
        /// </summary>
        /// <param name="type">Function type relates to the measure channel.</param>
        /// <param name="noSave"></param>
        /// <param name="config"></param>
        /// <returns>True success</returns>
        public bool LoadMChannel(FunctionType type, bool noSave, ChannelConfig config)
        {
            // An unknown type or a failed Load returns false and leaves the current channel and
            // LoadChannelCode unchanged.
            if (MChannelDic.Keys.Contains(type))
            {
                var tmp = MChannelDic[type];
                if (tmp.Load(noSave, config))
                {
                    // The code records the pairing with the current source: 0 for an RTD measure
                    // with an RTD source, 1 for TC with TC, 2 for a mixed pair. It is stored
                    // before CurrentMChannel changes.
                    if (FunctionType.RTD_Measure == type && FunctionType.RTD_Source == CurrentSChannel.FunctionType)
                        LoadChannelCode = 0;
                    else if (FunctionType.TC_Measure == type && FunctionType.TC_Source == CurrentSChannel.FunctionType)
                        LoadChannelCode = 1;
                    else
                        LoadChannelCode = 2;
                    CurrentMChannel = tmp;
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Loads a specified source channel by function type.
        /// </summary>
        /// <param name="type">Function type relates to the source channel.</param>
        /// <returns>True success</returns>
        public bool LoadSChannel(FunctionType type)
        {
            return LoadSChannel(type, false, false, null);
        }

        /// <summary>
        /// Loads a specified source channel by function type.
        /// </summary>
        /// <param name="type">Function type relates to the source channel.</param>
        /// <param name="original"></param>
        /// <param name="noSave"></param>
        /// <param name="config"></param>
        /// <returns>True success</returns>
        public bool LoadSChannel(FunctionType type, bool original, bool noSave, ChannelConfig config)
        {
            if (SChannelDic.Keys.Contains(type))
            {
                var tmp = SChannelDic[type];
                // Switching to a different source channel first requires every output of the
                // current one to stop. If that fails the load is refused and nothing changes;
                // reloading the current channel skips this step.
                if (tmp != CurrentSChannel)
                {
                    if (!CurrentSChannel.StopAllOutputs()) return false;
                }
                // Load takes the original flag as a byte, 1 for true and 0 for false.
                byte ori = original ? (byte)1 : (byte)0;
                if (tmp.Load(ori, noSave, config))
                {
                    // Codes for a source load: 3 for an RTD source with an RTD measure, 4 for TC
                    // with TC, 2 for a mixed pair. InitializeProc reads 3 and 4 to decide which
                    // side of a same-kind pair to keep.
                    if (FunctionType.RTD_Source == type && FunctionType.RTD_Measure == CurrentMChannel.FunctionType)
                        LoadChannelCode = 3;
                    else if (FunctionType.TC_Source == type && FunctionType.TC_Measure == CurrentMChannel.FunctionType)
                        LoadChannelCode = 4;
                    else
                        LoadChannelCode = 2;
                    CurrentSChannel = tmp;
                    // After every successful load, the scale of the new source channel is switched
                    // off if it has a scale config.
                    if (CurrentSChannel.ChannelSettings.ScaleConfig != null)
                    {
                        CurrentSChannel.ChannelSettings.ScaleConfig.ScaleEnable = false;
                    }
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Finalizes the temperature instance.
        /// </summary>
        public void Dispose()
        {
            // Stops both background loops and closes the port. Any exception is swallowed, so
            // disposal always returns.
            try
            {
                Stop();
                CommClient.Close();
            }
            catch { }
        }


        /// <summary>
        /// Initializes the module object.
        /// </summary>
        /// <returns>Returns true if this initialize method succeed;otherwise returns false.</returns>
        public bool Initialize()
        {
            // Each step must succeed before the next one runs; the first failure returns false and
            // ModuleStatus keeps its value.
            if (CommClient != null)
                if (!CommClient.Connect())
                    return false;

            // Automatic upload is switched off before the baud rate change, and IsBurst becomes
            // false, so GetLiveData polls by command until StartBurst succeeds again.
            if (!StopBurst())
                return false;

            //Adjusts the baud rate to the running baud rate
            if (!Temperature.Entity.ChangeBaudRate(RunningBaudRate))
                return false;

            //Need delay after board is power on and ready to communication
            System.Threading.Thread.Sleep(100);

            // Both version reads must succeed, and && skips the hardware read when the firmware
            // read fails.
            if (!(Commands.GetFirmwareVersion(out swVersion) && Commands.GetHardwareVersion(out hwVersion)))
                return false;

            // Only a complete sequence moves the status to Initializeing, which the setter stores
            // without touching either thread.
            if (!Commands.GetSerialNumber(out sn))
                return false;
            else
                ModuleStatus = ModuleStatus.Initializeing;

            return true;
        }

        /// <summary>
        /// Changes the communication baud rate of the module.
        /// </summary>
        /// <param name="baudrate">The new baud rate.</param>
        /// <returns>True if the module answers at the new baud rate; otherwise false and the previous baud rate is restored.</returns>
        public bool ChangeBaudRate(uint baudrate)
        {
            // The change is a handshake. The command goes out at the old rate, then the host port
            // switches and a firmware version read at the new rate confirms the module followed.
            // Example: from 9600 to 115200, a failed confirmation sets the host port back to 9600,
            // and no command is sent to the module in that case.
            iVersion ver;
            int fromBaudrate = CommClient.Client.BaudRate;

            if (Commands.SetBaudrate(baudrate, CommClient.Client.StopBits))
            {
                CommClient.Client.BaudRate = (int)baudrate;
                System.Threading.Thread.Sleep(100);
                if (Commands.GetFirmwareVersion(out ver)) return true;
            }

            CommClient.Client.BaudRate = fromBaudrate;
            return false;
        }


        /// <summary>
        /// Temperatrue Module sleep now, and power off
        /// </summary>
        public static void PowerSleep()
        {

            // Flag is raised first, so the OffLine transition below suspends live data without
            // restarting the initializer loop. Polling is parked, the port closed and power cut
            // before the status changes. Both initialization flags are cleared, so channel-changed
            // events stay quiet until wake-up succeeds.
            Entity.Flag = true;
            Entity.Suspend();
            CommClient.Close();
            Temperature.PowerOff();
            Entity.ModuleStatus = ModuleStatus.OffLine;
            IsTemperatureInitializedFinish = false;
            IsTemperatureInitializedOk = false;

        }

        /// <summary>
        /// Temperatrue Module sleep now
        /// </summary>
        public static void Sleep()
        {
            // Only parks the polling loop; power, port and status stay as they are.
            Entity.Suspend();
        }

        /// <summary>
        /// Temperatrue Module wake up now
        /// </summary>
        public static void WakeUp()
        {
            // Runs on a thread pool thread so the caller returns at once. The result is reported
            // through OnTemperatureInitialized.
            ThreadPool.QueueUserWorkItem(o =>
            { OnTemperatureWakeupProc(); });

        }

        private static void OnTemperatureWakeupProc()
        {

            // A failed power-on reports failure, but the procedure still carries on.
            if (!PowerOn()) { TriggerOnTemperatureInitializedEvent(false); }
            // The host rate goes back to DefaultBaudRate so the first commands of Initialize go
            // out at that rate.
            CommClient.Client.BaudRate = DefaultBaudRate;
            Thread.Sleep(1000);
            bool r = false;
            int count = 0;
            int poweronCount = 0;
            // Same retry pattern as InitializeProc: four attempts, one extra power cycle, four
            // more, then r stays false.
            while (true)
            {

                if (Entity.Initialize() && Entity.StartBurst())
                {
                    r = true;
                    break;
                }
                else
                {
                    if (count++ > 2)
                    {
                        if (poweronCount++ < 1)
                        {
                            count = 0;
                            PowerOff();
                            Thread.Sleep(1000);
                            PowerOn();
                            CommClient.Client.BaudRate = DefaultBaudRate;
                            Thread.Sleep(500);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                Thread.Sleep(1000);
            }

            if (r)
            {

                // The current measure channel and then the source channel are reloaded by their
                // own types, with no same-kind pair rewrite as in InitializeProc. While
                // IsTemperatureInitializedOk is false, these loads raise no channel-changed
                // events.
                Entity.LoadMChannel(Entity.CurrentMChannel.FunctionType);
                Entity.LoadSChannel(Entity.CurrentSChannel.FunctionType);
                // Going OnLine resumes the live-data interval; Resume then restores the saved
                // polling interval and wakes the loop.
                Entity.ModuleStatus = ModuleStatus.OnLine;
                TriggerOnTemperatureInitializedEvent(true);
                Entity.Resume();

            }
            else
            {
                // Flag is still set here, so the setter does not restart the initializer loop
                // after a failed wake-up.
                Entity.ModuleStatus = ModuleStatus.OffLine;
                TriggerOnTemperatureInitializedEvent(false);
            }

            // Cleared last, after the final status change, so later OffLine transitions restart
            // the initializer loop again.
            Entity.Flag = false;
        }

        /// <summary>
        /// Temperatrue module power off
        /// </summary>
        /// <returns></returns>
        public static bool PowerOff()
        {

            // Power is driven by one GPIO enable line. Both power methods return true without
            // checking the line.
            VALBERA.Core.Platform.Gpios.SetTMSEnable(false);
            return true;

        }

        /// <summary>
        /// Temperatrue module power on
        /// </summary>
        /// <returns></returns>
        public static bool PowerOn()
        {

            VALBERA.Core.Platform.Gpios.SetTMSEnable(true);
            return true;

        }

        #endregion

        #region "ITemperature Background Thread Runner"

        /// <summary>
        /// The polling interval is to control the module state status thread.
        /// <para> > 0, Running Status, Measurement the SR-A100 module proc interval.</para>
        /// <para> -1, Suspend Status.</para>
        /// </summary>
        public int PollingInterval
        {
            get { return pollingInterval; }
            private set
            {
                // Only positive values are remembered, so suspending twice in a row keeps the
                // running interval. Example: 100 then -1 stores 100 in prePollingInterval, a
                // second -1 keeps it, and Resume sets 100 again.
                if (pollingInterval > 0)
                    prePollingInterval = pollingInterval;
                pollingInterval = value;
            }
        }

        /// <summary>
        /// Gets a Boolean value is to indicate the external CJC is enable or not.
        /// </summary>
        public bool IsExtCJCEnable
        {
            get { return isExtCJCEnable; }
            private set { isExtCJCEnable = value; }
        }


        private bool isBurst = false;
        private bool isExtCJCEnable = false;
        private bool isSwitchFlag = false;
        private int runmode = 0;
        /// <summary>
        /// Gets/Sets The working mode flag for DE mode connection without remote sensor.
        /// 0 = Internal, 1 = External, used to avoid unmatched liveData raw item code and channel function by module core
        /// </summary>
        public int RunMode { get { return runmode; } set { runmode = value; } }
        /// <summary>
        /// -1 makes the WaitOne at the end of OnRunning block until signalled. Reset discards a
        /// pending signal so no extra pass runs.
        /// </summary>
        private void SuspendLiveDataRunning()
        {
            PollingInterval = -1;
            suspendRunningEvent.Reset();

        }

        private void ResumeLiveDataRunning()
        {
            // Restores the last positive interval, then signals so a loop blocked on -1 wakes at
            // once.
            PollingInterval = prePollingInterval;

            suspendRunningEvent.Set();
        }

        /// <summary>
        /// Paces OnRunning: a Set wakes a waiting pass early. Stop, Suspend and Resume all signal
        /// it so the loop sees their new flags or interval.
        /// </summary>
        private AutoResetEvent suspendRunningEvent = new AutoResetEvent(false);
        private Thread tRunning = null;
        private volatile bool bExitRunningThread = false;

        /// <summary>
        /// Default pause of 100 ms between polling passes.
        /// </summary>
        private int prePollingInterval = 100;
        private int pollingInterval = 100; // ms


        /// <summary>
        /// Starts the module background running process.
        /// </summary>
        public void Start()
        {
            // Diagnosis items are set up on every call, but the polling thread is created only
            // when none exists. Stop clears tRunning so a later Start can create a new one.
            TMSModuleMapping.InitDiagItems();
            if (tRunning == null)
            {
                bExitRunningThread = false;
                tRunning = new Thread(new ThreadStart(this.OnRunning));
                // The loop runs at raised priority, and as a background thread it does not keep
                // the process alive.
                tRunning.Priority = ThreadPriority.AboveNormal;
                tRunning.IsBackground = true;
                VALBERA.Core.Helper.SetThreadAffinity(tRunning);
                tRunning.Start();
            }
        }

        /// <summary>
        /// Stops the module background running process.
        /// </summary>
        public void Stop()
        {

            try
            {
                // The event is signalled so a loop waiting with -1 wakes and sees the exit flag.
                // Both the polling loop and the initializer loop are told to end.
                suspendRunningEvent.Set();
                bExitRunningThread = true;

                _exitInitialRunning = true;

                if (tRunning != null)
                {
                    tRunning.Abort();
                    // Waits at most 100 ms for the thread. Exceptions are swallowed, and tRunning
                    // is cleared in every case.
                    tRunning.Join(100);
                }
            }
            catch { }
            finally
            {
                tRunning = null;
            }

        }

        /// <summary>
        /// Suspends the module background running process.
        /// </summary>
        public void Suspend()
        {
            // After this the loop's next wait uses -1 and blocks until Resume signals.
            suspendRunningEvent.Set();
            PollingInterval = -1;
        }

        /// <summary>
        /// Resumes the module background running process.
        /// </summary>
        public void Resume()
        {
            // Restores the last positive interval and wakes the loop.
            PollingInterval = prePollingInterval;
            suspendRunningEvent.Set();
        }

        private void OnRunning()
        {
            try
            {
                // runFlag alternates between 0 and 1 on each successful read and selects the
                // variant of the polled command. The slope fields keep the last seen source state,
                // for the TC side and, with the _R suffix, for the RTD side, so the slope manager
                // is told only about changes.
                int runFlag = 0;
                LiveData liveData;
                FunctionType mItemFunctionType = FunctionType.TC_Measure;
                FunctionType sItemFunctionType = FunctionType.RTD_Measure;
                SourceType slopeType = SourceType.DC;
                byte slopeStage = 0;
                byte slopeState = 0;
                int slopeCount = 0;
                bool slopePara_V_Changed = false;


                SourceType slopeType_R = SourceType.DC;
                byte slopeStage_R = 0;
                byte slopeState_R = 0;
                int slopeCount_R = 0;
                bool slopePara_R_Changed = false;
                CJCChannel cjcChannel = null;

                // Counts consecutive failed reads; any success sets it back to 0.
                int liveDataFail = 0;

                while (!bExitRunningThread)
                {


                    if (GetLiveData(runFlag, out liveData))
                    {
                        liveDataFail = 0;



                        // The new frame replaces LiveData before any channel is updated, so the
                        // CJC properties read the same frame the channels receive.
                        LiveData = liveData;
                        runFlag = runFlag == 0 ? 1 : 0;
                        cjcChannel = null;

                        #region TC Item

                        // The TC item code picks the channel type. An unmapped code skips the rest
                        // of this pass, including the failure check and the wait, and the next
                        // read follows at once.
                        mItemFunctionType = GetFunctionType(LiveData.TCItem);

                        if (mItemFunctionType == (FunctionType)(-1))
                        {

                            continue;
                        }

                        // When the frame reports a TC source, the value goes to the TC source
                        // channel; otherwise the measure channel of that type gets both the raw
                        // and the converted value.
                        if (LiveData.IsTCSource && SChannelDic[mItemFunctionType] as TC_SChannel != null)
                        {
                            // A change is a different source type or, while sloping, a different
                            // stage, state or count. Example: two DC frames in a row are no
                            // change, but a slope frame with count 5 after one with count 4 is a
                            // change.
                            if (slopeType != LiveData.TC_S_Livedata.SourceType ||
                                (LiveData.TC_S_Livedata.SourceType == SourceType.Slope &&
                                (slopeStage != LiveData.TC_S_Livedata.SlopeStage ||
                                slopeState != LiveData.TC_S_Livedata.SlopeState ||
                                slopeCount != LiveData.TC_S_Livedata.SlopeCount)))
                            {
                                slopePara_V_Changed = true;
                            }


                            // DC reports the set source value; any other type reports the raw
                            // slope value.
                            if (LiveData.TC_S_Livedata.SourceType == SourceType.DC)
                            { SChannelDic[mItemFunctionType].SetProcessValues(LiveData.TC_S_Livedata.SourceValue); }
                            else
                            {
                                SChannelDic[mItemFunctionType].SetProcessValues(LiveData.TC_S_Livedata.SlopeRawValue);
                            }


                            OutputManagerWithSlope sOutputManagerWithSlope = ((IOutputable)SChannelDic[mItemFunctionType]).OutputManagerEntity as OutputManagerWithSlope;

                            // Only an output manager with slope support is notified, and only on a
                            // change; the channel's reset event is signalled first.
                            if (sOutputManagerWithSlope != null && slopePara_V_Changed)
                            {
                                SChannelDic[mItemFunctionType].BoardSlopeStateFresh_ResetEvent.Set();
                                //Right means slop counts from burstout, when status is slope.
                                sOutputManagerWithSlope.OnModuleSlopeStatusChanged(LiveData.TC_S_Livedata.SourceType, LiveData.TC_S_Livedata.SlopeStage, LiveData.TC_S_Livedata.SlopeState, (uint)LiveData.TC_S_Livedata.SlopeCount);
                            }

                            // Stored after the check, and also when nothing was sent, so the next
                            // frame compares against this one.
                            slopeType = LiveData.TC_S_Livedata.SourceType;
                            slopeStage = LiveData.TC_S_Livedata.SlopeStage;
                            slopeState = LiveData.TC_S_Livedata.SlopeState;
                            slopeCount = LiveData.TC_S_Livedata.SlopeCount;
                            slopePara_V_Changed = false;


                            // The CJC channel comes from whichever TC channel took the value,
                            // source or measure.
                            cjcChannel = (SChannelDic[mItemFunctionType] as TC_SChannel).CjcChannel;
                        }
                        else if (MChannelDic[mItemFunctionType] as TC_MChannel != null)
                        {
                            MChannelDic[mItemFunctionType].SetProcessValues(LiveData.TC_M_Livedata.MeasureRawValue, LiveData.TC_M_Livedata.MeasureValue);
                            cjcChannel = (MChannelDic[mItemFunctionType] as TC_MChannel).CjcChannel;
                        }

                        // With an external CJC type, the RTD measurement from the same frame feeds
                        // the CJC, but only while the RTD side is not sourcing. IsExtCJCEnable
                        // follows the CJC type even when no value was fed.
                        if (cjcChannel != null && (cjcChannel.CjcType == CJCType.AutoExt || cjcChannel.CjcType == CJCType.ExtRTD))
                        {
                            IsExtCJCEnable = true;
                            if (!LiveData.IsRTDSource)
                                cjcChannel.UpdateExtCJC(LiveData.RTD_M_Livedata.MeasureValue);
                        }
                        else
                        {
                            IsExtCJCEnable = false;
                        }
                        #endregion

                        #region RTD
                        // The RTD side uses its own item code and its own slope state, with the
                        // same skip for an unmapped code.
                        sItemFunctionType = GetFunctionType(LiveData.RTDItem);

                        if (sItemFunctionType == (FunctionType)(-1))
                        {

                            continue;
                        }

                        if (LiveData.IsRTDSource && SChannelDic[sItemFunctionType] as RTD_SChannel != null)
                        {
                            if (slopeType_R != LiveData.RTD_S_Livedata.SourceType ||
                                (LiveData.RTD_S_Livedata.SourceType == SourceType.Slope &&
                                (slopeStage_R != LiveData.RTD_S_Livedata.SlopeStage ||
                                slopeState_R != LiveData.RTD_S_Livedata.SlopeState ||
                                slopeCount_R != LiveData.RTD_S_Livedata.SlopeCount)))
                            {
                                slopePara_R_Changed = true;
                            }


                            if (LiveData.RTD_S_Livedata.SourceType == SourceType.DC)
                            { SChannelDic[sItemFunctionType].SetProcessValues(LiveData.RTD_S_Livedata.SourceValue); }
                            else
                            {
                                SChannelDic[sItemFunctionType].SetProcessValues(LiveData.RTD_S_Livedata.SlopeRawValue);
                            }


                            OutputManagerWithSlope sOutputManagerWithSlope = ((IOutputable)SChannelDic[sItemFunctionType]).OutputManagerEntity as OutputManagerWithSlope;

                            if (sOutputManagerWithSlope != null && slopePara_R_Changed)
                            {
                                SChannelDic[sItemFunctionType].BoardSlopeStateFresh_ResetEvent.Set();
                                //Right means slop counts from burstout, when status is slope.
                                sOutputManagerWithSlope.OnModuleSlopeStatusChanged(LiveData.RTD_S_Livedata.SourceType, LiveData.RTD_S_Livedata.SlopeStage, LiveData.RTD_S_Livedata.SlopeState, (uint)LiveData.RTD_S_Livedata.SlopeCount);
                            }

                            slopeType_R = LiveData.RTD_S_Livedata.SourceType;
                            slopeStage_R = LiveData.RTD_S_Livedata.SlopeStage;
                            slopeState_R = LiveData.RTD_S_Livedata.SlopeState;
                            slopeCount_R = LiveData.RTD_S_Livedata.SlopeCount;
                            slopePara_R_Changed = false;
                        }
                        else if (MChannelDic[sItemFunctionType] as RTD_MChannel != null)
                        {
                            MChannelDic[sItemFunctionType].SetProcessValues(LiveData.RTD_M_Livedata.MeasureRawValue, LiveData.RTD_M_Livedata.MeasureValue);
                        }

                        // The three diagnosis flags go to the current source channel once per
                        // frame, after both sides are handled.
                        CurrentSChannel.SetTMSSomeDiagnosis(liveData.excitingCurrentHigh, liveData.excitingCurrentLow, liveData.currentShortOut);
                        #endregion

                    }
                    else
                    {
                        liveDataFail++;
                    }
                    #region Liveda Get Falied proc
                    // Thirty consecutive failures take the module OffLine, which suspends this
                    // loop and wakes the initializer unless Flag is set. At the default 100 ms
                    // interval that is at least 3 seconds plus the read times. The measure entries
                    // for the last mapped TC and RTD types get NaN, the slope manager is reset to
                    // DC with zeros, and any exception there is swallowed.
                    if (liveDataFail >= 30)
                    {
                        liveDataFail = 0;
                        ModuleStatus = ModuleStatus.OffLine;
                        try
                        {
                            MChannelDic[mItemFunctionType].SetProcessValues(double.NaN, double.NaN);
                            MChannelDic[sItemFunctionType].SetProcessValues(double.NaN, double.NaN);

                            OutputManagerWithSlope sOutputManagerWithSlope = (OutputManagerWithSlope)this.CurrentSChannel.OutputManagerEntity;
                            if (sOutputManagerWithSlope != null)
                            {
                                sOutputManagerWithSlope.OnModuleSlopeStatusChanged(SourceType.DC, 0, 0, 0u);
                            }
                        }
                        catch (Exception) { }
                    }
                    #endregion
                    // Uses the field directly; -1 blocks until signalled, so a suspended loop
                    // continues only through the event.
                    suspendRunningEvent.WaitOne(pollingInterval, false);
                }
            }
            catch (Exception innerEx)
            {
                // Any unhandled exception ends the loop and the thread, and only the message and
                // stack trace are logged. Start creates no new thread while tRunning is still set.
                LogHelper.WriteInfo(typeof(int), "TemperatrueOnRuning:\r\n" + innerEx.Message + innerEx.StackTrace);
            }

        }

        /// <summary>
        /// Backing field of LiveData. The out parameter of GetLiveData and the local in OnRunning
        /// share its name but are separate variables.
        /// </summary>
        private LiveData liveData;

        private bool GetLiveData(int runFlag, out LiveData liveData)
        {
            // In burst mode the last frame pushed by the module is read from the dispatcher,
            // passing true when RunMode is 0, and a bad status falls through to an empty LiveData
            // and false. Otherwise a command polls the module, passing true when runFlag is 0.
            if (IsBurst)
            {
                iCppiV2Telegram t = ((AsyncICppiV2Dispatcher)Commands.Dispatcher).ReadLastBurstData(RunMode == 0);
                if (iCppiV2Telegram.IsStatusOk(t))
                    return LiveData.Parse(t.Block, out liveData);
            }
            else
                return Commands.GetLiveData(runFlag == 0, true, out liveData);
            liveData = new LiveData();
            return false;
        }

        #endregion


    }


}
