using System;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// An index variable of the DD menu tree, shown as the text of the element it selects.
    /// </summary>
    public class SDCDrawIndex : SDCDrawVariable
    {
        public SDCDrawIndex(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_index, parentDrawBase)
        {
        }

        public override string GetDisplayValueWithoutUnit()
        {
            string indexString;
            SDChCVarInterface.GethCindexDisplayValue(this.GetItem(), out indexString);
            return indexString;
        }
    }
}
