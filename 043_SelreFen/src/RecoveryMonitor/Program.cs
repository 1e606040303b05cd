namespace RecoveryMonitor
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    using Microsoft.Win32;
    using SelreFen.OS;
    using SelreFen.Diagnostics;

    class Program
    {
        const int MAX_PATH = 260;

        const Int32 TH32CS_SNAPPROCESS = 0x00000002;
        const Int32 TH32CS_SNAPNOHEAPS = 0x40000000;
        const Int32 INVALID_HANDLE_VALUE = -1;
        const Int32 WAIT_OBJECT_0 = 0;// Semaphore acquired
        const Int32 WAIT_TIMEOUT = 0x00000102;// Wait timed out        

        const Int32 INFINITE = -1;

        /// <summary>
        /// Creates or opens a named or unnamed semaphore object. A semaphore object maintains a count between zero and some maximum value, limiting the number of threads that are simultaneously accessing a shared resource.
        /// </summary>
        /// <param name="lpSemaphoreAttributes">A pointer to a SECURITY_ATTRIBUTES Structure. If lpSemaphoreAttributes is NULL, the semaphore gets a default security descriptor and the handle cannot be inherited. This parameter is not supported.</param>
        /// <param name="lInitialCount">The initial count for the semaphore object. This value must be greater than or equal to zero and less than or equal to lMaximumCount.</param>
        /// <param name="lMaximumCount">The maximum count for the semaphore object. This value must be greater than zero.</param>
        /// <param name="lpName">Pointer to a null-terminated string specifying the name of the semaphore object. The name is limited to MAX_PATH characters and can contain any character except the backslash path separator (\). Name comparison with existing objects is case sensitive.</param>
        /// <returns>If the function succeeds, the return value is a handle to a new semaphore object. If the semaphore is a named semaphore and the object existed before the function call, GetLastError returns ERROR_ALREADY_EXISTS and the function returns a valid handle to the existing semaphore object; otherwise the function fails and returns NULL</returns>
        [DllImport("coredll.dll", SetLastError = true)]
        static extern IntPtr CreateSemaphore(IntPtr lpSemaphoreAttributes, Int32 lInitialCount, Int32 lMaximumCount, String lpName);

        /// <summary>
        /// Waits until the specified object is in the signaled state or the time-out interval elapses.
        /// </summary>
        /// <param name="hHandle">[in] Handle to the object to be tested. If the object is a semaphore, object opened using the OpenSemaphore function has the SYNCHRONIZE access bit set.</param>
        /// <param name="dwMilliseconds">[in] Time-out interval, in milliseconds. A value of INFINITE indicates an infinite time-out interval.</param>
        /// <returns>If the function succeeds, the return value indicates the event that caused the function to return. If the function fails, the return value is WAIT_FAILED. To get extended error information, call GetLastError.</returns>
        [DllImport("coredll.dll", SetLastError = true)]
        static extern Int32 WaitForSingleObject(IntPtr hHandle, Int32 dwMilliseconds);

        /// <summary>
        /// Closes an open object handle.
        /// </summary>
        /// <param name="hObject">Handle to an open object. This parameter can be NULL.</param>
        /// <returns>If the function succeeds, the return value is nonzero. If the function fails, the return value is zero. To get extended error information, call GetLastError.</returns>
        [DllImport("coredll.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hObject);

        static void Main(string[] args)
        {
            try
            {
                // An "...OS" first argument plus two more arguments only records update settings
                // and restarts the device. The watchdog does not run in this mode.
                if (args != null && args.Length >= 3 && args[0].EndsWith("OS"))
                {
                    initSystemConfig(args[1], args[2]);
                    return;
                }

                // Runs before RunApp, so the image update is handled before the configured
                // application starts.
                if (RecoveryMonitorConfig.IsSystemUpdate)
                {
                    UpdateSystem();
                }

                RunApp();

                // Initial count 0 and maximum 1. The wait only succeeds if something releases
                // "AppStartSemaphore" within the wait time.
                IntPtr hSemaphore = CreateSemaphore(IntPtr.Zero, 0, 1, "AppStartSemaphore");
                if (hSemaphore == IntPtr.Zero)
                {
                    return;
                }

                int waitTime = RecoveryMonitorConfig.CheckWaitTime;
                int waitResult = WaitForSingleObject(hSemaphore, waitTime);
                CloseHandle(hSemaphore);
                // A timeout alone does not start recovery. It starts only when neither the app nor
                // the boot process is found either.
                if (waitResult != WAIT_OBJECT_0 && !CheckAppNormal(RecoveryMonitorConfig.AppName, RecoveryMonitorConfig.BootName))
                {
                    var start = new ProcessStartInfo();
                    start.FileName = Path.GetFullPath(RecoveryMonitorConfig.RecoveryPath);
                    Process.Start(start);
                    return;
                }

                // After a successful start the process list is polled every 2 seconds. Recovery is
                // launched once and the loop then ends.
                while (true)
                {
                    if (!CheckAppNormal(RecoveryMonitorConfig.AppName, RecoveryMonitorConfig.BootName))
                    {
                        var start = new ProcessStartInfo();
                        start.FileName = Path.GetFullPath(RecoveryMonitorConfig.RecoveryPath);
                        Process.Start(start);
                        break;
                    }
                    System.Threading.Thread.Sleep(2000);
                }
            }
            catch (Exception e)
            { }
        }

        /// <summary>
        /// fileName is a file pattern under \SD Card\ZipPath. A trimmed length of 0 or 1 falls back
        /// to "*.bin", and the first match becomes BinPath.
        /// </summary>
        private static void initSystemConfig(string fileName, string autoPath)
        {
            RecoveryMonitorConfig.IsSystemUpdate = true;
            try
            {
                var dir = new DirectoryInfo(@"\SD Card\ZipPath");
                FileInfo[] files = null;
                if (fileName.Trim().Length > 1)
                    files = dir.GetFiles(fileName);
                else
                    files = dir.GetFiles("*.bin");

                if (files != null && files.Length >= 1)
                {
                    RecoveryMonitorConfig.BinPath = files[0].FullName;
                }

                var lastKernelVersion = Registry.GetValue("HKEY_LOCAL_MACHINE" + @"\" + "Ident", "KernelVersion", "").ToString();
                // Keeps the text after the first 'V'. With no 'V' the index throws, the catch
                // swallows it, and SystemVersion keeps its earlier value.
                RecoveryMonitorConfig.SystemVersion = lastKernelVersion.Split('V')[1];
            }
            catch
            { }
            // Runs outside the try, so VID/PID and AutoRunPath are recorded and the reboot happens
            // even if the file search or version read fails.
            ushort vid;
            ushort pid;
            PlatformHelper.GetVIDPID(out vid, out pid);
            RecoveryMonitorConfig.VendorId = vid;
            RecoveryMonitorConfig.ProductId = pid;

            RecoveryMonitorConfig.AutoRunPath = autoPath;
            // Allows two image-write attempts across the restarts that follow.
            RecoveryMonitorConfig.RebootCount = 2;
            PlatformHelper.Reboot(5000);
        }

        private static void UpdateSystem()
        {
            // Waits 5 seconds before reading the kernel version.
            Thread.Sleep(5000);
            try
            {
                String lastKernelVersion = Registry.GetValue("HKEY_LOCAL_MACHINE" + @"\" + "Ident", "KernelVersion", "").ToString();
                string newVersion = lastKernelVersion.Split('V')[1];

                // Version needs at least major.minor, e.g. "5.0". An empty SystemVersion throws
                // here, which leads to RunApp and then the cleanup below.
                Version curVersion = new Version(RecoveryMonitorConfig.SystemVersion);
                Version lastVersion = new Version(newVersion);

                // The update runs only when the recorded version equals the current one and
                // attempts remain. Otherwise it goes straight to cleanup.
                if (lastVersion == curVersion && RecoveryMonitorConfig.RebootCount > 0)
                {
                    PlatformHelper.ClearRegistry();

                    // If the app or boot process is already running, the registry is cleared,
                    // VID/PID are restored and the device restarts before the image is written.
                    if (CheckAppNormal(RecoveryMonitorConfig.AppName, RecoveryMonitorConfig.BootName))
                    {
                        PlatformHelper.ClearRegistry();
                        PlatformHelper.SetVIDPID(RecoveryMonitorConfig.VendorId, RecoveryMonitorConfig.ProductId);
                        PlatformHelper.Reboot(500);
                    }

                    // The count drops before every write attempt, so a failing write stops once
                    // the allowed attempts are used.
                    RecoveryMonitorConfig.RebootCount--;
                    PlatformHelper.UpdateSystem(RecoveryMonitorConfig.BinPath);
                    PlatformHelper.ReBoot();
                }
            }
            catch (Exception exp)
            {
                RunApp();
            }

            // Reached when no update applies or after an exception. Clears the flag and BinPath so
            // the next boot skips UpdateSystem.
            PlatformHelper.ClearRegistry();
            RecoveryMonitorConfig.IsSystemUpdate = false;
            RecoveryMonitorConfig.BinPath = "";
            PlatformHelper.Reboot(500);
        }

        private static void RunApp()
        {
            // An empty or null path means there is nothing to start.
            if (!String.IsNullOrEmpty(RecoveryMonitorConfig.AutoRunPath))
            {
                PlatformHelper.SetVIDPID(RecoveryMonitorConfig.VendorId, RecoveryMonitorConfig.ProductId);

                var start = new ProcessStartInfo();
                start.FileName = RecoveryMonitorConfig.AutoRunPath;
                // Cleared before Process.Start, so the path is used at most once even if the start
                // throws.
                RecoveryMonitorConfig.AutoRunPath = "";
                try
                {
                    Process.Start(start);
                }
                catch (Exception)
                {
                    // A program that can't be started is found not running by the watchdog's
                    // check, which then starts recovery.
                }
            }
        }

        /// <summary>
        /// True if any process's module path contains appName or bootName, ignoring case. Also
        /// false if the snapshot cannot be taken.
        /// </summary>
        public static bool CheckAppNormal(string appName, string bootName)
        {
            bool isNormal = false;
            IntPtr hSnapshot = Native.CreateToolhelp32Snapshot((uint)(TH32CS_SNAPPROCESS | TH32CS_SNAPNOHEAPS), 0);
            if (hSnapshot.ToInt32() == INVALID_HANDLE_VALUE)
                return isNormal;

            try
            {
                Native.PROCESSENTRY lppe = new Native.PROCESSENTRY();
                // dwSize must be set to the structure size before Process32First.
                lppe.dwSize = (UInt32)Marshal.SizeOf(lppe);

                StringBuilder sb = new StringBuilder(1024);
                int entryFilled = Native.Process32First(hSnapshot, ref lppe);
                // A return value of 1 means an entry was filled. Any other value ends the walk.
                while (entryFilled == 1)
                {
                    IntPtr processId = new IntPtr((Int32)lppe.th32ProcessID);
                    // The buffer keeps up to 1024 characters between iterations.
                    Native.GetModuleFileName(processId, sb, sb.Capacity);

                    if (sb.ToString().ToLower().Contains(appName.ToLower()) || sb.ToString().ToLower().Contains(bootName.ToLower()))
                    {
                        isNormal = true;
                        break;
                    }
                    entryFilled = Native.Process32Next(hSnapshot, ref lppe);
                }
            }
            finally
            {
                Native.CloseToolhelp32Snapshot(hSnapshot);
            }

            return isNormal;
        }

        /// <summary>
        /// Kills only the first process whose module path matches either name and returns that
        /// result. Returns false if nothing matches or the snapshot fails.
        /// </summary>
        public static bool KillApp(string appName, string bootName)
        {
            IntPtr hSnapshot = Native.CreateToolhelp32Snapshot((uint)(TH32CS_SNAPPROCESS | TH32CS_SNAPNOHEAPS), 0);
            if (hSnapshot.ToInt32() == INVALID_HANDLE_VALUE)
                return false;

            try
            {
                Native.PROCESSENTRY lppe = new Native.PROCESSENTRY();
                lppe.dwSize = (UInt32)Marshal.SizeOf(lppe);

                StringBuilder sb = new StringBuilder(1024);
                int entryFilled = Native.Process32First(hSnapshot, ref lppe);
                while (entryFilled == 1)
                {
                    IntPtr processId = new IntPtr((Int32)lppe.th32ProcessID);
                    Native.GetModuleFileName(processId, sb, sb.Capacity);

                    if (sb.ToString().ToLower().Contains(appName.ToLower()) || sb.ToString().ToLower().Contains(bootName.ToLower()))
                    {
                        // The finally block still closes the snapshot on this early return.
                        return CEProcess.Kill(processId);
                    }
                    entryFilled = Native.Process32Next(hSnapshot, ref lppe);
                }
            }
            finally
            {
                Native.CloseToolhelp32Snapshot(hSnapshot);
            }

            return false;
        }
    }
}
