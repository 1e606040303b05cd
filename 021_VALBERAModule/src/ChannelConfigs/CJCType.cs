using SelreFen.Application.Core;
using VALBERA.Module.Base;

namespace VALBERA.Module.ChannelConfigs
{
    /// <summary>
    /// CJC compensation methods
    /// </summary>
    public enum CJCType
    {
        /// <summary>
        /// Selects where the cold-junction reference comes from.
        /// </summary>
        Inner = 0,          // T module's internal CJC 
        Fixed,              // Custom CJC value 
        Ext,                // External CJC 
        TCAdapter           // TC adapter for D5A T module
    }
}
