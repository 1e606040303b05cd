using VALBERA.Resources;

namespace VALBERA.Windows.Forms.Extensions
{
    /// <summary>
    /// "key".GetString(): the key's text in the current language.
    /// </summary>
    public static class StringExtensions
    {
        public static string GetString(this string key)
        {
            return StringsManager.GetString(key);
        }
    }
}
