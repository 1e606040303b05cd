using System.Collections.Generic;
using System.IO;
using System.Linq;
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Device;
using Xunit;

namespace VALBERA.Tests.FieldBus
{
    class ParsingDevice : HartCommonDevice
    {
        public ParsingDevice() : base(new Hart(), new UniqueIdentifier(0, new byte[] { 254, 0x26, 0x12, 5, 7, 1, 1, 0, 0, 0x34, 0x56, 0x78 })) { }
        public HartError Parse(HartFrame reply) { return GetCommandParser(reply.Command)(reply); }
    }

    public class HartFrameTests
    {
        private static readonly byte[] LongAddress = { 0x26, 0x12, 0x34, 0x56, 0x78 };

        private static byte Xor(IList<byte> bytes, int from)
        {
            byte check = 0;
            for (int i = from; i < bytes.Count; i++)
                check ^= bytes[i];
            return check;
        }

        /// <summary>A slave's long-frame reply to command 1 (unit code and a float), with its checksum.</summary>
        private static byte[] Reply(byte addressByte0, byte status0)
        {
            var frame = new List<byte> { 0x00, 0xFF, 0xFF, 0xFF, 0x86, addressByte0, 0x12, 0x34, 0x56, 0x78, 0x01, 0x07, status0, 0x40, 0x0C, 0x41, 0x20, 0x00, 0x00 };
            frame.Add(Xor(frame, 4));
            return frame.ToArray();
        }

        [Fact]
        public void RequestIsFramedWithPreamblesAddressAndChecksum()
        {
            byte[] data = { 0x05 };
            byte[] buffer = new HartFrame(5, LongAddress, (byte)6, data).ToBuffer();

            byte[] body = buffer.Take(buffer.Length - 1).ToArray();
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x82, 0x26, 0x12, 0x34, 0x56, 0x78, 0x06, 0x01, 0x05 }, body);
            Assert.Equal(Xor(body, 5), buffer[buffer.Length - 1]);
        }

        [Fact]
        public void ReplyIsParsedOnlyWhenAddressAndChecksumMatch()
        {
            var sent = new HartFrame(5, LongAddress, (byte)1, null);

            HartFrame reply = HartFrame.Parse(Reply(0x26, 0x00), 0, Reply(0x26, 0x00).Length, sent);
            Assert.NotNull(reply);
            Assert.Equal(1, reply.Command);
            Assert.Equal(5, reply.DataCount);
            Assert.Equal(new byte[] { 0x0C, 0x41, 0x20, 0x00, 0x00 }, reply.Data);
            Assert.False(reply.IsCommStatus);

            byte[] corrupt = Reply(0x26, 0x00);
            corrupt[15] ^= 0x01;
            Assert.Null(HartFrame.Parse(corrupt, 0, corrupt.Length, sent));

            byte[] otherDevice = Reply(0x27, 0x00);
            Assert.Null(HartFrame.Parse(otherDevice, 0, otherDevice.Length, sent));

            byte[] commError = Reply(0x26, 0x90);
            HartFrame failed = HartFrame.Parse(commError, 0, commError.Length, sent);
            Assert.True(failed.IsCommStatus);
            Assert.Equal(0, failed.ResponseCode);
        }

        [Fact]
        public void ResponseCodesAreWarningsOrErrorsByTheirClass()
        {
            Assert.True(new HartCommandError(35, 8).IsWarning);
            Assert.True(new HartCommandError(35, 24).IsWarning);
            Assert.False(new HartCommandError(35, 7).IsWarning);
            Assert.False(new HartCommandError(35, 9).IsWarning);

            KeyValuePair<string, string> writeProtected = HartError.GetErrorMessage(new HartCommandError(35, 7));
            Assert.Equal("Error_" + (int)HartErrorCode.Command + "_7", writeProtected.Key);
            Assert.Equal("In write protect mode.", writeProtected.Value);

            // A multi-definition code means something different for each command.
            Assert.Equal("Error_" + (int)HartErrorCode.Command + "_35_9", HartError.GetErrorMessage(new HartCommandError(35, 9)).Key);
            Assert.Equal(string.Empty, HartError.GetErrorMessage(HartError.NoError).Key);
        }

        [Fact]
        public void AFixedCurrentReplySetsTheFixedCurrentFlagAndAZeroReplyClearsIt()
        {
            var device = new ParsingDevice();
            var sent = new HartFrame(5, LongAddress, (byte)40, null);
            foreach (byte[] current in new[] { new byte[] { 0x40, 0x80, 0x00, 0x00 }, new byte[4] })
            {
                var frame = new List<byte> { 0x00, 0xFF, 0xFF, 0xFF, 0x86, 0x26, 0x12, 0x34, 0x56, 0x78, 40, 0x06, 0x00, 0x00 };
                frame.AddRange(current);
                frame.Add(Xor(frame, 4));
                device.Parse(HartFrame.Parse(frame.ToArray(), 0, frame.Count, sent));
                Assert.Equal(current[0] == 0 ? 0 : 1, device.iFixed_Current_Flag.Value);
            }
        }

        [Fact]
        public void WithoutAModemTheLinkIsNotReadyAndASilentSlaveGivesNoResponse()
        {
            var hart = new Hart();
            var device = new HartCommonDevice(hart, new UniqueIdentifier(0, new byte[] { 254, 0x26, 0x12, 5, 7, 1, 1, 0, 0, 0x34, 0x56, 0x78 }));
            hart.Devices.Add(device);
            hart.DataLink.ResponseInterval = 1;
            Assert.Equal(HartErrorCode.DatalinkNotReady, device.WritePVZero().ErrorCode);

            hart.DataLink.Port = new MemoryStream();
            Assert.Equal(HartErrorCode.NoResponse, device.WritePVZero().ErrorCode);
        }
    }
}
