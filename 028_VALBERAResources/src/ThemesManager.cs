/*
 * Exposes ThemeResourceManager.CurrentThemeResource through a static read-only property, reading
 * it again on each access.
 */
using VALBERA.Resources.Themes;

namespace VALBERA.Resources
{
    public class ThemesManager
    {
        public static ThemeResource Theme
        {
            get { return ThemeResourceManager.CurrentThemeResource; }
        }
    }
}
