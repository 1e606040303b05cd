/*
 * Decides whether a newer build is published. Run reads the latest-release JSON from an
 * IUpdateSource and reports read failures as Unreachable. Judge parses the installed version
 * string and the JSON, then compares the two AppBuild values to yield Available, Ahead, UpToDate
 * or BadData.
 */
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
namespace Valbera;
internal sealed record AppBuild(int Major, int Minor, int Patch, int? Build)
{
    private static readonly Regex Shape = new("^([0-9]{1,9})\\.([0-9]{1,9})\\.([0-9]{1,9})(?:\\s?\\(([0-9]{1,9})\\)|[.-]([0-9]{1,9}))?$", RegexOptions.CultureInvariant);
    public static AppBuild? TryParse(string text)
    {
        var match = Shape.Match(text?.Trim() ?? "");
        if (!match.Success) { return null; }
        // Group 4 holds a build number in brackets and group 5 one after a dot or dash; at most
        // one of them can match.
        var revision = match.Groups[4].Success ? match.Groups[4] : match.Groups[5];
        return new(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), int.Parse(match.Groups[3].Value), revision.Success ? int.Parse(revision.Value) : null);
    }
    public int CompareTo(AppBuild other)
    {
        var parts = new[] { Major.CompareTo(other.Major), Minor.CompareTo(other.Minor), Patch.CompareTo(other.Patch) };
        foreach (var part in parts) { if (part != 0) { return part; } }
        // If either side has no build number, the versions count as equal, e.g. 1.2.3 against
        // 1.2.3 (7) gives 0.
        if (Build is not { } own || other.Build is not { } theirs) { return 0; }
        return own.CompareTo(theirs);
    }
    public override string ToString() => $"{Major}.{Minor}.{Patch}" + (Build is { } build ? $" ({build})" : "");
}
internal sealed record UpdateResult(UpdateState State, string Installed, AppBuild? Latest = null, Uri? Url = null);
internal static class UpdateCheck
{
    public static async Task<UpdateResult> Run(string installed, IUpdateSource source, CancellationToken cancel)
    {
        string body;
        try { body = await source.ReadLatest(cancel); }
        catch (Exception failure) when (failure is HttpRequestException or OperationCanceledException or IOException or InvalidOperationException)
        { cancel.ThrowIfCancellationRequested(); return new(UpdateState.Unreachable, installed); }
        return Judge(installed, body);
    }
    public static UpdateResult Judge(string installed, string latestJson)
    {
        var own = AppBuild.TryParse(installed);
        // BadData is returned when the installed string does not parse or the JSON yields no valid
        // version and URL.
        if (own is null || Read(latestJson) is not { } latest) { return new(UpdateState.BadData, installed); }
        // Compares the published build against the installed one, e.g. 1.3.0 against 1.2.9 gives a
        // positive result, so Available.
        var order = latest.Latest.CompareTo(own);
        // Ahead means the installed build is ahead of the published one.
        return new(order > 0 ? UpdateState.Available : order < 0 ? UpdateState.Ahead : UpdateState.UpToDate, installed, latest.Latest, latest.Url);
    }
    private static (AppBuild Latest, Uri Url)? Read(string json)
    {
        try
        {
            using var document = JsonDocument.Parse(json);
            var root = document.RootElement;
            // The root must be an object whose version and url are both strings; anything else
            // yields null.
            if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("version", out var version) || version.ValueKind != JsonValueKind.String
                || !root.TryGetProperty("url", out var url) || url.ValueKind != JsonValueKind.String) { return null; }
            var parsed = AppBuild.TryParse(version.GetString()!);
            // Null when the version does not parse, the URL is not absolute, or IsDownload rejects
            // it.
            return parsed is not null && Uri.TryCreate(url.GetString()!, UriKind.Absolute, out var download) && IsDownload(download) ? (parsed, download) : null;
        }
        catch (JsonException) { return null; }
    }
    /// <summary>
    /// Accepts only https URLs on this exact host whose path starts with the given prefix; the
    /// prefix comparison is case-sensitive.
    /// </summary>
    private static bool IsDownload(Uri url) => url.Scheme == Uri.UriSchemeHttps && url.Host == "storage.googleapis.com"
        && url.AbsolutePath.StartsWith("/direct-private-chat-downloads/windows/", StringComparison.Ordinal);
}
