using SelreFen.Application.Core;
using VALBERA.Core;
using Xunit;

namespace VALBERA.Tests.Core
{
    public class HelperTests
    {
        [Fact]
        public void UnitsOfferedForARangeAreThoseItsDigitsCanShow()
        {
            // 0 to 100 kPa on a five-digit display.
            Assert.True(Helper.IsAValidUnit(PressureUnit.kPa, PressureUnit.kPa, 0, 100, 5));
            Assert.False(Helper.IsAValidUnit(PressureUnit.Pa, PressureUnit.kPa, 0, 100, 5));
            Assert.True(Helper.IsAValidUnit(PressureUnit.MPa, PressureUnit.kPa, 0, 100, 5));
            // 0 to 10 Pa is below one step of the last digit in MPa.
            Assert.False(Helper.IsAValidUnit(PressureUnit.MPa, PressureUnit.kPa, 0, 0.01, 5));
        }

        [Fact]
        public void GaugeAndAbsoluteDifferByTheAtmosphere()
        {
            double atm = Helper.GetAtmospherekPa();
            Assert.Equal(50 + atm, Helper.PTypeConvert(50, PressureUnit.kPa, PressureType.Gauge, PressureType.Absolute), 6);
            Assert.Equal(50 - atm, Helper.PTypeConvert(50, PressureUnit.kPa, PressureType.Absolute, PressureType.Differential), 6);
            Assert.Equal(50, Helper.PTypeConvert(50, PressureUnit.kPa, PressureType.Gauge, PressureType.Differential), 6);
            Assert.Equal(50 - atm / 100, Helper.PTypeConvert(50, PressureUnit.bar, PressureType.Absolute, PressureType.Gauge), 6);
        }
    }
}
