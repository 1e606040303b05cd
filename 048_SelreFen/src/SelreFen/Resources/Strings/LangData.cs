using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SelreFen.Resources.Strings
{
    /// <summary>
    /// Identifier and names of one language, inherited by LangData.
    /// </summary>
    public class LangDataInfo
    {
        /// <summary>
        /// Property Id.
        /// </summary>
        int _pid;
        /// <summary>
        /// Property EnglishName.
        /// </summary>
        string _englishName;
        /// <summary>
        /// Property NativeName.
        /// </summary>
        string _nativeName;
        /// <summary>
        /// get/set property Id.
        /// </summary>
        public int PID
        {
            get { return _pid; }
            set { _pid = value; }
        }

        /// <summary>
        /// get/set property EnglishName.
        /// </summary>
        public string EnglishName
        {
            get { return _englishName; }
            set { _englishName = value; }
        }

        /// <summary>
        /// get/set property NativeName.
        /// </summary>
        public string NativeName
        {
            get { return _nativeName; }
            set { _nativeName = value; }
        }
    }
    /// <summary>
    /// the lang data which read from outside.
    /// </summary>
    public class LangData : LangDataInfo
    {
        /// <summary>
        /// Property Dictionary.
        /// </summary>
        public List<LangItem> Dictionary = new List<LangItem>();

        public LangData()
        {
        }
        #region public method
        /// <summary>
        /// Fills defaultDic in place and returns that same instance, or returns a new dictionary
        /// when it is null.
        /// </summary>
        public Dictionary<string,string> ToDictionary(Dictionary<string, string> defaultDic)
        {
            var d = defaultDic == null ? new Dictionary<string, string>(Dictionary.Count) : defaultDic;
            foreach(var item in Dictionary)
            {
                // A later item with the same k overwrites the earlier value, so {"a":"1"} plus the
                // items a=2 and b=3 gives {"a":"2","b":"3"}. A null k throws.
                d[item.k] = item.v;
            }
            return d;
        }
        #endregion
        /// <summary>
        /// Defines the <see cref="LangItem" />.
        /// </summary>
        public class LangItem
        {
            /// <summary>
            /// Property k. 
            /// </summary>
            string _k;
            /// <summary>
            /// Property v.
            /// </summary>
            string _v;

            /// <summary>
            /// Used as the dictionary key in ToDictionary.
            /// </summary>
            public string k
            {
                get { return _k; }
                set { _k = value; }
            }

            /// <summary>
            /// Stored under k by ToDictionary.
            /// </summary>
            public string v
            {
                get { return _v; }
                set { _v = value; }
            }
        }
    }
}
