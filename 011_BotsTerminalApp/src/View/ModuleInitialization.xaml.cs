using Bots.TestBench.Device.ConST320EX.Configuration;
using Bots.TestBench.Device.ConST320EX.Device;
using Bots.TestBench.Device.ConST320EX.ViewModel;
using Bots.TestBench.Device.ConST326.Device;
using Bots.TestBench.Device.Upgrade.Configuration;
using Bots.TestBench.Device.Upgrade.Device;
using Bots.TestBench.Device.Upgrade.ViewModel;
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.Model.Scripts;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.MVVM.Windows.UI;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Xmas11.Comm.Communication;
using Xmas11.Comm.Devices.DPCEX.Device;
using Xmas11.Json;
using Xmas11.Log;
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
    /// Interaction logic for ModuleInitialization.xaml
    /// </summary>
    [ExportUIVisualizer("Bots.Terminal_ModuleInitialization")]
    public partial class ModuleInitialization
    {
        /// <summary>
        /// The base class comes from the XAML root element through the generated partial.
        /// InitializeComponent must run first, because named elements are null until it returns.
        /// </summary>
        public ModuleInitialization()
        {
            InitializeComponent();
        }

    }
}
