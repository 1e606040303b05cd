/*
 * Code-behind for the window tagged with the key Bots.Terminal_ModuleInitialization; this part
 * declares no base type, and its constructor only builds the controls declared in its XAML markup.
 */
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.MVVM.Windows.UI;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Bots.Terminal.App.View
{
    /// <summary>
    /// Interaction logic for ModuleInitialization.xaml
    /// </summary>
    [ExportUIVisualizer("Bots.Terminal_ModuleInitialization")]
    public partial class ModuleInitialization
    {
        public ModuleInitialization()
        {
            InitializeComponent();
        }

    }
}
