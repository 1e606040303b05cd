/*
 * Holds the outcome of one error check: the segment error setting it was judged against, lower and
 * upper tolerance limits, the ideal value, absolute and real errors with their units, and a
 * deviation figure that decides whether the result is out of tolerance. The constructor fixes
 * every value; only the tolerance limits and RealError have setters. The text properties format
 * the stored errors again on each read.
 */
namespace VALBERA.Documenting.Error
{
    using SelreFen.Application.Core;
    using SelreFen.Conversion;
    /// <summary>
    /// 误差结果
    /// </summary>
    public class ErrorResult
    {
        SegmentError _segmentError;
        /// <summary>
        /// 误差值设置
        /// </summary>
        public SegmentError SegmentError { get { return _segmentError; } }

        double _toleranceLower;

        /// <summary>
        /// 容差下限
        /// </summary>
        public double ToleranceLower
        {
            get { return _toleranceLower; }
            set { _toleranceLower = value; }
        }

        double _toleranceUpper;

        /// <summary>
        /// 容差上限
        /// </summary>
        public double ToleranceUpper
        {
            get { return _toleranceUpper; }
            set { _toleranceUpper = value; }
        }

        /// <summary>
        /// 误差内容
        /// </summary>
        public string ToleranceText { get { return this.SegmentError.Tolerace.GetToleranceStr(); } }

        TValue _idealValue;
        /// <summary>
        /// 理想值
        /// </summary>
        public TValue IdealValue { get { return _idealValue; } }


        TValue _absoluteError;
        /// <summary>
        /// 绝对误差
        /// </summary>
        public TValue AbsoluteError { get { return _absoluteError; } }

        Unit _absoluteErrorUnit;
        /// <summary>
        /// 误差单位
        /// </summary>
        public Unit AbsoluteErrorUnit { get { return _absoluteErrorUnit; } }

        /// <summary>
        /// 绝对误差含单位
        /// </summary>
        public string AbsoluteErrorText { get { return string.Format("{0}{1}", TextConverter.Format((float)AbsoluteError, AbsoluteError.Decimals, false), AbsoluteErrorUnit.Name); } }

        /// <summary>
        /// 绝对误差不含单位
        /// </summary>
        public string AbsoluteErrorTextWithoutUnit { get { return TextConverter.Format((float)AbsoluteError, AbsoluteError.Decimals, false); } }

        /// <summary>
        /// RealError is the only error value with a setter; the RealErrorText properties format it
        /// as a double, while the absolute error texts go through float.
        /// </summary>
        TValue _realError;
        /// <summary>
        /// 实际误差
        /// </summary>
        public TValue RealError
        {
            get { return _realError; }
            set { _realError = value; }
        }

        Unit _realErrorUnit;
        /// <summary>
        /// 实际误差单位
        /// </summary>
        public Unit RealErrorUnit
        {
            get { return _realErrorUnit; }
        }

        double _errorDeviation;
        /// <summary>
        /// 误差偏移值
        /// </summary>
        public double ErrorDeviation { get { return _errorDeviation; } }

        /// <summary>
        /// 实际误差含单位
        /// </summary>
        public string RealErrorText { get { return string.Format("{0}{1}", TextConverter.Format((double)RealError, RealError.Decimals), RealErrorUnit.Name); } }

        /// <summary>
        /// 实际误差不含单位
        /// </summary>
        public string RealErrorTextWithoutUnit { get { return TextConverter.Format((double)RealError, RealError.Decimals); } }

        /// <summary>
        /// A NaN deviation never counts as over; otherwise the result is over when the deviation
        /// lies outside 0 to 1 inclusive, so 0, 0.5 and 1 pass while -0.1 and 1.2 are over.
        /// </summary>
        public bool IsOver
        {
            get { return !double.IsNaN(ErrorDeviation) && (ErrorDeviation < 0 || ErrorDeviation > 1); }
        }

        /// <summary>
        /// The first parameter, named tolerance, is the SegmentError that ToleranceText reads. Each
        /// argument is stored as given, with no checks.
        /// </summary>
        public ErrorResult(SegmentError tolerance, double toleranceLow, double toleranceUp, TValue idealValue, TValue absoluteError, Unit absoluteErrorUnit, TValue realError, Unit realErrorUnit, double errorDeviation)
        {
            this._segmentError = tolerance;
            this._toleranceLower = toleranceLow;
            this._toleranceUpper = toleranceUp;

            this._idealValue = idealValue;
            this._absoluteError = absoluteError;
            this._absoluteErrorUnit = absoluteErrorUnit;

            this._realError = realError;
            this._realErrorUnit = realErrorUnit;

            this._errorDeviation = errorDeviation;
        }
    }
}
