/*
 * Turns one conversation, its optional contact and flags the caller has already decided into the
 * record the contact details dialog reads. Build takes the name and id from the contact when one
 * is given and falls back to the conversation's own fields otherwise. It keeps this contact's
 * relays from the full shared-relay list, but only while the contact is active. It then fills
 * every label from the verified and ignored flags through the wording helpers.
 */
namespace Valbera;

using uniffi.valbera_ffi;

/// <summary>The contact details dialog's fixed words, as named constants, and the state the
/// dialog shows.</summary>
internal static class ContactDetailsPresentation
{
    public const string DialogTitle = "Contact details";
    public const string VerificationHeading = "Safety number & verification";
    public const string SharedRelaysHeading = "Shared relays";
    public const string SharedRelaysNote =
        "Relays this contact shares with you to help stay connected.";
    public const string NotificationsHeading = "Notifications";
    public const string ActionsHeading = "Actions";

    /// <summary>The explanation under the ignore switch.</summary>
    public static string IgnoreNote(string contactName, bool ignored) => ignored
        ? $"You ignore {contactName} on this device. Their messages are hidden and their invites are refused."
        : $"Hides {contactName}'s messages on this device and refuses their invites. {contactName} isn't told.";

    /// <summary>Every input comes from the core, already decided; this only arranges them.</summary>
    public static ContactDetailsState Build(
        Conversation conversation,
        Contact? contact,
        ConnectionStatus connection,
        bool showsConversationPush,
        bool conversationPushEnabled,
        bool canDeleteConversation,
        IReadOnlyList<SharedRelay> allSharedRelays)
    {
        // A null contact uses the conversation title, so the same name flows into every label
        // below.
        string name = contact?.Name ?? conversation.Title;
        string? contactId = contact?.Id ?? conversation.ContactId;

        // Needs both a contact object and a conversation not marked removed; otherwise the
        // shared-relay list stays empty.
        bool isActiveContact = contact != null && !conversation.ContactRemoved;

        // A null contact counts as unverified, since null compared with true is false.
        bool verified = contact?.Verified == true;
        // Unlike verification, a missing contact falls back to the conversation's ignored flag.
        bool ignored = contact?.Ignored ?? conversation.ContactIgnored;

        // Shared relays belonging to this contact, matched by contact id.
        IReadOnlyList<ContactSharedRelayItem> sharedRelays = isActiveContact && contactId != null
            ? allSharedRelays.Where(r => r.ContactId == contactId)
                .Select(r => new ContactSharedRelayItem(
                    Relay: r.Relay,
                    Addresses: string.Join("\n", r.Addresses),
                    Refused: r.Refused,
                    StatusText: r.Refused
                        ? "No longer shared. The contact stopped sharing it or removed you."
                        : "",
                    RemoveLabel: RelayShareWording.RemoveLabel(name)))
                .ToList()
            : new List<ContactSharedRelayItem>();

        // Example: contact null with ContactIgnored true gives IgnoreActionLabel "Stop ignoring",
        // IsActiveContact false and no shared relays, so ShowsSharedRelays is false.
        return new ContactDetailsState(
            Title: DialogTitle,
            DisplayName: name,
            ContactId: contactId,
            Connection: connection,
            SetupNote: ChatWording.SetupNote(conversation),
            IsActiveContact: isActiveContact,
            IsVerified: verified,
            VerificationStatus: SafetyWording.DetailStatusText(verified),
            VerificationGlyph: SafetyWording.MarkGlyph(verified),
            VerificationRole: SafetyWording.MarkRole(verified),
            VerificationExplanation: SafetyWording.DetailExplanation(verified, name),
            SafetyNumberActionLabel: SafetyWording.SafetyActionText(verified),
            IsIgnored: ignored,
            IgnoreActionLabel: ignored ? "Stop ignoring" : "Ignore",
            IgnoreAccessibleName: ignored ? IgnoreWording.StopIgnoring(name) : IgnoreWording.Ignore(name),
            IgnoreNote: IgnoreNote(name, ignored),
            ShowsConversationPush: showsConversationPush,
            ConversationPushEnabled: conversationPushEnabled,
            CanDeleteConversation: canDeleteConversation,
            SharedRelays: sharedRelays);
    }
}
