using System;
using System.Runtime.InteropServices;

namespace VALBERA.Core.Platform.TdxAllLibraries
{
    /// <summary>
    /// P/Invoke wrapper of the board vendor's generic PWM configuration (Pwm_* in
    /// TdxAllLibrariesDll.dll).
    /// </summary>
    public class pwm
    {
        [DllImport(gpio.TdxDll, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool Pwm_SetConfigInt(IntPtr hPort, string paramName, int value, TdxCommon.ParamStorageType storageType);
    }
}
