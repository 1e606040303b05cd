using System;
using System.Linq;

namespace Valbera;

/// <summary>
/// Finds a pasted link in any surrounding text and rebuilds it under the lowercase scheme.
/// </summary>
internal static class LinkText
{
    private const string Scheme = "valbera://link/";

    /// The link in whatever the user pasted, or null. The scheme is found in
    /// any case, and the link runs until the first character that is not
    /// base64url.
    public static string? Offer(string? pasted)
    {
        if (pasted is null)
        {
            return null;
        }

        const StringComparison ignoreCase = StringComparison.OrdinalIgnoreCase;
        var start = pasted.IndexOf(Scheme, ignoreCase);
        if (start < 0)
        {
            return null;
        }

        var token = new string(
            pasted[(start + Scheme.Length)..].TakeWhile(IsBase64Url).ToArray());
        // A bare scheme with no token after it is not a link.
        return token.Length > 0 ? Scheme + token : null;
    }

    private static bool IsBase64Url(char c) =>
        (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z')
        || (c >= '0' && c <= '9') || c == '-' || c == '_';
}
