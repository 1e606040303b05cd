using System;
using System.IO;
using System.Linq;
using System.Threading;
using BradaTia.FieldBus.HART.Device.DD;
using SelreFen.Application.Core;
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Device;
using VALBERA.FieldBus.HARTDD;
using VALBERA.FieldBus.HARTDD.Parser.Common;
using VALBERA.Module.Base;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Hart;
using VALBERA.Module.ElectricS;
using Xunit;

namespace VALBERA.Tests.FieldBus
{
    /// <summary>
    /// The HART communicator against the simulated transmitter on the modem's port (hart.c, run
    /// through run.sh, as SimulatedMeasureJob): the source at 12 mA on the loop, the measure
    /// function HART switches the modem on, a search finds the device, which is read, reranged
    /// through its DD (refused past its limits) and trimmed, then unplugged; a search then
    /// lists none. Prints one line a step.
    /// </summary>
    public static class SimulatedHartJob
    {
        public static void Run()
        {
            if (!ElectricityS.Entity.Initialize() || !ElectricityM.Entity.Initialize())
            {
                Console.WriteLine("offline");
                return;
            }
            ElectricityM.Entity.Start();
            ElectricityS.Entity.Start();
            ElectricityS.Entity.LoadChannel(FunctionType.ES_mA, false, true);
            ElectricityS.Entity.CurrentChannel.StartOutput(12);
            HartService service = HartService.Entity;
            ManualResetEvent connected = new ManualResetEvent(false), lost = new ManualResetEvent(false);
            service.OnHartDeviceConnected += (d, on) => (on ? connected : lost).Set();
            service.OnNotifyDeviceOffline += type => Console.WriteLine("offline {0}", type);
            ElectricityM.Entity.LoadChannel(FunctionType.HART, true, null);
            service.StartToPollDevice(0, 2);
            connected.WaitOne(20000);

            HartDDDevice device = service.HART.OnlineHartDDDevice;
            Param tag = device.FindParam("Tag");
            device.SendCommand(tag.ReadCommand);
            Console.WriteLine("found {0} {1} {2} {3}", device.GetType().Name, tag, device.FindParam("Date"),
                string.Join(",", device.FindMenu("ServiceMenu").Children.Select(c => c.Name).ToArray()));
            // Process variables: the PV chosen for the calibrator to show.
            service.SetProccessItem(HartProcessItem.PV);
            for (int i = 0; i < 50 && !(Math.Abs(service.HartPVValue - 50) < 1e-3); i++)
                Thread.Sleep(100);
            Console.WriteLine("pv {0} at {1} mA", service.HartPVValue, device.Current);

            // The rerange screen writes a copy of LRV through its DD command (35), then reads the range.
            Param lrv = device.FindParam("LRV");
            device.SendCommand(lrv.ReadCommand);
            foreach (float value in new[] { 300f, 10f })
            {
                Param written = lrv.Clone();
                written.SetValue(written.ToBigEndianBytes(value), 0);
                HartError error = device.SendCommand(written.WriteCommand, written.WriteCommand.GetRequestData());
                float lower, upper;
                Unit unit;
                service.GetHartRange(out lower, out upper, out unit);
                Console.WriteLine("LRV {0}: {1} {2} {3} {4}", value, error.IsNoError ? "taken" : device.GetResponseCode(error, written.WriteCommand).Description,
                    lower, upper, unit.Name);
            }

            // The trim screen writes the trim point through the device class's property (134: unit, value).
            Param trim = device.FindParam("LowTrimPoint").Clone();
            trim.SetValue(56f);
            Console.WriteLine("trim {0} {1}", device.SendCommand(trim.WriteCommand, trim.WriteCommand.GetRequestData()).IsNoError,
                device.FindParam("LowTrimPoint").Value);

            File.WriteAllText("HART.absent", "");
            Console.WriteLine("lost {0} {1}", lost.WaitOne(30000), service.HART.OnlineHartDDDevice == null);
            // A search as HART:SEARch runs it finds none and leaves no device listed.
            service.StopToReadHart();
            lost.Reset();
            service.StartToPollDevice(0, 2);
            Console.WriteLine("searched {0} {1}", lost.WaitOne(30000), service.HART.Devices.Count);
        }
    }

    public class HartCommunicatorTests
    {
        [Fact]
        public void TheTransmitterOnTheLoopIsFoundReadReRangedTrimmedAndLost()
        {
            string printed = Simulated.Run(typeof(SimulatedHartJob), "", 120000);
            Assert.Contains("found VDD_0060 PT-101 15/12/2026 LRV,URV,LowTrimPoint,HighTrimPoint", printed);
            // 12 mA on the loop is mid range (0 to 100 kPa).
            Assert.Contains("pv 50 at 12 mA", printed);
            Assert.Contains("LRV 300: Lower_range_value_too_high 0 100 kPa", printed);
            Assert.Contains("LRV 10: taken 10 100 kPa", printed);
            Assert.Contains("trim True 56", printed);
            Assert.Contains("offline 0x6001", printed);
            Assert.Contains("lost True True", printed);
            Assert.Contains("searched True 0", printed);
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

        /// <summary>A device on the loop that answers each request with the request's own data.</summary>
        private class EchoingDevice : MemoryStream
        {
            public byte[] Sent;

            public override void Write(byte[] buffer, int offset, int count)
            {
                int d = Array.IndexOf(buffer, (byte)0x82, offset);
                Sent = buffer.Skip(d + 8).Take(buffer[d + 7]).ToArray();
                var reply = new System.Collections.Generic.List<byte> { 0x86 };
                reply.AddRange(buffer.Skip(d + 1).Take(6));
                reply.AddRange(new byte[] { (byte)(Sent.Length + 2), 0, 0 });
                reply.AddRange(Sent);
                reply.Add(reply.Aggregate((byte)0, (x, y) => (byte)(x ^ y)));
                SetLength(0);
                base.Write(new byte[] { 0xFF, 0xFF }.Concat(reply).ToArray(), 0, reply.Count + 2);
                Position = 0;
            }
        }

        // A temperature transmitter's sensor types go out as class and index in that class
        // (191); the sensor 1 type that its reply echoes is resent as it was with sensor 2's.
        [Fact]
        public void ASensorTypeWrittenIsResentWithTheOtherSensor()
        {
            var hart = new Hart();
            var device = (HartTemperatureTransmitterDevice)HartService.CreateDevice(hart, new UniqueIdentifier(0, new byte[] { 254, 0x17, 0x22, 5, 5, 5, 1, 8, 0, 0, 0, 1 }));
            hart.Devices.Add(device);
            var loop = new EchoingDevice();
            hart.DataLink.Port = loop;

            device.SensorType01 = 11;
            Assert.Equal(new byte[] { 2, 1, 4, 0 }, loop.Sent);
            device.SensorType02 = 31;
            Assert.Equal(new byte[] { 2, 1, 4, 0 }, loop.Sent);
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
