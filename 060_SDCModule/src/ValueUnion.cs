namespace SDCModule
{
    /// <summary>
    /// The value a value variant holds; the value itself is read from the engine through
    /// ValueVarient's calls, so nothing is kept here.
    /// </summary>
    public struct ValueUnion
    {
    }
}
