using System.Collections.Generic;
using System.Linq;

using SelreFen.Formulae.Calculator;

namespace SelreFen.Formulae.Temperature.TCS
{
    /// <summary>
    /// A user's thermocouple: a base thermocouple whose temperature is corrected either by a
    /// fixed offset in °C (parameter type 0) or by a polynomial of the given order fitted to
    /// the user's points, base temperature to true temperature (parameter type 1).
    /// </summary>
    public class CustomTC : TC
    {
        private readonly double[] polynomial;

        public CustomTC(string id, string sn, string name, TC baseTC, byte paramType, Dictionary<double, double> points, double offsetOrOrder)
            : base(id, sn, name, baseTC)
        {
            BaseTC = baseTC;
            ParamType = paramType;
            OffsetOrOrder = offsetOrOrder;
            CaliData = points;
            if (paramType == 0)
            {
                polynomial = new double[] { offsetOrOrder, 1 };
            }
            else
            {
                int order = (int)offsetOrOrder;
                List<KeyValuePair<double, double>> list = points == null ? new List<KeyValuePair<double, double>>() : points.ToList();
                double[,] a = new double[list.Count, order + 1];
                double[] y = new double[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    for (int j = 0; j <= order; j++)
                        a[i, j] = System.Math.Pow(list[i].Key, j);
                    y[i] = list[i].Value;
                }
                double[] x;
                polynomial = MathMethod.Matrix.ResolveOverdeterminedEquations(a, y, out x) ? x : null;
            }
        }

        public TC BaseTC { get; private set; }

        public byte ParamType { get; private set; }

        public double OffsetOrOrder { get; private set; }

        private double Correct(double baseCelsius)
        {
            if (polynomial == null)
                return double.NaN;
            double t = 0;
            for (int i = polynomial.Length - 1; i >= 0; i--)
                t = t * baseCelsius + polynomial[i];
            return t;
        }

        /// <summary>
        /// The base temperature whose corrected value is celsius, by bisection over the base
        /// thermocouple's range.
        /// </summary>
        private double Uncorrect(double celsius)
        {
            double lo = BaseTC.TMin, hi = BaseTC.TMax;
            double flo = Correct(lo) - celsius, fhi = Correct(hi) - celsius;
            if (double.IsNaN(flo) || double.IsNaN(fhi) || flo * fhi > 0)
                return double.NaN;
            while (hi - lo > ErrorTol)
            {
                double mid = (lo + hi) / 2;
                double fmid = Correct(mid) - celsius;
                if ((fmid < 0) == (flo < 0))
                {
                    lo = mid;
                    flo = fmid;
                }
                else
                {
                    hi = mid;
                }
            }
            return (lo + hi) / 2;
        }

        protected override double TtoEFunc(double celsius)
        {
            return BaseTC.ConvertToElectrical(Uncorrect(celsius));
        }

        protected override double EtoTFunc(double elecParam, double cjcCelsius)
        {
            // the cold junction's emf follows the base thermocouple
            return Correct(BaseTC.ConvertToTemperature(elecParam, cjcCelsius));
        }
    }
}
