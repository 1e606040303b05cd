using System;
using SelreFen.Conversion;
using SelreFen.IO.Profile;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// The symbols data files are exported with: decimal symbol, list separator and line break.
    /// They are kept in the system profile (section CsvFormat, as character codes) and are dot,
    /// comma and CR LF by default.
    /// </summary>
    public static class CsvFormatEx
    {
        const string Section = "CsvFormat";
        static iProfile _Profile;

        static iSymbolInfo _DecimalSymbol = iSymbolInfo.SIDot;
        static iSymbolInfo _ListSeparator = iSymbolInfo.SIComma;
        static iSymbolInfo _LineBreak = iSymbolInfo.SILineBreakWin;

        public static iSymbolInfo DecimalSymbol
        {
            get { return _DecimalSymbol; }
        }

        public static iSymbolInfo ListSeparator
        {
            get { return _ListSeparator; }
        }

        public static iSymbolInfo LineBreak
        {
            get { return _LineBreak; }
        }

        /// <summary>
        /// Reads the symbols from the profile. With <paramref name="saveDefaults"/> the symbols in
        /// use are written back, so a new profile gets the defaults.
        /// </summary>
        public static void Initialize(iProfile profile, bool saveDefaults)
        {
            _Profile = profile;
            if (profile == null)
                return;
            _DecimalSymbol = Read("DecimalSymbol", _DecimalSymbol);
            _ListSeparator = Read("ListSeparator", _ListSeparator);
            _LineBreak = Read("LineBreak", _LineBreak);
            if (saveDefaults)
                SaveProfile(_DecimalSymbol, _ListSeparator, _LineBreak);
        }

        static iSymbolInfo Read(string key, iSymbolInfo fallback)
        {
            int code;
            if (!int.TryParse(_Profile.GetValue(Section, key, fallback.AsciiIndex.ToString()), out code))
                return fallback;
            return iSymbolInfo.FromAsciiIndex(code) ?? fallback;
        }

        /// <summary>Uses the given symbols from now on and writes them into the profile.</summary>
        public static void SaveProfile(iSymbolInfo decimalSymbol, iSymbolInfo listSeparator, iSymbolInfo lineBreak)
        {
            _DecimalSymbol = decimalSymbol ?? iSymbolInfo.SIDot;
            _ListSeparator = listSeparator ?? iSymbolInfo.SIComma;
            _LineBreak = lineBreak ?? iSymbolInfo.SILineBreakWin;
            if (_Profile == null)
                return;
            _Profile.SetValue(Section, "DecimalSymbol", _DecimalSymbol.AsciiIndex);
            _Profile.SetValue(Section, "ListSeparator", _ListSeparator.AsciiIndex);
            _Profile.SetValue(Section, "LineBreak", _LineBreak.AsciiIndex);
        }

        /// <summary>Number text with the decimal point replaced by the decimal symbol.</summary>
        public static string FormatNumberText(string text)
        {
            if (string.IsNullOrEmpty(text) || _DecimalSymbol.Symbol == ".")
                return text;
            return text.Replace(".", _DecimalSymbol.Symbol);
        }

        /// <summary>A value with the given decimals and the decimal symbol.</summary>
        public static string Format(double value, int decimals)
        {
            return FormatNumberText(TextConverter.Format(value, decimals));
        }
    }
}
