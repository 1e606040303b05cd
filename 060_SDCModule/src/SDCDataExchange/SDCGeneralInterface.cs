/*
 * Declares P/Invoke entry points into SDCDll.dll and adds two managed copy helpers. The entry
 * points release native strings, arrays and vectors, build and read group item lists and subscribe
 * lists, and map a format type to an SDCTextType. Each construct call returns a native pointer
 * that is later released with its matching destruct call. The copy helpers read a native int
 * buffer into a managed list, report the outcome as a RETURNCODE and never free that buffer, so
 * the caller still has to release it with the matching delete function.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// This class will be used for general pointer releasing and deletion functions
    /// </summary>
    class SDCGeneralInterface
    {

        #region String and list deletion
        /// <summary>
        /// Each delete entry point releases one kind of native allocation. ValueVarient pairs
        /// SDCDeleteCString with the holdCStringPtr out value and SDCDeleteWchartArray with a
        /// returned string value pointer.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteCStringArray(IntPtr holdCStringArrayPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteCString(IntPtr holdCStringPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteTempValueArray(IntPtr tempArrayDataPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteTempPtrArray(IntPtr tempArrayDataPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteWStringPtr(IntPtr tempWStringPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteTstringArrayPtr(IntPtr tempTstringArrayPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteWchartArray(IntPtr wchartArrayPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteVectorOfPtr(IntPtr tempVectorPtr);
        #endregion

        #region Array copy functions
        /// <summary>
        /// Reads arraySize 32-bit ints from arrayDataPtr and widens each one to an IntPtr, so every
        /// entry is taken as a 4-byte value; for example, arraySize 3 copies 12 bytes and yields
        /// three entries. A null pointer gives FAILURE with ptrList null, while a copy error gives
        /// FAILURE with an empty list, since Marshal.Copy runs before any Add.
        /// </summary>
        public static RETURNCODE CopyPtrArrayToPtrList(out List<IntPtr> ptrList, IntPtr arrayDataPtr, int arraySize)
        {
            if (arrayDataPtr == IntPtr.Zero)
            {                
                ptrList = null;
                return RETURNCODE.FAILURE;
            }

            ptrList = new List<IntPtr>();
            RETURNCODE ret = RETURNCODE.SUCCESS;
            // The buffer is allocated before the try, so a negative arraySize throws to the caller
            // instead of returning FAILURE.
            int[] arrayData = new int[arraySize];
            try
            {
                Marshal.Copy(arrayDataPtr, arrayData, 0, arraySize);
                foreach(int ptr in arrayData)
                {
                    ptrList.Add((IntPtr)ptr);
                }
            }
            catch
            {
                ret = RETURNCODE.FAILURE;
            }
            finally
            {                
            }
            return ret;
        }
        #endregion

        #region Array copy functions
        /// <summary>
        /// Follows the same flow as CopyPtrArrayToPtrList but keeps the values as ints. An
        /// arraySize of zero returns SUCCESS with an empty list.
        /// </summary>
        public static RETURNCODE CopyIntArrayToIntList(out List<int> ptrList, IntPtr arrayDataPtr, int arraySize)
        {
            if (arrayDataPtr == IntPtr.Zero)
            {
                ptrList = null;
                return RETURNCODE.FAILURE;
            }

            ptrList = new List<int>();
            RETURNCODE ret = RETURNCODE.SUCCESS;
            int[] arrayData = new int[arraySize];
            try
            {
                Marshal.Copy(arrayDataPtr, arrayData, 0, arraySize);
                foreach (int ptr in arrayData)
                {
                    ptrList.Add(ptr);
                }
            }
            catch
            {
                ret = RETURNCODE.FAILURE;
            }
            finally
            {
            }
            return ret;
        }
        #endregion

        #region hCgroupItemList Class

        /// <summary>
        /// Construct returns a native list bound to currentDevice, which is released with
        /// SDChCGroupItemListDesctruct. GetReference writes the entry at index into the
        /// caller-supplied hCreferencePtr.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCgroupItemListConstruct(IntPtr currentDevice);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCGroupItemListDesctruct(IntPtr hCgroupItemListPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCgroupItemListGetReference(IntPtr hCgroupItemListPtr, int index, IntPtr hCreferencePtr);
        #endregion

        #region SubscribeList
        /// <summary>
        /// A subscribe list is built, filled one item pointer at a time through
        /// SDCSubscribeListAddMember, and then released with SDCDestructSubscribeList.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCConstructSubscribeList();

        [DllImport("SDCDll.dll")]
        public static extern void SDCDestructSubscribeList(IntPtr subscribeList);

        [DllImport("SDCDll.dll")]
        public static extern int SDCSubscribeListAddMember(IntPtr subscribeList, IntPtr hCitembasePtr);
        #endregion

        #region SDCFormatTypeToControlType
        [DllImport("SDCDll.dll")]
        public static extern SDCTextType SDCCFormatTypeToControlType(int typeInUnicode);
        #endregion
    }
}
