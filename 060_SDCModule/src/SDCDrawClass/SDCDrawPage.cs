/*
 * A page-style layout draw object: FillSize delegates to MenuSize, and Rebuild does nothing and
 * returns false.
 */
using SelreFen.IO.Log;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawPage : SDCDrawLayout
    {
        public SDCDrawPage(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_page, parentDrawBase)
        {
        }

        public override void FillSize()
        {
            MenuSize();
        }

        public override bool Rebuild(int symbolID)
        {
            return false;
        }
    }
}
