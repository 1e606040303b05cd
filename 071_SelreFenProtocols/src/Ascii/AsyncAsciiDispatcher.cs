using System;
using System.Collections.Generic;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Ascii
{
    /// <summary>
    /// ASCII dispatcher for modules that also send data by themselves. A background thread reads
    /// the link all the time: the reply line of the command being executed goes to Execute,
    /// burst lines (starting with '*') are kept, the newest 100 of them, for ReadLastBurstData
    /// and ReadBurstDataList. Execute gives null when no reply comes in time.
    /// </summary>
    public class AsyncAsciiDispatcher : IDispatcher
    {
        private const int MaxBurstCount = 100;

        private readonly IComm client;
        private IPolicy defaultPolicy = new AsciiPolicy(500);
        private readonly object sync = new object();
        private readonly List<byte> received = new List<byte>();
        private readonly List<string> bursts = new List<string>();
        private AsciiCommand pending;
        private AsciiResponse reply;

        public AsyncAsciiDispatcher(IComm client)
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
            AsciiCommand asciiCommand = command as AsciiCommand;
            AsciiPolicy asciiPolicy = (policy as AsciiPolicy) ?? (this.defaultPolicy as AsciiPolicy);
            if (asciiCommand == null || client == null)
                return null;
            lock (client.Locker)
            {
                try
                {
                    if (client != this.client || !client.IsOpen)
                        return null;
                    lock (this.sync)
                    {
                        this.pending = asciiCommand;
                        this.reply = null;
                    }
                    client.Write(asciiCommand.GetBytes());
                    int start = Environment.TickCount;
                    while (Environment.TickCount - start <= asciiPolicy.Timeout)
                    {
                        Thread.Sleep(5);
                        lock (this.sync)
                        {
                            if (this.reply != null)
                                return this.reply;
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    lock (this.sync)
                        this.pending = null;
                }
                return null;
            }
        }

        /// <summary>
        /// The newest burst line, or null when none came.
        /// </summary>
        /// <param name="remove">true takes all kept lines, so the next call gives null until a
        /// new one comes; false leaves them.</param>
        public string ReadLastBurstData(bool remove = true)
        {
            lock (this.sync)
            {
                if (this.bursts.Count == 0)
                    return null;
                string last = this.bursts[this.bursts.Count - 1];
                if (remove)
                    this.bursts.Clear();
                return last;
            }
        }

        /// <summary>
        /// Takes every burst line kept since the last call, oldest first.
        /// </summary>
        public List<string> ReadBurstDataList()
        {
            lock (this.sync)
            {
                List<string> list = new List<string>(this.bursts);
                this.bursts.Clear();
                return list;
            }
        }

        /// <summary>
        /// Drops the bytes received and not read yet, and the kept burst lines.
        /// </summary>
        public void ClearReceived()
        {
            lock (this.sync)
            {
                this.received.Clear();
                this.bursts.Clear();
            }
        }

        private void Receive()
        {
            while (true)
            {
                try
                {
                    int count = this.client.IsOpen ? this.client.Available : 0;
                    if (count <= 0)
                    {
                        Thread.Sleep(5);
                        continue;
                    }
                    byte[] buffer = new byte[count];
                    count = this.client.Read(buffer, 0, count);
                    lock (this.sync)
                    {
                        for (int i = 0; i < count; i++)
                            this.received.Add(buffer[i]);
                        string line;
                        while ((line = AsciiDispatcher.TakeLine(this.received)) != null)
                        {
                            if (line.StartsWith("*"))
                            {
                                this.bursts.Add(line);
                                if (this.bursts.Count > MaxBurstCount)
                                    this.bursts.RemoveAt(0);
                                continue;
                            }
                            AsciiResponse response = AsciiResponse.Parse(line);
                            if (response != null && this.pending != null && this.reply == null && response.Address == this.pending.Address)
                                this.reply = response;
                        }
                    }
                }
                catch (Exception)
                {
                    Thread.Sleep(5);
                }
            }
        }
    }
}
