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
}
