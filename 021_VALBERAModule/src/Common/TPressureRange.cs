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

        /// <summary>
        /// A range with its accuracy text (for example "0.05" or "0.05%", a fraction of span).
        /// </summary>
        public TPressureRange(string name, int digits, double lrv, double urv, PressureUnit unit, string accuracy,
            double lrvLimit, double urvLimit, int digitsLimit, PressureType pType)
            : base(name, digits, lrv, urv, unit, accuracy, lrvLimit, urvLimit, digitsLimit)
        {
            this.pType = pType;
            this.accuracyValue = ParseAccuracy(accuracy);
        }

        public TPressureRange(int digits, double lrv, double urv, PressureUnit unit, string accuracy, PressureType pType)
            : this(string.Empty, digits, lrv, urv, unit, accuracy, lrv, urv, digits, pType)
        {
        }

        /// <summary>
        /// The accuracy as a fraction of span: the leading number of the text, a percentage when
        /// the text has a % sign; 0 without a number.
        /// </summary>
        private static double ParseAccuracy(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            int end = 0;
            while (end < text.Length && (char.IsDigit(text[end]) || text[end] == '.' || text[end] == '-' || text[end] == '+' || text[end] == 'E' || text[end] == 'e'))
                end++;
            double value;
            if (!double.TryParse(text.Substring(0, end), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
                return 0;
            return text.IndexOf('%') >= 0 ? value / 100 : value;
        }

        public void SetPUnitAndPType(PressureUnit unit, PressureType pType, TPressureRange source)
        {
            SetPUnitAndPType(this, unit, pType, source);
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
