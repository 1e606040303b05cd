using System.Linq;
using VALBERA.App.AirtightnessTest.LoggerEntity;
using VALBERA.App.AirtightnessTest.UI;
using VALBERA.App.DataLogger.Tool;
using VALBERA.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.Apps
{
    /// <summary>
    /// The airtightness test's result: the loss of (P + ATM) / (273 + T) over the test, scaled
    /// by the volume to m3 per 24 h.
    /// </summary>
    public class AirtightnessTests
    {
        [Fact]
        public void LossOverSixHoursIsScaledToADay()
        {
            var calc = new AirTightnessCalc();
            calc.SetStartValue(2, 0.5, 27, 0.1);

            // (0.6 - 0.57) / 300 = 0.0001, times 2930, volume 2 and 24 / 6 hours.
            Assert.Equal(2.344, calc.GetAirTightness(6, 0.47, 27, 0.1), 9);
            // The same end pressure at a warmer end means more gas was lost.
            Assert.True(calc.GetAirTightness(6, 0.47, 30, 0.1) > 2.344);
            Assert.Equal(0, calc.GetAirTightness(6, 0.5, 27, 0.1), 9);
        }

        /// <summary>
        /// A result's record page with more rows than one page holds (17) counts its pages.
        /// </summary>
        [Fact]
        public void TheRecordPageCountsThePagesOfItsRows()
        {
            using (ucLogResultRecord records = new ucLogResultRecord())
            {
                records.InitPara(Enumerable.Range(1, 20).Select(i => new AirTightnessItem(i, "0.1", "0.1", "25.00", "0.000")).ToList());
                Assert.Equal(2, ((ucAutoPageIndicator)AppUi.Field(records, "pageIndicator")).TotalPageNo);
            }
        }
    }
}
