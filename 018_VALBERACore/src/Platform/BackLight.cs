/*
 * Drives the display backlight through a PWM channel. The static constructor opens the channel
 * once. Brightness is set as a percentage mapped onto a raw range from BACKLIGHT_MIN to 65535, and
 * the current level is read back and mapped to a percentage the same way. Every call shares one
 * static handle, which Unitialize closes and zeroes so that Initialize can open it again.
 */
using System;
using SelreFen.OS;

namespace VALBERA.Core.Platform
{
    public static class BackLight
    {
        private const string BACKLIGHTNAME = "BKL1:";
        private const uint CTRL_CODE_READ = 2;
        private const uint CTRL_CODE_WRITE = 1;

        public const int BACKLIGHT_MIN = 2000;
        public const int BACKLIGTH_MAX = 65535;

        private static System.IntPtr g_hBackLight = System.IntPtr.Zero;

        /// <summary>
        /// A handle counts as usable only if it is neither zero nor INVALID_HANDLE_VALUE. Reads and
        /// the result of Initialize depend on this check.
        /// </summary>
        private static bool IsHandleValid { get { return (g_hBackLight != System.IntPtr.Zero && g_hBackLight != Native.INVALID_HANDLE_VALUE); } }

        static BackLight()
        {
            Initialize();
        }

        public static bool Initialize()
        {
            // The channel is opened only when no handle is held, so repeated calls keep the
            // existing one.
            if (g_hBackLight == System.IntPtr.Zero)
            {
                g_hBackLight = TdxAllLibraries.pwm_imx7.Imx7Pwm_Init("PWM1");
                TdxAllLibraries.pwm.Pwm_SetConfigInt(g_hBackLight, "BaseFreq", 1000000, TdxAllLibraries.TdxCommon.ParamStorageType.StoreVolatile);
                TdxAllLibraries.pwm_imx7.Imx7Pwm_Open(g_hBackLight);
            }
            return IsHandleValid;
        }

        public static void Unitialize()
        {
            if (g_hBackLight != System.IntPtr.Zero)
            {
                Native.CloseHandle(g_hBackLight);
                g_hBackLight = System.IntPtr.Zero;
            }
        }

        public static uint GetBackLightPercent()
        {
            uint raw = GetBackLightRawValue();
            // Raw values below the minimum read as 0, and the span 63535 is 65535 minus 2000. For
            // example, raw 33767 gives 31767*100/63535 = 49 by integer division.
            uint p = (raw < BACKLIGHT_MIN) ? 0 : (raw - BACKLIGHT_MIN) * 100 / 63535;
            return (p > 100) ? 100 : p;
        }

        private static uint GetBackLightRawValue()
        {
            byte[] bytes = new byte[4];
            int pReturn = 0;
            if (IsHandleValid && Native.DeviceIoControl(g_hBackLight, CTRL_CODE_READ, System.IntPtr.Zero, 0, bytes, bytes.Length, out pReturn, System.IntPtr.Zero))
            {
                return BitConverter.ToUInt32(bytes, 0);
            }
            // A read that is unavailable or fails returns 0, which GetBackLightPercent reports as
            // 0%.
            return 0;
        }

        public static bool SetBackLightPercent(uint percentValue)
        {
            // This is the inverse of the read mapping: 50 gives 50*63535/100 = 31767, plus 2000 =
            // 33767. The percentage is stored in the settings before the hardware write, whatever
            // that write returns.
            uint rawValue = percentValue * 63535 / 100 + BACKLIGHT_MIN;
            Settings.SystemSettings.Brightness = percentValue;
            return SetBackLightRawValue(rawValue);
        }

        public static bool SetBackLightOff()
        {
            // Raw 0 lies below BACKLIGHT_MIN, so switching off bypasses the percent mapping
            // entirely.
            return SetBackLightRawValue(0);
        }

        private static bool SetBackLightRawValue(uint backLightValue)
        {
            if (g_hBackLight != System.IntPtr.Zero)
            {
                return TdxAllLibraries.pwm_imx7.Imx7Pwm_SetPwm(g_hBackLight, 10000, backLightValue);
            }
            return false;
        }
    }
}
