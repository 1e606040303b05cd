using System.Collections.Generic;

using VALBERA.Module.Base;

namespace VALBERA.Module.Testing
{
    /// <summary>
    /// Outputs a list of testing points one after the other on a source channel, moving on when
    /// the dwell time at a point has passed, and runs the list Repeats times.
    /// </summary>
    public class SimpleAutoTestMethod
    {
        public delegate void OnTestingPointChangedEventHandler(SimpleAutoTestMethod testMethod, TestingPoint testingPoint);

        private readonly object locker = new object();
        private readonly IOutputable channel;
        private readonly List<TestingPoint> points;
        private bool running;
        private bool paused;

        public event OnTestingPointChangedEventHandler OnTestingPointChanged;

        public SimpleAutoTestMethod(IOutputable channel, IList<TestingPoint> points, int repeats)
        {
            this.channel = channel;
            this.points = new List<TestingPoint>(points);
            Repeats = repeats < 1 ? 1 : repeats;
        }

        public int Repeats { get; private set; }

        public int RepeatIndex { get; private set; }

        public int RunningPointsIndex { get; private set; }

        public TestingPoint RunningTestingPoint
        {
            get
            {
                lock (locker)
                    return running && RunningPointsIndex < points.Count ? points[RunningPointsIndex] : null;
            }
        }

        public bool Start()
        {
            lock (locker)
            {
                if (points.Count == 0)
                    return false;
                running = true;
                paused = false;
                RepeatIndex = 0;
                return OutputPoint(0);
            }
        }

        public bool Pause()
        {
            lock (locker)
            {
                if (!running || paused)
                    return false;
                paused = true;
                return channel.PauseProcessOutput();
            }
        }

        public bool Continue()
        {
            lock (locker)
            {
                if (!running || !paused)
                    return false;
                paused = false;
                return OutputPoint(RunningPointsIndex);
            }
        }

        public bool MoveToNext()
        {
            lock (locker)
                return running && RunningPointsIndex + 1 < points.Count && OutputPoint(RunningPointsIndex + 1);
        }

        public bool MoveToPrevious()
        {
            lock (locker)
                return running && RunningPointsIndex > 0 && OutputPoint(RunningPointsIndex - 1);
        }

        public void Stop()
        {
            lock (locker)
                running = false;
        }

        private bool OutputPoint(int index)
        {
            TestingPoint point = points[index];
            RunningPointsIndex = index;
            point.RepeatIndex = RepeatIndex;
            point.Repeats = Repeats;
            point.ProcessIndex = index;
            point.ProcessCount = points.Count;
            point.IsUpProcess = index == 0 || point.Point.Value >= points[index - 1].Point.Value;
            point.IsLastInProcess = index == points.Count - 1;
            point.TargetDelayArrivedTick = DwellPassed;
            if (paused)
                return true;
            bool ok = channel.StartOutput(point);
            OnTestingPointChangedEventHandler handler = OnTestingPointChanged;
            if (handler != null)
                handler(this, point);
            return ok;
        }

        private void DwellPassed(IOutputable ch, bool isArrived, ref bool isStop)
        {
            lock (locker)
            {
                if (!running || paused)
                    return;
                int next = RunningPointsIndex + 1;
                if (next >= points.Count)
                {
                    RepeatIndex++;
                    next = 0;
                    if (RepeatIndex >= Repeats)
                    {
                        running = false;
                        return;
                    }
                }
                OutputPoint(next);
            }
        }
    }
}
