using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BradaTia.FieldBus.HART.Device.DD;
using SelreFen.Application.Core;
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Device;
using VALBERA.FieldBus.HARTDD;
using VALBERA.FieldBus.HARTDD.Parser.Common;
using VALBERA.Module.ElectricM.Hart;
using Xunit;

namespace VALBERA.Tests.FieldBus
{
    public class HartCommunicatorTests
    {
        /// <summary>
        /// A HART 5 pressure transmitter on the modem stream (manufacturer 0x60, type 0x01, at
        /// polling address 0): it answers short and long frames with the reply its handler gives
        /// (response code and data, null for none); Corrupt spoils the check byte of that many
        /// replies.
        /// </summary>
        private sealed class Transmitter : Stream
        {
            private readonly Queue<byte> pending = new Queue<byte>();
            public readonly List<byte> Commands = new List<byte>();
            public int Polls;
            public Func<byte, byte[], KeyValuePair<byte, byte[]>?> Answer;
            public int Corrupt;
            public float Lrv = 0, Urv = 100, LowerTrim = float.NaN;

            public Transmitter()
            {
                Answer = Universal;
            }

            private KeyValuePair<byte, byte[]>? Universal(byte command, byte[] data)
            {
                var reply = new List<byte>();
                switch (command)
                {
                    case 0: return Ok(254, 0x60, 0x01, 5, 5, 1, 1, 8, 0, 0x00, 0x01, 0x23);
                    case 3:
                        reply.AddRange(Hart.FloatToBytes(12f));
                        reply.Add(12);
                        reply.AddRange(Hart.FloatToBytes(Lrv + (Urv - Lrv) / 2));
                        return Ok(reply.ToArray());
                    case 13: return Ok(0x41, 0x4B, 0x71, 0xC3, 0x18, 0x20, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 15, 12, 126);
                    case 14:
                        reply.AddRange(new byte[] { 0, 0x12, 0x34, 12 });
                        reply.AddRange(Hart.FloatToBytes(200f).Concat(Hart.FloatToBytes(-100f)).Concat(Hart.FloatToBytes(1f)));
                        return Ok(reply.ToArray());
                    case 15:
                        reply.AddRange(new byte[] { 0, 0, 12 });
                        reply.AddRange(Hart.FloatToBytes(Urv).Concat(Hart.FloatToBytes(Lrv)).Concat(Hart.FloatToBytes(0.5f)));
                        reply.AddRange(new byte[] { 0, 250 });
                        return Ok(reply.ToArray());
                    case 35:
                        Urv = Hart.BytesToFloat(data, 1);
                        Lrv = Hart.BytesToFloat(data, 5);
                        return Ok(data);
                    case 134:
                        LowerTrim = Hart.BytesToFloat(data, 1);
                        return Ok(data);
                    default: return new KeyValuePair<byte, byte[]>(64, new byte[0]);
                }
            }

            private static KeyValuePair<byte, byte[]>? Ok(params byte[] data)
            {
                return new KeyValuePair<byte, byte[]>(0, data);
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                byte[] request = buffer.Skip(offset).Take(count).ToArray();
                int start = 0;
                while (request[start] == 0xFF)
                    start++;
                int addressLength = (request[start] & 0x80) != 0 ? 5 : 1;
                if (addressLength == 1 && (request[start + 1] & 0x3F) != 0)
                    return;
                byte command = request[start + 1 + addressLength];
                byte[] data = request.Skip(start + 3 + addressLength).Take(request[start + 2 + addressLength]).ToArray();
                Commands.Add(command);
                if (command == 0)
                    Interlocked.Increment(ref Polls);
                KeyValuePair<byte, byte[]>? answer = Answer(command, data);
                if (answer == null)
                    return;
                var frame = new List<byte> { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, (byte)((request[start] & 0x80) | 0x06) };
                frame.AddRange(request.Skip(start + 1).Take(addressLength));
                frame.Add(command);
                frame.Add((byte)(answer.Value.Value.Length + 2));
                frame.Add(answer.Value.Key);
                frame.Add(0x00);
                frame.AddRange(answer.Value.Value);
                byte check = 0;
                for (int i = 5; i < frame.Count; i++)
                    check ^= frame[i];
                frame.Add(Corrupt-- > 0 ? (byte)~check : check);
                lock (pending)
                    frame.ForEach(pending.Enqueue);
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int n = 0;
                lock (pending)
                {
                    while (n < count && pending.Count > 0)
                        buffer[offset + n++] = pending.Dequeue();
                }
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

        private static readonly byte[] Command0Reply = { 254, 0x60, 0x01, 5, 5, 1, 1, 8, 0, 0x00, 0x01, 0x23 };

        /// <summary>The service searching the transmitter through the HART function; gives the device found.</summary>
        private static HartDDDevice Search(Transmitter transmitter)
        {
            HartService service = HartService.Entity;
            service.HART.DataLink.ResponseInterval = 1;
            service.HART.DataLink.Port = transmitter;
            using (var connected = new ManualResetEventSlim())
            {
                OnDeviceConnectedEventHandler handler = (device, on) => { if (on) connected.Set(); };
                service.OnHartDeviceConnected += handler;
                try
                {
                    Assert.True(service.HART.EnableHARTFunction(true));
                    service.StartToPollDevice(0, 2);
                    Assert.True(connected.Wait(10000));
                }
                finally
                {
                    service.OnHartDeviceConnected -= handler;
                }
            }
            return service.HART.OnlineHartDDDevice;
        }

        private static void Unplug()
        {
            HartService.Entity.StopToReadHart();
            HartService.Entity.HART.EnableHARTFunction(false);
            HartService.Entity.HART.DataLink.Port = null;
        }

        [Fact]
        public void FoundDeviceGetsItsDDClassAndIsReRangedAndTrimmedThroughItsDD()
        {
            var transmitter = new Transmitter();
            try
            {
                HartDDDevice device = Search(transmitter);

                var pressure = Assert.IsType<VDD_0060>(device);
                Param tag = device.FindParam("Tag");
                Assert.True(device.SendCommand(tag.ReadCommand).IsNoError);
                Assert.Equal("PT-101", tag.ToString());
                Assert.Equal("15/12/2026", device.FindParam("Date").ToString());
                Assert.Equal(new[] { "LRV", "URV", "LowTrimPoint", "HighTrimPoint" }, device.FindMenu("ServiceMenu").Children.Select(c => c.Name));

                // The rerange screen writes a copy of LRV through its DD command (35) and reads the range back.
                Param lrv = device.FindParam("LRV");
                Assert.True(device.SendCommand(lrv.ReadCommand).IsNoError);
                Param newLrv = lrv.Clone();
                newLrv.SetValue(newLrv.ToBigEndianBytes(10f), 0);
                Assert.True(device.SendCommand(newLrv.WriteCommand, newLrv.WriteCommand.GetRequestData()).IsNoError);
                Assert.Equal(10f, transmitter.Lrv);
                Assert.Equal(100f, transmitter.Urv);
                Assert.True(HartService.Entity.GetHartRange(out float lower, out float upper, out Unit unit));
                Assert.Equal(10f, lower);
                Assert.Equal("kPa", unit.Name);

                // The trim screen writes the trim point through the device class's property (134: unit, value).
                Param trim = device.FindParam("LowTrimPoint").Clone();
                Assert.Equal(1, trim.SetValue(56f));
                Assert.True(device.SendCommand(trim.WriteCommand, trim.WriteCommand.GetRequestData()).IsNoError);
                Assert.Equal(56f, transmitter.LowerTrim);
                Assert.Equal(56f, device.FindParam("LowTrimPoint").Value);
            }
            finally
            {
                Unplug();
            }
        }

        [Fact]
        public void ReadingTheConnectedDeviceAgainKeepsItAndAnAbsentDeviceIsNotFound()
        {
            var transmitter = new Transmitter();
            try
            {
                HartDDDevice device = Search(transmitter);
                int polls = transmitter.Polls;
                using (var connected = new ManualResetEventSlim())
                {
                    OnDeviceConnectedEventHandler handler = (d, on) => { if (on && d == device) connected.Set(); };
                    HartService.Entity.OnHartDeviceConnected += handler;
                    Assert.True(HartService.Entity.ConnectToHartDevice(device, false));
                    connected.Reset();
                    HartService.Entity.StartToReadHart(false);
                    Assert.True(connected.Wait(10000));
                    HartService.Entity.OnHartDeviceConnected -= handler;
                }
                Assert.Same(device, HartService.Entity.HART.OnlineHartDDDevice);
                Assert.Equal(polls, transmitter.Polls);

                // Unplugged: the read loses it, and a search finds nothing.
                transmitter.Answer = (command, data) => null;
                using (var lost = new ManualResetEventSlim())
                {
                    OnDeviceConnectedEventHandler handler = (d, on) => { if (!on) lost.Set(); };
                    HartService.Entity.OnHartDeviceConnected += handler;
                    Assert.True(lost.Wait(20000));
                    lost.Reset();
                    HartService.Entity.StartToPollDevice(0, 1);
                    Assert.True(lost.Wait(20000));
                    HartService.Entity.OnHartDeviceConnected -= handler;
                }
                Assert.Null(HartService.Entity.HART.OnlineHartDDDevice);
                Assert.False(HartService.Entity.IsHartConnected);
            }
            finally
            {
                Unplug();
            }
        }

        [Fact]
        public void DeviceClassIsTheMostParticularOneItsIdentityNames()
        {
            var hart = new Hart();
            Func<byte, byte, byte, Type> classOf = (manufacturer, type, revision) =>
                HartService.CreateDevice(hart, new UniqueIdentifier(0, new byte[] { 254, manufacturer, type, 5, 5, revision, 1, 8, 0, 0, 0, 1 })).GetType();

            Assert.Equal(typeof(VDD_0037_3709_02), classOf(0x37, 0x09, 2));
            Assert.Equal(typeof(VDD_0037_3709_03), classOf(0x37, 0x09, 3));
            Assert.Equal(typeof(VDD_0017_09_01), classOf(0x17, 0x09, 1));
            Assert.Equal(typeof(VDD_0017_02_02), classOf(0x17, 0x02, 2));
            Assert.Equal(typeof(VDD_0017), classOf(0x17, 0x01, 1));
            Assert.Equal(typeof(HartDDDevice), classOf(0x26, 0x12, 1));
        }

        private static HartDDDevice Connected(Transmitter transmitter, out Hart hart)
        {
            hart = new Hart();
            HartDDDevice device = HartService.CreateDevice(hart, new UniqueIdentifier(0, Command0Reply));
            device.LoadDeviceDescription();
            Assert.True(device.ParseDeviceDescription());
            hart.Devices.Add(device);
            hart.DataLink.ResponseInterval = 1;
            hart.DataLink.Port = transmitter;
            return device;
        }

        [Fact]
        public void ASpoiledReplyIsSentForAgainAndASilentDeviceGivesNoResponse()
        {
            var transmitter = new Transmitter { Corrupt = 1 };
            HartDDDevice device = Connected(transmitter, out Hart hart);
            Param tag = device.FindParam("Tag");

            Assert.True(device.SendCommand(tag.ReadCommand).IsNoError);
            Assert.Equal(new byte[] { 13, 13 }, transmitter.Commands.ToArray());
            Assert.Equal("PT-101", tag.ToString());

            transmitter.Corrupt = 2;
            transmitter.Commands.Clear();
            tag.Status = ParamStatus.Bad;
            Assert.Equal(HartErrorCode.NoResponse, device.SendCommand(tag.ReadCommand).ErrorCode);
            Assert.Equal(2, transmitter.Commands.Count);
            Assert.False(tag.IsGood);
        }

        [Fact]
        public void RerangeResponseCodesRefuseWarnOrAreBusyByTheirClass()
        {
            var transmitter = new Transmitter();
            HartDDDevice device = Connected(transmitter, out Hart hart);
            Param lrv = device.FindParam("LRV");
            device.SendCommand(lrv.ReadCommand);
            HARTCommand write = lrv.WriteCommand;

            // 9 (lower range value too high) refuses it with the text the DD gives the code.
            transmitter.Answer = (command, data) => new KeyValuePair<byte, byte[]>(9, new byte[0]);
            HartError refused = device.SendCommand(write, write.GetRequestData());
            Assert.False(refused.IsNoError || refused.IsWarning);
            Assert.Equal("Lower_range_value_too_high", device.GetResponseCode(refused, write).Description);

            // 32 (busy) is an error: the write is not taken and the range stays as read.
            transmitter.Answer = (command, data) => new KeyValuePair<byte, byte[]>(32, new byte[0]);
            HartError busy = device.SendCommand(write, write.GetRequestData());
            Assert.False(busy.IsNoError || busy.IsWarning);
            Assert.Equal(0f, lrv.Value);

            // 14 (span too small) only warns: the write is taken and the reply sets the range.
            transmitter.Answer = (command, data) => new KeyValuePair<byte, byte[]>(14, new byte[] { 12 }.Concat(Hart.FloatToBytes(100f)).Concat(Hart.FloatToBytes(99.5f)).ToArray());
            Assert.True(device.SendCommand(write, write.GetRequestData()).IsNoError);
            Assert.Equal(99.5f, lrv.Value);
        }

        [Fact]
        public void PackedTextAndDatesAreHartEncodings()
        {
            var tag = new Param("Tag", "Tag", 6, StoreType.Static, ParamDataType.PackedAscii);
            Assert.Equal(new byte[] { 0x41, 0x4B, 0x71, 0xC3, 0x18, 0x20 }, tag.ToBigEndianBytes("pt-101"));
            Assert.Equal(1, tag.SetValue("PT-101"));
            Assert.Equal("PT-101", tag.Value);
            Assert.Null(tag.ToBigEndianBytes("TOO LONG A TAG"));
            Assert.Null(tag.ToBigEndianBytes("PT~1"));

            var date = new Param("Date", "Date", 3, StoreType.Static, ParamDataType.Date);
            Assert.Equal(new byte[] { 15, 12, 126 }, date.ToBigEndianBytes("15/12/2026"));
            Assert.Equal(1, date.SetValue(new byte[] { 1, 2, 99 }, 0));
            Assert.Equal("01/02/1999", date.Value);
            date.SetValue(new byte[] { 0, 13, 99 }, 0);
            Assert.Equal(string.Empty, date.Value);
        }
    }
}
