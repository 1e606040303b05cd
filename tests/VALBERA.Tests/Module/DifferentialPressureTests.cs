using System;
using SelreFen.Application.Core;
using VALBERA.Module.Base;
using VALBERA.Module.Pressure;
using Xunit;

namespace VALBERA.Tests.Module
{
    public class DifferentialPressureTests
    {
        [Fact]
        public void DifferenceOfTheTwoSensorsIsTheReading()
        {
            // Default settings: A minus B, no zero offset, -100 to 100 kPa. The value before the
            // tare is read, as over-range judges it.
            var module = new DifferentialPressureModule(Guid.NewGuid(), "Diff", FunctionType.PM_Diff, null, null);
            Assert.True(module.Initialize());

            module.SetProcessValues(PressureType.Differential, 150.0, 150.0, 100.0, 100.0, 0.0);
            Assert.Equal(50.0, Unit.Convert(module.FilterVar.Value, module.FilterVar.Unit, PressureUnit.kPa), 6);
            Assert.False(module.IsOverRange);

            module.SetProcessValues(PressureType.Differential, 100.0, 100.0, 300.0, 300.0, 0.0);
            Assert.Equal(-200.0, Unit.Convert(module.FilterVar.Value, module.FilterVar.Unit, PressureUnit.kPa), 6);
            Assert.True(module.IsOverRange);
        }
    }
}
