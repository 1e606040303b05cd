/*
 * Code-behind for the window tagged with the key Bots.Terminal_ModuleUpgradeConfig; it adds no
 * logic of its own, and its constructor only builds the controls declared in its XAML.
 */
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Windows.UI;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;

namespace Bots.Terminal.App.View
{
    /// <summary>
    /// Interaction logic for ModuleUpgradeConfig.xaml
    /// </summary>
    [ExportUIVisualizer("Bots.Terminal_ModuleUpgradeConfig")]
    public partial class ModuleUpgradeConfig : MetroWindow
    {
        public ModuleUpgradeConfig()
        {
            InitializeComponent();
        }

    }
}
