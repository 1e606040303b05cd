using System;
using System.Collections.Generic;
using System.Drawing;
using SelreFen.Application.Core;
using SelreFen.SensorLib;
using VALBERA.Documenting.Common;
using VALBERA.Module.Base;
using VALBERA.Module.Common;

namespace VALBERA.Documenting.Base
{
    /// <summary>
    /// A test run of a task: the channels it reads, the points it runs through, what it has
    /// recorded at the process points and at the switch contacts, and its state.
    /// </summary>
    public class TRunningInfo
    {
        private RunningState _runningState = RunningState.None;

        public TRunningInfo(Image connectionGraph, TTask task, TRunningPointList runningPointList, IChannel inputCH, IChannel outputCH)
        {
            ConnectionGraph = connectionGraph;
            Task = task;
            RunningPointList = runningPointList;
            InputCH = inputCH;
            OutputCH = outputCH;
            ProcessRunningResultPointList = new TProcessRunningResultPointList();
            ContactRunningResultPointListArray = new TContactRunningResultPointList[1];
        }

        /// <summary>
        /// A run with the sensors of its input and output told as texts (a temperature
        /// instrument's sensor).
        /// </summary>
        public TRunningInfo(Image connectionGraph, TTask task, TRunningPointList runningPointList, IChannel inputCH, IChannel outputCH,
            string inputSensorText, string outputSensorText)
            : this(connectionGraph, task, runningPointList, inputCH, outputCH)
        {
            InputSensorText = inputSensorText;
            OutputSensorText = outputSensorText;
        }

        public event OnRunningStateChangedEventHandler OnRunningStateChanged;

        public string InputSensorText { get; private set; }
        public string OutputSensorText { get; private set; }

        /// <summary>
        /// How the instrument is wired to the calibrator for the test.
        /// </summary>
        public Image ConnectionGraph { get; private set; }
        public TTask Task { get; private set; }
        public TRunningPointList RunningPointList { get; private set; }
        public IChannel InputCH { get; set; }
        public IChannel OutputCH { get; set; }
        public IChannel SecondOutputCH { get; set; }
        public TemperatureSensorInfo InputCHSensorInfo { get; set; }
        public TemperatureSensorInfo OutputCHSensorInfo { get; set; }
        public TProcessRunningResultPointList ProcessRunningResultPointList { get; private set; }

        /// <summary>
        /// What each switch contact recorded.
        /// </summary>
        public TContactRunningResultPointList[] ContactRunningResultPointListArray { get; private set; }

        public RunningState RunningState
        {
            get { return _runningState; }
            set
            {
                if (_runningState == value)
                    return;
                _runningState = value;
                OnRunningStateChangedEventHandler handler = OnRunningStateChanged;
                if (handler != null)
                    handler(value);
            }
        }

        /// <summary>
        /// The switch contacts' records as result lists, one for each contact that recorded.
        /// </summary>
        public List<TResultContactPointList> ConvertToContactResultPointLists()
        {
            List<TResultContactPointList> lists = new List<TResultContactPointList>();
            foreach (TContactRunningResultPointList contact in ContactRunningResultPointListArray)
            {
                if (contact != null)
                    lists.Add(contact.ConvertToResultPointList());
            }
            return lists;
        }
    }

    /// <summary>
    /// What was recorded at a running point.
    /// </summary>
    public abstract class TRunningResultPoint
    {
        protected TRunningResultPoint(TRunningPoint runningPoint)
        {
            RunningPoint = runningPoint;
        }

        public TRunningPoint RunningPoint { get; private set; }
    }

    /// <summary>
    /// The readings recorded at a process point.
    /// </summary>
    public class TProcessRunningResultPoint : TRunningResultPoint
    {
        public TProcessRunningResultPoint(TRunningPoint runningPoint, TValue input, params TValue[] outputs)
            : base(runningPoint)
        {
            ProcessResultPoint = new TResultProcessPoint(runningPoint, input, outputs);
        }

        public TResultProcessPoint ProcessResultPoint { get; set; }
    }

    /// <summary>
    /// The process points recorded so far, in the order they were run.
    /// </summary>
    public class TProcessRunningResultPointList
    {
        private readonly List<TProcessRunningResultPoint> _points = new List<TProcessRunningResultPoint>();

        /// <summary>
        /// The record of a running point (null when it has none); setting it replaces the record.
        /// </summary>
        public TProcessRunningResultPoint this[TRunningPoint runningPoint]
        {
            get
            {
                int index = Find(_points, runningPoint);
                return index < 0 ? null : _points[index];
            }
            set
            {
                int index = Find(_points, runningPoint);
                if (value == null)
                {
                    if (index >= 0)
                        _points.RemoveAt(index);
                }
                else if (index >= 0)
                    _points[index] = value;
                else
                    _points.Add(value);
            }
        }

        /// <summary>
        /// The records of one repeat.
        /// </summary>
        public List<TProcessRunningResultPoint> this[int repeatIndex]
        {
            get { return _points.FindAll(p => p.RunningPoint.RepeatIndex == repeatIndex); }
        }

        /// <summary>
        /// How many records hold a reading rather than a passed-over point.
        /// </summary>
        public int ActualRunningResultPointCount
        {
            get
            {
                return _points.FindAll(p => p.ProcessResultPoint != null && !double.IsNaN(p.ProcessResultPoint.InputValue.Value)).Count;
            }
        }

        /// <summary>
        /// The index of the record of a running point in points; -1 when there is none.
        /// </summary>
        public static int Find(List<TProcessRunningResultPoint> points, TRunningPoint runningPoint)
        {
            return points.FindIndex(p => ReferenceEquals(p.RunningPoint, runningPoint));
        }

        public void Clear()
        {
            _points.Clear();
        }

        public TResultProcessPointList ConvertToResultPointList()
        {
            TResultProcessPointList list = new TResultProcessPointList();
            foreach (TProcessRunningResultPoint point in _points)
            {
                if (point.ProcessResultPoint != null)
                    list.AddPoint(point.ProcessResultPoint);
            }
            return list;
        }
    }

    /// <summary>
    /// Where a switch contact reached Status at a running point.
    /// </summary>
    public class TContactRunningResultPoint : TRunningResultPoint
    {
        public TContactRunningResultPoint(TRunningPoint runningPoint, SwitchStatus status, TValue actionValue)
            : base(runningPoint)
        {
            Status = status;
            ActionValue = actionValue;
        }

        public SwitchStatus Status { get; private set; }
        public TValue ActionValue { get; private set; }
    }

    /// <summary>
    /// What a switch contact recorded: for each repeat, where it closed and where it opened.
    /// </summary>
    public class TContactRunningResultPointList
    {
        private readonly Dictionary<KeyValuePair<int, SwitchStatus>, TContactRunningResultPoint> _points =
            new Dictionary<KeyValuePair<int, SwitchStatus>, TContactRunningResultPoint>();

        public TContactRunningResultPoint this[int repeatIndex, SwitchStatus status]
        {
            get
            {
                TContactRunningResultPoint point;
                _points.TryGetValue(new KeyValuePair<int, SwitchStatus>(repeatIndex, status), out point);
                return point;
            }
            set { _points[new KeyValuePair<int, SwitchStatus>(repeatIndex, status)] = value; }
        }

        public void Clear()
        {
            _points.Clear();
        }

        public TResultContactPointList ConvertToResultPointList()
        {
            TResultContactPointList list = new TResultContactPointList();
            foreach (KeyValuePair<KeyValuePair<int, SwitchStatus>, TContactRunningResultPoint> entry in _points)
            {
                if (entry.Value == null)
                    continue;
                if (list.SetPoint == null && entry.Value.RunningPoint != null)
                    list.SetPoint = entry.Value.RunningPoint.SetValue;
                list.Add(new TResultContactPoint(entry.Key.Key, entry.Key.Value, entry.Value.ActionValue));
            }
            return list;
        }
    }
}
