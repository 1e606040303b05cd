using System;
using System.Runtime.InteropServices;

namespace SDCModule
{
    /// <summary>
    /// What StartSDCDLL hands back: the engine's handle of the connected device (zero while no
    /// device is loaded).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SDCDLL
    {
        public IntPtr CurrentDevice;
    }
}
