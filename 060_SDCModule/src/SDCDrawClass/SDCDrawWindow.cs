using System;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// A window of the DD menu tree: a layout sized like a menu.
    /// </summary>
    public class SDCDrawWindow : SDCDrawLayout
    {
        public SDCDrawWindow(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_window, parentDrawBase)
        {
        }

        public override void FillSize()
        {
            MenuSize();
        }
    }
}
