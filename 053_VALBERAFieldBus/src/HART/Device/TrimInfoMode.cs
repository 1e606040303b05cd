namespace VALBERA.FieldBus.HART.Device
{
    /// <summary>
    /// The explicit values fix the stored and compared numbers; Unknown stays zero.
    /// </summary>
    public enum TrimInfoMode
    {
        Unknown = 0,
        TwoPointRange = 1,
        FourPointRange = 2,
        /// <summary>The trim limits are given as values (numbers), not as a range.</summary>
        Value = 3,

        // The names the DD device classes use: one sensor's two points, two sensors' groups, and
        // the limits given as absolute values.
        OnlyOneSensor = TwoPointRange,
        TwoGroup = FourPointRange,
        TrimInfoModeAbsolute = Value,
    }
}
