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
            string str = "";
            try
            {
                foreach (DirectoryInfo info in new DirectoryInfo(@"\FlashDisk").GetDirectories())
                {
                    if (info.Name.ToUpper() == "VALBERA")
                    {
                        str = "VALBERA";
                        break;
                    }
                    if (info.Name.ToUpper() == "DDT")
                    {
                        str = "DDT";
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            return str;
        }

        /// <summary>
        /// Returns the first path segment after the leading backslash. For example,
        /// "\FlashDisk\App" splits into "", "FlashDisk" and "App", giving "FlashDisk". A path with
        /// no backslash throws an IndexOutOfRangeException.
        /// </summary>
        public static string GetRootPath()
        {
            string startupPath = SelreFen.OS.Utility.StartupPath;
            char[] separator = new char[] { '\\' };
            string[] strArray = startupPath.Split(separator);
            return strArray[1];
        }

        /// <summary>
        /// Copies recursively and overwrites existing files. destPath itself must already exist. An
        /// entry that fails is skipped, so the remaining entries are still copied.
        /// </summary>
        public static void CopyDirectory(string sourcePath, string destPath)
        {
            DirectoryInfo info = new DirectoryInfo(sourcePath);
            foreach (FileSystemInfo info2 in info.GetFileSystemInfos())
            {
                try
                {
                    if (info2 is DirectoryInfo)
                    {
                        if (!Directory.Exists(destPath + @"\" + info2.Name))
                        {
                            Directory.CreateDirectory(destPath + @"\" + info2.Name);
                        }
                        CopyDirectory(info2.FullName, destPath + @"\" + info2.Name);
                    }
                    else
                    {
                        System.IO.File.Copy(info2.FullName, destPath + @"\" + info2.Name, true);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
