namespace SelreFen.Formulae.Temperature.SPRTS
{
    /// <summary>
    /// A calibrated standard platinum resistance thermometer: ITS-90 with its triple-point
    /// resistance and deviation coefficients, a4 and b4 below 0.01 °C, a, b, c, d (and W at
    /// 660.323 °C) above.
    /// </summary>
    public class SPRTEquation : TemperatureSensor
    {
        private const double TriplePoint = 0.01;

        public SPRTEquation(string id, string sn, string name, string officalName, int temperatureUnitId, double tMin, double tMax,
            double rtp, double w660, double a, double b, double c, double d, double a4, double b4)
            : base(id, sn, name, officalName, 0, 0, 1281, tMin, tMax, temperatureUnitId, true)
        {
            Rtp = rtp;
            W660 = w660;
            A = a;
            B = b;
            C = c;
            D = d;
            A4 = a4;
            B4 = b4;
            EMin = ConvertToElectrical(tMin);
            EMax = ConvertToElectrical(tMax);
        }

        public double Rtp { get; private set; }
        public double W660 { get; private set; }
        public double A { get; private set; }
        public double B { get; private set; }
        public double C { get; private set; }
        public double D { get; private set; }
        public double A4 { get; private set; }
        public double B4 { get; private set; }

        public override double ConvertToElectrical(double celsius)
        {
            return celsius < TriplePoint
                ? SPRT.TemperatureBelowZeroToR(celsius, Rtp, A4, B4)
                : SPRT.TemperatureAboveZeroToR(celsius, Rtp, C, A, B, D, W660);
        }

        public override double ConvertToElectrical(params double[] value)
        {
            return ConvertToElectrical(value[0]);
        }

        public override double ConvertToTemperature(double ohm)
        {
            return ohm < Rtp
                ? SPRT.RToTemperatureBelowZero(ohm, Rtp, A4, B4)
                : SPRT.RToTemperatureAboveZero(ohm, Rtp, C, A, B, D, W660);
        }

        public override double ConvertToTemperature(params double[] value)
        {
            return ConvertToTemperature(value[0]);
        }
    }
}
