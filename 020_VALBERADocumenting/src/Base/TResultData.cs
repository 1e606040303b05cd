using System;
using System.Collections.Generic;
using SelreFen.Application.Core;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataInterface.Base;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Common;

namespace VALBERA.Documenting.Base
{
    /// <summary>
    /// What one test run recorded: the readings at each process point, repeat by repeat, and the
    /// switching points of each switch contact.
    /// </summary>
    public class TResultData
    {
        public TResultData(TResultProcessPointList processPointList, List<TResultContactPointList> contactPointLists)
        {
            ProcessPointList = processPointList;
            ContactPointLists = contactPointLists;
        }

        public TResultData(DITResultData data)
        {
            ProcessPointList = data.ProcessPointList;
            if (data.ContactPointLists != null)
            {
                ContactPointLists = new List<TResultContactPointList>();
                foreach (DITResultContactPointList list in data.ContactPointLists)
                    ContactPointLists.Add(list);
            }
        }

        public TResultProcessPointList ProcessPointList { get; private set; }

        public List<TResultContactPointList> ContactPointLists { get; private set; }
    }

    /// <summary>
    /// The process points of a test, one list of points for each repeat.
    /// </summary>
    public class TResultProcessPointList : List<List<TResultProcessPoint>>
    {
        /// <summary>
        /// Adds a point to the list of its repeat, making the repeats up to it.
        /// </summary>
        public void AddPoint(TResultProcessPoint point)
        {
            while (Count <= point.RepeatIndex)
                Add(new List<TResultProcessPoint>());
            this[point.RepeatIndex].Add(point);
        }
    }

    /// <summary>
    /// The readings taken at one set point: the input and the output (and, on a tapped gauge,
    /// the output after tapping), one value per reading.
    /// </summary>
    public class TResultProcessPoint
    {
        public TResultProcessPoint(int repeatIndex, TValue setValue, ProcessDirection processDirection, List<TValue> inputProcessValue,
            List<TValue> outputProcessValue, List<TValue> outputSecondProcessValue)
        {
            RepeatIndex = repeatIndex;
            SetValue = setValue;
            ProcessDirection = processDirection;
            InputProcessValue = inputProcessValue ?? new List<TValue>();
            OutputProcessValue = outputProcessValue ?? new List<TValue>();
            OutputSecondProcessValue = outputSecondProcessValue ?? new List<TValue>();
        }

        /// <summary>
        /// One reading at a running point: the input and the outputs (the second output is the
        /// reading after tapping, or of a second standard).
        /// </summary>
        public TResultProcessPoint(TRunningPoint runningPoint, TValue input, params TValue[] outputs)
            : this(runningPoint.RepeatIndex, runningPoint.SetValue,
                runningPoint is TProcessRunningPoint ? ((TProcessRunningPoint)runningPoint).ProcessDirection : ProcessDirection.Unkown,
                new List<TValue> { input }, outputs != null && outputs.Length > 0 ? new List<TValue> { outputs[0] } : null,
                outputs != null && outputs.Length > 1 ? new List<TValue> { outputs[1] } : null)
        {
        }

        public int RepeatIndex { get; private set; }
        public TValue SetValue { get; private set; }
        public ProcessDirection ProcessDirection { get; private set; }
        public List<TValue> InputProcessValue { get; private set; }
        public List<TValue> OutputProcessValue { get; private set; }
        public List<TValue> OutputSecondProcessValue { get; private set; }

        /// <summary>
        /// How many readings were taken: the longest of the reading lists.
        /// </summary>
        public int ReadingCount
        {
            get { return Math.Max(InputProcessValue.Count, Math.Max(OutputProcessValue.Count, OutputSecondProcessValue.Count)); }
        }

        /// <summary>
        /// The mean of the input readings.
        /// </summary>
        public TValue InputValue
        {
            get { return Mean(InputProcessValue); }
        }

        /// <summary>
        /// The mean of the output readings.
        /// </summary>
        public TValue OutputValue
        {
            get { return Mean(OutputProcessValue); }
        }

        /// <summary>
        /// The mean of the output readings taken after tapping.
        /// </summary>
        public TValue OutputSecondValue
        {
            get { return Mean(OutputSecondProcessValue); }
        }

        /// <summary>
        /// How far tapping moved the output: the tapped reading less the untapped one.
        /// </summary>
        public TValue GetTappedDisplacement()
        {
            TValue before = OutputValue;
            TValue after = OutputSecondValue;
            return new TValue(after.Value - before.Value, Math.Max(before.Decimals, after.Decimals));
        }

        /// <summary>
        /// The texts of one reading: the set value, the input, the output and the output after
        /// tapping; a reading not taken gives empty texts.
        /// </summary>
        public string[] ToValueTexts(int readingIndex)
        {
            return new string[]
            {
                SetValue == null ? string.Empty : SetValue.ToString(),
                Text(InputProcessValue, readingIndex),
                Text(OutputProcessValue, readingIndex),
                Text(OutputSecondProcessValue, readingIndex)
            };
        }

        private static string Text(List<TValue> values, int index)
        {
            return index >= 0 && index < values.Count && values[index] != null ? values[index].ToString() : string.Empty;
        }

        public ErrorResult GetErrorResult(Instrument uut)
        {
            return GetErrorResult(uut, false);
        }

        /// <summary>
        /// The error of the point against the instrument's permissible error. With the error
        /// calculated on the output (ErrorCalType.Output) the measured output is compared with
        /// the output the transfer function gives for the measured input; on the input, the input
        /// the measured output stands for is compared with the measured input. The tolerance is
        /// that of the segment holding the input (its bounds in percent of the input range where
        /// the error says so). A tolerance in percent gives the error in percent of the span;
        /// ErrorDeviation places the error in the tolerance band, 0 at its lower and 1 at its
        /// upper end. tapped takes the readings after tapping.
        /// </summary>
        public ErrorResult GetErrorResult(Instrument uut, bool tapped)
        {
            double input = InputValue.Value;
            double output = (tapped ? OutputSecondValue : OutputValue).Value;
            bool onInput = uut.TError != null && uut.TError.CalType == ErrorCalType.Input;
            TRange range = onInput ? uut.InputRange : uut.OutputRange;
            double ideal, measured;
            if (onInput)
            {
                ideal = input;
                measured = uut.XferFunction.GetNominalInput(output);
            }
            else
            {
                ideal = uut.XferFunction.GetNominalOutput(input);
                measured = output;
            }
            double absolute = measured - ideal;
            double span = range.Span;
            SegmentError segment = uut.TError == null ? null : uut.TError.GetSegmentError(input, uut.InputRange);
            double lower = 0, upper = 0;
            Unit realUnit = range.Unit;
            double real = absolute;
            int realDecimals = range.Decimals;
            if (segment != null && segment.Tolerace != null)
            {
                segment.Tolerace.GetAbsoluteTolerance(span, ideal, out lower, out upper);
                realDecimals = segment.Tolerace.GetToleranceDecimals();
                if (segment.Tolerace is ReadingErrorTolerance)
                {
                    real = ideal == 0 ? double.NaN : absolute / Math.Abs(ideal) * 100.0;
                    realUnit = segment.Tolerace.ToleranceUnit;
                }
                else if (segment.Tolerace is SpanErrorTolerance)
                {
                    real = span == 0 ? double.NaN : absolute / Math.Abs(span) * 100.0;
                    realUnit = segment.Tolerace.ToleranceUnit;
                }
            }
            double deviation;
            if (upper > lower)
                deviation = (absolute - lower) / (upper - lower);
            else
                deviation = absolute == 0 ? 0.5 : (absolute > 0 ? double.PositiveInfinity : double.NegativeInfinity);
            return new ErrorResult(segment, lower, upper, new TValue(ideal, range.Decimals), new TValue(absolute, range.Decimals), range.Unit,
                new TValue(real, realDecimals), realUnit, deviation);
        }

        private static TValue Mean(List<TValue> values)
        {
            if (values == null || values.Count == 0)
                return new TValue(double.NaN, 0);
            double sum = 0;
            int decimals = 0;
            foreach (TValue value in values)
            {
                sum += value.Value;
                decimals = Math.Max(decimals, value.Decimals);
            }
            return new TValue(sum / values.Count, decimals);
        }
    }

    /// <summary>
    /// The switching points of one switch contact: for each repeat, where it closed and where it
    /// opened.
    /// </summary>
    public class TResultContactPointList
    {
        private readonly List<TResultContactPoint> _points = new List<TResultContactPoint>();

        public TResultContactPointList()
        {
        }

        public TResultContactPointList(TValue setPoint)
        {
            SetPoint = setPoint;
        }

        /// <summary>
        /// The set point the contact was tested at.
        /// </summary>
        public TValue SetPoint { get; set; }

        public TValue GetSetpointValue()
        {
            return SetPoint;
        }

        /// <summary>
        /// Of the points where the contact reached status, the one farthest from setPoint; null
        /// when there is none.
        /// </summary>
        public TResultContactPoint GetMaxSetPointDiviation(TValue setPoint, SwitchStatus status)
        {
            TResultContactPoint farthest = null;
            foreach (TResultContactPoint point in _points)
            {
                if (point.Status != status || point.ActionValue == null)
                    continue;
                if (farthest == null || Math.Abs(point.ActionValue.Value - setPoint.Value) > Math.Abs(farthest.ActionValue.Value - setPoint.Value))
                    farthest = point;
            }
            return farthest;
        }

        /// <summary>
        /// The largest distance between where the contact closed and where it opened in one
        /// repeat; undefined when no repeat has both.
        /// </summary>
        public TValue GetMaxDifferentialGap()
        {
            TValue gap = TValue.Undefined;
            for (int repeat = 0; repeat < Count; repeat++)
            {
                TResultContactPoint closed = this[repeat, SwitchStatus.Closed];
                TResultContactPoint open = this[repeat, SwitchStatus.Open];
                if (closed == null || open == null || closed.ActionValue == null || open.ActionValue == null)
                    continue;
                double value = Math.Abs(open.ActionValue.Value - closed.ActionValue.Value);
                if (double.IsNaN(gap.Value) || value > gap.Value)
                    gap = new TValue(value, Math.Max(open.ActionValue.Decimals, closed.ActionValue.Decimals));
            }
            return gap;
        }

        /// <summary>
        /// The mean of where the contact reached status over the repeats (undefined when it
        /// never did); span is how far those points lie apart, the largest less the smallest.
        /// </summary>
        public TValue GetSwitchingValueAvg(SwitchStatus status, out double span)
        {
            double sum = 0, min = double.MaxValue, max = double.MinValue;
            int count = 0, decimals = 0;
            foreach (TResultContactPoint point in _points)
            {
                if (point.Status != status || point.ActionValue == null || double.IsNaN(point.ActionValue.Value))
                    continue;
                double value = point.ActionValue.Value;
                sum += value;
                min = Math.Min(min, value);
                max = Math.Max(max, value);
                decimals = Math.Max(decimals, point.ActionValue.Decimals);
                count++;
            }
            span = count == 0 ? 0 : max - min;
            return count == 0 ? TValue.Undefined : new TValue(sum / count, decimals);
        }

        public List<TResultContactPoint> Points
        {
            get { return _points; }
        }

        /// <summary>
        /// How many repeats the list holds points of.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;
                foreach (TResultContactPoint point in _points)
                    count = Math.Max(count, point.RepeatIndex + 1);
                return count;
            }
        }

        /// <summary>
        /// The point where the contact reached status in a repeat; null when it did not.
        /// </summary>
        public TResultContactPoint this[int repeatIndex, SwitchStatus status]
        {
            get { return _points.Find(p => p.RepeatIndex == repeatIndex && p.Status == status); }
        }

        public void Add(TResultContactPoint point)
        {
            _points.Add(point);
        }
    }

    /// <summary>
    /// The input at which a switch contact changed to Status in a repeat.
    /// </summary>
    public class TResultContactPoint
    {
        public TResultContactPoint(int repeatIndex, SwitchStatus status, TValue actionValue)
        {
            RepeatIndex = repeatIndex;
            Status = status;
            ActionValue = actionValue;
        }

        public int RepeatIndex { get; private set; }
        public SwitchStatus Status { get; private set; }
        public TValue ActionValue { get; private set; }
    }
}
