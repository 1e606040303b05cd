using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Valbera;

/// <summary>
/// What the user has switched on or off.
/// </summary>
internal sealed record AppSettings
{
    /// <summary>The most notice ids kept, so this file does not grow without bound over
    /// years. Newest win.</summary>
    public const int MostNotifiedNotices = 500;

    /// <param name="startAtLogin">Whether to start with Windows.</param>
    /// <param name="theme">Follow Windows light/dark, or force one for this app; applied
    /// in ValberaTheme.</param>
    [JsonConstructor]
    public AppSettings(
        bool notifications = true,
        bool showPreviews = false,
        bool keepRunning = true,
        bool startAtLogin = false,
        IReadOnlyList<string>? notifiedNotices = null,
        bool liveChatNoticeSeen = false,
        bool recoveryWordsReminderDismissed = false,
        string? theme = null)
    {
        Notifications = notifications;
        ShowPreviews = showPreviews;
        KeepRunning = keepRunning;
        StartAtLogin = startAtLogin;
        // A list missing from the file arrives as null and becomes empty, so NotifiedNotices is
        // never null after this constructor.
        NotifiedNotices = notifiedNotices ?? Array.Empty<string>();
        LiveChatNoticeSeen = liveChatNoticeSeen;
        RecoveryWordsReminderDismissed = recoveryWordsReminderDismissed;
        // Normalised here, so settings built through this constructor always hold "system",
        // "light" or "dark". A with expression that sets Theme directly skips this.
        Theme = AppThemePreference.Normalize(theme);
    }

    /// <summary>
    /// The constructor assigns every property, so these initializers are overwritten. Only the
    /// parameter defaults above take effect.
    /// </summary>
    public bool Notifications { get; init; } = true;

    public bool ShowPreviews { get; init; }

    public bool KeepRunning { get; init; } = true;

    public bool StartAtLogin { get; init; }

    public string Theme { get; init; } = AppThemePreference.System;

    /// <summary>Whether the one-time chat notice has been seen.</summary>
    public bool LiveChatNoticeSeen { get; init; }

    /// <summary>
    /// Whether the main window reminder about keeping the 24 recovery words was dismissed
    /// with "don't remind me".
    /// </summary>
    public bool RecoveryWordsReminderDismissed { get; init; }

    /// <summary>Notice ids already raised as toasts, so reconnecting does not repeat one.</summary>
    public IReadOnlyList<string> NotifiedNotices { get; init; } = Array.Empty<string>();

    /// <summary>These settings with a notice recorded as raised, keeping the most recent
    /// <see cref="MostNotifiedNotices"/> by position rather than by id, which have no order.</summary>
    public AppSettings WithNotified(string notice)
    {
        if (NotifiedNotices.Contains(notice))
        {
            // A notice already recorded keeps its old position; it is not moved to the end.
            return this;
        }
        // Example: 500 held plus one new gives 501. The slice starts at index 1, dropping the
        // oldest and keeping 500 with the new one last.
        var all = NotifiedNotices.Append(notice).ToList();
        return this with
        {
            NotifiedNotices = all.Count > MostNotifiedNotices
                              ? all.Slice(all.Count - MostNotifiedNotices, MostNotifiedNotices)
                              : all,
        };
    }
}
