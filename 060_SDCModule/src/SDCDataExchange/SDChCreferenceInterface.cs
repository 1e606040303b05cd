/*
 * Declares entry points into SDCDll.dll for native reference objects and reference lists,
 * including construct and destruct pairs for each. GetReferenceItemLabel is the one managed
 * wrapper: it reads a reference's label and help text into managed strings, frees the two hold
 * pointers the native call returns, and picks which of the three native statuses to return. A zero
 * handle short-circuits with empty strings and FAILURE.
 */
using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    internal class SDChCreferenceInterface
    {
        #region Constructor/Destructor

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr SDChCreferenceConstruct(int deviceHandle);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDChCreferenceDestruct(IntPtr targethCreference);

        #endregion Constructor/Destructor

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern RETURNCODE SDChCreferenceGetItemLabel(IntPtr hCreferencePtr, out IntPtr labelStringData, out bool isValidLabel, out IntPtr helpStringData, out IntPtr holdLabelStringPtr, out IntPtr holdHelpStringPtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int SDChCreferenceGetGroupIndex(IntPtr hCreferencePtr);
        
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern RETURNCODE SDChCreferenceResolveExpression(IntPtr referencePtr, IntPtr valueVarientPtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDChCreferenceSetReference(IntPtr hCreferencePtr, ulong symbolID, int subIndex, itemType relateItemType);
        
        #region CReferenceList functions
         
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr SDChCreferenceListConstruct(IntPtr currentDevice);
        
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDChCreferenceListDestruct(IntPtr hCreferencListPtr);
        
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern itemType SDChCreferenceListGetIType(IntPtr hCreferenceListPtr, int index);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern RETURNCODE SDChCreferenceListResolveID(IntPtr hCreferenceListPtr, int index, ref IntPtr hCitemBasePtr);
        #endregion CReferenceList functions

        /// <summary>
        /// Wrapper for the getItemLabel function.
        /// </summary>
        /// <param name="hCreferencePtr">Valid Reference Pointer.</param>
        /// <param name="objectLabel">Label string.</param>
        /// <param name="isValidLabel">Flag for valid label.</param>
        /// <param name="objectHelp">Help string.</param>
        /// <returns>Return of called function.</returns>
        public static RETURNCODE GetReferenceItemLabel(IntPtr hCreferencePtr, out String objectLabel, out bool isValidLabel, out String objectHelp)
        {
            // Overwritten on every path below; the initial value is never returned.
            RETURNCODE retval = RETURNCODE.SUCCESS;
            IntPtr holdLabel = IntPtr.Zero;
            IntPtr holdHelp = IntPtr.Zero;
            IntPtr pLabelString = IntPtr.Zero;
            IntPtr pHelpString = IntPtr.Zero;

            if (hCreferencePtr != IntPtr.Zero)
            {
                // Besides the label and help pointers, the call returns two hold pointers that are
                // freed below, after the strings have been copied out.
                retval = SDChCreferenceGetItemLabel(hCreferencePtr, out pLabelString, out isValidLabel, out pHelpString, out holdLabel, out holdHelp);

                // This function return RETURNCODE.FAILURE in C++ when there is no label.
                if (retval == RETURNCODE.SUCCESS)
                {
                    // Both strings are copied only on success, before either hold pointer is
                    // released.
                    objectLabel = Marshal.PtrToStringUni(pLabelString);
                    objectHelp = Marshal.PtrToStringUni(pHelpString);
                }
                else
                {
                    // These override whatever the native call wrote, so a failed call always
                    // yields empty strings and a false flag.
                    objectHelp = String.Empty;
                    objectLabel = String.Empty;
                    isValidLabel = false;
                }

                // Delete temporary data.
                RETURNCODE labelRetval = retval;
                // The label hold is freed first; if that fails, the help hold is still freed but
                // the label-free status is returned, even when the label call itself succeeded.
                retval = SDCGeneralInterface.SDCDeleteWStringPtr(holdLabel);
                if (retval != RETURNCODE.SUCCESS)
                {
                    SDCGeneralInterface.SDCDeleteWStringPtr(holdHelp);
                    return retval;
                }

                // When both holds are freed, a failed label call keeps its own result;
                // otherwise the result is the status of this delete.
                retval = SDCGeneralInterface.SDCDeleteWStringPtr(holdHelp);
                // For example, a label call returning FAILURE with both frees succeeding returns
                // FAILURE, while a successful label call whose help free fails returns that free's
                // status.
                if (labelRetval != RETURNCODE.SUCCESS)
                {
                    retval = labelRetval;
                }
            }
            else
            {
                // With a zero handle no native call is made and no hold pointers exist to free.
                objectHelp = String.Empty;
                objectLabel = String.Empty;
                isValidLabel = false;
                retval = RETURNCODE.FAILURE;
            }

            return retval;
        }
    }
}
