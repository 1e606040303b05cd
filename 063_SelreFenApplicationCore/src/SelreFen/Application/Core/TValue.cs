using System;
using SelreFen.Conversion;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// A value with the number of decimals it is shown with.
    /// </summary>
    public class TValue : IComparable
    {
        /// <summary>A value that is not known (NaN).</summary>
        public static TValue Undefined
        {
            get { return new TValue(double.NaN, 0); }
        }

        public TValue()
            : this(0, 0)
        {
        }

        public TValue(double value)
            : this(value, 0)
        {
        }

        public TValue(double value, int decimals)
        {
            Value = value;
            Decimals = decimals;
        }

        public double Value { get; set; }

        public int Decimals { get; set; }

        /// <summary>True when the value is not a number or infinite.</summary>
        public bool IsIllegalValue
        {
            get { return double.IsNaN(Value) || double.IsInfinity(Value); }
        }

        public double ToDouble()
        {
            return Value;
        }

        public float ToFloat()
        {
            return (float)Value;
        }

        /// <summary>
        /// The value rounded to a whole number.
        /// </summary>
        public int ToInt32()
        {
            return (int)Math.Round(Value);
        }

        /// <summary>
        /// Values order by their number (so the largest of a list can be found); a number
        /// compares as a value.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;
            TValue other = obj as TValue;
            return Value.CompareTo(other != null ? other.Value : Convert.ToDouble(obj));
        }

        public static implicit operator double(TValue value)
        {
            return value.Value;
        }

        public static implicit operator TValue(double value)
        {
            return new TValue(value);
        }

        /// <summary>
        /// Reads a value from text; its decimals are the digits after the point. Null stays null;
        /// other text that is no number is <see cref="Undefined"/>.
        /// </summary>
        public static implicit operator TValue(string text)
        {
            if (text == null)
                return null;
            double value;
            if (!TextConverter.TryParse(text, out value))
                return Undefined;
            int point = text.Trim().IndexOf('.');
            return new TValue(value, point < 0 ? 0 : text.Trim().Length - point - 1);
        }

        /// <summary>The value formatted with its decimals.</summary>
        public override string ToString()
        {
            return TextConverter.Format(Value, Decimals);
        }
    }
}
