/*
 * Drives a fieldbus communication module (Foundation Fieldbus H1 or Profibus PA) through a
 * process-wide singleton that starts and stops a separate service executable and talks to it over
 * an IPC channel. Setup runs in order: FieldbusClientIpcCreateProc opens the IPC client and
 * launches the service process, FieldbusCommModuleInit initialises the module once, and
 * FieldbusProtocolStackConfig configures the stack for the chosen bus type. Once a device address
 * is connected, StartToReadProcessInfo queues unit and value reads on a background XAsyncWorker.
 * Those reads update one shared ProcessVariable and raise change events. Read failures go through
 * GetParamReadWriteErrorInfo, which maps error codes to messages, counts retries, empties the work
 * queue and fires offline events. Static flags record which setup steps are done, and Dispose
 * resets them so the whole sequence can run again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALBERA.Core;
using VALBERA.Resources;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Diagnostics;
using SelreFen.IO.Log;
using SelreFen.OS;
using SelreFen.OS.Async;
using SelreFen.Protocols.Universal;
using SelreFen.Application.Core;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace VALBERA.Module.Fieldbus
{
    public sealed partial class FieldbusService
    {
        #region events
        /// <summary>
        /// Raised by TriggerDeviceOnlineEvent and TriggerEvent with the connection state and any
        /// pending error text for the current device.
        /// </summary>
        public delegate void DeviceOnlineHander(bool connnected, string errorInfo);
        public event DeviceOnlineHander DeviceOnlineEvent = null;

        /// <summary>
        /// Raised whenever the shared ProcessVariable gets a new name, device type or unit, with
        /// that same instance as the argument.
        /// </summary>
        public delegate void OnFieldbusProcessItemChangedEventHandler(ProcessVariable item);
        public event OnFieldbusProcessItemChangedEventHandler OnFieldbusProcessItemChangedEvent = null;
        /// <summary>
        /// Raised at most once per reset of the offline tip counter, with the current device type
        /// name.
        /// </summary>
        public delegate void OnNotifyDeviceOfflineEvetHandler(string deviceType);
        public event OnNotifyDeviceOfflineEvetHandler OnNotifyDeviceOfflineEvent = null;

        /// <summary>
        /// Raised each time the module is reported offline, either through FieldbusModuleIsOnline
        /// being set to false or through error code -4.
        /// </summary>
        public delegate void OnNotifyFieldbusModuleOfflineEvetHandler(String notifyInfo);
        public event OnNotifyFieldbusModuleOfflineEvetHandler OnNotifyFieldbusModuleOfflineEvent = null;

        public delegate void OnNotifyDeviceStatusEvetHandler(String deviceStatusInfo);
        public event OnNotifyDeviceStatusEvetHandler OnNotifyDeviceStatusEvet = null;

        /// <summary>
        /// Forwards status text to subscribers and does nothing when no handler is attached.
        /// </summary>
        public void TriggerOnNotifyDeviceStatusEvet(string notifyInfo)
        {
            if (OnNotifyDeviceStatusEvet != null)
            {
                OnNotifyDeviceStatusEvet(notifyInfo);
            }
        }

        /// <summary>
        /// Passes the caller's values straight to subscribers, then drops the error text stored on
        /// the shared ProcessVariable so the same error is not reported twice.
        /// </summary>
        public void TriggerDeviceOnlineEvent(bool connnected, string errorInfo)
        {
            if (DeviceOnlineEvent != null)
            {
                DeviceOnlineEvent(connnected, errorInfo);
                // This clears the stored error only when a subscriber exists, so with no handler
                // the error text stays until another path resets it.
                if (!string.IsNullOrEmpty(_ProcessVariable.errInfo))
                {
                    _ProcessVariable.errInfo = null;
                }
            }
        }

        /// <summary>
        /// Tears down the current connection and announces the device as offline, but only for the
        /// first call after the tip counter is reset through FieldbusModuleOfflineTipCount.
        /// </summary>
        public void TriggerOnNotifyDeviceOfflineEvent()
        {
            if (OnNotifyDeviceOfflineEvent != null)
            {
                // The counter acts as a one-shot gate: it goes from 0 to 1 here and stays there,
                // so repeated read failures raise only one offline notice.
                if (fieldbusDeviceOfflineTipCount == 0)
                {
                    // The connection is cleared first so that TriggerEvent then reports address 0,
                    // which subscribers receive as disconnected.
                    ClearConnectedDevices();
                    TriggerEvent();

                    LogHelper.WriteDebug(typeof(FieldbusService), "TriggerOnNotifyDeviceOfflineEvent()---");
                    // CurrentConnectDeviceTypeName is a public field that outside code sets; it is
                    // passed on as it is, possibly still empty.
                    OnNotifyDeviceOfflineEvent(CurrentConnectDeviceTypeName);
                    fieldbusDeviceOfflineTipCount++;
                }
            }
        }

        /// <summary>
        /// Passes the same fixed text that GetParamReadWriteErrorInfo stores as error info for code
        /// -4, so both paths give subscribers identical input.
        /// </summary>
        public void TriggerOnNotifyFieldbusModuleOfflineEvent()
        {
            if (OnNotifyFieldbusModuleOfflineEvent != null)
            {
                string notifyInfo = "Fieldbus_CommModulePoweroff";
                OnNotifyFieldbusModuleOfflineEvent(notifyInfo);
            }
        }

        public void TriggerFieldbusProcessItemChangedEvent(ProcessVariable item)
        {
            if (OnFieldbusProcessItemChangedEvent != null)
            {
                OnFieldbusProcessItemChangedEvent(item);
            }
        }
        #endregion

        #region internal properties
        /// <summary>
        /// Lazily builds the single instance; the private constructor starts the async worker and
        /// sets the service executable path, so the first access has side effects.
        /// </summary>
        public static FieldbusService Entity
        {
            get
            {
                // Double-checked locking: the outer test avoids the lock on later calls, and the
                // inner test stops two racing threads from each building an instance; _Entity is
                // volatile so the published reference is seen fully built.
                if (_Entity == null)
                {
                    lock (syncObj)
                    {
                        if (_Entity == null)
                        {
                            _Entity = new FieldbusService();
                        }
                    }
                }
                return _Entity;
            }
        }

        /// <summary>
        /// Command channel used by the version, online-test and reset requests; while it is null
        /// those methods skip the request and return their failure or default code.
        /// </summary>
        private IDispatcher dispatcher = null;
        public IDispatcher Dispatcher
        {
            get
            {
                return dispatcher;
            }
            set
            {
                dispatcher = value;
            }
        }

        private bool fieldbusModuleIsOnline = false;
        /// <summary>
        /// Setting false fires the module-offline event on every set, even when the value was
        /// already false; setting true only rearms the module tip counter, not the device one.
        /// </summary>
        public bool FieldbusModuleIsOnline
        {
            get
            {
                return fieldbusModuleIsOnline;
            }
            set
            {
                fieldbusModuleIsOnline = value;
                if (!value)
                {
                    LogHelper.WriteDebug(typeof(FieldbusService), "FieldbusModuleIsOnline.TriggerOnNotifyFieldbusModuleOfflineEvent()---");
                    TriggerOnNotifyFieldbusModuleOfflineEvent();
                }
                else
                    fieldbusModuleOfflineTipCount = 0;
            }
        }

        /// <summary>
        /// One-shot counters for offline notices; only the device counter is checked here, by
        /// TriggerOnNotifyDeviceOfflineEvent.
        /// </summary>
        private byte fieldbusDeviceOfflineTipCount = 0;
        private byte fieldbusModuleOfflineTipCount = 0;

        /// <summary>
        /// Writing here sets both counters together, so assigning 0 also rearms the device-offline
        /// notice.
        /// </summary>
        public byte FieldbusModuleOfflineTipCount
        {
            get
            {
                return fieldbusModuleOfflineTipCount;
            }
            set
            {
                fieldbusModuleOfflineTipCount = value;
                fieldbusDeviceOfflineTipCount = value;
            }
        }

        private bool fieldbusModuleIsUpdate = false;
        public bool FieldbusModuleIsUpdate
        {
            get
            {
                return fieldbusModuleIsUpdate;
            }
            set
            {
                fieldbusModuleIsUpdate = value;
            }
        }


        /// <summary>
        /// Static serial client shared with other code; FieldbusCommModuleInit closes it if open
        /// before it initialises the module.
        /// </summary>
        private static iSerialCommClient client = null;
        public static iSerialCommClient SerialCommClient
        {
            get { return client; }
            set { client = value; }
        }

        /// <summary>
        /// Records that the IPC client channel exists; FieldbusClientIpcCreateProc sets it and
        /// Dispose clears it after closing the channel.
        /// </summary>
        private static bool ipcCreateFlag = false;

        /// <summary>
        /// Asks the module for its firmware version string and returns 0 with the text in
        /// FFVession, or -1 when there is no dispatcher, no response or an unexpected reply length.
        /// </summary>
        public short GetFieldbusFFVersionInfo(out string FFVession)
        {
            FFVession = string.Empty;

            if (dispatcher != null)
            {
                byte[] request = { 0x03,0x0F,0x06,0x00,0x25,0xC4 };
                iUniversalCommand command = new iUniversalCommand(request);
                var response = dispatcher.Execute(command, new iUniversalPolicy(500)) as iUniversalResponse;

                if ((response != null) && !string.IsNullOrEmpty(response.DataStr))
                {
                    CommModuleVersionInfo CMVSInfo = new CommModuleVersionInfo();
                    // Only a reply of exactly 150 bytes is decoded; from it, the 144 bytes after
                    // the first 4 are mapped onto CommModuleVersionInfo.
                    if (response.DataBytes.Length == 150)
                    {
                        CMVSInfo = (CommModuleVersionInfo)FieldbusIpcComm.BytesToStuct(response.DataBytes.Skip(4).Take(144).ToArray(), CMVSInfo.GetType());
                        // The first 64 bytes of the firmware field are read as UTF-8, every NUL is
                        // removed and the rest is trimmed, so a zero-padded field gives only its
                        // printable text.
                        FFVession = Encoding.UTF8.GetString(CMVSInfo.m_szFirmwareVersionString, 0, 64).Replace("\0", "").Trim();
                        return 0;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns 0 only when the module replies with exactly 12 data bytes; a missing, empty or
        /// differently sized reply returns -1.
        /// </summary>
        public short FieldbusModuleOnlineTest()
        {
            if (dispatcher != null)
            {
                byte[] request = { 0x05, 0x04, 0x08, 0x00, 0x02, 0x00, 0x00, 0x10 };
                iUniversalCommand command = new iUniversalCommand(request);
                var response = dispatcher.Execute(command, new iUniversalPolicy(500)) as iUniversalResponse;

                if ((response != null) && !string.IsNullOrEmpty(response.DataStr))
                {
                    if (response.DataBytes.Length == 12)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Sends the reset request when a dispatcher exists; every path, with or without a
        /// response, returns 0.
        /// </summary>
        public short FieldbusModuleReset()
        {
            if (dispatcher != null)
            {
                byte[] request = { 0x01, 0x02, 0x06, 0x00, 0x2c, 0x02 };
                iUniversalCommand command = new iUniversalCommand(request);
                var response = dispatcher.Execute(command, new iUniversalPolicy(500)) as iUniversalResponse;

                if ((response != null) && !string.IsNullOrEmpty(response.DataStr))
                {
                    return 0;
                }
                else
                {
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same request-and-decode pattern as GetFieldbusFFVersionInfo, but it also returns the
        /// serial number and hardware revision as decimal strings; all three outputs start empty so
        /// callers get empty strings on -1.
        /// </summary>
        public short GetFieldbusPAVersionInfo(out string paVersionInfo, out string sn, out string hardwareVersion)
        {
            hardwareVersion = sn = paVersionInfo = string.Empty;

            if (dispatcher != null)
            {
                byte[] request = { 0x04, 0x0E, 0x06, 0x00, 0xD8, 0xC9 };
                iUniversalCommand command = new iUniversalCommand(request);
                var response = dispatcher.Execute(command, new iUniversalPolicy(500)) as iUniversalResponse;

                if ((response != null) && !string.IsNullOrEmpty(response.DataStr))
                {
                    CommModuleVersionInfo CMVSInfo = new CommModuleVersionInfo();
                    if (response.DataBytes.Length == 150)
                    {
                        CMVSInfo = (CommModuleVersionInfo)FieldbusIpcComm.BytesToStuct(response.DataBytes.Skip(4).Take(144).ToArray(), CMVSInfo.GetType());
                        paVersionInfo = Encoding.UTF8.GetString(CMVSInfo.m_szFirmwareVersionString, 0, 64).Replace("\0", "").Trim();
                        // Numeric struct fields are turned into text with ToString, so the serial
                        // number is shown in decimal, not padded.
                        sn = CMVSInfo.m_unSerialDeviceNumber.ToString();
                        hardwareVersion = CMVSInfo.m_unHardwareRevision.ToString();
                        return 0;
                    }
                }
            }
            return -1;
        }

        #endregion
        #region ipc

        /// <summary>
        /// Stops the service executable. A forced stop kills it, waits 500 ms and kills again if it
        /// is still alive. A normal stop runs only after this instance started the process, asks it
        /// to close over IPC when the channel answers, waits 1 s, and kills it only if it is still
        /// running.
        /// </summary>
        public void IpcServerCloseProc(bool forceKill)
        {
            if (forceKill)
            {
                if (CEProcess.IsRunning(process.StartInfo.FileName))
                {
                    CEProcess.Kill(process.StartInfo.FileName);
                    System.Threading.Thread.Sleep(500);
                    if (CEProcess.IsRunning(process.StartInfo.FileName))
                    {
                        CEProcess.Kill(process.StartInfo.FileName);
                    }
                }
            }
            else
            {
                if (_IsServiceProcessStartFlag)
                {
                    if (CEProcess.IsRunning(process.StartInfo.FileName))
                    {
                        // The close request is sent only after a successful comm test, so an
                        // unresponsive service goes straight to the kill check below.
                        if (FieldbusIpcApi.IpcCommTest(IPC_TEST_CODE.IPC_COMM_TEST))
                        {
                            FieldbusIpcApi.IpcCommTest(IPC_TEST_CODE.IPC_CLOSE);
                            System.Threading.Thread.Sleep(1000);
                        }
                        if (CEProcess.IsRunning(process.StartInfo.FileName))
                        {
                            CEProcess.Kill(process.StartInfo.FileName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts the service executable once per lifetime of the start flag. Before starting, it
        /// removes any earlier copy: with more than one copy running, it kills by path until none
        /// runs; with one, it tries a polite IPC close first. The start in finally runs even when
        /// the cleanup throws, but only when bl is true.
        /// </summary>
        public void IpcServerStartProc(Boolean bl)
        {
            if (!_IsServiceProcessStartFlag)
            {
                try
                {
                    CEProcessInfo[] elProcessInfo = CEProcess.GetProcesses();
                    // Counts processes whose full path matches the executable path exactly, so a
                    // copy started from another folder is not counted.
                    byte processNum = 0;
                    foreach (CEProcessInfo elInfo in elProcessInfo)
                    {
                        if (elInfo.FullPath == process.StartInfo.FileName)
                        {
                            processNum++;
                        }
                    }

                    if (processNum > 1)
                    {
                        foreach (CEProcessInfo elInfo in elProcessInfo)
                        {
                            if (elInfo.FullPath == process.StartInfo.FileName)
                            {
                                // Each kill targets the path, not a single process, so the loop
                                // stops at the first match found not running, which means the
                                // copies are gone.
                                if (CEProcess.IsRunning(process.StartInfo.FileName))
                                {
                                    CEProcess.Kill(process.StartInfo.FileName);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (CEProcess.IsRunning(process.StartInfo.FileName))
                        {
                            if (FieldbusIpcApi.IpcCommTest(IPC_TEST_CODE.IPC_COMM_TEST))
                            {
                                FieldbusIpcApi.IpcCommTest(IPC_TEST_CODE.IPC_CLOSE);
                                System.Threading.Thread.Sleep(1000);
                            }
                            if (CEProcess.IsRunning(process.StartInfo.FileName))
                            {
                                CEProcess.Kill(process.StartInfo.FileName);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteDebug(typeof(FieldbusService), "Fieldbus IpcServerStart error info: " + ex.Message + ex.StackTrace);
                }
                finally
                {
                    // The short pauses before and after Start give the old process time to exit
                    // and the new one time to come up before the caller tests the IPC channel.
                    if (bl)
                    {
                        System.Threading.Thread.Sleep(100);
                        bool b = process.Start();
                        // The flag is set whatever Start returned, so a failed start still counts
                        // as started for later calls to this method and to IpcServerCloseProc.
                        _IsServiceProcessStartFlag = true;
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }
            else
            {
                // When the service was already started, this branch only logs that it has stopped;
                // it does not restart it.
                if (!CEProcess.IsRunning(process.StartInfo.FileName))
                {
                    LogHelper.WriteDebug(typeof(FieldbusService), "Fieldbus ============FieldbusService.exe has been stopped!==============");
                }
            }
        }

        public static bool IpcCreateFlag
        {
            get { return ipcCreateFlag; }
            set { ipcCreateFlag = value; }
        }

        /// <summary>
        /// Returns 0 on success, on repeated calls and when an exception is caught; -1 when the IPC
        /// client cannot be created; -2 when the service was started but does not pass the IPC comm
        /// test.
        /// </summary>
        public static short FieldbusClientIpcCreateProc()
        {
            if (!ipcCreateFlag)//why set flag in here ,because this function can executed many times
            {
                try
                {
                    if (FieldbusIpcComm.IpcCreate(FieldbusIpcComm.IpcName, SERVERTYPE.Client))
                    {
                        // The flag is set before the server is started and tested, so a later
                        // failure or exception does not lead to a second channel creation on the
                        // next call.
                        ipcCreateFlag = true;
                        // Pending messages are cleared before the server starts, so the comm test
                        // below does not read a stale reply.
                        FieldbusIpcComm.IpcClearMsg(SERVERTYPE.Client);
                        Entity.IpcServerStartProc(true);
                        if (Entity.IsServiceProcessStartFlag && !FieldbusIpcApi.IpcCommTest(IPC_TEST_CODE.IPC_COMM_TEST))
                        {
                            return -2;
                        }
                    }
                    else
                    {
                        return -1;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteDebug(typeof(FieldbusService), ex.StackTrace + "\n error info:" + ex.Message);
                }
            }
            return 0;
        }
        #endregion

        #region device
        /// <summary>
        /// Single background queue for device reads; many error paths call ClearList on it to stop
        /// pending reads at once.
        /// </summary>
        private XAsyncWorker asyncWorker;
        public XAsyncWorker AsyncWorker
        {
            get { return asyncWorker; }
            private set
            {
                asyncWorker = value;
            }
        }

        /// <summary>
        /// Drops the current device connection. The queue is emptied first so no pending read uses
        /// the address being removed. The device lists and the module-side entry are then removed,
        /// and the address goes back to 0. The shared ProcessVariable is reset even when no device
        /// was connected.
        /// </summary>
        public void ClearConnectedDevices()
        {
            AsyncWorker.ClearList();
            // Address 0 means no device, so the teardown runs only for a real address that is also
            // in the online list.
            if (CurrentConnectDeviceAddr > 0 && dictOnlineDevice.ContainsKey(CurrentConnectDeviceAddr))
            {
                ProcessItem.Clear();
                SetupMenuValue.Clear();
                System.Threading.Thread.Sleep(200);
                dictOnlineDevice.Remove(CurrentConnectDeviceAddr);
                if (dictOnlineDeviceProcessName.ContainsKey(CurrentConnectDeviceAddr))
                {
                    dictOnlineDeviceProcessName.Remove(CurrentConnectDeviceAddr);
                }

                // The module is told to drop the device only while it is online, to avoid an IPC
                // call to a module already known to be offline.
                if (fieldbusModuleIsOnline) FieldbusIpcApi.ClearDevice(CurrentConnectDeviceAddr);
                CurrentConnectDeviceAddr = 0;
                // Clearing the schedule flag and the per-parameter decimals makes the next device
                // start without settings from this one.
                _ConfigBlockScheduleFlag = false;
                dictProcessVariableResolution.Clear();
            }
            _ProcessVariable.Reset();
        }

        /// <summary>
        /// Runs the single-device teardown, then passes Byte.MaxValue to the module's ClearDevice
        /// call and empties both local device tables.
        /// </summary>
        public void ClearAllDevices()
        {
            ClearConnectedDevices();
            FieldbusIpcApi.ClearDevice(Byte.MaxValue);
            dictOnlineDevice.Clear();
            dictOnlineDeviceProcessName.Clear();
        }

        /// <summary>
        /// Online devices keyed by bus address; SetProcessVariableDeviceType reads the entry for
        /// the current address and throws if it is missing.
        /// </summary>
        private Dictionary<byte, FieldbusDevice> onlineDevice;
        public Dictionary<byte, FieldbusDevice> dictOnlineDevice
        {
            get { return onlineDevice; }
            private set
            {
                onlineDevice = value;
            }
        }

        /// <summary>
        /// The process-variable name last chosen for each device address, written by both
        /// SetProcessVariableName overloads.
        /// </summary>
        private Dictionary<byte, string> onlineDeviceProcessName;
        public Dictionary<byte, string> dictOnlineDeviceProcessName
        {
            get { return onlineDeviceProcessName; }
            private set
            {
                onlineDeviceProcessName = value;
            }
        }

        private Boolean _ConfigBlockScheduleFlag;


        #endregion
        #region readAndWrite
        public bool ConfigBlockScheduleFlag
        {
            get { return _ConfigBlockScheduleFlag; }
            set { _ConfigBlockScheduleFlag = value; }
        }

        /// <summary>
        /// Setting the bus type also sets the static popup title from the localised strings: the FF
        /// H1 title for Foundation Fieldbus and the Profibus PA title for any other value.
        /// </summary>
        public static FieldbusType fieldbusType
        {
            get { return _fieldbusType; }
            set
            {
                _fieldbusType = value;
                if (_fieldbusType == FieldbusType.FOUNDATION_FIELDBUS)
                {
                    ShowMessagePopupTitle = StringsManager.GetString("Fieldbus_FF_H1");
                }
                else
                {
                    ShowMessagePopupTitle = StringsManager.GetString("Fieldbus_Profibus_PA");
                }
            }
        }
        private static FieldbusType _fieldbusType;


        private byte _currentConnectDeviceAddr = 0;
        /// <summary>
        /// Starts as SinglePointMode; the service only stores this value for other code to read.
        /// </summary>
        private DeviceLinkMode _deviceLinkMode = DeviceLinkMode.SinglePointMode;

        public DeviceLinkMode FieldbusLinkMode
        {
            get { return _deviceLinkMode; }
            set { _deviceLinkMode = value; }
        }

        public byte CurrentConnectDeviceAddr
        {
            get { return _currentConnectDeviceAddr; }
            set
            {
                _currentConnectDeviceAddr = value;
            }
        }

        /// <summary>
        /// True for any nonzero address; 0 is the "no device" value used throughout this class.
        /// </summary>
        public bool DeviceIsConnected()
        {
            if (_currentConnectDeviceAddr != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Like TriggerDeviceOnlineEvent, but it computes the connected flag from the current
        /// address and sends the stored error text, then clears that text once it has been
        /// delivered.
        /// </summary>
        public void TriggerEvent()
        {
            if (DeviceOnlineEvent != null)
            {
                DeviceOnlineEvent(_currentConnectDeviceAddr != 0, _ProcessVariable.errInfo);
                if (!string.IsNullOrEmpty(_ProcessVariable.errInfo))
                {
                    _ProcessVariable.errInfo = null;
                }
            }
        }
        private bool _IsServiceProcessStartFlag = false;

        public bool IsServiceProcessStartFlag
        {
            get { return _IsServiceProcessStartFlag; }
        }
        /// <summary>
        /// Holds only the start settings for the service executable; the start, stop and kill
        /// checks all locate the process by the FileName path.
        /// </summary>
        public Process process = new Process();
        /// <summary>
        /// Private so Entity is the only way to get an instance. It sets the executable path
        /// relative to the application startup folder, creates every collection and the empty
        /// ProcessVariable, and starts the async worker, which the clear and read methods use.
        /// </summary>
        private FieldbusService()
        {
            process.StartInfo.FileName = Utility.StartupPath + "\\FieldbusService\\FieldbusService.exe";
            _IsServiceProcessStartFlag = false;

            dictOnlineDevice = new Dictionary<byte, FieldbusDevice>();
            dictOnlineDeviceProcessName = new Dictionary<byte, string>();

            CurrentConnectDeviceAddr = 0;
            _ProcessVariable = new ProcessVariable(null, null, null, null);
            dictProcessVariableResolution = new Dictionary<string, byte>();

            ProcessItem = new List<ProcessDisplayItem>();
            SetupMenuValue = new Dictionary<string, string>();

            _ConfigBlockScheduleFlag = false;
            _deviceLinkMode = DeviceLinkMode.SinglePointMode;

            AsyncWorker = new XAsyncWorker();
            AsyncWorker.Start();
        }

        private List<ProcessDisplayItem> processItem;
        public List<ProcessDisplayItem> ProcessItem
        {
            get { return processItem; }
            set { processItem = value; }
        }
        /// <summary>
        /// Both start at 4; setting Decimals also overwrites DefaultDecimals, so the two stay equal
        /// after any set.
        /// </summary>
        public byte DefaultDecimals = FiledbusDefaultDecimals;
        private byte _Decimals = FiledbusDefaultDecimals;

        public byte Decimals
        {
            get { return _Decimals; }
            set { _Decimals = value; DefaultDecimals = value; }
        }

        /// <summary>
        /// Formats a numeric string for display within FLOAT_TEXT_MAX_LENGTH characters. Empty
        /// input or text that fails to parse gives an empty string. NaN gives "----", and the two
        /// infinities give "-OL" and "+OL".
        /// </summary>
        public static string ParamRound(string value, byte decimals, bool trimZeroFlag)
        {
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    // Parsing uses the current culture, and a parse exception is logged and turns
                    // into an empty result.
                    float v = float.Parse(value);
                    if (Double.IsNaN(v))
                    {
                        return "----"; //Not a Number;
                    }
                    if (Double.IsNegativeInfinity(v))
                    {
                        return "-OL";// Negative Overflow
                    }
                    if (Double.IsPositiveInfinity(v))
                    {
                        return "+OL"; //Positive Overflow
                    }

                    if (trimZeroFlag)
                    {
                        string text = TextFormat.Format(v, FLOAT_TEXT_MAX_LENGTH, decimals);
                        // Trailing zeros are cut only when there is a decimal point: if Format
                        // gives "12.5000" the result is "12.5", and "3.0000" becomes "3"; text
                        // without a point, such as "1200", is left whole.
                        return text.Contains(".") ? text.TrimEnd('0').TrimEnd('.') : text;
                    }
                    else
                    {
                        return TextFormat.Format(v, FLOAT_TEXT_MAX_LENGTH, decimals);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteDebug(typeof(FieldbusService), ex.Message + "\n" + ex.StackTrace);
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Decimal places per parameter name; cleared when the device is disconnected.
        /// </summary>
        private Dictionary<string, byte> processVariableResolution;//key:ParameterName   value:ParameterResolution

        public Dictionary<string, byte> dictProcessVariableResolution
        {
            get { return processVariableResolution; }
            private set
            {
                processVariableResolution = value;
            }
        }

        /// <summary>
        /// Returns null while no device is connected; otherwise it fills in the device type the
        /// first time it is found empty and returns the shared instance, not a copy.
        /// </summary>
        public ProcessVariable GetProcessVariable()
        {
            if (CurrentConnectDeviceAddr == 0)
                return null;
            else
            {
                if (string.IsNullOrEmpty(_ProcessVariable.DeviceType))
                {
                    SetProcessVariableDeviceType();
                }
                return _ProcessVariable;
            }
        }

        /// <summary>
        /// Changes which parameter is being watched. Known decimals for that name are applied,
        /// subscribers are told about the change, and the choice is stored under the current device
        /// address.
        /// </summary>
        public void SetProcessVariableName(string name)
        {
            _ProcessVariable.SetName(name);
            if (dictProcessVariableResolution.ContainsKey(name))
            {
                _ProcessVariable.decimals = dictProcessVariableResolution[name];
            }
            TriggerFieldbusProcessItemChangedEvent(_ProcessVariable);
            // The indexer adds or overwrites, so a second call for the same address replaces the
            // earlier name.
            dictOnlineDeviceProcessName[_currentConnectDeviceAddr] = name;
        }

        public void SetProcessVariableName(string name, string label)
        {
            _ProcessVariable.SetName(name, label);
            if (dictProcessVariableResolution.ContainsKey(name))
            {
                _ProcessVariable.decimals = dictProcessVariableResolution[name];
            }
            TriggerFieldbusProcessItemChangedEvent(_ProcessVariable);
            dictOnlineDeviceProcessName[_currentConnectDeviceAddr] = name;
        }

        /// <summary>
        /// Chooses the text shown as device type, in order of preference: the device's PD tag, then
        /// for Profibus PA the PHYS_TAG_DESC parameter read from the device, then the device type
        /// name, and finally "---" if all are empty.
        /// </summary>
        public void SetProcessVariableDeviceType()
        {
            // Throws KeyNotFoundException if the current address is not in the online list, so it
            // must only run for a registered device.
            FieldbusDevice device = Entity.dictOnlineDevice[CurrentConnectDeviceAddr];
            
            if (string.IsNullOrEmpty(device.strDevicePdTag))
            {
                if (fieldbusType == FieldbusType.PROFIBUS_PA)
                {
                    string value = String.Empty;
                    if (FieldbusIpcApi.GetParamValue(fieldbusType, CurrentConnectDeviceAddr, "PHYS_TAG_DESC", ref value) == 0 &&
                        !string.IsNullOrEmpty(value))
                    {
                        LogHelper.WriteDebug(typeof(FieldbusService), "PHYS_TAG_DESC : " + value.Length.ToString() + "," + value);
                        _ProcessVariable.SetDeviceType(value);
                        // SetDeviceType may leave the type empty for some input, so the type name
                        // is used as a fallback when the read value produced nothing.
                        if (string.IsNullOrEmpty(_ProcessVariable.DeviceType))
                        {
                            _ProcessVariable.SetDeviceType(device.deviceTypeName);
                        }
                    }
                    else
                    {
                        _ProcessVariable.SetDeviceType(device.deviceTypeName);
                    }
                }
                else
                    _ProcessVariable.SetDeviceType(device.deviceTypeName);
            }
            else
            {
                _ProcessVariable.SetDeviceType(device.strDevicePdTag);
            }

            if (string.IsNullOrEmpty(_ProcessVariable.DeviceType))
            {
                _ProcessVariable.DeviceType = "---";
            }
            

            // Subscribers are notified even when only the "---" fallback was set.
            TriggerFieldbusProcessItemChangedEvent(_ProcessVariable);
        }

        /// <summary>
        /// Clears the shared ProcessVariable without touching the connection or the device tables.
        /// </summary>
        public void ResetProcessVariables()
        {
            _ProcessVariable.Reset();
        }

        /// <summary>
        /// Blanks the unit while a device and parameter are set, so that the next
        /// StartToReadProcessInfo queues a fresh unit read.
        /// </summary>
        public void UpdateProcessVariableUnit()
        {
            if (CurrentConnectDeviceAddr != 0)
            {
                if (_ProcessVariable.Name != null)
                {
                    _ProcessVariable.Unit = string.Empty;
                }
            }
        }

        /// <summary>
        /// Restarts polling for the current parameter. The queue and stale error are cleared, the
        /// device type is filled in if missing, a unit read is queued only when no unit is known,
        /// and a value read is queued after it. Nothing is queued without a device or a parameter
        /// name.
        /// </summary>
        public void StartToReadProcessInfo()
        {
            if (CurrentConnectDeviceAddr != 0)
            {
                AsyncWorker.ClearList();
                _ProcessVariable.errInfo = null;
                if ((_ProcessVariable.Name != null))
                {
                    if (string.IsNullOrEmpty(_ProcessVariable.DeviceType))
                    {
                        SetProcessVariableDeviceType();
                    }
                    if (string.IsNullOrEmpty(_ProcessVariable.Unit))
                    {
                        XAsyncCall _XAsyncCall = new XAsyncCall(_ProcessVariable, new XAsyncCallBack(GetProcessUnit), 1, null);
                        AsyncWorker.Add(_XAsyncCall);
                    }
                    // The failure counter is shared by the unit and value reads, so it is zeroed
                    // here before both start.
                    GetProcessValueFailedCnt = 0;
                    XAsyncCall _XAsyncCall1 = new XAsyncCall(_ProcessVariable, new XAsyncCallBack(GetProcessValue), -1, null);
                    AsyncWorker.Add(_XAsyncCall1);
                }
            }
        }

        /// <summary>
        /// Maps the PA status byte to a quality word in four equal bands: 0–63 Bad, 64–127
        /// Uncertain, 128–191 Good, 192–255 Good(Cascade). For example, 128 gives "Good". Every
        /// byte value falls in one band, so the result is never null.
        /// </summary>
        public static string GetValueStatus(byte m_unValue)
        {
            string Status = null;
            if (m_unValue <= 63)
            {
                Status = "Bad";
            }
            else if (m_unValue <= 127)
            {
                Status = "Uncertain";
            }
            else if (m_unValue <= 191)
            {
                Status = "Good";
            }
            else if (m_unValue <= 255)
            {
                Status = "Good(Cascade)";
            }
            return Status;
        }

        /// <summary>
        /// A read gives up on the fifth failure in a row, once the counter exceeds 4.
        /// </summary>
        public readonly static byte ReadParamMaxRetryTimes = 4;
        private byte GetProcessValueFailedCnt = 0;
        /// <summary>
        /// Worker callback that reads the current value. PA replies are "value,statusByte" and FF
        /// replies are "statusText,value". The status is reduced to the word before any '(' so the
        /// display shows one word. Failures whose code gives error text (result 0) are counted, and
        /// on the fifth one the value becomes "------" and the queue is emptied.
        /// </summary>
        private void GetProcessValue(XAsyncCall call, out XAsyncCallResult callResult)
        {
            callResult = default(XAsyncCallResult);
            try
            {
                ProcessVariable item = call.Param as ProcessVariable;
                if (item != null && item.Name != null)
                {
                    string value = string.Empty;
                    string value_status = string.Empty;//PA状态
                    short nRet = -1;

                    string parentParamName = null;
                    // For PA, a parameter that sits under a parent in the device menu is read
                    // through the parent's name.
                    if ((fieldbusType == FieldbusType.PROFIBUS_PA) && (parentParamName = FieldbusIpcDrawMenu.GetParentParamName(CurrentConnectDeviceAddr, item.Name)) != null)
                    {
                        nRet = FieldbusIpcApi.GetParamValue(fieldbusType, CurrentConnectDeviceAddr, parentParamName, ref value);
                    }
                    else
                    {
                        nRet = FieldbusIpcApi.GetParamValue(fieldbusType, CurrentConnectDeviceAddr, item.Name, ref value);
                    }

                    if (nRet != 0)
                    {
                        string errorInfo = null;
                        // Only result 0 is counted as a retryable failure here; the other results
                        // have already cleared the queue or raised an offline event, so the code
                        // goes on below and usually reports Failed because no value came back.
                        if (Entity.GetParamReadWriteErrorInfo(nRet, ref errorInfo) == 0)
                        {
                            item.errInfo = errorInfo;

                            callResult = XAsyncCallResult.Failed;

                            GetProcessValueFailedCnt++;
                            if (GetProcessValueFailedCnt > ReadParamMaxRetryTimes)
                            {
                                item.Value = "------";
                                item.Status = string.Empty;
                                AsyncWorker.ClearList();
                            }

                            return;
                        }
                    }

                    // Any read that gets past the error handling resets the retry count, and a
                    // fully successful call also resets the IPC error count.
                    GetProcessValueFailedCnt = 0;
                    if (nRet == 0)
                    {
                        ipcCommErrorCnt = 0;
                    }

                    if (!string.IsNullOrEmpty(value))
                    {
                        List<string> valueEx = new List<string>(); //状态和实际值
                        valueEx = new List<string>(value.Split(','));
                        if (fieldbusType == FieldbusType.PROFIBUS_PA)
                        {
                            // PA example: "12.3,128" gives Value "12.3" and Status "Good"; when
                            // there is no comma the status is left as it was.
                            item.Value = valueEx[0];

                            if (valueEx.Count > 1)
                            {
                                value_status = valueEx[1];
                                if (!string.IsNullOrEmpty(value_status))
                                {
                                    // Byte.Parse throws on text that is not 0–255, and the catch
                                    // below turns that into a Failed result.
                                    byte m_unValue = Byte.Parse(value_status);
                                    item.Status = GetValueStatus(m_unValue);
                                }
                            }
                        }
                        else
                        {
                            // An FF reply without a comma throws here on index 1 and is reported
                            // as Failed by the catch.
                            item.Value = valueEx[1];
                            item.Status = valueEx[0];
                            // "Good(Not Cascade)" is shown as "Bad"; any other FF status is kept
                            // and shortened below.
                            if (item.Status.Equals("Good(Not Cascade)"))
                            {
                                item.Status = "Bad";
                            }
                        }

                        if (!string.IsNullOrEmpty(item.Status))
                        {
                            List<string> statusEx = new List<string>();//状态
                            // Cuts at the first '(' so "Good(Cascade)" becomes "Good" and
                            // "Uncertain" stays as it is.
                            statusEx = new List<string>(item.Status.Split('('));
                            if (statusEx.Count > 0)
                            {
                                item.Status = statusEx[0];
                            }
                        }

                        callResult = XAsyncCallResult.Succeeded;
                    }
                    else
                    {
                        // An empty reply with a zero return code is still a failure, but it is not
                        // counted toward the retry limit.
                        callResult = XAsyncCallResult.Failed;
                    }
                }
            }
            catch
            {
                callResult = XAsyncCallResult.Failed;
            }
        }

        /// <summary>
        /// Worker callback that reads the unit code of the current parameter and turns it into a
        /// unit name. PA puts the code in the first comma field and FF in the second. It uses the
        /// same failure counter and limit as GetProcessValue, and on the fifth failure it sets an
        /// empty unit.
        /// </summary>
        private void GetProcessUnit(XAsyncCall call, out XAsyncCallResult callResult)
        {
            callResult = default(XAsyncCallResult);
            try
            {
                ProcessVariable item = call.Param as ProcessVariable;
                if (item != null && item.Name != null)
                {
                    string value = null;
                    short nRet = FieldbusIpcApi.GetParamUnit(fieldbusType, CurrentConnectDeviceAddr, item.Name, ref value);
                    
                    if (nRet != 0)
                    {
                        string errorInfo = null;
                        if (Entity.GetParamReadWriteErrorInfo(nRet,ref errorInfo) == 0)
                        {
                            item.errInfo = errorInfo;

                            callResult = XAsyncCallResult.Failed;

                            GetProcessValueFailedCnt++;
                            if (GetProcessValueFailedCnt > ReadParamMaxRetryTimes)
                            {
                                item.Unit = string.Empty;
                                AsyncWorker.ClearList();
                            }

                            return;
                        }
                    }

                    // An empty reply leaves the list empty, so neither branch below sets a unit,
                    // yet the call still reports success and raises the change event.
                    List<string> ValueInfo = new List<string>();
                    if(!string.IsNullOrEmpty(value))
                        ValueInfo = new List<string>(value.Split(','));

                    if (fieldbusType == FieldbusType.PROFIBUS_PA)
                    {
                        if(!string.IsNullOrEmpty(value))
                        {
                            string unit = ValueInfo[0].Trim();
                            unit = GetUnitName(unit);
                            item.Unit = unit;
                        }
                    }
                    else
                    {
                        // FF needs at least two fields; a reply with one field leaves the unit
                        // unchanged.
                        if (ValueInfo.Count > 1)
                        {
                            string unit = ValueInfo[1].Trim();
                            unit = GetUnitName(unit);
                            item.Unit = unit;
                        }
                    }
                    TriggerFieldbusProcessItemChangedEvent(item);
                    callResult = XAsyncCallResult.Succeeded;
                }
            }
            catch
            {
                callResult = XAsyncCallResult.Failed;
            }
        }

        private byte ipcCommErrorCnt = 0;
        /// <summary>
        /// Turns a nonzero read/write code into error text and tells the caller how it was handled:
        /// 255 for an IPC failure, 1 for module power-off (-4), 2 for an FF device offline, 3 for a
        /// PA device offline, and 0 when only error text was looked up. Callers count retries only
        /// on 0.
        /// </summary>
        public byte GetParamReadWriteErrorInfo(short errorCode, ref string strErrorInfo)
        {
            // Every negative code other than -4 is treated as an IPC failure. Its own counter
            // empties the queue on the fifth failure in a row and starts again at zero.
            if (errorCode < 0 && errorCode != -4)
            {
                strErrorInfo = "Fieldbus IPC communication failure!";
                ipcCommErrorCnt++;
                if (ipcCommErrorCnt > ReadParamMaxRetryTimes)
                {
                    AsyncWorker.ClearList();
                    ipcCommErrorCnt = 0;
                }

                return 255;
            }
            else if (errorCode == -4)
            {
                // The queue is emptied before the offline event so no queued read runs against a
                // powered-off module.
                AsyncWorker.ClearList();
                strErrorInfo = "Fieldbus_CommModulePoweroff";
                LogHelper.WriteDebug(typeof(FieldbusService), "GetParamReadWriteErrorInfo.TriggerOnNotifyFieldbusModuleOfflineEvent()---");
                TriggerOnNotifyFieldbusModuleOfflineEvent();
                return 1;
            }
            else
            {
                // For FF codes other than the two handled below, strErrorInfo is left as the
                // caller passed it and 0 is returned.
                if (fieldbusType == FieldbusType.FOUNDATION_FIELDBUS)
                {
                    // On an FF device-offline code the queue is emptied, the one-shot offline
                    // notice is raised, and the worker thread pauses 300 ms before returning.
                    if (errorCode == 0x104)
                    {
                        AsyncWorker.ClearList();
                        strErrorInfo = "Fieldbus_DeviceOffline";

                        TriggerOnNotifyDeviceOfflineEvent();
                        
                        System.Threading.Thread.Sleep(300);

                        return 2;
                    }

                    // This code first gets a generic name; when the module's last error record
                    // matches it with the application-layer assembly failure and has a nonzero
                    // detail, the detail name replaces it.
                    if (errorCode == 771)
                    {
                        strErrorInfo = EasyApiErrorCode.GetEasyApiErrorName(errorCode);
                        T_EA_ERROR eaError = new T_EA_ERROR();
                        FieldbusIpcApi.GetFFErrorCodeInfo(ref eaError);
                        if (eaError.error_code == errorCode
                            && eaError.error_info == (uint)T_EA_ERROR_INFO.AE_FC_ASSEMBLE_APP_LAYER_FAIL)
                        {
                            if (eaError.add_detail > 0) 
                                strErrorInfo = FBApiErrorCode.GetFFApiErrorDetailName(eaError.add_detail);
                        }
                    }
                }
                else if (fieldbusType == FieldbusType.PROFIBUS_PA)
                {
                    // On these two PA codes the device is treated as offline, the same as the FF
                    // offline path, and 3 is returned; if that handling throws, the exception is
                    // logged and the method falls through to return 0.
                    if (errorCode == 17 || errorCode == 27)
                    //1.当设备异常恢复电源，不会往PA传送数据，控制台会不停弹出对话框 2.当控制台与现场总线模块播放黑匣子中的数据的时候，智能变送器掉电，控制台会不停的弹出对话框
                    {
                        try
                        {
                            AsyncWorker.ClearList();
                            strErrorInfo = "Fieldbus_DeviceOffline";
                            LogHelper.WriteDebug(typeof(FieldbusService), "Fieldbus PA Device Offline: " + CurrentConnectDeviceAddr.ToString() + " ErrCode:" + errorCode.ToString());
                            TriggerOnNotifyDeviceOfflineEvent();

                            System.Threading.Thread.Sleep(300);

                            return 3;
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteDebug(typeof(FieldbusService), ex.StackTrace);
                        }
                    }
                    else
                    {
                        // Any other PA code gets its text from the module's last error record: the
                        // status name by default, or the first error code's name when the decode
                        // field marks a status error with a nonzero code.
                        T_DP_ERROR_CON pbApiErrorCode = new T_DP_ERROR_CON();
                        FieldbusIpcApi.GetPAErrorCodeInfo(ref pbApiErrorCode);
                        strErrorInfo = FBApiErrorCode.GetPApiSatusErrorName(pbApiErrorCode.status);
                        if (pbApiErrorCode.error_decode == (byte)T_DP_ERROR_DECODE.DP_ERR_DECODE_STATUS && pbApiErrorCode.error_code_1 > 0)
                        {
                            strErrorInfo = FBApiErrorCode.GetPApiErrorCode1Name(pbApiErrorCode.error_code_1);
                        }
                    }
                }

                // Reached for all looked-up errors; 0 tells the read callbacks to store the text
                // and count a retry.
                return 0;
            }
        }
        #endregion
        #region protocol

        /// <summary>
        /// Set only through the fieldbusType setter, so it stays null until a bus type is assigned.
        /// </summary>
        public static String ShowMessagePopupTitle = null;

        public static bool CalibratorMenuFlag = false;//default Selecte the first calibrator menu ID=1

        public static bool LoadDefaultDDFlag = false;

        public static byte SerialPortNum = 5;
        /// <summary>
        /// Static one-time flags that FieldbusCommModuleInit and FieldbusProtocolStackConfig check;
        /// Dispose resets all three so setup runs fully again.
        /// </summary>
        public static bool CommModuleInitFlag = false;
        public static bool FFProtocolStackConfigFlag = false;
        public static bool PAProtocolStackConfigFlag = false;

        /// <summary>
        /// Parameter sets passed field by field to the PA and FF stack configuration calls in
        /// FieldbusProtocolStackConfig.
        /// </summary>
        public static PAStackConfig paStackConfig = new PAStackConfig(0, 126, 320, 4000);
        public static FFStackConfig ffStackConfig = new FFStackConfig(8, 10, 16, 128, 72);


        /// <summary>
        /// Initialises the module on the given port once; later calls return true without sending
        /// anything. The shared serial client is closed first if open. The receive timeout passed
        /// is 1000 less than the IPC message timeout, and a failure leaves the flag false so the
        /// next call tries again.
        /// </summary>
        public static Boolean FieldbusCommModuleInit(byte portNum)
        {
            if (!CommModuleInitFlag)
            {
                if (client != null && client.IsOpen)
                {
                    client.Close();
                }
                if (FieldbusIpcApi.CommModuleInit(portNum, 0x02, 1000, FieldbusIpcComm.MsgRecvTimeout - 1000) == 0)
                {
                    CommModuleInitFlag = true;
                    return true;
                }
                else
                {
                    CommModuleInitFlag = false;
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Sets the global bus type (which also sets the popup title) and configures the matching
        /// stack if not yet done. A successful configuration clears the other type's flag, so
        /// switching back later configures again. Returns false only when the configuration call
        /// fails.
        /// </summary>
        public static Boolean FieldbusProtocolStackConfig(FieldbusType emFieldbusType)
        {

            fieldbusType = emFieldbusType;
            if (fieldbusType == FieldbusType.FOUNDATION_FIELDBUS && !FFProtocolStackConfigFlag)
            {
                if (FieldbusIpcApi.CommModuleFFConfig(ffStackConfig.slotTime,
                                                      ffStackConfig.maxReplyDelay,
                                                      ffStackConfig.minInterPduDelay,
                                                      ffStackConfig.firstUnpolledNode,
                                                      ffStackConfig.numUnpolledNode) == 0)
                {
                    PAProtocolStackConfigFlag = false;
                    FFProtocolStackConfigFlag = true;
                    return true;
                }
                else
                    return false;
            }

            if (fieldbusType == FieldbusType.PROFIBUS_PA && !PAProtocolStackConfigFlag)
            {
                if (FieldbusIpcApi.CommModulePAConfig(paStackConfig.loc_add,
                                                      paStackConfig.hsa,
                                                      paStackConfig.tsl,
                                                      paStackConfig.ttr) == 0)
                {
                    PAProtocolStackConfigFlag = true;
                    FFProtocolStackConfigFlag = false;
                    return true;
                }
                else
                    return false;
            }
            // Reached when the matching stack is already configured, and for any bus type other
            // than FF or PA.
            return true;
        }

        #endregion
        #region custom
        /// <summary>
        /// Setup-menu values keyed by name; replaced by the setter and cleared when the device
        /// disconnects.
        /// </summary>
        public Dictionary<string, string> SetupMenuValue
        {
            get { return setupMenuValue; }
            set { setupMenuValue = value; }
        }
        public string CurrentConnectDeviceTypeName = String.Empty;
        /// <summary>
        /// Looks up "Fieldbus_Label_" plus the label, e.g. "PV" becomes key "Fieldbus_Label_PV". A
        /// trimmed translation is returned unless the lookup is empty or returns the key unchanged,
        /// in which case the label comes back as given.
        /// </summary>
        public static string GetTranslatedLabel(string label)
        {
            if (!string.IsNullOrEmpty(label))
            {
                string tranKey = string.Format("Fieldbus_Label_{0}", label);
                string tranLabel = StringsManager.GetString(tranKey);
                if (!string.IsNullOrEmpty(tranLabel) && tranKey != tranLabel)
                {
                    return tranLabel.Trim();
                }
                return label;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the text after the first underscore: "AI_PV" gives "PV" and "A_B_C" gives "B_C".
        /// A name without an underscore comes back whole, and null or empty input gives null.
        /// </summary>
        public static string GetLabel(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                int index = name.IndexOf("_");
                if (index >= 0)
                {
                    return name.Substring(index + 1, name.Length - index - 1);
                }
                else
                {
                    return name;
                }
            }
            return null;
        }

        /// <summary>
        /// Turns a numeric unit id string into the unit's name. Text that is not a 16-bit unsigned
        /// number, or an id with no unit, comes back unchanged; for example "abc" fails in Convert,
        /// the exception is swallowed and "abc" is returned.
        /// </summary>
        public static string GetUnitName(string unitStringID)
        {
            if (!string.IsNullOrEmpty(unitStringID))
            {
                try
                {
                    ushort unitId = Convert.ToUInt16(unitStringID);
                    Unit unit = Units.GetUnitById(unitId);
                    if (unit != null)
                    {
                        return unit.Name;
                    }
                }
                catch (Exception)
                {
                }
            }
            return unitStringID;
        }

        /// <summary>
        /// Cuts the string at the first NUL, so "AB\0CD" becomes "AB"; null and empty input are
        /// returned as given.
        /// </summary>
        public static string StringTrimNul(string paramValue)
        {
            if (!string.IsNullOrEmpty(paramValue))
            {
                if (paramValue.Contains("\0"))
                {
                    int index = paramValue.IndexOf("\0");
                    paramValue = paramValue.Substring(0, index);
                }
            }
            return paramValue;
        }

        /// <summary>
        /// Finds the displayed process item whose label (the text after the first underscore)
        /// matches that of name, and returns that item's full name. Because only labels are
        /// compared, "AI1_PV" matches an item named "AI2_PV". It returns null when nothing matches
        /// or the list is empty, and name.Trim() throws if name is null.
        /// </summary>
        public static string GetProcessName(string name)
        {
            string label = GetLabel(name.Trim());
            if (string.IsNullOrEmpty(label) || Entity.ProcessItem.Count == 0)
            {
                return null;
            }
            else
            {
                foreach (ProcessDisplayItem item in Entity.ProcessItem)
                {
                    if (GetLabel(item.Name.Trim()) == label)
                    {
                        return item.Name;
                    }
                }
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Shuts down in order: forget all devices, tell subscribers the device is disconnected,
        /// close the service process gracefully, reset the static setup flags, and close the IPC
        /// channel if it was created. Any exception is logged and the rest of the steps are
        /// skipped.
        /// </summary>
        public void Dispose()
        {
            try
            {
                LogHelper.WriteDebug(typeof(FieldbusService), "FieldbusService.Dispose()---");
                ClearAllDevices();
                // After ClearAllDevices the address is 0, so subscribers receive a disconnected
                // state.
                TriggerEvent();

                IpcServerCloseProc(false);
                _IsServiceProcessStartFlag = false;
                CommModuleInitFlag = false;
                PAProtocolStackConfigFlag = false;
                FFProtocolStackConfigFlag = false;

                if (ipcCreateFlag)
                {
                    FieldbusIpcComm.IpcClose(FieldbusIpcComm.IpcName);
                    ipcCreateFlag = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebug(typeof(FieldbusService), ex.StackTrace + "\n error info:" + ex.Message);
            }
        }

        #region Fields
        private static object syncObj = new object();
        /// <summary>
        /// volatile makes the double-checked read in Entity see a fully built instance.
        /// </summary>
        private static volatile FieldbusService _Entity = null;

        /// <summary>
        /// The one variable that every read, rename and event in this class works on; it is created
        /// in the constructor and reset, never replaced.
        /// </summary>
        private ProcessVariable _ProcessVariable;
        private Dictionary<string, string> setupMenuValue = new Dictionary<string, string>();

        public const byte MaxDecimals = 5;
        /// <summary>
        /// Starting value for both Decimals and DefaultDecimals.
        /// </summary>
        public const byte FiledbusDefaultDecimals = 4;
        private const int FLOAT_TEXT_MAX_LENGTH = 8;//8 is the max text length can display 

        #endregion
    }
}
