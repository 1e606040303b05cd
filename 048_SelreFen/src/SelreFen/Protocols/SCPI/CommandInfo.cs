using SelreFen.Comm.Core;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// One parameter of a command, as written (a string keeps its quotes).
    /// </summary>
    public class ParameterInfo
    {
        public ParameterInfo(string value)
        {
            this.Value = value;
        }

        public string Value { get; private set; }
    }

    /// <summary>
    /// One command of a received line, as ScpiParser read it.
    /// </summary>
    public class CommandInfo
    {
        public CommandInfo(string headerPart, string paramPart)
        {
            this.HeaderPart = headerPart;
            this.ParamPart = paramPart;
            this.ParamInfo = new ParameterInfo[0];
            this.NumericSuffix = new int[0];
            this.IndexInCustomCommands = -1;
        }

        /// <summary>
        /// The client whose command runs now; set before each handler is called.
        /// </summary>
        public static IClient Client { get; set; }

        /// <summary>The header as written, e.g. ":SYST:ERR?".</summary>
        public string HeaderPart { get; private set; }

        /// <summary>The parameters as written, e.g. "1,\"a.txt\"".</summary>
        public string ParamPart { get; private set; }

        /// <summary>The parameters, split at commas outside quotes.</summary>
        public ParameterInfo[] ParamInfo { get; internal set; }

        /// <summary>The numbers after the header keys marked '#', 1 where none is written.</summary>
        public int[] NumericSuffix { get; internal set; }

        /// <summary>The index of the matching registered command, -1 when none matched.</summary>
        public int IndexInCustomCommands { get; internal set; }

        /// <summary>No_error, or why the command can't be carried out.</summary>
        public CommandError ErrorMessage { get; internal set; }

        /// <summary>Whether the header asked for an echo (its last key is ECHO).</summary>
        public bool IsEcho { get; internal set; }

        /// <summary>1 when the command asked for an echo, else 0; -1 would suppress it.</summary>
        public int EchoState { get; internal set; }

        /// <summary>Whether the handler carried the command out.</summary>
        public bool Success { get; set; }
    }
}
