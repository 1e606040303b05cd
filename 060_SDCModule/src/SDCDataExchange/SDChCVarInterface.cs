using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;   //Marshal
using SelreFen.IO.Log;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// Provide the Interface for UI Controls or Form to communicate with hCTemplate Items - CVariable, CBitEnum ect.
    /// </summary>
    public class SDChCVarInterface
    {
        #region Public member functions

        /// <summary>
        /// <see cref="h_CVar.IsChanged()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The check result.</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsChanged(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.IsWriteOnly()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The check result.</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsWriteOnly(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.IsConfig()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The check result.</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsConfig(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.IsLocal()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The check result.</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsLocal(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.IsNumeric()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The check result.</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsNumeric(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.IsPassword()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The check result.</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsPassword(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.IsSigned()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The check result.</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsSigned(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.IsUnsigned()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The check result.</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsUnsigned(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.IsLoopWarningVariable()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The check result.</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarIsLoopWarningVariable(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.GetEditFormatInfo()"/>
        /// </summary>
        /// <param name="hCvarPtr">The input pointer of hCVariable.</param>
        /// <param name="maxChars">Output max character.</param>
        /// <param name="decimalLimit">Output decimal limit.</param>
        /// <param name="wstringDataPtr">Output edit format wstring pointer.</param>
        /// <param name="holdWStringPtr">Temporary WString pointer used in dll.</param>
        [DllImport("SDCDll.dll")]
        public static extern int SDChCVarGetEditFormatInfo(IntPtr hCvarPtr, ref int maxChars, ref int decimalLimit, ref IntPtr wstringDataPtr, ref IntPtr holdWStringPtr);

        /// <summary>
        /// <see cref="h_CVar.GetEditValueString()"/>
        /// <para>Get the value string of a variable.</para>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <param name="wstringDataPtr">Output wstring pointer of value.</param>
        /// <param name="holdWStringPtr">Temporary WString pointer used in dll.</param>
        [DllImport("SDCDll.dll")]
        public static extern void SDChCVarGetEditValueString(IntPtr hCVarPtr, ref IntPtr wstringDataPtr, ref IntPtr holdWStringPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCVarGetUnitString(IntPtr hCVarPtr, ref IntPtr stringDataPtr, ref IntPtr wstringPtr);

        /// <summary>
        /// <see cref="h_CVar.GetUnitVariableIDKey()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The unit variable ID.</returns>
        [DllImport("SDCDll.dll")]
        public static extern uint SDChCVarGetUnitVariableID(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.GetDataState()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>the current data state.</returns>
        [DllImport("SDCDll.dll")]
        public static extern instanceDataState SDChCVarGetDataState(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="SDC.SDChCVarGetWAORelationID()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable..</param>
        /// <returns>The read variable ID.</returns>
        [DllImport("SDCDll.dll")]
        public static extern uint SDChCVarGetWAORelationID(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.GetWriteStatus()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The write status.</returns>
        [DllImport("SDCDll.dll")]
        public static extern int SDChCVarGetWriteStatus(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.GetValidDisplayValueString()"/>
        /// <para>Output the display valid value string of a variable.</para>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <param name="stringDataPtr">Out put wstring.</param>
        /// <param name="holdWStringPtr">Temporary WString pointer used in dll.</param>
        [DllImport("SDCDll.dll")]
        public static extern void SDChCVarGetValidDisplayValueString(IntPtr hCVarPtr, out IntPtr stringDataPtr, out IntPtr holdWStringPtr);

        /// <summary>
        /// <see cref="h_CVar.DoRefreshActions()"/>
        /// <para>Check and process variable refresh actions</para>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCVarDoRefreshActions(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.getAttribute()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <param name="hCattrClassPtr">hCAttribute_Class object pointer.</param>
        [DllImport("SDCDll.dll")]
        public static extern void SDChCVarGetAttributeClass(IntPtr hCVarPtr, ref IntPtr hCattrClassPtr);

        /// <summary>
        /// <see cref="h_CVar.setDisplayValue(uint)"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <param name="valueToSet">The set value.</param>
        [DllImport("SDCDll.dll")]
        public static extern void SDChCVarSetDisplayUIntValue(IntPtr hCVarPtr,uint valueToSet);

        /// <summary>
        /// <see cref="h_CVar.setDisplayValue(uint)"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <param name="valueToSet">The set value.</param>
        /// <returns>The function execute status.</returns>
        [DllImport("SDCDll.dll")]
        public static extern int SDChCVarSetDisplayUIntValueWithErrorCode(IntPtr hCVarPtr, uint valueToSet);

        /// <summary>
        /// <see cref="h_CVar.setDisplayValue(wstring)"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <param name="editValue">The set value.</param>
        /// <returns>The function execute status.</returns>
        [DllImport("SDCDll.dll")]
        public static extern int SDChCVarSetDisplayValueString(IntPtr hCVarPtr, [MarshalAs(UnmanagedType.LPWStr)]string editValue);

        /// <summary>
        /// <see cref="h_CVar.setDisplayValue(wstring)"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <param name="editValue">The set value.</param>
        /// <returns>The function execute status.</returns>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCVarSetWaveformPointValueString(IntPtr hCVarPtr, [MarshalAs(UnmanagedType.LPWStr)]string editValue);

        /// <summary>
        /// <see cref="h_CVar.setWriteStatusWOutOfSyncMethod()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <param name="newStatus">The mask of Type: enumcWriteStatus.</param>
        [DllImport("SDCDll.dll")]
        public static extern void SDChCVarSetWriteStatus(IntPtr hCVarPtr, int newStatus);

        /// <summary>
        /// <see cref="h_CVar.CancelIt()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The check result.</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCVarCancelIt(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.VariableType()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The CVariable type.</returns>
        [DllImport("SDCDll.dll")]
        public static extern variableType SDChCVarVariableType(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="h_CVar.VariableSize()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The CVariable size.</returns>
        [DllImport("SDCDll.dll")]
        public static extern uint SDChCVarVariableSize(IntPtr hCVarPtr);

        /// <summary>
        /// <see cref="C_BitEnum.procureString()"/>
        /// </summary>
        /// <param name="hCBitEnumPtr">The input pointer of hCBitEnum.</param>
        /// <param name="stringMask">The wanted location (specified by bit value).</param>
        /// <param name="targetStringDataPtr">The locate wstring pointer (by string mask).</param>
        /// <param name="holdWstringPtr">Temporary wstring pointer used in dll api.</param>
        /// <returns>The method execute status.</returns>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCBitEnumProcureString(IntPtr hCBitEnumPtr, uint stringMask, out IntPtr targetStringDataPtr, out IntPtr holdWstringPtr);

        /// <summary>
        /// <see cref="C_BitEnum.getDisplayValue(mask)"/>
        /// </summary>
        /// <param name="hCBitEnumPtr">The input pointer of hCBitEnum.</param>
        /// <param name="valueMask">The mask of bit value.</param>
        /// <returns>The check result.</returns>
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCBitEnumGetDisplayBoolValue(IntPtr hCBitEnumPtr, uint valueMask);

        /// <summary>
        /// <see cref="C_BitEnum.getDisplayValue()"/>.
        /// </summary>
        /// <param name="hCbitEnumPtr">The input pointer of hCBitEnum.</param>
        /// <returns>The display value.</returns>
        [DllImport("SDCDll.dll")]
        public static extern uint SDChCBitEnumGetDisplayUIntValue(IntPtr hCbitEnumPtr);

        /// <summary>
        /// <see cref="C_BitEnum.setDisplayValue(int,mask)"/>
        /// </summary>
        /// <param name="hCBitEnumPtr">The input pointer of hCBitEnum.</param>
        /// <param name="setValue">Value to set.</param>
        /// <param name="valueMask">The mask of bit value.</param>
        [DllImport("SDCDll.dll")]
        public static extern void SDChCBitEnumSetDisplayIntValue(IntPtr hCBitEnumPtr, int setValue, uint valueMask);

        /// <summary>
        /// <see cref="C_BitEnum.isDiagnosticClass()"/>
        /// </summary>
        /// <param name="hCBitEnumPtr">The input pointer of hCBitEnum.</param>
        /// <param name="isDiagnosticClass">The check result.</param>
        [DllImport("SDCDll.dll")]
        public static extern void SDChCBitEnumIsDiagnosticClass(IntPtr hCBitEnumPtr, ref bool isDiagnosticClass);

        /// <summary>
        /// <see cref="C_Enum.procureStringList()"/>
        /// </summary>
        /// <param name="hCEnumPtr">The input pointer of hCEnum.</param>
        /// <param name="StringArrayPtr">Output wstring array pointer.</param>
        /// <param name="StringArraySize">The length of output wstring array.</param>
        /// <param name="hCenumListPtr">The temporary hCEnum pointer used in dll api.</param>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCEnumProcureStringList(IntPtr hCEnumPtr, out IntPtr StringArrayPtr, out int StringArraySize, out IntPtr hCenumListPtr);

        /// <summary>
        /// <see cref="C_Enum.procureDataList()"/>
        /// </summary>
        /// <param name="hCEnumPtr">The input pointer of hCEnum.</param>
        /// <param name="enumDataArray">Output of a array-like pointer expressing all the Enum Data(Integer, Description String, Help String).</param>
        /// <param name="enumDataArraySize">The enum data array length.</param>
        /// <param name="hCenumListPtr">The temporary hCEnum pointer used in dll api.</param>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCEnumProcureDataList(IntPtr hCEnumPtr, out IntPtr enumDataArray, out int enumDataArraySize, out IntPtr hCenumListPtr);

        /// <summary>
        /// <see cref="C_Enum.procureString()"/>
        /// </summary>
        /// <param name="hCEnumPtr">The input pointer of hCEnum.</param>
        /// <param name="enumString">Output enumeration value wstring from legal variable.</param>
        /// <param name="currentIndex">The current enum value.</param>
        /// <returns>The method execute status.</returns>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCEnumProcureValue(IntPtr hCEnumPtr, [MarshalAs(UnmanagedType.LPWStr)]string enumString, out uint currentIndex);

        /// <summary>
        /// Delete hCEnum list pointer.
        /// </summary>
        /// <param name="hCenumListPtr">The hCEnum list pointer.</param>
        /// <returns>The method execute status.</returns>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeletehCEnumList(IntPtr hCenumListPtr);

        /// <summary>
        /// Delete triad list pointer.
        /// </summary>
        /// <param name="triadListPtr">The triad list pointer.</param>
        /// <returns>The method execute status.</returns>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteTriadList(IntPtr triadListPtr);

        /// <summary>
        /// <see cref="C_Index.getDisplayValue()"/>
        /// </summary>
        /// <param name="hCindexPtr">The input pointer of hCIndex.</param>
        /// <param name="indexStringPtr">Output index wstring.</param>
        /// <returns>Output index value.</returns>
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCindexGetDisplayValue(IntPtr hCindexPtr, ref IntPtr indexStringPtr);

        /// <summary>
        /// <see cref="C_Index.getIndexSubType()"/>
        /// </summary>
        /// <param name="hCindexPtr">The input pointer of hCIndex.</param>
        /// <returns>The Index subtype.</returns>
        [DllImport("SDCDll.dll")]
        public static extern itemType SDChCindexGetIndexSubType(IntPtr hCindexPtr);

        /// <summary>
        /// <see cref="C_Index.getAllIndexStringArray()"/>
        /// </summary>
        /// <param name="hCindexPtr">The input pointer of hCIndex.</param>
        /// <param name="holdTempArrayPtr">Temporary hCEnum pointer used in dll api.</param>
        /// <param name="holdCStringArrayPtr">Output wstring array pointer.</param>
        /// <param name="stringArraySize">The length of output wstring array.</param>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCindexGetAllIndexStringArray(IntPtr hCindexPtr, ref IntPtr holdTempArrayPtr, ref IntPtr holdCStringArrayPtr, ref int stringArraySize);

        /// <summary>
        /// <see cref="C_Index.getAllIndexDataArray()"/>
        /// </summary>
        /// <param name="hCindexPtr">The input pointer of hCIndex.</param>
        /// <param name="enumDataArray">Output of a array-like pointer expressing all the Enum Data(Integer, Description String, Help String).</param>
        /// <param name="enumDataArraySize">The Index data array length.</param>
        /// <param name="triadListPtr">The temporary h_Triad pointer used in dll api.</param>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCindexGetAllIndexDataArray(IntPtr hCindexPtr, out IntPtr enumDataArray, out int enumDataArraySize, out IntPtr triadListPtr);

        /// <summary>
        /// <see cref="h_CVar.GetUnitString()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The unit wstring of a variable.</returns>
        public static string hCVarGetUnitString(IntPtr hCVarPtr)
        {
            // A null pointer yields an empty unit string without calling native code.
            if (hCVarPtr == IntPtr.Zero)
                return string.Empty;

            IntPtr stringDataPtr = IntPtr.Zero;
            IntPtr holdWstringPtr = IntPtr.Zero;
            string retString = string.Empty;
            if (SDChCVarGetUnitString(hCVarPtr, ref stringDataPtr, ref holdWstringPtr) == RETURNCODE.SUCCESS)
            {
                // The text is copied into a managed string first. holdWstringPtr is freed right
                // after, and stringDataPtr is not used again.
                retString = Marshal.PtrToStringUni(stringDataPtr);
                SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
            }
            else if (holdWstringPtr != IntPtr.Zero)
            {
                // On failure the holder is still freed whenever the native side set it.
                SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
            }
            // Surrounding whitespace is removed, so padded unit text displays without it.
            return retString.Trim();
        }


        /// <summary>
        /// <see cref="h_CVar.GetValidDisplayValueString()"/>
        /// <para>Get the formatted wide string.</para>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The legal display format wstring.</returns>
        public static string hCVarGetValidDisplayValueString(IntPtr hCVarPtr)
        {
            IntPtr stringDataPtr=IntPtr.Zero;
            IntPtr holdWstringPtr=IntPtr.Zero;
            string retString = string.Empty;
            if (hCVarPtr != IntPtr.Zero)
            {
                SDChCVarGetValidDisplayValueString(hCVarPtr, out stringDataPtr, out holdWstringPtr);
                // This native call returns no status, so success is judged by the data pointer.
                if (stringDataPtr != IntPtr.Zero)
                {
                    // Copied before the holder is freed. stringDataPtr is not read afterwards.
                    retString = Marshal.PtrToStringUni(stringDataPtr);
                    SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
                }
                else if (holdWstringPtr != IntPtr.Zero)
                {
                    // The holder is freed even when no text came back.
                    SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
                }
            }
            return retString.Trim();
        }

        /// <summary>
        /// <see cref="SDC.SDChCVarGetEditFormatInfo()"/>
        /// </summary>
        /// <param name="hCvarPtr">The input pointer of hCVariable.</param>
        /// <param name="maxChars">The output max character of edit format.</param>
        /// <param name="decimalLimit">The output decimal limit of edit format.</param>
        /// <param name="editFormat">The output edit format wstring.</param>
        /// <returns>The method execute status.</returns>
        public static int hCVarGetEditFormatInfo(IntPtr hCvarPtr, out int maxChars, out int decimalLimit, out string editFormat)
        {
            // All outputs are set before the null check so callers always get defined values. A
            // null pointer returns format code 0.
            maxChars = 0;
            decimalLimit = 0;
            editFormat=string.Empty;
            if (hCvarPtr == IntPtr.Zero)
                return 0;

            // wstringDataPtr is read for the text, and holdWstringPtr is what gets freed.
            IntPtr wstringDataPtr = IntPtr.Zero;//used for edit format marshalling
            IntPtr holdWstringPtr = IntPtr.Zero;//used for free unmanaged memory
            int retData = 0;

            // The returned int is a format code, not a success flag. IsInputCharValid maps it with
            // SDCCFormatTypeToControlType.
            retData=SDChCVarGetEditFormatInfo(hCvarPtr, ref maxChars, ref decimalLimit, ref wstringDataPtr, ref holdWstringPtr);
            //Convert Wide String IntPtr to .Net String
            editFormat = Marshal.PtrToStringUni(wstringDataPtr);
            SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
            return retData;
        }


        /// <summary>
        /// <see cref="h_CVar.GetEditValueString()"/>
        /// <para>Get the value string of a variable.</para>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The wide string of current edit value.</returns>
        public static string hCVarGetEditValueString(IntPtr hCVarPtr)
        {
            string retString = string.Empty;
            if (hCVarPtr == IntPtr.Zero)
                return retString;

            IntPtr holdWstrPtr = IntPtr.Zero;
            IntPtr wstringDataPtr = IntPtr.Zero;

            SDChCVarGetEditValueString(hCVarPtr, ref wstringDataPtr, ref holdWstrPtr);

            // As with the display string, success is judged by the data pointer.
            if (wstringDataPtr != IntPtr.Zero)
            {
                retString = Marshal.PtrToStringUni(wstringDataPtr);
                SDCGeneralInterface.SDCDeleteWStringPtr(holdWstrPtr);
            }
            else if (holdWstrPtr != IntPtr.Zero)
            {
                // The holder is freed even when no text came back.
                SDCGeneralInterface.SDCDeleteWStringPtr(holdWstrPtr);
            }

            return retString.Trim();
        }

        /// <summary>
        /// <see cref="SDChCVarGetValidDisplayValueString()"/>
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <returns>The display value wstring.</returns>
        public static string hCVarGeneralGetValueString(IntPtr hCVarPtr)
        {
            string retString = string.Empty;
            if (hCVarPtr != IntPtr.Zero)
            {
                // The helper returns a trimmed, non-null string, so the length checks below are
                // safe to run.
                retString = hCVarGetValidDisplayValueString(hCVarPtr);
            }
            variableType vtype = SDChCVarVariableType(hCVarPtr);
            // ASCII and packed ASCII values are cut to the variable's declared size. With size 8,
            // "ABCDEFGHIJ" becomes "ABCDEFGH".
            if (vtype == variableType.vT_PackedAscii || vtype == variableType.vT_Ascii)
            {
                // Only values longer than the declared size are cut; shorter ones pass unchanged.
                if ((int)SDChCVarVariableSize(hCVarPtr) < retString.Length)
                    retString = retString.Substring(0, (int)SDChCVarVariableSize(hCVarPtr));
            }
            // A password shows one '*' per character, so its length stays visible but its content
            // does not.
            if (vtype == variableType.vT_Password)
            {
                retString = new string('*', retString.Length);
            }
            // Trim runs after truncation, so a value cut in the middle of trailing spaces comes
            // out shorter than the size.
            return retString.Trim();
        }

        /// <summary>
        /// <see cref="SDCGeneralInterface.GetEnumData()"/>
        /// </summary>
        /// <param name="hCbitEnumPtr">The input pointer of hCBitEnum.</param>
        /// <param name="enumDataList">The legal enum data list.</param>
        /// <param name="bitEnumValue">The bit enumeration value.</param>
        /// <returns>The method execute status.</returns>
        public static RETURNCODE hCVarGeneralGetBitEnumValue(IntPtr hCbitEnumPtr, out List<EnumData> enumDataList, out uint bitEnumValue)
        {
            // A null pointer returns FAILURE with a null list and a value of 0.
            RETURNCODE retCode = RETURNCODE.FAILURE;
            enumDataList = null;
            bitEnumValue = 0;

            if (hCbitEnumPtr != IntPtr.Zero)
            {
                retCode = GethCEnumDataList(hCbitEnumPtr, out enumDataList);
                // The bit value is read even when the list fetch fails, so a valid value can come
                // with a null list.
                bitEnumValue = SDChCBitEnumGetDisplayUIntValue(hCbitEnumPtr);
            }
            return retCode;
        }

        /// <summary>
        /// Check if the specific input char is valid.
        /// </summary>
        /// <param name="hCVarPtr">The input pointer of hCVariable.</param>
        /// <param name="charInNumber">The input char in number.</param>
        /// <param name="editText">Current text in text box.</param>
        /// <param name="inputIndex">The input location.</param>
        /// <param name="isSelected">The check if the text is selected in text box.</param>
        public static bool IsInputCharValid(IntPtr hCVarPtr, int charInNumber,string editText, int inputIndex,bool isSelected)
        {
            // Starts false, so a null pointer or an unrecognized text type refuses the character.
            bool retResult = false;
            if (hCVarPtr != IntPtr.Zero)
            {
                //Display the character in string.
                string inputChar = new string((char)charInNumber, 1);
                // The edit format is fetched from native code again on every character checked.
                int maxChars = 0;
                int decimalLimit = 0;
                string editFormat = string.Empty;

                int editFormatInfo = hCVarGetEditFormatInfo(hCVarPtr,out  maxChars, out decimalLimit, out editFormat);
                // The int from the edit format call is a format code, mapped here to a text type.
                // Any type not listed below leaves the character refused.
                SDCTextType textType = SDCGeneralInterface.SDCCFormatTypeToControlType(editFormatInfo);
                // All characters allowed
                if (textType == SDCTextType.PES_ALL)
                {
                    retResult = true;
                }
                // Only digits or back space allowed
                else if (textType == SDCTextType.PES_NUM_UNSIGNEDINT)
                {
                    // Character codes are ASCII: 48 to 57 are '0' to '9', and 8 is backspace.
                    if ((charInNumber >= 48 && charInNumber <= 57) || charInNumber == 8)
                    {
                        //digit or back space
                        retResult = true;
                    }
                }
                else if (textType == SDCTextType.PES_NUM_INT)
                {
                    // 45 is '-'.
                    if (((charInNumber >= 48) && (charInNumber <= 57)) || (charInNumber == 8) || (charInNumber == 45))
                    {
                        //digit or back space or '-' sign
                        retResult = true;
                    }
                }
                else if (textType == SDCTextType.PES_NUM_HEX)
                {
                    if (((charInNumber >= 48) && (charInNumber <= 57)) || (charInNumber == 8) || ((charInNumber >= 65) && (charInNumber <= 70)) || ((charInNumber >= 97) && (charInNumber <= 102)) || (charInNumber == 88) || (charInNumber == 120))
                    {
                        //0-9 and back space and A-F and a-f and X or x
                        retResult = true;
                    }
                }
                else if (textType == SDCTextType.PES_NUM_FLOAT)
                {
                    // 46 is '.', 43 is '+', and 69 and 101 are 'E' and 'e'.
                    if (((charInNumber >= 48) && (charInNumber <= 57)) || (charInNumber == 46) || (charInNumber == 8) || (charInNumber == 45) || (charInNumber == 43) || (charInNumber == 69) || (charInNumber == 101))
                    {
                        //0- 9 or '.' or back space or '-' sign or '+' sign or E or e
                        retResult = true;
                    }
                }
                else if (textType == SDCTextType.PES_DATE)
                {
                    // 47 is '/'.
                    if (((charInNumber >= 48) && (charInNumber <= 57)) || charInNumber == 47 || charInNumber == 8)
                    {
                        //0-9 or '/' or back space
                        retResult = true;
                    }
                }
                else if (textType == SDCTextType.PES_TIME_FMT)
                {
                    if (((charInNumber >= 48) && (charInNumber <= 57)) || charInNumber == 58 || charInNumber == 65 || charInNumber == 80 ||
                        charInNumber == 77 || charInNumber == 8 || charInNumber == 97 || charInNumber == 112 || charInNumber == 109 || charInNumber == 32)
                    {
                        //0~9 or ':' or A or P or M or a or p or m or back space or space
                        retResult = true; 
                    }
                }
                else if (textType == SDCTextType.PES_24TIME_FMT)
                {
                    // 58 is ':'.
                    if (((charInNumber >= 48) && (charInNumber <= 57)) || (charInNumber == 58) || (charInNumber == 8))
                    {
                        //0-9 or ':' or back space
                        retResult = true;
                    }
                }

                // Length and decimal limits apply only when nothing is selected. With a selection,
                // the typed character replaces text instead of adding to it.
                if (retResult && !isSelected)
                {
                    // A maxChars of zero or less means no length limit.
                    if (maxChars > 0)
                    {
                        // Only printable ASCII (32 to 126) is blocked at the limit, so backspace
                        // still passes. The whole text is counted: with maxChars 10, a text of 10
                        // characters refuses an 11th.
                        if (charInNumber >= 32 && charInNumber <= 126 &&
                            editText.Length > maxChars - 1 && !isSelected)
                        {
                            retResult = false;
                        }
                    }

                    if (textType == SDCTextType.PES_NUM_FLOAT && !isSelected)
                    {
                        // A decimal limit of zero or less turns off both float checks.
                        if (decimalLimit > 0)
                        {
                            // IndexOf gives -1 when there is no point yet, so the digit limit
                            // below does not apply.
                            int indexOfDecimal = editText.IndexOf('.');
                            // The ignore-case comparison finds either 'e' or 'E'.
                            int indexOfE = editText.IndexOf("e", StringComparison.CurrentCultureIgnoreCase);
                            // While a decimal limit is set, a second '.' and a second 'e' or 'E'
                            // are refused.
                            if ((inputChar.Equals(".") && indexOfDecimal >= 0) ||
                                (inputChar.Equals("e", StringComparison.CurrentCultureIgnoreCase) && indexOfE >= 0))
                            {
                                retResult = false;
                            }
                            // Counts the characters after the first '.' in the current text. With
                            // decimalLimit 2 and text "12.34", 5 - 2 - 1 = 2 reaches the limit and
                            // a further digit is refused.
                            if ((charInNumber >= 48 && charInNumber <= 57) && decimalLimit > 0 && indexOfDecimal >= 0 && inputIndex > indexOfDecimal && editText.Length - indexOfDecimal - 1 >= decimalLimit)
                            {
                                retResult = false;
                            }
                        }
                    }
                }

            }
            return retResult;
        }


        /// <summary>
        /// <see cref="C_BitEnum.getString()"/>
        /// </summary>
        /// <param name="hCBitEnumPtr">The input pointer of hCBitEnum.</param>
        /// <param name="stringmask">The wanted location (specified by bit value).</param>
        /// <param name="targetString">The locate wanted string (by string mask).</param>
        /// <returns>The method execute status.</returns>
        public static RETURNCODE hCBitEnumProcureString(IntPtr hCBitEnumPtr, uint stringmask, out string targetString)
        {
            RETURNCODE retCode = RETURNCODE.SUCCESS;
            IntPtr targetStringPtr = IntPtr.Zero;
            IntPtr holdWStringPtr = IntPtr.Zero;
            if (hCBitEnumPtr != IntPtr.Zero)
            {
                retCode = SDChCBitEnumProcureString(hCBitEnumPtr, stringmask, out targetStringPtr, out holdWStringPtr);
                if (retCode == RETURNCODE.SUCCESS)
                {
                    // Copied and trimmed only on SUCCESS; otherwise targetString is empty.
                    targetString = Marshal.PtrToStringUni(targetStringPtr).Trim();
                }
                else
                {
                    targetString = string.Empty;
                }

                // The holder is freed on both paths when set; a failed string call keeps its own
                // result, otherwise the returned code is the result of this delete.
                if (holdWStringPtr != IntPtr.Zero)
                {
                    RETURNCODE deleteRetCode = SDCGeneralInterface.SDCDeleteWStringPtr(holdWStringPtr);
                    if (retCode == RETURNCODE.SUCCESS)
                    {
                        retCode = deleteRetCode;
                    }
                }
            }
            else
            {
                targetString = string.Empty;
                // A null pointer gives FAILURE with an empty string, never null.
                retCode = RETURNCODE.FAILURE;
            }

            return retCode;
        }

        /// <summary>
        /// <see cref="C_Enum.getStringList()"/>
        /// </summary>
        /// <param name="hCEnumPtr">The input pointer of hCEnum.</param>
        /// <param name="targetEnumStringList">The output legal enum string list.</param>
        public static RETURNCODE GetEnumStringList(IntPtr hCEnumPtr, out List<string> targetEnumStringList)
        {
            // The list stays null unless strings were actually read.
            targetEnumStringList = null;
            if (hCEnumPtr == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            RETURNCODE retCode = RETURNCODE.SUCCESS;
            IntPtr tempArrayPtr = IntPtr.Zero;
            IntPtr hCenumListPtr=IntPtr.Zero;
            int stringArraySize = 0;
            List<IntPtr> hCstringArray = null;

            retCode = SDChCEnumProcureStringList(hCEnumPtr, out tempArrayPtr, out stringArraySize, out hCenumListPtr);
            // Zero entries skip the copy, leaving the list null while SUCCESS is returned.
            if (retCode == RETURNCODE.SUCCESS && stringArraySize > 0)
            {
                retCode = SDCGeneralInterface.CopyPtrArrayToPtrList(out hCstringArray, tempArrayPtr, stringArraySize);
                if (retCode == RETURNCODE.SUCCESS)
                {
                    targetEnumStringList = new List<string>();
                    foreach (IntPtr ptr in hCstringArray)
                    {
                        // A zero entry becomes an empty string, so positions in the list match the
                        // native order.
                        if (ptr != IntPtr.Zero)
                        {
                            targetEnumStringList.Add(Marshal.PtrToStringUni(ptr).Trim());
                        }
                        else
                        {
                            targetEnumStringList.Add(string.Empty);
                        }
                    }
                }
            }

            // Both native buffers are released on every path after the strings are copied. The
            // managed list keeps its own copies.
            SDCGeneralInterface.SDCDeleteTempPtrArray(tempArrayPtr);
            SDCDeletehCEnumList(hCenumListPtr);
            return retCode;
        }

        /// <summary>
        /// <see cref="C_Enum.getDataList()"/>
        /// </summary>
        /// <param name="hCEnumPtr">The input pointer of hCEnum.</param>
        /// <param name="targetEnumDataList">The output legal enum data list.</param>
        /// <returns>The method execute status.</returns>
        public static RETURNCODE GethCEnumDataList(IntPtr hCEnumPtr, out List<EnumData> targetEnumDataList)
        {
            targetEnumDataList = null;
            // A null pointer returns SUCCESS with a null list here, while GetEnumStringList
            // returns FAILURE for the same input.
            RETURNCODE retCode = RETURNCODE.SUCCESS;

            if (hCEnumPtr != IntPtr.Zero)
            {
                IntPtr enumDataArray = IntPtr.Zero;
                IntPtr hCenumListPtr = IntPtr.Zero;
                int enumDataArraySize = 0;

                retCode = SDChCEnumProcureDataList(hCEnumPtr, out enumDataArray, out enumDataArraySize, out hCenumListPtr);
                // When the call succeeds with zero entries, the list stays null and SUCCESS is
                // still returned, so callers must check the list for null.
                if (retCode == RETURNCODE.SUCCESS && enumDataArraySize > 0)
                {
                    // The native array holds one triple of 32-bit ints per entry: value,
                    // description string pointer, help string pointer. With 2 entries, 6 ints are
                    // copied and entry 1 sits at indices 3, 4 and 5. Reading the pointers back
                    // from ints relies on the 32-bit pointer size of Windows CE.
                    int[] tempEnumDataInt = new int[enumDataArraySize * 3];
                    Marshal.Copy(enumDataArray, tempEnumDataInt, 0, enumDataArraySize * 3);
                    // Capacity is set to the entry count, since each triple becomes exactly one
                    // EnumData.
                    targetEnumDataList = new List<EnumData>(enumDataArraySize);
                    for (int i = 0; i < enumDataArraySize; i++)
                    {
                        EnumData tempEnumData = new EnumData();
                        tempEnumData.EnumValue = (uint)tempEnumDataInt[i * 3];

                        if (tempEnumDataInt[i * 3 + 1] != 0)
                            tempEnumData.DescriptionString = Marshal.PtrToStringUni((IntPtr)tempEnumDataInt[i * 3 + 1]).Trim();

                        if (tempEnumDataInt[i * 3 + 2] != 0)
                            tempEnumData.HelpString = Marshal.PtrToStringUni((IntPtr)tempEnumDataInt[i * 3 + 2]).Trim();

                        targetEnumDataList.Add(tempEnumData);
                    }
                }
                // The array is freed only after every description and help string has been copied
                // out. It and the list holder are released whether or not the fetch succeeded.
                SDCGeneralInterface.SDCDeleteTempValueArray(enumDataArray);
                SDCDeletehCEnumList(hCenumListPtr);
            }
            return retCode;
        }


        /// <summary>
        /// <see cref="C_Index.getDisplayValue()"/>
        /// </summary>
        /// <param name="hCindexPtr">The input pointer of hCIndex.</param>
        /// <param name="indexString">The output index wstring.</param>
        public static void GethCindexDisplayValue(IntPtr hCindexPtr,out string indexString)
        {
            IntPtr wstringPtr = IntPtr.Zero;
            // indexString stays empty for a null pointer or when no string comes back.
            indexString=string.Empty;

            if (hCindexPtr == IntPtr.Zero)
                return;

            // The pointer that is returned is the one read and freed below.
            wstringPtr=SDChCindexGetDisplayValue(hCindexPtr, ref wstringPtr);
            if (wstringPtr != IntPtr.Zero)
            {
                indexString = Marshal.PtrToStringUni(wstringPtr).Trim();
                SDCGeneralInterface.SDCDeleteWStringPtr(wstringPtr);
            }
            else if (wstringPtr != IntPtr.Zero)
            {
                SDCGeneralInterface.SDCDeleteWStringPtr(wstringPtr);
            }
        }


        /// <summary>
        /// <see cref="C_Index.getAllIndexStringArray()"/>
        /// </summary>
        /// <param name="hCindexPtr">The input pointer of hCIndex.</param>
        /// <param name="enumList">The output index wstring list.</param>
        public static RETURNCODE GethCindexStringList(IntPtr hCindexPtr, out List<string> enumList)
        {
            // A null pointer returns FAILURE with a null list.
            enumList = null;
            RETURNCODE retCode = RETURNCODE.FAILURE;
            if (hCindexPtr == IntPtr.Zero)
            {
                return retCode;
            }
            IntPtr tempArrayPtr = IntPtr.Zero;
            IntPtr holdCStringArrayPtr = IntPtr.Zero;
            int stringArraySize = 0;
            List<IntPtr> hCstringArray=null;

            retCode = SDChCindexGetAllIndexStringArray(hCindexPtr, ref tempArrayPtr, ref holdCStringArrayPtr, ref stringArraySize);
            if (retCode == RETURNCODE.SUCCESS)
            {
                // The native pointer array is copied into a managed list before any string is
                // read.
                retCode = SDCGeneralInterface.CopyPtrArrayToPtrList(out hCstringArray, tempArrayPtr, stringArraySize);
                if (retCode == RETURNCODE.SUCCESS)
                {
                    enumList = new List<string>();
                    foreach (IntPtr ptr in hCstringArray)
                    {
                        // A zero entry becomes an empty string, so list positions match index
                        // order.
                        if (ptr != IntPtr.Zero)
                        {
                            enumList.Add(Marshal.PtrToStringUni(ptr).Trim());
                        }
                        else
                        {
                            enumList.Add(string.Empty);
                        }
                    }
                }
            }
            SDCGeneralInterface.SDCDeleteTempPtrArray(tempArrayPtr);
            // Index strings are held in a C string array, so they are released with
            // SDCDeleteCStringArray after the managed copies are made.
            SDCGeneralInterface.SDCDeleteCStringArray(holdCStringArrayPtr);
            return retCode;
        }

        /// <summary>
        /// <see cref="C_Index.getAllIndexDataArray()"/>
        /// </summary>
        /// <param name="hCindexPtr">The input pointer of hCIndex.</param>
        /// <param name="targetEnumDataList">The output index data list.</param>
        /// <returns>The method execute status.</returns>
        public static RETURNCODE GethCindexDataList(IntPtr hCindexPtr, out List<EnumData> targetEnumDataList)
        {
            targetEnumDataList = null;
            // As with the enum data list, a null pointer returns SUCCESS with a null list.
            RETURNCODE retCode = RETURNCODE.SUCCESS;

            if (hCindexPtr != IntPtr.Zero)
            {
                IntPtr enumDataArray = IntPtr.Zero;
                IntPtr hCenumListPtr = IntPtr.Zero;
                int enumDataArraySize = 0;

                retCode = SDChCindexGetAllIndexDataArray(hCindexPtr, out enumDataArray, out enumDataArraySize, out hCenumListPtr);
                if (retCode == RETURNCODE.SUCCESS && enumDataArraySize > 0)
                {
                    // Same layout as the enum data list: one triple of value, description pointer
                    // and help pointer per entry. With 3 entries, 9 ints are copied and entry 2
                    // starts at index 6.
                    int[] tempEnumDataInt = new int[enumDataArraySize * 3];
                    Marshal.Copy(enumDataArray, tempEnumDataInt, 0, enumDataArraySize * 3);
                    targetEnumDataList = new List<EnumData>(enumDataArraySize);
                    for (int i = 0; i < enumDataArraySize; i++)
                    {
                        EnumData tempEnumData = new EnumData();
                        tempEnumData.EnumValue = (uint)tempEnumDataInt[i * 3];

                        if (tempEnumDataInt[i * 3 + 1] != 0)
                            tempEnumData.DescriptionString = Marshal.PtrToStringUni((IntPtr)tempEnumDataInt[i * 3 + 1]).Trim();

                        if (tempEnumDataInt[i * 3 + 2] != 0)
                            tempEnumData.HelpString = Marshal.PtrToStringUni((IntPtr)tempEnumDataInt[i * 3 + 2]).Trim();
                        targetEnumDataList.Add(tempEnumData);
                    }
                }
                SDCGeneralInterface.SDCDeleteTempValueArray(enumDataArray);
                // The holder returned by the index data call is a triad list, so it is released
                // with SDCDeleteTriadList rather than SDCDeletehCEnumList.
                SDCDeleteTriadList(hCenumListPtr);
            }
            return retCode;
        }

        #endregion

    }
}
