/*
 * Code-behind for the window tagged with the key Bots.Terminal_CommunicationSetting; this part
 * declares no base type, and its constructor only builds the controls declared in its XAML.
 */
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Windows.UI;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Bots.Terminal.App.View
{
    /// <summary>
/// CommunicationSetting.xaml 的交互逻辑
/// </summary>
    [ExportUIVisualizer("Bots.Terminal_CommunicationSetting")]
public partial class CommunicationSetting
{
    public CommunicationSetting()
    {
        InitializeComponent();
    }
         
}
}
