/*
 * Backs the module upgrade settings window, which edits a cloned copy of AppManager's module list
 * and assigns it back on OK. Reordering acts on the selected module through parameterless
 * commands, swapping Priority with the neighbour before moving the entry. The file commands act on
 * one UpgradeFile passed from the view. A local pick goes through an open-file dialog and a remote
 * pick through a separate dialog's view model. Both then mark the file as manually selected and
 * call InitFile.
 */
using Bots.Terminal.App.Models;
using Bots.TestBench.Device;
using Bots.TestBench.Device.Base;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Core.Extensions;
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.Util;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using Xmas11.Tool;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("ModuleSettingViewModel")]
    public class ModuleSettingViewModel : ViewModel
    {
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// This public field backs SelectedModuleUpgradeSettings. Writing it directly bypasses the
        /// SetPropertyValue call made in the setter.
        /// </summary>
        public ModuleUpgradeSetting _SelectedModuleUpgradeSettings;
        /// <summary>
        /// 模块升级设置列表
        /// </summary>
        public ObservableCollection<ModuleUpgradeSetting> ModuleUpgradeSettings
        {
            get { return _ModuleUpgradeSettings; }
            set { SetPropertyValue(ref  _ModuleUpgradeSettings, value, () => this.ModuleUpgradeSettings); }
        }

        public ModuleUpgradeSetting SelectedModuleUpgradeSettings
        {
            get { return _SelectedModuleUpgradeSettings; }
            set { SetPropertyValue(ref  _SelectedModuleUpgradeSettings, value, () => this.SelectedModuleUpgradeSettings); }
        }

        private ObservableCollection<ModuleUpgradeSetting> _ModuleUpgradeSettings = new ObservableCollection<ModuleUpgradeSetting>();

        public IDelegateCommand AddCommand { get; private set; }

        public IDelegateCommand PriorityUpCommand { get; private set; }

        public IDelegateCommand PriorityDownCommand { get; private set; }

        public IDelegateCommand UpdateFileCheckCommand { get; private set; }

        public IDelegateCommand SelectLocalFileCommand { get; private set; }
        public IDelegateCommand SelectRemoteFileCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        public ModuleSettingViewModel()
        {
            // Unlike the communication window, Priority is not renumbered here, so values keep
            // whatever the stored entries hold.
            ModuleUpgradeSettings = AppManager.Instance.ModuleUpgradeSettings.Clone();
            SelectedModuleUpgradeSettings = ModuleUpgradeSettings.FirstOrDefault();
            AddCommand = new DelegateCommand(OnAdd);
            // CanExecute reads the current selection rather than a parameter. No selection gives
            // IndexOf -1, so the command is disabled.
            PriorityUpCommand = new DelegateCommand(PriorityUp,()=> { return ModuleUpgradeSettings.IndexOf(SelectedModuleUpgradeSettings) > 0; });
            // PriorityDown repeats this test with an added index >= 0 guard, so a missing
            // selection changes nothing.
            PriorityDownCommand = new DelegateCommand(PriorityDown, () => { return ModuleUpgradeSettings.IndexOf(SelectedModuleUpgradeSettings) < ModuleUpgradeSettings.Count - 1; });
            UpdateFileCheckCommand = new DelegateCommand(UpdateFileCheck);
            // The two file commands take the UpgradeFile that the view passes as the command
            // parameter.
            SelectLocalFileCommand = new DelegateCommand<UpgradeFile>(SelectLocalFile);
            SelectRemoteFileCommand = new DelegateCommand<UpgradeFile>(SelectRemoteFile);
            OKCommand = new DelegateCommand(OnOK);
        }

        private void OnAdd()
        {
            var communicationItemAddViewModel = new CommunicationItemAddViewModel();
            bool? result = _uiVisualizer.ShowDialog("Bots.Terminal_CommunicationItemAdd", communicationItemAddViewModel);
        }

        private void PriorityUp()
        {
            int index = ModuleUpgradeSettings.IndexOf(SelectedModuleUpgradeSettings);
            if (index > 0)
            {
                // Priority is swapped with the module above before the move, matching the
                // communication window. Example: index 2 with Priority 5 under Priority 4 ends at
                // index 1 with Priority 4.
                int priority = ModuleUpgradeSettings[index - 1].Priority;
                ModuleUpgradeSettings[index - 1].Priority = SelectedModuleUpgradeSettings.Priority;
                SelectedModuleUpgradeSettings.Priority = priority;
                ModuleUpgradeSettings.Move(index, index-1);
            }
        }

        private void PriorityDown()
        {
            int index = ModuleUpgradeSettings.IndexOf(SelectedModuleUpgradeSettings);
            if (index >= 0 && index < ModuleUpgradeSettings.Count - 1)
            {
                int priority = ModuleUpgradeSettings[index + 1].Priority;
                ModuleUpgradeSettings[index + 1].Priority = SelectedModuleUpgradeSettings.Priority;
                SelectedModuleUpgradeSettings.Priority = priority;
                ModuleUpgradeSettings.Move(index, index + 1);
            }
        }

        private void UpdateFileCheck()
        {
            // With no selection, nothing happens. Otherwise the selected module's InitUpgradeFile
            // is called.
            if (SelectedModuleUpgradeSettings != null)
            {
                SelectedModuleUpgradeSettings.InitUpgradeFile();
            }
        }

        private void SelectLocalFile(UpgradeFile file)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Title = Application.Current.FindResource("Text_Select").ToString();
            // With an empty filter, the dialog keeps its default filter.
            if (!string.IsNullOrEmpty(file.FileFilter))
            {
                openFileDialog.Filter = file.FileFilter;
            }
            // LocalFilePath may name a file or a folder. A file opens the dialog in its folder
            // with its name preselected. A folder opens the dialog there, and otherwise the dialog
            // starts in LocalCachePath.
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
                openFileDialog.InitialDirectory = file.LocalCachePath;
            }
            bool? result = openFileDialog.ShowDialog();
            if (result == true)
            {
                // FileName is taken from the chosen path, and the file is flagged as manual before
                // InitFile runs.
                file.LocalFilePath = openFileDialog.FileName;
                file.FileName = Path.GetFileName(file.LocalFilePath);
                file.IsManualSelected = true;
                file.InitFile();
            }
        }

        private void SelectRemoteFile(UpgradeFile file)
        {
            // The remote dialog's view model receives this file object. On a true result, this
            // method only flags the file as manual and calls InitFile.
            RemoteUpgradeFileSelectViewModel remoteUpgradeFileSelectViewModel = new RemoteUpgradeFileSelectViewModel(file);
            bool? result = _uiVisualizer.ShowDialog("Bots.Terminal_RemoteUpgradeFileSelect",remoteUpgradeFileSelectViewModel);
            if (result==true)
            {
                file.IsManualSelected = true;
                file.InitFile();
            }
        }

        private void OnOK()
        {
            // AppManager receives a clone of the working list, and SaveUpdateModuleSettings then
            // stores it.
            AppManager.Instance.ModuleUpgradeSettings = ModuleUpgradeSettings.Clone();
            AppManager.Instance.SaveUpdateModuleSettings();
            RaiseCloseRequest(true);
        }
    }
}
