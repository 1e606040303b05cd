using System;
using System.Collections.Generic;
using SelreFen.Application.Core;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;

namespace VALBERA.Documenting.Base
{
    /// <summary>
    /// A point a test stops at (SetValue), in its repeat. A point outside what the calibrator
    /// can control is passed over (IsAutoSkip). Its readings are counted by CurrentReadingIndex,
    /// and each change of that count is told through OnReadingIndexChanged.
    /// </summary>
    public abstract class TRunningPoint
    {
        private int _currentReadingIndex;

        protected TRunningPoint(TValue setValue, int repeatIndex, int readingCount)
        {
            SetValue = setValue;
            RepeatIndex = repeatIndex;
            ReadingCount = Math.Max(1, readingCount);
        }

        public event RunningPointReadingIndexChangedHandler OnReadingIndexChanged;

        public TValue SetValue { get; private set; }

        /// <summary>
        /// The repeat the point belongs to; the switch tests number their contact points so.
        /// </summary>
        public int RepeatIndex { get; set; }

        public int ReadingCount { get; private set; }

        public bool IsAutoSkip { get; set; }

        /// <summary>
        /// The way the input moves towards the point.
        /// </summary>
        public ProcessDirection ProcessDirection { get; protected set; }

        /// <summary>
        /// Whether more than one reading is taken at the point.
        /// </summary>
        public bool IsReadMulti
        {
            get { return ReadingCount > 1; }
        }

        /// <summary>
        /// How many readings have been taken.
        /// </summary>
        public int CurrentReadingIndex
        {
            get { return _currentReadingIndex; }
            set
            {
                int previous = _currentReadingIndex;
                _currentReadingIndex = value;
                RunningPointReadingIndexChangedHandler handler = OnReadingIndexChanged;
                if (handler != null && previous != value)
                    handler(this, value, value > previous ? RunningPointActionType.Forward : RunningPointActionType.Backward);
            }
        }

        public bool IsReadingComplete
        {
            get { return _currentReadingIndex >= ReadingCount; }
        }

        /// <summary>
        /// What shows the point on screen, for the screen to find it again.
        /// </summary>
        public object BindingObject { get; set; }

        /// <summary>
        /// Starts the point's readings afresh.
        /// </summary>
        public virtual void Reset()
        {
            _currentReadingIndex = 0;
        }
    }

    /// <summary>
    /// A set point of a process test, approached in ProcessDirection, held DwellTimeSeconds and
    /// read ReadingCount times ReadingIntervalSeconds apart.
    /// </summary>
    public class TProcessRunningPoint : TRunningPoint
    {
        public TProcessRunningPoint(TPoint setValue, int repeatIndex, ProcessDirection processDirection, int dwellTimeSeconds,
            int readingCount, int readingIntervalSeconds)
            : base(setValue, repeatIndex, readingCount)
        {
            ProcessDirection = processDirection;
            DwellTimeSeconds = dwellTimeSeconds;
            ReadingIntervalSeconds = readingIntervalSeconds;
        }

        public int DwellTimeSeconds { get; private set; }
        public int ReadingIntervalSeconds { get; private set; }
    }

    /// <summary>
    /// The set point of a switch test: the input is swept between Lrv and Urv in ProcessDirection
    /// until the contact acts, the set point judged within Accuracy.
    /// </summary>
    public class TContactRunningPoint : TRunningPoint
    {
        public TContactRunningPoint(TValue setValue, int repeatIndex, ProcessDirection processDirection, int dwellTimeSeconds,
            bool isAutoSkip, double lrv, double urv, double accuracy)
            : base(setValue, repeatIndex, 1)
        {
            ProcessDirection = processDirection;
            DwellTimeSeconds = dwellTimeSeconds;
            IsAutoSkip = isAutoSkip;
            Lrv = lrv;
            Urv = urv;
            Accuracy = accuracy;
        }

        public int DwellTimeSeconds { get; private set; }
        public double Lrv { get; private set; }
        public double Urv { get; private set; }
        public double Accuracy { get; private set; }
    }

    /// <summary>
    /// The points of a test in the order they are run, repeat by repeat, with the point the test
    /// is at (Current). Each move is told through OnRunningPointChanged.
    /// </summary>
    public class TRunningPointList
    {
        private readonly List<TRunningPoint> _points = new List<TRunningPoint>();
        private int _index = -1;

        /// <summary>
        /// The process points of a test: the set points upwards and, for a round trip, downwards
        /// again, Repeats times. A set point outside min to max is passed over.
        /// </summary>
        public TRunningPointList(List<TPoint> setPoints, Stroke stroke, int repeats, int dwellTimeSeconds, int readingCount,
            int readingIntervalSeconds, double min, double max)
        {
            Repeats = Math.Max(1, repeats);
            for (int repeat = 0; repeat < Repeats; repeat++)
            {
                foreach (TPoint point in setPoints)
                    AddProcessPoint(point, repeat, ProcessDirection.UP, dwellTimeSeconds, readingCount, readingIntervalSeconds, min, max);
                if (stroke == Stroke.NUpNDown)
                {
                    for (int i = setPoints.Count - 1; i >= 0; i--)
                        AddProcessPoint(setPoints[i], repeat, ProcessDirection.DOWN, dwellTimeSeconds, readingCount, readingIntervalSeconds, min, max);
                }
            }
        }

        /// <summary>
        /// A test of the points given.
        /// </summary>
        public TRunningPointList(params TRunningPoint[] points)
        {
            int repeats = 1;
            foreach (TRunningPoint point in points)
            {
                _points.Add(point);
                repeats = Math.Max(repeats, point.RepeatIndex + 1);
            }
            Repeats = repeats;
        }

        public event RunningPointChangedHandler OnRunningPointChanged;

        public int Repeats { get; private set; }

        /// <summary>
        /// All points of all repeats.
        /// </summary>
        public int Count
        {
            get { return _points.Count; }
        }

        /// <summary>
        /// The points of one repeat.
        /// </summary>
        public List<TRunningPoint> this[int repeatIndex]
        {
            get { return _points.FindAll(p => p.RepeatIndex == repeatIndex); }
        }

        /// <summary>
        /// The point the test is at; null before the first and after the last.
        /// </summary>
        public TRunningPoint Current
        {
            get { return _index >= 0 && _index < _points.Count ? _points[_index] : null; }
        }

        public bool MoveNext()
        {
            TRunningPoint previous = Current;
            if (_index >= _points.Count)
                return false;
            _index++;
            if (_index >= _points.Count)
                return false;
            Changed(Current, previous, RunningPointActionType.Forward);
            return true;
        }

        public bool MovePrevious()
        {
            TRunningPoint previous = Current;
            if (_index <= 0)
                return false;
            _index--;
            Changed(Current, previous, RunningPointActionType.Backward);
            return true;
        }

        /// <summary>
        /// Back before the first point, every point without readings.
        /// </summary>
        public void Reset()
        {
            TRunningPoint previous = Current;
            _index = -1;
            foreach (TRunningPoint point in _points)
                point.Reset();
            Changed(null, previous, RunningPointActionType.Stop);
        }

        /// <summary>
        /// Takes the readings of the current point afresh.
        /// </summary>
        public void RestartCurrent()
        {
            TRunningPoint current = Current;
            if (current == null)
                return;
            current.Reset();
            Changed(current, current, RunningPointActionType.Start);
        }

        public void StopCurrent()
        {
            TRunningPoint current = Current;
            if (current != null)
                Changed(current, current, RunningPointActionType.Stop);
        }

        /// <summary>
        /// Whether any point is passed over.
        /// </summary>
        public bool IsSetPointAutoSkip()
        {
            return _points.Exists(p => p.IsAutoSkip);
        }

        /// <summary>
        /// Whether a point that is not passed over lies before the current one.
        /// </summary>
        public bool IsPreviousHadTestPoint()
        {
            for (int i = Math.Min(_index, _points.Count) - 1; i >= 0; i--)
            {
                if (!_points[i].IsAutoSkip)
                    return true;
            }
            return false;
        }

        private void AddProcessPoint(TPoint setPoint, int repeat, ProcessDirection direction, int dwellTimeSeconds, int readingCount,
            int readingIntervalSeconds, double min, double max)
        {
            TProcessRunningPoint point = new TProcessRunningPoint(setPoint, repeat, direction, dwellTimeSeconds, readingCount, readingIntervalSeconds);
            point.IsAutoSkip = setPoint.Value < min || setPoint.Value > max;
            _points.Add(point);
        }

        private void Changed(TRunningPoint current, TRunningPoint previous, RunningPointActionType actionType)
        {
            RunningPointChangedHandler handler = OnRunningPointChanged;
            if (handler != null)
                handler(this, current, previous, actionType);
        }
    }
}
