using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;
using Windows.UI.Text;

namespace Valbera;

/// <summary>
/// Shows the safety number shared with a contact, as digits and as a QR
/// code, and lets the person mark the contact verified once they have
/// compared it. Marking is done only here, by the person themselves.
/// The wording lives in <see cref="SafetyWording"/>; this only lays it out.
/// </summary>
public sealed partial class SafetyNumberDialog : ContentDialog
{
    private readonly Client client;
    private readonly string contactId;
    private readonly string contactName;
    private bool verified;

    internal SafetyNumberDialog(Client client, Contact contact)
    {
        this.client = client;
        contactId = contact.Id;
        contactName = contact.Name;
        verified = contact.Verified;
        InitializeComponent();
        Title = "Safety number with " + contact.Name;
        OwnershipText.Text = SafetyWording.Ownership;
        Instructions.Text = SafetyWording.Instructions(contact.Name);
        // The mark has to follow a light/dark or high contrast switch made
        // while this is open.
        ActualThemeChanged += (_, _) => RenderMark();
        // HighContrastChanged is a static event, so the handler has to come off when the dialog
        // closes. Otherwise the closed dialog would be kept alive and keep being redrawn.
        ValberaTheme.HighContrastChanged += RenderMark;

        Closed += (_, _) => ValberaTheme.HighContrastChanged -= RenderMark;

        try
        {
            var number = client.SafetyNumber(contactId);
            NumberText.Text = SafetyWording.Rows(number);
            AutomationProperties.SetName(NumberText, SafetyWording.Spoken(number));
            Code.Show(SafetyWording.QrPayload(number), SafetyWording.QrName(contact.Name));
        }
        catch (Exception e)
        {
            // Without a number there is nothing to compare, so the digits and QR code are hidden
            // and only the error shows.
            NumberPanel.Visibility = Visibility.Collapsed;
            ShowError(e);
        }

        RenderMark();
    }

    /// <summary>
    /// Draws the mark, its explanation and the button for the current
    /// state and theme.
    /// </summary>
    private void RenderMark()
    {
        MarkIcon.Glyph = SafetyWording.MarkGlyph(verified);
        MarkText.Text = SafetyWording.DetailStatusText(verified);
        MarkExplanationText.Text = SafetyWording.DetailExplanation(verified, contactName);
        var brush = ValberaTheme.Brush(SafetyWording.MarkRole(verified), ActualTheme);
        MarkIcon.Foreground = brush;
        MarkText.Foreground = brush;
        MarkButton.Content = SafetyWording.ButtonText(verified);
        MarkButton.Style = verified
            ? null
            : (Style)Application.Current.Resources["AccentButtonStyle"];
    }

    private void OnMark(object sender, RoutedEventArgs e)
    {
        try
        {
            // The flag changes only after the client accepts the change. A failed call leaves the
            // mark as it was and shows the error instead.
            var next = !verified;
            client.SetContactVerified(contactId, next);
            verified = next;
            ErrorText.Visibility = Visibility.Collapsed;
        }
        catch (Exception error)
        {
            ShowError(error);
        }

        // Redrawn after a failure too, so the mark and button show the flag as it now stands.
        RenderMark();
    }

    private void ShowError(Exception error)
    {
        ErrorText.Text = Valbera.ErrorText.For(error);
        ErrorText.Visibility = Visibility.Visible;
    }
}
