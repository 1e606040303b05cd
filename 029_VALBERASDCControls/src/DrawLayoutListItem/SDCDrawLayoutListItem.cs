using SDCModule.SDCDrawClass;
using VALBERA.SDCControls.DrawBaseListItem;

namespace VALBERA.SDCControls.DrawLayoutListItem
{
    /// <summary>
    /// A list item that shows a container of the DD menu tree (dialog, table, ...); tapping it
    /// opens the container's items.
    /// </summary>
    public class SDCDrawLayoutListItem : SDCDrawBaseListItem
    {
        public SDCDrawLayoutListItem()
            : base()
        {
        }

        public SDCDrawLayoutListItem(SDCDrawLayout ddData)
            : this()
        {
            this.ddDrawData = ddData;
            if (ddData != null && !ddData.IsDisposed)
            {
                this.HeadText = ddData.GetLabel();
            }
        }

        /// <summary>
        /// The container was rebuilt by the engine: its label is read again.
        /// </summary>
        public virtual void Rebuild()
        {
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                this.HeadText = ddDrawData.GetLabel();
                UpdateListItem();
            }
        }
    }
}
