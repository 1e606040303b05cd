using System;
using System.Runtime.InteropServices;

namespace VALBERA.Core.Platform.TdxAllLibraries
{
    /// <summary>
    /// P/Invoke wrapper of the board vendor's i.MX7 PWM channels (Imx7Pwm_* in
    /// TdxAllLibrariesDll.dll): a channel is opened by name ("PWM1") and driven with a period and
    /// a duty value.
    /// </summary>
    public class pwm_imx7
    {
        [DllImport(gpio.TdxDll, CharSet = CharSet.Unicode)]
        public static extern IntPtr Imx7Pwm_Init(string portName);

        [DllImport(gpio.TdxDll)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool Imx7Pwm_Open(IntPtr hPort);

        [DllImport(gpio.TdxDll)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool Imx7Pwm_SetPwm(IntPtr hPort, uint period, uint duty);
    }
}
