using System.Threading.Tasks;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>The board calls a group's board session makes on the core (see <see cref="ClientBoardControl"/>).</summary>
internal interface IBoardControl
{
    BoardPostsPage BoardPosts(string conversationId, string? before, uint limit);
    BoardThreadPage BoardThread(string conversationId, string postId, string? after, uint limit);
    BoardUnread BoardUnread(string conversationId);
    uint BoardShown(string conversationId, string[] entryIds);
    bool BoardHasAlwaysOnRelay(string conversationId);
    Task<BoardPost> Post(string conversationId, string title, string body, string[] fileRefs);
    Task<BoardPost> EditPost(string conversationId, string postId, string title, string body, string[] fileRefs);
    Task<BoardComment> Comment(string conversationId, string postId, string body, string[] fileRefs);
    Task<BoardComment> EditComment(string conversationId, string commentId, string body, string[] fileRefs);
    Task DeleteBoardEntry(string conversationId, string entryId);
    Task<BoardPost> SendBoardAgain(string conversationId, string postId);
}
