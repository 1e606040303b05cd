using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Universal
{
    /// <summary>
    /// Sends an iUniversalCommand and reads its reply: up to the command's terminator, or for a
    /// byte command until the device is silent for 50 ms. With no reply in the policy's time
    /// it gives iUniversalResponse.Empty.
    /// </summary>
    public class iUniversalDispatcher : IDispatcher
    {
        private const int ByteReplyGap = 50;

        private readonly IComm client;
        private IPolicy defaultPolicy = new iUniversalPolicy();

        public iUniversalDispatcher(IComm client)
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
            iUniversalCommand universalCommand = command as iUniversalCommand;
            iUniversalPolicy universalPolicy = (policy as iUniversalPolicy) ?? (this.defaultPolicy as iUniversalPolicy);
            if (universalCommand == null || client == null)
                return iUniversalResponse.Empty;
            lock (client.Locker)
            {
                List<byte> received = new List<byte>();
                try
                {
                    if (!client.IsOpen)
                        return iUniversalResponse.Empty;
                    client.DiscardInputBuffer();
                    client.Write(universalCommand.GetBytes(universalPolicy.TextStyle));
                    byte[] terminator = string.IsNullOrEmpty(universalCommand.Terminator)
                        ? null : Encoding.ASCII.GetBytes(universalCommand.Terminator);
                    int mark = Environment.TickCount;
                    while (true)
                    {
                        Thread.Sleep(5);
                        int count = client.Available;
                        if (count > 0)
                        {
                            byte[] buffer = new byte[count];
                            count = client.Read(buffer, 0, count);
                            for (int i = 0; i < count; i++)
                                received.Add(buffer[i]);
                            mark = Environment.TickCount;
                            if (terminator != null && EndsWith(received, terminator))
                                break;
                        }
                        int silence = Environment.TickCount - mark;
                        if (silence > universalPolicy.Timeout || (terminator == null && received.Count > 0 && silence > ByteReplyGap))
                            break;
                    }
                }
                catch (Exception)
                {
                }
                return iUniversalResponse.Parse(received.ToArray(), universalCommand, universalPolicy.TextStyle);
            }
        }

        private static bool EndsWith(List<byte> received, byte[] terminator)
        {
            if (received.Count < terminator.Length)
                return false;
            for (int i = 0; i < terminator.Length; i++)
            {
                if (received[received.Count - terminator.Length + i] != terminator[i])
                    return false;
            }
            return true;
        }
    }
}
