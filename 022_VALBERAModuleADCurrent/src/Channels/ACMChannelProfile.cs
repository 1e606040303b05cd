/*
 * Keeps the ACM channel's PV setting and default measure type in static fields. Both are loaded
 * once from the ACM section of ACMSettings.Config under the profiles folder and written back
 * whenever a setter changes a value. ACMConfig joins both into a new ACMConfig object on each read
 * and splits an assigned one back into the two settings.
 */
using SelreFen.IO.Profile;
using VALBERA.Core;

namespace VALBERA.Module.ADCurrent.Channels
{
    public class ACMChannelProfile
    {
        static iProfile _profile = null;

        /// <summary>
        /// The profile object is created on first access, which is the static constructor's first
        /// read.
        /// </summary>
        static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format("{0}\\ACMSettings.Config", FilePath.Profiles_Config));
                }
                return ACMChannelProfile._profile;
            }
        }

        static int _PVSetting = 1;
        static VALBERA.Module.ChannelConfigs.ACMType _MeasureType = 0;
        static readonly string ACM_Module = "ACM";
        static ACMChannelProfile()
        {
            try
            {
                // If reading or parsing throws, the empty catch keeps the initializer values 1 and
                // 0; a failure on PVSetting also skips the measure-type read.
                _PVSetting = int.Parse(Profile.GetValue(ACM_Module, "PVSetting", "2"));
                _MeasureType = (VALBERA.Module.ChannelConfigs.ACMType)int.Parse(Profile.GetValue(ACM_Module, "DefaultMeasureType", "0"));
            }
            catch { }
        }

        public static int PVSetting
        {
            get { return _PVSetting; }
            set
            {
                // The profile is written only when the value changes, so assigning the same value
                // does no file write.
                if (_PVSetting != value)
                {
                    _PVSetting = value;
                    Profile.SetValue(ACM_Module, "PVSetting", value);
                }
            }
        }


        public static VALBERA.Module.ChannelConfigs.ACMType DefaultMeasureType
        {
            get { return ACMChannelProfile._MeasureType; }
            set
            {
                if (ACMChannelProfile._MeasureType != value)
                {
                    ACMChannelProfile._MeasureType = value;
                    Profile.SetValue(ACM_Module, "DefaultMeasureType", (int)value);
                }
            }
        }

        public static ChannelConfigs.ACMConfig ACMConfig
        {
            // A new ACMConfig is built on every get, so changing the returned object does not
            // change the stored settings until it is assigned back.
            get { return new ChannelConfigs.ACMConfig((VALBERA.Module.ChannelConfigs.ACMPV)PVSetting, _MeasureType); }
            set
            {
                // A null assignment is ignored; otherwise each part goes through its own property,
                // which persists only what differs.
                if (value != null)
                {
                    if ((int)value.PVSetting != PVSetting)
                        PVSetting = (int)value.PVSetting;

                    if (value.ACMtype != DefaultMeasureType)
                        DefaultMeasureType = value.ACMtype;
                }
            }
        }
    }
}
