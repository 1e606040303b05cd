using System;
using SelreFen.Conversion;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// A value with the number of decimals it is shown with.
    /// </summary>
    public class TValue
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

        public double ToDouble()
        {
            return Value;
        }

        /// <summary>The value formatted with its decimals.</summary>
        public override string ToString()
        {
            return TextConverter.Format(Value, Decimals);
        }
    }
}
