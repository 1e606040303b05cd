/*
 * Runs a factory reset once, when the persisted FactoryReset flag is set: it deletes a fixed list
 * of configuration files and the ChannelSettings folder under Profiles_Config, and clears the
 * diagnosis log. When ManufactureReset is also set, it first removes the task, data-management and
 * maintenance folders and the SD card's TaskData.db. Both flags are cleared in finally, so a reset
 * that fails partway is not retried on the next start. Program.Main calls Reset synchronously,
 * before the theme, language and system initialization steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VALBERA.Core.Settings;
using SelreFen.IO.Log;
using VALBERA.Core;

namespace VALBERA.FactoryReset
{
    public class FactoryReset
    {
        public static void Reset()
        {
            if (FactoryResetConfig.FactoryReset)
            {
                try
                {
                    // Names relative to Profiles_Config; names whose files do not exist are
                    // skipped.
                    List<string> fileList = new List<string>();
                    fileList.Add("SystemSettings.config");
                    fileList.Add("BLESettings.Config");
                    fileList.Add("ChannelOverRangeLimit.Config");
                    fileList.Add("OverRange.Config");
                    fileList.Add("CalibratorSettings.Config");
                    fileList.Add("CustomUnit.Config");
                    fileList.Add("ACMSettings.Config");
                    fileList.Add("EMSettings.Config");
                    fileList.Add("ESSettings.Config");
                    fileList.Add("TMSettings.Config");
                    fileList.Add("UnitConverterSettings.config");
                    fileList.Add("AnologTransmitterConfig.config");
                    fileList.Add("DataLogger.config");
                    fileList.Add("LeakTest.config");
                    fileList.Add("PSVTest.Config");
                    fileList.Add("ThermalSettings.config");
                    //测试结果清除
                    if (FactoryResetConfig.ManufactureReset)
                    {
                        // Each of these folders is deleted recursively along with its contents.
                        if (Directory.Exists(FilePath.Profiles_Task))
                            Directory.Delete(FilePath.Profiles_Task,true);
                        if (Directory.Exists(FilePath.DataManagement))
                            Directory.Delete(FilePath.DataManagement, true);
                        if (Directory.Exists(FilePath.Maintenance))
                            Directory.Delete(FilePath.Maintenance, true);
                        // TaskData.db sits at the SD card root, outside the profile folders.
                        string dataLoggerFileName =string.Format("{0}\\TaskData.db",FilePath.SDCard);
                        if (File.Exists(dataLoggerFileName))
                            File.Delete(dataLoggerFileName);
                        LogHelper.WriteInfo(typeof(FactoryReset), "Manufacture factory reset executed.");
                        // On a manufacture reset FactoryClearLog runs with true here and then
                        // again with false below.
                        Diagnosis.RunningDiagnosisManager.FactoryClearLog(true);
                    }

                    Diagnosis.RunningDiagnosisManager.FactoryClearLog(false);
                    LogHelper.WriteInfo(typeof(FactoryReset), "Factory reset cleared diagnosisManager log.");
                    string filePath=FilePath.Profiles_Config + "\\";
                    string fileName;
                    // An exception on any delete jumps to the catch, so the files after it in the
                    // list stay in place.
                    foreach (string file in fileList)
                    {
                        fileName = filePath + file;
                        if(File.Exists(fileName))
                            File.Delete(fileName);
                    }
                    LogHelper.WriteInfo(typeof(FactoryReset), "Factory reset deleted config files.");
                    // The ChannelSettings folder is removed recursively after the individual
                    // files.
                    if (Directory.Exists(string.Format("{0}\\ChannelSettings", FilePath.Profiles_Config)))
                    {
                        Directory.Delete(string.Format("{0}\\ChannelSettings", FilePath.Profiles_Config),true);
                        LogHelper.WriteInfo(typeof(FactoryReset), "Factory reset deleted ChannelSettings files.");
                    }
                }
                catch (Exception ex)
                {
                    // Logged under the Program type, with the full exception text.
                    LogHelper.WriteError(typeof(Program), string.Format("Factory reset got exception: {0}", ex.ToString()));
                }
                finally
                {
                    // Runs even after an exception, so the reset is attempted only once per
                    // request.
                    FactoryResetConfig.FactoryReset = false;
                    FactoryResetConfig.ManufactureReset = false;
                }
            }
        }
    }
}
