using System.IO;
using System.Text;

namespace Valbera;

/// <summary>
/// What "Tell a friend about VALBERA" copies: the sentences with the link to install VALBERA.
/// Like invite_share.txt (see InviteText), it is a file a packager writes beside the application,
/// tell_a_friend.txt. Without it this build has no install link to give: the message is null,
/// and Settings leaves the whole block out.
/// </summary>
internal static class TellAFriend
{
    public static string? Message() => Message(AppContext.BaseDirectory);

    /// <summary>The file's text with LF line endings; null when it is missing or blank.</summary>
    public static string? Message(string directory)
    {
        var path = Path.Combine(directory, "tell_a_friend.txt");
        if (!File.Exists(path)) return null;
        var text = File.ReadAllText(path, Encoding.UTF8).Replace("\r\n", "\n").Trim();
        return text.Length > 0 ? text : null;
    }
}
