using System;
using System.IO;

namespace Xmas11.Tool
{
    /// <summary>
    /// Text log of the terminal: one file a day under {exe}\Log, one line an entry.
    /// RuningLog takes errors met while running, WriteLog plain events.
    /// </summary>
    public static class LogClass
    {
        private static readonly object logLock = new object();

        public static string LogDirectory
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log"); }
        }

        public static void RuningLog(string message)
        {
            Write("RunningLog", message);
        }

        public static void WriteLog(string message)
        {
            Write("Log", message);
        }

        private static void Write(string prefix, string message)
        {
            try
            {
                lock (logLock)
                {
                    Directory.CreateDirectory(LogDirectory);
                    string file = Path.Combine(LogDirectory, prefix + "_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
                    File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
