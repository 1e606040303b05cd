using System;
using System.Collections.Generic;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Cppi
{
    /// <summary>
    /// Sends a CPPI V2 telegram and reads its reply in the caller's thread. Frames of other
    /// codes that arrive meanwhile (auto-uploaded data) are passed over. With no whole reply in
    /// the policy's time the result has the status Timeout; it is never null.
    /// </summary>
    public class iCppiV2Dispatcher : IDispatcher
    {
        private readonly IComm client;
        private IPolicy defaultPolicy = new iCppiV2Policy(500);

        public iCppiV2Dispatcher(IComm client)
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
            iCppiV2Telegram telegram = command as iCppiV2Telegram;
            iCppiV2Policy cppiPolicy = (policy as iCppiV2Policy) ?? (this.defaultPolicy as iCppiV2Policy);
            if (telegram == null || client == null)
                return null;
            lock (client.Locker)
            {
                try
                {
                    if (!client.IsOpen)
                        return TimedOut(telegram);
                    client.DiscardInputBuffer();
                    client.Write(telegram.Telegram);
                    List<byte> received = new List<byte>();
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
                            iCppiV2Telegram reply;
                            while ((reply = iCppiV2Telegram.Parse(received)) != null)
                            {
                                if (IsReplyTo(reply, telegram))
                                    return reply;
                            }
                        }
                        if (Environment.TickCount - mark > (begun ? cppiPolicy.Timeout : cppiPolicy.ResponseTimeout))
                            return TimedOut(telegram);
                    }
                }
                catch (Exception)
                {
                    return TimedOut(telegram);
                }
            }
        }

        /// <summary>
        /// Whether a received frame answers the command: the same address and code, or a frame
        /// that failed its checksum (it can't be told apart, and the exchange has failed).
        /// </summary>
        internal static bool IsReplyTo(iCppiV2Telegram reply, iCppiV2Telegram command)
        {
            return reply.Status == iCppiV2TelegramStatus.ChecksumError
                || (reply.Address == command.Address && reply.Code == command.Code);
        }

        internal static iCppiV2Telegram TimedOut(iCppiV2Telegram command)
        {
            return new iCppiV2Telegram(command.Address, command.Code, null, iCppiV2TelegramStatus.Timeout);
        }
    }
}
