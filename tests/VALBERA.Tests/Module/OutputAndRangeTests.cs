using System.Threading;
using SelreFen.Application.Core;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.Output;
using Xunit;

namespace VALBERA.Tests.Module
{
    public class OutputAndRangeTests
    {
        [Fact]
        public void DwellTickComesAfterTheDelayAndNotWithoutOne()
        {
            var timer = new TargetArrivalTimer(null);
            var fired = new ManualResetEvent(false);
            OnTargetArrivalChangedEventHandler tick = (IOutputable ch, bool arrived, ref bool stop) => fired.Set();

            timer.Reset(-1, tick);
            timer.Start();
            Assert.False(fired.WaitOne(300));

            timer.Reset(0, tick);
            timer.Start();
            Assert.True(fired.WaitOne(2000));
            Assert.Same(tick, timer.TargetArrivalTick);
        }

        [Fact]
        public void MultiRangeModuleFollowsTheReadingAcrossItsRanges()
        {
            var ranges = new[]
            {
                new TPressureRange("low", 0, 100, PressureUnit.kPa, PressureType.Gauge, 6),
                new TPressureRange("high", 0, 1000, PressureUnit.kPa, PressureType.Gauge, 6),
            };
            var manager = PressureMultiRangeManager.CreateManager(false, ranges, PressureUnit.kPa);
            Assert.NotNull(manager);

            manager.UpdateCurrentRange(50);
            Assert.Equal(100, manager.CurrentRange.URV, 6);
            manager.UpdateCurrentRange(500);
            Assert.Equal(1000, manager.CurrentRange.URV, 6);
            manager.UpdateCurrentRange(20);
            Assert.Equal(100, manager.CurrentRange.URV, 6);
        }

        [Fact]
        public void MultiRangeModuleSkipsAGapAndMergesEachPairOfBandsThatShareARange()
        {
            var gap = PressureMultiRangeManager.CreateManager(false, new[]
            {
                new TPressureRange("low", 0, 100, PressureUnit.kPa, PressureType.Gauge, 6),
                new TPressureRange("high", 200, 1000, PressureUnit.kPa, PressureType.Gauge, 6),
            }, PressureUnit.kPa);
            Assert.NotNull(gap);
            gap.UpdateCurrentRange(500);
            Assert.Equal(1000, gap.CurrentRange.URV, 6);

            // Bands 0-50 and 50-100 both take A, 1000-1500 and 1500-2000 both take D.
            var merged = PressureMultiRangeManager.CreateManager(false, new[]
            {
                new TPressureRange("A", 0, 100, PressureUnit.kPa, PressureType.Gauge, 6),
                new TPressureRange("B", 0, 1000, PressureUnit.kPa, PressureType.Gauge, 6),
                new TPressureRange("D", 50, 2000, PressureUnit.kPa, PressureType.Gauge, 6),
                new TPressureRange("E", 1500, 5000, PressureUnit.kPa, PressureType.Gauge, 6),
            }, PressureUnit.kPa);
            merged.UpdateCurrentRange(1800);
            Assert.Equal(2000, merged.CurrentRange.URV, 6);
            merged.UpdateCurrentRange(4000);
            Assert.Equal(5000, merged.CurrentRange.URV, 6);
        }
    }
}
