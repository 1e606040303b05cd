using System;
using System.Globalization;

namespace SelreFen.Conversion
{
    /// <summary>
    /// Number text: formatting with a number of decimals or of digits, parsing, and comparing
    /// measured values with a tolerance for float noise. Text uses the invariant culture, the
    /// way the instrument's screens and protocols write numbers.
    /// </summary>
    public static class TextConverter
    {
        /// <summary>Text shown for a value that is not a number.</summary>
        public const string NaNText = "----";

        /// <summary>Relative tolerance of the comparisons (a float holds about 7 digits).</summary>
        const double RelativeTolerance = 1e-7;
        const double AbsoluteTolerance = 1e-12;

        static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

        /// <summary>Formats a value rounded to the given decimals.</summary>
        public static string Format(this double value, int decimals)
        {
            return Format(value, decimals, true);
        }

        public static string Format(this float value, int decimals)
        {
            return Format((double)value, decimals, true);
        }

        /// <summary>
        /// A value rounded to decimals, right-aligned in a field of digits characters (a chart
        /// measures its labels' width so).
        /// </summary>
        public static string Format(double value, int digits, int decimals)
        {
            return Format(value, decimals, true).PadLeft(Math.Max(0, digits));
        }

        /// <summary>
        /// Formats a value with the given decimals, rounded half away from zero, or cut off
        /// (towards zero) when <paramref name="isRound"/> is false. NaN and infinities give
        /// <see cref="NaNText"/>; a negative zero shows as 0.
        /// </summary>
        public static string Format(this double value, int decimals, bool isRound)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return NaNText;
            if (decimals < 0)
                decimals = 0;
            if (decimals > 15)
                decimals = 15;
            double scaled;
            if (isRound)
                scaled = Math.Round(value, decimals, MidpointRounding.AwayFromZero);
            else
            {
                double factor = Math.Pow(10, decimals);
                // The tolerance keeps 0.3 (0.29999...) from being cut to 0.2.
                double shifted = value * factor;
                scaled = Math.Truncate(shifted + Math.Sign(shifted) * (Math.Abs(shifted) * RelativeTolerance + AbsoluteTolerance)) / factor;
            }
            if (scaled == 0)
                scaled = 0;
            return scaled.ToString("F" + decimals, Culture);
        }

        public static string Format(float value, int decimals, bool isRound)
        {
            return Format((double)value, decimals, isRound);
        }

        /// <summary>
        /// The number of digits of the integer part of a value (1 for 0).
        /// </summary>
        public static int Integerbits(long value)
        {
            value = Math.Abs(value);
            int bits = 1;
            while (value >= 10)
            {
                value /= 10;
                bits++;
            }
            return bits;
        }

        public static int Integerbits(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return 1;
            return Integerbits((long)Math.Abs(value));
        }

        /// <summary>
        /// Formats a range as "lower~upper" with the decimals the given digits leave after the
        /// integer digits of the larger bound.
        /// </summary>
        public static string FormatRange(int digits, float lower, float upper)
        {
            int decimals = 0;
            if (!float.IsNaN(lower) && !float.IsNaN(upper))
                decimals = Math.Max(0, digits - Integerbits(Math.Max(Math.Abs((double)lower), Math.Abs((double)upper))));
            return FormatRange(lower, upper, decimals);
        }

        /// <summary>Formats a range as "lower~upper" with the given decimals.</summary>
        public static string FormatRange(float lower, float upper, int decimals)
        {
            return string.Format("{0}~{1}", Format(lower, decimals), Format(upper, decimals));
        }

        public static bool TryParse(string text, out double value)
        {
            value = 0;
            if (string.IsNullOrEmpty(text))
                return false;
            return double.TryParse(text.Trim(), NumberStyles.Float, Culture, out value);
        }

        public static bool TryParse(string text, out float value)
        {
            double d;
            bool ok = TryParse(text, out d);
            value = ok ? (float)d : 0;
            return ok;
        }

        public static bool TryParse(string text, out int value)
        {
            value = 0;
            return !string.IsNullOrEmpty(text) && int.TryParse(text.Trim(), NumberStyles.Integer, Culture, out value);
        }

        /// <summary>Reads "True" or "False" in any case, as profiles store a bool.</summary>
        public static bool TryParse(string text, out bool value)
        {
            value = false;
            return !string.IsNullOrEmpty(text) && bool.TryParse(text.Trim(), out value);
        }

        /// <summary>True when the text is a decimal number.</summary>
        public static bool IsNumber(this string text)
        {
            double value;
            return TryParse(text, out value) && !double.IsNaN(value) && !double.IsInfinity(value);
        }

        /// <summary>True when the text is a whole number.</summary>
        public static bool IsInteger(string text)
        {
            long value;
            return !string.IsNullOrEmpty(text) && long.TryParse(text.Trim(), NumberStyles.Integer, Culture, out value);
        }

        /// <summary>
        /// Compares two values: 0 when they are equal within the tolerance, else -1 or 1.
        /// </summary>
        public static int Compare(double a, double b)
        {
            if (IsEqual(a, b))
                return 0;
            return a < b ? -1 : 1;
        }

        public static bool IsEqual(double a, double b)
        {
            if (a == b)
                return true;
            if (double.IsNaN(a) || double.IsNaN(b) || double.IsInfinity(a) || double.IsInfinity(b))
                return false;
            double tolerance = Math.Max(Math.Abs(a), Math.Abs(b)) * RelativeTolerance + AbsoluteTolerance;
            return Math.Abs(a - b) <= tolerance;
        }

        public static bool IsGreaterEqual(double a, double b)
        {
            return Compare(a, b) >= 0;
        }

        public static bool IsLessEqual(double a, double b)
        {
            return Compare(a, b) <= 0;
        }

        /// <summary>
        /// True when the value, rounded to the given decimals, lies within min and max.
        /// </summary>
        public static bool IsValueInRange(double value, double min, double max, int decimals)
        {
            double rounded = Math.Round(value, Math.Max(0, Math.Min(15, decimals)), MidpointRounding.AwayFromZero);
            return IsGreaterEqual(rounded, min) && IsLessEqual(rounded, max);
        }
    }
}
