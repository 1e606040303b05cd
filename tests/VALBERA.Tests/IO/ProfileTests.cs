using System.IO;
using SelreFen.IO.Profile;
using Xunit;

namespace VALBERA.Tests.IO
{
    public class ProfileTests
    {
        [Fact]
        public void AKeyWrittenIsReadBackFromItsFile()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".config");
            try
            {
                Assert.True(new iProfile(file).SetValue("System", "Language", "English"));
                Assert.Equal("English", new iProfile(file).GetValue("System", "Language", "none"));
                Assert.Equal("none", new iProfile(file).GetValue("System", "Theme", "none"));
            }
            finally { File.Delete(file); }
        }
    }
}
