namespace Valbera;

/// <summary>The key of the theme dictionary a palette is looked up in.</summary>
internal static class ThemeName
{
    /// <summary>High contrast wins over the light or dark choice.</summary>
    public static string For(bool light, bool highContrast) =>
        highContrast ? "HighContrast" : light ? "Light" : "Dark";
}
