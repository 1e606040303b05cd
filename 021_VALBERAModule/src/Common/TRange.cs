using System;
using System.Globalization;

using SelreFen.Application.Core;

namespace VALBERA.Module.Common
{
    /// <summary>
    /// A measuring or display range: lower and upper range values in a unit, with the number of
    /// significant digits shown; the decimals follow from the digits and the largest bound.
    /// The static setters keep the digits and decimals consistent when a bound or unit changes.
    /// </summary>
    public class TRange
    {
        private string name;
        private int digits;
        private int decimals;
        private double lrv;
        private double urv;
        private Unit unit;
        private string text;
        private double lrvLimit;
        private double urvLimit;
        private int digitsLimit;

        public string Name { get { return name; } }
        public int Digits { get { return digits; } }
        public int Decimals { get { return decimals; } }
        public double LRV { get { return lrv; } }
        public double URV { get { return urv; } }
        public Unit Unit { get { return unit; } }
        public string Text { get { return text; } }
        /// <summary>
        /// The accuracy text the range was made with.
        /// </summary>
        public string Accuracy { get { return text; } }
        public double LrvLimit { get { return lrvLimit; } }
        public double UrvLimit { get { return urvLimit; } }
        public int DigitsLimit { get { return digitsLimit; } }
        public double Span { get { return urv - lrv; } }
        /// <summary>
        /// The digits left of the decimal point of the larger bound.
        /// </summary>
        public int Integerbits { get { return IntegerDigits(Math.Max(Math.Abs(lrv), Math.Abs(urv))); } }

        public virtual string UnitName
        {
            get { return unit == null ? string.Empty : unit.Name; }
        }

        public string RangeTextWithoutUnit
        {
            get
            {
                return string.Format("{0} ~ {1}",
                    lrv.ToString("F" + decimals, CultureInfo.InvariantCulture),
                    urv.ToString("F" + decimals, CultureInfo.InvariantCulture));
            }
        }

        public string RangeText
        {
            get { return (RangeTextWithoutUnit + " " + UnitName).Trim(); }
        }

        public TRange(TRange range)
        {
            CopyFrom(range);
        }

        public TRange(int digits, double lrv, double urv, Unit unit)
            : this(string.Empty, digits, lrv, urv, unit, string.Empty, lrv, urv, digits)
        {
        }

        public TRange(int digits, double lrv, double urv, Unit unit, string text)
            : this(string.Empty, digits, lrv, urv, unit, text, lrv, urv, digits)
        {
        }

        public TRange(string name, int digits, double lrv, double urv, Unit unit, string text)
            : this(name, digits, lrv, urv, unit, text, lrv, urv, digits)
        {
        }

        public TRange(string name, int digits, double lrv, double urv, Unit unit, string text, int digitsLimit)
            : this(name, digits, lrv, urv, unit, text, lrv, urv, digitsLimit)
        {
        }

        public TRange(string name, int digits, double lrv, double urv, Unit unit, string text, double? lrvLimit, double? urvLimit)
            : this(name, digits, lrv, urv, unit, text, lrvLimit, urvLimit, digits)
        {
        }

        public TRange(string name, int digits, double lrv, double urv, Unit unit, string text, double? lrvLimit, double? urvLimit, int digitsLimit)
        {
            this.name = name;
            this.unit = unit;
            this.text = text;
            this.lrv = lrv;
            this.urv = urv;
            this.lrvLimit = lrvLimit ?? lrv;
            this.urvLimit = urvLimit ?? urv;
            this.digitsLimit = digitsLimit;
            SetDigits(this, digits);
        }

        /// <summary>
        /// A range whose decimals are given rather than derived from the digits.
        /// </summary>
        public TRange(string name, int digits, int decimals, double lrv, double urv, Unit unit)
            : this(name, digits, decimals, lrv, urv, unit, string.Empty, lrv, urv, digits)
        {
        }

        public TRange(string name, int digits, int decimals, double lrv, double urv, Unit unit, string text)
            : this(name, digits, decimals, lrv, urv, unit, text, lrv, urv, digits)
        {
        }

        public TRange(string name, int digits, int decimals, double lrv, double urv, Unit unit, string text, double? lrvLimit, double? urvLimit, int digitsLimit)
            : this(name, digits, lrv, urv, unit, text, lrvLimit, urvLimit, digitsLimit)
        {
            this.decimals = Math.Max(0, decimals);
        }

        protected void CopyFrom(TRange range)
        {
            name = range.name;
            digits = range.digits;
            decimals = range.decimals;
            lrv = range.lrv;
            urv = range.urv;
            unit = range.unit;
            text = range.text;
            lrvLimit = range.lrvLimit;
            urvLimit = range.urvLimit;
            digitsLimit = range.digitsLimit;
        }

        /// <summary>
        /// Number of digits left of the decimal point needed for the value (at least one).
        /// </summary>
        public static int IntegerDigits(double value)
        {
            long v = (long)Math.Abs(value);
            int bits = 1;
            while (v >= 10)
            {
                v /= 10;
                bits++;
            }
            return bits;
        }

        /// <summary>
        /// Sets the significant digits; the decimals are what is left after the integer part of
        /// the larger bound.
        /// </summary>
        public static void SetDigits(TRange range, int digits)
        {
            if (range == null)
                return;
            range.digits = digits;
            range.decimals = Math.Max(0, digits - IntegerDigits(Math.Max(Math.Abs(range.lrv), Math.Abs(range.urv))));
        }

        /// <summary>
        /// Sets both bounds; the digits stay and the decimals follow the new bounds.
        /// </summary>
        public static void SetLrvUrv(TRange range, double lrv, double urv)
        {
            if (range == null)
                return;
            range.lrv = lrv;
            range.urv = urv;
            SetDigits(range, range.digits);
        }

        /// <summary>
        /// Changes the unit and converts the bounds and limits into it. Returns false, leaving the
        /// range as it was, when the range's values can't be expressed in that unit.
        /// </summary>
        public static bool SetUnit(TRange range, Unit unit)
        {
            if (range == null || unit == null)
                return false;
            if (range.unit != null && range.unit != unit)
            {
                double[] values = { range.lrv, range.urv, range.lrvLimit, range.urvLimit };
                try
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        double converted = Unit.Convert(values[i], range.unit, unit);
                        if (double.IsNaN(converted) && !double.IsNaN(values[i]))
                            return false;
                        values[i] = converted;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                range.lrv = values[0];
                range.urv = values[1];
                range.lrvLimit = values[2];
                range.urvLimit = values[3];
            }
            range.unit = unit;
            SetDigits(range, range.digits);
            return true;
        }

        public static bool SetUnit(TRange range, Unit unit, int digits)
        {
            if (!SetUnit(range, unit))
                return false;
            SetDigits(range, digits);
            return true;
        }

        public bool SetUnit(Unit unit)
        {
            return SetUnit(this, unit);
        }

        public void SetDigits(int digits)
        {
            SetDigits(this, digits);
        }

        public void SetLrvUrv(double lrv, double urv)
        {
            SetLrvUrv(this, lrv, urv);
        }

        public bool IsInRange(double value)
        {
            return value >= lrv && value <= urv;
        }

        public override string ToString()
        {
            return RangeText;
        }
    }
}
