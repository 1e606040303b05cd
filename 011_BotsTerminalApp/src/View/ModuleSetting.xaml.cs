using Bots.TestBench.Device.ConST320EX.Configuration;
using Bots.TestBench.Device.ConST320EX.Device;
using Bots.TestBench.Device.ConST320EX.ViewModel;
using Bots.TestBench.Device.Upgrade.Configuration;
using Bots.TestBench.Device.Upgrade.Device;
using Bots.TestBench.Device.Upgrade.ViewModel;
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.MVVM.Windows.UI;
using Microsoft.Win32;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Xmas11.Comm.Communication;
using Xmas11.Comm.Devices.DPCEX.Device;
using Xmas11.JsonPropertyGrid;
using Xmas11.JsonPropertyGrid.Dictionarys;
using Xmas11.JsonPropertyGrid.EditorAttribute;
using Xmas11.JsonPropertyGrid.Helpers;
using Xmas11.JsonPropertyGrid.TypeConvert;
using Xmas11.Resources.Enums;
using Xmas11.Resources.Extensions;
using Xmas11.Resources.Helpers;
using Xmas11.Resources.Log;
using Xmas11.Resources.Utilitys;
using Xmas11.Tool.StringHandle;

namespace Bots.Terminal.App.View
{
    /// <summary>
    /// ModuleSetting.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Bots.Terminal_ModuleSetting")]
    public partial class ModuleSetting
    {
        /// <summary>
        /// The base type is declared by the XAML root element in the generated partial.
        /// InitializeComponent must run before any named element is used, since those are null
        /// until then.
        /// </summary>
        public ModuleSetting()
        {
            InitializeComponent();
        }

    }
}
