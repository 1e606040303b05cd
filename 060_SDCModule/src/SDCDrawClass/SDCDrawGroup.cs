using System;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// A group of the DD menu tree: a layout sized like a menu.
    /// </summary>
    public class SDCDrawGroup : SDCDrawLayout
    {
        public SDCDrawGroup(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_group, parentDrawBase)
        {
        }

        public override void FillSize()
        {
            MenuSize();
        }
    }
}
