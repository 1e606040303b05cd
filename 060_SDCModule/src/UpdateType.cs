namespace SDCModule
{
    /// <summary>
    /// What changed in a drawn item when the engine asks the screens to update it.
    /// </summary>
    public enum UpdateType : int
    {
        DATA_UPDATE = 0,
        LABEL_UPDATE,
        RANGE_UPDATE,
        ReadModifyValue
    }
}
