using System;
using System.IO;
using System.Text;

namespace SelreFen.IO.Log
{
    /// <summary>
    /// The program's run log. While it runs (between <see cref="Start"/> and <see cref="Stop"/>)
    /// each Write call appends one line "time [LEVEL] type - message" to log.txt in
    /// <see cref="LogFolder"/>. A file over <see cref="MaxFileSize"/> is moved to log1.txt,
    /// log1.txt to log2.txt and so on, keeping <see cref="BackupCount"/> old files (the SCPI
    /// Trace_Data query reads log.txt as file 1 and log{n-1}.txt as file n).
    /// </summary>
    public static class LogHelper
    {
        static readonly object _Lock = new object();
        static string _LogFolder;

        public const long MaxFileSize = 1024 * 1024;
        public const int BackupCount = 5;

        /// <summary>
        /// The folder of the log files: the Log folder beside the program unless the program
        /// names another.
        /// </summary>
        public static string LogFolder
        {
            get { return _LogFolder ?? Path.Combine(SelreFen.OS.Utility.StartupPath, "Log"); }
            set { _LogFolder = value; }
        }

        public static string LogFile
        {
            get { return Path.Combine(LogFolder, "log.txt"); }
        }

        /// <summary>True while lines are written.</summary>
        public static bool Run { get; private set; }

        public static void Start()
        {
            Run = true;
        }

        public static void Stop()
        {
            Run = false;
        }

        public static void WriteDebug(Type type, string message)
        {
            Write("DEBUG", type, message);
        }

        public static void WriteInfo(Type type, string message)
        {
            Write("INFO", type, message);
        }

        public static void WriteWarn(Type type, string message)
        {
            Write("WARN", type, message);
        }

        public static void WriteError(Type type, string message)
        {
            Write("ERROR", type, message);
        }

        public static void WriteFatal(Type type, string message)
        {
            Write("FATAL", type, message);
        }

        static void Write(string level, Type type, string message)
        {
            if (!Run)
                return;
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} - {3}", DateTime.Now, level, type == null ? "-" : type.FullName, message);
            lock (_Lock)
            {
                try
                {
                    Directory.CreateDirectory(LogFolder);
                    string file = LogFile;
                    FileInfo info = new FileInfo(file);
                    if (info.Exists && info.Length > MaxFileSize)
                        Roll(file);
                    using (StreamWriter writer = new StreamWriter(file, true, Encoding.UTF8))
                        writer.WriteLine(line);
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
        }

        static void Roll(string file)
        {
            string folder = Path.GetDirectoryName(file);
            string oldest = Path.Combine(folder, string.Format("log{0}.txt", BackupCount));
            if (File.Exists(oldest))
                File.Delete(oldest);
            for (int i = BackupCount - 1; i >= 1; i--)
            {
                string from = Path.Combine(folder, string.Format("log{0}.txt", i));
                if (File.Exists(from))
                    File.Move(from, Path.Combine(folder, string.Format("log{0}.txt", i + 1)));
            }
            File.Move(file, Path.Combine(folder, "log1.txt"));
        }
    }
}
