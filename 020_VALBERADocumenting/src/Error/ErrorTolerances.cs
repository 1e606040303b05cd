using System;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALBERA.Documenting.DataInterface.Error;

namespace VALBERA.Documenting.Error
{
    /// <summary>
    /// A tolerance in percent of the span: ±Accuracy% of the span at every point.
    /// </summary>
    public class SpanErrorTolerance : Tolerance
    {
        private TValue _accuracy;

        public SpanErrorTolerance(TValue accuracy)
            : base(new TextualUnit("%"))
        {
            _accuracy = accuracy;
        }

        public SpanErrorTolerance(DISpanErrorTolerance diInfo)
            : base(diInfo)
        {
            _accuracy = new TValue(diInfo.Accuracy, diInfo.AccuracyDecimals);
        }

        public TValue Accuracy
        {
            get { return _accuracy; }
        }

        public override int GetToleranceDecimals()
        {
            return _accuracy.Decimals;
        }

        public override string GetToleranceStr()
        {
            return string.Format("±{0}%", TextConverter.Format(_accuracy.Value, _accuracy.Decimals, false));
        }

        public override TValue GetTolerange()
        {
            return _accuracy;
        }

        public override void GetAbsoluteTolerance(double span, double idealValue, out double toleranceLower, out double toleranceUpper)
        {
            double tolerance = Math.Abs(span) * _accuracy.Value / 100.0;
            toleranceLower = -tolerance;
            toleranceUpper = tolerance;
        }

        public override DITolerance ConvertToDITolerance()
        {
            return new DISpanErrorTolerance(this);
        }
    }

    /// <summary>
    /// A tolerance in percent of the reading: ±Accuracy% of the ideal value.
    /// </summary>
    public class ReadingErrorTolerance : Tolerance
    {
        private TValue _accuracy;

        public ReadingErrorTolerance(TValue accuracy)
            : base(new TextualUnit("%"))
        {
            _accuracy = accuracy;
        }

        public ReadingErrorTolerance(DIReadingErrorTolerance diInfo)
            : base(diInfo)
        {
            _accuracy = new TValue(diInfo.Accuracy, diInfo.AccuracyDecimals);
        }

        public TValue Accuracy
        {
            get { return _accuracy; }
        }

        public override int GetToleranceDecimals()
        {
            return _accuracy.Decimals;
        }

        public override string GetToleranceStr()
        {
            return string.Format("±{0}%RD", TextConverter.Format(_accuracy.Value, _accuracy.Decimals, false));
        }

        public override TValue GetTolerange()
        {
            return _accuracy;
        }

        public override void GetAbsoluteTolerance(double span, double idealValue, out double toleranceLower, out double toleranceUpper)
        {
            double tolerance = Math.Abs(idealValue) * _accuracy.Value / 100.0;
            toleranceLower = -tolerance;
            toleranceUpper = tolerance;
        }

        public override DITolerance ConvertToDITolerance()
        {
            return new DIReadingErrorTolerance(this);
        }
    }

    /// <summary>
    /// A tolerance of a fixed amount in the tolerance unit: ±Value at every point.
    /// </summary>
    public class AbsoluteErrorTolerance : Tolerance
    {
        private TValue _value;

        public AbsoluteErrorTolerance(TValue value, Unit unit)
            : base(unit)
        {
            _value = value;
        }

        public AbsoluteErrorTolerance(DIAbsoluteErrorTolerance diInfo)
            : base(diInfo)
        {
            _value = new TValue(diInfo.Value, diInfo.ValueDecimals);
        }

        public TValue Value
        {
            get { return _value; }
        }

        public override int GetToleranceDecimals()
        {
            return _value.Decimals;
        }

        public override string GetToleranceStr()
        {
            return string.Format("±{0}{1}", TextConverter.Format(_value.Value, _value.Decimals, false), ToleranceUnit == null ? string.Empty : ToleranceUnit.Name);
        }

        public override TValue GetTolerange()
        {
            return _value;
        }

        public override void GetAbsoluteTolerance(double span, double idealValue, out double toleranceLower, out double toleranceUpper)
        {
            toleranceLower = -Math.Abs(_value.Value);
            toleranceUpper = Math.Abs(_value.Value);
        }

        public override DITolerance ConvertToDITolerance()
        {
            return new DIAbsoluteErrorTolerance(this);
        }
    }
}
