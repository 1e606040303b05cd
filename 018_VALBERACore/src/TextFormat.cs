using System;
using SelreFen.Conversion;

namespace VALBERA.Core
{
    /// <summary>
    /// Number texts as the screens show them, on top of TextConverter: with given decimals,
    /// within a number of digits, and without trailing zeros.
    /// </summary>
    public static class TextFormat
    {
        /// <summary>
        /// The value with the given decimals, rounded half away from zero.
        /// </summary>
        public static string Format(double value, int decimals)
        {
            return TextConverter.Format(value, decimals, true);
        }

        /// <summary>
        /// The value with the given decimals, rounded, or cut off when isRound is false.
        /// </summary>
        public static string Format(double value, int decimals, bool isRound)
        {
            return TextConverter.Format(value, decimals, isRound);
        }

        /// <summary>
        /// The value with at most the given decimals, and fewer where its integer digits leave
        /// less room in digits: Format(101.325, 5, 3) is "101.33".
        /// </summary>
        public static string Format(double value, int digits, int decimals)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return TextConverter.NaNText;
            int room = Math.Max(0, digits - TextConverter.Integerbits(value));
            return TextConverter.Format(value, Math.Min(decimals, room), true);
        }

        /// <summary>
        /// A range as "lower~upper" with the decimals the digits leave after the larger bound.
        /// </summary>
        public static string FormatRange(int digits, float lower, float upper)
        {
            return TextConverter.FormatRange(digits, lower, upper);
        }

        /// <summary>
        /// A range end rounded half away from zero to the given decimals.
        /// </summary>
        public static double RoundRangeValue(float value, int decimals)
        {
            return Math.Round((double)value, Math.Max(0, Math.Min(15, decimals)), MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// A number text without the zeros that end its decimals: "1.500" gives "1.5", "2.00"
        /// gives "2".
        /// </summary>
        public static string TrimEndZeros(string text)
        {
            if (string.IsNullOrEmpty(text) || text.IndexOf('.') < 0)
                return text;
            return text.TrimEnd('0').TrimEnd('.');
        }
    }
}
