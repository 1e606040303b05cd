using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.UI.Components.Components;
using SelreFen.Resources.Strings;

namespace VALBERA.UI.Setup.Personalization
{
    /// <summary>
    /// 语言设置窗口: the languages that have a file in the program's lang folder, by their own
    /// names, the current one checked. A tap on one makes it the program's language and saves it
    /// in the system settings.
    /// </summary>
    public class LanguageForm : RadioListForm
    {
        private readonly List<string> languages;

        public LanguageForm()
            : this(FindLanguages())
        {
        }

        private LanguageForm(List<string> languages)
            : base(StringsManager.GetString("Language"), Names(languages), languages.IndexOf(Helper.GetCurrentLanguageName()), true)
        {
            this.languages = languages;
        }

        /// <summary>
        /// The names of the language files, e.g. "en-US" for lang\en-US.xml, in order.
        /// </summary>
        private static List<string> FindLanguages()
        {
            List<string> names = new List<string>();
            if (Directory.Exists(StringsManager.LangRootPath))
                foreach (string file in Directory.GetFiles(StringsManager.LangRootPath, "*.xml"))
                    names.Add(Path.GetFileNameWithoutExtension(file));
            names.Sort(StringComparer.OrdinalIgnoreCase);
            return names;
        }

        private static RadioListItem[] Names(List<string> languages)
        {
            RadioListItem[] items = new RadioListItem[languages.Count];
            for (int i = 0; i < languages.Count; i++)
            {
                StringResource resource = StringsManager.LoadStringResourceInfo(languages[i]);
                string name = resource != null && !string.IsNullOrEmpty(resource.NativeName) ? resource.NativeName : languages[i];
                items[i] = new RadioListItem(name, i);
            }
            return items;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult == DialogResult.OK && SelectedIndex >= 0)
            {
                string language = languages[SelectedIndex];
                StringsManager.SetCurrentLanguage(language);
                Helper.SetCurrentLanguageName(language);
            }
            base.OnClosing(e);
        }
    }
}
