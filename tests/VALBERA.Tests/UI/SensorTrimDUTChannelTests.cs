using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.Module.Fieldbus;
using VALBERA.Module.Pressure;
using VALBERA.Tests.Apps;
using VALBERA.UI.Components.Components;
using VALBERA.UI.Fieldbus.FieldbusUI;
using Xunit;

namespace VALBERA.Tests.UI
{
    /// <summary>
    /// The trim screens' DUT channel on a fieldbus device (the valve test's), against the
    /// simulated module and the fieldbus service stand-in, run as FieldbusJobTests runs its job:
    /// the device searched and connected, the channel reads the parameter its display item names
    /// through the service's worker; prints one line per step.
    /// </summary>
    public static class SimulatedDutChannel
    {
        public static void Run(string bin)
        {
            typeof(global::SelreFen.OS.Utility).GetField("_StartupPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, bin);
            ExternalModules.Entity.Start();
            for (int i = 0; i < 200 && !FieldbusService.Entity.FieldbusModuleIsOnline; i++)
                Thread.Sleep(100);
            Read("FF", FieldbusType.FF_H1, 23, "TB_PRIMARY_VALUE", PressureUnit.MPa, null);
            Read("PA", FieldbusType.PROFIBUS_PA, 5, "AI_PV_FTIME", PressureUnit.kPa, "2");
            Console.Out.Flush();
            Environment.Exit(0);
        }

        private static void Read(string label, FieldbusType bus, byte address, string pv, Unit unit, string write)
        {
            FieldbusService.fieldbusType = bus;
            var found = new Dictionary<byte, FieldbusDevice>();
            Console.WriteLine("{0} connect {1}", label, SearchingForm.SearchDevices(bus, found) ?? SearchingForm.ConnectDevice(bus, address, found[address]) ?? "ok");
            T_CalDisplayItem item = new T_CalDisplayItem { mPrimaryVarible = new byte[64], CurrAddress = address, IsValid = true };
            Encoding.UTF8.GetBytes(pv).CopyTo(item.mPrimaryVarible, 0);
            Form form = null;
            ucSensorTrimDUTChannelControl dut = null;
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread ui = AppUi.Open(() =>
            {
                form = new Form();
                dut = new ucSensorTrimDUTChannelControl(bus, unit);
                form.Controls.Add(dut);
                form.Shown += delegate { Console.WriteLine("{0} initialized {1}", label, dut.InitializeControl(item)); shown.Set(); };
                Application.Run(form);
            });
            shown.WaitOne(20000);
            string value = Value(dut, null);
            Console.WriteLine("{0} reads {1} {2}", label, value, ((Control)AppUi.Field(dut, "lblUnit")).Text);
            if (write != null)
            {
                form.Invoke(new MethodInvoker(dut.ucSensorTrimDUTChannelControl_WorkerPauseThread));
                FieldbusIpcApi.SetParamValue(bus, address, pv, write);
                Thread.Sleep(1500);
                Console.WriteLine("{0} paused {1}", label, Value(dut, null));
                form.Invoke(new MethodInvoker(dut.ucSensorTrimDUTChannelControl_WorkerRestartThread));
                Console.WriteLine("{0} restarted {1}", label, Value(dut, value));
            }
            AppUi.Close(form);
            ui.Join(10000);
        }

        /// <summary>The value the channel shows once it shows one other than old (20 s at most).</summary>
        private static string Value(ucSensorTrimDUTChannelControl dut, string old)
        {
            string text = null;
            for (int i = 0; i < 200; i++)
            {
                dut.Invoke(new MethodInvoker(() => text = dut.lblValue.Text));
                if (!string.IsNullOrEmpty(text) && text != old)
                    break;
                Thread.Sleep(100);
            }
            return text;
        }
    }

    public class SensorTrimDUTChannelTests
    {
        /// <summary>
        /// FF's "status,value" and PA's "value,status" give the value; it shows in the conform
        /// unit where the device's unit converts into it (12.5 kPa as MPa), else in the device's
        /// own (a damping in s); while paused the channel keeps its value, and reads again once
        /// restarted.
        /// </summary>
        [Fact]
        public void AFieldbusDeviceReadsInTheConformUnitAndHoldsWhilePaused()
        {
            string printed = Simulated.Run(typeof(SimulatedDutChannel), "--fieldbus COM5", 120000);
            Assert.Contains("FF initialized True", printed);
            Assert.Contains("FF reads 0.0125 MPa", printed);
            Assert.Contains("PA reads 1.0000 s", printed);
            Assert.Contains("PA paused 1.0000", printed);
            Assert.Contains("PA restarted 2.0000", printed);
        }
    }
}
