using SDCModule.SDCDrawClass;
using VALBERA.SDCControls.DrawBaseListItem;
using VALBERA.SDCControls.DrawLayoutListItem;

namespace VALBERA.SDCControls.BaseComponent
{
    /// <summary>
    /// Makes the list item that shows a drawn item of the DD menu tree and adds it to a page
    /// grid: a constant string as a text row, a dialog as a row that opens the dialog, and any
    /// other container (menu, window, group, table, ...) as a row that opens its items.
    /// </summary>
    public static class SDCDynamicControlsBuilder
    {
        /// <summary>
        /// False when the drawn item is gone or has no kind of row here, or the grid refused it.
        /// </summary>
        public static bool CreateDynamicControl(ucSDCDrawBasePageGrid grid, SDCDrawBase drawData)
        {
            if (grid == null || drawData == null || drawData.IsDisposed)
            {
                return false;
            }
            SDCDrawBaseListItem item = null;
            if (drawData is SDCDrawString)
            {
                item = new SDCDrawStringListItem((SDCDrawString)drawData);
            }
            else if (drawData is SDCDrawDialog)
            {
                item = new SDCDrawDialogListItem((SDCDrawDialog)drawData);
            }
            else if (drawData is SDCDrawLayout)
            {
                item = new SDCDrawTableListItem((SDCDrawLayout)drawData);
            }
            if (item == null)
            {
                return false;
            }
            if (!grid.AddItem(item))
            {
                item.Dispose();
                return false;
            }
            return true;
        }
    }
}
