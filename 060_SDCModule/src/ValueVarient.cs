/*
 * Wraps a native value variant from SDCDll.dll and turns its contents into managed strings. Each
 * formatted getter calls a native formatter that returns a pointer to UTF-16 text and also sets
 * holdCStringPtr to a native string that is released with SDCDeleteCString. The text is copied
 * with Marshal.PtrToStringUni before that release. Every getter returns an empty string for a null
 * variant pointer without calling into the native library. The instance members only hold a
 * ValueUnion and a ValueVarientType that other code sets.
 */
using System;
using System.Runtime.InteropServices;
using SDCModule.SDCDataExchange;

namespace SDCModule
{
    class ValueVarient
    {
        #region Common functions

        /// <summary>
        /// Construct and Destruct form a pair, and the other entry points take the pointer that
        /// Construct returned.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCCValueVarientConstruct();
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCCValueVarientDestruct(IntPtr valueVarientPtr);
        [DllImport("SDCDll.dll")]
        public static extern ValueVarientType SDCCValueVarientGetValueType(IntPtr valueVarientPtr);

        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCCValueVarientGetFormattedIntConstValue(IntPtr valueVarientPtr, ref IntPtr holdCStringPtr);
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCCValueVarientGetFormattedVeryLongValue(IntPtr valueVarientPtr, ref IntPtr holdCStringPtr);
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCCValueVarientGetFormattedFloatConstValue(IntPtr valueVarientPtr, ref IntPtr holdCStringPtr);

        [DllImport("SDCDll.dll")]
        protected static extern IntPtr SDCCValueVarientGetStringValue(IntPtr valueVarientPtr);
        [DllImport("SDCDll.dll")]
        protected static extern IntPtr SDCCValueVarientGetWideStringValue(IntPtr valueVarientPtr);
        [DllImport("SDCDll.dll")]
        public static extern uint SDCCValueVarientGetVariableSymbolID(IntPtr valueVarientPtr);
        [DllImport("SDCDll.dll")]
        public static extern bool SDCCValueVarientIsValid(IntPtr valueVarientPtr);
        [DllImport("SDCDll.dll")]
        public static extern bool SDCCValueVarientIsZero(IntPtr valueVarientPtr);

        public ValueUnion ValueVarientValue;

        /// <summary>
        /// Backing field for ValueVarientType; the property stores and returns it without any
        /// checks.
        /// </summary>
        private ValueVarientType cf;
        public ValueVarientType ValueVarientType
        {
            get
            { 
                return cf; 
            }
            set
            {
                cf = value;
            }
        }

        public static string GetFormattedIntConstValue(IntPtr valueVarientPtr)
        {
            string text = string.Empty;
            if (valueVarientPtr == IntPtr.Zero)
            {
                return text;
            }
            IntPtr holdCStringPtr = IntPtr.Zero;
            
            IntPtr formattedVarString = IntPtr.Zero;
            // The native call can set holdCStringPtr even when no text pointer comes back, which
            // is why both branches below release it.
            formattedVarString = ValueVarient.SDCCValueVarientGetFormattedIntConstValue(valueVarientPtr, ref holdCStringPtr);
            if (formattedVarString != IntPtr.Zero)
            {
                // The text is copied before SDCDeleteCString runs, so the returned string stays
                // independent of the native release.
                text = Marshal.PtrToStringUni(formattedVarString);
                SDCGeneralInterface.SDCDeleteCString(holdCStringPtr);
            }
            else if (holdCStringPtr != IntPtr.Zero)
            {
                SDCGeneralInterface.SDCDeleteCString(holdCStringPtr);
            }
            return text;
        }

        /// <summary>
        /// Follows the same sequence as GetFormattedIntConstValue with the very-long formatter. For
        /// example, a null text pointer with a nonzero hold pointer still releases the hold pointer
        /// and returns an empty string.
        /// </summary>
        public static string GetFormattedVeryLongValue(IntPtr valueVarientPtr)
        {
            string text = string.Empty;
            if (valueVarientPtr == IntPtr.Zero)
            {
                return text;
            }
            IntPtr holdCStringPtr = IntPtr.Zero;
            
            IntPtr formattedVarString = IntPtr.Zero;
            formattedVarString = ValueVarient.SDCCValueVarientGetFormattedVeryLongValue(valueVarientPtr, ref holdCStringPtr);
            if (formattedVarString != IntPtr.Zero)
            {
                text = Marshal.PtrToStringUni(formattedVarString);
                SDCGeneralInterface.SDCDeleteCString(holdCStringPtr);
            }
            else if (holdCStringPtr != IntPtr.Zero)
            {
                SDCGeneralInterface.SDCDeleteCString(holdCStringPtr);
            }
            return text;
        }

        /// <summary>
        /// Follows the same sequence as GetFormattedIntConstValue, using the float formatter.
        /// </summary>
        public static string GetFormattedFloatConstValue(IntPtr valueVarientPtr)
        {
            string text = string.Empty;
            if (valueVarientPtr == IntPtr.Zero)
            {
                return text;
            }
            IntPtr holdCStringPtr = IntPtr.Zero;
            
            IntPtr formattedVarString = IntPtr.Zero;
            formattedVarString = ValueVarient.SDCCValueVarientGetFormattedFloatConstValue(valueVarientPtr, ref holdCStringPtr);
            if (formattedVarString != IntPtr.Zero)
            {
                text = Marshal.PtrToStringUni(formattedVarString);
                SDCGeneralInterface.SDCDeleteCString(holdCStringPtr);
            }
            else if (holdCStringPtr != IntPtr.Zero)
            {
                SDCGeneralInterface.SDCDeleteCString(holdCStringPtr);
            }
            return text;
        }
        #endregion

        #region ASCII strings
        /// <summary>
        /// Reads the native string value as UTF-16 text and then passes the returned pointer to
        /// SDCDeleteWchartArray. That release call runs even when the pointer is zero.
        /// </summary>
        public static string GetAnsiString(IntPtr valueVarientPtr)
        {
            string text = string.Empty;
            if (valueVarientPtr == IntPtr.Zero)
            {
                return text;
            }
            IntPtr stringPtr = ValueVarient.SDCCValueVarientGetStringValue(valueVarientPtr);
            if (stringPtr != IntPtr.Zero)
            {
                text = Marshal.PtrToStringUni(stringPtr);
            }
            SDCGeneralInterface.SDCDeleteWchartArray(stringPtr);
            return text;
        }
        #endregion

        #region UNICODE strings
        /// <summary>
        /// Reads the wide string value as UTF-16 text and trims leading and trailing whitespace, so
        /// a native value of "  A " comes back as "A". A zero pointer yields an empty string.
        /// </summary>
        public static string GetUnicodeString(IntPtr valueVarientPtr)
        {
            string text = string.Empty;
            if (valueVarientPtr == IntPtr.Zero)
            {
                return text;
            }
            IntPtr stringPtr = ValueVarient.SDCCValueVarientGetWideStringValue(valueVarientPtr);
            if (stringPtr != IntPtr.Zero)
            {
                text = Marshal.PtrToStringUni(stringPtr);                
            }
            return text.Trim();
        }
        #endregion
    }
}
