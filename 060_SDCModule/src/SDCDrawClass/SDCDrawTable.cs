using System;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// A table of the DD menu tree: a layout sized like a menu.
    /// </summary>
    public class SDCDrawTable : SDCDrawLayout
    {
        public SDCDrawTable(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_table, parentDrawBase)
        {
        }

        public override void FillSize()
        {
            MenuSize();
        }
    }
}
