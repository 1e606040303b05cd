namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// One response code a command may return, as a DD lists it: the code, its class and its text.
    /// </summary>
    public class ResponseCode
    {
        public ResponseCode(byte code, ResponseCodeClass codeClass, string description)
        {
            Code = code;
            CodeType = codeClass;
            Description = description;
        }

        public byte Code { get; private set; }

        public ResponseCodeClass CodeType { get; private set; }

        public string Description { get; private set; }
    }
}
