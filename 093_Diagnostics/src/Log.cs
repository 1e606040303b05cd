using System;
using System.IO;

namespace Diagnostics
{
    /// <summary>
    /// The updater's trace log: one line per call, "HH:mm:ss tag text", appended to
    /// Log\yyyy-MM-dd.txt under the program's folder until Initial points it at another folder.
    /// </summary>
    public class Log
    {
        public static Log Entity
        {
            get
            {
                if (entity == null) entity = new Log(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'));
                return entity;
            }
            set { entity = value; }
        }

        private string _fileName = string.Empty;

        /// <summary>
        /// Logs into directory\Log\yyyy-MM-dd.txt, creating the folder.
        /// </summary>
        public Log(string directory)
        {
            string folder = string.Format("{0}\\Log", directory);
            try
            {
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);
            }
            catch
            {
            }
            _fileName = string.Format("{0}\\{1}.txt", folder, DateTime.Now.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// The file is opened for each line and errors are swallowed, so logging never throws.
        /// </summary>
        public void WriteLine2(string tag, string text)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(_fileName, true))
                {
                    sw.WriteLine(string.Format("{0}      {1}   {2}", DateTime.Now.ToString("HH:mm:ss"), tag, text));
                }
            }
            catch
            {
            }
        }

        public static void Initial(string path)
        {
            Entity = new Log(path);
        }

        public static void WriteLine(string tag, string text)
        {
            Entity.WriteLine2(tag, text);
        }

        static Log entity = null;
    }
}
