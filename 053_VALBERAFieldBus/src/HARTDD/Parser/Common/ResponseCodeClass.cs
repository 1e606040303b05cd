namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    public enum ResponseCodeClass : byte
    {
        /// <summary>
        /// Zero stays UNDEFINED so an unset class is never read as SUCCESS.
        /// </summary>
        UNDEFINED = 0,
        SUCCESS = 1,
        WARNING = 2,
        ERROR = 3,

    }
}
