/*
 * Shows one contact's conversation details in a modal dialog and keeps them current by rendering
 * again whenever the session, the deleter, the relay-share model, the theme or high-contrast mode
 * changes. The constructor wires those events and the Closed handler detaches the ones on outside
 * objects. Render turns session fields and the client's shared relays into a presentation state
 * and copies it onto the controls. A rendering flag stops nested renders and makes the push switch
 * ignore values the dialog sets itself. The push switch and relay removal act in place; the other
 * buttons only record a RequestedAction and hide, leaving the caller to act once the dialog
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using Windows.ApplicationModel.DataTransfer;
using Valbera;

namespace Valbera
{
    /// <summary>
    /// Result the caller reads after the dialog closes. It stays None when the dialog is dismissed
    /// or hidden without a button going through RequestAndClose. The two Ignore values carry the
    /// ignore state at the moment of the click, so the caller knows whether to ignore or unignore.
    /// </summary>
    internal enum ContactDetailsAction
    {
        None,
        SafetyNumber,
        Rename,
        IgnoreActive,
        IgnoreIgnored,
        DeleteContact,
        DeleteConversation,
    }

    public sealed partial class ContactDetailsDialog : ContentDialog
    {
        private readonly uniffi.valbera_ffi.Client client;
        private readonly ChatSession session;
        private readonly ConversationDeleter deleter;
        private readonly RelayShareModel relayShare;
        /// <summary>
        /// True while Render runs or while OnConversationPushToggled writes the switch. Handlers
        /// check it so that control changes made by the code are not taken as user input.
        /// </summary>
        private bool rendering;

        /// <summary>
        /// Written only by RequestAndClose, before Hide, so it is final by the time the dialog has
        /// closed.
        /// </summary>
        internal ContactDetailsAction RequestedAction { get; private set; }

        /// <summary>
        /// Opens the dialog over <paramref name="session"/>'s conversation.
        /// <paramref name="relayShare"/> is the relay-sharing control's model;
        /// when it is null the shared relays are listed without a remove
        /// button.
        /// </summary>
        internal ContactDetailsDialog(
            uniffi.valbera_ffi.Client client,
            ChatSession session,
            ConversationDeleter deleter,
            RelayShareModel? relayShare)
        {
            this.client = client;
            this.session = session;
            this.deleter = deleter;
            this.relayShare = relayShare;

            InitializeComponent();
            Title = "Contact details";
            VerificationHeadingText.Text = "Safety number & verification";
            SharedRelaysHeadingText.Text = "Shared relays";
            SharedRelaysNoteText.Text = "Relays this contact shares with you to help stay connected.";
            NotificationsHeadingText.Text = "Notifications";
            ActionsHeadingText.Text = "Actions";
            ConversationPushSwitch.Header = "Enable push notifications";
            ConversationPushSummary.Text = "Let this conversation wake this PC when you receive a new message. Turning this off stops push alerts for this conversation immediately.";
            RenameButton.Content = "Rename contact";
            DeleteContactButton.Content = "Delete contact";
            DeleteConversationButton.Content = "Delete conversation";

            // These handlers keep the dialog in step with outside state while it is open. Each
            // subscription to an outside object is removed in Closed, so a closed dialog is not
            // rendered again by those events.
            session.Changed += OnSessionChanged;
            deleter.StateChanged += UpdateDeleteButton;
            if (relayShare is not null)
            {
                relayShare.Changed += Render;
            }
            ActualThemeChanged += (_, _) => Render();
            ValberaTheme.HighContrastChanged += Render;
            // The ActualThemeChanged lambda is attached to the dialog itself, so only the
            // subscriptions on the session, deleter, relay-share model and theme source are
            // removed here.
            Closed += (_, _) =>
            {
                session.Changed -= OnSessionChanged;
                deleter.StateChanged -= UpdateDeleteButton;
                if (relayShare is not null)
                {
                    relayShare.Changed -= Render;
                }
                ValberaTheme.HighContrastChanged -= Render;
            };
            // The first render fills every control before the dialog is shown; later renders come
            // only from the subscribed events.
            Render();
        }

        private void OnSessionChanged()
        {
            // The contact can disappear while this dialog is open; dismiss
            // rather than render actions against a stale contact.
            if (session.IsDeleted)
            {
                Hide();
                return;
            }
            Render();
        }

        private void Render()
        {
            // Drops a render that starts during another render or during the switch write-back.
            // Setting ConversationPushSwitch.IsOn below raises Toggled, and the flag makes that
            // handler return at once.
            if (rendering)
            {
                return;
            }
            rendering = true;
            try
            {
                var theme = ActualTheme;
                // The relays are read again on every render, so a removal or a change on the
                // client appears on the next event.
                var sharedRelays = ReadSharedRelays();
                var state = ContactDetailsPresentation.Build(
                    session.Conversation,
                    session.Contact,
                    session.Connection,
                    session.ShowsConversationPush,
                    session.ConversationPushEnabled,
                    session.CanDelete,
                    sharedRelays);
                DisplayNameText.Text = state.DisplayName;
                // The contact ID is passed along with the name, so initials can still be derived
                // when the display name gives none.
                AvatarInitialsText.Text = SettingsProfileSummary.Initials(state.DisplayName, state.ContactId);

                var connectionBrush = ValberaTheme.Brush(state.Connection.Role, theme);
                ConnectionIcon.Glyph = state.Connection.Glyph;
                ConnectionIcon.Foreground = connectionBrush;
                ConnectionText.Text = state.Connection.Text;
                ConnectionText.Foreground = connectionBrush;
                // A null SetupNote both empties and collapses the note, so no stale text stays
                // visible.
                SetupNoteText.Text = state.SetupNote ?? "";
                SetupNoteText.Visibility = state.SetupNote is null ? Visibility.Collapsed : Visibility.Visible;

                UserIdText.Text = state.ContactId ?? "";
                UserIdPanel.Visibility = string.IsNullOrEmpty(state.ContactId) ? Visibility.Collapsed : Visibility.Visible;
                if (!string.IsNullOrEmpty(state.ContactId))
                {
                    // The header is set only when an ID exists; otherwise the whole panel is
                    // collapsed and the header is not seen.
                    UserIdPanel.Header = "Technical ID (" + SettingsProfileSummary.ShortId(state.ContactId) + ")";
                }
                // Resets the label from "Copied" on each render, so a copy confirmation lasts only
                // until the next state change.
                CopyUserIdButton.Content = "Copy ID";

                // Verification and the safety-number action apply only to an active contact. When
                // the contact is not active, the section stays collapsed and its controls keep
                // their last values.
                VerificationSection.Visibility = state.IsActiveContact ? Visibility.Visible : Visibility.Collapsed;
                if (state.IsActiveContact)
                {
                    var verificationBrush = ValberaTheme.Brush(state.VerificationRole, theme);
                    VerificationIcon.Glyph = state.VerificationGlyph;
                    VerificationIcon.Foreground = verificationBrush;
                    VerificationStatusText.Text = state.VerificationStatus;
                    VerificationStatusText.Foreground = verificationBrush;
                    VerificationExplanationText.Text = state.VerificationExplanation;
                    SafetyNumberButton.Content = state.SafetyNumberActionLabel;
                }

                RenderSharedRelays(state.SharedRelays, theme);

                ConversationPushPanel.Visibility = state.ShowsConversationPush ? Visibility.Visible : Visibility.Collapsed;
                if (state.ShowsConversationPush)
                {
                    // Writing IsOn raises Toggled, and OnConversationPushToggled ignores it
                    // because rendering is true.
                    ConversationPushSwitch.IsOn = state.ConversationPushEnabled;
                }

                RenameButton.Visibility = state.IsActiveContact ? Visibility.Visible : Visibility.Collapsed;
                IgnorePanel.Visibility = state.IsActiveContact ? Visibility.Visible : Visibility.Collapsed;
                if (state.IsActiveContact)
                {
                    IgnoreButton.Content = state.IgnoreActionLabel;
                    AutomationProperties.SetName(IgnoreButton, state.IgnoreAccessibleName);
                    IgnoreNoteText.Text = state.IgnoreNote;
                }
                DeleteContactButton.Visibility = state.IsActiveContact ? Visibility.Visible : Visibility.Collapsed;
                DeleteConversationButton.Visibility = state.CanDeleteConversation ? Visibility.Visible : Visibility.Collapsed;
                // Called here as well as on StateChanged, so the enabled state is right even when
                // only the session changed.
                UpdateDeleteButton();
                // The heading is hidden only when none of its buttons would show: not an active
                // contact and the conversation cannot be deleted.
                ActionsSection.Visibility = state.IsActiveContact || state.CanDeleteConversation ? Visibility.Visible : Visibility.Collapsed;

                ErrorText.Text = session.Error ?? "";
                ErrorText.Visibility = string.IsNullOrEmpty(session.Error) ? Visibility.Collapsed : Visibility.Visible;
            }
            finally
            {
                rendering = false;
            }
        }

        // The client's shared-relay list, empty when it cannot be read.
        private IReadOnlyList<uniffi.valbera_ffi.SharedRelay> ReadSharedRelays()
        {
            try
            {
                return client.SharedRelays();
            }
            catch (Exception)
            {
                // Any failure reading the client yields an empty list, so Render still completes.
                // The section is then collapsed if the presentation produces no rows.
                return Array.Empty<uniffi.valbera_ffi.SharedRelay>();
            }
        }

        // Renders the presentation's rows. Controls are rebuilt from the
        // rows on every render rather than persisted.
        private void RenderSharedRelays(IReadOnlyList<ContactSharedRelayItem> items, ElementTheme theme)
        {
            // Rows and any earlier removal error are cleared on every render, so a failure message
            // lasts only until the next render.
            SharedRelaysList.Children.Clear();
            SharedRelaysSection.Visibility = items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            SharedRelaysErrorText.Visibility = Visibility.Collapsed;
            if (items.Count == 0)
            {
                return;
            }

            var cardBrush = ValberaTheme.Brush("Surface", theme);
            var cardBorder = ValberaTheme.Brush("Border", theme);
            var primary = ValberaTheme.Brush("TextPrimary", theme);
            var secondary = ValberaTheme.Brush("TextSecondary", theme);
            var warning = ValberaTheme.Brush("Warning", theme);
            foreach (var item in items)
            {
                var content = new StackPanel { Spacing = 4 };
                content.Children.Add(new TextBlock
                {
                    Text = item.Addresses,
                    TextWrapping = TextWrapping.WrapWholeWords,
                    IsTextSelectionEnabled = true,
                    FontFamily = new Microsoft.UI.Xaml.Media.FontFamily("Consolas"),
                    FontSize = 12,
                    Foreground = primary,
                });
                // A relay the contact stopped sharing shows its status.
                if (item.Refused)
                {
                    content.Children.Add(new TextBlock
                    {
                        Text = item.StatusText,
                        TextWrapping = TextWrapping.WrapWholeWords,
                        FontSize = 12,
                        Foreground = warning,
                    });
                }
                // Copies the field to a local, so each Click closure captures a reference already
                // checked for null.
                var relayShare = this.relayShare;
                if (relayShare is not null)
                {
                    // Captured per row, so each Remove button acts on its own relay and not on the
                    // loop's last item.
                    var relay = item.Relay;
                    var removeButton = new Button
                    {
                        Content = "Remove",
                        HorizontalAlignment = HorizontalAlignment.Left,
                    };
                    AutomationProperties.SetName(removeButton, item.RemoveLabel);
                    removeButton.Click += (_, _) =>
                    {
                        // A false result means the model did not remove the relay. Its error is
                        // then looked up in the model's entry for that relay. On success nothing
                        // is done here; the list changes only when a later render rebuilds it.
                        if (!relayShare.Remove(relay))
                        {
                            // Show the failure and leave the relay listed so
                            // the user can retry.
                            string? failure = relayShare.SharedRelays.FirstOrDefault(r => r.Relay == relay)?.Failure;
                            // An entry with no failure text, or no matching entry, leaves the
                            // error line hidden.
                            if (!string.IsNullOrEmpty(failure))
                            {
                                SharedRelaysErrorText.Text = failure;
                                SharedRelaysErrorText.Visibility = Visibility.Visible;
                            }
                        }
                    };
                    content.Children.Add(removeButton);
                }
                else
                {
                    // Without a relay-share model, rows cannot be removed, so an explanatory note
                    // takes the button's place.
                    content.Children.Add(new TextBlock
                    {
                        Text = "Contacts whose relay you said yes to share these with you. A relay a contact stopped sharing stays here, marked, until you remove it.",
                        TextWrapping = TextWrapping.WrapWholeWords,
                        FontSize = 12,
                        Foreground = secondary,
                    });
                }
                SharedRelaysList.Children.Add(new Border
                {
                    Background = cardBrush,
                    BorderBrush = cardBorder,
                    BorderThickness = new Thickness(1),
                    CornerRadius = new CornerRadius(10),
                    Padding = new Thickness(12),
                    Child = content,
                });
            }
        }

        private void UpdateDeleteButton()
        {
            // Disabled while the deleter reports that a deletion of this conversation ID is under
            // way, which stops a second delete request.
            DeleteConversationButton.IsEnabled = !deleter.IsDeleting(session.Conversation.Id);
        }

        private void OnConversationPushToggled(object sender, RoutedEventArgs e)
        {
            // Ignores toggles raised by the code itself, and toggles for group conversations or
            // when the push option is hidden.
            if (rendering || session.IsGroup || !session.ShowsConversationPush)
            {
                return;
            }
            var desired = ConversationPushSwitch.IsOn;
            // Nothing to do when the switch already matches the model, for example when the
            // write-back below raises Toggled again.
            if (desired == session.ConversationPushEnabled)
            {
                return;
            }
            // The model may not take the requested value. The switch is then set back to what the
            // model holds: if the user turns it on and the session stays disabled, the switch
            // returns to off.
            session.SetConversationPushEnabled(desired);
            // Keep the switch converged with the model.
            var priorRendering = rendering;
            rendering = true;
            try
            {
                ConversationPushSwitch.IsOn = session.ConversationPushEnabled;
            }
            finally
            {
                rendering = priorRendering;
            }
        }

        private void OnCopyUserId(object sender, RoutedEventArgs e)
        {
            // No ID is shown, so nothing is copied and the label stays "Copy ID".
            if (string.IsNullOrEmpty(UserIdText.Text))
            {
                return;
            }
            var package = new DataPackage();
            package.SetText(UserIdText.Text);
            Clipboard.SetContent(package);
            // The label changes back to "Copy ID" on the next render.
            CopyUserIdButton.Content = "Copied";
        }

        private void OnSafetyNumber(object sender, RoutedEventArgs e) => RequestAndClose(ContactDetailsAction.SafetyNumber);
        private void OnRename(object sender, RoutedEventArgs e) => RequestAndClose(ContactDetailsAction.Rename);

        private void OnIgnore(object sender, RoutedEventArgs e)
        {
            // Without a contact there is nothing to ignore, so the dialog stays open and
            // RequestedAction stays unchanged.
            if (session.Contact is null)
            {
                return;
            }
            // Picks the action from the current ignore flag: IgnoreIgnored when the contact is
            // already ignored, IgnoreActive otherwise.
            RequestAndClose(session.Conversation.ContactIgnored ? ContactDetailsAction.IgnoreIgnored : ContactDetailsAction.IgnoreActive);
        }

        private void OnDeleteContact(object sender, RoutedEventArgs e) => RequestAndClose(ContactDetailsAction.DeleteContact);
        private void OnDeleteConversation(object sender, RoutedEventArgs e) => RequestAndClose(ContactDetailsAction.DeleteConversation);

        private void RequestAndClose(ContactDetailsAction action)
        {
            // Set before Hide, so the value is in place by the time the dialog closes and the
            // caller reads it.
            RequestedAction = action;
            Hide();
        }
    }
}
