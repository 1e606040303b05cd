/*
 * Code-behind for the window tagged with the key Bots.Terminal_RemoteUpgradeFileSelect; it adds no
 * logic of its own, and its constructor only builds the controls declared in its XAML.
 */
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Windows.UI;
using System.Windows;
using System.Windows.Controls;

namespace Bots.Terminal.App.View
{
    /// <summary>
    /// RemoteUpgradeFileSelect.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Bots.Terminal_RemoteUpgradeFileSelect")]
    public partial class RemoteUpgradeFileSelect : MetroWindow
    {
        public RemoteUpgradeFileSelect()
        {
            InitializeComponent();
        }
    }
}
