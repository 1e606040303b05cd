using System;
using System.Collections.Generic;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Protocols.Cppi;

namespace SelreFen.Protocols.CSTLoaderV2
{
    /// <summary>
    /// Sends a loader command and reads its response frame. Bytes before the frame header are
    /// passed over. With no whole frame in the policy's time the response is an empty one,
    /// whose IsOK() is false; it is never null. A CPPI V2 telegram given to it (a module's
    /// running application is asked on the loader's link) goes out and comes back in CPPI V2
    /// framing, as an iCppiV2Dispatcher on the same link would send it.
    /// </summary>
    public class CSTLoaderV2Dispatcher : IDispatcher
    {
        private readonly IComm client;
        private IPolicy defaultPolicy = new CSTLoaderV2Policy(500);

        public CSTLoaderV2Dispatcher(IComm client)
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
            if (command is iCppiV2Telegram)
                return new iCppiV2Dispatcher(client).Execute(client, command, policy);
            CSTLoaderV2Command loaderCommand = command as CSTLoaderV2Command;
            CSTLoaderV2Policy loaderPolicy = (policy as CSTLoaderV2Policy) ?? (this.defaultPolicy as CSTLoaderV2Policy);
            if (loaderCommand == null || client == null)
                return null;
            List<byte> received = new List<byte>();
            lock (client.Locker)
            {
                try
                {
                    if (!client.IsOpen)
                        return new CSTLoaderV2Response(null);
                    client.DiscardInputBuffer();
                    client.Write(loaderCommand.Telegram);
                    bool begun = false;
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
                            begun = true;
                            mark = Environment.TickCount;
                            int start = FindHeader(received);
                            if (start > 0)
                                received.RemoveRange(0, start);
                            if (start >= 0)
                            {
                                CSTLoaderV2Response header = new CSTLoaderV2Response(received);
                                int length = header.DataLength;
                                int frameLength = length > 0 ? CSTLoaderV2Response.RESPONSE_HEADER_LENGTH + length + 2 : CSTLoaderV2Response.RESPONSE_HEADER_LENGTH;
                                if (length >= 0 && received.Count >= frameLength)
                                    return new CSTLoaderV2Response(received.GetRange(0, frameLength));
                            }
                        }
                        if (Environment.TickCount - mark > (begun ? loaderPolicy.Timeout : loaderPolicy.ResponseTimeout))
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }
            return new CSTLoaderV2Response(null);
        }

        private static int FindHeader(List<byte> received)
        {
            for (int i = 0; i + 1 < received.Count; i++)
            {
                if (received[i] == 0x5A && received[i + 1] == 0x5A)
                    return i;
            }
            return -1;
        }
    }
}
