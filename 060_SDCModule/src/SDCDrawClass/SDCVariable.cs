using SDCModule.SDCDataExchange;
using System;
using System.Collections.Generic;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// SDC variable data.
    /// </summary>
    public class SDCVariable
    {
        #region Property Members

        /// <summary>
        /// Check whether variable is valid
        /// </summary>
        public bool IsValid { get; protected set; }
        
        /// <summary>
        /// Variable label
        /// </summary>
        public string Label { get; protected set; }
        
        /// <summary>
        /// Variable help string
        /// </summary>
        public string Help { get; protected set; }
        
        /// <summary>
        /// Variable unit
        /// </summary>
        public string Unit { get; protected set; }

        /// <summary>
        /// Variable value
        /// </summary>
        public string VariableValue { get; protected set; }

        /// <summary>
        /// SDC variable type
        /// </summary>
        public variableType CurrentType { get; protected set; }

        /// <summary>
        /// Variable edit control type.
        /// </summary>
        public VariableEditControlType EditControlType { get; protected set; }

        /// <summary>
        /// SDC variable pointer
        /// </summary>
        public IntPtr hCVarPtr { get; protected set; }

        /// <summary>
        /// The edit box max chars value.
        /// </summary>
        public int MaxChars { get; protected set; }

        /// <summary>
        /// The edit box deciaml limit chars value.
        /// </summary>
        public int DecimalLimit { get; protected set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="hcVarPtr"></param>
        public SDCVariable(IntPtr hcVarPtr)
        {
            // -1 means "not read yet". Only GetEditBoxValue sets both limits; GetDateBoxValue sets
            // MaxChars only.
            DecimalLimit = -1;
            MaxChars = -1;
            hCVarPtr = hcVarPtr;
            String itemLabel = String.Empty;

            // If the HART Device does not support the Variable or the value is not valid, ...
            if (hCVarPtr == IntPtr.Zero || (!SDChCitemBaseInterface.SDChCitemBaseIsVariable(hCVarPtr)))
            {
                // A zero pointer is the one sentinel every member checks. Clearing it here for a
                // non-variable item makes every later call return FAILURE, an empty string, false
                // or 0 without calling the engine.
                hCVarPtr = IntPtr.Zero;
                IsValid = false;
            }
        }
        #endregion

        #region Public Method

        /// <summary>
        /// To cancel current trasaction.
        /// </summary>
        public void CancelChange()
        {
            // Does nothing when there is no variable item.
            if (hCVarPtr != IntPtr.Zero)
            {
                SDChCVarInterface.SDChCVarCancelIt(hCVarPtr);
            }
        }

        /// <summary>
        /// To get the supported check box value of selected variable.
        /// </summary>
        /// <param name="targetEnumDataList">Output enum data list, it is list of selectable value data list.</param>
        /// <param name="bitEnumValue">The current bitEnum box value.</param>
        /// <returns>Return code.</returns>
        public RETURNCODE GetCheckBoxValue(out List<EnumData> targetEnumDataList, out uint bitEnumValue)
        {
            // Outputs are defaulted first, so callers get a null list and 0 whenever the branch
            // below is skipped. EditControlType is assigned only in InitialVariable, so that must
            // run before this.
            RETURNCODE returnValue = RETURNCODE.FAILURE;
            targetEnumDataList = null;
            bitEnumValue = 0;
            if (hCVarPtr != IntPtr.Zero && EditControlType == VariableEditControlType.chkComboType)
            {
                returnValue = SDChCVarInterface.hCVarGeneralGetBitEnumValue(hCVarPtr, out targetEnumDataList, out bitEnumValue);
            }
            return returnValue;
        }

        /// <summary>
        /// To get the supported combo box value of selected variable.
        /// </summary>
        /// <param name="targetDataList">Output enum data list, it is list of selectable value data list.</param>
        /// <param name="selectedValueString">The current combo box value.</param>
        /// <returns>Return code.</returns>
        public RETURNCODE GetComboBoxValue(out List<EnumData> targetDataList, out String selectedValueString)
        {
            RETURNCODE returnValue = RETURNCODE.FAILURE;
            targetDataList = null;
            selectedValueString = String.Empty;

            if (hCVarPtr != IntPtr.Zero && EditControlType == VariableEditControlType.comboBoxType)
            {
                // The current selection is filled in even when neither list branch runs, and then
                // FAILURE is still returned. InitialVariable picks comboBoxType only for
                // Enumerated, and for Index with an ItemArray sub-type, so both are covered.
                selectedValueString = SDChCVarInterface.hCVarGetValidDisplayValueString(hCVarPtr);

                // Update the combo box items
                if (CurrentType == variableType.vT_Index)
                {
                    returnValue = SDChCVarInterface.GethCindexDataList(hCVarPtr, out targetDataList);
                }
                else if (CurrentType == variableType.vT_Enumerated)
                {
                    returnValue = SDChCVarInterface.GethCEnumDataList(hCVarPtr, out targetDataList);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// To get the Date Box Value.
        /// </summary>
        /// <param name="dateString">The date value of selected variable.</param>
        /// <returns>Return code.</returns>
        public RETURNCODE GetDateBoxValue(out String dateString)
        {
            RETURNCODE returnValue = RETURNCODE.FAILURE;
            dateString = String.Empty;
            // SUCCESS only when the engine returns a non-empty string. MaxChars is fixed to 10
            // whenever this branch runs, even on failure.
            if (hCVarPtr != IntPtr.Zero && EditControlType == VariableEditControlType.dateBoxType)
            {
                dateString = SDChCVarInterface.hCVarGetEditValueString(hCVarPtr);
                if (!String.IsNullOrEmpty(dateString))
                {
                    returnValue = RETURNCODE.SUCCESS;
                }

                MaxChars = 10;
            }
            return returnValue;
        }

        /// <summary>
        /// To get the Edit Box Value.
        /// </summary>
        /// <param name="editValue">The edit box value of selected variable.</param>
        /// <param name="maxChars">The maxChars value of selected variable.</param>
        /// <param name="decimalLimit">The decimal number limit of current variable.</param>
        /// <param name="parseStyle">The parse style of current variable.</param>
        /// <param name="isPassword">Whether the current variable is a password.</param>
        /// <returns>Return code.</returns>
        public RETURNCODE GetEditBoxValue(out String editValue, out int maxChars, out int decimalLimit, out SDCTextType parseStyle, out bool isPassword)
        {
            RETURNCODE returnValue = RETURNCODE.FAILURE;
            editValue = String.Empty;
            maxChars = 0;
            decimalLimit = 0;
            parseStyle = SDCTextType.PES_UNDEFINED;
            isPassword = false;
            int returnCode = 0;

            if (hCVarPtr != IntPtr.Zero && EditControlType == VariableEditControlType.editBoxType)
            {
                // Refrest or Set the edit box Value.
                editValue = SDChCVarInterface.hCVarGetEditValueString(hCVarPtr);

                // Required by the out signature and then discarded. The unit is read separately
                // into Unit.
                String unitHold;
                // Get the attribute iformation of the edit box.
                returnCode = SDChCVarInterface.hCVarGetEditFormatInfo(hCVarPtr, out maxChars, out decimalLimit, out unitHold);

                // The parseStyle is initiated in GetEditFormatInfo.
                parseStyle = SDCGeneralInterface.SDCCFormatTypeToControlType(returnCode);
                isPassword = SDChCVarInterface.SDChCVarIsPassword(hCVarPtr);

                // The limits are cached so later readers of MaxChars and DecimalLimit see the last
                // values read.
                MaxChars = maxChars;
                DecimalLimit = decimalLimit;

                returnValue = RETURNCODE.SUCCESS;
            }

            return returnValue;
        }

        /// <summary>
        /// Get the display information of the current varaible.
        /// </summary>
        /// <returns>The variable information.</returns>
        public String GetDisplayValue()
        {
            String variableInfo = String.Empty;
            if (hCVarPtr != IntPtr.Zero)
            {
                // The value and unit are joined with a space. Trim drops the trailing space when
                // the unit is empty, e.g. "12.5" + " " + "" gives "12.5".
                variableInfo = SDChCVarInterface.hCVarGetValidDisplayValueString(hCVarPtr) + " " + SDChCVarInterface.hCVarGetUnitString(hCVarPtr);
            }
            return variableInfo.Trim();
        }

        public uint GetWAORelationID()
        {
            // Returns 0 when there is no item or the item is not a variable.
            uint relationID = 0;
            if (hCVarPtr != IntPtr.Zero)
            {
                if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(hCVarPtr))
                {
                    relationID = SDChCVarInterface.SDChCVarGetWAORelationID(hCVarPtr);
                }
            }
            return relationID;
        }

        /// <summary>
        /// The action that will be actioned when editRequest.
        /// </summary>
        /// <returns>Return code.</returns>
        public RETURNCODE DoPreEditActions()
        {
            // FAILURE when there is no item. Otherwise the engine's result is passed through.
            RETURNCODE returnCode = RETURNCODE.FAILURE;
            if (hCVarPtr != IntPtr.Zero)
            {
                returnCode = SDChCitemBaseInterface.SDChCitemBaseDoPreEditActions(hCVarPtr);
            }
            return returnCode;
        }

        /// <summary>
        /// The action that will be actioned when accept the edit.
        /// </summary>
        /// <returns>Return code.</returns>
        public RETURNCODE DoPostEditActions()
        {
            // FAILURE when there is no item. Otherwise the engine's result is passed through.
            RETURNCODE returnCode = RETURNCODE.FAILURE;
            if (hCVarPtr != IntPtr.Zero)
            {
                returnCode = SDChCitemBaseInterface.SDChCitemBaseDoPostEditActions(hCVarPtr);
            }
            return returnCode;
        }

        /// <summary>
        /// To initial the variable information.
        /// </summary>
        /// <returns>Return code.</returns>
        public RETURNCODE InitialVariable()
        {
            RETURNCODE returnCode = RETURNCODE.FAILURE;
            String itemLabel = String.Empty;
            // If the HART Device does not support the Variable or the value is not valid, ...
            if (hCVarPtr != IntPtr.Zero)
            {
                IsValid = SDChCitemBaseInterface.SDChCitemBaseIsValid(hCVarPtr);
                // Label and Help are overwritten only on SUCCESS, so a failed read keeps the
                // previous value (null on the first call).
                if (SDChCitemBaseInterface.GethCbaseItemLabel(hCVarPtr, out itemLabel) == RETURNCODE.SUCCESS)
                {
                    Label = itemLabel;
                }

                if (SDChCitemBaseInterface.GethCbaseItemHelp(hCVarPtr, out itemLabel) == RETURNCODE.SUCCESS)
                {
                    Help = itemLabel;
                }

                Unit = SDChCVarInterface.hCVarGetUnitString(hCVarPtr);

                CurrentType = SDChCVarInterface.SDChCVarVariableType(hCVarPtr);
                VariableValue = SDChCVarInterface.hCVarGeneralGetValueString(hCVarPtr);

                // Set the Control to be loaded.
                EditControlType = VariableEditControlType.unknownBoxType;
                // EditControlType is reset to unknown on every call, so a type not listed below
                // leaves every editor method inactive.
                switch (CurrentType)
                {
                    case variableType.vT_Integer:
                    case variableType.vT_Unsigned:
                    case variableType.vT_FloatgPt:
                    case variableType.vT_Double:
                    case variableType.vT_Ascii:
                    case variableType.vT_PackedAscii:
                    case variableType.vT_Password:
                    case variableType.vT_TimeValue:
                        {
                            EditControlType = VariableEditControlType.editBoxType;
                        }
                        break;

                    case variableType.vT_Enumerated:
                        {
                            EditControlType = VariableEditControlType.comboBoxType;
                        }
                        break;
                    case variableType.vT_Index:
                        {
                            // Index variables: an ItemArray is picked from a list, and an Array or
                            // List is typed as a number. Any other sub-type stays unknown.
                            itemType indexSubType = SDChCVarInterface.SDChCindexGetIndexSubType(hCVarPtr);
                            if (indexSubType == itemType.iT_ItemArray)
                            {
                                EditControlType = VariableEditControlType.comboBoxType;
                            }
                            else if (indexSubType == itemType.iT_Array || indexSubType == itemType.iT_List)
                            {
                                EditControlType = VariableEditControlType.editBoxType;
                            }
                        }
                        break;
                    case variableType.vT_BitEnumerated:
                        {
                            EditControlType = VariableEditControlType.chkComboType;
                        }
                        break;
                    case variableType.vT_HartDate:
                        {
                            EditControlType = VariableEditControlType.dateBoxType;
                        }
                        break;
                    default:
                        break;
                }
                // SUCCESS even when no editor type was found.
                returnCode = RETURNCODE.SUCCESS;
            }

            return returnCode;
        }

        /// <summary>
        /// To check whether the variable is loop warning variable.
        /// </summary>
        /// <returns>true：is loop warning variable, false：not loop warning.</returns>
        public bool IsLoopWarningVariable()
        {
            if (hCVarPtr != IntPtr.Zero)
            {
                if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(hCVarPtr))
                {
                    // Check whether it is Loop warning variable.
                    return SDChCVarInterface.SDChCVarIsLoopWarningVariable(hCVarPtr);
                }
                else
                {
                    // It is not variable.
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// To check whether the input char or string is valid.
        /// </summary>
        /// <param name="charInNumber">The input char,it isonly one.</param>
        /// <param name="editText">The current edit text.</param>
        /// <param name="inputIndex">The input char index in the editText.</param>
        /// <param name="isSelected">True:some text selected, false:no text selected.</param>
        /// <returns>True:valid input, false:invalid input.</returns>
        public bool IsInputValid(int charInNumber, string editText, int inputIndex, bool isSelected)
        {
            bool isValidResult = false;
            // With no item every input is rejected.
            if (hCVarPtr != IntPtr.Zero)
            {
                isValidResult = SDChCVarInterface.IsInputCharValid(hCVarPtr, charInNumber, editText, inputIndex, isSelected);
            }
            return isValidResult;
        }

        /// <summary>
        /// To check whether the variable's value is changed.
        /// </summary>
        /// <returns>True:variable is changed, False:variable is not changed.</returns>
        public bool IsValueChanged()
        {
            bool isChanged = false;
            if (hCVarPtr != IntPtr.Zero)
            {
                isChanged = SDChCVarInterface.SDChCVarIsChanged(hCVarPtr);
            }
            return isChanged;
        }

        /// <summary>
        /// Method to Set the date box Value.
        /// </summary>
        /// <param name="dateValue">The date value of selected variable.</param>
        /// <returns>Return code.</returns>
        public int SetDateBoxValue(string dateValue)
        {
            // returnCode holds the saved write status, not a RETURNCODE. The item is marked
            // DATA_NEEDS_DOWN_LOAD before the value is written. If the write fails, the saved
            // status is put back so a rejected value is not flagged for download.
            int returnCode = (int)RETURNCODE.SUCCESS;
            int returnHoldCode = (int)RETURNCODE.SUCCESS;
            if (hCVarPtr != IntPtr.Zero && EditControlType == VariableEditControlType.dateBoxType)
            {
                // Memeber the write status.
                returnCode = SDChCVarInterface.SDChCVarGetWriteStatus(hCVarPtr);

                SDChCVarInterface.SDChCVarSetWriteStatus(hCVarPtr, (int)DataWriteStatus.DATA_NEEDS_DOWN_LOAD);
                returnHoldCode = SDChCVarInterface.SDChCVarSetDisplayValueString(hCVarPtr, dateValue);
                if (returnHoldCode != (int)RETURNCODE.SUCCESS)
                {
                    // Recovery the write status.
                    SDChCVarInterface.SDChCVarSetWriteStatus(hCVarPtr, returnCode);
                }
            }
            return returnHoldCode;
        }

        /// <summary>
        /// Method to Set the Edit Box Value.
        /// </summary>
        /// <param name="editValue">The edit box value of selected variable.</param>
        /// <returns>Return code.</returns>
        public int SetEditBoxValue(string editValue)
        {
            // Same save, mark and restore order as SetDateBoxValue, for edit-box variables.
            int returnCode = (int)RETURNCODE.SUCCESS;
            int returnHoldCode = (int)RETURNCODE.SUCCESS;
            if (hCVarPtr != IntPtr.Zero && EditControlType == VariableEditControlType.editBoxType)
            {
                // Memeber the write status.
                returnCode = SDChCVarInterface.SDChCVarGetWriteStatus(hCVarPtr);

                SDChCVarInterface.SDChCVarSetWriteStatus(hCVarPtr, (int)DataWriteStatus.DATA_NEEDS_DOWN_LOAD);
                returnHoldCode = SDChCVarInterface.SDChCVarSetDisplayValueString(hCVarPtr, editValue);
                if (returnHoldCode != (int)RETURNCODE.SUCCESS)
                {
                    // Recovery the write status.
                    SDChCVarInterface.SDChCVarSetWriteStatus(hCVarPtr, returnCode);
                }
            }
            return returnHoldCode;
        }
        /// <summary>
        /// Method to Set the Check Box Value.
        /// </summary>
        /// <param name="editValue">The check box value of selected variable.</param>
        /// <returns>Return code.</returns>
        public int SetCheckBoxValue(UInt32 editValue)
        {
            // Same save, mark and restore order, but the value is written as a uint for
            // check-combo variables.
            int returnCode = (int)RETURNCODE.SUCCESS;
            int returnHoldCode = (int)RETURNCODE.SUCCESS;
            if (hCVarPtr != IntPtr.Zero && EditControlType == VariableEditControlType.chkComboType)
            {
                // Memeber the write status.
                returnCode = SDChCVarInterface.SDChCVarGetWriteStatus(hCVarPtr);

                SDChCVarInterface.SDChCVarSetWriteStatus(hCVarPtr, (int)DataWriteStatus.DATA_NEEDS_DOWN_LOAD);
                returnHoldCode = SDChCVarInterface.SDChCVarSetDisplayUIntValueWithErrorCode(hCVarPtr, editValue);
                if (returnHoldCode != (int)RETURNCODE.SUCCESS)
                {
                    // Recovery the write status.
                    SDChCVarInterface.SDChCVarSetWriteStatus(hCVarPtr, returnCode);
                }
            }
            return returnHoldCode;
        }

        /// <summary>
        /// Method to Set the combo box Value.
        /// </summary>
        /// <param name="editValue">The combo value of selected variable.</param>
        /// <returns>Return code.</returns>
        public int SetComboBoxValue(UInt32 editValue)
        {
            // Same save, mark and restore order, but the value is written as a uint for combo-box
            // variables.
            int returnCode = (int)RETURNCODE.SUCCESS;
            int returnHoldCode = (int)RETURNCODE.SUCCESS;
            if (hCVarPtr != IntPtr.Zero && EditControlType == VariableEditControlType.comboBoxType)
            {
                // Memeber the write status.
                returnCode = SDChCVarInterface.SDChCVarGetWriteStatus(hCVarPtr);

                SDChCVarInterface.SDChCVarSetWriteStatus(hCVarPtr, (int)DataWriteStatus.DATA_NEEDS_DOWN_LOAD);
                returnHoldCode = SDChCVarInterface.SDChCVarSetDisplayUIntValueWithErrorCode(hCVarPtr, editValue);
                if (returnHoldCode != (int)RETURNCODE.SUCCESS)
                {
                    // Recovery the write status.
                    SDChCVarInterface.SDChCVarSetWriteStatus(hCVarPtr, returnCode);
                }
            }
            return returnHoldCode;
        }

        #endregion
    }
}
