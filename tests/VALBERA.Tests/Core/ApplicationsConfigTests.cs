using SelreFen.IO.Profile;
using VALBERA.Core;
using VALBERA.Core.Settings;
using Xunit;

namespace VALBERA.Tests.Core
{
    public class ApplicationsConfigTests
    {
        [Fact]
        public void AnAppSwitchedOffInApplicationsSettingIsHiddenAndOthersShow()
        {
            iProfile profile = new iProfile(string.Format(@"{0}\Applications.setting", FilePath.Profiles));
            profile.SetValue("Applications", "VALBERA.App.DataLogger", false);
            profile.SetValue("Applications", "VALBERA.App.SensorLibrary", "off");
            try
            {
                Assert.False(ApplicationsConfig.DataLoggerEnable);
                Assert.True(ApplicationsConfig.SensorLibraryEnable);
                Assert.True(ApplicationsConfig.GetAppVisible("VALBERA.App.NotListed"));
            }
            finally
            {
                profile.DeleteKey("Applications", "VALBERA.App.DataLogger");
                profile.DeleteKey("Applications", "VALBERA.App.SensorLibrary");
            }
        }
    }
}
