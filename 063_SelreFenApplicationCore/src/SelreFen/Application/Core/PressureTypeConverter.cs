using System;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// Reads a <see cref="PressureType"/> from a module's reply: any name of the enum ("G",
    /// "Gauge", "A", "Abs", "D", ...) in any case, or its number.
    /// </summary>
    public static class PressureTypeConverter
    {
        /// <summary>The pressure type the text names; <see cref="PressureType.None"/> for other text.</summary>
        public static PressureType Convert(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return PressureType.None;
            try
            {
                PressureType type = (PressureType)Enum.Parse(typeof(PressureType), text.Trim(), true);
                if (Enum.IsDefined(typeof(PressureType), type))
                    return type;
            }
            catch (ArgumentException)
            {
            }
            return PressureType.None;
        }
    }
}
