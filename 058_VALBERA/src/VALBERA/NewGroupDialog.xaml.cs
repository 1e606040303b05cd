using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;

namespace Valbera
{
    /// <summary>
    /// Start a new group: a name and checked contacts. Every checked person
    /// receives the group over their own conversation on the next sync, with
    /// every other checked person inside it. The dialog waits there until
    /// every member the group needs has arrived, so a first message can never
    /// go out before somebody who should see it is in.
    /// </summary>
    public sealed partial class NewGroupDialog : ContentDialog
    {
        private readonly Client client;
        private readonly List<(CheckBox Box, string ContactId)> people = new();

        internal bool KeepsOpen { get; private set; }
        internal Conversation? Made { get; private set; }

        internal NewGroupDialog(Client client)
        {
            this.client = client;
            InitializeComponent();

            var contacts = client.Contacts();

            // The rule is on screen before anyone creates anything.
            RetentionNote.Text =
                "New groups forget messages older than a year. An admin can change that in the group's info.";
            NoContactsText.Text = "You have no contacts yet. You can make the group now and add people later.";
            OfferRelayBox.Content = "Use your computer as a relay";
            OfferRelayNote.Text =
                "Lets members sync messages, boards, and live chat while phones are offline. " +
                "Shares your computer's relay address with the group.";
            OfferRelayPanel.Visibility = GroupSession.HasOfferableComputerRelay(client)
                ? Visibility.Visible
                : Visibility.Collapsed;
            NoContactsText.Visibility = contacts.Length == 0 ? Visibility.Visible : Visibility.Collapsed;
            // With no contacts there is nobody to wait for, so only the no-contacts text shows.
            WaitingNote.Visibility = contacts.Length == 0 ? Visibility.Collapsed : Visibility.Visible;

            foreach (var contact in contacts)
            {
                var box = new CheckBox { Content = contact.Online ? contact.Name : BoxText(contact) };
                // The offline row's content is a panel with two lines of text, so the name a
                // screen reader announces is set here as one sentence.
                AutomationProperties.SetName(box,
                    contact.Online
                        ? contact.Name
                        : $"{contact.Name}. Not connected now. Added when your devices next meet.");
                people.Add((box, contact.Id));
                People.Children.Add(box);
            }

            object BoxText(Contact contact)
            {
                // The quiet caption style keeps this secondary: the
                // contact's name stays the strongest thing in the row.
                var stack = new StackPanel();
                stack.Children.Add(new TextBlock { Text = contact.Name });
                stack.Children.Add(
                    new TextBlock
                    {
                        Text = "Not connected now. Added when your devices next meet.",
                        TextWrapping = TextWrapping.WrapWholeWords,
                        Style = (Style)global::Microsoft.UI.Xaml.Application.Current.Resources["CaptionTextBlockStyle"],
                        Foreground = (Microsoft.UI.Xaml.Media.Brush)global::Microsoft.UI.Xaml.Application.Current
                                                  .Resources["ValberaTextSecondaryBrush"],
                    }
                );
                return stack;
            }
        }

        private void OnNameChanged(object sender, TextChangedEventArgs e)
        {
            // A name of only spaces keeps Create disabled.
            IsPrimaryButtonEnabled = NameBox.Text.Trim().Length > 0;
        }

        private async void OnCreate(
            ContentDialog sender,
            ContentDialogButtonClickEventArgs args
        )
        {
            // Cancelling first keeps the dialog open across the await below; only the success path
            // clears it and hides the dialog itself.
            args.Cancel = true;
            // The deferral holds the button click open until the finally block completes it, on
            // every path.
            var deferral = args.GetDeferral();
            // Raised before any work so a caller sees the dialog as still open while creation runs
            // or after it only partly succeeds.
            KeepsOpen = true;
            try
            {
                IsPrimaryButtonEnabled = false;
                Busy.IsIndeterminate = true;
                Busy.Visibility = Visibility.Visible;
                ErrorText.Visibility = Visibility.Collapsed;

                // Keeps contact list order, and an empty list is allowed: the group is made with
                // nobody else in it.
                var chosen = people
                    .Where(p => p.Box.IsChecked == true)
                    .Select(p => p.ContactId)
                    .ToList();

                // Asking to be the relay only applies when this computer's
                // local relay is actually running.
                bool offerRelay = OfferRelayPanel.Visibility == Visibility.Visible && OfferRelayBox.IsChecked == true;
                var (conversation, problem) = await GroupSession.Create(client, NameBox.Text, chosen, offerRelay);
                // Set even when a problem comes back, because the group already exists in that
                // case.
                Made = conversation;
                if (problem is null)
                {
                    KeepsOpen = false;
                    args.Cancel = false;
                    Hide();
                    return;
                }

                // The group exists but waited out its settling window.
                // Closing now is safe and leaves nothing pending.
                ErrorText.Text = problem;
                ErrorText.Visibility = Visibility.Visible;
                // An empty text hides the Create button, so Done is the only way out and the group
                // cannot be created twice.
                PrimaryButtonText = "";
                CloseButtonText = "Done";
            }
            catch (Exception ex)
            {
                ErrorText.Text = GroupName.Problem(ex);
                ErrorText.Visibility = Visibility.Visible;
                // The attempt failed outright, so Create is offered again for a retry and the
                // dialog no longer counts as held open.
                IsPrimaryButtonEnabled = true;
                KeepsOpen = false;
            }
            finally
            {
                Busy.IsIndeterminate = false;
                Busy.Visibility = Visibility.Collapsed;
                deferral.Complete();
            }
        }
    }
}
