namespace VALBERA.Diagnosis.MainBoard
{
    /// <summary>
    /// What the power-on diagnosis found on the main board: SD card, Bluetooth module, barometer
    /// and its calibration data, and the AC current module.
    /// </summary>
    public class MainBoardPowerOnLiveData
    {
        public string BleVersion { get; set; }
        public bool SdCardExist { get; set; }
        public bool SdCardNormal { get; set; }
        public bool Bmp388Exist { get; set; }
        public bool Bmp388CaliExist { get; set; }
        public bool Bmp388CaliNormal { get; set; }
        public bool ACMModuleOnline { get; set; }
    }
}
