/*
 * Turns relay-sharing data from the control interface into display rows and notices for a settings
 * page, and holds the fixed wording for the relay pages. RelayShareModel keeps the last fetched
 * requests and shared relays, and it rebuilds row records each time Asks or SharedRelays is read.
 * A failed answer or removal is attached to the row with the same relay key. Each answer, removal
 * or notification ends in Refresh, which raises Changed so the page reads the rows again.
 * RelayWording maps relay status to state and reach lines and formats byte counts, and a small
 * video-frame metadata record closes the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>A relay a contact shares with this device, as the page shows it.</summary>
/// <param name="Relay">the key of the relay</param>
/// <param name="Text">the row's wording</param>
/// <param name="Addresses">this relay's addresses, one a line</param>
/// <param name="Refused">true when the contact no longer shares it</param>
/// <param name="RemoveLabel">the remove button's accessible name</param>
/// <param name="Failure">what a rejected try said, or empty</param>
internal sealed record SharedRelayRow(
    string Relay,
    string Text,
    string Addresses,
    bool Refused,
    string RemoveLabel,
    string Failure)
{
    // Empty when there is nothing to say.
    public string NoLongerShared => Refused
        ? RelayShareWording.NoLongerShared
        : "";

    /// <summary>
    /// The same text on every row; the per-contact accessible name is carried separately in
    /// RemoveLabel.
    /// </summary>
    public string Remove => RelayShareWording.Remove;

    /// <summary>
    /// True exactly when ProblemOf found text for this row's relay, since an empty Failure means no
    /// problem.
    /// </summary>
    public bool HasProblem => Failure.Length > 0;
}

/// <summary>
/// The model holds at most one of these at a time, and Relay is matched against the key of each
/// request and shared row.
/// </summary>
internal sealed record RelayShareProblem(string Relay, string Text);

/// <summary>
/// What the page on contacts' relays shows: the open requests, the relays
/// shared with this device, and a rejected try's words next to its row.
/// </summary>
internal sealed class RelayShareModel
{
    /// <summary>
    /// The source of both lists and the target of answers and removals; the model catches every
    /// exception thrown by these calls.
    /// </summary>
    IRelayShareControl control;
    /// <summary>
    /// Relays already announced by OnAsked. Entries are only ever added, so a relay that asks again
    /// later gets no second notice.
    /// </summary>
    readonly HashSet<string> told = [];

    /// <summary>
    /// Both lists start empty, so rows read before the first Refresh come out empty.
    /// </summary>
    IReadOnlyList<RelayShareAsk> asks = [];
    IReadOnlyList<SharedRelay> shared = [];
    /// <summary>
    /// The single failure shown on the page. It is cleared at the start of each Answer or Remove,
    /// so a new try hides the old message even when it concerns a different relay.
    /// </summary>
    RelayShareProblem? problem;

    public RelayShareModel(IRelayShareControl control)
    {
        this.control = control;
    }

    /// <summary>
    /// Returns the problem text only for the matching relay: a problem stored for "r1" gives "" for
    /// the row of "r2".
    /// </summary>
    private string ProblemOf(string relay) =>
        problem is { } p && p.Relay == relay
            ? p.Text
            : "";

    /// <summary>
    /// Raised after every Refresh, including one whose fetch failed.
    /// </summary>
    public event Action? Changed;

    /// <summary>
    /// Built anew on each read rather than cached, so the rows always carry the current problem
    /// text.
    /// </summary>
    public IReadOnlyList<RelayAskRow> Asks =>
        [
            .. asks
                .Select(ask => new RelayAskRow(
                    ask.Relay,
                    RelayShareWording.AskRow(ask.ContactName),
                    RelayShareWording.YesLabel(ask.ContactName),
                    RelayShareWording.NoLabel(ask.ContactName),
                    ProblemOf(ask.Relay))),
        ];

    /// <summary>
    /// Addresses are joined with '\n' to give one per line, and an empty address list gives "".
    /// </summary>
    public IReadOnlyList<SharedRelayRow> SharedRelays =>
        [
            .. shared
                .Select(relay => new SharedRelayRow(
                    relay.Relay,
                    RelayShareWording.SharedRow(relay.ContactName),
                    string.Join('\n', relay.Addresses),
                    relay.Refused,
                    RelayShareWording.RemoveLabel(relay.ContactName),
                    ProblemOf(relay.Relay))),
        ];

    /// <summary>
    /// Fetches the lists again. Never fails: on an error the previous lists
    /// stay.
    /// </summary>
    public void Refresh()
    {
        // RelayShareAsks is assigned before SharedRelays is called, so if the second call throws,
        // the requests are new while the shared list keeps its previous value.
        try
        {
            asks = control.RelayShareAsks();
            shared = control.SharedRelays();
        }
        catch (Exception) { }

        // Raised even when the fetch failed, so a problem set just before this call still reaches
        // the page.
        Changed?.Invoke();
    }

    /// <summary>
    /// A device sent a request: the notice to announce, or none once it was
    /// announced already.
    /// </summary>
    public string? OnAsked(string relay)
    {
        // Fetches first so that the request just received is already in asks when it is looked up.
        Refresh();
        RelayShareAsk? ask = asks.FirstOrDefault(candidate => candidate.Relay == relay);

        // told.Add runs only when the request was found, so an unknown relay is not marked and can
        // still be announced on a later call. Add returns false for a relay already announced,
        // which gives null.
        return ask is not null && told.Add(relay)
            ? RelayShareWording.AskNotice(ask.ContactName)
            : null;
    }

    /// <summary>
    /// A contact re-sent its shares, so the page shows them again.
    /// </summary>
    public void OnChanged() => Refresh();

    /// <summary>
    /// Returns what the control reports. On an exception it returns false and records the error
    /// text against this relay.
    /// </summary>
    public async Task<bool> Answer(string relay, bool accept)
    {
        // Cleared before the try, so a successful answer leaves no stale message behind.
        problem = null;

        try
        {
            return await control.AnswerRelayShare(relay, accept);
        }
        catch (Exception e)
        {
            // Stored before the finally block runs, so the Refresh and Changed that follow already
            // see it.
            problem = new(relay, ErrorText.For(e));
            return false;
        }
        finally
        {
            // Runs after the awaited call completes or its exception is caught, so the lists are
            // refetched either way.
            Refresh();
        }
    }

    /// <summary>
    /// The synchronous counterpart of Answer, with the same clearing, error capture and refetch.
    /// </summary>
    public bool Remove(string relay)
    {
        // Cleared first, so a successful removal leaves no message behind.
        problem = null;

        try
        {
            return control.RemoveSharedRelay(relay);
        }
        catch (Exception e)
        {
            // Stored before the finally block runs, so the Refresh that follows shows it on the
            // row.
            problem = new(relay, ErrorText.For(e));
            return false;
        }
        finally
        {
            Refresh();
        }
    }
}

/// <summary>
/// Contact names are concatenated into these sentences exactly as they are received.
/// </summary>
internal static class RelayShareWording
{
    internal const string AskTitle = "Relay questions";
    internal const string AskNote =
        "If you say yes, this device uses their computer's relay to be reached. "
        + "The relay sees which devices connect through it and when, never what they say.";
    internal const string Yes = "Use it";
    internal const string No = "No, thanks";

    internal const string SharedTitle = "From your contacts";
    internal const string SharedNote =
        "Contacts whose relay you said yes to share these with you. "
        + "A relay a contact stopped sharing stays here, marked, until you remove it.";
    internal const string NoLongerShared =
        "No longer shared. The contact stopped sharing it or removed you.";
    internal const string Remove = "Remove";

    internal static string AskRow(string name) => name + " shares the relay on their computer. Use it?";
    internal static string YesLabel(string name) => "Use the relay of " + name;
    internal static string NoLabel(string name) => "Don't use the relay of " + name;
    internal static string RemoveLabel(string name) => "Remove the relay of " + name;

    internal static string AskNotice(string name) =>
        name + " asks whether this device may use the relay on their computer. Answer in Settings, under Relay.";

    internal static string SharedRow(string name) => name + "'s computer";
}

/// <summary>
/// The words of the relay page.
/// </summary>
internal static class RelayWording
{
    internal const string Heading = "Relay";
    internal const string ServeSwitch = "Serve as a relay";
    internal const string ServeNote =
        "A relay lets your phone, and contacts you share it with, reach you through this computer. "
        + "It sees which devices connect through it and when, never what they say. "
        + "Anyone who is given its address learns this computer's network address and this device's key.";
    internal const string Off = "Off";
    internal const string Serving = "Serving";
    internal const string NotRunning = "On, but VALBERA isn't connected to a network right now.";
    internal const string PausedOnBattery = "Paused: this computer is on battery power.";
    internal const string PausedOnMeteredNetwork = "Paused: this network is metered.";
    internal const string PausedOnDailyTotal = "Paused: today's total has been reached. It starts again at midnight.";
    internal const string WorksWhileAwake = "Works while this computer is awake.";
    internal const string DailyTotalLabel = "Daily total";
    internal const string DailyTotalOff = "No limit";
    internal const string DailyTotalNote =
        "Counts what other people carry through this relay, in either direction, "
        + "so your data plan sees about twice this. Your own devices are never counted.";

    internal const string CarriedTodayLabel = "Carried today";
    internal const string ConnectionsTodayLabel = "Connections today";
    internal const string PlacesHeldLabel = "Places held";
    internal const string PlacesOwnLabel = "Places held by your devices";
    internal const string PlacesContactsLabel = "Places held by contacts' devices";
    internal const string CountsNote =
        "Carried today is what other people sent through this relay since midnight, in either direction. "
        + "Your own devices are not counted. Connections are the ones that carried data. "
        + "Places held are the devices waiting to be reached through this relay, yours included.";
    internal const string SplitNote =
        "Places held by your devices and by your contacts' devices are counted apart. "
        + "Connections are not split: anyone can connect to a device that holds a place, so the relay "
        + "cannot tell whose they are. Nothing says which contact.";
    internal const string ReachUnknown = "Checking whether this computer can be reached from outside.";
    internal const string ReachNotForwarded = "No router forward: works for devices on this network only.";
    internal const string ReachForwarded = "The router forwards the port. Not yet confirmed from outside.";
    internal const string ReachReachable = "Reachable from outside. A contact confirmed it.";
    internal const string ReachUnreachable = "The router says it forwards the port, but a contact couldn't reach it.";
    internal const string ShareSwitch = "Share with my contacts";
    internal const string ShareQuestion = "Share this relay with your contacts?";
    internal const string ShareYes = "Share";
    internal const string ShareNo = "Only my devices";
    internal const string ShareNote =
        "Your own devices always use it. Contacts use it only if you share it, and each contact is asked first.";
    internal const string MainsSwitch = "Only on mains power";
    internal const string UnmeteredSwitch = "Only on a network that is not metered";
    internal const string AwakeSwitch = "Keep this computer awake while relaying";
    internal const string AwakeNote =
        "Stops this PC from going to sleep on its own while the relay is serving. "
        + "With this off, a PC that sleeps is not a relay.";
    internal const string KeepRunningQuestion = "Keep VALBERA running in the notification area when the window is closed?";
    internal const string KeepRunningYes = "Keep running";
    internal const string KeepRunningNo = "Not now";
    internal const string ClosingStopsRelay = "Closing the window stops the relay.";
    internal const string MenuTitle = "Relay";
    internal const string MenuQuitStops = "Quitting VALBERA stops the relay.";
    internal const string MenuQuitRelay = "Quit VALBERA and stop the relay";
    internal const string FirewallNote =
        "The first time VALBERA listens for connections from other computers, Windows Defender Firewall "
        + "may ask whether to allow VALBERA on private networks. If you choose Cancel, the relay can't be "
        + "reached from outside, even when your router forwards the port. "
        + "VALBERA's installer adds no firewall rule, so the question appears the first time the relay is turned on.";

    /// <summary>
    /// The discard arm covers PausedOnDailyTotal and also any state not listed above.
    /// </summary>
    internal static string StateLine(RelayState state) => state switch
    {
        RelayState.Off => Off,
        RelayState.NotRunning => NotRunning,
        RelayState.Serving => Serving,
        RelayState.PausedOnBattery => PausedOnBattery,
        RelayState.PausedOnMeteredNetwork => PausedOnMeteredNetwork,
        _ => PausedOnDailyTotal,
    };

    /// <summary>The reach line, or nothing while no relay is being offered.</summary>
    internal static string? ReachLine(RelayStatus status) => status.State switch
    {
        RelayState.Off or RelayState.NotRunning => null,
        _ => status.Reach switch
        {
            RelayReach.Unknown => ReachUnknown,
            RelayReach.NotForwarded => ReachNotForwarded,
            RelayReach.Forwarded => ReachForwarded,
            RelayReach.Reachable => ReachReachable,
            _ => ReachUnreachable,
        },
    };

    /// <summary>The counts, named rather than handed back in an order to be remembered.</summary>
    internal static IReadOnlyList<(string Label, string Value)>? CountRows(RelayStatus status) =>
        status.State is RelayState.Off or RelayState.NotRunning
            ? null
            :
            [
                (CarriedTodayLabel, ByteCount(status.BytesToday)),
                (ConnectionsTodayLabel, status.CircuitsToday.ToString(System.Globalization.CultureInfo.CurrentCulture)),
                (PlacesHeldLabel, status.Reservations.ToString(System.Globalization.CultureInfo.CurrentCulture)),
                (PlacesOwnLabel, status.ReservationsOwner.ToString(System.Globalization.CultureInfo.CurrentCulture)),
                (
                    PlacesContactsLabel,
                    status.ReservationsContacts.ToString(System.Globalization.CultureInfo.CurrentCulture)
                ),
            ];

    /// <summary>One decimal place; whole bytes below a kibibyte.</summary>
    internal static string ByteCount(ulong bytes)
    {
        // The units start at KiB because anything below 1024 has already returned in bytes.
        string[] units = ["KiB", "MiB", "GiB", "TiB", "PiB"];

        // Values below 1024 print as whole bytes with no decimal place, for example "512 B".
        if (bytes < 1024)
        {
            return $"{bytes} B";
        }

        int unit = 0;

        // Moves up a unit while the value in the next unit is still at least 1024, and stops at
        // PiB. For example, 1,572,864 bytes gives 1536 KiB, so the unit moves to MiB; 1 MiB is
        // below 1024, so the loop stops there.
        while (unit + 1 < units.Length && (bytes >> (10 * (unit + 1))) >= 1024)
        {
            unit++;
        }

        // Values of 1024 PiB or more stay in PiB, so whole can exceed 1023.
        int shift = 10 * (unit + 1);
        ulong whole = bytes >> shift;
        // Takes the remainder below one unit, scales it to tenths and truncates. In the example,
        // 524,288 × 10 >> 20 gives 5, so the result is "1.5 MiB"; 2047 bytes gives "1.9 KiB", not
        // "2.0". The remainder is below 2^50, so multiplying by 10 stays below 2^54 and fits in a
        // ulong.
        ulong tenths = (bytes & ((1UL << shift) - 1)) * 10 >> shift;

        // Uses the invariant culture, so the separator is always '.', whereas the other count rows
        // use the current culture.
        return string.Create(CultureInfo.InvariantCulture, $"{whole}.{tenths} {units[unit]}");
    }

    /// <summary>The combo's choices, one per value the core allows.</summary>
    internal static string DailyTotalChoice(uint? gib) =>
        gib is { } value
            ? $"{value} GiB"
            : DailyTotalOff;
}

/// <summary>
/// A remote video frame's sender, size, timestamp and generation.
/// </summary>
internal readonly record struct RemoteVideoFrameMeta(
    string UserId, int Width, int Height, ulong TimestampMs, long Generation)
{
    /// <summary>
    /// Leaves out UserId, showing only the size, timestamp and generation.
    /// </summary>
    public override string ToString() => $"RemoteVideoFrameMeta({Width}x{Height}, ts={TimestampMs}, gen={Generation})";
}
