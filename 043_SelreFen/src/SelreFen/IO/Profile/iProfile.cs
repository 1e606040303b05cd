/*
 * Reads and writes INI-style text made of [section] headers and "key = value" lines, and maps
 * tagged object properties onto it by reflection. Each instance keeps the whole file text in one
 * buffer. The private helpers split that buffer into lines, find the section and key, edit the
 * lines and rejoin them with CRLF; Commit then writes the buffer over the file. Open and Commit
 * take a flag shared by all instances, but GetValue and GetSections read the file without it. The
 * static Load and Save walk properties recursively, using class and property attributes to pick
 * sections and keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Reflection;

namespace SelreFen.IO.Profile
{
    public class iProfile
    {
        /// <summary>
        /// Shared by all instances as a busy flag (1 busy) around file reads and writes; taken in
        /// one step, so only one thread at a time passes the wait loop.
        /// </summary>
        static int sync = 0;

        public string FileName
        {
            get
            {
                return _FileName;
            }
        }

        string _FileName = string.Empty;
        /// <summary>
        /// Holds the text from the last read or edit. Every lookup and edit works on this buffer,
        /// not on the file. DeleteKey and DeleteSection therefore depend on an earlier read having
        /// loaded the current file text.
        /// </summary>
        string _AllText = string.Empty;

        public iProfile(string fileName)
        {
            _FileName = fileName;
            // The folder part is everything before the last backslash, taken as a full path (a
            // relative one is made from the current folder). A bare file name with no backslash
            // skips folder creation.
            int index = fileName.LastIndexOf("\\");
            if (index != -1)
            {
                string path = Path.GetFullPath(fileName.Substring(0, index));
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            // An empty file is created here so the File.Exists checks in GetValue and SetValue
            // pass, and Close releases the handle for later reads. An existing file loses its
            // read-only flag so File.CreateText in Commit can overwrite it.
            if (!File.Exists(fileName))
            {
                File.Create(fileName).Close();
            }
            else
            {
                FileInfo file = new FileInfo(fileName);
                if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    file.Attributes &= ~FileAttributes.ReadOnly;
                }
            }
        }

        void Open()
        {
            // Spins until it swaps the flag from 0 to 1, sleeping 5 ms between tries. The finally
            // block resets the flag even if the read throws, so a failed read does not block later
            // callers.
            while (Interlocked.CompareExchange(ref sync, 1, 0) != 0)
            {
                Thread.Sleep(5);
            }

            try
            {
                StreamReader sr = File.OpenText(_FileName);
                _AllText = sr.ReadToEnd();
                sr.Close();
            }
            finally
            {
                Interlocked.Exchange(ref sync, 0);
            }
            
        }

        void Commit()
        {
            while (Interlocked.CompareExchange(ref sync, 1, 0) != 0)
            {
                Thread.Sleep(5);
            }

            try
            {
                // File.CreateText truncates the file and writes the whole buffer, replacing the
                // file's entire contents.
                StreamWriter sw = File.CreateText(_FileName);
                sw.Write(_AllText);
                sw.Close();
            }
            finally
            {
                Interlocked.Exchange(ref sync, 0);
            }

        }

        /// <summary>
        /// Inserts "key = value" above line insertLine. It first backs up over the blank lines
        /// before insertLine, so the key follows the section's last non-empty line. Those blank
        /// lines are dropped, and the new line's trailing CRLF plus the join separator restore one
        /// blank line. Example: lines [A], x = 1, blank, [B] with insertLine 3 and y = 2 become
        /// [A], x = 1, y = 2, blank, [B].
        /// </summary>
        void CreateKeyValue(string[] oldItems, int insertLine, string key, string value)
        {
            string[] newItems = new string[3];
            int ret = insertLine;
            while (ret > 0)
            {
                if (oldItems[ret - 1] != string.Empty)
                {
                    break;
                }
                ret--;
            } 
            newItems[0] = string.Join("\r\n", oldItems, 0, ret);
            newItems[1] = string.Format("{0} = {1}\r\n", key, value);
            newItems[2] = string.Join("\r\n", oldItems, insertLine, oldItems.Length - insertLine);

            // When the lines after the insert point join to an empty string, as when insertLine
            // equals the line count, only the first two parts are joined. The text then ends with
            // the new line's CRLF and gets no extra separator.
            if (newItems[2] == string.Empty)
            {
                _AllText = string.Join("\r\n", newItems, 0, 2);
            }
            else
            {
                _AllText = string.Join("\r\n", newItems);
            }
        }

        void CreateSection(string[] oldItems, int insertLine, string section, string key, string value)
        {
            // An empty buffer splits into one empty line, so this case means the file is empty and
            // the new section becomes the whole text.
            if (insertLine == 1 && oldItems[0] == string.Empty)
            {
                _AllText = string.Format("[{0}]\r\n{1} = {2}\r\n", section, key, value);
                return;
            }

            string[] newItems = new string[3];
            // Callers pass the line count, so the section is appended. Example: "[A]", "x = 1" and
            // a final blank line give that text, then CRLF, "[S]" and "k = v", leaving one blank
            // line between the sections.
            newItems[0] = string.Join("\r\n", oldItems, 0, insertLine);
            newItems[1] = string.Format("[{0}]\r\n{1} = {2}\r\n", section, key, value);
            newItems[2] = string.Join("\r\n", oldItems, insertLine, oldItems.Length - insertLine);
            if (newItems[2] == string.Empty)
            {
                _AllText = string.Join("\r\n", newItems, 0, 2);
            }
            else
            {
                _AllText = string.Join("\r\n", newItems);
            }
        }

        /// <summary>
        /// When the key is absent, this stores defaultValue and commits the whole buffer, so a read
        /// can change the file. Only the first matching header is searched, and the first matching
        /// key line in it wins.
        /// </summary>
        string GetValueA(string section, string key, string defaultValue)
        {
            // CRLF is turned into LF first so that splitting on CR or LF gives one entry per line.
            // LF-only and CR-only files split the same way, and any rewrite joins the lines with
            // CRLF.
            string allText = _AllText.Replace("\r\n", "\n");
            string[] items = allText.Split('\r', '\n');
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    // Tabs are removed before comparing but spaces are not, so "[General]" matches
                    // and "[ General ]" does not; the comparison ignores case.
                    string text = items[i].Replace("\t", string.Empty);
                    if (text.Equals(string.Format("[{0}]", section),
                        StringComparison.InvariantCultureIgnoreCase))
                    {
                        for (int j = i + 1; j < items.Length; j++)
                        {
                            text = items[j].Replace("\t", string.Empty);
                            // Reaching the next header means the key is missing from this section,
                            // so it is inserted just above that header.
                            if (text.StartsWith("[") && text.EndsWith("]"))
                            {
                                CreateKeyValue(items, j, key, defaultValue);
                                this.Commit();
                                return defaultValue;
                            }
                            string[] item = text.Split('=');
                            if (item != null)
                            {
                                item[0] = item[0].Trim();
                                if (item[0].Equals(key, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    if (item.Length >= 2)
                                    {
                                        // Everything after the first '=' is rejoined, so values
                                        // containing '=' survive: "url = a=b" splits into "url ",
                                        // " a" and "b" and returns "a=b".
                                        return string.Join("=", item, 1, item.Length - 1).Trim();
                                    }
                                    else
                                    {
                                        // A line holding only the key name, with no '=', counts as
                                        // a match and is rewritten as "key = default".
                                        items[j] = string.Format("{0} = {1}", key, defaultValue);
                                        _AllText = string.Join("\r\n", items);
                                        this.Commit();
                                        return defaultValue;
                                    }
                                }
                            }
                        }
                        CreateKeyValue(items, items.Length, key, defaultValue);
                        this.Commit();
                        return defaultValue;
                    }
                }
                // No header matched, so a new section holding just this key is appended at the
                // end.
                CreateSection(items, items.Length, section, key, defaultValue);
                this.Commit();
                return defaultValue;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns an empty string when the section or key is missing, or when the key line has no
        /// '='. It never changes the buffer or the file.
        /// </summary>
        string GetValueA(string section, string key)
        {
            string allText = _AllText.Replace("\r\n", "\n");
            string[] items = allText.Split('\r', '\n');
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    string text = items[i].Replace("\t", string.Empty);
                    if (text.Equals(string.Format("[{0}]", section),
                        StringComparison.InvariantCultureIgnoreCase))
                    {
                        for (int j = i + 1; j < items.Length; j++)
                        {
                            text = items[j].Replace("\t", string.Empty);
                            if (text.StartsWith("[") && text.EndsWith("]"))
                            {
                                return string.Empty;
                            }
                            string[] item = text.Split('=');
                            if (item != null && item.Length >= 2)
                            {
                                item[0] = item[0].Trim();
                                if (item[0].Equals(key, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    return string.Join("=", item, 1, item.Length - 1).Trim();
                                }
                            }
                        }
                        return string.Empty;
                    }
                }
                return string.Empty;
            }
            return string.Empty;
        }

        public string GetValue(string section, string key, string defaultValue)
        {
            // A section name with an inner space, or a missing file, returns an empty string
            // rather than defaultValue. Otherwise the section, key and default are trimmed before
            // the lookup, so a stored default has no outer spaces.
            if (section.Trim().IndexOf(" ") != -1)
            {
                return string.Empty;
            }
            if (!File.Exists(_FileName)) return string.Empty; 
            section = section.Trim();
            StreamReader sr = File.OpenText(_FileName);
            _AllText = sr.ReadToEnd();
            sr.Close();

            return GetValueA(section, key.Trim(), defaultValue.Trim());
        }

        /// <summary>
        /// Same checks and file read as above, but the lookup adds nothing to the file.
        /// </summary>
        public string GetValue(string section, string key) 
        {
            if (section.Trim().IndexOf(" ") != -1)
            {
                return string.Empty;
            }
            if (!File.Exists(_FileName)) return string.Empty;
            section = section.Trim();
            StreamReader sr = File.OpenText(_FileName);
            _AllText = sr.ReadToEnd();
            sr.Close();

            return GetValueA(section, key.Trim());
        }

        /// <summary>
        /// Refreshes the buffer from the file, edits it, then writes it back; Open and Commit each
        /// hold the shared flag only for their own step. The value goes through ToString and Trim,
        /// so an int 60000 is stored as "CheckWaitTime = 60000". Returns false, without touching
        /// the file, for a section with an inner space or a missing file.
        /// </summary>
        public bool SetValue(string section, string key, object value)
        {
            if (section.Trim().IndexOf(" ") != -1)
            {
                return false;
            }
            if (!File.Exists(_FileName)) return false;
            section = section.Trim();
            Open();
            if (SetValueA(section, key.Trim(), value.ToString().Trim()))
            {
                Commit();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Edits only the buffer; the caller commits. An existing key line is replaced whole with
        /// "key = value", dropping its old spacing. A line that is just the key name also counts as
        /// the key. A missing key goes above the next header or at the section's end, and a missing
        /// section is appended.
        /// </summary>
        bool SetValueA(string section, string key, string value)
        {
            string allText = _AllText.Replace("\r\n", "\n");
            string[] items = allText.Split('\r', '\n');
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    string text = items[i].Replace("\t", string.Empty);
                    if (text.Equals(string.Format("[{0}]", section),
                        StringComparison.InvariantCultureIgnoreCase))
                    {
                        for (int j = i + 1; j < items.Length; j++)
                        {
                            text = items[j].Replace("\t", string.Empty);
                            if (text.StartsWith("[") && text.EndsWith("]"))
                            {
                                CreateKeyValue(items, j, key, value); 
                                return true;
                            }
                            string[] item = text.Split('=');
                            if (item != null)
                            {
                                item[0] = item[0].Trim();
                                if (item[0].Equals(key, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    items[j] = string.Format("{0} = {1}", key, value);
                                    _AllText = string.Join("\r\n", items);
                                    return true;
                                }
                            }
                        }
                        CreateKeyValue(items, items.Length, key, value);
                        return true;
                    }
                }
                CreateSection(items, items.Length, section, key, value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Works on the buffer without reading the file first, so on a fresh instance the buffer is
        /// empty and the result is false. Lines without '=' are never taken as the key. On a match
        /// the line is cut out and the buffer is committed at once.
        /// </summary>
        public bool DeleteKey(string section, string key)
        {
            string allText = _AllText.Replace("\r\n", "\n");
            string[] items = allText.Split('\r', '\n');
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    string text = items[i].Replace("\t", string.Empty);
                    if (text.Equals(string.Format("[{0}]", section),
                        StringComparison.InvariantCultureIgnoreCase))
                    {
                        for (int j = i + 1; j < items.Length; j++)
                        {
                            text = items[j].Replace("\t", string.Empty);
                            if (text.StartsWith("[") && text.EndsWith("]"))
                            {
                                return false;
                            }
                            string[] item = text.Split('=');
                            if (item != null && item.Length >= 2)
                            {
                                item[0] = item[0].Trim();
                                if (item[0].Equals(key, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // Example: lines [A], x = 1, y = 2 with x at j = 1 give "[A]"
                                    // and "y = 2", rejoined as two lines.
                                    string textBefore = string.Join("\r\n", items, 0, j);
                                    string textAfter = string.Join("\r\n", items, j+1, items.Length-j-1);
                                    _AllText = textBefore+"\r\n"+textAfter;
                                    this.Commit();
                                    return true;
                                }
                            }
                        }
                        return false;
                    }
                }
                return false;
            }
            return false;
        }

        public bool DeleteSection(string section)
        {
            return DeleteSection(section, true);
        }

        /// <summary>
        /// Reads the file once, removes each named section from the buffer without saving, then
        /// writes once. Names that are not found are skipped, and a null array still rewrites the
        /// file with the text just read.
        /// </summary>
        public void DeleteSections(string[] sections)
        {
            Open();
            if (sections != null)
            { 
            
                foreach (string s in sections)
                {
                    DeleteSection(s, false);
                }

            }
            Commit();
        }

        // 指定是否立刻保存到文件中, 只在批量删除section时用
        bool DeleteSection(string section, bool isCommit)
        {
            string allText = _AllText.Replace("\r\n", "\n");
            string[] items = allText.Split('\r', '\n');
            int iLength = items.Length;
            if (items != null && iLength > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    string text = items[i].Replace("\t", string.Empty);
                    if (text.Equals(string.Format("[{0}]", section),
                        StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The loop runs to iLength inclusive; that last index is read as an empty
                        // line, so no out-of-range access occurs.
                        for (int j = i + 1; j <= iLength; j++)
                        {
                            text = j < iLength ? items[j].Replace("\t", string.Empty) : string.Empty;
                            // The section ends at the next header or at the end of the file.
                            if (j == iLength || (text.StartsWith("[") && text.EndsWith("]")))
                            {
                                // The header and every line below it, up to the next header, are
                                // removed. Example: deleting A from [A], x = 1, [B], y = 2 gives i
                                // = 0 and j = 2, so the text becomes an empty first part, CRLF,
                                // then [B] and y = 2, leaving one blank line at the top.
                                string textBefore = string.Join("\r\n", items, 0, i);
                                string textAfter = string.Join("\r\n", items, j, items.Length -j);
                                _AllText = textBefore+"\r\n"+textAfter;
                                if (isCommit)
                                    Commit();

                                return true;
                            }
                        }
                        return false;
                    }
                }    
                return false;
            }
            return false;
        }

        /// <summary>
        /// Refreshes the buffer from the file and returns header names in file order, duplicates
        /// included. Spaces and tabs are removed before the test, so "[ My Sec ]" is reported as
        /// "MySec". A missing file gives an empty list.
        /// </summary>
        public List<string> GetSections()
        {
            List<string> sectionNames = new List<string>();

            if (File.Exists(_FileName))
            {
                StreamReader sr = File.OpenText(_FileName);
                _AllText = sr.ReadToEnd();
                sr.Close();

                string allText = _AllText.Replace("\r\n", "\n");
                string[] items = allText.Split('\r', '\n');
                if (items != null && items.Length > 0)
                {
                    foreach (string item in items)
                    {
                        string sectionText  = item.Replace(" ", string.Empty).Replace("\t", string.Empty);
                        if (sectionText.StartsWith("[") && sectionText.EndsWith("]"))
                        {
                            sectionNames.Add(sectionText.TrimStart('[').TrimEnd(']'));
                        }
                    }
                }
            }
            return sectionNames;
        }

        /// <summary>
        /// Fills the writable public properties that carry iProfileBinding, from a section named
        /// after the runtime type, so a subclass uses its own section. Each property's current
        /// ToString is the default, so it must be non-null, and any missing key is written with
        /// that default. Enums parse by name or number, ignoring case. Strings pass through, and
        /// other types use their public static Parse(string); without one, null is passed to the
        /// setter.
        /// </summary>
        public virtual void Load()
        {
            Open();

            PropertyInfo[] ps = this.GetType().GetProperties();
            string section = this.GetType().Name;
            for (int i = 0; i < ps.Length; i++)
            {
                PropertyInfo p = ps[i];
                object[] attributes = p.GetCustomAttributes(typeof(iProfileBinding), true);
                if (attributes != null && attributes.Length > 0 && p.CanWrite)
                {
                    object v = p.GetValue(this, null);
                    string s = GetValueA(section, p.Name, v.ToString());

                    object parsedValue = null;
                    if (p.PropertyType.IsEnum)
                    {
                        parsedValue = Enum.Parse(p.PropertyType, s, true);
                        p.SetValue(this, parsedValue, null);
                    }
                    else if (p.PropertyType == typeof(string))
                    {
                        p.SetValue(this, s, null);
                    }
                    else
                    {
                        MethodInfo m = p.PropertyType.GetMethod(
                            "Parse", new Type[] { typeof(string) });
                        if (m != null)
                        {
                            parsedValue = m.Invoke(null, new object[] { s });
                        }
                        p.SetValue(this, parsedValue, null);
                    }
                }
            }
        }

        /// <summary>
        /// Enums are written as numbers through the "d" format, so a member with value 2 is stored
        /// as "2", which Enum.Parse in Load accepts. Each SetValue call reads and commits the file
        /// itself, and the closing Commit writes the buffer once more. Every bound property must be
        /// non-null.
        /// </summary>
        public virtual void Save()
        {
            Open();

            PropertyInfo[] ps = this.GetType().GetProperties();
            string section = this.GetType().Name;
            for (int i = 0; i < ps.Length; i++)
            {
                PropertyInfo p = ps[i];
                object[] attributes = p.GetCustomAttributes(typeof(iProfileBinding), true);
                if (attributes != null && attributes.Length > 0 && p.CanRead)
                {
                    if (p.PropertyType.IsEnum)
                    {
                        object o = p.GetValue(this, null);
                        Enum ee = o as Enum;
                        this.SetValue(section, p.Name, ee.ToString("d"));
                    }
                    else
                    {
                        object o = p.GetValue(this, null);
                        this.SetValue(section, p.Name, o.ToString());
                    }
                }
            }
            Commit();
        }

        /// <summary>
        /// Parses a semicolon-separated list of key=value pairs, with no file involved. Keys are
        /// trimmed and compared ignoring case, and the value keeps any later '='. For example,
        /// "Host=a; Port=80" with key "port" returns "80". Returns an empty string when no pair
        /// matches.
        /// </summary>
        public static string GetValueFrom(string text, string key)
        {
            string[] items = text.Split(';');
            for (int i = 0; i < items.Length; i++)
            {
                string[] item = items[i].Split('=');
                if (item != null && item.Length >= 2)
                {
                    item[0] = item[0].Trim();
                    if (item[0].Equals(key, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return string.Join("=", item, 1, item.Length - 1).Trim();
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Searches the instance's class and its base classes, so a contract on a base type also
        /// applies; returns null when none is found.
        /// </summary>
        static iProfileContractAttribute GetProfileContractAttribute(object instance)
        {
            object attribute = Attribute.GetCustomAttribute(instance.GetType(), typeof(iProfileContractAttribute), true);
            if (attribute == null) return null;
            return attribute as iProfileContractAttribute;
        }

        /// <summary>
        /// Visits every property, public or not, instance or static. A property is loaded only if
        /// it has iProfileKey, lacks iProfileIgnore and has a setter. The key attribute's Section
        /// overrides the inherited one and passes down to nested objects. Primitive, enum and
        /// string properties are parsed as in the instance Load, with missing keys written to the
        /// file; other types are descended into. The caller must have opened the profile.
        /// </summary>
        static object LoadFromProfile(object instance, iProfile profile, string defaultSection)
        {
            PropertyInfo[] ps = instance.GetType().GetProperties(BindingFlags.Instance | 
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            for (int i = 0; i < ps.Length; i++)
            {
                PropertyInfo p = ps[i];
                iProfileIgnoreAttribute ignoreAttr = Attribute.GetCustomAttribute(p, typeof(iProfileIgnoreAttribute), true) as iProfileIgnoreAttribute;
                if (ignoreAttr != null)
                    continue;
                
                iProfileKeyAttribute propAttr = Attribute.GetCustomAttribute(p, typeof(iProfileKeyAttribute), true) as iProfileKeyAttribute;
                if (propAttr == null || !p.CanWrite)
                    continue;

                string section = defaultSection;

                if (!string.IsNullOrEmpty(propAttr.Section))
                    section = propAttr.Section;
             
                // The current value supplies the default text and, for nested types, the object to
                // descend into, so it must be non-null. A null throws, and the public Load
                // overloads swallow the exception, leaving later properties unloaded.
                object v = p.GetValue(instance, null);
                if (IsCouldSaveToProfileType(p))
                {
                    string key = p.Name;
                    if (!string.IsNullOrEmpty(propAttr.Key))
                        key = propAttr.Key;

                    string s = profile.GetValueA(section, key, v.ToString());

                    object parsedValue = null;
                    if (p.PropertyType.IsEnum)
                    {
                        parsedValue = Enum.Parse(p.PropertyType, s, true);
                        p.SetValue(instance, parsedValue, null);
                    }
                    else if (p.PropertyType == typeof(string))
                    {
                        p.SetValue(instance, s, null);
                    }
                    else
                    {
                        MethodInfo m = p.PropertyType.GetMethod(
                            "Parse", new Type[] { typeof(string) });
                        if (m != null)
                        {
                            parsedValue = m.Invoke(null, new object[] { s });
                        }
                        p.SetValue(instance, parsedValue, null);
                    }
                }
                else
                {
                    // A struct arrives boxed, so the recursion edits that boxed copy, which must
                    // be assigned back; a class instance is edited in place.
                    if (p.PropertyType.IsValueType)
                    {
                        object loaded = LoadFromProfile(v, profile, section);
                        p.SetValue(instance, loaded, null);
                    }
                    else
                    {
                        LoadFromProfile(v, profile, section);
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Uses the same attribute and section rules as LoadFromProfile but requires a getter. Each
        /// profile.SetValue reads the file, edits the buffer and commits, so every key is saved as
        /// it is visited.
        /// </summary>
        static void SaveToProfile(object instance, iProfile profile, string defaultSection)
        {
            PropertyInfo[] ps = instance.GetType().GetProperties(BindingFlags.Instance | 
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            for (int i = 0; i < ps.Length; i++)
            {
                PropertyInfo p = ps[i];
                iProfileIgnoreAttribute ignoreAttr = Attribute.GetCustomAttribute(p, typeof(iProfileIgnoreAttribute), true) as iProfileIgnoreAttribute;
                if (ignoreAttr != null)
                    continue;

                iProfileKeyAttribute propAttr = Attribute.GetCustomAttribute(p, typeof(iProfileKeyAttribute), true) as iProfileKeyAttribute;
                if (propAttr == null || !p.CanRead)
                    continue;

                string section = defaultSection;
                if (!string.IsNullOrEmpty(propAttr.Section))
                    section = propAttr.Section;

                if (IsCouldSaveToProfileType(p))
                {
                    string key = p.Name;
                    if (!string.IsNullOrEmpty(propAttr.Key))
                        key = propAttr.Key;

                    if (p.PropertyType.IsEnum)
                    {
                        object o = p.GetValue(instance, null);
                        Enum ee = o as Enum;
                        profile.SetValue(section, key, ee.ToString("d"));
                    }
                    else
                    {
                        object o = p.GetValue(instance, null);
                        profile.SetValue(section, key, o.ToString());
                    }
                }
                else
                {
                    object o = p.GetValue(instance, null);
                    SaveToProfile(o, profile, section);
                }
            }
        }

        static bool IsCouldSaveToProfileType(PropertyInfo p)
        {
            // IsPrimitive covers bool, char and the integer and floating-point types but not
            // decimal or DateTime, so those are handled as nested objects.
            if (p.PropertyType.IsPrimitive || p.PropertyType.IsEnum ||
                p.PropertyType.FullName.Equals("System.String"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing for an empty file name or a type without iProfileContract. The contract's
        /// section, or else the type name, is the starting section, and the profile constructor
        /// creates the folder and file if needed. All exceptions are swallowed, so a failure part
        /// way leaves earlier properties loaded and the rest unchanged.
        /// </summary>
        public static void Load(string fileName, object instance)
        {
            try
            {
                if (string.IsNullOrEmpty(fileName))
                    return;
                iProfileContractAttribute contract = GetProfileContractAttribute(instance);
                if (contract != null)
                {
                    string section = contract.Section;
                    if (string.IsNullOrEmpty(section))
                        section = instance.GetType().Name;
                    iProfile profile = new iProfile(fileName);
                    profile.Open();
                    LoadFromProfile(instance, profile, section);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same steps with a caller-supplied profile; a null profile does nothing.
        /// </summary>
        public static void Load(iProfile profile, object instance)
        {
            try
            {
                iProfileContractAttribute contract = GetProfileContractAttribute(instance);
                if (contract != null && profile != null)
                {
                    string instanceName = instance.GetType().Name;
                    string section = contract.Section;
                    if (string.IsNullOrEmpty(section))
                        section = instanceName;
                    profile.Open();
                    LoadFromProfile(instance, profile, section);
                }
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Opens the file, saves every tagged property and commits. Empty paths and uncontracted
        /// types are ignored, and all errors are swallowed.
        /// </summary>
        public static void Save(string filePath, object instance)
        {
            try
            {
                if (string.IsNullOrEmpty(filePath))
                    return;
                iProfileContractAttribute contract = GetProfileContractAttribute(instance);
                if (contract != null)
                {
                    string section = contract.Section;
                    if (string.IsNullOrEmpty(section))
                        section = instance.GetType().Name;

                    iProfile profile = new iProfile(filePath);
                    profile.Open();
                    SaveToProfile(instance, profile, section);
                    profile.Commit();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// A null profile throws inside the try and is swallowed, so nothing is saved.
        /// </summary>
        public static void Save(iProfile profile, object instance)
        {
            try
            {
                iProfileContractAttribute contract = GetProfileContractAttribute(instance);
                if (contract != null)
                {
                    string section = contract.Section;
                    if (string.IsNullOrEmpty(section))
                        section = instance.GetType().Name;

                    profile.Open();
                    SaveToProfile(instance, profile, section);
                    profile.Commit();
                }
            }
            catch
            { }
        }
    }
}
