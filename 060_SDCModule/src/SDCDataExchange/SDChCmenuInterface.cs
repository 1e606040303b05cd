/*
 * Wraps SDCDll.dll exports for native menus, menu items, item lists and menu trees, and passes
 * each native object as an opaque IntPtr handle. A Construct call returns a handle, and the
 * matching Destruct call takes that handle back. The other calls read or set style, draw style,
 * history, qualifier and reference, walk a tree by branch index, or copy tree contents to and from
 * LeafData structs. Only hCmenuItemGetRef adds managed logic: it guards the native reference
 * lookup against a zero handle.
 */
using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    class SDChCmenuInterface
    {
        /// <summary>
        /// Returns the native reference handle for a menu item, or IntPtr.Zero straight away when
        /// the item handle is zero.
        /// </summary>
        public static IntPtr hCmenuItemGetRef(IntPtr menuItemPtr)
        {
            // This check is the only route to the private SDChCmenuItemGetRef export, so a zero
            // handle never reaches it.
            if (menuItemPtr == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }
            return SDChCmenuItemGetRef(menuItemPtr);
        }
        #region SDChCmenuInterface
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCmenuAquireTree(IntPtr targethCbaseItem, IntPtr hCmenuTreePtr, ref menuHist parentHistory, uint targetID);
        [DllImport("SDCDll.dll")]
        public static extern menuStyleType SDChCmenuGetStyle(IntPtr targetMenu);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCmenuSetStyle(IntPtr hCmenuPtr, menuStyleType toSetStyle);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCmenuItemCopyBoolAttribute(IntPtr sourceMenuObject, out MenuObjectBoolAttribute destinationAttributeStruct);
        #endregion

        #region SDChCmenuItemInterface
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCmenuItemConstruct(int deviceHandle);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCmenuItemDestruct(IntPtr targethCmenuItemPtr);
        [DllImport("SDCDll.dll")]
        public static extern menuItemDrawingStyles SDChCmenuItemGetDrawAs(IntPtr menuItemPtr);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCmenuItemGetHistory(IntPtr menuItemPtr, out menuHist targetMenuHistory);
        /// <summary>
        /// Private so callers must go through hCmenuItemGetRef and its zero-handle check.
        /// </summary>
        [DllImport("SDCDll.dll")]
        private static extern IntPtr SDChCmenuItemGetRef(IntPtr menuItemPtr);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCmenuItemSetDrawAs(IntPtr menuItemPtr, menuItemDrawingStyles drawStyle);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCmenuItemSetHistory(IntPtr hCmenuItemPtr, ref menuHist ObjectHistory);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCmenuItemSetQualifier(IntPtr hCmenuItemPtr, IntPtr hCbitStringPtr);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCmenuItemSetReference(IntPtr hCmenuItemPtr, IntPtr hCreferencePtr);
        #endregion

        #region SDChCmenuItemListInterface
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCmenuItemListConstruct();
        [DllImport("SDCDll.dll")]
        public static extern void SDChCmenuItemListDestruct(IntPtr menuItemListPtr);
        #endregion

        #region SDChCmenuTreeInterface
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCMenuTreeConstructWithDeviceHandle(int DeviceHandle);
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCMenuTreeConstructWithMenuTreePointer(IntPtr hCmenuTreePtr);
        [DllImport("SDCDll.dll")]
        public static extern void SDCMenuTreeDesctruct(IntPtr hCmenuTreePtr);
        /// <summary>
        /// Gives the number of branches that SDCMenuTreeGetSubMenuTree can be asked for by index.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern int SDCMenuTreeGetBranchListSize(IntPtr hCmenuTreePtr);
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCMenuTreeGetSubMenuTree(IntPtr parentMenuTreePtr, int branchListIndex);
        /// <summary>
        /// Fills the caller's LeafData from the tree behind menuTreePtr.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern void SDCMenuTreeGetLeafData(IntPtr menuTreePtr, out LeafData destinationLeafData);
        [DllImport("SDCDll.dll")]
        public static extern int SDCMenuTreeGetIndex(IntPtr menuTreePtr);
        [DllImport("SDCDll.dll")]
        public static extern void SDCMenuTreeSetCanvas(IntPtr hCmenuTreePtr);
        [DllImport("SDCDll.dll")]
        public static extern void SDCCopyMenuTreeToLeafData(out LeafData destinationData, IntPtr sourceMenuTree);
        /// <summary>
        /// LeafData is passed by value here, unlike the out parameter above, so the native side
        /// gets a copy and cannot alter the caller's struct.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern void SDCCopyLeafDataToMenuTree(IntPtr destinationMenuTreePtr, LeafData sourceLeafData);
        [DllImport("SDCDll.dll")]
        public static extern void SDCCopyMenuTreeToMenuTree(IntPtr destinationMenuTree, IntPtr sourceMenuTree);
        #endregion
    }
}
