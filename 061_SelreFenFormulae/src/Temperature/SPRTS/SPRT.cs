using System;

namespace SelreFen.Formulae.Temperature.SPRTS
{
    /// <summary>
    /// ITS-90 standard platinum resistance thermometers: the reference functions Wr(T90) above
    /// and below the triple point of water and their inverses, and the deviation functions
    /// W - Wr = a (W - 1) + b (W - 1)² + c (W - 1)³ + d (W - W660)² above it and
    /// W - Wr = a4 (W - 1) + b4 (W - 1) ln W below it, where W = R / Rtp.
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

        private static readonly double[] Ai = { -2.13534729, 3.18324720, -1.80143597, 0.71727204, 0.50344027, -0.61899395,
            -0.05332322, 0.28021362, 0.10715224, -0.29302865, 0.04459872, 0.11868632, -0.05248134 };

        private static readonly double[] Bi = { 0.183324722, 0.240975303, 0.209108771, 0.190439972, 0.142648498, 0.077993465,
            0.012475611, -0.032267127, -0.075291522, -0.056470670, 0.076201285, 0.123893204, -0.029201193, -0.091173542,
            0.001317696, 0.026025526 };

        /// <summary>
        /// Reference ratio Wr at a temperature in °C below 0.01 °C (down to -259.3467 °C).
        /// </summary>
        public static double ReferenceWBelowZero(double celsius)
        {
            double x = (Math.Log((celsius + 273.15) / 273.16) + 1.5) / 1.5;
            double lnw = 0;
            for (int i = Ai.Length - 1; i >= 0; i--)
                lnw = lnw * x + Ai[i];
            return Math.Exp(lnw);
        }

        /// <summary>
        /// Temperature in °C of a reference ratio Wr below 1, refined on ReferenceWBelowZero.
        /// </summary>
        public static double ReferenceTBelowZero(double wr)
        {
            double x = (Math.Pow(wr, 1.0 / 6) - 0.65) / 0.35;
            double t = 0;
            for (int i = Bi.Length - 1; i >= 0; i--)
                t = t * x + Bi[i];
            t = 273.16 * t - 273.15;
            for (int i = 0; i < 10; i++)
            {
                double h = 1e-4;
                double dw = (ReferenceWBelowZero(t + h) - ReferenceWBelowZero(t - h)) / (2 * h);
                double step = (ReferenceWBelowZero(t) - wr) / dw;
                t -= step;
                if (Math.Abs(step) < 1e-9)
                    break;
            }
            return t;
        }

        /// <summary>
        /// Temperature in °C of a resistance below 0.01 °C, with the deviation
        /// W - Wr = a4 (W - 1) + b4 (W - 1) ln W.
        /// </summary>
        public static double RToTemperatureBelowZero(double r, double rtp, double a4, double b4)
        {
            if (rtp <= 0 || r <= 0)
                return double.NaN;
            double w = r / rtp;
            return ReferenceTBelowZero(w - (a4 * (w - 1) + b4 * (w - 1) * Math.Log(w)));
        }

        /// <summary>
        /// Resistance at a temperature in °C below 0.01 °C.
        /// </summary>
        public static double TemperatureBelowZeroToR(double celsius, double rtp, double a4, double b4)
        {
            double wr = ReferenceWBelowZero(celsius);
            double w = wr;
            for (int i = 0; i < 50; i++)
            {
                double next = wr + a4 * (w - 1) + b4 * (w - 1) * Math.Log(w);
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
