using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;

namespace Valbera;

/// <summary>
/// One inline warning line, hidden when empty.
/// </summary>
public sealed partial class WarningLine : UserControl
{
    public WarningLine()
        => InitializeComponent();

    /// <summary>Shows a human-readable version of <paramref name="error"/>.</summary>
    internal void Show(Exception? error)
        => Show(ErrorText.For(error));

    internal void Show(string? text)
    {
        Message.Text = text ?? "";
        // Collapsed, so an empty line takes no layout space. Whitespace-only text still counts as
        // a message and stays visible.
        Visibility = string.IsNullOrEmpty(text) ? Visibility.Collapsed : Visibility.Visible;
    }

    /// <summary>Hides the line.</summary>
    internal void Clear()
        => Show((string?)null);
}
