using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Ascii
{
    /// <summary>
    /// Sends an ASCII command and reads its reply line in the caller's thread. Lines of other
    /// addresses and burst lines are passed over. Gives null when no reply comes in time.
    /// </summary>
    public class AsciiDispatcher : IDispatcher
    {
        private readonly IComm client;
        private IPolicy defaultPolicy = new AsciiPolicy(500);

        public AsciiDispatcher(IComm client)
        {
            this.client = client;
        }

        public IComm Client
        {
            get { return this.client; }
        }

        public IPolicy DefaultPolicy
        {
            get { return this.defaultPolicy; }
            set { this.defaultPolicy = value; }
        }

        public IResponse Execute(ICommand command)
        {
            return this.Execute(this.client, command, this.defaultPolicy);
        }

        public IResponse Execute(ICommand command, IPolicy policy)
        {
            return this.Execute(this.client, command, policy);
        }

        public IResponse Execute(IComm client, ICommand command, IPolicy policy)
        {
            AsciiCommand asciiCommand = command as AsciiCommand;
            AsciiPolicy asciiPolicy = (policy as AsciiPolicy) ?? (this.defaultPolicy as AsciiPolicy);
            if (asciiCommand == null || client == null)
                return null;
            lock (client.Locker)
            {
                try
                {
                    if (!client.IsOpen)
                        return null;
                    client.DiscardInputBuffer();
                    client.Write(asciiCommand.GetBytes());
                    List<byte> received = new List<byte>();
                    int start = Environment.TickCount;
                    while (Environment.TickCount - start <= asciiPolicy.Timeout)
                    {
                        Thread.Sleep(5);
                        int count = client.Available;
                        if (count <= 0)
                            continue;
                        byte[] buffer = new byte[count];
                        count = client.Read(buffer, 0, count);
                        for (int i = 0; i < count; i++)
                            received.Add(buffer[i]);
                        string line;
                        while ((line = TakeLine(received)) != null)
                        {
                            AsciiResponse response = AsciiResponse.Parse(line);
                            if (response != null && response.Address == asciiCommand.Address)
                                return response;
                        }
                    }
                }
                catch (Exception)
                {
                }
                return null;
            }
        }

        /// <summary>
        /// Takes the next whole line (up to LF, CR dropped) out of the received bytes; null while
        /// no line end has come.
        /// </summary>
        internal static string TakeLine(List<byte> received)
        {
            int end = received.IndexOf((byte)'\n');
            if (end < 0)
                return null;
            string line = Encoding.ASCII.GetString(received.GetRange(0, end).ToArray()).Trim('\r', '\0');
            received.RemoveRange(0, end + 1);
            return line;
        }
    }
}
