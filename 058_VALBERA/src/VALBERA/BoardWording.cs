using System.Collections.Generic;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>The words and small rules of a group's board.</summary>
internal static class BoardWording
{
    /// <summary>Whether the board has a post or comment the user has not seen.</summary>
    public static bool HasUnread(BoardUnread unread) => unread.Posts > 0 || unread.Comments > 0;

    /// <summary>The author of a post or comment under the name the user knows: "You", a member's or contact's name, else the shortened id.</summary>
    public static string AuthorName(bool fromMe, string authorId, Conversation conversation, IReadOnlyList<Contact> contacts) =>
        fromMe ? "You" : ChatWording.ReactorName(authorId, conversation, contacts, null);
}
