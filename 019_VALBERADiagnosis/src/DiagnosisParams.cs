/*
 * Holds the fixed voltage limits that the main-board checks compare readings against, plus one
 * persisted setting: a notification roll-backup index kept in a profile file under the diagnosis
 * profiles folder. The index is read once when the class is first used and written back only when
 * it changes.
 */
namespace VALBERA.Diagnosis
{
    using VALBERA.Core;
    using VALBERA.Core.Settings;
    using VALBERA.Diagnosis.Type;
    using SelreFen.IO.Profile;
    using System;
    using System.Runtime.CompilerServices;

    public class DiagnosisParams
    {
        private static readonly string GeneralSection = "General";
        private static readonly string MainBoardSection = "Main";
        /// <summary>
        /// Static field initialisers run before the static constructor, so this path is set before
        /// the constructor's first profile read.
        /// </summary>
        private static string _diagnosisParamsPath = string.Format("{0}\\DiagnosisSettings.config", FilePath.Profiles_Diagnosis);
        private static int _NotificationRollBackupIndex = 0;
        /// <summary>
        /// Each Low/High pair bounds one reading; where MainBoardMapping uses a pair, both ends are
        /// inclusive, so 20 and 28 both pass for this range.
        /// </summary>
        public static readonly float MB24VOnLowLimit = 20f;
        public static readonly float MB24VOnHighLimit = 28f;
        public static readonly float MB24VOffLowLimit = -2f;
        public static readonly float MB24VOffHighLimit = 2f;
        public static readonly float MB2_55VLowLimit = 2f;
        public static readonly float MB2_55VHighLimit = 3f;
        public static readonly float MBN2_55VLowLimit = -3f;
        public static readonly float MBN2_55VHighLimit = -2f;
        public static readonly float MBUSBVLowLimit = 3.3f;
        public static readonly float MBUSBVHighLimit = 4.5f;
        public static readonly float BACKLIGHTLowLimit = 11f;
        public static readonly float BACKLIGHTHighLimit = 18f;
        public static readonly float SYSTEMELECTRICLowLimit = 3f;
        public static readonly float SYSTEMELECTRICHighLimit = 6f;
        public static readonly float EXPERT75VLowLimit = 6f;
        public static readonly float EXPERT75VHighLimit = 9f;
        private static iProfile _profile = null;

        static DiagnosisParams()
        {
            try
            {
                // A missing key yields the default "0"; text that is not an integer makes Parse
                // throw, which is swallowed, leaving the index at 0.
                _NotificationRollBackupIndex = int.Parse(Profile.GetValue(GeneralSection, "NotificationRollBackupIndex", "0"));
            }
            catch (Exception)
            {
            }
        }

        private static iProfile Profile
        {
            get
            {
                // Created on first access and then reused, so every read and write goes through
                // one iProfile instance.
                if (_profile == null)
                {
                    _profile = new iProfile(_diagnosisParamsPath);
                }
                return _profile;
            }
        }

        public static int NotificationRollBackupIndex
        {
            get
            {
                return _NotificationRollBackupIndex;
            }
            set
            {
                // Assigning the current value again does no profile write.
                if (_NotificationRollBackupIndex != value)
                {
                    _NotificationRollBackupIndex = value;
                    Profile.SetValue(GeneralSection, "NotificationRollBackupIndex", value);
                }
            }
        }
    }
}
