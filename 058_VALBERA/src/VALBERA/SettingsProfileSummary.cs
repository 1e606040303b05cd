/*
 * Builds the short strings the settings profile card and section rows show, from a user id,
 * display name, linked devices and a few setting flags. Subtitle joins ShortId with
 * LinkedDevicesCount, and ActiveDeviceCount supplies that count with a floor of one. Every method
 * is static and pure.
 */
using System;
using System.Collections.Generic;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// The short lines the settings screen shows on its profile card and section rows.
/// </summary>
internal static class SettingsProfileSummary
{
    public const int ShortIdLength = 8;

    /// <summary>
    /// A null or whitespace id gives "", which Subtitle uses to drop the id part. Example: "
    /// abcdef123456 " trims and cuts to "abcdef12".
    /// </summary>
    public static string ShortId(string id)
    {
        if (string.IsNullOrWhiteSpace(id))
            return "";
        var trimmed = id.Trim();
        return trimmed.Length > ShortIdLength ? trimmed.Substring(0, ShortIdLength) : trimmed;
    }

    public static string Initials(string displayName, string userId = null)
    {
        if (!string.IsNullOrWhiteSpace(displayName))
        {
            // Splitting with RemoveEmptyEntries skips repeated spaces, so "Ann  Lee" gives "AL".
            // One word gives up to two letters: "ann" gives "AN", "a" gives "A".
            var words = displayName.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length >= 2)
                return new string(new[]
                {
                    char.ToUpperInvariant(words[0][0]),
                    char.ToUpperInvariant(words[words.Length - 1][0]),
                });
            var word = words[0];
            return word.Substring(0, Math.Min(2, word.Length)).ToUpperInvariant();
        }
        var shortId = ShortId(userId);
        // With no usable name, the first two characters of the short id are used, or "DP" when it
        // has fewer than two.
        return shortId.Length < 2 ? "DP" : shortId.Substring(0, 2).ToUpperInvariant();
    }

    /// <summary>
    /// Zero or negative counts also read as one device.
    /// </summary>
    public static string LinkedDevicesCount(int activeDevices) =>
        activeDevices <= 1 ? "1 linked device" : $"{activeDevices} linked devices";

    public static string Subtitle(string userId, int activeDevices)
    {
        var shortId = ShortId(userId);
        var count = LinkedDevicesCount(activeDevices);
        return string.IsNullOrEmpty(shortId) ? count : shortId + " · " + count;
    }

    public static int ActiveDeviceCount(IEnumerable<LinkedDevice> devices)
    {
        int active = 0;
        foreach (var device in devices)
        {
            if (!device.Gone)
                active++;
        }
        // Devices marked Gone are not counted, and the result is never below one.
        return Math.Max(1, active);
    }

    /// <summary>
    /// The checks run in order, so turning notifications off overrides the other flags. doorbellsOn
    /// without dropboxOn reads "Local alerts on".
    /// </summary>
    public static string NotificationsBrief(bool notificationsOn, bool dropboxOn, bool doorbellsOn)
    {
        if (!notificationsOn)
            return "Notifications off";
        if (dropboxOn && doorbellsOn)
            return "Drop-box & Push on";
        if (dropboxOn)
            return "Drop-box on";
        return "Local alerts on";
    }

    public static string AppearanceBrief(string theme, bool formatMessages) =>
        AppThemePreference.ShortLabel(theme) + " · " + (formatMessages ? "Markdown on" : "Plain text");

    public static string DiagnosticsBrief(string appVersion) =>
        "v" + appVersion + " · Export logs";
}
