/*
 * Keeps the recovery monitor's settings as static properties backed by the General section of a
 * profile file on the SD card. The first use of any member runs type initialization, which reads
 * every key from that file and falls back to hard-coded defaults. Each setter writes to the file
 * first and updates its cached field only when that write reports success. The getters therefore
 * return what was last loaded or last stored. All properties share one iProfile instance.
 */
using System;
using SelreFen.IO.Profile;
using System.IO;


namespace RecoveryMonitor
{
    public class RecoveryMonitorConfig
    {
        private const String CONFIG_PATH = "\\SD Card\\Autorun\\RecoveryMonitor.Config";

        /// <summary>
        /// Built during type initialization, before the static constructor body runs, so it is
        /// ready for the reads there; every setter writes through this one instance.
        /// </summary>
        static iProfile profile = new iProfile(CONFIG_PATH);
        static iProfile Profile
        {
            get { return RecoveryMonitorConfig.profile; }
        }

        /// <summary>
        /// Every key lives in this one section. iProfile refuses section names with an inner space,
        /// so a new name here must stay a single word.
        /// </summary>
        static readonly string GeneralSection = "General";

        static string _AppName = "VALBERA";
        public static string AppName 
        {
            get { return RecoveryMonitorConfig._AppName; }
            set
            {
                // SetValue returns false when the file is missing or the section name is refused.
                // The field then keeps its old value, so a setter never leaves the field holding a
                // value the write refused. Every setter below follows the same pattern.
                if (Profile.SetValue(GeneralSection, "AppName", value))
                {
                    _AppName = value;
                }
            }
        }

        static string _BootName = "boot_serialport_recovery";
        public static string BootName
        {
            get { return RecoveryMonitorConfig._BootName; }
            set
            {
                if (Profile.SetValue(GeneralSection, "BootName", value))
                {
                    _BootName = value;
                }
            }
        }

        static string _recoveryPath = "\\SD Card\\BackUp\\Recovery\\boot_serialport_recovery.exe";
        public static string RecoveryPath
        {
            get { return RecoveryMonitorConfig._recoveryPath; }
            set
            {
                if (Profile.SetValue(GeneralSection, "RecoveryPath", value))
                {
                    _recoveryPath = value;
                }
            }
        }

        static int _checkWaitTime = 60000;
        public static int CheckWaitTime
        {
            get { return RecoveryMonitorConfig._checkWaitTime; }
            set
            {
                if (Profile.SetValue(GeneralSection, "CheckWaitTime", value))
                {
                    _checkWaitTime = value;
                }
            }
        }

        static bool _isSystemUpdate = false;
        public static bool IsSystemUpdate 
        {
            get { return _isSystemUpdate; }
            set
            {
                // The boxed bool is written through ToString, so true is stored as "True".
                // bool.Parse in the static constructor reads it back because it ignores case.
                if (Profile.SetValue(GeneralSection, "IsSystemUpdate", value))
                {
                    _isSystemUpdate = value;
                }
            }
        }

        static string _binPath = "\\SD Card\\ZipPath\\NK.bin";
        public static string BinPath
        {
            get { return RecoveryMonitorConfig._binPath; }
            set
            {
                if (Profile.SetValue(GeneralSection, "BinPath", value))
                {
                    _binPath = value;
                }
            }
        }

        static string _AutoRunPath = "";
        public static string AutoRunPath
        {
            get { return RecoveryMonitorConfig._AutoRunPath; }
            set
            {
                if (Profile.SetValue(GeneralSection, "AutoRunPath", value))
                {
                    _AutoRunPath = value;
                }
            }
        }

        static UInt16 vendorId;
        public static UInt16 VendorId
        {
            get { return RecoveryMonitorConfig.vendorId; }
            set
            {
                if (Profile.SetValue(GeneralSection, "VendorId", value))
                {
                    vendorId = value;
                }
            }
        }

        static UInt16 productId;
        public static UInt16 ProductId
        {
            get { return RecoveryMonitorConfig.productId; }
            set
            {
                if (Profile.SetValue(GeneralSection, "ProductId", value))
                {
                    productId = value;
                }
            }
        }

        static int rebootCount = 0;
        public static int RebootCount
        {
            get { return rebootCount; }
            set
            {
                if (Profile.SetValue(GeneralSection, "RebootCount", value))
                {
                    rebootCount = value;
                }
            }
        }

        static string _systemVersion = "";
        public static string SystemVersion
        {
            get { return RecoveryMonitorConfig._systemVersion; }
            set
            {
                if (Profile.SetValue(GeneralSection, "SystemVersion", value))
                {
                    _systemVersion = value;
                }
            }
        }

        /// <summary>
        /// When the file exists, each key is read with its default. GetValue adds any absent key to
        /// the file with that default, so after one run the file holds every key read here.
        /// </summary>
        static RecoveryMonitorConfig()
        {
            if (File.Exists(CONFIG_PATH))
            {
                _AppName = profile.GetValue(GeneralSection, "AppName", "VALBERA");
                _BootName = profile.GetValue(GeneralSection, "BootName", "boot_serialport_recovery");
                _recoveryPath = profile.GetValue(GeneralSection, "RecoveryPath", "\\SD Card\\BackUp\\Recovery\\boot_serialport_recovery.exe");
                string tempWaitTime = profile.GetValue(GeneralSection, "CheckWaitTime", "60000");
                // bool.Parse, UInt16.Parse and Int32.Parse throw on malformed text. UInt16.Parse
                // also throws on values above 65535, such as "70000". The exception leaves the
                // static constructor as a TypeInitializationException; only CheckWaitTime is
                // guarded.
                _isSystemUpdate = bool.Parse(profile.GetValue(GeneralSection, "IsSystemUpdate", "false"));
                _binPath = profile.GetValue(GeneralSection, "BinPath", "\\SD Card\\ZipPath\\NK.bin");
                _AutoRunPath = profile.GetValue(GeneralSection, "AutoRunPath", "");
                int tempWaitTimeInt = 0;
                productId = UInt16.Parse(profile.GetValue(GeneralSection, "ProductId", "226"));
                vendorId = UInt16.Parse(profile.GetValue(GeneralSection, "VendorId", "11801"));
                rebootCount = Int32.Parse(Profile.GetValue(GeneralSection, "RebootCount", "0"));
                _systemVersion = Profile.GetValue(GeneralSection, "SystemVersion", "0");

                try
                {
                    // A non-numeric or out-of-range CheckWaitTime is ignored and the 60000 default
                    // stays in place; the stored text itself is left unchanged.
                    tempWaitTimeInt = Int32.Parse(tempWaitTime);
                    _checkWaitTime = tempWaitTimeInt;
                }
                catch
                { 
                }
            }
            else
            {
                // Assigning through the setters writes each default to the file via SetValue. A
                // field changes only if that write succeeds; otherwise it keeps its initializer
                // value.
                AppName = "VALBERA";
                BootName = "boot_serialport_recovery";
                RecoveryPath = "\\SD Card\\BackUp\\Recovery\\boot_serialport_recovery.exe";
                CheckWaitTime = 60000;
                IsSystemUpdate = false;
                BinPath = "\\SD Card\\ZipPath\\NK.bin";
                AutoRunPath = "";
                ProductId = 226;
                VendorId = 11801;
                RebootCount = 0;
            }
        }  
    }
}
