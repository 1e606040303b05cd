namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// How a grid cell is edited: in an edit box, by picking a value, or not at all.
    /// </summary>
    public enum needEditControl : int
    {
        NOT_NEEDED = 0,
        NEEDED_ENTER,
        DO_NOT_EDIT
    }
}
