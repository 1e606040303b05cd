using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Bots.Terminal.App.Models;
using Bots.Terminal.App.ViweModel;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.MVVM.Windows.Interfaces;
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

        /// <summary>
        /// The upgrades started and not yet seen to their end, by module.
        /// </summary>
        private readonly Dictionary<UpgradeModule, Task<UpgradeInfo>> upgrades = new Dictionary<UpgradeModule, Task<UpgradeInfo>>();

        /// <summary>
        /// Starts the module's upgrade in the background, unless one is running already, and
        /// answers the information the upgrade shows its progress and result in.
        /// </summary>
        public UpgradeInfo StartUpgrade(IUIVisualizer uiVisualizer, UpgradeModule module)
        {
            UpgradeDevice device = module.UpgradeDevice;
            lock (upgrades)
            {
                Task<UpgradeInfo> running;
                if (!upgrades.TryGetValue(module, out running) || running.IsCompleted)
                {
                    upgrades[module] = Task.Run(() => device.Upgrade());
                }
            }
            return device.UpgradeInfo;
        }

        public void StopUpgrade(UpgradeModule module)
        {
            module.UpgradeDevice.StopUpgrade();
        }

        /// <summary>
        /// Asks every running upgrade to stop and waits until each has ended.
        /// </summary>
        public void StopUpgrading()
        {
            Task<UpgradeInfo>[] running;
            lock (upgrades)
            {
                foreach (UpgradeModule module in upgrades.Keys)
                {
                    module.UpgradeDevice.StopUpgrade();
                }
                running = upgrades.Values.ToArray();
            }
            Task.WaitAll(running);
        }

        /// <summary>
        /// Forgets the upgrades that have ended.
        /// </summary>
        public void Close()
        {
            lock (upgrades)
            {
                foreach (UpgradeModule module in upgrades.Where(u => u.Value.IsCompleted).Select(u => u.Key).ToList())
                {
                    upgrades.Remove(module);
                }
            }
        }

        /// <summary>
        /// A closed detail window gives up its module's link, unless the module is still upgrading.
        /// </summary>
        public void CancellationUpgradeDetailsViewModel(ModuleUpgradeDetailsViewModel viewModel)
        {
            UpgradeDevice device = viewModel.UpgradeModule == null ? null : viewModel.UpgradeModule.UpgradeDevice;
            if (device != null && device.IsConnected && !device.IsUpgrading)
            {
                device.Close();
            }
        }
    }
}
