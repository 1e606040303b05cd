namespace Valbera;

using uniffi.valbera_ffi;

/// <summary>One relay a contact shares, as the dialog lists it. The remove label embeds the
/// contact's name.</summary>
internal sealed record ContactSharedRelayItem(
    string Relay,
    string Addresses,
    bool Refused,
    string StatusText,
    string RemoveLabel);

/// <summary>Everything the contact details dialog shows and says, decided up front.
/// <see cref="ContactDetailsPresentation.Build"/> makes this record and the dialog reads it.</summary>
internal sealed record ContactDetailsState(
    string Title,
    string DisplayName,
    string? ContactId,
    ConnectionStatus Connection,
    string SetupNote,
    bool IsActiveContact,
    bool IsVerified,
    string VerificationStatus,
    string VerificationGlyph,
    string VerificationRole,
    string VerificationExplanation,
    string SafetyNumberActionLabel,
    bool IsIgnored,
    string IgnoreActionLabel,
    string IgnoreAccessibleName,
    string IgnoreNote,
    bool ShowsConversationPush,
    bool ConversationPushEnabled,
    bool CanDeleteConversation,
    IReadOnlyList<ContactSharedRelayItem> SharedRelays)
{
    /// <summary>
    /// Build leaves this list empty unless the contact is active and has an id. The dialog then
    /// hides the whole shared-relays section, not just the rows.
    /// </summary>
    public bool ShowsSharedRelays => SharedRelays.Count > 0;
}
