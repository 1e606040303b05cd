using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// View-model for a group's board tab: the loaded pages of posts, the open thread, the unread
/// counts, whether the group has an always-on relay, and the post and comment verbs bound to
/// <see cref="IBoardControl"/>. The core keeps the board and its rules; this class holds what the
/// view shows and reloads it after each change.
/// </summary>
internal sealed class BoardSession
{
    /// <summary>Fires on any state change the board view must redraw.</summary>
    public event Action? Changed;
    /// <summary>Fires when the unread counts change (the group's tab badge).</summary>
    public event Action? UnreadChanged;

    readonly IBoardControl control;
    readonly string conversationId;
    readonly uint pageSize;
    readonly object gate = new();

    List<BoardPost> posts = new();
    string[] visiblePosts = Array.Empty<string>();
    string[] visibleComments = Array.Empty<string>();
    bool active;

    public BoardSession(IBoardControl control, string conversationId, uint pageSize)
    {
        this.control = control;
        this.conversationId = conversationId;
        this.pageSize = pageSize;
    }

    /// <summary>The loaded posts, newest first.</summary>
    public IReadOnlyList<BoardPost> VisibleListPosts { get { lock (gate) return posts.ToList(); } }
    /// <summary>Whether older posts than the loaded ones remain to load.</summary>
    public bool HasOlderPosts { get; private set; }
    /// <summary>The open post with its loaded comments, or null while the list shows.</summary>
    public BoardThreadPage? ActiveThread { get; private set; }
    public BoardUnread Unread { get; private set; } = new(0, 0);
    /// <summary>Without an always-on relay, posts sync only while members are online together.</summary>
    public bool HasAlwaysOnRelay { get; private set; }
    /// <summary>True while a post, comment, edit, delete or resend runs.</summary>
    public bool IsSubmitting { get; private set; }
    /// <summary>The last failure, cleared by the next call that succeeds.</summary>
    public string? Error { get; private set; }
    public uint MaxTitleBytes => ValberaFfiMethods.MaxBoardTitleBytes();
    public uint MaxBodyBytes => ValberaFfiMethods.MaxBoardBodyBytes();

    /// <summary>Reads the first page, the unread counts and the relay state.</summary>
    public void Load()
    {
        Run(() =>
        {
            var page = control.BoardPosts(conversationId, null, pageSize);
            lock (gate) posts = page.Posts.ToList();
            HasOlderPosts = page.HasOlder;
            HasAlwaysOnRelay = control.BoardHasAlwaysOnRelay(conversationId);
        });
        ReadUnread();
        Changed?.Invoke();
    }

    /// <summary>Forgets everything loaded (the conversation's history was cleared).</summary>
    public void Reset()
    {
        lock (gate) posts = new();
        HasOlderPosts = false;
        ActiveThread = null;
        Error = null;
        Unread = new(0, 0);
        Changed?.Invoke();
        UnreadChanged?.Invoke();
    }

    /// <summary>
    /// Reads again as many newest posts as are loaded, the open thread with as many comments as
    /// it shows, and the unread counts.
    /// </summary>
    public void Refresh()
    {
        Run(() =>
        {
            uint count;
            lock (gate) count = Math.Max(pageSize, (uint)posts.Count);
            var page = control.BoardPosts(conversationId, null, count);
            lock (gate) posts = page.Posts.ToList();
            HasOlderPosts = page.HasOlder;
            if (ActiveThread is { } thread)
            {
                ActiveThread = control.BoardThread(conversationId, thread.Post.Id, null,
                    Math.Max(pageSize, (uint)thread.Comments.Length));
            }
        });
        ReadUnread();
        Changed?.Invoke();
    }

    /// <summary>Reads the relay state; runs off the UI thread, its result is handed to <see cref="ApplyAlwaysOnRelay"/>.</summary>
    public (bool? On, string? Error) ReadAlwaysOnRelayForApply()
    {
        try
        {
            return (control.BoardHasAlwaysOnRelay(conversationId), null);
        }
        catch (Exception e)
        {
            return (null, ErrorText.For(e));
        }
    }

    public void ApplyAlwaysOnRelay((bool? On, string? Error) relay)
    {
        if (relay.On is { } on) HasAlwaysOnRelay = on;
        if (relay.Error != null) Error = relay.Error;
        Changed?.Invoke();
    }

    /// <summary>
    /// Whether the board is on screen in an active window. Entries count as seen only then; on
    /// becoming active, those already on screen are reported.
    /// </summary>
    public void SetActive(bool isActive)
    {
        if (active == isActive) return;
        active = isActive;
        if (active) MarkShown(visiblePosts.Concat(visibleComments).ToArray());
    }

    public void SetVisiblePosts(IEnumerable<string> ids)
    {
        visiblePosts = ids.ToArray();
        if (active) MarkShown(visiblePosts);
    }

    public void SetVisibleComments(IEnumerable<string> ids)
    {
        visibleComments = ids.ToArray();
        if (active) MarkShown(visibleComments);
    }

    public void OpenThread(string postId)
    {
        visibleComments = Array.Empty<string>();
        Run(() => ActiveThread = control.BoardThread(conversationId, postId, null, pageSize));
        Changed?.Invoke();
    }

    public void CloseThread()
    {
        ActiveThread = null;
        visibleComments = Array.Empty<string>();
        Changed?.Invoke();
    }

    /// <summary>Appends the page of posts before the oldest loaded one.</summary>
    public void LoadOlderPosts()
    {
        string? before;
        lock (gate) before = posts.LastOrDefault()?.Id;
        if (!HasOlderPosts || before == null) return;
        Run(() =>
        {
            var page = control.BoardPosts(conversationId, before, pageSize);
            lock (gate)
            {
                var known = posts.Select(p => p.Id).ToHashSet();
                posts.AddRange(page.Posts.Where(p => !known.Contains(p.Id)));
            }
            HasOlderPosts = page.HasOlder;
        });
        Changed?.Invoke();
    }

    /// <summary>Appends the open thread's page of comments after the last loaded one.</summary>
    public void LoadMoreComments()
    {
        if (ActiveThread is not { HasMore: true } thread) return;
        Run(() =>
        {
            var page = control.BoardThread(conversationId, thread.Post.Id, thread.Comments.LastOrDefault()?.Id, pageSize);
            var known = thread.Comments.Select(c => c.Id).ToHashSet();
            ActiveThread = page with
            {
                Comments = thread.Comments.Concat(page.Comments.Where(c => !known.Contains(c.Id))).ToArray()
            };
        });
        Changed?.Invoke();
    }

    /// <summary>Posts; the new post is put at the top. Null when the core refused it.</summary>
    public Task<BoardPost?> CreatePostAsync(string title, string body, IReadOnlyList<string>? fileRefs) =>
        SubmitAsync(async () =>
        {
            var post = await control.Post(conversationId, title, body, Refs(fileRefs));
            lock (gate) posts.Insert(0, post);
            return post;
        });

    public async Task<bool> EditPostAsync(BoardPost post, string title, string body, IReadOnlyList<string>? fileRefs) =>
        await SubmitAsync(async () =>
        {
            var edited = await control.EditPost(conversationId, post.Id, title, body, Refs(fileRefs));
            ReplacePost(edited);
            return edited;
        }) != null;

    public async Task<bool> AddCommentAsync(string postId, string body, IReadOnlyList<string>? fileRefs) =>
        await SubmitAsync(async () =>
        {
            var comment = await control.Comment(conversationId, postId, body, Refs(fileRefs));
            ReloadThread(postId);
            return comment;
        }) != null;

    public async Task<bool> EditCommentAsync(BoardComment comment, string body, IReadOnlyList<string>? fileRefs) =>
        await SubmitAsync(async () =>
        {
            var edited = await control.EditComment(conversationId, comment.Id, body, Refs(fileRefs));
            if (ActiveThread is { } thread)
            {
                ActiveThread = thread with
                {
                    Comments = thread.Comments.Select(c => c.Id == edited.Id ? edited : c).ToArray()
                };
            }
            return edited;
        }) != null;

    /// <summary>Deletes a post or comment; the board is read again, since the core keeps the entry as deleted.</summary>
    public async Task<bool> DeleteEntryAsync(string entryId)
    {
        var ok = await SubmitAsync(async () =>
        {
            await control.DeleteBoardEntry(conversationId, entryId);
            return entryId;
        }) != null;
        if (ok) Refresh();
        return ok;
    }

    /// <summary>Sends a post again that the relay did not carry to every member.</summary>
    public async Task<bool> SendAgainAsync(BoardPost post) =>
        await SubmitAsync(async () =>
        {
            var sent = await control.SendBoardAgain(conversationId, post.Id);
            ReplacePost(sent);
            return sent;
        }) != null;

    async Task<T?> SubmitAsync<T>(Func<Task<T>> action) where T : class
    {
        IsSubmitting = true;
        Changed?.Invoke();
        try
        {
            var result = await action();
            Error = null;
            return result;
        }
        catch (Exception e)
        {
            Error = ErrorText.For(e);
            return null;
        }
        finally
        {
            IsSubmitting = false;
            Changed?.Invoke();
        }
    }

    void ReplacePost(BoardPost post)
    {
        lock (gate)
        {
            var i = posts.FindIndex(p => p.Id == post.Id);
            if (i >= 0) posts[i] = post;
        }
        if (ActiveThread is { } thread && thread.Post.Id == post.Id) ActiveThread = thread with { Post = post };
    }

    void ReloadThread(string postId)
    {
        if (ActiveThread is not { } thread || thread.Post.Id != postId) return;
        ActiveThread = control.BoardThread(conversationId, postId, null,
            Math.Max(pageSize, (uint)thread.Comments.Length + 1));
        ReplacePost(ActiveThread.Post);
    }

    /// <summary>Tells the core which entries were seen; when that marked any, the counts and flags are read again.</summary>
    void MarkShown(string[] ids)
    {
        if (ids.Length == 0) return;
        uint marked = 0;
        Run(() => marked = control.BoardShown(conversationId, ids));
        if (marked == 0) return;
        var seen = ids.ToHashSet();
        lock (gate) posts = posts.Select(p => seen.Contains(p.Id) ? p with { Unread = false } : p).ToList();
        if (ActiveThread is { } thread)
        {
            ActiveThread = thread with
            {
                Post = seen.Contains(thread.Post.Id) ? thread.Post with { Unread = false } : thread.Post,
                Comments = thread.Comments.Select(c => seen.Contains(c.Id) ? c with { Unread = false } : c).ToArray()
            };
        }
        ReadUnread();
        Changed?.Invoke();
    }

    void ReadUnread()
    {
        BoardUnread? unread = null;
        Run(() => unread = control.BoardUnread(conversationId));
        if (unread == null || unread == Unread) return;
        Unread = unread;
        UnreadChanged?.Invoke();
    }

    void Run(Action read)
    {
        try
        {
            read();
        }
        catch (Exception e)
        {
            Error = ErrorText.For(e);
        }
    }

    static string[] Refs(IReadOnlyList<string>? fileRefs) => fileRefs?.ToArray() ?? Array.Empty<string>();
}
