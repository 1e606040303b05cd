/*
 * Represents a temperature sensor defined by Rtp and two coefficients, a5 and b5. It converts
 * through the SPRT above-zero routines with the remaining coefficient arguments fixed at 0.
 * Conversions in both directions report any NaN or infinite result as NaN, and the electrical
 * range is recomputed from the temperature range each time it is read.
 */
namespace SelreFen.Formulae.Temperature.SPRTS
{
    public class ITS_SR5 : TemperatureSensor
    {
        #region Property编辑
        /// <summary>
        /// 获取a5系数值
        /// </summary>
        public double a5 { get; protected set; }

        /// <summary>
        /// 获取b5系数值
        /// </summary>
        public double b5 { get; protected set; }

        /// <summary>
        /// 获取Rtp
        /// </summary>
        public double Rtp { get; protected set; }

        /// <summary>
        /// 获取系数中的最小电量值
        /// </summary>
        public override double EMin
        {
            get
            {
                // Ignores the stored eMin and works out the value at TMin on every read, clamping
                // a negative result to 0. A NaN result passes through, since NaN < 0 is false.
                double errorMinE = ConvertToElectrical(TMin);
                return errorMinE < 0 ? 0 : errorMinE;
            }
        }

        /// <summary>
        /// 获取系数中的最大电量值
        /// </summary>
        public override double EMax
        {
            get
            {
                // Not clamped, so a failed conversion at TMax shows up as NaN.
                return ConvertToElectrical(TMax);
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// eMin and eMax go to the base, but the EMin and EMax getters here compute their own
        /// values instead.
        /// </summary>
        public ITS_SR5(string id, string sn, string name, string officalName, int temperatureUnitId, double eMin, double eMax, double tMin, double tMax, double Rtp, double a, double b)
            : base(id, sn, name, officalName, eMin, eMax, 1281, tMin, tMax, temperatureUnitId, true)
        {
            this.Rtp = Rtp;
            a5 = a;
            b5 = b;
        }
        #endregion

        #region Methods
        public override double ConvertToTemperature(double ohm)
        {
            // Only Rtp, a5 and b5 vary here; every other coefficient argument is 0.
            double value = SPRT.RToTemperatureAboveZero(ohm, Rtp, 0, a5, b5, 0,0);
            if (double.IsNaN(value) || double.IsNegativeInfinity(value) || double.IsPositiveInfinity(value))
                return double.NaN;
            else
            {
                return value;
            }

        }

        /// <summary>
        /// Uses the first value only; an empty array throws.
        /// </summary>
        public override double ConvertToTemperature(params double[] ohm)
        {
            return ConvertToTemperature(ohm[0]);
        }

        public override double ConvertToElectrical(double celsius)
        {
            double celsiusValue = celsius;
            double value = SPRT.TemperatureAboveZeroToR(celsiusValue, Rtp, 0, a5, b5, 0, 0);
            if (double.IsNaN(value) || double.IsNegativeInfinity(value) || double.IsPositiveInfinity(value))
                return double.NaN;
            else
                return value;
        }

        public override double ConvertToElectrical(params double[] celsius)
        {
            return ConvertToElectrical(celsius[0]);
        }
        #endregion
    }
}
