using Bots.TestBench.Device.Upgrade.Configuration;
using Bots.TestBench.Device.Upgrade.Device;
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.Model.Scripts;
using Bots.TestBench.MVVM.Windows.UI;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using Xmas11.Resources.Enums;
using Xmas11.Resources.Extensions;
using Xmas11.Resources.Helpers;
using Xmas11.Resources.Log;
using Xmas11.Resources.Utilitys;
using Xmas11.Comm.Communication;
using Xmas11.Comm.Devices.DPCEX.Device;

namespace Bots.Terminal.App.View
{
    /// <summary>
    /// Interaction logic for ModuleUpgradeConfig.xaml
    /// </summary>
    [ExportUIVisualizer("Bots.Terminal_ModuleUpgradeConfig")]
    public partial class ModuleUpgradeConfig : MetroWindow
    {
        /// <summary>
        /// InitializeComponent loads the XAML, so named elements stay null until it returns. Keep
        /// it first in the constructor and open this window through its key.
        /// </summary>
        public ModuleUpgradeConfig()
        {
            InitializeComponent();
        }

    }
}
