/*
 * Expands tabs to four spaces and turns \n into \r\n, so "a\tb\nc" becomes "a    b\r\nc"; null
 * input throws.
 */
using System;


namespace VALBERA.SDCControls.Forms
{
    public class SDCStringFormatHelper
    {
        public static String ConvertEscapeCharacter(String input)
        {
            String retStr = input;

            retStr = retStr.Replace("\t", "    ");
            retStr = retStr.Replace("\n", "\r\n");
            return retStr;
        }
    }
}
