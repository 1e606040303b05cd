using System;
using System.Collections.Generic;

using SelreFen.Application.Core;

namespace SelreFen.Formulae.Temperature.TCS
{
    /// <summary>
    /// A thermocouple: its emf in mV at a temperature in °C follows the ITS-90 reference
    /// polynomials (type K adds its exponential term above 0 °C); the temperature of an emf is
    /// found by inverting that function. TC.mV is a plain millivolt range, and the two linear
    /// couples give 1 mV and 10 µV per degree.
    /// </summary>
    public class TC : TemperatureSensor
    {
        private const int MilliVoltId = 1243;

        public static readonly TC K = new TC("K", new PolynomSegment[] {
            new PolynomSegment(-270, 0, new double[] { 0, 0.394501280250E-01, 0.236223735980E-04, -0.328589067840E-06, -0.499048287770E-08, -0.675090591730E-10, -0.574103274280E-12, -0.310888728940E-14, -0.104516093650E-16, -0.198892668780E-19, -0.163226974860E-22 }),
            new PolynomSegment(0, 1372, new double[] { -0.176004136860E-01, 0.389212049750E-01, 0.185587700320E-04, -0.994575928740E-07, 0.318409457190E-09, -0.560728448890E-12, 0.560750590590E-15, -0.320207200030E-18, 0.971511471520E-22, -0.121047212750E-25 }) });

        public static readonly TC T = new TC("T", new PolynomSegment[] {
            new PolynomSegment(-270, 0, new double[] { 0, 0.387481063640E-01, 0.441944343470E-04, 0.118443231050E-06, 0.200329735540E-07, 0.901380195590E-09, 0.226511565930E-10, 0.360711542050E-12, 0.384939398830E-14, 0.282135219250E-16, 0.142515947790E-18, 0.487686622860E-21, 0.107955392700E-23, 0.139450270620E-26, 0.797951539270E-30 }),
            new PolynomSegment(0, 400, new double[] { 0, 0.387481063640E-01, 0.332922278800E-04, 0.206182434040E-06, -0.218822568460E-08, 0.109968809280E-10, -0.308157587720E-13, 0.454791352900E-16, -0.275129016730E-19 }) });

        public static readonly TC J = new TC("J", new PolynomSegment[] {
            new PolynomSegment(-210, 760, new double[] { 0, 0.503811878150E-01, 0.304758369300E-04, -0.856810657200E-07, 0.132281952950E-09, -0.170529583370E-12, 0.209480906970E-15, -0.125383953360E-18, 0.156317256970E-22 }),
            new PolynomSegment(760, 1200, new double[] { 0.296456256810E+03, -0.149761277860E+01, 0.317871039240E-02, -0.318476867010E-05, 0.157208190040E-08, -0.306913690560E-12 }) });

        public static readonly TC E = new TC("E", new PolynomSegment[] {
            new PolynomSegment(-270, 0, new double[] { 0, 0.586655087080E-01, 0.454109771240E-04, -0.779980486860E-06, -0.258001608430E-07, -0.594525830570E-09, -0.932140586670E-11, -0.102876055340E-12, -0.803701236210E-15, -0.439794973910E-17, -0.164147763550E-19, -0.396736195160E-22, -0.558273287210E-25, -0.346578420130E-28 }),
            new PolynomSegment(0, 1000, new double[] { 0, 0.586655087100E-01, 0.450322755820E-04, 0.289084072120E-07, -0.330568966520E-09, 0.650244032700E-12, -0.191974955040E-15, -0.125366004970E-17, 0.214892175690E-20, -0.143880417820E-23, 0.359608994810E-27 }) });

        public static readonly TC N = new TC("N", new PolynomSegment[] {
            new PolynomSegment(-270, 0, new double[] { 0, 0.261591059620E-01, 0.109574842280E-04, -0.938411115540E-07, -0.464120397590E-10, -0.263033577160E-11, -0.226534380030E-13, -0.760893007910E-16, -0.934196678350E-19 }),
            new PolynomSegment(0, 1300, new double[] { 0, 0.259293946010E-01, 0.157101418800E-04, 0.438256272370E-07, -0.252611697940E-09, 0.643118193390E-12, -0.100634715190E-14, 0.997453389920E-18, -0.608632456070E-21, 0.208492293390E-24, -0.306821961510E-28 }) });

        public static readonly TC R = new TC("R", new PolynomSegment[] {
            new PolynomSegment(-50, 1064.18, new double[] { 0, 0.528961729765E-02, 0.139166589782E-04, -0.238855693017E-07, 0.356916001063E-10, -0.462347666298E-13, 0.500777441034E-16, -0.373105886191E-19, 0.157716482367E-22, -0.281038625251E-26 }),
            new PolynomSegment(1064.18, 1664.5, new double[] { 0.295157925316E+01, -0.252061251332E-02, 0.159564501865E-04, -0.764085947576E-08, 0.205305291024E-11, -0.293359668173E-15 }),
            new PolynomSegment(1664.5, 1768.1, new double[] { 0.152232118209E+03, -0.268819888545E+00, 0.171280280471E-03, -0.345895706453E-07, -0.934633971046E-14 }) });

        public static readonly TC S = new TC("S", new PolynomSegment[] {
            new PolynomSegment(-50, 1064.18, new double[] { 0, 0.540313308631E-02, 0.125934289740E-04, -0.232477968689E-07, 0.322028823036E-10, -0.331465196389E-13, 0.255744251786E-16, -0.125068871393E-19, 0.271443176145E-23 }),
            new PolynomSegment(1064.18, 1664.5, new double[] { 0.132900444085E+01, 0.334509311344E-02, 0.654805192818E-05, -0.164856259209E-08, 0.129989605174E-13 }),
            new PolynomSegment(1664.5, 1768.1, new double[] { 0.146628232636E+03, -0.258430516752E+00, 0.163693574641E-03, -0.330439046987E-07, -0.943223690612E-14 }) });

        public static readonly TC B = new TC("B", new PolynomSegment[] {
            new PolynomSegment(0, 630.615, new double[] { 0, -0.246508183460E-03, 0.590404211710E-05, -0.132579316360E-08, 0.156682919010E-11, -0.169445292400E-14, 0.629903470940E-18 }),
            new PolynomSegment(630.615, 1820, new double[] { -0.389381686210E+01, 0.285717474700E-01, -0.848851047850E-04, 0.157852801640E-06, -0.168353448640E-09, 0.111097940130E-12, -0.445154310330E-16, 0.989756408210E-20, -0.937913302890E-24 }) });

        public static readonly TC _1mVPerDegree = new TC("1mV/°C", new PolynomSegment[] { new PolynomSegment(-1000000, 1000000, new double[] { 0, 1 }) });

        public static readonly TC _10uVPerDegree = new TC("10μV/°C", new PolynomSegment[] { new PolynomSegment(-1000000, 1000000, new double[] { 0, 0.01 }) });

        /// <summary>
        /// A millivolt range, shown as it is.
        /// </summary>
        public static readonly TC mV = new TC("mV");

        private static readonly List<TC> innerTCs = new List<TC> { K, T, J, E, N, R, S, B, _1mVPerDegree, _10uVPerDegree };

        private readonly PolynomSegment[] segments;

        // type K's exponential term above 0 °C
        private readonly bool kExponential;

        private TC(string name, PolynomSegment[] segments)
            : base(name, name, 0, 0, MilliVoltId, segments[0].RangeLow, segments[segments.Length - 1].RangeHigh, TemperatureUnit.C.Id, true)
        {
            this.segments = segments;
            kExponential = name == "K";
            ErrorTol = 0.0001;
            EMin = TtoEFunc(TMin);
            EMax = TtoEFunc(TMax);
        }

        private TC(string name)
            : base(name, name, -10, 75, MilliVoltId, -10, 75, MilliVoltId, false)
        {
            segments = new PolynomSegment[0];
            ErrorTol = 0.0001;
        }

        /// <summary>
        /// A thermocouple that converts as the base one (a standard or custom thermocouple).
        /// </summary>
        protected TC(string id, string sn, string name, TC baseTC)
            : base(id, sn, name, baseTC.OfficalName, baseTC.EMin, baseTC.EMax, baseTC.ElectricalUnitId, baseTC.TMin, baseTC.TMax, baseTC.TemperatureUnitId, baseTC.IsTemperatureConvertible)
        {
            segments = baseTC.segments;
            kExponential = baseTC.kExponential;
            ErrorTol = baseTC.ErrorTol;
        }

        /// <summary>
        /// The temperature tolerance, in °C, of the inverse conversion.
        /// </summary>
        public double ErrorTol { get; protected set; }

        /// <summary>
        /// The system's thermocouples.
        /// </summary>
        public static List<TC> InnerTCs
        {
            get { return innerTCs; }
        }

        public static TC GetTCByName(string name)
        {
            if (mV.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                return mV;
            foreach (TC tc in innerTCs)
            {
                if (string.Equals(tc.Name, name, StringComparison.OrdinalIgnoreCase))
                    return tc;
            }
            return null;
        }

        /// <summary>
        /// The millivolt range the module measures.
        /// </summary>
        public static void InitializeTCmV(double eMin, double eMax)
        {
            mV.EMin = mV.TMin = eMin;
            mV.EMax = mV.TMax = eMax;
        }

        /// <summary>
        /// Sets the electrical and temperature ranges of the listed thermocouples.
        /// </summary>
        public static void InitializeTCs(List<TemperatureSensorInitialRangeInfos> ranges)
        {
            foreach (TemperatureSensorInitialRangeInfos info in ranges)
            {
                TC tc = info.Sensor as TC;
                if (tc == null)
                    continue;
                tc.EMin = info.EMin;
                tc.EMax = info.EMax;
                tc.TMin = info.TMin;
                tc.TMax = info.TMax;
            }
        }

        /// <summary>
        /// Emf in mV at a temperature in °C; NaN outside the thermocouple's polynomials.
        /// </summary>
        protected virtual double TtoEFunc(double celsius)
        {
            foreach (PolynomSegment seg in segments)
            {
                if (celsius >= seg.RangeLow && celsius <= seg.RangeHigh)
                {
                    double[] c = seg.PolynomialCoefficient;
                    double e = 0;
                    for (int i = c.Length - 1; i >= 0; i--)
                        e = e * celsius + c[i];
                    if (kExponential && seg.RangeLow >= 0)
                        e += 0.118597600000E+00 * Math.Exp(-0.118343200000E-03 * Math.Pow(celsius - 0.126968600000E+03, 2));
                    return e;
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// Temperature in °C of an emf measured with the cold junction at cjcCelsius.
        /// </summary>
        protected virtual double EtoTFunc(double elecParam, double cjcCelsius)
        {
            return StandardTCEtoTemp(elecParam, cjcCelsius, ErrorTol);
        }

        /// <summary>
        /// Inverts TtoEFunc: the temperature whose emf equals the measured one plus the cold
        /// junction's, found by bisection over TMin..TMax to within errorTol.
        /// </summary>
        protected double StandardTCEtoTemp(double elecParam, double cjcCelsius, double errorTol)
        {
            double target = elecParam + TtoEFunc(cjcCelsius);
            double lo = TMin, hi = TMax;
            double flo = TtoEFunc(lo) - target, fhi = TtoEFunc(hi) - target;
            if (double.IsNaN(target) || double.IsNaN(flo) || double.IsNaN(fhi) || flo * fhi > 0)
                return double.NaN;
            while (hi - lo > errorTol)
            {
                double mid = (lo + hi) / 2;
                double fmid = TtoEFunc(mid) - target;
                if (fmid == 0)
                    return mid;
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

        public override double ConvertToElectrical(double celsius)
        {
            if (!IsTemperatureConvertible)
                return celsius;
            return TtoEFunc(celsius);
        }

        /// <summary>
        /// value[0] in °C; value[1], when given, is the cold junction in °C, whose emf is taken
        /// off.
        /// </summary>
        public override double ConvertToElectrical(params double[] value)
        {
            double e = ConvertToElectrical(value[0]);
            if (value.Length > 1 && IsTemperatureConvertible)
                e -= TtoEFunc(value[1]);
            return e;
        }

        public override double ConvertToTemperature(double elecParam)
        {
            if (!IsTemperatureConvertible)
                return elecParam;
            return EtoTFunc(elecParam, 0);
        }

        /// <summary>
        /// value[0] is the emf in mV; value[1], when given, is the cold junction in °C.
        /// </summary>
        public override double ConvertToTemperature(params double[] value)
        {
            if (!IsTemperatureConvertible)
                return value[0];
            return EtoTFunc(value[0], value.Length > 1 ? value[1] : 0);
        }
    }
}
