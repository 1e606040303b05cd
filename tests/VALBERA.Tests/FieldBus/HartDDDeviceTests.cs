using System.Collections.Generic;
using System.Linq;
using BradaTia.FieldBus.HART.Device.DD;
using System.Xml;
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Device;
using VALBERA.FieldBus.HARTDD;
using VALBERA.FieldBus.HARTDD.Parser.Common;
using Xunit;

namespace VALBERA.Tests.FieldBus
{
    public class HartDDDeviceTests
    {
        private const string DD =
            "<DEVICE class='Test'>" +
            "<PARAM name='DeviceType' size='2'/>" +
            "<PARAM name='PVUnit' size='1' type='Enum'><ENUM value='32' text='degC'/></PARAM>" +
            "<PARAM name='PV' size='4' type='Float'/>" +
            "<COMMAND number='1' name='Read PV'><REPLY param='PVUnit'/><REPLY param='PV'/></COMMAND>" +
            "</DEVICE>";

        private static VDD_0060 Connect(Hart hart, byte[] reply)
        {
            byte[] command0 = { 254, 0x26, 0x12, 5, 7, 1, 1, 0, 0, 0x34, 0x56, 0x78 };
            var device = new VDD_0060(hart, new UniqueIdentifier(0, command0));
            hart.Devices.Add(device);
            hart.DataLink.ResponseInterval = 1;
            hart.DataLink.Port = new HartDeviceTests.SlaveStream((command, data) => new KeyValuePair<byte, byte[]>(0, reply));
            var doc = new XmlDocument();
            doc.LoadXml(DD);
            device.LoadDeviceDescription(doc);
            Assert.True(device.ParseDeviceDescription());
            return device;
        }

        [Fact]
        public void UniversalReadIsDecodedIntoTheDDParameters()
        {
            var hart = new Hart();
            HartDDDevice device = Connect(hart, new byte[] { 32, 0x41, 0xC8, 0x00, 0x00 });
            var changed = new List<string>();
            device.OnParamChanged += (d, p) => changed.Add(p.Name);

            HARTCommand read = device.FindCommand(1);
            HartError error = device.SendCommand(read, read.GetRequestData());

            Assert.True(error.IsNoError);
            Assert.Equal("degC", device.FindParam("pvunit").RealValue);
            Assert.Equal(25f, device.FindParam("PV").Value);
            Assert.True(device.FindParam("PV").IsGood);
            Assert.Equal(new[] { "PVUnit", "PV" }, changed);
            Assert.Equal(device.IdentifierInfo.Device_Type, device.FindParam("DeviceType").Value);
            Assert.Same(read, device.FindParam("PV").ReadCommand);
        }

        [Fact]
        public void ShortReplyIsAParseErrorAndAnUnknownReplyParamFailsTheDD()
        {
            var hart = new Hart();
            HartDDDevice device = Connect(hart, new byte[] { 32, 0x41 });
            HARTCommand read = device.FindCommand(1);
            Assert.Equal(HartErrorCode.CommandParse, device.SendCommand(read, read.GetRequestData()).ErrorCode);
            Assert.False(device.FindParam("PV").IsGood);

            var doc = new XmlDocument();
            doc.LoadXml(DD.Replace("<REPLY param='PV'/>", "<REPLY param='SV'/>"));
            device.LoadDeviceDescription(doc);
            Assert.False(device.ParseDeviceDescription());
            Assert.Same(read, device.FindCommand(1));
        }

        [Fact]
        public void DeviceClassTrimsWithItsOwnCommandInThePVUnitAndARefusalThrows()
        {
            var hart = new Hart();
            // PV unit 12 (kPa) in every reply: command 1 reads it, the trim sends it.
            VDD_0060 device = Connect(hart, new byte[] { 12, 0x41, 0xC8, 0x00, 0x00 });
            var slave = (HartDeviceTests.SlaveStream)hart.DataLink.Port;
            Assert.True(device.SendCommand(1, null).IsNoError);

            device.LowTrimPoint = 25f;

            byte[] request = slave.Requests.Last();
            Assert.Equal(new byte[] { 134, 5, 12, 0x41, 0xC8, 0, 0 }, request.Skip(11).Take(7).ToArray());

            hart.DataLink.Port = new HartDeviceTests.SlaveStream((command, data) => new KeyValuePair<byte, byte[]>(7, new byte[0]));
            var thrown = Assert.Throws<HartException>(() => device.HighTrimPoint = 100f);
            Assert.Equal(HartErrorCode.Command, thrown.Error.ErrorCode);
        }

        [Fact]
        public void TemperatureDeviceReadsItsSensorThroughPVAndItsOwnCommandAndThrowsOnlyOnAWrite()
        {
            var hart = new Hart();
            byte[] command0 = { 254, 0x26, 0x12, 5, 7, 1, 1, 0, 0, 0x34, 0x56, 0x78 };
            var device = new VDD_003E_02(hart, new UniqueIdentifier(0, command0));
            hart.Devices.Add(device);
            hart.DataLink.ResponseInterval = 1;
            byte code = 0;
            // Command 1: PV 21.5 degC (unit 32); command 130: device code, type 0x84 (T/C K), 4 wires.
            hart.DataLink.Port = new HartDeviceTests.SlaveStream((command, data) => new KeyValuePair<byte, byte[]>(code,
                command == 1 ? new byte[] { 32, 0x41, 0xAC, 0x00, 0x00 } : command == 130 ? new byte[] { 0, 0x84, 4 } : data));

            Assert.Equal(21.5f, device.SensorValue01);
            Assert.Equal(32, device.SensorUnit01);
            Assert.Equal(0x84, device.SensorType01);
            Assert.Equal(SensorClass.TC, device.SensorClassType01);
            Assert.Equal(4, device.Wires01);

            code = 7;
            Assert.Equal(21.5f, device.SensorValue01);
            Assert.Throws<HartException>(() => device.SensorUnit01 = 33);
        }
    }
}
