namespace VALBERA.Documenting.Common
{
    /// <summary>
    /// Records where an item came from; the numbers are persisted, so keep them stable.
    /// </summary>
    public enum CreationFlag
    {
        Local = 0,
        Remote = 1,
        AMS = 2
    }
}
