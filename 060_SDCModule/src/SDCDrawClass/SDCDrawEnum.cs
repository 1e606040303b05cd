/*
 * Draws an enumerated variable, reading and writing its value through the native variable
 * interface on the handle returned by GetItem. Each value operation first checks that the item's
 * type is vT_Enumerated and does nothing otherwise. ReadValue supplies the display string, and
 * GetDisplayValue trims it. WriteValue turns a display string into its numeric value, stores it
 * and flags the item for writing. StaleDynamics and Update decide when the item is marked stale or
 * refreshed.
 */
using System;
using System.Collections.Generic;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawEnum : SDCDrawBase
    {
        public SDCDrawEnum(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_enum, parentDrawBase)
        {
        }
        /// <summary>
        /// Result is ReadValue's string with leading and trailing whitespace removed.
        /// </summary>
        public override string GetDisplayValue()
        {
            IntPtr item = this.GetItem();
            string val = this.ReadValue();
            return val.Trim();
        }
        /// <summary>
        /// A zero selfSymbolID leaves the current SymbolID unchanged; the method returns 1 in every
        /// case.
        /// </summary>
        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            if (selfSymbolID != 0)
            {
                this.SymbolID = selfSymbolID;
            }
            return 1;
        }
        public void GetEnumList(out List<string> enumValueList)
        {
            // enumValueList stays null unless the item is enumerated, so callers must handle a
            // null list.
            enumValueList = null;
            IntPtr enumPtr = this.GetItem();
            if (SDChCVarInterface.SDChCVarVariableType(enumPtr) == variableType.vT_Enumerated)
            {
                SDChCVarInterface.GetEnumStringList(enumPtr, out enumValueList);
            }
        }
        public override PopupMenu LoadContextMenu()
        {
            return PopupMenu.POPUP_WNDENUM;
        }
        /// <summary>
        /// Marks a valid dynamic item stale only if it has no pending write, is neither changed nor
        /// write-only, and is not already stale, so a value waiting to be written is left as is.
        /// </summary>
        public override void StaleDynamics()
        {
            IntPtr enumPtr = this.GetItem();
            if (SDChCitemBaseInterface.SDChCitemBaseIsValid(enumPtr) && SDChCitemBaseInterface.SDChCitemBaseIsDynamic(enumPtr))
            {
                if ((SDChCVarInterface.SDChCVarGetDataState(enumPtr) != instanceDataState.IDS_NEEDS_WRITE) &&
                    !(SDChCVarInterface.SDChCVarIsChanged(enumPtr) || SDChCVarInterface.SDChCVarIsWriteOnly(enumPtr)) &&
                    (SDChCVarInterface.SDChCVarGetDataState(enumPtr) != instanceDataState.IDS_STALE))
                {
                    SDChCitemBaseInterface.SDChCitemBaseMakeStale(enumPtr);
                }
            }
        }
        public override bool Update(UpdateType updateType, int symbolID)
        {
            IntPtr editablePtr = IntPtr.Zero;
            // A symbolID of -1 matches any item; for example, with SymbolID 5, a call with 7
            // returns false, while a call with 5 or -1 goes on.
            if (symbolID != SymbolID && symbolID != -1)
            {
                return false;
            }
            // Items that are not variables return false and never reach TriggerUpdate.
            if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(this.GetItem()))
            {
                editablePtr = this.GetItem();
            }
            else
            {
                return false;
            }
            return TriggerUpdate(updateType, symbolID);
        }
        public string ReadValue()
        {
            string enumValueString = string.Empty;
            IntPtr enumPtr = this.GetItem();
            // Other variable types skip the read and return string.Empty.
            if (SDChCVarInterface.SDChCVarVariableType(enumPtr) == variableType.vT_Enumerated)
            {
                enumValueString = SDChCVarInterface.hCVarGetValidDisplayValueString(enumPtr);
            }
            return enumValueString;
        }
        public void WriteValue(string valueString)
        {
            string enumValueString = valueString;
            IntPtr enumPtr = IntPtr.Zero;
            enumPtr = this.GetItem();
            uint variableValue = 0;
            if (SDChCVarInterface.SDChCVarVariableType(enumPtr) == variableType.vT_Enumerated)
            {
                // The steps run in order: the display string is mapped to its unsigned value, that
                // value is set as the display value, and then write status is set to 1 to flag the
                // item; non-enumerated items are left untouched.
                SDChCVarInterface.SDChCEnumProcureValue(enumPtr, enumValueString, out variableValue);
                SDChCVarInterface.SDChCVarSetDisplayUIntValue(enumPtr, variableValue);
                SDChCVarInterface.SDChCVarSetWriteStatus(enumPtr, 1);
            }
        }
    }
}
