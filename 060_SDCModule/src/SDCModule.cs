/*
 * Wraps the native library SDCDll.dll as one process-wide module that starts, drives and closes a
 * session with a field device. StartSDCModule registers managed callbacks with the native side and
 * keeps a GCHandle for each one. It then starts the library and stores the returned SDCDLL, whose
 * CurrentDevice handle the device calls check before they reach SDCDeviceInterface. CloseSDCModule
 * closes the library, deregisters the callbacks and frees the handles. Start and close run on
 * worker threads and share SDCModuleOperatingEvent, which each sets when it finishes so that the
 * next start can wait on it. Results reach the caller through SDCModuleOperatingInfo as OR-ed
 * error bits together with the current SDCModuleState.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SDCModule.SDCDataExchange;
using SDCModule.SDCSupportModule;
using SelreFen.IO.Log;
using SelreFen.OS;
using System.Runtime.InteropServices;
using SDCModule.SDCDrawClass;

namespace SDCModule
{
    /// <summary>
    /// SDC module state
    /// </summary>
    public enum SDCModuleOperatingState
    {
        /// <summary>
        /// Closed is the state after construction and after CloseSDCModule. StartingUp lasts while
        /// StartSDCModule runs. Online means the start fully succeeded. Started means the start
        /// ended with a nonzero error code. Closing lasts while CloseSDCModule runs.
        /// </summary>
        Closed,
        StartingUp,
        Started,
        Online,
        Closing,
        /// <summary>
        /// The names the connecting screen uses: INIT while starting up, RUNNING once on line,
        /// STOPPED when a start ended without going on line.
        /// </summary>
        INIT = StartingUp,
        RUNNING = Online,
        STOPPED = Started
    }

    /// <summary>
    /// SDC m,odule main thread
    /// </summary>
    public class SDCModule : IDisposable
    {
        #region emun
        /// <summary>
        /// SDC module operating thread result
        /// </summary>
        protected enum OperatingSDCModuleThreadResult
        {
            /// <summary>
            /// Only StartSDCModuleAcquireThread sets these values, one for each outcome of waiting
            /// on SDCModuleOperatingEvent.
            /// </summary>
            GetOperatingThreadSuccess,
            WaitTimeOut,
            InValidEventHandle
        }
        #endregion

        #region constants
        /// <summary>
        /// Wait result: event signaled
        /// </summary>
        private const uint WaitObject0 = 0;
        /// <summary>
        /// Wait result: timeout
        /// </summary>
        private const uint WaitTimeout = 258;
        /// <summary>
        /// Wait result: failed
        /// </summary>
        private const uint WaitFailed = 0xFFFFFFFF;
        /// <summary>
        /// These are single-bit flags, so StartSDCModule can OR several failures into one code and
        /// the receiver can test each bit. For example, a failed thread registration together with
        /// a failed log registration gives 4 | 2 = 6. The value StartSDCDLL returns is ORed into
        /// the same code.
        /// </summary>
        private const uint SDCError_RegisterLogSupportFailed = 2;
        private const uint SDCError_RegisterThreadSupportFailed = 4;
        private const uint SDCError_RegisterCommnucationSupportFailed = 8;
        private const uint SDCError_RegisterMethodSupportFailed = 16;
        private const uint SDCError_RegisterFileSupportFailed = 32;
        private const uint SDCError_SDCModuleOperatingTimeout = 8192;
        private const uint SDCError_SDCModuleOperatingFunctionFailed = 16384;
        private const uint SDCError_RegisterModuleSupportFailed = 32768;
        private const uint SDCError_StartSDCDLLFunctionFailed = 1073741824;
        #endregion

        #region static fields
        /// <summary>
        /// Object use to lock when created instance
        /// </summary>
        private static Object syncObject = new Object();
        /// <summary>
        /// SDCModule instance
        /// </summary>
        private volatile static SDCModule sdcInstance = null;
        #endregion

        #region fields
        /// <summary>
        /// Language in ISO 639-2 format
        /// </summary>
        protected string language;
        /// <summary>
        /// ddl library path
        /// </summary>
        protected string libraryPath;
        /// <summary>
        /// Module registered flag
        /// </summary>
        protected bool moduleRegistered = false;
        /// <summary>
        /// Event indicate whether Acquire thread operating wait finished
        /// </summary>
        protected System.IntPtr SDCModuleOperatingEvent;
        /// <summary>
        /// Disable auto communicate flag
        /// </summary>
        protected bool isDisableAutoRefresh;
        /// <summary>
        /// Use to restore isDisableAutoRefresh
        /// </summary>
        protected Stack<bool> commStack;
        /// <summary>
        /// Whether is disposed
        /// </summary>
        protected bool isDisposed;
        /// <summary>
        /// List of gc handle
        /// </summary>
        protected List<GCHandle> delegateGCHandleList;
        /// <summary>
        /// List of gc handle
        /// </summary>
        protected List<GCHandle> delegateOnceGCHandleList;
        #endregion

        #region events
        /// <summary>
        /// Notify UI update Asynchronous event handler
        /// </summary>
        public NotifyUIUpdateAsyncEventHandler NotifyUIUpdateAsyncEvent;

        /// <summary>
        /// Update UI commnuncation status Asynchronous event handler
        /// </summary>
        protected UpdateUICommStatusAsyncEventHandler UpdateUICommStatusAsyncEvent;

        /// <summary>
        /// Update UI device status Asynchronous event handler
        /// </summary>
        protected UpdateUIDeviceStatusAsyncEventHandler UpdateUIDeviceStatusAsyncEvent;

        /// <summary>
        /// Notify UI update device status extend tab acy handler
        /// </summary>
        protected NotifyUIDeviceStatusUpdateExtendTabAsyncEventHandler NotifyUIDeviceStatusUpdateExtendTabAsyncEvent;

        /// <summary>
        /// SDC module operating event
        /// </summary>
        public SDCModuleOperatingInfoEventHandler SDCModuleOperatingInfo = null;

        /// <summary>
        /// Ask is auto commucate enabled event
        /// </summary>
        private IsAppCommunicationEnabledSyncEventHandler isAppCommunicationEnabledSyncEvent;
        /// <summary>
        /// Disable auto commuicate request event
        /// </summary>
        private DisableAppCommunicationRequestSyncEventHandler disableAppCommunicationRequestSyncEvent;
        /// <summary>
        /// Enable auto commucate request event
        /// </summary>
        private EnableAppCommunicationRequestSyncEventHandler enableAppCommunicationRequestSyncEvent;
        /// <summary>
        /// 系统待机事件句柄
        /// </summary>
        private SystemSleepEventHandler systemSleepEvent;
        #endregion

        #region properties
        /// <summary>
        /// Ask is auto commucate enabled event
        /// </summary>
        private SDCModule.IsAppCommunicationEnabledSyncEventHandler IsAppCommunicationEnabledSyncEvent
        {
            // This accessor only wraps the field. The constructor fills it with
            // IsAppCommunicationEnabled, and RegisterModuleSupport hands it to the native side.
            get { return this.isAppCommunicationEnabledSyncEvent; }
            set { this.isAppCommunicationEnabledSyncEvent = value; }
        }
        /// <summary>
        /// Disable auto commuicate request event
        /// </summary>
        private SDCModule.DisableAppCommunicationRequestSyncEventHandler DisableAppCommunicationRequestSyncEvent
        {
            // The constructor fills this with DisableAppCommunicationRequest.
            // RegisterModuleSupport requires it to have exactly one target.
            get { return this.disableAppCommunicationRequestSyncEvent; }
            set { this.disableAppCommunicationRequestSyncEvent = value; }
        }
        /// <summary>
        /// Enable auto commucate request event
        /// </summary>
        private SDCModule.EnableAppCommunicationRequestSyncEventHandler EnableAppCommunicationRequestSyncEvent
        {
            // The constructor fills this with EnableAppCommunicationRequest. RegisterModuleSupport
            // requires it to have exactly one target.
            get { return this.enableAppCommunicationRequestSyncEvent; }
            set { this.enableAppCommunicationRequestSyncEvent = value; }
        }
        /// <summary>
        /// 系统待机事件句柄
        /// </summary>
        public SystemSleepEventHandler SystemSleepEvent
        {
            // The constructor does not set this, so the caller must assign a single handler before
            // starting. Otherwise RegisterModuleSupport returns false and the start fails with the
            // module-support bit.
            get { return this.systemSleepEvent; }
            set { this.systemSleepEvent = value; }
        }
        /// <summary>
        /// Gets SDCModule singleton instance
        /// </summary>
        public static SDCModule SDCInstance
        {
            // This uses double-checked locking. The first null test avoids taking the lock once
            // the instance exists. The second test, inside the lock, stops two threads that both
            // saw null from each building an instance. The static field is volatile so that the
            // second reader sees the stored reference.
            get
            {
                if (sdcInstance == null)
                {
                    lock (syncObject)
                    {
                        if (sdcInstance == null)
                        {
                            // The constructor is private, so this line is the only place an
                            // instance is created. After Dispose clears the static field, the next
                            // read builds a new instance.
                            sdcInstance = new SDCModule();
                        }
                    }
                }
                return sdcInstance;
            }
        }
        /// <summary>
        /// Gets or sets current state of SDC Module
        /// </summary>
        public SDCModuleOperatingState SDCModuleState { get; set; }
        /// <summary>
        /// Gets or sets current SDCDLL struct
        /// </summary>
        public SDCDLL CurrentSDCDLL { get; set; }
        /// <summary>
        /// Gets or sets communcation support
        /// </summary>
        public ISDCCommunicationSupport CommunicationSupport { get; set; }
        /// <summary>
        /// Gets or sets method support
        /// </summary>
        public ISDCMethodSupport MethodSupport { get; set; }
        /// <summary>
        /// Gets or sets thread support
        /// </summary>
        public ISDCThreadSupport ThreadSupport { get; set; }
        /// <summary>
        /// Gets or sets log file support
        /// </summary>
        public ISDCLogSupport LogSupport { get; set; }
        /// <summary>
        /// Gets or sets file support
        /// </summary>
        public ISDCFileSupport FileSupport { get; set; }
        /// <summary>
        /// Gets or sets whether is module support
        /// </summary>
        public bool IsModuleSupport { get; protected set; }
        /// <summary>
        /// Gets or sets whether is communication support
        /// </summary>
        public bool IsCommunicationSupport { get; protected set; }
        /// <summary>
        /// Gets or sets whether is thread support
        /// </summary>
        public bool IsThreadSupport { get; protected set; }
        /// <summary>
        /// Gets or sets whether is method support
        /// </summary>
        public bool IsMethodSupport { get; protected set; }
        /// <summary>
        /// Gets or sets whether is log support
        /// </summary>
        public bool IsLogSupport { get; protected set; }
        /// <summary>
        /// Gets or sets whether is log file support
        /// </summary>
        public bool IsFileSupport { get; protected set; }
        /// <summary>
        /// Gets or sets language parameter pass to sdc-dll
        /// </summary>
        public string SDCLanguage
        {
            // The value is passed unchanged to StartSDCDLL as a UTF-16 string. Changing it takes
            // effect only on the next start.
            get
            {
                return language;
            }
            set
            {
                language = value;
            }
        }
        /// <summary>
        /// Gets or sets default search path of ddl
        /// </summary>
        public string SDCDDLibraryPath
        {
            get
            {
                return libraryPath;
            }
            // An empty value restores the default library path. A null value throws a
            // NullReferenceException at the Length test. Any other value is stored as given and
            // used on the next StartSDCDLL call.
            set
            {
                if (value.Length == 0)
                {
                    libraryPath = "\\Storage_Card\\cyvovan\\ddl\\library";
                }
                else
                {
                    libraryPath = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets SDCModule operating event wait timeout time
        /// </summary>
        public uint WaitSDCModuleStartTimeInMS { get; set; }
        /// <summary>
        /// Gets or sets SDCModule operating event wait timeout time
        /// </summary>
        public uint WaitSDCModuleCloseTimeInMS { get; set; }
        /// <summary>
        /// Gets or sets SDCModule ready to close wait time
        /// </summary>
        public uint WaitSDCModuleReadyToCloseTimeInMS { get; set; }
        /// <summary>
        /// Gets is auto communication enable or disable
        /// </summary>
        public bool IsAutoCommunicationEnable
        {
            // This reads the live state every time instead of a cached flag. It is true only while
            // a device handle exists, the device reports on line, and no disable request is in
            // force.
            get
            {
                // The out parameter is always assigned by IsAppCommunicationEnabled, so no initial
                // value is needed.
                bool isComEnabled;
                IsAppCommunicationEnabled(out isComEnabled);
                return isComEnabled;
            }
        }
        /// <summary>
        /// Gets or sets device identity
        /// </summary>
        public DeviceIdentity DeviceIdentity { get; set; }
        /// <summary>
        /// Gets or sets device tag name
        /// </summary>
        public string DeviceTag { get; set; }
        /// <summary>
        /// Gets or sets update period
        /// </summary>
        public int UpdatePeriod { get; set; }
        /// <summary>
        /// Gets or sets extend device status
        /// </summary>
        public List<ResponseCode> ExtendDeviceStatus { get; protected set; }
        /// <summary>
        /// Gets or sets extend device status bit count
        /// </summary>
        public int ExtendDeviceStatusBitCount { get; protected set; }
        /// <summary>
        /// Gets or sets standard device status
        /// </summary>
        public byte StandardDeviceStatus { get; protected set; }
        /// <summary>
        /// Gets or sets standard can status
        /// </summary>
        public byte StandardCommStatus { get; protected set; }
        #endregion

        #region constructors and destructors
        /// <summary>
        /// Initialization of SDCModule
        /// </summary>
        private SDCModule()
        {
            // Two lists are kept. Handles in the first list live until CloseSDCModule. Handles in
            // the second, for the device-dependent callbacks, are freed and rebuilt on every
            // start.
            delegateGCHandleList = new List<GCHandle>();
            delegateOnceGCHandleList = new List<GCHandle>();

            // Create Event
            SDCModuleOperatingEvent = Native.CreateEvent(IntPtr.Zero, false, true, string.Empty);
            // The event is signaled now so that the first StartSDCModuleAcquireThread wait
            // succeeds at once. Later, StartSDCModule and CloseSDCModule signal it again when they
            // finish.
            Native.SetEvent(SDCModuleOperatingEvent);

            // These are the defaults a caller can override through the public properties before
            // calling RunStartSDCModuleThread. The start wait is 10 s, and the two close waits are
            // 2 s each.
            SDCLanguage = "|en zz|";
            SDCDDLibraryPath = @"\Storage_Card\cyvovan\ddl\library";
            WaitSDCModuleStartTimeInMS = 10000;
            WaitSDCModuleReadyToCloseTimeInMS = 2000;
            WaitSDCModuleCloseTimeInMS = 2000;
            SDCModuleState = SDCModuleOperatingState.Closed;
            // An empty SDCDLL is stored so that CurrentSDCDLL is never null. Its CurrentDevice is
            // compared with IntPtr.Zero by every device call before any start has happened.
            CurrentSDCDLL = new SDCDLL();

            IsModuleSupport = IsCommunicationSupport = IsThreadSupport = IsMethodSupport = IsLogSupport = IsFileSupport = false;
            commStack = new Stack<bool>();
            isDisableAutoRefresh = false;
            isDisposed = false;

            // Each handler field is bound to one of this instance's own methods, so each has
            // exactly one target and passes the single-subscriber tests in RegisterModuleSupport.
            // NotifyUIUpdateAsyncEvent and SystemSleepEvent are left for the caller to set.
            NotifyUIDeviceStatusUpdateExtendTabAsyncEvent = this.NotifyUIDeviceStatusUpdateExtendTabAsync;
            UpdateUICommStatusAsyncEvent = this.UpdateUICommStatusAsync;
            UpdateUIDeviceStatusAsyncEvent = this.UpdateUIDeviceStatusAsync;
            DisableAppCommunicationRequestSyncEvent = this.DisableAppCommunicationRequest;
            EnableAppCommunicationRequestSyncEvent = this.EnableAppCommunicationRequest;
            IsAppCommunicationEnabledSyncEvent = this.IsAppCommunicationEnabled;

            // default update period
            this.UpdatePeriod = 500;
        }
        #endregion

        /// <summary>
        /// Run Thread to start sdc module
        /// </summary>
        /// <returns></returns>
        public bool RunStartSDCModuleThread()
        {
            LogHelper.WriteInfo(GetType(), "StartSDCModuleThread");
            // The call returns as soon as the work item is queued. The result tells only whether
            // queuing worked; the start outcome arrives later through SDCModuleOperatingInfo.
            return ThreadPool.QueueUserWorkItem(StartSDCModuleAcquireThread);
        }
        /// <summary>
        /// Run thread to close sdc module
        /// </summary>
        /// <returns></returns>
        public Thread RunCloseSDCModuleThread()
        {
            Thread t = null;
            try
            {
                // CloseSDCModule runs on its own background thread, so it does not keep the
                // process alive. It may sleep through the ready-to-close and settle waits.
                t = new Thread(new ThreadStart(CloseSDCModule));
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception ex)
            {
                LogHelper.WriteFatal(GetType(), string.Format("RunCloseSDCModuleThread get exception {0}", ex.ToString()));
            }
            // The caller can Join the returned thread to wait for the close. The result is null if
            // the thread could not be created or started, and that error is only logged.
            return t;
        }
        /// <summary>
        /// Dispose yourself if you need
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Pause applicaion MainThreads
        /// </summary>
        public void PauseSDCModuleMainThreads()
        {
            PauseSDCMainThreads();
        }
        /// <summary>
        /// continue SDC module main threads
        /// </summary>
        public void ContinueSDCModuleMainThreads()
        {
            ContinueSDCMainThreads();
        }
        /// <summary>
        /// Do idle
        /// </summary>
        public void DoIdle()
        {
            // Before the library starts, and after CurrentSDCDLL is replaced with no device, this
            // call does nothing. The same guard protects the change, commit and status calls
            // below.
            if (CurrentSDCDLL.CurrentDevice != System.IntPtr.Zero)
            {
                SDCDeviceInterface.SDChCddbDeviceDoIdle(CurrentSDCDLL.CurrentDevice);
            }
        }
        /// <summary>
        /// Abort parameter value changed
        /// </summary>
        public void AbortChanges()
        {
            if (CurrentSDCDLL.CurrentDevice != System.IntPtr.Zero)
            {
                SDCDeviceInterface.SDChCddbDeviceAbortUIChanges(CurrentSDCDLL.CurrentDevice);
            }
        }
        /// <summary>
        /// Commit parameter value changes
        /// </summary>
        public void CommitChanges()
        {
            if (CurrentSDCDLL.CurrentDevice != System.IntPtr.Zero)
            {
                SDCDeviceInterface.SDChCddbDeviceCommitUIChanges(CurrentSDCDLL.CurrentDevice);
            }
        }
        /// <summary>
        /// Commit one change of variable
        /// </summary>
        /// <param name="hCVarPtr"></param>
        public void CommitChange(IntPtr hCVarPtr)
        {
            // Both the device handle and the variable handle must be non-zero; otherwise the call
            // does nothing and reports nothing.
            if (CurrentSDCDLL.CurrentDevice != System.IntPtr.Zero)
            {
                if (hCVarPtr != IntPtr.Zero)
                {
                    SDCDeviceInterface.SDChCddbDeviceCommitUIOneChange(CurrentSDCDLL.CurrentDevice, hCVarPtr);
                }
            }
        }
        /// <summary>
        /// Get high byte of command 48
        /// </summary>
        /// <param name="deviceStatusList"></param>
        /// <param name="deviceStatusBitCount"></param>
        /// <returns></returns>
        public bool GetExtendDeviceStatus(out List<ResponseCode> deviceStatusList,
            out int deviceStatusBitCount)
        {
            // The outputs are set first, so with no device the caller gets false, a null list and
            // a bit count of 0.
            deviceStatusBitCount = 0;
            deviceStatusList = null;
            bool bret = false;
            if (CurrentSDCDLL.CurrentDevice != System.IntPtr.Zero)
            {
                bret = SDCDeviceInterface.GetExtendDeviceStatus(CurrentSDCDLL.CurrentDevice,
                    out deviceStatusList, out deviceStatusBitCount);
            }
            return bret;
        }
        /// <summary>
        /// Get Standard Comm. Status
        /// </summary>
        /// <returns></returns>
        public int GetStandardCommStatus()
        {
            // -1 is the result when no device is attached. Any value the native call returns is
            // passed through unchanged.
            int ret = -1;
            IntPtr handle = CurrentSDCDLL.CurrentDevice;
            if (handle != System.IntPtr.Zero)
            {
                ret = SDCDeviceInterface.SDChCddbDeviceGetStandardCommStatus(handle);
            }
            return ret;
        }
        /// <summary>
        /// Get device name
        /// </summary>
        /// <returns></returns>
        public string GetDeviceName()
        {
            // With no device attached, the result is an empty string rather than null.
            string deviceName = string.Empty;
            IntPtr handle = CurrentSDCDLL.CurrentDevice;
            if (handle != System.IntPtr.Zero)
            {
                deviceName = SDCDeviceInterface.GetDeviceName(handle);
            }
            return deviceName;
        }
        /// <summary>
        /// Get Standard Device Status
        /// </summary>
        /// <returns></returns>
        public int GetStandardDeviceStatus()
        {
            int ret = -1;
            IntPtr handle = CurrentSDCDLL.CurrentDevice;
            if (handle != System.IntPtr.Zero)
            {
                ret = SDCDeviceInterface.SDChCddbDeviceGetStandardDeviceStatus(handle);
            }
            return ret;
        }
        /// <summary>
        /// Is device variables changed
        /// </summary>
        /// <returns></returns>
        public bool IsVariablesChanged()
        {
            bool ret = false;
            IntPtr handle = CurrentSDCDLL.CurrentDevice;
            if (handle != System.IntPtr.Zero)
            {
                ret = SDCDeviceInterface.SDChCddbDeviceIsVariablesChanged(handle);
            }
            return ret;
        }
        /// <summary>
        /// Is specific device variables changed
        /// </summary>
        /// <returns></returns>
        public bool IsSpecificVariablesChanged(List<IntPtr> variableList)
        {
            // The result is false for a null list, an empty list, or no device attached. Otherwise
            // the variables are checked in list order and the loop stops at the first one reported
            // as changed.
            bool hasChanged = false;
            if (variableList != null)
            {
                if (variableList.Count > 0)
                {
                    IntPtr curDevice = CurrentSDCDLL.CurrentDevice;

                    if (curDevice != System.IntPtr.Zero)
                    {
                        foreach (IntPtr variablePtr in variableList)
                        {
                            if (SDChCVarInterface.SDChCVarIsChanged(variablePtr))
                            {
                                hasChanged = true;
                                break;
                            }
                        }
                    }
                }
            }
            return hasChanged;
        }
        /// <summary>
        /// Read variables mode commutication
        /// </summary>
        /// <param name="variablesToRead"></param>
        /// <returns></returns>
        public RETURNCODE ReadVariables(List<IntPtr> variablesToRead)
        {
            RETURNCODE rc = RETURNCODE.FAILURE;
            IntPtr handle = CurrentSDCDLL.CurrentDevice;
            // An empty or null list is rejected here without calling the native side, so the
            // caller gets FAILURE just as when no device is attached.
            if ((handle != System.IntPtr.Zero) && (variablesToRead != null) && (variablesToRead.Count > 0))
            {
                rc = SDCDeviceInterface.ReadVariables(handle, variablesToRead);
            }
            return rc;
        }
        /// <summary>
        /// Service reads
        /// </summary>
        /// <returns></returns>
        public bool ServiceReads()
        {
            // With no device attached, the result is false.
            bool staled = false;
            IntPtr handle = CurrentSDCDLL.CurrentDevice;
            if (handle != System.IntPtr.Zero)
            {
                staled = SDCDeviceInterface.ServiceReads(handle);
            }
            return staled;
        }
        /// <summary>
        /// Refresh status in command 48
        /// </summary>
        /// <returns></returns>
        public RETURNCODE StaleCmd48Status()
        {
            RETURNCODE ret = RETURNCODE.FAILURE;
            IntPtr handle = CurrentSDCDLL.CurrentDevice;
            if (handle != System.IntPtr.Zero)
            {
                ret = SDCDeviceInterface.SDChCddbDeviceStaleCmd48Status(handle);
            }
            return ret;
        }
        /// <summary>
        /// Refresh active variable list
        /// </summary>
        /// <returns></returns>
        public RETURNCODE StaleActiveVariables()
        {
            RETURNCODE ret = RETURNCODE.FAILURE;
            IntPtr handle = CurrentSDCDLL.CurrentDevice;
            if (handle != System.IntPtr.Zero)
            {
                ret = SDCDeviceInterface.SDChCddbDeviceStaleActiveVariables(handle);
            }
            return ret;
        }
        /// <summary>
        /// Refresh specific active variable list
        /// </summary>
        /// <returns></returns>
        public RETURNCODE RefreshActiveVariableList(List<IntPtr> variableList)
        {
            RETURNCODE ret = RETURNCODE.FAILURE;
            IntPtr handle = CurrentSDCDLL.CurrentDevice;
            // A null list is rejected, but an empty list is still passed to the native call.
            if ((handle != System.IntPtr.Zero) && (variableList != null))
            {
                ret = SDCDeviceInterface.RefreshActiveVariableList(handle, variableList);
            }
            return ret;
        }
        /// <summary>
        /// Publish device
        /// </summary>
        /// <param name="updatePeriod"></param>
        /// <returns></returns>
        public RETURNCODE Publish(uint updatePeriod)
        {
            RETURNCODE ret = RETURNCODE.FAILURE;
            IntPtr handle = CurrentSDCDLL.CurrentDevice;
            // Publishing needs both a device handle and live communication. While any
            // DisableAppCommunicationRequest is in force, or while the device is not on line, the
            // result is FAILURE and the native publish is not called.
            bool isAppCommEnabled = false;
            IsAppCommunicationEnabled(out isAppCommEnabled);
            if ((handle != System.IntPtr.Zero) && (isAppCommEnabled))
            {
                ret = SDCDeviceInterface.SDChCddbDevicePublish(handle, updatePeriod);
            }
            return ret;
        }
        /// <summary>
        /// Delegate of disable auto commucation request
        /// </summary>
        public void DisableAppCommunicationRequest()
        {
            // The previous flag is saved so that nested disable and enable pairs restore it in
            // order. Starting from false: disable pushes false, disable again pushes true, enable
            // pops true and communication stays disabled, and the final enable pops false and
            // communication is on again.
            commStack.Push(isDisableAutoRefresh);
            isDisableAutoRefresh = true;
        }
        /// <summary>
        /// Delegate of enable auto commuication request
        /// </summary>
        public void EnableAppCommunicationRequest()
        {
            bool isEnable = false;
            // An enable with no matching disable finds an empty stack and sets the flag to false.
            // Extra enables therefore always leave communication enabled rather than throwing.
            if (commStack.Count > 0)
            {
                isEnable = commStack.Pop();
            }
            isDisableAutoRefresh = isEnable;
        }
        /// <summary>
        /// Ask communication manager is auto commucate or not
        /// </summary>
        /// <param name="isAppCommEnabled"></param>
        protected void IsAppCommunicationEnabled(out bool isAppCommEnabled)
        {
            isAppCommEnabled = false;
            // The native device status is checked first. Even with no disable request in force,
            // the result stays false unless the device reports ds_OnLine. The native side also
            // calls this method through the registered callback.
            if ((CurrentSDCDLL.CurrentDevice != System.IntPtr.Zero)
                && (SDCDeviceInterface.SDChCddbDeviceGetDeviceStatus(CurrentSDCDLL.CurrentDevice) == DeviceStatus.ds_OnLine))
            {
                isAppCommEnabled = !isDisableAutoRefresh;
            }
        }
        /// <summary>
        /// Reset communcation status
        /// </summary>
        public void ResetCommunicationStatus()
        {
            // StartSDCModule calls this before starting the library. This drops the disable
            // request that CloseSDCModule pushed, and any unmatched requests from a previous
            // session.
            commStack.Clear();
            isDisableAutoRefresh = false;
        }
        /// <summary>
        /// Use to set cd dictionary update period
        /// must be called before SDC module connect cd
        /// If this function is not set,default period is 500ms
        /// </summary>
        /// <param name="updatePeriod"></param>
        public void SetUpdatePeriod(int updatePeriod)
        {
            // The value is stored and also pushed to the native side at once. Per the summary
            // above, it must be called before the module connects.
            this.UpdatePeriod = updatePeriod;
            SetUpdatePeriodStatic(UpdatePeriod);
        }
        /// <summary>
        /// Upload device data from field device
        /// </summary>
        /// <param name="diskName">full path storage of upload data </param>
        /// <param name="dataDirectory">extended of fullpath, diskname + datadirectory = fullpath </param>
        /// <param name="xmlName"></param>
        /// <param name="retries"></param>
        /// <param name="rootMenu"></param>
        /// <param name="onNotifyDeviceUploadProcessEventHandler"></param>
        /// <returns></returns>
        public bool UploadDeviceData(string diskName, string dataDirectory, ref string xmlName, int retries, SDCDrawMainTable rootMenu
            , OnNotifyDeviceUploadProcessEventHandler onNotifyDeviceUploadProcessEventHandler)
        {
            bool bret = false;
            bool isCancel = false;
            // The result flag is reused. It first holds whether communication is live, and the
            // upload goes ahead only when that is true, diskName names an existing directory, and
            // rootMenu is given.
            IsAppCommunicationEnabled(out bret);
            if ((bret) && (!string.IsNullOrEmpty(diskName)) && (System.IO.Directory.Exists(diskName))&&(rootMenu != null))
            {
                DateTime dateTimeNow = DateTime.Now;
                // A local timestamp in yyyyMMddHHmmss form and the .xml suffix are appended. For
                // example, name becomes name_ followed by 14 digits and .xml. Because xmlName is a
                // ref parameter, the caller sees this final name even if a later step fails.
                xmlName = xmlName + "_" + dateTimeNow.Year.ToString("D4") + dateTimeNow.Month.ToString("D2") + dateTimeNow.Day.ToString("D2") +
                     dateTimeNow.Hour.ToString("D2") + dateTimeNow.Minute.ToString("D2") + dateTimeNow.Second.ToString("D2") + ".xml";
                // Characters that are not allowed in file names are replaced with underscores, so
                // a tag such as A/B:1 becomes A_B_1.
                xmlName = xmlName.Replace('/', '_');
                xmlName = xmlName.Replace('\\', '_');
                xmlName = xmlName.Replace(':', '_');
                xmlName = xmlName.Replace('*', '_');
                xmlName = xmlName.Replace('"', '_');
                xmlName = xmlName.Replace('<', '_');
                xmlName = xmlName.Replace('>', '_');
                xmlName = xmlName.Replace('|', '_');
                xmlName = xmlName.Replace('?', '_');
                // The length limit counts the timestamp and the suffix, so the cut keeps only the
                // first 256 characters of the whole name.
                if (xmlName.Length > 256)
                    xmlName = xmlName.Substring(0, 256);
                // The two parts are joined with no separator, so dataDirectory must start with its
                // own backslash.
                string storeDirectory = diskName + dataDirectory;
                if (!System.IO.Directory.Exists(storeDirectory))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(storeDirectory);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteError(typeof(SDCModule), "upload create directory failed " + ex.ToString());
                        return false;
                    }
                }
                if (onNotifyDeviceUploadProcessEventHandler != null)
                {
                    // The handler reports progress as a percentage: 0 here, 95 after the native
                    // upload, and 100 after the file is written. Setting isCancel at 0 or 95 stops
                    // the sequence and makes the method return false.
                    onNotifyDeviceUploadProcessEventHandler(0, ref isCancel);
                }
                // The same handler is passed to the native upload, which may report intermediate
                // progress and read cancellation between 0 and 95.
                if ((!isCancel) && (SDCDeviceInterface.SDChCddbDeviceUpload(CurrentSDCDLL.CurrentDevice, retries
                , onNotifyDeviceUploadProcessEventHandler) == RETURNCODE.SUCCESS))
                {
                    if (onNotifyDeviceUploadProcessEventHandler != null)
                    {
                        onNotifyDeviceUploadProcessEventHandler(95, ref isCancel);
                    }
                    // The XML file is written from the rootMenu tree only after the native upload
                    // succeeded. A write failure returns false without deleting the file.
                    if ((!isCancel) && (SDCDeviceUploader.GenerateDeviceData(rootMenu, storeDirectory +"\\"+ xmlName)))
                    {
                        if (onNotifyDeviceUploadProcessEventHandler != null)
                        {
                            onNotifyDeviceUploadProcessEventHandler(100, ref isCancel);
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        #region Protected
        /// <summary>
        /// Finalizer of SDCModule
        /// </summary>
        ~SDCModule()
        {
            // The finalizer passes false. Dispose(bool) does the same work in both cases, so the
            // static instance and the event handle are handled here as well.
            Dispose(false);
        }
        /// <summary>
        /// Dispose function
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls, or a finalizer run after Dispose, do nothing.
            if (isDisposed)
                return;
            if (disposing)
            {
                // Nothing to do
            }
            // This acts on the static singleton, not only on this object. A module that is Online
            // or Started gets a background close before the reference is dropped, so the next
            // SDCInstance read creates a fresh module.
            if (sdcInstance != null)
            {
                if ((sdcInstance.SDCModuleState == SDCModuleOperatingState.Online) ||
                    (sdcInstance.SDCModuleState == SDCModuleOperatingState.Started))
                {
                    sdcInstance.RunCloseSDCModuleThread();
                    sdcInstance = null;
                }
                else
                {
                    sdcInstance = null;
                }
            }

            // The event handle is closed last, after the close thread has been started.
            if (SDCModuleOperatingEvent != IntPtr.Zero)
            {
                Native.CloseHandle(SDCModuleOperatingEvent);
            }
            isDisposed = true;
        }
        /// <summary>
        /// SDC modele operating acquire thread
        /// </summary>
        /// <param name="notused"></param>
        protected void StartSDCModuleAcquireThread(Object notused)
        {
            LogHelper.WriteInfo(GetType(), "enter StartSDCModuleAcquireThread");
            try
            {
                OperatingSDCModuleThreadResult threadRet = OperatingSDCModuleThreadResult.GetOperatingThreadSuccess;
                // This waits up to WaitSDCModuleStartTimeInMS, 10000 ms by default, for the event
                // that the constructor or the last start or close signaled. This keeps a start
                // from overlapping a close that is still running.
                uint waitRet = Native.WaitForSingleObject(SDCModuleOperatingEvent, WaitSDCModuleStartTimeInMS);
                switch (waitRet)
                {
                    case WaitObject0:
                        LogHelper.WriteInfo(GetType(), "StartSDCModuleAcquireThread get thread right normal");
                        // StartSDCModule runs on this thread-pool thread, so every registration
                        // and the native start happen off the caller's thread.
                        StartSDCModule();
                        break;
                    case WaitTimeout:
                        LogHelper.WriteError(GetType(), "StartSDCModuleAcquireThread get thread right timeout");
                        threadRet = OperatingSDCModuleThreadResult.WaitTimeOut;
                        if (SDCModuleOperatingInfo != null)
                        {
                            bool isCancel = false;
                            // On timeout, the start is not attempted. SDCModuleState is left as it
                            // was and reported with error bit 8192.
                            SDCModuleOperatingInfo(SDCError_SDCModuleOperatingTimeout, 0, 0, ref isCancel, SDCModuleState);
                        }
                        break;
                    case WaitFailed:
                        LogHelper.WriteError(GetType(), "StartSDCModuleAcquireThread get thread right event failed");
                        threadRet = OperatingSDCModuleThreadResult.InValidEventHandle;
                        if (SDCModuleOperatingInfo != null)
                        {
                            bool isCancel = false;
                            // A failed wait is reported with bit 16384. Any other wait result
                            // falls through to default, does nothing and sends no notification.
                            SDCModuleOperatingInfo(SDCError_SDCModuleOperatingFunctionFailed, 0, 0, ref isCancel, SDCModuleState);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged here. They do not signal the event or send a
                // notification.
                LogHelper.WriteFatal(GetType(), string.Format("In StartSDCModuleAcquireThread got exception {0}", ex.ToString()));
            }
        }
        /// <summary>
        /// Run thread to start SDC module
        /// </summary>
        public void StartSDCModule()
        {
            // The state is set first, so a UI polling SDCModuleState sees StartingUp, shown as
            // INIT, for the whole start.
            SDCModuleState = SDCModuleOperatingState.StartingUp;
            uint startSDCModuleErrorCode = 0;
            bool moduleRet = false;
            bool commRet = false;
            // These four start as true so that a support object that is missing, and therefore
            // never registered, adds no error bit. Module and communication start as false because
            // they are required.
            bool methodRet = true;
            bool threadRet = true;
            bool logRet = true;
            bool fileRet = true;
            bool registerOnceFun = true;
            uint sdcDLLErrorCode = 0;

            // Full registration happens only once per session. moduleRegistered becomes true only
            // when no error bit was set, and CloseSDCModule clears it, so a failed start or a
            // close makes the next start register everything again.
            if (!moduleRegistered)
            {
                LogHelper.WriteInfo(GetType(), "StartSDCModule module no registerd,going to register");
                try
                {
                    // module register
                    moduleRet = RegisterModuleSupport();
                }
                catch (Exception ex)
                {
                    LogHelper.WriteFatal(GetType(), string.Format("RegisterModuleSupport got exception {0}", ex.ToString()));
                    moduleRet = false;
                }
                IsModuleSupport = moduleRet ? true : false;
                // Communication is registered only when module registration succeeded and a
                // communication support object exists. Otherwise IsCommunicationSupport keeps its
                // last value, and the optional supports below are skipped.
                if ((IsModuleSupport) && (CommunicationSupport != null))
                {
                    //commnucation register
                    try
                    {
                        commRet = RegisterCommunicationSupport();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteFatal(GetType(), string.Format("RegisterCommSupport got exception {0}", ex.ToString()));
                        commRet = false;
                    }
                    try
                    {
                        // once function register
                        registerOnceFun = RegisterOnceFunction();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteFatal(GetType(), string.Format("RegisterOnceFunction got exception {0}", ex.ToString()));
                        registerOnceFun = false;
                    }
                    // Communication counts as supported only when both the callback registration
                    // and the device-dependent SendCommand registration succeed.
                    IsCommunicationSupport = commRet && registerOnceFun ? true : false;
                }
                if (IsCommunicationSupport)
                {
                    //thread register
                    if (ThreadSupport != null)
                    {
                        try
                        {
                            threadRet = RegisterThreadSupport();
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteFatal(GetType(), string.Format("RegisterThreadSupport got exception {0}", ex.ToString()));
                            threadRet = false;
                        }
                        IsThreadSupport = threadRet ? true : false;
                    }
                    else
                    {
                        IsThreadSupport = false;
                    }
                    //method register
                    if (MethodSupport != null)
                    {
                        try
                        {
                            methodRet = RegisterMethodSupport();
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteFatal(GetType(), string.Format("RegisterMethodSupport got exception {0}", ex.ToString()));
                            methodRet = false;
                        }
                        IsMethodSupport = methodRet ? true : false;
                    }
                    else
                    {
                        IsMethodSupport = false;
                    }
                    //log register
                    if (LogSupport != null)
                    {
                        try
                        {
                            logRet = RegisterLogSupport();
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteFatal(GetType(), string.Format("RegisterLogSupport got exception {0}", ex.ToString()));
                            logRet = false;
                        }
                        IsLogSupport = logRet ? true : false;
                        if (IsLogSupport)
                        {
                            // LogSetup is called only after the native side accepted the log
                            // callback. CloseSDCModule calls the matching LogExit.
                            LogSupport.LogSetup();
                        }
                    }
                    else
                    {
                        IsLogSupport = false;
                    }
                    // file support register
                    if (FileSupport != null)
                    {
                        try
                        {
                            fileRet = RegisterFileSupport();
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteFatal(GetType(), string.Format("RegisterFileSupport got exception {0}", ex.ToString()));
                            fileRet = false;
                        }
                        IsFileSupport = fileRet ? true : false;
                    }
                    else
                    {
                        IsFileSupport = false;
                    }
                    //get error code
                    if (!threadRet)
                    {
                        startSDCModuleErrorCode |= SDCError_RegisterThreadSupportFailed;
                    }
                    if (!commRet)
                    {
                        startSDCModuleErrorCode |= SDCError_RegisterCommnucationSupportFailed;
                    }
                    if (!logRet)
                    {
                        startSDCModuleErrorCode |= SDCError_RegisterLogSupportFailed;
                    }
                    if (!methodRet)
                    {
                        startSDCModuleErrorCode |= SDCError_RegisterMethodSupportFailed;
                    }
                    if (!fileRet)
                    {
                        startSDCModuleErrorCode |= SDCError_RegisterFileSupportFailed;
                    }
                    if (!moduleRet)
                    {
                        startSDCModuleErrorCode |= SDCError_RegisterModuleSupportFailed;
                    }
                    if (startSDCModuleErrorCode == 0)
                    {
                        moduleRegistered = true;
                    }
                }
                else
                {
                    // When communication support was not established, a single bit is set: 32768
                    // if module registration failed, otherwise 8 for communication. This covers
                    // the case of a null CommunicationSupport.
                    startSDCModuleErrorCode |= moduleRet ? SDCError_RegisterCommnucationSupportFailed : SDCError_RegisterModuleSupportFailed;
                }
            }
            else
            {
                LogHelper.WriteInfo(GetType(), "StartSDCModule module registed");
                try
                {
                    //re-register the device dependent functions
                    ReleaseOnceDelegateList();
                    // The device-dependent handles are freed before re-registering, so the once
                    // list holds only the current delegates. A failure adds bit 8, but the library
                    // is still started below.
                    if (!RegisterOnceFunction())
                    {
                        LogHelper.WriteError(GetType(), "ReRegisterOnceFunction failed");
                        startSDCModuleErrorCode |= SDCError_RegisterCommnucationSupportFailed;
                    }
                }
                catch (Exception ex)
                {
                    // An exception here is logged without adding a bit. The start then continues
                    // as if re-registration had worked.
                    LogHelper.WriteFatal(GetType(), string.Format("ReRegist got exception {0}", ex.ToString()));
                }
            }

            // The library is started only in a registered session. On a failed first registration
            // the code below reports the error bits, and CurrentSDCDLL keeps its previous value.
            if (moduleRegistered)
            {
                LogHelper.WriteInfo(GetType(), "all module registe succeed");

                //EnableSupportModules
                EnableSupportModules(true);

                // reset comm status
                ResetCommunicationStatus();

                // start sdc dll
                SDCDLL currentDLL = new SDCDLL();
                
                try
                {
                    LogHelper.WriteInfo(GetType(), "StartSDCDLL");
                   // A fresh SDCDLL is filled by the native call through ref. Its return value is
                   // a bit code that is ORed into the start result, where 0 means success.
                   sdcDLLErrorCode = StartSDCDLL(ref currentDLL, SDCLanguage, SDCDDLibraryPath, this.DeviceIdentity);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteFatal(GetType(), string.Format("StartSDCDLL got exception {0}", ex.ToString()));
                    sdcDLLErrorCode |= SDCError_StartSDCDLLFunctionFailed;
                }
                // The new struct replaces the current one even when StartSDCDLL threw. The device
                // calls then see whatever handle the struct holds.
                CurrentSDCDLL = currentDLL;
            }

            startSDCModuleErrorCode |= sdcDLLErrorCode;
            if (startSDCModuleErrorCode != 0)
            {
                LogHelper.WriteError(GetType(), "StartSDCDLL");
                // Any nonzero code leaves the module Started, which the screen shows as STOPPED.
                // The code goes to SDCModuleOperatingInfo, and the event is set so that a later
                // start or close can proceed.
                SDCModuleState = SDCModuleOperatingState.Started;
                if (SDCModuleOperatingInfo != null)
                {
                    bool isCancel = false;
                    SDCModuleOperatingInfo(startSDCModuleErrorCode, 0, 0, ref isCancel, SDCModuleState);
                }
                Native.SetEvent(SDCModuleOperatingEvent);
            }
            else
            {
                LogHelper.WriteInfo(GetType(), "StartSDCModule succeed");
                // Online is set before the extended status is read. IsAppCommunicationEnabled
                // depends on the device, not on this state, so the read still works.
                SDCModuleState = SDCModuleOperatingState.Online;
                NotifyUIDeviceStatusUpdateExtendTabAsync();
                if (SDCModuleOperatingInfo != null)
                {
                    bool isCancel = false;
                    // Success is reported with code 0 and 100 in the third argument.
                    // CloseSDCModule reports 0 there.
                    SDCModuleOperatingInfo(0, 0, 100, ref isCancel, SDCModuleState);
                }
                Native.SetEvent(SDCModuleOperatingEvent);
            }


        }
        /// <summary>
        /// Run thread to close SDC module
        /// </summary>
        public void CloseSDCModule()
        {
            try
            {
                // not avaiable to call SDCModuleOperationInfo
                SDCModuleState = SDCModuleOperatingState.Closing;
                if (CommunicationSupport != null)
                {
                    // The disable request makes IsAppCommunicationEnabled return false, so Publish
                    // and UploadDeviceData stop, and the communication part of the readiness check
                    // below passes. ResetCommunicationStatus in the next start clears it.
                    DisableAppCommunicationRequest();
                }
                // This is a single check followed by a single sleep of
                // WaitSDCModuleReadyToCloseTimeInMS, 2000 ms by default. The close goes on
                // afterwards whether or not the module became ready.
                if (!IsSDCModuleReadyToClose())
                {
                    LogHelper.WriteWarn(GetType(), "In CloseSDCModule, not ready to close");
                    Thread.Sleep((int)WaitSDCModuleReadyToCloseTimeInMS);
                }

                LogHelper.WriteWarn(GetType(), "In CloseSDCModule, will close SDCDLL");

                CloseSDCDLL();
                // Clearing the flag makes the next StartSDCModule do the full registration again,
                // matching the deregistration below.
                moduleRegistered = false;

                // log file
                if (IsLogSupport)
                {
                    LogSupport.LogExit();
                }
                // The support modules are turned off, then 100 ms passes before the callbacks are
                // deregistered. This gives native threads time to leave the callbacks first.
                EnableSupportModules(false);
                Thread.Sleep(100);
                DeregisterLogSupport();
                DeregisterCommSupport();
                DeregisterMethodSupport();
                DeregisterThreadSupport();
                DeregisterFileSupport();
                DeregisterModuleSupport();
                // The handles are freed only after every deregistration, so no native registration
                // still refers to a delegate whose handle is gone.
                ReleaseDelegateList();
                ReleaseOnceDelegateList();
            }
            catch (Exception ex)
            {
                LogHelper.WriteFatal(GetType(), $"In CloseSDCModule, got exception {ex}");

                // ignore any exception happens in closing
            }
            // The Closed notification and the event signal come after the try block, so they
            // happen even when a close step threw.
            if (SDCModuleOperatingInfo != null)
            {
                bool isCancel = false;
                SDCModuleOperatingInfo(0, 0, 0, ref isCancel, SDCModuleOperatingState.Closed);
            }
            Native.SetEvent(SDCModuleOperatingEvent);
            // State becomes Closed only after the event is set. A waiting start can therefore run
            // while SDCModuleState still reads Closing.
            SDCModuleState = SDCModuleOperatingState.Closed;
        }
        /// <summary>
        /// Is module ready to close
        /// </summary>
        /// <returns></returns>
        protected bool IsSDCModuleReadyToClose()
        {
            bool isReady = true;
            bool isComEnabled = false;
            bool isMethodNotReady = false;
            if (CommunicationSupport != null)
            {
                // The communication check applies only when a communication support object exists.
                // During CloseSDCModule it always passes, because a disable request was just
                // pushed.
                IsAppCommunicationEnabled(out isComEnabled);
                isReady &= (!isComEnabled);
            }
            if (MethodSupport != null)
            {
                // With no device attached, no method can block the close, so only an existing
                // device whose method side is not ready makes the module not ready.
                isMethodNotReady = CurrentSDCDLL.CurrentDevice != System.IntPtr.Zero && !IsMethodReadyToClose();
                isReady &= (!isMethodNotReady);
            }
            return isReady;
        }
        /// <summary>
        /// Is method module ready to close
        /// </summary>
        /// <returns></returns>
        public bool IsMethodReadyToClose()
        {
            bool isMethodReady = false;
            // Unlike IsSDCModuleReadyToClose, this returns false when no device is attached.
            // Callers that use it directly should check the device first.
            if (CurrentSDCDLL.CurrentDevice != System.IntPtr.Zero)
            {
                isMethodReady = SDCDeviceInterface.SDChCddbDeviceIsMethodReadyToClose(CurrentSDCDLL.CurrentDevice);
            }
            return isMethodReady;
        }
        /// <summary>
        /// Is method executing
        /// </summary>
        /// <returns></returns>
        public bool IsMethodExcuting()
        {
            bool isMethodExcuting = false;
            if (CurrentSDCDLL.CurrentDevice != System.IntPtr.Zero)
            {
                isMethodExcuting = SDCDeviceInterface.SDChCddbDeviceIsMethodExecuting(CurrentSDCDLL.CurrentDevice);
            }
            return isMethodExcuting;
        }
        /// <summary>
        /// Notify UI extended tab device status update
        /// </summary>
        protected void NotifyUIDeviceStatusUpdateExtendTabAsync()
        {
            List<ResponseCode> extendReturn;
            int statusBitCount;
            // This is registered as a native callback and also called after a successful start. On
            // failure the previous ExtendDeviceStatus and bit count are kept.
            if (GetExtendDeviceStatus(out extendReturn, out statusBitCount))
            {
                ExtendDeviceStatus = extendReturn;
                ExtendDeviceStatusBitCount = statusBitCount;
            }
        }
        /// <summary>
        /// Update UI communcation status
        /// </summary>
        /// <param name="commStatus"></param>
        protected void UpdateUICommStatusAsync(byte commStatus)
        {
            // The native side calls this through the registered callback. The byte is stored for
            // readers of StandardCommStatus, which only this method and its registration update.
            StandardCommStatus = commStatus;
        }
        /// <summary>
        /// Update UI deviceStatus
        /// </summary>
        /// <param name="deviceStatus"></param>
        protected void UpdateUIDeviceStatusAsync(byte deviceStatus)
        {
            // The native side calls this through the registered callback. The byte is stored for
            // readers of StandardDeviceStatus.
            StandardDeviceStatus = deviceStatus;
        }
        /// <summary>
        /// Register once function
        /// </summary>
        /// <returns></returns>
        protected bool RegisterOnceFunction()
        {
            bool ret = true;
            // SendCommandSyncEvent is required and must have exactly one subscriber; otherwise the
            // result is false and nothing is registered for it.
            if ((CommunicationSupport != null)
                && (CommunicationSupport.SendCommandSyncEvent != null)
                && (CommunicationSupport.SendCommandSyncEvent.GetInvocationList().Length == 1))
            {
                // Handles made here go to the once list, which StartSDCModule frees and rebuilds
                // on every restart of a registered session.
                delegateOnceGCHandleList.Add(GCHandle.Alloc(CommunicationSupport.SendCommandSyncEvent, GCHandleType.Pinned));
                ret &= RegisterSendCommandSyncEventHandler(CommunicationSupport.SendCommandSyncEvent);
            }
            else
            {
                ret = false;
            }
            // The operating-info callback is optional. If it is null or has several subscribers,
            // it is skipped and the result stays as it was.
            if ((SDCModuleOperatingInfo != null)
                && (SDCModuleOperatingInfo.GetInvocationList().Length == 1))
            {
                delegateOnceGCHandleList.Add(GCHandle.Alloc(SDCModuleOperatingInfo, GCHandleType.Pinned));
                ret &= RegisterSDCModuleOperatingInfoEventHandler(SDCModuleOperatingInfo);
            }
            return ret;
        }
        /// <summary>
        /// Register module interface, quantity limiated 1
        /// </summary>
        /// <returns></returns>
        protected bool RegisterModuleSupport()
        {
            bool ret = true;

            // All four handlers are required as a group, each with exactly one target, because one
            // native function pointer is passed for each. If any one fails the test, none of them
            // is registered.
            if ((DisableAppCommunicationRequestSyncEvent != null)
                && (DisableAppCommunicationRequestSyncEvent.GetInvocationList().Length == 1)
                && (EnableAppCommunicationRequestSyncEvent != null)
                && (EnableAppCommunicationRequestSyncEvent.GetInvocationList().Length == 1)
                && (IsAppCommunicationEnabledSyncEvent != null)
                && (IsAppCommunicationEnabledSyncEvent.GetInvocationList().Length == 1)
                && (SystemSleepEvent != null)
                && (SystemSleepEvent.GetInvocationList().Length == 1))
            {
                delegateGCHandleList.Add(GCHandle.Alloc(IsAppCommunicationEnabledSyncEvent, GCHandleType.Pinned));
                ret &= RegisterIsAppCommunicationEnabledSyncEventHandler(IsAppCommunicationEnabledSyncEvent);
                delegateGCHandleList.Add(GCHandle.Alloc(DisableAppCommunicationRequestSyncEvent, GCHandleType.Pinned));
                ret &= RegisterDisableAppCommunicationRequestSyncEventHandler(DisableAppCommunicationRequestSyncEvent);
                delegateGCHandleList.Add(GCHandle.Alloc(EnableAppCommunicationRequestSyncEvent, GCHandleType.Pinned));
                ret &= RegisterEnableAppCommunicationRequestSyncEventHandler(EnableAppCommunicationRequestSyncEvent);
                delegateGCHandleList.Add(GCHandle.Alloc(SystemSleepEvent, GCHandleType.Pinned));
                ret &= RegisterSystemSleepEventHandler(SystemSleepEvent);
            }
            else
            {
                ret = false;
            }
            if (ret)
            {
                // The UI-update notifier is required too. Without it the method returns false at
                // once, even though the four handlers above are already registered and their
                // handles stored.
                if ((NotifyUIUpdateAsyncEvent != null)
                    && (NotifyUIUpdateAsyncEvent.GetInvocationList().Length == 1))
                {
                    delegateGCHandleList.Add(GCHandle.Alloc(NotifyUIUpdateAsyncEvent, GCHandleType.Pinned));
                    ret &= RegisterNotifyUIUpdateAsyncEventHandler(NotifyUIUpdateAsyncEvent);
                }
                else
                {
                    ret = false;
                    return ret;
                }
                // These three optional notifiers are registered only when they have exactly one
                // target. If one is skipped, the result is not changed.
                if ((NotifyUIDeviceStatusUpdateExtendTabAsyncEvent != null)
                    && (NotifyUIDeviceStatusUpdateExtendTabAsyncEvent.GetInvocationList().Length == 1))
                {
                    delegateGCHandleList.Add(GCHandle.Alloc(NotifyUIDeviceStatusUpdateExtendTabAsyncEvent, GCHandleType.Pinned));
                    ret &= RegisterNotifyUIDeviceStatusUpdateExtendTabAsyncEventHandler(NotifyUIDeviceStatusUpdateExtendTabAsyncEvent);
                }
                if ((UpdateUICommStatusAsyncEvent != null)
                    && (UpdateUICommStatusAsyncEvent.GetInvocationList().Length == 1))
                {
                    delegateGCHandleList.Add(GCHandle.Alloc(UpdateUICommStatusAsyncEvent, GCHandleType.Pinned));
                    ret &= RegisterUpdateUICommStatusAsyncEventHandler(UpdateUICommStatusAsyncEvent);
                }
                if ((UpdateUIDeviceStatusAsyncEvent != null)
                    && (UpdateUIDeviceStatusAsyncEvent.GetInvocationList().Length == 1))
                {
                    delegateGCHandleList.Add(GCHandle.Alloc(UpdateUIDeviceStatusAsyncEvent, GCHandleType.Pinned));
                    ret &= RegisterUpdateUIDeviceStatusAsyncEventHandler(UpdateUIDeviceStatusAsyncEvent);
                }
            }

            return ret;
        }
        /// <summary>
        /// Register SDC communcation interface
        /// </summary>
        /// <returns></returns>
        protected bool RegisterCommunicationSupport()
        {
            bool ret = true;

            // All five communication callbacks must be present, each with a single subscriber,
            // before any is registered. The result is then the AND of the five native registration
            // results.
            if ((CommunicationSupport != null)
                && (CommunicationSupport.HandleCommRetrySyncEvent != null)
                && (CommunicationSupport.HandleCommRetrySyncEvent.GetInvocationList().Length == 1)
                && (CommunicationSupport.NotifyCommErrorResponseCodeSyncEvent != null)
                && (CommunicationSupport.NotifyCommErrorResponseCodeSyncEvent.GetInvocationList().Length == 1)
                && (CommunicationSupport.NotifyErrorResponseCodeSyncEvent != null)
                && (CommunicationSupport.NotifyErrorResponseCodeSyncEvent.GetInvocationList().Length == 1)
                && (CommunicationSupport.NotifyHostNoResponseSyncEvent != null)
                && (CommunicationSupport.NotifyHostNoResponseSyncEvent.GetInvocationList().Length == 1)
                && (CommunicationSupport.NotifyUIAbnormalDeviceStatusSyncEvent != null)
                && (CommunicationSupport.NotifyUIAbnormalDeviceStatusSyncEvent.GetInvocationList().Length == 1))
            {
                delegateGCHandleList.Add(GCHandle.Alloc(CommunicationSupport.HandleCommRetrySyncEvent, GCHandleType.Pinned));
                ret &= RegisterHandleCommRetrySyncEventHandler(CommunicationSupport.HandleCommRetrySyncEvent);

                delegateGCHandleList.Add(GCHandle.Alloc(CommunicationSupport.NotifyCommErrorResponseCodeSyncEvent, GCHandleType.Pinned));
                ret &= RegisterNotifyCommErrorResponseCodeSyncEventHandler(CommunicationSupport.NotifyCommErrorResponseCodeSyncEvent);

                delegateGCHandleList.Add(GCHandle.Alloc(CommunicationSupport.NotifyErrorResponseCodeSyncEvent, GCHandleType.Pinned));
                ret &= RegisterNotifyErrorResponseCodeSyncEventHandler(CommunicationSupport.NotifyErrorResponseCodeSyncEvent);

                delegateGCHandleList.Add(GCHandle.Alloc(CommunicationSupport.NotifyHostNoResponseSyncEvent, GCHandleType.Pinned));
                ret &= RegisterNotifyHostNoResponseSyncEventHandler(CommunicationSupport.NotifyHostNoResponseSyncEvent);

                delegateGCHandleList.Add(GCHandle.Alloc(CommunicationSupport.NotifyUIAbnormalDeviceStatusSyncEvent, GCHandleType.Pinned));
                ret &= RegisterNotifyUIAbnormalDeviceStatusSyncEventHandler(CommunicationSupport.NotifyUIAbnormalDeviceStatusSyncEvent);
            }
            else
            {
                ret = false;
            }

            return ret;
        }
        /// <summary>
        /// Register SDC method support interface
        /// </summary>
        /// <returns></returns>
        protected bool RegisterMethodSupport()
        {
            bool ret = true;

            // MethodSupport is not null-checked here; StartSDCModule calls this only when it is
            // set. Each callback is optional, so the result is false only when a native
            // registration itself returns false.
            if ((MethodSupport.CloseMethodDialogSyncEvent != null)
                && (MethodSupport.CloseMethodDialogSyncEvent.GetInvocationList().Length == 1))
            {
                delegateGCHandleList.Add(GCHandle.Alloc(MethodSupport.CloseMethodDialogSyncEvent, GCHandleType.Pinned));
                ret &= RegisterCloseMethodDialogSyncEventHandler(MethodSupport.CloseMethodDialogSyncEvent);
            }
            if ((MethodSupport.ConstructMethodMenuSyncEvent != null)
                && (MethodSupport.ConstructMethodMenuSyncEvent.GetInvocationList().Length == 1))
            {
                delegateGCHandleList.Add(GCHandle.Alloc(MethodSupport.ConstructMethodMenuSyncEvent, GCHandleType.Pinned));
                ret &= RegisterConstructMethodMenuSyncEventHandler(MethodSupport.ConstructMethodMenuSyncEvent);
            }
            if ((MethodSupport.ConstructMethodDialogSyncEvent != null)
                && (MethodSupport.ConstructMethodDialogSyncEvent.GetInvocationList().Length == 1))
            {
                delegateGCHandleList.Add(GCHandle.Alloc(MethodSupport.ConstructMethodDialogSyncEvent, GCHandleType.Pinned));
                ret &= RegisterConstructMethodDialogSyncEventHandler(MethodSupport.ConstructMethodDialogSyncEvent);
            }
            if ((MethodSupport.GetUIImageSizeSyncEvent != null)
                && (MethodSupport.GetUIImageSizeSyncEvent.GetInvocationList().Length == 1))
            {
                delegateGCHandleList.Add(GCHandle.Alloc(MethodSupport.GetUIImageSizeSyncEvent, GCHandleType.Pinned));
                ret &= RegisterGetUIImageSizeSyncEventHandler(MethodSupport.GetUIImageSizeSyncEvent);
            }
            if ((MethodSupport.GetUIStringSizeSyncEvent != null)
                && (MethodSupport.GetUIStringSizeSyncEvent.GetInvocationList().Length == 1))
            {
                delegateGCHandleList.Add(GCHandle.Alloc(MethodSupport.GetUIStringSizeSyncEvent, GCHandleType.Pinned));
                ret &= RegisterGetUIStringSizeSyncEventHandler(MethodSupport.GetUIStringSizeSyncEvent);
            }
            if ((MethodSupport.ShowMethodsDataSyncEvent != null)
                && (MethodSupport.ShowMethodsDataSyncEvent.GetInvocationList().Length == 1))
            {
                delegateGCHandleList.Add(GCHandle.Alloc(MethodSupport.ShowMethodsDataSyncEvent, GCHandleType.Pinned));
                ret &= RegisterShowMethodsDataSyncEventHandler(MethodSupport.ShowMethodsDataSyncEvent);
            }
            if ((MethodSupport.VariableChangeWarningSyncEvent != null)
                && (MethodSupport.VariableChangeWarningSyncEvent.GetInvocationList().Length == 1))
            {
                delegateGCHandleList.Add(GCHandle.Alloc(MethodSupport.VariableChangeWarningSyncEvent, GCHandleType.Pinned));
                ret &= RegisterVariableChangeWarningSyncEventHandler(MethodSupport.VariableChangeWarningSyncEvent);
            }
            if ((MethodSupport.NotifyMethodExecutingEvent != null)
                && (MethodSupport.NotifyMethodExecutingEvent.GetInvocationList().Length == 1))
            {
                delegateGCHandleList.Add(GCHandle.Alloc(MethodSupport.NotifyMethodExecutingEvent, GCHandleType.Pinned));
                ret &= RegisterNotifyMethodExecutingEventHandler(MethodSupport.NotifyMethodExecutingEvent);
            }

            return ret;
        }
        /// <summary>
        /// Register SDC thread interface
        /// </summary>
        /// <returns></returns>
        protected bool RegisterThreadSupport()
        {
            return true;
        }
        /// <summary>
        /// Register SDC log interface
        /// </summary>
        /// <returns></returns>
        protected bool RegisterLogSupport()
        {
            bool ret = true;
            // The log callback is required. A null GeneralLogEvent throws at GetInvocationList,
            // and StartSDCModule catches that and records it as a log registration failure, bit 2.
            if ((LogSupport != null)
                && (LogSupport.GeneralLogEvent.GetInvocationList().Length == 1))
            {
                delegateGCHandleList.Add(GCHandle.Alloc(LogSupport.GeneralLogEvent, GCHandleType.Pinned));
                ret &= RegisterGeneralLogEventHandler(LogSupport.GeneralLogEvent);
            }
            else
            {
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Register sdc file support
        /// </summary>
        /// <returns></returns>
        protected bool RegisterFileSupport()
        {
            return false;
        }
        /// <summary>
        /// Release list
        /// </summary>
        protected void ReleaseDelegateList()
        {
            // Freeing lets the garbage collector reclaim the delegates. Clearing the list keeps a
            // later call from freeing the same handles twice.
            foreach (GCHandle gchandle in delegateGCHandleList)
            {
                gchandle.Free();
            }
            delegateGCHandleList.Clear();
        }
        /// <summary>
        /// Release list
        /// </summary>
        protected void ReleaseOnceDelegateList()
        {
            // StartSDCModule calls this before re-registering the device-dependent callbacks, and
            // CloseSDCModule calls it at the end of a close.
            foreach (GCHandle gchandle in delegateOnceGCHandleList)
            {
                gchandle.Free();
            }
            delegateOnceGCHandleList.Clear();
        }
        #endregion

        #region Dlls import
        /// <summary>
        /// Dll import implements export function of SDCDLL
        /// </summary>
        /// <param name="currentSDCDLL"></param>
        /// <param name="DDlanguageCode"></param>
        /// <param name="DDLibraryPath"></param>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        [DllImport("SDCDll.dll")]
        protected static extern uint StartSDCDLL(ref SDCDLL currentSDCDLL, [MarshalAs(UnmanagedType.LPWStr)]string DDlanguageCode
            , [MarshalAs(UnmanagedType.LPWStr)]string DDLibraryPath, DeviceIdentity deviceID);
        /// <summary>
        /// Returns whether the native library closed. CloseSDCModule ignores the result and always
        /// continues with deregistration.
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern bool CloseSDCDLL();
        /// <summary>
        /// CloseSDCModule calls this with false before deregistering, and StartSDCModule calls it
        /// with true before starting the library.
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern void EnableSupportModules(bool isEnableSupportModules);
        /// <summary>
        /// Only SetUpdatePeriod calls this, with the value in milliseconds.
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern void SetUpdatePeriodStatic(int updatePeriod);

        /// <summary>
        /// The public pause and continue methods forward to these two calls with no state check, so
        /// pausing before start or after close is left to the native side.
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern void PauseSDCMainThreads();
        [DllImport("SDCDll.dll")]
        protected static extern void ContinueSDCMainThreads();
        /// <summary>
        /// Each deregistration returns a success flag that CloseSDCModule ignores, so a failed step
        /// does not stop the steps after it.
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern bool DeregisterModuleSupport();
        [DllImport("SDCDll.dll")]
        protected static extern bool DeregisterCommSupport();
        [DllImport("SDCDll.dll")]
        protected static extern bool DeregisterThreadSupport();
        [DllImport("SDCDll.dll")]
        protected static extern bool DeregisterMethodSupport();
        [DllImport("SDCDll.dll")]
        protected static extern bool DeregisterLogSupport();
        [DllImport("SDCDll.dll")]
        protected static extern bool DeregisterFileSupport();
        /// <summary>
        /// Delegates passed with FunctionPtr become native function pointers that the library can
        /// call later, which is why each one is kept in a GCHandle list until close.
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterIsAppCommunicationEnabledSyncEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] IsAppCommunicationEnabledSyncEventHandler isAppCommunicationEnabledEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterSendCommandSyncEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] SendCommandSyncEventHandler sendCommandEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterNotifyUIUpdateAsyncEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] NotifyUIUpdateAsyncEventHandler notifyUIUpdateEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterDisableAppCommunicationRequestSyncEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] DisableAppCommunicationRequestSyncEventHandler disableAppCommunicationRequestEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterEnableAppCommunicationRequestSyncEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] EnableAppCommunicationRequestSyncEventHandler enableAppCommunicationRequestEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterHandleCommRetrySyncEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] HandleCommRetrySyncEventHandler handleCommRetrySyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterNotifyCommErrorResponseCodeSyncEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] NotifyCommErrorResponseCodeSyncEventHandler notifyCommErrorResponseCodeSyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterNotifyErrorResponseCodeSyncEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] NotifyErrorResponseCodeSyncEventHandler notifyErrorResponseCodeSyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterNotifyHostNoResponseSyncEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] NotifyHostNoResponseSyncEventHandler notifyHostNoResponseSyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterNotifyUIAbnormalDeviceStatusSyncEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] NotifyUIAbnormalDeviceStatusSyncEventHandler notifyUIAbnormalDeviceStatusSyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterNotifyUIDeviceStatusUpdateExtendTabAsyncEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] NotifyUIDeviceStatusUpdateExtendTabAsyncEventHandler NotifyUIDeviceStatusUpdateExtendTabAsyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterUpdateUICommStatusAsyncEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] UpdateUICommStatusAsyncEventHandler UpdateUICommStatusAsyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterUpdateUIDeviceStatusAsyncEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] UpdateUIDeviceStatusAsyncEventHandler UpdateUIDeviceStatusAsyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterSDCModuleOperatingInfoEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] SDCModuleOperatingInfoEventHandler sdcModuleOperatingInfoEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterSystemSleepEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] SystemSleepEventHandler systemSleepEvent);
        /// <summary>
        /// The method-support registrations take no MarshalAs attribute. The default marshaling of
        /// a delegate parameter still hands the native side a function pointer.
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterCloseMethodDialogSyncEventHandler(
            CloseMethodDialogSyncEventHandler closeMethodDialogSyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterVariableChangeWarningSyncEventHandler(
            VariableChangeWarningSyncEventHandler variableChangeWarningSyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterConstructMethodDialogSyncEventHandler(
            ConstructMethodDialogSyncEventHandler constructMethodDialogSyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterConstructMethodMenuSyncEventHandler(
            ConstructMethodMenuSyncEventHandler constructMenuDialogSyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterShowMethodsDataSyncEventHandler(
            ShowMethodsDataSyncEventHandler showMethodsDataSyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterGetUIImageSizeSyncEventHandler(
            GetUIImageSizeSyncEventHandler getUIImageSizeSyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterGetUIStringSizeSyncEventHandler(
            GetUIStringSizeSyncEventHandler getUIStringSizeSyncEvent);
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterNotifyMethodExecutingEventHandler(
            NotifyMethodExecutingEventHandler notifyMethodExecutingEvent);
        /// <summary>
        /// The log callback is registered in RegisterLogSupport. Its handle is stored in the
        /// long-lived list and freed only by CloseSDCModule.
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern bool RegisterGeneralLogEventHandler(
            [MarshalAs(UnmanagedType.FunctionPtr)] GeneralLogEventHandler generalLogEvent);

        #endregion

        #region delegates
        /// <summary>
        /// Disable application communicate request delegate
        /// </summary>
        protected delegate void DisableAppCommunicationRequestSyncEventHandler();
        /// <summary>
        /// Enable application communicate request delegate
        /// </summary>
        protected delegate void EnableAppCommunicationRequestSyncEventHandler();
        /// <summary>
        /// Ask application if is autocommincating
        /// </summary>
        /// <param name="isAppCommEnabled"></param>
        protected delegate void IsAppCommunicationEnabledSyncEventHandler(out bool isAppCommEnabled);
        /// <summary>
        /// Notify UI extended tab device status update
        /// </summary>
        public delegate void NotifyUIDeviceStatusUpdateExtendTabAsyncEventHandler();
        /// <summary>
        /// Update UI communcation status
        /// </summary>
        /// <param name="commStatus"></param>
        public delegate void UpdateUICommStatusAsyncEventHandler(byte commStatus);
        /// <summary>
        /// Update UI deviceStatus
        /// </summary>
        /// <param name="deviceStatus"></param>
        public delegate void UpdateUIDeviceStatusAsyncEventHandler(byte deviceStatus);
        #endregion
    }
}
