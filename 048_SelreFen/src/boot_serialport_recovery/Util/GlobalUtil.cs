/*
 * Static file-system helpers used at startup and for updates: they identify the device type from
 * folders under \FlashDisk, take the first folder of the startup path, and copy a folder tree.
 */
namespace boot_serialport_recovery.Util
{
    using System;
    using System.IO;

    public class GlobalUtil
    {
        /// <summary>
        /// Returns "VALBERA" or "DDT" for the first matching folder under \FlashDisk, ignoring case.
        /// Returns an empty string if neither folder exists or the folder cannot be listed.
        /// </summary>
        public static string GetDeviceType()
        {
            string deviceType = "";
            try
            {
                // Folders are checked in the order GetDirectories returns them, so if both folders
                // exist, whichever comes first wins.
                foreach (DirectoryInfo info in new DirectoryInfo(@"\FlashDisk").GetDirectories())
                {
                    if (info.Name.ToUpper() == "VALBERA")
                    {
                        deviceType = "VALBERA";
                        break;
                    }
                    if (info.Name.ToUpper() == "DDT")
                    {
                        deviceType = "DDT";
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            return deviceType;
        }

        /// <summary>
        /// Splits on backslashes and returns the second segment: "\FlashDisk\App" gives "",
        /// "FlashDisk", "App", so it returns "FlashDisk". A path with no backslash throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string GetRootPath()
        {
            string startupPath = SelreFen.OS.Utility.StartupPath;
            char[] separator = new char[] { '\\' };
            string[] segments = startupPath.Split(separator);
            return segments[1];
        }

        /// <summary>
        /// Copies recursively and overwrites existing files. Subfolders are created as needed, but
        /// destPath itself is not. An exception on one entry is swallowed, so the copy goes on with
        /// the remaining entries.
        /// </summary>
        public static void CopyDirectory(string sourcePath, string destPath)
        {
            DirectoryInfo sourceDirectory = new DirectoryInfo(sourcePath);
            foreach (FileSystemInfo entry in sourceDirectory.GetFileSystemInfos())
            {
                try
                {
                    if (entry is DirectoryInfo)
                    {
                        if (!Directory.Exists(destPath + @"\" + entry.Name))
                        {
                            Directory.CreateDirectory(destPath + @"\" + entry.Name);
                        }
                        CopyDirectory(entry.FullName, destPath + @"\" + entry.Name);
                    }
                    else
                    {
                        System.IO.File.Copy(entry.FullName, destPath + @"\" + entry.Name, true);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
