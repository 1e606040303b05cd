using System;
using SelreFen.IO.Profile;
using SelreFen.OS;

namespace VALBERA.Core.Settings
{
    /// <summary>
    /// The protocol chosen for each external port (0 Selmetra, 1 Adaptive, 2 Ametek APM), kept in
    /// ExtSelmetraConfig.config like SerialClientConfig's settings.
    /// </summary>
    public class ExtSelmetraConfig
    {
        static iProfile _profile = null;
        static object syncObject = new object();
        static readonly string GeneralSection = "General";

        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    lock (syncObject)
                    {
                        if (_profile == null)
                            _profile = new iProfile(string.Format("{0}\\ExtSelmetraConfig.config", FilePath.Profiles_Config));
                    }
                }
                return _profile;
            }
        }

        static int extPA = 1;
        public static int ExtPA
        {
            get { return extPA; }
            set { extPA = value; Profile.SetValue(GeneralSection, "ExtPA", extPA); }
        }

        static int extPB = 1;
        public static int ExtPB
        {
            get { return extPB; }
            set { extPB = value; Profile.SetValue(GeneralSection, "ExtPB", extPB); }
        }

        static ExtSelmetraConfig()
        {
            if (!Utility.IsDesignTime)
            {
                try
                {
                    extPA = int.Parse(Profile.GetValue(GeneralSection, "ExtPA", "1"));
                    extPB = int.Parse(Profile.GetValue(GeneralSection, "ExtPB", "1"));
                }
                catch (Exception) { }
            }
        }
    }
}
