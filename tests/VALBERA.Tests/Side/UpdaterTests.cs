using System;
using System.Diagnostics;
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
        // Started as the shell starts it, from the unpacked package, the updater copies the
        // package's application into the backup slot, makes that slot the active one and starts
        // the application from it.
        [Fact]
        public void TheUpdaterInstallsThePackagesApplicationAndStartsIt()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string service = Path.Combine(root, "Service");
            string bin = Path.GetDirectoryName(typeof(UpdaterTests).Assembly.Location);
            try
            {
                Directory.CreateDirectory(Path.Combine(service, "Application"));
                foreach (string file in new[] { "App.Updater.exe", "App.Updater.exe.config", "VALBERA.exe", "VALBERA.exe.config",
                    "Newtonsoft.Json.dll", "ICSharpCode.SharpZipLib.dll", "protobuf-net.dll", "libboot.so", "libcoredll.so" })
                    File.Copy(Path.Combine(bin, file), Path.Combine(service, file));
                string app = Path.Combine(service, "Application", "VALBERA.exe");
                File.WriteAllText(app, "#!/bin/sh\necho \"$0\" > '" + Path.Combine(root, "started") + "'\n");
                Process.Start("chmod", "+x \"" + app + "\"").WaitForExit();
                Directory.CreateDirectory(Path.Combine(root, "boot_a"));
                File.WriteAllText(Path.Combine(root, "boot_a", "VALBERA.exe"), "old");
                // The device's folders the updater names from the root: boot.data and the host
                // profile (the child runs from root, which stands in for the device's root).
                Directory.CreateDirectory(Path.Combine(root, "FlashDisk/VALBERA/userdata/Profiles"));

                // This process keeps a display connection open while the updater runs: Xvfb resets,
                // dropping new connections for a moment, when its last client goes.
                new System.Windows.Forms.Form().Dispose();
                ProcessStartInfo start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName,
                    "\"" + Path.Combine(service, "App.Updater.exe") + "\" \"LocalAppFilePath=" + Path.Combine(root, "boot_a", "VALBERA.exe")
                    + ";ApplicationVersion=V1.0.0;IndependentUpdate=True;ShowResult=False;NeedComfirm=False\"");
                start.UseShellExecute = false;
                start.WorkingDirectory = root;
                using (Process updater = Process.Start(start))
                    Assert.True(updater.WaitForExit(60000));

                string started = Path.Combine(root, "started");
                for (int i = 0; i < 50 && !File.Exists(started); i++) System.Threading.Thread.Sleep(100);
                Assert.Equal("1", File.ReadAllText(Path.Combine(root, "FlashDisk/VALBERA/boot.data")).Trim());
                Assert.Equal(Path.Combine(root, "boot_b", "VALBERA.exe"), File.ReadAllText(started).Trim());
                Assert.Equal("old", File.ReadAllText(Path.Combine(root, "boot_a", "VALBERA.exe")));
            }
            finally
            {
                // rm, as Mono (MONO_IOMAP) can't remove the folder the updater's string resources
                // make with backslashes in its name.
                Process.Start("rm", "-rf \"" + root + "\"").WaitForExit();
            }
        }
        // With the modules simulated at the far end of their ports (stubs/modules/run.sh), the
        // updater loads the temperature module's firmware from the package through its loader.
        [Fact]
        public void TheUpdaterLoadsAModulesFirmwareFromThePackage()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string output = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(UpdaterTests).Assembly.Location), "../../../out"));
            try
            {
                Directory.CreateDirectory(Path.Combine(root, "TMS"));
                foreach (string file in new[] { "App.Updater.exe", "App.Updater.exe.config", "VALBERA.exe", "VALBERA.exe.config",
                    "Newtonsoft.Json.dll", "ICSharpCode.SharpZipLib.dll", "protobuf-net.dll", "libboot.so", "libcoredll.so",
                    "libTdxAllLibrariesDll.so", "libptyline.so", "modsim" })
                    File.Copy(Path.Combine(output, file), Path.Combine(root, file));
                Process.Start("chmod", "+x \"" + Path.Combine(root, "modsim") + "\"").WaitForExit();
                // A firmware image naming its hardware and firmware versions, as the loader reads them.
                byte[] image = new byte[4096];
                byte[] versions = System.Text.Encoding.ASCII.GetBytes("TMS-EX V2.5;TMS-EX V1.2.3.4;");
                Array.Copy(versions, 0, image, 0x200, versions.Length);
                File.WriteAllBytes(Path.Combine(root, "TMS", "TMS.bin"), image);
                Directory.CreateDirectory(Path.Combine(root, "boot_a"));
                Directory.CreateDirectory(Path.Combine(root, "FlashDisk/VALBERA/userdata/Profiles"));

                new System.Windows.Forms.Form().Dispose();
                ProcessStartInfo start = new ProcessStartInfo("sh", "\"" + Path.Combine(output, "../stubs/modules/run.sh") + "\" \""
                    + Process.GetCurrentProcess().MainModule.FileName + "\" App.Updater.exe \"LocalAppFilePath=" + Path.Combine(root, "boot_a", "VALBERA.exe")
                    + ";IndependentUpdate=True;ShowResult=False;NeedComfirm=False;TMSModuleFWVersion=TMS-EX V1.0.0.0;TMSModuleHWVersion=TMS-EX V2.1;TMSModuleResetType=0\"");
                start.UseShellExecute = false;
                start.WorkingDirectory = root;
                using (Process updater = Process.Start(start))
                    Assert.True(updater.WaitForExit(60000));

                string log = File.ReadAllText(Directory.GetFiles(Path.Combine(root, "boot_a", "UpdateLog", "Log"))[0]);
                Assert.Contains("AppUpdate_TMSModule: Success", log);
            }
            finally
            {
                Process.Start("rm", "-rf \"" + root + "\"").WaitForExit();
            }
        }
    }
}
