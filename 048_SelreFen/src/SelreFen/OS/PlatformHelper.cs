using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace SelreFen.OS
{
    /// <summary>
    /// The platform helper class.
    /// </summary>
    public class PlatformHelper
    {
        /// <summary>
        /// Sets the VID PID.
        /// </summary>
        public static void SetVIDPID(ushort vendorId, ushort productId)
        {
            // The IDs are stored as DWORDs, so each ushort is widened to uint. update.exe then
            // starts without being awaited, and this method returns before it finishes.
            RegistryKey rkey = Registry.LocalMachine;
            RegistryKey rkeyNew = rkey.OpenSubKey(@"Drivers\USB\FunctionDrivers\Serial_Class", true);
            rkeyNew.SetValue("idVendor", (uint)(vendorId), RegistryValueKind.DWord);
            rkeyNew.SetValue("idProduct", (uint)(productId), RegistryValueKind.DWord);
            string param = string.Format("/fue");
            Process.Start("update.exe", param);
        }

        /// <summary>
        /// Updates the SelreFen.OS.
        /// </summary>
        /// <param name="systemFilePath">System file path.</param>
        /// <remarks>
        /// path format : "\Documents and Settings\{user}\My Documents\system.nb1"
        /// </remarks>
        /// <returns>True when update.exe ends with exit code 0.</returns>
        public static bool UpdateSystem(string systemFilePath)
        {
            // 啟動程序更新機台
            string param = string.Format("/u os,bin,{0}", systemFilePath);
            // Unlike BackUpSystem, this blocks until update.exe exits.
            Process proc = Process.Start("update.exe", param);
            proc.WaitForExit();
            return proc.ExitCode == 0;
        }

        /// <summary>
        /// Backs up the SelreFen.OS.
        /// </summary>
        /// <param name="systemFilePath">System file path.</param>
        /// <remarks>
        /// path format : "\Documents and Settings\{user}\My Documents\system.nb1"
        /// </remarks>
        public static void BackUpSystem(string systemFilePath)
        {
            // The process is not awaited, so this method gives the caller no signal that the
            // backup has finished.
            string param = string.Format("/b {0}", systemFilePath);
            Process.Start("update.exe", param);
        }

        /// <summary>
        /// Gets the VID PID.
        /// </summary>
        /// <param name="vendorId">The vendor id.</param>
        /// <param name="productId">The product id.</param>
        public static void GetVIDPID(out ushort vendorId, out ushort productId)
        {
            RegistryKey rkey = Registry.LocalMachine;
            RegistryKey rkeyNew = rkey.OpenSubKey(@"Drivers\USB\FunctionDrivers\Serial_Class", false);
            // A missing key, or a stored value above 65535 that Convert.ToUInt16 rejects, ends in
            // the catch and returns both IDs as 0.
            try
            {
                vendorId = Convert.ToUInt16(rkeyNew.GetValue("idVendor", 0));
                productId = Convert.ToUInt16(rkeyNew.GetValue("idProduct", 0));
            }
            catch
            {
                vendorId = 0;
                productId = 0;
            }
        }

        /// <summary>
        /// Clears the registry.
        /// </summary>
        public static void ClearRegistry()
        {
            string param = string.Format("/cu");
            // Blocks until update.exe exits, as SaveRegistry does.
            Process proc = Process.Start("update.exe", param);
            proc.WaitForExit();
        }

        /// <summary>
        /// Saves the registry.
        /// </summary>
        public static void SaveRegistry()
        {
            string param = string.Format("/fu");
            Process proc = Process.Start("update.exe", param);
            proc.WaitForExit();
        }

        /// <summary>
        /// Reboots after the specified delay in milliseconds.
        /// </summary>
        /// <param name="delayMilliseconds">The delay milliseconds.</param>
        public static void Reboot(uint delayMilliseconds)
        {
            // The delay is appended directly to the switch, so 3000 gives "/rc3000". The process
            // is not awaited.
            string param = string.Format("/rc{0}", delayMilliseconds);
            Process.Start("update.exe", param);
        }

        /// <summary>
        /// Reboots at once.
        /// </summary>
        public static void ReBoot()
        {
            Reboot(0);
        }

        const string ShellKey = @"Software\SelreFen\Shell";

        /// <summary>
        /// Whether the system's desktop (explorer) is shown at start; kept in the registry and
        /// true until set otherwise.
        /// </summary>
        public static bool ExplorerShowable
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ShellKey, false))
                    return key == null || Convert.ToInt32(key.GetValue("ExplorerShowable", 1)) != 0;
            }
            set
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ShellKey))
                    key.SetValue("ExplorerShowable", value ? 1 : 0, RegistryValueKind.DWord);
            }
        }
    }
}
