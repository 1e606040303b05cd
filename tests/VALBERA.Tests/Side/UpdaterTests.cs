using System;
using System.CodeDom.Compiler;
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
                // The splash has no message loop here: closed, so it is not left open for the
                // forms of later tests (Application.Exit closes every open form).
                Splash.Entity.Close();
                Directory.Delete(root, true);
            }
        }

        // Started as the shell starts it (its argument names the program as "<folder>\VALBERA.exe"),
        // from the unpacked package and with the modules simulated (stubs/modules/run.sh), the
        // updater loads the measure module's firmware from the package through its loader, copies
        // the package's application into the backup slot, makes that slot the active one and
        // starts the application from its folder there.
        [Fact]
        public void TheUpdaterLoadsFirmwareInstallsTheApplicationAndStartsIt()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string output = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(UpdaterTests).Assembly.Location), "../../../out"));
            string device = Path.Combine(root, "FlashDisk", "VALBERA");
            string service = Path.Combine(root, "Service");
            string started = Path.Combine(root, "started");
            try
            {
                Directory.CreateDirectory(Path.Combine(service, "Application"));
                Directory.CreateDirectory(Path.Combine(service, "EM"));
                foreach (string file in new[] { "App.Updater.exe", "App.Updater.exe.config", "VALBERA.exe", "VALBERA.exe.config",
                    "Newtonsoft.Json.dll", "ICSharpCode.SharpZipLib.dll", "protobuf-net.dll", "libboot.so", "libcoredll.so", "libTdxAllLibrariesDll.so" })
                    File.Copy(Path.Combine(output, file), Path.Combine(service, file));
                foreach (string file in new[] { "libptyline.so", "modsim" })
                    File.Copy(Path.Combine(output, file), Path.Combine(root, file));
                Process.Start("chmod", "+x \"" + Path.Combine(root, "modsim") + "\"").WaitForExit();
                // The new application: a program that writes down the folder it runs from.
                CompilerResults compiled = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
                    new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(service, "Application", "VALBERA.exe") },
                    "class P { static void Main() { System.IO.File.WriteAllText(@\"" + started + "\", System.AppDomain.CurrentDomain.BaseDirectory); } }");
                Assert.Empty(compiled.Errors);
                // A firmware image naming its hardware and firmware versions, as the loader reads them.
                byte[] image = new byte[4096];
                byte[] versions = System.Text.Encoding.ASCII.GetBytes("EM-EX V2.5;EM-EX V1.2.3.4;");
                Array.Copy(versions, 0, image, 0x200, versions.Length);
                File.WriteAllBytes(Path.Combine(service, "EM", "EM.bin"), image);
                Directory.CreateDirectory(Path.Combine(device, "boot_a"));
                File.WriteAllText(Path.Combine(device, "boot_a", "VALBERA.exe"), "old");
                File.WriteAllText(Path.Combine(device, "boot.data"), "0");

                // This process keeps a display connection open while the updater runs: Xvfb resets,
                // dropping new connections for a moment, when its last client goes.
                new System.Windows.Forms.Form().Dispose();
                // The device's folders (boot.data, the user data's profiles) are named from the
                // root, which the working folder stands in for.
                ProcessStartInfo start = new ProcessStartInfo("sh", "\"" + Path.Combine(output, "../stubs/modules/run.sh") + "\" \""
                    + Process.GetCurrentProcess().MainModule.FileName + "\" \"" + Path.Combine(service, "App.Updater.exe") + "\" \"LocalAppFilePath="
                    + Path.Combine(device, "boot_a") + "\\VALBERA.exe;ApplicationVersion=V1.0.0;IndependentUpdate=True;EMModuleResetType=1"
                    + ";EMModuleFWVersion=EM-EX V1.0.0.0;EMModuleHWVersion=EM-EX V2.5;ShowResult=False;NeedComfirm=False\"");
                start.UseShellExecute = false;
                start.WorkingDirectory = root;
                using (Process updater = Process.Start(start))
                    Assert.True(updater.WaitForExit(60000));

                for (int i = 0; i < 100 && !File.Exists(started); i++) System.Threading.Thread.Sleep(100);
                string log = File.ReadAllText(Directory.GetFiles(Path.Combine(device, "boot_a", "UpdateLog", "Log"))[0]);
                Assert.Contains("AppUpdate_Electricity_Measure: Success", log);
                Assert.Equal("1", File.ReadAllText(Path.Combine(device, "boot.data")).Trim());
                Assert.Equal(Path.Combine(device, "boot_b") + "/", File.ReadAllText(started));
                Assert.Equal("old", File.ReadAllText(Path.Combine(device, "boot_a", "VALBERA.exe")));
            }
            finally
            {
                // rm, as Mono (MONO_IOMAP) can't remove a folder made with backslashes in its name.
                Process.Start("rm", "-rf \"" + root + "\"").WaitForExit();
            }
        }
    }
}
