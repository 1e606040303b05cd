namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// One response code a command may return, as a DD lists it: the code, its class and its text.
    /// A code of the device-wide list also names the command it belongs to.
    /// </summary>
    public class ResponseCode
    {
        public ResponseCode(byte code, ResponseCodeClass codeClass, string description)
        {
            Code = code;
            CodeType = codeClass;
            Description = description;
        }

        public ResponseCode(byte code, ResponseCodeClass codeClass, string description, byte command)
            : this(code, codeClass, description)
        {
            Command = command;
        }

        public byte Code { get; private set; }

        public ResponseCodeClass CodeType { get; private set; }

        public string Description { get; private set; }

        /// <summary>The command this code belongs to in the device-wide list.</summary>
        public byte Command { get; private set; }

        /// <summary>Whether this is the given response code (a code listed on the command itself).</summary>
        public bool Equals(byte code)
        {
            return Code == code;
        }

        /// <summary>Whether this is the given response code of the given command (device-wide list).</summary>
        public bool Compare(byte code, byte command)
        {
            return Code == code && Command == command;
        }
    }
}
