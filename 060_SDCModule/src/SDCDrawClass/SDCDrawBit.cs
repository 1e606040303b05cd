using SDCModule.SDCDataExchange;
using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// This class define bit drawing.
    /// </summary>
    public class SDCDrawBit:SDCDrawBase
    {
        #region Import Dll
        /// <summary>
        /// Check whether this bit value will be changed.
        /// </summary>
        /// <param name="hCBitEnumPtr">The hcbitEnum variable pointer.</param>
        /// <param name="bitValueMask">The bit mask.</param>
        /// <returns>True is changed, false is not change.</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDCDrawBitIsBitValueChanged(IntPtr hCBitEnumPtr, int bitValueMask);

        /// <summary>
        /// To get the bit value's wchar_t*, and the return char* need delete.
        /// </summary>
        /// <param name="hCVarPtr">This item pointer.</param>
        /// <param name="bitValueMask">The bit mask value.</param>
        /// <param name="wstringHoldPtr">The hold ptr for delete.</param>
        /// <returns>The wchar_t* of the bit help.</returns>
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCDrawBitGetHelp(IntPtr hCVarPtr, int bitValueMask, out IntPtr wstringHoldPtr);
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parentDrawBase">The parent of this class.</param>
        public SDCDrawBit(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_bit, parentDrawBase)
        {

        }
        #endregion

        #region Overrides methods

        /// <summary>
        /// To fill this item and record the item's information.
        /// </summary>
        /// <param name="selfSymbolID">The symbol id of this item.</param>
        /// <param name="parentHistory">The parent history pointer.</param>
        /// <param name="updateMenuTreePtr">The update menu tree pointer.</param>
        /// <returns>Always 1.</returns>
        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            // A zero symbol keeps the current SymbolID. The method always returns 1.
            if (selfSymbolID != 0)
            {
                SymbolID = selfSymbolID;
            }
            return 1;
        }

        /// <summary>
        /// Stale the item data, when pressed "Go Offline" menu item.
        /// </summary>
        public override void StaleDynamics()
        {
            IntPtr hCVarPtr = GetItem();
            // The item is made stale only if it is valid and dynamic, has no write pending, has no
            // unsaved change, is not write-only and is not stale already. Going offline therefore
            // keeps edits that still await download.
            if (SDChCitemBaseInterface.SDChCitemBaseIsValid(hCVarPtr)
                && SDChCitemBaseInterface.SDChCitemBaseIsDynamic(hCVarPtr)
                && (SDChCVarInterface.SDChCVarGetDataState(hCVarPtr) != instanceDataState.IDS_NEEDS_WRITE)
                && (!SDChCVarInterface.SDChCVarIsChanged(hCVarPtr))
                && !SDChCVarInterface.SDChCVarIsWriteOnly(hCVarPtr)
                && (SDChCVarInterface.SDChCVarGetDataState(hCVarPtr) != instanceDataState.IDS_STALE))
            {
                SDChCitemBaseInterface.SDChCitemBaseMakeStale(hCVarPtr);
            }
        }

        /// <summary>
        /// To get the bit label.
        /// </summary>
        /// <returns>The bit label.</returns>
        public override string GetLabel()
        {
            String bitLabel = String.Empty;
            if (GetItem() != IntPtr.Zero)
            {
                // A bit takes its label from the bit string chosen by DDItemIndex. Any other style
                // uses the label of the whole item.
                if (DisplayType == menuItemDrawingStyles.mds_bit)
                {
                    SDChCVarInterface.hCBitEnumProcureString(ItemBaseData, (uint)DDItemIndex, out bitLabel);
                }
                else
                {
                    SDChCitemBaseInterface.GethCbaseItemLabel(ItemBaseData, out bitLabel);
                }
            }
            return bitLabel.Trim();
        }
        
        /// <summary>
        /// To get the help string.
        /// </summary>
        /// <returns>The help string.</returns>
        public override string GetHelp()
        {
            String helpString = String.Empty;
            IntPtr hCVarPtr = GetItem();
            int index = GetIndex();

            IntPtr wstringHoldPtr1 = IntPtr.Zero;
            // The engine returns the string and, separately, the pointer that owns its memory. The
            // string is copied to managed memory before the hold pointer is released.
            IntPtr wstringValue1 = SDCDrawBitGetHelp(hCVarPtr, index, out wstringHoldPtr1);

            if (wstringValue1 != IntPtr.Zero)
            {
                helpString = Marshal.PtrToStringUni(wstringValue1);
            }

            if (wstringHoldPtr1 != IntPtr.Zero)
            {
                SDCGeneralInterface.SDCDeleteWStringPtr(wstringHoldPtr1);
            }

            return helpString.Trim();
        }

        /// <summary>
        /// To loaded the combo box.
        /// </summary>
        /// <returns>The popup menu.</returns>
        public override PopupMenu LoadContextMenu()
        {
            return PopupMenu.POPUP_WNDENUM;
        }

        /// <summary>
        /// Check whether this bit string is a diagnostict super class.
        /// </summary>
        /// <returns>True is diagnositic class, false is not diagnostic super class.</returns>
        public bool IsDiagnosticClass()
        {
            bool isDiagnosticClass = false;
            // Stays false whenever the attribute class, its value or the bit string cannot be
            // procured.
            IntPtr hCAttrPtr = IntPtr.Zero;
            SDChCVarInterface.SDChCVarGetAttributeClass(GetItem(), ref hCAttrPtr);

            if (hCAttrPtr != IntPtr.Zero)
            {
                IntPtr hcStrgValue = IntPtr.Zero;
                SDChCAttributeInterface.SDChCAttributeProcure(hCAttrPtr, ref hcStrgValue);
                if (hcStrgValue != IntPtr.Zero)
                {
                    UInt64 bitstrgValue = 0;
                    SDChCPrimativeInterface.SDChCbitStringGetBitString(hcStrgValue, ref bitstrgValue);
                    // Only bit 0 is tested: 0x0005 gives true, 0x0004 gives false.
                    if ((bitstrgValue & 0x0001) != 0)
                    {
                        //Find device is diagnostics class super class.
                        isDiagnosticClass = true;
                    }
                }
            }

            return isDiagnosticClass;
        }

        /// <summary>
        /// To get the display value.
        /// </summary>
        /// <returns>Just the value of display.</returns>
        public override string GetDisplayValue()
        {
            IntPtr hCVarPtr = GetItem();
            // The shown text is just the bit state: "Set" or "Clear".
            return ReadValue()?"Set":"Clear";
        }

        /// <summary>
        /// Check whether the currenc bit data value is changed.
        /// </summary>
        /// <returns>True changed else false.</returns>
        public override bool IsDataBaseDisplayValueChanged()
        {
            IntPtr hCVarPtr = GetItem();
            bool isBitDataChanged = false;
            if (hCVarPtr != IntPtr.Zero)
            {
                // Only bit-enumerated variables report a change. Anything else gives false.
                variableType valueType = SDChCVarInterface.SDChCVarVariableType(hCVarPtr);
                if (valueType == variableType.vT_BitEnumerated)
                {
                    // This is to check if the change of this bit will change the value of the variable.
                    isBitDataChanged = SDCDrawBitIsBitValueChanged(hCVarPtr,GetIndex());
                }
            }
            return isBitDataChanged;
        }

        /// <summary>
        /// Check bit value.
        /// </summary>
        /// <returns>True is set, false is clear.</returns>
        public bool ReadValue()
        {
            IntPtr hCVarPtr = GetItem();
            int index = GetIndex();
            return SDChCVarInterface.SDChCBitEnumGetDisplayBoolValue(hCVarPtr, (uint)index);
        }

        /// <summary>
        /// To update this item's data.
        /// </summary>
        /// <param name="updateType">The update type.</param>
        /// <param name="symbolID">The symbol of the item.</param>
        /// <returns>True is the update is acception.</returns>
        public override bool Update(UpdateType updateType, int symbolID)
        {
            // -1 matches any symbol. Any other symbol that differs from SymbolID is rejected
            // without triggering an update.
            if (symbolID != SymbolID && symbolID != -1)
            {
                return false;
            }
            else
            {
                return TriggerUpdate(updateType, symbolID);
            }
        }

        /// <summary>
        /// To write value.
        /// </summary>
        /// <param name="isBitOn">Bit set or clear, true is set, false is clear.</param>
        public void WriteValue(bool isBitOn)
        {
            IntPtr hCVarPtr = GetItem();
            // Setting passes GetIndex as the value and clearing passes 0. GetIndex is passed as
            // the selector either way.
            int val = 0;
            if (isBitOn)
            {
                val = GetIndex();
            }
            else
            {
                val = 0;
            }
            SDChCVarInterface.SDChCBitEnumSetDisplayIntValue(hCVarPtr, val, (uint)GetIndex());
            // The whole variable is marked for download after the bit is written.
            SDChCVarInterface.SDChCVarSetWriteStatus(hCVarPtr, (int)DataWriteStatus.DATA_NEEDS_DOWN_LOAD);
        }
        #endregion
    }
}
