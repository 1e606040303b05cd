using System.Collections.Generic;

namespace Valbera;

/// <summary>
/// What the group actually stores, said in words a person can take at
/// face value.
///
/// Every period deletes older messages: shortening it cannot be undone, and
/// lengthening it brings nothing back.
/// </summary>
internal static class RetentionWording
{
    public const string Title = "How long this group keeps messages";

    public const string KeepEverything = "Keep everything";

    public const string ShortenConfirm = "Shorten";

    /// <summary>
    /// Stated before the confirm button, because shortening cannot be undone.
    /// </summary>
    public const string ShortenWarning =
        "Shortening this cannot be undone. Every member's app will delete messages "
        + "older than the new period, and they do not come back if you lengthen "
        + "it later. A member who was away for longer than the new period starts "
        + "over from what the group still holds. VALBERA cannot make a copy someone "
        + "already made, such as a screenshot or a backup, forget.";

    /// <summary>
    /// Shown for a new group.
    /// </summary>
    public const string NewGroupNotice =
        "New groups forget messages older than a year. An admin can change that "
        + "in the group's info.";

    public const string LengthenNote =
        "A longer period does not bring back messages that were already deleted.";

    public const string SendAgain = "Send again";
    public const string Dismiss = "Dismiss";

    /// <summary>
    /// The periods on offer: keeping everything first, then longest to shortest.
    /// </summary>
    public static readonly IReadOnlyList<(uint Seconds, string Label)> Presets = new (uint, string)[]
    {
        (0, KeepEverything),
        (31536000, "1 year"),
        (15552000, "6 months"),
        (2592000, "1 month"),
        (604800, "1 week"),
        (86400, "1 day"),
    };

    public static string Label(uint seconds)
    {
        foreach (var (value, name) in Presets)
            if (value == seconds) return name;
        // A period off the list is rounded down to whole days. Example: 172800 gives "2 days",
        // 90000 gives "1 day", 3600 gives "0 days".
        var days = seconds / 86400;
        return days == 1 ? "1 day" : $"{days} days";
    }

    /// <summary>
    /// Where a period sits on the control. A period off the list selects
    /// nothing rather than guessing a neighbour.
    /// </summary>
    public static int PresetIndex(uint seconds)
    {
        // Returns the position in Presets, or -1 when no preset matches exactly.
        for (var index = 0; index < Presets.Count; index++)
            if (Presets[index].Seconds == seconds) return index;
        return -1;
    }

    /// <summary>
    /// 0 is worded separately because Label would return "Keep everything", which does not fit the
    /// sentence.
    /// </summary>
    public static string Current(uint seconds) =>
        seconds == 0
            ? "This group keeps everything."
            : $"This group keeps messages for {Label(seconds)}.";

    /// <summary>
    /// A real shortening, and only one: relaxing a limit destroys nothing, and
    /// going from "everything" to "a limit" destroys what member apps were
    /// holding under the old rule.
    /// </summary>
    public static bool IsShortening(uint current, uint chosen) =>
        chosen != current && chosen != 0 && (current == 0 || chosen < current);

    /// <summary>Said once the answer lands, so what the control shows is known
    /// to have been true - never asserted from the click alone.</summary>
    public static string Set(uint seconds) =>
        seconds == 0
            ? "This group now keeps everything."
            : $"This group now keeps messages for {Label(seconds)}.";
}
