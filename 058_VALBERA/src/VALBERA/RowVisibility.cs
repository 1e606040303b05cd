using Microsoft.UI.Xaml;

namespace Valbera;

// A panel's visibility from whether it is shown.
internal static class RowVisibility
{
    /// <summary>
    /// Collapsed takes the panel out of layout, so it uses no space while not shown.
    /// </summary>
    public static Visibility Of(bool shown) =>
        shown ? Visibility.Visible : Visibility.Collapsed;
}
