/*
 * Holds byte codes for sensor classes: four classes at 0 to 3 and None at 251. Each has aliases
 * that share its value.
 */
namespace VALBERA.FieldBus.HART
{
    public enum SensorClass : byte
    {
        Ohm = 0,
        RTD = 1,
        mV_V = 2,
        TC = 3,
        None = 251,

        // The names the DD device classes use for the same classes.
        OHMS = Ohm,
        Resistance = Ohm,
        Resistor = Ohm,
        ohm = Ohm,
        sc_ohm = Ohm,
        ThermalResistance = RTD,
        sc_RTD = RTD,
        MV = mV_V,
        MilliVoltage = mV_V,
        Voltage = mV_V,
        mV = mV_V,
        sc_mv = mV_V,
        Thermocouple = TC,
        sc_TC = TC,
        /// <summary>
        /// Because these aliases share the value 251, converting 251 back to a name cannot tell
        /// them apart.
        /// </summary>
        Unknow = None,
        Unknown = None,
        sc_Unknow = None,
        UnknownAndInValid = None,
        NotSelectable = None,
        RSV = None,
    }
}
