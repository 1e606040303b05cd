namespace VALBERA.FieldBus.HART.Common
{
    /// <summary>
    /// Quality of a read value; the zero member is the default before any read.
    /// </summary>
    public enum HValueStatus
    {
        Unkown = 0,
        Initial,
        Good,
        Bad
    }
}
