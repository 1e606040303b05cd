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
        // 056: the TC adapter, the fourth entry of its CJC list, stored as 3 (LocalRTD when read
        // back from its profile).
        Adapter = TCAdapter,
        LocalRTD = TCAdapter,

        // 015 Task's temperature forms offer Auto, Fixed, Ext and Adapter and cast the option's
        // index to this enum; their layouts show what each name is: no CJC row (Inner), a fixed
        // value (Fixed), an external CJC sensor with its wires (Ext), the sensor forced to a
        // Pt100 (TCAdapter). Auto (also 058's SCPI TC query and 056) is the calibrator's own
        // compensation and ExternalSensor (also 056) an external sensor.
        Auto = Inner,
        AUTOFROMSENSOR = Inner,
        Outer = Inner,
        CJC_NO = Inner,
        EnableInner = Inner,
        InnerChannel = Inner,
        ConstantTemperature = Fixed,
        CJC_FIXED = Fixed,
        Manul = Fixed,
        IceWater = Fixed,
        ExternalSensor = Ext,
        FROMEXT = Ext,
        AdapterModule = Ext,
        CJC_AUTO = Ext,
        RTD = Ext,
        Sensor = Ext,
        InnerRtd = TCAdapter,
        CJC_ADAPTER = TCAdapter,
        InternelAdapter = TCAdapter,
        ExternalAdapter = TCAdapter,
        // the with-sensor forms switch on Automatic beside Internal (Inner), so it is the
        // module's automatic choice
        Automatic = AUTO,
        // The remote TC config commands' names (058 SCPI, also 015 and 056): Auto (above) is the
        // module's own (internal) compensation, the one that is not Fixed; Fix is Fixed.
        Fix = Fixed,
    }
}
