using System.Text;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Universal
{
    /// <summary>
    /// How the text of a universal exchange is treated.
    /// </summary>
    public enum iUniversalTextStyle
    {
        /// <summary>ASCII text; the reply's DataStr has the command's terminator taken off.</summary>
        Ascii,
        /// <summary>ASCII text; the reply's DataStr has all trailing white space taken off.</summary>
        rstrip,
    }

    /// <summary>
    /// A command of no fixed framing: a text line with its terminator (e.g. "*IDN?" and CR LF,
    /// as SCPI instruments take it), or raw bytes sent as they are. A text command's reply ends
    /// with the same terminator; a byte command's reply ends when the device falls silent.
    /// </summary>
    public class iUniversalCommand : ICommand
    {
        private readonly byte[] data;

        /// <summary>
        /// A command of raw bytes.
        /// </summary>
        public iUniversalCommand(byte[] data)
        {
            this.data = data ?? new byte[0];
        }

        /// <summary>
        /// A text command ended by terminator.
        /// </summary>
        public iUniversalCommand(string text, string terminator)
        {
            this.Text = text ?? string.Empty;
            this.Terminator = terminator ?? string.Empty;
        }

        /// <summary>The text of a text command; null for a byte command.</summary>
        public string Text { get; private set; }

        /// <summary>The terminator of a text command and its reply; null for a byte command.</summary>
        public string Terminator { get; private set; }

        /// <summary>The bytes that go on the wire.</summary>
        public byte[] GetBytes(iUniversalTextStyle style)
        {
            if (this.Text == null)
                return this.data;
            return Encoding.ASCII.GetBytes(this.Text + this.Terminator);
        }
    }
}
