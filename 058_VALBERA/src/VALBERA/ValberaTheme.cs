using System;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using Windows.UI.ViewManagement;

namespace Valbera;

/// <summary>
/// The design tokens' way in: a token's brush is looked up by its key in
/// the theme dictionary for the current theme and high-contrast state,
/// with [ResourceDictionary.TryGetValue] on each merged dictionary.
/// </summary>
internal static class ValberaTheme
{
    /// <summary>
    /// Starts the watch for the high-contrast setting and the system's own
    /// colour settings, once, from the UI thread. Without it a running
    /// process never learns the system theme changed.
    /// </summary>
    public static void Start()
    {
        try
        {
            var settings = accessibility = new AccessibilitySettings();
            // This is null off a UI thread. In that case the change callback enqueues nothing, and
            // HighContrastChanged is never raised.
            ui = DispatcherQueue.GetForCurrentThread();
            watch = new ContrastWatch(
                () => settings.HighContrast,
                _ => ui?.TryEnqueue(() => HighContrastChanged?.Invoke()));

            systemColors = new UISettings();
            // This event can fire off the UI thread, which is why the watch's callback goes
            // through the UI queue.
            systemColors.ColorValuesChanged += (_, _) => watch.Notify();
        }
        catch (Exception)
        {
            // Without the Windows settings services there is nothing to watch.
        }
    }

    /// <summary>
    /// Whether Windows is in high-contrast mode now. False when the
    /// setting cannot be read or the watch was never started.
    /// </summary>
    public static bool HighContrast
    {
        get
        {
            try
            {
                // Null until Start has succeeded.
                return accessibility?.HighContrast ?? false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Raised on the UI thread when the watch reports a change to a
    /// watched Windows setting.
    /// </summary>
    public static event Action? HighContrastChanged;

    /// <summary>
    /// The themed brush a token's role names, taken from the palette
    /// dictionary for the theme and high-contrast state.
    /// </summary>
    public static Brush Brush(string role, ElementTheme theme)
    {
        // Only Light selects the light palette; Default and Dark both take the other key.
        var key = ThemeName.For(theme == ElementTheme.Light, HighContrast);
        // The first merged dictionary holding the token wins. A missing token throws instead of
        // falling back, and a value that is not a Brush fails the cast.
        foreach (var dictionary in Application.Current.Resources.MergedDictionaries)
        {
            if (dictionary.ThemeDictionaries.TryGetValue(key, out var themed)
                && themed is ResourceDictionary palette
                && palette.TryGetValue("Valbera" + role + "Brush", out var value))
            {
                return (Brush)value;
            }
        }
        throw new InvalidOperationException($"No design token Valbera{role}Brush in {key}");
    }

    private static AccessibilitySettings? accessibility;
    private static UISettings? systemColors;
    private static ContrastWatch? watch;
    private static DispatcherQueue? ui;
}
