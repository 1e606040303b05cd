using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bots.TestBench.MVVM.Windows.Mvvm;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// One name and value of a module's main information (serial number, model, ...).
    /// </summary>
    [Serializable]
    public class MainInfo : SimpleViewModel
    {
        private string _Name;
        private string _Value;

        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        public string Value
        {
            get { return _Value; }
            set { SetPropertyValue(ref _Value, value, () => Value); }
        }
    }

    /// <summary>
    /// One firmware version offered for an upgrade.
    /// </summary>
    [Serializable]
    public class UpgradeVersion
    {
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The module's current version and the versions it can be upgraded to.
    /// </summary>
    [Serializable]
    public class VersionInfo : SimpleViewModel
    {
        private string _CurrentVersion;
        private string _UpgradeVersion;
        private bool _IsManualSelected;
        private ObservableCollection<UpgradeVersion> _UpgradeVersionList = new ObservableCollection<UpgradeVersion>();

        public string CurrentVersion
        {
            get { return _CurrentVersion; }
            set { SetPropertyValue(ref _CurrentVersion, value, () => CurrentVersion); }
        }

        /// <summary>
        /// The name of the version the module is to be upgraded to.
        /// </summary>
        public string UpgradeVersion
        {
            get { return _UpgradeVersion; }
            set { SetPropertyValue(ref _UpgradeVersion, value, () => UpgradeVersion); }
        }

        /// <summary>
        /// True once the user picked the version; a refresh then keeps that choice.
        /// </summary>
        public bool IsManualSelected
        {
            get { return _IsManualSelected; }
            set { SetPropertyValue(ref _IsManualSelected, value, () => IsManualSelected); }
        }

        public ObservableCollection<UpgradeVersion> UpgradeVersionList
        {
            get { return _UpgradeVersionList; }
            set { SetPropertyValue(ref _UpgradeVersionList, value, () => UpgradeVersionList); }
        }
    }

    /// <summary>
    /// What a module shows while it is upgraded: progress, result, versions and main information.
    /// </summary>
    [Serializable]
    public class UpgradeInfo : SimpleViewModel
    {
        private double _ProgressBarValue;
        private string _ProgressBarValueStr = string.Empty;
        private UpgradeResult _UpgradeResult;
        private VersionInfo _VersionInfo = new VersionInfo();
        private ObservableCollection<MainInfo> _MainInfoList = new ObservableCollection<MainInfo>();

        /// <summary>
        /// Progress from 0 to 100.
        /// </summary>
        public double ProgressBarValue
        {
            get { return _ProgressBarValue; }
            set { SetPropertyValue(ref _ProgressBarValue, Math.Max(0, Math.Min(100, value)), () => ProgressBarValue); }
        }

        public string ProgressBarValueStr
        {
            get { return _ProgressBarValueStr; }
            set { SetPropertyValue(ref _ProgressBarValueStr, value, () => ProgressBarValueStr); }
        }

        public UpgradeResult UpgradeResult
        {
            get { return _UpgradeResult; }
            set { SetPropertyValue(ref _UpgradeResult, value, () => UpgradeResult); }
        }

        public VersionInfo VersionInfo
        {
            get { return _VersionInfo; }
            set { SetPropertyValue(ref _VersionInfo, value, () => VersionInfo); }
        }

        public ObservableCollection<MainInfo> MainInfoList
        {
            get { return _MainInfoList; }
            set { SetPropertyValue(ref _MainInfoList, value, () => MainInfoList); }
        }

        /// <summary>
        /// Takes the edited main information: an entry of the same name gets the new value, a new
        /// name is added. The list is replaced, not changed in place, because the upgrade's worker
        /// threads fill it while a view shows it.
        /// </summary>
        public void AddMainInfos(IEnumerable<MainInfo> mainInfos)
        {
            if (mainInfos == null)
            {
                return;
            }
            var list = new ObservableCollection<MainInfo>(MainInfoList);
            foreach (MainInfo info in mainInfos)
            {
                MainInfo existing = list.FirstOrDefault(item => item.Name == info.Name);
                if (existing != null)
                {
                    existing.Value = info.Value;
                }
                else
                {
                    list.Add(new MainInfo { Name = info.Name, Value = info.Value });
                }
            }
            MainInfoList = list;
        }
    }
}
