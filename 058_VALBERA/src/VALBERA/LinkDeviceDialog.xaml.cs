/*
 * Shows the device-linking conversation on screen while LinkFlow holds its stage. The constructor
 * checks whether an unsettled move to a new phone blocks linking. OnShowLink asks the core for an
 * offer and passes the answer or refusal to the flow. Core events come in through Handle, and the
 * dialog redraws only when the stage changes. At the comparison step, confirming takes a Windows
 * Hello check before ConfirmLink, and closing the dialog cancels a link that is still cancellable.
 * The flow, the countdown timer and the one-time Hello check flag are shared by all the handlers.
 */
using System;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Automation;
using uniffi.valbera_ffi;

namespace Valbera
{
    // Linking a device is a conversation with the core. This dialog shows
    // each step; the decisions are in LinkFlow.
    public sealed partial class LinkDeviceDialog : ContentDialog
    {
        /// <summary>
        /// The only record of where linking stands; Render and the button handlers read the stage
        /// from here and keep none of their own.
        /// </summary>
        private readonly LinkFlow flow = new();
        private readonly Client client;
        private readonly Func<nint> windowHandle;
        private readonly DispatcherQueueTimer tick;
        /// <summary>
        /// Set on the first comparison render, so the Hello availability check runs at most once,
        /// even though Render calls ShowComparison again on reaching Finishing.
        /// </summary>
        private bool helloChecked;

        internal bool Cancellable => flow.Cancellable;

        /// <summary>
        /// Index 1 of ModeChoice is taken to mean replacing, so reordering its items swaps what
        /// each choice does.
        /// </summary>
        private bool ReplacesPhone => ModeChoice.SelectedIndex == 1;

        internal LinkDeviceDialog(Client client, Func<nint> windowHandle)
        {
            this.client = client;
            this.windowHandle = windowHandle;
            InitializeComponent();
            AddChoice.Content = "Add a device";
            ReplaceChoice.Content = "Replace my phone";
            ModeChoice.SelectionChanged += (_, _) => ShowChoiceHelp();
            CopyButton.Content = "Copy link";
            OfferHelp.Text = "On the new device, choose Link to an existing identity, and scan this code or paste the link. Both devices need to be on the same Wi-Fi, unless this PC has a relay set up.";
            CompareTitle.Text = "Is this your new device?";
            CompareHelp.Text = "Check that the same six digits are on the new device.";
            MatchButton.Content = "The codes match";
            MismatchButton.Content = "They don't match";
            GiveUpButton.Content = "That device is gone";
            // Fills the help text for the initial selection, because SelectionChanged has not
            // fired yet.
            ShowChoiceHelp();

            // The offer counts down on-screen. Nothing ticks once the window has gone.
            tick = DispatcherQueue.GetForCurrentThread().CreateTimer();
            // The label only needs coarse refreshing, and ShowValidity recomputes from the current
            // clock each time, so it does not drift between ticks.
            tick.Interval = TimeSpan.FromSeconds(15);
            tick.Tick += (_, _) => ShowValidity();
            Closing += OnClosing;
            // Wrapped in Run because the client call can throw; if it does, the blocked panel and
            // primary button keep their previous state.
            Run(ShowBlock);
        }

        private void ShowChoiceHelp()
        {
            ChoiceHelp.Text = ReplacesPhone
                ? "Replace my phone moves your identity to the new phone. This PC stays your main device until the new one has your contacts, then becomes a secondary."
                : "Add a device keeps your identity on this PC. The new device is linked as a secondary.";
        }

        // While a move to a new phone is unsettled, no device can be linked.
        private void ShowBlock()
        {
            // When blocked, the primary button is disabled so "Show link" cannot start an offer.
            var blocked = client.MoveUnsettled();
            BlockedPanel.Visibility = blocked ? Visibility.Visible : Visibility.Collapsed;
            BlockedText.Text = "Your move to a new phone is not finished. Until it finishes, or you say that device is gone, this PC doesn't add contacts or start conversations, and links no device.";
            IsPrimaryButtonEnabled = !blocked;
        }

        /// <summary>
        /// Set only when OnGiveUp succeeds; stays null otherwise.
        /// </summary>
        internal uniffi.valbera_ffi.RootKeyNotice Notice { get; private set; }

        internal void Handle(Event e)
        {
            // Redraws only on a stage change, so events the flow ignores, such as a request
            // outside Offering, redraw nothing. MoveSettled leaves the stage alone, yet it can
            // lift the block.
            var before = flow.Stage;
            flow.Handle(e);
            if (flow.Stage != before) Render();
            else if (e is Event.MoveSettled) Run(ShowBlock);
        }

        private async void OnShowLink(
            ContentDialog sender, ContentDialogButtonClickEventArgs args)
        {
            // Cancel the close; the dialog stays up for the comparison step.
            args.Cancel = true;
            // The deferral keeps the dialog waiting through the await; the finally completes it on
            // every path, including the early return.
            var deferral = args.GetDeferral();
            try
            {
                // Off while awaiting, so a second press cannot start a second offer.
                IsPrimaryButtonEnabled = false;
                // Read before the await, so a selection change during the request does not alter
                // what the flow records.
                var replacing = ReplacesPhone;
                try
                {
                    var offer = await client.StartLinkOffer(replacing);
                    flow.Offered(offer, replacing);
                }
                catch (FfiException.LinkFailed ex)
                {
                    // The user sees why, instead of a button that seems to do nothing.
                    flow.Refused(ex.failure);
                }
                catch (FfiException.NotMainDevice)
                {
                    // Mapped to a LinkFailure so it gets its wording from LinkWording.Failure like
                    // the other refusals.
                    flow.Refused(new LinkFailure.NotMainDevice());
                }
                catch (FfiException.LinkInProgress)
                {
                    flow.RefusedWith("Linking a device is already under way.");
                }
                catch (Exception ex)
                {
                    // Any other error leaves the stage at Choosing and re-enables the button to
                    // try again; the return skips Render, which at Choosing would collapse
                    // ResultText and hide this message.
                    ResultText.Text = ErrorText.For(ex);
                    ResultText.Visibility = Visibility.Visible;
                    IsPrimaryButtonEnabled = true;
                    return;
                }
                Render();
            }
            finally
            {
                deferral.Complete();
            }
        }

        private void Render()
        {
            ChoosePanel.Visibility = Shown(flow.Stage == LinkStage.Choosing);
            OfferPanel.Visibility = Shown(flow.Stage == LinkStage.Offering);
            ComparePanel.Visibility = Shown(flow.Stage is LinkStage.Confirming or LinkStage.Finishing);
            ResultText.Visibility = Shown(flow.Stage is LinkStage.Linked or LinkStage.Failed);
            // Result is null until a refusal or a LinkEnded event sets it.
            ResultText.Text = flow.Result ?? "";

            // An empty text hides the primary button; only the Choosing case below gives it a
            // label.
            PrimaryButtonText = "";
            // Finishing falls to "Close" because the link is already confirmed and closing no
            // longer cancels it.
            CloseButtonText = flow.Stage switch
            {
                LinkStage.Offering or LinkStage.Confirming => "Stop linking",
                LinkStage.Linked or LinkStage.Failed => "Done",
                _ => "Close",
            };

            switch (flow.Stage)
            {
                case LinkStage.Choosing:
                    PrimaryButtonText = "Show link";
                    break;
                case LinkStage.Offering:
                    ShowOffer();
                    break;
                case LinkStage.Confirming:
                case LinkStage.Finishing:
                    ShowComparison();
                    break;
                // Reached for Linked and Failed: the countdown stops, and the block is checked
                // again for the next attempt.
                default:
                    tick.Stop();
                    Run(ShowBlock);
                    break;
            }
        }

        private void ShowOffer()
        {
            var offer = flow.Offer;
            OfferText.Text = offer.Uri;
            Code.Show(offer.Uri, "QR code of the link. Scan it with the new device running VALBERA to link it.");
            // Shown only when the core says the relay has no places left.
            SameNetworkNote.Text = "Without a relay, this may only work on the same network as this device: your open invites and device links use up the places for the relay. Close one, or wait for it to end, to make one that also works from another network.";
            // The note appears only when the offer reports that the relay places are full.
            SameNetworkNote.Visibility = offer.RelayPlacesFull ? Visibility.Visible : Visibility.Collapsed;
            // Filled at once rather than waiting the first 15 seconds for a tick.
            ShowValidity();
            tick.Start();
        }

        /// <summary>
        /// Reads flow.Offer, so it is valid only after Offered; the timer is started only from
        /// ShowOffer.
        /// </summary>
        private void ShowValidity() =>
            ValidityText.Text = LinkWording.OfferValidity(
                flow.Offer.ExpiresAt, DateTimeOffset.UtcNow.ToUnixTimeSeconds());

        private async void ShowComparison()
        {
            // A device has answered, so the offer's countdown no longer matters.
            tick.Stop();
            DeviceName.Text = flow.Name;
            CodeText.Text = flow.Code;
            // Screen readers hear the code through SpokenCode rather than the raw digits.
            AutomationProperties.SetName(CodeText, "Code: " + LinkWording.SpokenCode(flow.Code));
            var route = LinkWording.RouteNote(flow.Path);
            RouteNote.Text = route ?? "";
            RouteNote.Visibility = Shown(route != null);
            // At Finishing the match has already been confirmed, so both answer buttons stay
            // disabled.
            var finishing = flow.Stage == LinkStage.Finishing;
            MatchButton.IsEnabled = MismatchButton.IsEnabled = !finishing;
            // Focus lands on the mismatch button, so a key press acts on that button rather than
            // on the match button.
            if (!finishing) MismatchButton.Focus(FocusState.Programmatic);

            // Unasked until something is there to answer: asking on arrival found a
            // dialog with no code in it.
            if (!helloChecked)
            {
                helloChecked = true;
                // A note appears only when the gate is NotAvailable; a Failed gate shows nothing
                // here, and OnMatch still tries Verify.
                ShowConsentNote(LinkConsent.BeforeAsking(await WindowsHello.Gate()));
            }
        }

        private void ShowConsentNote(string note)
        {
            ConsentNote.Text = note ?? "";
            ConsentNote.Visibility = Shown(note != null);
        }

        private async void OnMatch(object sender, RoutedEventArgs e)
        {
            // Ignores clicks once the flow has moved past Confirming.
            if (flow.Stage != LinkStage.Confirming) return;
            // Disabled while the Hello prompt is up, so a second click cannot open a second
            // prompt.
            MatchButton.IsEnabled = MismatchButton.IsEnabled = false;
            try
            {
                // windowHandle is called now, so the prompt gets the window's current handle.
                var outcome = await WindowsHello.Verify(
                    LinkWording.AuthenticationReason(flow.Name, flow.ReplacesPhone), windowHandle());
                var step = LinkConsent.Decide(outcome);
                // If Verified arrives while Confirming, the link is confirmed. If Cancelled
                // arrives while still Confirming, the note shows and the buttons come back. If the
                // request ended during the prompt, the method returns silently, because Handle has
                // already rendered the result.
                if (!LinkConsent.ShouldConfirm(step, flow.WaitsForConfirmation))
                {
                    // Only while still waiting is there something to try again.
                    if (flow.WaitsForConfirmation)
                    {
                        ShowConsentNote(step.Note);
                        MatchButton.IsEnabled = MismatchButton.IsEnabled = true;
                    }
                    return;
                }

                // For Verified the note is null, which hides any earlier note.
                ShowConsentNote(step.Note);
                // The code that is actually on screen.
                client.ConfirmLink(flow.Code);
                // Moves the flow to Finishing; Render then disables the buttons, and helloChecked
                // keeps the gate from being asked again.
                flow.Confirmed();
                Render();
            }
            catch (FfiException.NoLinkRequest)
            {
                // The request has already ended; there is nothing left to confirm.
            }
            catch (Exception ex)
            {
                // Errors from Verify or ConfirmLink show in the consent note, and the buttons come
                // back to allow a retry.
                ShowConsentNote(ErrorText.For(ex));
                MatchButton.IsEnabled = MismatchButton.IsEnabled = true;
            }
        }

        private void OnMismatch(object sender, RoutedEventArgs e)
        {
            // The stage is left unchanged here; only a later event passed to Handle moves the flow
            // on.
            Run(() => client.DeclineLink());
        }

        private void OnCopy(object sender, RoutedEventArgs e)
        {
            var package = new Windows.ApplicationModel.DataTransfer.DataPackage();
            package.SetText(flow.Offer.Uri);
            Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(package);
            // Nothing in this dialog resets the label.
            CopyButton.Content = "Copied";
        }

        private void OnGiveUp(object sender, RoutedEventArgs e)
        {
            // On success the notice is kept, any earlier error is hidden, and the block is checked
            // again, which may re-enable the primary button.
            GiveUpMove.Ask(GiveUpButton, client,
                notice =>
                {
                    Notice = notice;
                    GiveUpError.Visibility = Visibility.Collapsed;
                    Run(ShowBlock);
                },
                words =>
                {
                    GiveUpError.Text = words;
                    GiveUpError.Visibility = Visibility.Visible;
                });
        }

        // Closing while linking cancels it.
        private void OnClosing(ContentDialog sender, ContentDialogClosingEventArgs args)
        {
            // Stops the timer so ShowValidity does not run after the dialog closes.
            tick.Stop();
            // At Finishing this is false, so a confirmed link is left to complete.
            if (flow.Cancellable)
                client.CancelLink();
        }

        // A callback from the core or the UI thread must not throw into its
        // caller, which is what a client call against a destroyed handle does.
        private static void Run(Action action)
        {
            // Exceptions are swallowed, and anything the action did before throwing stays done.
            try { action(); } catch (Exception) { }
        }

        private static Visibility Shown(bool shown) => shown ? Visibility.Visible : Visibility.Collapsed;
    }
}
