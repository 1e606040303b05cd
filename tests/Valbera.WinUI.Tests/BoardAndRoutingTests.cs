using uniffi.valbera_ffi;
using Valbera;
using Xunit;

namespace Valbera.WinUI.Tests;

public class BoardAndRoutingTests
{
    static BoardPost Post(string id, bool unread = false) =>
        new(id, "u1", false, 1, null, "t" + id, "b", false, false, false, 0, 0, unread, null, null);

    /// <summary>A board of posts p0 (newest) .. p4, read from the newest down.</summary>
    sealed class FakeBoard : IBoardControl
    {
        public readonly List<BoardPost> Posts = Enumerable.Range(0, 5).Select(i => BoardAndRoutingTests.Post("p" + i, unread: true)).ToList();
        public readonly List<string?> Cursors = new();
        public readonly List<string[]> Shown = new();
        public bool Refuse;

        public BoardPostsPage BoardPosts(string conversationId, string? before, uint limit)
        {
            Cursors.Add(before);
            var rest = before == null ? Posts : Posts.SkipWhile(p => p.Id != before).Skip(1).ToList();
            return new BoardPostsPage(rest.Take((int)limit).ToArray(), rest.Count > limit);
        }
        public BoardUnread BoardUnread(string conversationId) => new((uint)Posts.Count(p => p.Unread), 0);
        public uint BoardShown(string conversationId, string[] entryIds)
        {
            Shown.Add(entryIds);
            var n = Posts.Count(p => p.Unread && entryIds.Contains(p.Id));
            for (var i = 0; i < Posts.Count; i++)
                if (entryIds.Contains(Posts[i].Id)) Posts[i] = Posts[i] with { Unread = false };
            return (uint)n;
        }
        public bool BoardHasAlwaysOnRelay(string conversationId) => true;
        public Task<BoardPost> Post(string conversationId, string title, string body, string[] fileRefs) =>
            Refuse ? Task.FromException<BoardPost>(new FfiException.NotAMember()) : Task.FromResult(BoardAndRoutingTests.Post("new"));
        public BoardThreadPage BoardThread(string conversationId, string postId, string? after, uint limit) => throw new NotSupportedException();
        public Task<BoardPost> EditPost(string c, string p, string t, string b, string[] f) => throw new NotSupportedException();
        public Task<BoardComment> Comment(string c, string p, string b, string[] f) => throw new NotSupportedException();
        public Task<BoardComment> EditComment(string c, string i, string b, string[] f) => throw new NotSupportedException();
        public Task DeleteBoardEntry(string c, string e) => throw new NotSupportedException();
        public Task<BoardPost> SendBoardAgain(string c, string p) => throw new NotSupportedException();
    }

    [Fact]
    public void Board_loads_pages_and_counts_posts_seen_only_while_active()
    {
        var core = new FakeBoard();
        var board = new BoardSession(core, "g", 2);
        var unreadChanges = 0;
        board.UnreadChanged += () => unreadChanges++;
        board.Load();
        Assert.Equal(new[] { "p0", "p1" }, board.VisibleListPosts.Select(p => p.Id));
        Assert.True(board.HasOlderPosts);
        Assert.Equal(5u, board.Unread.Posts);

        board.LoadOlderPosts();
        Assert.Equal("p1", core.Cursors.Last());
        Assert.Equal(new[] { "p0", "p1", "p2", "p3" }, board.VisibleListPosts.Select(p => p.Id));

        // On screen in an inactive window: nothing is seen yet.
        board.SetVisiblePosts(new[] { "p0", "p1" });
        Assert.Empty(core.Shown);
        board.SetActive(true);
        Assert.Equal(new[] { "p0", "p1" }, core.Shown.Single());
        Assert.Equal(3u, board.Unread.Posts);
        Assert.False(board.VisibleListPosts[0].Unread);
        Assert.True(board.VisibleListPosts[2].Unread);
        Assert.Equal(2, unreadChanges);
    }

    [Fact]
    public async Task Board_refused_post_leaves_an_error_and_frees_the_composer()
    {
        var board = new BoardSession(new FakeBoard { Refuse = true }, "g", 5);
        board.Load();
        Assert.Null(await board.CreatePostAsync("t", "b", null));
        Assert.False(board.IsSubmitting);
        Assert.NotNull(board.Error);
        Assert.DoesNotContain(board.VisibleListPosts, p => p.Id == "new");
    }

    [Fact]
    public void Events_of_other_conversations_ask_nothing_and_pane_work_redraws_no_chat()
    {
        Assert.Equal(ChatRefreshWork.None, ChatEventRouting.Classify(new Event.BoardChanged("other"), "g", true));
        Assert.Equal(ChatRefreshWork.None, ChatEventRouting.Classify(new Event.BoardChanged("d"), "d", false));
        var work = ChatEventRouting.Classify(new Event.BoardChanged("g"), "g", true);
        Assert.True(work.HasFlag(ChatRefreshWork.BoardFull));
        Assert.Null(ChatEventRouting.UpdateKindFor(work));
        Assert.Equal(ChatUpdateKind.Full, ChatEventRouting.UpdateKindFor(
            ChatEventRouting.Classify(new Event.ConversationChanged("g"), "g", true)));
    }

    [Fact]
    public void Board_drafts_are_measured_in_utf8_bytes_and_need_write_access()
    {
        // "é" is two bytes: four of them fill an 8-byte title, a fifth is too long.
        Assert.True(BoardWording.ValidatePost("éééé", "", true, 8, 10).CanSubmit);
        var tooLong = BoardWording.ValidatePost("ééééé", "", true, 8, 10);
        Assert.True(tooLong.TitleTooLong);
        Assert.False(tooLong.CanSubmit);
        Assert.False(BoardWording.ValidatePost("t", "b", false, 8, 10).CanSubmit);
        Assert.False(BoardWording.ValidateComment("  ", true, 10).CanSubmit);
    }
}
