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
        TCAdapter,          // TC adapter for D5A T module
        AUTO,               // chosen by the module from what is connected
        AutoExt,            // automatic, with an external reference

        // Names the temperature part uses for the methods above: same codes.
        InnerRTD = Inner,
        FIXED = Fixed,
        FIX = Fixed,
        EXTRTD = Ext,
        ExtRTD = Ext,
        ADAPTER = TCAdapter,
        External_Adapter = TCAdapter,
        Internal = Inner,
        InternalCJC = Inner,
        Module = Inner,
        External = Ext,

        // The remote TC config commands' names (058 SCPI, also 015 and 056): Auto is the module's
        // own (internal) compensation, the one that is not Fixed; Fix is Fixed.
        Auto = Inner,
        Fix = Fixed
    }
}
