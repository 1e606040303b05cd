using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Ascii
{
    /// <summary>
    /// A reply line of the ASCII module protocol:
    /// <code>
    /// address (2 hex digits) status data CR LF        e.g. "01!V1.02\r\n", "01?BAD CMD\r\n"
    /// </code>
    /// The status is '!' when the module carried the command out and '?' when it refused it;
    /// data follows up to the line end. A write a module carried out answers "OK".
    /// </summary>
    public class AsciiResponse : IResponse
    {
        private AsciiResponse(string response, byte address, bool isNormal, string data)
        {
            this.Response = response;
            this.Address = address;
            this.IsNormalResponse = isNormal;
            this.Data = data;
        }

        /// <summary>The whole reply line, without its line end.</summary>
        public string Response { get; private set; }

        /// <summary>The address of the module that replied.</summary>
        public byte Address { get; private set; }

        /// <summary>Whether the module carried the command out ('!').</summary>
        public bool IsNormalResponse { get; private set; }

        /// <summary>The data part of the reply.</summary>
        public string Data { get; private set; }

        /// <summary>
        /// Reads a reply line (line end already taken off); null when the line is no reply.
        /// </summary>
        public static AsciiResponse Parse(string line)
        {
            if (line == null || line.Length < 3 || (line[2] != '!' && line[2] != '?'))
                return null;
            byte address;
            if (!byte.TryParse(line.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out address))
                return null;
            return new AsciiResponse(line, address, line[2] == '!', line.Substring(3));
        }

        /// <summary>True when no reply came or the module refused the command.</summary>
        public static bool IsNullOrNotNormalResponse(AsciiResponse response)
        {
            return response == null || !response.IsNormalResponse;
        }

        /// <summary>True when a reply came and the module carried the command out.</summary>
        public static bool ResponseDataIsNormalResponse(AsciiResponse response)
        {
            return !IsNullOrNotNormalResponse(response);
        }

        /// <summary>True when the module carried the command out and answered "OK".</summary>
        public static bool ResponsedDataIsOK(AsciiResponse response)
        {
            return ResponseDataIsNormalResponse(response) && response.Data.Trim() == "OK";
        }
    }
}
