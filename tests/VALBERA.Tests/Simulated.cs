using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace VALBERA.Tests
{
    /// <summary>
    /// Runs a job against the simulated modules: in Mono's C# shell started through
    /// stubs/modules/run.sh (a module's pseudo-terminal opens only with the serial-line shim that
    /// run.sh preloads), in a folder of its own holding the simulator, and gives what it printed.
    /// </summary>
    static class Simulated
    {
        /// <param name="job">a class whose static Run() or Run(string bin) runs the job</param>
        /// <param name="options">run.sh's options, e.g. "--fieldbus COM5"</param>
        /// <param name="references">the job's assemblies: a .dll beside the tests, or a library name</param>
        internal static string Run(Type job, string options, int timeoutMs, params string[] references)
        {
            string bin = Path.GetDirectoryName(job.Assembly.Location);
            string output = Path.GetFullPath(Path.Combine(bin, "../../../out"));
            string root = Path.Combine(Path.GetTempPath(), "simjob-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            try
            {
                foreach (string file in new[] { "modsim", "libptyline.so" })
                    File.Copy(Path.Combine(output, file), Path.Combine(root, file));
                Process.Start("chmod", "+x \"" + Path.Combine(root, "modsim") + "\"").WaitForExit();
                // What the job throws is printed; the shell ends with it (the modules' threads would keep it alive).
                string call = "try { " + job.FullName + (job.GetMethod("Run").GetParameters().Length == 0 ? ".Run();" : ".Run(\\\"" + bin + "\\\");")
                    + " } catch (System.Exception e) { System.Console.WriteLine(e); } finally { System.Console.Out.Flush(); System.Environment.Exit(0); }";
                string refs = string.Concat(new[] { "VALBERA.exe" }.Concat(references)
                    .Select(r => "\"-r:" + (r.EndsWith(".dll") || r.EndsWith(".exe") ? Path.Combine(bin, r) : r) + "\" "));
                ProcessStartInfo start = new ProcessStartInfo("sh", "\"" + Path.Combine(output, "../stubs/modules/run.sh") + "\" " + options
                    + " csharp " + refs + "\"-r:" + job.Assembly.Location + "\" -e \"" + call + "\"");
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                start.WorkingDirectory = root;
                using (Process run = Process.Start(start))
                {
                    string printed = run.StandardOutput.ReadToEnd();
                    Assert.True(run.WaitForExit(timeoutMs));
                    return printed;
                }
            }
            finally
            {
                Process.Start("rm", "-rf \"" + root + "\"").WaitForExit();
            }
        }
    }
}
