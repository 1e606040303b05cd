namespace VALBERA.FieldBus.HART
{
    /// <summary>
    /// The number equals the protocol revision, so version comparisons work numerically; zero means
    /// unknown.
    /// </summary>
    public enum HARTRev
    {
        /// <summary>
        /// HART协议版本 - 未知
        /// </summary>
        REV_Unkown = 0,
        /// <summary>
        /// HART协议版本 - 5
        /// </summary>
        REV_5 = 5,
        /// <summary>
        /// HART协议版本 - 6
        /// </summary>
        REV_6 = 6,
        /// <summary>
        /// HART协议版本 - 7
        /// </summary>
        REV_7 = 7,
    }
}
