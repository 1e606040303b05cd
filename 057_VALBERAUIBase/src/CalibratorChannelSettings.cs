/*
 * Keeps two channel function types as process-wide static settings backed by a profile file. The
 * static constructor loads both from the General section the first time the class is used. Each
 * setter writes a changed value straight back to the file, so the fields and the file stay in
 * step.
 */
using SelreFen.IO.Profile;
using VALBERA.Core;

namespace VALBERA.UI.Base
{
    public class CalibratorChannelSettings
    {
        private static iProfile _profile = null;
        private static iProfile Profile
        {
            get {
                // The profile object is created on first access, which is normally inside the
                // static constructor, and is then reused by both setters.
                if (_profile == null)
                {
                    _profile = new iProfile(FilePath.Profiles_Config + "\\CalibratorSettings.Config");
                }
                return _profile; 
            }
        }

        private readonly static string General = "General";

        private static VALBERA.Module.Base.FunctionType _mChannelType = VALBERA.Module.Base.FunctionType.GaugePressure;

        public static VALBERA.Module.Base.FunctionType MChannelType
        {
            get { return CalibratorChannelSettings._mChannelType; }
            set { 
                // Only a real change is written, so assigning the current value leaves the file
                // untouched.
                if (CalibratorChannelSettings._mChannelType != value) 
                {
                    CalibratorChannelSettings._mChannelType = value;
                    CalibratorChannelSettings.Profile.SetValue(General, "MChannelType", (int)value);
                }
            }
        }

        private static VALBERA.Module.Base.FunctionType _sChannelType = VALBERA.Module.Base.FunctionType.SCurrent;
        public static VALBERA.Module.Base.FunctionType SChannelType
        {
            get { return CalibratorChannelSettings._sChannelType; }
            set { 
                if (CalibratorChannelSettings._sChannelType != value) {
                    CalibratorChannelSettings._sChannelType = value;
                    CalibratorChannelSettings.Profile.SetValue(General, "SChannelType", (int)value);
                }
            }
        }

        static CalibratorChannelSettings()
        {
            try
            {
                // Field initializers run before this body, so a parse failure leaves the
                // initializer defaults in place. If this first parse throws, SChannelType is never
                // read from the file.
                _mChannelType = (VALBERA.Module.Base.FunctionType)int.Parse(Profile.GetValue(General, "MChannelType", "1"));
                _sChannelType = (VALBERA.Module.Base.FunctionType)int.Parse(Profile.GetValue(General, "SChannelType", "21"));
            }
            catch
            {
            }
        }
    }
}
