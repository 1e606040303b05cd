using System;

using SelreFen.Application.Core;
using VALBERA.Module.Common;

namespace VALBERA.Module.Functions
{
    /// <summary>
    /// A transfer function from an input range to an output range.
    /// </summary>
    public abstract class TXferFunction
    {
        public XferFunType FunType { get; protected set; }

        public TRange InputRange { get; protected set; }

        public TRange OutputRange { get; protected set; }

        public Unit InputUnit { get { return InputRange == null ? null : InputRange.Unit; } }

        public Unit OutputUnit { get { return OutputRange == null ? null : OutputRange.Unit; } }

        /// <summary>
        /// The decimals the output is shown with: the output range's.
        /// </summary>
        public int OutputDecimal { get { return OutputRange == null ? 0 : OutputRange.Decimals; } }

        /// <summary>
        /// The output for an input value.
        /// </summary>
        public abstract double GetNominalOutput(double input);

        /// <summary>
        /// The input that gives an output value.
        /// </summary>
        public abstract double GetNominalInput(double output);
    }

    /// <summary>
    /// The standard curves: the input's fraction of span f gives the output fraction f, sqrt(f),
    /// f^2, f^1.5 or f^2.5. Negative fractions keep their sign.
    /// </summary>
    public class TStandardXferFunction : TXferFunction
    {
        public TStandardXferFunction(XferFunType funType, TRange inputRange, TRange outputRange)
        {
            FunType = funType;
            InputRange = inputRange;
            OutputRange = outputRange;
        }

        public TStandardXferFunction(ScaleConfig config)
            : this(config.XferFuncType, config.GetInputRange(), config.GetOutputRange())
        {
        }

        private double Exponent
        {
            get
            {
                switch (FunType)
                {
                    case XferFunType.SquareRoot: return 0.5;
                    case XferFunType.Square: return 2.0;
                    case XferFunType.Pow3SquareRoot: return 1.5;
                    case XferFunType.Pow5SquareRoot: return 2.5;
                    default: return 1.0;
                }
            }
        }

        private static double SignedPow(double x, double p)
        {
            return Math.Sign(x) * Math.Pow(Math.Abs(x), p);
        }

        public override double GetNominalOutput(double input)
        {
            if (InputRange.Span == 0)
                return double.NaN;
            double f = (input - InputRange.LRV) / InputRange.Span;
            return OutputRange.LRV + OutputRange.Span * SignedPow(f, Exponent);
        }

        public override double GetNominalInput(double output)
        {
            if (OutputRange.Span == 0)
                return double.NaN;
            double f = (output - OutputRange.LRV) / OutputRange.Span;
            return InputRange.LRV + InputRange.Span * SignedPow(f, 1.0 / Exponent);
        }
    }
}
