namespace SDCModule
{
    /// <summary>
    /// Whether a changed value still has to be written to the device.
    /// </summary>
    public enum DataWriteStatus : int
    {
        DATA_NEEDS_DOWN_LOAD = 0
    }
}
