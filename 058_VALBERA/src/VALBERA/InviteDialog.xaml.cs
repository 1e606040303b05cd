using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using System;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>A modal dialog that creates an invite and turns it into a link.</summary>
public sealed partial class InviteDialog : ContentDialog
{
    private readonly Client client;

    // This is the link joined with the page, in the form to share rather than
    // the form to scan. Kept while the page is shown, for Copy.
    private string? shareText;

    internal InviteDialog(Client client)
    {
        this.client = client;
        InitializeComponent();
    }

    private async void OnCreate(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // Cancelling keeps the dialog open; the deferral holds it while the
        // invite is made.
        args.Cancel = true;
        var deferral = args.GetDeferral();
        try
        {
            IsPrimaryButtonEnabled = false;
            ErrorText.Visibility = Visibility.Collapsed;

            var name = NameBox.Text.Trim();
            // The combo box items must stay in the same order as InviteLifetimes.Minutes, because
            // the selected index picks the lifetime directly. The default index 1 gives 15
            // minutes.
            var lifetime = InviteLifetimes.Minutes[MinutesBox.SelectedIndex];

            // Mention the router only while making this invite is actually
            // waiting on one.
            if (client.PortMapping() &&
                client.PortMappingState() is PortMappingState.Asking asking)
            {
                RouterNote.Text = ServerWording.Label(asking);
                RouterNote.Visibility = Visibility.Visible;
            }

            // A name that is empty after trimming is sent as null, not as an empty string.
            var invite = await client.CreateInvite(name.Length == 0 ? null : name, lifetime);

            shareText = InviteText.Share(invite.Uri);

            LinkText.Text = invite.Uri;
            Code.Show(invite.Uri, "QR code of the invite link. Scan it with a phone running VALBERA to accept the invite.");

            // ExpiresAt is in Unix seconds. "t" shows it as a short local time for the note.
            var expiresAt = DateTimeOffset.FromUnixTimeSeconds((long)invite.ExpiresAt).LocalDateTime;
            KeepOpenNote.Text = InviteText.KeepOpen;
            ShownNote.Text = InviteText.SharedNote(expiresAt.ToString("t"));
            SameNetworkNote.Text = InviteText.SameNetworkOnly;
            SameNetworkNote.Visibility = invite.RelayPlacesFull ? Visibility.Visible : Visibility.Collapsed;

            FormPanel.Visibility = Visibility.Collapsed;
            ShownPanel.Visibility = Visibility.Visible;
            // An empty PrimaryButtonText hides the primary button, so Create can't run a second
            // time while the invite is shown.
            PrimaryButtonText = "";
            CloseButtonText = "Done";
        }
        catch (Exception e)
        {
            // The reason, and what to do about it, is in the text.
            RouterNote.Visibility = Visibility.Collapsed;
            ErrorText.Text = Valbera.ErrorText.For(e);
            ErrorText.Visibility = Visibility.Visible;
            // Enabling the button again lets the user retry after reading the error.
            IsPrimaryButtonEnabled = true;
        }
        finally
        {
            // The deferral is completed in finally, so a failure doesn't leave the dialog held.
            deferral.Complete();
        }
    }

    private void OnCopy(object sender, RoutedEventArgs e)
    {
        // Copy does nothing until an invite has been made.
        if (shareText is null) return;
        var data = new Windows.ApplicationModel.DataTransfer.DataPackage();
        data.SetText(shareText);
        Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(data);
        // Say so where it was asked for, rather than only in a status line
        // that scrolled out of view before anyone read it.
        CopyButton.Content = "Copied";
    }
}
