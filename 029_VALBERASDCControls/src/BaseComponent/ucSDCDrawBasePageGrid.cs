/*
 * A paged grid that builds its list items from the child nodes of ParentNodeData and keeps
 * SDCDrawBaseDic, a map from each item's SymbolID to its position in SDCItemList, in step with
 * that list. GenerateSubItemList passes each child node with this grid to
 * SDCDynamicControlsBuilder.CreateDynamicControl. AddItem records the item's position and,
 * depending on the node's DisplayType, subscribes to its update, delete and rebuild events. Each
 * of those events carries a SymbolID, which GetListItem resolves through the map to the matching
 * item. RemoveItem unsubscribes, drops the entry and shifts later positions down, while
 * RemoveAllItems and the Disposed handler clear the list and the map together.
 */
namespace VALBERA.SDCControls.BaseComponent
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using SDCModule;
    using SDCModule.SDCDrawClass;
    using VALBERA.SDCControls.DrawBaseListItem;
    using VALBERA.SDCControls.DrawLayoutListItem;
    using VALBERA.SDCControls.Forms;
    using SelreFen.IO.Log;
    using VALBERA.Windows;

    public class ucSDCDrawBasePageGrid : ucSDCBasePageGrid<SDCDrawBaseListItem>
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Source of the child nodes for GenerateSubItemList; the Disposed handler sets it back to
        /// null.
        /// </summary>
        public SDCDrawBase ParentNodeData { get; set; }
        /// <summary>
        /// Maps a node's SymbolID to its index in SDCItemList; only items whose node has a non-zero
        /// SymbolID get an entry.
        /// </summary>
        public Dictionary<uint, uint> SDCDrawBaseDic { get; set; }
        /// <summary>
        /// Set to 1 once a tapped item's handler returns; in the shown code only the constructor
        /// sets it back to 0.
        /// </summary>
        public byte subFormExitFlag = 0;
        public ucSDCDrawBasePageGrid()
        {
            components = null;
            subFormExitFlag = 0;
            InitializeComponent();
            SDCDrawBaseDic = new Dictionary<uint, uint>();
            this.SuspendLayout();
            // The draw and click callbacks are installed while layout is suspended, so no layout
            // pass runs with them half set.
            OnDrawItem = PageList_OnDrawItem;
            OnItemClicked = PageList_OnItemClicked;
            this.ResumeLayout();
            // On disposal the parent reference is dropped and every item is removed, which also
            // empties the SymbolID map.
            this.Disposed += new EventHandler(this.ucSDCRoundRectPageGrid_Disposed);
        }

        void ucSDCRoundRectPageGrid_Disposed(object sender, EventArgs e)
        {
            ParentNodeData = null;
            RemoveAllItems();
        }

        /// <summary>
        /// Generate sub items
        /// </summary>
        /// <returns>Does it have items</returns>
        public virtual bool GenerateSubItemList()
        {
            // Becomes true if at least one child node produced a control.
            bool hasItem = false;
            this.SuspendLayout();
            if ((ParentNodeData != null) && (ParentNodeData.DrawList != null))
            {
                foreach (SDCDrawBase l in ParentNodeData.DrawList)
                {
                    // Each child is built inside its own try block, so a node that throws is
                    // logged and skipped and the remaining nodes are still built.
                    try
                    {
                        if (SDCDynamicControlsBuilder.CreateDynamicControl(this, l))
                        {
                            hasItem = true;
                        }
                    }
                    catch (Exception e)
                    {
                        LogHelper.WriteDebug(this.GetType(), "GenerateSubItemList() err :" + e.Message);
                    }
                }
            }
            else
            {
                if (ParentNodeData == null)
                    LogHelper.WriteDebug(this.GetType(), "===ParentNodeData is null===");
                else
                    LogHelper.WriteDebug(this.GetType(), "===ParentNodeData.DrawList is null===");
            }

            // TotalItemCount is taken from the list as it stands, so with a null parent or
            // DrawList it reflects whatever items were already present.
            this.TotalItemCount = this.SDCItemList.Count;
            this.ResumeLayout();
            return hasItem;
        }

        public override bool AddItem(SDCDrawBaseListItem item)
        {
            bool res = false;
            try
            {
                if (base.AddItem(item))
                {
                    // Returns false even when the base added the item if the node is null or its
                    // SymbolID is 0; the item stays in the list but gets no map entry and no event
                    // subscriptions.
                    if ((item.ddDrawData != null) && (item.ddDrawData.SymbolID != 0))
                    {
                        // The position stored is the last index of the list, e.g. the third item
                        // added is stored as 2; Dictionary.Add throws on a repeated SymbolID, and
                        // the catch below logs that and returns false.
                        this.SDCDrawBaseDic.Add(item.ddDrawData.SymbolID, (uint)(SDCItemList.Count - 1));
                        RegisterDDDrawDataEvents(item.ddDrawData);
                        // Removing before adding leaves exactly one subscription even when the
                        // same item is added more than once.
                        item.OnUpdatePageGrid -= item_OnUpdatePageGrid;
                        item.OnUpdatePageGrid += item_OnUpdatePageGrid;
                        res = true;
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteDebug(this.GetType(), "AddItem() err :" + e.Message);
            }
            return res;
        }

        /// <summary>
        /// Removes item
        /// </summary>
        /// <param name="item">Item to delete</param>
        /// <returns>Index, if found, or a negative value</returns>
        public override int RemoveItem(SDCDrawBaseListItem item)
        {
            int index = base.RemoveItem(item);
            if (index >= 0)
            {
                // Handlers are detached before the item is disposed at the end of this block.
                item.OnUpdatePageGrid -= item_OnUpdatePageGrid;
                UnRegisterDDDrawDataEvents(item.ddDrawData);
                this.SDCDrawBaseDic.Remove(item.ddDrawData.SymbolID);
                // After a removal every entry past the removed index is shifted, so the
                // stored positions past it are moved down by one.
                List<uint> tmp = SDCDrawBaseDic.Keys.ToList();
                // After a removal the map should hold exactly one entry per remaining list item; a
                // mismatch is only logged.
                if (tmp.Count != SDCItemList.Count)
                    LogHelper.WriteFatal(this.GetType(), "SDCListItem count inconsist with Dic Count!!");
                // Key order does not matter here; each stored position is checked on its own,
                // so with index 2 removed, positions 3 and 4 become 2 and 3.
                for (int i = 0; i < tmp.Count; i++)
                {
                    uint Key = tmp[i];
                    if (SDCDrawBaseDic.ContainsKey(Key))
                    {
                        if (SDCDrawBaseDic[Key] > (uint)index)
                            SDCDrawBaseDic[Key] = SDCDrawBaseDic[Key] - 1;
                    }
                    else
                        LogHelper.WriteFatal(this.GetType(),"Dic Miss SDCListItem Key!!");
                }
                // RemoveItem disposes the item itself, so callers must not reuse it afterwards.
                item.Dispose();
            }
            return index;
        }

        public override void RemoveAllItems()
        {
            base.RemoveAllItems();
            this.SDCDrawBaseDic.Clear();
        }

        /// <summary>
        /// Get this item position in the dictionary
        /// </summary>
        /// <param name="symbolID">SymbolID resulting in control trying to ask for </param>
        /// <returns>Item</returns>
        protected SDCDrawBaseListItem GetListItem(int symbolID)
        {
            SDCDrawBaseListItem pos = null;
            // Yields null when the grid is disposed or the SymbolID is 0 or negative.
            if ((!this.IsDisposed) && (symbolID > 0))
            {
                // The bounds check keeps a stored position that is no longer inside the list from
                // indexing past its end.
                if ((SDCDrawBaseDic.ContainsKey((uint)symbolID)) && (SDCItemList.Count > SDCDrawBaseDic[(uint)symbolID]))
                {
                    pos = SDCItemList[(int)SDCDrawBaseDic[(uint)symbolID]];
                }
            }
            return pos;
        }

        protected bool UpdateListItem(UpdateType updateType,int symbolID)
        {
            // Returns false when no item is mapped to the SymbolID; otherwise the item's own
            // Update result is passed back.
            SDCDrawBaseListItem item = GetListItem(symbolID);
            if (item == null)
            {
                return false;
            }
            
            return item.Update(updateType,symbolID);
        }

        protected void DeleteElement(int symbolID)
        {
            SDCDrawBaseListItem item = GetListItem(symbolID);
            if (item == null)
                return;
            // RemoveItem also unsubscribes the node and shifts the positions of later items.
            RemoveItem(item);
            // Refresh runs only when the item's index lies strictly inside the current page's
            // range, e.g. with ItemsPerPage 10 and page 1, indexes 11 to 19 refresh and 10 does
            // not.
            if ((item.Index > CurrentPageIndex * ItemsPerPage) && (item.Index < (CurrentPageIndex + 1) * ItemsPerPage))
                Refresh();
            item.Dispose();
            item = null;
            return;
        }

        protected void RebuildListItem(int symbolID)
        {
            // Only layout items can be rebuilt; a SymbolID mapped to any other item type is
            // ignored.
            SDCDrawLayoutListItem itex = GetListItem(symbolID) as SDCDrawLayoutListItem;
            if (itex == null)
            {
                return;
            }
            itex.Rebuild();
            
        }

        #region Events

        private void PageList_OnDrawItem(Graphics g, SDCDrawBaseListItem obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // The flag is true only for a node that is not read-only in real time and is neither a
            // layout nor an image.
            bool IsRead = (!(obj.ddDrawData.IsReadOnlyRealTime()))
                && (!(obj.ddDrawData is SDCDrawLayout)) && (!(obj.ddDrawData is SDCDrawImage));
            // The last argument is true when a full further row fits below this one, e.g. with
            // Height 400 and rows 50 high, an item whose bottom is at 350 or less.
            SDCUIHelper.DrawNormalItem(g, itemRect, obj.HeadText, null, obj.UnitText, obj.TailText,
                                       obj.ItemStyle, IsRead, obj.Checked, obj.IsDynamic,
                                       (itemRect.Bottom <= this.Height - itemRect.Height));
        }

        protected virtual void PageList_OnItemClicked(SDCDrawBaseListItem obj)
        {
            // Taps are ignored on disabled items and while the grid is locked.
            if (obj.Enabled && (!this.Locked))
            {
                obj.SDCListItem_Tapped(this, null);
                subFormExitFlag = 1;
            }
        }

        public void item_OnUpdatePageGrid()
        {
            if (!IsDisposed)
            {
                // Whenever any item raises OnUpdatePageGrid, every item that is not disposed
                // rereads its value; -1 is passed in place of a particular SymbolID.
                foreach (SDCDrawBaseListItem item in SDCItemList)
                {
                    if (!item.IsDisposed)
                    {
                        item.Update(UpdateType.ReadModifyValue, -1);
                    }
                }
            }
        }

        #endregion

        #region Event Delegates

        #region RegisterDDDrawDataEvents

        protected void RegisterDDDrawDataEvents(SDCDrawBase ddDrawData)
        {
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                // Container-like styles get rebuild and delete handlers, where the rebuild handler
                // attaches only to SDCDrawLayout nodes. Value styles get update and delete
                // handlers, EditDisplay and Method get delete only, and any other style gets none.
                switch (ddDrawData.DisplayType)
                {
                    case menuItemDrawingStyles.eMenuItemDrawAsGroup:
                    case menuItemDrawingStyles.eMenuItemDrawAsMenuItem:
                    case menuItemDrawingStyles.eMenuItemDrawAsComboBox:
                    case menuItemDrawingStyles.eMenuItemDrawAsListBox:
                    case menuItemDrawingStyles.eMenuItemDrawAsMenuButton:
                    case menuItemDrawingStyles.eMenuItemDrawBoth:
                    case menuItemDrawingStyles.eMenuItemDrawAsMultiSelectListBox:
                    case menuItemDrawingStyles.eMenuItemDrawAsRadioButton:
                        RegisterRebuildEvent(ddDrawData);
                        RegisterDeleteElementEvent(ddDrawData);
                        break;
                    case menuItemDrawingStyles.eMenuItemDrawAsVoice:
                        RegisterUpdateEvent(ddDrawData);
                        RegisterDeleteElementEvent(ddDrawData);
                        break;
                    case menuItemDrawingStyles.eMenuItemDrawAsNumeric:
                        RegisterUpdateEvent(ddDrawData);
                        RegisterDeleteElementEvent(ddDrawData);
                        break;
                    case menuItemDrawingStyles.eMenuItemDrawAsTransaction:
                        RegisterUpdateEvent(ddDrawData);
                        RegisterDeleteElementEvent(ddDrawData);
                        break;
                    case menuItemDrawingStyles.eMenuItemDrawAsEditDisplay:
                        RegisterDeleteElementEvent(ddDrawData);
                        break;
                    case menuItemDrawingStyles.eMenuItemDrawAsDateTime:
                        RegisterUpdateEvent(ddDrawData);
                        RegisterDeleteElementEvent(ddDrawData);
                        break;
                    case menuItemDrawingStyles.eMenuItemDrawAsScale:
                        RegisterUpdateEvent(ddDrawData);
                        RegisterDeleteElementEvent(ddDrawData);
                        break;
                    case menuItemDrawingStyles.eMenuItemDrawAsText:
                        RegisterUpdateEvent(ddDrawData);
                        RegisterDeleteElementEvent(ddDrawData);
                        break;
                    case menuItemDrawingStyles.eMenuItemDrawAsImage:
                        RegisterUpdateEvent(ddDrawData);
                        RegisterDeleteElementEvent(ddDrawData);
                        break;
                    case menuItemDrawingStyles.eMenuItemDrawAsMethod:
                        RegisterDeleteElementEvent(ddDrawData);
                        break;
                }
            }
        }

        protected void UnRegisterDDDrawDataEvents(SDCDrawBase ddDrawData)
        {
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                // All three handlers are removed whatever the style, since removing a handler that
                // was never attached leaves a standard event unchanged.
                UnRegisterDeleteElementEvent(ddDrawData);
                UnRegisterRebuildEvent(ddDrawData);
                UnRegisterUpdateEvent(ddDrawData);
            }
        }
        #endregion

        #region SDCUpdateEvent

        protected void RegisterUpdateEvent(SDCDrawBase ddDrawData)
        {
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                // Removing before adding keeps a single subscription when the same node is
                // registered again.
                ddDrawData.SDCControlUpdateEvent -= SDCUpdateHelper;
                ddDrawData.SDCControlUpdateEvent += SDCUpdateHelper;
            }
        }

        protected void UnRegisterUpdateEvent(SDCDrawBase ddDrawData)
        {
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                ddDrawData.SDCControlUpdateEvent -= SDCUpdateHelper;
            }
        }

        protected bool SDCUpdateHelper(UpdateType updateType, int symbolID)
        {
            return UpdateListItem(updateType, symbolID);
        }

        #endregion

        #region SDCDeleteEvent

        protected void RegisterDeleteElementEvent(SDCDrawBase ddDrawData)
        {
            // This check uses the grid's disposed state, whereas the other register methods check
            // whether the node is disposed.
            if (ddDrawData != null && !this.IsDisposed)
            {
                ddDrawData.SDCControlDeleteElementEvent -= SDCDeleteElementHelper;
                ddDrawData.SDCControlDeleteElementEvent += SDCDeleteElementHelper;
            }
        }

        protected void UnRegisterDeleteElementEvent(SDCDrawBase ddDrawData)
        {
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                ddDrawData.SDCControlDeleteElementEvent -= SDCDeleteElementHelper;
            }
        }

        protected void SDCDeleteElementHelper(uint symbolID)
        {
            // A SymbolID above int.MaxValue turns negative in this cast and is then ignored by
            // GetListItem.
            DeleteElement((int)symbolID);
        }

        #endregion

        #region SDCRebuildEvent

        protected void RegisterRebuildEvent(SDCDrawBase ddDrawData)
        {
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                SDCDrawLayout tmp = ddDrawData as SDCDrawLayout;
                if (tmp != null)
                {
                    tmp.SDCContainerRebuildEvent -= SDCRebuildHelper;
                    tmp.SDCContainerRebuildEvent += SDCRebuildHelper;
                }
            }
        }

        protected void UnRegisterRebuildEvent(SDCDrawBase ddDrawData)
        {
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                SDCDrawLayout tmp = ddDrawData as SDCDrawLayout;
                if (tmp != null)
                {
                    tmp.SDCContainerRebuildEvent -= SDCRebuildHelper;
                }
            }
        }

        public void SDCRebuildHelper(int symbolID)
        {
            // Invoke runs the rebuild on the thread that owns the grid and blocks the caller until
            // it has finished.
            this.Invoke(new VALBERA.SDCControls.Forms.MethodInvoker(() =>
            {
                RebuildListItem(symbolID);
            }));
        }
        #endregion 
        #endregion
    }
}
