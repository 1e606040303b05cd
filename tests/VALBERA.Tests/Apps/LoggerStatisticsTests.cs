using System.Collections.Generic;
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.Apps.Chart;
using Xunit;

namespace VALBERA.Tests.Apps
{
    /// <summary>
    /// The statistics a data log shows per segment: points without data are counted but left
    /// out, and two segments combine into the statistics of all their points.
    /// </summary>
    public class LoggerStatisticsTests
    {
        [Fact]
        public void SegmentsSkipPointsWithoutDataAndCombine()
        {
            var first = new SegmentStatisticInfo(3, 0);
            first.AddPoints(new List<DPoint>
            {
                new DPoint(0, double.NaN, "----", DPointType.NaN),
                new DPoint(1, 2),
                new DPoint(2, 4),
            }, 0, 3);
            Assert.True(first.Full);
            Assert.Equal(1, first.ValidStartIndex);
            Assert.Equal(2, first.ValidDataCount);
            Assert.Equal(3, first.Average);

            var second = new SegmentStatisticInfo(2, 3);
            second.AddPoints(new List<DPoint> { new DPoint(3, 6), new DPoint(4, 8) }, 0, 2);

            var all = SegmentStatisticInfo.Add(first, second);
            Assert.Equal(4, all.ValidDataCount);
            Assert.Equal(5, all.Average);
            Assert.Equal(2, all.Min);
            Assert.Equal(8, all.Max);
            Assert.Equal(6, all.PeakToPeak);
            Assert.True(all.Full);
        }

        [Fact]
        public void AConstantChannelHasNoDeviation()
        {
            // 0.1 three times: the mean of squares falls a rounding below the squared mean.
            var segment = new SegmentStatisticInfo(3, 0);
            segment.AddPoints(new List<DPoint> { new DPoint(0, 0.1), new DPoint(1, 0.1), new DPoint(2, 0.1) }, 0, 3);
            Assert.Equal(0, segment.StandardDeviation);
        }

        [Fact]
        public void TwoSegmentsOfAConstantChannelCombineWithNoDeviation()
        {
            var first = new SegmentStatisticInfo(3, 0);
            first.AddPoints(new List<DPoint> { new DPoint(0, 0.1), new DPoint(1, 0.1), new DPoint(2, 0.1) }, 0, 3);
            var second = new SegmentStatisticInfo(3, 3);
            second.AddPoints(new List<DPoint> { new DPoint(3, 0.1), new DPoint(4, 0.1), new DPoint(5, 0.1) }, 0, 3);
            Assert.Equal(0, SegmentStatisticInfo.Add(first, second).StandardDeviation);
        }

        [Fact]
        public void PointsPutBeforeASegmentBringItsFirstValidPointForward()
        {
            var segment = new SegmentStatisticInfo(-1, 10);
            segment.AddPoint(new DPoint(10, 5));
            bool changed;
            var all = SegmentStatisticInfo.AddInStart(segment, new List<DPoint>
            {
                new DPoint(8, double.NaN, "----", DPointType.NaN),
                new DPoint(9, 3),
            }, 0, 2, out changed);
            Assert.Equal(1, all.ValidStartIndex);
            Assert.Equal(8, all.NominalStartIndex);
        }

        [Fact]
        public void AResetSegmentCombinesAsAnEmptyOne()
        {
            var first = new SegmentStatisticInfo(2, 0);
            first.AddPoints(new List<DPoint> { new DPoint(0, 2), new DPoint(1, 4) }, 0, 2);
            first.Reset();
            var second = new SegmentStatisticInfo(2, 2);
            second.AddPoints(new List<DPoint> { new DPoint(2, 6), new DPoint(3, 8) }, 0, 2);

            var all = SegmentStatisticInfo.Add(first, second);
            Assert.Equal(7, all.Average);
            Assert.Equal(2, all.PeakToPeak);
        }
    }
}
