/*
 * Declares SDCDll.dll entry points that create, read, write and destroy a native bit string
 * created from a device handle.
 */
using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    class SDChCPrimativeInterface
    {
        #region hCbitString Class
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCbitStringConstruct(int deviceHandle);
        #region Important Desctruct pointers may need to be taken off of class members so that destruct functions go smoothly
        [DllImport("SDCDll.dll")]
        public static extern void SDChCbitStringDestruct(IntPtr targethCbitStringPtr);
        #endregion

        #region Important hCbitString uses different types than everything else... ulong vs UInt32, etc...
        /// <summary>
        /// The bit string crosses the boundary as a 64-bit ulong: Get fills it through the ref
        /// argument, and Set passes it by value.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern void SDChCbitStringGetBitString(IntPtr hCbitStringPtr, ref ulong bitStringClass);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCbitStringSetBitString(IntPtr hCbitStringPtr, ulong bitStringValue);

        #endregion
        #endregion
    }
}
