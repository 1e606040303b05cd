using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricS;
using VALBERA.Tests.Apps;
using VALBERA.UI.Base;
using VALBERA.UI.Calibrator;
using Xunit;

namespace VALBERA.Tests.Module
{
    /// <summary>
    /// The calibrator's job run against the module simulator: the source module set to a value,
    /// the measure module reading it back. Mono opens the simulator's pseudo-terminals as serial
    /// ports only with the serial-line shim preloaded (stubs/modules/run.sh), so ElectricModuleTests
    /// runs this in a process started through run.sh (Mono's C# shell), which prints one line
    /// per reading: what, value, unit.
    /// </summary>
    public static class SimulatedMeasureJob
    {
        public static void Run()
        {
            ElectricityS es = ElectricityS.Entity;
            ElectricityM em = ElectricityM.Entity;
            if (!es.Initialize() || !em.Initialize())
            {
                Console.WriteLine("offline");
                return;
            }
            em.Start();
            try
            {
                BaseChannel volts = Source(FunctionType.ES_V, 5, FunctionType.EM_V);
                Console.WriteLine("V {0} {1}", Reading(volts, 5), volts.UnitName);
                // The module measures another item behind the channel's back: its readings are not the channel's.
                ElectricityM.Commands.SetMeasureItem((byte)ElectricityM.ItemCodes.Current, true, true);
                Thread.Sleep(1000);
                Console.WriteLine("other-item {0}", volts.PV.Value);
                BaseChannel milliamps = Source(FunctionType.ES_mA, 12, FunctionType.EM_mA);
                Console.WriteLine("mA {0} {1}", Reading(milliamps, 12), milliamps.UnitName);
            }
            finally
            {
                em.Stop();
            }
        }

        /// <summary>
        /// Sets the source function to the value and the measure function, as the calibrator's
        /// panels do; gives the measure channel.
        /// </summary>
        private static BaseChannel Source(FunctionType source, double value, FunctionType measure)
        {
            if (!ElectricityS.Entity.LoadChannel(source, false, true) || !ElectricityS.Entity.CurrentChannel.StartOutput(value)
                || !ElectricityM.Entity.LoadChannel(measure, true, null))
                throw new InvalidOperationException("the modules refused " + source + " / " + measure);
            return ElectricityM.Entity.CurrentChannel;
        }

        internal static double Reading(BaseChannel channel, double expected)
        {
            for (int i = 0; i < 50 && !(Math.Abs(channel.PV.Value - expected) < 1e-6); i++)
                Thread.Sleep(100);
            return channel.PV.Value;
        }
    }

    /// <summary>
    /// The Calibrator screen's source panel over the simulated modules: 5 V out, the source
    /// function changed to mA and back to V as its menu does; prints what the panel shows and what
    /// the measure channel reads.
    /// </summary>
    public static class SimulatedFunctionChangeJob
    {
        public static void Run()
        {
            if (!ElectricityS.Entity.Initialize() || !ElectricityM.Entity.Initialize())
            {
                Console.WriteLine("offline");
                return;
            }
            ElectricityS.Entity.Start();
            ElectricityM.Entity.Start();
            ChannelManager.Entity.Mode = ManagerMode.CalibratorMode;
            ChannelManager.Entity.LoadChannel(FunctionType.EM_V, null);
            ChannelManager.Entity.LoadChannel(FunctionType.ES_V, null);
            Thread screen = AppUi.Open(() => { using (var f = new CalibratorForm()) f.ShowDialog(); });
            CalibratorForm form = AppUi.WaitFor<CalibratorForm>();
            form.Invoke(new MethodInvoker(() => ChannelManager.Entity.StartOutput(1, 5)));
            BaseChannel measure = ChannelManager.Entity.CurrentChannels[0];
            Console.WriteLine("before {0}", SimulatedMeasureJob.Reading(measure, 5));
            foreach (FunctionType function in new[] { FunctionType.ES_mA, FunctionType.ES_V })
            {
                form.Invoke(new MethodInvoker(() => ChannelManager.Entity.LoadChannel(function, null, false)));
                Thread.Sleep(1000);
            }
            SimulatedMeasureJob.Reading(measure, 5);
            string shown = null;
            form.Invoke(new MethodInvoker(() =>
            {
                Control source = (Control)AppUi.Field(form, "sourceForm");
                shown = ((Control)AppUi.Field(source, "lblValue")).Text + " " + ((Control)AppUi.Field(source, "lblUnit")).Text;
            }));
            Console.WriteLine("after source {0} measure {1}", shown, measure.PV.Value);
            AppUi.Close(form);
            screen.Join(20000);
            ElectricityM.Entity.Stop();
            ElectricityS.Entity.Stop();
        }
    }

    public class ElectricModuleTests
    {
        [Fact]
        public void TheSourcedValueComesBackAsTheMeasureReadingOfTheSameItemOnly()
        {
            string printed = Simulated.Run(typeof(SimulatedMeasureJob), "", 60000);
            Assert.Contains("V 5 V", printed);
            Assert.Contains("other-item 5", printed);
            Assert.Contains("mA 12 mA", printed);
        }

        [Fact]
        public void AfterTheSourceFunctionChangesAndComesBackItOutputsWhatItShows()
        {
            string printed = Simulated.Run(typeof(SimulatedFunctionChangeJob), "", 90000, "System.Windows.Forms");
            Assert.Contains("before 5", printed);
            Assert.Contains("after source 5.0000 V measure 5", printed);
        }

        [Fact]
        public void AReadingPastTheRangesLimitShowsAsOverRangeAndOneInsideInTheChosenUnit()
        {
            EMVoltageChannel volts = new EMVoltageChannel();
            volts.SetProcessValues(31.5, 31.5);
            Assert.True(volts.IsOverRange);
            Assert.True(double.IsPositiveInfinity(volts.PV.Value));
            volts.SetProcessValues(-5, -5);
            Assert.False(volts.IsOverRange);
            Assert.Equal(-5, volts.PV.Value);

            EMFrequencyChannel hertz = new EMFrequencyChannel();
            Assert.True(hertz.SetUnit(ElectricUnit.KHz));
            try
            {
                hertz.SetProcessValues(1500, 1500);
                Assert.Equal(1.5, hertz.PV.Value, 6);
                Assert.Equal(ElectricUnit.KHz.Name, hertz.UnitName);
                Assert.False(hertz.SetUnit(ElectricUnit.V));
            }
            finally
            {
                hertz.SetUnit(ElectricUnit.Hz);
            }
        }
    }
}
