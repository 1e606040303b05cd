using System;
using System.IO;
using System.Windows.Forms;
using Diagnostics;
using SelreFen.IO.Profile;
using SelreFen.JSON;
using SelreFen.OS;
using App.Updater.Ware.ExtCO;

namespace App.Updater
{
    /// <summary>
    /// The driver of the update. The shell starts it from the unpacked service package with one
    /// "key=value;..." argument (see UpdateInfo). It reads the offered versions from the package
    /// folder, asks for confirmation, loads the module firmware, copies the application into the
    /// backup boot slot, applies the language options, shows the results and starts the
    /// application again.
    /// </summary>
    static class Program
    {
        public static UpdateInfo updateInfo;

        [MTAThread]
        static void Main(string[] args)
        {
            // With no arguments the tool exits without showing any UI, as the DD updater does.
            if (args == null || args.Length == 0)
            {
                return;
            }

            string servicePath = Utility.StartupPath;
            updateInfo = new UpdateInfo(args[0], servicePath);
            if (!string.IsNullOrEmpty(updateInfo.ApplicationStartup))
                Log.Initial(string.Format("{0}\\{1}", updateInfo.ApplicationStartup, FilePathHelper.UpdateLog));
            Log.WriteLine("Program", "args: " + args[0]);
            SaveUpdateArgs(updateInfo);

            // An independent update installs the package's firmware on matching hardware even when
            // it is not newer; otherwise only newer compatible firmware is offered.
            updateInfo.VersionInfo = VersionHelper.GetVersions(servicePath, !updateInfo.IndependentUpdate, true);

            if (updateInfo.NeedComfirm)
            {
                using (UpdateInfomationNew dlg = new UpdateInfomationNew(updateInfo.VersionInfo))
                {
                    if (dlg.ShowDialog() != DialogResult.OK)
                    {
                        Log.WriteLine("Program", "Update cancelled");
                        StartApplication(updateInfo.FullFileNameApplication);
                        return;
                    }
                }
            }

            string appFile = DoUpdate(updateInfo);

            if (updateInfo.ShowResult)
            {
                using (UpdateInfomationNew dlg = new UpdateInfomationNew(updateInfo))
                {
                    // Above the splash, which stays top-most after the update steps.
                    dlg.TopMost = true;
                    dlg.ShowDialog();
                }
            }
            StartApplication(appFile);
        }

        /// <summary>
        /// Keeps the arguments in UpdateLog\UpdateLog.ini [UpdateArgs], where the shell's ReUpdate
        /// reads them back.
        /// </summary>
        private static void SaveUpdateArgs(UpdateInfo info)
        {
            if (string.IsNullOrEmpty(info.ApplicationStartup))
                return;
            iProfile p = new iProfile(string.Format("{0}\\{1}", info.ApplicationStartup, FilePathHelper.UpdateLogIni));
            p.SetValue("UpdateArgs", "Args", info.Args);
            p.SetValue("UpdateArgs", "ServicePath", info.ServicePath);
            p.SetValue("UpdateArgs", "IndependentUpdate", info.IndependentUpdate.ToString());
        }

        /// <summary>
        /// Runs every flagged step and returns the application file to start afterwards: the copy
        /// in the newly activated slot when the application was updated, else the one given.
        /// </summary>
        internal static string DoUpdate(UpdateInfo info)
        {
            ServiceVersionInfo v = info.VersionInfo;
            info.FullFileNameFirmwareExtCCAMoule = v.IsExtCCAModuleUpdate ? v.ExtCCModuleFilePath : string.Empty;
            info.FullFileNameFirmwareExtCCBMoule = v.IsExtCCBModuleUpdate ? v.ExtCCModuleFilePath : string.Empty;
            info.FullFileNameFirmwareExtCOAMoule = v.IsExtCOAModuleUpdate ? v.ExtCOModuleFilePath : string.Empty;
            info.FullFileNameFirmwareExtCOBMoule = v.IsExtCOBModuleUpdate ? v.ExtCOModuleFilePath : string.Empty;

            if (v.IsEMModuleUpdate)
                info.EMModuleResult = Upgrade("AppUpdate_Electricity_Measure", EM_CSTLoader.Entity, v.EMModuleFilePath, info.EMModuleResetType);
            if (v.IsESModuleUpdate)
                info.ESModuleResult = Upgrade("AppUpdate_Electricity_Source", ES_CSTLoader.Entity, v.ESModuleFilePath, info.ESModuleResetType);
            if (v.IsTMSModuleUpdate)
                info.TMSModuleResult = Upgrade("AppUpdate_TMSModule", TMS_CSTLoader.Entity, v.TMSModuleFilePath, info.TMSModuleResetType);
            if (v.IsACMModuleUpdate)
                info.ACMModuleResult = Upgrade("AppUpdate_ACMModule", ACM_CSTLoader.Entity, v.ACMModuleFilePath, info.ACMModuleResetType);
            if (!string.IsNullOrEmpty(info.FullFileNameFirmwareExtCCAMoule))
                info.ExtCCAModuleResult = Upgrade("AppUpdate_ExtCCModule", ExtCC_CSTLoader.EntityA, info.FullFileNameFirmwareExtCCAMoule, info.ExtCCAModuleResetType);
            if (!string.IsNullOrEmpty(info.FullFileNameFirmwareExtCCBMoule))
                info.ExtCCBModuleResult = Upgrade("AppUpdate_ExtCCModule", ExtCC_CSTLoader.EntityB, info.FullFileNameFirmwareExtCCBMoule, info.ExtCCBModuleResetType);
            if (!string.IsNullOrEmpty(info.FullFileNameFirmwareExtCOAMoule))
                info.ExtCOAModuleResult = Upgrade("AppUpdate_ExtCOModule", ExtCO_CSTLoader.EntityA, info.FullFileNameFirmwareExtCOAMoule, info.ExtCOAModuleResetType);
            if (!string.IsNullOrEmpty(info.FullFileNameFirmwareExtCOBMoule))
                info.ExtCOBModuleResult = Upgrade("AppUpdate_ExtCOModule", ExtCO_CSTLoader.EntityB, info.FullFileNameFirmwareExtCOBMoule, info.ExtCOBModuleResetType);
            if (v.IsCDPAModuleUpdate)
                info.CDPAModuleUpdateResult = UpgradeCDP("AppUpdate_CDPModuleA", "COM5", v.CDPAModuleFilePath, info.CDPAModuleResetType);
            if (v.IsCDPBModuleUpdate)
                info.CDPBModuleUpdateResult = UpgradeCDP("AppUpdate_CDPModuleB", "COM6", v.CDPBModuleFilePath, info.CDPBModuleResetType);

            string appFile = info.FullFileNameApplication;
            if (v.IsAppUpdate)
            {
                info.AppUpdateResult.Code = UpdateResult.Fail;
                try
                {
                    Splash.Entity.ShowMessage(StrResources.GetString("AppUpdate_App"));
                    // The application goes into the backup slot, a sibling of the running one,
                    // which then becomes the active slot.
                    uint backupSlot = BootDll.GetBackupSlotIndex();
                    string slotFolder = Path.GetDirectoryName(info.ApplicationStartup) + "\\" + BootDll.GetSlotName(backupSlot);
                    DirectoryEx.Copy(string.Format("{0}\\{1}", info.ServicePath, FilePathHelper.ServiceApp), slotFolder);
                    if (BootDll.SetCurrentSlot(backupSlot))
                    {
                        info.AppUpdateResult.Code = UpdateResult.Success;
                        appFile = slotFolder + "\\" + Path.GetFileName(info.FullFileNameApplication);
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteLine("Program", "Update App: " + ex.Message);
                }
            }

            LanguageHelper.UpdateLanguage(ReadLanguageOption(info.ServicePath), info.UserDataPath);
            return appFile;
        }

        /// <summary>
        /// Loads one module's firmware with a CST loader, showing the progress. A reset type of 0
        /// (none) enters the loader by the soft-reset command; any other type power-cycles the
        /// module into it.
        /// </summary>
        private static UpdateResultInfo Upgrade(string nameKey, CstV2Loader loader, string file, int resetType)
        {
            UpdateResultInfo result = new UpdateResultInfo();
            string name = StrResources.GetString(nameKey);
            CstV2Loader.OnLoadingProgressChangedEventHandler progress = delegate(CstV2Loader sender, float percent)
            {
                Splash.Entity.ShowMessage(string.Format("{0} ({1:0}%)", name, percent));
            };
            Splash.Entity.ShowMessage(name);
            loader.OnLoadingProgressChanged += progress;
            try
            {
                result.Code = loader.UpgradeFirmware(file, resetType == 0) ? UpdateResult.Success : UpdateResult.Fail;
            }
            catch (IWareException ex)
            {
                result.Code = UpdateResult.Fail;
                result.Message = ex.ToErrorMessage();
            }
            catch (Exception ex)
            {
                result.Code = UpdateResult.Fail;
                result.Message.Message = ex.Message;
            }
            finally
            {
                loader.OnLoadingProgressChanged -= progress;
                loader.Close();
            }
            Log.WriteLine("Program", string.Format("{0}: {1} {2}", nameKey, result.Code, result.Message));
            return result;
        }

        /// <summary>
        /// The CDP loader serves both slots; the port name picks the slot.
        /// </summary>
        private static UpdateResultInfo UpgradeCDP(string nameKey, string portName, string file, int resetType)
        {
            UpdateResultInfo result = new UpdateResultInfo();
            string name = StrResources.GetString(nameKey);
            CDP_CSTLoader loader = CDP_CSTLoader.Entity;
            OnPMLoadingProgressChangedEventHandler progress = delegate(float percent)
            {
                Splash.Entity.ShowMessage(string.Format("{0} ({1:0}%)", name, percent));
            };
            Splash.Entity.ShowMessage(name);
            loader.OnPMLoadingProgressChanged += progress;
            try
            {
                loader.setComName(portName);
                result.Code = loader.LoadFirmware(file, resetType == 0) ? UpdateResult.Success : UpdateResult.Fail;
            }
            catch (IWareException ex)
            {
                result.Code = UpdateResult.Fail;
                result.Message = ex.ToErrorMessage();
            }
            catch (Exception ex)
            {
                result.Code = UpdateResult.Fail;
                result.Message.Message = ex.Message;
            }
            finally
            {
                loader.OnPMLoadingProgressChanged -= progress;
                loader.Close();
            }
            Log.WriteLine("Program", string.Format("{0}: {1} {2}", nameKey, result.Code, result.Message));
            return result;
        }

        /// <summary>
        /// The package's Update.ini (JSON) carries the language options; null when it has none.
        /// </summary>
        private static LanguageOption ReadLanguageOption(string servicePath)
        {
            string file = string.Format("{0}\\Update.ini", servicePath);
            if (!File.Exists(file))
                return null;
            try
            {
                using (FileStream stream = File.OpenRead(file))
                {
                    return Converter.Deserialize<LanguageOption>(stream);
                }
            }
            catch (Exception ex)
            {
                Log.WriteLine("Program", "Update.ini: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Starts the application by its full path in this system's form, so the program runs
        /// from its own folder (its path is made with the device's backslashes).
        /// </summary>
        private static void StartApplication(string appFile)
        {
            if (!string.IsNullOrEmpty(appFile) && File.Exists(appFile))
                System.Diagnostics.Process.Start(Path.GetFullPath(appFile), string.Empty);
        }
    }
}
