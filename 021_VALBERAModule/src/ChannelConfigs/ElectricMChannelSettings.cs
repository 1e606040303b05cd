using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;

namespace VALBERA.Module.ChannelConfigs
{
    /// <summary>
    /// Settings of an electrical measure channel, kept per channel as JSON under Profiles_Config\ChannelSettings\EM.
    /// </summary>
    public class ElectricMChannelSettings : MeasureChannelSettings
    {
        public ElectricMChannelSettings()
        {
        }

        public ElectricMChannelSettings(BaseChannel channel) : base(channel)
        {
        }

        public static ElectricMChannelSettings GetEMChSettings(BaseChannel channel)
        {
            return Load("EM", channel, () => new ElectricMChannelSettings(channel));
        }

        public static bool SaveProfile(FunctionType funcType, ElectricMChannelSettings config)
        {
            return Save("EM", funcType, config);
        }
    }
}
