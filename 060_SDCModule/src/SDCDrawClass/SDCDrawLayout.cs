/*
 * Builds and maintains the list of child drawing objects for a container-style menu element, such
 * as a dialog, window, menu or table, from a native menu tree reached through interop pointers.
 * FillSelf decides whether the element stays a button or builds a tree of its own.
 * MenuTree2DrawList then walks that tree's branches, grouping neighbouring page branches at one
 * position into tabs and creating the other children through NewDraw. Update and UpdateTable send
 * a change either to CheckSelf or CheckSelfForTable, when it is this element's own symbol, or down
 * to the children. RebuildTable and DeleteElement raise SDCContainerRebuildEvent through
 * TriggerRebuild. IsRebuilding, set through SetProtection, cuts several of these paths short while
 * a rebuild runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// A container (layout, tab) asks its screen to rebuild it.
    /// </summary>
    public delegate void SDCContainerRebuildEventHandler(int symbolID);

    /// <summary>
    /// A drawing object that owns child drawing objects in DrawList and rebuilds them from native
    /// menu trees or menu item lists.
    /// </summary>
    public class SDCDrawLayout : SDCDrawBase
    {
        /// <summary>
        /// Set through SetProtection on the layout whose SymbolID matches. While it is true,
        /// StaleDynamics stops, Update and UpdateTable return false for this layout's own symbol,
        /// and RebuildTable skips its children but still raises the rebuild event.
        /// </summary>
        public bool IsRebuilding;

        public SDCDrawLayout(menuItemDrawingStyles displayType, SDCDrawBase parent)
            : base(displayType, parent)
        {
            IsRebuilding = false;
        }
        #region Events
        //Events
        private SDCContainerRebuildEventHandler _SDCContainerRebuildEvent = null;
        /// <summary>
        /// The add and remove accessors are marked Synchronized, so for this instance method they
        /// lock on the layout object. Subscribers are kept in the private field, which Dispose
        /// clears.
        /// </summary>
        public event SDCContainerRebuildEventHandler SDCContainerRebuildEvent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                _SDCContainerRebuildEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                _SDCContainerRebuildEvent -= value;
            }

        }
        #endregion
        //#####################################
        //#####################################
        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            // With no ID from the caller and none stored there is nothing to expand. Otherwise the
            // caller's ID is adopted only the first time, while SymbolID is still 0.
            if (selfSymbolID == 0 && SymbolID == 0)
            {
                return 0;
            }
            if (SymbolID == 0) SymbolID = selfSymbolID;

            //扱わないはずのmenuの変化（button以外)
            if ((parentHistory.inPopMenu 
                    || parentHistory.parentStyle == menuItemDrawingStyles.mds_display
                    || parentHistory.parentStyle == menuItemDrawingStyles.mds_dialog
                    || parentHistory.parentStyle == menuItemDrawingStyles.mds_table
                    || parentHistory.parentStyle == menuItemDrawingStyles.mds_page
                    || parentHistory.parentStyle == menuItemDrawingStyles.mds_group
                    || parentHistory.parentStyle == menuItemDrawingStyles.mds_tab)
                && (DisplayType == menuItemDrawingStyles.mds_display
                    || DisplayType == menuItemDrawingStyles.mds_dialog
                    || DisplayType == menuItemDrawingStyles.mds_table))
            {
                // A display, dialog or table nested in a pop-up menu or inside a display, dialog,
                // table, page, group or tab is not expanded here. It keeps no children and reports
                // 0.
                IsAButton = true;//button扱いとする
                return 0;
            }
            // A bit-enumerated element inside a grid is likewise left as a button with no
            // children.
            if (parentHistory.parentStyle == menuItemDrawingStyles.mds_grid && DisplayType == menuItemDrawingStyles.mds_bitenum)
            {
                IsAButton = true;
                return 0;
            }

            // Only menus, collections and bit-enumerated variables can be expanded. A missing item
            // or any other type gives 0 children.
            IntPtr item = GetItem();
            if (item == IntPtr.Zero
                || (item.SDChCitemBaseGetType() != itemType.iT_Menu
                        && item.SDChCitemBaseGetType() != itemType.iT_Collection
                        && (item.SDChCitemBaseGetType() != itemType.iT_Variable || item.SDChCVarVariableType() != variableType.vT_BitEnumerated)))
            {
                return 0;
            }
            // ObjectHistory keeps the caller's history as given. The local copy gets this
            // element's style and path flags before it is handed to the tree builder.
            ObjectHistory = parentHistory;
            menuHist history = parentHistory;
            history.parentStyle = DisplayType;
            if (DisplayType == menuItemDrawingStyles.mds_dialog)
            {
                history.dlgInPath = true;
                // A dialog opened from a method dialog is marked with the method-dialog style, so
                // nested children can tell the two apart.
                if (parentHistory.inMethDlg)
                {
                    history.parentStyle = menuItemDrawingStyles.mds_methDialog;
                }
            }
            else if (DisplayType == menuItemDrawingStyles.mds_window)
            {
                history.wndInPath = true;
            }
            else if (DisplayType == menuItemDrawingStyles.mds_menu)
            {
                history.inPopMenu = true;
            }
            bool needFree = false;
            // Dialogs also build their own tree here, besides the two cases named in the note on
            // this line.
            if (IsAButton || IsARoot || DisplayType == menuItemDrawingStyles.mds_dialog)//button扱いのときかrootの時だけ、menu構築
            {
                // In this case no external tree may be supplied, because the layout builds one
                // itself.
                Debug.Assert(updateMenuTreePtr == IntPtr.Zero);

                Debug.Assert(DisplayType == menuItemDrawingStyles.mds_display
                    || DisplayType == menuItemDrawingStyles.mds_dialog
                    || DisplayType == menuItemDrawingStyles.mds_table
                    || (!parentHistory.inPopMenu && DisplayType == menuItemDrawingStyles.mds_menu)
                    || IsARoot && DisplayType == menuItemDrawingStyles.mds_menu
                );

                // A new native tree is built for the item's device, given this draw style, and
                // filled by the item. Its layout is copied into ObjectLocation. needFree marks
                // StartTreePtr as owned, so it is destroyed before return. HoldTreePtr is not
                // destroyed: it keeps a copy, made on the first call and overwritten on later
                // calls, which CheckSelf reuses.
                StartTreePtr = SDChCmenuInterface.SDCMenuTreeConstructWithDeviceHandle(SDChCitemBaseInterface.SDChCobjectGetDeviceHandle(item));
                needFree = true;
                StartTreePtr.SDChCmenuItemSetDrawAs(DisplayType);
                item.SDChCmenuAquireTree(StartTreePtr, ref history, 0);
                // ObjectLocation is read, changed and written back as a whole, the same pattern
                // used for ObjectHistory and ObjectLocation throughout.
                LeafData leafData = ObjectLocation;
                SDChCmenuInterface.SDCCopyMenuTreeToLeafData(out leafData, StartTreePtr);
                ObjectLocation = leafData;
                if (HoldTreePtr == IntPtr.Zero)
                    HoldTreePtr = StartTreePtr.SDCMenuTreeConstructWithMenuTreePointer();
                else HoldTreePtr.SDCCopyMenuTreeToMenuTree(StartTreePtr);
                StartTreePtr.SDCMenuTreeSetCanvas();
            }
            else if (updateMenuTreePtr != IntPtr.Zero )
            {
                // When MenuTree2DrawList passes a branch as updateMenuTreePtr, that branch is
                // borrowed: it is expanded but not freed here.
                StartTreePtr = updateMenuTreePtr;
                needFree = false;
            }
            else
            {
                StartTreePtr = IntPtr.Zero;
                needFree = false;
            }

            // A tree with no branches adds no children. An owned tree whose style is window,
            // dialog, menu or table and whose draw size is exactly 1 by 1 is destroyed and cleared
            // before 0 is returned.
            if (StartTreePtr.SDCMenuTreeGetBranchListSize() <= 0)
            {
                menuItemDrawingStyles style = StartTreePtr.SDChCmenuItemGetDrawAs();
                 LeafData leafData;
                StartTreePtr.SDCMenuTreeGetLeafData(out leafData);
                if ((style == menuItemDrawingStyles.mds_window
                        || style == menuItemDrawingStyles.mds_dialog
                        || style == menuItemDrawingStyles.mds_menu
                        || style == menuItemDrawingStyles.mds_table)
                    && (leafData.DrawSize.xPoint == 1
                        && leafData.DrawSize.yPoint == 1))
                {
                    if (needFree)
                    {
                        StartTreePtr.SDCMenuTreeDesctruct();
                        StartTreePtr = IntPtr.Zero;
                    }
                }
                return 0;
            }

            // The children are built from the branches before an owned tree is freed. The return
            // value counts every entry in DrawList, including any that were already there.
            MenuTree2DrawList(StartTreePtr, ref history);
            if (needFree)
            {
                StartTreePtr.SDCMenuTreeDesctruct();
                StartTreePtr = IntPtr.Zero;
            }
            return DrawList.Count;
        }
        #region GetMenuItemBaseDataList
        /// <summary>
        /// Builds a fresh list of symbol base data for symbolID, using a default history whose
        /// parent style is mds_do_not_use. The native item list is destroyed on every path.
        /// menuItemBaseDataList stays null when GetMenuItemList returns 0 or less.
        /// </summary>
        public void GetMenuItemBaseDataList(uint symbolID, out List<IntPtr> menuItemBaseDataList)
        {
            List<IntPtr> menuItemList = null;
            menuItemBaseDataList = null;
            menuHist menuHistory;
            IntPtr menuItemListPointer;
            menuHist defaultHistory = new menuHist(); 
            defaultHistory.parentStyle = menuItemDrawingStyles.mds_do_not_use;
            menuHistory = defaultHistory;
            menuItemListPointer = SDChCmenuInterface.SDChCmenuItemListConstruct();
            if (GetMenuItemList(symbolID, out menuItemList, ref menuHistory, menuItemListPointer) > 0)
            {
                MenuItem2BaseDataList(menuItemList, out menuItemBaseDataList);
            }
            SDChCmenuInterface.SDChCmenuItemListDestruct(menuItemListPointer);
            return;
        }
        /// <summary>
        /// Gives one GetItem pointer per child, in DrawList order, so the result can be compared
        /// position by position with a freshly built list.
        /// </summary>
        public void GetExistingBaseDataList(out List<IntPtr> existingMenuItemBaseDataList)
        {
            existingMenuItemBaseDataList = new List<IntPtr>();
            foreach (SDCDrawBase childDraw in DrawList)
            {
                existingMenuItemBaseDataList.Add(childDraw.GetItem());
            }
            return;
        }
        /// <summary>
        /// True only when both lists are non-null, equal in length and equal pointer by pointer in
        /// order. For example, [A,B] against [B,A] is false, two empty lists are true, and null
        /// against any list is false.
        /// </summary>
        public bool areSame(List<IntPtr> existingList, List<IntPtr> newList)
        {
            bool result = true;
            if (existingList != null
                && newList != null)
            {
                if (existingList.Count == newList.Count)
                {
                    for (int ii = 0; ii < existingList.Count; ii++)
                    {
                        if (existingList[ii] != newList[ii])
                        {
                            result = false;
                            break;
                        }
                    }
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }
        #endregion GetMenuItemBaseDataList
        //#####################################
        //#####################################
        public RETURNCODE MenuTree2DrawList(IntPtr sourceMenuTree, ref menuHist parentHistory)
        {
            // A zero tree pointer fails at once. Otherwise the method always reports SUCCESS,
            // whatever the individual children return.
            if (sourceMenuTree == IntPtr.Zero)
                return RETURNCODE.FAILURE;

            RETURNCODE successCode = RETURNCODE.SUCCESS;

            // tab is the tab currently open for page branches, and lastTabPoint is the top-left
            // position of the page that opened it.
            SDCDrawTab tab = null;
            int tabPos = 0;
            menuItemDrawingStyles parentType;
            ControlPoint lastTabPoint = new ControlPoint();
            lastTabPoint.xPoint = 0;
            lastTabPoint.yPoint = 0;

            IntPtr branchMenu;
            int branches = sourceMenuTree.SDCMenuTreeGetBranchListSize();
            for (int ii = 0; ii < branches; ii++)
            {
                branchMenu = sourceMenuTree.SDCMenuTreeGetSubMenuTree(ii);
                parentType = branchMenu.SDChCmenuItemGetDrawAs();
                LeafData LD;
                branchMenu.SDCMenuTreeGetLeafData(out LD);
                if (parentType == menuItemDrawingStyles.mds_page)
                {
                    SDCDrawTab currentTab = null;
                    // A page opens a new tab when no tab is open or when its position differs from
                    // the last tab's. For example, pages at (10,20), (10,20) and (40,20) give two
                    // tabs: the first holds two pages and the second holds one.
                    if ((tab == null) || (LD.LeftTopPosition != lastTabPoint))
                    {
                        lastTabPoint = LD.LeftTopPosition;
                        tabPos = DrawList.Count;
                        tab = new SDCDrawTab(this);
                        currentTab = tab;
                        if (currentTab != null && tab != null)
                        {
                            // The new tab takes its location and history from the first page
                            // branch that opened it.
                            LD = currentTab.ObjectLocation;
                            SDChCmenuInterface.SDCCopyMenuTreeToLeafData(out LD, branchMenu);
                            currentTab.ObjectLocation = LD;
                            menuHist mh = currentTab.ObjectHistory;
                            branchMenu.SDChCmenuItemGetHistory(out mh);
                            currentTab.ObjectHistory = mh;
                            DrawList.Add(tab);
                        }
                        else
                        {
                            //pagetabから子を拾うときに、親が作れない時の受け皿。
                            if (tab != null)
                            {
                                tab.Dispose();
                                tab = null;
                            }
                            continue;
                        }
                    }
                    else
                    {
                        currentTab = tab;
                    }
                    // Every page branch, including the one that opened the tab, is added to the
                    // tab as a page.
                    successCode = currentTab.AddPage(branchMenu);
                }
                else if (parentType != menuItemDrawingStyles.mds_tab
                    && parentType != menuItemDrawingStyles.mds_parent
                    && parentType != menuItemDrawingStyles.mds_do_not_use
                   )
                {
                    // Any other visible branch closes the open tab, so a later page starts a new
                    // tab even at the same position. Tab, parent and do-not-use branches are
                    // skipped without closing it.
                    tab = null;
                    SDCDrawBase child = NewDraw(parentType);
                    if (child != null)
                    {
                        //子には子のtypeのまま伝える
                        LD = child.ObjectLocation;
                        SDChCmenuInterface.SDCCopyMenuTreeToLeafData(out LD, branchMenu);
                        child.ObjectLocation = LD;
                        menuHist mh = child.ObjectHistory;
                        branchMenu.SDChCmenuItemGetHistory(out mh);
                        child.ObjectHistory = mh;
                        // FillRelative is not called for separators and newlines, and its result
                        // is ignored for constant strings. Any other child whose FillRelative
                        // returns 0 or less is disposed and dropped.
                        if (parentType != menuItemDrawingStyles.mds_separator
                            && parentType != menuItemDrawingStyles.mds_newline
                            && child.FillRelative(branchMenu.hCmenuItemGetRef()) <= 0 && parentType != menuItemDrawingStyles.mds_constString)
                        {
                            child.Dispose();
                            child = null;
                        }
                        else
                        {
                            child.CopyMenuObjectBoolAttribute(branchMenu);
                            child.SetIndex(branchMenu);
                            // The child gets ID 0, so it keeps or resolves its own ID, and gets
                            // the branch as updateMenuTreePtr, so a nested layout expands from
                            // this branch without building a new tree.
                            child.FillSelf((uint)0, parentHistory, branchMenu);
                            tabPos = DrawList.Count;
                            DrawList.Add(child);
                        }
                    }
                }
            }
            return RETURNCODE.SUCCESS;
        }

        #region MenuItem2DrawList
        /// <summary>
        /// Fills DrawList from a flat menu item list for symbolID instead of from a tree. The
        /// native list is destroyed whether or not any items were found.
        /// </summary>
        public void FillSelfForTable(uint symbolID, menuHist menuHistory)
        {
            List<IntPtr> menuItemList = null;
            IntPtr menuItemListPointer;
            menuItemListPointer = SDChCmenuInterface.SDChCmenuItemListConstruct();
            if (GetMenuItemList(symbolID, out menuItemList, ref menuHistory, menuItemListPointer) > 0)
            {
                MenuItem2DrawList(menuItemList, ref menuHistory);
            }
            SDChCmenuInterface.SDChCmenuItemListDestruct(menuItemListPointer);
            return;
        }
        /// <summary>
        /// A null or empty list fails at once. Otherwise the method returns SUCCESS, and only items
        /// accepted by the switch below are added.
        /// </summary>
        public RETURNCODE MenuItem2DrawList(List<IntPtr> menuItemList, ref menuHist parentHistory)
        {
            if (menuItemList == null || menuItemList.Count <= 0)
                return RETURNCODE.FAILURE;

            RETURNCODE successCode = RETURNCODE.SUCCESS;

            int itemPos = 0;
            menuItemDrawingStyles itemType;
            SDCDrawBase newItem = null;

            foreach (IntPtr item in menuItemList)
            {
                newItem = null;
                itemType = item.SDChCmenuItemGetDrawAs();
                newItem = NewDraw(itemType);
                if (newItem != null)
                {
                    menuHist mh = newItem.ObjectHistory;
                    item.SDChCmenuItemGetHistory(out mh);
                    newItem.ObjectHistory = mh;
                    switch (itemType)
                    {
                        // Separators and newlines get a drawing object and a history, but they are
                        // not added to DrawList.
                        case menuItemDrawingStyles.mds_separator:
                        case menuItemDrawingStyles.mds_newline:
                            break;
                        default:
                            // As in MenuTree2DrawList, an item is kept when FillRelative returns
                            // more than 0 or when it is a constant string. Unlike there, FillSelf
                            // and SetIndex are not called on it.
                            if (newItem.FillRelative(item.hCmenuItemGetRef()) <= 0 && itemType != menuItemDrawingStyles.mds_constString)
                            {
                                newItem.Dispose();
                                newItem = null;
                                break;
                            }
                            newItem.CopyMenuObjectBoolAttribute(item);
                            DrawList.Add(newItem);
                            break;
                    }
                }
            }
            return RETURNCODE.SUCCESS;
        }
        #endregion MenuItem2DrawList

        #region MenuItem2BaseDataList
        /// <summary>
        /// Collects the symbol base data pointer for each item. Separators and newlines are
        /// skipped, as is any item whose lookup fails, unless it is a constant string. A zero
        /// pointer is never added, so the result can be shorter than the input. attribute is shared
        /// across iterations.
        /// </summary>
        public RETURNCODE MenuItem2BaseDataList(List<IntPtr> menuItemList, out List<IntPtr> baseDataList)
        {
            if (menuItemList == null || menuItemList.Count <= 0)
            {
                baseDataList = null;
                return RETURNCODE.FAILURE;
            }
            baseDataList = new List<IntPtr>();
            RETURNCODE successCode = RETURNCODE.SUCCESS;

            int itemPos = 0;
            menuItemDrawingStyles itemType;
            IntPtr symbolBaseData = IntPtr.Zero;
            uint attribute = 0;
            foreach (IntPtr item in menuItemList)
            {
                itemType = item.SDChCmenuItemGetDrawAs();
                symbolBaseData = IntPtr.Zero;
                switch (itemType)
                {
                    case menuItemDrawingStyles.mds_separator:
                    case menuItemDrawingStyles.mds_newline:
                        break;
                    default:
                        if (SDCDrawBase.SDCDrawBaseFillSymbolID(item.hCmenuItemGetRef(), out symbolBaseData, ref attribute) > 0 || itemType == menuItemDrawingStyles.mds_constString)
                        {
                            if(symbolBaseData != IntPtr.Zero)
                                baseDataList.Add(symbolBaseData);
                        }
                        break;
                }
            }
            return RETURNCODE.SUCCESS;
        }
        #endregion MenuItem2BaseDataList

        public override void StaleDynamics()
        {
            // During a rebuild the children are not marked stale.
            if (IsRebuilding) return;
            foreach (SDCDrawBase childDraw in DrawList)
            {
                childDraw.StaleDynamics();
            }
        }
        /// <summary>
        /// The base layout has no rebuild of its own and always reports false.
        /// </summary>
        public virtual bool Rebuild(int symbolID)
        {
            return false;
        }

        /// <summary>
        /// This implementation always returns false. Result here can only become true through a
        /// child type that overrides RebuildTable, and once it is true the || skips the remaining
        /// children. The rebuild event is raised with this layout's SymbolID when it is rebuilding
        /// or when a child reported true.
        /// </summary>
        public virtual bool RebuildTable(int symbolID)
        {
            bool Result = false;
            SDCDrawLayout LayoutPtr = null;
            if (!IsRebuilding)
            {
                foreach (SDCDrawBase childDraw in DrawList)
                {
                    // The < test depends on the declared order of menuItemDrawingStyles: only
                    // styles before mds_table are recursed into.
                    if (childDraw.DisplayType < menuItemDrawingStyles.mds_table)
                    {
                        LayoutPtr = childDraw as SDCDrawLayout;
                        if (LayoutPtr != null)
                        {
                            Result = Result || LayoutPtr.RebuildTable(symbolID);
                        }
                    }
                }
            }
            if (IsRebuilding || Result)
            {
                TriggerRebuild((int)SymbolID);
            }
            return false;
        }

        //######################################
        public void TriggerRebuild(int symbolID)
        {
            // Nothing happens when no handler is subscribed.
            if(_SDCContainerRebuildEvent != null)
                _SDCContainerRebuildEvent(symbolID);
        }

        //######################################
        public override void SetProtection(int symbolID, bool isRebuildingFlag)
        {
            // The int argument and the uint SymbolID are compared as long values, so a negative ID
            // never matches. A match sets the flag only on this layout and does not go on into its
            // children.
            if (symbolID == SymbolID)
            {
                IsRebuilding = isRebuildingFlag;
            }
            else
            {
                foreach (SDCDrawBase childDraw in DrawList)
                {
                    childDraw.SetProtection(symbolID, isRebuildingFlag);
                }
            }
        }

        //#####################################
        //#####################################
        public bool CheckSelf(int selfSymbolID, menuHist parentHistory)
        {
            // Applies the same ID and item-type rules as FillSelf, then asks the item to rebuild
            // into a stored tree. The result of that acquisition is what the method returns.
            if (selfSymbolID == 0 && SymbolID == 0)
            {
                return false;
            }
            if(SymbolID == 0) SymbolID = (uint)selfSymbolID;
            // A button with no children is not checked.
            if (IsAButton && DrawList.Count <= 0) return false;//headtailとしてしか使われていなかった物
            bool Result = false;
            // The caller's history is saved before parentHistory is passed by ref to the tree
            // acquisition, and ObjectHistory is set back to this saved copy at the end.
            menuHist holdHistory = (parentHistory);
            IntPtr newTree = IntPtr.Zero;
            IntPtr item = GetItem();
            if (item == IntPtr.Zero
                || (item.SDChCitemBaseGetType() != itemType.iT_Menu
                    && item.SDChCitemBaseGetType() != itemType.iT_Collection
                    && (item.SDChCitemBaseGetType() != itemType.iT_Variable || item.SDChCVarVariableType() != variableType.vT_BitEnumerated)))
            {
                return false;
            }
            ObjectHistory = parentHistory;
            menuHist history = ObjectHistory;
            history.parentStyle = DisplayType;
            ObjectHistory = history;

            // Only styles declared before mds_group are re-acquired. Every other style reports
            // false.
            if (DisplayType < menuItemDrawingStyles.mds_group)
            {
                newTree = SDChCmenuInterface.SDCMenuTreeConstructWithDeviceHandle(SDChCitemBaseInterface.SDChCobjectGetDeviceHandle(item)); //selfのtreeを作る
                newTree.SDChCmenuItemSetDrawAs(DisplayType);
                newTree.SDCCopyLeafDataToMenuTree(ObjectLocation);   //たぶん自分の持ってるDrawClassのLeafと同じLeafにする
                newTree.SDCMenuTreeDesctruct(); //全体のtreeづくりには用がないので消しちゃう
                newTree = IntPtr.Zero;
                // The acquisition uses HoldTreePtr if FillSelf stored one. Otherwise it uses
                // StartTreePtr, which FillSelf clears after freeing a tree it owned.
                if (HoldTreePtr != IntPtr.Zero) newTree = HoldTreePtr;//もともと持ってたcopyで木を作る
                else newTree = StartTreePtr;

                if (item.SDChCmenuAquireTree(newTree, ref parentHistory, 0))
                {
                    Result = true;
                }
                else
                {
                    Result = false;
                }
            }
            else
                Result = false;
            ObjectHistory = holdHistory;
            return Result;
        }

        /// <summary>
        /// Reports true when the items behind the current children differ, in number, order or
        /// identity, from a freshly computed base data list. A null fresh list also counts as
        /// different. Layouts with no children and styles from mds_table onward report false.
        /// </summary>
        public bool CheckSelfForTable(int selfSymbolID)
        {
            if (selfSymbolID == 0 && SymbolID == 0)
            {
                return false;
            }
            if (SymbolID == 0) SymbolID = (uint)selfSymbolID;

            if (DrawList.Count <= 0) return false;
            bool Result = false;
            IntPtr item = GetItem();
            if (item == IntPtr.Zero
                || (item.SDChCitemBaseGetType() != itemType.iT_Menu
                    && item.SDChCitemBaseGetType() != itemType.iT_Collection
                    && (item.SDChCitemBaseGetType() != itemType.iT_Variable || item.SDChCVarVariableType() != variableType.vT_BitEnumerated)))
            {
                return false;
            }
            
            if (DisplayType < menuItemDrawingStyles.mds_table)
            {
                List<IntPtr> existingMenuItemBaseDataList;
                GetExistingBaseDataList(out existingMenuItemBaseDataList);

                List<IntPtr> menuItemBaseDataList;
                GetMenuItemBaseDataList(SymbolID, out menuItemBaseDataList);

                if (!areSame(existingMenuItemBaseDataList,menuItemBaseDataList))
                {
                    Result = true;
                }
                else
                {
                    Result = false;
                }
            }
            else
                Result = false;
            return Result;
        }

        public override bool Update(UpdateType updateType, int symbolID)
        {
            bool result = false;
            // Symbols 0 to 15 are ignored, whichever element would handle them.
            if (symbolID >= 0 && symbolID < 16)//dummyのuserInputsymbol
            {
                return false;
            }
            //changeListのtransition（wSymは親のestablish)に該当する状態
            if (symbolID == SymbolID)
            {
                if (IsRebuilding) return false;
                // A change to this layout's own symbol is checked against the layout itself,
                // unless a rebuild is in progress.
                result = CheckSelf(symbolID, ObjectHistory);
            }
            //変更されたのが、自分（parentStyle=dlgとか自分がつくる）ではないelement（wSymはelement側)
            else
            {
                bool accumulatedResult = false;
                foreach (SDCDrawBase childDraw in DrawList)
                {
                    if (childDraw.DisplayType != menuItemDrawingStyles.mds_separator
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_newline
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_constString
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_method//sendCommandのためnocheck
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_edDisp)
                    {

                        // |= is used instead of ||, so every eligible child receives the update
                        // even after one has reported true.
                        accumulatedResult |= childDraw.Update(updateType, symbolID);
                    }
                }
                result = accumulatedResult;
            }

            return result;
        }

        /// <summary>
        /// Like Update, but it keeps table handling inside table-like layouts. Children from
        /// mds_table onward get an ordinary Update. Earlier children get UpdateTable if they are
        /// layouts and are skipped otherwise. This layout's own symbol goes to CheckSelfForTable.
        /// </summary>
        public virtual bool UpdateTable(UpdateType updateType, int symbolID)
        {
            bool result = false;
            if (symbolID >= 0 && symbolID < 16)//dummyのuserInputsymbol
            {
                return false;
            }
            //changeListのtransition（wSymは親のestablish)に該当する状態
            if (symbolID == SymbolID)
            {
                if (IsRebuilding) return false;
                result = CheckSelfForTable(symbolID);
            }
            //変更されたのが、自分（parentStyle=dlgとか自分がつくる）ではないelement（wSymはelement側)
            else
            {
                bool accumulatedResult = false;
                foreach (SDCDrawBase childDraw in DrawList)
                {
                    if (childDraw.DisplayType != menuItemDrawingStyles.mds_separator
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_newline
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_constString
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_method//sendCommandのためnocheck
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_edDisp)
                    {
                        SDCDrawLayout d = childDraw as SDCDrawLayout;
                        if (childDraw.DisplayType >= menuItemDrawingStyles.mds_table)
                        {
                            accumulatedResult |= childDraw.Update(updateType, symbolID);
                        }
                        else 
                            if (d != null)
                            {
                                accumulatedResult |= d.UpdateTable(updateType, symbolID);
                            }
                    }

                }
                result = accumulatedResult;
            }

            return result;
        }

        //#####################################
        //#####################################
        public override void DeleteElement(uint symbolID)
        {
            // On its own symbol, each child deletes itself by its own ID before the delete trigger
            // runs for this layout.
            if (SymbolID == symbolID)
            {
                SDCDrawBase item;
                foreach (SDCDrawBase d in DrawList)
                {
                    item = d;
                    item.DeleteElement(item.SymbolID);
                }
                TriggerDelete(symbolID);
            }
            else
                foreach (SDCDrawBase d in new List<SDCDrawBase>(DrawList))
                {
                    d.DeleteElement(symbolID);
                    if (d.SymbolID == symbolID)
                    {
                        DrawList.Remove(d);
                        TriggerRebuild((int)SymbolID);
                    }
                }
        }
        protected override void Dispose(bool disposing)
        {
            // Handlers are dropped before the base dispose, so a disposed layout raises no more
            // rebuild events.
            _SDCContainerRebuildEvent = null;
            base.Dispose(disposing);
        }
}
}
