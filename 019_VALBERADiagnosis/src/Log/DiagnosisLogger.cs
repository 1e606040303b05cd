using System;
using System.IO;
using System.Text;

namespace VALBERA.Diagnosis.Log
{
    /// <summary>
    /// Writes diagnosis entries, one a line, to log.txt in its folder. When log.txt reaches the
    /// file size it is moved to log1.txt ... log{fileNum}.txt in turn, and
    /// DiagnosisParams.NotificationRollBackupIndex names the newest backup. A line holds the time,
    /// the code and the text, separated by a no-break space, as the log view reads them.
    /// </summary>
    public class DiagnosisLogger : IDisposable
    {
        public const char Separator = '\u00A0';
        private readonly object _locker = new object();
        private string _fileDir;
        private int _fileNum;
        private long _fileSize;
        private bool _isAppend;
        private FileStream _stream;

        /// <param name="fileDir">The folder of log.txt and its backups.</param>
        /// <param name="fileNum">How many backups are kept.</param>
        /// <param name="fileSize">The size in bytes at which log.txt is rolled to a backup.</param>
        /// <param name="isAppend">Whether an existing log.txt is continued or started afresh.</param>
        public DiagnosisLogger(string fileDir, int fileNum, long fileSize, bool isAppend)
        {
            _fileDir = fileDir;
            _fileNum = Math.Max(1, fileNum);
            _fileSize = fileSize;
            _isAppend = isAppend;
        }

        public string FileDir
        {
            get { return _fileDir; }
        }

        public string LogFileName
        {
            get { return Path.Combine(_fileDir, "log.txt"); }
        }

        /// <summary>
        /// The file name of backup number index (1 to fileNum).
        /// </summary>
        public string GetBackupFileName(int index)
        {
            return Path.Combine(_fileDir, string.Format("log{0}.txt", index));
        }

        /// <summary>
        /// Writes one entry for a fault code.
        /// </summary>
        public void Write(int code, string message)
        {
            string line = string.Format("{0}{1}{2}{1}{3}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Separator, code,
                (message ?? string.Empty).Replace('\r', ' ').Replace('\n', ' '));
            WriteLine(line);
        }

        /// <summary>
        /// Writes one line, rolling log.txt to the next backup first when it is full.
        /// </summary>
        public void WriteLine(string line)
        {
            lock (_locker)
            {
                Open();
                if (_stream.Length >= _fileSize && _stream.Length > 0)
                {
                    Roll();
                    Open();
                }
                byte[] data = Encoding.UTF8.GetBytes(line + "\r\n");
                _stream.Write(data, 0, data.Length);
                _stream.Flush();
            }
        }

        /// <summary>
        /// Deletes log.txt and every backup, and starts the backup count afresh.
        /// </summary>
        public void Clear()
        {
            lock (_locker)
            {
                Close();
                if (File.Exists(LogFileName))
                    File.Delete(LogFileName);
                for (int i = 1; i <= _fileNum; i++)
                {
                    if (File.Exists(GetBackupFileName(i)))
                        File.Delete(GetBackupFileName(i));
                }
                DiagnosisParams.NotificationRollBackupIndex = 0;
                _isAppend = true;
            }
        }

        public void Close()
        {
            lock (_locker)
            {
                if (_stream != null)
                {
                    _stream.Close();
                    _stream = null;
                }
            }
        }

        public void Dispose()
        {
            Close();
        }

        private void Open()
        {
            if (_stream != null)
                return;
            if (!Directory.Exists(_fileDir))
                Directory.CreateDirectory(_fileDir);
            _stream = new FileStream(LogFileName, _isAppend ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            // Only the first opening may start afresh; a reopening after a roll continues.
            _isAppend = true;
        }

        private void Roll()
        {
            Close();
            int next = DiagnosisParams.NotificationRollBackupIndex % _fileNum + 1;
            string backup = GetBackupFileName(next);
            if (File.Exists(backup))
                File.Delete(backup);
            File.Move(LogFileName, backup);
            DiagnosisParams.NotificationRollBackupIndex = next;
        }
    }
}
