using System.Globalization;
using System.IO;
using System.Reflection;
using App.Updater;
using SelreFen.IO.Profile;
using Xunit;

namespace VALBERA.Tests.Side
{
    [Collection("UI")]
    public class UpdaterTests
    {
        // The application update copies the package's Application folder into the backup slot.
        [Fact]
        public void TheApplicationFolderIsCopiedWholeIntoTheSlot()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string source = Path.Combine(root, "Application");
            string slot = Path.Combine(root, "boot_b");
            try
            {
                Directory.CreateDirectory(Path.Combine(source, "Apps"));
                File.WriteAllText(Path.Combine(source, "VALBERA.exe"), "new");
                File.WriteAllText(Path.Combine(source, "Apps", "VALBERA.App.Task.dll"), "app");
                File.SetAttributes(Path.Combine(source, "VALBERA.exe"), FileAttributes.ReadOnly);
                Directory.CreateDirectory(slot);
                File.WriteAllText(Path.Combine(slot, "VALBERA.exe"), "old");

                DirectoryEx.Copy(source, slot);

                Assert.Equal("new", File.ReadAllText(Path.Combine(slot, "VALBERA.exe")));
                Assert.Equal("app", File.ReadAllText(Path.Combine(slot, "Apps", "VALBERA.App.Task.dll")));
            }
            finally { Directory.Delete(root, true); }
        }

        // The appended language list is split, filtered, merged ignoring case and put in the
        // package's order before it goes into the host profile.
        [Fact]
        public void AppendedLanguagesAreMergedInThePackagesOrder()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string host = string.Format(@"{0}\{1}", root, FilePathHelper.AppHostProfile);
            try
            {
                Diagnostics.Log.Initial(root);
                // The user data's profile folder, as on the device.
                Directory.CreateDirectory(Path.Combine(root, "Profiles"));
                // The splash the update shows, then the string resources' language as the host
                // profile gives it: their profile's path (FlashDisk\...) is relative to the root
                // on the device, and Mono makes a folder of that name in the current folder.
                Assert.NotNull(Splash.Entity);
                typeof(StrResources).GetField("_Culture", BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, new CultureInfo("en-US"));
                LanguageOption option = new LanguageOption();
                option.LanguageAppend = " de-DE, en-US,EN-us,, x ,fr-FR";
                option.LanguageOrder = "fr-FR, en-US";

                LanguageHelper.UpdateLanguage(option, root);

                Assert.Equal("fr-FR,en-US,de-DE", new iProfile(host).GetValue("General", "Language", ""));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
