/*
 * Copies a fixed set of user profile files into the SD card's BackUp\data folder, keeping their
 * relative subfolders. A file is copied when its backup is missing or when the two last-write
 * times differ in either direction. A failure on one file is logged with its stack trace and the
 * loop moves on to the next file.
 */
using System;
using System.IO;
using SelreFen.OS;
using SelreFen.IO.Log;

namespace VALBERA.BackUp
{
    public class DataBackManager              
    {
        /// <summary>
        /// 备份目录
        /// </summary>
        private const string BACKUP_PATH = @"\SD Card\BackUp\data\";

        /// <summary>
        /// 备份列表
        /// </summary>
        private static string[] backupList = 
        {
            @"VALBERA.Configuration.Host",
            @"VALBERA.Host",
            @"Applications.setting",
            @"SensorLib\Sensors.db",
        };

        public static void BackUp()
        {
            try
            {
                string appDirectory = Path.GetDirectoryName(Utility.StartupPath) + @"\userdata\Profiles\";
                foreach (string file in backupList)
                {
                    try
                    {
                        // "SensorLib\Sensors.db" maps to "\SD
                        // Card\BackUp\data\SensorLib\Sensors.db", whose folder is created below if
                        // needed.
                        FileInfo backupFileInfo = new FileInfo(BACKUP_PATH + file);
                        FileInfo appFileInfo = new FileInfo(appDirectory + file);
                        if (!Directory.Exists(backupFileInfo.Directory.FullName))
                        {
                            Directory.CreateDirectory(backupFileInfo.Directory.FullName);
                        }
                        if (backupFileInfo.Exists)
                        {
                            // The check is for inequality, not for newer, so a source that is
                            // older than its backup also overwrites it.
                            if (backupFileInfo.LastWriteTime != appFileInfo.LastWriteTime)
                            {
                                File.Copy(appDirectory + file, backupFileInfo.FullName, true);
                            }
                        }
                        else
                        {
                            // A missing source throws here; the catch below logs it and the loop
                            // continues with the next entry.
                            File.Copy(appDirectory + file, backupFileInfo.FullName, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteError(typeof(DataBackManager), ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                // The outer catch covers the path building.
                LogHelper.WriteError(typeof(DataBackManager), ex.StackTrace);
            }
        }
    }
}
