using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Bots.Terminal.App.Models;
using Bots.TestBench.Device.Base.Comm;
using Xmas11.Tool;

namespace Bots.Terminal.App
{
    /// <summary>
    /// The terminal's core: the link settings and the modules' upgrade settings, kept as XML
    /// under {exe}\Config (CommunicationSettings.xml, and one file a module family in
    /// ModuleUpgradeSettings\).
    /// </summary>
    public class AppManager
    {
        private static readonly Lazy<AppManager> instance = new Lazy<AppManager>(() => new AppManager());

        public static AppManager Instance
        {
            get { return instance.Value; }
        }

        private static readonly Type[] CommunicationSettingTypes = { typeof(EthernetCommunicationSetting), typeof(USBCommunicationSetting) };

        public ObservableCollection<CommunicationSetting> CommunicationSettings { get; set; } = new ObservableCollection<CommunicationSetting>();

        public ObservableCollection<ModuleUpgradeSetting> ModuleUpgradeSettings { get; set; } = new ObservableCollection<ModuleUpgradeSetting>();

        public string ConfigDirectory { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config");

        private string CommunicationSettingsPath
        {
            get { return Path.Combine(ConfigDirectory, "CommunicationSettings.xml"); }
        }

        private string ModuleUpgradeSettingsDirectory
        {
            get { return Path.Combine(ConfigDirectory, "ModuleUpgradeSettings"); }
        }

        /// <summary>
        /// Loads the links and the module settings, each in Priority order.
        /// </summary>
        public void Init()
        {
            CommunicationSettings = new ObservableCollection<CommunicationSetting>();
            if (File.Exists(CommunicationSettingsPath))
            {
                var serializer = new XmlSerializer(typeof(CommunicationSetting[]), CommunicationSettingTypes);
                using (var stream = File.OpenRead(CommunicationSettingsPath))
                {
                    var loaded = (CommunicationSetting[])serializer.Deserialize(stream);
                    CommunicationSettings = new ObservableCollection<CommunicationSetting>(loaded.OrderBy(c => c.Priority));
                }
            }
            ModuleUpgradeSettings = new ObservableCollection<ModuleUpgradeSetting>();
            if (Directory.Exists(ModuleUpgradeSettingsDirectory))
            {
                var settings = Directory.GetFiles(ModuleUpgradeSettingsDirectory, "*.xml").Select(path =>
                {
                    try { return ModuleUpgradeSetting.Load(path); }
                    catch (InvalidOperationException ex) { LogClass.RuningLog(path + ": " + ex.Message); return null; }
                }).Where(s => s != null).OrderBy(s => s.Priority);
                ModuleUpgradeSettings = new ObservableCollection<ModuleUpgradeSetting>(settings);
            }
        }

        public void SaveCommunicationSettings()
        {
            Directory.CreateDirectory(ConfigDirectory);
            var serializer = new XmlSerializer(typeof(CommunicationSetting[]), CommunicationSettingTypes);
            using (var stream = File.Create(CommunicationSettingsPath))
            {
                serializer.Serialize(stream, CommunicationSettings.ToArray());
            }
        }

        /// <summary>
        /// Writes each module setting back into its own file; one without a file gets one named
        /// after the module.
        /// </summary>
        public void SaveUpdateModuleSettings()
        {
            foreach (ModuleUpgradeSetting setting in ModuleUpgradeSettings)
            {
                if (string.IsNullOrEmpty(setting.FileSettingPath))
                {
                    setting.FileSettingPath = Path.Combine(ModuleUpgradeSettingsDirectory, setting.Name + ".xml");
                }
                setting.Save();
            }
        }
    }
}
