using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace VALBERA.Tests.Side
{
    public class RecoveryMonitorTests
    {
        const string ConfigPath = "/SD Card/Autorun/RecoveryMonitor.Config";

        // The watchdog starts the recovery tool when neither the app nor the boot program runs.
        [Fact]
        public void TheRecoveryToolStartsWhenTheAppDoesNotRun()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string marker = Path.Combine(root, "started");
            string tool = Path.Combine(root, "recovery.sh");
            string saved = File.Exists(ConfigPath) ? File.ReadAllText(ConfigPath) : null;
            try
            {
                Directory.CreateDirectory(root);
                Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
                File.WriteAllText(tool, "#!/bin/sh\necho started > '" + marker + "'\n");
                Process.Start("chmod", "+x '" + tool + "'").WaitForExit();
                string name = Path.GetFileName(root);
                File.WriteAllText(ConfigPath, "[General]\nCheckWaitTime=200\nAppName=" + name + "app\nBootName="
                    + name + "boot\nRecoveryPath=" + tool + "\n");

                RunMonitor();

                for (int i = 0; i < 50 && !File.Exists(marker); i++) System.Threading.Thread.Sleep(100);
                Assert.True(File.Exists(marker));
            }
            finally
            {
                if (saved != null) File.WriteAllText(ConfigPath, saved); else File.Delete(ConfigPath);
                Directory.Delete(root, true);
            }
        }

        static void RunMonitor()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(RecoveryMonitorTests).Assembly.Location), "RecoveryMonitor.exe");
            ProcessStartInfo start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "\"" + exe + "\"");
            start.UseShellExecute = false;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process monitor = Process.Start(start))
                Assert.True(monitor.WaitForExit(20000));
        }
    }
}
