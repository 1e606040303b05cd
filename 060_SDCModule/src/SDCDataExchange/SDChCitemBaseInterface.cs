using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// Static P/Invoke entry points into SDCDll.dll plus managed helpers that turn its wide-string
    /// out-parameters into .NET strings and hand the native holders back for deletion.
    /// </summary>
    public class SDChCitemBaseInterface
    {
        #region Get And Set Value

        [DllImport("SDCDll.dll")]
        public static extern int SDChCobjectGetDeviceHandle(IntPtr hCobjectPtr);

        /// <summary>
        ///  Get device service information to pat communication data 
        /// </summary>
        /// <param name="hCobjectPtr">Object Pointer</param>
        /// <returns>Device service information</returns>
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCobjectGetDeviceService(IntPtr hCobjectPtr);

        /// <summary>
        /// Gets the type if specific item
        /// </summary>
        /// <param name="targetItem">Item pointer</param>
        /// <returns>Item Type</returns>
        [DllImport("SDCDll.dll")]
        public static extern itemType SDChCitemBaseGetType(IntPtr targetItem);

        /// <summary>
        /// Gest the item ID of item base
        /// </summary>
        /// <param name="targethCitemBasePtr">Citem base pointer</param>
        /// <returns>Item ID</returns>
        [DllImport("SDCDll.dll")]
        public static extern uint SDChCitemBaseGetID(IntPtr targethCitemBasePtr);

        /// <summary>
        /// Gets the Label of H citem base
        /// </summary>
        /// <param name="hCitemBasePtr">H citem Base Pointer</param>
        /// <param name="labelDataPtr">Label Of H citem Base</param>
        /// <returns>Failure or Success notification</returns>
        [DllImport("SDCDll.dll")]
        protected static extern RETURNCODE SDChCitemBaseLabel(IntPtr hCitemBasePtr, out IntPtr labelDataPtr, out IntPtr holdWstringPtr);

        /// <summary>
        /// Get a list of menu items for a menu item
        /// </summary>
        /// <param name="targetItemPtr">Item pointer</param>
        /// <param name="DDitemType">Item type</param>
        /// <param name="parentHistory">Parent history</param>
        /// <param name="ptrOfTempPtrArray">Contains the list of item</param>
        /// <param name="sizeOfTempPtrArry">Size of the list</param>
        /// <param name="menuItemList">Menu item list</param>
        /// <returns>Failure or success notification</returns>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCitemBaseAcquireMenuItemPtrListOverLoad(
            IntPtr targetItemPtr,
            itemType DDitemType,
            ref menuHist parentHistory,
            out IntPtr ptrOfTempPtrArray,
            out int sizeOfTempPtrArry,
            IntPtr menuItemList
            );

        /// <summary>
        /// Gets the help data of the specified citem base
        /// </summary>
        /// <param name="hCitemBasePtr">Item base pointer</param>
        /// <param name="HelpDataPtr">Help Data</param>
        /// <returns>Failure or Success notification</returns>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCitemBaseHelp(IntPtr hCitemBasePtr, out IntPtr HelpDataPtr, out IntPtr holdWstringPtr);
        #endregion

        #region Item Validation Info
        /// <summary>
        /// Checks whether specific ptr citem base is valid or not
        /// </summary>
        /// <param name="hCitemBasePtr">Item Base Pointer</param>
        /// <returns>True or False</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCitemBaseIsValid(IntPtr hCitemBasePtr);

        /// <summary>
        /// Verifies that the sepcific ptr citem base is dynamic or not
        /// </summary>
        /// <param name="hCitemBasePtr">Item base pointer</param>
        /// <returns>True or False</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCitemBaseIsDynamic(IntPtr hCitemBasePtr);

        /// <summary>
        /// Verifies that the spwcific ptr citem base is readonly or not
        /// </summary>
        /// <param name="hCitemBasePtr">Item base pointer</param>
        /// <returns>True or False</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCitemBaseIsReadOnly(IntPtr hCitemBasePtr);

        /// <summary>
        /// Verifies that the sepcific ptr citem base is variable or not
        /// </summary>
        /// <param name="hCitemBasePtr">Item Base Pointer</param>
        /// <returns>True or False</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCitemBaseIsVariable(IntPtr hCitemBasePtr);
        #endregion

        #region Invalidate cached Items

        /// <summary>
        /// Marks the specified ptr citem base data as stale so that the next 
        /// item is refreshed from the device instead of the cache
        /// </summary>
        /// <param name="hCitemBasePtr">Item Base Pointer</param>
        [DllImport("SDCDll.dll")]
        public static extern void SDChCitemBaseMakeStale(IntPtr hCitemBasePtr);
        #endregion

        #region Pre and Post Edit Actions
        /// <summary>
        /// Runs the item's pre-edit actions in the native library; the return code reports whether
        /// they succeeded.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCitemBaseDoPreEditActions(IntPtr hCitemBasePtr);

        /// <summary>
        /// Runs the item's post-edit actions in the native library; the return code reports whether
        /// they succeeded.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCitemBaseDoPostEditActions(IntPtr hCitemBasePtr);
        #endregion

        #region Get Information

        /// <summary>
        /// Gets the label of a citem base
        /// </summary>
        /// <param name="hCitemBasePtr">Item Base Pointer</param>
        /// <param name="objectLabel">Label Of Citem Base</param>
        /// <returns>Failure or Success notification</returns>
        public static RETURNCODE GethCbaseItemLabel(IntPtr hCitemBasePtr, out string objectLabel)
        {
            RETURNCODE eRetCode = RETURNCODE.SUCCESS;
            IntPtr holdWstringPtr = IntPtr.Zero;
            IntPtr labelDataPtr = IntPtr.Zero;

            if (hCitemBasePtr != IntPtr.Zero)
            {
                // The label arrives as a raw UTF-16 pointer together with a separate holder
                // pointer; the holder owns the memory, so the label must be copied out before the
                // holder is deleted.
                eRetCode = SDChCitemBaseLabel(hCitemBasePtr, out labelDataPtr, out holdWstringPtr);
                if (eRetCode == RETURNCODE.SUCCESS)
                {
                    // PtrToStringUni copies the characters into a managed string, so objectLabel
                    // stays valid after the native holder is freed below.
                    objectLabel = Marshal.PtrToStringUni(labelDataPtr);
                }
                else
                {
                    objectLabel = String.Empty;
                }

                // The holder is released whatever the label call returned, because the native side
                // may allocate it even on failure; a zero holder is skipped.
                if (holdWstringPtr != IntPtr.Zero)
                {
                    // A failed label call keeps its own result; otherwise the caller sees the
                    // delete status.
                    RETURNCODE deleteRetCode = SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
                    if (eRetCode == RETURNCODE.SUCCESS)
                    {
                        eRetCode = deleteRetCode;
                    }
                }
            }
            else
            {
                // A null item pointer never reaches native code; the caller gets an empty label
                // and FAILURE.
                objectLabel = String.Empty;
                eRetCode = RETURNCODE.FAILURE;
            }

            return eRetCode;
        }

        /// <summary>
        /// Gets the help information of a specific citem base
        /// </summary>
        /// <param name="hCitemBasePtr">Item Base Pointer</param>
        /// <param name="objectHelp">Help of specific item</param>
        /// <returns>Failure or Success notification</returns>
        public static RETURNCODE GethCbaseItemHelp(IntPtr hCitemBasePtr, out string objectHelp)
        {
            RETURNCODE eRetCode = RETURNCODE.SUCCESS;
            IntPtr holdWstringPtr = IntPtr.Zero;
            IntPtr helpDataPtr = IntPtr.Zero;

            if (hCitemBasePtr != IntPtr.Zero)
            {
                // Same ownership rule as the label: helpDataPtr points into the memory owned by
                // holdWstringPtr.
                eRetCode = SDChCitemBaseHelp(hCitemBasePtr, out helpDataPtr, out holdWstringPtr);

                if (eRetCode == RETURNCODE.SUCCESS)
                {
                    // Copy the help text before the holder is deleted, otherwise the managed
                    // string would read freed memory.
                    objectHelp = Marshal.PtrToStringUni(helpDataPtr);
                }
                else
                {
                    objectHelp = String.Empty;
                }

                // Unlike the label path, the holder is passed to the delete call even when it is
                // zero, and the delete status replaces the help call's result only when that
                // call succeeded.
                RETURNCODE deleteRetCode = SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
                if (eRetCode == RETURNCODE.SUCCESS)
                {
                    eRetCode = deleteRetCode;
                }

            }
            else
            {
                // A null item pointer yields an empty help string and FAILURE without calling
                // native code.
                objectHelp = string.Empty;
                eRetCode = RETURNCODE.FAILURE;
            }

            return eRetCode;
        } 
        #endregion
    }
}
