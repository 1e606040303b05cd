using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace SelreFen.Diagnostics
{
    /// <summary>A running process: its id and the full path of its program.</summary>
    public class CEProcessInfo
    {
        public CEProcessInfo(int processId, string fullPath)
        {
            ProcessId = processId;
            FullPath = fullPath;
        }

        public int ProcessId { get; private set; }

        public string FullPath { get; private set; }
    }

    /// <summary>
    /// Finds and ends running programs by name ("explorer.exe") or full path. The handle handed
    /// out by <see cref="IsRunning(string, out IntPtr)"/> is the process id.
    /// </summary>
    public static class CEProcess
    {
        /// <summary>The running processes whose program path can be read.</summary>
        public static CEProcessInfo[] GetProcesses()
        {
            List<CEProcessInfo> list = new List<CEProcessInfo>();
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    list.Add(new CEProcessInfo(process.Id, process.MainModule.FileName));
                }
                catch (Exception)
                {
                    // A process that ended meanwhile, or one whose modules can't be read, is
                    // left out of the list.
                }
                finally
                {
                    process.Dispose();
                }
            }
            return list.ToArray();
        }

        static bool Matches(CEProcessInfo info, string name)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(info.FullPath))
                return false;
            // A path the program builds with the device's backslashes names the same program.
            if (string.Equals(info.FullPath.Replace('\\', '/'), name.Replace('\\', '/'), StringComparison.OrdinalIgnoreCase))
                return true;
            // A bare file name matches the program of any folder.
            return name.IndexOfAny(new char[] { '\\', '/' }) < 0
                && string.Equals(Path.GetFileName(info.FullPath.Replace('\\', '/')), name, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsRunning(string name)
        {
            IntPtr handle;
            return IsRunning(name, out handle);
        }

        public static bool IsRunning(string name, out IntPtr handle)
        {
            foreach (CEProcessInfo info in GetProcesses())
            {
                if (Matches(info, name))
                {
                    handle = new IntPtr(info.ProcessId);
                    return true;
                }
            }
            handle = IntPtr.Zero;
            return false;
        }

        /// <summary>Ends the process of the handle; false when it is no longer running.</summary>
        public static bool Kill(IntPtr handle)
        {
            try
            {
                using (Process process = Process.GetProcessById(handle.ToInt32()))
                    process.Kill();
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>Ends every process of the program; false when none ran.</summary>
        public static bool Kill(string name)
        {
            bool killed = false;
            foreach (CEProcessInfo info in GetProcesses())
            {
                if (Matches(info, name))
                    killed |= Kill(new IntPtr(info.ProcessId));
            }
            return killed;
        }
    }
}
