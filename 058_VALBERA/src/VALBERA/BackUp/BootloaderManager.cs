/*
 * Makes sure the recovery tools shipped in the image's Bootloader folder are present on FlashDisk
 * and the SD card. It also upgrades the SD card copies when the image holds a newer version. Check
 * first copies any set whose marker file is missing, and only then compares versions, so the
 * comparison reads files that the copy step has just put in place. Every failure inside Check is
 * swallowed, so a missing SD card or source file never reaches the caller. CopyDirectory is a
 * separate recursive copy that skips any entry it fails to copy and carries on with the rest.
 */
using System;
using System.IO;
using SelreFen.OS;
using SelreFen.Diagnostics;

namespace VALBERA.BackUp
{
    public class BootloaderManager
    {
        /// <summary>
        /// FlashDisk destination folder; BootloaderPath below is the marker whose absence makes
        /// Check copy every BootloaderList entry into it.
        /// </summary>
        private static string ProgramPath = @"\FlashDisk\VALBERA\";
        private static string BootloaderPath = @"\FlashDisk\VALBERA\boot_serialport_recovery.exe";
        /// <summary>
        /// Equals "\SD Card\" + AutoRunList[0], so it serves both as the presence marker for that
        /// list and as the installed file for the version comparison.
        /// </summary>
        private static string AutorunPath = @"\SD Card\AutoRun\RecoverMonitor.exe";
        /// <summary>
        /// Equals "\SD Card\" + SDCardBootloaderList[0], playing the same marker and version-target
        /// role for that list.
        /// </summary>
        private static string SDCardBootloaderPath = @"\SD Card\BackUp\Recovery\boot_serialport_recovery.exe";

        /// <summary>
        /// 镜像中备份Bootloader列表
        /// </summary>
        private static string[] BootloaderList = 
        {
            "boot_serialport_recovery.exe",
            "Bootloader.exe",
            "Bootloader.exe",
        };

        /// <summary>
        /// Each entry is relative to both the image's Bootloader folder and the SD card root, so
        /// one string names both the source and the destination; index 0 is the executable whose
        /// version is compared.
        /// </summary>
        private static string[] AutoRunList = 
        {
             @"AutoRun\RecoverMonitor.exe",
             @"AutoRun\RecoveryMonitor.Config",
        };

        private static string[] SDCardBootloaderList = 
        {
             @"BackUp\Recovery\boot_serialport_recovery.exe",
             @"BackUp\Recovery\Recovery.config",
        };


        /// <summary>
        /// Runs on a background thread started by Program.Main when the SD card folder exists; it
        /// returns silently on any error.
        /// </summary>
        public static void Check()
        {
            try
            {
                // Everything below depends on this folder; if it does not exist, Check does
                // nothing at all.
                string startupPath = Utility.StartupPath + @"\Bootloader\";
                //判断镜像中"备份Bootloader文件"是否存在
                if (Directory.Exists(startupPath))
                {
                    //判断往FlashDisk上复制Bootloader文件
                    if (!File.Exists(BootloaderPath))
                    {
                        // Runs only when the marker is missing and overwrites every listed file; a
                        // missing source throws to the outer catch, which skips all the remaining
                        // SD card steps.
                        foreach (string file in BootloaderList)
                            File.Copy(startupPath + file, ProgramPath + file, true);
                    }

                    //判断往SDCard上复制Bootloader(Recovery.exe和Recovery.config)文件
                    if (!File.Exists(AutorunPath))
                    {
                        foreach (string file in AutoRunList)
                        {
                            FileInfo fileInfo = new FileInfo(@"\SD Card\" + file);
                            // File.Copy does not create folders, so the parent, for example "\SD
                            // Card\AutoRun", is created first.
                            if (!fileInfo.Directory.Exists)
                            {
                                fileInfo.Directory.Create();
                            }
                            File.Copy(startupPath + file, @"\SD Card\" + file, true);
                        }
                    }
                    if (!File.Exists(SDCardBootloaderPath))
                    {
                        foreach (string file in SDCardBootloaderList)
                        {
                            FileInfo fileInfo = new FileInfo(@"\SD Card\" + file);
                            if (!fileInfo.Directory.Exists)
                            {
                                fileInfo.Directory.Create();
                            }
                            File.Copy(startupPath + file, @"\SD Card\" + file, true);
                        }
                    }

                    // Own try so that an unreadable version or a failed kill ends only the upgrade
                    // step.
                    try
                    {
                        Version bootloaderVersion = Native.GetProductVersionCe(AutorunPath);
                        Version imageVersion = Native.GetProductVersionCe(startupPath + AutoRunList[0]);
                        if (imageVersion > bootloaderVersion)
                        {
                            IntPtr processHandle;
                            // A running copy of the installed executable is stopped before its
                            // file is overwritten.
                            if (CEProcess.IsRunning(AutorunPath, out processHandle))
                            {
                                CEProcess.Kill(processHandle);
                            }
                            // Only the executable at index 0 is refreshed; the config file already
                            // on the card is kept.
                            File.Copy(startupPath + AutoRunList[0], @"\SD Card\" + AutoRunList[0], true);
                        }

                        // Same upgrade rule applied to the recovery executable under
                        // BackUp\Recovery.
                        bootloaderVersion = Native.GetProductVersionCe(SDCardBootloaderPath);
                        imageVersion = Native.GetProductVersionCe(startupPath + SDCardBootloaderList[0]);
                        if (imageVersion > bootloaderVersion)
                        {
                            IntPtr processHandle;
                            if (CEProcess.IsRunning(SDCardBootloaderPath, out processHandle))
                            {
                                CEProcess.Kill(processHandle);
                            }
                            File.Copy(startupPath + SDCardBootloaderList[0], @"\SD Card\" + SDCardBootloaderList[0], true);
                        }
                    }
                    catch (Exception)
                    {
                    }


                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// c#完整拷贝目录
        /// </summary>
        public static void CopyDirectory(string sourcePath, string destPath)
        {
            // Recurses into each subfolder after creating it under destPath; files at the top
            // level go straight into destPath, so if that folder is missing each copy fails and is
            // skipped.
            DirectoryInfo directoryInfo = new DirectoryInfo(sourcePath);
            FileSystemInfo[] fileSystemInfo = directoryInfo.GetFileSystemInfos();
            foreach (FileSystemInfo file in fileSystemInfo)
            {
                // Per-entry try, so one locked or unreadable entry does not stop the copy of its
                // siblings.
                try
                {
                    if (file is DirectoryInfo)
                    {
                        if (!Directory.Exists(destPath + "\\" + file.Name))
                        {
                            Directory.CreateDirectory(destPath + "\\" + file.Name);
                        }
                        CopyDirectory(file.FullName, destPath + "\\" + file.Name);
                    }
                    else
                    {
                        File.Copy(file.FullName, destPath + "\\" + file.Name, true);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
