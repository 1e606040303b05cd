using System.Threading.Tasks;
using uniffi.valbera_ffi;

namespace Valbera
{
    /// <summary>Group board backend adapter over the UniFFI client.</summary>
    internal sealed class ClientBoardControl : IBoardControl
    {
        /// <summary>
        /// This class never disposes the client it is given.
        /// </summary>
        private readonly Client _client;

        public ClientBoardControl(Client client)
        {
            _client = client;
        }

        /// <summary>
        /// Each method forwards its arguments unchanged and adds no checks of its own.
        /// </summary>
        public BoardPostsPage BoardPosts(string conversationId, string? before, uint limit)
        {
            return _client.BoardPosts(conversationId, before!, limit);
        }

        public BoardThreadPage BoardThread(string conversationId, string postId, string? after, uint limit)
        {
            return _client.BoardThread(conversationId, postId, after!, limit);
        }

        public BoardUnread BoardUnread(string conversationId)
        {
            return _client.BoardUnread(conversationId);
        }

        public uint BoardShown(string conversationId, string[] entryIds)
        {
            return _client.BoardShown(conversationId, entryIds);
        }

        public bool BoardHasAlwaysOnRelay(string conversationId)
        {
            return _client.BoardHasAlwaysOnRelay(conversationId);
        }

        public Task<BoardPost> Post(string conversationId, string title, string body, string[] fileRefs)
        {
            return _client.BoardPostWithFiles(conversationId, title, body, fileRefs);
        }

        public Task<BoardPost> EditPost(string conversationId, string postId, string title, string body, string[] fileRefs)
        {
            return _client.EditBoardPostWithFiles(conversationId, postId, title, body, fileRefs);
        }

        public Task<BoardComment> Comment(string conversationId, string postId, string body, string[] fileRefs)
        {
            return _client.BoardCommentWithFiles(conversationId, postId, body, fileRefs);
        }

        public Task<BoardComment> EditComment(string conversationId, string commentId, string body, string[] fileRefs)
        {
            return _client.EditBoardCommentWithFiles(conversationId, commentId, body, fileRefs);
        }

        public Task DeleteBoardEntry(string conversationId, string entryId)
        {
            return _client.DeleteBoardEntry(conversationId, entryId);
        }

        public Task<BoardPost> SendBoardAgain(string conversationId, string postId)
        {
            return _client.SendBoardAgain(conversationId, postId);
        }
    }
}
