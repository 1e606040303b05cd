/*
 * Lets the user edit an UpgradeSetting in a dialog, picking each upgrade file either from local
 * disk through a file picker or from a remote service through a nested selection dialog. The
 * opener assigns UpgradConfig, which also loads the window title from application resources, and
 * then shows the dialog. Each UpgradeFile handed to a select command is changed in place and
 * reinitialized with InitFile only when the user confirms a choice. OKCommand closes with true,
 * which the opener treats as the signal to adopt the edited setting.
 */
using System;
using System.ComponentModel.Composition;
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.MVVM.Windows.Interfaces;
using System.IO;
using Microsoft.Win32;
using System.Windows;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("ModuleUpgradeConfigViewModel")]
    public class ModuleUpgradeConfigViewModel : ViewModel
    {
        [Import]
        IUIVisualizer _uiVisualizer = null;

        string _WinTitle;
        public UpgradeSetting _UpgradConfig;
        public string WinTitle
        {
            get
            {
                return _WinTitle;
            }
            set
            {
                SetPropertyValue<string>(ref _WinTitle, value, () => this.WinTitle);
            }
        }
        public UpgradeSetting UpgradConfig
        {
            get
            {
                return _UpgradConfig;
            }
            set
            {
                // The title is loaded only when SetPropertyValue reports true and the new value is
                // non-null, so assigning null keeps the previous title.
                if (SetPropertyValue<UpgradeSetting>(ref _UpgradConfig, value, () => this.UpgradConfig))
                {
                    if (_UpgradConfig != null)
                    {
                        this.WinTitle = Application.Current.FindResource("ModuleUpgradeConfig_Title").ToString();
                    }
                }
            }
        }
        public IDelegateCommand UpdateFileCheckCommand { get; private set; }
        public IDelegateCommand SelectLocalFileCommand { get; private set; }
        public IDelegateCommand SelectRemoteFileCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }

        public ModuleUpgradeConfigViewModel()
        {
            this.UpdateFileCheckCommand = new DelegateCommand(this.UpdateFileCheck);
            this.SelectLocalFileCommand = new DelegateCommand<UpgradeFile>(this.SelectLocalFile);
            this.SelectRemoteFileCommand = new DelegateCommand<UpgradeFile>(this.SelectRemoteFile);
            this.OKCommand = new DelegateCommand(this.OnOK);
        }

        private void UpdateFileCheck()
        {
            // UpgradConfig must be assigned before this command runs, because a null config makes
            // this call throw a NullReferenceException.
            UpgradConfig.InitUpgradeFile();
        }
        private void SelectLocalFile(UpgradeFile file)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Title = Application.Current.FindResource("Text_Select").ToString();

            if (!string.IsNullOrEmpty(file.FileFilter))
            {
                openFileDialog.Filter = file.FileFilter;
            }
            // The starting folder is chosen in this order: the folder of an existing file, with
            // that file preselected; an existing folder as given; otherwise the cache path with
            // every '/' removed, so "a/b" becomes "ab".
            if (File.Exists(file.LocalFilePath))
            {
                openFileDialog.InitialDirectory = Path.GetDirectoryName(file.LocalFilePath);
                openFileDialog.FileName = Path.GetFileName(file.LocalFilePath);
            }
            else if (Directory.Exists(file.LocalFilePath))
            {
                openFileDialog.InitialDirectory = file.LocalFilePath;
            }
            else
            {
                openFileDialog.InitialDirectory = file.LocalCachePath.Replace("/","");
            }

            // Only a confirmed choice changes the file; cancelling leaves its path, name and
            // manual flag as they were.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                file.LocalFilePath = openFileDialog.FileName;
                file.FileName = Path.GetFileName(file.LocalFilePath);
                file.IsManualSelected = true;

                // InitFile is called only after LocalFilePath, FileName and IsManualSelected hold
                // the new selection.
                file.InitFile();
            }
        }

        private void SelectRemoteFile(UpgradeFile file)
        {
            // The nested dialog works on this same UpgradeFile instance and writes RemoteFilePath
            // and FileName into it itself. On a true result this method therefore only marks the
            // file as manually selected and reinitializes it.
            RemoteUpgradeFileSelectViewModel viewModel = new RemoteUpgradeFileSelectViewModel(file);
            bool? result = _uiVisualizer.ShowDialog("Bots.Terminal_RemoteUpgradeFileSelect", viewModel);

            if (result == true)
            {
                file.IsManualSelected = true;
                file.InitFile();
            }
        }

        private void OnOK()
        {
            // A true result makes ModuleUpgradeDetailsViewModel assign UpgradConfig to the device
            // and reload the package version.
            this.RaiseCloseRequest(true);
        }

        private void Close()
        {
            this.RaiseCloseRequest(true);
        }
    }
}
