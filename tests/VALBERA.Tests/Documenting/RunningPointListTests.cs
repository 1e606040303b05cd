using System.Collections.Generic;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;
using Xunit;

namespace VALBERA.Tests.Documenting
{
    public class RunningPointListTests
    {
        [Fact]
        public void ARoundTripRunsUpThenDownEachRepeatAndPassesOverPointsOutOfControl()
        {
            List<TPoint> setPoints = new List<TPoint> { new TPoint(0, 1), new TPoint(50, 1), new TPoint(120, 1) };
            TRunningPointList list = new TRunningPointList(setPoints, Stroke.NUpNDown, 2, 5, 3, 1, 0, 100);
            List<RunningPointActionType> moves = new List<RunningPointActionType>();
            list.OnRunningPointChanged += delegate (TRunningPointList sender, TRunningPoint cur, TRunningPoint pre, RunningPointActionType type) { moves.Add(type); };

            Assert.Equal(12, list.Count);
            Assert.True(list.IsSetPointAutoSkip());
            List<double> firstRepeat = new List<double>();
            foreach (TRunningPoint point in list[0])
                firstRepeat.Add(((TProcessRunningPoint)point).SetValue.Value);
            Assert.Equal(new double[] { 0, 50, 120, 120, 50, 0 }, firstRepeat);
            TProcessRunningPoint down = (TProcessRunningPoint)list[1][4];
            Assert.Equal(ProcessDirection.DOWN, down.ProcessDirection);
            Assert.True(list[0][2].IsAutoSkip);

            Assert.False(list.IsPreviousHadTestPoint());
            list.MoveNext();
            list.MoveNext();
            Assert.True(list.IsPreviousHadTestPoint());
            list.Current.CurrentReadingIndex = 3;
            Assert.True(list.Current.IsReadingComplete);
            list.MovePrevious();
            list.Reset();
            Assert.Null(list.Current);
            Assert.Equal(new[] { RunningPointActionType.Forward, RunningPointActionType.Forward, RunningPointActionType.Backward,
                RunningPointActionType.Stop }, moves.ToArray());
        }
    }
}
