using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>The words and small rules of a group's board.</summary>
internal static class BoardWording
{
    /// <summary>Whether the board has a post or comment the user has not seen.</summary>
    public static bool HasUnread(BoardUnread unread) => unread.Posts > 0 || unread.Comments > 0;
}
