/*
 * View model exported under the name AboutViewModel. It exposes a bindable CurrentVersion string,
 * which starts as "V 1.0" and raises change notification through SetPropertyValue when set. It
 * also exposes an OKCommand, created in the constructor, which calls RaiseCloseRequest(true) to
 * ask the view bound to it to close.
 */
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using System.ComponentModel.Composition;
using System.Windows;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("AboutViewModel")]
    public class AboutViewModel : ViewModel
    {
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        private string _CurrentVersion = "V 1.0";
        public string CurrentVersion
        {
            get { return _CurrentVersion; }
            set { SetPropertyValue(ref _CurrentVersion, value, () => CurrentVersion); }
        }

        public IDelegateCommand OKCommand { get; private set; }

        public AboutViewModel()
        {
            OKCommand = new DelegateCommand(OK);
        }

        private void OK()
        {
            RaiseCloseRequest(true);
        }
    }
}
