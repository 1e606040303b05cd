using System.Collections.Generic;

namespace SelreFen.Resources.Strings
{
    /// <summary>
    /// The strings of one language, read from its language file.
    /// </summary>
    public class StringResource
    {
        private readonly Dictionary<string, string> strings;

        internal StringResource(string langName, LangData data)
        {
            LangName = langName;
            PID = data.PID;
            EnglishName = data.EnglishName;
            NativeName = data.NativeName;
            strings = data.ToDictionary(null);
        }

        /// <summary>
        /// The language's culture name, e.g. "en-US"; also the language file's name.
        /// </summary>
        public string LangName { get; private set; }

        public int PID { get; private set; }

        public string EnglishName { get; private set; }

        public string NativeName { get; private set; }

        /// <summary>
        /// The text for a key, or the key itself when the language has no text for it.
        /// </summary>
        public string GetString(string name)
        {
            string value;
            if (name != null && strings.TryGetValue(name, out value) && value != null)
                return value;
            return name;
        }
    }
}
