using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Windows.UI;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;

namespace Bots.Terminal.App.View
{
    /// <summary>
    /// Interaction logic for ModuleUpgradeDetails.xaml
    /// </summary>
    [ExportUIVisualizer("Bots.Terminal_ModuleUpgradeDetails")]
    public partial class ModuleUpgradeDetails : MetroWindow
    {
        /// <summary>
        /// InitializeComponent loads the XAML, so named elements stay null until it returns. Keep
        /// it first in the constructor and open this window through its key.
        /// </summary>
        public ModuleUpgradeDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model's ClosingCommand decides whether the window closes (it stops the upgrades first).
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var viewModel = DataContext as Bots.Terminal.App.ViweModel.ModuleUpgradeDetailsViewModel;
            if (viewModel != null)
            {
                viewModel.ClosingCommand.Execute(e);
            }
        }

    }
}
