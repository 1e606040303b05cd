using System;
using System.Globalization;

namespace App.Updater
{
    /// <summary>
    /// Which languages the system can take.
    /// </summary>
    public class CultureInfoHelper
    {
        /// <summary>
        /// True when the system knows a culture with this LCID (1033 en-US, 2052 zh-CN, ...).
        /// </summary>
        public static bool IsSupport(int lcid)
        {
            try
            {
                return !new CultureInfo(lcid).Equals(CultureInfo.InvariantCulture);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
