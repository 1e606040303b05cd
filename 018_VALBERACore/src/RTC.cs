/*
 * Gets the system time by taking the current UTC clock into a SYSTEMTIME. Setting the time changes
 * nothing, and both calls return true.
 */
using System;

using SelreFen.OS;
using SelreFen.IO.Profile;

namespace VALBERA.Core
{	
    public class RTC
    {
        #region Interaction with Profile
        public static bool GetSysTime(out SYSTEMTIME lpTime)
        {
            lpTime = new SYSTEMTIME(DateTime.UtcNow);
            
            return true;
        }

        public static bool SetSysTime(SYSTEMTIME lpTime)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Packed BCD keeps one decimal digit per nibble: 0x25 gives 2*10+5 = 25, and DEC2BCD turns
        /// 25 back into (2&lt;&lt;4)|5 = 0x25.
        /// </summary>
        private static byte BCD2DEC(byte b) { return (byte)((b >> 4) * 10 + (b & 0x0f)); }
        private static byte DEC2BCD(byte d) { return (byte)((d / 10 << 4) | (d % 10)); }
    }
}
