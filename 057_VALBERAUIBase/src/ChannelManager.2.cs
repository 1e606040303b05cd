/*
 * Keeps one process-wide ChannelManager that decides which instrument channels are active for each
 * screen mode, and routes channel loads, output starts and channel-list queries to handlers for
 * that mode. Setting Mode runs the exit step for the old mode, then an Initialize step that
 * rebuilds _CurrentChannels. In the Calibrator, HART and transmitter modes slot 0 holds the
 * measure channel and slot 1 the source channel; Meter and channel calibration use one slot, and
 * the data logger uses a variable list. The public LoadChannel, StartOutput and GetChannelList
 * take the shared static lock and switch on the current mode, while the protected LoadChannel asks
 * the electric, temperature, pressure and ADC modules to switch channel. Start/stop helpers manage
 * over-range alarms, saved channel types and stopping outputs, and a cold-junction routine swaps
 * in placeholder channels when a thermocouple and an RTD would collide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelreFen.Conversion;
using SelreFen.Application.Core;
using SelreFen.Application.ExceptionV2;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.Temperature;
using VALBERA.Module.Temperature.Channels;
using VALBERA.Module.Pressure;
using VALBERA.Core;

namespace VALBERA.UI.Base
{
    /// <summary>
    /// 用于管理模块通道的状态和数据。
    /// </summary>
    public class ChannelManager
    {
        /// <summary>
        /// _SyncObject is static and guards mode switches, loads, output starts and list queries.
        /// C# lock is re-entrant for the same thread, so the Mode setter can call Initialize
        /// methods that lock it again without deadlocking.
        /// </summary>
        protected static object _SyncObject = new object();
        protected static ChannelManager _Entity = null;

        /// <summary>
        /// 用于返回 ChannelManager 的唯一的实例
        /// </summary>
        public static ChannelManager Entity
        {
            // Double-checked creation: the first null test skips the lock once the instance
            // exists, and the second stops two threads that both saw null from each creating an
            // instance. The two placeholder channels get NaN process values once, right after
            // construction, so their readings start as not-a-number.
            get
            {
                if (_Entity == null)
                {
                    lock (_SyncObject)
                    {
                        if (_Entity == null)
                        {
                            _Entity = new ChannelManager();
                            _Entity.NullMeasureChannel.SetProcessValues(double.NaN);
                            _Entity.NullSourceChannel.SetProcessValues(double.NaN);
                        }
                    }
                }
                return _Entity;
            }
        }
        #region 事件

        /// <summary>
        /// 外部模块 PA 通道改变
        /// </summary>
        public event OnEPMAMChangedEventHandler OnEPMAMChanged;
        /// <summary>
        /// 外部模块 PA 转换通道改变
        /// </summary>
        public event OnEPMASChangedEventHandler OnEPMASChanged;
        /// <summary>
        /// 外部模块 PB 通道改变
        /// </summary>
        public event OnEPMBMChangedEventHandler OnEPMBMChanged;
        /// <summary>
        /// 外部模块 PB 转换通道改变
        /// </summary>
        public event OnEPMBSChangedEventHandler OnEPMBSChanged;
        /// <summary>
        /// 外部模块 Diff 通道改变
        /// </summary>
        public event OnEPMDIFFChangedEventHandler OnEPMDIFFChanged;
        /// <summary>
        /// 外部模块 Diff 转换通道改变
        /// </summary>
        public event OnEPMDIFFChangedEventHandler OnEPMDIFFSChanged;
        /// <summary>
        /// ADC 改变
        /// </summary>
        public event OnACMChangedEvnetHandler OnACMChanged;
        /// <summary>
        /// 自定义电测量通道改变
        /// </summary>
        public event OnNullMeasureChangedEvnetHandler OnNullMChanged;
        /// <summary>
        /// 自定义电输出通道改变
        /// </summary>
        public event OnNullSourceChangedEvnetHandler OnNullSChanged;
        #endregion

        /// <summary>
        /// Placeholder channels with a fixed volt range. SetChannelUnknow_ExtCjcEnabled puts
        /// NullMeasureChannel into the measure slot or NullSourceChannel into the source slot when
        /// an external cold-junction thermocouple and an RTD would be active together. The source
        /// one is built with an extra true argument.
        /// </summary>
        public NullChannel NullMeasureChannel = new NullChannel("Unknow", new TRange(4, 0.0, 10.0, ElectricUnit.V, ""));
        public NullChannel NullSourceChannel = new NullChannel("Unknow", new TRange(4, 0.0, 10.0, ElectricUnit.V, ""), true);

        /// <summary>
        /// 管理器的工作模式
        /// </summary>
        public ManagerMode Mode
        {
            get
            {
                return _Mode;
            }
            set
            {
                // Assigning the mode that is already set does nothing, so it never resets
                // channels. The exit step runs while _Mode still holds the old mode.
                // DataLoggerClearChannels depends on this, because it only clears when _Mode is
                // DataLogger. Calibrator, HART and transmitter modes share ExitCalibrator because
                // all three keep a measure slot and a source slot.
                lock (_SyncObject)
                {
                    if (_Mode != value)
                    {
                        switch (_Mode)
                        {
                            case ManagerMode.Calibrator:
                            case ManagerMode.HARTCommunicator:
                            case ManagerMode.AnologTransmitter:         // 模拟变送器组态测试
                                this.ExitCalibrator();
                                break;
                            case ManagerMode.ChannelCalibration:
                                this.ExitChannelCalibration();
                                break;
                            case ManagerMode.DataLogger:
                                this.DataLoggerClearChannels();
                                break;
                        }

                        // preMode records the mode being left. It is written after that mode's
                        // exit step and before the new mode is initialized.
                        preMode = _Mode;
                        // Each Initialize method sets _Mode itself and replaces _CurrentChannels.
                        // Home only changes _Mode and leaves the existing channel list as it was.
                        switch (value)
                        {
                            case ManagerMode.Home:
                                _Mode = ManagerMode.Home;
                                break;
                            case ManagerMode.AnologTransmitter:         // 模拟变送器组态测试
                                _Mode = ManagerMode.AnologTransmitter;
                                this.InitializeAnologTransmitter();
                                break;
                            case ManagerMode.Calibrator:
                                this.InitializeCalibrator();
                                break;
                            case ManagerMode.Meter:
                                this.InitializeMeter();
                                break;
                            case ManagerMode.DataLogger:
                                this.InitializeDataLogger();
                                break;
                            case ManagerMode.Task:
                                break;
                            case ManagerMode.ChannelCalibration:
                                this.InitializeChannelCalibration();
                                break;
                            case ManagerMode.HARTCommunicator:
                                this.InitializeHARTCommunicator();
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 已加载的通道列表＝电测量通道＋电输出通道＋非电通道
        /// </summary>
        public List<BaseChannel> CurrentChannels
        {
            // Returns a new list on each call, so callers can add or remove entries without
            // touching _CurrentChannels. The channel objects inside are the same instances the
            // manager uses. The copy is made without taking _SyncObject.
            get
            {
                return new List<BaseChannel>(_CurrentChannels);
            }
        }
        /// <summary>
        /// Slot numbers for AnologTransmitterGetChannelList: Input is 0, the measure side, and
        /// Output is 1, the source side. These match the two entries that
        /// InitializeAnologTransmitter creates.
        /// </summary>
        public enum AnologTransmitterNo
        {
            Input, Output
        }

        /// <summary>
        /// AddedEnabled (-1) asks DataLoggerGetChannelList for channels from module types not yet
        /// in the logger list. Non-negative numbers refer to an existing logger entry.
        /// </summary>
        public enum DataLoggerChannelNo
        {
            AddedEnabled = -1
        }

        /// <summary>
        /// The mode that was active before the latest change; only the Mode setter writes it.
        /// </summary>
        public ManagerMode preMode = ManagerMode.Home;
        protected ManagerMode _Mode = ManagerMode.Home;
        /// <summary>
        /// Each Initialize method replaces this list rather than clearing it. Code in the two-slot
        /// modes indexes [0] and [1] directly and relies on the Initialize step having put two
        /// entries there.
        /// </summary>
        protected List<BaseChannel> _CurrentChannels = new List<BaseChannel>();

      
        #region HARTCommunicator
        /// <summary>
        /// 初始化通道管理器的 HART 通信工具模式。
        /// </summary>
        protected void InitializeHARTCommunicator()
        {
            // HART mode seeds slot 0 with the HART measure channel and slot 1 with the electric
            // current source, so both slots exist before the loads below index them. The measure
            // load is fixed to M_HART, while the source load uses the saved source type. Both
            // loads are forced, which skips the TC/RTD pairing refusal. If a load fails, the
            // seeded channel is started directly, so the saved type and alarm state are still set.
            lock (_SyncObject)
            {
                _Mode = ManagerMode.HARTCommunicator;
                _CurrentChannels = new List<BaseChannel>
                {
                    ElectricityM.Entity.HARTChannel,
                    ElectricityS.Entity.CurrentChannel
                };

                if (!this.HARTCommunicatorLoadChannel(FunctionType.M_HART, true, null))
                {
                    this.CalibratorOnStartUsingMeasureChannel(ElectricityM.Entity.HARTChannel);
                }
                if (!this.HARTCommunicatorLoadChannel(CalibratorChannelSettings.SChannelType, true, null))
                {
                    this.CalibratorOnStartUsingSourceChannel(ElectricityS.Entity.CurrentChannel);
                }
                
            }
        }

        /// <summary>
        /// Overload the public LoadChannel uses in HART mode. The request comes from the user, so
        /// forceLoad starts as false and the pairing rule applies.
        /// </summary>
        protected bool HARTCommunicatorLoadChannel(FunctionType type, ChannelConfig config)
        {
            return HARTCommunicatorLoadChannel(type, false, config);
        }

        protected bool HARTCommunicatorLoadChannel(FunctionType type, bool forceLoad, ChannelConfig config)
        {
            #region TC/TC 或 RTD/RTD 组合限定

            // Pairing rule for the two slots: a thermocouple measure cannot be chosen while the
            // source slot is a thermocouple source, and the same holds for RTD, in either
            // direction. Example: slot 1 is S_TC and the user picks M_TC, so the method returns
            // false and nothing changes. If slot 1 is S_RTD instead, forceLoad becomes true, so
            // LoadChannel does not repeat the check against the temperature module's own current
            // channels.
            if (forceLoad == false)     // 用户的改动，不再自动切换通道
            {
                switch (type)
                {
                    case FunctionType.M_TC:
                        if (this._CurrentChannels[1].FunctionType == FunctionType.S_TC)
                        {
                            return false;
                        }
                        else
                        {
                            forceLoad = true;
                        }
                        break;

                    case FunctionType.M_RTD:
                        if (this._CurrentChannels[1].FunctionType == FunctionType.S_RTD)
                        {
                            return false;
                        }
                        else
                        {
                            forceLoad = true;
                        }
                        break;
                    case FunctionType.S_TC:
                        if (this._CurrentChannels[0].FunctionType == FunctionType.M_TC)
                        {
                            return false;
                        }
                        else
                        {
                            forceLoad = true;
                        }
                        break;
                    case FunctionType.S_RTD:
                        if (this._CurrentChannels[0].FunctionType == FunctionType.M_RTD)
                        {
                            return false;
                        }
                        else
                        {
                            forceLoad = true;
                        }
                        break;
                }
            }

            #endregion

            // Any source-side request first stops outputs on the current source channel, before
            // the module switches channel. A false result from that stop cancels the load.
            if (GetModuleType(type) == ModuleType.ElectricS || type == FunctionType.S_TC || type == FunctionType.S_RTD ||
                type == FunctionType.S_PA || type == FunctionType.S_PB)
            {
                // 输出电压电流
                if (!this.CalibratorOnStopUsingSourceChannel()) return false;
            }

            // In HART mode M_HART is the only electric measure function accepted. Any other
            // electric measure type returns false before anything is loaded.
            if (GetModuleType(type) == ModuleType.ElectricM && type != FunctionType.M_HART)
            {
                // 测量电压电流
                return false;
            }

            BaseChannel result;
            // isOriginal and noSave are false here, so the module load may save the selection.
            // forceLoad carries the result of the pairing check above.
            bool isLoaded = LoadChannel(type, false, false, forceLoad, config, out result);

            if (isLoaded)
            {
                // The old measure channel is stopped only after the load succeeds, and before the
                // start helper overwrites slot 0. The stop helper reads slot 0; if the order were
                // reversed, it would switch off the new channel's alarm instead.
                if (type == FunctionType.M_HART || type == FunctionType.M_TC || type == FunctionType.M_RTD ||
                    type == FunctionType.M_PA || type == FunctionType.M_PB || type == FunctionType.M_V_Ext)
                {
                    this.CalibratorOnStopUsingMeasureChannel();
                }

                // Each start helper writes the loaded channel into its slot. Pressure,
                // differential and ADC types also raise the matching change event with the
                // module's shared channel object, so listeners can rebind to it.
                switch (type)
                {
                    case FunctionType.M_HART:
                        this.CalibratorOnStartUsingMeasureChannel(result);
                        break;
                    case FunctionType.F_F:
                    case FunctionType.F_HZ:
                    case FunctionType.F_V:
                    case FunctionType.F_I:
                        this.CalibratorOnStartUsingSourceChannel(result);
                        break;
                    case FunctionType.M_TC:
                        this.CalibratorOnStartUsingMeasureChannel(result);
                        break;
                    case FunctionType.S_TC:
                        this.CalibratorOnStartUsingSourceChannel(result);
                        break;
                    case FunctionType.M_RTD:
                        this.CalibratorOnStartUsingMeasureChannel(result);
                        break;
                    case FunctionType.S_RTD:
                        this.CalibratorOnStartUsingSourceChannel(result);
                        break;
                    case FunctionType.M_PA:
                        this.CalibratorOnStartUsingMeasureChannel(result);
                        if (OnEPMAMChanged != null) OnEPMAMChanged(ExternalModules.Entity.ExtPA);
                        break;
                    case FunctionType.S_PA:
                        this.CalibratorOnStartUsingSourceChannel(result);
                        if (OnEPMASChanged != null) OnEPMASChanged(ExternalModules.Entity.ExtPA);
                        break;
                    case FunctionType.M_PB:
                        this.CalibratorOnStartUsingMeasureChannel(result);
                        if (OnEPMBMChanged != null) OnEPMBMChanged(ExternalModules.Entity.ExtPB);
                        break;
                    case FunctionType.S_PB:
                        this.CalibratorOnStartUsingSourceChannel(result);
                        if (OnEPMBSChanged != null) OnEPMBSChanged(ExternalModules.Entity.ExtPB);
                        break;
                    case FunctionType.M_Diff:
                        this.CalibratorOnStartUsingMeasureChannel(result);
                        if (OnEPMDIFFChanged != null) OnEPMDIFFChanged(ExternalModules.Entity.ExtDiff);
                        break;
                    case FunctionType.S_Diff:
                        this.CalibratorOnStartUsingSourceChannel(result);
                        if (OnEPMDIFFSChanged != null) OnEPMDIFFSChanged(ExternalModules.Entity.ExtDiff);
                        break;
                    case FunctionType.M_V_Ext:
                        this.CalibratorOnStartUsingMeasureChannel(result);
                        if (OnACMChanged != null) OnACMChanged(Module.ADCurrent.ADCurrent.Entity.CurrentChannel);
                        break;
                }
            }

            return isLoaded;
        }
        #endregion

        #region DataLogger

        /// <summary>
        /// 初始化通道管理器的数据记录模式。
        /// </summary>
        protected void InitializeDataLogger()
        {
            // The data logger starts with an empty list. DataLoggerLoadChannel then adds channels,
            // one per module type.
            lock (_SyncObject)
            {
                _Mode = ManagerMode.DataLogger;
                _CurrentChannels = new List<BaseChannel>();
            }
        }

        /// <summary>
        /// 清理数据记录通道
        /// </summary>
        /// <returns></returns>
        public bool DataLoggerClearChannels()
        {
            // Returns true whenever the manager is in DataLogger mode, even with nothing to clear.
            // In any other mode it returns false without touching the list. Each channel goes
            // through DataLoggerOnStopUsingChannel before the list is cleared, so non-pressure
            // channels have their over-range alarm switched off.
            bool result = false;
            lock (_SyncObject)
            {
                if (_Mode == ManagerMode.DataLogger)
                {
                    if (_CurrentChannels.Count > 0)
                    {
                        foreach (BaseChannel channel in _CurrentChannels)
                        {
                            DataLoggerOnStopUsingChannel(channel);
                        }
                        _CurrentChannels.Clear();
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 删除数据记录通道
        /// </summary>

        public bool DataLoggerRemoveChannel(int channelIndex)
        {
            // Removes one logger entry by index. A negative index, an index at or past the end, or
            // any mode other than DataLogger returns false; the removed channel is stopped first.
            // Example: with three entries, index 2 removes the last one and index 3 returns false.
            // Later entries shift down, so their indexes change after a removal.
            bool result = false;
            lock (_SyncObject)
            {
                if (Mode == ManagerMode.DataLogger &&
                    channelIndex >= 0)
                {
                    if (_CurrentChannels.Count > channelIndex)
                    {
                        DataLoggerOnStopUsingChannel(_CurrentChannels[channelIndex]);
                        _CurrentChannels.RemoveAt(channelIndex);
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// DataLogger 专用加载通道
        /// </summary>
        /// <param name="type"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        protected bool DataLoggerLoadChannel(FunctionType type, ChannelConfig config)
        {
            // Refuses the source-side types F_I, F_V, S_TC, S_RTD, S_PA, S_PB and S_Diff, and any
            // type that GetModuleType maps to None.
            if (type == FunctionType.F_I || type == FunctionType.F_V ||
                type == FunctionType.S_TC || type == FunctionType.S_RTD ||
                type == FunctionType.S_PA || type == FunctionType.S_PB || type == FunctionType.S_Diff)
            {
                return false;
            }

            ModuleType moduleType = GetModuleType(type);
            if (moduleType == ModuleType.None) return false;

            // Finds the first logger entry whose channel belongs to the same module type as the
            // request; channelIndex stays -1 if there is none. Example: list [M_V, M_TC] and
            // request M_RTD. M_V maps to ElectricM and M_TC to Temperature, which matches, so
            // channelIndex becomes 1.
            int channelIndex = -1;

            if (_CurrentChannels.Count > 0)
            {
                int count = 0;
                foreach (BaseChannel channel in _CurrentChannels)
                {
                    var check = GetModuleType(channel.FunctionType);
                    if (moduleType == check)
                    {
                        channelIndex = count;
                        break;
                    }
                    count++;
                }
            }

            BaseChannel targetChannel;
            // Forced load that may save. On success the new channel either replaces the matching
            // entry, after the old one is stopped, or is appended. So the list holds at most one
            // entry per module type, as long as every entry comes through here. In both cases the
            // new channel's over-range alarm is switched on.
            bool isLoaded = LoadChannel(type, false, false, true, config, out targetChannel);
            if (isLoaded && targetChannel != null)
            {
                if (channelIndex == -1)
                {
                    _CurrentChannels.Add(targetChannel);
                }
                else
                {
                    DataLoggerOnStopUsingChannel(_CurrentChannels[channelIndex]);
                    _CurrentChannels[channelIndex] = targetChannel;
                }
                DataLoggerOnStartUsingChannel(targetChannel);
            }
            return isLoaded;
        }

        /// <summary>
        /// 停止 DataLogger 通道
        /// </summary>
        /// <param name="targetChannel"></param>
        /// <returns></returns>
        protected bool DataLoggerOnStopUsingChannel(BaseChannel targetChannel)
        {
            // Pressure channels keep their over-range alarm when they leave the logger; every
            // other channel has it switched off. Always returns true.
            if (!(targetChannel is PressureChannel)) targetChannel.OverRangeAlarmEnabled = false;
            return true;
        }

        /// <summary>
        /// 启动 DataLogger 通道
        /// </summary>
        /// <param name="targetChannel"></param>
        /// <returns></returns>
        protected bool DataLoggerOnStartUsingChannel(BaseChannel targetChannel)
        {
            // Switches the over-range alarm on for every logger channel, pressure channels
            // included.
            targetChannel.OverRangeAlarmEnabled = true;
            return true;
        }

        /// <summary>
        /// 返回DataLogger专用的通道列表
        /// </summary>
        /// <param name="channelNo"></param>
        /// <returns></returns>
        protected List<BaseChannel> DataLoggerGetChannelList(int channelNo)
        {
            // channelNo -1 (AddedEnabled) lists channels from module types not yet in the logger.
            // A valid index lists the channels of that entry's module type, so the entry can be
            // swapped. Any other number returns null.
            List<BaseChannel> channelList = null;

            if (channelNo == (int)DataLoggerChannelNo.AddedEnabled)
            {
                // Candidate module types; each is removed when a logger entry already uses it.
                // Example: entries M_V and M_TC remove ElectricM and Temperature, leaving PA, PB,
                // BMP, ADCurrent and Diff, whose channels are gathered if available. When all
                // seven types are in use, channelList stays null. When types remain but none is
                // available, the result is an empty list.
                List<ModuleType> moduleTypeList = new List<ModuleType>
                {
                    ModuleType.ElectricM,
                    ModuleType.Temperature,
                    ModuleType.PA,
                    ModuleType.PB,             
                    ModuleType.BMP,
                    ModuleType.ADCurrent,
                    ModuleType.Diff
                };

                foreach (BaseChannel channel in _CurrentChannels)
                {
                    ModuleType check = GetModuleType(channel.FunctionType);
                    if (moduleTypeList.Contains(check)) moduleTypeList.Remove(check);
                }

                if (moduleTypeList.Count > 0)
                {
                    channelList = new List<BaseChannel>();

                    foreach (ModuleType moduleType in moduleTypeList)
                    {
                        DataLoggerGetChannelList(moduleType, channelList);
                    }
                }

            }
            else if (channelNo >= 0 && channelNo < _CurrentChannels.Count)
            {
                channelList = new List<BaseChannel>();

                // The bounds test above guarantees the index exists in the copy that
                // CurrentChannels returns.
                DataLoggerGetChannelList(ChannelManager.GetModuleType(CurrentChannels[channelNo].FunctionType), channelList);
            }
            return channelList;
        }

        /// <summary>
        /// Appends the channels a module type can offer, and only when that module is online. The
        /// differential channel instead depends on the Enable flag in its configuration. Electric
        /// measure channels include M_HART only when the host settings enable HART. Types not in
        /// the switch, such as ElectricS or None, add nothing.
        /// </summary>
        protected void DataLoggerGetChannelList(ModuleType moduleType, List<BaseChannel> channelList)
        {
            switch (moduleType)
            {
                case ModuleType.ElectricM:
                    if (ElectricityM.Entity.IsOnline)
                    {
                        if (Core.Settings.VALBERAHost.HARTEnable)
                            channelList.AddRange(ElectricityM.ChannelDic.Values.ToArray());
                        else
                            channelList.AddRange((from i in ElectricityM.ChannelDic
                                                  where i.Key != FunctionType.M_HART
                                                  select i.Value).ToArray());
                    }
                    break;
                case ModuleType.Temperature:
                    if (VALBERA.Module.Temperature.Temperature.Entity.IsOnline)
                    {
                        channelList.AddRange(VALBERA.Module.Temperature.Temperature.MChannelDic.Values.ToArray());
                    }
                    break;
                case ModuleType.PA:
                    if (ExternalModules.Entity.ExtPA.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPA);
                    }
                    break;
                case ModuleType.PB:
                    if (ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPB);
                    }
                    break;
                case ModuleType.Diff:
                    if (Core.Settings.DifferentialPressureModuleConfig.Enable)
                    {
                        channelList.Add(ExternalModules.Entity.ExtDiff);
                    }
                    break;
                case ModuleType.BMP:
                    if (BMP.Entity.IsOnline)
                    {
                        channelList.Add(BMP.Entity);
                    }
                    break;
                case ModuleType.ADCurrent:
                    if (Module.ADCurrent.ADCurrent.Entity.IsOnline)
                        channelList.Add(Module.ADCurrent.ADCurrent.Entity.CurrentChannel);

                    break;
            }
        }
        #endregion

        #region AnologTransmitter
        /// <summary>
        /// 初始化通道管理器的 模拟变送器 工作模式。
        /// </summary>
        protected void InitializeAnologTransmitter()
        {
            // Uses the same two-slot layout as the calibrator, seeded with the electric measure
            // current channel and the electric source current channel. Forced loads restore the
            // saved measure and source types, and on failure the seeded channel is started
            // directly. The alarm change at the end must come after the loads, because
            // CalibratorOnStartUsingMeasureChannel turns the alarm on.
            lock (_SyncObject)
            {
                _Mode = ManagerMode.AnologTransmitter;
                _CurrentChannels = new List<BaseChannel>
                {
                    ElectricityM.Entity.CurrentChannel,
                    ElectricityS.Entity.CurrentChannel
                };

                // 默认设置测量电流
                if (!this.CalibratorLoadChannel(CalibratorChannelSettings.MChannelType, true, null))
                {
                    this.CalibratorOnStartUsingMeasureChannel(ElectricityM.Entity.CurrentChannel);
                }
                // 默认设置输出电流
                if (!this.CalibratorLoadChannel(CalibratorChannelSettings.SChannelType, true, null))
                {
                    this.CalibratorOnStartUsingSourceChannel(ElectricityS.Entity.CurrentChannel);
                }

                // 默认关闭电测量电流的溢量报警
                _CurrentChannels[0].OverRangeAlarmEnabled = false;

            }
        }

        /// <summary>
        /// 返回 模拟变送器 专用的通道列表
        /// </summary>
        /// <param name="channelNo"></param>
        /// <returns></returns> 
        protected List<BaseChannel> AnologTransmitterGetChannelList(int channelNo)
        {
            // Input returns four fixed electric measure channels, in the order I, I2W, V, I4W,
            // when the electric measure module is online. Output returns the F_F, F_HZ and F_I
            // source channels plus all temperature source channels, each group only if its module
            // is online. Both cases give an empty list when nothing is online; any other channelNo
            // returns null.
            List<BaseChannel> channelList = null;

            switch (channelNo)
            {
                case (int)AnologTransmitterNo.Input:

                    channelList = new List<BaseChannel>();

                    if (ElectricityM.Entity.IsOnline)
                    {
                        channelList.Add(ElectricityM.ChannelDic[FunctionType.M_I]);
                        channelList.Add(ElectricityM.ChannelDic[FunctionType.M_I2W]);
                        channelList.Add(ElectricityM.ChannelDic[FunctionType.M_V]);
                        channelList.Add(ElectricityM.ChannelDic[FunctionType.M_I4W]);
                    }
                    break;
                case (int)AnologTransmitterNo.Output:

                    channelList = new List<BaseChannel>();

                    if (ElectricityS.Entity.IsOnline)
                    {
                        channelList.Add(ElectricityS.ChannelDic[FunctionType.F_F]);
                        channelList.Add(ElectricityS.ChannelDic[FunctionType.F_HZ]);
                        channelList.Add(ElectricityS.ChannelDic[FunctionType.F_I]);
                    }

                    if (VALBERA.Module.Temperature.Temperature.Entity.IsOnline)
                    {
                        channelList.AddRange(Module.Temperature.Temperature.SChannelDic.Values.ToArray());
                    }
                    break;
            }

            return channelList;
        }
        #endregion

        #region Task
        /// <summary>
        /// 初始化通道管理器的 任务 工作模式。
        /// </summary>
        protected void InitializeTask()
        {
            lock (_SyncObject)
            {
                _Mode = ManagerMode.Meter;
                _CurrentChannels = new List<BaseChannel>();
            }
        }
        #endregion

        #region Calibrator
        /// <summary>
        /// 初始化通道管理器的 校验仪 工作模式。
        /// </summary>
        protected void InitializeCalibrator()
        {
            // Seeds slot 0 with the electric measure current channel and slot 1 with the electric
            // source current channel. It then reloads the types that the start helpers saved in
            // CalibratorChannelSettings. The loads are forced, so a saved TC/TC pair is restored
            // without the pairing refusal.
            lock (_SyncObject)
            {
                _Mode = ManagerMode.Calibrator;
                _CurrentChannels = new List<BaseChannel>
                {
                    ElectricityM.Entity.CurrentChannel,
                    ElectricityS.Entity.CurrentChannel
                };

                // 默认设置测量电流
                if (!this.CalibratorLoadChannel(CalibratorChannelSettings.MChannelType, true, null))
                {
                    this.CalibratorOnStartUsingMeasureChannel(ElectricityM.Entity.CurrentChannel);
                }

                // 默认设置输出电流
                if (!this.CalibratorLoadChannel(CalibratorChannelSettings.SChannelType, true, null))
                {
                    this.CalibratorOnStartUsingSourceChannel(ElectricityS.Entity.CurrentChannel);
                }
                
            }
        }

        /// <summary>
        /// 退出 校验仪 工作模式
        /// </summary>
        protected void ExitCalibrator()
        {
            // Stops the source outputs, then releases the measure channel's alarm. Both helpers
            // read the current slots, which is why the Mode setter calls this before the next
            // Initialize step replaces _CurrentChannels.
            this.CalibratorOnStopUsingSourceChannel();
            this.CalibratorOnStopUsingMeasureChannel();
        }

        /// <summary>
        /// 加载通道
        /// </summary>
        /// <param name="type"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        protected bool CalibratorLoadChannel(FunctionType type, ChannelConfig config)
        {
            // Overload for user requests: forceLoad is false, so the pairing rule below applies.
            return CalibratorLoadChannel(type, false, config);
        }

        protected bool CalibratorLoadChannel(FunctionType type, bool forceLoad, ChannelConfig config)
        {
            #region TC/TC 或 RTD/RTD 组合限定

            // Applies the same pairing rule and forceLoad promotion as
            // HARTCommunicatorLoadChannel.
            if (forceLoad == false)     // 用户的改动，不再自动切换通道
            {
                switch (type)
                {
                    case FunctionType.M_TC:
                        if (this._CurrentChannels[1].FunctionType == FunctionType.S_TC)
                        {
                            return false;
                        }
                        else
                        {
                            forceLoad = true;
                        }
                        break;

                    case FunctionType.M_RTD:
                        if (this._CurrentChannels[1].FunctionType == FunctionType.S_RTD)
                        {
                            return false;
                        }
                        else
                        {
                            forceLoad = true;
                        }
                        break;
                    case FunctionType.S_TC:
                        if (this._CurrentChannels[0].FunctionType == FunctionType.M_TC)
                        {
                            return false;
                        }
                        else
                        {
                            forceLoad = true;
                        }
                        break;
                    case FunctionType.S_RTD:
                        if (this._CurrentChannels[0].FunctionType == FunctionType.M_RTD)
                        {
                            return false;
                        }
                        else
                        {
                            forceLoad = true;
                        }
                        break;
                }
            }

            #endregion

            #region TC/RTD, RTD/TC (使用外部冷端场景) 的操作不与 ChannelManager.LoadChannel 进行自动协调
            // Runs before any slot is stopped or loaded. When the requested channel and an
            // external cold-junction thermocouple would collide with the channel in the other
            // slot, that other slot is replaced by a placeholder here.
            SetChannelUnknow_ExtCjcEnabled(type, config);
            #endregion

            // Source requests stop the current outputs first, and this list also names S_Diff. A
            // failed stop cancels the load.
            if (GetModuleType(type) == ModuleType.ElectricS || type == FunctionType.S_TC || type == FunctionType.S_RTD ||
                type == FunctionType.S_PA || type == FunctionType.S_PB || type == FunctionType.S_Diff)
            {
                // 输出电压电流
                if (!this.CalibratorOnStopUsingSourceChannel()) return false;
            }

            BaseChannel result;
            bool isLoaded = LoadChannel(type, false, false, forceLoad, config, out result);

            if (isLoaded)
            {
                // Unlike HART mode, every electric measure type is accepted here. The old measure
                // channel is stopped after a successful load and before the start helper
                // overwrites slot 0.
                if (GetModuleType(type) == ModuleType.ElectricM || type == FunctionType.M_TC || type == FunctionType.M_RTD ||
                      type == FunctionType.M_PA || type == FunctionType.M_PB || type == FunctionType.M_Diff || type == FunctionType.M_V_Ext)
                {
                    // 测量电压电流
                    this.CalibratorOnStopUsingMeasureChannel();
                }

                switch (type)
                {
                    case FunctionType.M_V:
                    case FunctionType.M_I:
                    case FunctionType.M_I2W:
                    case FunctionType.M_I4W:
                    case FunctionType.M_HZ:
                    case FunctionType.M_KG:
                    case FunctionType.M_HART:
                        this.CalibratorOnStartUsingMeasureChannel(result);
                        // A switch (M_KG) measure channel gets the current source channel as its
                        // source-value provider when slot 1 implements IGetSourceValue; otherwise
                        // the provider is null. The measure start helper runs first, so slot 0
                        // already holds the switch channel when the link is set.
                        if (type == FunctionType.M_KG)
                        {
                            if (_CurrentChannels[1] != null && _CurrentChannels[1] is IGetSourceValue)
                            {
                                (result as EMSwitchChannel).OnGetSourceValue = _CurrentChannels[1] as IGetSourceValue;
                            }
                            else
                            {
                                (result as EMSwitchChannel).OnGetSourceValue = null;
                            }
                        }
                        break;
                    case FunctionType.M_TC:
                        this.CalibratorOnStartUsingMeasureChannel(result);
                        break;
                    case FunctionType.M_RTD:
                        this.CalibratorOnStartUsingMeasureChannel(result);
                        break;
                    case FunctionType.F_F:
                    case FunctionType.F_HZ:
                    case FunctionType.F_V:
                    case FunctionType.F_I:
                    case FunctionType.S_TC:
                    case FunctionType.S_RTD:
                        this.CalibratorOnStartUsingSourceChannel(result);
                        // When a new source channel goes into slot 1 while slot 0 holds a switch
                        // channel, the provider link is pointed at the new source, so the switch
                        // channel does not keep the old one. Example: slot 0 is M_KG and the user
                        // loads F_V. If the F_V channel implements IGetSourceValue it becomes the
                        // provider; otherwise the link is cleared.
                        if (_CurrentChannels[0] != null && _CurrentChannels[0].FunctionType == FunctionType.M_KG)
                        {
                            if (_CurrentChannels[1] is IGetSourceValue)
                            {
                                (_CurrentChannels[0] as EMSwitchChannel).OnGetSourceValue = _CurrentChannels[1] as IGetSourceValue;
                            }
                            else
                            {
                                (_CurrentChannels[0] as EMSwitchChannel).OnGetSourceValue = null;
                            }
                        }
                        break;
                    case FunctionType.M_PA:
                        this.CalibratorOnStartUsingMeasureChannel(result);
                        if (OnEPMAMChanged != null) OnEPMAMChanged(ExternalModules.Entity.ExtPA);
                        break;
                    case FunctionType.S_PA:
                        this.CalibratorOnStartUsingSourceChannel(result);
                        if (OnEPMASChanged != null) OnEPMASChanged(ExternalModules.Entity.ExtPA);
                        // Refreshes the provider in the same way for the PA source.
                        if (_CurrentChannels[0] != null && _CurrentChannels[0].FunctionType == FunctionType.M_KG)
                        {
                            if (_CurrentChannels[1] is IGetSourceValue)
                            {
                                (_CurrentChannels[0] as EMSwitchChannel).OnGetSourceValue = _CurrentChannels[1] as IGetSourceValue;
                            }
                            else
                            {
                                (_CurrentChannels[0] as EMSwitchChannel).OnGetSourceValue = null;
                            }
                        }
                        break;
                    case FunctionType.M_PB:
                        this.CalibratorOnStartUsingMeasureChannel(result);
                        if (OnEPMBMChanged != null) OnEPMBMChanged(ExternalModules.Entity.ExtPB);
                        break;
                    case FunctionType.S_PB:
                        this.CalibratorOnStartUsingSourceChannel(result);
                        if (OnEPMBSChanged != null) OnEPMBSChanged(ExternalModules.Entity.ExtPB);
                        // Refreshes the provider in the same way for the PB source.
                        if (_CurrentChannels[0] != null && _CurrentChannels[0].FunctionType == FunctionType.M_KG)
                        {
                            if (_CurrentChannels[1] is IGetSourceValue)
                            {
                                (_CurrentChannels[0] as EMSwitchChannel).OnGetSourceValue = _CurrentChannels[1] as IGetSourceValue;
                            }
                            else
                            {
                                (_CurrentChannels[0] as EMSwitchChannel).OnGetSourceValue = null;
                            }
                        }
                        break;
                    case FunctionType.M_Diff:
                        this.CalibratorOnStartUsingMeasureChannel(result);
                        if (OnEPMDIFFChanged != null) OnEPMDIFFChanged(ExternalModules.Entity.ExtDiff);
                        break;
                    case FunctionType.S_Diff:
                        this.CalibratorOnStartUsingSourceChannel(result);
                        if (OnEPMDIFFSChanged != null) OnEPMDIFFSChanged(ExternalModules.Entity.ExtDiff);
                        break;
                    case FunctionType.M_V_Ext:
                        this.CalibratorOnStartUsingMeasureChannel(result);
                        if (OnACMChanged != null) OnACMChanged(Module.ADCurrent.ADCurrent.Entity.CurrentChannel);
                        break;
                }
            }

            return isLoaded;
        }

        private void ChannelManager_OnGetSourceValue(out TValue outputValue, out Unit outputUnit, out bool isAbsolutePressure)
        {
            TVar pvVar = _CurrentChannels[1].PV;
            outputValue = new TValue(pvVar.Value, pvVar.Decimals);
            outputUnit = pvVar.Unit;
            isAbsolutePressure = false;
            TPressureVar pVar = pvVar as TPressureVar;
            if (pVar != null)
                isAbsolutePressure = pVar.PType == PressureType.Absolute;
        }
        /// <summary>
        /// 返回 校验仪 专用的通道列表
        /// </summary>
        /// <param name="channelNo"></param>
        /// <returns></returns> 
        protected List<BaseChannel> CalibratorGetChannelList(int channelNo)
        {
            List<BaseChannel> channelList = null;

            switch (channelNo)
            {
                case (int)CalibratorChannelNo.MeasureChannel:

                    channelList = new List<BaseChannel>();

                    if (ElectricityM.Entity.IsOnline)
                    {
                        // HART通信工具版本：
                        // 在校验仪界面时 -> 不开启HART功能：测量通道列表中不显示HART通道，显示其他功能的电测量通道；
                        //                 -> 开启HART功能：测量通道列表中显示HART通道和其他功能的电测量通道
                        if (Core.Settings.VALBERAHost.HARTEnable)
                            channelList.AddRange(ElectricityM.ChannelDic.Values.ToArray());
                        else
                            channelList.AddRange((from i in ElectricityM.ChannelDic
                                                  where i.Key != FunctionType.M_HART
                                                  select i.Value).ToArray());
                    }

                    if (Module.Temperature.Temperature.Entity.IsOnline)
                    {
                        int pos = (channelList.Count > 0 ?
                                      channelList.FindIndex(i => i.FunctionType == FunctionType.M_V) + 1 //确保温度测量在直流电压通道后面
                                      : 0);
                        channelList.InsertRange(pos, Module.Temperature.Temperature.MChannelDic.Values.ToArray());
                    }

                    if (Module.ADCurrent.ADCurrent.Entity.IsOnline)
                        channelList.Add(Module.ADCurrent.ADCurrent.Entity.CurrentChannel);

                    if (ExternalModules.Entity.ExtPA.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPA);
                    }
                    if (ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPB);
                    }
                    if (Core.Settings.DifferentialPressureModuleConfig.Enable)
                    {
                        channelList.Add(ExternalModules.Entity.ExtDiff);
                    }
                    break;
                case (int)CalibratorChannelNo.SourceChannel:

                    channelList = new List<BaseChannel>();

                    if (ElectricityS.Entity.IsOnline)
                    {
                        channelList.AddRange(ElectricityS.ChannelDic.Values.ToArray());
                    }

                    if (Module.Temperature.Temperature.Entity.IsOnline)
                    {
                        channelList.AddRange(Module.Temperature.Temperature.SChannelDic.Values.ToArray());
                    }

                    if (ExternalModules.Entity.ExtPA.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPA);
                    }
                    if (ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPB);
                    }
                    if (Core.Settings.DifferentialPressureModuleConfig.Enable)
                    {
                        channelList.Add(ExternalModules.Entity.ExtDiff);
                    }
                    break;
            }

            return channelList;
        }

        /// <summary>
        /// Accepts only the source slot number. The request goes to slot 1 if that channel
        /// implements IOutputable; otherwise the result is false. delaySec, config and the arrival
        /// callback pass straight to the channel.
        /// </summary>
        protected bool CalibratorStartOutput(int channelNo, double targetValue, SelreFen.Application.Core.Unit unit, int delaySec, ChannelConfig config, OnTargetArrivalChangedEventHandler targetDelayArrivedTick)
        {
            if (channelNo != (int)CalibratorChannelNo.SourceChannel) return false;

            bool result = false;
            IOutputable outputChannel = _CurrentChannels[1] as IOutputable;
            if (outputChannel != null)
            {
                result = outputChannel.StartOutput(targetValue, unit, delaySec, targetDelayArrivedTick, config, false);
            }

            return result;
        }

        /// <summary>
        /// 停止测量通道
        /// </summary>
        /// <returns></returns>
        protected bool CalibratorOnStopUsingMeasureChannel()
        {
          
            // Reads slot 0 through CurrentChannels, which is a copy, so this method changes only
            // the channel object and never the list.
            var channel = CurrentChannels[0];
            
            //如果当前的不是压力通道，则关闭溢量报警
            //对于差压和静压格外注意
            //比如当前是参考静压模式，此时测量通道是差压，所以当改变成其他档位时，由于已经由差压变为Null，所以要关闭差压的
            //量程报警
            if (!(channel is PressureChannel) || (channel.FunctionType == FunctionType.M_Diff && CurrentChannels[1].FunctionType != FunctionType.M_Diff))
            {
                channel.OverRangeAlarmEnabled = false;
            }
           
            // A switch channel leaving the measure slot is detached from its source-value provider
            // and cleared, so it keeps no link to the previous source channel.
            if (channel.FunctionType == FunctionType.M_KG)
            {
                (channel as EMSwitchChannel).OnGetSourceValue = null;
                (channel as EMSwitchChannel).Clear();
            }
            return true;
        }

        /// <summary>
        /// 开启测量通道
        /// </summary>
        /// <param name="targetChannel"></param>
        /// <returns></returns>
        protected bool CalibratorOnStartUsingMeasureChannel(BaseChannel targetChannel)
        {
            // Puts targetChannel into the measure slot and saves its function type in
            // CalibratorChannelSettings.MChannelType, which InitializeCalibrator and
            // InitializeAnologTransmitter reload on the next entry. The alarm is switched on for
            // every channel placed here, pressure channels included. Slot 0 must already exist.
            _CurrentChannels[(int)CalibratorChannelNo.MeasureChannel] = targetChannel;
            CalibratorChannelSettings.MChannelType = _CurrentChannels[(int)CalibratorChannelNo.MeasureChannel].FunctionType;
            _CurrentChannels[(int)CalibratorChannelNo.MeasureChannel].OverRangeAlarmEnabled = true;

            return true;
        }

        /// <summary>
        /// 停止输出
        /// </summary>
        /// <returns></returns>
        protected bool CalibratorOnStopUsingSourceChannel()
        {
            // Stops all outputs of the current source through Helper.ExecuteFunc with the
            // arguments 3 and 100; a source channel that is not IOutputable is skipped. Always
            // returns true.
            IOutputable output = _CurrentChannels[1] as IOutputable;
            if (output != null)
            {
                Helper.ExecuteFunc(3, 100, () => output.StopAllOutputs());
            }

            BaseChannel currentChannel = CurrentChannels[1];
            // The differential channel can sit in either slot. When it leaves the source slot, its
            // alarm is switched off only if the measure slot is not also using it.
            if (currentChannel.FunctionType == FunctionType.M_Diff && CurrentChannels[0].FunctionType != FunctionType.M_Diff)
            {
                currentChannel.OverRangeAlarmEnabled = false;
            }

            return true;
        }

        /// <summary>
        /// 开启输出
        /// </summary>
        /// <param name="targetChannel"></param>
        /// <returns></returns>
        protected bool CalibratorOnStartUsingSourceChannel(BaseChannel targetChannel)
        {
            // Pressure module objects report their measure function type even when used as a
            // source, so the saved source type is translated: M_PA becomes S_PA, M_PB becomes S_PB
            // and M_Diff becomes S_Diff. Example: ExtPA installed in slot 1 saves S_PA, and the
            // next InitializeCalibrator loads S_PA, which LoadChannel routes back to the same
            // ExtPA object. Other channels save their own function type.
            _CurrentChannels[(int)CalibratorChannelNo.SourceChannel] = targetChannel;

            switch (CurrentChannels[(int)CalibratorChannelNo.SourceChannel].FunctionType)
            {
                case FunctionType.M_PA:
                    CalibratorChannelSettings.SChannelType = FunctionType.S_PA;
                    break;
                case FunctionType.M_PB:
                    CalibratorChannelSettings.SChannelType = FunctionType.S_PB;
                    break;
                case FunctionType.M_Diff:
                    CalibratorChannelSettings.SChannelType = FunctionType.S_Diff;
                    break;
                default:
                    CalibratorChannelSettings.SChannelType = _CurrentChannels[(int)CalibratorChannelNo.SourceChannel].FunctionType;
                    break;
            }

            //如果当前的是差压通道，则开启溢量报警
            if (targetChannel.FunctionType == FunctionType.M_Diff)
            {
                targetChannel.OverRangeAlarmEnabled = true;
            }
            
            return true;
        }

        #endregion

        #region Meter
        /// <summary>
        /// 初始化通道管理器的 仪表 工作模式。
        /// </summary>
        protected void InitializeMeter()
        {
            lock (_SyncObject)
            {
                // Meter mode keeps one slot, seeded with the electric measure current channel.
                _Mode = ManagerMode.Meter;
                _CurrentChannels = new List<BaseChannel>
                {
                    ElectricityM.Entity.CurrentChannel
                };
            }
        }

        /// <summary>
        /// Meter专用加载通道
        /// </summary>
        /// <param name="type"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        protected bool MeterLoadChannel(FunctionType type, ChannelConfig config)
        {
            // Forced load that may save, with no TC/RTD pairing check. Whatever loads goes into
            // the single slot, source types included. For PA, PB, Diff and M_V_Ext the module's
            // shared object is written directly and the matching change event fires. Types outside
            // the switch, such as M_BMP, S_PA, S_PB and S_Diff, return the load result without
            // changing slot 0.
            BaseChannel result;
            bool isLoaded = LoadChannel(type, false, false, true, config, out result);
            if (isLoaded)
            {
                switch (type)
                {
                    case FunctionType.M_V:
                    case FunctionType.M_I:
                    case FunctionType.M_I2W:
                    case FunctionType.M_I4W:
                    case FunctionType.M_HZ:
                    case FunctionType.M_KG:
                    case FunctionType.M_HART:
                    case FunctionType.F_F:
                    case FunctionType.F_HZ:
                    case FunctionType.F_I:
                    case FunctionType.F_V:
                    case FunctionType.M_TC:
                    case FunctionType.M_RTD:
                    case FunctionType.S_TC:
                    case FunctionType.S_RTD:
                        _CurrentChannels[0] = result;
                        break;
                    case FunctionType.M_PA:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtPA;
                        if (OnEPMAMChanged != null) OnEPMAMChanged(ExternalModules.Entity.ExtPA);
                        break;
                    case FunctionType.M_PB:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtPB;
                        if (OnEPMBMChanged != null) OnEPMBMChanged(ExternalModules.Entity.ExtPB);
                        break;
                    case FunctionType.M_Diff:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtDiff;
                        if (OnEPMDIFFChanged != null) OnEPMDIFFChanged(ExternalModules.Entity.ExtDiff);
                        break;
                    case FunctionType.M_V_Ext:
                        _CurrentChannels[0] = Module.ADCurrent.ADCurrent.Entity.CurrentChannel;
                        if (OnACMChanged != null) OnACMChanged(Module.ADCurrent.ADCurrent.Entity.CurrentChannel);
                        break;
                }
            }

            return isLoaded;
        }
        #endregion

        #region ChannelCalibration

        /// <summary>
        /// 初始化通道管理器的 通道校准 工作模式。
        /// </summary>
        protected void InitializeChannelCalibration()
        {
            lock (_SyncObject)
            {
                // Channel calibration keeps one slot, seeded with the electric measure current
                // channel.
                _Mode = ManagerMode.ChannelCalibration;
                _CurrentChannels = new List<BaseChannel>
                {
                    ElectricityM.Entity.CurrentChannel
                };
            }
        }

        /// <summary>
        /// 退出 通道校准 工作模式
        /// </summary>
        protected void ExitChannelCalibration()
        {
            // On exit, pressure channels keep their alarm; any other channel has it switched off.
            if (!(_CurrentChannels[0] is PressureChannel)) _CurrentChannels[0].OverRangeAlarmEnabled = false;

        }

        /// <summary>
        /// ChannelCalibration专用加载通道
        /// </summary>
        /// <param name="type"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        protected bool ChannelCalibrationLoadChannel(FunctionType type, ChannelConfig config)
        {
            BaseChannel result;
            // isOriginal and noSave are both true, so the module loads are asked not to save the
            // selection, and the source-side electric and temperature loads receive isOriginal.
            // Measure channels and M_V_Ext get the over-range alarm switched on. Source types and
            // pressure channels are placed without changing their alarm.
            bool isLoaded = LoadChannel(type, true, true, true, config, out result);
            if (isLoaded)
            {
                switch (type)
                {
                    case FunctionType.M_V:
                    case FunctionType.M_I:
                    case FunctionType.M_I2W:
                    case FunctionType.M_I4W:
                    case FunctionType.M_HZ:
                    case FunctionType.M_KG:
                    case FunctionType.M_HART:
                    case FunctionType.M_TC:
                    case FunctionType.M_RTD:
                        _CurrentChannels[0] = result;
                        _CurrentChannels[0].OverRangeAlarmEnabled = true;
                        break;
                    case FunctionType.F_F:
                    case FunctionType.F_HZ:
                    case FunctionType.F_I:
                    case FunctionType.F_V:
                    case FunctionType.S_TC:
                    case FunctionType.S_RTD:
                        _CurrentChannels[0] = result;
                        break;
                    case FunctionType.M_PA:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtPA;
                        if (OnEPMAMChanged != null) OnEPMAMChanged(ExternalModules.Entity.ExtPA);
                        break;
                    case FunctionType.M_PB:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtPB;
                        if (OnEPMBMChanged != null) OnEPMBMChanged(ExternalModules.Entity.ExtPB);
                        break;
                    case FunctionType.M_Diff:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtDiff;
                        if (OnEPMDIFFChanged != null) OnEPMDIFFChanged(ExternalModules.Entity.ExtDiff);
                        break;
                    case FunctionType.M_V_Ext:
                        _CurrentChannels[0] = Module.ADCurrent.ADCurrent.Entity.CurrentChannel;
                        _CurrentChannels[0].OverRangeAlarmEnabled = true;
                        if (OnACMChanged != null) OnACMChanged(Module.ADCurrent.ADCurrent.Entity.CurrentChannel);
                        break;
                }
            }

            return isLoaded;
        }

        /// <summary>
        /// 通道校准模式下开始输出
        /// </summary>
        /// <param name="channelNo"></param>
        /// <param name="targetValue"></param>
        /// <returns></returns>
        protected bool ChannelCalibrationStartOutput(int channelNo, double targetValue)
        {
            // Accepts only the measure slot number, because channel calibration keeps a single
            // slot. Slot 0 must implement IOutputable; otherwise the result is false. The call
            // passes true, null and false along with the target value.
            if (channelNo != (int)CalibratorChannelNo.MeasureChannel) return false;

            bool result = false;
            IOutputable outputChannel = _CurrentChannels[0] as IOutputable;
            if (outputChannel != null)
            {
                result = outputChannel.StartOutput(targetValue, true, null, false);
            }

            return result;
        }

        #endregion

        #region 非视图逻辑

        /// <summary>
        /// 加载通道
        /// </summary>
        /// <param name="type"></param>
        /// <param name="config">通道配置</param>
        /// <param name="targetChannel">目标通道</param>
        /// <returns></returns>
        protected bool LoadChannel(FunctionType type, bool isOriginal, bool noSave, bool forceLoad, ChannelConfig config, out BaseChannel targetChannel)
        {
            // Dispatches by function type to the module that serves it and reports that module's
            // now-current channel. Returns false, with targetChannel null, for types not listed or
            // when the module refuses the load.
            targetChannel = null;
            switch (type)
            {
                case FunctionType.M_V:
                case FunctionType.M_I:
                case FunctionType.M_I2W:
                case FunctionType.M_I4W:
                case FunctionType.M_HZ:
                case FunctionType.M_KG:
                case FunctionType.M_HART:
                    // The electric measure module's load takes no isOriginal argument; the
                    // electric source and temperature source loads do.
                    if (ElectricityM.Entity.LoadChannel(type, noSave, config))
                    {
                        targetChannel = ElectricityM.Entity.CurrentChannel;
                        return true;
                    }
                    break;
                case FunctionType.F_F:
                case FunctionType.F_HZ:
                case FunctionType.F_I:
                case FunctionType.F_V:
                    if (ElectricityS.Entity.LoadChannel(type, isOriginal, noSave, config))
                    {
                        targetChannel = ElectricityS.Entity.CurrentChannel;
                        return true;
                    }
                    break;
                case FunctionType.M_TC:
                    #region 检查 TC/TC 组合
                    // An unforced TC measure load is refused while the temperature module's own
                    // current source channel is S_TC. This checks the module's state, not slot 1;
                    // the RTD and source cases below mirror it.
                    if (!forceLoad && Module.Temperature.Temperature.Entity.CurrentSChannel.FunctionType == FunctionType.S_TC)
                    {
                        return false;
                    }
                    #endregion
                    if (Module.Temperature.Temperature.Entity.LoadMChannel(type, noSave, config))
                    {
                        targetChannel = Module.Temperature.Temperature.Entity.CurrentMChannel;
                        return true;
                    }
                    break;
                case FunctionType.M_RTD:
                    #region 检查 RTD/RTD 组合
                    if (!forceLoad && Module.Temperature.Temperature.Entity.CurrentSChannel.FunctionType == FunctionType.S_RTD)
                    {
                        return false;
                    }
                    #endregion
                    if (Module.Temperature.Temperature.Entity.LoadMChannel(type, noSave, config))
                    {
                        targetChannel = Module.Temperature.Temperature.Entity.CurrentMChannel;
                        return true;
                    }
                    break;
                case FunctionType.S_TC:
                    #region 检查 TC/TC 组合
                    // An unforced S_TC load is refused while the temperature module's current
                    // measure channel is M_TC.
                    if (!forceLoad && Module.Temperature.Temperature.Entity.CurrentMChannel.FunctionType == FunctionType.M_TC)
                    {
                        return false;
                    }
                    #endregion
                    if (Module.Temperature.Temperature.Entity.LoadSChannel(type, isOriginal, noSave, config))
                    {
                        targetChannel = Module.Temperature.Temperature.Entity.CurrentSChannel;
                        return true;
                    }
                    break;
                case FunctionType.S_RTD:
                    #region 检查 RTD/RTD 组合
                    if (!forceLoad && Module.Temperature.Temperature.Entity.CurrentMChannel.FunctionType == FunctionType.M_RTD)
                    {
                        return false;
                    }
                    #endregion
                    if (Module.Temperature.Temperature.Entity.LoadSChannel(type, isOriginal, noSave, config))
                    {
                        targetChannel = Module.Temperature.Temperature.Entity.CurrentSChannel;
                        return true;
                    }
                    break;
                case FunctionType.M_PA:
                case FunctionType.S_PA:
                    // Pressure channels are not switched by a load call. When the external module
                    // is online, its shared object is returned for both the measure and the source
                    // type.
                    if (ExternalModules.Entity.ExtPA.IsOnline)
                    {
                        targetChannel = ExternalModules.Entity.ExtPA;
                        return true;
                    }
                    break;
                case FunctionType.M_PB:
                case FunctionType.S_PB:
                    if (ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        targetChannel = ExternalModules.Entity.ExtPB;
                        return true;
                    }
                    break;
                case FunctionType.M_Diff:
                case FunctionType.S_Diff:
                    // The differential channel depends on the Enable flag in its configuration
                    // rather than on an online check.
                    if (Core.Settings.DifferentialPressureModuleConfig.Enable)
                    {
                        targetChannel = ExternalModules.Entity.ExtDiff;
                        return true;
                    }
                    break;
                case FunctionType.M_BMP:
                    if (Module.Pressure.BMP.Entity.IsOnline)
                    {
                        targetChannel = Module.Pressure.BMP.Entity;
                        return true;
                    }
                    break;
                case FunctionType.M_V_Ext:
                    // The ADC load passes the caller's noSave through, so it saves only when
                    // asked to.
                    if (Module.ADCurrent.ADCurrent.Entity.LoadChannel(isOriginal, noSave, config))
                    {
                        targetChannel = Module.ADCurrent.ADCurrent.Entity.CurrentChannel;
                        return true;
                    }
                    break;
                
            }
            return false;
        }

        /// <summary>
        /// 通道管理器的加载通道函数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public bool LoadChannel(FunctionType type, ChannelConfig config)
        {
            // Entry point for channel loads: takes the lock, then hands the request to the handler
            // for the current mode. Task mode loads nothing and returns false.
            lock (_SyncObject)
            {
                bool isLoaded = false;
                switch (_Mode)
                {
                    case ManagerMode.Home:
                        {
                            BaseChannel result;
                            // In Home mode no slot is updated; only the module switches channel.
                            isLoaded = LoadChannel(type, false, true, true, config, out result);  // 测试模式，无需保存配置
                            break;
                        }

                    case ManagerMode.AnologTransmitter:         // 模拟变送器组态测试
                        // Transmitter mode always forces the load, so the TC/RTD pairing refusal
                        // never applies there. The mode is then set back to AnologTransmitter.
                        isLoaded = this.CalibratorLoadChannel(type, true, config);
                        _Mode = ManagerMode.AnologTransmitter;
                        break;
                    case ManagerMode.Calibrator:
                        isLoaded = this.CalibratorLoadChannel(type, config);
                        break;
                    case ManagerMode.Meter:
                        isLoaded = this.MeterLoadChannel(type, config);
                        break;
                    case ManagerMode.DataLogger:
                        isLoaded = this.DataLoggerLoadChannel(type, config);
                        break;
                    case ManagerMode.Task:
                        break;
                    case ManagerMode.ChannelCalibration:
                        isLoaded = this.ChannelCalibrationLoadChannel(type, config);
                        break;
                    case ManagerMode.HARTCommunicator:
                        isLoaded = this.HARTCommunicatorLoadChannel(type, config);
                        break;
                }

                return isLoaded;
            }
        }

        /// <summary>
        /// 通道管理器的开启输出函数
        /// </summary>
        /// <param name="channelNo"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool StartOutput(int channelNo, double target)
        {
            // Overload with no configuration.
            return StartOutput(channelNo, target, null);
        }

        /// <summary>
        /// 通道管理器的开启输出函数
        /// </summary>
        /// <param name="channelNo"></param>
        /// <param name="target"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public bool StartOutput(int channelNo, double target, ChannelConfig config)
        {
            // Passes no unit, a delay of -1 and no arrival callback to the full overload.
            return StartOutput(channelNo, target, null, -1, config, null);
        }

        /// <summary>
        /// 通道管理器的开启输出函数
        /// </summary>
        /// <param name="channelNo"></param>
        /// <param name="testPoint"></param>
        /// <returns></returns>
        public bool StartOutput(int channelNo, VALBERA.Module.Testing.TestingPoint testPoint)
        {
            // A null test point returns false. Otherwise its point (cast to double), unit, dwell
            // time and arrival tick are passed on with no configuration.
            if (testPoint != null)
            {
                return StartOutput(channelNo, (double)testPoint.Point, testPoint.PointUnit, testPoint.DwellTimeSeconds, null, testPoint.TargetDelayArrivedTick);
            }
            return false;
        }

        /// <summary>
        /// 开启输出
        /// </summary>
        /// <param name="channelNo"></param>
        /// <param name="targetValue"></param>
        /// <param name="unit"></param>
        /// <param name="delaySec"></param>
        /// <param name="config"></param>
        /// <param name="targetDelayArrivedTick"></param>
        /// <returns></returns>
        public bool StartOutput(int channelNo, double targetValue, Unit unit, int delaySec, ChannelConfig config, OnTargetArrivalChangedEventHandler targetDelayArrivedTick)
        {
            // Only the calibrator-style modes and channel calibration can start an output; Home,
            // Meter, DataLogger and Task return false. HART mode takes the calibrator path.
            lock (_SyncObject)
            {
                bool result = false;
                switch (_Mode)
                {
                    case ManagerMode.Home:
                        break;
                    case ManagerMode.AnologTransmitter:         // 模拟变送器组态测试
                        result = this.CalibratorStartOutput(channelNo, targetValue, unit, delaySec, config, targetDelayArrivedTick);
                        break;
                    case ManagerMode.Calibrator:
                    case ManagerMode.HARTCommunicator:
                        result = this.CalibratorStartOutput(channelNo, targetValue, unit, delaySec, config, targetDelayArrivedTick);
                        break;
                    case ManagerMode.Meter:
                        break;
                    case ManagerMode.DataLogger:
                        break;
                    case ManagerMode.Task:
                        break;
                    case ManagerMode.ChannelCalibration:
                        result = this.ChannelCalibrationStartOutput(channelNo, targetValue);
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// 返回专用的通道列表
        /// </summary>
        /// <param name="channelNo"></param>
        /// <returns></returns>
        public List<BaseChannel> GetChannelList(int channelNo)
        {
            // Returns null in Home, Meter, Task and ChannelCalibration modes, and whenever the
            // mode's handler returns null, so callers must test for null.
            List<BaseChannel> channelList = null;
            lock (_SyncObject)
            {
                switch (_Mode)
                {
                    case ManagerMode.Home:
                      break;
                    case ManagerMode.AnologTransmitter:      // 模拟变送器组态测试
                        channelList = this.AnologTransmitterGetChannelList(channelNo);
                        break;
                    case ManagerMode.Calibrator:
                    case ManagerMode.HARTCommunicator:
                        channelList = this.CalibratorGetChannelList(channelNo);
                        break;
                    case ManagerMode.Meter:
                        break;
                    case ManagerMode.DataLogger:
                        channelList = this.DataLoggerGetChannelList(channelNo);
                        break;
                    case ManagerMode.Task:
                        break;
                    case ManagerMode.ChannelCalibration:
                        break;
                }

                return channelList;
            }
        }

        #endregion

        #region ForwardReverseMeasure

        /// <summary>
        /// Maps a function type to the module that serves it. Measure and source variants of one
        /// module share a module type: M_TC and S_TC both give Temperature, and M_PA and S_PA both
        /// give PA. S_Diff is not listed, so like every unlisted type it maps to None, which
        /// DataLoggerLoadChannel treats as unsupported.
        /// </summary>
        public static ModuleType GetModuleType(FunctionType type)
        {
            ModuleType result = ModuleType.None;
            switch (type)
            {
                case FunctionType.M_V:
                case FunctionType.M_I:
                case FunctionType.M_I2W:
                case FunctionType.M_I4W:
                case FunctionType.M_HZ:
                case FunctionType.M_KG:
                case FunctionType.M_HART:
                    result = ModuleType.ElectricM;
                    break;
                case FunctionType.F_F:
                case FunctionType.F_HZ:
                case FunctionType.F_I:
                case FunctionType.F_V:
                    result = ModuleType.ElectricS;
                    break;
                case FunctionType.M_TC:
                case FunctionType.M_RTD:
                case FunctionType.S_TC:
                case FunctionType.S_RTD:
                    result = ModuleType.Temperature;
                    break;
                case FunctionType.M_PA:
                case FunctionType.S_PA:
                    result = ModuleType.PA;
                    break;
                case FunctionType.M_PB:
                case FunctionType.S_PB:
                    result = ModuleType.PB;
                    break;
                case FunctionType.M_BMP:
                    result = ModuleType.BMP;
                    break;
                case FunctionType.M_V_Ext:
                    result = ModuleType.ADCurrent;
                    break;
                case FunctionType.M_Diff:
                    result = ModuleType.Diff;
                    break;
            }


            return result;

        }
        #endregion


        #region TC/RTD | RTD/TC 组合特殊处理

        /// <summary>
        /// Handles the case where a thermocouple with an external cold junction and an RTD would
        /// both be active. The channel in the other slot is stopped and replaced by a placeholder,
        /// and OnNullMChanged or OnNullSChanged notifies listeners. The method only inspects the
        /// slots and the temperature settings; the caller loads the requested channel afterwards.
        /// </summary>
        public void SetChannelUnknow_ExtCjcEnabled(FunctionType type, ChannelConfig config)
        {
            switch (type)
            {
                case FunctionType.S_RTD:
                    #region 检查 TC/RTD 组合, TC使用外部冷端时占用RTD的输入
                    // S_RTD requested: if slot 0 is M_TC and the temperature module has external
                    // cold junction enabled, the measure slot becomes NullMeasureChannel. Example:
                    // slots [M_TC, F_I] with external CJC on, and the user picks S_RTD. Slot 0
                    // becomes the placeholder, then the RTD source loads into slot 1.
                    if (_CurrentChannels[0].FunctionType == FunctionType.M_TC && Module.Temperature.Temperature.Entity.IsExtCJCEnable == true)
                    {
                        CalibratorOnStopUsingMeasureChannel();
                        CalibratorOnStartUsingMeasureChannel(this.NullMeasureChannel);
                        if (this.OnNullMChanged != null)
                            this.OnNullMChanged.Invoke(this.NullMeasureChannel);
                    }
                    #endregion
                    break;
                case FunctionType.M_RTD:
                    #region 检查 RTD/TC 组合
                    // M_RTD requested: the mirror case. With slot 1 set to S_TC and external CJC
                    // enabled, the source outputs are stopped and slot 1 becomes
                    // NullSourceChannel.
                    if (this._CurrentChannels.Count >= 2 && this._CurrentChannels[1] != null && this._CurrentChannels[1].FunctionType == FunctionType.S_TC && Module.Temperature.Temperature.Entity.IsExtCJCEnable == true)
                    {
                        CalibratorOnStopUsingSourceChannel();
                        CalibratorOnStartUsingSourceChannel(this.NullSourceChannel);
                        if (this.OnNullSChanged != null)
                            this.OnNullSChanged.Invoke(this.NullSourceChannel);
                    }
                    #endregion
                    break;

                // 用户改动TC通道的冷端配置后对另一通道造成的影响
                case FunctionType.M_TC:
                    {
                        // M_TC requested: the cold-junction type comes from the passed config, or
                        // from the current configuration of the module's M_TC channel when config
                        // is null. A config that is not a TCConfig yields null, and nothing
                        // changes. Here the CJC type in that configuration decides, not the
                        // module's IsExtCJCEnable flag, so switching a TC to external CJC also
                        // clears an S_RTD source.
                        TCConfig c = null;
                        if (config == null)
                        {
                            c = (Module.Temperature.Temperature.MChannelDic[type].CurrentConfig as TCConfig);
                        }
                        else
                        {
                            c = (config as TCConfig);
                        }
                        if (c != null && c.CjcType == CJCType.Ext && this._CurrentChannels.Count >= 2 && this._CurrentChannels[1] != null && this._CurrentChannels[1].FunctionType == FunctionType.S_RTD)
                        {
                            CalibratorOnStopUsingSourceChannel();
                            CalibratorOnStartUsingSourceChannel(this.NullSourceChannel);
                            if (this.OnNullSChanged != null)
                                this.OnNullSChanged.Invoke(this.NullSourceChannel);
                        }
                    }
                    break;
                case FunctionType.S_TC:
                    {
                        // S_TC requested: the configuration is looked up in the same way, from the
                        // source-side dictionary. An external CJC with M_RTD in slot 0 replaces
                        // the measure slot with NullMeasureChannel.
                        TCConfig c = null;
                        if (config == null)
                        {
                            c = (Module.Temperature.Temperature.SChannelDic[type].CurrentConfig as TCConfig);
                        }
                        else
                        {
                            c = (config as TCConfig);
                        }
                        if (c != null && c.CjcType == CJCType.Ext && this._CurrentChannels[0].FunctionType == FunctionType.M_RTD)
                        {
                            CalibratorOnStopUsingMeasureChannel();
                            CalibratorOnStartUsingMeasureChannel(this.NullMeasureChannel);
                            if (this.OnNullMChanged != null)
                                this.OnNullMChanged.Invoke(this.NullMeasureChannel);
                        }
                    }
                    break;
            }
        }
        #endregion
    }
}
