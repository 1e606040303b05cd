/*
 * Bit flags for choosing sensor kinds. Each kind from RTDs to CustomTC is a distinct single bit,
 * so kinds combine with bitwise OR.
 */
using System;


namespace VALBERA.UI.Base.SensorLibrary
{
    [Flags]
    public enum SensorsCheck
    {
        None = 0x000,
        RTDs = 0x001,
        SPRTs = 0x002,
        CVDs = 0x004,
        NTCs = 0x008,
        Smart = 0x010,
        StandardTCs = 0x020,
        TC = 0x040,
        RTD = 0x080,
        CustomTC = 0x100,
        All = 0xFF,
    }
}
