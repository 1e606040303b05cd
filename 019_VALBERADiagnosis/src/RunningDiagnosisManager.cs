using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using SelreFen.Application.ExceptionV2;
using SelreFen.IO.Profile;
using VALBERA.Core;
using VALBERA.Diagnosis.Log;

namespace VALBERA.Diagnosis
{
    /// <summary>
    /// The running diagnosis: the options the diagnosis items raise their faults with, the
    /// fault log they are written to, and the background run of the registered items.
    /// </summary>
    public static class RunningDiagnosisManager
    {
        private const string GeneralSection = "General";
        /// <summary>
        /// How many backups of log.txt are kept, and the size at which log.txt is rolled.
        /// </summary>
        private const int LogFileNum = 2;
        private const long LogFileSize = 200 * 1024;

        private static readonly string _logDirectoryPath = FilePath.Profiles_Diagnosis + @"\Log";
        private static DiagnosisLogger _logger;
        private static List<int> _fakeCodes;

        /// <summary>
        /// The folder of the fault log (log.txt and its backups).
        /// </summary>
        public static string LogDirectoryPath
        {
            get { return _logDirectoryPath; }
        }

        /// <summary>
        /// A fault that is written to the fault log.
        /// </summary>
        public static readonly TExceptionOption LogOption = TExceptionOption.Log;

        /// <summary>
        /// A fault that is listed in the diagnosis center and written to the fault log.
        /// </summary>
        public static readonly TExceptionOption DiagnosisOption = TExceptionOption.Diagnosis | TExceptionOption.Log;

        /// <summary>
        /// A fault that is shown to the user at once and written to the fault log.
        /// </summary>
        public static readonly TExceptionOption ProptAndLogOption = TExceptionOption.Prompt | TExceptionOption.Log;

        /// <summary>
        /// The fault log; created on first use.
        /// </summary>
        public static DiagnosisLogger Logger
        {
            get
            {
                if (_logger == null)
                    _logger = DiagnosisLogManager.GetLogger(_logDirectoryPath, LogFileNum, LogFileSize, true);
                return _logger;
            }
        }

        /// <summary>
        /// Starts the running diagnosis: the main board's periodic items are registered and the
        /// registered items run in the background from now on.
        /// </summary>
        public static void InitialRunningDiagnosis()
        {
            // MainBoardMapping's static constructor builds and registers the main board's items.
            RuntimeHelpers.RunClassConstructor(typeof(MainBoardMapping).TypeHandle);
            DiagnosisManager.Logger = Logger;
            DiagnosisManager.Start();
        }

        /// <summary>
        /// Whether the reading for a fault code is to be taken as failed, so that the fault can
        /// be raised without the hardware fault. The codes are listed, comma separated, under
        /// FakeCodes in DiagnosisSettings.config.
        /// </summary>
        public static bool IsFake(int code)
        {
            if (_fakeCodes == null)
            {
                List<int> codes = new List<int>();
                try
                {
                    iProfile profile = new iProfile(string.Format("{0}\\DiagnosisSettings.config", FilePath.Profiles_Diagnosis));
                    foreach (string text in profile.GetValue(GeneralSection, "FakeCodes", "").Split(','))
                    {
                        int value;
                        if (int.TryParse(text.Trim(), out value))
                            codes.Add(value);
                    }
                }
                catch (Exception)
                {
                }
                _fakeCodes = codes;
            }
            return _fakeCodes.Contains(code);
        }

        /// <summary>
        /// Clears the fault log. A manufacture reset (true) also removes the diagnosis settings.
        /// </summary>
        public static void FactoryClearLog(bool manufacture)
        {
            Logger.Clear();
            if (manufacture)
            {
                string settings = string.Format("{0}\\DiagnosisSettings.config", FilePath.Profiles_Diagnosis);
                if (File.Exists(settings))
                    File.Delete(settings);
                _fakeCodes = null;
            }
        }
    }
}
