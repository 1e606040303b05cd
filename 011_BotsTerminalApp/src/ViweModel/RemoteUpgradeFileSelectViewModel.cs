/*
 * Lists the upgrade files available on a remote service for one UpgradeFile and lets the user pick
 * one. LoadCmd runs LoadData on a background task while IsLoadding disables the command. LoadData
 * queries the main remote directory and each extra directory in ExtendRemoteURL, and deserializes
 * every JSON reply into RemoteUpgradeFileDTO rows. It publishes those rows as RemoteUpgradeFiles
 * and preselects the row whose FileGUID matches the current RemoteFilePath. OK, or a double-click
 * with a row selected, writes the download address and file name back into the shared UpgradeFile,
 * and the dialog returns true only when the address changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Bots.Terminal.App.Models;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.Util;
using Newtonsoft.Json;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("RemoteUpgradeFileSelectViewModel")]
    public class RemoteUpgradeFileSelectViewModel : ViewModel
    {
        [Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// This is the instance the opener passed in; OnOK writes the choice straight into it, so
        /// the opener reads the result there and not from this view model.
        /// </summary>
        UpgradeFile _UpgradeFile;

        IList<RemoteUpgradeFileDTO> _RemoteUpgradeFiles;

        bool _isLoadding = false;

        RemoteUpgradeFileDTO _current;
        public bool IsLoadding
        {
            get
            {
                return _isLoadding;
            }
            set
            {
                SetPropertyValue<bool>(ref _isLoadding, value, () => this.IsLoadding);
            }
        }
        public UpgradeFile UpgradeFile
        {
            get
            {
                return _UpgradeFile;
            }
            set
            {
                SetPropertyValue<UpgradeFile>(ref _UpgradeFile, value, () => this.UpgradeFile);
            }
        }
        public IList<RemoteUpgradeFileDTO> RemoteUpgradeFiles
        {
            get
            {
                return _RemoteUpgradeFiles;
            }
            set
            {
                SetPropertyValue<IList<RemoteUpgradeFileDTO>>(ref _RemoteUpgradeFiles, value, () => this.RemoteUpgradeFiles);
            }
        }
        public RemoteUpgradeFileDTO Current
        {
            get
            {
                return _current;
            }
            set
            {
                SetPropertyValue<RemoteUpgradeFileDTO>(ref _current, value, () => this.Current);
            }
        }
        ICommand _loadCmd;
        public ICommand LoadCmd
        {
            get
            {
                // The command is created on first access and cached; its CanExecute reports false
                // while IsLoadding is true.
                return _loadCmd ?? (_loadCmd = new DelegateCommand(() =>
                {
                    LoadDataAsync();
                }
                , () => { return !IsLoadding; }
                ));
            }
        }

        IDelegateCommand _dataGridMouseDoubleClickCommand;
        public IDelegateCommand DataGridMouseDoubleClickCommand
        {
            get
            {
                return _dataGridMouseDoubleClickCommand ?? (_dataGridMouseDoubleClickCommand = new DelegateCommand(() => { this.DataGridMouseDouble(); }));
            }
        }
        public IDelegateCommand OKCommand { get; private set; }
        
        public RemoteUpgradeFileSelectViewModel(UpgradeFile upgradeFile)
        {
            this.UpgradeFile = upgradeFile;
            this.OKCommand = new DelegateCommand(this.OnOK);
        }

        /// <summary>
        /// The command starts this method without waiting for it. IsLoadding stays true for the
        /// whole background run and is cleared in finally, even when LoadData throws.
        /// </summary>
        private async void LoadDataAsync()
        {
            IsLoadding = true;
            try
            {
                // LoadData runs on the thread pool, so its remote calls do not block the UI
                // thread.
                int res = await Task.Run(() => LoadData());
            }
            catch (Exception)
            {
                // A failed listing leaves the rows already shown as they are.
            }
            finally
            {
                IsLoadding = false;
            }
        }
        private int LoadData()
        {
            List<RemoteUpgradeFileDTO> remoteFiles = new List<RemoteUpgradeFileDTO>();
            // RemoteURL is normalized to a backslash path without empty segments. For example,
            // "/fw//main/" becomes "\fw\\main\", splits into "", "fw", "", "main", "", and is
            // joined back as "fw\main".
            string fileRemoteDir = string.Join(@"\", UpgradeFile.RemoteURL.Replace("/", @"\").Split('\\').Where(a => !string.IsNullOrEmpty(a)).ToArray());
            string cachPath = @"Files\FirmwareProgram\" + fileRemoteDir;
            // The query passes the credentials, the service root, the normalized directory and the
            // file extension; every other argument is an empty string. A null or empty reply adds
            // no rows.
            string files = UpgradeFileHelper.GetFiles(
                UpgradeFile.UserName,
                UpgradeFile.Password,
                UpgradeFile.RemoteServicePath,
                "",
                fileRemoteDir,
                UpgradeFile.FileExtension,
                "",
                "",
                "",
                "",
                "",
                "",
                "");
            if (!string.IsNullOrEmpty(files))
            {
                // NullValueHandling.Ignore leaves a DTO property at its default when the JSON
                // holds null. TypeNameHandling.None means embedded type names are not used, so
                // only RemoteUpgradeFileDTO objects are built.
                JsonSerializerSettings jsSettings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    TypeNameHandling = TypeNameHandling.None
                };
                var fs = JsonConvert.DeserializeObject<List<RemoteUpgradeFileDTO>>(files, jsSettings);
                if (fs != null)
                {
                    remoteFiles.AddRange(fs);
                }
            }

            if (!string.IsNullOrEmpty(UpgradeFile.ExtendRemoteURL))
            {
                // ExtendRemoteURL holds ';'-separated entries, each written as
                // "directory|extension". For example, "a/b|.bin;c|.hex" adds a query for directory
                // "a\b" with ".bin" and one for "c" with ".hex". Empty entries and entries without
                // a '|' are skipped.
                string[] extraSources = UpgradeFile.ExtendRemoteURL.Split(';');
                if (extraSources != null && extraSources.Length > 0)
                {
                    foreach (var ritem in extraSources)
                    {
                        if (!string.IsNullOrEmpty(ritem))
                        {
                            string[] sourceParts = ritem.Split('|');
                            if (sourceParts != null && sourceParts.Length > 1)
                            {
                                // The extra directory is normalized in the same way as RemoteURL,
                                // and its extension comes from the part after the '|'.
                                string rfileRemoteDir = string.Join(@"\", sourceParts[0].Replace("/", @"\").Split('\\').Where(a => !string.IsNullOrEmpty(a)).ToArray());
                                string rfileExtension = sourceParts[1];
                                string rcachPath = @"Files\FirmwareProgram\" + fileRemoteDir;
                                string rfiles = UpgradeFileHelper.GetFiles(
                                    UpgradeFile.UserName,
                                    UpgradeFile.Password,
                                    UpgradeFile.RemoteServicePath,
                                    "",
                                    rfileRemoteDir,
                                    rfileExtension,
                                    "",
                                    "",
                                    "",
                                    "",
                                    "",
                                    "",
                                    "");
                                if (!string.IsNullOrEmpty(rfiles))
                                {
                                    JsonSerializerSettings jsSettings = new JsonSerializerSettings
                                    {
                                        NullValueHandling = NullValueHandling.Ignore,
                                        TypeNameHandling = TypeNameHandling.None
                                    };
                                    var fs = JsonConvert.DeserializeObject<List<RemoteUpgradeFileDTO>>(rfiles, jsSettings);
                                    if (fs != null)
                                    {
                                        // Rows are appended in order: the main directory first,
                                        // then each extra source in the order listed. Rows that
                                        // appear in more than one reply are kept as duplicates.
                                        remoteFiles.AddRange(fs);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The whole list is replaced in one assignment, made from the background thread.
            RemoteUpgradeFiles = remoteFiles;
            // 选中当前版本
            if (RemoteUpgradeFiles.Count() > 0)
            {
                // Preselection happens only when "api/upgradeFile/Download/" occurs after position
                // 0; the text after it is taken as the GUID. For example,
                // "<root>api/upgradeFile/Download/abc" yields "abc", and the first row whose
                // FileGUID is "abc" becomes Current.
                if (UpgradeFile.RemoteFilePath.IndexOf("api/upgradeFile/Download/") > 0)
                {
                    string current = UpgradeFile.RemoteFilePath.Substring(UpgradeFile.RemoteFilePath.IndexOf("api/upgradeFile/Download/") + "api/upgradeFile/Download/".Length);
                    if (!string.IsNullOrEmpty(current))
                    {
                        foreach (var rfile in RemoteUpgradeFiles)
                        {
                            if (rfile.FileGUID == current)
                            {
                                Current = rfile;
                                break;
                            }
                        }
                    }
                }
            }
            return RemoteUpgradeFiles.Count();
        }
        private void DataGridMouseDouble()
        {
            // A double-click does nothing when no row is selected.
            if (Current != null)
            {
                this.OnOK();
            }
        }
        
        private void OnOK()
        {
            if (Current == null)
            {
                return;
            }
            // The address is built in the same form that the preselection parses. Choosing the row
            // already in use closes with false and changes nothing, so SelectRemoteFile skips
            // InitFile. A different row updates RemoteFilePath and FileName and closes with true.
            if (UpgradeFile.RemoteFilePath != UpgradeFile.RemoteServicePath + "api/upgradeFile/Download/" + Current.FileGUID)
            {
                UpgradeFile.RemoteFilePath = UpgradeFile.RemoteServicePath + "api/upgradeFile/Download/" + Current.FileGUID;
                UpgradeFile.FileName = Current.FileFullName;
                this.RaiseCloseRequest(true);
            }
            else
            {
                this.RaiseCloseRequest(false);
            }
        }
    }
}
