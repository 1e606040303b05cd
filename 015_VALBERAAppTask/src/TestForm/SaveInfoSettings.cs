/*
 * Keeps static save-time values (temperature, its unit id, humidity and a save type) backed by
 * SaveInfo.config in the task profile folder, section "General". The static constructor loads all
 * four once, falling back to 20, 1001, 45 and 0 when a key is absent. Each setter writes to the
 * profile only when the value actually changes.
 */
using SelreFen.IO.Profile;

namespace VALBERA.App.Task.TestForm
{
    public class SaveInfoSettings
    {
        static iProfile _profile = null;
        /// <summary>
        /// The profile object is created on the first access and then reused by every later read
        /// and write.
        /// </summary>
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format("{0}\\SaveInfo.config", Core.FilePath.Profiles_Task));
                }
                return _profile;
            }
        }

        static readonly string GeneralSection = "General";

        private static double _temperature;
        public static double Temperature
        {
            get { return _temperature; }
            set
            {
                // Skipping equal values avoids needless profile writes. Because the static
                // constructor sets fields directly, loading never writes back.
                if (_temperature != value)
                {
                    _temperature = value;
                    Profile.SetValue(GeneralSection, "Temperature", value);
                }
            }
        }

        private static int _temUnitID;
        public static int TemUnitID
        {
            get { return _temUnitID; }
            set
            {
                if (_temUnitID != value)
                {
                    _temUnitID = value;
                    Profile.SetValue(GeneralSection, "TemUnitID", value);
                }
            }
        }


        private static double _humidity;
        public static double Humidity
        {
            get { return _humidity; }
            set
            {
                if (_humidity != value)
                {
                    _humidity = value;
                    Profile.SetValue(GeneralSection, "Humidity", value);
                }
            }
        }

        private static int _saveType;
        public static int SaveType
        {
            get { return _saveType; }
            set
            {
                if (_saveType != value)
                {
                    _saveType = value;
                    Profile.SetValue(GeneralSection, "SaveType", value);
                }
            }
        }


        /// <summary>
        /// Runs once before the first use of any member. If a stored value fails to parse, that
        /// field and every field after it keep the default 0, and the exception is swallowed.
        /// double.Parse uses the current culture's number format.
        /// </summary>
        static SaveInfoSettings()
        {
            try
            {
                _temperature = double.Parse(Profile.GetValue(GeneralSection, "Temperature", "20"));
                _temUnitID = int.Parse(Profile.GetValue(GeneralSection, "TemUnitID", "1001"));
                _humidity = double.Parse(Profile.GetValue(GeneralSection, "Humidity", "45"));
                _saveType = int.Parse(Profile.GetValue(GeneralSection, "SaveType", "0"));
            }
            catch
            {

            }
        }
    }
}
