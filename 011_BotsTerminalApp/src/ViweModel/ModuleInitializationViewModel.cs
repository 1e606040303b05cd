/*
 * Backs a dialog that edits a collection of MainInfo entries. The opener fills MainInfos before
 * showing the dialog, and reads the same collection back when the dialog returns true. OKCommand
 * is the only way shown here to produce that true result.
 */
using System.ComponentModel.Composition;
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.Device.Upgrade;
using System.Collections.ObjectModel;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.MVVM.Windows.Interfaces;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("ModuleInitializationViewModel")]
    public class ModuleInitializationViewModel : ViewModel
    {
        [Import]
        IUIVisualizer _uiVisualizer = null;

        ObservableCollection<MainInfo> _MainInfos=new ObservableCollection<MainInfo>();
        public ObservableCollection<MainInfo> MainInfos
        {
            get
            {
                return _MainInfos;
            }
            set
            {
                SetPropertyValue<ObservableCollection<MainInfo>>(ref _MainInfos, value, () => this.MainInfos);
            }
        }
        
        public IDelegateCommand OKCommand { get; private set; }

        public ModuleInitializationViewModel()
        {
            this.OKCommand = new DelegateCommand(this.OnOK);
        }
        
        private void OnOK()
        {
            // A true close result makes ModuleUpgradeDetailsViewModel add the edited MainInfos to
            // the device and then run its initialization.
            this.RaiseCloseRequest(true);
        }
    }
}
