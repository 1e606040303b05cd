namespace SDCModule
{
    /// <summary>
    /// Kind of value a value variant holds.
    /// </summary>
    public enum ValueVarientType : int
    {
        invalid = 0,
        isBool,
        isIntConst,
        isVeryLong,
        isFloatConst,
        isString,
        isWideString,
        isSymID
    }
}
