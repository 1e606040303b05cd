namespace Valbera;

/// <summary>One of this product's own warnings, which need no queue to know about.</summary>
internal sealed record OwnNotice(string Key, string Title, string Body, bool Once);

/// <summary>
/// The warnings VALBERA writes about itself rather than about a conversation.
/// While the window shows, those already displayed are withdrawn.
///
/// A notice flagged once has its key recorded after it is posted: one whose
/// post failed is posted again on a later pass rather than lost.
/// </summary>
internal static class OwnNoticeRun
{
    private const string Prefix = "n-";
    /// <summary>
    /// Same 34-character hash form as conversation tags, under "n-", so an own warning never shares
    /// a tag with a conversation or board.
    /// </summary>
    public static string TagOf(string key) =>
        Prefix + Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(key)))[..32];
    public static bool IsOwnTag(string tag) => tag.StartsWith(Prefix, StringComparison.Ordinal);

    public static async Task Execute(
        INoticeCenter center,
        IReadOnlyList<OwnNotice> notices,
        AppSettings settings,
        bool windowShows,
        Action<string> recordNotified,
        Action<IReadOnlyList<string>> keepNotified)
    {
        // Tags of the once-only notices offered on this pass.
        var ids = notices.Where(notice => notice.Once).Select(notice => TagOf(notice.Key)).ToHashSet();
        // Only what this product still wants remembered.
        var posted = settings.NotifiedNotices.Where(ids.Contains).ToList();
        // Stored only when something was dropped. A recorded key absent from this call is
        // forgotten and would post again if offered later.
        if (posted.Count != settings.NotifiedNotices.Count) keepNotified(posted);

        // With the window showing, own warnings are withdrawn and nothing is posted or recorded.
        // The pruning above has already happened.
        if (windowShows)
        {
            foreach (var tag in (await center.ShownTags()).Where(IsOwnTag))
            {
                await center.Withdraw(tag);
            }
            return;
        }
        // With notifications off nothing is recorded, so once-only notices remain due.
        if (!settings.Notifications) return;

        foreach (var notice in notices)
        {
            var tag = TagOf(notice.Key);
            if (notice.Once && posted.Contains(tag)) continue;
            try
            {
                // Own warnings carry no conversation id.
                await center.Post(new PlannedPost(tag, "", notice.Title, notice.Body));
            }
            catch (Exception)
            {
                continue;
            }
            if (notice.Once) recordNotified(tag);
        }
    }
}
