using System.Text;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Ascii
{
    /// <summary>
    /// A command of the ASCII module protocol, one text line on the wire:
    /// <code>
    /// [&gt;] address (2 hex digits) text CR LF        e.g. "01R:OVER::\r\n"
    /// </code>
    /// A proxied command starts with '&gt;': the module on the port passes it on to the module
    /// at the address. The reply is one line too, see <see cref="AsciiResponse"/>; a line that
    /// starts with '*' is data the module sends by itself (burst), e.g. "*P 12.2434 kPa".
    /// </summary>
    public class AsciiCommand : ICommand
    {
        public AsciiCommand(int address, string text, bool isProxied)
        {
            this.Address = (byte)address;
            this.Text = text ?? string.Empty;
            this.IsProxied = isProxied;
        }

        /// <summary>The module address.</summary>
        public byte Address { get; private set; }

        /// <summary>The command text, e.g. "R:OTYPE::".</summary>
        public string Text { get; private set; }

        /// <summary>Whether the command is passed on by the module on the port.</summary>
        public bool IsProxied { get; private set; }

        /// <summary>The line as it goes on the wire.</summary>
        public byte[] GetBytes()
        {
            return Encoding.ASCII.GetBytes((this.IsProxied ? ">" : string.Empty) + this.Address.ToString("X2") + this.Text + "\r\n");
        }
    }
}
