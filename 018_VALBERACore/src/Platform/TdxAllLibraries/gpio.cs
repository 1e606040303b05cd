using System;
using System.Runtime.InteropServices;

namespace VALBERA.Core.Platform.TdxAllLibraries
{
    /// <summary>
    /// P/Invoke wrapper of the board vendor's GPIO library (Gpio_* in TdxAllLibrariesDll.dll):
    /// pins are named by an uIo (kind and number) and driven through the handle Gpio_Init gives.
    /// </summary>
    public class gpio
    {
        internal const string TdxDll = "TdxAllLibrariesDll.dll";

        [StructLayout(LayoutKind.Sequential)]
        public struct uIo
        {
            public enum IoType : int
            {
                Unknown = 0,
                Gpio = 1
            }

            public IoType type;
            public uint number;
        }

        public enum tIoLevel : int
        {
            ioLow = 0,
            ioHigh = 1
        }

        public enum tIoDirection : int
        {
            ioInput = 0,
            ioOutput = 1
        }

        [DllImport(TdxDll, CharSet = CharSet.Unicode)]
        public static extern IntPtr Gpio_Init(string portName);

        [DllImport(TdxDll)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool Gpio_Open(IntPtr hPort);

        [DllImport(TdxDll)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool Gpio_Close(IntPtr hPort);

        [DllImport(TdxDll)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool Gpio_Deinit(IntPtr hPort);

        [DllImport(TdxDll)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool Gpio_ConfigureAsGpio(IntPtr hPort, uIo io);

        [DllImport(TdxDll)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool Gpio_SetDir(IntPtr hPort, uIo io, tIoDirection dir);

        [DllImport(TdxDll)]
        public static extern tIoLevel Gpio_GetLevel(IntPtr hPort, uIo io);

        [DllImport(TdxDll)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool Gpio_SetLevel(IntPtr hPort, uIo io, tIoLevel val);

        [DllImport(TdxDll, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool Gpio_SetConfigString(IntPtr hPort, uIo io, string paramName, string value, TdxCommon.ParamStorageType storageType);
    }
}
