/*
 * Exposes one native SDCDll.dll function to managed code through platform invoke.
 */
namespace SDCModule.SDCDataExchange
{
    using System;
    using System.Runtime.InteropServices;

    class SDChCAttributeInterface
    {
        /// <summary>
        /// The second pointer is passed by reference, so the native call can overwrite it.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern void SDChCAttributeProcure(IntPtr hCAttributePtr, ref IntPtr noTypePointer);
    }
}
