/*
 * Declares the handler signatures for MChannel events. All but the feature-type handler receive
 * the Temperature entity, with the changed config, range flag, alarm flag or digit and decimal
 * counts added where relevant.
 */
using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;


namespace VALBERA.Module.Temperature
{
    public delegate void OnMChannelChangedEventHandler(Temperature entity);
    public delegate void OnMChannelProcessValueChangedEventHandler(Temperature entity);
    public delegate void OnMChannelConfigChangedEventHandler(Temperature entity, ChannelConfig config);
    /// <summary>
    /// This handler gets no entity, only the FeatureType and whether it is running.
    /// </summary>
    public delegate void OnMChannelFeatureTypeChangedEventHandler(FeatureType type, bool isRunning);
    public delegate void OnMChannelOverrangeChangedEventHandler(Temperature entity, bool isOverrange);
    public delegate void OnMChannelOverrangeAlarmChangedEventHandler(Temperature entity, bool isOverrangeAlarm);
    public delegate void OnMChannelResolutionChangedEventHandler(Temperature entity, int digits, int decimals);
}
