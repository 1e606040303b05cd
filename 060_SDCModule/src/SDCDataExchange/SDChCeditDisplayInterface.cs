using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// The engine's calls on an edit display: whether it changed, and the items it shows and
    /// the items it edits.
    /// </summary>
    internal class SDChCeditDisplayInterface
    {
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCeditDisplayIsChanged(IntPtr hCeditDisplayPtr);
        [DllImport("SDCDll.dll")]
        private static extern RETURNCODE SDChCeditDisplayGetDisplayList(IntPtr hCeditDisplayPtr, out IntPtr itemArray, out int itemArraySize);
        [DllImport("SDCDll.dll")]
        private static extern RETURNCODE SDChCeditDisplayGetEditList(IntPtr hCeditDisplayPtr, out IntPtr itemArray, out int itemArraySize);

        public static RETURNCODE hCeditDisplayAquireDisplayList(IntPtr hCeditDisplayPtr, out List<IntPtr> displayList)
        {
            displayList = null;
            if (hCeditDisplayPtr == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            IntPtr itemArray;
            int itemArraySize;
            RETURNCODE ret = SDChCeditDisplayGetDisplayList(hCeditDisplayPtr, out itemArray, out itemArraySize);
            return CopyList(ret, itemArray, itemArraySize, out displayList);
        }

        public static RETURNCODE hCeditDisplayAquireEditList(IntPtr hCeditDisplayPtr, out List<IntPtr> editList)
        {
            editList = null;
            if (hCeditDisplayPtr == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            IntPtr itemArray;
            int itemArraySize;
            RETURNCODE ret = SDChCeditDisplayGetEditList(hCeditDisplayPtr, out itemArray, out itemArraySize);
            return CopyList(ret, itemArray, itemArraySize, out editList);
        }

        /// <summary>
        /// Copies the engine's pointer array into a list (empty for an empty array) and frees
        /// the array.
        /// </summary>
        private static RETURNCODE CopyList(RETURNCODE ret, IntPtr itemArray, int itemArraySize, out List<IntPtr> list)
        {
            list = null;
            if (ret == RETURNCODE.SUCCESS)
            {
                if (itemArraySize > 0)
                {
                    ret = SDCGeneralInterface.CopyPtrArrayToPtrList(out list, itemArray, itemArraySize);
                }
                else
                {
                    list = new List<IntPtr>();
                }
            }
            SDCGeneralInterface.SDCDeleteTempPtrArray(itemArray);
            return ret;
        }
    }
}
