using System;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// The engine calls on an item or menu tree pointer, written as calls on the pointer itself
    /// (item.SDChCitemBaseGetType()). Each one hands on to the engine's import of the same name.
    /// </summary>
    internal static class SDCPointerExtensions
    {
        public static itemType SDChCitemBaseGetType(this IntPtr item)
        {
            return SDChCitemBaseInterface.SDChCitemBaseGetType(item);
        }

        public static variableType SDChCVarVariableType(this IntPtr hCVarPtr)
        {
            return SDChCVarInterface.SDChCVarVariableType(hCVarPtr);
        }

        public static bool SDChCmenuAquireTree(this IntPtr item, IntPtr hCmenuTreePtr, ref menuHist parentHistory, uint targetID)
        {
            return SDChCmenuInterface.SDChCmenuAquireTree(item, hCmenuTreePtr, ref parentHistory, targetID);
        }

        public static menuItemDrawingStyles SDChCmenuItemGetDrawAs(this IntPtr menuItemPtr)
        {
            return SDChCmenuInterface.SDChCmenuItemGetDrawAs(menuItemPtr);
        }

        public static void SDChCmenuItemSetDrawAs(this IntPtr menuItemPtr, menuItemDrawingStyles drawStyle)
        {
            SDChCmenuInterface.SDChCmenuItemSetDrawAs(menuItemPtr, drawStyle);
        }

        public static void SDChCmenuItemGetHistory(this IntPtr menuItemPtr, out menuHist targetMenuHistory)
        {
            SDChCmenuInterface.SDChCmenuItemGetHistory(menuItemPtr, out targetMenuHistory);
        }

        public static IntPtr hCmenuItemGetRef(this IntPtr menuItemPtr)
        {
            return SDChCmenuInterface.hCmenuItemGetRef(menuItemPtr);
        }

        public static IntPtr SDCMenuTreeConstructWithMenuTreePointer(this IntPtr hCmenuTreePtr)
        {
            return SDChCmenuInterface.SDCMenuTreeConstructWithMenuTreePointer(hCmenuTreePtr);
        }

        public static void SDCMenuTreeDesctruct(this IntPtr hCmenuTreePtr)
        {
            SDChCmenuInterface.SDCMenuTreeDesctruct(hCmenuTreePtr);
        }

        public static int SDCMenuTreeGetBranchListSize(this IntPtr hCmenuTreePtr)
        {
            return SDChCmenuInterface.SDCMenuTreeGetBranchListSize(hCmenuTreePtr);
        }

        public static IntPtr SDCMenuTreeGetSubMenuTree(this IntPtr parentMenuTreePtr, int branchListIndex)
        {
            return SDChCmenuInterface.SDCMenuTreeGetSubMenuTree(parentMenuTreePtr, branchListIndex);
        }

        public static void SDCMenuTreeGetLeafData(this IntPtr menuTreePtr, out LeafData destinationLeafData)
        {
            SDChCmenuInterface.SDCMenuTreeGetLeafData(menuTreePtr, out destinationLeafData);
        }

        public static void SDCMenuTreeSetCanvas(this IntPtr hCmenuTreePtr)
        {
            SDChCmenuInterface.SDCMenuTreeSetCanvas(hCmenuTreePtr);
        }

        public static void SDCCopyLeafDataToMenuTree(this IntPtr destinationMenuTreePtr, LeafData sourceLeafData)
        {
            SDChCmenuInterface.SDCCopyLeafDataToMenuTree(destinationMenuTreePtr, sourceLeafData);
        }

        public static void SDCCopyMenuTreeToMenuTree(this IntPtr destinationMenuTree, IntPtr sourceMenuTree)
        {
            SDChCmenuInterface.SDCCopyMenuTreeToMenuTree(destinationMenuTree, sourceMenuTree);
        }
    }
}
