using System;

namespace SelreFen.Formulae.Temperature.SPRTS
{
    /// <summary>
    /// ITS-90 standard platinum resistance thermometers above 0 °C: the reference function
    /// Wr(T90) and its inverse, and the deviation function
    /// W - Wr = a (W - 1) + b (W - 1)² + c (W - 1)³ + d (W - W660)², where W = R / Rtp.
    /// </summary>
    public static class SPRT
    {
        private static readonly double[] Ci = { 2.78157254, 1.64650916, -0.13714390, -0.00649767, -0.00234444,
            0.00511868, 0.00187982, -0.00204472, -0.00046122, 0.00045724 };

        private static readonly double[] Di = { 439.932854, 472.418020, 37.684494, 7.472018, 2.920828,
            0.005184, -0.963864, -0.188732, 0.191203, 0.049025 };

        /// <summary>
        /// Reference ratio Wr at a temperature in °C (0 °C to 961.78 °C).
        /// </summary>
        public static double ReferenceW(double celsius)
        {
            double x = (celsius + 273.15 - 754.15) / 481;
            double w = 0;
            for (int i = Ci.Length - 1; i >= 0; i--)
                w = w * x + Ci[i];
            return w;
        }

        /// <summary>
        /// Temperature in °C of a reference ratio Wr, refined on ReferenceW.
        /// </summary>
        public static double ReferenceT(double wr)
        {
            double x = (wr - 2.64) / 1.64;
            double t = 0;
            for (int i = Di.Length - 1; i >= 0; i--)
                t = t * x + Di[i];
            for (int i = 0; i < 10; i++)
            {
                double h = 1e-4;
                double dw = (ReferenceW(t + h) - ReferenceW(t - h)) / (2 * h);
                double step = (ReferenceW(t) - wr) / dw;
                t -= step;
                if (Math.Abs(step) < 1e-9)
                    break;
            }
            return t;
        }

        private static double Deviation(double w, double c, double a, double b, double d, double w660)
        {
            double x = w - 1;
            double dev = a * x + b * x * x + c * x * x * x;
            if (d != 0)
                dev += d * (w - w660) * (w - w660);
            return dev;
        }

        /// <summary>
        /// Temperature in °C of a resistance, for a thermometer of triple-point resistance rtp
        /// and deviation coefficients a, b, c, d (w660: W at 660.323 °C, used with d).
        /// </summary>
        public static double RToTemperatureAboveZero(double r, double rtp, double c, double a, double b, double d, double w660)
        {
            if (rtp <= 0)
                return double.NaN;
            double w = r / rtp;
            return ReferenceT(w - Deviation(w, c, a, b, d, w660));
        }

        /// <summary>
        /// Resistance of such a thermometer at a temperature in °C.
        /// </summary>
        public static double TemperatureAboveZeroToR(double celsius, double rtp, double c, double a, double b, double d, double w660)
        {
            double wr = ReferenceW(celsius);
            double w = wr;
            // W - Deviation(W) = Wr, solved by fixed-point steps (the deviation is small)
            for (int i = 0; i < 50; i++)
            {
                double next = wr + Deviation(w, c, a, b, d, w660);
                if (Math.Abs(next - w) < 1e-13)
                {
                    w = next;
                    break;
                }
                w = next;
            }
            return w * rtp;
        }
    }
}
