using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;

namespace Valbera;

// Takes a pasted invite link, or reads one off a QR code through the camera, explains
// what it is and who it grants before anything commits, then redeems it.
public sealed partial class AcceptInviteDialog : ContentDialog
{
    private readonly Client client;
    private string? link;

    internal AcceptInviteDialog(Client client, string? prefill = null)
    {
        this.client = client;
        InitializeComponent();
        Scan.Accepts = InviteText.Link;
        Scan.PointAt = "Point the camera at the QR code of the invite.";
        Scan.NotAccepted = "That QR code is not a VALBERA invite.";
        // Setting the text raises TextChanged, so a scanned link goes through the same Preview
        // checks as a pasted one.
        Scan.Scanned += scanned => LinkBox.Text = scanned;

        // Closing by any route stops the camera; a dialog moving on while it is open
        // would otherwise leave the webcam running with nothing to see it.
        Closing += (_, _) => Scan.Stop();

        if (prefill is not null)
        {
            LinkBox.Text = prefill;
            Preview();
        }
    }

    internal bool IsAccepting { get; private set; }

    private void OnLinkChanged(object sender, TextChangedEventArgs e) => Preview();

    // Checking the link first means a bad one is explained before anyone has to type.
    // The accept button stays off until there is something genuine to accept, so a
    // stray click cannot redeem a link the inviter meant to send to someone else.
    private void Preview()
    {
        // Cleared first, so a link that stops parsing, or a preview that throws, leaves nothing
        // for OnAccept to redeem.
        link = null;
        IsPrimaryButtonEnabled = false;
        ErrorText.Visibility = Visibility.Collapsed;
        PreviewText.Visibility = Visibility.Collapsed;

        // The hint shows whatever was typed, the preview only what parses: the two
        // must not go out of step, or the hint could bless a link the preview refuses.
        var hint = LinkHint.ForInvite(LinkBox.Text);
        HintText.Text = hint ?? "";
        HintText.Visibility = hint is null ? Visibility.Collapsed : Visibility.Visible;

        var accepted = InviteText.Link(LinkBox.Text);
        if (accepted is null)
        {
            return;
        }

        try
        {
            var preview = ValberaFfiMethods.PreviewInvite(accepted);
            // ExpiresAt is in Unix seconds. Format "t" shows only the local time of day, not the
            // date.
            var expires = DateTimeOffset.FromUnixTimeSeconds((long)preview.ExpiresAt).LocalDateTime;
            PreviewText.Text = (preview.Group is { } group
                    ? $"An invite to the group “{group}”. "
                    : "A personal invite. ") +
                $"Expires {expires:t}.";
            PreviewText.Visibility = Visibility.Visible;

            var standing = InviteStanding.Of(() => client.IsIgnored(preview.InviterId));
            // The warning and the permission are separate, so a warning can show while Accept is
            // still enabled.
            if (standing.Warning is { } warning)
            {
                ErrorText.Text = warning;
                ErrorText.Visibility = Visibility.Visible;
            }
            if (standing.CanAccept)
            {
                link = accepted;
                IsPrimaryButtonEnabled = true;
            }
        }
        catch (System.Exception error)
        {
            ErrorText.Text = Valbera.ErrorText.For(error);
            ErrorText.Visibility = Visibility.Visible;
        }
    }

    private async void OnAccept(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // No approved link: keep the dialog open and do nothing.
        if (link is null)
        {
            args.Cancel = true;
            return;
        }

        // Cancel stays true while the redeem runs, so the dialog cannot close underneath it. It
        // turns false only on success, and Hide then closes the dialog.
        args.Cancel = true;
        Scan.Stop();
        // The deferral holds the button click open until the finally block completes it.
        var deferral = args.GetDeferral();
        IsAccepting = true;

        try
        {
            IsPrimaryButtonEnabled = false;
            Busy.IsIndeterminate = true;
            Busy.Visibility = Visibility.Visible;
            ErrorText.Visibility = Visibility.Collapsed;

            var name = NameBox.Text.Trim();
            // A blank or whitespace-only name is sent as null.
            await client.AcceptInvite(link, name.Length == 0 ? null : name);

            args.Cancel = false;
            Hide();
        }
        catch (System.Exception error)
        {
            ErrorText.Text = Valbera.ErrorText.For(error);
            ErrorText.Visibility = Visibility.Visible;
            // The link is still set, so re-enabling the button lets the user retry straight away.
            IsPrimaryButtonEnabled = true;
        }
        finally
        {
            Busy.IsIndeterminate = false;
            Busy.Visibility = Visibility.Collapsed;
            IsAccepting = false;
            deferral.Complete();
        }
    }
}
