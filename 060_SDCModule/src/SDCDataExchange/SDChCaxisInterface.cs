using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// The engine's calls on a chart axis: its range, scaling and unit.
    /// </summary>
    internal class SDChCaxisInterface
    {
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCaxisGetMaxValueInDouble(IntPtr hCaxisPtr, ref double value);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCaxisGetMinValueInDouble(IntPtr hCaxisPtr, ref double value);
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCaxisIsLogarithmic(IntPtr hCaxisPtr);
        [DllImport("SDCDll.dll")]
        private static extern RETURNCODE SDChCaxisGetUnitString(IntPtr hCaxisPtr, ref IntPtr stringDataPtr, ref IntPtr holdWstringPtr);

        /// <summary>
        /// The axis unit as text; the engine's string holder is freed on every path.
        /// </summary>
        public static RETURNCODE hCaxisGetUnitString(IntPtr hCaxisPtr, out string unitString)
        {
            unitString = string.Empty;
            if (hCaxisPtr == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            IntPtr stringDataPtr = IntPtr.Zero;
            IntPtr holdWstringPtr = IntPtr.Zero;
            RETURNCODE ret = SDChCaxisGetUnitString(hCaxisPtr, ref stringDataPtr, ref holdWstringPtr);
            if (ret == RETURNCODE.SUCCESS && stringDataPtr != IntPtr.Zero)
            {
                unitString = Marshal.PtrToStringUni(stringDataPtr).Trim();
            }
            if (holdWstringPtr != IntPtr.Zero)
            {
                SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
            }
            return ret;
        }
    }
}
