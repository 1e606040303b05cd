namespace SDCModule
{
    /// <summary>
    /// Orientation of a DD grid.
    /// </summary>
    public enum GridOrient : int
    {
        gd_Unknown = 0,
        gd_Vertical
    }
}
