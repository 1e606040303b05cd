using System;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// A variable of the DD menu tree, shown as its value and unit.
    /// </summary>
    public class SDCDrawVariable : SDCDrawBase
    {
        public SDCDrawVariable(SDCDrawBase parentDrawBase)
            : this(menuItemDrawingStyles.mds_var, parentDrawBase)
        {
        }

        protected SDCDrawVariable(menuItemDrawingStyles drawType, SDCDrawBase parentDrawBase)
            : base(drawType, parentDrawBase)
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

        /// <summary>
        /// The value and its unit joined with a space, e.g. "12.5 mA"; the value alone when the
        /// unit is empty.
        /// </summary>
        public override string GetDisplayValue()
        {
            return (GetDisplayValueWithoutUnit() + " " + GetUnit()).Trim();
        }

        public virtual string GetDisplayValueWithoutUnit()
        {
            IntPtr item = this.GetItem();
            return item == IntPtr.Zero ? string.Empty : SDChCVarInterface.hCVarGetValidDisplayValueString(item);
        }

        public string GetUnit()
        {
            IntPtr item = this.GetItem();
            return item == IntPtr.Zero ? string.Empty : SDChCVarInterface.hCVarGetUnitString(item);
        }

        public override void StaleDynamics()
        {
            IntPtr item = this.GetItem();
            // Only valid, dynamic values are made stale; one waiting to be written, changed,
            // write-only or already stale keeps its state.
            if (SDChCitemBaseInterface.SDChCitemBaseIsValid(item) && SDChCitemBaseInterface.SDChCitemBaseIsDynamic(item))
            {
                if ((SDChCVarInterface.SDChCVarGetDataState(item) != instanceDataState.IDS_NEEDS_WRITE) &&
                    !(SDChCVarInterface.SDChCVarIsChanged(item) || SDChCVarInterface.SDChCVarIsWriteOnly(item)) &&
                    (SDChCVarInterface.SDChCVarGetDataState(item) != instanceDataState.IDS_STALE))
                {
                    SDChCitemBaseInterface.SDChCitemBaseMakeStale(item);
                }
            }
        }
    }
}
