using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// The engine's calls on a DD grid: its size, handling, orientation, and its vectors (rows)
    /// each with a header and a list of cells.
    /// </summary>
    internal class SDChCgridInterface
    {
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCgridGetHeight(IntPtr hCgridPtr, ref uint height);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCgridGetWidth(IntPtr hCgridPtr, ref uint width);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCgridGetHandling(IntPtr hCgridPtr, ref ulong gridHandling);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCgridGetOrient(IntPtr hCgridPtr, ref GridOrient orientation);
        /// <summary>
        /// The grid's vector list and its size; elements are read with SDChCgridGetGridVectorListElement.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCgridGetVectorList(IntPtr hCgridPtr, ref IntPtr vectorList, ref int vectorListSize);
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCgridGetGridVectorListElement(IntPtr vectorList, int index);
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCgridGetGridColumnList(IntPtr vectorElement);
        [DllImport("SDCDll.dll")]
        public static extern int SDChCgridGetGridColumnListSize(IntPtr columnList);
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCgridGetGridColumnListElement(IntPtr columnList, int index);
        /// <summary>
        /// The vector's header as a wide string owned by the engine (zero when it has none).
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCgridGetHeaderString(IntPtr vectorElement);
    }
}
