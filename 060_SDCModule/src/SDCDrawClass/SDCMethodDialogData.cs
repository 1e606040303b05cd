using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// Wraps a native method-call handle and the exchange pointers for one dialog step. Dispose
    /// destructs only the method-call handle. ShowData and UserInputData are set through
    /// SetExchangeData and are never freed here.
    /// </summary>
    public class SDCMethodDialogData : IDisposable
    {
        protected bool isDisposed = false;

        /// <summary>
        /// Stays IntPtr.Zero when native construction fails, and Dispose relies on that to skip the
        /// destruct call.
        /// </summary>
        private IntPtr currentMethodCall;
        /// <summary>
        /// IntPtr.Zero until SetExchangeData gets two non-zero pointers. Every ShowData-based query
        /// is passed whatever this holds.
        /// </summary>
        private IntPtr showData;
        private IntPtr userInputData;
        /// <summary>
        /// Cached button states. Only InitialButtonStatus refreshes them from native code; setting
        /// them here does not reach the native side.
        /// </summary>
        private bool isNextButtonEnable;
        private bool isAbortButtonEnable;
        /// <summary>
        /// Set false at construction. Nothing in this class sets it true.
        /// </summary>
        private bool isMethodDialogReady;

        public IntPtr CurrentMethodCall
        {
            get
            {
                return currentMethodCall;
            }

            set
            {
                currentMethodCall = value;
            }
        }

        public IntPtr ShowData
        {
            get
            {
                return showData;
            }

            set
            {
                showData = value;
            }
        }

        public IntPtr UserInputData
        {
            get
            {
                return userInputData;
            }

            set
            {
                userInputData = value;
            }
        }

        public bool IsNextButtonEnable
        {
            get
            {
                return isNextButtonEnable;
            }

            set
            {
                isNextButtonEnable = value;
            }
        }

        public bool IsAbortButtonEnable
        {
            get
            {
                return isAbortButtonEnable;
            }

            set
            {
                isAbortButtonEnable = value;
            }
        }

        public bool IsMethodDialogReady
        {
            get
            {
                return isMethodDialogReady;
            }

            set
            {
                isMethodDialogReady = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="currentMethodCall">Instance handler of the method.</param>
        public SDCMethodDialogData(IntPtr currentMethodCall)
        {
            IsMethodDialogReady = false;

            // The handle is kept only when the native wrapper was built, so Dispose never
            // destructs a wrapper that was never constructed.
            if (SDCMethodDialogDataConstruct(currentMethodCall))
            {
                CurrentMethodCall = currentMethodCall;
            }
            else
            {
                CurrentMethodCall = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The native destruct runs whether disposing is true or false, because the handle is
        /// unmanaged. isDisposed turns a second call into a no-op, so the handle is destructed at
        /// most once.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (false == isDisposed)
            {
                if (true == disposing)
                {
                }

                // Free all the unmanaged resources of the class property.
                if (IntPtr.Zero != CurrentMethodCall)
                {
                    SDCMethodDialogDataDestruct(CurrentMethodCall);
                }

                isDisposed = true;
            }
        }

        public int GetCurrentComboSelection()
        {
            // showData comes before the method-call handle here, matching the import's parameter
            // order.
            return SDCMethodDialogDataGetCurrentComboSelection(ShowData, CurrentMethodCall);
        }

        /// <summary>
        /// Get combo box list items and its corresponding values.
        /// </summary>
        /// <param name="stringList">The string value of each combo list items. The order is same as valueList.</param>
        /// <param name="valueList">The selectable value of each combo list items. The order is same as stringList.</param>
        /// <returns>
        /// Success (valid combo type and no error while handling collection of PTR):
        ///     the stringList contains 1 or more items, 
        ///     the valueList contains 1 or more items
        /// Failure (invalid combo type or there is some unknown error) :
        ///     the stringList contains nothing,
        ///     the valueList contains nothing,
        /// </returns>
        public RETURNCODE GetComboList(out List<string> stringList, out List<int> valueList)
        {
            // On any failure before the lists are built, both out lists stay null rather than
            // empty.
            stringList = null;
            valueList = null;

            // Only if this is a combo type, then the developer is allowed to use this function.
            if (UI_DATA_TYPE.COMBO != SDCMethodDialogDataGetShowType(ShowData))
            {
                return RETURNCODE.FAILURE;
            }

            // Initialization
            RETURNCODE copyResult = RETURNCODE.SUCCESS;
            RETURNCODE copyStringResult = RETURNCODE.SUCCESS;
            RETURNCODE getStringArrayResult = RETURNCODE.SUCCESS;
            IntPtr stringArrayPtr = IntPtr.Zero;
            IntPtr valueArrayPtr = IntPtr.Zero;

            int stringArraySize = 0;
            int valueArraySize = 0;
            List<IntPtr> holdIntPtrList = null;
            IntPtr holdTempStringArray = IntPtr.Zero;

            getStringArrayResult = SDCMethodDialogDataGetComboList(ShowData, out stringArrayPtr, out stringArraySize, out holdTempStringArray,
                                                                    out valueArrayPtr, out valueArraySize);
            // Lists are built only when the native call succeeds, returns at least one item, and
            // both arrays have the same length. For example, sizes 3 and 3 give three strings
            // paired with three values, while sizes 3 and 2 leave both lists null.
            if (RETURNCODE.SUCCESS == getStringArrayResult && stringArraySize > 0 && stringArraySize == valueArraySize)
            {
                // Collect Combo List String
                copyStringResult = SDCGeneralInterface.CopyPtrArrayToPtrList(out holdIntPtrList, stringArrayPtr, stringArraySize);

                if (RETURNCODE.SUCCESS == copyStringResult)
                {
                    stringList = new List<string>();
                    foreach (IntPtr stringPtr in holdIntPtrList)
                    {
                        // A null entry becomes an empty string instead of being skipped, so index
                        // i in stringList still pairs with index i in valueList.
                        if (IntPtr.Zero != stringPtr)
                        {
                            stringList.Add(Marshal.PtrToStringUni(stringPtr).Trim());
                        }
                        else
                        {
                            stringList.Add(String.Empty);
                        }
                    }
                }
                else
                {
                    // The string-copy failure is recorded, but the values are still copied. A
                    // later value-copy failure overwrites this code.
                    getStringArrayResult = copyStringResult;
                }

                // Collect Combo List Value
                copyResult = SDCGeneralInterface.CopyIntArrayToIntList(out valueList, valueArrayPtr, valueArraySize);
                if (RETURNCODE.SUCCESS != copyResult)
                {
                    getStringArrayResult = copyResult;
                }
            }

            // Catches the case where the native call reported success but the size check skipped
            // the copy. The lists are then null, so SUCCESS must not be returned.
            if (RETURNCODE.SUCCESS == getStringArrayResult)
            {
                if (null == stringList || null == valueList || stringList.Count != valueList.Count)
                {
                    getStringArrayResult = RETURNCODE.FAILURE;
                }
            }

            // Both temporary native arrays are released on every path past the type check,
            // including when the native call itself failed.
            SDCGeneralInterface.SDCDeleteTempPtrArray(stringArrayPtr);
            SDCGeneralInterface.SDCDeleteTstringArrayPtr(holdTempStringArray);

            return getStringArrayResult;
        }

        public COMBO_BOX_TYPE GetComboType()
        {
            return SDCMethodDialogDataGetComboType(ShowData);
        }

        public EDIT_BOX_TYPE GetEditBoxType()
        {
            return SDCMethodDialogDataGetEditBoxType(ShowData);
        }

        /// <summary>
        /// Get current edit box value string.
        /// </summary>
        /// <param name="maxChars">The maximum number of characters allowed when edit a string.</param>
        /// <param name="decimalLimit">The amount of digits that should be displayed after the decimal point.</param>
        /// <returns>The content of edit box.</returns>
        public string GetEditBoxValue(out int maxChars, out int decimalLimit)
        {
            // Avoid null pointer execption if the ptr the SDCMethodDialogDataGetEditBoxValue returns is IntPtr.Zero.
            string editBoxValue = string.Empty;

            IntPtr holdTempCStringPtr = IntPtr.Zero;
            // maxChars and decimalLimit are passed by ref, so the native side receives zero as
            // input and may overwrite them. If it leaves them alone, the caller gets 0 for both.
            maxChars = 0;
            decimalLimit = 0;

            IntPtr cstringPtr = SDCMethodDialogDataGetEditBoxValue(CurrentMethodCall, ShowData, 
                out holdTempCStringPtr, ref maxChars, ref decimalLimit);
            // Trailing and leading whitespace is trimmed, so the returned text can be shorter than
            // the native buffer.
            if (IntPtr.Zero != cstringPtr)
            {
                editBoxValue = Marshal.PtrToStringUni(cstringPtr).Trim();
            }
           
            // Even free c-style string ptr, we still got the c-sharp string, so we can free the c-style string ptr here.
            SDCGeneralInterface.SDCDeleteCString(holdTempCStringPtr);

            return editBoxValue;

        }

        public string GetMethodDialogName()
        {
            // Avoid null pointer execption if the ptr the SDCMethodDialogDataGetMethodName returns is IntPtr.Zero.
            string dialogName = string.Empty;

            // Name and help are read from the method-call handle, while the text message is read
            // from ShowData, so only the latter depends on SetExchangeData.
            IntPtr dialogNamePtr = SDCMethodDialogDataGetMethodName(CurrentMethodCall);

            if (IntPtr.Zero != dialogNamePtr)
            {
                dialogName = Marshal.PtrToStringUni(dialogNamePtr).Trim();
            }

            return dialogName;
        }

        public string GetMethodDialogHelp()
        {
            // Avoid null pointer execption if the ptr the SDCMethodDialogDataGetMethodHelp returns is IntPtr.Zero.
            string helpString = string.Empty;

            IntPtr helpStringPtr = SDCMethodDialogDataGetMethodHelp(CurrentMethodCall);

            if (IntPtr.Zero != helpStringPtr)
            {
                helpString = Marshal.PtrToStringUni(helpStringPtr).Trim();
            }

            return helpString;
        }

        public UI_DATA_TYPE GetMethodDialogShowType()
        {
            return SDCMethodDialogDataGetShowType(ShowData);
        }

        public string GetMethodDialogTextMessage()
        {
            // Avoid null pointer execption if the ptr the SDCMethodDialogDataGetTextMessage returns is IntPtr.Zero.
            string textMessage = string.Empty;

            IntPtr textMessagePtr = SDCMethodDialogDataGetTextMessage(ShowData);
            if (IntPtr.Zero != textMessagePtr)
            {
                textMessage = Marshal.PtrToStringUni(textMessagePtr).Trim();
            }

            return textMessage;
        }

        /// <summary>
        /// Both states default to false if the native call leaves the ref values unchanged.
        /// </summary>
        public void InitialButtonStatus()
        {
            bool nextButtonEnable = false;
            bool abortButtonEnable = false;

            // Get the next button and abort button enable state.
            SDCMethodDialogDataInitialButtonStatus(CurrentMethodCall, ShowData, ref nextButtonEnable, ref abortButtonEnable);

            // The cached properties change only after the native call returns.
            IsNextButtonEnable = nextButtonEnable;
            IsAbortButtonEnable = abortButtonEnable;
        }

        /// <summary>
        /// Check the communication data type == dynamic or not.
        /// </summary>
        public bool IsDynamicDisplay()
        {
            return SDCMethodDialogDataIsDynamicDisplay(ShowData);
        }

        /// <summary>
        /// Check if the user inputted char is valid.
        /// </summary>
        /// <param name="inputChar">The char input by the user.</param>
        /// <param name="editText">The original text in input box.</param>
        /// <param name="selectedTextBeginIndex">The start index of the selected text.</param>
        /// <param name="selectedTextEndIndex">The end index of the selected text.</param>
        /// <param name="textLength">The length of the text in input box.</param>
        /// <returns>True, the generated text in input box is a valid data input, a valid char.</returns>
        /// <returns>False, the generated text in input box is an invalid data input, an invalid char.</returns>
        public bool IsEditBoxInputValid(char inputChar, string editText, int selectedTextBeginIndex, int selectedTextEndIndex, int textLength)
        {
            // The begin and end indexes describe the current selection that the typed character
            // would replace. The native side judges the resulting text, not the character alone.
            return SDCMethodDialogDataEditBoxOnChar(
                        CurrentMethodCall, 
                        inputChar, 
                        editText, 
                        selectedTextBeginIndex,
                        selectedTextEndIndex,
                        textLength); 
        }

        /// <summary>
        /// Check if the edit box is readOnly
        /// </summary>
        /// <returns>True: eidt box is readonly.</returns>
        /// <returns>False: eidt box is readWrite.</returns>
        public bool IsReadOnly()
        {
            return SDCMethodDialogDataIsReadOnly(ShowData);
        }

        /// <summary>
        /// Check if the input data is a password type or not.
        /// </summary>
        /// <returns>True: password.</returns>
        /// <returns>False: not password.</returns>
        public bool IsPassword()
        {
            return SDCMethodDialogDataIsPassword(ShowData);
        }

        /// <summary>
        /// Check if the used is asked to acknowledge that they have performed the required instructions.
        /// </summary>
        public bool IsUserAcknowledge()
        {
            return SDCMethodDialogDataIsUserAcknowledge(ShowData);
        }

        public bool IsMethodAborted()
        {
            return SDCMethodDialogDataIsMethodAborted(CurrentMethodCall);
        }

        public bool IsMethodAbortedSignalToUI()
        {
            return SDCMethodDialogDataIsMethodAbortedSignalToUI(ShowData);
        }

        public bool OnAbortButton()
        {
            return SDCMethodDialogDataOnAbortButton(CurrentMethodCall);
        }

        public bool OnNextButton()
        {
            return SDCMethodDialogDataOnNextButton(CurrentMethodCall);
        }

        /// <summary>
        /// Both pointers must be non-zero to be accepted.
        /// </summary>
        public bool SetExchangeData(IntPtr showData, IntPtr userIntputData)
        {
            if (IntPtr.Zero != showData && IntPtr.Zero != userIntputData)
            {
                ShowData = showData;
                UserInputData = userIntputData;

                return true;
            }
            else
            {
                // On rejection both pointers are cleared together, so a new ShowData is never
                // paired with a stale UserInputData, or the reverse.
                ShowData = IntPtr.Zero;
                UserInputData = IntPtr.Zero;

                return false;
            }
        }

        /// <summary>
        /// Check if the editbox string if valid.
        /// </summary>
        public bool ValidateAndUpdateEditBoxValue(string editboxText, ref string errorString)
        {
            IntPtr holdTempCStrIntPtr = IntPtr.Zero;
            IntPtr errorStringPtr = IntPtr.Zero;
            bool result = false;

            // The native side may return an error message and a separate holder for it. The
            // message is copied before the holder is freed below.
            result = SDCMethodDialogDataValidateAndUpdateEditBoxValue(CurrentMethodCall, ShowData,
                                                                        editboxText, ref errorStringPtr, ref holdTempCStrIntPtr);

            // errorString is always overwritten. An empty string means no message was returned,
            // whatever the validation result.
            if (IntPtr.Zero != errorStringPtr)
            {
                errorString = Marshal.PtrToStringUni(errorStringPtr).Trim();
            }
            else
            {
                errorString = string.Empty;
            }

            // Freed after the message has been copied into a managed string, since errorStringPtr
            // may point into this holder's memory.
            SDCGeneralInterface.SDCDeleteCString(holdTempCStrIntPtr);

            return result;
        }

        public bool ValidateAndUpdateComboBoxValue(int comboSelection)
        {
            return SDCMethodDialogDataValidateAndUpdateComboBoxValue(CurrentMethodCall, ShowData, comboSelection);
        }

            #region Import Method from SDCDLL

        /// <summary>
        /// Construct smart ptr wrapper class
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern bool SDCMethodDialogDataConstruct(IntPtr hCmethodCallPtr);
        /// <summary>
        /// Destruct smart ptr wrapper class
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern bool SDCMethodDialogDataDestruct(IntPtr hCmethodCallPtr);
        /// <summary>
        /// String parameters in these imports go to native code as null-terminated UTF-16 (LPWStr),
        /// and returned string pointers are read back with PtrToStringUni.
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern bool SDCMethodDialogDataEditBoxOnChar(IntPtr hCmethodCallPtr, char nChar, 
            [MarshalAs(UnmanagedType.LPWStr)] string editBoxText,
            int nFirstPos, int nLastPos, int textLength);
        [DllImport("SDCDll.dll")]
        protected static extern int SDCMethodDialogDataGetCurrentComboSelection(IntPtr showData, IntPtr hCmethodCallPtr);
        [DllImport("SDCDll.dll")]
        protected static extern RETURNCODE SDCMethodDialogDataGetComboList(IntPtr showData, 
                                                                            out IntPtr stringArrayPtr, out int stringArraySize, out IntPtr holdTempStringArray,
                                                                            out IntPtr valueArrayPtr, out int valueArraySize);
        [DllImport("SDCDll.dll")]
        protected static extern COMBO_BOX_TYPE SDCMethodDialogDataGetComboType(IntPtr showData);
        [DllImport("SDCDll.dll")]
        protected static extern EDIT_BOX_TYPE SDCMethodDialogDataGetEditBoxType(IntPtr showData);
        [DllImport("SDCDll.dll")]
        protected static extern IntPtr SDCMethodDialogDataGetEditBoxValue(IntPtr currentMethodCall, IntPtr showData,
                                                                            out IntPtr holdTempCStringPtr, ref int maxChars, ref int decimalLimit);
        [DllImport("SDCDll.dll")]
        protected static extern IntPtr SDCMethodDialogDataGetMethodName(IntPtr hCmethodCallPtr);
        [DllImport("SDCDll.dll")]
        protected static extern IntPtr SDCMethodDialogDataGetMethodHelp(IntPtr hCmethodCallPtr);
        [DllImport("SDCDll.dll")]
        protected static extern UI_DATA_TYPE SDCMethodDialogDataGetShowType(IntPtr showData);
        [DllImport("SDCDll.dll")]
        protected static extern IntPtr SDCMethodDialogDataGetTextMessage(IntPtr showData);
        /// <summary>
        /// With default marshalling, ref bool travels as a 4-byte Win32 BOOL in both directions.
        /// </summary>
        [DllImport("SDCDll.dll")]
        protected static extern void SDCMethodDialogDataInitialButtonStatus(IntPtr currentMethodCall, IntPtr showData,
                                                                            ref bool isNextButtonEnable, ref bool isAbortButtonEnable);
        [DllImport("SDCDll.dll")]
        protected static extern bool SDCMethodDialogDataIsDynamicDisplay(IntPtr showData);
        [DllImport("SDCDll.dll")]
        protected static extern bool SDCMethodDialogDataIsPassword(IntPtr showData);
        [DllImport("SDCDll.dll")]
        protected static extern bool SDCMethodDialogDataIsReadOnly(IntPtr showData);
        [DllImport("SDCDll.dll")]
        protected static extern bool SDCMethodDialogDataIsUserAcknowledge(IntPtr showData);
        [DllImport("SDCDll.dll")]
        protected static extern bool SDCMethodDialogDataIsMethodAborted(IntPtr currentMethodCall);
        [DllImport("SDCDll.dll")]
        protected static extern bool SDCMethodDialogDataIsMethodAbortedSignalToUI(IntPtr showData);
        [DllImport("SDCDll.dll")]
        protected static extern bool SDCMethodDialogDataOnAbortButton(IntPtr hCmethodCallPtr);
        [DllImport("SDCDll.dll")]
        protected static extern bool SDCMethodDialogDataOnNextButton(IntPtr hCmethodCallPtr);
        [DllImport("SDCDll.dll")]
        protected static extern bool SDCMethodDialogDataValidateAndUpdateEditBoxValue(IntPtr currentMethodCall, IntPtr showData, 
                                                                                    [MarshalAs(UnmanagedType.LPWStr)] string editboxText,
                                                                                    ref IntPtr errorString, ref IntPtr holdCStringPtr);
        [DllImport("SDCDll.dll")]
        protected static extern bool SDCMethodDialogDataValidateAndUpdateComboBoxValue(IntPtr currentMethodCall, IntPtr showData,
                                                                                        int comboSelectionIndex);

        #endregion
    }
}
