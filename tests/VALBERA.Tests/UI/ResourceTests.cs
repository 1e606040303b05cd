using System.IO;
using SelreFen.Resources.Strings;
using VALBERA.Resources;
using Xunit;

namespace VALBERA.Tests.UI
{
    [Collection("UI")]
    public class ResourceTests
    {
        [Fact]
        public void TheShippedEnglishFileGivesAKeyItsText()
        {
            StringResource english = StringsManager.LoadStringResourceInfo("en-US");
            Assert.Equal("English", english.NativeName);
            Assert.Equal("Data Management", english.GetString("Setup_DataManagement"));
        }

        [Fact]
        public void AStringKeyResolvesFromTheLanguageFileAndFallsBackToTheKey()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(root);
            try
            {
                File.WriteAllText(Path.Combine(root, "en-US.xml"),
                    "<LangData><PID>1033</PID><EnglishName>English</EnglishName><NativeName>English</NativeName>" +
                    "<Dictionary><LangItem><k>Task_Title</k><v>Tasks</v></LangItem></Dictionary></LangData>");
                var manager = new StringResourceManager(root);
                Assert.Equal("Task_Title", manager.GetString("Task_Title"));
                manager.SetCurrentLanguage("fr-FR");
                Assert.Null(manager.CurrentStringResource);
                manager.SetCurrentLanguage("en-US");
                Assert.Equal("Tasks", manager.GetString("Task_Title"));
                Assert.Equal("Services_Calibration", manager.GetString("Services_Calibration"));
                Assert.Equal("en-US", manager.CurrentStringResource.LangName);
            }
            finally { Directory.Delete(root, true); }
        }
    }
}
