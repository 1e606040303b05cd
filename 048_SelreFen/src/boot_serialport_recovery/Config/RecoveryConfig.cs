using System;
using System.IO;
using SelreFen.IO.Profile;

namespace boot_serialport_recovery.Config
{
    /// <summary>
    /// The recovery tool's settings, read once from the [General] section of Recovery.config
    /// beside the exe (the shell copies both to \SD Card\BackUp\Recovery). A key that is missing
    /// is written with its default.
    /// </summary>
    public class RecoveryConfig
    {
        private const string CONFIG_NAME = "Recovery.config";

        static readonly string GeneralSection = "General";

        /// <summary>The application's USB vendor id, set again after a recovery.</summary>
        public static ushort Vid { get; private set; }

        /// <summary>The application's USB product id, set again after a recovery.</summary>
        public static ushort Pid { get; private set; }

        /// <summary>The application package (zip) on the SD card.</summary>
        public static string AppPackageSDPath { get; private set; }

        /// <summary>The application package (zip) on a USB disk.</summary>
        public static string AppPackageUsbFlashPath { get; private set; }

        /// <summary>The folder the package is extracted into, holding the boot_a and boot_b slots.</summary>
        public static string AppInstallPath { get; private set; }

        /// <summary>
        /// Where the backed-up data (\SD Card\BackUp\data) goes back: the program's profile folder,
        /// userdata\Profiles beside its boot slots, which the program backs up at its start.
        /// </summary>
        public static string DataBackUpTargetPath { get; private set; }

        /// <summary>"path [argument]" run after a recovery; empty runs nothing.</summary>
        public static string AppInitCommand { get; private set; }

        public static bool SDCardVisable { get; private set; }

        public static bool UsbFlashDiskVisable { get; private set; }

        public static bool UsbSerialportVisable { get; private set; }

        static RecoveryConfig()
        {
            iProfile profile = new iProfile(Path.Combine(SelreFen.OS.Utility.StartupPath, CONFIG_NAME));
            // The default identity is the application's own (vendor 0x2E29), as RecoveryMonitor
            // restores it.
            Vid = ushort.Parse(profile.GetValue(GeneralSection, "Vid", "11801"));
            Pid = ushort.Parse(profile.GetValue(GeneralSection, "Pid", "226"));
            AppPackageSDPath = profile.GetValue(GeneralSection, "AppPackageSDPath", "\\SD Card\\BackUp\\Recovery\\VALBERA.zip");
            AppPackageUsbFlashPath = profile.GetValue(GeneralSection, "AppPackageUsbFlashPath", "\\Hard Disk\\VALBERA.zip");
            AppInstallPath = profile.GetValue(GeneralSection, "AppInstallPath", "\\FlashDisk\\VALBERA");
            DataBackUpTargetPath = profile.GetValue(GeneralSection, "DataBackUpTargetPath", "\\FlashDisk\\VALBERA\\userdata\\Profiles");
            AppInitCommand = profile.GetValue(GeneralSection, "AppInitCommand", "");
            SDCardVisable = bool.Parse(profile.GetValue(GeneralSection, "SDCardVisable", "true"));
            UsbFlashDiskVisable = bool.Parse(profile.GetValue(GeneralSection, "UsbFlashDiskVisable", "true"));
            UsbSerialportVisable = bool.Parse(profile.GetValue(GeneralSection, "UsbSerialportVisable", "true"));
        }
    }
}
