/*
 * Code-behind for the window tagged with the key Bots.Terminal_ModuleSetting; this part declares
 * no base type, and its constructor only builds the controls declared in its XAML markup.
 */
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.MVVM.Windows.UI;
using Microsoft.Win32;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Bots.Terminal.App.View
{
    /// <summary>
    /// ModuleSetting.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Bots.Terminal_ModuleSetting")]
    public partial class ModuleSetting
    {
        public ModuleSetting()
        {
            InitializeComponent();
        }

    }
}
