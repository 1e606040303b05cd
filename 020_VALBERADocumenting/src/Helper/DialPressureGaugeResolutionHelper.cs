using System;
using System.Collections.Generic;
using SelreFen.Conversion;

namespace VALBERA.Documenting.Helper
{
    /// <summary>
    /// The scale divisions a dial pressure gauge may have: the values 1, 2 and 5 times a power of
    /// ten that lie between a fifth of the gauge's permissible error (accuracy in percent of its
    /// span) and the permissible error itself. The default is the largest of them.
    /// </summary>
    public class DialPressureGaugeResolutionHelper
    {
        private static readonly DialPressureGaugeResolutionHelper instance = new DialPressureGaugeResolutionHelper();

        public static DialPressureGaugeResolutionHelper Instance
        {
            get { return instance; }
        }

        private DialPressureGaugeResolutionHelper()
        {
        }

        /// <summary>
        /// The divisions that fit a span and an accuracy, smallest first, keyed by their text;
        /// none for a span or accuracy that is not above zero.
        /// </summary>
        public Dictionary<string, double> GetDefaultResolutionDictionary(double span, double accuracy)
        {
            Dictionary<string, double> divisions = new Dictionary<string, double>();
            double error = Math.Abs(span) * accuracy / 100.0;
            if (double.IsNaN(error) || double.IsInfinity(error) || error <= 0)
                return divisions;
            int exponent = (int)Math.Floor(Math.Log10(error / 5.0));
            for (int e = exponent; e <= exponent + 1; e++)
            {
                foreach (double step in new double[] { 1, 2, 5 })
                {
                    double division = Math.Round(step * Math.Pow(10, e), 10);
                    if (division >= error / 5.0 - 1e-12 && division <= error + 1e-12)
                    {
                        string text = TextConverter.Format(division, Math.Max(0, -e), false);
                        if (!divisions.ContainsKey(text))
                            divisions.Add(text, division);
                    }
                }
            }
            return divisions;
        }

        /// <summary>
        /// The largest division that fits; false, with resolution 0, when none does.
        /// </summary>
        public bool GetDefaultResolution(double span, double accuracy, out double resolution)
        {
            resolution = 0;
            foreach (double division in GetDefaultResolutionDictionary(span, accuracy).Values)
                resolution = Math.Max(resolution, division);
            return resolution > 0;
        }
    }
}
