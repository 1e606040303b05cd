/*
 * Edits the firmware upgrade settings of several device families and copies the firmware files the
 * user picks into the application's FirmwareProgram folder. UpgradeSettings is not filled in this
 * class. ButtonClick chooses one of its entries by name as UpgradConfig and that entry's main file
 * as MainUpgradeFile, and these two values drive the window title and whether the upgrade-scope
 * commands can run. Those commands then set IsUpdateEnable on the chosen setting's files.
 * ButtonOpenDialogClick assigns a local file to one entry, and ButtonFileSaveClick copies the
 * files, closes the window, passes the list to updateUIDele subscribers and finally saves each
 * setting.
 */
using Bots.Terminal.App.Models;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Xmas11.Tool;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("ModuleUpgradeConfigAllViewModel")]
    public class ModuleUpgradeConfigAllViewModel : ViewModel
    {
        private string _WinTitle;
        public string WinTitle
        {
            get { return _WinTitle; }
            set { SetPropertyValue(ref _WinTitle, value, () => WinTitle); }
        }
        private string _Note;
        public string Note
        {
            get { return _Note; }
            set { SetPropertyValue(ref _Note, value, () => Note); }
        }
        /// <summary>
        /// These are public fields, so writing to them directly bypasses SetPropertyValue: no
        /// change notification is raised and the title is not refreshed.
        /// </summary>
        public UpgradeSetting _UpgradConfig;
        public UpgradeFile _MainUpgradeFile;

        public UpgradeSetting UpgradConfig
        {
            get { return _UpgradConfig; }
            set
            {
                // The title is set only when SetPropertyValue returns true and the new value is
                // not null; setting it to null leaves the previous title in place.
                if (SetPropertyValue(ref _UpgradConfig, value, () => UpgradConfig))
                {
                    if (_UpgradConfig != null)
                    {
                        WinTitle = Application.Current.FindResource("ModuleUpgradeConfig_Title").ToString() ; 
                    }
                }
            }
        }

        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public List<ModuleUpgradeSetting> UpgradeSettings { get; set; } = new List<ModuleUpgradeSetting>();
        public UpgradeFile MainUpgradeFile
        {
            get { return _MainUpgradeFile; }
            set { SetPropertyValue(ref _MainUpgradeFile, value, () => MainUpgradeFile);}
        }

        public IDelegateCommand ButtonClickCommand { get; private set; }
        public IDelegateCommand ButtonOpenDialogCommand { get; private set; }
        public IDelegateCommand ButtonFileSaveCommand { get; private set; }
        public IDelegateCommand ButtonAllUpgradeCommand { get; private set; }
        public IDelegateCommand ButtonMainUpgradeCommand { get; private set; }
        public IDelegateCommand ButtonSlaveUpgradeCommand { get; private set; }
        public event Action<List<ModuleUpgradeSetting>> updateUIDele;


        public ModuleUpgradeConfigAllViewModel()
        {
            // The initial note is the same text that ButtonClick's "DDT" branch sets.
            Note = "该模块适用于 ConST602 设备";
            ButtonClickCommand = new DelegateCommand<string>(ButtonClick);
            ButtonOpenDialogCommand = new DelegateCommand<string>(ButtonOpenDialogClick);
            ButtonFileSaveCommand = new DelegateCommand<string>(ButtonFileSaveClick);
            // Offered once a family is picked (ButtonClick), main and slave once it has a main file.
            ButtonAllUpgradeCommand = new DelegateCommand(ButtonAllUpgradeClick, () => UpgradConfig != null);
            ButtonMainUpgradeCommand = new DelegateCommand(ButtonMainUpgradeClick, () => MainUpgradeFile != null);
            ButtonSlaveUpgradeCommand = new DelegateCommand(ButtonSlaveUpgradeClick, () => MainUpgradeFile != null);

        }

        /// <summary>
        /// The main file is one of UpgradeFiles, so it is disabled after the loop to override the
        /// loop's true.
        /// </summary>
        private void ButtonSlaveUpgradeClick()
        {
            foreach (UpgradeFile file in UpgradConfig.UpgradeFiles)
                file.IsUpdateEnable = true;

            MainUpgradeFile.IsUpdateEnable = false;
        }
        /// <summary>
        /// Makes the main file the only one flagged for update.
        /// </summary>
        private void ButtonMainUpgradeClick()
        {
            foreach (UpgradeFile file in UpgradConfig.UpgradeFiles)
                file.IsUpdateEnable = false;

            MainUpgradeFile.IsUpdateEnable = true;
        }
        /// <summary>
        /// Flags every file of the selected setting for update, including the main one.
        /// </summary>
        private void ButtonAllUpgradeClick()
        {
            foreach (UpgradeFile file in UpgradConfig.UpgradeFiles)
                file.IsUpdateEnable = true;
        }

        /// <summary>
        /// This goes through every setting in UpgradeSettings, not only UpgradConfig; an entry is
        /// copied only when its LocalFilePath exists.
        /// </summary>
        private void ButtonFileSaveClick(string message)
        {
            foreach (ModuleUpgradeSetting setting in UpgradeSettings)
            {
                foreach (UpgradeFile file in setting.UpgradeFiles)
                {
                    if (File.Exists(file.LocalFilePath))
                    {
                        // The target folder is BaseDirectory + "FirmwareProgram\" + RemoteURL with
                        // slashes turned into backslashes, so a RemoteURL of "a/b" maps to
                        // ...\FirmwareProgram\a\b, and it is searched with the pattern "*" plus
                        // the file's extension.
                        List<string> uploadpath = FileHelper.GetFiles(AppDomain.CurrentDomain.BaseDirectory + @"FirmwareProgram\" + file.RemoteURL.Replace("/", "\\"), "*" + file.FileExtension);


                        // The copy is skipped if any listed path contains the chosen file name;
                        // because Contains matches substrings, picking "ab.bin" is skipped when
                        // "xab.bin" is already there.
                        if (uploadpath.Where(o => o.Contains(file.LocalFilePath.Substring(file.LocalFilePath.LastIndexOf("\\") + 1))).ToList().Count == 0)
                        {
                            var filename = file.LocalFilePath.Substring(file.LocalFilePath.LastIndexOf("\\") + 1);
                            if (uploadpath.Count > 0)
                            {
                                foreach (string some in uploadpath)
                                {
                                    string path = some.Substring(some.LastIndexOf("\\") + 1);
                                    // Before the copy, files whose names share the first three
                                    // characters with the new file are deleted; for example, a new
                                    // "M01_v2.bin" removes "M01_v1.bin" but keeps "S01_v1.bin".
                                    if (File.Exists(some) && filename.Substring(0, 3) == path.Substring(0, 3))
                                        File.Delete(some);
                                }

                            }
                            // The copy keeps the chosen file's own name, taken from after its last
                            // backslash.
                            File.Copy(file.LocalFilePath, AppDomain.CurrentDomain.BaseDirectory + @"FirmwareProgram\" + file.RemoteURL.Replace("/", "\\") + "\\" + file.LocalFilePath.Substring(file.LocalFilePath.LastIndexOf("\\") + 1));
                        }
                    }
                }
            }

          LogClass.WriteLog("Scan service start!");
          


            // The window is asked to close before subscribers get the list, and each setting is
            // saved only after they have handled it.
            this.Close();

            updateUIDele?.Invoke(this.UpgradeSettings);


            this.UpgradeSettings.ForEach((ModuleUpgradeSetting m) =>
            {
                m.Save();
            });
        }

        private void Close()
        {
            RaiseCloseRequest(true);
        }

        private void ButtonOpenDialogClick(string fileName)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Title = Application.Current.FindResource("Text_Select").ToString();

            // The entry is found by its current FileName; a successful pick changes FileName to
            // the chosen file's name, so later clicks must pass that new name.
            UpgradeFile file = this.UpgradConfig.UpgradeFiles.FirstOrDefault((UpgradeFile o) => o.FileName == fileName);

            if (!string.IsNullOrEmpty(file.FileFilter))
                openFileDialog.Filter = file.FileFilter;

            openFileDialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory + @"FirmwareProgram\" + file.RemoteURL.Replace("/", "\\");
            bool? result = openFileDialog.ShowDialog();
            // True only when the dialog returns true; cancelling leaves the entry unchanged.
            bool fileChosen = result.GetValueOrDefault() == true && result.HasValue;
            if (fileChosen)
            {
                file.LocalFilePath = openFileDialog.FileName;
                file.FileName = Path.GetFileName(openFileDialog.FileName);
                file.IsManualSelected = true;
                file.InitFile();
            }


        }

        /// <summary>
        /// Each button tag maps to one setting name, compared case-insensitively through ToUpper.
        /// An unknown tag leaves UpgradConfig and Note unchanged but still recomputes
        /// MainUpgradeFile.
        /// </summary>
        private void ButtonClick(string content)
        {
            if (content == "DDT")
            {
                this.UpgradConfig = this.UpgradeSettings.FirstOrDefault((ModuleUpgradeSetting o) => o.Name.ToUpper() == "CONST602".ToUpper());
                Note = "该模块适用于 ConST602 设备";
            }
            else if (content == "VALBERA2")
            {
                this.UpgradConfig = this.UpgradeSettings.FirstOrDefault((ModuleUpgradeSetting o) => o.Name.ToUpper() == "CONST326".ToUpper());
                Note = "该模块适用于 ConST326 设备";
            }
            else if (content == "DPCEX")
            {
                this.UpgradConfig = this.UpgradeSettings.FirstOrDefault((ModuleUpgradeSetting o) => o.Name.ToUpper() == "CONST320EX".ToUpper());
                Note = "该模块适用于 ConST326EX/ConST285EX/ConST286EX 设备";
            }
            else if (content == "DPG2")
            {
                this.UpgradConfig = this.UpgradeSettings.FirstOrDefault((ModuleUpgradeSetting o) => o.Name.ToUpper() == "ConST221_2".ToUpper());
                Note = "该模块适用于 ConST221 设备";
            }
            // If no setting matched, or the setting has no file flagged IsMain, MainUpgradeFile
            // becomes null, and the main and slave commands report that they cannot run; when
            // several files are flagged, the first one wins.
            this.MainUpgradeFile = this.UpgradConfig?.UpgradeFiles.FirstOrDefault((UpgradeFile o) => o.IsMain);
        }
    }
}
