using System;

using SelreFen.Application.Core;

namespace VALBERA.Module.Common
{
    /// <summary>
    /// A pressure range: a range in a pressure unit with its pressure type (gauge or absolute)
    /// and the accuracy as a fraction of span.
    /// </summary>
    public class TPressureRange : TRange
    {
        /// <summary>
        /// Standard atmosphere used when a range changes between gauge and absolute.
        /// </summary>
        public const double StandardAtmospherekPa = 101.325;

        private PressureType pType;
        private double accuracyValue;

        public PressureType PType { get { return pType; } }
        public PressureUnit PUnit { get { return Unit as PressureUnit; } }
        public double AccuracyValue { get { return accuracyValue; } }

        public bool IsAbsolute
        {
            get { return pType == PressureType.Absolute || pType == PressureType.Abs; }
        }

        public override string UnitName
        {
            get { return Unit == null ? string.Empty : Unit.Name + (IsAbsolute ? ".a" : ""); }
        }

        public static TPressureRange Empty
        {
            get { return new TPressureRange(string.Empty, 0d, 0d, PressureUnit.kPa, PressureType.Gauge, 0); }
        }

        public TPressureRange(TPressureRange range) : base(range)
        {
            pType = range.pType;
            accuracyValue = range.accuracyValue;
        }

        public TPressureRange(string name, double lrv, double urv, PressureUnit unit, PressureType pType, int digits)
            : base(name, digits, lrv, urv, unit, string.Empty)
        {
            this.pType = pType;
        }

        public TPressureRange(string name, int digits, double lrv, double urv, PressureUnit unit, double accuracy,
            double lrvLimit, double urvLimit, int digitsLimit, PressureType pType)
            : base(name, digits, lrv, urv, unit, string.Empty, lrvLimit, urvLimit, digitsLimit)
        {
            this.pType = pType;
            this.accuracyValue = accuracy;
        }

        public static void SetDigits(TPressureRange range, int digits)
        {
            TRange.SetDigits(range, digits);
        }

        /// <summary>
        /// Sets the range to the bounds of source, expressed in unit and pressure type: gauge and
        /// absolute differ by the standard atmosphere. source may be the range itself.
        /// </summary>
        public static void SetPUnitAndPType(TPressureRange range, PressureUnit unit, PressureType pType, TPressureRange source)
        {
            if (range == null || source == null || unit == null)
                return;
            bool srcAbs = source.IsAbsolute;
            bool dstAbs = pType == PressureType.Absolute || pType == PressureType.Abs;
            double lrvkPa = PressureUnit.ConverttoKPa((float)source.LRV, source.PUnit);
            double urvkPa = PressureUnit.ConverttoKPa((float)source.URV, source.PUnit);
            if (srcAbs && !dstAbs)
            {
                lrvkPa -= StandardAtmospherekPa;
                urvkPa -= StandardAtmospherekPa;
            }
            else if (!srcAbs && dstAbs)
            {
                lrvkPa += StandardAtmospherekPa;
                urvkPa += StandardAtmospherekPa;
            }
            int digits = source.Digits;
            TRange limits = new TRange(string.Empty, digits, source.LrvLimit, source.UrvLimit, source.Unit, string.Empty);
            TRange.SetUnit(limits, unit);
            range.CopyFrom(new TRange(range.Name, digits, PressureUnit.ConvertFromKPa(lrvkPa, unit),
                PressureUnit.ConvertFromKPa(urvkPa, unit), unit, range.Text, limits.LRV, limits.URV, source.DigitsLimit));
            range.pType = pType;
        }
    }
}
