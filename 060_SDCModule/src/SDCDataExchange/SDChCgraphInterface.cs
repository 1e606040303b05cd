using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// The engine's calls on a DD graph and its waveforms.
    /// </summary>
    internal class SDChCgraphInterface
    {
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCgraphGetHeight(IntPtr hCgraphPtr, out uint height);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCgraphGetWidth(IntPtr hCgraphPtr, out uint width);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCgraphGetCycleTime(IntPtr hCgraphPtr, out uint cycleTime);
        [DllImport("SDCDll.dll")]
        private static extern RETURNCODE SDChCgraphGetWaveformList(IntPtr hCgraphPtr, out IntPtr waveformArray, out int waveformArraySize);
        /// <summary>
        /// Adds the waveform's variables to the subscribe list and advances subscribeListSize.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCwaveformAddToSubscribeList(IntPtr hCwaveformPtr, IntPtr subscribeList, ref int subscribeListSize);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCwaveformMarkDynamicStale(IntPtr hCwaveformPtr);

        /// <summary>
        /// The graph's waveforms as a list; null on failure.
        /// </summary>
        public static RETURNCODE GethCwaveformList(IntPtr hCgraphPtr, out List<IntPtr> waveformList)
        {
            waveformList = null;
            IntPtr waveformArray;
            int waveformArraySize;
            RETURNCODE ret = SDChCgraphGetWaveformList(hCgraphPtr, out waveformArray, out waveformArraySize);
            if (ret == RETURNCODE.SUCCESS)
            {
                if (waveformArraySize > 0)
                {
                    ret = SDCGeneralInterface.CopyPtrArrayToPtrList(out waveformList, waveformArray, waveformArraySize);
                }
                else
                {
                    waveformList = new List<IntPtr>();
                }
            }
            SDCGeneralInterface.SDCDeleteTempPtrArray(waveformArray);
            return ret;
        }
    }
}
