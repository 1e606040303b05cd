using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;

namespace VALBERA.Module.ChannelConfigs
{
    /// <summary>
    /// Settings of a temperature measure channel, kept per channel as JSON under Profiles_Config\ChannelSettings\TM.
    /// </summary>
    public class TemperatureMChannelSettings : MeasureChannelSettings
    {
        public TemperatureMChannelSettings()
        {
        }

        public TemperatureMChannelSettings(BaseChannel channel) : base(channel)
        {
        }

        public static TemperatureMChannelSettings GetElectricChSettings(BaseChannel channel)
        {
            return Load("TM", channel, () => new TemperatureMChannelSettings(channel));
        }

        public static bool SaveProfile(FunctionType funcType, TemperatureMChannelSettings config)
        {
            return Save("TM", funcType, config);
        }
    }
}
