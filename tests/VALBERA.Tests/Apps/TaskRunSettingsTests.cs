using System.Collections.Generic;
using VALBERA.App.Task.RunningSettings;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using Xunit;

namespace VALBERA.Tests.Apps
{
    public class TaskRunSettingsTests
    {
        [Fact]
        public void TheDefaultStrokesOfTheTaskRunSettingsSetHowManyPointsATestRuns()
        {
            List<TPoint> setPoints = new List<TPoint> { new TPoint(0, 1), new TPoint(50, 1), new TPoint(100, 1) };
            IPConverterRunInfoSettings oneWay = IPConverterRunInfoSettings.IPConverterRunInfo;
            SignalIsolatorRunInfoSettings roundTrip = SignalIsolatorRunInfoSettings.SignalIsolatorRunInfo;

            Assert.Equal(3, new TRunningPointList(setPoints, oneWay.Stroke, oneWay.Repeat, 5, 1, 2, 0, 100).Count);
            Assert.Equal(6, new TRunningPointList(setPoints, roundTrip.Stroke, roundTrip.Repeat, 5, 1, 2, 0, 100).Count);
        }
    }
}
