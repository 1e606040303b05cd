using VALBERA.Module.ChannelConfigs;

namespace VALBERA.Module.Fieldbus
{
    /// <summary>
    /// A fieldbus channel shows what the device reports and has no filter, tare, scale or step
    /// settings of its own.
    /// </summary>
    public class FieldbusChannelSettings : ChannelSettings
    {
    }
}
