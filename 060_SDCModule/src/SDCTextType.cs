namespace SDCModule
{
    /// <summary>
    /// Format of an edited text (numbers, date, time).
    /// </summary>
    public enum SDCTextType : int
    {
        PES_UNDEFINED = 0,
        PES_ALL,
        PES_NUM_INT,
        PES_NUM_UNSIGNEDINT,
        PES_NUM_FLOAT,
        PES_NUM_HEX,
        PES_DATE,
        PES_TIME_FMT,
        PES_24TIME_FMT
    }
}
