namespace SDCModule
{
    /// <summary>
    /// State of a variable's value in the engine.
    /// </summary>
    public enum instanceDataState : int
    {
        IDS_STALE = 0,
        IDS_NEEDS_WRITE
    }
}
