namespace SelreFen.Application.Core
{
    /// <summary>
    /// A separator symbol of the CSV formats, with the character code that identifies it in
    /// profiles and data files.
    /// </summary>
    public class iSymbolInfo
    {
        public static readonly iSymbolInfo SIDot = new iSymbolInfo(".", '.');
        public static readonly iSymbolInfo SIComma = new iSymbolInfo(",", ',');
        public static readonly iSymbolInfo SITab = new iSymbolInfo("\t", '\t');
        public static readonly iSymbolInfo SILineBreakWin = new iSymbolInfo("\r\n", '\r');

        static readonly iSymbolInfo[] All = new iSymbolInfo[] { SIDot, SIComma, SITab, SILineBreakWin };

        iSymbolInfo(string symbol, int asciiIndex)
        {
            Symbol = symbol;
            AsciiIndex = asciiIndex;
        }

        public string Symbol { get; private set; }

        public int AsciiIndex { get; private set; }

        /// <summary>The symbol of a character code; null for an unknown code.</summary>
        public static iSymbolInfo FromAsciiIndex(int asciiIndex)
        {
            foreach (iSymbolInfo info in All)
            {
                if (info.AsciiIndex == asciiIndex)
                    return info;
            }
            return null;
        }

        public override string ToString()
        {
            return Symbol;
        }
    }
}
