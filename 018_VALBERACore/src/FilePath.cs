using System;
using System.IO;

namespace VALBERA.Core
{
    /// <summary>
    /// The device folders and files the program works in. The program runs from
    /// \FlashDisk\VALBERA; user data lives beside it in \FlashDisk\userdata, measurement records
    /// on the SD card.
    /// </summary>
    public static class FilePath
    {
        private static readonly string StartupPath = Path.GetDirectoryName(typeof(FilePath).Assembly.Location);

        public static readonly string SDCard = @"\SD Card";
        public static readonly string Snapshots = SDCard + @"\Snapshots";
        public static readonly string AppUpdateZipPath = SDCard + @"\Update";

        public static readonly string Waves = StartupPath + @"\Waves";

        public static readonly string UserData = (Path.GetDirectoryName(StartupPath) ?? StartupPath) + @"\userdata";
        public static readonly string Profiles = UserData + @"\Profiles";
        public static readonly string Profiles_Config = Profiles + @"\Config";
        public static readonly string Profiles_Diagnosis = Profiles + @"\Diagnosis";
        public static readonly string Profiles_Task = Profiles + @"\Task";

        public static readonly string Maintenance = UserData + @"\Maintenance";
        public static readonly string CalibrationHistory = Maintenance + @"\CalibrationHistory";

        public static readonly string DataManagement = UserData + @"\DataManagement";

        public static readonly string DataLogger = DataManagement + @"\DataLogger";
        public static readonly string DataLoggerData = DataLogger + @"\Data";
        public static readonly string DataLoggerHeader = DataLogger + @"\Header";
        public static readonly string DataLoggerImage = DataLogger + @"\Image";
        public static readonly string DataLoggerTemp = DataLogger + @"\Temp";
        public static readonly string DataLoggerTempData = DataLoggerTemp + @"\Data.txt";
        public static readonly string DataLoggerTempDataIndex = DataLoggerTemp + @"\DataIndex.txt";
        public static readonly string DataLoggerTempHeader = DataLoggerTemp + @"\Header.json";
        public static readonly string DataLoggerTempImage = DataLoggerTemp + @"\Image.png";

        public static readonly string LeakTest = DataManagement + @"\LeakTest";
        public static readonly string LeakTestData = LeakTest + @"\Data";
        public static readonly string LeakTestHeader = LeakTest + @"\Header";
        public static readonly string LeakTestImage = LeakTest + @"\Image";

        public static readonly string AirTightness = DataManagement + @"\AirTightness";
        public static readonly string AirTightnessData = AirTightness + @"\Data";
        public static readonly string AirTightnessHeader = AirTightness + @"\Header";
        public static readonly string AirTightnessImage = AirTightness + @"\Image";
        public static readonly string AirTightnessTemp = AirTightness + @"\Temp";
        public static readonly string AirTightnessTempData = AirTightnessTemp + @"\Data.txt";
        public static readonly string AirTightnessTempHeader = AirTightnessTemp + @"\Header.json";
        public static readonly string AirTightnessTempImage = AirTightnessTemp + @"\Image.png";

        public static readonly string SafetyValveTest = DataManagement + @"\SafetyValveTest";
        public static readonly string SafetyValveTestData = SafetyValveTest + @"\Data";
        public static readonly string SafetyValveTestHeader = SafetyValveTest + @"\Header";
        public static readonly string SafetyValveTestImage = SafetyValveTest + @"\Image";

        public static readonly string MultiChannelTester = DataManagement + @"\MultiChannelTester";
        public static readonly string MultiChannelTesterHeaders = MultiChannelTester + @"\Headers";
    }
}
