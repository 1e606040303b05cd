/*
 * Keeps the recovery monitor's settings as static properties, each tagged with its key in the
 * auoRecovery.ini mapping. Program sets the update fields before a reboot and reads them at the
 * next start to choose between flashing, launching the app or watching it.
 */
namespace RecoveryMonitor
{
    using SelreFen.IO.Profile;

    /// <summary>
    /// config class
    /// </summary>
    [IniMapping("auoRecovery.ini")]
    public class RecoveryMonitorConfig
    {
        /// <summary>
        /// indicate whether update or not
        /// </summary>
        [iProfileKey(Key = "IsSystemUpdate")]
        public static bool IsSystemUpdate { get; set; }

        /// <summary>
        /// Set to 2 before an update and lowered before each flash attempt, which runs only while
        /// it is above zero.
        /// </summary>
        [iProfileKey(Key = "RebootCount")]
        public static int RebootCount { get; set; }

        [iProfileKey(Key = "VendorId")]
        public static ushort VendorId { get; set; }

        [iProfileKey(Key = "ProductId")]
        public static ushort ProductId { get; set; }

        [iProfileKey(Key = "AutoRunPath")]
        public static string AutoRunPath { get; set; }

        [iProfileKey(Key = "BinPath")]
        public static string BinPath { get; set; }

        /// <summary>
        /// Milliseconds Main waits on the start semaphore before checking processes.
        /// </summary>
        [iProfileKey(Key = "CheckWaitTime")]
        public static int CheckWaitTime { get; set; }
        [iProfileKey(Key = "SystemVersion")]
        public static string SystemVersion { get; set; }

        [iProfileKey(Key = "AppName")]
        public static string AppName { get; set; }

        [iProfileKey(Key = "BootName")]
        public static string BootName { get; set; }

        [iProfileKey(Key = "RecoveryPath")]
        public static string RecoveryPath { get; set; }

        /// <summary>
        /// Properties not set here start as zero or false.
        /// </summary>
        static RecoveryMonitorConfig()
        {
            CheckWaitTime = 5000;
            AppName = "ExecutionEngine.exe";
            BootName = "IOBoot.exe";
            SystemVersion = string.Empty;
            BinPath = string.Empty;
            RecoveryPath = "\\Program Files\\RecoveryMonitor\\recItemplorer.exe";
            AutoRunPath = string.Empty;
        }
    }
}
