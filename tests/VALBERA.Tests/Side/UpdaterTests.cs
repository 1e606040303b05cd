using System.IO;
using App.Updater;
using SelreFen.IO.Profile;
using Xunit;

namespace VALBERA.Tests.Side
{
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
                LanguageOption option = new LanguageOption();
                option.LanguageAppend = " de-DE, en-US,EN-us,, x ,fr-FR";
                option.LanguageOrder = "fr-FR, en-US";

                LanguageHelper.UpdateLanguage(option, root);

                Assert.Equal("fr-FR,en-US,de-DE", new iProfile(host).GetValue("General", "Language", ""));
            }
            finally
            {
                // Without MONO_IOMAP the backslash paths are names beside root, and the string
                // resources' profile (FlashDisk\...) is one in the current folder.
                RemoveEntries(Path.GetTempPath(), Path.GetFileName(root) + "*");
                RemoveEntries(Directory.GetCurrentDirectory(), "FlashDisk*");
            }
        }

        static void RemoveEntries(string folder, string pattern)
        {
            foreach (string left in Directory.GetFileSystemEntries(folder, pattern))
                if (Directory.Exists(left)) Directory.Delete(left, true); else File.Delete(left);
        }
    }
}
