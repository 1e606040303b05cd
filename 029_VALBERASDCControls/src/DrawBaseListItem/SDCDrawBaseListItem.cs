using System;
using SDCModule;
using SDCModule.SDCDrawClass;
using VALBERA.SDCControls.Forms;

namespace VALBERA.SDCControls.DrawBaseListItem
{
    /// <summary>
    /// Asks a page grid to refresh all its items.
    /// </summary>
    public delegate void OnUpdatePageGridEventHandler();

    /// <summary>
    /// A list item that shows one drawn item of the DD menu tree (ddDrawData): its label as the
    /// head text and its value as the tail text.
    /// </summary>
    public class SDCDrawBaseListItem : SDCListItemData
    {
        /// <summary>
        /// The drawn item shown; null once the list item is disposed.
        /// </summary>
        public SDCDrawBase ddDrawData { get; protected set; }

        public event OnUpdatePageGridEventHandler OnUpdatePageGrid;

        public SDCDrawBaseListItem()
            : base()
        {
        }

        /// <summary>
        /// What a tap on the item does; the kinds of item that open something override it.
        /// </summary>
        public virtual void SDCListItem_Tapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reads the label and value of the drawn item again. -1 matches every symbol; another
        /// ID must be the drawn item's. False when nothing was read.
        /// </summary>
        public virtual bool Update(UpdateType updateType, int symbolID)
        {
            if (ddDrawData == null || ddDrawData.IsDisposed || (symbolID != -1 && symbolID != ddDrawData.SymbolID))
            {
                return false;
            }
            if (updateType == UpdateType.LABEL_UPDATE || updateType == UpdateType.RANGE_UPDATE)
            {
                this.HeadText = ddDrawData.GetLabel();
            }
            if (updateType != UpdateType.LABEL_UPDATE)
            {
                this.TailText = ddDrawData.GetDisplayValue();
            }
            UpdateListItem();
            return true;
        }
    }
}
