/*
 * Estimates a 24-hour leakage volume from a drop in absolute pressure over Kelvin temperature.
 * SetStartValue must be called first; it fixes the volume and the starting state.
 */
namespace VALBERA.App.DataLogger.Tool
{
    public class AirTightnessCalc
    {
        private double startPressure = 0;

        private double startTemperature = 0;

        private double startAtm = 0;

        private double airVoluem = 0;

        private double startValue = 0;

        public AirTightnessCalc()
        {
        }


        public void SetStartValue(double airVoluem, double startPressure, double startTemperature, double startAtm)
        {
            this.airVoluem = airVoluem;
            this.startPressure = startPressure;
            this.startTemperature = startTemperature;
            this.startAtm = startAtm;
            this.startValue = Calc(startPressure, startTemperature, startAtm);
        }

        /// <summary>
        /// 获取气密性
        /// </summary>
        /// <returns>单位 m3/24h</returns>
        public double GetAirTightness(int hour, double endPressure, double endTemperature, double endAtm)
        {
            // Scales the drop by the volume, Atm0 and 24 / hour; for example, hour 12 doubles a
            // 12-hour loss. An hour of 0 makes that factor infinite instead of throwing.
            return airVoluem * (startValue - Calc(endPressure, endTemperature, endAtm)) * Atm0 * (24.0d / hour);
        }

        /// <summary>
        /// (P + ATM) / (TT + T)
        /// </summary>
        private double Calc(double pressure, double temperature, double atm)
        {
            return (pressure + atm) / (TTOK + temperature);
        }

        private const int TTOK = 273;

        private const double Atm0 = 2930;
    }
}
