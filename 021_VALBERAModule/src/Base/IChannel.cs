/*
 * Describes a channel as read-only state: its identity and module, online status, range, accuracy
 * and calibration date, measure and source abilities, the feature-support flags, the current and
 * profile configs, six process values with scaled, tared, filtered, trimmed and raw variants, and
 * visibility flags for the secondary values. Reset and SetConfig are its only operations. The
 * delegates below are the shapes of per-channel change notifications, and each one passes the
 * IChannel as sender along with the new state.
 */
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;
using SelreFen.Application.Core;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VALBERA.Module.Base
{
    /// <summary>
    /// Every member is a getter except Reset and SetConfig, so callers can change a channel only
    /// through those two methods.
    /// </summary>
    public interface IChannel
    {
        Guid Id { get; }
        String Name { get; }
        String TaskName { get; }
        Boolean IsOnline { get; }
        ChannelType ChannelType { get; }
        ModuleType ModuleType { get; }
        Image Image { get; }
        Image ActiveImage { get; }
        string Accuracy { get; }
        TRange Range { get; }
        DateTime? CalDate { get; }
        bool IsCanMeasure { get; }
        bool IsCanSource { get; }
        bool IsCanAutoSource { get; }
        bool IsIndication { get; }
        bool ZeroEnable { get; }
        /// <summary>
        /// Maps each offered unit to a flag. PressureChannel builds a new dictionary on each read,
        /// with every pressure unit mapped to true.
        /// </summary>
        Dictionary<Unit, bool> UnitOptions { get; }
        ChannelConfig CurrentConfig { get; }
        ChannelConfig ProfileConfig { get; }

        // process values
        TVar PV { get; }
        TVar SV { get; }
        TVar TV { get; }
        TVar FV { get; }
        TVar FifthV { get; }
        TVar SixthV { get; }

        // extend value for further advancing parameters
        TVar ScaledVar { get; }

        TVar TaredVar { get; }

        TVar FilterVar { get; }
        TVar SensorTrimmedVar { get; }
        TVar SensorRawVar { get; }
        bool FilterSupport { get; }
        bool StableSupport { get; }

        bool TareSupport { get; }

        bool StatisticSupport { get; }
        bool ScaleSupport { get; }

        bool StepSupport { get; }
        bool SlopeSupport { get; }

        void Reset();

        bool SetConfig(ChannelConfig config);

        // for main value visibilities
        bool SVVisible { get; }
        /// <summary>
        /// Like SVVisible, each flag pairs with the value of the same name above. PV has no flag.
        /// </summary>
        bool TVVisible { get; }
        bool FVVisible { get; }
        bool FifthVVisible { get; }
        bool SixthVVisible { get; }
    }
}

namespace VALBERA.Module.BaseChannels
{
    public delegate void OnOverrangeChangedEventHandler(IChannel sender, bool isOverrange);

    public delegate void OnOverrangeAlarmChangedEventHandler(IChannel sender, bool isOverrangeAlarm);

    public delegate void OnProcessValueChangedEventHandler(IChannel sender);

    public delegate void OnStabledStatusChangedEventHandler(IChannel sender, bool stabled);

    public delegate void OnTaredVarChangedEventHandler(IChannel sender, TVar value);

    public delegate void OnResolutionChangedEventHandler(IChannel sender, int digits, int decimials);

    public delegate void OnChannelFeatureStateChangedEventHandler(IChannel sender, FeatureType item, bool isRunning);

    public delegate void OnConfigChangedEventHandler(IChannel sender, ChannelConfig config);

    public delegate void OnTargetChangedEventHandler(IChannel sender, double target);

    public delegate void OnUnitChangedEventHandler(IChannel sender, Unit unit);
}
