using System;
using SelreFen.IO.Profile;

namespace App.Updater
{
    /// <summary>
    /// The outcome of one update step.
    /// </summary>
    public enum UpdateResult
    {
        /// <summary>The step was not run.</summary>
        None,
        Success,
        Fail
    }

    /// <summary>
    /// The outcome of one update step with the error that ended it.
    /// </summary>
    public struct UpdateResultInfo
    {
        public UpdateResult Code;
        public ErrorMessage Message;
    }

    /// <summary>
    /// The arguments the shell passes as one "key=value;key=value" string, and the results of the
    /// run.
    /// </summary>
    public class UpdateInfo
    {
        public string Args;
        public string ServicePath;
        public string FullFileNameApplication;
        public string ApplicationStartup;
        public string UserDataPath;
        public bool IndependentUpdate;
        public bool ShowResult;
        public bool NeedComfirm;
        public int EMModuleResetType;
        public int ESModuleResetType;
        public int TMSModuleResetType;
        public int ACMModuleResetType;
        public int ExtCCAModuleResetType;
        public int ExtCCBModuleResetType;
        public int ExtCOAModuleResetType;
        public int ExtCOBModuleResetType;
        public int CDPAModuleResetType;
        public int CDPBModuleResetType;

        public ServiceVersionInfo VersionInfo;
        public string FullFileNameFirmwareExtCCAMoule;
        public string FullFileNameFirmwareExtCCBMoule;
        public string FullFileNameFirmwareExtCOAMoule;
        public string FullFileNameFirmwareExtCOBMoule;

        public UpdateResultInfo AppUpdateResult;
        public UpdateResultInfo CDPAModuleUpdateResult;
        public UpdateResultInfo CDPBModuleUpdateResult;
        public UpdateResultInfo EMModuleResult;
        public UpdateResultInfo ESModuleResult;
        public UpdateResultInfo TMSModuleResult;
        public UpdateResultInfo ACMModuleResult;
        public UpdateResultInfo ExtCCAModuleResult;
        public UpdateResultInfo ExtCCBModuleResult;
        public UpdateResultInfo ExtCOAModuleResult;
        public UpdateResultInfo ExtCOBModuleResult;

        /// <summary>
        /// Reads every value from the argument string by key and puts the installed versions into
        /// ServiceVersionInfo's Local* fields, which GetVersions compares against. ShowResult and
        /// NeedComfirm default to true, IndependentUpdate to false.
        /// </summary>
        public UpdateInfo(string args, string servicePath)
        {
            Args = args;
            ServicePath = servicePath;
            FullFileNameApplication = iProfile.GetValueFrom(args, "LocalAppFilePath");
            ApplicationStartup = string.IsNullOrEmpty(FullFileNameApplication) ? string.Empty : System.IO.Path.GetDirectoryName(FullFileNameApplication);
            // The user data folder sits beside the boot slot folders, as in FilePathHelper's
            // profile paths.
            UserDataPath = string.IsNullOrEmpty(ApplicationStartup) ? string.Empty : System.IO.Path.GetDirectoryName(ApplicationStartup) + "\\userdata";
            IndependentUpdate = GetBool(args, "IndependentUpdate", false);
            ShowResult = GetBool(args, "ShowResult", true);
            NeedComfirm = GetBool(args, "NeedComfirm", true);

            ServiceVersionInfo.LocalAppVersion = iProfile.GetValueFrom(args, "ApplicationVersion");
            ServiceVersionInfo.LocalCDPAModuleVersion = iProfile.GetValueFrom(args, "CDPAModuleFWVersion");
            ServiceVersionInfo.LocalCDPBModuleVersion = iProfile.GetValueFrom(args, "CDPBModuleFWVersion");
            ServiceVersionInfo.LocalEMModuleFWVersion = iProfile.GetValueFrom(args, "EMModuleFWVersion");
            ServiceVersionInfo.LocalEMModuleHWVersion = iProfile.GetValueFrom(args, "EMModuleHWVersion");
            ServiceVersionInfo.LocalESModuleFWVersion = iProfile.GetValueFrom(args, "ESModuleFWVersion");
            ServiceVersionInfo.LocalESModuleHWVersion = iProfile.GetValueFrom(args, "ESModuleHWVersion");
            ServiceVersionInfo.LocalTMSModuleFWVersion = iProfile.GetValueFrom(args, "TMSModuleFWVersion");
            ServiceVersionInfo.LocalTMSModuleHWVersion = iProfile.GetValueFrom(args, "TMSModuleHWVersion");
            ServiceVersionInfo.LocalACMModuleFWVersion = iProfile.GetValueFrom(args, "ACMModuleFWVersion");
            ServiceVersionInfo.LocalACMModuleHWVersion = iProfile.GetValueFrom(args, "ACMModuleHWVersion");
            ServiceVersionInfo.LocalExtCCAModuleFWVersion = iProfile.GetValueFrom(args, "ExtCCAModuleFWVersion");
            ServiceVersionInfo.LocalExtCCAModuleHWVersion = iProfile.GetValueFrom(args, "ExtCCAModuleHWVersion");
            ServiceVersionInfo.LocalExtCCBModuleFWVersion = iProfile.GetValueFrom(args, "ExtCCBModuleFWVersion");
            ServiceVersionInfo.LocalExtCCBModuleHWVersion = iProfile.GetValueFrom(args, "ExtCCBModuleHWVersion");
            ServiceVersionInfo.LocalExtCOAModuleFWVersion = iProfile.GetValueFrom(args, "ExtCOAModuleFWVersion");
            ServiceVersionInfo.LocalExtCOAModuleHWVersion = iProfile.GetValueFrom(args, "ExtCOAModuleHWVersion");
            ServiceVersionInfo.LocalExtCOBModuleFWVersion = iProfile.GetValueFrom(args, "ExtCOBModuleFWVersion");
            ServiceVersionInfo.LocalExtCOBModuleHWVersion = iProfile.GetValueFrom(args, "ExtCOBModuleHWVersion");

            EMModuleResetType = GetInt(args, "EMModuleResetType");
            ESModuleResetType = GetInt(args, "ESModuleResetType");
            TMSModuleResetType = GetInt(args, "TMSModuleResetType");
            ACMModuleResetType = GetInt(args, "ACMModuleResetType");
            ExtCCAModuleResetType = GetInt(args, "ExtCCAModuleResetType");
            ExtCCBModuleResetType = GetInt(args, "ExtCCBModuleResetType");
            ExtCOAModuleResetType = GetInt(args, "ExtCOAModuleResetType");
            ExtCOBModuleResetType = GetInt(args, "ExtCOBModuleResetType");
            CDPAModuleResetType = GetInt(args, "CDPAModuleResetType");
            CDPBModuleResetType = GetInt(args, "CDPBModuleResetType");
        }

        private static bool GetBool(string args, string key, bool defaultValue)
        {
            string value = iProfile.GetValueFrom(args, key);
            return string.IsNullOrEmpty(value) ? defaultValue : string.Equals(value, "True", StringComparison.OrdinalIgnoreCase);
        }

        private static int GetInt(string args, string key)
        {
            int value;
            return int.TryParse(iProfile.GetValueFrom(args, key), out value) ? value : 0;
        }
    }
}
