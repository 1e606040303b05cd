namespace SDCModule
{
    /// <summary>
    /// Data type of a DD variable.
    /// </summary>
    public enum variableType : int
    {
        vT_Integer = 2,
        vT_Unsigned,
        vT_FloatgPt,
        vT_Double,
        vT_Enumerated,
        vT_BitEnumerated,
        vT_Index,
        vT_Ascii,
        vT_PackedAscii,
        vT_Password,
        vT_HartDate,
        vT_TimeValue
    }
}
