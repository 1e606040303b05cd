using System;
using System.Collections.Generic;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Cppi
{
    /// <summary>
    /// CPPI V2 dispatcher for modules that also send data by themselves (auto upload, "burst").
    /// A background thread reads the link all the time, but for the exchanges other dispatchers
    /// make on it under its Locker: a frame that answers the command being
    /// executed is handed to Execute, every other frame is kept as the last burst, which
    /// ReadLastBurstData gives. Execute waits as iCppiV2Dispatcher does and gives a Timeout
    /// telegram when no reply comes.
    /// </summary>
    public class AsyncICppiV2Dispatcher : IDispatcher
    {
        private readonly IComm client;
        private IPolicy defaultPolicy = new iCppiV2Policy(500);
        private readonly object sync = new object();
        private readonly List<byte> received = new List<byte>();
        private iCppiV2Telegram pending;
        private iCppiV2Telegram reply;
        private iCppiV2Telegram lastBurst;
        private int lastReceiveTick;
        private bool receivedSinceWrite;

        public AsyncICppiV2Dispatcher(IComm client)
        {
            this.client = client;
            Thread thread = new Thread(new ThreadStart(this.Receive));
            thread.IsBackground = true;
            thread.Start();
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

        /// <summary>
        /// Executes the command. Only this dispatcher's own link is read, so another client is
        /// taken as no link at all.
        /// </summary>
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
                    if (client != this.client || !client.IsOpen)
                        return iCppiV2Dispatcher.TimedOut(telegram);
                    lock (this.sync)
                    {
                        this.pending = telegram;
                        this.reply = null;
                        this.receivedSinceWrite = false;
                        this.lastReceiveTick = Environment.TickCount;
                    }
                    client.Write(telegram.Telegram);
                    while (true)
                    {
                        Thread.Sleep(5);
                        lock (this.sync)
                        {
                            if (this.reply != null)
                                return this.reply;
                            int limit = this.receivedSinceWrite ? cppiPolicy.Timeout : cppiPolicy.ResponseTimeout;
                            if (Environment.TickCount - this.lastReceiveTick > limit)
                                return iCppiV2Dispatcher.TimedOut(telegram);
                        }
                    }
                }
                catch (Exception)
                {
                    return iCppiV2Dispatcher.TimedOut(telegram);
                }
                finally
                {
                    lock (this.sync)
                        this.pending = null;
                }
            }
        }

        /// <summary>
        /// The last frame the module sent by itself, or null when none came.
        /// </summary>
        /// <param name="remove">true takes it, so the next call gives null until a new one
        /// comes; false leaves it.</param>
        public iCppiV2Telegram ReadLastBurstData(bool remove = true)
        {
            lock (this.sync)
            {
                iCppiV2Telegram burst = this.lastBurst;
                if (remove)
                    this.lastBurst = null;
                return burst;
            }
        }

        /// <summary>
        /// Drops the bytes received and not parsed yet, and the last burst.
        /// </summary>
        public void ClearReceived()
        {
            lock (this.sync)
            {
                this.received.Clear();
                this.lastBurst = null;
            }
        }

        private void Receive()
        {
            while (true)
            {
                bool locked = false;
                try
                {
                    bool own;
                    lock (this.sync)
                        own = this.pending != null;
                    // Another dispatcher's exchange on the same link (another module on the
                    // port) holds the link's Locker: the bytes that come then are its reply.
                    locked = !own && Monitor.TryEnter(this.client.Locker);
                    int count = (own || locked) && this.client.IsOpen ? this.client.Available : 0;
                    if (count <= 0)
                    {
                        if (locked)
                        {
                            Monitor.Exit(this.client.Locker);
                            locked = false;
                        }
                        Thread.Sleep(5);
                        continue;
                    }
                    byte[] buffer = new byte[count];
                    count = this.client.Read(buffer, 0, count);
                    lock (this.sync)
                    {
                        for (int i = 0; i < count; i++)
                            this.received.Add(buffer[i]);
                        this.lastReceiveTick = Environment.TickCount;
                        this.receivedSinceWrite = true;
                        iCppiV2Telegram telegram;
                        while ((telegram = iCppiV2Telegram.Parse(this.received)) != null)
                        {
                            if (this.pending != null && this.reply == null && iCppiV2Dispatcher.IsReplyTo(telegram, this.pending))
                                this.reply = telegram;
                            else if (telegram.Status != iCppiV2TelegramStatus.ChecksumError)
                                this.lastBurst = telegram;
                        }
                    }
                }
                catch (Exception)
                {
                    Thread.Sleep(5);
                }
                finally
                {
                    if (locked)
                        Monitor.Exit(this.client.Locker);
                }
            }
        }
    }
}
