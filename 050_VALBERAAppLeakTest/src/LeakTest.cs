/*
 * Runs a timed pressure-decay leak test as one shared object: it picks an online external pressure
 * module, samples it during a prepare stage, then counts down a wait stage and a test stage on a
 * one-second Windows Forms timer. On each test-stage tick it records start, end, minimum and
 * maximum pressure and temperature, the pressure change, and the change per second or per minute.
 * It can also wake a background thread that writes one data record per tick. State changes are
 * marshalled onto MainForm and announced through events. Module status changes can adopt a newly
 * online module or end the test when the configured one goes offline. Callers hook handlers with
 * the two Initialize methods, load the wait and test second counts into the public fields, then
 * call Start; Stop runs by itself once both counts reach zero.
 */
namespace VALBERA.App.LeakTest
{
    using System;
    using System.Windows.Forms;
    using System.Threading;

    using VALBERA.Core;

    using VALBERA.Resources;
    using VALBERA.Module.Pressure;
    using VALBERA.Module.BaseChannels;
    using VALBERA.UI.Components.PopupForms;

    using SelreFen.Application.Core;
    using SelreFen.IO.Log;
    using SelreFen.OS;

    /// <summary>
    /// Pa_s has the same value as PerSecond, so a profile value of 0 selects the per-second leak
    /// rate, and any other value cast into this type takes the per-minute branch of the rate
    /// calculation.
    /// </summary>
    public enum LeakRateUnitType
    {
        PerSecond,
        PerMinit,
        Pa_s = PerSecond
    }

    //泄露测试状态机
    public enum LeakTestState
    {
        // 准备
        Ready,
        // 测试中自动阶段-准备阶段 -初始化状态，
        Run_Prepare,
        // 测试中自动阶段-等待阶段-正压是等待压力达到设定压力，负压是等待真空度达到设定值
        Run_Waiting,
        // 测试中自动阶段-测试阶段
        Run_Testing,
        // 完成
        Complete,
        // no pressure module: the test must be set up again
        Reinitial
    }

    /// <summary>
    /// Receives the whole config together with the state at that moment; it is raised when the
    /// config object is replaced and when the pressure module is adopted or cleared.
    /// </summary>
    public delegate void OnLeakTestConfigChangedEventHandler(LeakTestConfig config, LeakTestState status);
    /// <summary>
    /// Receives the ticks counted since Start and the remaining, not total, wait and test seconds,
    /// as raised at the end of every runningTimer tick.
    /// </summary>
    public delegate void OnLeakTestRemainTimeChangedEventHandler(int count, int waitTimeTotalSeconds, int testTimeTotalSeconds);
    /// <summary>
    /// Receives the seconds elapsed since the prepare timer last restarted, for use as an x value;
    /// the pressure itself is read from PreparePressure.
    /// </summary>
    public delegate void OnLeakTestRunningPrepareValueChangedHandler(double xIndex);
    public delegate void OnLeakTestStateChangedEventHandler(LeakTestState state);

    /// <summary>
    /// Keeps both timers, the countdown fields and the latest measured values in one instance;
    /// timer handlers run on the UI thread, while SaveData runs on its own thread and reads
    /// CurrentPressure and EndT.
    /// </summary>
    public class LeakTest
    {
        #region Singleton LeakTest：为LeakTest访问提供单体实例
        /// <summary>
        /// define the lock
        /// </summary>
        private static object syncObject = new object();

        /// <summary>
        /// volatile so the unlocked first check in the getter sees a fully assigned instance.
        /// </summary>
        private static volatile LeakTest entity = null;
        
        /// <summary>
        /// the entity for LeakTest and has been locked
        /// </summary>
        public static LeakTest Entity
        {
            get
            {
                // Checked once without the lock and again inside it, so concurrent first reads
                // create only one instance.
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                        {
                            entity = new LeakTest();
                        }
                    }
                }
                return entity;
            }
            set
            {
                entity = value;
            }
        }
        #endregion

        #region ResultInfo:结果信息
        private ResultInfo _resultInfos = new ResultInfo();
        public ResultInfo ResultInfos
        {
            get
            {
                return _resultInfos;
            }
            set
            {
                _resultInfos = value;
            }
        }
        #endregion

        #region TestState：测试状态
        /// <summary>
        /// 在测试状态改变时激活的事件
        /// </summary>
        public event OnLeakTestStateChangedEventHandler OnLeakTestStateChanged = null;

        private LeakTestState _testState = LeakTestState.Ready;
        /// <summary>
        /// 测试状态
        /// </summary>
        public LeakTestState TestState
        {
            get
            {
                return _testState;
            }
            set
            {
                // Assigning the current value again does nothing: no timer change and no event.
                if (_testState != value)
                {
                    _testState = value;

                    // Timer changes and the event go through UIHelper.UIThreadSafe on MainForm;
                    // the lambda reads _testState when it runs, not the value captured here.
                    UIHelper.UIThreadSafe(this.MainForm, () =>
                    {
                        #region 测试状态改变
                        // Returning to Ready stops both timers, so neither sampling nor the
                        // countdown continues.
                        if (_testState == LeakTestState.Ready)
                        {
                            // 关闭准备定时器
                            if (runningPrepareTimer != null)
                            {
                                runningPrepareTimer.Enabled = false;
                            }
                            // 运行时关闭定时器
                            if (runningTimer != null)
                            {
                                runningTimer.Enabled = false;
                            }
                        }
                        else if (_testState == LeakTestState.Run_Prepare)
                        {
                            // Entering Run_Prepare stops runningTimer and restarts the prepare
                            // timer with xIndex back at 0; other states leave the timers as they
                            // are.
                            SetPrepareRunningTimerEnable(true);
                        }
                        if (OnLeakTestStateChanged != null)
                            OnLeakTestStateChanged(_testState);
                        #endregion
                    });
                    
                }
            }
        }
        #endregion

        #region TestConfig
        /// <summary>
        /// 在测试配置改变时激活的事件
        /// </summary>
        public event OnLeakTestConfigChangedEventHandler OnLeakTestConfigChanged = null;

        private LeakTestConfig _testConfig = null;
        /// <summary>
        /// 测试配置
        /// </summary>
        public LeakTestConfig TestConfig
        {
            get
            {
                return _testConfig;
            }
            set
            {
                // Compared by reference, so assigning the same config object again skips both the
                // unit push and the event.
                if (_testConfig != value)
                {
                    _testConfig = value;

                    // Pushes the config's unit and pressure type onto the module so its readings
                    // match the config.
                    if(TestConfig.PressureModule!=null)
                    { 
                        TestConfig.PressureModule.SetUnit(TestConfig.PUnit);
                        TestConfig.PressureModule.PType = TestConfig.PType;
                    }
                    if (OnLeakTestConfigChanged != null)
                    {
                        // The prepare timer is restarted only when a handler is attached; in the
                        // constructor none exists yet, so the timers stay off.
                        SetPrepareRunningTimerEnable(true);
                        OnLeakTestConfigChanged(_testConfig,TestState);
                    }
                }
            }
        }
        #endregion

        #region TestProcess
        public event OnLeakTestRemainTimeChangedEventHandler OnLeakTestRemainTimeChanged = null;
        /// <summary>
        /// Interval is set to 1000 ms in SetPrepareRunningTimerEnable; each tick spends one wait or
        /// test second.
        /// </summary>
        System.Windows.Forms.Timer runningTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Limit on files in the LeakTestHeader folder; with data storage on, Start refuses once
        /// that many exist.
        /// </summary>
        private int _testMax = 500;
        private float _currentPressure = 0;
        private float _startPressure = 0;
        private float _endPressure = 0;
        private float _minPressure = 0;
        private float _maxPressure = 0;
        private float _leakage = 0;
        private float _leakRate = 0;
        private DateTime _startTime;
        private DateTime _endTime;
        private DateTime _minPressureTime;
        private DateTime _maxPressureTime;

        private double _startT = 0;
        private double _endT = 0;
        private double _maxT = 0;
        private double _minT = 0;

        /// <summary>
        /// Remaining wait seconds. Nothing in this class sets it except the decrement in
        /// runningTimer_Tick, so the caller must load it before Start.
        /// </summary>
        public int _waitTimeTotal = 0;
        /// <summary>
        /// Remaining test seconds. It must start equal to TestConfig.TestTime.TotalSecond, because
        /// the first test tick is recognised by that equality, and only that tick sets the start
        /// values and Run_Testing.
        /// </summary>
        public int _testTimeTotal = 0;
        /// <summary>
        /// Ticks since Start across both stages; reset by Start and reported through
        /// OnLeakTestRemainTimeChanged.
        /// </summary>
        public int _currentCount = 0;
        /// <summary>
        /// Writer thread created on the first test tick when storage is on; Start and Stop abort
        /// it.
        /// </summary>
        private Thread SaveDataThread = null;
        /// <summary>
        /// Auto-reset, so each Set releases SaveData for one write; Sets made before the thread
        /// wakes collapse into one record.
        /// </summary>
        private AutoResetEvent SaveEvent = new AutoResetEvent(false);

        /// <summary>
        /// Private; the single instance comes from Entity.
        /// </summary>
        private LeakTest()
        {
            this.TestMax = 500;
            PressureChannel pc = null;
            // ExtPA is preferred when both modules are online. With neither online the config
            // holds no module, Gauge type and kPa, and Start refuses to run.
            if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.IsOnline)
            {
                pc = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA;
            }
            else if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.IsOnline)
            {
                pc = VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB;
            }
            // Wait time, test time and rate unit come from LeakTestProfile; the rate unit integer
            // is cast straight to LeakRateUnitType.
            this.TestConfig = new LeakTestConfig(
                pc == null ? null : pc,
                pc == null ? PressureType.Gauge : pc.PType,
                pc == null ? PressureUnit.kPa : pc.PUnit,
                LeakTestProfile.WaitTimeSeconds,
                LeakTestProfile.TestTimeSeconds,
                (LeakRateUnitType)(LeakTestProfile.LeakRateUnit));


        }

        /// <summary>
        /// Set Prepare/Running Timer Enabled
        /// </summary>
        /// <param name="enable"></param>
        private void SetPrepareRunningTimerEnable(bool enable)
        {
            // runningTimer always takes the opposite of enable: true means prepare stage only,
            // while false starts the countdown timer at once with the prepare timer off.
            this.runningTimer.Enabled = !enable;
            this.runningTimer.Interval = 1000; xIndex = 0;

            // Disabling before enabling restarts the interval, so the next prepare tick comes a
            // full second later; runningPrepareTime marks time zero for xIndex.
            this.runningPrepareTimer.Enabled = false;
            this.runningPrepareTimer.Interval = 1000;
            this.runningPrepareTimer.Enabled = enable;
            runningPrepareTime = DateTime.Now;
        }
        /// <summary>
        /// Initialize LeakTest Register Events
        /// </summary>
        /// <param name="initial"></param>
        public void InitializeRegisterEvent(bool initial)
        {
            // With false both subscriptions are removed; with true they are removed and added
            // again, so repeated calls never attach the handler twice. ExtPB shares the ExtPA
            // handler.
            if (!initial)
            {
                ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= new VALBERA.Module.Base.OnModuleStatusChangedEventHandler(ExtPA_OnModuleStatusChanged);
                ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= new VALBERA.Module.Base.OnModuleStatusChangedEventHandler(ExtPA_OnModuleStatusChanged);
            }
            else
            {
                ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= new VALBERA.Module.Base.OnModuleStatusChangedEventHandler(ExtPA_OnModuleStatusChanged);
                ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= new VALBERA.Module.Base.OnModuleStatusChangedEventHandler(ExtPA_OnModuleStatusChanged);

                ExternalModules.Entity.ExtPA.OnModuleStatusChanged += new VALBERA.Module.Base.OnModuleStatusChangedEventHandler(ExtPA_OnModuleStatusChanged);
                ExternalModules.Entity.ExtPB.OnModuleStatusChanged += new VALBERA.Module.Base.OnModuleStatusChangedEventHandler(ExtPA_OnModuleStatusChanged);
            }
        }

        /// <summary>
        /// Initialize LeakTest Register Timer
        /// </summary>
        /// <param name="initial"></param>
        public void InitializeTimerRegisterEvent(bool initial)
        {
            // Same remove-then-add pattern; until this runs with true, the timers tick with no
            // handler and the test never advances.
            this.runningTimer.Tick -= new EventHandler(runningTimer_Tick);
            this.runningPrepareTimer.Tick -= new EventHandler(runningPrepareTimer_Tick);
            if (initial)
            {
                this.runningTimer.Tick += new EventHandler(runningTimer_Tick);
                this.runningPrepareTimer.Tick += new EventHandler(runningPrepareTimer_Tick);
            }
        }

        /// <summary>
        /// Pressure Module Change Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="status"></param>
        private void ExtPA_OnModuleStatusChanged(VALBERA.Module.Base.IModule sender, VALBERA.Module.Base.ModuleStatus status)
        {
            // Without a module, the first module that reports Online becomes the test module,
            // whichever of the two raised the event.
            if (this.TestConfig.PressureModule == null)
            {
                if (status == VALBERA.Module.Base.ModuleStatus.Online)
                {
                    // Set on the existing config object, so the TestConfig setter does not run and
                    // the unit and pressure type are not pushed to this module here.
                    this.TestConfig.PressureModule = sender as PressureModule;
                    if (OnLeakTestConfigChanged != null)
                    {
                        OnLeakTestConfigChanged(_testConfig, TestState);
                    }
                    // A Complete state is left as is; any other state restarts the prepare stage
                    // for the adopted module.
                    if (TestState != LeakTestState.Complete)
                    {
                        SetPrepareRunningTimerEnable(true);
                        TestState = LeakTestState.Run_Prepare;
                    }
                }
            }
            else
            {
                // Stays at -1 when the configured module is of neither type. The status checked
                // belongs to the configured module, not the sender, so a change on the other
                // module also triggers this check.
                VALBERA.Module.Base.ModuleStatus moduleStatus = (VALBERA.Module.Base.ModuleStatus)(-1);
                if (this.TestConfig.PressureModule is DifferentialPressureModule)
                {
                    moduleStatus = (this.TestConfig.PressureModule as DifferentialPressureModule).ModuleStatus;
                }
                else if (this.TestConfig.PressureModule is PressureModule)
                {
                    moduleStatus = (this.TestConfig.PressureModule as PressureModule).ModuleStatus;
                }
                if (moduleStatus == VALBERA.Module.Base.ModuleStatus.Offline)
                {
                    // The test is only torn down after the user confirms the popup with OK.
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("LeakTest_ModuleOffline"), StringsManager.GetString("LeakTest"), MessageBoxButtons.OK, MessageBoxIcon.Information) == DialogResult.OK)
                    {
                        // Stop runs while the module is still set. A test in its prepare or wait
                        // stage therefore returns to Run_Prepare and loses its temp data file,
                        // while one in Run_Testing or Complete ends as Complete. Only after that
                        // is the module cleared.
                        Stop();
                        this.TestConfig.PressureModule = null;
                        if (TestState == LeakTestState.Run_Prepare)
                        {
                            // The prepare timer keeps restarting here, but its tick skips sampling
                            // while PressureModule is null.
                            SetPrepareRunningTimerEnable(true);
                        }
                        if (OnLeakTestConfigChanged != null)
                        {
                            OnLeakTestConfigChanged(_testConfig, TestState);
                        }
                    }
                }
            }
        }
        #endregion

        #region LeakTestEvent
        public event OnLeakTestRunningPrepareValueChangedHandler OnLeakTestPrepareValueChanged = null;
        /// <summary>
        /// Whether StartT has been captured for this test; cleared on every wait tick and set on
        /// the first test tick.
        /// </summary>
        bool intialTemp = false;
        private MainForm mf;
        public MainForm MainForm
        {
            get { return mf; }
            set { mf = value; }
        }
        /// <summary>
        /// Seconds since the prepare timer last restarted; the value passed to
        /// OnLeakTestPrepareValueChanged.
        /// </summary>
        private double xIndex = 0;
        public int TestMax
        {
            get
            {
                return _testMax;
            }
            set
            {
                _testMax = value;
            }
        }
        public float CurrentPressure
        {
            get
            {
                return _currentPressure;
            }
            set
            {
                _currentPressure = value;
            }
        }
        public float StartPressure
        {
            get
            {
                return _startPressure;
            }
            set
            {
                _startPressure = value;
            }
        }
        public float EndPressure
        {
            get
            {
                return _endPressure;
            }
            set
            {
                _endPressure = value;
            }
        }
        public float MinPressure
        {
            get
            {
                return _minPressure;
            }
            set
            {
                _minPressure = value;
            }
        }
        public float MaxPressure
        {
            get
            {
                return _maxPressure;
            }
            set
            {
                _maxPressure = value;
            }
        }
        public float Leakage
        {
            get
            {
                return _leakage;
            }
            set
            {
                _leakage = value;
            }
        }
        public float LeakRate
        {
            get
            {
                return _leakRate;
            }
            set
            {
                _leakRate = value;
            }
        }
        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                _startTime = value;
            }
        }
        public DateTime EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {
                _endTime = value;
            }
        }
        public DateTime MinPressureTime
        {
            get
            {
                return _minPressureTime;
            }
            set
            {
                _minPressureTime = value;
            }
        }
        public DateTime MaxPressureTime
        {
            get
            {
                return _maxPressureTime;
            }
            set
            {
                _maxPressureTime = value;
            }
        }

        public double StartT
        {
            get
            {
                return _startT;
            }
            set
            {
                _startT = value;
            }
        }

        public double EndT
        {
            get
            {
                return _endT;
            }
            set
            {
                _endT = value;
            }
        }

        public double MaxT
        {
            get
            {
                return _maxT;
            }
            set
            {
                _maxT = value;
            }
        }

        public double MinT
        {
            get
            {
                return _minT;
            }
            set
            {
                _minT = value;
            }
        }
        #endregion
        public double PreparePressure
        {
            get { return _preparePressure; }
            set
            {
                _preparePressure = value;
                // The event carries xIndex, not the pressure; handlers read PreparePressure for
                // the value.
                if (OnLeakTestPrepareValueChanged != null) OnLeakTestPrepareValueChanged(xIndex); 
            }
        }



        private DateTime runningPrepareTime;
        private double _preparePressure;
        System.Windows.Forms.Timer runningPrepareTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Returns false with a localized errMsg when no module is set or a storage limit is hit.
        /// Otherwise it resets the counters and moves through Run_Prepare straight into Run_Waiting
        /// with runningTimer running.
        /// </summary>
        public bool Start(out string errMsg)
        {
            errMsg = string.Empty;
            if (this.TestConfig.PressureModule == null)
            {
                errMsg = StringsManager.GetString("LeakTest_NoModuleError");
                return false;
            }
            else
            {
                if (LeakTestApp.IsDataStorageEnable)
                {
                    System.IO.DirectoryInfo flist = new System.IO.DirectoryInfo(FilePath.LeakTestHeader);

                    // Every file in the header folder counts toward TestMax.
                    int length = flist.GetFiles().Length;

                    ulong freeBytesAvailable = 0;
                    ulong totalBytes = 0;
                    ulong totalFreeBytes = 0;

                    // The return value is ignored; if the call leaves totalFreeBytes at 0, the
                    // check below refuses the start.
                    Native.GetDiskFreeSpaceExCE(FilePath.SDCard, ref freeBytesAvailable, ref totalBytes, ref totalFreeBytes);

                    // Integer division floors to whole megabytes, so 100.9 MB free counts as 100
                    // and is refused; with TestMax at 500, the start is refused once 500 files
                    // exist.
                    if ((totalFreeBytes / 1024 / 1024) <= 100 || this.TestMax <= length)
                    {
                        errMsg =StringsManager.GetString("Msg_ReachedLimit");
                        return false;
                    }


                    LeakTestLogger.Entity.SaveDataHeader(1001);
                }
                _currentCount = 0;
                // Seeds the prepare value with the present reading; the event it raises still
                // carries the previous run's xIndex, which is cleared just after.
                PreparePressure = TestConfig.PressureModule.PV.Value;
                // false turns runningTimer on and the prepare timer off. If the state actually
                // changes, the Run_Prepare assignment below switches them back, and
                // Entity_OnTargetArrivalChanged then turns runningTimer on again.
                SetPrepareRunningTimerEnable(false);
                // A writer thread left from an earlier run is aborted before the new run can
                // create another.
                if (SaveDataThread != null)
                    SaveDataThread.Abort();
                xIndex = 0;
                // A start from Ready enters the prepare stage first (the screen shows the chart),
                // then the target counts as reached: Run_Waiting, with runningTimer enabled.
                TestState = LeakTestState.Run_Prepare;
                Entity_OnTargetArrivalChanged();
                return true;
            }
        }

        void runningPrepareTimer_Tick(object sender, EventArgs e)
        {
            // Samples only while a module is set. The pressure is assigned before xIndex is
            // updated, so the event from PreparePressure carries the elapsed time of the previous
            // tick.
            if (this.TestConfig.PressureModule != null)
            {
                PreparePressure = (float)this.TestConfig.PressureModule.PV.Value;
                xIndex = (DateTime.Now - runningPrepareTime).TotalSeconds;
            }
        }


        /// <summary>
        /// Called from runningTimer_Tick when both counts reach zero and from the offline handler.
        /// </summary>
        public void Stop()
        {
            // When called from a tick this runs on the UI thread, so the window is blocked for
            // these 200 ms.
            Thread.Sleep(200);
            this.runningTimer.Enabled = false;
            this.runningPrepareTimer.Enabled = false;
            if (LeakTestApp.IsDataStorageEnable)
            {
                if (SaveDataThread != null)
                    SaveDataThread.Abort();
                LeakTestLogger.Entity.CloseStreamWriter();
            }
            // Stopped before the test stage began: the partial temp data file is deleted, and the
            // state returns to Run_Prepare, or to Ready when no module is set. A test stopped
            // during or after its test stage is kept as Complete.
            if (this.TestState != LeakTestState.Run_Testing && this.TestState != LeakTestState.Complete)
            {
                LogHelper.WriteInfo(typeof(int), "deletedata");
                var path = string.Format("{0}\\{1}.temp", FilePath.LeakTestData, LeakTestLogger.Entity.Name);
                TestState = this.TestConfig.PressureModule == null ? LeakTestState.Ready : LeakTestState.Run_Prepare;

                if (System.IO.File.Exists(path))
                    System.IO.File.Delete(path);
            }
            else
                TestState = LeakTestState.Complete;
        }

        /// <summary>
        /// Each tick spends a wait second first, then a test second; once both are zero it only
        /// counts, reports and stops.
        /// </summary>
        void runningTimer_Tick(object sender, EventArgs e)
        {
            if (_waitTimeTotal > 0)
            {

                this.CurrentPressure = (float)Math.Round(this.TestConfig.PressureModule.PV.Value, this.TestConfig.PressureModule.Decimals);
                this._waitTimeTotal--;
                // Cleared so the first test tick captures StartT again.
                intialTemp = false;
            }
            else if (_testTimeTotal > 0)
            {
                float temperature = 0;
                // True only on the first test tick, before any test second is spent; start values,
                // StartTime and Run_Testing are set only here.
                if (_testTimeTotal == this.TestConfig.TestTime.TotalSecond)
                {
                    if (LeakTestApp.IsDataStorageEnable)
                    {
                        // Created here rather than in Start, so nothing is written during the wait
                        // stage.
                        SaveDataThread = new Thread(SaveData);
                        SaveDataThread.IsBackground = true;
                        SaveDataThread.Start();
                    }


                    this.CurrentPressure = (float)Math.Round(this.TestConfig.PressureModule.PV.Value, this.TestConfig.PressureModule.Decimals);
                    // All four pressure figures start at the same reading so the min and max
                    // comparisons below have a base.
                    this.MaxPressure = this.MinPressure = this.EndPressure = this.StartPressure = this.CurrentPressure;

                    // A PressureModule reports its own temperature; any other module uses the BMP
                    // temperature converted to Celsius.
                    if (this.TestConfig.PressureModule as PressureModule != null)
                    {
                        // If this read fails, intialTemp stays false and the block below sets
                        // StartT from whatever EndT holds at that moment.
                        if ((this.TestConfig.PressureModule as PressureModule).GetModuleTemperature(out temperature))
                        {
                            this.MinT = this.MaxT = this.EndT = this.StartT = temperature;
                            intialTemp = true;
                        }
                    }
                    else
                    {
                        temperature = (float)Unit.Convert(BMP.Entity.TemperatureVar.Value, BMP.Entity.TemperatureVar.Unit,
                                                   TemperatureUnit.C);
                        this.MinT = this.MaxT = this.EndT = this.StartT = temperature;
                        intialTemp = true;
                    }

                    this.LeakRate = this.Leakage = 0;
                    this.MaxPressureTime = this.MinPressureTime = this.EndTime = this.StartTime = DateTime.Now;
                    TestState = LeakTestState.Run_Testing;
                }

                if (!intialTemp)
                {
                    this.StartT = this.EndT;
                    intialTemp = true;
                }

                _testTimeTotal--;
                if (this.TestConfig.PressureModule as PressureModule != null)
                {
                    if ((this.TestConfig.PressureModule as PressureModule).GetModuleTemperature(out temperature))
                        this.EndT = temperature;
                }
                else
                {
                    this.EndT = (float)Unit.Convert(BMP.Entity.TemperatureVar.Value, BMP.Entity.TemperatureVar.Unit,
                                                   TemperatureUnit.C);
                }
                this.CurrentPressure = (float)Math.Round(this.TestConfig.PressureModule.PV.Value, this.TestConfig.PressureModule.Decimals);
                this.EndPressure = this.CurrentPressure;

                // With a 10 s wait, _currentCount is 10 on the first test tick, so EndTime equals
                // StartTime and then advances one second per tick. This relies on the loaded wait
                // count equalling TestConfig.WaitTime.TotalSecond.
                this.EndTime = this.StartTime.AddSeconds(this._currentCount - this.TestConfig.WaitTime.TotalSecond);

                // Minimum and maximum also record the temperature and time offset at which the
                // extreme occurred.
                if (this.MinPressure > this.CurrentPressure)
                {
                    this.MinPressure = this.CurrentPressure;
                    this.MinT = this.EndT;
                    this.MinPressureTime = this.StartTime.AddSeconds(this._currentCount - this.TestConfig.WaitTime.TotalSecond);
                }

                if (this.MaxPressure < this.CurrentPressure)
                {
                    this.MaxPressure = this.CurrentPressure;
                    this.MaxT = this.EndT;
                    this.MaxPressureTime = this.StartTime.AddSeconds(this._currentCount - this.TestConfig.WaitTime.TotalSecond);
                }
                // Rounded to the module's decimals; a falling pressure gives a negative leakage.
                this.Leakage = (float)Math.Round(this.CurrentPressure - this.StartPressure, 
                   this.TestConfig.PressureModule!=null?this.TestConfig.PressureModule.Decimals:3);

                // The divisor is the number of test seconds already spent, which is at least 1
                // because _testTimeTotal was decremented above. Example: a leakage of -0.6 after
                // 30 s gives -0.02 per second, or -0.6 / 0.5 = -1.2 per minute.
                this.LeakRate = this.Leakage / (TestConfig.LeakRateUnit == LeakRateUnitType.Pa_s ?
                    TestConfig.TestTime.TotalSecond - this._testTimeTotal :
                    (TestConfig.TestTime.TotalSecond - this._testTimeTotal) / 60f);
                this.LeakRate = (float)Math.Round(this.LeakRate, 2);



                // Wakes SaveData to write one record of the current pressure and EndT.
                if (LeakTestApp.IsDataStorageEnable)
                    SaveEvent.Set();
            }

            // Counted on every tick, including a tick on which both counts were already zero.
            _currentCount++;
            if (OnLeakTestRemainTimeChanged != null)
                OnLeakTestRemainTimeChanged(_currentCount, _waitTimeTotal, _testTimeTotal);
            // Once both counts reach zero, Stop moves a test from Run_Testing to Complete and ends
            // the writer thread.
            if (_waitTimeTotal == 0 && _testTimeTotal == 0)
                this.Stop();
        }

        /// <summary>
        /// Loops for the life of the thread, one write per SaveEvent signal; it ends only when
        /// Start or Stop aborts the thread.
        /// </summary>
        void SaveData()
        {
            while (true)
            {
                SaveEvent.WaitOne();
                //存储数据
                try
                {
                    LeakTestLogger.Entity.OnDoRuning( CurrentPressure, DateTimeEx.Now.ToLongDateTimeString(),EndT);
                }
                catch (Exception e)
                {
                    // A failed write is logged and the loop goes back to waiting.
                    LogHelper.WriteInfo(typeof(double), "!!"+e.Message);
                }
            }
        }

        /// <summary>
        /// Called only from Start here. It leaves Run_Prepare for Run_Waiting at once, so the wait
        /// countdown begins without waiting for any pressure target.
        /// </summary>
        private void Entity_OnTargetArrivalChanged()
        {
            UIHelper.UIThreadSafe(this.MainForm, () =>
            {
                // 开始后来一次变化会启动定时器
                if (this.TestState == LeakTestState.Run_Prepare)
                {
                    // This reading is shown as CurrentPressure until the first wait tick replaces
                    // it.
                    this.CurrentPressure = (float)Math.Round(this.TestConfig.PressureModule.PV.Value, this.TestConfig.PressureModule.Decimals);
                    TestState = LeakTestState.Run_Waiting;
                    VALBERA.Core.Sound.Prompt();   
                    this.runningPrepareTimer.Enabled = false;
                    this.runningTimer.Enabled = true;
                }
            });
        }
    }
}
