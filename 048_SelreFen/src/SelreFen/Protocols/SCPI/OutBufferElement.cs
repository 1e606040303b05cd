/*
 * Holds one queued reply for the out buffer: Data is plain text, or binary content stored as a
 * Base64 string when IsBytes is true, so both kinds can share one list.
 */
namespace SelreFen.Protocols.SCPI
{
    public class OutBufferElement
    {
        private bool isBytes;
        private string data;

        public OutBufferElement()
        {
        }

        public OutBufferElement(string dat, bool isbyte)
        {
            this.data = dat;
            this.isBytes = isbyte;
        }

        public bool IsBytes
        {
            get
            {
                return this.isBytes;
            }
            set
            {
                this.isBytes = value;
            }
        }

        public string Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }
    }
}
