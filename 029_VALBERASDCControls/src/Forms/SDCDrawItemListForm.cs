using System.Drawing;
using SDCModule.SDCDrawClass;
using VALBERA.SDCControls.BaseComponent;

namespace VALBERA.SDCControls.Forms
{
    /// <summary>
    /// A screen listing the items of a container of the DD menu tree (menu, dialog, table, ...)
    /// in a page grid under the title bar; tapping an item opens it. A submenu takes the
    /// container's label as its title; other screens set their own.
    /// </summary>
    public class SDCDrawItemListForm : SDCBaseForm
    {
        protected ucSDCDrawBasePageGrid subItemListBox;
        protected SDCDrawBase listData;
        protected bool isSubMenu;

        public SDCDrawItemListForm(SDCDrawBase listData, bool isSubMenu)
            : base()
        {
            this.listData = listData;
            this.isSubMenu = isSubMenu;
            this.subItemListBox = new ucSDCDrawBasePageGrid();
            this.SuspendLayout();
            this.subItemListBox.Name = "subItemListBox";
            this.subItemListBox.Location = new Point(0, this.titleBar.Bottom);
            this.subItemListBox.Size = new Size(480, this.sdcToolBar.Top - this.titleBar.Bottom);
            this.Controls.Add(this.subItemListBox);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Fills the list from the container's drawn items; false when there is nothing to list.
        /// </summary>
        public override bool InitialForm()
        {
            if (listData == null || listData.IsDisposed || !base.InitialForm())
            {
                return false;
            }
            if (isSubMenu)
            {
                Title = listData.GetLabel();
            }
            subItemListBox.ParentNodeData = listData;
            return subItemListBox.GenerateSubItemList();
        }
    }
}
