using System;
using System.Drawing;
using System.Text;
using VALBERA.Resources;

namespace VALBERA.SDCControls.Resources
{
    /// <summary>
    /// Texts and colours of the SDC screens: texts come from the program's string tables (a key
    /// with no text shows the key), colours from the theme.
    /// </summary>
    public static class SDCControlResourceManager
    {
        /// <summary>
        /// Background of a selected (highlighted) list item.
        /// </summary>
        public static Color HighlightColor
        {
            get { return ThemesManager.Theme.FocusedBackClr; }
        }

        public static string GetString(string key)
        {
            return StringsManager.GetString(key);
        }

        /// <summary>
        /// One line a set error bit of the SDC module's start (the SDCMacro error bits), each the
        /// text of key "SDC_Error_" and the bit in hex.
        /// </summary>
        public static string GetSDCModuleErrorString(uint errorCode)
        {
            return GetBitStrings("SDC_Error_", errorCode);
        }

        /// <summary>
        /// One line a set warning bit, each the text of key "SDC_Warning_" and the bit in hex.
        /// </summary>
        public static string GetSDCModuleWarningString(uint warningCode)
        {
            return GetBitStrings("SDC_Warning_", warningCode);
        }

        private static string GetBitStrings(string keyPrefix, uint code)
        {
            StringBuilder text = new StringBuilder();
            for (int bit = 0; bit < 32; bit++)
            {
                uint mask = 1u << bit;
                if ((code & mask) != 0)
                {
                    if (text.Length > 0) text.Append(Environment.NewLine);
                    text.Append(GetString(keyPrefix + mask.ToString("X8")));
                }
            }
            return text.ToString();
        }
    }
}
