/*
 * Carries the summary of one sample window: min, max, sum, count and average, plus the stability
 * limit and target deviation used to judge it. Code in this assembly fills the figures through
 * internal setters, while callers read them and ask IsStabled and IsTargetArrived. Every double
 * starts as NaN, and both checks return false on NaN or infinite inputs, so an unfilled object
 * never counts as stable or on target.
 */
namespace VALBERA.Core.Stability
{
    using Stability;
    using System;
    using System.Runtime.CompilerServices;

    public class StatisticInfo
    {
        SampledData _SampledData;
        private double _Min = double.NaN;
        private double _Max = double.NaN;
        private double _Sum = double.NaN;
        private int _Count = 0;
        private double _Average = double.NaN;

        private double _Stability = double.NaN;
        private double _TargetDeviation = double.NaN;
        private double _Target = double.NaN;

        internal StatisticInfo(double stability, double targetDeviation)
        {
            Stability = stability;
            TargetDeviation = targetDeviation;
        }

        internal StatisticInfo()
        {
        }

        public double Min
        {
            get
            {
                return _Min;
            }

            internal set
            {
                _Min = value;
            }
        }

        public double Max
        {
            get
            {
                return _Max;
            }
            internal set
            {
                _Max = value;
            }
        }

        public double Sum
        {
            get
            {
                return _Sum;
            }

            internal set
            {
                _Sum = value;
            }
        }

        public int Count
        {
            get
            {
                return _Count;
            }
            internal set
            {
                _Count = value;
            }
        }

        public double Average
        {
            get
            {
                return _Average;
            }
            internal set
            {
                _Average = value;
            }
        }

        public double PeakToPeak
        {
            // For an empty window or one that holds NaN, the statistics fill Min and Max with
            // opposite infinities, so this result is infinite and IsStabled returns false.
            get { return Max - Min; }
        }

        public double Stability
        {
            get
            {
                return _Stability;
            }
            internal set
            {
                _Stability = value;
            }
        }

        public double TargetDeviation
        {
            get
            {
                return _TargetDeviation;
            }

            internal set
            {
                _TargetDeviation = value;
            }
        }

        public double Target
        {
            get
            {
                return _Target;
            }

            set
            {
                _Target = value;
            }
        }

        public SampledData SampledData
        {
            get
            {
                return _SampledData;
            }

            internal set
            {
                _SampledData = value;
            }
        }

        public bool IsStabled()
        {
            if (double.IsInfinity(PeakToPeak) || double.IsNaN(PeakToPeak) || double.IsNaN(Stability) || double.IsInfinity(Stability))
            {
                return false;
            }

            // Stability acts as a half-width: Min 9.8 and Max 10.1 give a spread of 0.3, so
            // Stability 0.2 allows 0.4 and returns true, while Stability 0.1 allows 0.2 and
            // returns false. Abs makes a negative limit act like its magnitude.
            return Math.Abs(PeakToPeak) <= Math.Abs(Stability * 2);
        }

        public bool IsStabled(double stability)
        {
            if (double.IsInfinity(PeakToPeak) || double.IsNaN(PeakToPeak) || double.IsNaN(stability) || double.IsInfinity(stability))
            {
                return false;
            }

            // Same test, but with a limit given by the caller in place of the stored Stability.
            return Math.Abs(PeakToPeak) <= Math.Abs(stability * 2);
        }

        public bool IsTargetArrived(double target)
        {
            // Uses the stored Average and TargetDeviation; the target comes from the caller, not
            // from the Target property.
            return IsTargetArrived(Average, target, TargetDeviation);
        }

        public static bool IsTargetArrived(double average, double target, double deviation)
        {
            if (double.IsNaN(average) || double.IsInfinity(average) || double.IsNaN(target) || double.IsInfinity(target) || double.IsNaN(deviation) || double.IsInfinity(deviation))
            {
                return false;
            }

            // Inclusive band: target 10 with deviation 0.1 accepts averages from 9.9 to 10.1, both
            // ends included. A negative deviation makes the band empty, so the result is then
            // always false.
            return average >= (target - deviation) && average <= (target + deviation);
        }
    }
}
