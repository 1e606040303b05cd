using System;
using System.Collections.Generic;
using SelreFen.Comm.Core;

namespace VALBERA.Tests.Comm
{
    /// <summary>
    /// An in-memory link: every write goes to the far end, whose answer (if any) becomes
    /// readable; Push lets the far end send by itself.
    /// </summary>
    internal class MemoryLink : IComm
    {
        private readonly Func<byte[], byte[]> farEnd;
        private readonly List<byte> inbox = new List<byte>();
        private readonly object locker = new object();

        public MemoryLink(Func<byte[], byte[]> farEnd)
        {
            this.farEnd = farEnd;
        }

        public void Push(byte[] data)
        {
            lock (this.inbox)
                this.inbox.AddRange(data);
        }

        public object Locker { get { return this.locker; } }
        public bool IsOpen { get { return true; } }
        public int Available { get { lock (this.inbox) return this.inbox.Count; } }
        public void Open() { }
        public void Close() { }
        public bool Connect() { return true; }
        public void DiscardInputBuffer() { lock (this.inbox) this.inbox.Clear(); }

        public void Write(byte[] buffer)
        {
            byte[] answer = this.farEnd(buffer);
            if (answer != null)
                this.Push(answer);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            byte[] part = new byte[count];
            Array.Copy(buffer, offset, part, 0, count);
            this.Write(part);
        }

        public int Read(byte[] buffer) { return this.Read(buffer, 0, buffer.Length); }
        public int Read(byte[] buffer, int count) { return this.Read(buffer, 0, count); }

        public int Read(byte[] buffer, int offset, int count)
        {
            lock (this.inbox)
            {
                int n = Math.Min(count, this.inbox.Count);
                this.inbox.CopyTo(0, buffer, offset, n);
                this.inbox.RemoveRange(0, n);
                return n;
            }
        }

        public byte ReadByte()
        {
            byte[] one = new byte[1];
            this.Read(one, 0, 1);
            return one[0];
        }
    }
}
