/*
 * Routes channel operations for the UI through one shared ChannelManager, created lazily by
 * Entity. Its ManagerMode decides what a load, an output start or a channel-list query does.
 * Setting Mode runs the exit step of the old mode and then the Initialize step of the new one,
 * which fills _CurrentChannels with that mode's slots: in the calibrator-style modes slot 0 is the
 * measure channel and slot 1 the source channel, while the data logger, multi-channel and
 * air-tightness modes keep a list where a new channel replaces the entry of the same ModuleType.
 * The mode loaders leave the hardware switch to the protected LoadChannel overload, which asks the
 * module singletons to change function and returns the channel object they now present. The static
 * _SyncObject guards instance creation and every slot change, and the private delegate fields let
 * listeners hear when an external, AD current, placeholder or fieldbus channel becomes active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using SelreFen.Application.Core;
using SelreFen.IO.Log;

using VALBERA.Core;
using VALBERA.Core.Settings;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.Fieldbus;
using VALBERA.Module.Pressure;
using VALBERA.Module.Testing;
using VALBERA.Module.Temperature.Channels;
using ADCurrent = VALBERA.Module.ADCurrent;
using Temperature = VALBERA.Module.Temperature;

namespace VALBERA.UI.Base
{
    /// <summary>
    /// Callers use Entity rather than the public constructor, so every part of the UI sees the same
    /// mode and slot list; a second instance would keep its own _CurrentChannels but would still
    /// share the static lock.
    /// </summary>
    public class ChannelManager
    {
        /// <summary>
        /// Channel numbers understood by AnologTransmitterGetChannelList: Input asks for the
        /// measure candidates and Output for the source candidates, matching slots 0 and 1 of the
        /// transmitter's list.
        /// </summary>
        public enum AnologTransmitterNo
        {
            Input = 0,
            Output = 1,
        }

        /// <summary>
        /// 管理器工作模式
        /// </summary>
        public ManagerMode preMode = ManagerMode.Home;

        #region ctors
        /// <summary>
        /// Creates an instance in Home mode with an empty slot list; only Entity also sets the two
        /// placeholder channels to NaN, so a directly built instance skips that step.
        /// </summary>
        public ChannelManager()
        {

        }
        #endregion

        
        #region 重构成员/属性

        /// <summary>
        /// _SyncObject has two jobs: it guards the lazy creation of _Entity, and it is the lock
        /// that every mode change, load, output start and list query takes. C# locks are
        /// re-entrant, so the Initialize and loader helpers that lock it again, while the Mode
        /// setter or LoadChannel already holds it, do not deadlock.
        /// </summary>
        protected static object _SyncObject = new object();
        protected static ChannelManager _Entity = null;

        public static ChannelManager Entity
        {
            get
            {
                // The unlocked test skips the lock once the instance exists; the second test
                // inside the lock keeps two racing first callers from each building an instance.
                if (_Entity == null)
                {
                    lock (_SyncObject)
                    {
                        if (_Entity == null)
                        {
                            _Entity = new ChannelManager();
                            // Both placeholders get NaN as their process value right after
                            // creation, so a slot parked on them by SetChannelUnknow_ExtCjcEnabled
                            // carries NaN instead of a stale or zero reading.
                            _Entity.NullMeasureChannel.SetProcessValues(Double.NaN);
                            _Entity.NullSourceChannel.SetProcessValues(Double.NaN);
                        }
                    }
                }
                return _Entity;
            }
        }

        #endregion

        #region 重构事件

        /// <summary>
        /// Raises OnFieldbusChanged for a fieldbus channel chosen by the caller; with no subscriber
        /// nothing happens and no state changes.
        /// </summary>
        public void TriggerFieldbusChannelChanged(FieldbusChannel fieldbusCHannel)
        {
            if (OnFieldbus != null)
            {
                OnFieldbus(fieldbusCHannel);
            }
        }

        #endregion

        #region 管理器状态

        /// <summary>
        /// _Mode is the value that the Load, StartOutput and GetChannelList dispatchers switch on.
        /// It is assigned either in the Mode setter or inside the Initialize method of the target
        /// mode.
        /// </summary>
        protected ManagerMode _Mode = ManagerMode.Home;
        /// <summary>
        /// Holds the active slots; its shape depends on the mode. It has two entries (measure,
        /// source) for Calibrator, AnologTransmitter and the communicators, one entry for Meter and
        /// ChannelCalibration, and a variable number for DataLogger, MutilChannelController and
        /// AirTightness. The Initialize methods replace the list object rather than clearing it.
        /// </summary>
        protected List<BaseChannel> _CurrentChannels = new List<BaseChannel>();
       

        /// <summary>
        /// Assigning the mode that is already active does nothing at all, so re-initializing a mode
        /// requires switching to another mode first.
        /// </summary>
        public ManagerMode Mode
        {
            set
            {
                lock (_SyncObject)
                {
                    if (_Mode != value)
                    {
                        // The exit step runs while _Mode still holds the old mode.
                        // DataLoggerClearChannels depends on this, because it acts only when _Mode
                        // is DataLogger. Meter, MutilChannelController, AirTightness and Home have
                        // no exit step, so their slots stay in place until the next Initialize
                        // replaces the list.
                        switch (_Mode)
                        {
                            case ManagerMode.Calibrator:
                            case ManagerMode.HARTCommunicator:
                            case ManagerMode.PACommunicator:
                            case ManagerMode.FFCommunicator:
                            case ManagerMode.AnologTransmitter:
                                // Turns off the over-range alarm on both slots and stops the
                                // source output and the measure channel, but leaves the slot
                                // objects in the list; InitializeHARTCommunicator may keep them.
                                ExitCalibrator();
                                break;
                            case ManagerMode.ChannelCalibration:
                                ExitChannelCalibration();
                                break;
                            case ManagerMode.DataLogger:
                                DataLoggerClearChannels();
                                break;
                        }

                        // preMode records the mode being left; within this class, only this line
                        // writes it.
                        preMode = _Mode;

                        // For Home and AirTightness, _Mode is assigned directly here and
                        // _CurrentChannels keeps whatever the previous mode left in it. The
                        // fieldbus communicators get theirs here too, as their Initialize method
                        // picks slot 0 by it; the other targets assign _Mode inside theirs.
                        switch (value)
                        {
                            // Home keeps whatever slot list the previous mode left, and
                            // LoadChannel in Home mode neither reads nor changes it.
                            case ManagerMode.Home:
                                _Mode = ManagerMode.Home;
                                break;
                            case ManagerMode.AnologTransmitter:
                                _Mode = ManagerMode.AnologTransmitter;
                                InitializeAnologTransmitter();
                                break;
                            case ManagerMode.Calibrator:
                                InitializeCalibrator();
                                break;
                            case ManagerMode.Meter:
                                InitializeMeter();
                                break;
                            case ManagerMode.DataLogger:
                                InitializeDataLogger();
                                break;
                            case ManagerMode.MutilChannelController:
                                InitializeMultiChannelController();
                                break;
                            case ManagerMode.Task:
                                break;
                            case ManagerMode.ChannelCalibration:
                                InitializeChannelCalibration();
                                break;
                            case ManagerMode.PACommunicator:
                            case ManagerMode.FFCommunicator:
                                _Mode = value;
                                InitializeFieldbusCommunicator();
                                break;
                            // InitializeHARTCommunicator sets _Mode itself. When the calibrator
                            // left slot 0 on ElectricMeasureResistance with HARTLoopPowerType Ext,
                            // it keeps the existing two slots instead of building new ones.
                            case ManagerMode.HARTCommunicator:
                                InitializeHARTCommunicator();
                                break;
                            case ManagerMode.AirTightness:
                                _Mode = ManagerMode.AirTightness;
                                break;
                        }
                    }
                }
            }//end
            get
            {
                return _Mode;
            }
        }

        /// <summary>
        /// Each read returns a fresh copy, so callers can iterate it without seeing later slot
        /// changes and cannot change the manager's slots through it. Indexing it, as several
        /// methods here do, copies the whole list every time.
        /// </summary>
        public List<BaseChannel> CurrentChannels
        {
            get
            {
                return new List<BaseChannel>(_CurrentChannels);
            }
        }

        #endregion

        #region 共用 通道管理方法

        #region LoadChannel

        /// <summary>
        /// Switches the hardware module that owns the function type and returns, through
        /// targetChannel, the channel object that module now presents. isOriginal and noSave go
        /// only to the modules that take them. forceLoad matters only for the four temperature
        /// types, where it lifts the rule that a measure and a source of the same connection kind
        /// cannot run together. On false, targetChannel stays null; a type with no case here also
        /// gives false.
        /// </summary>
        protected bool LoadChannel(FunctionType type, bool isOriginal, bool noSave, bool forceLoad, ChannelConfig config, out BaseChannel targetChannel)
        {
            targetChannel = null;

            switch (type)
            {
                # region 电测MChannel
                // The electric measure types go to ElectricityM with noSave and config; isOriginal
                // and forceLoad play no part for this module.
                case FunctionType.ElectricMeasureVoltage:
                case FunctionType.ElectricMeasureCurrent:
                case FunctionType.ElectricMeasureResistance:
                case FunctionType.ElectricMeasureThermalResistance:
                case FunctionType.ElectricMeasureThermalResistance3Wire:
                case FunctionType.ElectricMeasureThermalResistance4Wire:
                case FunctionType.ElectricMeasureThermocouple:
                    // The measure module keeps one active channel, so the result is whatever
                    // ElectricityM reports as its current channel after the switch.
                    if (ElectricityM.Entity.LoadChannel(type, noSave, config))
                    {
                        targetChannel = ElectricityM.Entity.CurrentChannel;
                        return true;
                    }
                    break;
                #endregion

                #region 电源SChannel
                // The electric source types also pass isOriginal on to the source module.
                case FunctionType.ElectricSourceVoltage:
                case FunctionType.ElectricSourceCurrent:
                case FunctionType.ElectricSourceResistance:
                case FunctionType.ElectricSourceThermalResistance:
                case FunctionType.ElectricSourceThermalResistance3Wire:
                case FunctionType.ElectricSourceThermalResistance4Wire:
                case FunctionType.ElectricSourceThermocouple:
                    if (ElectricityS.Entity.LoadChannel(type, isOriginal, noSave, config))
                    {
                        targetChannel = ElectricityS.Entity.CurrentChannel;
                        return true;
                    }
                    break;
                // ClockOn goes through the same source-module load but returns the module's
                // ClockChannel instead of its current channel.
                case FunctionType.ClockOn:
                    if (ElectricityS.Entity.LoadChannel(type, isOriginal, noSave, config))
                    {
                        targetChannel = ElectricityS.Entity.ClockChannel;
                        return true;
                    }
                    break;
                #endregion

                #region 压力测量
                case FunctionType.ExternalPressureBusA:
                case FunctionType.ExternalDATAPressureMeasureA:
                    // Bus A is tried first. Bus B is used only when A is offline or refuses the
                    // load, so when both are online and A accepts, the channel comes from A.
                    if (ExternalModules.Entity.ExtBusA.IsOnline && ExternalModules.Entity.ExtBusA.LoadChannel(type))
                    {
                        targetChannel = ExternalModules.Entity.ExtBusA.CurrentChannel;
                        return true;
                    }
                    if (ExternalModules.Entity.ExtBusB.IsOnline && ExternalModules.Entity.ExtBusB.LoadChannel(type))
                    {
                        targetChannel = ExternalModules.Entity.ExtBusB.CurrentChannel;
                        return true;
                    }
                    break;
                #endregion

                #region 温度模块
                // Each of the four temperature cases checks the opposite side of the temperature
                // module unless forceLoad is set. For example, TemperatureMeasureExtConnect is
                // refused while TemperatureSourceExtConnect is the module's current source. The
                // calibrator and communicator loaders pass forceLoad true and do their own checks
                // on the slots instead.
                case FunctionType.TemperatureMeasureExtConnect:
                    //互斥
                    if (!forceLoad && (Temperature.Temperature.Entity.CurrentSChannel.FunctionType == FunctionType.TemperatureSourceExtConnect))
                    {
                        return false;
                    }
                    if (Temperature.Temperature.Entity.LoadMChannel(type, noSave, config))
                    {
                        targetChannel = Temperature.Temperature.Entity.CurrentMChannel;
                        return true;
                    }
                    break;
                case FunctionType.TemperatureMeasureElectric:
                    //互斥
                    if (!forceLoad && (Temperature.Temperature.Entity.CurrentSChannel.FunctionType == FunctionType.TemperatureSourceElectric))
                    {
                        return false;
                    }
                    if (Temperature.Temperature.Entity.LoadMChannel(type, noSave, config))
                    {
                        targetChannel = Temperature.Temperature.Entity.CurrentMChannel;
                        return true;
                    }
                    break;
                // The source cases mirror the measure ones, checking the module's current measure
                // channel for the matching connection kind.
                case FunctionType.TemperatureSourceExtConnect:
                    //互斥
                    if (!forceLoad && (Temperature.Temperature.Entity.CurrentMChannel.FunctionType == FunctionType.TemperatureMeasureExtConnect))
                    {
                        return false;
                    }
                    if (Temperature.Temperature.Entity.LoadSChannel(type, isOriginal, noSave, config))
                    {
                        targetChannel = Temperature.Temperature.Entity.CurrentSChannel;
                        return true;
                    }
                    break;
                case FunctionType.TemperatureSourceElectric:
                    //互斥
                    if (!forceLoad && (Temperature.Temperature.Entity.CurrentMChannel.FunctionType == FunctionType.TemperatureMeasureElectric))
                    {
                        return false;
                    }
                    if (Temperature.Temperature.Entity.LoadSChannel(type, isOriginal, noSave, config))
                    {
                        targetChannel = Temperature.Temperature.Entity.CurrentSChannel;
                        return true;
                    }
                    break;
                #endregion

                #region  外接压力模块
                // The external pressure and current modules are not switched on this path. Their
                // fixed channel objects are returned and the load counts as a success without an
                // online check; the channel-list methods filter out offline modules on their own.
                case FunctionType.ExternalPressureMeasureA:
                case FunctionType.ExternalPressureSourceA:
                    targetChannel = ExternalModules.Entity.ExtPA;
                    return true;
                case FunctionType.ExternalPressureMeasureB:
                case FunctionType.ExternalPressureSourceB:
                    targetChannel = ExternalModules.Entity.ExtPB;
                    return true;
                case FunctionType.ExternalDifferentialPressureMeasure:
                case FunctionType.ExternalDifferentialPressureSource:
                    // The differential module is returned only while
                    // DifferentialPressureModuleConfig.Enable is set; otherwise the load fails and
                    // targetChannel stays null.
                    if (DifferentialPressureModuleConfig.Enable)
                    {
                        targetChannel = ExternalModules.Entity.ExtDiff;
                        return true;
                    }
                    break;
                // ExternalCurrentSourceDATAA/B return ExtCOA/ExtCOB and ExternalCurrentSourceA/B
                // return ExtCCA/ExtCCB, the same split GetModuleType makes between the
                // SourcePressureCurrent and MeasurePressureCurrent values.
                case FunctionType.ExternalCurrentSourceDATAA:
                    targetChannel = ExternalModules.Entity.ExtCOA;
                    return true;
                case FunctionType.ExternalCurrentSourceDATAB:
                    targetChannel = ExternalModules.Entity.ExtCOB;
                    return true;
                case FunctionType.ExternalCurrentSourceA:
                    targetChannel = ExternalModules.Entity.ExtCCA;
                    return true;
                case FunctionType.ExternalCurrentSourceB:
                    targetChannel = ExternalModules.Entity.ExtCCB;
                    return true;
                #endregion

                #region AD 电流测量
                case FunctionType.ADCurrentMeasure:
                    // The AD current module always gets false as its second argument here,
                    // whatever noSave the caller passed.
                    if (ADCurrent.ADCurrent.Entity.LoadChannel(isOriginal, false, config))
                    {
                        targetChannel = ADCurrent.ADCurrent.Entity.CurrentChannel;
                        return true;
                    }
                    break;
                    #endregion
                #region 大气压测量
                case FunctionType.InternalBarometricMeasure:
                    // The barometric case returns BMP.Entity itself as the channel, and only while
                    // it is online.
                    if (BMP.Entity.IsOnline)
                    {
                        targetChannel = BMP.Entity;
                        return true;
                    }
                    break;
                    #endregion 
            }
            // Reached when a module refuses the load or when the type has no case above.
            return false;
        }

        /// <summary>
        /// 加载通道 (with the function's default configuration)
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool LoadChannel(FunctionType type)
        {
            return LoadChannel(type, null);
        }

        /// <summary>
        /// 加载通道
        /// </summary>
        /// <param name="type"></param>
        /// <param name="config"></param>
        /// <param name="changeIfSame"></param>
        /// <returns></returns>
        public bool LoadChannel(FunctionType type, ChannelConfig config, bool changeIfSame)
        {
            // When changeIfSame is false and any slot already holds this function type, the call
            // returns true without touching the hardware or the config; with changeIfSame true it
            // always reloads. The check compares the type as passed, before FunctionTypes.Meaning
            // maps it below.
            if (!changeIfSame && CurrentChannels.Select(i => i.FunctionType).Contains(type))//如果类型相同
            {
                return true;
            }
            return LoadChannel(type, config);
        }

        /// <summary>
        /// 加载通道
        /// </summary>
        /// <param name="type"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public bool LoadChannel(FunctionType type, ChannelConfig config)
        {
            bool retValue;
            BaseChannel targeChannel;
            // A remote command's name of its own loads the function it means.
            type = FunctionTypes.Meaning(type);

            // The dispatch runs under _SyncObject, so a load cannot interleave with a mode change
            // or with another load; the helpers it calls take the same lock again without
            // blocking.
            lock (_SyncObject)
            {
                retValue = false;

                switch (_Mode)
                {
                    case ManagerMode.Home:
                        // In Home mode no slot list is kept: the module is switched with noSave
                        // true and forceLoad true, and the resulting channel is dropped.
                        retValue = LoadChannel(type, false, true, true, config, out targeChannel);
                        break;
                    case ManagerMode.AnologTransmitter:
                        // The transmitter uses the calibrator loader but passes forceLoad true;
                        // _Mode is assigned again after it returns.
                        retValue = CalibratorLoadChannel(type, true, config);
                        _Mode = ManagerMode.AnologTransmitter;
                        break;
                    case ManagerMode.Calibrator:
                        // Calibrator passes no forceLoad, but CalibratorLoadChannel forces the
                        // load anyway.
                        retValue = CalibratorLoadChannel(type, config);
                        break;
                    case ManagerMode.Meter:
                        // Meter, DataLogger, MutilChannelController, ChannelCalibration and
                        // AirTightness each apply their own slot rules after the hardware switch.
                        retValue = MeterLoadChannel(type, config);
                        break;
                    case ManagerMode.DataLogger:
                        retValue = DataLoggerLoadChannel(type, config);
                        break;
                    case ManagerMode.MutilChannelController:
                        retValue = MultiChannelControllerLoadChannel(type, config);
                        break;
                    case ManagerMode.Task:
                        // Task loads nothing and the call returns false.
                        break;
                    case ManagerMode.ChannelCalibration:
                        retValue = ChannelCalibrationLoadChannel(type, config);
                        break;
                    case ManagerMode.HARTCommunicator:
                    case ManagerMode.PACommunicator:
                    case ManagerMode.FFCommunicator:
                        // All three communicator modes share the HART loader, which checks
                        // temperature exclusion against slots 0 and 1 itself.
                        retValue = HARTCommunicatorLoadChannel(type, config);
                        break;
                    case ManagerMode.AirTightness:
                        retValue = AirTightnessLoadChannel(type, config);
                        break;
                }
            }

            return retValue;
        }

        #endregion

        #region StartOutput

        /// <summary>
        /// 启动激励输出
        /// </summary>
        /// <param name="channelNo"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool StartOutput(int channelNo, double target)
        {
            return StartOutput(channelNo, target, null);
        }

        /// <summary>
        /// 启动激励输出
        /// </summary>
        /// <param name="channelNo"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool StartOutput(int channelNo, double target, ChannelConfig config)
        {
            // Passes no unit, a delay of -1 seconds and no arrival callback; the channel's own
            // StartOutput decides what -1 means.
            return StartOutput(channelNo, target, null, -1, config, null);
        }

        public bool StartOutput(int channelNo, TestingPoint testPoint)
        {
            // A null test point returns false without taking the lock. Otherwise the point's
            // value, unit, dwell seconds and arrival callback are forwarded, with no config.
            if (testPoint != null)
            {
                return StartOutput(channelNo, testPoint.Point, testPoint.PointUnit, testPoint.DwellTimeSeconds, null, testPoint.TargetDelayArrivedTick);
            }
            return false;
        }

        /// <summary>
        /// 启动激励输出
        /// </summary>
        /// <param name="channelNo"></param>
        /// <param name="targetValue"></param>
        /// <returns></returns>
        public bool StartOutput(int channelNo, double targetValue, Unit unit, int delaySec, ChannelConfig config, OnTargetArrivalChangedEventHandler targetDelayArrivedTick)
        {
            bool retValue;
            lock (_SyncObject)
            {
                retValue = false;

                // Only the calibrator-style modes and ChannelCalibration can start output. Every
                // other mode returns false without touching a channel.
                switch (_Mode)
                {
                    case ManagerMode.Home:
                        break;
                    case ManagerMode.Calibrator:
                    case ManagerMode.HARTCommunicator:
                    case ManagerMode.PACommunicator:
                    case ManagerMode.FFCommunicator:
                    case ManagerMode.AnologTransmitter:
                        // CalibratorStartOutput acts only when channelNo is 1, the source slot.
                        retValue = CalibratorStartOutput(channelNo, targetValue, unit, delaySec, config, targetDelayArrivedTick);
                        break;
                    case ManagerMode.Meter:
                        break;
                    case ManagerMode.DataLogger:
                        break;
                    case ManagerMode.Task:
                        break;
                    case ManagerMode.ChannelCalibration:
                        // ChannelCalibration has a single slot, so here channelNo must be 0.
                        retValue = ChannelCalibrationStartOutput(channelNo, targetValue);
                        break;
                }
            }
            return retValue;
        }

        #endregion

        #region GetChannelList

        /// <summary>
        /// 获取通道列表
        /// </summary>
        /// <param name="channelNo"></param>
        /// <returns></returns>
        public List<BaseChannel> GetChannelList(int channelNo)
        {
            // retResult stays null for modes without a lister, so callers get null rather than an
            // empty list and must check for it.
            List<BaseChannel> retResult = null;

            lock (_SyncObject)
            {
                switch (_Mode)
                {
                    case ManagerMode.Home:
                        break;
                    case ManagerMode.AnologTransmitter:
                        // AnologTransmitter has its own, narrower lister. The communicator modes
                        // reuse the calibrator's, so in those modes channelNo follows
                        // CalibraterChannelNo.
                        retResult = AnologTransmitterGetChannelList(channelNo);
                        break;
                    case ManagerMode.Calibrator:
                    case ManagerMode.HARTCommunicator:
                    case ManagerMode.PACommunicator:
                    case ManagerMode.FFCommunicator:
                        retResult = CalibratorGetChannelList(channelNo);
                        break;
                    case ManagerMode.Meter:
                        break;
                    case ManagerMode.MutilChannelController:
                        retResult = MutliChannelTestGetChannelList(channelNo);
                        break;
                    case ManagerMode.DataLogger:
                        retResult = DataLoggerGetChannelList(channelNo);
                        break;
                    case ManagerMode.Task:
                        break;
                    case ManagerMode.ChannelCalibration:
                        break;
                    case ManagerMode.AirTightness:
                        retResult = AirTightnessGetChannelList(channelNo);
                        break;
                }
            }
            return retResult;
        }
        #endregion

        /// <summary>
        /// Maps a function type to the hardware module that serves it; the list-based modes use
        /// this to decide that a new channel replaces an existing slot. Measure and source types of
        /// one module share a value: TemperatureMeasureElectric and TemperatureSourceExtConnect
        /// both give MeasureTemperature. Types without a case, such as the two fieldbus types or
        /// ExternalDifferentialPressureSource, give None, and loaders that check for None refuse
        /// them.
        /// </summary>
        public static ModuleType GetModuleType(FunctionType type)
        {
            ModuleType retType = ModuleType.None;
            switch (type)
            {
                case FunctionType.ElectricMeasureVoltage:
                case FunctionType.ElectricMeasureCurrent:
                case FunctionType.ElectricMeasureResistance:
                case FunctionType.ElectricMeasureThermalResistance:
                case FunctionType.ElectricMeasureThermalResistance3Wire:
                case FunctionType.ElectricMeasureThermalResistance4Wire:
                case FunctionType.ElectricMeasureThermocouple:
                    retType = ModuleType.MeasureElectric;
                    break;
                case FunctionType.ElectricSourceVoltage:
                case FunctionType.ElectricSourceCurrent:
                case FunctionType.ElectricSourceResistance:
                case FunctionType.ElectricSourceThermalResistance:
                case FunctionType.ElectricSourceThermalResistance3Wire:
                case FunctionType.ElectricSourceThermalResistance4Wire:
                case FunctionType.ElectricSourceThermocouple:
                case FunctionType.ClockOn:
                    retType = ModuleType.SourceElectric;
                    break;
                case FunctionType.TemperatureMeasureElectric:
                case FunctionType.TemperatureMeasureExtConnect:
                case FunctionType.TemperatureSourceElectric:
                case FunctionType.TemperatureSourceExtConnect:
                    retType = ModuleType.MeasureTemperature;
                    break;
                case FunctionType.ExternalPressureMeasureA:
                case FunctionType.ExternalPressureSourceA:
                    retType = ModuleType.MeasurePressureA;
                    break;
                case FunctionType.ExternalPressureMeasureB:
                case FunctionType.ExternalPressureSourceB:
                    retType = ModuleType.MeasurePressureB;
                    break;
                case FunctionType.InternalBarometricMeasure:
                    retType = ModuleType.InternalBarometricMeasure;
                    break;
                case FunctionType.ADCurrentMeasure:
                    retType = ModuleType.MeasureADCurrent;
                    break;
                case FunctionType.ExternalDifferentialPressureMeasure:
                    retType = ModuleType.MeasurePressureDiff;
                    break;
                // The plain ExternalCurrentSource A/B types map to the MeasurePressureCurrent
                // values, and the DATA variants below map to the SourcePressureCurrent values.
                case FunctionType.ExternalCurrentSourceA:
                    retType = ModuleType.MeasurePressureCurrentA;
                    break;
                case FunctionType.ExternalCurrentSourceB:
                    retType = ModuleType.MeasurePressureCurrentB;
                    break;
                case FunctionType.ExternalCurrentSourceDATAA:
                    retType = ModuleType.SourcePressureCurrentA;
                    break;
                case FunctionType.ExternalCurrentSourceDATAB:
                    retType = ModuleType.SourcePressureCurrentB;
                    break;
            }
            return retType;
        }

        #endregion

        #region 多通道控制器

        /// <summary>
        /// Starts multi-channel control with an empty slot list; channels are then added one at a
        /// time through LoadChannel.
        /// </summary>
        protected void InitializeMultiChannelController()
        {
            lock (_SyncObject)
            {
                _Mode = ManagerMode.MutilChannelController;
                _CurrentChannels = new List<BaseChannel>();
            }
        }

        #region 无源多通道控制器

        #region GetChannelList

        /// <summary>
        /// 获取通道列表
        /// </summary>
        /// <param name="channelNo"></param>
        /// <returns></returns>
        protected List<BaseChannel> MutliChannelTestGetChannelList(int channelNo)
        {
            // channelNo chooses what to offer: -1 gives candidates from every module type no slot
            // uses yet; the index of an existing slot gives the channels of that slot's module
            // type, which could replace it; -2 gives candidates from every module type. Any other
            // value, or a value with no remaining module types, returns null.
            List<BaseChannel> channelList = null;

            // The candidate module types for this mode; MeasureADCurrent and
            // InternalBarometricMeasure are not among them, so those channels are never offered
            // here even though AD current can still be loaded.
            List<ModuleType> moduleTypeList = new List<ModuleType>() 
            { 
                ModuleType.MeasureElectric,
                ModuleType.MeasureTemperature,
                ModuleType.MeasurePressureA,
                ModuleType.MeasurePressureB,
                ModuleType.MeasurePressureDiff,
                ModuleType.MeasurePressureCurrentA,
                ModuleType.MeasurePressureCurrentB,
                ModuleType.SourcePressureCurrentA , 
                ModuleType.SourcePressureCurrentB,
                ModuleType.SourcePressureCurrentDATA,
                ModuleType.SourceElectric,
            };

            // The literal -1 equals DataLoggerChannelNo.AddedEnabled. It is tested before the
            // index range, so it never reaches the index branch.
            if (channelNo == -1)
            {
                //剔除已被占用的通道
                if (_CurrentChannels.Count > 0)
                {
                    // Each slot removes its module type from the candidates. For example, slots
                    // holding an electric measure channel and pressure A leave nine of the eleven
                    // types.
                    foreach (BaseChannel i in _CurrentChannels)
                    {
                        ModuleType currentType = GetModuleType(i.FunctionType);
                        if (moduleTypeList.Contains(currentType))
                            moduleTypeList.Remove(currentType);
                    }
                }

                //获取所有未被占用的通道
                if (moduleTypeList.Count > 0)
                {
                    channelList = new List<BaseChannel>();
                    
                    foreach (var modeType in moduleTypeList)
                    {
                        MutilChannelTestGetChannelList(modeType, channelList);
                    }
                }
            }
            else if (channelNo >= 0 && channelNo < _CurrentChannels.Count)
            {
                // The list is built from the module type of the channel in that slot, read through
                // a copy of the slot list.
                channelList = new List<BaseChannel>();

                MutilChannelTestGetChannelList(GetModuleType(CurrentChannels[channelNo].FunctionType), channelList);
            }
            else if (channelNo == (int)DataLoggerChannelNo.All)
            {
                //获取所有未被占用的通道
                if (moduleTypeList.Count > 0)
                {
                    channelList = new List<BaseChannel>();

                    foreach (var modeType in moduleTypeList)
                    {
                        MutilChannelTestGetChannelList(modeType, channelList);
                    }
                }
            }

            return channelList;
        }

        /// <summary>
        /// Appends the channels one module type can contribute and skips modules that are offline.
        /// The differential module is added whenever it is enabled in config, without an online
        /// check. channelList must already exist, since every case appends to it.
        /// </summary>
        protected void MutilChannelTestGetChannelList(ModuleType moduleType, List<BaseChannel> channelList)
        {
            switch (moduleType)
            {
                case ModuleType.MeasureElectric:
                    if (ElectricityM.Entity.IsOnline)
                    {
                        // With HARTEnable the whole measure dictionary is added; otherwise every
                        // entry but ElectricMeasureResistance, which InitializeHARTCommunicator
                        // loads as its measure function.
                        if (VALBERAHost.HARTEnable)
                            channelList.AddRange(ElectricityM.ChannelDic.Values.ToArray());
                        else
                            channelList.AddRange(ElectricityM.ChannelDic.Where(i => i.Key != FunctionType.ElectricMeasureResistance).Select(i => i.Value).ToArray());

                        // Whichever branch ran, the ElectricMeasureResistance entry is then
                        // removed, so this mode does not offer it even with HARTEnable set.
                        // List.Remove takes out only its first occurrence and just returns false
                        // when the entry is absent.
                        channelList.Remove(ElectricityM.ChannelDic[FunctionType.ElectricMeasureResistance]);
                    }
                    break;
                case ModuleType.SourceElectric:
                    if (ElectricityS.Entity.IsOnline)
                    {
                        channelList.AddRange(ElectricityS.ChannelDic.Values.ToArray());
                    }
                    break;
                case ModuleType.MeasureTemperature:
                    if (Temperature.Temperature.Entity.IsOnline)
                    {
                        // Temperature contributes both its measure and its source channels here,
                        // unlike the data-logger helper, which adds only the measure channels.
                        channelList.AddRange(Temperature.Temperature.MChannelDic.Values.ToArray());
                        channelList.AddRange(Temperature.Temperature.SChannelDic.Values.ToArray());
                    }
                    break;
                case ModuleType.MeasurePressureA:
                    if (ExternalModules.Entity.ExtPA.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPA);
                    }
                    break;
                case ModuleType.MeasurePressureB:
                    if (ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPB);
                    }
                    break;
                case ModuleType.MeasurePressureDiff:
                    if (DifferentialPressureModuleConfig.Enable)
                    {
                        channelList.Add(ExternalModules.Entity.ExtDiff);
                    }
                    break;
                case ModuleType.MeasurePressureCurrentA:
                    if (ExternalModules.Entity.ExtCCA.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtCCA);
                    }
                    break;
                case ModuleType.MeasurePressureCurrentB:
                    if (ExternalModules.Entity.ExtCCB.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtCCB);
                    }
                    break;
                case ModuleType.SourcePressureCurrentA:
                    if (ExternalModules.Entity.ExtCOA.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtCOA);
                    }
                    break;
                case ModuleType.SourcePressureCurrentB:
                    if (ExternalModules.Entity.ExtCOB.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtCOB);
                    }
                    break;
                case ModuleType.MeasureADCurrent:
                    if (ADCurrent.ADCurrent.Entity.IsOnline)
                        channelList.Add(ADCurrent.ADCurrent.Entity.CurrentChannel);
                    break;
               
            }
        }

        #endregion

        #region ClearChannels
        /// <summary>
        /// 清除所有通道
        /// </summary>
        /// <returns></returns>
        public bool MutilChannelControllerClearChannels()
        {
            // Acts only in MutilChannelController mode and returns false in any other. Each slot
            // is released first, which turns its over-range alarm off unless it is a
            // PressureChannel, and then the list is emptied. An empty list still returns true.
            bool retResult = false;

            lock (_SyncObject)
            {
                if (_Mode == ManagerMode.MutilChannelController)
                {
                    if (_CurrentChannels.Count > 0)
                    {
                        foreach (BaseChannel channel in _CurrentChannels)
                        {
                            MutilChannelControllerOnStopUsingChannel(channel);
                        }
                        _CurrentChannels.Clear();
                    }
                    retResult = true;
                }
            }

            return retResult;
        }

        /// <summary>
        /// 移除指定通道
        /// </summary>
        /// <returns></returns>
        public bool MutilChannelControllerRemoveChannel(int channelIndex)
        {
            bool retResult = false;

            lock (_SyncObject)
            {
                // Mode is read through the property, which returns the same _Mode. An index
                // outside the list, negative or too large, returns false and changes nothing.
                if (Mode == ManagerMode.MutilChannelController && channelIndex >= 0)
                {
                    if (_CurrentChannels.Count > channelIndex)
                    {
                        MutilChannelControllerOnStopUsingChannel(_CurrentChannels[channelIndex]);
                        _CurrentChannels.RemoveAt(channelIndex);
                        retResult = true;
                    }
                }
            }

            return retResult;
        }
        #endregion

        #region LoadChannel

        /// <summary>
        /// Adds a channel for the function type, or replaces the slot that already uses the same
        /// module. Types whose module type is None are refused before any hardware switch. The
        /// first slot with a matching module type is the one replaced, and the hardware switch runs
        /// with forceLoad true and with isOriginal and noSave false.
        /// </summary>
        protected bool MultiChannelControllerLoadChannel(FunctionType type, ChannelConfig config)
        {
            ModuleType moduleType = GetModuleType(type);

            if (moduleType == ModuleType.None) return false;

            int replaceIndex = -1;
            if (_CurrentChannels.Count > 0)
            {
                int index = 0;
                foreach (var ii in _CurrentChannels)
                {
                    if (moduleType == GetModuleType(ii.FunctionType))
                    {
                        replaceIndex = index;
                        break;
                    }
                    index++;
                }
            }

            BaseChannel targetChannel;
            // The module is switched before the list is touched, so when the load fails the slots
            // stay as they were, though the hardware may already have changed.
            bool result = LoadChannel(type, false, false, true, config, out targetChannel);

            if (result && targetChannel != null)
            {
                // An AD current channel is always added and never replaces a slot, even when a
                // slot of the same module type exists.
                if (replaceIndex == -1 || targetChannel.FunctionType == FunctionType.ADCurrentMeasure)
                {
                    //检查通道列表里是否含有电流通道，如果有，将小磁通道插入到，电流前
                    bool isHasCurrent = false;
                    foreach (var ii in _CurrentChannels)
                    {
                        if (ii.FunctionType == FunctionType.ADCurrentMeasure)
                        {
                            isHasCurrent = true;
                            break;
                        }
                    }
                    // When an AD current slot exists and the list has more than two entries, the
                    // new channel goes in at Count - 2. For example, with [electric, AD current,
                    // pressure A] it is inserted at index 1, giving [electric, new, AD current,
                    // pressure A]. With only two entries it is appended.
                    if (isHasCurrent && _CurrentChannels.Count >2)
                    {
                        _CurrentChannels.Insert(_CurrentChannels.Count - 2, targetChannel);
                    }
                    else
                    {
                        _CurrentChannels.Add(targetChannel);
                    }
                }
                else
                {
                    // The replaced channel is released before its slot is overwritten, so a
                    // non-pressure channel loses its over-range alarm before the new one enables
                    // its own.
                    MutilChannelControllerOnStopUsingChannel(_CurrentChannels[replaceIndex]);
                    _CurrentChannels[replaceIndex] = targetChannel;
                }

                // Both the appending and the replacing paths end by enabling the new channel's
                // over-range alarm.
                MutilChannelControllerOnStartUsingChannel(targetChannel);
            }

            return result;
        }

        #region Channel Control Events

        /// <summary>
        /// Pressure channels keep their over-range alarm when released; every other channel has it
        /// turned off. Both helpers always return true.
        /// </summary>
        protected bool MutilChannelControllerOnStopUsingChannel(BaseChannel targetChannel)
        {
            if (!(targetChannel is PressureChannel))
                targetChannel.OverRangeAlarmEnabled = false;

            return true;
        }

        protected bool MutilChannelControllerOnStartUsingChannel(BaseChannel targetChannel)
        {
            targetChannel.OverRangeAlarmEnabled = true;

            return true;
        }

        #endregion
        #endregion

        #endregion
        #endregion

        #region 现场总线通信器

        /// <summary>
        /// Builds the two fieldbus slots: slot 0 is the bus module's pressure channel and slot 1
        /// the electric source. Bus A is used when online; otherwise bus B is used, whether or not
        /// it is online. The Mode setter assigns _Mode before this call, since the slot-0 choice
        /// below reads it.
        /// </summary>
        protected void InitializeFieldbusCommunicator()
        {
            lock (_SyncObject)
            {
                FieldbusModule fieldbusModule = ExternalModules.Entity.ExtBusA.IsOnline ? ExternalModules.Entity.ExtBusA : ExternalModules.Entity.ExtBusB;

                // FFCommunicator takes the bus dictionary's ExternalDATAPressureMeasureA entry for
                // slot 0, and any other mode takes the ExternalPressureBusA entry.
                _CurrentChannels = new List<BaseChannel>()
                {
                    _Mode == ManagerMode.FFCommunicator ? fieldbusModule.ChannelDic[FunctionType.ExternalDATAPressureMeasureA] : fieldbusModule.ChannelDic[FunctionType.ExternalPressureBusA],
                    ElectricityS.Entity.CurrentChannel
                };

                // Any mode other than PACommunicator is recorded as FFCommunicator from here on.
                _Mode = _Mode == ManagerMode.PACommunicator ? ManagerMode.PACommunicator : ManagerMode.FFCommunicator;

                // The saved source type is reloaded through the HART loader with forceLoad true.
                // If that fails, the electric source's current channel is registered in slot 1,
                // which also saves its type to CalibratorChannelSettings.
                if (!HARTCommunicatorLoadChannel(CalibratorChannelSettings.SChannelType, true, null))
                {
                    CalibratorOnStartUsingSourceChannel(ElectricityS.Entity.CurrentChannel);
                }
            }
        }

        #endregion

        #region 测试ChannelCalibration  ok
        /// <summary>
        /// Channel calibration works on one slot, starting with the electric measure module's
        /// current channel.
        /// </summary>
        protected void InitializeChannelCalibration()
        {
            lock (_SyncObject)
            {
                _Mode = ManagerMode.ChannelCalibration;
                _CurrentChannels = new List<BaseChannel>() { ElectricityM.Entity.CurrentChannel };
            }
        }
        /// <summary>
        /// Only slot 0 exists in this mode; a non-pressure channel there has its over-range alarm
        /// turned off when the mode is left.
        /// </summary>
        protected void ExitChannelCalibration()
        {
            if (!(_CurrentChannels[0] is PressureChannel))
                _CurrentChannels[0].OverRangeAlarmEnabled = false;
        }
        /// <summary>
        /// Switches the module with isOriginal, noSave and forceLoad all true, then puts the
        /// channel into the single slot. Measure types also get their over-range alarm enabled,
        /// ElectricSourceCurrent is set to Normal current mode, and the external and AD current
        /// channels raise their change events. Types with no case, such as ClockOn, the fieldbus
        /// types or the external pressure sources, load but leave the slot unchanged.
        /// </summary>
        protected bool ChannelCalibrationLoadChannel(FunctionType type, ChannelConfig config)
        {
            BaseChannel targetChannel;
            //加载从机通道
            bool retResult = LoadChannel(type, true, true, true, config, out targetChannel);
            if (retResult)
            {
                switch (type)
                {
                    case FunctionType.ElectricMeasureVoltage:
                    case FunctionType.ElectricMeasureCurrent:
                    case FunctionType.ElectricMeasureResistance:
                    case FunctionType.ElectricMeasureThermalResistance:
                    case FunctionType.ElectricMeasureThermalResistance3Wire:
                    case FunctionType.ElectricMeasureThermalResistance4Wire:
                    case FunctionType.ElectricMeasureThermocouple:
                    case FunctionType.TemperatureMeasureElectric:
                    case FunctionType.TemperatureMeasureExtConnect:
                        _CurrentChannels[0] = targetChannel;
                        _CurrentChannels[0].OverRangeAlarmEnabled = true;
                        break;
                    case FunctionType.ElectricSourceCurrent:
                        _CurrentChannels[0] = targetChannel;
                        ((ESCurrentChannel)_CurrentChannels[0]).Mode = CurrentMode.Normal;
                        break;
                    case FunctionType.ElectricSourceVoltage:
                    case FunctionType.ElectricSourceResistance:
                    case FunctionType.ElectricSourceThermalResistance:
                    case FunctionType.ElectricSourceThermalResistance3Wire:
                    case FunctionType.ElectricSourceThermalResistance4Wire:
                    case FunctionType.ElectricSourceThermocouple:
                    case FunctionType.TemperatureSourceElectric:
                    case FunctionType.TemperatureSourceExtConnect:
                        _CurrentChannels[0] = targetChannel;
                        break;
                    case FunctionType.ADCurrentMeasure:
                        _CurrentChannels[0] = ADCurrent.ADCurrent.Entity.CurrentChannel;
                        _CurrentChannels[0].OverRangeAlarmEnabled = true;
                        if (OnACM != null)
                        {
                            OnACM(ADCurrent.ADCurrent.Entity.CurrentChannel);
                        }
                        break;
                    case FunctionType.ExternalPressureMeasureA:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtPA;
                        if (OnEPMAM != null)
                        {
                            OnEPMAM(ExternalModules.Entity.ExtPA);
                        }
                        break;
                    case FunctionType.ExternalPressureMeasureB:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtPB;
                        if (OnEPMBM != null)
                        {
                            OnEPMBM(ExternalModules.Entity.ExtPB);
                        }
                        break;
                    case FunctionType.ExternalDifferentialPressureMeasure:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtDiff;
                        if (OnEPMDIFFM != null)
                        {
                            OnEPMDIFFM(ExternalModules.Entity.ExtDiff);
                        }
                        break;
                    case FunctionType.ExternalCurrentSourceA:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtCCA;
                        if (OnEXTAM != null)
                        {
                            OnEXTAM(ExternalModules.Entity.ExtCCA);
                        }
                        break;
                    case FunctionType.ExternalCurrentSourceB:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtCCB;
                        if (OnEXTBM != null)
                        {
                            OnEXTBM(ExternalModules.Entity.ExtCCB);
                        }
                        break;
                    case FunctionType.ExternalCurrentSourceDATAA:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtCOA;
                        if (OnEXTAS != null)
                        {
                            OnEXTAS(ExternalModules.Entity.ExtCOA);
                        }
                        break;
                    case FunctionType.ExternalCurrentSourceDATAB:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtCOB;
                        if (OnEXTBS != null)
                        {
                            OnEXTBS(ExternalModules.Entity.ExtCOB);
                        }
                        break;
                }
            }

            return retResult;
        }

        /// <summary>
        /// Only channel 0 can output, and a slot-0 channel that does not implement IOutputable
        /// gives false. The flag and null arguments are passed straight to the channel's
        /// StartOutput.
        /// </summary>
        protected bool ChannelCalibrationStartOutput(int channelNo, double targetValue)
        {
            if (channelNo != 0)
                return false;

            bool retResult = false;
            IOutputable output = _CurrentChannels[0] as IOutputable;
            if (output != null)
            {
                retResult = output.StartOutput(targetValue, true, null, false);
            }
            return retResult;
        }

        #endregion

        #region 数据记录仪
        /// <summary>
        /// Starts the data logger with an empty slot list; channels are added one by one through
        /// LoadChannel.
        /// </summary>
        protected void InitializeDataLogger()
        {
            lock (_SyncObject)
            {
                _Mode = ManagerMode.DataLogger;
                _CurrentChannels = new List<BaseChannel>();
            }
        }


        /// <summary>
        /// Acts only in DataLogger mode. The Mode setter calls it while _Mode still says
        /// DataLogger, so leaving the mode releases every slot. It returns false in any other mode
        /// and true otherwise, even for an empty list.
        /// </summary>
        public bool DataLoggerClearChannels()
        {
            bool retResult = false;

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

                    retResult = true;
                }
            }

            return retResult;
        }

        /// <summary>
        /// Follows the same rules as MutilChannelControllerRemoveChannel, but only in DataLogger
        /// mode: an out-of-range index returns false, and a valid one releases the channel before
        /// removing it.
        /// </summary>
        public bool DataLoggerRemoveChannel(int channelIndex)
        {
            bool retResult = false;

            lock (_SyncObject)
            {
                if (Mode == ManagerMode.DataLogger && channelIndex >= 0)
                {
                    if (_CurrentChannels.Count > channelIndex)
                    {
                        DataLoggerOnStopUsingChannel(_CurrentChannels[channelIndex]);
                        _CurrentChannels.RemoveAt(channelIndex);

                        retResult = true;
                    }
                }
            }

            return retResult;
        }

        #region LoadChannel 方法

        /// <summary>
        /// Refuses source-only function types before anything else. The two ranges rely on the
        /// declaration order of FunctionType, and the three external pressure source types are
        /// listed one by one. After that it follows the same replace-or-append rule as the
        /// multi-channel loader, without the AD current insertion rule.
        /// </summary>
        protected bool DataLoggerLoadChannel(FunctionType type, ChannelConfig config)
        {
            if (
                (type >= FunctionType.ElectricSourceThermalResistance && type <= FunctionType.ElectricSourceThermalResistance4Wire) 
                || (type >= FunctionType.TemperatureSourceElectric && type <= FunctionType.TemperatureSourceExtConnect) 
                || (type== FunctionType.ExternalPressureSourceA)
                || (type== FunctionType.ExternalPressureSourceB)
                || (type== FunctionType.ExternalDifferentialPressureSource)
                )
                return false;

            // 获取指定通道对应的模块类型
            ModuleType moduleType = GetModuleType(type);

            if (moduleType == ModuleType.None) return false;

            // 获取进程管理器中已存在的同类型模块的位置
            int replaceIndex = -1;
            if (_CurrentChannels.Count > 0)
            {
                int index = 0;
                foreach (var channel in _CurrentChannels)
                {
                    if (moduleType == GetModuleType(channel.FunctionType))
                    {
                        replaceIndex = index;
                        break;
                    }
                    index++;
                }
            }

            BaseChannel targetChannel;

            // 加载指定通道的数据
            bool result = LoadChannel(type, false, false, true, config, out targetChannel);

            if (result && targetChannel != null)
            {
                //替换/追加通道
                if (replaceIndex == -1)
                {
                    _CurrentChannels.Add(targetChannel);
                }
                else
                {
                    // The replaced channel is released first, so a non-pressure channel loses its
                    // over-range alarm before the new channel enables its own.
                    DataLoggerOnStopUsingChannel(_CurrentChannels[replaceIndex]);
                    _CurrentChannels[replaceIndex] = targetChannel;
                }

                DataLoggerOnStartUsingChannel(targetChannel);
            }

            return result;
        }
        #endregion

        #region ChannelControl
        /// <summary>
        /// Same release and start rules as the multi-channel helpers: pressure channels keep their
        /// alarm on release, and starting always enables it.
        /// </summary>
        protected bool DataLoggerOnStopUsingChannel(BaseChannel targetChannel)
        {
            if (!(targetChannel is PressureChannel))
                targetChannel.OverRangeAlarmEnabled = false;
            return true;
        }

        protected bool DataLoggerOnStartUsingChannel(BaseChannel targetChannel)
        {
            targetChannel.OverRangeAlarmEnabled = true;
            return true;
        }
        #endregion

        /// <summary>
        /// channelNo -1 (AddedEnabled) offers channels from module types not yet used by a slot, -2
        /// (All) offers them from all nine types, and a slot index offers the alternatives for that
        /// slot. Any other number returns null.
        /// </summary>
        protected List<BaseChannel> DataLoggerGetChannelList(int channelNo)
        {
            List<BaseChannel> channelList = null;

            if (channelNo == (int)DataLoggerChannelNo.AddedEnabled)
            {
                List<ModuleType> moduleTypeList = new List<ModuleType>() 
                { 
                    ModuleType.MeasureElectric,
                    ModuleType.MeasureTemperature,
                    ModuleType.MeasurePressureA,
                    ModuleType.MeasurePressureB,
                    ModuleType.MeasurePressureDiff,
                    ModuleType.InternalBarometricMeasure,
                    ModuleType.MeasureADCurrent,
                    ModuleType.MeasurePressureCurrentA,
                    ModuleType.MeasurePressureCurrentB
                };

                // Without IsSupportPTypeChange the barometric channel is not offered for new
                // slots; the All branch below keeps it either way.
                if (!VALBERAHost.IsSupportPTypeChange)
                {
                    moduleTypeList.Remove(ModuleType.InternalBarometricMeasure);
                }

                //剔除已被占用的通道
                if (_CurrentChannels.Count > 0)
                {
                    foreach (BaseChannel i in _CurrentChannels)
                    {
                        ModuleType currentType = GetModuleType(i.FunctionType);
                        if (moduleTypeList.Contains(currentType))
                            moduleTypeList.Remove(currentType);
                    }
                }

                //获取所有未被占用的通道
                if (moduleTypeList.Count > 0)
                {
                    channelList = new List<BaseChannel>();
                    foreach (var modeType in moduleTypeList)
                    {
                        DataLoggerGetChannelList(modeType, channelList);
                    }
                }
            }
            else if (channelNo == (int)DataLoggerChannelNo.All)
            {
                List<ModuleType> moduleTypeList = new List<ModuleType>()
                {
                    ModuleType.MeasureElectric,
                    ModuleType.MeasureTemperature,
                    ModuleType.MeasurePressureA,
                    ModuleType.MeasurePressureB,
                    ModuleType.MeasurePressureDiff,
                    ModuleType.InternalBarometricMeasure,
                    ModuleType.MeasureADCurrent,
                    ModuleType.MeasurePressureCurrentA,
                    ModuleType.MeasurePressureCurrentB
                };

                //获取所有通道
                if (moduleTypeList.Count > 0)
                {
                    // The fixed type list is never empty, so All always returns a list, which is
                    // empty only when every module is offline and the differential module is
                    // disabled.
                    channelList = new List<BaseChannel>();
                    foreach (var modeType in moduleTypeList)
                    {
                        DataLoggerGetChannelList(modeType, channelList);
                    }
                }
            }
            else if (channelNo >= 0 && channelNo < _CurrentChannels.Count)
            {
                // Slot indexes are tested after the two negative codes; CurrentChannels[channelNo]
                // reads from a copy of the slot list.
                channelList = new List<BaseChannel>();

                DataLoggerGetChannelList(GetModuleType(CurrentChannels[channelNo].FunctionType), channelList);
            }

            return channelList;
        }

        /// <summary>
        /// Channel 0 offers the pressure A and B modules and channel 1 the temperature measure
        /// channels; any other number returns null. It reuses the data logger's per-type helper, so
        /// temperature sources are not offered.
        /// </summary>
        protected List<BaseChannel> AirTightnessGetChannelList(int channelNo)
        {
            List<BaseChannel> channelList = null;
            List<ModuleType> moduleTypeList = null;
            
            if (channelNo==0) //气密性检测主模块
            {
                moduleTypeList = new List<ModuleType>()
                { 
                    ModuleType.MeasurePressureA,
                    ModuleType.MeasurePressureB
                };
            }
            else if (channelNo == 1)//气密性检测辅助模块
            {
                moduleTypeList = new List<ModuleType>()
                { 
                    ModuleType.MeasureTemperature
                };
            }

            //获取配置的通道
            if (moduleTypeList != null && moduleTypeList.Count > 0)
            {
                channelList = new List<BaseChannel>();
                foreach (var modeType in moduleTypeList)
                {
                    DataLoggerGetChannelList(modeType, channelList);
                }
            }
            return channelList;
        }

        /// <summary>
        /// Appends the channels of one module type and skips offline modules, except the
        /// differential module, which depends only on DifferentialPressureModuleConfig.Enable.
        /// Unlike the multi-channel helper, it keeps the ElectricMeasureResistance entry when
        /// HARTEnable is set, adds only temperature measure channels, and handles the barometric
        /// and AD current modules. Types with no case add nothing.
        /// </summary>
        protected void DataLoggerGetChannelList(ModuleType moduleType, List<BaseChannel> channelList)
        {
            switch (moduleType)
            {
                case ModuleType.MeasureElectric:
                    if (ElectricityM.Entity.IsOnline)
                    {
                        if (VALBERAHost.HARTEnable)
                            channelList.AddRange(ElectricityM.ChannelDic.Values.ToArray());
                        else
                            channelList.AddRange(ElectricityM.ChannelDic.Where(i => i.Key != FunctionType.ElectricMeasureResistance).Select(i => i.Value).ToArray());
                    }
                    break;
                case ModuleType.MeasureTemperature:
                    if (Temperature.Temperature.Entity.IsOnline)
                    {
                        channelList.AddRange(Temperature.Temperature.MChannelDic.Values.ToArray());
                    }
                    break;
                case ModuleType.MeasurePressureA:
                    if (ExternalModules.Entity.ExtPA.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPA);
                    }
                    break;
                case ModuleType.MeasurePressureB:
                    if (ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPB);
                    }
                    break;
                case ModuleType.MeasurePressureDiff:
                    if (DifferentialPressureModuleConfig.Enable)
                    {
                        channelList.Add(ExternalModules.Entity.ExtDiff);
                    }
                    break;
                case ModuleType.MeasurePressureCurrentA:
                    if (ExternalModules.Entity.ExtCCA.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtCCA);
                    }
                    break;
                case ModuleType.MeasurePressureCurrentB:
                    if (ExternalModules.Entity.ExtCCB.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtCCB);
                    }
                    break;
                case ModuleType.InternalBarometricMeasure:
                    if (BMP.Entity.IsOnline)
                    {
                        channelList.Add(BMP.Entity);
                    }
                    break;
                case ModuleType.MeasureADCurrent:
                    if (ADCurrent.ADCurrent.Entity.IsOnline)
                        channelList.Add(ADCurrent.ADCurrent.Entity.CurrentChannel);
                    break;
            }
        }

        /// <summary>
        /// Uses the same replace-or-append rule as the data-logger loader, but its first rejected
        /// range runs, in FunctionType order, from ElectricSourceThermalResistance to
        /// ElectricSourceResistance.
        /// </summary>
        protected bool AirTightnessLoadChannel(FunctionType type, ChannelConfig config)
        {
            if (
                (type >= FunctionType.ElectricSourceThermalResistance && type <= FunctionType.ElectricSourceResistance)
                || (type >= FunctionType.TemperatureSourceElectric && type <= FunctionType.TemperatureSourceExtConnect)
                || (type == FunctionType.ExternalPressureSourceA)
                || (type == FunctionType.ExternalPressureSourceB)
                || (type == FunctionType.ExternalDifferentialPressureSource)
                )
                return false;

            // 获取指定通道对应的模块类型
            ModuleType moduleType = GetModuleType(type);

            if (moduleType == ModuleType.None) return false;

            // 获取进程管理器中已存在的同类型模块的位置
            int replaceIndex = -1;
            if (_CurrentChannels.Count > 0)
            {
                int index = 0;
                foreach (var channel in _CurrentChannels)
                {
                    if (moduleType == GetModuleType(channel.FunctionType))
                    {
                        replaceIndex = index;
                        break;
                    }
                    index++;
                }
            }

            BaseChannel targetChannel;

            // 加载指定通道的数据
            bool result = LoadChannel(type, false, false, true, config, out targetChannel);

            if (result && targetChannel != null)
            {
                //替换/追加通道
                if (replaceIndex == -1)
                {
                    _CurrentChannels.Add(targetChannel);
                }
                else
                {
                    AirTightnessOnStopUsingChannel(_CurrentChannels[replaceIndex]);
                    _CurrentChannels[replaceIndex] = targetChannel;
                }

                AirTightnessOnStartUsingChannel(targetChannel);
            }

            return result;
        }

        /// <summary>
        /// Same release rule as the other list modes: pressure channels keep their over-range
        /// alarm, and all others lose it.
        /// </summary>
        protected bool AirTightnessOnStopUsingChannel(BaseChannel targetChannel)
        {
            if (!(targetChannel is PressureChannel))
                targetChannel.OverRangeAlarmEnabled = false;
            return true;
        }

        protected bool AirTightnessOnStartUsingChannel(BaseChannel targetChannel)
        {
            targetChannel.OverRangeAlarmEnabled = true;
            return true;
        }
        #endregion

        #region Task
        /// <summary>
        /// 初始化任务
        /// </summary>
        protected void InitializeTask()
        {
            // Leaves the manager in Meter mode with an empty slot list.
            lock (_SyncObject)
            {
                _Mode = ManagerMode.Meter;
                _CurrentChannels = new List<BaseChannel>();
            }
        }
        #endregion

        #region 仪表
        /// <summary>
        /// 进入仪表模式
        /// </summary>
        protected void InitializeMeter()
        {
            // Meter mode shows one channel; slot 0 starts as the electric measure module's current
            // channel.
            lock (_SyncObject)
            {
                _Mode = ManagerMode.Meter;

                _CurrentChannels = new List<BaseChannel>()
                {
                    ElectricityM.Entity.CurrentChannel,
                };
            }
        }

        /// <summary>
        /// Switches the module with forceLoad true and, on success, puts the new channel into slot
        /// 0. The accepted types include some sources (ElectricSourceCurrent,
        /// ElectricSourceResistance, the plain and 3-wire thermal resistance sources, and both
        /// temperature sources) but not ElectricSourceVoltage, the 4-wire or the thermocouple
        /// source. Types without a case switch the hardware but leave the slot unchanged; the
        /// external pressure and AD current cases also raise their events.
        /// </summary>
        protected bool MeterLoadChannel(FunctionType type, ChannelConfig config)
        {
            BaseChannel targetChannel;
            //加载主机通道
            bool retResult = LoadChannel(type, false, false, true, config, out targetChannel);

            if (retResult)
            {

                switch (type)
                {
                    case FunctionType.ElectricMeasureVoltage:
                    case FunctionType.ElectricMeasureCurrent:
                    case FunctionType.ElectricMeasureResistance:
                    case FunctionType.ElectricMeasureThermalResistance:
                    case FunctionType.ElectricMeasureThermalResistance3Wire:
                    case FunctionType.ElectricMeasureThermalResistance4Wire:
                    case FunctionType.ElectricMeasureThermocouple:
                    case FunctionType.ElectricSourceCurrent:
                    case FunctionType.ElectricSourceThermalResistance3Wire:
                    case FunctionType.ElectricSourceThermalResistance:
                    case FunctionType.ElectricSourceResistance:
                    case FunctionType.TemperatureMeasureElectric:
                    case FunctionType.TemperatureMeasureExtConnect:
                    case FunctionType.TemperatureSourceElectric:
                    case FunctionType.TemperatureSourceExtConnect:
                        _CurrentChannels[0] = targetChannel;
                        break;
                    case FunctionType.ExternalPressureMeasureA:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtPA;
                        if (OnEPMAM != null)
                        {
                            OnEPMAM(ExternalModules.Entity.ExtPA);
                        }
                        break;
                    case FunctionType.ExternalPressureMeasureB:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtPB;
                        if (OnEPMBM != null)
                        {
                            OnEPMBM(ExternalModules.Entity.ExtPB);
                        }
                        break;
                    case FunctionType.ExternalDifferentialPressureMeasure:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtDiff;
                        if (OnEPMDIFFM != null)
                        {
                            OnEPMDIFFM(ExternalModules.Entity.ExtDiff);
                        }
                        break;
                    case FunctionType.ADCurrentMeasure:
                        _CurrentChannels[0] = ADCurrent.ADCurrent.Entity.CurrentChannel;
                        if (OnACM != null)
                        {
                            OnACM(ADCurrent.ADCurrent.Entity.CurrentChannel);
                        }
                        break;
                }
            }
            return retResult;
        }

        #endregion
        #region 现场总线通信器+  ok

        #region HART
        /// <summary>
        /// 初始化HART通信器
        /// </summary>
        protected void InitializeHARTCommunicator()
        {
            // Sets HARTCommunicator mode. If slot 0 already holds ElectricMeasureResistance with
            // HARTLoopPowerType Ext, the state InitializeCalibrator sets up, it returns at once
            // and keeps the existing slots. Otherwise it rebuilds the two slots as the measure
            // module's HART channel and the electric source.
            lock (_SyncObject)
            {

                _Mode = ManagerMode.HARTCommunicator;

                //当前测量通道为HART测量
                if (_CurrentChannels.Count > 0 && _CurrentChannels[0].FunctionType == FunctionType.ElectricMeasureResistance && EMChannelProfile.HARTLoopPowerType == HartConnectWiringType.Ext)
                {
                    return;
                }

                _CurrentChannels = new List<BaseChannel>()
                {
                    ElectricityM.Entity.HARTChannel,
                    ElectricityS.Entity.CurrentChannel
                };

                // The measure side loads ElectricMeasureResistance with forceLoad true. On
                // failure, the HART channel object itself is registered in slot 0, which saves its
                // function type as MChannelType.
                if (!HARTCommunicatorLoadChannel(FunctionType.ElectricMeasureResistance, true, null))
                {
                    CalibratorOnStartUsingMeasureChannel(ElectricityM.Entity.HARTChannel);
                }

                // The saved source type is then reloaded the same way, with the electric source's
                // current channel as the fallback for slot 1.
                if (!HARTCommunicatorLoadChannel(CalibratorChannelSettings.SChannelType, true, null))
                {
                    CalibratorOnStartUsingSourceChannel(ElectricityS.Entity.CurrentChannel);
                }
            }
        }

        /// <summary>
        /// Without forceLoad, the temperature exclusion below is checked against the slots.
        /// </summary>
        protected bool HARTCommunicatorLoadChannel(FunctionType type, ChannelConfig config)
        {
            return HARTCommunicatorLoadChannel(type, false, config);

        }
        /// <summary>
        /// Loader for the HART, PA and FF modes. It checks temperature exclusion against slot 0
        /// (measure) and slot 1 (source) rather than against the temperature module. It stops a
        /// running source before switching to a source type, and refuses electric measure types
        /// ordered before ElectricMeasureResistance. It then registers the loaded channel in the
        /// slot its type belongs to.
        /// </summary>
        protected bool HARTCommunicatorLoadChannel(FunctionType type, bool forceLoad, ChannelConfig config)
        {
            if (!forceLoad)
            {
                switch (type)
                {
                    //温度测量与温度激励互斥
                    case FunctionType.TemperatureMeasureExtConnect:
                        // A failed check returns false. A passed check sets forceLoad, so the
                        // protected LoadChannel skips its own module-level test. For example,
                        // TemperatureMeasureElectric with TemperatureSourceElectric in slot 1 is
                        // refused, while with an electric voltage source in slot 1 it goes ahead,
                        // forced.
                        if (_CurrentChannels[1].FunctionType == FunctionType.TemperatureSourceExtConnect)
                            return false;
                        forceLoad = true;
                        break;
                    case FunctionType.TemperatureMeasureElectric:
                        if (_CurrentChannels[1].FunctionType == FunctionType.TemperatureSourceElectric)
                            return false;
                        forceLoad = true;
                        break;
                    case FunctionType.TemperatureSourceExtConnect:
                        if (_CurrentChannels[0].FunctionType == FunctionType.TemperatureMeasureExtConnect)
                            return false;
                        forceLoad = true;
                        break;
                    case FunctionType.TemperatureSourceElectric:
                        if (_CurrentChannels[0].FunctionType == FunctionType.TemperatureMeasureElectric)
                            return false;
                        forceLoad = true;
                        break;
                }
            }

            //如果是激励通道，自动停止输出
            if ((type >= FunctionType.ElectricSourceCurrent && type <= FunctionType.ElectricSourceThermalResistance4Wire)
                || type == FunctionType.TemperatureSourceElectric || type == FunctionType.TemperatureSourceExtConnect
                || type == FunctionType.ExternalPressureSourceA || type == FunctionType.ExternalPressureSourceB)
            {
                // The range test relies on FunctionType declaration order from
                // ElectricSourceCurrent to ElectricSourceThermalResistance4Wire. The stop happens
                // before the load, so output is already off even if the load then fails.
                if (!CalibratorOnStopUsingSourceChannel())
                    return false;
            }

            // Types from ElectricMeasureVoltage up to but not including ElectricMeasureResistance,
            // in FunctionType order, are refused before any hardware switch.
            if (type >= FunctionType.ElectricMeasureVoltage && type < FunctionType.ElectricMeasureResistance)
                return false;

            BaseChannel targetChannel;

            bool retResult = LoadChannel(type, false, false, forceLoad, config, out targetChannel);
            // On success, a measure type first releases the current slot-0 channel, which turns
            // its over-range alarm off unless it is a pressure channel, before the switch below
            // registers the new one.
            if (retResult)
            {

                if ((type >= FunctionType.ElectricMeasureVoltage && type <= FunctionType.ElectricMeasureResistance)
                    || type == FunctionType.TemperatureMeasureElectric || type == FunctionType.TemperatureMeasureExtConnect
                    || type == FunctionType.ExternalPressureMeasureA || type == FunctionType.ExternalPressureMeasureB
                    || type == FunctionType.ADCurrentMeasure)
                {
                    //先停止之前的Measure
                    CalibratorOnStopUsingMeasureChannel();
                }


                //启动当前的通道
                switch (type)
                {
                    // Only the types with a case here are registered into a slot. A type that
                    // loads but has no case, such as ExternalPressureBusA, leaves both slots as
                    // they were.
                    case FunctionType.ElectricMeasureResistance:
                    case FunctionType.TemperatureMeasureElectric:
                    case FunctionType.TemperatureMeasureExtConnect:
                        CalibratorOnStartUsingMeasureChannel(targetChannel);
                        break;
                    case FunctionType.ElectricSourceCurrent:
                    case FunctionType.ElectricSourceThermalResistance3Wire:
                    case FunctionType.ElectricSourceThermalResistance:
                    case FunctionType.ElectricSourceResistance:
                    case FunctionType.TemperatureSourceElectric:
                    case FunctionType.TemperatureSourceExtConnect:
                        // Source types go into slot 1, which also saves their type as
                        // SChannelType; the external module cases also raise their events with the
                        // module object.
                        CalibratorOnStartUsingSourceChannel(targetChannel);
                        break;
                    case FunctionType.ExternalPressureMeasureA:
                        CalibratorOnStartUsingMeasureChannel(targetChannel);
                        if (OnEPMAM != null)
                        {
                            OnEPMAM(ExternalModules.Entity.ExtPA);
                        }
                        break;
                    case FunctionType.ExternalPressureMeasureB:
                        CalibratorOnStartUsingMeasureChannel(targetChannel);
                        if (OnEPMBM != null)
                        {
                            OnEPMBM(ExternalModules.Entity.ExtPB);
                        }
                        break;
                    case FunctionType.ExternalCurrentSourceA:
                        CalibratorOnStartUsingMeasureChannel(targetChannel);
                        if (OnEXTAM != null)
                        {
                            OnEXTAM(ExternalModules.Entity.ExtCCA);
                        }
                        break;
                    case FunctionType.ExternalCurrentSourceB:
                        CalibratorOnStartUsingMeasureChannel(targetChannel);
                        if (OnEXTBM != null)
                        {
                            OnEXTBM(ExternalModules.Entity.ExtCCB);
                        }
                        break;
                    case FunctionType.ExternalDifferentialPressureMeasure:
                        CalibratorOnStartUsingMeasureChannel(targetChannel);
                        if (OnEPMDIFFM != null)
                        {
                            OnEPMDIFFM(ExternalModules.Entity.ExtDiff);
                        }
                        break;
                    case FunctionType.ExternalPressureSourceA:
                        CalibratorOnStartUsingSourceChannel(targetChannel);
                        if (OnEPMAS != null)
                        {
                            OnEPMAS(ExternalModules.Entity.ExtPA);
                        }
                        break;
                    case FunctionType.ExternalPressureSourceB:
                        CalibratorOnStartUsingSourceChannel(targetChannel);
                        if (OnEPMBS != null)
                        {
                            OnEPMBS(ExternalModules.Entity.ExtPB);
                        }
                        break;
                    case FunctionType.ExternalDifferentialPressureSource:
                        CalibratorOnStartUsingSourceChannel(targetChannel);
                        if (OnEPMDIFFS != null)
                        {
                            OnEPMDIFFS(ExternalModules.Entity.ExtDiff);
                        }
                        break;
                    case FunctionType.ExternalCurrentSourceDATAA:
                        CalibratorOnStartUsingSourceChannel(targetChannel);
                        if (OnEXTAS != null)
                        {
                            OnEXTAS(ExternalModules.Entity.ExtCOA);
                        }
                        break;
                    case FunctionType.ExternalCurrentSourceDATAB:
                        CalibratorOnStartUsingSourceChannel(targetChannel);
                        if (OnEXTBS != null)
                        {
                            OnEXTBS(ExternalModules.Entity.ExtCOB);
                        }
                        break;
                    case FunctionType.ADCurrentMeasure:
                        CalibratorOnStartUsingMeasureChannel(targetChannel);
                        if (OnACM != null)
                        {
                            OnACM(ADCurrent.ADCurrent.Entity.CurrentChannel);
                        }
                        break;
                }
            }

            return retResult;
        }

        #endregion

        #endregion

        #region 模拟变送器  ok

        /// <summary>
        /// 初始化模拟变送器
        /// </summary>
        protected void InitializeAnologTransmitter()
        {
            // Builds the measure and source slots from the electric modules, reloads the saved
            // MChannelType and SChannelType with forceLoad true, and falls back to the modules'
            // current channels when a reload fails.
            lock (_SyncObject)
            {
                _Mode = ManagerMode.AnologTransmitter;

                _CurrentChannels = new List<BaseChannel>()
                {
                    ElectricityM.Entity.CurrentChannel,
                    ElectricityS.Entity.CurrentChannel
                };

                if (!CalibratorLoadChannel(CalibratorChannelSettings.MChannelType, true, null))
                {
                    CalibratorOnStartUsingMeasureChannel(ElectricityM.Entity.CurrentChannel);
                }

                // The source reload must come before the alarm reset that follows: both loaders
                // enable slot 0's over-range alarm through CalibratorOnStartUsingMeasureChannel,
                // and the transmitter then turns it off again.
                if (!CalibratorLoadChannel(CalibratorChannelSettings.SChannelType, true, null))
                {
                    CalibratorOnStartUsingSourceChannel(ElectricityS.Entity.CurrentChannel);
                }



                //禁用 测量通道 超量程报警
                _CurrentChannels[0].OverRangeAlarmEnabled = false;
            }
        }

        /// <summary>
        /// Input offers a fixed set of electric measure functions, and Output offers electric
        /// sources chosen by isES2 plus every temperature source. Numbers other than 0 and 1 return
        /// null; an offline module adds nothing, but the list is still returned.
        /// </summary>
        protected List<BaseChannel> AnologTransmitterGetChannelList(int channelNo)
        {
            List<BaseChannel> channelList = null;

            switch (channelNo)
            {
                case (int)AnologTransmitterNo.Input:
                    channelList = new List<BaseChannel>();
                    if (ElectricityM.Entity.IsOnline)
                    {
                        // The input list holds exactly these four entries, in this order: voltage,
                        // thermal resistance, 4-wire thermal resistance and current.
                        channelList.Add(ElectricityM.ChannelDic[FunctionType.ElectricMeasureVoltage]);
                        channelList.Add(ElectricityM.ChannelDic[FunctionType.ElectricMeasureThermalResistance]);
                        channelList.Add(ElectricityM.ChannelDic[FunctionType.ElectricMeasureThermalResistance4Wire]);
                        channelList.Add(ElectricityM.ChannelDic[FunctionType.ElectricMeasureCurrent]);
                    }
                    break;
                case (int)AnologTransmitterNo.Output:
                    channelList = new List<BaseChannel>();

                    if (ElectricityS.Entity.IsOnline)
                    {
                        // isES2 chooses the electric source set: four entries led by the 4-wire
                        // thermal resistance source, or three led by the 3-wire one.
                        if (ElectricityS.Entity.isES2)
                        {
                            channelList.Add(ElectricityS.ChannelDic[FunctionType.ElectricSourceThermalResistance4Wire]);
                            channelList.Add(ElectricityS.ChannelDic[FunctionType.ElectricSourceVoltage]);
                            channelList.Add(ElectricityS.ChannelDic[FunctionType.ElectricSourceCurrent]);
                            channelList.Add(ElectricityS.ChannelDic[FunctionType.ElectricSourceThermalResistance]);
                        }
                        else
                        {
                            channelList.Add(ElectricityS.ChannelDic[FunctionType.ElectricSourceThermalResistance3Wire]);
                            channelList.Add(ElectricityS.ChannelDic[FunctionType.ElectricSourceCurrent]);
                            channelList.Add(ElectricityS.ChannelDic[FunctionType.ElectricSourceThermalResistance]);
                        }
                    }
                    // Temperature sources are added whatever isES2 says, and even when the
                    // electric source module is offline.
                    if (Temperature.Temperature.Entity.IsOnline)
                    {
                        channelList.AddRange(Temperature.Temperature.SChannelDic.Values.ToArray());
                    }
                    break;
            }

            return channelList;
        }
        #endregion

        #region 校验控制器

        #region Calibrator
        /// <summary>
        /// Private handler fields behind the public events below. The load paths read them directly
        /// and invoke them only when they are not null. OnEPMDIFFM and OnEPMDIFFS share one
        /// delegate type and are exposed as OnEPMDIFFChanged and OnEPMDIFFSChanged.
        /// </summary>
        private OnEPMAMChangedEventHandler OnEPMAM = null;
        private OnEPMASChangedEventHandler OnEPMAS = null;

        private OnEPMBMChangedEventHandler OnEPMBM = null;
        private OnEPMBSChangedEventHandler OnEPMBS = null;

        private OnEPMDIFFChangedEventHandler OnEPMDIFFM = null;
        private OnEPMDIFFChangedEventHandler OnEPMDIFFS = null;

        private OnEXTAMChangedEventHandler OnEXTAM = null;
        private OnEXTBMChangedEventHandler OnEXTBM = null;

        private OnEXTASChangedEventHandler OnEXTAS = null;
        private OnEXTBSChangedEventHandler OnEXTBS = null;

        private OnACMChangedEvnetHandler OnACM = null;

        private OnNullMeasureChangedEvnetHandler OnNullM = null;
        private OnNullSourceChangedEvnetHandler OnNullS = null;

        private OnFieldbusChangedEventHandler OnFieldbus = null;

        /// <summary>
        /// Placeholder channels that SetChannelUnknow_ExtCjcEnabled puts into slot 0 or slot 1 when
        /// a temperature load excludes the other side. The final flag is false for the measure
        /// placeholder and true for the source one, and Entity sets both process values to NaN.
        /// </summary>
        public NullChannel NullMeasureChannel = new NullChannel(
            "Unknow", new TRange(4, 0, 10, ElectricUnit.V, ""), false);
        public NullChannel NullSourceChannel = new NullChannel(
            "Unknow", new TRange(4, 0, 10, ElectricUnit.V, ""), true);

        /// <summary>
        /// The codes are negative so they never collide with a slot index, which is 0 or more;
        /// MutliChannelTestGetChannelList uses the same two values.
        /// </summary>
        public enum DataLoggerChannelNo
        {
            AddedEnabled = -1,  // 已添加的通道
            All = -2            // 全部通道
        }

        /// <summary>
        /// CalibratorLoadChannel calls this before the load, so the slots still hold the old
        /// channels. When the requested temperature function cannot run beside the channel in the
        /// opposite slot, that slot is released and parked on NullMeasureChannel or
        /// NullSourceChannel, its listeners are told, and the temperature module's channel on that
        /// side is marked not running. The module's channel on the requested side is marked
        /// running. Types other than the four temperature functions do nothing.
        /// </summary>
        public void SetChannelUnknow_ExtCjcEnabled(FunctionType type, ChannelConfig config)
        {
            TCConfig tcconfig;
            switch (type)
            {
                case FunctionType.TemperatureSourceExtConnect:
                    // An external-connection temperature source excludes an external-connection
                    // measure always, and an electric temperature measure only while the module's
                    // external CJC is enabled.
                    if (_CurrentChannels[0].FunctionType == FunctionType.TemperatureMeasureExtConnect
                        || (_CurrentChannels[0].FunctionType == FunctionType.TemperatureMeasureElectric && Temperature.Temperature.Entity.IsExtCJCEnable))
                    {
                        CalibratorOnStopUsingMeasureChannel();
                        CalibratorOnStartUsingMeasureChannel(NullMeasureChannel);
                        if (OnNullM != null)
                        {
                            OnNullM(NullMeasureChannel);
                        }
                        Temperature.Temperature.Entity.CurrentMChannel.IsRunning = false;

                    }
                    Temperature.Temperature.Entity.CurrentSChannel.IsRunning = true;


                    // The module's current measure channel is stopped again when it is on the
                    // external connection, even if slot 0 held something else.
                    if (Temperature.Temperature.Entity.CurrentMChannel.FunctionType == FunctionType.TemperatureMeasureExtConnect)
                    {
                        Temperature.Temperature.Entity.CurrentMChannel.IsRunning = false;
                    }
                    break;

                // Mirror case for the measure side: slot 1 is checked, and an electric temperature
                // source there counts only while external CJC is enabled.
                case FunctionType.TemperatureMeasureExtConnect:
                    if (_CurrentChannels[1].FunctionType == FunctionType.TemperatureSourceExtConnect
                        || (_CurrentChannels.Count >= 2 && _CurrentChannels[1] != null && _CurrentChannels[1].FunctionType == FunctionType.TemperatureSourceElectric && Temperature.Temperature.Entity.IsExtCJCEnable)
                       )
                    {
                        CalibratorOnStopUsingSourceChannel();
                        CalibratorOnStartUsingSourceChannel(NullSourceChannel);

                        if (OnNullS != null)
                        {
                            OnNullS(NullSourceChannel);
                        }
                        Temperature.Temperature.Entity.CurrentSChannel.IsRunning = false;
                    }
                    Temperature.Temperature.Entity.CurrentMChannel.IsRunning = true;


                    if (Temperature.Temperature.Entity.CurrentSChannel.FunctionType == FunctionType.TemperatureSourceExtConnect)
                    {
                        Temperature.Temperature.Entity.CurrentSChannel.IsRunning = false;
                    }
                    break;


                case FunctionType.TemperatureMeasureElectric:
                    // The CJC type comes from the passed config, or from the module's stored
                    // config for this function when none is passed. A config that is not a
                    // TCConfig counts as not using internal CJC.
                    if (config == null)
                    {
                        tcconfig = Temperature.Temperature.MChannelDic[type].CurrentConfig as TCConfig;
                    }
                    else
                    {
                        tcconfig = config as TCConfig;
                    }
                    // Slot 1 is parked when it holds an electric temperature source, or when it
                    // holds an external-connection source and this measure uses internal CJC. For
                    // example, an electric measure with internal CJC against
                    // TemperatureSourceExtConnect parks the source, while the same measure with
                    // any other CJC type keeps it.
                    if ((tcconfig != null && tcconfig.CjcType == CJCType.InternalCJC
                        && _CurrentChannels.Count >= 2 && _CurrentChannels[1] != null && _CurrentChannels[1].FunctionType == FunctionType.TemperatureSourceExtConnect)
                        || _CurrentChannels[1].FunctionType == FunctionType.TemperatureSourceElectric)
                    {
                        CalibratorOnStopUsingSourceChannel();
                        CalibratorOnStartUsingSourceChannel(NullSourceChannel);
                        if (OnNullS != null)
                        {
                            OnNullS(NullSourceChannel);
                        }
                        Temperature.Temperature.Entity.CurrentSChannel.IsRunning = false;

                    }
                    Temperature.Temperature.Entity.CurrentMChannel.IsRunning = true;

                    if (Temperature.Temperature.Entity.CurrentSChannel.FunctionType == FunctionType.TemperatureSourceElectric)
                    {
                        Temperature.Temperature.Entity.CurrentSChannel.IsRunning = false;
                    }
                    break;
                case FunctionType.TemperatureSourceElectric:
                    if (config == null)
                    {
                        tcconfig = Temperature.Temperature.SChannelDic[type].CurrentConfig as TCConfig;
                    }
                    else
                    {
                        tcconfig = config as TCConfig;
                    }
                    // Source-side mirror: slot 0 is parked when it holds an electric temperature
                    // measure, or when it holds an external-connection measure and this source
                    // uses internal CJC.
                    if ((tcconfig != null && tcconfig.CjcType == CJCType.InternalCJC
                        && _CurrentChannels[0].FunctionType == FunctionType.TemperatureMeasureExtConnect)
                        || _CurrentChannels[0].FunctionType == FunctionType.TemperatureMeasureElectric)
                    {
                        CalibratorOnStopUsingMeasureChannel();
                        CalibratorOnStartUsingMeasureChannel(NullMeasureChannel);
                        if (OnNullM != null)
                        {
                            OnNullM(NullMeasureChannel);
                        }
                        Temperature.Temperature.Entity.CurrentMChannel.IsRunning = false;

                    }
                    Temperature.Temperature.Entity.CurrentSChannel.IsRunning = true;

                    if (Temperature.Temperature.Entity.CurrentMChannel.FunctionType == FunctionType.TemperatureMeasureElectric)
                    {
                        Temperature.Temperature.Entity.CurrentMChannel.IsRunning = false;
                    }

                    break;
            }
        }


        /// <summary>
        /// Each add and remove is marked Synchronized, which for an instance member locks on this
        /// instance rather than on _SyncObject; the code that raises these handlers reads the
        /// fields without that lock.
        /// </summary>
        public event OnEPMAMChangedEventHandler OnEPMAMChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnEPMAM += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnEPMAM -= value;
            }
        }

        public event OnEPMASChangedEventHandler OnEPMASChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnEPMAS += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnEPMAS -= value;
            }
        }

        public event OnEPMBMChangedEventHandler OnEPMBMChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnEPMBM += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnEPMBM -= value;
            }
        }

        public event OnEPMBSChangedEventHandler OnEPMBSChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnEPMBS += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnEPMBS -= value;
            }
        }

        /// <summary>
        /// OnEPMDIFFChanged attaches to the differential measure handler; OnEPMDIFFSChanged below
        /// attaches to the differential source handler.
        /// </summary>
        public event OnEPMDIFFChangedEventHandler OnEPMDIFFChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnEPMDIFFM += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnEPMDIFFM -= value;
            }
        }

        public event OnEPMDIFFChangedEventHandler OnEPMDIFFSChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnEPMDIFFS += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnEPMDIFFS -= value;
            }
        }

        public event OnEXTAMChangedEventHandler OnEXTAMChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnEXTAM += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnEXTAM -= value;
            }
        }
        public event OnEXTBMChangedEventHandler OnEXTBMChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnEXTBM += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnEXTBM -= value;
            }
        }

        public event OnEXTASChangedEventHandler OnEXTASChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnEXTAS += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnEXTAS -= value;
            }
        }
        public event OnEXTBSChangedEventHandler OnEXTBSChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnEXTBS += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnEXTBS -= value;
            }
        }

        public event OnACMChangedEvnetHandler OnACMChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnACM += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnACM -= value;
            }
        }

        public event OnNullMeasureChangedEvnetHandler OnNullMChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnNullM += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnNullM -= value;
            }
        }
        public event OnNullSourceChangedEvnetHandler OnNullSChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnNullS += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnNullS -= value;
            }
        }

        public event OnFieldbusChangedEventHandler OnFieldbusChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                OnFieldbus += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                OnFieldbus -= value;
            }
        }

        #region 校验器通用函数
        /// <summary>
        /// Builds the measure and source slots from the electric modules and reloads the saved
        /// MChannelType with forceLoad true, falling back to the module's current channel. If slot
        /// 0 then holds ElectricMeasureResistance with HARTLoopPowerType Ext, the electric current
        /// source takes slot 1 and the saved SChannelType is not reloaded. Otherwise SChannelType
        /// is reloaded, with the electric source as the fallback.
        /// </summary>
        protected void InitializeCalibrator()
        {
            lock (_SyncObject)
            {
                _Mode = ManagerMode.Calibrator;

                _CurrentChannels = new List<BaseChannel>()
                {
                    ElectricityM.Entity.CurrentChannel,
                    ElectricityS.Entity.CurrentChannel
                };
                if (!CalibratorLoadChannel(CalibratorChannelSettings.MChannelType, true, null))
                {
                    CalibratorOnStartUsingMeasureChannel(ElectricityM.Entity.CurrentChannel);
                }

                // In this case the dictionary's ElectricSourceCurrent channel is switched to
                // ExtCurrent before any load, so the current source that ends up in slot 1 is
                // already in that mode.
                if (_CurrentChannels[0].FunctionType == FunctionType.ElectricMeasureResistance && EMChannelProfile.HARTLoopPowerType == HartConnectWiringType.Ext)//HART 电流表列
                {
                    ((ESCurrentChannel)ElectricityS.ChannelDic[FunctionType.ElectricSourceCurrent]).Mode = CurrentMode.ExtCurrent;
                    // When this test passes, ElectricSourceCurrent is loaded and the electric
                    // source's current channel is registered in slot 1, whatever the load
                    // returned.
                    if (!(_CurrentChannels[1].FunctionType == FunctionType.ElectricMeasureVoltage))
                    {
                        CalibratorLoadChannel(FunctionType.ElectricSourceCurrent, true, null);
                        CalibratorOnStartUsingSourceChannel(ElectricityS.Entity.CurrentChannel);
                    }

                    return;
                }

                if (!CalibratorLoadChannel(CalibratorChannelSettings.SChannelType, true, null))
                {
                    CalibratorOnStartUsingSourceChannel(ElectricityS.Entity.CurrentChannel);
                }
            }
        }
       
        /// <summary>
        /// Turns off the over-range alarm of both slots and then releases them; it expects the two
        /// slots that every calibrator-style Initialize builds. The slot objects stay in the list,
        /// for the next Initialize to replace or, for the HART communicator, to keep.
        /// </summary>
        protected void ExitCalibrator()
        {
            _CurrentChannels[0].OverRangeAlarmEnabled = false;
            _CurrentChannels[1].OverRangeAlarmEnabled = false;

            CalibratorOnStopUsingSourceChannel();
            CalibratorOnStopUsingMeasureChannel();
        }

        /// <summary>
        /// The overload without forceLoad still ends up forcing the load, because the overload
        /// below sets it to true.
        /// </summary>
        protected bool CalibratorLoadChannel(FunctionType type, ChannelConfig config)
        {
            return CalibratorLoadChannel(type, false, config);
        }

        /// <summary>
        /// Loader for Calibrator and AnologTransmitter modes. It sets forceLoad to true whatever
        /// the caller passed, so SetChannelUnknow_ExtCjcEnabled handles temperature exclusion by
        /// parking the opposite slot instead of refusing the load. For source types it stops the
        /// running source; it then switches the module, releases the old measure for measure types,
        /// and registers the new channel in slot 0 or 1 with the extra wiring its type needs.
        /// </summary>
        protected bool CalibratorLoadChannel(FunctionType type, bool forceLoad, ChannelConfig config)
        {
            try
            {
                BaseChannel targeChannel;
                bool retResult;
                if (!forceLoad)
                {
                    forceLoad = true;
                }

                // Runs before the source is stopped and before the hardware switch, while the
                // slots still show the old channels.
                SetChannelUnknow_ExtCjcEnabled(type, config);

                if ((type >= FunctionType.ElectricSourceCurrent && type <= FunctionType.ElectricSourceThermalResistance4Wire)
                    || (type >= FunctionType.TemperatureSourceElectric && type <= FunctionType.TemperatureSourceExtConnect)
                    || (type == FunctionType.ExternalPressureSourceA)
                    || (type == FunctionType.ExternalPressureSourceB)
                    || (type == FunctionType.ExternalDifferentialPressureSource)
                    || (type == FunctionType.ExternalCurrentSourceDATAA) || (type == FunctionType.ExternalCurrentSourceDATAB))
                {
                    // Source types stop the running output before the switch. The ranges rely on
                    // FunctionType declaration order; the external pressure, differential and DATA
                    // current sources are listed one by one.
                    if (!CalibratorOnStopUsingSourceChannel())
                        return false;

                }

                //加载通道
                retResult = LoadChannel(type, false, false, forceLoad, config, out targeChannel);
                // On a failed load nothing below runs, though the source may already be stopped
                // and the opposite temperature slot parked. For a measure type, leaving the
                // ElectricMeasureResistance/Ext HART case also puts the current source in slot 1
                // back into Normal mode.
                if (retResult)
                {
                    if ((type >= FunctionType.ElectricMeasureVoltage && type <= FunctionType.ElectricMeasureResistance)
                        || (type >= FunctionType.TemperatureMeasureElectric && type <= FunctionType.TemperatureMeasureExtConnect)
                        || (type == FunctionType.ExternalPressureMeasureA) || (type == FunctionType.ExternalPressureMeasureB)
                        || (type == FunctionType.ExternalDifferentialPressureMeasure) || (type == FunctionType.ADCurrentMeasure))
                    {
                        //先停止之前的Measure
                        CalibratorOnStopUsingMeasureChannel();

                        //如果是HART复合电源，关闭当前电流
                        if (CurrentChannels[0].FunctionType == FunctionType.ElectricMeasureResistance && EMChannelProfile.HARTLoopPowerType == HartConnectWiringType.Ext && type != FunctionType.ElectricMeasureResistance)
                        {
                            ((ESCurrentChannel)CurrentChannels[1]).Mode = CurrentMode.Normal;
                        }
                    }

                    //启动当前的通道
                    switch (type)
                    {
                        // Electric and temperature measure types go into slot 0, which saves
                        // MChannelType and enables the alarm, before the extra wiring below.
                        case FunctionType.ElectricMeasureVoltage:
                        case FunctionType.ElectricMeasureCurrent:
                        case FunctionType.ElectricMeasureResistance:
                        case FunctionType.ElectricMeasureThermalResistance:
                        case FunctionType.ElectricMeasureThermalResistance3Wire:
                        case FunctionType.ElectricMeasureThermalResistance4Wire:
                        case FunctionType.ElectricMeasureThermocouple:
                        case FunctionType.TemperatureMeasureElectric:
                        case FunctionType.TemperatureMeasureExtConnect:
                            CalibratorOnStartUsingMeasureChannel(targeChannel);
                            // A 3-wire thermal resistance measure gets slot 1 as its source-value
                            // provider, and its data reloaded, when slot 1 implements
                            // IGetSourceValue; otherwise the link is cleared.
                            if (type == FunctionType.ElectricMeasureThermalResistance3Wire)
                            {
                                if (_CurrentChannels[1] != null && _CurrentChannels[1] is IGetSourceValue)
                                {
                                    ((EMSwitchChannel)targeChannel).OnGetSourceValue = _CurrentChannels[1] as IGetSourceValue;
                                    ((EMSwitchChannel)targeChannel).LoadData();
                                }
                                else
                                {
                                    ((EMSwitchChannel)targeChannel).OnGetSourceValue = null;
                                }
                            }

                            //HART 1-5V：电流通道与HART激励通道互斥
                            if (type == FunctionType.ElectricMeasureResistance && EMChannelProfile.HARTLoopPowerType == HartConnectWiringType.Ext)
                            {
                                // With HARTLoopPowerType Ext, slot 1 must hold the electric
                                // current source. If it does not, the public LoadChannel is
                                // called; in these two modes that re-enters this method for
                                // ElectricSourceCurrent under the lock already held, and the
                                // source channel is then registered. The source is then set to
                                // ExtCurrent. Any other measure sets an existing current source
                                // back to Normal.
                                if (!(_CurrentChannels[1].FunctionType == FunctionType.ElectricSourceCurrent))
                                {
                                    LoadChannel(FunctionType.ElectricSourceCurrent, null);
                                    CalibratorOnStartUsingSourceChannel(ElectricityS.Entity.CurrentChannel);
                                }
                                //关闭自己
                                ((ESCurrentChannel)_CurrentChannels[1]).Mode = CurrentMode.ExtCurrent;
                            }
                            else if (_CurrentChannels[1].FunctionType == FunctionType.ElectricSourceCurrent)
                            {
                                //关闭对方
                                ((ESCurrentChannel)_CurrentChannels[1]).Mode = CurrentMode.Normal;
                            }
                            break;
                        case FunctionType.ElectricSourceVoltage:
                        case FunctionType.ElectricSourceCurrent:
                        case FunctionType.ElectricSourceResistance:
                        case FunctionType.ElectricSourceThermalResistance:
                        case FunctionType.ElectricSourceThermalResistance3Wire:
                        case FunctionType.ElectricSourceThermalResistance4Wire:
                        case FunctionType.ElectricSourceThermocouple:
                        case FunctionType.TemperatureSourceElectric:
                        case FunctionType.TemperatureSourceExtConnect:
                            // After a source change, a 3-wire measure in slot 0 is relinked to the
                            // new source when that source implements IGetSourceValue, or unlinked
                            // otherwise. ElectricSourceCurrent is set to ExtCurrent when slot 0
                            // holds ElectricMeasureResistance with HARTLoopPowerType Ext, and to
                            // Normal in every other case.
                            CalibratorOnStartUsingSourceChannel(targeChannel);
                            //同步刷新测量通道的GetSource信息
                            if (_CurrentChannels[0] != null && _CurrentChannels[0].FunctionType == FunctionType.ElectricMeasureThermalResistance3Wire)
                            {
                                if (_CurrentChannels[1] is IGetSourceValue)
                                    ((EMSwitchChannel)_CurrentChannels[0]).OnGetSourceValue = _CurrentChannels[1] as IGetSourceValue;
                                else
                                    ((EMSwitchChannel)_CurrentChannels[0]).OnGetSourceValue = null;
                            }
                            //HART 1-5V电源与HART激励通道电流通道互斥
                            if (type == FunctionType.ElectricSourceCurrent && _CurrentChannels[0].FunctionType == FunctionType.ElectricMeasureResistance && EMChannelProfile.HARTLoopPowerType == HartConnectWiringType.Ext)
                            {
                                ((ESCurrentChannel)_CurrentChannels[1]).Mode = CurrentMode.ExtCurrent;
                            }
                            else if (type == FunctionType.ElectricSourceCurrent)
                            {
                                ((ESCurrentChannel)_CurrentChannels[1]).Mode = CurrentMode.Normal;
                            }
                            break;
                        case FunctionType.ExternalPressureBusA:
                        case FunctionType.ExternalDATAPressureMeasureA:
                            CalibratorOnStartUsingMeasureChannel(targeChannel);
                            // The fieldbus event reports bus A's current channel when A is online,
                            // otherwise bus B's if B is online; with no subscriber nothing is
                            // raised.
                            if (OnFieldbus != null)
                            {
                                if (ExternalModules.Entity.ExtBusA.IsOnline)
                                {
                                    OnFieldbus(ExternalModules.Entity.ExtBusA.CurrentChannel);
                                }
                                else if (ExternalModules.Entity.ExtBusB.IsOnline)
                                {
                                    OnFieldbus(ExternalModules.Entity.ExtBusB.CurrentChannel);
                                }
                            }
                            break;
                        case FunctionType.ADCurrentMeasure:
                            CalibratorOnStartUsingMeasureChannel(targeChannel);
                            if (OnACM != null)
                            {
                                OnACM(ADCurrent.ADCurrent.Entity.CurrentChannel);
                            }
                            break;
                        // Each external measure is registered in slot 0 and raises its own event
                        // with the module object, the same object LoadChannel returned for it.
                        case FunctionType.ExternalPressureMeasureA:
                            CalibratorOnStartUsingMeasureChannel(targeChannel);
                            if (OnEPMAM != null)
                            {
                                OnEPMAM(ExternalModules.Entity.ExtPA);
                            }
                            break;
                        case FunctionType.ExternalPressureMeasureB:
                            CalibratorOnStartUsingMeasureChannel(targeChannel);
                            if (OnEPMBM != null)
                            {
                                OnEPMBM(ExternalModules.Entity.ExtPB);
                            }
                            break;
                        case FunctionType.ExternalDifferentialPressureMeasure:
                            CalibratorOnStartUsingMeasureChannel(targeChannel);
                            if (OnEPMDIFFM != null)
                            {
                                OnEPMDIFFM(ExternalModules.Entity.ExtDiff);
                            }
                            break;
                        case FunctionType.ExternalCurrentSourceA:
                            CalibratorOnStartUsingMeasureChannel(targeChannel);
                            if (OnEXTAM != null)
                            {
                                OnEXTAM(ExternalModules.Entity.ExtCCA);
                            }
                            break;
                        case FunctionType.ExternalCurrentSourceB:
                            CalibratorOnStartUsingMeasureChannel(targeChannel);
                            if (OnEXTBM != null)
                            {
                                OnEXTBM(ExternalModules.Entity.ExtCCB);
                            }
                            break;
                        // External pressure, differential and DATA current sources relink a 3-wire
                        // measure in slot 0 the same way the electric sources do.
                        case FunctionType.ExternalPressureSourceA:
                            CalibratorOnStartUsingSourceChannel(targeChannel);
                            if (OnEPMAS != null)
                            {
                                OnEPMAS(ExternalModules.Entity.ExtPA);
                            }
                            //同步刷新测量通道的GetSource信息
                            if (_CurrentChannels[0] != null && _CurrentChannels[0].FunctionType == FunctionType.ElectricMeasureThermalResistance3Wire)
                            {
                                if (_CurrentChannels[1] is IGetSourceValue)
                                    ((EMSwitchChannel)_CurrentChannels[0]).OnGetSourceValue = _CurrentChannels[1] as IGetSourceValue;
                                else
                                    ((EMSwitchChannel)_CurrentChannels[0]).OnGetSourceValue = null;
                            }
                            break;
                        case FunctionType.ExternalPressureSourceB:
                            CalibratorOnStartUsingSourceChannel(targeChannel);
                            if (OnEPMBS != null)
                            {
                                OnEPMBS(ExternalModules.Entity.ExtPB);
                            }
                            //同步刷新测量通道的GetSource信息
                            if (_CurrentChannels[0] != null && _CurrentChannels[0].FunctionType == FunctionType.ElectricMeasureThermalResistance3Wire)
                            {
                                if (_CurrentChannels[1] is IGetSourceValue)
                                    ((EMSwitchChannel)_CurrentChannels[0]).OnGetSourceValue = _CurrentChannels[1] as IGetSourceValue;
                                else
                                    ((EMSwitchChannel)_CurrentChannels[0]).OnGetSourceValue = null;
                            }
                            break;
                        case FunctionType.ExternalDifferentialPressureSource:
                            CalibratorOnStartUsingSourceChannel(targeChannel);
                            if (OnEPMDIFFS != null)
                            {
                                OnEPMDIFFS(ExternalModules.Entity.ExtDiff);
                            }
                            //同步刷新测量通道的GetSource信息
                            if (_CurrentChannels[0] != null && _CurrentChannels[0].FunctionType == FunctionType.ElectricMeasureThermalResistance3Wire)
                            {
                                if (_CurrentChannels[1] is IGetSourceValue)
                                    ((EMSwitchChannel)_CurrentChannels[0]).OnGetSourceValue = _CurrentChannels[1] as IGetSourceValue;
                                else
                                    ((EMSwitchChannel)_CurrentChannels[0]).OnGetSourceValue = null;
                            }
                            break;
                        case FunctionType.ExternalCurrentSourceDATAA:
                            CalibratorOnStartUsingSourceChannel(targeChannel);
                            if (OnEXTAS != null)
                            {
                                OnEXTAS(ExternalModules.Entity.ExtCOA);
                            }
                            //同步刷新测量通道的GetSource信息
                            if (_CurrentChannels[0] != null && _CurrentChannels[0].FunctionType == FunctionType.ElectricMeasureThermalResistance3Wire)
                            {
                                if (_CurrentChannels[1] is IGetSourceValue)
                                    ((EMSwitchChannel)_CurrentChannels[0]).OnGetSourceValue = _CurrentChannels[1] as IGetSourceValue;
                                else
                                    ((EMSwitchChannel)_CurrentChannels[0]).OnGetSourceValue = null;
                            }
                            break;
                        case FunctionType.ExternalCurrentSourceDATAB:
                            CalibratorOnStartUsingSourceChannel(targeChannel);
                            if (OnEXTBS != null)
                            {
                                OnEXTBS(ExternalModules.Entity.ExtCOB);
                            }
                            //同步刷新测量通道的GetSource信息
                            if (_CurrentChannels[0] != null && _CurrentChannels[0].FunctionType == FunctionType.ElectricMeasureThermalResistance3Wire)
                            {
                                if (_CurrentChannels[1] is IGetSourceValue)
                                    ((EMSwitchChannel)_CurrentChannels[0]).OnGetSourceValue = _CurrentChannels[1] as IGetSourceValue;
                                else
                                    ((EMSwitchChannel)_CurrentChannels[0]).OnGetSourceValue = null;
                            }
                            break;

                    }
                }

                return retResult;
            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace only, and the method returns false;
                // slot and hardware changes made before the throw stay in place.
                LogHelper.WriteInfo(typeof(ChannelManager), ex.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Reports slot 1's present value with its decimals and unit. isAbsolutePressure is true
        /// only when that value is a TPressureVar whose PType is Absolute, and false for any other
        /// value.
        /// </summary>
        private void ChannelManager_OnGetSourceValue(out TValue outputValue, out Unit outputUnit, out bool isAbsolutePressure)
        {
            TVar v = _CurrentChannels[1].PV;
            outputValue = new TValue(v.Value, v.Decimals);
            outputUnit = v.Unit;
            isAbsolutePressure = false;
            TPressureVar pv = v as TPressureVar;
            if (pv != null)
                isAbsolutePressure = pv.PType == PressureType.Absolute;
        }

        /// <summary>
        /// Channel numbers are those of CalibraterChannelNo. Other numbers return null.
        /// </summary>
        protected List<BaseChannel> CalibratorGetChannelList(int channelNo)
        {
            List<BaseChannel> channelList = null;

            // The measure list is built in a fixed order: electric measures, temperature measures,
            // fieldbus, AD current, pressure A and B, differential, and the two external current
            // measures. The source list takes electric sources without ClockOn, then temperature
            // sources, pressure A and B, differential and the two DATA current sources.
            switch (channelNo)
            {
                case (int)CalibraterChannelNo.Measure:
                    channelList = new List<BaseChannel>();
                    if (ElectricityM.Entity.IsOnline)
                    {
                        if (VALBERAHost.HARTEnable)
                            channelList.AddRange(ElectricityM.ChannelDic.Values.ToArray());
                        else
                            channelList.AddRange(ElectricityM.ChannelDic.Where(i => i.Key != FunctionType.ElectricMeasureResistance).Select(i => i.Value).ToArray());
                    }
                    if (Temperature.Temperature.Entity.IsOnline)
                    {
                        // Temperature measure channels are inserted just after the 4-wire thermal
                        // resistance entry: if it sits at index 5 they start at 6. When the list
                        // is empty, or the entry is missing so FindIndex gives -1, they go to
                        // index 0.
                        channelList.InsertRange(channelList.Count <= 0 ? 0 : channelList.FindIndex(i => i.FunctionType == FunctionType.ElectricMeasureThermalResistance4Wire) + 1, Temperature.Temperature.MChannelDic.Values.ToArray());
                    }

                    //Fieldbus FF PA - A
                    if (ExternalModules.Entity.ExtBusA.IsOnline)
                    {
                        // With FF and PA both enabled, every channel of the bus is offered. With
                        // FF only, its ExternalDATAPressureMeasureA channel is offered. When FF is
                        // not enabled, whatever PA says, its ExternalPressureBusA channel is
                        // offered. Bus B follows the same rule, so both buses can appear.
                        if (VALBERAHost.FieldbusFFEnable && VALBERAHost.FieldbusPAEnable)
                        {
                            channelList.AddRange(ExternalModules.Entity.ExtBusA.ChannelDic.Values.ToArray());
                        }
                        else if (VALBERAHost.FieldbusFFEnable)
                        {
                            channelList.Add(ExternalModules.Entity.ExtBusA.ChannelDic[FunctionType.ExternalDATAPressureMeasureA]);
                        }
                        else
                        {
                            channelList.Add(ExternalModules.Entity.ExtBusA.ChannelDic[FunctionType.ExternalPressureBusA]);
                        }
                    }

                    //Fieldbus FF PA - B 
                    if (ExternalModules.Entity.ExtBusB.IsOnline)
                    {
                        if (VALBERAHost.FieldbusFFEnable && VALBERAHost.FieldbusPAEnable)
                        {
                            channelList.AddRange(ExternalModules.Entity.ExtBusB.ChannelDic.Values.ToArray());
                        }
                        else if (VALBERAHost.FieldbusFFEnable)
                        {
                            channelList.Add(ExternalModules.Entity.ExtBusB.ChannelDic[FunctionType.ExternalDATAPressureMeasureA]);
                        }
                        else
                        {
                            channelList.Add(ExternalModules.Entity.ExtBusB.ChannelDic[FunctionType.ExternalPressureBusA]);
                        }
                    }

                    if (ADCurrent.ADCurrent.Entity.IsOnline)
                        channelList.Add(ADCurrent.ADCurrent.Entity.CurrentChannel);

                    if (ExternalModules.Entity.ExtPA.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPA);
                    }
                    if (ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPB);
                    }
                    // The differential module is listed whenever it is enabled in config, without
                    // an online check, in both the measure and the source lists.
                    if (DifferentialPressureModuleConfig.Enable)
                    {
                        channelList.Add(ExternalModules.Entity.ExtDiff);
                    }

                    if (ExternalModules.Entity.ExtCCA.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtCCA);
                    }
                    if (ExternalModules.Entity.ExtCCB.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtCCB);
                    }
                    break;
                case (int)CalibraterChannelNo.Source:
                    channelList = new List<BaseChannel>();

                    if (ElectricityS.Entity.IsOnline)
                    {
                        channelList.AddRange(ElectricityS.ChannelDic.Values.ToArray());
                        channelList.Remove(ElectricityS.ChannelDic[FunctionType.ClockOn]);
                    }

                    if (Temperature.Temperature.Entity.IsOnline)
                    {
                        channelList.AddRange(Temperature.Temperature.SChannelDic.Values.ToArray());
                    }

                    // Pressure A and B appear in both lists as the same objects. When one lands in
                    // slot 1, CalibratorOnStartUsingSourceChannel translates its measure function
                    // type to the source type before saving it.
                    if (ExternalModules.Entity.ExtPA.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPA);
                    }
                    if (ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPB);
                    }
                    if (DifferentialPressureModuleConfig.Enable)
                    {
                        channelList.Add(ExternalModules.Entity.ExtDiff);
                    }
                    if (ExternalModules.Entity.ExtCOA.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtCOA);
                    }
                    if (ExternalModules.Entity.ExtCOB.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtCOB);
                    }
                    break;
            }

            return channelList;
        }

        /// <summary>
        /// Only channel 1, the source slot, can output. The request goes to slot 1's StartOutput
        /// when slot 1 implements IOutputable. Then, if slot 1 is the electric current source in
        /// ExtCurrent mode, targetValue is also written to Output_mA_Value, whatever StartOutput
        /// returned.
        /// </summary>
        protected bool CalibratorStartOutput(int channelNo, double targetValue, Unit unit, int delaySec, ChannelConfig config, OnTargetArrivalChangedEventHandler targetDelayArrivedTick)
        {
            if (channelNo != 1)
                return false;

            bool retResult = false;
            IOutputable output = _CurrentChannels[1] as IOutputable;
            if (output != null)
            {
                retResult = output.StartOutput(targetValue, unit, delaySec, targetDelayArrivedTick, config, false);
            }

            if (_CurrentChannels[1].FunctionType==FunctionType.ElectricSourceCurrent && ((ESCurrentChannel)_CurrentChannels[1]).Mode == CurrentMode.ExtCurrent)
            {
                ((ESCurrentChannel)_CurrentChannels[1]).Output_mA_Value = targetValue;
            }
            return retResult;
        }

        ///   校准模式中使用
        public bool CalibratorSynchronizationMeasureChannel(BaseChannel targetChannel)
        {
            // Compares by reference with the first element of a copy of the slots. When they
            // differ, the old measure is released, and the given channel takes slot 0 and has its
            // alarm enabled; both helpers return true.
            if (CurrentChannels[0] != targetChannel)
            {
                return CalibratorOnStopUsingMeasureChannel() && CalibratorOnStartUsingMeasureChannel(targetChannel);
            }
            return true;
        }

        /// <summary>
        /// Releases slot 0 without replacing it. The over-range alarm is turned off for
        /// non-pressure channels, and for the differential module when slot 1 is not also the
        /// differential module, so a differential module serving both slots keeps its alarm. A
        /// 3-wire measure loses its source link and is cleared. Always returns true.
        /// </summary>
        protected bool CalibratorOnStopUsingMeasureChannel()
        {
            //先停止之前的Measure
            BaseChannel pressureChannel = CurrentChannels[0];

            if (!(pressureChannel is PressureChannel)
                || (pressureChannel.FunctionType == FunctionType.ExternalDifferentialPressureMeasure && CurrentChannels[1].FunctionType != FunctionType.ExternalDifferentialPressureMeasure))
            {
                pressureChannel.OverRangeAlarmEnabled = false;
            }

            //将GetSource方法置空
            if (pressureChannel.FunctionType == FunctionType.ElectricMeasureThermalResistance3Wire)
            {
                ((EMSwitchChannel)pressureChannel).OnGetSourceValue = null;
                ((EMSwitchChannel)pressureChannel).Clear();
            }

            return true;
        }

        /// <summary>
        /// Puts the channel into slot 0, saves its function type as
        /// CalibratorChannelSettings.MChannelType for the next Initialize, and enables its
        /// over-range alarm. Slot 0 must already exist, since this assigns by index.
        /// </summary>
        protected bool CalibratorOnStartUsingMeasureChannel(BaseChannel targetChannel)
        {
            _CurrentChannels[0] = targetChannel;
            CalibratorChannelSettings.MChannelType = _CurrentChannels[0].FunctionType;

            _CurrentChannels[0].OverRangeAlarmEnabled = true;
            return true;
        }

        /// 校准模式中使用,同步
        public bool CalibratorSynchronizationSourceChannel(BaseChannel targetChannel)
        {
            // Replaces slot 1 only when it holds a different object; unlike the measure version,
            // it does not release the old source first.
            if (targetChannel != _CurrentChannels[1])
            {
                return CalibratorOnStartUsingSourceChannel(targetChannel);
            }
            return true;
        }

        /// <summary>
        /// Stops every output of slot 1 through Helper.ExecuteFunc, unless slot 0 holds
        /// ElectricMeasureResistance with HARTLoopPowerType Ext, in which case output keeps
        /// running. The differential module loses its over-range alarm only when slot 0 is not the
        /// differential module too. The stop call's result is not checked, and the method returns
        /// true.
        /// </summary>
        protected bool CalibratorOnStopUsingSourceChannel()
        {
            IOutputable output = _CurrentChannels[1] as IOutputable;
            if (output != null 
                &&!(_CurrentChannels[0].FunctionType == FunctionType.ElectricMeasureResistance && EMChannelProfile.HARTLoopPowerType == HartConnectWiringType.Ext))//HART 1-5V电流源回零操作
            {
                Helper.ExecuteFunc(3, 100, () =>
                    {
                        return output.StopAllOutputs();
                    });
            }

            BaseChannel sourceChannel = CurrentChannels[1];
            if (sourceChannel.FunctionType == FunctionType.ExternalDifferentialPressureMeasure && CurrentChannels[0].FunctionType != FunctionType.ExternalDifferentialPressureMeasure)
            {
                sourceChannel.OverRangeAlarmEnabled = false;
            }

            return true;
        }

        /// <summary>
        /// Puts the channel into slot 1 and saves its type as SChannelType. Pressure-module measure
        /// types are translated: a channel reporting ExternalPressureMeasureA is saved as
        /// ExternalPressureSourceA, which LoadChannel maps back to ExtPA on a later reload. B and
        /// the differential module are translated the same way.
        /// </summary>
        protected bool CalibratorOnStartUsingSourceChannel(BaseChannel targetChannel)
        {
            _CurrentChannels[1] = targetChannel;

            //保存当前激励类型
            switch (CurrentChannels[1].FunctionType)
            {
                case FunctionType.ExternalPressureMeasureA:
                    CalibratorChannelSettings.SChannelType = FunctionType.ExternalPressureSourceA;
                    break;
                case FunctionType.ExternalPressureMeasureB:
                    CalibratorChannelSettings.SChannelType = FunctionType.ExternalPressureSourceB;
                    break;
                case FunctionType.ExternalDifferentialPressureMeasure:
                    CalibratorChannelSettings.SChannelType = FunctionType.ExternalDifferentialPressureSource;
                    break;
                default:
                    CalibratorChannelSettings.SChannelType = _CurrentChannels[1].FunctionType;
                    break;
            }

            // The differential module gets its over-range alarm enabled when it takes the source
            // slot; every other source keeps its current alarm state.
            if (targetChannel.FunctionType == FunctionType.ExternalDifferentialPressureMeasure)
            {
                //压差模块开启超量程报警
                targetChannel.OverRangeAlarmEnabled = true;
            }
            return true;
        }
        #endregion

        #endregion
        #endregion
    }
}
