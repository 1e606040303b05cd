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
        /// <summary>A command-specific error the DD describes for that command alone.</summary>
        COMMANDSPECIFICERROR = 4,
        /// <summary>A code whose handling the DD sets as a policy: shown as information.</summary>
        DdPolicy = 5,

        // The device classes name the three basic classes in this casing.
        Success = SUCCESS,
        Warning = WARNING,
        Error = ERROR,

    }
}
