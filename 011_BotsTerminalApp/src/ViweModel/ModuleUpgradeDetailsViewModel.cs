/*
 * Drives the details window for one UpgradeModule: connecting and disconnecting its device,
 * starting and stopping upgrades through AppManager, and opening child dialogs for upgrade
 * settings and main-information initialization. Version checks run on background tasks and report
 * status by writing resource strings into UpgradeInfo.ProgressBarValueStr; the constructor starts
 * one such check straight away. Each child dialog gets a cloned UpgradeSetting or a cloned
 * MainInfo list, and the device receives the edited data only when the dialog returns true.
 * Closing the window is cancelled once, so that StopUpgrading can run behind a progress dialog
 * before the window is closed again.
 */
using System;
using System.ComponentModel.Composition;
using Bots.TestBench.Metro.Controls;
using Bots.Terminal.App.Models;
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.Metro.Controls.Dialogs;
using System.Windows;
using System.Threading.Tasks;
using System.ComponentModel;
using Bots.TestBench.Util;
using Bots.TestBench.Device.Upgrade;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("ModuleUpgradeDetailsViewModel")]
    public class ModuleUpgradeDetailsViewModel : ViewModel
    {
        [Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Set after ConfirmClose has finished, so that the second Close issued from OnClosing is
        /// not cancelled again.
        /// </summary>
        bool IsClosed = false;

        public UpgradeModule _UpgradeModule;
        public UpgradeModule UpgradeModule
        {
            get
            {
                return _UpgradeModule;
            }
            set
            {
                SetPropertyValue<UpgradeModule>(ref _UpgradeModule, value, () => this.UpgradeModule);
            }
        }

        public IDelegateCommand DeviceConnectCommand { get; private set; }
        public IDelegateCommand DeviceDisconnectCommand { get; private set; }
        public IDelegateCommand UpgradeSettingViewCommand { get; private set; }
        public IDelegateCommand DeviceUpgradeCommand { get; private set; }
        public IDelegateCommand DeviceStopUpgradeCommand { get; private set; }
        public IDelegateCommand MainInformationInitializationCommand { get; private set; }
        public IDelegateCommand MainInformationRefreshCommand { get; private set; }
        public IDelegateCommand UpdateVersionRefreshCommand { get; private set; }
        public IDelegateCommand CloseCommand { get; private set; }
        public IDelegateCommand ClosingCommand { get; private set; }
        public ModuleUpgradeDetailsViewModel(UpgradeModule upgrade)
        {
            this.UpgradeModule = upgrade;

            // Both commands take the module as the command parameter. With a null parameter
            // neither command can execute; otherwise they are enabled in opposite ways by the
            // device's IsConnected flag.
            this.DeviceConnectCommand = new DelegateCommand<UpgradeModule>(this.DeviceConnect, (UpgradeModule upgradeModule) => { if (upgradeModule == null) return false; return !upgradeModule.UpgradeDevice.IsConnected; });
            this.DeviceDisconnectCommand = new DelegateCommand<UpgradeModule>(this.DeviceDisconnect, (UpgradeModule upgradeModule) => { if (upgradeModule == null) return false; return this.UpgradeModule.UpgradeDevice.IsConnected; });

            this.UpgradeSettingViewCommand = new DelegateCommand(this.OpenUpgradeSettingView);
            this.DeviceUpgradeCommand = new DelegateCommand(this.DeviceUpgrade);
            this.DeviceStopUpgradeCommand = new DelegateCommand(this.DeviceStopUpgrade);
            // These three commands report false from CanExecute while the device is upgrading;
            // their handlers check IsUpgrading again before doing any work.
            this.MainInformationInitializationCommand = new DelegateCommand(this.MainInformationInitialization, () => { return !UpgradeModule.UpgradeDevice.IsUpgrading; });
            this.MainInformationRefreshCommand = new DelegateCommand(this.MainInformationRefresh, () => { return !UpgradeModule.UpgradeDevice.IsUpgrading; });
            this.UpdateVersionRefreshCommand = new DelegateCommand(this.UpdateVersionRefresh, () => { return !UpgradeModule.UpgradeDevice.IsUpgrading; });
            this.CloseCommand = new DelegateCommand(this.Close);
            this.ClosingCommand = new DelegateCommand<CancelEventArgs>(this.OnClosing);

            // The check runs on a thread-pool task so that construction returns at once. The
            // status text moves through the LoadingCurrentVersion resource, empty, and the
            // LoadingPackage resource. It ends as the LookDeviceSceen resource text when
            // IsMatchVersion is false, or empty when it is true.
            Task.Run(() =>
            {
                this.UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = Application.Current.FindResource("LoadingCurrentVersion").ToString();
                this.UpgradeModule.UpgradeDevice.RefreshCurrentVersion();
                this.UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = string.Empty;

                this.UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = Application.Current.FindResource("LoadingPackage").ToString();
                this.UpgradeModule.UpgradeDevice.RefreshUpdateVersion();

                // IsMatchVersion is read only after both RefreshCurrentVersion and
                // RefreshUpdateVersion have returned.
                if (!this.UpgradeModule.UpgradeDevice.IsMatchVersion)
                {
                    this.UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = Application.Current.FindResource("LookDeviceSceen").ToString();
                }
                else
                {
                    this.UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = string.Empty;
                }
            });
        }
        public virtual void DeviceConnect(UpgradeModule upgradeModule)
        {
            upgradeModule.UpgradeDevice.Open();
        }
        protected void DeviceDisconnect(UpgradeModule upgradeModule)
        {
            upgradeModule.UpgradeDevice.Close();
        }

        protected void DeviceUpgrade()
        {
            UpgradeInfo res = AppManager.Instance.StartUpgrade(_uiVisualizer, UpgradeModule);
        }

        protected void DeviceStopUpgrade()
        {
            AppManager.Instance.StopUpgrade(UpgradeModule);
        }

        private void OpenUpgradeSettingView()
        {
            // UpgradeSettingViewCommand has no CanExecute, so this guard is the only thing that
            // stops the dialog from opening during an upgrade.
            if (!UpgradeModule.UpgradeDevice.IsUpgrading)
            {
                ModuleUpgradeConfigViewModel vm = new ModuleUpgradeConfigViewModel();
                // The dialog receives the result of Clone() instead of the device's own
                // UpgradeSetting instance, and the device setting is replaced only when the dialog
                // returns true.
                vm.UpgradConfig = UpgradeModule.UpgradeDevice.UpgradeSetting.Clone() as TestBench.Device.Upgrade.UpgradeSetting;

                bool? result = _uiVisualizer.ShowDialog("Bots.Terminal_ModuleUpgradeConfig", vm);
                if (result == true)
                {
                    Task.Run(() =>
                    {

                        // The new setting is assigned before RefreshUpdateVersion is called, and
                        // the status text is then resolved the same way as in the constructor.
                        UpgradeModule.UpgradeDevice.UpgradeSetting = vm.UpgradConfig;

                        this.UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = Application.Current.FindResource("LoadingPackage").ToString();
                        this.UpgradeModule.UpgradeDevice.RefreshUpdateVersion();

                        if (!this.UpgradeModule.UpgradeDevice.IsMatchVersion)
                        {
                            this.UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = Application.Current.FindResource("LookDeviceSceen").ToString();
                        }
                        else
                        {
                            this.UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = string.Empty;
                        }
                    });
                }
            }
        }
        private void MainInformationInitialization()
        {
            if (!UpgradeModule.UpgradeDevice.IsUpgrading)
            {
                ModuleInitializationViewModel vm = new ModuleInitializationViewModel();
                // The dialog edits the list returned by ObjeckEX.Clone; UpgradeInfo receives the
                // entries only when the dialog returns true.
                vm.MainInfos = ObjeckEX.Clone<MainInfo>(UpgradeModule.UpgradeDevice.UpgradeInfo.MainInfoList);

                bool? result = _uiVisualizer.ShowDialog("Bots.Terminal_ModuleInitialization", vm);
                if (result == true)
                {
                    Task.Run(() =>
                    {
                        // The order is kept on the background task: the entries are added to
                        // UpgradeInfo first, then initialization runs, and main information is
                        // refreshed last.
                        UpgradeModule.UpgradeDevice.UpgradeInfo.AddMainInfos(vm.MainInfos);
                        UpgradeModule.UpgradeDevice.InitializationMainInformation();
                        UpgradeModule.UpgradeDevice.RefreshMainInformation();
                    });
                }
            }
        }
        private void MainInformationRefresh()
        {
            if (!UpgradeModule.UpgradeDevice.IsUpgrading)
            {
                // The refresh runs on a thread-pool task so that the UI thread is not held while
                // the device is queried.
                Task.Run(() =>
                   {
                       UpgradeModule.UpgradeDevice.RefreshMainInformation();
                   });

            }
        }
        private void UpdateVersionRefresh()
        {
            if (!UpgradeModule.UpgradeDevice.IsUpgrading)
            {
                Task.Run(() =>
                {
                    // Unlike the constructor, this refresh sets no status text while the current
                    // version loads; only the package-loading and match results are shown.
                    this.UpgradeModule.UpgradeDevice.RefreshCurrentVersion();

                    this.UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = Application.Current.FindResource("LoadingPackage").ToString();
                    this.UpgradeModule.UpgradeDevice.RefreshUpdateVersion();

                    if (!this.UpgradeModule.UpgradeDevice.IsMatchVersion)
                    {
                        this.UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = Application.Current.FindResource("LookDeviceSceen").ToString();
                    }
                    else
                    {
                        this.UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = string.Empty;
                    }

                });

            }
        }
        private void Close()
        {
            this.RaiseCloseRequest(false);
        }
        /// <summary>
        /// This handler is async void and receives the window's CancelEventArgs. e.Cancel must be
        /// set before the first await, because the close is decided as soon as the handler reaches
        /// that await.
        /// </summary>
        private async void OnClosing(CancelEventArgs e)
        {
            if (!IsClosed)
            {
                e.Cancel = true;

                // After the stop sequence, IsClosed is set and the window is closed again. When
                // this handler runs for that second close, the if block is skipped, so the window
                // is allowed to close.
                bool reslut = await ConfirmClose();
                if (reslut)
                {
                    IsClosed = true;
                    this.BindingWin.Close();
                }
            }
            // These two AppManager calls run on every invocation, after the if block.
            AppManager.Instance.Close();
            AppManager.Instance.CancellationUpgradeDetailsViewModel(this);
        }
        private async Task<bool> ConfirmClose()
        {
            if (this.BindingWin != null)
            {
                var win = this.BindingWin as MetroWindow;
                // The progress dialog is shown on the bound window, cast to MetroWindow, while
                // StopUpgrading runs.
                var controller = await DialogManager.ShowProgressAsync(win, Application.Current.FindResource("MessageTitel_Closing").ToString(), Application.Current.FindResource("MessageContent_StopUpgrading").ToString(), false);
                // StopUpgrading reports no progress values, so the bar is set to indeterminate.
                controller.SetIndeterminate();
                // StopUpgrading runs on a thread-pool task so that the UI thread stays free to
                // show the progress dialog.
                await Task.Run(() =>
                {
                    AppManager.Instance.StopUpgrading();
                });
                await controller.CloseAsync();
                return true;
            }
            // Without a bound window nothing is stopped here, and true is returned, so the close
            // goes ahead.
            return true;
        }
    }
}
