namespace VALBERA.Core.Platform.BMP
{
    /// <summary>
    /// A barometer calibration as stored beside the chip: the reference pressures and what the
    /// barometer measured at them (kPa), the day it was made, and the flag 0x3C that marks the
    /// record as written.
    /// </summary>
    public class BMPCalibrationPointData
    {
        /// <summary>
        /// The value of Flag on a written record.
        /// </summary>
        public const byte ValidFlag = 0x3C;

        public byte Flag { get; set; }
        public float[] RefValues { get; set; }
        public float[] MeaValues { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
    }
}
