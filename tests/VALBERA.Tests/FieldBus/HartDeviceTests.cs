using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Common;
using VALBERA.FieldBus.HART.Device;
using Xunit;

namespace VALBERA.Tests.FieldBus
{
    public class HartDeviceTests
    {
        /// <summary>
        /// A slave on the modem stream: each request written gets the reply its handler builds
        /// (response code and data), framed with the request's address and command.
        /// </summary>
        internal sealed class SlaveStream : Stream
        {
            private readonly Func<byte, byte[], KeyValuePair<byte, byte[]>> answer;
            private readonly Queue<byte> pending = new Queue<byte>();

            public SlaveStream(Func<byte, byte[], KeyValuePair<byte, byte[]>> answer)
            {
                this.answer = answer;
            }

            public List<byte[]> Requests = new List<byte[]>();

            /// <summary>Bytes the slave sends ahead of its reply (a burst frame).</summary>
            public byte[] Before = new byte[0];

            public override void Write(byte[] buffer, int offset, int count)
            {
                byte[] request = buffer.Skip(offset).Take(count).ToArray();
                Requests.Add(request);
                int start = Array.IndexOf(request, (byte)0x82);
                byte command = request[start + 6];
                byte[] data = request.Skip(start + 8).Take(request[start + 7]).ToArray();
                KeyValuePair<byte, byte[]> reply = answer(command, data);
                var frame = new List<byte>(Before) { 0xFF, 0xFF, 0xFF, 0x86 };
                frame.AddRange(request.Skip(start + 1).Take(5));
                frame.Add(command);
                frame.Add((byte)(reply.Value.Length + 2));
                frame.Add(reply.Key);
                frame.Add(0x00);
                frame.AddRange(reply.Value);
                byte check = 0;
                for (int i = Before.Length + 3; i < frame.Count; i++)
                    check ^= frame[i];
                frame.Add(check);
                frame.ForEach(pending.Enqueue);
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int n = 0;
                while (n < count && pending.Count > 0)
                    buffer[offset + n++] = pending.Dequeue();
                return n;
            }

            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get; set; }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
        }

        private static HartCommonDevice Connect(Hart hart)
        {
            // Reply to command 0: manufacturer 0x26, device type 0x12, 5 preambles, HART 7,
            // device ID 0x345678.
            byte[] command0 = { 254, 0x26, 0x12, 5, 7, 1, 1, 0, 0, 0x34, 0x56, 0x78 };
            var device = new HartCommonDevice(hart, new UniqueIdentifier(0, command0));
            hart.Devices.Add(device);
            hart.DataLink.ResponseInterval = 1;
            return device;
        }

        [Fact]
        public void RangeWrittenToTheDeviceIsReadBackFromItsReply()
        {
            var hart = new Hart();
            HartCommonDevice device = Connect(hart);
            var slave = new SlaveStream((command, data) => new KeyValuePair<byte, byte[]>(0, data));
            hart.DataLink.Port = slave;

            HartError error = device.WriteRange(12, 0f, 250f);

            Assert.True(error.IsNoError);
            byte[] request = slave.Requests.Single();
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x82, 0x26, 0x12, 0x34, 0x56, 0x78, 35, 9, 12 }, request.Take(14).ToArray());
            Assert.Equal(250f, device.URV);
            Assert.Equal(0f, device.LRV);
            Assert.Equal(HValueStatus.Good, device.iURV.Status);
            Assert.Equal(12, device.iRange_Unit_Code.Value);
        }

        [Fact]
        public void BurstFrameAheadOfTheReplyIsKeptAndTheReplyStillRead()
        {
            var hart = new Hart();
            HartCommonDevice device = Connect(hart);
            // Burst frame (delimiter 0x81) of command 1 from the same slave: PV unit 12, 5.0.
            var burst = new List<byte> { 0xFF, 0xFF, 0x81, 0xA6, 0x12, 0x34, 0x56, 0x78, 0x01, 0x07, 0x00, 0x00, 12, 0x40, 0xA0, 0x00, 0x00 };
            byte check = 0;
            for (int i = 2; i < burst.Count; i++)
                check ^= burst[i];
            burst.Add(check);
            hart.DataLink.Port = new SlaveStream((command, data) => new KeyValuePair<byte, byte[]>(0, data)) { Before = burst.ToArray() };

            HartError error = device.WriteRange(12, 0f, 250f);

            Assert.True(error.IsNoError);
            Assert.Equal(250f, device.URV);
            Assert.NotNull(hart.DataLink.BurstFrame);
            Assert.Equal(5f, Hart.BytesToFloat(hart.DataLink.BurstFrame.Data, 1));
            hart.DataLink.ClearBurstFrame();
            Assert.Null(hart.DataLink.BurstFrame);
        }

        [Fact]
        public void RefusedWriteLeavesTheValuesBadAndThrowsFromTheProperty()
        {
            var hart = new Hart();
            HartCommonDevice device = Connect(hart);
            var published = new List<HartError>();
            hart.ErrorReceived += (s, e) => published.Add(e.Error);
            hart.DataLink.Port = new SlaveStream((command, data) => new KeyValuePair<byte, byte[]>(7, new byte[0]));

            HartError error = device.WriteRange(12, 0f, 250f);

            var commandError = Assert.IsType<HartCommandError>(error);
            Assert.Equal(7, commandError.ResCode);
            Assert.Equal(HValueStatus.Bad, device.iURV.Status);
            Assert.Same(error, published.Single());
            var thrown = Assert.Throws<HartException>(() => device.Damping = 2f);
            Assert.Equal(HartErrorCode.Command, thrown.Error.ErrorCode);
        }

        [Fact]
        public void DynamicVariablesAreReadWithTheirUnitsAndMissingOnesStayBad()
        {
            var hart = new Hart();
            HartCommonDevice device = Connect(hart);
            // Command 3: loop current 12 mA, PV 5.0 in unit 12, SV 25.0 in unit 32; no TV, QV.
            var reply = new List<byte>(Hart.FloatToBytes(12f)) { 12 };
            reply.AddRange(Hart.FloatToBytes(5f));
            reply.Add(32);
            reply.AddRange(Hart.FloatToBytes(25f));
            hart.DataLink.Port = new SlaveStream((command, data) => new KeyValuePair<byte, byte[]>(0, reply.ToArray()));

            Assert.True(device.SendCommand(3, new byte[0]).IsNoError);

            Assert.Equal(12f, device.Current);
            Assert.Equal(5f, device.GetDynamicVariable(0).Value);
            Assert.Equal(12, device.GetDynamicVariableUnit(0).Value);
            Assert.Equal(25f, device.GetDynamicVariable(1).Value);
            Assert.Equal(32, device.GetDynamicVariableUnit(1).Value);
            Assert.False(device.GetDynamicVariable(2).IsGood);
        }

        [Fact]
        public void WithoutAModemTheLinkIsNotReadyAndASilentSlaveGivesNoResponse()
        {
            var hart = new Hart();
            HartCommonDevice device = Connect(hart);
            Assert.Equal(HartErrorCode.DatalinkNotReady, device.WritePVZero().ErrorCode);

            hart.DataLink.Port = new MemoryStream();
            Assert.Equal(HartErrorCode.NoResponse, device.WritePVZero().ErrorCode);
        }
    }
}
