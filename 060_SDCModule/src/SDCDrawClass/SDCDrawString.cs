using System;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// A constant string of the DD menu tree.
    /// </summary>
    public class SDCDrawString : SDCDrawBase
    {
        public SDCDrawString(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_constString, parentDrawBase)
        {
        }

        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            // A zero ID keeps the SymbolID already set.
            if (selfSymbolID != 0)
            {
                this.SymbolID = selfSymbolID;
            }
            return 1;
        }

        public override void StaleDynamics()
        {
        }
    }
}
