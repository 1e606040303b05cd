using System;
using System.Collections.Generic;
using System.Threading;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALBERA.Core.Platform.BMP;
using VALBERA.Resources;

namespace VALBERA.Core
{
    /// <summary>
    /// Small shared routines: the user-interface culture, decimal rounding of range ends, pressure
    /// type and unit checks, time texts and retries.
    /// </summary>
    public static partial class Helper
    {
        /// <summary>
        /// The culture name the strings are shown in, for example en-US or zh-CN.
        /// </summary>
        public static string GetCurrentLanguageName()
        {
            return Settings.VALBERAHost.CurrentLanguage;
        }

        /// <summary>
        /// Stores the culture name; the strings follow it at the next start.
        /// </summary>
        public static void SetCurrentLanguageName(string cultureName)
        {
            Settings.VALBERAHost.CurrentLanguage = cultureName;
        }

        /// <summary>
        /// Rounds down to the given number of decimals; negative decimals round down to tens,
        /// hundreds... Floor(1.239, 2) is 1.23, Floor(-1.231, 2) is -1.24, Floor(1234, -2) is 1200.
        /// </summary>
        public static double Floor(double value, int decimals)
        {
            return Round(value, decimals, Math.Floor);
        }

        /// <summary>
        /// Rounds up to the given number of decimals: Ceiling(1.231, 2) is 1.24.
        /// </summary>
        public static double Ceiling(double value, int decimals)
        {
            return Round(value, decimals, Math.Ceiling);
        }

        /// <summary>
        /// Works in decimal where the value fits, so 1.15 stays 1.15 at two decimals instead of
        /// becoming 1.1499999. Beyond decimal's range a double has no fractional digits left, and is returned as it is.
        /// </summary>
        private static double Round(double value, int decimals, Func<decimal, decimal> round)
        {
            if (double.IsNaN(value) || double.IsInfinity(value)) return value;
            try
            {
                decimal scale = 1m;
                for (int i = 0; i < Math.Abs(decimals); i++) scale *= 10m;
                decimal d = (decimal)value;
                return decimals >= 0 ? (double)(round(d * scale) / scale) : (double)(round(d / scale) * scale);
            }
            catch (OverflowException)
            {
                return value;
            }
        }

        /// <summary>
        /// The standard atmosphere in kPa, taken when the barometer gives no reading.
        /// </summary>
        public const double StandardAtmospherekPa = 101.325;

        /// <summary>
        /// Converts a pressure between gauge and absolute by the atmosphere the main board's
        /// barometer reads; gauge and differential are both relative to it. value is in unit.
        /// </summary>
        public static double PTypeConvert(double value, PressureUnit unit, PressureType sourceType, PressureType targetType)
        {
            bool sourceAbsolute = sourceType == PressureType.Absolute;
            bool targetAbsolute = targetType == PressureType.Absolute;
            if (sourceAbsolute == targetAbsolute || unit == null)
                return value;
            double atmosphere = PressureUnit.ConvertFromKPa(GetAtmospherekPa(), unit);
            return sourceAbsolute ? value - atmosphere : value + atmosphere;
        }

        /// <summary>
        /// The atmosphere the barometer reads, in kPa; the standard atmosphere when it gives none.
        /// </summary>
        public static double GetAtmospherekPa()
        {
            float raw, produce, multi, offset, atm, temperature;
            try
            {
                if (BMP388.ReadValue(out raw, out produce, out multi, out offset, out atm, out temperature) && atm > 0)
                    return atm;
            }
            catch (Exception)
            {
            }
            return StandardAtmospherekPa;
        }

        /// <summary>
        /// Whether a range given in pUnit can be shown in unit with digits significant digits:
        /// the integer part of its larger end must fit in the digits, and one step of the last
        /// digit shown must not exceed the span.
        /// </summary>
        public static bool IsAValidUnit(PressureUnit unit, PressureUnit pUnit, double minimum, double maximum, int digits)
        {
            if (unit == null || pUnit == null)
                return false;
            double lower = Unit.Convert(minimum, pUnit, unit);
            double upper = Unit.Convert(maximum, pUnit, unit);
            int integerbits = TextConverter.Integerbits(Math.Max(Math.Abs(lower), Math.Abs(upper)));
            if (integerbits > digits)
                return false;
            double step = Math.Pow(10, -(digits - integerbits));
            return Math.Abs(upper - lower) >= step;
        }

        /// <summary>
        /// The texts of the flags set in details, one a line.
        /// </summary>
        public static string GetChannelConfigDetailsText(ChannelConfigDetails details)
        {
            List<string> texts = new List<string>();
            foreach (ChannelConfigDetails flag in Enum.GetValues(typeof(ChannelConfigDetails)))
            {
                if ((details & flag) == flag)
                    texts.Add(StringsManager.GetString(EnumDescription.GetEnumDescription(flag)));
            }
            return string.Join("\r\n", texts.ToArray());
        }

        /// <summary>
        /// Seconds as hours, minutes and seconds, for example 3725 gives 01:02:05; hours go past
        /// 24, a negative count shows as 00:00:00.
        /// </summary>
        public static string GetTimeStr(int seconds)
        {
            if (seconds < 0) seconds = 0;
            return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }

        /// <summary>
        /// Runs func until it returns true, at most times times, waiting intervalMs between tries.
        /// Returns the last result.
        /// </summary>
        public static bool ExecuteFunc(int times, int intervalMs, Func<bool> func)
        {
            for (int i = 0; i < times; i++)
            {
                if (func()) return true;
                if (i < times - 1) Thread.Sleep(intervalMs);
            }
            return false;
        }

        /// <summary>
        /// Binds a worker thread to the processor the device's kernel keeps for measurement work.
        /// The desktop scheduler places threads itself, so here the thread is left as it is.
        /// </summary>
        public static void SetThreadAffinity(Thread thread)
        {
        }
    }
}
