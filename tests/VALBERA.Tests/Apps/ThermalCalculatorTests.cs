using System;
using System.Windows.Forms;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using VALBERA.App.ThermalCalculator;
using Xunit;

namespace VALBERA.Tests.Apps
{
    [Collection("UI")]
    public class ThermalCalculatorTests
    {
        /// <summary>
        /// The app's tile opens the calculator, which gives a temperature's resistance through a
        /// Pt100 and, after a switch to type K, a voltage's temperature; the sensor chosen is kept
        /// in ThermalSettings.
        /// </summary>
        [Fact]
        public void OpensTheCalculatorWhichComputesBothWaysAndKeepsTheSensor()
        {
            ThermalCalculatorForm shown = null;
            double resistance = 0, temperature = 0;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                foreach (Form f in Application.OpenForms)
                    shown = shown ?? f as ThermalCalculatorForm;
                shown.SetSensor(RTD.Pt100_385);
                shown.SetTemperature(100);
                resistance = shown.Electrical;
                shown.SetSensor(TC.K);
                shown.SetElectrical(20.644);
                temperature = shown.Temperature;
                shown.Close();
            };
            timer.Start();
            new ThermalCalculatorApp().Open();

            Assert.NotNull(shown);
            Assert.True(Math.Abs(resistance - 138.5055) < 1e-3);
            Assert.Equal(500.0, temperature, 1);
            Assert.Equal(0, ThermalSettings.iSensorType);
            Assert.Same(TC.K, ThermalSettings.GetSensor());
            ThermalSettings.iSensorType = 1;
            ThermalSettings.SensorName = RTD.Pt100_385.Name;
        }
    }
}
