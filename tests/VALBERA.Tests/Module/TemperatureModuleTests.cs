using System;
using System.Threading;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;
using VALBERA.Module.Temperature;
using VALBERA.UI.Base;
using Xunit;

namespace VALBERA.Tests.Module
{
    /// <summary>
    /// The calibrator's temperature source against the simulated modules (run through run.sh, as
    /// SimulatedMeasureJob): the TC and the RTD source set to 100 °C, as ChannelManager loads them,
    /// print what each channel reads back from the module; then the source goes back to the
    /// electrical V, which the ES module tells again though it held V all along.
    /// </summary>
    public static class SimulatedTemperatureSourceJob
    {
        public static void Run()
        {
            Temperature tms = Temperature.Entity;
            if (!tms.Initialize() || !ElectricityS.Entity.Initialize() || !ElectricityM.Entity.Initialize())
            {
                Console.WriteLine("offline");
                return;
            }
            tms.Start();
            ChannelManager.Entity.Mode = ManagerMode.CalibratorMode;
            ChannelManager.Entity.LoadChannel(FunctionType.EM_V, null);
            ChannelManager.Entity.LoadChannel(FunctionType.ES_V, null);
            foreach (FunctionType function in new[] { FunctionType.TC_Source, FunctionType.RTD_Source })
            {
                if (!ChannelManager.Entity.LoadChannel(function, null) || !ChannelManager.Entity.StartOutput(1, 100))
                    throw new InvalidOperationException("the module refused " + function);
                BaseChannel channel = ChannelManager.Entity.CurrentChannels[1];
                for (int i = 0; i < 50 && channel.PVText != "100.00"; i++)
                    Thread.Sleep(100);
                Console.WriteLine("{0} {1} {2}", channel.Name, channel.PVText, channel.UnitName);
            }
            BaseChannel told = null;
            ElectricityS.Entity.OnChannelChanged += es => told = es.CurrentChannel;
            ChannelManager.Entity.LoadChannel(FunctionType.ES_V, null);
            Console.WriteLine("back to {0}", told != null && told == ChannelManager.Entity.CurrentChannels[1] ? told.UnitName : "nothing");
            tms.Stop();
        }
    }

    public class TemperatureModuleTests
    {
        [Fact]
        public void ATemperatureSourceReadsBackTheValueSetAndTheElectricSourceComesBack()
        {
            string printed = Simulated.Run(typeof(SimulatedTemperatureSourceJob), "", 60000);
            Assert.Contains("TC 100.00 °C", printed);
            Assert.Contains("RTD 100.00 °C", printed);
            Assert.Contains("back to V", printed);
        }

        [Fact]
        public void ASelfDiagnosisFrameOfExactlyItsBlockIsRead()
        {
            // Flags (bit 2: self-diagnosis), 8 diagnosis bytes, then four big-endian floats.
            byte[] frame = new byte[25];
            frame[0] = 0x04;
            frame[3] = 0x10;
            byte[] tmp = BitConverter.GetBytes(36.5f);
            Array.Reverse(tmp);
            tmp.CopyTo(frame, 9);
            VALBERA.Module.Temperature.LiveData live;
            Assert.True(VALBERA.Module.Temperature.LiveData.Parse(frame, out live));
            Assert.True(live.Diagnosis.AD1_SPI_CRC_ERR);
            Assert.Equal(36.5f, live.Diagnosis.STM32_TMP);
        }

        [Fact]
        public void ATCReadingOutsideItsMillivoltRangeRaisesTheOverRangeAndClearsItBack()
        {
            var tc = new VALBERA.Module.Temperature.Channels.TC_MChannel();
            bool alarm = false, over = false;
            tc.OnOverrangeAlarmChanged += (s, on) => alarm = on;
            tc.OnOverrangeChanged += (s, on) => over = on;
            tc.SetProcessValues(1000, 1000);
            Assert.True(alarm && over);
            tc.SetProcessValues(1, 1);
            Assert.False(alarm || over);
        }

        [Fact]
        public void ATCChannelWhoseStoredSensorIsGoneMeasuresWithTypeK()
        {
            string stored = VALBERA.Module.Temperature.Channels.TMChannelProfile.MTCName;
            try
            {
                VALBERA.Module.Temperature.Channels.TMChannelProfile.MTCName = "Deleted library TC";
                var tc = new VALBERA.Module.Temperature.Channels.TC_MChannel();
                Assert.Same(global::SelreFen.Formulae.Temperature.TCS.TC.K, tc.Sensor);
            }
            finally
            {
                VALBERA.Module.Temperature.Channels.TMChannelProfile.MTCName = stored;
            }
        }

        [Fact]
        public void AFixedCJCReadsTheTemperatureItWasBuiltWith()
        {
            var cjc = new VALBERA.Module.Temperature.Channels.CJCChannel(VALBERA.Module.ChannelConfigs.CJCType.Fixed, 25, 2, "Pt100_385", VALBERA.Module.Common.Wires.Three);
            Assert.Equal(25.0, cjc.CurrentCjc_Celsius, 9);
        }
    }
}
