namespace SelreFen.Conversion
{
    /// <summary>
    /// Number type conversions.
    /// </summary>
    public static class NumericConverter
    {
        /// <summary>
        /// The nearest float to the double; values beyond the float range become infinities.
        /// </summary>
        public static float ConvertToFloat(double value)
        {
            return (float)value;
        }
    }
}
