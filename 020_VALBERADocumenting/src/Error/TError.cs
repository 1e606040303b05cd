using System.Collections.Generic;
using SelreFen.Application.Core;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;

namespace VALBERA.Documenting.Error
{
    /// <summary>
    /// The permissible error of an instrument: one tolerance per segment of its input, and how
    /// the error is calculated.
    /// </summary>
    public class TError
    {
        private ErrorCalType _calType;
        private ErrorDivideType _divideType = ErrorDivideType.Value;
        private List<SegmentError> _errors = new List<SegmentError>();

        public TError(params SegmentError[] errors)
            : this(ErrorCalType.Output, errors)
        {
        }

        public TError(ErrorCalType calType, params SegmentError[] errors)
        {
            _calType = calType;
            if (errors != null)
            {
                foreach (SegmentError error in errors)
                {
                    if (error != null)
                        _errors.Add(error);
                }
            }
        }

        public TError(ErrorCalType calType, List<SegmentError> errors)
            : this(calType, errors == null ? null : errors.ToArray())
        {
        }

        /// <summary>
        /// Segments bounded as divideType says: in the input's own values, or in percent of the
        /// input range.
        /// </summary>
        public TError(ErrorDivideType divideType, ErrorCalType calType, List<SegmentError> errors)
            : this(calType, errors)
        {
            _divideType = divideType;
        }

        public ErrorCalType CalType
        {
            get { return _calType; }
            set { _calType = value; }
        }

        /// <summary>
        /// How the segments' bounds are given: input values (Value) or percent of the input
        /// range (Percent).
        /// </summary>
        public ErrorDivideType DivideType
        {
            get { return _divideType; }
            set { _divideType = value; }
        }

        /// <summary>
        /// The segments in the order given.
        /// </summary>
        public List<SegmentError> Errors
        {
            get { return _errors; }
        }

        /// <summary>
        /// The segment holding an input value of an instrument with inputRange: with segments in
        /// percent, the value is first taken as percent of the range.
        /// </summary>
        public SegmentError GetSegmentError(double value, TRange inputRange)
        {
            if (_divideType == ErrorDivideType.Percent && inputRange != null && inputRange.Span != 0)
                value = (value - inputRange.LRV) / inputRange.Span * 100.0;
            return GetSegmentError(value);
        }

        /// <summary>
        /// The segment whose part of the input holds value; the last segment when none does.
        /// </summary>
        public SegmentError GetSegmentError(double value)
        {
            foreach (SegmentError error in _errors)
            {
                if (error.SegmentInfo == null || error.SegmentInfo.Contains(value))
                    return error;
            }
            return _errors.Count > 0 ? _errors[_errors.Count - 1] : null;
        }

        /// <summary>
        /// The name of the unit errors are given in: that of the first segment's tolerance.
        /// </summary>
        public string GetTErrorUnitName()
        {
            if (_errors.Count == 0 || _errors[0].Tolerace == null || _errors[0].Tolerace.ToleranceUnit == null)
                return string.Empty;
            return _errors[0].Tolerace.ToleranceUnit.Name;
        }
    }

    /// <summary>
    /// The tolerance over one part of an instrument's input.
    /// </summary>
    public class SegmentError
    {
        private ErrorType _errorType;
        private SegmentInfo _segmentInfo;
        private Tolerance _tolerance;

        public SegmentError(ErrorType errorType, SegmentInfo segmentInfo, Tolerance tolerance)
        {
            _errorType = errorType;
            _segmentInfo = segmentInfo;
            _tolerance = tolerance;
        }

        public ErrorType ErrorType
        {
            get { return _errorType; }
        }

        public SegmentInfo SegmentInfo
        {
            get { return _segmentInfo; }
        }

        public Tolerance Tolerace
        {
            get { return _tolerance; }
        }
    }

    /// <summary>
    /// A part of an instrument's input, from Lower to Upper in Unit.
    /// </summary>
    public class SegmentInfo
    {
        private double _lower;
        private double _upper;
        private Unit _unit;

        public SegmentInfo(double lower, double upper, Unit unit)
        {
            _lower = lower;
            _upper = upper;
            _unit = unit;
        }

        /// <summary>
        /// The bounds as values (the task forms read them so, e.g. a split point's whole percent).
        /// </summary>
        public TValue Lower
        {
            get { return new TValue(_lower); }
        }

        public TValue Upper
        {
            get { return new TValue(_upper); }
        }

        public Unit Unit
        {
            get { return _unit; }
        }

        public double Span
        {
            get { return _upper - _lower; }
        }

        /// <summary>
        /// Whether value lies in the segment, ends included, whichever end is the larger.
        /// </summary>
        public bool Contains(double value)
        {
            return value >= System.Math.Min(_lower, _upper) && value <= System.Math.Max(_lower, _upper);
        }
    }
}
