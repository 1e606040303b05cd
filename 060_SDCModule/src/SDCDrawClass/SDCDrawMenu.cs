using System;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// A menu of the DD menu tree: a layout sized like a menu.
    /// </summary>
    public class SDCDrawMenu : SDCDrawLayout
    {
        public SDCDrawMenu(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_menu, parentDrawBase)
        {
        }

        public override void FillSize()
        {
            MenuSize();
        }
    }
}
