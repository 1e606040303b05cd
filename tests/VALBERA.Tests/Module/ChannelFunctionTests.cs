using Newtonsoft.Json;
using SelreFen.Application.Core;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using Xunit;

namespace VALBERA.Tests.Module
{
    public class ChannelFunctionTests
    {
        [Fact]
        public void RangeChangesUnitAndKeepsItsDigits()
        {
            var range = new TRange(5, 0, 100, PressureUnit.kPa);
            Assert.Equal(2, range.Decimals);
            Assert.True(TRange.SetUnit(range, PressureUnit.bar));
            Assert.Equal(1.0, range.URV, 9);
            Assert.Equal(4, range.Decimals);
            Assert.False(TRange.SetUnit(range, null));
        }

        [Fact]
        public void FilterSmoothsSmallStepsAndFollowsJumps()
        {
            var filter = new DataFilter(true, new FilterConfig(FilterType.Average) { Enable = true, Depth = 4 });
            Assert.Equal(10.0, filter.GetFilterResult(10.0, 100));
            Assert.Equal(10.25, filter.GetFilterResult(10.5, 100), 9);
            // more than 1 % of the span: the filter starts again at the new reading
            Assert.Equal(20.0, filter.GetFilterResult(20.0, 100));

            var off = new DataFilter(true, new FilterConfig(FilterType.Average) { Depth = 4 });
            Assert.Equal(10.5, off.GetFilterResult(10.5, 100));
        }

        [Fact]
        public void TareIsTakenInTheReadingsUnit()
        {
            var tare = new TareFunction(true, new TareConfig(true, 1.0, PressureUnit.bar.Id));
            Assert.Equal(150.0, tare.GetTaredValue(250.0, PressureUnit.kPa), 9);
            Assert.Equal(250.0, new TareFunction(false, new TareConfig(true, 1.0, PressureUnit.bar.Id)).GetTaredValue(250.0, PressureUnit.kPa));
        }

        [Fact]
        public void SquareRootTransferRoundTrips()
        {
            var input = new TRange(5, 0, 100, PressureUnit.kPa);
            var output = new TRange(5, 4, 20, ElectricUnit.mA);
            var xfer = new TStandardXferFunction(XferFunType.SquareRoot, input, output);
            Assert.Equal(12.0, xfer.GetNominalOutput(25.0), 9);
            Assert.Equal(25.0, xfer.GetNominalInput(12.0), 9);
        }

        [Fact]
        public void ClampSettingsKeepTheirTareThroughTheirProfile()
        {
            var json = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
            var settings = new CurrentClampMSettings { TareConfig = new TareConfig(true, 0.5, ElectricUnit.mA.Id) };
            var loaded = (CurrentClampMSettings)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(settings, json), typeof(CurrentClampMSettings), json);
            Assert.Equal(0.5, loaded.TareConfig.TareValue);
        }
    }
}
