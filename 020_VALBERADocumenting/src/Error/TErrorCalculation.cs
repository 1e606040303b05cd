using System;
using System.Collections.Generic;
using SelreFen.Application.Core;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Common;

namespace VALBERA.Documenting.Error
{
    /// <summary>
    /// The figures a test result is judged by: the largest error, the largest hysteresis
    /// between the up and down strokes, the zero and span errors, the tapping displacement of a
    /// dial gauge, and for switches the set point deviation, repeatability and differential gap.
    /// Each comes as an ErrorResult against the instrument's permissible error.
    /// </summary>
    public static class TErrorCalculation
    {
        public static ErrorResult CalculateMaxError(Instrument uut, TResultProcessPointList list)
        {
            return MaxError(uut, list, false);
        }

        public static ErrorResult CalculateMaxTappedError(Instrument uut, TResultProcessPointList list)
        {
            return MaxError(uut, list, true);
        }

        public static ErrorResult CalcMaxHysteresis(Instrument uut, TResultProcessPointList list)
        {
            return MaxHysteresis(uut, list, false);
        }

        public static ErrorResult CalcMaxTappedHysteresis(Instrument uut, TResultProcessPointList list)
        {
            return MaxHysteresis(uut, list, true);
        }

        /// <summary>
        /// The error at the lower range value (index 0) and the span error, the error at the
        /// upper range value less that at the lower (index 1), both from the first upward
        /// stroke; an entry is null when that point was not tested.
        /// </summary>
        public static ErrorResult[] CalcZeroSpanError(Instrument uut, TResultProcessPointList list)
        {
            return ZeroSpanError(uut, list, false);
        }

        public static ErrorResult[] CalcTappedZeroSpanError(Instrument uut, TResultProcessPointList list)
        {
            return ZeroSpanError(uut, list, true);
        }

        /// <summary>
        /// The largest movement of a dial gauge's pointer on tapping.
        /// </summary>
        public static TValue GetMaxTappingDisplacement(Instrument uut, TResultProcessPointList list)
        {
            TValue max = TValue.Undefined;
            foreach (TResultProcessPoint point in Points(list))
            {
                TValue displacement = point.GetTappedDisplacement();
                if (double.IsNaN(displacement.Value))
                    continue;
                if (double.IsNaN(max.Value) || Math.Abs(displacement.Value) > Math.Abs(max.Value))
                    max = new TValue(Math.Abs(displacement.Value), displacement.Decimals);
            }
            return max;
        }

        /// <summary>
        /// How far tapping may move the pointer: half the permissible error at the upper range
        /// value.
        /// </summary>
        public static TValue GetTappingDisplacementTolerance(Instrument uut)
        {
            double lower, upper;
            SegmentError segment = Tolerance(uut, uut.InputRange.URV, uut.OutputRange, out lower, out upper);
            int decimals = segment == null ? uut.OutputRange.Decimals : segment.Tolerace.GetToleranceDecimals() + 1;
            return new TValue(Math.Max(Math.Abs(lower), Math.Abs(upper)) / 2.0, Math.Max(uut.OutputRange.Decimals, decimals));
        }

        /// <summary>
        /// Where value lies in range, in percent: 0 at the lower and 100 at the upper range value.
        /// </summary>
        public static double GetInputValuePercent(TRange range, TValue value)
        {
            if (range == null || value == null || range.Span == 0)
                return double.NaN;
            return (value.Value - range.LRV) / range.Span * 100.0;
        }

        /// <summary>
        /// How far a switch acted from its set point, against the permissible error there.
        /// </summary>
        public static ErrorResult CalculateSwitchSetPointDiviationError(Instrument uut, TValue setPoint, TValue actionValue)
        {
            double lower, upper;
            SegmentError segment = Tolerance(uut, setPoint.Value, uut.InputRange, out lower, out upper);
            return Result(uut.InputRange, segment, lower, upper, setPoint.Value, actionValue.Value - setPoint.Value);
        }

        public static ErrorResult CalculateSetPointDiviationError(Instrument uut, TValue setPoint, TResultContactPoint point)
        {
            return CalculateSwitchSetPointDiviationError(uut, setPoint, point.ActionValue);
        }

        /// <summary>
        /// The spread of a switch's action points over the repeats, which may reach the
        /// permissible error at the set point.
        /// </summary>
        public static ErrorResult CalculateSwitchRepeatability(Instrument uut, TValue setPoint, double actionSpan)
        {
            double lower, upper;
            SegmentError segment = Tolerance(uut, setPoint.Value, uut.InputRange, out lower, out upper);
            return Result(uut.InputRange, segment, 0, Math.Max(Math.Abs(lower), Math.Abs(upper)), setPoint.Value, Math.Abs(actionSpan));
        }

        /// <summary>
        /// A switch's gap between acting and resetting, against its deadband (or, without one,
        /// the permissible error at the set point).
        /// </summary>
        public static ErrorResult CalculateDifferentialGapError(Instrument uut, TValue setPoint, TValue gap)
        {
            double lower, upper;
            SegmentError segment = Tolerance(uut, setPoint.Value, uut.InputRange, out lower, out upper);
            ISwitchInstrument switchInstrument = uut as ISwitchInstrument;
            if (switchInstrument != null && switchInstrument.DeadbandMax > switchInstrument.DeadbandMin)
            {
                lower = switchInstrument.DeadbandMin;
                upper = switchInstrument.DeadbandMax;
            }
            else
            {
                upper = Math.Max(Math.Abs(lower), Math.Abs(upper));
                lower = 0;
            }
            return Result(uut.InputRange, segment, lower, upper, setPoint.Value, gap.Value);
        }

        private static IEnumerable<TResultProcessPoint> Points(TResultProcessPointList list)
        {
            if (list == null)
                yield break;
            foreach (List<TResultProcessPoint> repeat in list)
            {
                foreach (TResultProcessPoint point in repeat)
                    yield return point;
            }
        }

        private static ErrorResult MaxError(Instrument uut, TResultProcessPointList list, bool tapped)
        {
            ErrorResult max = null;
            foreach (TResultProcessPoint point in Points(list))
            {
                ErrorResult result = point.GetErrorResult(uut, tapped);
                if (double.IsNaN(result.RealError.Value))
                    continue;
                if (max == null || Math.Abs(result.RealError.Value) > Math.Abs(max.RealError.Value))
                    max = result;
            }
            return max;
        }

        /// <summary>
        /// In each repeat, the difference of the errors at a set point reached upwards and
        /// downwards; the largest, against the permissible error there; null without a down stroke.
        /// </summary>
        private static ErrorResult MaxHysteresis(Instrument uut, TResultProcessPointList list, bool tapped)
        {
            ErrorResult max = null;
            if (list == null)
                return null;
            foreach (List<TResultProcessPoint> repeat in list)
            {
                foreach (TResultProcessPoint up in repeat)
                {
                    if (up.ProcessDirection != ProcessDirection.UP)
                        continue;
                    TResultProcessPoint down = repeat.Find(p => p.ProcessDirection == ProcessDirection.DOWN && p.SetValue.Value == up.SetValue.Value);
                    if (down == null)
                        continue;
                    ErrorResult upError = up.GetErrorResult(uut, tapped);
                    ErrorResult downError = down.GetErrorResult(uut, tapped);
                    double hysteresis = Math.Abs(upError.AbsoluteError.Value - downError.AbsoluteError.Value);
                    if (double.IsNaN(hysteresis))
                        continue;
                    if (max == null || hysteresis > max.AbsoluteError.Value)
                    {
                        TRange range = OnInput(uut) ? uut.InputRange : uut.OutputRange;
                        max = Result(range, upError.SegmentError, 0, Math.Max(Math.Abs(upError.ToleranceLower), Math.Abs(upError.ToleranceUpper)),
                            upError.IdealValue.Value, hysteresis);
                    }
                }
            }
            return max;
        }

        private static ErrorResult[] ZeroSpanError(Instrument uut, TResultProcessPointList list, bool tapped)
        {
            ErrorResult[] results = new ErrorResult[2];
            if (list == null || list.Count == 0)
                return results;
            double tolerance = Math.Abs(uut.InputRange.Span) * 1e-6;
            TResultProcessPoint zero = list[0].Find(p => p.ProcessDirection == ProcessDirection.UP && Math.Abs(p.SetValue.Value - uut.InputRange.LRV) <= tolerance);
            TResultProcessPoint full = list[0].Find(p => p.ProcessDirection == ProcessDirection.UP && Math.Abs(p.SetValue.Value - uut.InputRange.URV) <= tolerance);
            ErrorResult zeroError = zero == null ? null : zero.GetErrorResult(uut, tapped);
            results[0] = zeroError;
            if (zeroError != null && full != null)
            {
                ErrorResult fullError = full.GetErrorResult(uut, tapped);
                TRange range = OnInput(uut) ? uut.InputRange : uut.OutputRange;
                results[1] = Result(range, fullError.SegmentError, fullError.ToleranceLower, fullError.ToleranceUpper, fullError.IdealValue.Value,
                    fullError.AbsoluteError.Value - zeroError.AbsoluteError.Value);
            }
            return results;
        }

        private static bool OnInput(Instrument uut)
        {
            return uut.TError != null && uut.TError.CalType == ErrorCalType.Input;
        }

        /// <summary>
        /// The segment of the permissible error at an input value and its band, in range's units.
        /// </summary>
        private static SegmentError Tolerance(Instrument uut, double input, TRange range, out double lower, out double upper)
        {
            lower = 0;
            upper = 0;
            SegmentError segment = uut.TError == null ? null : uut.TError.GetSegmentError(input, uut.InputRange);
            if (segment != null && segment.Tolerace != null)
                segment.Tolerace.GetAbsoluteTolerance(range.Span, input, out lower, out upper);
            return segment;
        }

        /// <summary>
        /// An error against the band lower to upper; a tolerance in percent gives the error in
        /// percent of the span.
        /// </summary>
        private static ErrorResult Result(TRange range, SegmentError segment, double lower, double upper, double ideal, double absolute)
        {
            Unit realUnit = range.Unit;
            double real = absolute;
            int realDecimals = range.Decimals;
            if (segment != null && segment.Tolerace != null)
            {
                realDecimals = segment.Tolerace.GetToleranceDecimals();
                if (segment.Tolerace is SpanErrorTolerance)
                {
                    real = range.Span == 0 ? double.NaN : absolute / Math.Abs(range.Span) * 100.0;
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
    }
}
