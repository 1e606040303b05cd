using System.Collections.Generic;

using SelreFen.Formulae.Calculator;

namespace SelreFen.Formulae.Temperature.TCS
{
    /// <summary>
    /// How a standard thermocouple's own emf is worked out from its base thermocouple.
    /// </summary>
    public enum StandardTCType
    {
        /// <summary>
        /// The base emf plus a polynomial in the temperature (StandardTC_R).
        /// </summary>
        CoefficientCorrection = 0,
        /// <summary>
        /// The base emf corrected by the deviations found at calibration points.
        /// </summary>
        t68WGr09R = 1,
    }

    /// <summary>
    /// A calibrated (standard) thermocouple: it converts as its base thermocouple, with the
    /// emf deviations of its calibration (temperature in °C to deviation in mV) added.
    /// </summary>
    public class StandardTC : TC
    {
        public StandardTC(string id, string sn, string name, TC tc, Dictionary<double, double> caliData)
            : base(id, sn, name, tc)
        {
            BaseTC = tc;
            CaliData = caliData;
        }

        /// <summary>
        /// The thermocouple type this one is a calibrated sample of.
        /// </summary>
        public TC BaseTC { get; private set; }

        protected override double TtoEFunc(double celsius)
        {
            double e = BaseTC.ConvertToElectrical(celsius);
            if (CaliData != null && CaliData.Count > 0)
            {
                double correction = CalculateLinearCalHelper.GetLinearCalCorrectValue(celsius, CaliData);
                if (!double.IsNaN(correction))
                    e += correction;
            }
            return e;
        }
    }
}
