namespace VALBERA.FieldBus.HART.Common
{
    /// <summary>
    /// The generic device descriptions of the store (manufacturer 0, device type 0), chosen by
    /// the device-revision slot for a device of that category that has no DD of its own.
    /// </summary>
    public enum DeviceTypes : byte
    {
        Generic = 0,
        Valve = 1,
        Flowmeter = 2,
    }
}
