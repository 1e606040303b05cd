/*
 * Lets the user paste a re-add link, checks it with the client, shows who asked and for which
 * group, and on confirmation asks the client to use the code, then reports how it ended. A
 * ReaddUse object holds the step of the attempt. Each handler moves it forward and then calls
 * Render, which sets every panel, text and button from that step, the last check's summary and any
 * error message. Closing the dialog hands the attempt to use.Close.
 */
using System;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;

namespace Valbera;

public sealed partial class ReaddUseDialog : ContentDialog
{
    private readonly Client client;
    /// <summary>
    /// Result of the last successful check; null before any check, after a failed one, or once the
    /// box holds no link.
    /// </summary>
    private ReaddCodeSummary? summary;
    /// <summary>
    /// Error text for the user; Render shows it unless the attempt is Done with an end to describe.
    /// </summary>
    private string? message;

    /// <summary>The contact's name for a user ID, or null when there is none.</summary>
    private string? ContactName(string userId)
    {
        try
        {
            // Any failure while reading contacts counts as no name, so Asker falls back to the
            // user ID.
            return client.Contacts().FirstOrDefault(contact => contact.Id == userId)?.Name;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private string Asker(ReaddCodeSummary code) => ReaddWording.Asker(code.UserId, ContactName);

    private readonly ReaddUse use = new();

    internal ReaddUseDialog(Client client, string? link)
    {
        this.client = client;
        // Must run before the named controls below are touched.
        InitializeComponent();

        Title = "Use a re-add code";
        LinkBox.Header = "Re-add code";
        LinkBox.PlaceholderText = "valbera://readd/…";
        TitleText.Text = "Add this device again?";
        DisclosureText.Text = "Confirming connects your device to theirs. They will learn your "
            + "user ID, your device and its network address, though they may not be one of your "
            + "contacts, and the group will see a change that adds them again.";
        WaitingText.Text = "Waiting for their device…";

        // Closing the dialog ends the attempt.
        Closing += delegate
        {
            WaitingProgress.IsActive = false;
            // Passes CancelTheUse as the way to end the device's side of the attempt.
            use.Close(CancelTheUse);
        };

        // As with clearing the box, setting the text runs OnTyped, so a link passed in is checked
        // at once; null becomes an empty box.
        LinkBox.Text = link ?? "";
        // Sets the buttons and panels even when no text change fires.
        Render();
    }

    /// <summary>Ends the attempt on the device's side.</summary>
    private void CancelTheUse()
    {
        client.CancelUseReaddCode();
    }

    /// <summary>True while the device is holding an attempt.</summary>
    internal bool Busy => use.Step == ReaddUseStep.Connecting;

    private void OnTyped(object sender, TextChangedEventArgs e)
    {
        // Once an attempt is under way, edits are ignored; Render also disables the box.
        if (!use.Editable)
        {
            return;
        }

        var link = LaunchLink.ReaddLinkIn(LinkBox.Text);
        switch (link)
        {
            // No link in the box resets the attempt, the summary and the message.
            case null:
                use.Clear();
                summary = null;
                message = null;
                break;
            // Re-checks only when the link differs from the one use already holds and use.Begin
            // accepts it, so re-pasting the same link does nothing.
            case var typed when typed != use.Link && use.Begin(typed):
                Check(typed);
                break;
        }
        Render();
    }

    /// <summary>Checks the link without writing anything.</summary>
    private void Check(string link)
    {
        // Cleared first so a failed check leaves no earlier summary on screen.
        summary = null;
        message = null;
        try
        {
            summary = client.CheckReaddCode(link);
            // Reached only if CheckReaddCode returned without throwing.
            use.Checked(link);
        }
        catch (Exception error)
        {
            use.CheckFailed(link, ReaddMapping.Failure(error));
            message = ErrorText.For(error);
        }
    }

    private async void OnPrimary(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // Keep the dialog open.
        args.Cancel = true;

        // Primary acts only in Confirming, Refused and Done; in other steps the click does
        // nothing.
        switch (use.Step)
        {
            case ReaddUseStep.Confirming:
                await Connect();
                break;
            case ReaddUseStep.Refused or ReaddUseStep.Done:
                // Retry may leave use in a step other than Idle, where a code is typed in. Only in
                // Idle are the box and summary cleared. Clearing the box also runs OnTyped, which
                // clears use.
                use.Retry();
                if (use.Step == ReaddUseStep.Idle)
                {
                    // Start from an empty box.
                    summary = null;
                    LinkBox.Text = "";
                }
                // Cleared in either case so an old error doesn't follow the retry.
                message = null;
                Render();
                break;
        }
    }

    private async System.Threading.Tasks.Task Connect()
    {
        // A null attempt means use refused to confirm, and nothing is sent.
        if (use.Confirm() is not { } attempt)
        {
            return;
        }
        message = null;
        // Renders before the await so the waiting panel and Cancel button show while the device
        // works.
        Render();

        try
        {
            var outcome = await client.UseReaddCode(attempt.Link);
            // The result goes back with the attempt's Id, since Cancel or closing may have run
            // during the await.
            use.Finished(attempt.Id, ReaddMapping.End(outcome));
        }
        catch (Exception error)
        {
            use.UseRefused(attempt.Id, ReaddMapping.Failure(error));
            // Shows the error only if use actually moved to Refused, for example not after the
            // attempt was cancelled meanwhile.
            if (use.Step == ReaddUseStep.Refused)
            {
                message = ErrorText.For(error);
            }
        }
        Render();
    }

    private void OnSecondary(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        args.Cancel = true;
        // The device is told to stop only when use accepted the cancel.
        if (use.Cancel())
        {
            try
            {
                client.CancelUseReaddCode();
            }
            catch (Exception error)
            {
                message = ErrorText.For(error);
            }
        }
        Render();
    }

    private void Render()
    {
        var step = use.Step;

        // The summary shows only from Confirming on, not while a link is still being typed or
        // checked.
        SummaryPanel.Visibility = Show(summary is not null
            && step is ReaddUseStep.Confirming or ReaddUseStep.Connecting or ReaddUseStep.Refused or ReaddUseStep.Done);
        if (summary is { } code)
        {
            GroupText.Text = ReaddWording.GroupLine(code.Name);
            WhoText.Text = ReaddWording.WhoAsksLine(Asker(code));
            IdText.Text = ReaddWording.IdLine(code.UserId);
            // ExpiresAt is Unix seconds; it is turned into local time and shown in short time
            // format.
            var ends = DateTimeOffset.FromUnixTimeSeconds((long)code.ExpiresAt).LocalDateTime;
            EndsText.Text = ReaddWording.EndsAt(ends.ToString("t"));
        }

        var waiting = step == ReaddUseStep.Connecting;
        WaitingPanel.Visibility = Show(waiting);
        WaitingProgress.IsActive = waiting;

        LinkBox.IsEnabled = use.Editable;

        // A finished attempt is described by its end and the asker; otherwise the stored message
        // is shown.
        string? text = step == ReaddUseStep.Done && use.End is { } end && summary is { } added
            ? ReaddWording.Outcome(end, Asker(added))
            : message;
        MessageText.Text = text ?? "";
        MessageText.Visibility = Show(!string.IsNullOrEmpty(text));

        (string primary, bool primaryOn) = step switch
        {
            ReaddUseStep.Confirming => ("Add them again", true),
            ReaddUseStep.Done when use.End == ReaddEnd.Added => ("", false),
            ReaddUseStep.Done => ("Try again", true),
            ReaddUseStep.Refused => ("Try again", true),
            _ => ("", false),
        };
        // An empty text hides the primary button, as after a successful add where there is nothing
        // to retry.
        PrimaryButtonText = primary;
        IsPrimaryButtonEnabled = primaryOn;
        // Cancel is offered only while connecting.
        SecondaryButtonText = step == ReaddUseStep.Connecting ? "Cancel" : "";
        // The close button reads Done only once the device was added.
        CloseButtonText = use.End == ReaddEnd.Added ? "Done" : "Cancel";
    }

    private static Visibility Show(bool visible) => visible ? Visibility.Visible : Visibility.Collapsed;
}
