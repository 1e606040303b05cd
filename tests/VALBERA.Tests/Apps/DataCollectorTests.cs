using System;
using System.Linq;
using VALBERA.App.DataLogger;
using VALBERA.Apps.Chart;
using Xunit;

namespace VALBERA.Tests.Apps
{
    /// <summary>
    /// The data logger's collector: a long log is thinned into a bounded, evenly spaced line, and
    /// its statistics cover every reading.
    /// </summary>
    public class DataCollectorTests
    {
        [Fact]
        public void LongLogIsThinnedEvenlyAndStatisticsCoverEveryPoint()
        {
            var collector = new DataCollector();
            for (int i = 0; i < 1000; i++)
            {
                collector.AddPoint(new DPoint(i, i % 10));
            }

            var shown = collector.GetDisplayPoints();
            // 600 points filled the ten buffers; they merged at step 2, so the rest shows every second point.
            Assert.Equal(500, shown.Count);
            Assert.Equal(0, shown.First().X);
            Assert.Equal(998, shown.Last().X);
            for (int i = 1; i < shown.Count; i++)
            {
                Assert.Equal(2, shown[i].X - shown[i - 1].X);
            }
            Assert.Equal(0, collector.Min);
            Assert.Equal(9, collector.Max);
            Assert.Equal(4.5, collector.Average, 9);
            Assert.Equal(Math.Sqrt(8.25), collector.StandardDeviation, 9);
        }

        [Fact]
        public void NaNReadingIsShownButLeftOutOfStatistics()
        {
            var collector = new DataCollector();
            collector.AddPoint(new DPoint(0, 2));
            collector.AddPoint(new DPoint(1, double.NaN, "----", DPointType.NaN));
            collector.AddPoint(new DPoint(2, 4));

            Assert.Equal(3, collector.GetDisplayPoints().Count);
            Assert.Equal(3, collector.Average);
            Assert.Equal(2, collector.PeakToPeak);
        }

        [Fact]
        public void AirtightnessCollectorStatisticsCoverEveryPoint()
        {
            var collector = new VALBERA.App.Airtightness.DataCollector();
            collector.AddPoint(new DPoint(0, 2));
            collector.AddPoint(new DPoint(1, 4));

            Assert.Equal(3, collector.Average);
            Assert.Equal(2, collector.PeakToPeak);
            Assert.Equal(1, collector.StandardDeviation, 9);
        }
    }
}
