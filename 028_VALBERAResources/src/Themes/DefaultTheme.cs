/*
 * Defines a theme that passes its fixed name to the ThemeResource base.
 */
namespace VALBERA.Resources.Themes
{
    public class DefaultTheme : ThemeResource
    {
        public const string THEMENAME = "Default";

        public DefaultTheme() : base(THEMENAME)
        {
        }
    }
}
