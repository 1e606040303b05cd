/*
 * Installs update packages chosen by the user. An Update overload first checks that the package
 * file exists and extracts it into a new GUID-suffixed folder under the SD card temp path. It then
 * picks a handler by the package's file extension. Each handler looks for an updater executable
 * inside the extracted folder and starts it with one quoted argument made of semicolon-joined
 * key=value pairs. Progress text goes through the shared static ShowUpdateMessage callback, which
 * is invoked directly, so it must be assigned before any Update call. ReUpdate replays an earlier
 * update from the arguments and folder stored in UpdateLog.ini, then ends the current process.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelreFen.IO.Zip;
using VALBERA.Core.Settings;
using System.Windows.Forms;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;
using VALBERA.Module.Fieldbus;
using VALBERA.Module.Temperature;
using SelreFen.IO.Profile;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Resources;
using VALBERA.Windows;
using VALBERA.UI.Setup;
using SelreFen.OS;
using VALBERA.Resources.Themes;
using VALBERA.Core;
using SelreFen.IO.Log;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.Pressure;

namespace VALBERA.UI.Setup.Service.Update
{

    /// <summary>
    /// Holds only static members; the one piece of shared state is the ShowUpdateMessage callback
    /// used by both Update overloads.
    /// </summary>
    public class UpdateHelper
    {
        /// <summary>
        /// Extension for application packages; Update sends any package whose extension matches
        /// neither of the two below to DoUpdate, so this value is never compared directly.
        /// </summary>
        public const string AppExtension = ".dpcupdate";
        /// <summary>
        /// Compared case-insensitively against Path.GetExtension, so a file ending in ".dpcddlib"
        /// also selects the DD library handler.
        /// </summary>
        public const string DDLibraryExtension = ".DPCDDLib";
        public const string LanguagePackExtension = ".VALBERALangPack";

        private const string DDLibraryUpdaterPath = "\\app.ddlibraryupdater\\";
        /// <summary>
        /// Appended directly to the extraction folder, which has no trailing separator, so the
        /// leading backslash supplies it.
        /// </summary>
        private const string DDLibraryUpdaterAppPath = "\\app.ddlibraryupdater\\app.ddlibraryupdater.exe";

        private const string LanguageUpdaterPath = "\\app.languageupdater\\";
        /// <summary>
        /// Built the same way as the DD library path: extraction folder plus this relative path,
        /// for example "\SD
        /// Card\ZipPath\Temp\Update&lt;guid&gt;\app.languageupdater\app.languageupdater.exe".
        /// </summary>
        private const string LanguageUpdaterAppPath = "\\app.languageupdater\\app.languageupdater.exe";

        #region 消息显示
        /// <summary>
        /// Receives the status text to display; callers pass string.Empty or null to clear it.
        /// </summary>
        public delegate void UpdateMessageEventHandler(string message);
        public static UpdateMessageEventHandler ShowUpdateMessage = null;
        #endregion

        #region 升级

        /// <summary>
        /// Interactive variant with no return value. It always confirms and shows the result
        /// through DoUpdate(string). Problems are reported to the user as popups, and exceptions
        /// are also logged as fatal.
        /// </summary>
        public static void Update(string SoureServicePack)
        {
            try
            {
                // A null path passes the first test but fails File.Exists, so it reaches the
                // not-found popup, as an empty string or a missing file does.
                if (SoureServicePack != string.Empty && System.IO.File.Exists(SoureServicePack))
                {
                    ShowUpdateMessage(StringsManager.GetString("Update_ExtractingMessage"));
                    // Pumps the message queue so the extracting message is painted before the
                    // blocking extraction starts.
                    Application.DoEvents();


                    // Removes the fixed "Update" folder recursively if it is present; the
                    // extraction below writes to a different, GUID-suffixed folder.
                    if (System.IO.Directory.Exists("\\SD Card\\ZipPath\\Temp\\Update"))
                    {
                        System.IO.Directory.Delete("\\SD Card\\ZipPath\\Temp\\Update", true);
                    }

                    // A new GUID on each call gives a distinct folder such as "\SD
                    // Card\ZipPath\Temp\Update" followed by the GUID text, so two runs never
                    // extract into the same place.
                    string stamp = Guid.NewGuid().ToString();
                    string servicePath = string.Format("\\SD Card\\ZipPath\\Temp\\Update{0}", stamp);

                    string FilePackage = SoureServicePack;
                    ZipHelper zipHelper = new ZipHelper();
                    bool updated = false;
                    if (string.Compare(System.IO.Path.GetExtension(SoureServicePack), DDLibraryExtension, true) == 0)
                        updated = zipHelper.Extract(FilePackage, "<package-password>", servicePath);
                    else
                    {
                        updated = zipHelper.Extract(FilePackage, "<package-password>", servicePath);
                        Application.DoEvents();
                    }
                    // Clears the extracting message as soon as extraction returns, whether it
                    // succeeded or not.
                    ShowUpdateMessage(string.Empty);

                    if (updated)
                    {

                        // The source is decided only from the path text: any path containing "Hard
                        // Disk" is logged as USB and all others as network. This affects the log
                        // line only, not which handler runs.
                        if (SoureServicePack.IndexOf("Hard Disk") != -1)
                        {
                            LogHelper.WriteInfo(typeof(UpdateHelper), "Local: Update By Usb");
                        }
                        else
                        {
                            LogHelper.WriteInfo(typeof(UpdateHelper), "Local: Update By Network");
                        }

                        // Dispatch is case-insensitive on the extension: the DD library extension
                        // goes to DoUpdateDDLibrary, the language pack extension to
                        // DoUpdateLanguages, and everything else to DoUpdate with confirmation and
                        // result display both on.
                        if (string.Compare(System.IO.Path.GetExtension(SoureServicePack), DDLibraryExtension, true) == 0)
                            DoUpdateDDLibrary(servicePath, SoureServicePack);
                        else if (string.Compare(System.IO.Path.GetExtension(SoureServicePack), LanguagePackExtension, true) == 0)
                            DoUpdateLanguages(servicePath);
                        else
                            DoUpdate(servicePath);
                    }
                    else
                    {
                        // Extraction reported failure, so no handler runs and the user sees a
                        // warning that the package cannot be used.
                        ShowUpdateMessage(null);

                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Update_ServicePackUnavailableMessage"),
                                                                StringsManager.GetString("Update_Service_Update"),
                                                                MessageBoxButtons.OK,
                                                                MessageBoxIcon.Warning
                                                            );
                    }
                    ShowUpdateMessage(null);
                }
                else
                {
                    // The missing-package message names the pattern expected from the given
                    // extension. For example, "x.VALBERALangPack" gives "*.VALBERALangPack", while
                    // an empty string or null gives "*.DPCUPDATE", because GetExtension returns
                    // empty or null and neither compares equal.
                    GlobalPopupManager.ShowMessagePopup(String.Format(StringsManager.GetString("Update_NotFoundServicePackMessage"),
                                                                ((string.Compare(System.IO.Path.GetExtension(SoureServicePack), DDLibraryExtension, true) == 0) ? "*" + DDLibraryExtension :
                                                                 ((string.Compare(System.IO.Path.GetExtension(SoureServicePack), LanguagePackExtension, true) == 0) ? "*" + LanguagePackExtension : "*.DPCUPDATE"))),
                                                    StringsManager.GetString("Update_Service_Update"),
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Warning
                                                    );
                }
            }
            catch (Exception ex)
            {
                // Catches failures from extraction, the handlers, process start or the callback
                // itself; each is shown as a popup and logged with its stack trace.
                ShowUpdateMessage(null);
                GlobalPopupManager.ShowMessagePopup(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Information);
                LogHelper.WriteFatal(typeof(UpdateHelper), string.Format("{0}\r\n{1}\r\n", ex.Message, ex.StackTrace));

            }
        }

        /// <summary>
        /// Returns true only when extraction succeeded and a handler was called. A missing file,
        /// failed extraction or exception returns false. Because the handlers return nothing, true
        /// does not prove that an updater executable was found. Exceptions here are only logged,
        /// not shown.
        /// </summary>
        public static bool Update(string SoureServicePack, bool needComfirm, bool showResult)
        {
            try
            {
                // Unlike the one-argument overload, the message is shown before the file check, so
                // it appears even for a missing package.
                ShowUpdateMessage(StringsManager.GetString("Update_ExtractingMessage"));
                Application.DoEvents();

                if (SoureServicePack != string.Empty && System.IO.File.Exists(SoureServicePack))
                {
                    if (System.IO.Directory.Exists("\\SD Card\\ZipPath\\Temp\\Update"))
                    {
                        System.IO.Directory.Delete("\\SD Card\\ZipPath\\Temp\\Update", true);
                    }

                    // Auto-sleep is switched off before the long extraction and launch, so the
                    // device stays awake while the updater starts.
                    VALBERA.Core.Power.PowerManager.SetAutoSleepEnable(false);
                    string stamp = Guid.NewGuid().ToString();
                    string servicePath = string.Format("\\SD Card\\ZipPath\\Temp\\Update{0}", stamp);

                    string FilePackage = SoureServicePack;
                    ZipHelper zipHelper = new ZipHelper();
                    bool updated = zipHelper.Extract(FilePackage, "<package-password>", servicePath);
                    Application.DoEvents();
                    if (updated)
                    {

                        if (SoureServicePack.IndexOf("Hard Disk") != -1)
                        {
                            LogHelper.WriteInfo(typeof(UpdateHelper), "Local: Update By Usb");
                        }
                        else
                        {
                            LogHelper.WriteInfo(typeof(UpdateHelper), "Local: Update By Network");
                        }

                        if (string.Compare(System.IO.Path.GetExtension(SoureServicePack), DDLibraryExtension, true) == 0)
                            DoUpdateDDLibrary(servicePath, SoureServicePack);
                        else if (string.Compare(System.IO.Path.GetExtension(SoureServicePack), LanguagePackExtension, true) == 0)
                            DoUpdateLanguages(servicePath);
                        else
                            DoUpdate(servicePath, true, needComfirm, showResult);

                        ShowUpdateMessage(null);
                        return true;
                    }
                    else
                    {
                        ShowUpdateMessage(null);

                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Update_ServicePackUnavailableMessage"),
                                                                StringsManager.GetString("Update_Service_Update"),
                                                                MessageBoxButtons.OK,
                                                                MessageBoxIcon.Warning
                                                            );
                        ShowUpdateMessage(null);
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                ShowUpdateMessage(null);
                LogHelper.WriteFatal(typeof(UpdateHelper), string.Format("{0}\r\n{1}\r\n", ex.Message, ex.StackTrace));
                return false;
            }
        }

        /// <summary>
        /// Shorthand that asks the updater to confirm and to show its result.
        /// </summary>
        public static void DoUpdate(string servicePath)
        {
            DoUpdate(servicePath, true, true, true);
        }

        /// <summary>
        /// Runs only when App.Updater.exe exists in the extracted folder; otherwise it returns
        /// silently. With no modules online and all features enabled, the argument looks like
        /// "LocalAppFilePath=&lt;startup&gt;\VALBERA.exe;ApplicationVersion=&lt;ver&gt;;IndependentUpdate=True;ShowResult=True".
        /// </summary>
        public static void DoUpdate(string servicePath, bool IndependentUpdate, bool NeedComfirm, bool ShowResult)
        {
            string sAppPackageRoot = string.Format("{0}\\App.Updater.exe", servicePath); //升级程序位置
            if (System.IO.File.Exists(sAppPackageRoot))
            {
                //获取上层软件的版本信息
                string ApplicationFilePath = string.Format("{0}\\VALBERA.exe", Utils.StartupPath);
                List<string> argList = new List<string>();

                argList.Add(string.Format("LocalAppFilePath={0}", ApplicationFilePath));
                argList.Add(string.Format("ApplicationVersion={0}", VALBERAHost.AppVersion));
                argList.Add(string.Format("IndependentUpdate={0}", "True"));
                //内置模块
                if (VALBERA.Module.ElectricM.ElectricityM.Entity.IsOnline)
                {
                    argList.Add(string.Format("EMModuleResetType={0}", (int)ModuleResetType.Manual));
                    argList.Add(string.Format("EMModuleFWVersion={0}", ElectricityM.Entity.SWVersion));
                    argList.Add(string.Format("EMModuleHWVersion={0}", ElectricityM.Entity.HWVersion));
                }
                if (VALBERA.Module.ElectricS.ElectricityS.Entity.IsOnline)
                {
                    argList.Add(string.Format("ESModuleResetType={0}", (int)ModuleResetType.Manual));
                    argList.Add(string.Format("ESModuleFWVersion={0}", ElectricityS.Entity.SWVersion));
                    argList.Add(string.Format("ESModuleHWVersion={0}", ElectricityS.Entity.HWVersion));
                }
                // Temperature and ACM modules are reported only when their feature is enabled and
                // the module is online; a disabled feature instead adds the matching
                // Is…InfoShow=false entry further down.
                if (VALBERAHost.TemperatureEnable)
                {
                    if (VALBERA.Module.Temperature.Temperature.Entity.IsOnline)
                    {
                        argList.Add(string.Format("TMSModuleResetType={0}", (int)ModuleResetType.Manual));
                        argList.Add(string.Format("TMSModuleFWVersion={0}", VALBERA.Module.Temperature.Temperature.Entity.SWVersion));
                        argList.Add(string.Format("TMSModuleHWVersion={0}", VALBERA.Module.Temperature.Temperature.Entity.HWVersion));
                    }
                }
                if (VALBERAHost.ACMEnable)
                {
                    if (ADCurrent.Entity.IsOnline)
                    {
                        // ACM and the external CC/CO modules send reset type None, while the
                        // internal EM/ES, temperature and CDP modules send Manual.
                        argList.Add(string.Format("ACMModuleResetType={0}", (int)ModuleResetType.None));
                        argList.Add(string.Format("ACMModuleFWVersion={0}", ADCurrent.Entity.SWVersion));
                        argList.Add(string.Format("ACMModuleHWVersion={0}", ADCurrent.Entity.HWVersion));
                    }
                }

                if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtCCA.IsOnline)
                {
                    argList.Add(string.Format("ExtCCAModuleResetType={0}", (int)ModuleResetType.None));
                    argList.Add(string.Format("ExtCCAModuleFWVersion={0}", VALBERA.Module.Pressure.ExternalModules.Entity.ExtCCA.SWVersion));
                    argList.Add(string.Format("ExtCCAModuleHWVersion={0}", VALBERA.Module.Pressure.ExternalModules.Entity.ExtCCA.HWVersion));
                }
                if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtCCB.IsOnline)
                {
                    argList.Add(string.Format("ExtCCBModuleResetType={0}", (int)ModuleResetType.None));
                    argList.Add(string.Format("ExtCCBModuleFWVersion={0}", VALBERA.Module.Pressure.ExternalModules.Entity.ExtCCB.SWVersion));
                    argList.Add(string.Format("ExtCCBModuleHWVersion={0}", VALBERA.Module.Pressure.ExternalModules.Entity.ExtCCB.HWVersion));
                }
                if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtCOA.IsOnline)
                {
                    argList.Add(string.Format("ExtCOAModuleResetType={0}", (int)ModuleResetType.None));
                    argList.Add(string.Format("ExtCOAModuleFWVersion={0}", VALBERA.Module.Pressure.ExternalModules.Entity.ExtCOA.SWVersion));
                    argList.Add(string.Format("ExtCOAModuleHWVersion={0}", VALBERA.Module.Pressure.ExternalModules.Entity.ExtCOA.HWVersion));
                }
                if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtCOB.IsOnline)
                {
                    argList.Add(string.Format("ExtCOBModuleResetType={0}", (int)ModuleResetType.None));
                    argList.Add(string.Format("ExtCOBModuleFWVersion={0}", VALBERA.Module.Pressure.ExternalModules.Entity.ExtCOB.SWVersion));
                    argList.Add(string.Format("ExtCOBModuleHWVersion={0}", VALBERA.Module.Pressure.ExternalModules.Entity.ExtCOB.HWVersion));
                }

                if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.IsOnline)
                {
                    // The CDPA and CDPB entries carry only reset type and firmware version; no
                    // hardware version is sent for them.
                    argList.Add(string.Format("CDPAModuleResetType={0}", (int)ModuleResetType.Manual));
                    argList.Add(string.Format("CDPAModuleFWVersion={0}", VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.SWVersion));
                }
                if (VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.IsOnline)
                {
                    argList.Add(string.Format("CDPBModuleResetType={0}", (int)ModuleResetType.Manual));
                    argList.Add(string.Format("CDPBModuleFWVersion={0}", VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.SWVersion));
                }


                // ShowResult is always written, as True or False.
                if (ShowResult)
                    argList.Add("ShowResult=True");
                else
                    argList.Add("ShowResult=False");

                // NeedComfirm is written only when confirmation is not wanted; when it is true the
                // key is left out entirely.
                if (!NeedComfirm)
                    argList.Add("NeedComfirm=False");

                // 禁用
                if (!VALBERAHost.TemperatureEnable)
                {
                    argList.Add("IsTMSInfoShow=false");
                }

                if (!VALBERAHost.ACMEnable)
                {
                    argList.Add("IsACMInfoShow=false");
                }

                // Wrapping the joined list in quotes keeps it a single command-line argument even
                // when values contain spaces, such as paths under "\SD Card".
                string argText = string.Format("\"{0}\"", string.Join(";", argList.ToArray()));

                LogHelper.WriteDebug(typeof(UpdateHelper), argText);
                // Process.Start returns without waiting for the updater, so this application keeps
                // running after the call.
                System.Diagnostics.Process.Start(sAppPackageRoot, argText);
            }


        }

        /// <summary>
        /// Chooses which stored package to replay. UpdatedByUsb defaults to "True", and an empty
        /// value also counts as USB. If both files exist, USB picks the Hard Disk copy and non-USB
        /// picks the FlashDisk copy. If only one exists, that one is used. If neither exists, the
        /// empty path leads to the not-found popup.
        /// </summary>
        public static void ReUpdate()
        {
            iProfile p = new iProfile(Utils.StartupPath + "\\UpdateLog\\UpdateLog.ini");
            string updatedByUsb = p.GetValue("UpdateArgs", "UpdatedByUsb", "True");

            // The comparison ignores case, so "true" or "TRUE" also counts as a USB update.
            bool IsUpdatedByUsb = (string.Equals("True", updatedByUsb, StringComparison.CurrentCultureIgnoreCase) || String.IsNullOrEmpty(updatedByUsb)) ? true : false;


            string reupdatepackage = string.Empty;
            if (System.IO.File.Exists("\\Hard Disk\\VALBERA.update"))
            {
                reupdatepackage = "\\Hard Disk\\VALBERA.update";
            }
            if (System.IO.File.Exists("\\FlashDisk\\Update\\VALBERA.update"))
            {
                // FlashDisk overrides only when no Hard Disk package was found or the last update
                // was not made over USB.
                if (reupdatepackage == string.Empty || !IsUpdatedByUsb)
                    reupdatepackage = "\\FlashDisk\\Update\\VALBERA.update";
            }
            ReUpdate(reupdatepackage);
        }

        /// <summary>
        /// Re-extracts the package into the ServicePath recorded in UpdateLog.ini and starts the
        /// updater with the recorded Args. It does not rebuild arguments from the current module
        /// state, so it depends on the ini written by an earlier update run.
        /// </summary>
        public static void ReUpdate(string SoureServicePack)
        {
            if (SoureServicePack != string.Empty && System.IO.File.Exists(SoureServicePack))
            {
                // Progress goes through the splash screen here, not through ShowUpdateMessage.
                Splash.Entity.ShowMessage(StringsManager.GetString("Update_ReUpdating"));
                Application.DoEvents();

                string FilePackage = SoureServicePack;

                //log Remote args
                iProfile p = new iProfile(Utils.StartupPath + "\\UpdateLog\\UpdateLog.ini");
                string argText = p.GetValue("UpdateArgs", "Args");
                string servicePath = p.GetValue("UpdateArgs", "ServicePath");
                string IndependentUpdate = p.GetValue("UpdateArgs", "IndependentUpdate");

                ZipHelper zipHelper = new ZipHelper();
                bool updated = zipHelper.Extract(FilePackage, "<package-password>", servicePath);
                if (updated)
                {
                    //取升级变成的路径
                    string sAppPackageRoot = string.Format("{0}\\App.Update.exe", servicePath); //升级程序位置
                    // This path looks for App.Update.exe in the extracted folder; if it is absent,
                    // nothing is launched and the application keeps running.
                    if (System.IO.File.Exists(sAppPackageRoot))
                    {
                        //参数表
                        string Args = string.Format("\"{0}\"", argText);
                        System.Diagnostics.Process.Start(sAppPackageRoot, Args);

                        //退出应用程序
                        System.Diagnostics.Process.GetCurrentProcess().Dispose();
                        // Kill ends this application at once after the updater has started,
                        // without normal shutdown.
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                    }
                }
                else
                {
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Update_ServicePackUnavailableMessage"),
                                                            StringsManager.GetString("Update_Service_Update"),
                                                            MessageBoxButtons.OK,
                                                            MessageBoxIcon.Warning
                                                           );
                }
            }
            else
            {
                // The message always names the application package pattern, because ReUpdate only
                // handles application packages.
                GlobalPopupManager.ShowMessagePopup(String.Format(StringsManager.GetString("Update_NotFoundServicePackMessage"), "*.DPCUPDATE"),
                                                    StringsManager.GetString("Update_Service_Update"),
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Warning
                                                    );
            }
        }
        #endregion

        #region DDLib相关处理

        /// <summary>
        /// Starts the DD library updater from the extracted folder only if its executable exists.
        /// It passes the original package path rather than the extracted folder, along with the
        /// current theme name and the user data path. Nothing is returned and no message is shown
        /// when the executable is missing.
        /// </summary>
        public static void DoUpdateDDLibrary(string servicePath, string ddLibraryPackagePath)
        {
            string da_updater_app = servicePath + DDLibraryUpdaterAppPath; //DD Library升级程序位置
            if (System.IO.File.Exists(da_updater_app))
            {
                string ApplicationFilePath = string.Format("{0}\\VALBERA.exe", SelreFen.OS.Utility.StartupPath);
                List<string> argList = new List<string>();

                argList.Add(string.Format("LocalAppFilePath={0}", ApplicationFilePath));
                argList.Add(string.Format("DDLibraryPackagePath={0}", ddLibraryPackagePath));
                argList.Add(string.Format("ThemeOption={0}", ThemeResourceManager.CurrentThemeName));
                argList.Add(string.Format("UserDataPath={0}", Core.FilePath.UserData));

                string argText = string.Format("\"{0}\"", string.Join(";", argList.ToArray()));
                LogHelper.WriteInfo(typeof(int), "argText:" + argText);
                System.Diagnostics.Process.Start(da_updater_app, argText);
            }
        }
        #endregion

        #region 语言包升级
        /// <summary>
        /// Follows the same pattern as the DD library handler, but passes no package path: only the
        /// application path, user data path and theme name go to the language updater.
        /// </summary>
        public static void DoUpdateLanguages(string servicePath)
        {
            string languages_updater_app = servicePath + LanguageUpdaterAppPath; //语言包升级程序位置
            if (System.IO.File.Exists(languages_updater_app))
            {
                string ApplicationFilePath = string.Format("{0}\\VALBERA.exe", SelreFen.OS.Utility.StartupPath);
                List<string> argList = new List<string>();

                argList.Add(string.Format("LocalAppFilePath={0}", ApplicationFilePath));

                argList.Add(string.Format("UserDataPath={0}", Core.FilePath.UserData));
                argList.Add(string.Format("ThemeOption={0}", ThemeResourceManager.CurrentThemeName));

                string argText = string.Format("\"{0}\"", string.Join(";", argList.ToArray()));
                LogHelper.WriteDebug(typeof(UpdateHelper), string.Format("DoUpdateLanguage will execute App {0} with args:{1}", languages_updater_app, argText));
                System.Diagnostics.Process.Start(languages_updater_app, argText);
            }
        }
        #endregion
    }
}
