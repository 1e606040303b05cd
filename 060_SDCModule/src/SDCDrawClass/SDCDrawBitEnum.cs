using System;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// A bit-enumerated variable: a layout whose children are its bits.
    /// </summary>
    public class SDCDrawBitEnum : SDCDrawLayout
    {
        public SDCDrawBitEnum(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_bitenum, parentDrawBase)
        {
        }

        public override void FillSize()
        {
            MenuSize();
        }
    }
}
