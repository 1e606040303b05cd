using System;
using System.Collections.Generic;

using SelreFen.Application.Core;
using VALBERA.Module.Common;

namespace VALBERA.Module
{
    /// <summary>
    /// A bound of one of a multi-range module's raw ranges, in the unit the ranges are split in.
    /// </summary>
    public class SplitPoint
    {
        /// <summary>
        /// Points closer than this are taken as one.
        /// </summary>
        public const double Tolerance = 1e-7;

        public double StandValue { get; private set; }

        public PressureUnit Unit { get; private set; }

        public SplitPoint(double standValue, PressureUnit unit)
        {
            StandValue = standValue;
            Unit = unit;
        }

        /// <summary>
        /// The lower and upper bound of the range, in unit.
        /// </summary>
        public static List<SplitPoint> GetSplitPoints(TPressureRange range, PressureUnit unit)
        {
            List<SplitPoint> points = new List<SplitPoint>();
            double lrv = range.LRV, urv = range.URV;
            if (range.PUnit != null && unit != null && range.PUnit != unit)
            {
                lrv = SelreFen.Application.Core.Unit.Convert(lrv, range.PUnit, unit);
                urv = SelreFen.Application.Core.Unit.Convert(urv, range.PUnit, unit);
            }
            points.Add(new SplitPoint(lrv, unit));
            points.Add(new SplitPoint(urv, unit));
            return points;
        }

        /// <summary>
        /// The points in ascending order, each value once.
        /// </summary>
        public static List<SplitPoint> MergeSplitPoints(List<SplitPoint> points, PressureUnit unit)
        {
            List<SplitPoint> sorted = new List<SplitPoint>(points);
            sorted.Sort((a, b) => a.StandValue.CompareTo(b.StandValue));
            List<SplitPoint> merged = new List<SplitPoint>();
            foreach (SplitPoint p in sorted)
            {
                if (merged.Count == 0 || Math.Abs(p.StandValue - merged[merged.Count - 1].StandValue) > Tolerance)
                    merged.Add(new SplitPoint(p.StandValue, unit));
            }
            return merged;
        }
    }
}
