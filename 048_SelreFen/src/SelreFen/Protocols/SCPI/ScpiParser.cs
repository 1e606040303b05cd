using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// Reads a received SCPI line into commands: commands are separated by ';', a header from its
    /// parameters by white space, parameters by ','. Separators inside "..." or '...' don't count.
    /// Each header is looked up among the registered commands.
    /// </summary>
    public class ScpiParser
    {
        private readonly CustomCommandCollection commands = new CustomCommandCollection();
        private readonly List<UnitInfo> units = new List<UnitInfo>();

        public void AddCustomCommand(string command)
        {
            this.commands.Add(command);
        }

        public void InsertCustomCommand(int index, string command)
        {
            this.commands.Insert(index, command);
        }

        public bool RemoveCustomCommandAt(int index)
        {
            return this.commands.RemoveAt(index);
        }

        public int FindCommandIndex(string head)
        {
            return this.commands.FindIndex(head);
        }

        public CustomCommandInfo GetCustomCommandAt(int index)
        {
            return this.commands.GetOne(index);
        }

        public CustomCommandInfo[] GetCustomCommands()
        {
            return this.commands.GetAll();
        }

        public void AddCustomUnit(UnitInfo unit)
        {
            this.units.Add(unit);
        }

        public bool RemoveCustomUnit(string unitName)
        {
            return this.units.RemoveAll(u => string.Equals(u.Name, unitName, System.StringComparison.OrdinalIgnoreCase)) > 0;
        }

        public UnitInfo[] GetCustomUnits()
        {
            return this.units.ToArray();
        }

        /// <summary>
        /// The commands of a line. A header no registered command matches gets
        /// Undefined_header, an unclosed quote Syntax_error.
        /// </summary>
        public CommandInfo[] GetCommandsInfo(string message)
        {
            List<CommandInfo> result = new List<CommandInfo>();
            foreach (string part in Split(message ?? string.Empty, ';'))
            {
                string text = part.Trim();
                if (text.Length == 0)
                    continue;
                int space = 0;
                while (space < text.Length && !char.IsWhiteSpace(text[space]))
                    space++;
                CommandInfo info = new CommandInfo(text.Substring(0, space), text.Substring(space).Trim());
                result.Add(info);
                if (CountOf(text, '"') % 2 != 0 || CountOf(text, '\'') % 2 != 0)
                {
                    info.ErrorMessage = CommandError.Syntax_error;
                    continue;
                }
                List<ParameterInfo> parameters = new List<ParameterInfo>();
                if (info.ParamPart.Length > 0)
                {
                    foreach (string value in Split(info.ParamPart, ','))
                        parameters.Add(new ParameterInfo(value.Trim()));
                }
                info.ParamInfo = parameters.ToArray();

                string head = info.HeaderPart.StartsWith(":") ? info.HeaderPart.Substring(1) : info.HeaderPart;
                string bare = Regex.Replace(head, @"^(.+):ECHO(\?)?$", "$1$2", RegexOptions.IgnoreCase);
                info.IsEcho = bare.Length != head.Length;
                info.EchoState = info.IsEcho ? 1 : 0;
                info.IndexInCustomCommands = this.commands.FindIndex(info.HeaderPart);
                if (info.IndexInCustomCommands < 0)
                {
                    info.ErrorMessage = CommandError.Undefined_header;
                    continue;
                }
                List<int> suffixes = new List<int>();
                Match match = Regex.Match(bare, this.commands.GetOne(info.IndexInCustomCommands).HeadRegexExpression, RegexOptions.IgnoreCase);
                for (int i = 1; match.Success && i < match.Groups.Count; i++)
                    suffixes.Add(match.Groups[i].Value.Length == 0 ? 1 : int.Parse(match.Groups[i].Value));
                info.NumericSuffix = suffixes.ToArray();
                info.ErrorMessage = CommandError.No_error;
            }
            return result.ToArray();
        }

        /// <summary>
        /// How often c occurs in text.
        /// </summary>
        public static int CountOf(string text, char c)
        {
            int count = 0;
            foreach (char x in text)
            {
                if (x == c)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Splits text at separator, leaving out empty pieces (so "A::B" gives two).
        /// </summary>
        public static string[] SplitString(string text, char separator)
        {
            return text.Split(new char[] { separator }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        private static List<string> Split(string text, char separator)
        {
            List<string> parts = new List<string>();
            StringBuilder current = new StringBuilder();
            char quote = '\0';
            foreach (char c in text)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '"' || c == '\'')
                {
                    quote = c;
                }
                else if (c == separator)
                {
                    parts.Add(current.ToString());
                    current.Length = 0;
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString());
            return parts;
        }
    }
}
