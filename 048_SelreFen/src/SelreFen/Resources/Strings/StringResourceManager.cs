using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace SelreFen.Resources.Strings
{
    /// <summary>
    /// Reads the language files "&lt;root&gt;\&lt;language name&gt;.xml" (a serialized LangData) and
    /// answers strings from the current language. A key with no text gives the key back.
    /// </summary>
    public class StringResourceManager
    {
        private readonly string rootPath;
        private readonly Dictionary<string, StringResource> loaded = new Dictionary<string, StringResource>();
        private readonly object locker = new object();

        public StringResourceManager(string rootPath)
        {
            this.rootPath = rootPath;
        }

        /// <summary>
        /// The language set last; null until a language is set.
        /// </summary>
        public StringResource CurrentStringResource { get; private set; }

        /// <summary>
        /// Makes a language current; a language with no file leaves the current one as it is.
        /// </summary>
        public void SetCurrentLanguage(string langName)
        {
            StringResource resource = LoadStringResourceInfo(langName);
            if (resource != null)
                CurrentStringResource = resource;
        }

        /// <summary>
        /// Reads a language's file once and keeps it; null when there is no such file.
        /// </summary>
        public StringResource LoadStringResourceInfo(string langName)
        {
            if (string.IsNullOrEmpty(langName))
                return null;
            lock (locker)
            {
                StringResource resource;
                if (loaded.TryGetValue(langName, out resource))
                    return resource;
                string file = Path.Combine(rootPath, langName + ".xml");
                if (!File.Exists(file))
                    return null;
                using (FileStream stream = File.OpenRead(file))
                {
                    var data = (LangData)new XmlSerializer(typeof(LangData)).Deserialize(stream);
                    resource = new StringResource(langName, data);
                }
                loaded[langName] = resource;
                return resource;
            }
        }

        public string GetString(string name)
        {
            StringResource resource = CurrentStringResource;
            return resource != null ? resource.GetString(name) : name;
        }
    }
}
