// Stand-in for the main board's BMP388 barometer chip and the calibration data stored beside it.
// It reads as a chip at sea-level standard atmosphere and 25 C with no calibration data stored;
// no hardware is touched.
namespace VALBERA.Core.Platform.BMP
{
    public static class BMP388Driver
    {
        /// <summary>The BMP388's identification register value; 0 means no chip answered.</summary>
        public static byte ChipId { get { return 0x50; } }
    }

    public static class BMP388
    {
        private const float AtmosphereKPa = 101.325f;
        private const float TemperatureC = 25f;

        public static bool Initialize() { return BMP388Driver.ChipId != 0; }

        /// <summary>No calibration data is stored, so the readings go uncorrected.</summary>
        public static bool CaliDataExist { get { return false; } }
        public static bool CaliDataNormal { get { return false; } }

        public static string GetSerialnumber() { return string.Empty; }

        /// <summary>No calibration is stored for any role, so there is none to read.</summary>
        public static bool ReadSinglePointCalibrationData(SelreFen.Application.Core.CalibrationRole role, out BMPCalibrationPointData data)
        {
            data = null;
            return false;
        }

        public static bool ReadMultiPointCalibrationData(SelreFen.Application.Core.CalibrationRole role, out BMPCalibrationPointData data)
        {
            data = null;
            return false;
        }

        /// <summary>The day a calibration was made; all 0 without one.</summary>
        public static void ReadCalibrationDate(BMPCalibrationPointData data, out int year, out int month, out int day)
        {
            year = data == null ? 0 : data.Year;
            month = data == null ? 0 : data.Month;
            day = data == null ? 0 : data.Day;
        }

        /// <summary>
        /// The raw pressure, the pressure after the calibration correction, the correction's
        /// multiplier and offset, the resulting atmosphere (all kPa) and the temperature (C).
        /// </summary>
        public static bool ReadValue(out float raw, out float produce, out float multi, out float offset, out float atm, out float temperature)
        {
            raw = AtmosphereKPa;
            multi = 1f;
            offset = 0f;
            produce = raw * multi + offset;
            atm = produce;
            temperature = TemperatureC;
            return true;
        }
    }
}
