namespace VALBERA.FieldBus.HART.Common
{
    /// <summary>
    /// Broad device kind; Unknown is zero so a default instance means not yet identified.
    /// </summary>
    public enum HDeviceCategory
    {
        Unknown = 0,
        Pressure,
        Temperature,
        Valve,
        Flowmeter,
        // Further categories the HART utilities list every unit for; the device type table
        // gives none of them.
        FP_TEMP,
        MODULE,
        PRESEURE_REPEATER,

        // The names the HART utilities use for the two transmitter kinds.
        PRESSURE = Pressure,
        DIFF_TEMP = Temperature,
    }
}
