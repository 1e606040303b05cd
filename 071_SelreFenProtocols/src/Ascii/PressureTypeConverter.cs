using SelreFen.Application.Core;

namespace SelreFen.Protocols.Ascii
{
    /// <summary>
    /// Reads the pressure type field of an ASCII pressure module's range reply
    /// (e.g. "-100kPa:200kPa:G:2"): G gauge, A absolute, D differential, by the first letter,
    /// upper or lower case.
    /// </summary>
    public static class PressureTypeConverter
    {
        /// <summary>
        /// The pressure type the field names; None for an empty or unknown field.
        /// </summary>
        public static PressureType Convert(string text)
        {
            if (string.IsNullOrEmpty(text))
                return PressureType.None;
            switch (char.ToUpperInvariant(text[0]))
            {
                case 'G':
                    return PressureType.Gauge;
                case 'A':
                    return PressureType.Absolute;
                case 'D':
                    return PressureType.Differential;
                default:
                    return PressureType.None;
            }
        }
    }
}
