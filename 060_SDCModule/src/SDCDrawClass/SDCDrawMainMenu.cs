/*
 * Builds and removes a fixed set of seven top-level device menus as child draw objects in
 * DrawList. AddMenus passes each symbol to FillSelf, which looks the item up on the current
 * device, requires it to be a menu, and maps its menu style to a drawing style. For the view menu
 * (1009), FillSelf expands the list from GetViewMenuList into one child per kept item and records
 * their symbols in ViewMenuSymbolList; any other menu becomes a single root child. DeleteAllMenus
 * destroys the same seven symbols, and Destroy(1009) first destroys each recorded view-menu
 * symbol.
 */
using System;
using System.Collections.Generic;
using SelreFen.IO.Log;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawMainMenu : SDCDrawMenu
    {
        /// <summary>
        /// Set only once, to the symbol of the first view-menu child kept while it is still 0;
        /// nothing in this class resets it.
        /// </summary>
        public uint FirstMenuItemSymbol;
        /// <summary>
        /// Filled by FillSelf(1009, ...) with each kept view-menu child's symbol, and walked by
        /// Destroy(1009).
        /// </summary>
        public List<int> ViewMenuSymbolList;

        public SDCDrawMainMenu(SDCDrawBase pParent)
            : base(pParent)
        {
            FirstMenuItemSymbol = 0;
            ViewMenuSymbolList = new List<int>();
        }

        public void AddMenus()
        {
            // One history is shared by all seven calls, but FillSelf only hands it on as
            // parentHistory to the root child it creates for a non-view menu.
            menuHist mh = new menuHist(menuItemDrawingStyles.mds_menu);
            mh.inPopMenu = true;

            // Each call appends at most one child, except 1009, which can append many, so call
            // order sets the order of DrawList.
            FillSelf(1000, mh, IntPtr.Zero);
            FillSelf(1002, mh, IntPtr.Zero);
            FillSelf(1018, mh, IntPtr.Zero);
            FillSelf(1019, mh, IntPtr.Zero);
            FillSelf(1020, mh, IntPtr.Zero);
            FillSelf(1026, mh, IntPtr.Zero);
            FillSelf(1009, mh, IntPtr.Zero);
        }

        /// <summary>
        /// Returns 0 when there is no module or device, the lookup fails, or the item is not a
        /// menu; otherwise returns the whole DrawList.Count, which includes children added by
        /// earlier calls.
        /// </summary>
        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            uint tSymbolID = selfSymbolID;

            IntPtr pITemp = IntPtr.Zero;
            // Page, group, none and unknown menu styles leave this default, so a page-style menu
            // is drawn as mds_table.
            menuItemDrawingStyles tDrawState = menuItemDrawingStyles.mds_table;
            menuHist tMenuItemRefList;

            int tDwgObjPtr = 0;

            IntPtr pMenuItemList = IntPtr.Zero;

            SDCDrawBase pDraw = null;

            RETURNCODE rspcode = RETURNCODE.SUCCESS;

            SDCModule sDCModuleInstance = SDCModule.SDCInstance;

            if (sDCModuleInstance == null)
            {
                return 0;
            }

            if (sDCModuleInstance.CurrentSDCDLL.CurrentDevice == IntPtr.Zero)
            {
                return 0;
            }

            rspcode = SDCDeviceInterface.SDChCddbDeviceGetItemBySymbolNumber(
                sDCModuleInstance.CurrentSDCDLL.CurrentDevice, tSymbolID, ref pITemp);

            if (rspcode != RETURNCODE.SUCCESS || pITemp == IntPtr.Zero)
            {
                return 0;
            }

            itemType iType = SDChCitemBaseInterface.SDChCitemBaseGetType(pITemp);
            if (iType != itemType.iT_Menu)
            {
                return 0;
            }

            // menuHist is a struct declared without an initializer, so every field is assigned
            // before the value is passed by ref or copied to a child.
            tMenuItemRefList.dlgInPath = false;
            tMenuItemRefList.inMethDlg = false;
            tMenuItemRefList.grpDepthHit = false;
            tMenuItemRefList.inPopMenu = true;
            tMenuItemRefList.parentStyle = menuItemDrawingStyles.mds_menu;
            tMenuItemRefList.inReview = false;
            tMenuItemRefList.tblInPath = false;
            tMenuItemRefList.wndInPath = false;
            tMenuItemRefList.expTblDlg = false;

            IntPtr pItem = pITemp;
            menuStyleType mType = SDChCmenuInterface.SDChCmenuGetStyle(pItem);
            switch (mType)
            {
            case menuStyleType.menuStyleWindow: tDrawState = menuItemDrawingStyles.mds_window; break;
            case menuStyleType.menuStyleDialog: tDrawState = menuItemDrawingStyles.mds_dialog; break;
            case menuStyleType.menuStylePage: break;
            case menuStyleType.menuStyleGroup: break;
            case menuStyleType.menuStyleMenu: tDrawState = menuItemDrawingStyles.mds_menu; break;
            case menuStyleType.menuStyleTable: tDrawState = menuItemDrawingStyles.mds_table; break;
            case menuStyleType.menuStyleNone: break;
            case menuStyleType.menuStyleUnknown: break;
            }

            // The view menu is expanded item by item into this object's DrawList instead of
            // becoming one root child.
            if (tSymbolID == 1009)      // View Menu
            {
                List<IntPtr> items;
                // This native list is destructed at the end of this branch, after every returned
                // item has been read.
                IntPtr pMenuItemLst = SDChCmenuInterface.SDChCmenuItemListConstruct();

                menuItemDrawingStyles tDrawStyleSave = tDrawState;
                tDrawState = menuItemDrawingStyles.mds_menu;

                //	save the item being drawn
                IntPtr pItemSave = ItemBaseData;

                // ItemBaseData and SymbolID are swapped for the view menu's values only around
                // GetViewMenuList and then put back, so this object keeps its own identity
                // afterwards.
                uint selfSymbolIDSave = SymbolID;
                SymbolID = selfSymbolID;

                int rtn = GetViewMenuList(out items, ref tMenuItemRefList, pMenuItemLst);

                //	restore the item being drawn
                ItemBaseData = pItemSave;

                SymbolID = selfSymbolIDSave;

                // DisplayType receives the style mapped from the menu, not the mds_menu used
                // during the list call.
                DisplayType = tDrawStyleSave;

                if (items != null)
                {
                    foreach (IntPtr item in items)
                    {
                        pMenuItemList = item;
                        menuItemDrawingStyles tStyle = SDChCmenuInterface.SDChCmenuItemGetDrawAs(pMenuItemList);

                        pDraw = NewDraw(tStyle);            // this may return null

                        if (pDraw != null)
                        {
                            menuHist tItemHistory = pDraw.ObjectHistory;
                            // ObjectHistory is a property holding a struct, so it cannot be passed
                            // as an out argument; the history is read into a local and then
                            // assigned back.
                            SDChCmenuInterface.SDChCmenuItemGetHistory(pMenuItemList, out tItemHistory);
                            pDraw.ObjectHistory = tItemHistory;

                            // An item is dropped only if it is not a separator, newline or
                            // constant string and FillRelative on its reference returns 0; a
                            // separator is always kept.
                            bool skipItem = (tStyle != menuItemDrawingStyles.mds_separator && tStyle != menuItemDrawingStyles.mds_newline &&
                                        !System.Convert.ToBoolean(FillRelative(SDChCmenuInterface.hCmenuItemGetRef(pMenuItemList))) &&
                                        tStyle != menuItemDrawingStyles.mds_constString);

                            if (!skipItem)
                            {
                                pDraw.CopyMenuObjectBoolAttribute(pMenuItemList);

                                // Symbol 0 is passed because the child fills from the menu-item
                                // data copied just above, using the view menu's history.
                                pDraw.FillSelf(0, tMenuItemRefList, IntPtr.Zero);

                                tDwgObjPtr = DrawList.Count;
                                DrawList.Add(pDraw);

                                // Records the first kept child across all fills, not only in this
                                // call.
                                if (FirstMenuItemSymbol == 0)
                                {
                                    FirstMenuItemSymbol = pDraw.SymbolID;
                                }

                                ViewMenuSymbolList.Add((int)pDraw.SymbolID);
                            }
                            else
                            {
                                // A dropped child is disposed at once because nothing else holds
                                // it.
                                pDraw.Dispose();
                                pDraw = null;
                            }
                        }
                        else if (tStyle == menuItemDrawingStyles.mds_do_not_use)
                        {
                            continue;
                        }
                    }
                }
                SDChCmenuInterface.SDChCmenuItemListDestruct(pMenuItemLst);
            }
            else
            {
                if (tDrawState != menuItemDrawingStyles.mds_do_not_use && tDrawState != menuItemDrawingStyles.mds_parent)
                {
                    // A root child receives the symbol and the caller's history, while its own
                    // ObjectHistory is the popup-menu history built above.
                    pDraw = NewDraw(tDrawState);            /// this may return null

                    if (pDraw != null)
                    {
                        ///	When the pDraw object is a menu that is
                        ///	directly drawable from the MethodDevice UI
                        ///	it needs to know that it is such. This is done through
                        ///	the flag variable bIsARoot.

                        pDraw.IsARoot = true;

                        ///	This is the connection. Passing our history
                        ///	to the child who will contain it.

                        pDraw.ObjectHistory = tMenuItemRefList;

                        ///	This is where we actually build the child drawing information

                        pDraw.FillSelf(tSymbolID, parentHistory, IntPtr.Zero);
                        tDwgObjPtr = DrawList.Count;
                        DrawList.Add(pDraw);
                    }
                }
            }
            return DrawList.Count;
        }

        public void DeleteAllMenus()
        {
            // Same seven symbols as AddMenus; calling Destroy(1009) also removes the view-menu
            // children listed in ViewMenuSymbolList.
            Destroy(1000);
            Destroy(1002);
            Destroy(1018);
            Destroy(1019);
            Destroy(1020);
            Destroy(1026);
            Destroy(1009);
        }

        public override void Destroy(uint symbolID)
        {
            if (symbolID == 1009)
            {
                // Each recorded child symbol is destroyed before the base class destroys 1009
                // itself; the list is not cleared here.
                int i = 0;
                while (i < ViewMenuSymbolList.Count)
                {
                    Destroy((uint)ViewMenuSymbolList[i]);
                    i++;
                }
            }
            base.Destroy(symbolID);
        }

        /// <summary>
        /// The main menu has no size of its own to compute.
        /// </summary>
        public override void FillSize()
        {
        }

        public override bool Rebuild(int symbolID)
        {
            ///This function always returns false
            return false;
        }

        /// <summary>
        /// Forwards the update to every child except separators and newlines, and returns false
        /// whatever the children report.
        /// </summary>
        public override bool Update(UpdateType updateType, int symbolID)
        {
            bool result = false;

            bool updateReturn = false;
            SDCDrawLayout pLayoutRedraw = null;

            foreach (SDCDrawBase draw in DrawList)
            {
                if (draw.DisplayType != menuItemDrawingStyles.mds_separator && draw.DisplayType != menuItemDrawingStyles.mds_newline)
                {
                    updateReturn = draw.Update(updateType, symbolID);
                }
                else
                    updateReturn = false;

                if (updateReturn)
                {
                    if (draw.DisplayType == menuItemDrawingStyles.mds_page || draw.DisplayType == menuItemDrawingStyles.mds_dialog ||
                        draw.DisplayType == menuItemDrawingStyles.mds_menu || draw.DisplayType == menuItemDrawingStyles.mds_table)
                    {
                        // Protection on symbolID is set only around the rebuild, and only children
                        // that are SDCDrawLayout are rebuilt.
                        SetProtection(symbolID, true);
                        pLayoutRedraw = draw as SDCDrawLayout;
                        if (pLayoutRedraw != null)
                            pLayoutRedraw.RebuildTable(symbolID);
                        SetProtection(symbolID, false);
                    }
                }
                result |= updateReturn;
                updateReturn = false;
            }
            return false;
        }

        /// <summary>
        /// The finalizer passes false, so the managed list is left alone.
        /// </summary>
        ~SDCDrawMainMenu()
        {
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls are ignored.
            if (isDisposed)
                return;

            if (disposing)
            {
                // The list is cleared only on the explicit dispose path, before the base class
                // releases its own state.
                ViewMenuSymbolList.Clear();
                ViewMenuSymbolList = null;
            }
            base.Dispose(disposing);
        }

    }
}
