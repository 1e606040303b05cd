using System.Drawing;
using System.IO;
using SelreFen.Resources.Strings;
using VALBERA.Resources;
using VALBERA.Resources.Themes;
using Xunit;

namespace VALBERA.Tests.UI
{
    public class TestDarkTheme : ThemeResource
    {
        public TestDarkTheme() : base("TestDark")
        {
            WorkspaceBackClr = Color.Black;
        }
    }

    [Collection("UI")]
    public class ResourceTests
    {
        [Fact]
        public void ASwitchOfThemeChangesTheColoursAndAnUnknownNameKeepsTheTheme()
        {
            try
            {
                ThemeResourceManager.CurrentThemeName = DefaultTheme.THEMENAME;
                Color defaultBack = ThemesManager.Theme.WorkspaceBackClr;
                ThemeResourceManager.CurrentThemeName = "TestDark";
                Assert.Equal(Color.Black.ToArgb(), ThemesManager.Theme.WorkspaceBackClr.ToArgb());
                ThemeResourceManager.CurrentThemeName = "NoSuchTheme";
                Assert.Equal("TestDark", ThemeResourceManager.CurrentThemeName);
                ThemeResourceManager.CurrentThemeName = DefaultTheme.THEMENAME;
                Assert.Equal(defaultBack, ThemesManager.Theme.WorkspaceBackClr);
            }
            finally { ThemeResourceManager.CurrentThemeName = DefaultTheme.THEMENAME; }
        }

        [Fact]
        public void AnImageKeyWithNoFileGivesABlankPlaceholder()
        {
            Image image = ImagesManager.Message.Error;
            Assert.NotNull(image);
            Assert.Equal(0, ((Bitmap)image).GetPixel(0, 0).A);
        }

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
