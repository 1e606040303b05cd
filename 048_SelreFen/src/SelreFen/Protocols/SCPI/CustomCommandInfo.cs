using System.Text;
using System.Text.RegularExpressions;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// A registered command header, e.g. "[SOURce]:VOLTage?", "SYSTem:ERRor[:NEXT]?" or
    /// "SYSTem:LOG#?". Keys are separated by ':'; a key in [] may be left out; the upper-case
    /// start of a key is its short form; '#' after a key takes a number (its numeric suffix),
    /// also written "#1", "#2" (":MY:CMD#1:CMD#2"); a trailing '?' makes it a query.
    /// </summary>
    public class CustomCommandInfo
    {
        public CustomCommandInfo(string head)
        {
            this.Head = head.StartsWith(":") ? head.Substring(1) : head;
            string[] keys = ScpiParser.SplitString(this.Head.Replace("?", string.Empty).Replace("[:", ":["), ':');
            this.MaxHeadKeyCount = keys.Length;
            StringBuilder pattern = new StringBuilder("^");
            bool mandatorySeen = false;
            foreach (string key in keys)
            {
                bool optional = key.StartsWith("[") && key.EndsWith("]");
                string name = key.Trim('[', ']');
                bool hasSuffix = name.Contains("#");
                if (hasSuffix)
                    name = name.Substring(0, name.IndexOf('#'));
                int shortLength = 0;
                while (shortLength < name.Length && !char.IsLower(name, shortLength))
                    shortLength++;
                string alternatives = shortLength == name.Length
                    ? Regex.Escape(name)
                    : "(?:" + Regex.Escape(name) + "|" + Regex.Escape(name.Substring(0, shortLength)) + ")";
                if (hasSuffix)
                    alternatives += @"(\d*)";
                if (optional)
                {
                    pattern.Append(mandatorySeen ? "(?::" + alternatives + ")?" : "(?:" + alternatives + ":)?");
                }
                else
                {
                    this.MinHeadKeyCount++;
                    pattern.Append(mandatorySeen ? ":" + alternatives : alternatives);
                    mandatorySeen = true;
                }
            }
            if (this.Head.EndsWith("?"))
                pattern.Append(@"\?");
            pattern.Append("$");
            this.HeadRegexExpression = pattern.ToString();
        }

        /// <summary>The header as registered, without a leading ':'.</summary>
        public string Head { get; private set; }

        /// <summary>A pattern that matches every written form of the header (case ignored).</summary>
        public string HeadRegexExpression { get; private set; }

        /// <summary>The count of keys when all are written.</summary>
        public int MaxHeadKeyCount { get; private set; }

        /// <summary>The count of keys that must be written.</summary>
        public int MinHeadKeyCount { get; private set; }
    }
}
