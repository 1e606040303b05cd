using System;
using System.Threading;

namespace VALBERA.Core
{
    /// <summary>
    /// Small shared routines: the user-interface culture, decimal rounding of range ends, time
    /// texts and retries.
    /// </summary>
    public static partial class Helper
    {
        private const string LanguageSection = "System";
        private const string LanguageKey = "CultureName";

        /// <summary>
        /// The culture name the strings are shown in, for example en-US or zh-CN.
        /// </summary>
        public static string GetCurrentLanguageName()
        {
            return Settings.SystemSettings.Profile.GetValue(LanguageSection, LanguageKey, "en-US");
        }

        /// <summary>
        /// Stores the culture name; the strings follow it at the next start.
        /// </summary>
        public static void SetCurrentLanguageName(string cultureName)
        {
            Settings.SystemSettings.Profile.SetValue(LanguageSection, LanguageKey, cultureName);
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
