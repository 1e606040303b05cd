/*
 * Code-behind for the window tagged with the key Bots.Terminal_ModuleUpgradeConfigAll; its
 * constructor only builds the controls declared in its XAML.
 */
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Windows.UI;
using System.Windows;

namespace Bots.Terminal.App.View
{
    /// <summary>
    /// Interaction logic for ModuleUpgradeConfigAll.xaml
    /// </summary>
    [ExportUIVisualizer("Bots.Terminal_ModuleUpgradeConfigAll")]
    public partial class ModuleUpgradeConfigAll : MetroWindow
    {
        public ModuleUpgradeConfigAll()
        {
            InitializeComponent();
        }
    }
}
