using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Bots.Terminal.App.Models;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.Util;

namespace Bots.Terminal.App.ViweModel
{
    /// <summary>
    /// The main window: the modules on the saved links as tiles (UCModule), whose commands act on
    /// the tile's module, and the dialogs of the window's own buttons: links, module settings,
    /// packages, help and about.
    /// </summary>
    [ExportViewModel("MainWindowViewModel")]
    public partial class MainWindowViewModel : ViewModel
    {
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public IDelegateCommand CommunicationSettingCommand { get; private set; }
        public IDelegateCommand ModuleSettingCommand { get; private set; }
        public IDelegateCommand ModuleUpgradeConfigAllCommand { get; private set; }
        public IDelegateCommand HelpCommand { get; private set; }
        public IDelegateCommand AboutCommand { get; private set; }

        public IDelegateCommand ShowDetailsCommand { get; private set; }
        public IDelegateCommand DeviceConnectCommand { get; private set; }
        public IDelegateCommand DeviceDisconnectCommand { get; private set; }
        public IDelegateCommand MainInformationInitializationCommand { get; private set; }
        public IDelegateCommand MainInformationRefreshCommand { get; private set; }
        public IDelegateCommand RefreshMessageCommand { get; private set; }
        public IDelegateCommand UpdateVersionRefreshCommand { get; private set; }
        public IDelegateCommand UpgradeSettingCommand { get; private set; }
        public IDelegateCommand DeviceUpgradeCommand { get; private set; }
        public IDelegateCommand DeviceStopUpgradeCommand { get; private set; }

        public MainWindowViewModel()
        {
            LoadModules(AppManager.Instance.CommunicationSettings, AppManager.Instance.ModuleUpgradeSettings);

            CommunicationSettingCommand = new DelegateCommand(() => ShowSettings("Bots.Terminal_CommunicationSetting", new CommunicationSettingViewModel()));
            ModuleSettingCommand = new DelegateCommand(() => ShowSettings("Bots.Terminal_ModuleSetting", new ModuleSettingViewModel()));
            ModuleUpgradeConfigAllCommand = new DelegateCommand(ConfigureAll);
            HelpCommand = new DelegateCommand(() => _uiVisualizer.ShowDialog("Bots.Terminal_Help", new HelpViewModel()));
            AboutCommand = new DelegateCommand(() => _uiVisualizer.ShowDialog("Bots.Terminal_About",
                new AboutViewModel { CurrentVersion = "V" + Application.ResourceAssembly.GetName().Version }));

            // The tile passes its module; the module's own steps are offered while it is not upgrading.
            ShowDetailsCommand = new DelegateCommand<UpgradeModule>(m => _uiVisualizer.ShowDialog("Bots.Terminal_ModuleUpgradeDetails", new ModuleUpgradeDetailsViewModel(m)), m => m != null);
            DeviceConnectCommand = new DelegateCommand<UpgradeModule>(m => m.UpgradeDevice.Open(), m => m != null && !m.UpgradeDevice.IsConnected);
            DeviceDisconnectCommand = new DelegateCommand<UpgradeModule>(m => m.UpgradeDevice.Close(), m => m != null && m.UpgradeDevice.IsConnected);
            MainInformationInitializationCommand = new DelegateCommand<UpgradeModule>(InitializeMainInformation, Idle);
            MainInformationRefreshCommand = new DelegateCommand<UpgradeModule>(m => Task.Run(() => m.UpgradeDevice.RefreshMainInformation()), Idle);
            RefreshMessageCommand = new DelegateCommand<UpgradeModule>(m => Task.Run(() => { m.UpgradeDevice.RefreshCurrentVersion(); m.UpgradeDevice.RefreshMainInformation(); }), Idle);
            UpdateVersionRefreshCommand = new DelegateCommand<UpgradeModule>(m => Task.Run(() => RefreshVersions(m)), Idle);
            UpgradeSettingCommand = new DelegateCommand<UpgradeModule>(EditUpgradeSetting, Idle);
            DeviceUpgradeCommand = new DelegateCommand<UpgradeModule>(m => AppManager.Instance.StartUpgrade(_uiVisualizer, m), m => m != null);
            DeviceStopUpgradeCommand = new DelegateCommand<UpgradeModule>(m => AppManager.Instance.StopUpgrade(m), m => m != null);
        }

        private static bool Idle(UpgradeModule module)
        {
            return module != null && !module.UpgradeDevice.IsUpgrading;
        }

        /// <summary>
        /// Links and module settings are saved by their dialogs' OK; the modules are then listed anew.
        /// </summary>
        private void ShowSettings(string key, ViewModel dialog)
        {
            if (_uiVisualizer.ShowDialog(key, dialog) == true)
            {
                LoadModules(AppManager.Instance.CommunicationSettings, AppManager.Instance.ModuleUpgradeSettings);
            }
        }

        /// <summary>
        /// The packages of every family; once saved, the modules using them read their versions again.
        /// </summary>
        private void ConfigureAll()
        {
            var vm = new ModuleUpgradeConfigAllViewModel { UpgradeSettings = AppManager.Instance.ModuleUpgradeSettings.ToList() };
            vm.updateUIDele += settings =>
            {
                foreach (UpgradeModule module in UpgradeModules.Where(m => settings.Contains(m.UpgradeDevice.UpgradeSetting) && !m.UpgradeDevice.IsUpgrading))
                {
                    Task.Run(() => module.UpgradeDevice.RefreshUpdateVersion());
                }
            };
            _uiVisualizer.ShowDialog("Bots.Terminal_ModuleUpgradeConfigAll", vm);
        }

        /// <summary>
        /// The module's version and the package's, with the prompt to look at the device when they differ.
        /// </summary>
        private static void RefreshVersions(UpgradeModule module)
        {
            UpgradeDevice device = module.UpgradeDevice;
            device.RefreshCurrentVersion();
            device.UpgradeInfo.ProgressBarValueStr = Application.Current.FindResource("LoadingPackage").ToString();
            device.RefreshUpdateVersion();
            device.UpgradeInfo.ProgressBarValueStr = device.IsMatchVersion ? string.Empty : Application.Current.FindResource("LookDeviceSceen").ToString();
        }

        /// <summary>
        /// As in the details window: the main information is edited on a copy and written on OK.
        /// </summary>
        private void InitializeMainInformation(UpgradeModule module)
        {
            var vm = new ModuleInitializationViewModel { MainInfos = ObjeckEX.Clone<MainInfo>(module.UpgradeDevice.UpgradeInfo.MainInfoList) };
            if (_uiVisualizer.ShowDialog("Bots.Terminal_ModuleInitialization", vm) == true)
            {
                Task.Run(() =>
                {
                    module.UpgradeDevice.UpgradeInfo.AddMainInfos(vm.MainInfos);
                    module.UpgradeDevice.InitializationMainInformation();
                    module.UpgradeDevice.RefreshMainInformation();
                });
            }
        }

        /// <summary>
        /// As in the details window: the module's upgrade setting is edited on a copy, which
        /// replaces it on OK.
        /// </summary>
        private void EditUpgradeSetting(UpgradeModule module)
        {
            var vm = new ModuleUpgradeConfigViewModel { UpgradConfig = module.UpgradeDevice.UpgradeSetting.Clone() as UpgradeSetting };
            if (_uiVisualizer.ShowDialog("Bots.Terminal_ModuleUpgradeConfig", vm) == true)
            {
                module.UpgradeDevice.UpgradeSetting = vm.UpgradConfig;
                Task.Run(() => RefreshVersions(module));
            }
        }
    }
}
