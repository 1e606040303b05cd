/*
 * A view model exported under the key LogViewModel that holds only an imported dialog visualizer;
 * it has no bindable properties or commands.
 */
using Bots.Terminal.App.Models;
using System.ComponentModel.Composition;
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.Metro.Controls.Dialogs;
using Bots.TestBench.Metro.Controls;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("LogViewModel")]
    public class LogViewModel : ViewModel
    {
        [Import]
        IUIVisualizer _uiVisualizer = null;

        public LogViewModel()
        {

        }
    }
}
