using System;

namespace VALBERA.Core
{
    /// <summary>
    /// Text of a number for display that double.Parse reads back: a sensor coefficient in the
    /// style the settings choose, a value with a fixed number of decimals.
    /// </summary>
    public static class DoubleNumConverter
    {
        /// <summary>
        /// Scientific notation keeps 15 significant digits (1.23456789012345E-05); Decimal writes
        /// up to 15 decimals without trailing zeros.
        /// </summary>
        public static string Format(double value, DoubleDisplayStyle style)
        {
            if (style == DoubleDisplayStyle.ScientificNotation)
                return value.ToString("0.##############E+00");
            return value.ToString("0.###############");
        }

        public static string Format(double value, int decimals)
        {
            return value.ToString("F" + Math.Max(0, decimals));
        }
    }
}
