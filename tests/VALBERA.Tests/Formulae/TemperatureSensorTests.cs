using SelreFen.Formulae.Calculator;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.SPRTS;
using SelreFen.Formulae.Temperature.TCS;
using Xunit;

namespace VALBERA.Tests.Formulae
{
    public class TemperatureSensorTests
    {
        [Fact]
        public void Pt100FollowsCallendarVanDusenBothWays()
        {
            Assert.Equal(138.5055, RTD.Pt100_385.ConvertToElectrical(100.0), 0.0005);
            Assert.Equal(60.2558, RTD.Pt100_385.ConvertToElectrical(-100.0), 0.0005);
            Assert.Equal(-100.0, RTD.Pt100_385.ConvertToTemperature(60.2558), 0.0005);
            Assert.Equal(250.0, RTD.RTD_R400.ConvertToTemperature(250.0));
            Assert.Same(RTD.Pt100_385, RTD.GetRTDByName("pt100(385)"));
            Assert.Null(RTD.GetRTDByName("none", false));
        }

        [Fact]
        public void ThermocouplesMatchTheReferenceTablesAndInvert()
        {
            Assert.Equal(4.096, TC.K.ConvertToElectrical(100.0), 0.0005);
            Assert.Equal(-5.603, TC.T.ConvertToElectrical(-200.0), 0.0005);
            Assert.Equal(57.953, TC.J.ConvertToElectrical(1000.0), 0.0005);
            Assert.Equal(15.582, TC.S.ConvertToElectrical(1500.0), 0.0005);
            Assert.Equal(500.0, TC.K.ConvertToTemperature(20.644), 0.05);
            // with the cold junction at 25 °C the measured emf is smaller by E(25)
            double e = TC.K.ConvertToElectrical(300.0) - TC.K.ConvertToElectrical(25.0);
            Assert.Equal(300.0, TC.K.ConvertToTemperature(e, 25.0), 0.005);
        }

        [Fact]
        public void SprtReferenceFunctionHitsTheFixedPoints()
        {
            Assert.Equal(1.89279768, SPRT.ReferenceW(231.928), 0.0000005);
            Assert.Equal(2.56891730, SPRT.ReferenceW(419.527), 0.0000005);
            double r = SPRT.TemperatureAboveZeroToR(150.0, 25.5, 0, -1e-4, 2e-6, 0, 0);
            Assert.Equal(150.0, SPRT.RToTemperatureAboveZero(r, 25.5, 0, -1e-4, 2e-6, 0, 0), 0.00005);
        }

        [Fact]
        public void LeastSquaresSolvesAnOverdeterminedSystem()
        {
            // y = 2 x1 + 3 x2, four exact equations
            var a = new double[,] { { 1, 0 }, { 0, 1 }, { 1, 1 }, { 2, 1 } };
            double[] x;
            Assert.True(MathMethod.Matrix.ResolveOverdeterminedEquations(a, new double[] { 2, 3, 5, 7 }, out x));
            Assert.Equal(2.0, x[0], 1e-9);
            Assert.Equal(3.0, x[1], 1e-9);
        }
    }
}
