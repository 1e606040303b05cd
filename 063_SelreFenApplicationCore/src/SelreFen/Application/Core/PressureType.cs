namespace SelreFen.Application.Core
{
    /// <summary>
    /// Pressure reference. The first three values are the order of the pressure type selectors,
    /// whose selected index is cast to this enum. The short names (G, A, Abs, ...) are the names
    /// other callers use for the same values; None/Unknown/Invalid is the "not known" value -1.
    /// </summary>
    public enum PressureType
    {
        [EnumDescription("PressureType_Gauge")]
        Gauge = 0,
        [EnumDescription("PressureType_Absolute")]
        Absolute = 1,
        [EnumDescription("PressureType_Differential")]
        Differential = 2,
        None = -1,

        Unknown = None,
        Invalid = None,
        G = Gauge,
        GAUGE = Gauge,
        GaugePressure = Gauge,
        PressureType_Gauge = Gauge,
        A = Absolute,
        Abs = Absolute,
        AbsolutePressure = Absolute,
        D = Differential,
    }
}
