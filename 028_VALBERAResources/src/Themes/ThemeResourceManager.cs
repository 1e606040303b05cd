using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace VALBERA.Resources.Themes
{
    /// <summary>
    /// Holds the current theme. Themes are the ThemeResource classes of the loaded assemblies,
    /// found by their name; images are read from "themes\&lt;theme name&gt;\&lt;key&gt;.png" beside the
    /// program, and a key with no file gets a blank placeholder bitmap.
    /// </summary>
    public static class ThemeResourceManager
    {
        private static readonly object locker = new object();
        private static readonly Dictionary<string, Image> images = new Dictionary<string, Image>();
        private static string currentThemeName = DefaultTheme.THEMENAME;
        private static ThemeResource currentThemeResource;

        /// <summary>
        /// The folder the theme folders are under.
        /// </summary>
        public static readonly string ThemeRootPath = Path.Combine(
            Path.GetDirectoryName(typeof(ThemeResourceManager).Assembly.Location), "themes");

        /// <summary>
        /// Name of the current theme; an unknown name leaves the current theme as it is.
        /// </summary>
        public static string CurrentThemeName
        {
            get { return currentThemeName; }
            set
            {
                lock (locker)
                {
                    if (string.IsNullOrEmpty(value) || (currentThemeResource != null && currentThemeResource.ThemeName == value))
                        return;
                    ThemeResource theme = CreateTheme(value);
                    if (theme == null)
                        return;
                    currentThemeName = value;
                    currentThemeResource = theme;
                    images.Clear();
                }
            }
        }

        /// <summary>
        /// The current theme's colours and fonts.
        /// </summary>
        public static ThemeResource CurrentThemeResource
        {
            get
            {
                lock (locker)
                {
                    if (currentThemeResource == null)
                        currentThemeResource = CreateTheme(currentThemeName) ?? new DefaultTheme();
                    return currentThemeResource;
                }
            }
        }

        /// <summary>
        /// The current theme's image for a key such as "General.Home".
        /// </summary>
        public static Image GetImage(string key)
        {
            lock (locker)
            {
                Image image;
                if (!images.TryGetValue(key, out image))
                {
                    string file = Path.Combine(Path.Combine(ThemeRootPath, currentThemeName), key + ".png");
                    image = File.Exists(file) ? (Image)new Bitmap(file) : new Bitmap(1, 1);
                    images[key] = image;
                }
                return image;
            }
        }

        private static ThemeResource CreateTheme(string themeName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type type in types)
                {
                    if (type == null || type.IsAbstract || !typeof(ThemeResource).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                        continue;
                    var theme = (ThemeResource)Activator.CreateInstance(type);
                    if (theme.ThemeName == themeName)
                        return theme;
                }
            }
            return null;
        }
    }
}
