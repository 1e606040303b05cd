using System.Runtime.CompilerServices;
using uniffi.valbera_ffi;

namespace Valbera;

// The banner for a suspected master-key compromise: the same words
// wherever it is shown. The cases are named where it matters.
internal static class RootKeyNotices
{
    // The closing sentences every case shares.
    internal const string IfYouThinkSomeoneElseCouldHave =
        "If you think someone else could have it, recover your identity with "
        + "your 24 recovery words. If you know it never opened VALBERA, you can "
        + "leave this.";

    /// <summary>
    /// Text maps only MoveNeverSettled and MainDeviceWithWords. Every other notice value gets null,
    /// which means no banner.
    /// </summary>
    public const string Title =
        "Your identity may be compromised";

    /// <summary>
    /// Both case texts end with the shared closing sentences, so editing those changes both banners
    /// at once.
    /// </summary>
    public const string MoveNeverSettled =
        "The new device of the move that never finished may still hold a "
        + "copy of your master key, and declaring it gone does not take the "
        + "key back. " + RootKeyNotices.IfYouThinkSomeoneElseCouldHave;

    public const string MainDeviceWithWords =
        "The device you declared gone may have held your master key, and "
        + "declaring it gone does not take the key back. "
        + RootKeyNotices.IfYouThinkSomeoneElseCouldHave;

    public const string RecoverButton = "Recover with my words";
    public const string DismissButton = "Dismiss";

    // Which banner a notice reads as; any other notice has none.
    public static string? Text(RootKeyNotice notice) => notice switch
    {
        RootKeyNotice.MoveNeverSettled => MoveNeverSettled,
        RootKeyNotice.MainDeviceWithWords => MainDeviceWithWords,
        _ => null,
    };
}
