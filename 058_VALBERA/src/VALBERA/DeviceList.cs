using System;
using System.Collections.Generic;
using System.Linq;

using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>One row of the listing, in the order the core gave it.</summary>
internal sealed record DeviceRow(
    string DeviceId,
    string Title,
    string Detail,
    bool Gone,
    bool CanDeclareGone,

    // True for this device's own row, which has no remove button: a device never removes itself,
    // so the button would only earn the refusal that says so.
    bool IsThisDevice = false,

    // True for a secondary's row: the button that takes the main's 24 words instead, for a home
    // whose main is lost, so that nothing here can still hold the key.
    bool CanDeclareWithWords = false)
{
    /// <summary>
    /// The row's title is included so that each row's remove button gives a different name.
    /// </summary>
    public string DeclareName => $"Remove, {Title}";

    // The seen and linked times gone leaves only this line empty, and an empty one is
    // not laid out, kept, or spoken.
    public bool HasDetail => Detail.Length > 0;

    /// <summary>The identifier, shortened and lower-cased, shown instead of a name that is not
    /// there. Empty for this device, because its name already says what it is.</summary>
    public string IdPrefix => IsThisDevice ? "" : DeviceListWording.IdPrefix(DeviceId);
    /// <summary>
    /// This is false for this device's own row, and also for a device with an empty identifier.
    /// </summary>
    public bool HasIdPrefix => IdPrefix.Length > 0;

    public string GoneLabel => "Removed";
    public string DeclareLabel => "Remove";

    public string DeclareWithWordsName => $"Remove with recovery words, {Title}";
    public string DeclareWithWordsLabel => "Remove with recovery words";
}

/// <summary>
/// The rows of the device listing, and what a removal is answered with. Not in the core.
/// </summary>
internal static class DeviceList
{
    /// <summary>
    /// Order follows the input. For any row, at most one of the two remove flags is true, chosen by
    /// whether this device holds the root key. Both are false on this device's own row and on a row
    /// already gone.
    /// </summary>
    public static IReadOnlyList<DeviceRow> Rows(
        IEnumerable<LinkedDevice> devices,
        bool thisDeviceHoldsRootKey,
        DateTimeOffset now,
        TimeZoneInfo? zone = null)
        => devices
            .Select(device => new DeviceRow(
                device.DeviceId,
                DeviceListWording.Title(device, zone),
                DeviceListWording.Detail(device, now, zone),
                device.Gone,

                // Only the main device removes another one that is not yet gone.
                thisDeviceHoldsRootKey && !device.IsThisDevice && !device.Gone,

                device.IsThisDevice,

                // A secondary's button on any other remote row that is not yet gone: it takes
                // the main's 24 words.
                !thisDeviceHoldsRootKey && !device.IsThisDevice && !device.Gone))
            // Materialised here rather than lazily: a ListView returns a cached value without asking
            // again if the same sequence comes back, and lazily they are the same sequence every
            // time, so the same first answer would be kept through every later refresh.
            .ToList();

    /// <summary>Whether a removal goes ahead after the Windows Hello check, and if not, what
    /// to say instead.</summary>
    public static DeviceDeclaration Declaration(ConsentOutcome outcome) => outcome switch
    {
        ConsentOutcome.Verified => new DeviceDeclaration(true, null),
        ConsentOutcome.Cancelled => new DeviceDeclaration(false, null),
        ConsentOutcome.NotAvailable => new DeviceDeclaration(false,
            "To remove a device, set up Windows Hello on this PC (a PIN is enough) in " +
            "Settings > Accounts > Sign-in options."),
        _ => new DeviceDeclaration(false,
            "Windows Hello could not check that it is you. Nothing was changed. Try again when you are ready."),
    };

    /// <summary>
    /// The three core refusals have their own wording here. Any other error falls to ErrorText.For.
    /// These texts repeat constants in DeviceListWording and must be kept the same as them.
    /// </summary>
    public static string Refusal(Exception error) => error switch
    {
        FfiException.NotMainDevice =>
            "Only your main device can remove a device. Use the device that holds your master key.",
        FfiException.UnknownDevice => "That device is not one of yours.",
        FfiException.ThisDevice =>
            "A device can't remove itself. Reset it or leave from it instead.",
        _ => ErrorText.For(error),
    };
}

/// <summary>The replies from the Declare command: whether it is to run, and if not, what to say
/// instead.</summary>
internal sealed record DeviceDeclaration(bool Declare, string? Note);

/// <summary>
/// The words on the device-listing page. Not in the core.
/// </summary>
internal static class DeviceListWording
{
    internal const string YourMainDeviceTheOneThatHolds = "Your main device, the one that holds your master key, can remove a device. " +
        "Here it takes your 24 recovery words.";


    public const string Heading = "Your devices";

    /// <summary>The title of this device's own row.</summary>
    public const string ThisDevice = "This device";

    public const string Gone = "Removed";
    public const string DeclareGone = "Remove";

    public const string Explanation = "The devices linked to your identity. A name is shown only on the device that " +
        "linked it. A time is when this PC last reached the device, not whether it is on now.";

    /// <summary>
    /// This is the same text as the constant above, so the two cannot drift apart.
    /// </summary>
    public const string SecondaryNote = YourMainDeviceTheOneThatHolds;

    public const string None = "No devices are listed yet.";

    // Asked on the remove button's own popup, before anything else is read: unlike linking a
    // device, no sentence says what will happen, so the question holds it instead.
    public const string ConfirmTitle = "Remove this device?";

    /// <summary>
    /// This is also the number quoted in ConfirmMessage.
    /// </summary>
    public const int MaxDevices = 8;
    public const string HelloMessage = "Remove a device";
    public const string NoHello =
        "To remove a device, set up Windows Hello on this PC (a PIN is enough) in " +
        "Settings > Accounts > Sign-in options.";
    public const string HelloFailed =
        "Windows Hello could not check that it is you. Nothing was changed. Try again when you are ready.";

    // The three things the core can refuse this, beyond reporting that Hello signed nothing,
    // which the caller says itself.
    public const string NotMainDevice =
        "Only your main device can remove a device. Use the device that holds your master key.";
    public const string UnknownDevice = "That device is not one of yours.";
    public const string ThisDeviceRefused =
        "A device can't remove itself. Reset it or leave from it instead.";
    public const string Done = "The device was removed.";

    // The button that takes the main's 24 words, not its Passkey: what a secondary's home
    // needs when its main is lost. They are used for this one removal only.
    public const string DeclareWithWords = "Remove with recovery words";
    public const string DeclareWithWordsTitle = "Remove with recovery words";
    public const string DeclareWithWordsExplanation =
        "Use this if your main device is lost, so nothing here holds your master key. " +
        "Type your 24 recovery words: VALBERA uses them for this one removal and does not keep them. " +
        "The device is taken out of your conversations and refused from now on, " +
        "as when your main device removes it. This can't be undone.";
    public const string DeclareWithWordsButton = "Remove";

    /// <summary>
    /// Longer identifiers are cut to this many characters and shorter ones are kept whole. For
    /// example, "ABCDEF1234" shows as "abcdef12".
    /// </summary>
    public const int IdPrefixLength = 8;

    // U+00B7 MIDDLE DOT, written escaped so the source stays the ASCII the
    // rest of it is.
    public const string Separator = " \u00B7 ";

    /// <summary>A Unix time rendered for this machine: seconds, the way the core reports
    /// times.</summary>
    public static string Date(ulong seconds, TimeZoneInfo? zone = null)
        => TimeZoneInfo.ConvertTime(
                DateTimeOffset.FromUnixTimeSeconds((long)seconds), zone ?? TimeZoneInfo.Local)
            .ToString("d MMM yyyy", System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// The identifier, shortened and lower-cased: the part that tells two apart.
    /// </summary>
    public static string IdPrefix(string deviceId)
        => (deviceId.Length <= IdPrefixLength ? deviceId : deviceId[..IdPrefixLength])
            .ToLowerInvariant();

    /// <summary>
    /// Title and Detail both use this wording, so the two stay the same.
    /// </summary>
    public static string Linked(ulong seconds, TimeZoneInfo? zone = null)
        => $"Linked {Date(seconds, zone)}";

    public static string SetUp(ulong seconds, TimeZoneInfo? zone = null)
        => $"Set up {Date(seconds, zone)}";

    /// <summary>
    /// The fallback title for this device, a remote device's recorded name, or its linked date
    /// where it has none.
    /// </summary>
    public static string Title(LinkedDevice device, TimeZoneInfo? zone = null)
    {
        if (device.IsThisDevice) return ThisDevice;
        // A name of only whitespace counts as none, and the title becomes the linked date.
        string name = device.Name?.Trim() ?? "";
        return string.IsNullOrEmpty(name) ? Linked(device.LinkedAt, zone) : name;
    }

    /// <summary>
    /// The dated lines under a name, each only when it has something to say. This device's
    /// line says when it was set up or linked; a remote device's says when it was linked,
    /// if its name is the title, and when this PC last reached it.
    /// </summary>
    public static string Detail(LinkedDevice device, DateTimeOffset now, TimeZoneInfo? zone = null)
    {
        if (device.IsThisDevice)
        {
            // The main device was set up here, not linked, so its own row says so.
            return device.HoldsRootKey ? SetUp(device.LinkedAt, zone) : Linked(device.LinkedAt, zone);
        }

        var lines = new System.Collections.Generic.List<string>();
        // This uses the same trimmed-name test as Title. A row whose title is already its linked
        // date gets no second linked line, so the two methods must change together.
        if (!string.IsNullOrEmpty(device.Name?.Trim())) lines.Add(Linked(device.LinkedAt, zone));

        if (device.LastSeen is ulong seen) lines.Add(LastSeen(seen, now, zone));
        // With no lines this returns an empty string, which makes the row's HasDetail false.
        return string.Join(Separator, lines);
    }

    /// <summary>
    /// How long ago a device last reached this PC, worded by rough size: there is no record
    /// of whether it is on now, only when this PC last heard from it.
    /// </summary>
    public static string LastSeen(ulong seconds, DateTimeOffset now, TimeZoneInfo? zone = null)
    {
        // Each unit is truncated. For example, 90 minutes gives 1.5 hours and reads "1 hour"; 36
        // hours reads "1 day"; 7 days or more shows the date instead. A negative age has fewer
        // than one minute, so it reads as just now.
        TimeSpan age =
            now - DateTimeOffset.FromUnixTimeSeconds((long)seconds);

        // A clock behind, or a seen time just after this reading, is now.
        string since =
            age.TotalMinutes < 1 ? "Last seen just now"
            : age.TotalHours < 1 ? $"Last seen {Plural((int)age.TotalMinutes, "minute")} ago"
                : age.TotalDays < 1 ? $"Last seen {Plural((int)age.TotalHours, "hour")} ago"
                    : age.TotalDays < 7 ? $"Last seen {Plural((int)age.TotalDays, "day")} ago"
                        : $"Last seen {Date(seconds, zone)}";
        return since;
    }

    /// <summary>
    /// Only a count of exactly 1 takes the singular.
    /// </summary>
    private static string Plural(int count, string unit)
        => count == 1 ? $"1 {unit}" : $"{count} {unit}s";

    // What removing a device takes away, shown and spoken for each remote one.
    public static readonly string ConfirmMessage =
        "Use this if the device is lost or stolen. VALBERA takes it out of your conversations, so it can no longer read new messages, " +
        "and gives each contact a new shared secret, so it can no longer find them. A contact who is offline gets the change when VALBERA next reaches them. " +
        $"Your other devices refuse this device from now on, and its place among your {MaxDevices} devices is freed. This can't be undone.";
}
