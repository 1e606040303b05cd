using SelreFen.Application.Core;
using VALBERA.Module.Common;
using VALBERA.Module.Base;
using VALBERA.Module.Functions;
using Newtonsoft.Json;

namespace VALBERA.Module.ChannelConfigs
{
    /// <summary>
    /// Raised with the feature whose settings changed.
    /// </summary>
    public delegate void OnChannelFeatureSettingsChangedEventHandler(FeatureType item);

    /// <summary>
    /// Base of the configurations a channel is set to (PressureConfig, ESVUnitConfig, ...).
    /// </summary>
    public abstract class ChannelConfig
    {
    }
}
