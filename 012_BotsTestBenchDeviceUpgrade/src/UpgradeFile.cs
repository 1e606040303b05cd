/*
 * Holds one upgrade file, which is either a local file under a cache folder or a file on a remote
 * upgrade service. It works out which concrete file to use, names it, and copies or downloads it
 * into a local cache folder. InitFile only resolves LocalFilePath or RemoteFilePath, FileName and
 * CachePath. CheckFile does the same resolution and then caches through a shared instance taken
 * from a static registry. CacheFile does the copy or download under a per-instance lock and reads
 * the paths that InitFile or CheckFile set, so one of those should run first. The cache root,
 * service address and credentials are static values read from app settings and shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using Bots.TestBench.Device.Base.Properties;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.Util;
using Newtonsoft.Json;


namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// Of the members declared in this class, only IsMain, IsSelectEnable, LocalFilePath,
    /// RemoteFilePath, RemoteURL, FileExtension, FileFilter, ExtendRemoteURL and FileKey take part
    /// in XML serialization. The rest are runtime state, either marked XmlIgnore or get-only.
    /// </summary>
    [Serializable]
    public class UpgradeFile : SimpleViewModel, ICloneable
    {
        /// <summary>
        /// CacheFile locks on this object. Clone uses MemberwiseClone, so a clone holds the same
        /// lock object as the instance it was copied from.
        /// </summary>
        [XmlIgnore]
        public readonly object FileLock = new object();
        [XmlIgnore]
        public readonly object GetFileLock = new object();

        public UpgradeFile()
        {

        }

        /// <summary>
        /// Process-wide registry of instances: the outer key is CachePath and the inner key is
        /// LocalFilePath or RemoteFilePath. This class only adds entries and never removes them, so
        /// the first clone stored under a key is the one every later lookup returns.
        /// </summary>
        private static Dictionary<string, Dictionary<string, UpgradeFile>> UpgradeFiles = new Dictionary<string, Dictionary<string, UpgradeFile>>();

        

        private static string _LocalCachePath = string.Empty;
        /// <summary>
        /// Computed lazily on first read as the executing assembly's folder combined with the
        /// LocalCachePath app setting. An empty setting yields the assembly folder itself. A
        /// missing setting makes Path.Combine throw, and the next read then tries again.
        /// </summary>
        public static string LocalCacheRoot
        {
            get
            {
                if (string.IsNullOrEmpty(_LocalCachePath))
                {
                    // Result is stored in the static field, so every instance shares it until
                    // something writes LocalCachePath.
                    _LocalCachePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ConfigurationManager.AppSettings["LocalCachePath"]);
                    return _LocalCachePath;
                }
                else
                {
                    return _LocalCachePath;
                }
            }
        }

        

        private bool _IsMain = false;
        public bool IsMain
        {
            get
            {
                return _IsMain;
            }
            set
            {
                SetPropertyValue(ref _IsMain, value, () => IsMain);
            }
        }

        private bool _IsSelectEnable = false;
        public bool IsSelectEnable
        {
            get
            {
                return _IsSelectEnable;
            }
            set
            {
                SetPropertyValue(ref _IsSelectEnable, value, () => IsSelectEnable);
            }
        }

        private bool _IsUpdateEnable = true;
        [XmlIgnore]
        public bool IsUpdateEnable
        {
            get
            {
                return _IsUpdateEnable;
            }
            set
            {
                SetPropertyValue(ref _IsUpdateEnable, value, () => IsUpdateEnable);
            }
        }

        private bool _RemoteServiceEnable = true;
        [XmlIgnore]
        public bool RemoteServiceEnable
        {
            get
            {
                return _RemoteServiceEnable;
            }
            set
            {
                SetPropertyValue(ref _RemoteServiceEnable, value, () => RemoteServiceEnable);
            }
        }

        private bool _IsManualSelected = true;
        [XmlIgnore]
        public bool IsManualSelected
        {
            get
            {
                return _IsManualSelected;
            }
            set
            {
                SetPropertyValue(ref _IsManualSelected, value, () => IsManualSelected);
            }
        }

        private bool _IsLocal = false;
        [XmlIgnore]
        public bool IsLocal
        {
            get
            {
                return _IsLocal;
            }
            set
            {
                SetPropertyValue(ref _IsLocal, value, () => IsLocal);
            }
        }

        private string _LocalFilePath;
        public string LocalFilePath
        {
            get
            {
                return _LocalFilePath;
            }
            set
            {
                SetPropertyValue(ref _LocalFilePath, value, () => LocalFilePath);
            }
        }

        /// <summary>
        /// Reads and writes the same static field as LocalCacheRoot. Setting it on any instance
        /// therefore changes the cache root for all instances, and setting it empty makes the next
        /// LocalCacheRoot read recompute it from config.
        /// </summary>
        [XmlIgnore]
        public string LocalCachePath
        {
            get
            {
                return _LocalCachePath;
            }
            set
            {
                SetPropertyValue(ref _LocalCachePath, value, () => _LocalCachePath);
            }
        }
        private string _RemoteFilePath;
        public string RemoteFilePath
        {
            get
            {
                return _RemoteFilePath;
            }
            set
            {
                SetPropertyValue(ref _RemoteFilePath, value, () => RemoteFilePath);
            }
        }

        

        /// <summary>
        /// Static and loaded lazily from the RemoteServicePath app setting. While the setting is
        /// missing or empty, every access reads config again. The download URLs below append text
        /// with no separator, so this value is expected to end with a slash.
        /// </summary>
        private static string _RemoteServicePath = string.Empty;
        [XmlIgnore]
        public string RemoteServicePath
        {
            get
            {
                if (string.IsNullOrEmpty(_RemoteServicePath))
                {
                    _RemoteServicePath = ConfigurationManager.AppSettings["RemoteServicePath"];
                    return _RemoteServicePath;
                }
                else
                {
                    return _RemoteServicePath;
                }
            }
        }

        /// <summary>
        /// Static and lazily read from config like RemoteServicePath. It is passed with Password to
        /// every UpgradeFileHelper call.
        /// </summary>
        private static string _UserName = string.Empty;
        [XmlIgnore]
        public string UserName
        {
            get
            {
                if (string.IsNullOrEmpty(_UserName))
                {
                    _UserName = ConfigurationManager.AppSettings["RemoteServiceUserName"];
                    return _UserName;
                }
                else
                {
                    return _UserName;
                }
            }
        }


        /// <summary>
        /// Static and read from the RemoteServicePassword setting on first non-empty access, then
        /// kept for all instances.
        /// </summary>
        private static string _Password = string.Empty;
        [XmlIgnore]
        public string Password
        {
            get
            {
                if (string.IsNullOrEmpty(_Password))
                {
                    _Password = ConfigurationManager.AppSettings["RemoteServicePassword"];
                    return _Password;
                }
                else
                {
                    return _Password;
                }
            }
        }

        private string _RemoteURL;
        public string RemoteURL
        {
            get
            {
                return _RemoteURL;
            }
            set
            {
                SetPropertyValue(ref _RemoteURL, value, () => RemoteURL);
            }
        }

        private string _FileExtension;
        public string FileExtension
        {
            get
            {
                return _FileExtension;
            }
            set
            {
                SetPropertyValue(ref _FileExtension, value, () => FileExtension);
            }
        }

        private string _FileFilter;
        public string FileFilter
        {
            get
            {
                return _FileFilter;
            }
            set
            {
                SetPropertyValue(ref _FileFilter, value, () => FileFilter);
            }
        }
        public string ExtendRemoteURL { get; set; }


        /// <summary>
        /// Prefix for resource lookups. FileTitle and FileDescription append "_Title" and "_Desc"
        /// to it.
        /// </summary>
        public string FileKey { get; set; }
        

        /// <summary>
        /// ResourceManager.GetString returns null when no resource has the composed key. A null
        /// FileKey looks up "_Title" itself.
        /// </summary>
        [XmlIgnore]
        public string FileTitle
        {
            get
            {
                return Bots.TestBench.Device.Base.Properties.Resources.ResourceManager.GetString(FileKey + "_Title", Bots.TestBench.Device.Base.Properties.Resources.Culture);
            }
        }


        [XmlIgnore]
        public string FileDescription
        {
            get
            {
                return Bots.TestBench.Device.Base.Properties.Resources.ResourceManager.GetString(FileKey + "_Desc", Bots.TestBench.Device.Base.Properties.Resources.Culture);
            }
        }

        private string _FileName;
        [XmlIgnore]
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                SetPropertyValue(ref _FileName, value, () => FileName);
            }
        }

        /// <summary>
        /// Destination of the cached copy. It is set by InitFile, CheckFile and the remote branch
        /// of CacheFile, and registry lookups are keyed on it.
        /// </summary>
        [XmlIgnore]
        public string CachePath { get; set; }

        [XmlIgnore]
        public string TempPath { get; set; }

        /// <summary>
        /// Starts as an empty array rather than null, and Clone gives each clone a fresh empty
        /// array instead of sharing this buffer.
        /// </summary>
        private byte[] _FileContent = new byte[0];
        [XmlIgnore]
        public byte[] FileContent
        {
            get
            {
                return _FileContent;
            }
            set
            {
                _FileContent = value;
            }
        }

        private string _FileContentText = "";
        [XmlIgnore]
        public string FileContentText
        {
            get
            {
                return _FileContentText;
            }
            set
            {
                _FileContentText = value;
            }
        }

        /// <summary>
        /// Set true after a successful copy or download. CacheFile checks it to decide whether it
        /// can skip the work.
        /// </summary>
        [XmlIgnore]
        public bool IsCached = false;

        /// <summary>
        /// Cleared whenever CacheFile refreshes the cached copy, so analysis has to run again on
        /// the new file.
        /// </summary>
        [XmlIgnore]
        public bool IsAnalyzed = false;

        private Dictionary<string, string> _Versions = new Dictionary<string, string>();
        [XmlIgnore]
        public Dictionary<string, string> Versions
        {
            get
            {
                return _Versions;
            }
            set
            {
                _Versions = value;
            }
        }

        /// <summary>
        /// Upsert: a key that already exists gets its value replaced, so adding the same key twice
        /// keeps only the last value.
        /// </summary>
        public void AddVersion(string key, string value)
        {
            if (Versions.ContainsKey(key))
            {
                Versions[key] = value;
            }
            else
            {
                Versions.Add(key, value);
            }
        }

        /// <summary>
        /// Resolves which file to use without copying anything. Any exception, including a service
        /// call or JSON failure, is swallowed, and the properties keep whatever they were assigned
        /// before the failure.
        /// </summary>
        public void InitFile()
        {
            try
            {
                #region 本地

                if (IsLocal)
                {
                    // With a manual selection, the chosen path is kept if it exists. Otherwise it
                    // falls back to the newest matching file in LocalCacheRoot\RemoteURL, and
                    // IsManualSelected stays true here, whereas CheckFile clears it in the same
                    // case.
                    if (IsManualSelected)
                    {
                        if (!File.Exists(LocalFilePath))
                        {
                            DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(LocalCacheRoot, RemoteURL));
                            if (Directory.Exists(directoryInfo.FullName))
                            {
                                // Newest by LastWriteTime wins. For example, with a.bin written
                                // before b.bin and FileExtension ".bin", b.bin is chosen. A null
                                // FileExtension gives the pattern "*", which matches every file.
                                var content = directoryInfo.GetFiles("*" + FileExtension).OrderByDescending(f => f.LastWriteTime).FirstOrDefault();
                                if (content != null)
                                {
                                    LocalFilePath = content.FullName;
                                    IsManualSelected = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Automatic mode always re-picks the newest matching file, replacing any
                        // earlier LocalFilePath. If the folder is empty or missing, the old path
                        // is left as it was.
                        DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(LocalCacheRoot, RemoteURL));
                        if (Directory.Exists(directoryInfo.FullName))
                        {
                            var content = directoryInfo.GetFiles("*" + FileExtension).OrderByDescending(f => f.LastWriteTime).FirstOrDefault();
                            if (content != null)
                            {
                                LocalFilePath = content.FullName;
                            }
                        }
                    }

                    if (File.Exists(LocalFilePath))
                    {
                        FileName = Path.GetFileName(LocalFilePath);
                        CachePath = Path.GetFullPath(Path.Combine(Path.Combine(LocalCacheRoot, RemoteURL), FileName));
                    }
                    else
                    {
                        // Placeholder state: LocalFilePath points at the folder itself, so
                        // File.Exists on it is false and CacheFile copies nothing. The file name
                        // becomes "Unknown" plus the extension.
                        LocalFilePath = Path.GetFullPath(Path.Combine(LocalCacheRoot, RemoteURL));
                        FileName = "Unknown" + FileExtension;
                        CachePath = Path.GetFullPath(Path.Combine(Path.Combine(LocalCacheRoot, RemoteURL), FileName));
                    }
                }

                #endregion

                #region 远程

                else
                {
                    // In remote manual mode, the chosen RemoteFilePath is replaced only when the
                    // service reports that it no longer exists. The switch also clears
                    // IsManualSelected, so later calls take the automatic branch.
                    if (IsManualSelected)
                    {
                        if (!UpgradeFileHelper.FileIsExist(UserName, Password, RemoteFilePath))
                        {
                            // Normalises RemoteURL to a backslash path without empty segments. For
                            // example, "/Fw//Main/" becomes "\Fw\\Main\", splits into "", "Fw",
                            // "", "Main", "", and joins as "Fw\Main".
                            var localFolderName = String.Join("\\", RemoteURL.Replace("/", "\\").Split('\\').Where(a => !String.IsNullOrEmpty(a)).ToArray());
                            var localPath = @"Files\FirmwareProgram\" + localFolderName;

                            var responseText = UpgradeFileHelper.GetFiles(UserName, Password, RemoteServicePath, "", localFolderName, FileExtension,
                                                                                  "", "", "", "", "", "", "");
                            if (!String.IsNullOrEmpty(responseText))
                            {
                                JsonSerializerSettings jsonSettings = new JsonSerializerSettings
                                {
                                    NullValueHandling = NullValueHandling.Ignore,
                                    TypeNameHandling = TypeNameHandling.Auto
                                };
                                dynamic jsonObject = JsonConvert.DeserializeObject(responseText);
                                // The response is read as a JSON array, and the first element's
                                // FileGUID is used, so the service's ordering decides which file
                                // is picked. A response with any other shape throws and ends in
                                // the catch.
                                if (jsonObject.Count > 0)
                                {
                                    string fileGuid = jsonObject[0]["FileGUID"].Value;
                                    // Builds the download address as RemoteServicePath, then
                                    // "api/upgradeFile/Download/", then the GUID. No separator is
                                    // inserted.
                                    RemoteFilePath = RemoteServicePath + @"api/upgradeFile/Download/" + fileGuid;
                                    IsManualSelected = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // In automatic mode, the service is queried again only when it says the
                        // current RemoteFilePath is not the latest one.
                        if (!UpgradeFileHelper.FileIsLatest(UserName, Password, RemoteFilePath))
                        {
                            var localFolderName = String.Join("\\", RemoteURL.Replace("/", "\\").Split('\\').Where(a => !String.IsNullOrEmpty(a)).ToArray());

                            // StartsWith only gates the rename; Replace then changes every
                            // occurrence in the path. For example, "DPCEX\DPCEX1" becomes
                            // "VALBERA-EX\VALBERA-EX1". The second check runs on the already renamed
                            // value, so "VALBERA2\X" becomes "VALBERA\X".
                            localFolderName = localFolderName.StartsWith("DPCEX") ? localFolderName.Replace("DPCEX", "VALBERA-EX") : localFolderName;
                            localFolderName = localFolderName.StartsWith("VALBERA2") ? localFolderName.Replace("VALBERA2", "VALBERA") : localFolderName;

                            var localPath = @"Files\FirmwareProgram\" + localFolderName;

                            var responseText = UpgradeFileHelper.GetFiles(UserName, Password, RemoteServicePath, "", localFolderName, FileExtension,
                                                                                  "", "", "", "", "", "", "");
                            if (!String.IsNullOrEmpty(responseText))
                            {
                                JsonSerializerSettings jsonSettings = new JsonSerializerSettings
                                {
                                    NullValueHandling = NullValueHandling.Ignore,
                                    TypeNameHandling = TypeNameHandling.Auto
                                };
                                dynamic jsonObject = JsonConvert.DeserializeObject(responseText);
                                if (jsonObject.Count > 0)
                                {
                                    string fileGuid = jsonObject[0]["FileGUID"].Value;
                                    RemoteFilePath = RemoteServicePath + @"api/upgradeFile/Download/" + fileGuid;
                                }
                            }
                        }
                    }

                    // Final naming step: the service supplies the file name when the path exists.
                    // Otherwise RemoteFilePath becomes the ".../Download/Unknown" placeholder and
                    // FileName becomes "Unknown" plus the extension, both under the same cache
                    // folder.
                    if (UpgradeFileHelper.FileIsExist(UserName, Password, RemoteFilePath))
                    {
                        FileName = GetRemoteFileName();
                        CachePath = Path.GetFullPath(Path.Combine(Path.Combine(LocalCacheRoot, RemoteURL), FileName));
                    }
                    else
                    {
                        RemoteFilePath = RemoteServicePath + @"api/upgradeFile/Download/Unknown";
                        FileName = "Unknown" + FileExtension;
                        CachePath = Path.GetFullPath(Path.Combine(Path.Combine(LocalCacheRoot, RemoteURL), FileName));
                    }
                }
                #endregion
            }
            catch { }
        }

        /// <summary>
        /// Runs the same resolution as InitFile, then caches the file through the registry
        /// instance. It returns true when a local file exists, or when the service reports the
        /// remote file as latest, and no exception was thrown. CacheFile swallows its own errors,
        /// so true does not prove that the copy or download succeeded.
        /// </summary>
        public bool CheckFile()
        {
            bool result = false;

            try
            {

                #region 本地

                if (IsLocal)
                {
                    if (IsManualSelected)
                    {
                        if (!File.Exists(LocalFilePath))
                        {
                            DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(LocalCacheRoot, RemoteURL));
                            if (Directory.Exists(directoryInfo.FullName))
                            {
                                var content = directoryInfo.GetFiles("*" + FileExtension).OrderByDescending(f => f.LastWriteTime).FirstOrDefault();
                                if (content != null)
                                {
                                    LocalFilePath = content.FullName;
                                    // Unlike InitFile, falling back to the newest cached file here
                                    // also clears IsManualSelected.
                                    IsManualSelected = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(LocalCacheRoot, RemoteURL));
                        if (Directory.Exists(directoryInfo.FullName))
                        {
                            var content = directoryInfo.GetFiles("*" + FileExtension).OrderByDescending(f => f.LastWriteTime).FirstOrDefault();
                            if (content != null)
                            {
                                LocalFilePath = content.FullName;
                            }
                        }
                    }

                    if (File.Exists(LocalFilePath))
                    {
                        FileName = Path.GetFileName(LocalFilePath);
                        
                        // Unlike InitFile, this path is not passed through GetFullPath, so the
                        // registry key is the combined path as written.
                        CachePath = Path.Combine(Path.Combine(LocalCacheRoot, RemoteURL), FileName);
                        // The registry returns the instance stored for this CachePath and
                        // LocalFilePath. On first use that is a clone of this object with its
                        // current paths. CacheFile then runs on that shared instance, so its
                        // IsCached changes, not this object's.
                        UpgradeFile input = GetFile();
                        input.CacheFile();
                        result = true;
                    }
                }

                #endregion

                #region 远程

                else
                {
                    // Same remote manual rule as in InitFile: switch to the service's first listed
                    // file only when the chosen path is gone.
                    if (IsManualSelected)
                    {
                        if (!UpgradeFileHelper.FileIsExist(UserName, Password, RemoteFilePath))
                        {
                            var localFolderName = String.Join("\\", RemoteURL.Replace("/", "\\").Split('\\').Where(a => !String.IsNullOrEmpty(a)).ToArray());
                            var localPath = @"Files\FirmwareProgram\" + localFolderName;

                            var responseText = UpgradeFileHelper.GetFiles(UserName, Password, RemoteServicePath, "", localFolderName, FileExtension,
                                                                                  "", "", "", "", "", "", "");
                            if (!String.IsNullOrEmpty(responseText))
                            {
                                JsonSerializerSettings jsonSettings = new JsonSerializerSettings
                                {
                                    NullValueHandling = NullValueHandling.Ignore,
                                    TypeNameHandling = TypeNameHandling.Auto
                                };
                                dynamic jsonObject = JsonConvert.DeserializeObject(responseText);
                                if (jsonObject.Count > 0)
                                {
                                    string fileGuid = jsonObject[0]["FileGUID"].Value;
                                    RemoteFilePath = RemoteServicePath + @"api/upgradeFile/Download/" + fileGuid;
                                    IsManualSelected = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (!UpgradeFileHelper.FileIsLatest(UserName, Password, RemoteFilePath))
                        {
                            // The folder name is used as normalised, without the DPCEX and
                            // VALBERA2 renaming that InitFile applies.
                            var localFolderName = String.Join("\\", RemoteURL.Replace("/", "\\").Split('\\').Where(a => !String.IsNullOrEmpty(a)).ToArray());
                            var localPath = @"Files\FirmwareProgram\" + localFolderName;

                            var responseText = UpgradeFileHelper.GetFiles(UserName, Password, RemoteServicePath, "", localFolderName, FileExtension,
                                                                                  "", "", "", "", "", "", "");
                            if (!String.IsNullOrEmpty(responseText))
                            {
                                JsonSerializerSettings jsonSettings = new JsonSerializerSettings
                                {
                                    NullValueHandling = NullValueHandling.Ignore,
                                    TypeNameHandling = TypeNameHandling.Auto
                                };
                                dynamic jsonObject = JsonConvert.DeserializeObject(responseText);
                                if (jsonObject.Count > 0)
                                {
                                    string fileGuid = jsonObject[0]["FileGUID"].Value;
                                    RemoteFilePath = RemoteServicePath + @"api/upgradeFile/Download/" + fileGuid;
                                }
                            }
                        }
                    }

                    // The gate here is FileIsLatest, not FileIsExist as in InitFile, so a remote
                    // file that exists but is reported as not latest gives false and is not
                    // cached.
                    if (UpgradeFileHelper.FileIsLatest(UserName, Password, RemoteFilePath))
                    {
                        FileName = GetRemoteFileName();
                        
                        CachePath = Path.GetFullPath(Path.Combine(Path.Combine(LocalCacheRoot, RemoteURL), FileName));
                        UpgradeFile input = GetFile();
                        input.CacheFile();
                        result = true;
                    }
                }

                #endregion
            }
            catch 
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Under a lock on the static registry, returns the stored instance for the key pair, or
        /// stores and returns a clone of the given object. When a key pair is already present, the
        /// given object's current values are ignored. A null cachePath or filePath makes the
        /// dictionary throw.
        /// </summary>
        private UpgradeFile GetFile(string cachePath, string filePath, UpgradeFile defalut)
        {
            lock (UpgradeFiles)
            {
                if (UpgradeFiles.ContainsKey(cachePath))
                {
                    if (UpgradeFiles[cachePath].ContainsKey(filePath))
                    {
                        return UpgradeFiles[cachePath][filePath];
                    }
                    else
                    {
                        UpgradeFile input = defalut.Clone() as UpgradeFile;
                        UpgradeFiles[cachePath].Add(filePath, input);
                        return input;
                    }
                }
                else
                {
                    UpgradeFile input = defalut.Clone() as UpgradeFile;
                    UpgradeFiles.Add(cachePath, new Dictionary<string, UpgradeFile>());
                    UpgradeFiles[cachePath].Add(filePath, input);
                    return input;
                }
            }
        }

        /// <summary>
        /// The inner key follows the mode: LocalFilePath for local files and RemoteFilePath for
        /// remote ones.
        /// </summary>
        private UpgradeFile GetFile(UpgradeFile file)
        {
            return GetFile(file.CachePath, file.IsLocal ? file.LocalFilePath : file.RemoteFilePath, file);
        }

        public UpgradeFile GetFile()
        {
            return GetFile(this);
        }

        /// <summary>
        /// Asks the service for the file's name, and Path.GetFileName keeps only the last segment.
        /// For example, "dir/fw.bin" gives "fw.bin".
        /// </summary>
        private string GetRemoteFileName()
        {
            return Path.GetFileName(UpgradeFileHelper.GetFileName(UserName, Password, RemoteFilePath));
        }

        /// <summary>
        /// Copies a local file, or downloads a remote one, into CachePath while holding FileLock.
        /// Every exception is swallowed, which leaves IsCached unchanged when the failure comes
        /// before the flag is set.
        /// </summary>
        public void CacheFile()
        {
            lock (FileLock)
            {
                try
                {
                    #region 本地
                    if (this.IsLocal)
                    {
                        // When already cached, work is skipped in two cases. If source and cache
                        // are different files, both exist and their LastWriteTime values are
                        // equal, it returns. If source and cache are the same file, it returns as
                        // long as that file exists.
                        if (this.IsCached)
                        {
                            if (Path.GetFullPath(LocalFilePath) != Path.GetFullPath(CachePath))
                            {
                                if (File.Exists(LocalFilePath) && File.Exists(CachePath))
                                {
                                    FileInfo infoCache = new FileInfo(CachePath);
                                    FileInfo infoSrc = new FileInfo(LocalFilePath);
                                    if (infoCache.LastWriteTime == infoSrc.LastWriteTime)
                                    {
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                if (File.Exists(CachePath))
                                {
                                    return;
                                }
                            }


                        }

                        if (File.Exists(LocalFilePath))
                        {
                            FileName = Path.GetFileName(LocalFilePath);

                            // When LocalFilePath already is the cache file, nothing is copied and
                            // only the flags change.
                            if (Path.GetFullPath(LocalFilePath) != Path.GetFullPath(CachePath))
                            {
                                string dic = Path.GetDirectoryName(CachePath);
                                if (!Directory.Exists(dic))
                                {
                                    Directory.CreateDirectory(dic);
                                }

                                // The old copy is deleted first because File.Copy without the
                                // overwrite flag throws when the destination exists.
                                if (File.Exists(CachePath))
                                {
                                    File.Delete(CachePath);
                                }

                                File.Copy(LocalFilePath, CachePath);
                            }
                            IsCached = true;
                            IsAnalyzed = false;
                        }
                    }
                    #endregion
                    #region 远程
                    else
                    {
                        // For remote files, an existing cached copy is enough to skip. Freshness
                        // is not checked again here.
                        if (this.IsCached)
                        {
                            if (File.Exists(CachePath))
                            {
                                return;
                            }
                        }

                        if (UpgradeFileHelper.FileIsExist(UserName, Password, RemoteFilePath))
                        {
                            FileName = GetRemoteFileName();
                            // Recomputed from the service's file name, replacing any CachePath set
                            // earlier. The registry key this instance was stored under does not
                            // change.
                            CachePath = Path.Combine(Path.Combine(LocalCacheRoot, RemoteURL), FileName);
                            if (File.Exists(CachePath))
                            {
                                File.Delete(CachePath);
                            }
                            // The previous cached copy is deleted before the download. If the
                            // download fails, no cached copy is left and IsCached keeps its
                            // previous value.
                            UpgradeFileHelper.DownloadFile(UserName, Password, RemoteFilePath, CachePath, RemoteURL, FileExtension);
                            IsCached = true;
                            IsAnalyzed = false;
                        }
                    }
                    #endregion
                }
                catch { }
            }
        }

        /// <summary>
        /// Shallow copy: strings, paths, the flags IsCached and IsAnalyzed, and both lock objects
        /// are shared or copied as they are. Only the content buffer, the content text and the
        /// version map are replaced with new empty values.
        /// </summary>
        public object Clone()
        {
            UpgradeFile result = (UpgradeFile)base.MemberwiseClone();
            result.FileContent = new byte[0];
            result.FileContentText = "";
            result.Versions = new Dictionary<string, string>();
            return result;
        }
    }
}
