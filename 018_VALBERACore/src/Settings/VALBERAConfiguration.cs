/*
 * Holds one process-wide 16-bit unsigned maximum volume, stored in the System section of a host
 * profile file. The setter writes to the file only on change, and the static constructor loads the
 * value once.
 */
namespace VALBERA.Core.Settings
{
    using SelreFen.IO.Profile;

    public class VALBERAConfiguration
    {
        // VOLUME_MAX
        private const ushort VOLUME_MAX_DEFAULT = 65535;
        private static iProfile _profile = null;
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format(@"{0}\VALBERA.Configuration.Host", FilePath.Profiles));
                }
                return _profile;
            }
        }
        private static readonly string SystemConfiguratoinSection = "System";
        private static ushort _VolumeMax = VOLUME_MAX_DEFAULT;
        public static ushort VolumeMax
        {
            get { return _VolumeMax; }
            set
            {
                if (_VolumeMax != value)
                {
                    _VolumeMax = value;
                    Profile.SetValue(SystemConfiguratoinSection, "VolumeMax", _VolumeMax);
                }
            }
        }

        static VALBERAConfiguration()
        {
            try
            {
                // ushort.Parse throws on text that is not a number or is outside 0 to 65535, such
                // as "70000" or "-1". The catch then keeps the default 65535.
                _VolumeMax = ushort.Parse(Profile.GetValue(SystemConfiguratoinSection, "VolumeMax", VOLUME_MAX_DEFAULT.ToString()));
            }
            catch 
            {
            }
        }
    }
}
