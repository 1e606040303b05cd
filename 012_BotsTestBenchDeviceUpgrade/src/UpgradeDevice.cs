using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Xmas11.Tool;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// One module the terminal upgrades: its link, its upgrade setting (the firmware files) and
    /// what it shows while it is upgraded (UpgradeInfo). The steps every module shares are here;
    /// talking to the module itself (opening the link, reading its version and main information,
    /// writing a firmware file) belongs to the device family's driver.
    /// </summary>
    public abstract class UpgradeDevice : SimpleViewModel, IUpgradable
    {
        private bool _IsUpgrading;
        private bool _RequestStopUpgrade;
        private UpgradeSetting _UpgradeSetting = new UpgradeSetting();
        private UpgradeInfo _UpgradeInfo = new UpgradeInfo();

        /// <summary>
        /// Raised after the upgrade files were brought into their cache (LoadUpgradeFile).
        /// </summary>
        public event LoadUpgradeFileHandler UpgradeFileLoaded;

        public abstract bool IsConnected { get; }

        public abstract void Open();

        public abstract void Close();

        /// <summary>
        /// The firmware version the module reports.
        /// </summary>
        protected abstract string ReadCurrentVersion();

        protected abstract IEnumerable<MainInfo> ReadMainInformation();

        protected abstract void WriteMainInformation(IEnumerable<MainInfo> mainInfos);

        /// <summary>
        /// Reads the versions a cached firmware file holds into its Versions (UpgradeFile.AddVersion).
        /// </summary>
        protected abstract void AnalyzeFile(UpgradeFile file);

        /// <summary>
        /// Writes one firmware file into the module, reporting the share written (0 to 1).
        /// </summary>
        protected abstract void WriteFile(UpgradeFile file, Action<double> progress);

        public bool RequestStopUpgrade
        {
            get { return _RequestStopUpgrade; }
            set { SetPropertyValue(ref _RequestStopUpgrade, value, () => RequestStopUpgrade); }
        }

        public bool IsUpgrading
        {
            get { return _IsUpgrading; }
            set { SetPropertyValue(ref _IsUpgrading, value, () => IsUpgrading); }
        }

        public UpgradeSetting UpgradeSetting
        {
            get { return _UpgradeSetting; }
            set { SetPropertyValue(ref _UpgradeSetting, value, () => UpgradeSetting); }
        }

        public UpgradeInfo UpgradeInfo
        {
            get { return _UpgradeInfo; }
            set { SetPropertyValue(ref _UpgradeInfo, value, () => UpgradeInfo); }
        }

        /// <summary>
        /// True when the module already runs the version it would be upgraded to.
        /// </summary>
        public bool IsMatchVersion
        {
            get
            {
                VersionInfo version = UpgradeInfo.VersionInfo;
                return !string.IsNullOrEmpty(version.CurrentVersion) && version.CurrentVersion == version.UpgradeVersion;
            }
        }

        /// <summary>
        /// The enabled files the module is upgraded with.
        /// </summary>
        protected IEnumerable<UpgradeFile> EnabledFiles
        {
            get { return UpgradeSetting == null ? Enumerable.Empty<UpgradeFile>() : UpgradeSetting.UpgradeFiles.Where(f => f.IsUpdateEnable); }
        }

        public bool IsUpgradable()
        {
            return UpgradeCheck() == 0;
        }

        /// <summary>
        /// 0 when an upgrade can start; -1 the module is not connected, -2 an upgrade is running,
        /// otherwise the number of upgrade files that are not ready.
        /// </summary>
        public int UpgradeCheck()
        {
            if (!IsConnected)
            {
                return -1;
            }
            if (IsUpgrading)
            {
                return -2;
            }
            return UpgradeFileCheck();
        }

        /// <summary>
        /// The number of enabled files that are missing from their cache, or 1 when none is enabled.
        /// </summary>
        public int UpgradeFileCheck()
        {
            List<UpgradeFile> files = EnabledFiles.ToList();
            if (files.Count == 0)
            {
                return 1;
            }
            return files.Count(f => string.IsNullOrEmpty(f.CachePath) || !File.Exists(f.CachePath));
        }

        public bool CheckUpgradeFile()
        {
            return UpgradeFileCheck() == 0;
        }

        /// <summary>
        /// Brings the enabled files into their cache and reads the versions of those not yet read.
        /// </summary>
        public void LoadUpgradeFile()
        {
            if (UpgradeSetting == null)
            {
                return;
            }
            UpgradeSetting.InitUpgradeFile();
            UpgradeSetting.LoadFile();
            foreach (UpgradeFile file in EnabledFiles.Where(f => !f.IsAnalyzed && File.Exists(f.CachePath)))
            {
                file.Versions.Clear();
                AnalyzeFile(file);
                file.IsAnalyzed = true;
            }
            UpgradeFileLoaded?.Invoke();
        }

        /// <summary>
        /// Reads an upgrade setting kept as XML.
        /// </summary>
        public void LoadUpgradeSetting(string path)
        {
            var serializer = new XmlSerializer(typeof(UpgradeSetting));
            using (var stream = File.OpenRead(path))
            {
                UpgradeSetting = (UpgradeSetting)serializer.Deserialize(stream);
            }
        }

        public void SetUpgradeSetting(UpgradeSetting info)
        {
            UpgradeSetting = info;
        }

        public UpgradeSetting GetUpgradeSetting()
        {
            return UpgradeSetting;
        }

        public void SetUpgradeInfo(UpgradeInfo info)
        {
            UpgradeInfo = info;
        }

        public UpgradeInfo GetUpgradeInfo()
        {
            return UpgradeInfo;
        }

        public UpgradeInfo RefreshMainInformation()
        {
            if (IsConnected)
            {
                IEnumerable<MainInfo> infos = ReadMainInformation();
                UpgradeInfo.MainInfoList = new System.Collections.ObjectModel.ObservableCollection<MainInfo>();
                UpgradeInfo.AddMainInfos(infos);
            }
            return UpgradeInfo;
        }

        public UpgradeInfo RefreshCurrentVersion()
        {
            UpgradeInfo.VersionInfo.CurrentVersion = IsConnected ? ReadCurrentVersion() : string.Empty;
            return UpgradeInfo;
        }

        /// <summary>
        /// Loads the package and lists the versions its main files hold. Unless the user picked a
        /// version, the first one listed is the one to upgrade to.
        /// </summary>
        public UpgradeInfo RefreshUpdateVersion()
        {
            LoadUpgradeFile();
            VersionInfo version = UpgradeInfo.VersionInfo;
            List<string> names = EnabledFiles.Where(f => f.IsMain).SelectMany(f => f.Versions.Values).Distinct().ToList();
            version.UpgradeVersionList = new System.Collections.ObjectModel.ObservableCollection<UpgradeVersion>(names.Select(n => new UpgradeVersion { Name = n }));
            if (!version.IsManualSelected || !names.Contains(version.UpgradeVersion))
            {
                version.IsManualSelected = false;
                version.UpgradeVersion = names.FirstOrDefault();
            }
            return UpgradeInfo;
        }

        public UpgradeInfo InitializationMainInformation()
        {
            if (IsConnected)
            {
                WriteMainInformation(UpgradeInfo.MainInfoList.ToList());
            }
            return UpgradeInfo;
        }

        /// <summary>
        /// Writes the enabled files one after another. A stop request is honoured between files;
        /// the result is Succeed only when every file was written.
        /// </summary>
        public UpgradeInfo Upgrade()
        {
            if (!IsUpgradable())
            {
                UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                return UpgradeInfo;
            }
            IsUpgrading = true;
            RequestStopUpgrade = false;
            UpgradeInfo.UpgradeResult = UpgradeResult.None;
            UpgradeInfo.ProgressBarValue = 0;
            DateTime started = DateTime.Now;
            try
            {
                List<UpgradeFile> files = EnabledFiles.ToList();
                for (int i = 0; i < files.Count; i++)
                {
                    if (RequestStopUpgrade)
                    {
                        UpgradeInfo.UpgradeResult = UpgradeResult.UnKonw;
                        return UpgradeInfo;
                    }
                    int done = i;
                    UpgradeInfo.ProgressBarValueStr = files[i].FileName;
                    SaveInUpgradingLog(DateTime.Now);
                    WriteFile(files[i], share => UpgradeInfo.ProgressBarValue = (done + share) * 100.0 / files.Count);
                }
                UpgradeInfo.ProgressBarValue = 100;
                UpgradeInfo.UpgradeResult = UpgradeResult.Succeed;
            }
            catch (Exception ex)
            {
                LogClass.RuningLog(ex.Message);
                UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
            }
            finally
            {
                IsUpgrading = false;
                UpgradeInfo.ProgressBarValueStr = string.Empty;
                SaveUpgradedLog(started);
            }
            RefreshCurrentVersion();
            return UpgradeInfo;
        }

        public UpgradeInfo StopUpgrade()
        {
            if (IsUpgrading)
            {
                RequestStopUpgrade = true;
            }
            return UpgradeInfo;
        }

        /// <summary>
        /// One line in the log once an upgrade has ended: when it began, the versions and the result.
        /// </summary>
        public void SaveUpgradedLog(DateTime logDateTime)
        {
            VersionInfo version = UpgradeInfo.VersionInfo;
            LogClass.WriteLog(string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} upgrade {2} -> {3}: {4}", logDateTime, GetType().Name,
                version.CurrentVersion, version.UpgradeVersion, UpgradeInfo.UpgradeResult));
        }

        /// <summary>
        /// One line in the log while an upgrade runs: the file being written and the progress.
        /// </summary>
        public void SaveInUpgradingLog(DateTime logDateTime)
        {
            LogClass.WriteLog(string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} upgrading {2} {3:0}%", logDateTime, GetType().Name,
                UpgradeInfo.ProgressBarValueStr, UpgradeInfo.ProgressBarValue));
        }
    }
}
