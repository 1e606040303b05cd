using System;
using System.IO;
using System.Xml.Serialization;
using Bots.TestBench.Device.Upgrade;

namespace Bots.Terminal.App.Models
{
    /// <summary>
    /// The upgrade setting of one module family (ConST602, ConST326, ...), kept as XML in its own
    /// file, FileSettingPath; Priority orders the families.
    /// </summary>
    [Serializable]
    [XmlRoot("ModuleUpgradeSetting")]
    public class ModuleUpgradeSetting : UpgradeSetting
    {
        private string _Name;
        private int _Priority;

        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        public int Priority
        {
            get { return _Priority; }
            set { SetPropertyValue(ref _Priority, value, () => Priority); }
        }

        [XmlIgnore]
        public string FileSettingPath { get; set; }

        /// <summary>
        /// The name the setting's file is kept under, as a module tile lists it.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Reads the setting kept in the file.
        /// </summary>
        public static ModuleUpgradeSetting Load(string path)
        {
            var serializer = new XmlSerializer(typeof(ModuleUpgradeSetting));
            using (var stream = File.OpenRead(path))
            {
                var setting = (ModuleUpgradeSetting)serializer.Deserialize(stream);
                setting.FileSettingPath = path;
                return setting;
            }
        }

        /// <summary>
        /// Writes the setting back into FileSettingPath.
        /// </summary>
        public void Save()
        {
            string folder = Path.GetDirectoryName(FileSettingPath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            var serializer = new XmlSerializer(typeof(ModuleUpgradeSetting));
            using (var stream = File.Create(FileSettingPath))
            {
                serializer.Serialize(stream, this);
            }
        }
    }
}
