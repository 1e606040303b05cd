using System;
using System.Collections.Generic;

using SelreFen.Application.Core;

namespace SelreFen.Formulae.Temperature.RTDS
{
    /// <summary>
    /// A resistance thermometer following the Callendar-Van Dusen equation
    /// R(t) = R0 (1 + A t + B t² + C (t - 100) t³), the C term below 0 °C only; or, for the
    /// resistance ranges (RTD_R100, RTD_R400, RTD_R4k), a plain resistance that is not converted
    /// to a temperature.
    /// </summary>
    public class RTD : TemperatureSensor
    {
        private const int OhmId = 1281;

        public static readonly RTD Pt100_385 = new RTD("Pt100(385)", "Pt100", 100, 3.9083e-3, -5.775e-7, -4.183e-12, -200, 850);
        public static readonly RTD Pt10_385 = new RTD("Pt10(385)", "Pt10", 10, 3.9083e-3, -5.775e-7, -4.183e-12, -200, 850);
        public static readonly RTD Pt1000_385 = new RTD("Pt1000(385)", "Pt1000", 1000, 3.9083e-3, -5.775e-7, -4.183e-12, -200, 850);
        /// <summary>
        /// Copper sensors (α = 0.00428): R(t) = R0 (1 + A t + B t² + C t³), -50 °C to 150 °C.
        /// </summary>
        public static readonly RTD Cu50_428 = new RTD("Cu50(428)", "Cu50", 50, 4.28899e-3, -2.133e-7, 1.233e-9, -50, 150, true);
        public static readonly RTD Cu100_428 = new RTD("Cu100(428)", "Cu100", 100, 4.28899e-3, -2.133e-7, 1.233e-9, -50, 150, true);

        public static readonly RTD RTD_R100 = new RTD("R100", 0, 100);
        public static readonly RTD RTD_R400 = new RTD("R400", 0, 400);
        public static readonly RTD RTD_R4k = new RTD("R4K", 0, 4000);

        private static readonly List<RTD> systemRTDs = new List<RTD> { Pt100_385, Pt10_385, Pt1000_385, Cu50_428, Cu100_428 };

        private readonly bool cubicAboveZero;

        /// <summary>
        /// A sensor with Callendar-Van Dusen coefficients, in °C.
        /// </summary>
        public RTD(string id, string sn, string name, string officalName, double r0, double a, double b, double c, double tMin, double tMax)
            : base(id, sn, name, officalName, 0, 0, OhmId, tMin, tMax, TemperatureUnit.C.Id, true)
        {
            R0 = r0;
            A = a;
            B = b;
            C = c;
            EMin = ConvertToElectrical(tMin);
            EMax = ConvertToElectrical(tMax);
        }

        /// <summary>
        /// A sensor of baseSensor's kind (its coefficients and limits) with its own R0.
        /// </summary>
        public RTD(RTD baseSensor, double r0, string name, string id, string sn)
            : this(id, sn, name, baseSensor.OfficalName, r0, baseSensor.A, baseSensor.B, baseSensor.C, baseSensor.TMin, baseSensor.TMax)
        {
            cubicAboveZero = baseSensor.cubicAboveZero;
            EMin = ConvertToElectrical(TMin);
            EMax = ConvertToElectrical(TMax);
        }

        private RTD(string name, string officalName, double r0, double a, double b, double c, double tMin, double tMax)
            : this(string.Empty, string.Empty, name, officalName, r0, a, b, c, tMin, tMax)
        {
        }

        private RTD(string name, string officalName, double r0, double a, double b, double c, double tMin, double tMax, bool cubicAboveZero)
            : this(name, officalName, r0, a, b, c, tMin, tMax)
        {
            this.cubicAboveZero = cubicAboveZero;
            EMin = ConvertToElectrical(tMin);
            EMax = ConvertToElectrical(tMax);
        }

        /// <summary>
        /// A resistance range in ohm, shown as it is.
        /// </summary>
        private RTD(string name, double eMin, double eMax)
            : base(name, name, eMin, eMax, OhmId, eMin, eMax, OhmId, false)
        {
        }

        public double R0 { get; protected set; }
        public double A { get; protected set; }
        public double B { get; protected set; }
        public double C { get; protected set; }

        /// <summary>
        /// The Pt, Cu and other temperature sensors the system knows (not the resistance ranges).
        /// </summary>
        public static List<RTD> SystemRTDs
        {
            get { return systemRTDs; }
        }

        public static void InitializeRTD400(double eMin, double eMax)
        {
            RTD_R400.SetResistanceRange(eMin, eMax);
        }

        public static void InitializeRTD4K(double eMin, double eMax)
        {
            RTD_R4k.SetResistanceRange(eMin, eMax);
        }

        private void SetResistanceRange(double eMin, double eMax)
        {
            EMin = TMin = eMin;
            EMax = TMax = eMax;
        }

        public static RTD GetRTDByName(string name)
        {
            return GetRTDByName(name, false);
        }

        /// <summary>
        /// The sensor of that name (the resistance ranges included), ignoring case; when none has
        /// it, Pt100(385) if orDefault is set, else null.
        /// </summary>
        public static RTD GetRTDByName(string name, bool orDefault)
        {
            foreach (RTD rtd in AllRTDs())
            {
                if (string.Equals(rtd.Name, name, StringComparison.OrdinalIgnoreCase))
                    return rtd;
            }
            return orDefault ? Pt100_385 : null;
        }

        /// <summary>
        /// The sensor of that official name (Pt100, Cu50, ...), ignoring case.
        /// </summary>
        public static RTD GetRTDByOfficalName(string officalName, bool orDefault)
        {
            foreach (RTD rtd in AllRTDs())
            {
                if (string.Equals(rtd.OfficalName, officalName, StringComparison.OrdinalIgnoreCase))
                    return rtd;
            }
            return orDefault ? Pt100_385 : null;
        }

        private static IEnumerable<RTD> AllRTDs()
        {
            foreach (RTD rtd in systemRTDs)
                yield return rtd;
            yield return RTD_R100;
            yield return RTD_R400;
            yield return RTD_R4k;
        }

        /// <summary>
        /// Resistance at a temperature in °C; a resistance range returns the value as it is.
        /// </summary>
        public override double ConvertToElectrical(double celsius)
        {
            if (!IsTemperatureConvertible)
                return celsius;
            double t = celsius;
            double r = 1 + A * t + B * t * t;
            if (cubicAboveZero)
                r += C * t * t * t;
            else if (t < 0)
                r += C * (t - 100) * t * t * t;
            return R0 * r;
        }

        public override double ConvertToElectrical(params double[] value)
        {
            return ConvertToElectrical(value[0]);
        }

        /// <summary>
        /// Temperature in °C of a resistance: from the quadratic above 0 °C (and as a start
        /// value below), then Newton steps on the full equation.
        /// </summary>
        public override double ConvertToTemperature(double ohm)
        {
            if (!IsTemperatureConvertible)
                return ohm;
            if (double.IsNaN(ohm) || R0 <= 0)
                return double.NaN;
            double t;
            if (B != 0)
            {
                double disc = A * A - 4 * B * (1 - ohm / R0);
                if (disc < 0)
                    return double.NaN;
                t = (-A + Math.Sqrt(disc)) / (2 * B);
            }
            else
            {
                t = (ohm / R0 - 1) / A;
            }
            for (int i = 0; i < 50; i++)
            {
                double f = ConvertToElectrical(t) - ohm;
                double h = 1e-4;
                double df = (ConvertToElectrical(t + h) - ConvertToElectrical(t - h)) / (2 * h);
                if (df == 0)
                    break;
                double step = f / df;
                t -= step;
                if (Math.Abs(step) < 1e-9)
                    break;
            }
            return t;
        }

        public override double ConvertToTemperature(params double[] value)
        {
            return ConvertToTemperature(value[0]);
        }
    }

    /// <summary>
    /// A resistance thermometer with its own Callendar-Van Dusen coefficients, as a calibration
    /// finds them.
    /// </summary>
    public class CVDEquation : RTD
    {
        public CVDEquation(string id, string sn, string name, double r0, double a, double b, double c)
            : base(id, sn, name, name, r0, a, b, c, -200, 850)
        {
        }
    }
}
