using System;
using System.Diagnostics;
using System.IO;
using SelreFen.IO.Profile;
using Xunit;

namespace VALBERA.Tests.Side
{
    public class RecoveryMonitorTests
    {
        const string ConfigPath = "/SD Card/Autorun/RecoveryMonitor.Config";

        // The watchdog starts the recovery tool when neither the app nor the boot program runs,
        // by its config's path as the device writes it (backslashes); also when the app to start
        // is missing.
        [Theory]
        [InlineData("")]
        [InlineData("missing.exe")]
        public void TheRecoveryToolStartsWhenTheAppDoesNotRun(string app)
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string marker = Path.Combine(root, "started");
            string tool = Path.Combine(root, "recovery.exe");
            string saved = File.Exists(ConfigPath) ? File.ReadAllText(ConfigPath) : null;
            try
            {
                Directory.CreateDirectory(root);
                Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
                // a tool that writes down the folder it finds itself in
                Assert.Empty(new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
                    new System.CodeDom.Compiler.CompilerParameters { GenerateExecutable = true, OutputAssembly = tool },
                    "class P { static void Main() { System.IO.File.WriteAllText(@\"" + marker + "\", System.AppDomain.CurrentDomain.BaseDirectory); } }").Errors);
                string name = Path.GetFileName(root);
                File.WriteAllText(ConfigPath, "[General]\nCheckWaitTime=200\nAppName=" + name + "app\nBootName="
                    + name + "boot\nRecoveryPath=" + tool.Replace('/', '\\') + "\nAutoRunPath=" + (app == "" ? "" : Path.Combine(root, app)) + "\n");

                RunMonitor();

                for (int i = 0; i < 50 && !(File.Exists(marker) && File.ReadAllText(marker).Length > 0); i++) System.Threading.Thread.Sleep(100);
                // started by its path on this system, so the tool finds the folder it runs from
                Assert.Equal(root + "/", File.ReadAllText(marker));
            }
            finally
            {
                if (saved != null) File.WriteAllText(ConfigPath, saved); else File.Delete(ConfigPath);
                Directory.Delete(root, true);
            }
        }

        // Started for an OS update ("...OS", image pattern, program to start after it), the
        // watchdog records the update for the next starts: the image found on the card, the USB
        // identity and the program, with two attempts.
        [Fact]
        public void AnOSUpdateIsRecordedForTheNextStart()
        {
            const string ZipPath = "/SD Card/ZipPath";
            string image = Path.Combine(ZipPath, Path.GetRandomFileName() + ".nb0");
            string saved = File.Exists(ConfigPath) ? File.ReadAllText(ConfigPath) : null;
            bool zipPathMade = !Directory.Exists(ZipPath);
            try
            {
                Directory.CreateDirectory(ZipPath);
                File.WriteAllText(image, "os");
                Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
                File.WriteAllText(ConfigPath, "[General]\n");

                RunMonitor("WinCEOS", Path.GetFileName(image), "/app/VALBERA.exe");

                iProfile config = new iProfile(ConfigPath);
                Assert.Equal("True", config.GetValue("General", "IsSystemUpdate", ""));
                Assert.Equal("\\SD Card\\ZipPath\\" + Path.GetFileName(image), config.GetValue("General", "BinPath", "").Replace('/', '\\'));
                Assert.Equal("/app/VALBERA.exe", config.GetValue("General", "AutoRunPath", ""));
                Assert.Equal("2", config.GetValue("General", "RebootCount", ""));
            }
            finally
            {
                if (saved != null) File.WriteAllText(ConfigPath, saved); else File.Delete(ConfigPath);
                File.Delete(image);
                if (zipPathMade) Directory.Delete(ZipPath);
            }
        }

        static void RunMonitor(params string[] args)
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(RecoveryMonitorTests).Assembly.Location), "RecoveryMonitor.exe");
            ProcessStartInfo start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "\"" + exe + "\" " + string.Join(" ", args));
            start.UseShellExecute = false;
            // beside the update.exe stand-in, which starting the app calls first
            start.WorkingDirectory = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(exe), "../../../out"));
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process monitor = Process.Start(start))
                Assert.True(monitor.WaitForExit(20000));
        }
    }
}
