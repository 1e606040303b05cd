/*
 * Base class for drawn elements of a device menu tree. Each instance wraps a native item, reached
 * either through a reference pointer (FillRelative) or by symbol ID on the current device
 * (GetItem, which caches the result in ItemBaseData), and owns its child elements in DrawList.
 * NewDraw creates children of the matching subclass with this object as parent. MenuSize asks each
 * child for its FillSize and then lays them out on a five-column grid. Destroy, Cancel and Dispose
 * walk the same child tree recursively. Most item queries and edit actions go through GetItem and
 * return a neutral value (false, 0 or FAILURE) when no native item is found.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SelreFen.IO.Log;

using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// Update handlers return a flag, which TriggerUpdate passes back to its caller; with several
    /// subscribers the delegate call yields the last handler's result.
    /// </summary>
    public delegate bool SDCControlUpdateEventHandler(UpdateType updateType, int symbolID);
    public delegate void SDCControlDeleteElementEventHandler(uint symbolID);

    public abstract class SDCDrawBase : IDisposable
    {
        /// <summary>
        /// Native entry points that read the item index, the item pointer with its symbol ID, and
        /// the item reference out of a native reference object; FillRelative calls all three in
        /// that order.
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern void SDCDrawBaseFillItemIndex(IntPtr rRef, ref int itemIndex);
        [DllImport("SDCDll.dll")]
        protected static extern UInt32 SDCDrawBaseFillSymbolID(IntPtr rRef, out IntPtr m_pItem, ref UInt32 m_symblID);
        [DllImport("SDCDll.dll")]
        protected static extern void SDCDrawBaseFillDDItemReference(IntPtr rRef, ref IntPtr m_pItemRef);

        /// <summary>
        /// Raised through TriggerUpdate; Dispose(true) drops all subscribers.
        /// </summary>
        public event SDCControlUpdateEventHandler SDCControlUpdateEvent;
        /// <summary>
        /// Raised by DeleteElement only when the symbol matches this object, and by TriggerDelete
        /// for any symbol.
        /// </summary>
        public event SDCControlDeleteElementEventHandler SDCControlDeleteElementEvent;


        /// <summary>
        /// Child elements in display order; MenuSize positions them in this order and Destroy
        /// removes entries from it while iterating by index.
        /// </summary>
        public List<SDCDrawBase> DrawList { get; protected set; }
        /// <summary>
        /// Zero means not yet resolved; SetControlRelativePosition fills it from ReferencePtr in
        /// that case, and Destroy treats zero on a menu as the top-level call.
        /// </summary>
        public UInt32 SymbolID { get; protected set; }
        public menuItemDrawingStyles DisplayType { get; set; }
        public LeafData ObjectLocation { get; set; }

        /// <summary>
        /// The SDC module the drawn items belong to.
        /// </summary>
        protected static SDCModule SDCInstance
        {
            get { return SDCModule.SDCInstance; }
        }
        public menuHist ObjectHistory { get; set; }
        public IntPtr StartTreePtr { get; protected set; }
        public UInt32 PageNumber { get; set; }
        /// <summary>
        /// Native item index, -1 until FillRelative or SetIndex supplies a value.
        /// </summary>
        public int DDItemIndex { get; set; }
        public Boolean IsReadOnly { get; protected set; }
        public Boolean IsNoLabel { get; protected set; }
        public Boolean IsNoUnit { get; protected set; }
        public Boolean IsInline { get; protected set; }
        public Boolean IsDisplayValue { get; protected set; }
        public Boolean IsReview { get; protected set; }
        public Boolean IsOverLine { get; protected set; }
        public Boolean IsARoot { get; set; }
        public Boolean IsAButton { get; set; }
        /// <summary>
        /// False when no native item can be found, otherwise the item's own dynamic flag from
        /// native code.
        /// </summary>
        public Boolean IsDynamic
        {
            get
            {
                bool bRet = false;
                IntPtr ptrItem = GetItem();
                if (ptrItem != IntPtr.Zero)
                {
                    bRet = SDChCitemBaseInterface.SDChCitemBaseIsDynamic(ptrItem);
                }
                return bRet;
            }
        }
        public double ControlColumnMultiplier { get; protected set; }
        public ControlPoint ControlTopLeftLocation { get; protected set; }
        public int ControlCenterOffset { get; protected set; }
        public bool IsDisposed
        {
            get
            {
                return isDisposed;
            }
        }

        /// <summary>
        /// Re-entry guard for DoRefreshActions, DoPreEditActions and DoPostEditActions: while one
        /// native action runs, any nested call on the same object returns FAILURE instead of
        /// starting another.
        /// </summary>
        protected bool IsInAction;
        protected bool isDisposed;
        /// <summary>
        /// Native reference used as a fallback source of the symbol (SetControlRelativePosition)
        /// and of the device handle (NewPsuedoDialog).
        /// </summary>
        protected IntPtr ReferencePtr = new IntPtr();
        protected IntPtr ItemBaseData = new IntPtr();
        protected IntPtr NewTreePtr = new IntPtr();
        protected IntPtr HoldTreePtr = new IntPtr();
        protected SDCDrawBase ParentDrawObject = null;
        /// <summary>
        /// Native reference filled by FillRelative; it is the first source for label and help, and
        /// Dispose destructs it in both the dispose and finalizer paths.
        /// </summary>
        protected IntPtr DDItemReferencePtr;

        public abstract void StaleDynamics();

        public abstract int FillSelf(UInt32 selfSymbolID, menuHist history, IntPtr updateMenuTreePtr);

        /// <summary>
        /// The history is read, adjusted and written back as a whole through ObjectHistory at the
        /// end: dialogs and method dialogs mark dlgInPath, method dialogs also inMethDlg, and menus
        /// inPopMenu. Every child receives its parent through parentDrawObject, and NewPsuedoDialog
        /// passes null.
        /// </summary>
        public SDCDrawBase(menuItemDrawingStyles drawType, SDCDrawBase parentDrawObject)
        {
            this.DisplayType = drawType;

            ParentDrawObject = parentDrawObject;

            SymbolID = 0;
            menuHist history = ObjectHistory;

            history.parentStyle = drawType;
            history.inReview = false;

            if (drawType == menuItemDrawingStyles.mds_dialog)
            {
                history.dlgInPath = true;
            }
            else if (drawType == menuItemDrawingStyles.mds_methDialog)
            {
                history.dlgInPath = true;
                history.inMethDlg = true;
            }
            else if (drawType == menuItemDrawingStyles.mds_menu)
            {
                history.inPopMenu = true;
            }
            ObjectLocation.Clear();
            PageNumber = 0;
            IsReadOnly = false;
            IsNoLabel = false;
            IsInline = false;
            IsDisplayValue = false;
            IsReview = false;
            IsARoot = false;
            IsAButton = false;
            DDItemReferencePtr = new IntPtr();
            ItemBaseData = new IntPtr();
            StartTreePtr = new IntPtr();
            NewTreePtr = new IntPtr();
            HoldTreePtr = new IntPtr();
            DDItemIndex = -1;
            IsInAction = false;
            ReferencePtr = new IntPtr();

            DrawList = new List<SDCDrawBase>();

            ControlColumnMultiplier = 0.0;
            ControlTopLeftLocation = new ControlPoint(0, 0);
            ControlCenterOffset = 0;
            ObjectHistory = history;
        }

        /// <summary>
        /// Standard dispose pattern: the managed child tree and native reference are released here,
        /// and finalization is suppressed because that work is done.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Resolves this element from a native reference: item index, item reference and item
        /// pointer plus symbol ID are read in turn. A zero pointer returns 0 and leaves every field
        /// unchanged. The index goes through a local because a property cannot be passed by ref.
        /// </summary>
        public virtual UInt32 FillRelative(IntPtr referencePtr)
        {
            UInt32 symbolID = 0;
            IntPtr tempItem;

            if (referencePtr == IntPtr.Zero)
            {
                return 0;
            }

            int iTemp = DDItemIndex;
            SDCDrawBaseFillItemIndex(referencePtr, ref iTemp);
            DDItemIndex = iTemp;

            SDCDrawBaseFillDDItemReference(referencePtr, ref DDItemReferencePtr);

            SDCDrawBaseFillSymbolID(referencePtr, out tempItem, ref symbolID);
            ItemBaseData = tempItem;

            SymbolID = symbolID;

            return SymbolID;
        }

        /// <summary>
        /// Lazily resolves the native item by SymbolID on the module's current device and caches it
        /// in ItemBaseData. A missing module, a non-zero return code or a zero pointer yields
        /// IntPtr.Zero without caching, so later calls try the lookup again.
        /// </summary>
        public IntPtr GetItem()
        {
            IntPtr itemPtr = new IntPtr();

            if (ItemBaseData == IntPtr.Zero)
            {
                SDCModule m = SDCModule.SDCInstance;

                if (m == null)
                {
                    return IntPtr.Zero;
                }

                RETURNCODE tempCode = SDCDeviceInterface.SDChCddbDeviceGetItemBySymbolNumber(m.CurrentSDCDLL.CurrentDevice, SymbolID, ref itemPtr);
                if (tempCode != 0 || itemPtr == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                ItemBaseData = itemPtr;
            }

            return ItemBaseData;
        }

        /// <summary>
        /// Copies six display flags (read-only, no label, no unit, inline, display value, review)
        /// from a native menu item into this object's properties; IsOverLine is not touched here.
        /// </summary>
        public void CopyMenuObjectBoolAttribute(IntPtr menuObjectSource)
        {
            MenuObjectBoolAttribute MenuAttribute = new MenuObjectBoolAttribute();
            MenuAttribute.IsReadOnly = false;
            MenuAttribute.IsNoLabel = false;
            MenuAttribute.IsNoUnit = false;
            MenuAttribute.IsInLine = false;
            MenuAttribute.IsDisplayValue = false;
            MenuAttribute.IsReview = false;

            SDChCmenuInterface.SDChCmenuItemCopyBoolAttribute(menuObjectSource, out MenuAttribute);

            IsReadOnly = MenuAttribute.IsReadOnly;
            IsNoLabel = MenuAttribute.IsNoLabel;
            IsNoUnit = MenuAttribute.IsNoUnit;
            IsInline = MenuAttribute.IsInLine;
            IsDisplayValue = MenuAttribute.IsDisplayValue;
            IsReview = MenuAttribute.IsReview;
        }

        /// <summary>
        /// A zero index from the native tree means "no branch wanted" and leaves DDItemIndex
        /// unchanged; any other value replaces it.
        /// </summary>
        public void SetIndex(IntPtr hCmenuTreePtr)
        {
            int branchWanted = 0;

            if (hCmenuTreePtr != IntPtr.Zero)
            {
                branchWanted = SDChCmenuInterface.SDCMenuTreeGetIndex(hCmenuTreePtr);
                if (branchWanted != 0)
                {
                    DDItemIndex = branchWanted;
                }
            }
        }

        /// <summary>
        /// The label from the item reference wins; only when it is empty does the base item's label
        /// get used. GetItem runs in the condition so that ItemBaseData is resolved before it is
        /// passed on. The result is always trimmed, so a label of spaces becomes empty.
        /// </summary>
        public virtual string GetLabel()
        {
            string label = string.Empty;
            string help = string.Empty;
            Boolean overline = false;

            if (DDItemReferencePtr != IntPtr.Zero)
            {
                SDChCreferenceInterface.GetReferenceItemLabel(DDItemReferencePtr, out label, out overline, out help);
            }
            if (label.Length == 0 && GetItem() != IntPtr.Zero)
            {
                SDChCitemBaseInterface.GethCbaseItemLabel(ItemBaseData, out label);
            }
            label = label.Trim();
            return label;
        }

        /// <summary>
        /// Same lookup order as GetLabel, but the help text is taken: the reference's help first,
        /// then the base item's help when the first is empty; the result is trimmed.
        /// </summary>
        public virtual string GetHelp()
        {
            string label = string.Empty;
            string help = string.Empty;
            Boolean overline = false;

            if (DDItemReferencePtr != IntPtr.Zero)
            {
                SDChCreferenceInterface.GetReferenceItemLabel(DDItemReferencePtr, out label, out overline, out help);
            }
            if (help.Length == 0 && GetItem() != IntPtr.Zero)
            {
                SDChCitemBaseInterface.GethCbaseItemHelp(ItemBaseData, out help);
            }
            return help.Trim();
        }

        /// <summary>
        /// Turns the 1-based grid position from MenuSize into an absolute top-left point, so an
        /// object at (1,1) under a parent at (10,20) stays at (10,20). The column multiplier is
        /// half the unused canvas width, e.g. canvas 5 and row 3 give 1.0; pages and tabs get no
        /// centering. An unresolved element is filled from ReferencePtr first.
        /// </summary>
        public virtual void SetControlRelativePosition(ControlPoint parentLocation, int centeringOffset)
        {
            double rowWidth = (double)ObjectLocation.canvasWidth - (double)ObjectLocation.rowWidth;
            double colMultiplier = (rowWidth / 2.0);

            parentLocation.xPoint = parentLocation.xPoint + (ObjectLocation.LeftTopPosition.xPoint - 1);
            parentLocation.yPoint = parentLocation.yPoint + (ObjectLocation.LeftTopPosition.yPoint - 1);

            if (DisplayType == menuItemDrawingStyles.mds_page || DisplayType == menuItemDrawingStyles.mds_tab)
            {
                colMultiplier = 0;
                centeringOffset = 0;
            }

            if (SymbolID == 0 && ReferencePtr != IntPtr.Zero)
            {
                FillRelative(ReferencePtr);
            }

            ControlTopLeftLocation = parentLocation;
            ControlCenterOffset = centeringOffset;
            ControlColumnMultiplier = colMultiplier;
        }

        /// <summary>
        /// Hook for subclasses; the base class does nothing.
        /// </summary>
        public virtual void SetProtection(int symbolID, bool isRebuildingFlag)
        {

        }

        /// <summary>
        /// Removes the element with the given symbol from this subtree. A call with this object's
        /// own symbol (not the top-level menu case) tears down all children instead. Otherwise each
        /// child is searched recursively; a matching child is passed to DeleteMenu, disposed and
        /// removed without advancing the index, because the list has shifted. In a tab container
        /// the pages after the removed one are renumbered down by one, and empty tab children (page
        /// 0) are dropped as well.
        /// </summary>
        public virtual void Destroy(UInt32 symbolID)
        {
            SDCDrawBase child = null;
            int i = 0;
            const int dontFindTab = 0;
            bool found = false;
            bool topLevel = false;

            // Symbol 0 on a menu marks the top-level call, which must search the children rather
            // than clear the whole list.
            if (symbolID == 0 && this.DisplayType == menuItemDrawingStyles.mds_menu)
            {
                topLevel = true;
            }

            // Because a matching child is first called with its own symbol, this branch has
            // already emptied that child's list before the parent disposes and removes it.
            if (symbolID == this.SymbolID && !topLevel)
            {
                foreach (SDCDrawBase o in DrawList)
                {
                    o.Destroy(o.SymbolID);
                    o.Dispose();
                }

                DrawList.Clear();
            }
            else
            {
                i = dontFindTab;
                while (DrawList.Count > 0 && (i < DrawList.Count))
                {
                    child = DrawList[i];
                    // Set once a page has been removed from this tab container, so every later
                    // sibling moves one page number down.
                    if (found)
                    {
                        child.PageNumber -= 1;
                    }
                    child.Destroy(symbolID);
                    if (symbolID == child.SymbolID)
                    {
                        if (this.DisplayType == menuItemDrawingStyles.mds_tab)
                        {
                            PageNumber -= 1;
                            found = true;
                        }
                        DeleteMenu(child);
                        child.Dispose();
                        DrawList.Remove(child);
                    }
                    else
                    {
                        if (child.DisplayType == menuItemDrawingStyles.mds_tab && child.PageNumber == 0)
                        {
                            child.Dispose();
                            DrawList.Remove(child);
                        }
                        else
                        {
                            i++;
                        }

                        if (child.DisplayType == menuItemDrawingStyles.mds_window)
                        {
                            SDCDrawWindow childWindow = child as SDCDrawWindow;

                            childWindow.Destroy(symbolID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Default minimum size of one grid cell by one row; MenuSize calls this on every child
        /// before layout, and subclasses override it. The location is copied, changed and written
        /// back as a whole.
        /// </summary>
        public virtual void FillSize()
        {
            LeafData objectLocation = ObjectLocation;

            objectLocation.DrawSize.xPoint = objectLocation.DrawSize.yPoint = 1;
            ObjectLocation = objectLocation;
        }

        /// <summary>
        /// Hook called by Destroy just before a matching child is disposed; the base class does
        /// nothing.
        /// </summary>
        public virtual void DeleteMenu(SDCDrawBase pChild)
        {

        }

        /// <summary>
        /// Lays out DrawList on a five-column grid. maxRow[i] holds the lowest used row of column
        /// i, and the cursor is a 1-based (column, row) pair. Items stack down the current column,
        /// a separator moves one column right, and a newline levels all columns and returns to
        /// column 1. For example, item A (1x2) goes to (1,1) and sets maxRow[0]=2; a separator
        /// moves to column 2; item B (1x3) goes to (2,1) and sets maxRow[1]=3. Always returns 0.
        /// </summary>
        public int MenuSize()
        {
            ControlPoint cursor;
            int i;
            int maxWidth;
            int[] maxRow = new int[5];
            LeafData leaf;

            cursor = new ControlPoint(1, 1);
            i = 0;
            maxRow = new int[5];

            for (i = 0; i < 5; i++) maxRow[i] = 0;

            //calculate minimum size for each object
            foreach (SDCDrawBase o in DrawList)
            {
                o.FillSize();
            }

            foreach (SDCDrawBase o in DrawList)
            {
                leaf = o.ObjectLocation;
                // Next column, starting just under whatever is already in it; past column 5 the
                // layout wraps back to column 1 under that column's current contents.
                if (o.DisplayType == menuItemDrawingStyles.mds_separator)
                {
                    cursor.xPoint += 1;
                    if (cursor.xPoint > 5)
                        SectionReset(maxRow, ref cursor, 1);
                    cursor.yPoint = maxRow[cursor.xPoint - 1] + 1;
                }
                else if (o.DisplayType == menuItemDrawingStyles.mds_newline)
                {
                    // A newline levels every column to the tallest one, so the next item starts
                    // below everything placed so far.
                    maxWidth = -1;
                    for (i = 0; i < 5; i++)
                    {
                        if (maxRow[i] > maxWidth) maxWidth = maxRow[i];
                    }
                    for (i = 0; i < 5; i++) maxRow[i] = maxWidth;
                    SectionReset(maxRow, ref cursor, 1);
                    cursor.yPoint = maxRow[cursor.xPoint - 1] + 1;
                }
                else
                {
                    // The item would run past column 5. If the cursor is not at column 1, start a
                    // new section at column 1; an item wider than the grid at column 1 is clamped
                    // to five columns instead.
                    if (o.ObjectLocation.DrawSize.xPoint - 1 + cursor.xPoint > 5)
                    {
                        if (cursor.xPoint > 1)
                        {
                            SectionReset(maxRow, ref cursor, o.ObjectLocation.DrawSize.xPoint);
                        }
                        else
                        {
                            if (o.ObjectLocation.DrawSize.xPoint > 5)
                            {
                                leaf.DrawSize.xPoint = 5;
                            }
                        }
                    }
                    else
                    {
                        // The item fits. It starts below the tallest of the columns it spans, and
                        // those columns are levelled to that height, e.g. spanning columns with
                        // heights 2 and 4 puts it at row 5.
                        maxWidth = 0;
                        for (i = cursor.xPoint - 1; i < cursor.xPoint - 1 + o.ObjectLocation.DrawSize.xPoint; i++)
                        {
                            if (maxRow[i] > maxWidth) maxWidth = maxRow[i];
                        }
                        for (i = cursor.xPoint - 1; i < cursor.xPoint - 1 + o.ObjectLocation.DrawSize.xPoint; i++) maxRow[i] = maxWidth;
                        cursor.yPoint = maxWidth + 1;
                    }

                    leaf.LeftTopPosition.xPoint = cursor.xPoint;
                    leaf.LeftTopPosition.yPoint = cursor.yPoint;

                    {
                        int widthIndex = 0;
                        // All spanned columns now end at the item's bottom; the loop uses the
                        // clamped width so it never indexes past the fifth column.
                        int height = maxRow[cursor.xPoint - 1] + o.ObjectLocation.DrawSize.yPoint;

                        for (widthIndex = 1, i = cursor.xPoint - 1; widthIndex <= leaf.DrawSize.xPoint; widthIndex++, i++)
                        {
                            maxRow[i] = height;
                        }
                    }

                    cursor.yPoint += o.ObjectLocation.DrawSize.yPoint;

                    o.ObjectLocation = leaf;
                }
            }

            // This object's own size: the height is the tallest column and the width is the
            // rightmost used column, e.g. maxRow {4,3,0,0,0} gives 2 columns by 4 rows.
            leaf = ObjectLocation;
            leaf.DrawSize.yPoint = maxRow[0];
            for (i = 1; i < 5; i++)
            {
                if (maxRow[i] > leaf.DrawSize.yPoint)
                {
                    leaf.DrawSize.yPoint = maxRow[i];
                }
            }

            maxWidth = 0;
            for (i = 0; i < 5; i++)
            {
                if (maxRow[i] != 0)
                {
                    maxWidth = i;
                }
            }
            leaf.DrawSize.xPoint = maxWidth + 1;
            ObjectLocation = leaf;

            return 0;
        }

        public int GetIndex()
        {
            return DDItemIndex;
        }

        public virtual string GetDisplayValue()
        {
            return "";
        }

        /// <summary>
        /// Asks native code for the item type using GetItem, which may return IntPtr.Zero when no
        /// item is found.
        /// </summary>
        public virtual itemType GetType()
        {
            return SDChCitemBaseInterface.SDChCitemBaseGetType(GetItem());
        }

        /// <summary>
        /// Returns 0 when there is no item or the item is not a variable.
        /// </summary>
        public UInt32 GetWAORelationID()
        {
            IntPtr itempPtr = GetItem();
            UInt32 rID = 0;

            if (itempPtr != IntPtr.Zero)
            {
                if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(itempPtr))
                {
                    rID = SDChCVarInterface.SDChCVarGetWAORelationID(itempPtr);
                }
            }

            return rID;
        }

        /// <summary>
        /// Only variables can report a changed value; every other case returns false.
        /// </summary>
        public virtual Boolean IsDataBaseDisplayValueChanged()
        {
            IntPtr itemPtr = GetItem();
            if (itemPtr != IntPtr.Zero)
            {
                if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(itemPtr))
                {
                    return SDChCVarInterface.SDChCVarIsChanged(itemPtr);
                }
                else
                    return false;
            }
            return false;
        }

        public bool IsLoopWarningVariable()
        {
            IntPtr itemPtr = GetItem();
            if (itemPtr != IntPtr.Zero)
            {
                if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(itemPtr))
                {
                    return SDChCVarInterface.SDChCVarIsLoopWarningVariable(itemPtr);
                }
                else
                    return false;
            }
            return false;
        }

        public bool IsVariable()
        {
            IntPtr itempPtr = GetItem();
            bool bRet = false;

            if (itempPtr != IntPtr.Zero)
            {
                bRet = SDChCitemBaseInterface.SDChCitemBaseIsVariable(itempPtr);
            }

            return bRet;
        }

        public bool IsValid()
        {
            IntPtr itempPtr = GetItem();
            bool bRet = false;

            if (itempPtr != IntPtr.Zero)
            {
                bRet = SDChCitemBaseInterface.SDChCitemBaseIsValid(itempPtr);
            }

            return bRet;
        }

        /// <summary>
        /// Runs the native refresh actions for variables only; it returns FAILURE when there is no
        /// item, the item is not a variable, or an action is already running on this object.
        /// </summary>
        public virtual RETURNCODE DoRefreshActions()
        {
            IntPtr itempPtr = GetItem();
            RETURNCODE rRet = RETURNCODE.FAILURE;

            if (itempPtr != IntPtr.Zero)
            {
                if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(itempPtr) && (IsInAction == false))
                {
                    IsInAction = true;
                    rRet = SDChCVarInterface.SDChCVarDoRefreshActions(itempPtr);
                    IsInAction = false;
                }
            }

            return rRet;
        }

        /// <summary>
        /// Defaults to read-only when no item is found; otherwise either the item's own read-only
        /// state or the menu's read-only flag makes it read-only.
        /// </summary>
        public bool IsReadOnlyRealTime()
        {
            IntPtr itempPtr = IntPtr.Zero;

            itempPtr = GetItem();
            bool bRet = true;

            if (itempPtr != IntPtr.Zero)
            {
                bRet = SDChCitemBaseInterface.SDChCitemBaseIsReadOnly(GetItem()) || IsReadOnly;
            }

            return bRet;
        }

        /// <summary>
        /// Allowed for variables and edit-display items, guarded by IsInAction like the other
        /// action calls.
        /// </summary>
        public virtual RETURNCODE DoPreEditActions()
        {
            IntPtr itempPtr = GetItem();
            RETURNCODE rRet = RETURNCODE.FAILURE;

            if (itempPtr != IntPtr.Zero)
            {
                if ((IsInAction == false) && (SDChCitemBaseInterface.SDChCitemBaseIsVariable(itempPtr) ||
                     SDChCitemBaseInterface.SDChCitemBaseGetType(itempPtr) == itemType.iT_EditDisplay))
                {
                    IsInAction = true;
                    rRet = SDChCitemBaseInterface.SDChCitemBaseDoPreEditActions(itempPtr);
                    IsInAction = false;
                }
            }

            return rRet;
        }

        /// <summary>
        /// Same guard and item kinds as DoPreEditActions.
        /// </summary>
        public virtual RETURNCODE DoPostEditActions()
        {
            IntPtr itempPtr = GetItem();
            RETURNCODE rRet = RETURNCODE.FAILURE;

            if (itempPtr != IntPtr.Zero)
            {
                if ((IsInAction == false) && (SDChCitemBaseInterface.SDChCitemBaseIsVariable(itempPtr) ||
                     SDChCitemBaseInterface.SDChCitemBaseGetType(itempPtr) == itemType.iT_EditDisplay))
                {
                    IsInAction = true;
                    rRet = SDChCitemBaseInterface.SDChCitemBaseDoPostEditActions(itempPtr);
                    IsInAction = false;
                }
            }

            return rRet;
        }

        public virtual PopupMenu LoadContextMenu()
        {
            return PopupMenu.POPUP_MAIN;
        }

        /// <summary>
        /// Cancels the pending value of a matching variable and then searches every child. The
        /// returned value is the last child's result whenever DrawList is not empty; this object's
        /// own result is kept only when there are no children.
        /// </summary>
        public bool Cancel(UInt32 symbolID)
        {
            bool rRetCode = false;

            if (SymbolID == symbolID)
            {
                if (this.GetItem() != System.IntPtr.Zero)
                {
                    if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(GetItem()))
                    {
                        SDChCVarInterface.SDChCVarCancelIt(GetItem());
                        rRetCode = true;
                    }
                }
            }

            foreach (SDCDrawBase o in DrawList)
            {
                rRetCode = o.Cancel(symbolID);
            }

            return rRetCode;
        }

        public virtual Boolean Update(UpdateType updateType, int symbolID)
        {
            return false;
        }

        /// <summary>
        /// Fires the delete event only for this object's own symbol; TriggerDelete fires it
        /// unconditionally.
        /// </summary>
        public virtual void DeleteElement(UInt32 symbolID)
        {
            if (SymbolID == symbolID && null != SDCControlDeleteElementEvent)
            {
                SDCControlDeleteElementEvent(symbolID);
            }
        }

        public virtual bool TriggerUpdate(UpdateType updateType, int symbolID)
        {
            bool rRet = false;

            if (null != SDCControlUpdateEvent)
            {
                rRet = SDCControlUpdateEvent(updateType, symbolID);
            }

            return rRet;
        }

        public virtual void TriggerDelete(UInt32 symbolID)
        {
            if (null != SDCControlDeleteElementEvent)
            {
                SDCControlDeleteElementEvent(symbolID);
            }
        }

        /// <summary>
        /// The finalizer path releases only the native reference; managed children and events are
        /// left alone.
        /// </summary>
        ~SDCDrawBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// isDisposed makes repeat calls no-ops. With disposing true the parent link, children and
        /// event subscribers are dropped, and children are disposed before the list is cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
                return;

            if (disposing)
            {
                // get rid of managed resources
                if (ParentDrawObject != null)
                {
                    ParentDrawObject = null;
                }

                foreach (SDCDrawBase o in DrawList)
                {
                    o.Dispose();
                }

                SDCControlDeleteElementEvent = null;
                SDCControlUpdateEvent = null;
                DrawList.Clear();
            }

            if (DDItemReferencePtr != IntPtr.Zero)
            {
                SDChCreferenceInterface.SDChCreferenceDestruct(DDItemReferencePtr);
                DDItemReferencePtr = new IntPtr();
            }

            isDisposed = true;
        }

        /// <summary>
        /// Builds the list of displayable menu entries for this object's own item, which must be a
        /// collection or a menu. The native array is copied into a managed list and freed on both
        /// the success and the failure path. Returns the entry count, or 0 on any failure or other
        /// item type; the out list stays null when the call returns before copying.
        /// </summary>
        protected int GetViewMenuList(out List<IntPtr> viewMenuItemPtrList,
            ref menuHist history, IntPtr menuItemListPtr)
        {
            viewMenuItemPtrList = null;
            if (menuItemListPtr == IntPtr.Zero)
            {
                return 0;
            }
            RETURNCODE retVal = RETURNCODE.SUCCESS;
            IntPtr itemBasePtr = GetItem();
            IntPtr viewMenuItemPtrArray = new IntPtr();
            int viewMenuItemIndex = 0;
            itemType itmType = SDChCitemBaseInterface.SDChCitemBaseGetType(itemBasePtr);
            switch (itmType)
            {
                case itemType.iT_Collection:
                case itemType.iT_Menu:
                    retVal = SDChCitemBaseInterface.SDChCitemBaseAcquireMenuItemPtrListOverLoad(itemBasePtr, itmType, ref history, out viewMenuItemPtrArray, out viewMenuItemIndex, menuItemListPtr);
                    if (retVal == RETURNCODE.SUCCESS)
                    {
                        retVal = SDCGeneralInterface.CopyPtrArrayToPtrList(out viewMenuItemPtrList, viewMenuItemPtrArray, viewMenuItemIndex);
                        SDCGeneralInterface.SDCDeleteTempPtrArray(viewMenuItemPtrArray);
                    }
                    else
                    {
                        SDCGeneralInterface.SDCDeleteTempPtrArray(viewMenuItemPtrArray);
                        return 0;
                    }
                    break;
                default:
                    return 0;
            }
            if (retVal != RETURNCODE.SUCCESS)
            {
                return 0;
            }
            if (viewMenuItemPtrList != null)
            {
                return viewMenuItemPtrList.Count;
            }
            return 0;
        }

        /// <summary>
        /// Same as GetViewMenuList, but the item is looked up by symbolID on the current device
        /// instead of using this object's item. Because the symbol is unsigned, the "&lt;= 0" test
        /// rejects only 0. Returns 0 when there is no device, the lookup fails, or the item is not
        /// a collection or menu.
        /// </summary>
        protected int GetMenuItemList(UInt32 symbolID, out List<IntPtr> menuItemPtrList, ref menuHist history, IntPtr menuItemList)
        {
            menuItemPtrList = null;
            if (symbolID <= 0 || menuItemList == IntPtr.Zero)
            {
                return 0;
            }
            if (SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice != IntPtr.Zero)
            {
                itemType itemType;
                IntPtr itemPtr = IntPtr.Zero;
                menuItemPtrList = null;
                RETURNCODE retVal = RETURNCODE.SUCCESS;
                IntPtr menuItemPtrArray = new IntPtr();
                int actMenuItemCount = 0;
                if (SDCDeviceInterface.SDChCddbDeviceGetItemBySymbolNumber(SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice, symbolID, ref itemPtr) == RETURNCODE.SUCCESS)
                {
                    itemType = SDChCitemBaseInterface.SDChCitemBaseGetType(itemPtr);
                    switch (itemType)
                    {
                        case itemType.iT_Collection:
                        case itemType.iT_Menu:
                            retVal = SDChCitemBaseInterface.SDChCitemBaseAcquireMenuItemPtrListOverLoad(itemPtr, itemType, ref history, out menuItemPtrArray, out actMenuItemCount, menuItemList);
                            if (retVal == RETURNCODE.SUCCESS)
                            {
                                retVal = SDCGeneralInterface.CopyPtrArrayToPtrList(out menuItemPtrList, menuItemPtrArray, actMenuItemCount);
                                SDCGeneralInterface.SDCDeleteTempPtrArray(menuItemPtrArray);
                            }
                            else
                            {
                                SDCGeneralInterface.SDCDeleteTempPtrArray(menuItemPtrArray);
                                return 0;
                            }
                            break;
                        default:
                            return 0;
                    }
                    if (retVal != RETURNCODE.SUCCESS)
                    {
                        return 0;
                    }
                    return menuItemPtrList.Count;
                }
            }
            return 0;
        }

        /// <summary>
        /// Factory from drawing style to subclass, with this object as the new parent. Separator
        /// and newline share one class and differ by the flag (true for newline). Method dialogs,
        /// and any style not listed, give null, so callers must check the result.
        /// </summary>
        protected SDCDrawBase NewDraw(menuItemDrawingStyles newDrawType)
        {
            SDCDrawBase drawBase = null;

            switch (newDrawType)
            {
                case menuItemDrawingStyles.mds_window:
                    drawBase = new SDCDrawWindow(this);
                    break;
                case menuItemDrawingStyles.mds_dialog:
                    drawBase = new SDCDrawDialog(this);
                    break;
                case menuItemDrawingStyles.mds_page:
                    drawBase = new SDCDrawPage(this);
                    break;
                case menuItemDrawingStyles.mds_group:
                    drawBase = new SDCDrawGroup(this);
                    break;
                case menuItemDrawingStyles.mds_menu:
                    drawBase = new SDCDrawMenu(this);
                    break;
                case menuItemDrawingStyles.mds_table:
                    drawBase = new SDCDrawTable(this);
                    break;
                case menuItemDrawingStyles.mds_methDialog:
                    drawBase = null;
                    System.Diagnostics.Debug.WriteLine("NO DISPLAY MENU IMPLEMENTED");
                    break;
                case menuItemDrawingStyles.mds_var:
                    drawBase = new SDCDrawVariable(this);
                    break;
                case menuItemDrawingStyles.mds_index:
                    drawBase = new SDCDrawIndex(this);
                    break;
                case menuItemDrawingStyles.mds_edDisp:
                    drawBase = new SDCDrawEditDisplay(this);
                    break;
                case menuItemDrawingStyles.mds_enum:
                    drawBase = new SDCDrawEnum(this);
                    break;
                case menuItemDrawingStyles.mds_bitenum:
                    drawBase = new SDCDrawBitEnum(this);
                    break;
                case menuItemDrawingStyles.mds_bit:
                    drawBase = new SDCDrawBit(this);
                    break;
                case menuItemDrawingStyles.mds_method:
                    drawBase = new SDCDrawMethod(this);
                    break;
                case menuItemDrawingStyles.mds_image:
                    drawBase = new SDCDrawImage(this);
                    break;
                case menuItemDrawingStyles.mds_scope:
                    drawBase = new SDCDrawScope(this);
                    break;
                case menuItemDrawingStyles.mds_separator:
                    drawBase = new SDCDrawSeperator(false, this);
                    break;
                case menuItemDrawingStyles.mds_newline:
                    drawBase = new SDCDrawSeperator(true, this);
                    break;
                case menuItemDrawingStyles.mds_constString:
                    drawBase = new SDCDrawString(this);
                    break;
                case menuItemDrawingStyles.mds_tab:
                    drawBase = new SDCDrawTab(this);
                    break;
                case menuItemDrawingStyles.mds_grid:
                    drawBase = new SDCDrawGrid(this);
                    break;
            }

            return drawBase;
        }

        /// <summary>
        /// Wraps a single variable element in a native pseudo menu shown as a dialog. The device
        /// handle and service come from the item, else from the reference pointer; with neither
        /// there is no service and the call returns null.
        /// </summary>
        public SDCDrawDialog NewPsuedoDialog(SDCDrawBase relateBaseData, Boolean isParentReadOnly)
        {
            SDCDrawDialog psuedoDialogData = null;

            int deviceHandle = 0;
            IntPtr deviceServer = IntPtr.Zero;

            if (ItemBaseData != IntPtr.Zero)
            {
                deviceHandle = SDChCitemBaseInterface.SDChCobjectGetDeviceHandle(ItemBaseData);
                deviceServer = SDChCitemBaseInterface.SDChCobjectGetDeviceService(ItemBaseData);
            }
            else
            {
                if (ReferencePtr != IntPtr.Zero)
                {
                    deviceHandle = SDChCitemBaseInterface.SDChCobjectGetDeviceHandle(ReferencePtr);
                    deviceServer = SDChCitemBaseInterface.SDChCobjectGetDeviceService(ReferencePtr);
                }
                else
                {
                    deviceHandle = -1;
                }
            }

            if (deviceServer != IntPtr.Zero)
            {
                IntPtr psuedoReference = SDChCreferenceInterface.SDChCreferenceConstruct(deviceHandle);
                IntPtr psuedoBitString = SDChCPrimativeInterface.SDChCbitStringConstruct(deviceHandle);
                IntPtr psuedoMenu = IntPtr.Zero;
                Boolean readOnly = false;
                IntPtr psuedoMenuItem = SDChCmenuInterface.SDChCmenuItemConstruct(deviceHandle);
                // reference is whole variable
                SDChCreferenceInterface.SDChCreferenceSetReference(psuedoReference, relateBaseData.SymbolID, 0, itemType.iT_Variable);
                SDChCmenuInterface.SDChCmenuItemSetReference(psuedoMenuItem, psuedoReference);

                // Only bit-enums take their read-only state from the item; for other styles only
                // the parent's flag counts.
                if (relateBaseData.DisplayType == menuItemDrawingStyles.mds_bitenum)
                {
                    readOnly = SDChCitemBaseInterface.SDChCitemBaseIsReadOnly(relateBaseData.GetItem());
                }

                // Qualifier bits: 0x1 read-only, 0x2 display value, 0x4 review. For example,
                // writable with display value and review set gives 0x6.
                ulong bitString = ((!readOnly && !isParentReadOnly) ? (ulong)0x0 : (ulong)0x1) |
                    ((relateBaseData.IsDisplayValue) ? (ulong)0x2 : (ulong)0x0) |
                    ((relateBaseData.IsReview) ? (ulong)0x4 : (ulong)0x0);
                SDChCPrimativeInterface.SDChCbitStringSetBitString(psuedoBitString, bitString);
                SDChCmenuInterface.SDChCmenuItemSetQualifier(psuedoMenuItem, psuedoBitString);
                menuHist myHistory = relateBaseData.ObjectHistory;
                // The native call may adjust the history, so the updated copy is written back to
                // the related element.
                SDChCmenuInterface.SDChCmenuItemSetHistory(psuedoMenuItem, ref myHistory);
                relateBaseData.ObjectHistory = myHistory;
                SDChCmenuInterface.SDChCmenuItemSetDrawAs(psuedoMenuItem, relateBaseData.DisplayType);
                psuedoMenu = SDCDeviceInterface.SDChCdeviceSrvcNewPsuedoMenu(deviceServer, psuedoMenuItem);
                SDChCmenuInterface.SDChCmenuSetStyle(psuedoMenu, menuStyleType.menuStyleDialog);
                // The dialog has no parent, and ItemBaseData is set directly so GetItem never
                // looks it up by symbol.
                psuedoDialogData = new SDCDrawDialog(null);
                psuedoDialogData.ItemBaseData = psuedoMenu;
                psuedoDialogData.SymbolID = SDChCitemBaseInterface.SDChCitemBaseGetID(psuedoMenu);
                psuedoDialogData.IsSingleMenuItem = true;
                SDChCreferenceInterface.SDChCreferenceDestruct(psuedoReference);
                SDChCPrimativeInterface.SDChCbitStringDestruct(psuedoBitString); //psedoMenuItem is now set as attribute of psuedomenu so don't destroy it as it will cause problem
            }

            return psuedoDialogData;
        }

        /// <summary>
        /// Starts a new section: the first sectionSize columns are levelled to their tallest height
        /// and the cursor moves to column 1, one row below. For example, maxRow {4,2,...} with size
        /// 2 becomes {4,4,...} and the cursor becomes (1,5).
        /// </summary>
        private void SectionReset(int[] maxRow, ref ControlPoint cursor, int sectionSize)
        {
            int i = 0;
            int maxHeight = 0;

            for (i = 0; i < sectionSize; i++)
            {
                if (maxRow[i] > maxHeight)
                {
                    maxHeight = maxRow[i];
                }
            }

            for (i = 0; i < sectionSize; i++) maxRow[i] = maxHeight;

            cursor.yPoint = maxHeight + 1;
            cursor.xPoint = 1;
        }
    }
}
