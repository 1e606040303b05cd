/*
 * Pairs a command header string with the handler that runs it; ScpiListener.AddCommand puts the
 * two into parallel lists at the same index, which is how a parsed command later finds its
 * handler.
 */
namespace SelreFen.Protocols.SCPI
{
    public class SCommand
    {
        private string command = string.Empty;
        private OnCommandEventHandler handler = null;

        public SCommand(string cmd, OnCommandEventHandler eventHandler)
        {
            this.command = cmd;
            this.handler = eventHandler;
        }

        public string Command
        {
            get
            {
                return this.command;
            }
        }

        public OnCommandEventHandler Handler
        {
            get
            {
                return this.handler;
            }
        }
    }
}
