/*
 * Declares the handler signatures for SChannel events. Each receives the Temperature entity and,
 * where something changed, the new config, target value or OutputType.
 */
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Output;

namespace VALBERA.Module.Temperature
{
    public delegate void OnSChannelChangedEventHandler(Temperature entity);
    public delegate void OnSChannelProcessValueChangedEventHandler(Temperature entity);
    public delegate void OnSChannelConfigChangedEventHandler(Temperature entity, ChannelConfig config);
    public delegate void OnSChannelTargetChangedEventHandler(Temperature entity, double target);
    public delegate void OnSChannelOutputTypeChangedEventHandler(Temperature entity, OutputType type);
}
