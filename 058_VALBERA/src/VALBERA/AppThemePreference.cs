namespace Valbera;

// Pure mapping between the stored preference strings and the Settings picker — no WinUI,
// no JSON.
internal static class AppThemePreference
{
    /// <summary>
    /// These strings are what gets stored. Renaming one would make existing saved values fall back
    /// to System.
    /// </summary>
    public const string System = "system";
    public const string Light  = "light";
    public const string Dark   = "dark";

    // Anything unrecognised — a value written by a future build, hand-edited JSON — is
    // treated as the system default rather than as light or dark.
    public static string Normalize(string? value) => value?.Trim().ToLowerInvariant() switch
    {
        Light => Light,
        Dark  => Dark,
        _     => System,
    };

    /// <summary>Capitalised label for compact chrome (tray menu). Uses the same <see cref="Normalize"/> rules.</summary>
    public static string ShortLabel(string? value)
    {
        return Normalize(value) switch
        {
            Light => "Light",
            Dark => "Dark",
            _ => "System",
        };
    }

    /// <summary>Combo labels and their backing values, in order.</summary>
    public static readonly IReadOnlyList<(string Value, string Label)> Choices = new[]
    {
        (System, "Follow Windows theme"),
        (Light,  "Light"),
        (Dark,   "Dark"),
    };

    /// <summary>
    /// The indices must follow the order of Choices: System 0, Light 1, Dark 2. Reordering Choices
    /// means changing this and FromIndex together.
    /// </summary>
    public static int IndexOf(string? value) =>
        Normalize(value) switch { Light => 1, Dark => 2, _ => 0 };

    /// <summary>
    /// Any other index maps to System, including -1 from a picker with nothing selected.
    /// </summary>
    public static string FromIndex(int index) => index switch
    {
        1 => Light,
        2 => Dark,
        _ => System,
    };
}
