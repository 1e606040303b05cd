using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace SelreFen.IO.Zip
{
    /// <summary>Extraction progress in percent (0 to 100).</summary>
    public delegate void UpdateProgressEventHandler(int percent);

    /// <summary>A status text of the extraction, such as the file being extracted.</summary>
    public delegate void UpdateZipInfoEventHandler(string info);

    /// <summary>
    /// Extracts (password protected) zip packages into a folder, reporting progress and the
    /// file in work, and stopping when the user cancels. The archive work is SharpZipLib's.
    /// </summary>
    public class ZipHelper
    {
        public event UpdateProgressEventHandler UpdateProgressEvent;

        public event UpdateZipInfoEventHandler UpdateZipInfoEvent;

        /// <summary>Set to stop a running extraction; Extract then returns false.</summary>
        public bool IsUserCancel { get; set; }

        /// <summary>
        /// Extracts every entry of the zip file into the target folder, creating it and its
        /// sub-folders. Returns false when the file is missing or damaged, the password is wrong,
        /// or the user cancels.
        /// </summary>
        public bool Extract(string zipFile, string password, string targetFolder)
        {
            IsUserCancel = false;
            if (string.IsNullOrEmpty(zipFile) || !File.Exists(zipFile))
            {
                OnInfo("File not found: " + zipFile);
                return false;
            }
            try
            {
                using (ZipFile zip = new ZipFile(zipFile))
                {
                    if (!string.IsNullOrEmpty(password))
                        zip.Password = password;
                    long total = 0;
                    foreach (ZipEntry entry in zip)
                        total += entry.IsFile ? entry.Size : 0;
                    long done = 0;
                    int lastPercent = -1;
                    byte[] buffer = new byte[4096];
                    Directory.CreateDirectory(targetFolder);
                    foreach (ZipEntry entry in zip)
                    {
                        if (IsUserCancel)
                        {
                            OnInfo("Cancelled");
                            return false;
                        }
                        string name = entry.Name.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
                        string target = Path.Combine(targetFolder, name);
                        if (entry.IsDirectory)
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        if (!entry.IsFile)
                            continue;
                        OnInfo(entry.Name);
                        string folder = Path.GetDirectoryName(target);
                        if (!string.IsNullOrEmpty(folder))
                            Directory.CreateDirectory(folder);
                        using (Stream input = zip.GetInputStream(entry))
                        using (FileStream output = File.Create(target))
                        {
                            int read;
                            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                if (IsUserCancel)
                                {
                                    OnInfo("Cancelled");
                                    return false;
                                }
                                output.Write(buffer, 0, read);
                                done += read;
                                int percent = total > 0 ? (int)(done * 100 / total) : 100;
                                if (percent != lastPercent)
                                {
                                    lastPercent = percent;
                                    OnProgress(percent);
                                }
                            }
                        }
                    }
                    if (lastPercent != 100)
                        OnProgress(100);
                }
                return true;
            }
            catch (ICSharpCode.SharpZipLib.SharpZipBaseException ex)
            {
                OnInfo(ex.Message);
                return false;
            }
            catch (IOException ex)
            {
                OnInfo(ex.Message);
                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                OnInfo(ex.Message);
                return false;
            }
        }

        void OnProgress(int percent)
        {
            UpdateProgressEventHandler handler = UpdateProgressEvent;
            if (handler != null)
                handler(percent);
        }

        void OnInfo(string info)
        {
            UpdateZipInfoEventHandler handler = UpdateZipInfoEvent;
            if (handler != null)
                handler(info);
        }
    }
}
