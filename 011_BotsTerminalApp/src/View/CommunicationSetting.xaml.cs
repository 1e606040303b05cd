using Bots.TestBench.Device.ConST320EX.Configuration;
using Bots.TestBench.Device.ConST320EX.Device;
using Bots.TestBench.Device.ConST320EX.ViewModel;
using Bots.TestBench.Device.Upgrade.Configuration;
using Bots.TestBench.Device.Upgrade.Device;
using Bots.TestBench.Device.Upgrade.ViewModel;
using Bots.TestBench.Model.Scripts;
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Windows.UI;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Xmas11.Comm.Communication;
using Xmas11.JsonPropertyGrid;
using Xmas11.JsonPropertyGrid.Helpers;
using Xmas11.JsonPropertyGrid.TypeConvert;
using Xmas11.Resources.BaseControl;
using Xmas11.Resources.Enums;
using Xmas11.Resources.Extensions;
using Xmas11.Resources.Helpers;
using Xmas11.Resources.Log;
using Xmas11.Resources.Utilitys;
using Xmas11.Tool.StringHandle;

namespace Bots.Terminal.App.View
{
    /// <summary>
/// CommunicationSetting.xaml 的交互逻辑
/// </summary>
    [ExportUIVisualizer("Bots.Terminal_CommunicationSetting")]
public partial class CommunicationSetting
{
    /// <summary>
    /// No base class is named here. It comes from the root element of the XAML, which the generated
    /// partial declares, so both parts must agree.
    /// </summary>
    public CommunicationSetting()
    {
        InitializeComponent();
    }
         
}
}
