/*
 * Holds the result of scanning one service folder. For each module it keeps an update flag, the
 * chosen firmware and hardware version texts, and the package file path, plus the folder itself.
 * The static Local fields hold the installed versions that VersionHelper.GetVersions reads as its
 * comparison baseline. They must be filled before that call, and every instance shares them.
 */
namespace App.Updater
{
    public class ServiceVersionInfo
    {
        /// <summary>
        /// Root folder that was scanned, copied from the argument to GetVersions. Module subfolders
        /// such as CDP or EM sit directly beneath it.
        /// </summary>
        public string ServicePath;
        public bool IsAppUpdate;
        /// <summary>
        /// Null when there is no Application folder, "N/A" when the folder has no executable, and
        /// empty when the executable's version could not be read.
        /// </summary>
        public string AppVersion;
        public bool IsCDPAModuleUpdate;
        public bool IsCDPBModuleUpdate;
        public string CDPAModuleFWVersion;
        public string CDPBModuleFWVersion;
        public string CDPAModuleFilePath;
        public string CDPBModuleFilePath;
        public bool IsESModuleUpdate;
        public string ESModuleFWVersion;
        public string ESModuleHWVersion;
        public string ESModuleFilePath;
        public bool IsEMModuleUpdate;
        public string EMModuleFWVersion;
        public string EMModuleHWVersion;
        public string EMModuleFilePath;
        public bool IsTMSModuleUpdate;
        public string TMSModuleFWVersion;
        public string TMSModuleHWVersion;
        public string TMSModuleFilePath;
        public bool IsACMModuleUpdate;
        public string ACMModuleFWVersion;
        public string ACMModuleHWVersion;
        public string ACMModuleFilePath;
        public bool IsExtCCAModuleUpdate;
        public string ExtCCAModuleFWVersion;
        public string ExtCCAModuleHWVersion;
        public bool IsExtCCBModuleUpdate;
        public string ExtCCBModuleFWVersion;
        public string ExtCCBModuleHWVersion;
        /// <summary>
        /// This one path serves both ExtCC sides. The A and B fields differ only in their version
        /// texts and flags.
        /// </summary>
        public string ExtCCModuleFilePath;
        public bool IsExtCOAModuleUpdate;
        public string ExtCOAModuleFWVersion;
        public string ExtCOAModuleHWVersion;
        public bool IsExtCOBModuleUpdate;
        public string ExtCOBModuleFWVersion;
        public string ExtCOBModuleHWVersion;
        /// <summary>
        /// Shared by both ExtCO sides, in the same way as the ExtCC path above.
        /// </summary>
        public string ExtCOModuleFilePath;

        public static string LocalAppVersion;
        /// <summary>
        /// CDP keeps a single installed version per side, with no separate hardware version, unlike
        /// the modules below.
        /// </summary>
        public static string LocalCDPAModuleVersion;
        public static string LocalCDPBModuleVersion;
        public static string LocalEMModuleFWVersion;
        public static string LocalEMModuleHWVersion;
        public static string LocalESModuleFWVersion;
        public static string LocalESModuleHWVersion;
        public static string LocalTMSModuleFWVersion;
        public static string LocalTMSModuleHWVersion;
        public static string LocalACMModuleFWVersion;
        public static string LocalACMModuleHWVersion;
        public static string LocalExtCCAModuleFWVersion;
        public static string LocalExtCCAModuleHWVersion;
        public static string LocalExtCCBModuleFWVersion;
        public static string LocalExtCCBModuleHWVersion;
        public static string LocalExtCOAModuleFWVersion;
        public static string LocalExtCOAModuleHWVersion;
        public static string LocalExtCOBModuleFWVersion;
        public static string LocalExtCOBModuleHWVersion;
    }
}
