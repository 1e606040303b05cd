namespace SDCModule
{
    /// <summary>
    /// Style of a DD menu.
    /// </summary>
    public enum menuStyleType : int
    {
        menuStyleUnknown = 0,
        menuStyleNone,
        menuStyleWindow,
        menuStyleDialog,
        menuStylePage,
        menuStyleGroup,
        menuStyleMenu,
        menuStyleTable
    }
}
