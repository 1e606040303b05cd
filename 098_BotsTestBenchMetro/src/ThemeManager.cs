using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Bots.TestBench.Metro
{
    /// <summary>
    /// A base theme (light or dark colours) held in this assembly's Styles/Accents folder.
    /// </summary>
    public class AppTheme
    {
        public AppTheme(string name, Uri source)
        {
            Name = name;
            Source = source;
        }

        public string Name { get; private set; }

        public Uri Source { get; private set; }
    }

    /// <summary>
    /// An accent colour set held in this assembly's Styles/Accents folder.
    /// </summary>
    public class Accent
    {
        public Accent(string name, Uri source)
        {
            Name = name;
            Source = source;
        }

        public string Name { get; private set; }

        public Uri Source { get; private set; }
    }

    public static class ThemeManager
    {
        private const string AccentsFolder = "pack://application:,,,/Bots.TestBench.Metro;component/Styles/Accents/";

        public static readonly IList<AppTheme> AppThemes = new List<AppTheme>
        {
            new AppTheme("BaseLight", new Uri(AccentsFolder + "BaseLight.xaml"))
        };

        public static readonly IList<Accent> Accents = new List<Accent>
        {
            new Accent("Blue", new Uri(AccentsFolder + "Blue.xaml"))
        };

        /// <summary>
        /// Replaces the application's merged theme and accent dictionaries by the given ones.
        /// </summary>
        public static void ChangeAppStyle(Application application, Accent accent, AppTheme theme)
        {
            if (application == null) throw new ArgumentNullException("application");
            var merged = application.Resources.MergedDictionaries;
            Replace(merged, AppThemes.Select(t => t.Source), theme.Source);
            Replace(merged, Accents.Select(a => a.Source), accent.Source);
        }

        private static void Replace(ICollection<ResourceDictionary> merged, IEnumerable<Uri> family, Uri wanted)
        {
            var sources = family.Select(u => u.OriginalString).ToList();
            var old = merged.Where(d => d.Source != null && sources.Contains(d.Source.OriginalString)).ToList();
            if (old.Count == 1 && old[0].Source.OriginalString == wanted.OriginalString)
            {
                return;
            }
            foreach (var d in old)
            {
                merged.Remove(d);
            }
            merged.Add(new ResourceDictionary { Source = wanted });
        }
    }
}
