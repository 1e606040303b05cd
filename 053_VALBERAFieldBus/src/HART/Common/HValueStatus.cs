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
        Bad,

        // The names the DD device classes use: a value as the device replied it, one written
        // or changed that must be read again, and one not read yet.
        Normal = Good,
        HartStatus = Good,
        Warning = Bad,
        NotGood = Bad,
        Invalid = Bad,
        Updating = Bad,
        Unknow = Unkown,
    }
}
