using System.IO;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using Xunit;

namespace VALBERA.Tests.SelreFen
{
    public class UnitTests
    {
        [Fact]
        public void PressureConvertsThroughKPa()
        {
            Assert.Equal(14.5037738, Units.Convert(100.0, PressureUnit.kPa, PressureUnit.psi), 6);
            Assert.Equal(1.0, Units.Convert(1000.0, Units.GetUnitByName("mbar"), Units.GetUnitById(1137)), 9);
            Assert.Equal(100.0, PressureUnit.ConverttoKPa(1.0, PressureUnit.bar), 9);
        }

        [Fact]
        public void TemperatureConvertsWithOffsets()
        {
            Assert.Equal(212.0, Unit.Convert(100.0, TemperatureUnit.C, TemperatureUnit.F), 9);
            Assert.Equal(0.0, Unit.Convert(273.15, Units.GetUnitById(1000), Units.GetUnitById(1001)), 9);
        }

        [Fact]
        public void PeriodUnitsAreReciprocalsOfFrequency()
        {
            Assert.Equal(2.0, Unit.Convert(500.0, ElectricUnit.Hz, ElectricUnit._1_KHz), 9);
            Assert.Equal(600.0, Unit.Convert(10.0, ElectricUnit.Hz, ElectricUnit.cpm), 9);
        }

        [Fact]
        public void UnitsOfDifferentQuantitiesDoNotConvert()
        {
            double result;
            Assert.False(((Unit)ElectricUnit.mA).Convert(4, ElectricUnit.V, out result));
            Assert.Equal(4.0, Unit.Convert(4.0, PressureUnit.kPa, TemperatureUnit.C));
            Assert.Null(Units.GetUnitById(2000));
            Assert.IsType<TextualUnit>(Unit.ParseText("m3/h"));
        }

        [Fact]
        public void PressureTypeIsReadFromAnyOfItsNames()
        {
            Assert.Equal(PressureType.Gauge, PressureTypeConverter.Convert("G"));
            Assert.Equal(PressureType.Absolute, " abs ".Convert());
            Assert.Equal(PressureType.Differential, "2".Convert());
            Assert.Equal(PressureType.None, "7".Convert());
            Assert.Equal(PressureType.None, "x".Convert());
        }

        [Fact]
        public void CustomUnitIsSavedAndLoadedFromItsProfile()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".config");
            try
            {
                iProfile profile = new iProfile(file);
                PressureUnit unit = PressureUnit.LoadCustomUnits(profile)[0];
                unit.Name = "MYU";
                unit.Factor = 0.5;
                unit.Reference = PressureUnit.bar;
                PressureUnit.UpdateCustomUnit(profile, unit);

                unit.Factor = 1;
                PressureUnit loaded = PressureUnit.LoadCustomUnits(new iProfile(file))[0];
                Assert.Equal("MYU", loaded.Name);
                Assert.True(loaded.IsCustomized);
                Assert.Equal(0.5, Units.Convert(100.0, PressureUnit.kPa, loaded), 9);
            }
            finally
            {
                File.Delete(file);
                PressureUnit.LoadCustomUnits(new iProfile(file));
                File.Delete(file);
            }
        }
    }
}
