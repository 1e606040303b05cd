using System.Collections.Generic;
using SelreFen.Formulae.Calculator;
using Xunit;

namespace VALBERA.Tests.Formulae
{
    public class LinearCalTests
    {
        [Fact]
        public void CorrectionIsInterpolatedBetweenNearPointsAndFadesAcrossWideGaps()
        {
            var near = new Dictionary<double, double> { { 100, 0.2 }, { 200, 0.4 } };
            Assert.Equal(0.3, CalculateLinearCalHelper.GetLinearCalCorrectValue(150, near), 6);
            Assert.Equal(0.4, CalculateLinearCalHelper.GetLinearCalCorrectValue(200, near), 6);

            var wide = new Dictionary<double, double> { { 0, 1.0 }, { 500, 2.0 } };
            Assert.Equal(0.5, CalculateLinearCalHelper.GetLinearCalCorrectValue(25, wide), 6);
            Assert.Equal(0.0, CalculateLinearCalHelper.GetLinearCalCorrectValue(250, wide), 6);
            Assert.True(double.IsNaN(CalculateLinearCalHelper.GetLinearCalCorrectValue(1, new Dictionary<double, double>())));
        }
    }
}
