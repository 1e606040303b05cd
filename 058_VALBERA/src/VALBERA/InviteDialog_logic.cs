using System;
using System.IO;
using System.Linq;
using System.Text;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>The lifetimes an invite can be made with, in minutes.</summary>
internal static class InviteLifetimes
{
    /// <summary>What the invite dialog offers, in the order it lists them.</summary>
    internal static readonly uint[] Minutes = { 5, 15, 60 };
}

/// <summary>
/// What an invite page tells this device to do about the person who made it,
/// given whether VALBERA is set to ignore them.
/// </summary>
internal sealed record InviteStanding(bool CanAccept, string? Warning)
{
    /// <summary>The invite may be accepted only when the person who made it
    /// is known not to be ignored. If the test itself fails, the invite is
    /// not accepted either.</summary>
    public static InviteStanding Of(Func<bool> isIgnored)
    {
        try
        {
            // Only a definite "not ignored" answer allows accepting.
            return isIgnored()
                ? new InviteStanding(false,
                    "This invite is from someone you ignore, so it " +
                    "can't be accepted. To accept it, stop ignoring them " +
                    "in Settings first.")
                : new InviteStanding(true, null);
        }
        catch (Exception)
        {
            // A failing check blocks accepting, just as an ignored inviter does.
            return new InviteStanding(false,
                "VALBERA couldn't check whether you ignore the person who made " +
                "this invite, so it can't be accepted now. Try again in a " +
                "moment, or close this window and open the invite again.");
        }
    }
}

/// <summary>
/// What an invite is shared as, and what a pasted place decodes from.
///
/// The shared link is https, with the invite after <c>#</c>.
///
/// A plain "valbera://invite/..." link is still accepted in a paste, as is the
/// bare token.
///
/// invite_share.txt is the file a packager can write beside the application
/// to put different sentences around the link.
/// </summary>
internal static class InviteText
{
    private const string Scheme = "valbera://invite/";

    private const string WebOrigin = "https://invites.example";
    private const string SharePrefix = WebOrigin + "/i#";

    public const string SameNetworkOnly =
        "Without a relay, this may only work on the same network as this " +
        "device: your open invites and device links use up the places for " +
        "the relay. Close one, or wait for it to end, to make one that also " +
        "works from another network.";

    public const string InviterUnreachable =
        "Couldn't reach the person who made this invite. Ask them to keep " +
        "VALBERA open on the invite screen until you have accepted. If they are " +
        "on mobile data, ask them to make the invite on Wi-Fi, or be on the " +
        "same network.";

    public const string NotAnInvite = "This does not look like an invite link.";

    public const string KeepOpen =
        "Keep VALBERA open on this screen until they accept. If VALBERA is closed " +
        "or paused, they can't reach you.";

    public static string SharedNote(string time) =>
        "Sharing sends only the invite. Works once, until " + time + ".";

    /// <summary>The https link an invite is shared as, with the invite after
    /// <c>#</c>; the uri as given if it holds no invite.</summary>
    public static string ShareLink(string uri)
    {
        var raw = uri.Trim();
        // Matching uses the trimmed text. When no invite is found, the uri is returned exactly as
        // given, untrimmed.
        var token = ExactPayload(raw);
        return token is null ? uri : SharePrefix + token;
    }

    /// <summary>The share link, put in place of <c>{link}</c> in the file a
    /// packager might have put next to the app; the bare link if there is no
    /// such file.</summary>
    public static string Share(string uri)
        => Share(uri, AppContext.BaseDirectory);

    public static string Share(string uri, string directory)
    {
        var link = ShareLink(uri);
        var path = Path.Combine(directory, "invite_share.txt");
        // Every {link} in the file is replaced, and CRLF line endings become LF. Without the file,
        // the bare link is returned.
        return !File.Exists(path) ? link
            : File.ReadAllText(path, Encoding.UTF8).Replace("\r\n", "\n").Replace("{link}", link);
    }

    /// <summary>The valbera:// form of the first invite in pasted text, whether it
    /// is there as the valbera:// link or the https link, or the pasted text is
    /// the bare token.</summary>
    public static string? Link(string pasted)
    {
        // An invite inside the text wins. Otherwise the whole trimmed text must be base64url, so
        // "Ab 9" gives null.
        var token = FirstEmbeddedPayload(pasted);
        if (token is not null) return Scheme + token;
        var bare = pasted.Trim();
        return bare.Length > 0 && bare.All(IsBase64Url) ? Scheme + bare : null;
    }

    /// <summary>The valbera:// form of an invite pasted exactly as the https link
    /// it is shared as; null for anything else.</summary>
    public static string? ExactWebLink(string raw)
    {
        var token = ExactWebPayload(raw);
        return token is null ? null : Scheme + token;
    }

    private static string? ExactPayload(string raw)
    {
        const string exactScheme = "valbera://invite/";
        // The scheme is matched in any case. The rest must be entirely base64url, so trailing text
        // rejects the paste here.
        if (raw.StartsWith(exactScheme, StringComparison.OrdinalIgnoreCase))
        {
            var token = raw[exactScheme.Length..];
            return token.Length > 0 && token.All(IsBase64Url) ? token : null;
        }
        return ExactWebPayload(raw);
    }

    private static string? ExactWebPayload(string raw)
    {
        // The origin is matched in any case, but the "/i#" or "/i/#" path is matched exactly. Both
        // path forms are accepted.
        if (!raw.StartsWith(WebOrigin, StringComparison.OrdinalIgnoreCase)) return null;
        var path = raw[WebOrigin.Length..];
        string token;
        if (path.StartsWith("/i#", StringComparison.Ordinal))
            token = path[3..];
        else if (path.StartsWith("/i/#", StringComparison.Ordinal))
            token = path[4..];
        else
            return null;
        return token.Length > 0 && token.All(IsBase64Url) ? token : null;
    }

    private static string? FirstEmbeddedPayload(string text)
    {
        var scheme = text.IndexOf(Scheme, StringComparison.OrdinalIgnoreCase);
        var web = FirstWebInvite(text);

        int payloadStart;
        if (scheme >= 0 && web is { } found)
        {
            // Whichever form starts earlier in the text decides. The web form's payload starts
            // after its "#".
            payloadStart = scheme <= found.Start ? scheme + Scheme.Length : found.End;
        }
        else if (scheme >= 0)
        {
            payloadStart = scheme + Scheme.Length;
        }
        else if (web is { } only)
        {
            payloadStart = only.End;
        }
        else
        {
            return null;
        }
        var token = new string(text[payloadStart..].TakeWhile(IsBase64Url).ToArray());
        return token.Length == 0 ? null : token;
    }

    private static (int Start, int End)? FirstWebInvite(string text)
    {
        for (var search = 0; search < text.Length;)
        {
            // An occurrence of the origin that isn't followed by an invite path is skipped, and
            // the search goes on after it.
            var start = text.IndexOf(WebOrigin, search, StringComparison.OrdinalIgnoreCase);
            if (start < 0) return null;
            var payloadStart = start + WebOrigin.Length;
            var path = text.AsSpan(payloadStart);
            if (path.StartsWith("/i#".AsSpan(), StringComparison.Ordinal))
                return (start, payloadStart + 3);
            if (path.StartsWith("/i/#".AsSpan(), StringComparison.Ordinal))
                return (start, payloadStart + 4);
            // Moving the search past the origin makes every pass advance, so the loop ends.
            search = payloadStart;
        }
        return null;
    }

    /// <summary>Base64url, the only characters the token is made of.</summary>
    private static bool IsBase64Url(char c) =>
        c is >= 'A' and <= 'Z' or >= 'a' and <= 'z' or >= '0' and <= '9' or '-' or '_';
}
