namespace SDCModule
{
    /// <summary>
    /// Kind of a chart or graph line.
    /// </summary>
    public enum LineType : int
    {
        lT_Undefined = 0
    }
}
