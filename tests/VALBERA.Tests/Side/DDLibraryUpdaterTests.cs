using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace VALBERA.Tests.Side
{
    [Collection("UI")]
    public class DDLibraryUpdaterTests
    {
        // Started as the shell starts it, from its folder in the unpacked package, the DD updater
        // copies the XmlDD tree that the package's Update.ini names into both boot slots.
        [Fact]
        public void TheDDUpdaterCopiesThePackagesXmlDDIntoBothSlots()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Update(root);
                Assert.Equal("dd", File.ReadAllText(Path.Combine(root, "boot_a", "Devices", "00001A", "0007", "01.xml")));
                Assert.Equal("dd", File.ReadAllText(Path.Combine(root, "boot_b", "Devices", "00001A", "0007", "01.xml")));
            }
            finally
            {
                Process.Start("rm", "-rf \"" + root + "\"").WaitForExit();
            }
        }

        // A file that can't be written (a folder stands in its place in slot b) fails the update,
        // which then never shows as completed.
        [Fact]
        public void AFileNotCopiedLeavesTheUpdateUncompleted()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Directory.CreateDirectory(Path.Combine(root, "boot_b", "Devices", "00001A", "0007", "01.xml"));
                string log = Update(root);
                Assert.Contains("failed. Error", log);
                Assert.DoesNotContain("DDLib Update End!", log);
            }
            finally
            {
                Process.Start("rm", "-rf \"" + root + "\"").WaitForExit();
            }
        }

        // Runs the updater on a package of one XmlDD file under root until its copy ends; returns its log.
        private static string Update(string root)
        {
            string output = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(DDLibraryUpdaterTests).Assembly.Location), "../../../out"));
            string package = Path.Combine(root, "pkg");
            string updater = Path.Combine(package, "app.ddlibraryupdater");
            Directory.CreateDirectory(updater);
            foreach (string file in new[] { "App.DDLibraryUpdater.exe", "App.DDLibraryUpdater.exe.config", "VALBERA.exe",
                "Newtonsoft.Json.dll", "ICSharpCode.SharpZipLib.dll", "protobuf-net.dll", "libboot.so", "libcoredll.so" })
                File.Copy(Path.Combine(output, file), Path.Combine(updater, file));
            Directory.CreateDirectory(Path.Combine(package, "XmlDD", "00001A", "0007"));
            File.WriteAllText(Path.Combine(package, "XmlDD", "00001A", "0007", "01.xml"), "dd");
            File.WriteAllText(Path.Combine(package, "Update.ini"), "{\"FileExtractMap\":[{\"TargetPath\":\"\\\\Devices\",\"SourcePath\":\"\\\\XmlDD\"}]}");
            Directory.CreateDirectory(Path.Combine(root, "boot_a"));

            new System.Windows.Forms.Form().Dispose();
            ProcessStartInfo start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName,
                "\"" + Path.Combine(updater, "App.DDLibraryUpdater.exe") + "\" \"LocalAppFilePath=" + Path.Combine(root, "boot_a", "VALBERA.exe")
                + ";DDLibraryPackagePath=" + package + ";UserDataPath=" + Path.Combine(root, "userdata") + "\"");
            start.UseShellExecute = false;
            start.WorkingDirectory = root;
            string log = Path.Combine(root, "userdata", "UpdateLog", "Log"), text = string.Empty;
            using (Process process = Process.Start(start))
            {
                // The window stays open at "completed" (or at a failed copy) until the user closes it.
                for (int i = 0; i < 200; i++)
                {
                    string[] logs = Directory.Exists(log) ? Directory.GetFiles(log) : new string[0];
                    text = logs.Length > 0 ? File.ReadAllText(logs[0]) : string.Empty;
                    if (text.Contains("DDLib Update End!") || text.Contains("DDLib Update Failed!")) break;
                    Thread.Sleep(100);
                }
                if (!process.HasExited) process.Kill();
            }
            return text;
        }
    }
}
