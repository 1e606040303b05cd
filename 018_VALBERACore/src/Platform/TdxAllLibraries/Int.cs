using System;
using System.Runtime.InteropServices;

namespace VALBERA.Core.Platform.TdxAllLibraries
{
    /// <summary>
    /// P/Invoke wrapper of the board vendor's GPIO interrupt library (Int_* in
    /// TdxAllLibrariesDll.dll).
    /// </summary>
    public class Int
    {
        [DllImport(gpio.TdxDll)]
        public static extern IntPtr Int_Init();

        [DllImport(gpio.TdxDll)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool Int_Deinit(IntPtr hInt);
    }
}
