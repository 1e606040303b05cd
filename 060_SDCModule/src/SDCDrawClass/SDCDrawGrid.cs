/*
 * Turns a native grid item into drawing data. InitialGridData walks the native vector list, where
 * each vector is one entry of GridCellList and GridHeaderList. Each vector's column elements
 * become GridCellInfo cells: constant values become read-only text, and symbol references become
 * child drawings made with NewDraw and filled by symbol ID. RowSize is the vector count and
 * ColumnSize is the longest column list, so a row can hold fewer cells than ColumnSize.
 * GetCellPsuedoDialog reads one of those child drawings back, FillSize maps native size codes
 * through the SDCMacro tables, and StaleDynamics forwards to every child drawing held in a cell.
 */
using SDCModule.SDCDataExchange;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// Class that holds a grid
    /// </summary>
    public class SDCDrawGrid : SDCDrawBase
    {

        /// <summary>
        /// The m_row size
        /// </summary>
        private int m_RowSize;

        /// <summary>
        /// The m_ column size
        /// </summary>
        private int m_ColumnSize;

        /// <summary>
        /// The m_grid orient
        /// </summary>
        private GridOrient m_GridOrient;

        /// <summary>
        /// The m_grid cell list
        /// </summary>
        private List<List<GridCellInfo>> m_GridCellList;

        /// <summary>
        /// The m_grid header list
        /// </summary>
        private List<string> m_GridHeaderList;

        /// <summary>
        /// The m_is has header
        /// </summary>
        private bool m_IsHasHeader;

        /// <summary>
        /// Initializes a new instance of the <see cref="SDCDrawGrid"/> class.
        /// </summary>
        /// <param name="parentDrawBase">The parent draw base.</param>
        public SDCDrawGrid(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_grid, parentDrawBase)
        {
            // Everything starts empty, with vertical orientation and no header; InitialGridData
            // fills these in, and until then every lookup in GetCellPsuedoDialog fails its bounds
            // check and returns null.
            this.RowSize = 0;
            this.ColumnSize = 0;
            this.GridCellList = new List<List<GridCellInfo>>();
            this.GridOrientation = GridOrient.gd_Vertical;
            this.GridHeaderList = new List<string>();
            this.IsHasHeader = false;
        }

        /// <summary>
        /// Gets the size of the row.
        /// </summary>
        public int RowSize
        {
            // Set from the number of vectors that InitialGridData reads from the native grid.
            get { return m_RowSize; }
            protected set { m_RowSize = value; }
        }

        /// <summary>
        /// Gets the size of the column.
        /// </summary>
        public int ColumnSize
        {
            // Holds the largest column-list size seen across all vectors, not the size of any
            // particular row; e.g. vectors with 2, 5 and 3 elements give 5.
            get { return m_ColumnSize; }
            protected set { m_ColumnSize = value; }
        }

        /// <summary>
        /// Gets the grid orientation.
        /// </summary>
        public GridOrient GridOrientation
        {
            // Only overwritten when the native orientation query succeeds, so a failed query
            // leaves the constructor's gd_Vertical.
            get { return m_GridOrient; }
            protected set { m_GridOrient = value; }
        }

        /// <summary>
        /// Gets the grid cell list.
        /// </summary>
        public List<List<GridCellInfo>> GridCellList
        {
            // Outer list is indexed by vector (the row argument of GetCellPsuedoDialog), inner
            // list by column; inner lists can differ in length because cells of unhandled kinds
            // are never added.
            get { return m_GridCellList; }
            protected set { m_GridCellList = value; }
        }

        /// <summary>
        /// Gets the grid header list.
        /// </summary>
        public List<string> GridHeaderList
        {
            // Gets one entry per vector in vector order, an empty string where the native header
            // pointer is zero, so index i matches GridCellList[i].
            get { return m_GridHeaderList; }
            protected set { m_GridHeaderList = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is has header.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is has header; otherwise, <c>false</c>.
        /// </value>
        public bool IsHasHeader
        {
            // Becomes true once any vector yields a non-empty header string and is never reset to
            // false afterwards.
            get { return m_IsHasHeader; }
            protected set { m_IsHasHeader = value; }
        }

        /// <summary>
        /// Gets the cell psuedo dialog.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        public SDCDrawDialog GetCellPsuedoDialog(int row, int column)
        {

            SDCDrawDialog cell = null;
            SDCDrawBase baseData = null;
            // Starts at 8, the same default GetGridHandling uses; only bit 0x02 of the value left
            // after SDChCgridGetHandling is read below.
            UInt64 handle = (UInt64)8;

            // Rejects the lookup against both the declared sizes and the real list lengths. The
            // column test lets column == ColumnSize through, but the row's own Count test then
            // rejects it, because no row holds more cells than ColumnSize. Example: ColumnSize 3
            // and a row with 2 cells; column 2 fails on Count (2 <= 2).
            if (row < 0 || row >= this.RowSize || row >= this.GridCellList.Count || column < 0 || column > ColumnSize || this.GridCellList[row].Count <= column)
            {
                // Null here means there is no cell at that position; callers get the same null for
                // cells that exist but hold no suitable child drawing.
                return cell;
            }

            // Text-only cells (constants) have no CellBaseData, so they end here with null as
            // well.
            baseData = this.GridCellList[row][column].CellBaseData as SDCDrawBase;
            if (baseData == null)
                return cell;
            //variables/enums/bit enums and index types do not count
            if (
                 baseData.DisplayType == menuItemDrawingStyles.mds_var ||
                 baseData.DisplayType == menuItemDrawingStyles.mds_enum ||
                 baseData.DisplayType == menuItemDrawingStyles.mds_bit ||
                 baseData.DisplayType == menuItemDrawingStyles.mds_index
                 )
                return cell;

            // The return code of the handling query is not checked; whatever value handle holds
            // afterwards is used as is.
            SDChCgridInterface.SDChCgridGetHandling(this.GetItem(), ref handle);

            // Bit 0x02 of the handling value becomes the flag passed to NewPsuedoDialog; e.g. 0x08
            // gives false and 0x0A gives true.
            return this.NewPsuedoDialog(baseData, Convert.ToBoolean(handle & (UInt64)0x02));
        }

        /// <summary>
        /// Fill out the items from the menu if _now_ in the tree
        /// </summary>
        /// <param name="selfSymbolID"></param>
        /// <param name="parentHistory"></param>
        /// <param name="updateMenuTreePtr"></param>
        /// <returns>
        /// 0 all is OK
        /// </returns>
        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            // A zero symbol ID means "use the ID already stored". If that stored ID is also zero,
            // the method leaves the object untouched and still reports 0. Example: stored 42 and
            // argument 0 keep 42. Stored 42 and argument 7 store 7.
            if (selfSymbolID == 0)  // we are called by user. Complete the items with information
            {            // from the itembase
                if (this.SymbolID == 0)
                {
                    return 0;
                }
                else
                {
                    selfSymbolID = this.SymbolID;
                }
            }
            // Nothing else is filled for a grid here; its cells come only from InitialGridData.
            this.SymbolID = selfSymbolID;
            return 0;

        }

        /// <summary>
        /// Fills the size.
        /// </summary>
        public override void FillSize()
        {
            IntPtr hCitem = IntPtr.Zero;
            // mySize receives the native height and the variable named height receives the native
            // width; both fall back to 4 when their query fails.
            uint mySize = 4;
            UInt32 height = 4;
            hCitem = GetItem();

            // Each query is judged on its own, so a good height with a failed width gives the real
            // height and a width of 4.
            if (!(SDChCgridInterface.SDChCgridGetHeight(hCitem, ref mySize) == RETURNCODE.SUCCESS))
            {
                mySize = 4;
            }
            // The value stored in height here is the grid width and is used below as the
            // horizontal index.
            if (!(SDChCgridInterface.SDChCgridGetWidth(hCitem, ref height) == RETURNCODE.SUCCESS))
            {
                height = 4;
            }
            // The location is read, changed and assigned back through the property, so the setter
            // receives the new draw size.
            LeafData pieces = this.ObjectLocation;
            // Both native values are used directly as indexes into the SDCMacro size tables, so
            // they must lie inside those tables' bounds.
            pieces.DrawSize.xPoint = SDCMacro.HorizontalSizes[height];
            pieces.DrawSize.yPoint = SDCMacro.VerticalSizes[mySize];
            this.ObjectLocation = pieces;
        }

        /// <summary>
        /// Gets the grid handling.
        /// </summary>
        /// <param name="gridHandling">The grid handling.</param>
        /// <returns></returns>
        public RETURNCODE GetGridHandling(out UInt64 gridHandling)
        {
            // With no native item the method returns FAILURE and gridHandling stays 0x08;
            // otherwise the native call's result and value are passed through.
            IntPtr hCitem = GetItem();
            RETURNCODE lastOperation = RETURNCODE.FAILURE;
            gridHandling = (UInt64)0x08;
            if (hCitem != IntPtr.Zero)
            {
                lastOperation = SDChCgridInterface.SDChCgridGetHandling(hCitem, ref gridHandling);
            }
            return lastOperation;
        }

        /// <summary>
        /// Initials the grid data.
        /// </summary>
        /// <returns></returns>
        public RETURNCODE InitialGridData()
        {
            RETURNCODE lastOperation = RETURNCODE.SUCCESS;
            IntPtr hCitem = IntPtr.Zero;
            IntPtr vectorList = IntPtr.Zero;
            IntPtr vectorElement = IntPtr.Zero;

            Int32 VectorListSize = 0;
            Int32 localCellsize = 0;
            GridOrient OrientationLocal = GridOrient.gd_Unknown;
            Int32 cnt = 0;
            Int32 cloumnCnt = 0;
            IntPtr unicodePtr = IntPtr.Zero;
            string ansiString = string.Empty;
            IntPtr CgridColumnList = IntPtr.Zero;
            IntPtr cellElement = IntPtr.Zero;
            Int32 MaxColumnSize = 0;
            UInt32 symIDLocal = 0;
            IntPtr cItemBase = IntPtr.Zero;
            ValueVarientType valueType = ValueVarientType.invalid;
            SDCDrawBase newChild = null;
            List<GridCellInfo> gridcells = null;

            // Without a native item the lists and sizes are left as they are and FAILURE is
            // returned.
            hCitem = GetItem();
            if (hCitem == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            // The vector list pointer and its count come back together. A failed call or a count
            // of zero skips all filling; in the zero case the method still returns SUCCESS.
            lastOperation = SDChCgridInterface.SDChCgridGetVectorList(hCitem, ref vectorList, ref VectorListSize);
            if (lastOperation == RETURNCODE.SUCCESS && VectorListSize > 0)
            {
                // Rows are counted per vector, whatever the orientation reported next, so "row"
                // here always means vector index.
                this.RowSize = VectorListSize;
                if (RETURNCODE.SUCCESS ==
                    SDChCgridInterface.SDChCgridGetOrient(hCitem, ref OrientationLocal))
                {
                    this.GridOrientation = OrientationLocal;
                }
                // Each pass handles one vector: it updates ColumnSize, appends one header and
                // appends one row of cells, keeping the three in step.
                for (cnt = 0; cnt < VectorListSize; cnt++)
                {
                    vectorElement =
                     SDChCgridInterface.SDChCgridGetGridVectorListElement(vectorList, cnt);
                    CgridColumnList =
                         SDChCgridInterface.SDChCgridGetGridColumnList(vectorElement);
                    // This count limits the inner loop; the row that results can be shorter if
                    // some elements are of kinds the switch does not handle.
                    localCellsize = SDChCgridInterface.SDChCgridGetGridColumnListSize(CgridColumnList);
                    // The largest column count is found here and stored in ColumnSize.
                    if (localCellsize > MaxColumnSize)
                    {
                        MaxColumnSize = localCellsize;
                        this.ColumnSize = MaxColumnSize;
                    }
                    // The header pointer is read as UTF-16 with Marshal.PtrToStringUni, despite
                    // the variable's name.
                    unicodePtr =
                        SDChCgridInterface.SDChCgridGetHeaderString(vectorElement);
                    if (unicodePtr != IntPtr.Zero)
                    {
                        ansiString = Marshal.PtrToStringUni(unicodePtr);
                        if (!String.IsNullOrEmpty(ansiString))
                        {
                            if (!this.IsHasHeader)
                            {
                                this.IsHasHeader = true;
                            }
                        }
                    }
                    else
                    {
                        ansiString = String.Empty;
                    }
                    // A header is added for every vector, empty or not, so header and row indexes
                    // stay aligned.
                    this.GridHeaderList.Add(ansiString);
                    cloumnCnt = 0;
                    // Each vector gets a fresh cell list, which is appended to GridCellList only
                    // after all of its columns are processed.
                    gridcells = new List<GridCellInfo>();
                    cloumnCnt = 0;
                    for (; cloumnCnt < localCellsize; cloumnCnt++)
                    {
                        unicodePtr = IntPtr.Zero;
                        // Each cell starts with no text, no child drawing and state 0; the switch
                        // below fills it in and decides whether it is added at all.
                        GridCellInfo constructor = new GridCellInfo()
                        {
                            CellText = String.Empty,
                            CellBaseData = null,
                            State = (UInt32)0x000
                        };
                        cellElement = SDChCgridInterface.SDChCgridGetGridColumnListElement(CgridColumnList, cloumnCnt);
                        #region FILLStringData
                        valueType = ValueVarient.SDCCValueVarientGetValueType(cellElement);
                        // Every cell gets the same mask of text, variable and state bits; only
                        // password variables add one more bit later.
                        constructor.Mask = (UInt32)(GridCellInfo.GridCellInfoState.GCI_TEXT
                                              | GridCellInfo.GridCellInfoState.GCI_VARIABLE
                                              | GridCellInfo.GridCellInfoState.GCI_STATE);
                        // Value types without a case here, such as invalid, add no cell, so later
                        // elements of that vector move one column to the left.
                        switch (valueType)
                        {
                            // Constant numbers are shown as their formatted text and marked not
                            // editable; they never get a child drawing.
                            case ValueVarientType.isIntConst:
                                constructor.CellText = ValueVarient.GetFormattedIntConstValue(cellElement);
                                constructor.State =
                                    ((UInt32)GridCellInfo.GridCellInfoReadOnlyState.GCI_NOT_EDITABLE);
                                gridcells.Add(constructor);
                                break;
                            case ValueVarientType.isVeryLong:
                                constructor.CellText = ValueVarient.GetFormattedVeryLongValue(cellElement);
                                constructor.State =
                                    ((UInt32)GridCellInfo.GridCellInfoReadOnlyState.GCI_NOT_EDITABLE);
                                gridcells.Add(constructor);
                                break;
                            case ValueVarientType.isFloatConst:
                                constructor.CellText = ValueVarient.GetFormattedFloatConstValue(cellElement);
                                constructor.State =
                                    ((UInt32)GridCellInfo.GridCellInfoReadOnlyState.GCI_NOT_EDITABLE);
                                gridcells.Add(constructor);
                                break;
                            // Narrow and wide strings both go through GetAnsiString and both end
                            // up as read-only text.
                            case ValueVarientType.isString:
                                constructor.CellText = ValueVarient.GetAnsiString(cellElement);
                                constructor.State = ((UInt32)GridCellInfo.GridCellInfoReadOnlyState.GCI_NOT_EDITABLE);
                                gridcells.Add(constructor);
                                break;
                            case ValueVarientType.isWideString:
                                constructor.CellText = ValueVarient.GetAnsiString(cellElement);
                                constructor.State = ((UInt32)GridCellInfo.GridCellInfoReadOnlyState.GCI_NOT_EDITABLE);
                                gridcells.Add(constructor);
                                break;
                            case ValueVarientType.isBool:
                                // A zero value is shown as "FALSE" and any non-zero value as
                                // "TRUE".
                                if (ValueVarient.SDCCValueVarientIsZero(cellElement))
                                {
                                    constructor.CellText = "FALSE";
                                }
                                else
                                {
                                    constructor.CellText = "TRUE";
                                }
                                constructor.State =
                                    ((UInt32)GridCellInfo.GridCellInfoReadOnlyState.GCI_NOT_EDITABLE);
                                gridcells.Add(constructor);
                                break;
                            // A symbol reference is resolved against the current device. With no
                            // current device, cItemBase stays zero and the else branch below runs
                            // instead.
                            case ValueVarientType.isSymID:
                                symIDLocal = ValueVarient.SDCCValueVarientGetVariableSymbolID(cellElement);
                                cItemBase = IntPtr.Zero;
                                if (SDCInstance.CurrentSDCDLL.CurrentDevice != IntPtr.Zero)
                                {
                                    SDCDeviceInterface.SDChCddbDeviceGetItemBySymbolNumber(
                                        SDCInstance.CurrentSDCDLL.CurrentDevice,
                                        symIDLocal,
                                        ref cItemBase);
                                }
                                // Cleared for each cell, so every symbol cell gets its own new
                                // child; the null checks inside the cases are therefore always
                                // true.
                                newChild = null;
                                // Only resolved items of variable type go through the
                                // variable-type switch; any other item type, or a failed lookup,
                                // goes to the item-type switch.
                                if (cItemBase != IntPtr.Zero &&
                                    SDChCitemBaseInterface.SDChCitemBaseGetType(cItemBase) == itemType.iT_Variable)
                                {
                                    switch (SDChCVarInterface.SDChCVarVariableType(cItemBase))
                                    {
                                        // Plain value variables get an mds_var child, filled with
                                        // an mds_do_not_use history and no update tree, and are
                                        // marked as not needing an edit control.
                                        case variableType.vT_Integer:
                                        case variableType.vT_Unsigned:
                                        case variableType.vT_FloatgPt:
                                        case variableType.vT_Double:
                                        case variableType.vT_Ascii:
                                        case variableType.vT_PackedAscii:
                                        case variableType.vT_Password:
                                        case variableType.vT_HartDate:
                                        case variableType.vT_TimeValue:
                                            if (newChild == null)
                                            {
                                                newChild = this.NewDraw(menuItemDrawingStyles.mds_var);
                                            }
                                            newChild.FillSelf(symIDLocal,
                                                                new menuHist(menuItemDrawingStyles.mds_do_not_use),
                                                                  IntPtr.Zero);
                                            constructor.CellBaseData = newChild;
                                            // Password variables add GCI_PASSWORD to the mask
                                            // before the cell is added.
                                            if (SDChCVarInterface.SDChCVarVariableType(cItemBase) ==
                                                variableType.vT_Password)
                                            {
                                                constructor.Mask = constructor.Mask | (UInt32)GridCellInfo.GridCellInfoState.GCI_PASSWORD;
                                            }
                                            constructor.CellText = string.Empty;
                                            constructor.CellEditType = (Int32)needEditControl.NOT_NEEDED; // editbox
                                            gridcells.Add(constructor);
                                            constructor.Mask = constructor.Mask & ~(UInt32)GridCellInfo.GridCellInfoState.GCI_PASSWORD;
                                            break;
                                        // Bit-enumerated variables get an mds_bitenum child,
                                        // filled with a grid history, and are marked as not
                                        // editable.
                                        case variableType.vT_BitEnumerated:
                                            if (newChild == null)
                                            {
                                                newChild = this.NewDraw(menuItemDrawingStyles.mds_bitenum);
                                            }
                                            newChild.FillSelf(symIDLocal,
                                                                  new menuHist(menuItemDrawingStyles.mds_grid),
                                                                  IntPtr.Zero);
                                            constructor.CellBaseData = newChild;
                                            constructor.CellText = string.Empty;
                                            constructor.CellEditType = (Int32)needEditControl.DO_NOT_EDIT; // not applicable
                                            gridcells.Add(constructor);
                                            break;
                                        // Enumerated variables get a child created, filled and
                                        // stored in a new cell.
                                        case variableType.vT_Enumerated:  // no check off
                                            if (newChild == null)
                                            {
                                                newChild = this.NewDraw(menuItemDrawingStyles.mds_enum);
                                            }
                                            newChild.FillSelf(symIDLocal,
                                                              new menuHist(menuItemDrawingStyles.mds_grid),
                                                              IntPtr.Zero);
                                            constructor.CellBaseData = newChild;
                                            constructor.CellText = string.Empty;
                                            constructor.CellEditType = (Int32)needEditControl.NEEDED_ENTER; // combobox
                                            gridcells.Add(constructor);
                                            break;
                                        // Index variables are handled like enumerated ones: a
                                        // child of their own style, a grid history, and an edit
                                        // type that needs enter.
                                        case variableType.vT_Index:
                                            if (newChild == null)
                                            {
                                                newChild = this.NewDraw(menuItemDrawingStyles.mds_index);
                                            }
                                            newChild.FillSelf(symIDLocal,
                                                              new menuHist(menuItemDrawingStyles.mds_grid),
                                                              IntPtr.Zero);
                                            constructor.CellBaseData = newChild;
                                            constructor.CellText = string.Empty;
                                            constructor.CellEditType = (Int32)needEditControl.NEEDED_ENTER; // combobox
                                            gridcells.Add(constructor);
                                            break;
                                    }
                                }
                                else
                                {
                                    // Non-variable items map to their own drawing styles; item
                                    // types not listed here, like variable types not listed above,
                                    // add no cell.
                                    switch (SDChCitemBaseInterface.SDChCitemBaseGetType(cItemBase))
                                    {
                                        // Method, menu, edit-display, grid, scope and image
                                        // children leave CellEditType at its default and use an
                                        // mds_do_not_use history.
                                        case itemType.iT_Method:
                                            if (newChild == null)
                                            {
                                                newChild = this.NewDraw(menuItemDrawingStyles.mds_method);
                                            }
                                            newChild.FillSelf(symIDLocal,
                                                                     new menuHist(menuItemDrawingStyles.mds_do_not_use),
                                                                     IntPtr.Zero);
                                            constructor.CellBaseData = newChild;
                                            constructor.CellText = string.Empty;
                                            gridcells.Add(constructor);
                                            break;
                                        case itemType.iT_Menu:
                                            if (newChild == null)
                                            {
                                                newChild = this.NewDraw(menuItemDrawingStyles.mds_menu);
                                            }
                                            newChild.FillSelf(symIDLocal,
                                                               new menuHist(menuItemDrawingStyles.mds_do_not_use),
                                                                 IntPtr.Zero);
                                            constructor.CellBaseData = newChild;
                                            constructor.CellText = string.Empty;
                                            gridcells.Add(constructor);
                                            break;
                                        case itemType.iT_EditDisplay:
                                            if (newChild == null)
                                            {
                                                newChild = this.NewDraw(menuItemDrawingStyles.mds_edDisp);
                                            }
                                            newChild.FillSelf(symIDLocal,
                                                               new menuHist(menuItemDrawingStyles.mds_do_not_use),
                                                                 IntPtr.Zero);
                                            constructor.CellBaseData = newChild;
                                            constructor.CellText = string.Empty;
                                            gridcells.Add(constructor);
                                            break;
                                        // A grid item inside a cell becomes a nested SDCDrawGrid
                                        // child, filled only by symbol ID here; its own cells are
                                        // not loaded by this call.
                                        case itemType.iT_Grid:
                                            if (newChild == null)
                                            {
                                                newChild = this.NewDraw(menuItemDrawingStyles.mds_grid);
                                            }
                                            newChild.FillSelf(symIDLocal,
                                                                  new menuHist(menuItemDrawingStyles.mds_do_not_use),
                                                                    IntPtr.Zero);
                                            constructor.CellBaseData = newChild;
                                            constructor.CellText = string.Empty;
                                            gridcells.Add(constructor);
                                            break;
                                        // Charts and graphs share the mds_scope style, so both
                                        // become scope drawings.
                                        case itemType.iT_Chart:
                                        case itemType.iT_Graph:
                                            if (newChild == null)
                                            {
                                                newChild = this.NewDraw(menuItemDrawingStyles.mds_scope);
                                            }
                                            newChild.FillSelf(symIDLocal,
                                                                  new menuHist(menuItemDrawingStyles.mds_do_not_use),
                                                                    IntPtr.Zero);
                                            constructor.CellBaseData = newChild;
                                            constructor.CellText = string.Empty;
                                            gridcells.Add(constructor);
                                            break;
                                        case itemType.iT_Image:
                                            if (newChild == null)
                                            {
                                                newChild = this.NewDraw(menuItemDrawingStyles.mds_image);
                                            }
                                            newChild.FillSelf(symIDLocal,
                                                             new menuHist(menuItemDrawingStyles.mds_do_not_use),
                                                                IntPtr.Zero);
                                            constructor.CellBaseData = newChild;
                                            constructor.CellText = string.Empty;
                                            gridcells.Add(constructor);
                                            break;
                                    }
                                }

                                break;

                        }

                        #endregion
                    }
                    // The row is appended even if it is empty, so GridCellList.Count keeps
                    // matching the number of vectors processed.
                    GridCellList.Add(gridcells);
                }
            }
            // Reports only the vector-list call; failed symbol lookups or skipped cells do not
            // change the result.
            return lastOperation;
        }

        /// <summary>
        /// Updates the specified update type.
        /// </summary>
        /// <param name="updateType">Type of the update.</param>
        /// <param name="symbolID">The symbol ID.</param>
        /// <returns>
        /// <c>true</c> if the command routed down.
        /// </returns>
        public override bool Update(UpdateType updateType, int symbolID)
        {
            bool returnValue = false;

            // A grid adds nothing of its own to an update and returns whatever TriggerUpdate
            // reports.
            returnValue = this.TriggerUpdate(updateType, symbolID);

            return returnValue;
        }

        /// <summary>
        /// Stales the dynamics.
        /// </summary>
        public override void StaleDynamics()
        {
            // Only cells that hold a child drawing are visited further; text-only constant cells
            // have nothing to mark.
            SDCDrawBase cellBase = null;
            foreach (List<GridCellInfo> infoList in GridCellList)
            {
                foreach (GridCellInfo cellLocal in infoList)
                {
                    cellBase = cellLocal.CellBaseData as SDCDrawBase;
                    if (cellBase != null)
                    {
                        // Each child handles staleness in its own way, so a nested grid cell
                        // passes this on to its own cells in turn.
                        cellBase.StaleDynamics();
                    }
                }
            }//end foreach
        }
    } // end class SDCDrawGrid
} 
