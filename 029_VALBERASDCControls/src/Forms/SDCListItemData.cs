namespace VALBERA.SDCControls.Forms
{
    /// <summary>
    /// An item of the SDC list grids (ucSDCBasePageGrid): a list item with its place in the
    /// grid, a check mark, a unit text and a dynamic mark. A change of these asks the grid,
    /// through OnUpdateListItem, to repaint the item.
    /// </summary>
    public class SDCListItemData : SDCListItem
    {
        private bool isChecked = false;
        private bool isDynamic = false;
        private string unitText = string.Empty;

        /// <summary>
        /// Raised with the item's Index when the item needs repainting.
        /// </summary>
        public event OnUpdateListItemEventHandler OnUpdateListItem;

        /// <summary>
        /// The item's position in its grid's list (the grid keeps it current).
        /// </summary>
        public int Index { get; set; }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    UpdateListItem();
                }
            }
        }

        /// <summary>
        /// Whether the value is a dynamic one read from the device.
        /// </summary>
        public bool IsDynamic
        {
            get { return isDynamic; }
            set
            {
                if (isDynamic != value)
                {
                    isDynamic = value;
                    UpdateListItem();
                }
            }
        }

        public string UnitText
        {
            get { return unitText; }
            set
            {
                if (unitText != value)
                {
                    unitText = value ?? string.Empty;
                    UpdateListItem();
                }
            }
        }

        protected void UpdateListItem()
        {
            if (OnUpdateListItem != null)
            {
                OnUpdateListItem(Index);
            }
        }
    }
}
