using System;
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
        /// The calculator gives a temperature's resistance through a Pt100 and, after a switch to
        /// type K, a voltage's temperature; the sensor chosen is kept in ThermalSettings.
        /// </summary>
        [Fact]
        public void CalculatesBothWaysThroughTheChosenSensorAndKeepsIt()
        {
            using (ThermalCalculatorForm form = new ThermalCalculatorForm())
            {
                form.SetSensor(RTD.Pt100_385);
                form.SetTemperature(100);
                Assert.True(Math.Abs(form.Electrical - 138.5055) < 1e-3);

                form.SetSensor(TC.K);
                form.SetElectrical(20.644);
                Assert.Equal(500.0, form.Temperature, 1);
                Assert.Equal(0, ThermalSettings.iSensorType);
                Assert.Same(TC.K, ThermalSettings.GetSensor());

                form.SetSensor(RTD.Pt100_385);
                Assert.Equal(1, ThermalSettings.iSensorType);
            }
        }
    }
}
