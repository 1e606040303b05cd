namespace VALBERA.FieldBus.HART
{
    /// <summary>
    /// None uses 251 rather than the next number, so the numbers are fixed and not sequential.
    /// </summary>
    public enum SensorClass : byte
    {
        Ohm = 0,
        RTD = 1,
        mV_V = 2,
        TC = 3,
        None = 251
    }
}
