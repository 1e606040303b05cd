/*
 * Models an external fieldbus module that has two channels, PA and FF H1, and reports its status
 * through IModule while the external-channel hooks drive its lifecycle. DoInitialize resets the
 * hardware through the shared FieldbusService entity and reads the FF and PA version info into the
 * channels and the module. DoConnect picks a channel with LoadChannel and forwards both channels'
 * process-value events, and DoOfflineWork stops reading, tears down the shared service state and
 * removes those handlers. The only state held here is the current channel.
 */
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ExternalModules.Fieldbus;
using VALBERA.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using SelreFen.Application.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.IO.Log;

namespace VALBERA.Module.Fieldbus {
    public class FieldbusModule : IModule, IExternalChannel {
        public const int RunningBaudRate = 115200;

        public event OnModuleStatusChangedEventHandler OnModuleStatusChanged;

        #region IModule Members
        #region Module Properties
        public ModuleType ModuleType {
            get { return ModuleType.Fieldbus; }
        }

        /// <summary>
        /// Reading this property always throws. The dispatcher passed to the constructor is kept
        /// only inside Commands.
        /// </summary>
        public IDispatcher Dispatcher {
            get { throw new NotSupportedException(); }
        }

        private string name = string.Empty;
        public string Name {
            get { return name; }
        }


        public System.Drawing.Image Image {
            get { return null; }
        }

        string sn = string.Empty;
        public string SN {
            get { return sn; }
        }

        private iVersion swVersion = iVersion.Default;
        public iVersion SWVersion { get { return swVersion; } set { swVersion = value; } }

        private iVersion hwVersion = iVersion.Default;
        public iVersion HWVersion {
            get { return hwVersion; }
        }

        private ModuleStatus moduleStatus = ModuleStatus.NONE;
        public ModuleStatus ModuleStatus {
            get { return moduleStatus; }
            // The event fires only on a real change, so setting the same status twice raises it
            // once, with the new value.
            protected set {
                if (moduleStatus != value) {
                    moduleStatus = value;
                    if (OnModuleStatusChanged != null) OnModuleStatusChanged(this, value);
                }
            }
        }

        ExtNumberType Number = ExtNumberType.ExtA;

        /// <summary>
        /// Holds exactly two channels, and each module instance gets fresh channel Guids.
        /// LoadChannel and RegisterModule index this dictionary directly by PA and FF_H1.
        /// </summary>
        public readonly Dictionary<FunctionType, FieldbusChannel> ChannelDic = new Dictionary<FunctionType, FieldbusChannel> {
            {FunctionType.PA,new FieldbusChannel(Guid.NewGuid(),"PA",FunctionType.PA,ImagesManager.Channel.PA,ImagesManager.Channel.PA_Active)},
            {FunctionType.FF_H1,new FieldbusChannel(Guid.NewGuid(),"FF H1",FunctionType.FF_H1,ImagesManager.Channel.FF,ImagesManager.Channel.FF_Active)},
        };
        private FieldbusChannel _currentChannel = null;
        public IChannel[] Channels {
            get { return ChannelDic.Values.ToArray(); }
        }

        public bool IsOnline {
            get { return ModuleStatus == ModuleStatus.Connected; }
        }
        public bool Initialize() {
            return true;
        }
        #endregion Module Properties

        public FleldbusCommands Commands { get; private set; }



        #endregion IModule Members

        #region My Properties
        public ExtNumberType ExtNumber {
            get { return Number; }
        }
        #endregion My Properties

        #region My Constructors
        public FieldbusModule(IDispatcher dispatcher, ExtNumberType number) {
            Commands = new FleldbusCommands(dispatcher);
            Number = number;
        }

        #endregion My Constructor

        #region Logic Method
        public FieldbusChannel CurrentChannel {
            get { return _currentChannel; }
        }
        /// <summary>
        /// Returns false without touching the current channel when settings disable the requested
        /// type. Otherwise it switches channels and returns true, and it can reload the same type,
        /// which stops that channel and restarts it.
        /// </summary>
        public bool LoadChannel(FunctionType fuctionType) {
            if (!Core.Settings.VALBERAHost.FieldbusFFEnable && fuctionType == FunctionType.FF_H1) return false;
            if (!Core.Settings.VALBERAHost.FieldbusPAEnable && fuctionType == FunctionType.PA) return false;

            // Stopping and marking the old channel offline first keeps at most one channel online
            // and reading.
            if (_currentChannel != null) {
                _currentChannel.StopToRead();
                _currentChannel.SetIsOnLine(false);
            }
            _currentChannel = ChannelDic[fuctionType];
            _currentChannel.SetIsOnLine(true);
            // Connected devices are cleared only when the requested channel matches the fieldbus
            // type already active in the service.
            if ((fuctionType == FunctionType.PA && FieldbusService.fieldbusType == FieldbusType.PA) || (fuctionType == FunctionType.FF_H1 && FieldbusService.fieldbusType == (FieldbusType.FF_H1))) {
                FieldbusService.Entity.ClearConnectedDevices();
            }
            // With a zero device address the channel goes online but no process reading starts.
            if (FieldbusService.Entity.CurrentConnectDeviceAddr != 0) {
                FieldbusService.Entity.StartToReadProcessInfo();
                _currentChannel.StartToRead();
            }

            return true;
        }
        #endregion Logic Method

        public event OnProcessValueChangedEventHandler OnProcessValueChanged;
        /// <summary>
        /// Both channels forward to the same handler, so values from either channel reach
        /// OnProcessValueChanged. Removal with a new delegate works because delegates compare by
        /// target and method. Registering twice without removing in between doubles every
        /// notification.
        /// </summary>
        private void RegisterModule(bool isRegister) {

            if (isRegister) {
                ChannelDic[FunctionType.FF_H1].OnProcessValueChanged += new OnProcessValueChangedEventHandler(FieldbusModule_OnProcessValueChanged);
                ChannelDic[FunctionType.PA].OnProcessValueChanged += new OnProcessValueChangedEventHandler(FieldbusModule_OnProcessValueChanged);
            } else {
                ChannelDic[FunctionType.FF_H1].OnProcessValueChanged -= new OnProcessValueChangedEventHandler(FieldbusModule_OnProcessValueChanged);
                ChannelDic[FunctionType.PA].OnProcessValueChanged -= new OnProcessValueChangedEventHandler(FieldbusModule_OnProcessValueChanged);
            }
        }
        void FieldbusModule_OnProcessValueChanged(IChannel sender) {
            if (OnProcessValueChanged != null) OnProcessValueChanged(sender);
        }



        #region IExternalChannel Members
        int _runnigPollingInterval = 100;
        public int RunningPollingInterval {
            get {
                return _runnigPollingInterval;
            }
        }

        int _retryCount = 10;
        public int MaxFailerCount {
            get {
                return _retryCount;
            }
        }

        /// <summary>
        /// The channel's online flag is updated before the status, so OnModuleStatusChanged
        /// handlers already see the channel's matching state.
        /// </summary>
        void IExternalChannel.SetModuleStatus(ModuleStatus status) {
            if (_currentChannel != null) {
                _currentChannel.SetIsOnLine(status == ModuleStatus.Connected);
            }
            this.ModuleStatus = status;
        }

        public bool DoHandShake() {
            return Commands.FieldbusModuleOnlineTest();
        }

        /// <summary>
        /// A nonzero return from an IPC call counts as failure. A failed FF query returns false
        /// before PA is queried, and the one-second pause follows the module reset. The PA query
        /// fills the PA software version, the hardware version and the serial number.
        /// </summary>
        bool IExternalChannel.DoInitialize() {
            FieldbusService.Entity.FieldbusModuleReset();
            System.Threading.Thread.Sleep(1000);
            string hardWareVersionLibrary, softWareVersionLibraryFF, softWareVersionLibraryPA, strDeviceNumber;
            int retVal = FieldbusIpcComm.GetFieldbusFFVersionInfo(out softWareVersionLibraryFF);
            if (retVal != 0) return false;
            ChannelDic[FunctionType.FF_H1].SWVersion = new iVersion(softWareVersionLibraryFF);
            retVal = FieldbusIpcComm.GetFieldbusPAVersionInfo(out softWareVersionLibraryPA, out strDeviceNumber, out hardWareVersionLibrary);
            if (retVal == 0) {
                ChannelDic[FunctionType.PA].SWVersion = new iVersion(softWareVersionLibraryPA);
                hwVersion = new iVersion(hardWareVersionLibrary);
                sn = strDeviceNumber;
                // Any exception while building the release text is swallowed, so initialization
                // still succeeds with the earlier text.
                try {
                    string ffReleaseTime = FieldbusIpcApi.FetchVersionInformation(softWareVersionLibraryFF);
                    string paReleaseTime = FieldbusIpcApi.FetchVersionInformation(softWareVersionLibraryPA);
                    // Each release string is cut to at most 12 characters. For example, a
                    // 15-character string keeps its first 12, and an 8-character string is kept
                    // whole.
                    swVersion.Text = "FF " + (ffReleaseTime.Length > 12 ? ffReleaseTime.Substring(0, 12) : ffReleaseTime.Substring(0, ffReleaseTime.Length)) + "/" + "PA " + (paReleaseTime.Length > 12 ? paReleaseTime.Substring(0, 12) : paReleaseTime.Substring(0, paReleaseTime.Length));
                } catch (Exception) {

                }
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// FF is preferred when enabled. The result of LoadChannel is ignored, so with both types
        /// disabled no channel loads, yet this still registers handlers and returns true.
        /// </summary>
        bool IExternalChannel.DoConnect() {
            if (Core.Settings.VALBERAHost.FieldbusFFEnable) {
                LoadChannel(FunctionType.FF_H1);
            } else {
                LoadChannel(FunctionType.PA);
            }
            RegisterModule(true);
            FieldbusService.Entity.FieldbusModuleIsOnline = true;
            return true;
        }

        /// <summary>
        /// The cases are tried in order. With neither IPC flag set, only the online test result
        /// counts. With both set and no update running, a sync result of zero or more means online,
        /// and a negative result falls to false. Otherwise, the IPC-create flag or an update in
        /// progress counts as online. For example, init set with IPC not created and no update
        /// gives false.
        /// </summary>
        bool IExternalChannel.DoOnlineWork() {

            if (FieldbusService.IpcCreateFlag == false && FieldbusService.CommModuleInitFlag == false) {
                return FieldbusIpcComm.FieldbusModuleOnlineTest() == 0;
            } else if ((FieldbusService.IpcCreateFlag == true) && (FieldbusService.CommModuleInitFlag == true) && (FieldbusService.Entity.FieldbusModuleIsUpdate == false)) {
                int returnValue = FieldbusIpcApi.CommModuleSync();
                if (returnValue >= 0) return true;
            } else if ((FieldbusService.IpcCreateFlag == true) || (FieldbusService.Entity.FieldbusModuleIsUpdate == true)) {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Always returns true, and any exception is only logged with its stack trace. A throw
        /// partway through skips the remaining steps, including removing the event handlers.
        /// </summary>
        bool IExternalChannel.DoOfflineWork() {
            try {
                if (CurrentChannel != null) { CurrentChannel.StopToRead(); }
                FieldbusService.SerialCommClient = null;
                FieldbusService.Entity.Dispatcher = null;
                FieldbusService.Entity.FieldbusModuleIsOnline = false;
                FieldbusService.Entity.Dispose();
                FieldbusService.Entity.IpcServerCloseProc(true);
                RegisterModule(false);
            } catch (Exception ex) {
                LogHelper.WriteDebug(typeof(FieldbusModule), ex.StackTrace);
            }
            return true;
        }
        #endregion IExternalChannel Members
    }
}
