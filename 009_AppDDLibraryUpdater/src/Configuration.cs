/*
 * Provides a process-wide text log and a localized string lookup. Log keeps one shared instance,
 * created lazily beside the running assembly until Initial replaces it with one rooted in a chosen
 * directory, and every static WriteLine call appends one time-stamped line through that instance.
 * Resources picks a culture once from the host profile under Program.updateInfo.UserDataPath and
 * then uses it for every resource lookup, so updateInfo must be assigned before the first
 * GetString call.
 */
using System;
using System.Text;


using System.Windows.Forms;
using System.IO;
using SelreFen.IO.Profile;
using System.Reflection;
using VALBERA.Windows.Forms;


namespace App.DDLibraryUpdater
{
    public class Log
    {
        #region Properties
        /// <summary>
        /// Creates the default instance on first read if Initial has not set one; the setter lets
        /// callers swap the target file, and later static WriteLine calls follow the swap.
        /// </summary>
        public static Log Entity
        {
            get
            {
                if (entity == null) entity = new Log();
                return entity;
            }
            set { entity = value; }
        }
        #endregion

        public Log()
            : this(string.Format("{0}\\Log\\{1}.txt", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), DateTime.Now.ToString("yyyy-MM-dd")))
        {
        }

        private string _fileName = string.Empty;

        public Log(string fileName)
        {

            if (!Directory.Exists(string.Format("{0}\\Log", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location))))
            {
                Directory.CreateDirectory(string.Format("{0}\\Log", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)));
            }

            _fileName = fileName;
        }

        public Log(string directory, string fileName)
        {
            if (!Directory.Exists(string.Format("{0}\\Log", directory)))
            {
                Directory.CreateDirectory(string.Format("{0}\\Log", directory));
            }

            // A null or blank name falls back to a per-day file named from the UTC date, while the
            // parameterless constructor names its file from local time.
            if (fileName != null && fileName.Trim() != string.Empty)
            {
                _fileName = string.Format("{0}\\Log{1}", directory, fileName);
            }
            else
            {
                _fileName = string.Format("{0}\\Log\\{1}.txt", directory, DateTime.UtcNow.ToString("yyyy-MM-dd"));
            }
        }

        public void WriteLine2(string tag, string text)
        {
            try
            {
                // Opens, appends and closes the file for every line, so no handle is held between
                // writes; any I/O error is swallowed and only that line is lost.
                StreamWriter sw = new StreamWriter(_fileName, true);
                sw.WriteLine(string.Format("{0}      {1}   {2}", DateTime.UtcNow.ToString("HH:mm:ss"), tag, text));
                sw.Close();
            }
            catch
            {
            }
        }


        public static void Initial(string Path)
        {
            Entity = new Log(Path, null);
        }

        public static void WriteLine(string tag, string text)
        {
            Entity.WriteLine2(tag, text);
        }

        static Log entity = null;
    }

    public class Resources
    {

        static System.Globalization.CultureInfo Culture
        {
            get
            {
                if (_Culture == null)
                {
                    iProfile _iProfile = new iProfile(string.Format("{0}\\Profiles\\VALBERA.Host", Program.updateInfo.UserDataPath));
                    string _cultureString = _iProfile.GetValue("General", "CurrentLanguage", "en-US");

                    // Any language other than en-US or zh-CN, compared ignoring case, falls back
                    // to en-US; for example a profile value of "de-DE" yields en-us.
                    if (!_cultureString.Equals("en-us", StringComparison.OrdinalIgnoreCase) &&
                       !_cultureString.Equals("zh-CN", StringComparison.OrdinalIgnoreCase))
                        _cultureString = "en-us";

                    try
                    {
                        _Culture = new System.Globalization.CultureInfo(_cultureString);
                    }
                    catch (Exception _exp)
                    {
                        Log.WriteLine("Resources", string.Format("Get CultureInfo error:{0}", _exp.Message));
                    }
                }

                return _Culture;
            }
        }

        static System.Globalization.CultureInfo _Culture = null;

        public static string GetString(string name)
        {
            // Null or empty names return an empty string without a lookup; otherwise the
            // ResourceManager result is returned as is, which is null for a missing key.
            if (!string.IsNullOrEmpty(name))
            {
                string _value = name;

                // Reading Culture here initializes _Culture, which the next line passes directly;
                // if it stays null, the lookup uses the current UI culture.
                if (Culture != null)
                    _value = Properties.Resources.ResourceManager.GetString(name, _Culture);
                else
                    _value = Properties.Resources.ResourceManager.GetString(name);

                return _value;
            }
            return string.Empty;
        }
    }
}
