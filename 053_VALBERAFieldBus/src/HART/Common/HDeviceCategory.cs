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
    }
}
