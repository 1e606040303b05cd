using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using Bots.TestBench.MVVM.Windows.Mvvm;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// The firmware files one module is upgraded with, and the package picked for it.
    /// </summary>
    [Serializable]
    public class UpgradeSetting : SimpleViewModel, ICloneable
    {
        private ObservableCollection<UpgradeFile> _UpgradeFiles = new ObservableCollection<UpgradeFile>();
        private string _SelectedItem;

        public ObservableCollection<UpgradeFile> UpgradeFiles
        {
            get { return _UpgradeFiles; }
            set { SetPropertyValue(ref _UpgradeFiles, value, () => UpgradeFiles); }
        }

        /// <summary>
        /// The package (setting file) the user picked for this module.
        /// </summary>
        [XmlIgnore]
        public string SelectedItem
        {
            get { return _SelectedItem; }
            set { SetPropertyValue(ref _SelectedItem, value, () => SelectedItem); }
        }

        /// <summary>
        /// Works out every file's name and cache path (UpgradeFile.InitFile).
        /// </summary>
        public void InitUpgradeFile()
        {
            foreach (UpgradeFile file in UpgradeFiles)
            {
                file.InitFile();
            }
        }

        /// <summary>
        /// Brings every enabled file into its cache: checks where it stands, then copies or
        /// downloads it (UpgradeFile.CheckFile, CacheFile).
        /// </summary>
        public void LoadFile()
        {
            foreach (UpgradeFile file in UpgradeFiles.Where(f => f.IsUpdateEnable))
            {
                if (file.CheckFile())
                {
                    file.CacheFile();
                }
            }
        }

        /// <summary>
        /// A copy whose file list holds the files' own clones.
        /// </summary>
        public virtual object Clone()
        {
            var clone = (UpgradeSetting)MemberwiseClone();
            clone._UpgradeFiles = new ObservableCollection<UpgradeFile>(UpgradeFiles.Select(f => (UpgradeFile)f.Clone()));
            return clone;
        }
    }
}
