namespace Valbera;

using uniffi.valbera_ffi;

/// <summary>Local deletion of one conversation's data: the action's words and when it is
/// offered.</summary>
internal static class ConversationDeletion
{
    /// <summary>
    /// ConfirmMessage uses the permanent wording for groups and removed contacts. CanDelete lets a
    /// left group go only when the leave needs no asking and is either not waiting or giving up
    /// removes the user.
    /// </summary>
    internal const string ActionLabel = "Delete conversation";
    /// <summary>
    /// The title names nobody, so it fits groups and contacts alike. Only ConfirmCurrentContact
    /// puts a name in the body.
    /// </summary>
    internal const string ConfirmTitle = "Delete this conversation?";

    /// <summary>For a group, or a contact already removed: nobody is told and the chat is gone
    /// for good.</summary>
    internal const string ConfirmPermanent =
        "This removes the chat history on your own devices only. Nobody is told, and the conversation is gone for good.";

    /// <summary>For a current contact, named: they stay a contact, and a new message from
    /// either side starts a fresh, empty chat.</summary>
    internal static string ConfirmCurrentContact(string name) =>
        "This removes the chat history on your own devices only. "
        + $"{name} is not told and stays a contact. A new message from either side starts a fresh, empty chat.";

    /// <summary>The message for the open conversation, by what it is: a group's chat is gone
    /// for good, a contact's chat does not come back.</summary>
    public static string ConfirmMessage(Conversation conversation) =>
        conversation.IsGroup || conversation.ContactRemoved
            ? ConfirmPermanent
            : ConfirmCurrentContact(conversation.Title);

    /// <summary>Any non-group conversation can be deleted. A group that was left can be
    /// deleted once nothing still needs asking or waiting for; a group in a few other
    /// standings can always be deleted.</summary>
    public static bool CanDelete(Conversation conversation) =>
        !conversation.IsGroup || conversation.Standing switch
        {
            Standing.Left => !conversation.LeaveNeedsAsking
                             && (!conversation.LeaveWaiting || conversation.GiveUpRemovesUser),
            Standing.Removed or Standing.Refused => true,
            _ => false,
        };
}
