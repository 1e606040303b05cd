using SelreFen.Application.Core;

namespace VALBERA.Module.ChannelConfigs
{
    /// <summary>
    /// Config of the electrical measure module's current and HART channels: whether the module
    /// powers the loop.
    /// </summary>
    public class EMmAConfig : ChannelConfig
    {
        public bool LoopPowerEnabled { get; set; }

        public EMmAConfig()
        {
        }

        public EMmAConfig(bool loopPowerEnabled)
        {
            LoopPowerEnabled = loopPowerEnabled;
        }
    }

    /// <summary>
    /// Config of the pulse count channel: which edge is counted.
    /// </summary>
    public class EMPulseConfig : ChannelConfig
    {
        public bool IsRisingEdge { get; set; }

        public EMPulseConfig()
        {
            IsRisingEdge = true;
        }

        public EMPulseConfig(bool isRisingEdge)
        {
            IsRisingEdge = isRisingEdge;
        }
    }

    /// <summary>
    /// Config of the frequency channel: the unit the frequency is shown in.
    /// </summary>
    public class EMFrequencyConfig : ChannelConfig
    {
        public ElectricUnit FrequencyUnit { get; set; }

        public EMFrequencyConfig()
        {
            FrequencyUnit = ElectricUnit.Hz;
        }

        public EMFrequencyConfig(ElectricUnit frequencyUnit)
        {
            FrequencyUnit = frequencyUnit;
        }
    }
}
