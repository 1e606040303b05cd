/*
 * Holds the fixed wording for the Windows update check section and turns an update result into the
 * single line shown under the button. Line picks its sentence from the result's state and fills in
 * the installed and latest versions through their string forms wherever that state involves them.
 */
using System.Linq;

namespace Valbera;

/// <summary>
/// The Windows update check's user-facing words.
/// </summary>
internal static class UpdateWording
{
    /// <summary>
    /// Shown in the shell when a newer version sent something this version can't read.
    /// </summary>
    internal const string NewerVersionSentUnreadable =
        "Update VALBERA. A newer version of VALBERA sent something this version can't read, so some conversations may not update until you update the app.";

    /// <summary>
    /// Notice is defined as NewerVersionSentUnreadable, so editing that constant changes both.
    /// </summary>
    public const string Notice = NewerVersionSentUnreadable;
    public const string Heading = "Updates";
    public const string Button = "Check for updates";
    public const string Checking = "Checking for updates…";

    /// <summary>
    /// Concatenating only literals keeps Explanation a compile-time constant.
    /// </summary>
    public const string Explanation =
        "VALBERA never looks for updates by itself. This button reads one small public file about the "
        + "latest Windows build from storage.googleapis.com, only when you press it. It sends "
        + "nothing about you or your contacts, though that server sees this PC's network address "
        + "as any web page does. VALBERA downloads and installs nothing: if there is a newer version, "
        + "you open the link and run the installer yourself.";

    /// <summary>The result link's label, naming the version it leads to.</summary>
    public static string DownloadLink(AppBuild latest)
        => "Download version " + latest;

    /// <summary>The result line shown under the button.</summary>
    public static string Line(UpdateResult result)
    {
        // Each named state returns its own sentence. UpToDate mentions only the installed version,
        // while Available and Ahead mention both the installed and latest versions.
        switch (result.State)
        {
            case UpdateState.UpToDate:
                return "You have the latest version (" + result.Installed + ").";
            case UpdateState.Available:
                return $"A newer version is available: {result.Latest}. You have {result.Installed}.";
            case UpdateState.Ahead:
                return $"This version ({result.Installed}) is newer than the latest published one ({result.Latest}).";
            case UpdateState.Unreachable:
                return "Couldn't check for updates. Check your internet connection and try again. VALBERA works the same without it.";
            // Any state without its own case above lands here and is worded as unreadable update
            // information rather than as a connection failure.
            default:
                return "Couldn't read the update information. Try again later.";
        }
    }
}
