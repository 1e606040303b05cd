namespace SDCModule
{
    /// <summary>
    /// Whether the engine's device is on line.
    /// </summary>
    public enum DeviceStatus : int
    {
        ds_OffLine = 0,
        ds_OnLine
    }
}
