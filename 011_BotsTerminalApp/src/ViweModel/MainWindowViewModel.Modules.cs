using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bots.Terminal.App.Models;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade.Device;

namespace Bots.Terminal.App.ViweModel
{
    /// <summary>
    /// The main window's module list; this half of the view model uses no WPF type.
    /// </summary>
    public partial class MainWindowViewModel
    {
        /// <summary>
        /// The module tiles.
        /// </summary>
        public ObservableCollection<UpgradeModule> UpgradeModules { get; } = new ObservableCollection<UpgradeModule>();

        /// <summary>
        /// Lists one module for each device the enabled links find (ToCommConfigs), the links in
        /// Priority order. Each starts with the module setting of the first family (the families in
        /// Priority order); its tile picks another. The modules listed before are closed, unless one
        /// is upgrading.
        /// </summary>
        public void LoadModules(IEnumerable<CommunicationSetting> links, IEnumerable<ModuleUpgradeSetting> settings)
        {
            foreach (UpgradeModule module in UpgradeModules.Where(m => m.UpgradeDevice.IsConnected && !m.UpgradeDevice.IsUpgrading))
            {
                module.UpgradeDevice.Close();
            }
            UpgradeModules.Clear();
            ModuleUpgradeSetting family = settings.OrderBy(s => s.Priority).FirstOrDefault();
            foreach (CommunicationSetting link in links.Where(l => l.IsEnable).OrderBy(l => l.Priority))
            {
                foreach (CommConfig config in link.ToCommConfigs())
                {
                    var device = new CommUpgradeDevice(config);
                    if (family != null)
                    {
                        device.SetUpgradeSetting(family);
                    }
                    UpgradeModules.Add(new UpgradeModule { UpgradeDevice = device });
                }
            }
        }
    }
}
