using System;
using System.Globalization;

using SelreFen.Application.Core;

namespace VALBERA.Module.Common
{
    /// <summary>
    /// A process value with its unit and display resolution. NaN means no value yet.
    /// </summary>
    public class TVar
    {
        private double value;
        private Unit unit;
        private int digits;
        private int decimals;
        private int digitsLimit;

        public double Value { get { return value; } set { this.value = value; } }
        public Unit Unit { get { return unit; } }
        public int Digits { get { return digits; } }
        public int Decimals { get { return decimals; } }
        public int DigitsLimit { get { return digitsLimit; } }

        /// <summary>
        /// Digits left of the decimal point of the current value.
        /// </summary>
        public int Integerbits
        {
            get { return double.IsNaN(value) || double.IsInfinity(value) ? 1 : TRange.IntegerDigits(value); }
        }

        public virtual string UnitName
        {
            get { return unit == null ? string.Empty : unit.Name; }
        }

        /// <summary>
        /// The value at the set decimals, or dashes while there is none.
        /// </summary>
        public string ValueText
        {
            get
            {
                if (double.IsNaN(value) || double.IsInfinity(value))
                    return "-----";
                return value.ToString("F" + decimals, CultureInfo.InvariantCulture);
            }
        }

        public TVar(TRange range)
            : this(double.NaN, range.Unit, range.Digits, range.Decimals, range.DigitsLimit)
        {
        }

        public TVar(Unit unit, int digits, int decimals)
            : this(double.NaN, unit, digits, decimals, digits)
        {
        }

        public TVar(double value, Unit unit, int digits, int decimals, int digitsLimit)
        {
            this.value = value;
            this.unit = unit;
            this.digits = digits;
            this.decimals = decimals;
            this.digitsLimit = digitsLimit;
        }

        /// <summary>
        /// Stores a value given in another unit, converted into the variable's unit.
        /// </summary>
        public static void SetValue(TVar var, double srcValue, Unit srcUnit)
        {
            if (var == null)
                return;
            if (srcUnit == null || var.unit == null || srcUnit == var.unit || double.IsNaN(srcValue))
                var.value = srcValue;
            else
                var.value = Unit.Convert(srcValue, srcUnit, var.unit);
        }

        public void SetValue(double srcValue, Unit srcUnit)
        {
            SetValue(this, srcValue, srcUnit);
        }

        public static void SetValue(TVar var, double value)
        {
            if (var != null)
                var.value = value;
        }

        /// <summary>
        /// Changes the unit; the held value is converted into it.
        /// </summary>
        public static void SetUnit(TVar var, Unit unit)
        {
            if (var == null || unit == null)
                return;
            if (var.unit != null && var.unit != unit && !double.IsNaN(var.value))
                var.value = Unit.Convert(var.value, var.unit, unit);
            var.unit = unit;
        }

        public static void SetUnit(TVar var, Unit unit, int digits, int decimals)
        {
            SetUnit(var, unit);
            SetDigits(var, digits, decimals);
        }

        public void SetUnit(Unit unit, int digits, int decimals)
        {
            SetUnit(this, unit, digits, decimals);
        }

        public static void SetDigits(TVar var, int digits, int decimals)
        {
            if (var == null)
                return;
            var.digits = digits;
            var.decimals = Math.Max(0, decimals);
        }

        public double ToDouble()
        {
            return value;
        }

        public override string ToString()
        {
            return (ValueText + " " + UnitName).Trim();
        }
    }
}
