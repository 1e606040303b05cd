/*
 * Drives the relay section of a group conversation: fixed wording, rules for when the section
 * shows, an adapter from Client to IGroupRelayControl, and GroupRelaysModel, which holds the
 * state. The model keeps the active relays and the offerable candidates fetched through the
 * control. It turns them into rows for the user's own relays and rows for relays shared by
 * members, and raises Changed when the state moves. RefreshAsync, and the silent refresh run after
 * each toggle, both bump one generation counter, so a fetch that finishes after a newer one began
 * is dropped. ToggleAsync marks the address in an optimistic map while the offer or withdraw call
 * runs, then refreshes and clears the mark.
 */
using uniffi.valbera_ffi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Valbera;

internal static class GroupRelayWording
{
    internal const string SectionTitle = "Group relays";
    internal const string SectionSummary =
        "Relays store encrypted messages for this group while members are offline. They cannot read messages or see who is in the group.";
    internal const string EmptyNote = "No relays are set up for this group yet.";
    internal const string YoursHeading = "Your relays";
    internal const string SharedHeading = "Shared by members";
    internal const string ThisDevice = "This device";
    internal const string OwnComputer = "Your computer";
    internal const string External = "External relay";
    internal const string OfferNote =
        "Turn on a relay you run to store encrypted messages for this group.";
    internal const string NoOfferableNote =
        "To offer a relay for this group, add one in Network settings or turn on \"Serve as a relay\" on a desktop.";
    internal const string NewGroupOfferTitle = "Use your computer as a relay";
    internal const string NewGroupOfferNote =
        "Lets members sync messages, boards, and live chat while phones are offline. Shares your computer's relay address with the group.";

    internal static string SharedBy(string name) => $"Shared by {name}";

    internal static string SourceLabel(GroupRelaySource source) => source switch
    {
        GroupRelaySource.ThisDevice => ThisDevice,
        GroupRelaySource.OwnComputer => OwnComputer,
        _ => External,
    };

    /// <summary>
    /// When the name is null or whitespace, the label falls back to at most the first 8 characters
    /// of OfferedById. For example, "abcdef0123456789" gives "Shared by abcdef01", and a
    /// 5-character id is used whole; Math.Min keeps the slice in range.
    /// </summary>
    internal static string MemberLabel(GroupRelay relay) =>
        SharedBy(string.IsNullOrWhiteSpace(relay.OfferedByName)
            ? relay.OfferedById[..Math.Min(8, relay.OfferedById.Length)]
            : relay.OfferedByName);
}

internal static class GroupRelayRules
{
    public static bool CanManageRelays(Conversation conversation) =>
        conversation.IsGroup && ChatWording.CanWrite(conversation);

    /// <summary>
    /// Non-group conversations never show the section. In a group it shows to anyone who can manage
    /// relays, and to everyone else only while at least one relay is active.
    /// </summary>
    public static bool ShowsSection(Conversation conversation, int activeRelayCount) =>
        conversation.IsGroup && (CanManageRelays(conversation) || activeRelayCount > 0);
}

/// <summary>
/// Forwards each call to the wrapped Client for the given conversation id, adding no state or
/// checks.
/// </summary>
internal sealed class ClientGroupRelayControl : IGroupRelayControl
{
    private readonly Client _client;

    public ClientGroupRelayControl(Client client) => _client = client;

    public IReadOnlyList<GroupRelay> GroupRelays(string conversationId) =>
        _client.GroupRelays(conversationId);

    public async Task<IReadOnlyList<GroupRelayCandidate>> OfferableGroupRelays(
        string conversationId) =>
        await _client.OfferableGroupRelays(conversationId);

    public Task OfferGroupRelay(string conversationId, string relay) =>
        _client.OfferGroupRelay(conversationId, relay);

    public Task WithdrawGroupRelay(string conversationId, string relay) =>
        _client.WithdrawGroupRelay(conversationId, relay);
}

/// <summary>
/// Offered is the state to display: the pending optimistic value while IsBusy is true, otherwise
/// the fetched one. CanToggle says whether the UI may switch the row.
/// </summary>
internal sealed record YourGroupRelayRow(
    string RelayAddress,
    string Label,
    bool Offered,
    bool IsBusy,
    bool CanToggle);

internal sealed record SharedGroupRelayRow(string RelayAddress, string Label);

internal sealed class GroupRelaysModel
{
    private readonly IGroupRelayControl _control;
    private readonly string _conversationId;
    private IReadOnlyList<GroupRelay> _active;
    /// <summary>
    /// Shared by both refresh paths. A refresh stores its results only if the counter is unchanged
    /// after its await, so the newest refresh wins.
    /// </summary>
    private int _refreshGeneration;
    /// <summary>
    /// Holds the address of each toggle in flight and the state that toggle asked for. Its presence
    /// alone means busy, and it uses the same ordinal comparison as the row de-duplication.
    /// </summary>
    private readonly Dictionary<string, bool> _optimisticOffered = new(StringComparer.Ordinal);
    private IReadOnlyList<GroupRelayCandidate> _offerable = Array.Empty<GroupRelayCandidate>();

    public GroupRelaysModel(
        IGroupRelayControl control,
        string conversationId,
        IReadOnlyList<GroupRelay>? initialActive = null)
    {
        _control = control;
        _conversationId = conversationId;
        _active = initialActive ?? Array.Empty<GroupRelay>();
    }

    public event Action? Changed;

    public IReadOnlyList<GroupRelay> ActiveRelays => _active;

    public IReadOnlyList<GroupRelayCandidate> OfferableRelays => _offerable;

    /// <summary>
    /// Stays false until a refresh stores results or finds the conversation unknown. This keeps the
    /// no-offerable note hidden before anything has loaded.
    /// </summary>
    public bool HasLoadedOfferable { get; private set; }

    public string? Error { get; private set; }

    public bool IsBusy(string relayAddress) => _optimisticOffered.ContainsKey(relayAddress);

    public bool ShowsSection(Conversation conversation) =>
        GroupRelayRules.ShowsSection(conversation, _active.Count);

    /// <summary>
    /// Replaces only the active list and does not raise Changed.
    /// </summary>
    public void SyncActive(IReadOnlyList<GroupRelay> nextActive) => _active = nextActive;

    /// <summary>
    /// Candidates come first, and only when canManage is true; own active relays not already listed
    /// follow. For example, candidate A with Offered false and a pending offer of true gives a row
    /// with Offered true and IsBusy true.
    /// </summary>
    public IReadOnlyList<YourGroupRelayRow> YourRelays(bool canManage)
    {
        var rows = new List<YourGroupRelayRow>();
        var seen = new HashSet<string>(StringComparer.Ordinal);

        if (canManage)
        {
            foreach (var candidate in _offerable)
            {
                // Duplicate addresses keep only their first row, whether from a candidate or an
                // active relay.
                if (!seen.Add(candidate.RelayAddress))
                    continue;
                var busy = _optimisticOffered.TryGetValue(candidate.RelayAddress, out var offered);
                var effective = busy ? offered : candidate.Offered;
                rows.Add(new YourGroupRelayRow(
                    candidate.RelayAddress,
                    GroupRelayWording.SourceLabel(candidate.Source),
                    effective,
                    busy,
                    true));
            }
        }

        // Own relays that are active but not listed as offerable still show as offered.
        foreach (var relay in _active)
        {
            // Relays from other members go to SharedRelays. Addresses already added from the
            // candidates are skipped.
            if (!relay.IsMine || !seen.Add(relay.RelayAddress))
                continue;
            var busy = _optimisticOffered.TryGetValue(relay.RelayAddress, out var optimistic);
            // An active own relay counts as offered unless a managed toggle is pending for it.
            // Such a row is busy only when canManage is true, and can be switched only then.
            var toggleAllowed = canManage && busy;
            var offered = toggleAllowed ? optimistic : true;
            rows.Add(new YourGroupRelayRow(
                relay.RelayAddress,
                GroupRelayWording.External,
                offered,
                toggleAllowed,
                canManage));
        }

        return rows;
    }

    public IReadOnlyList<SharedGroupRelayRow> SharedRelays()
    {
        var rows = new List<SharedGroupRelayRow>();
        rows.AddRange(_active
            .Where(relay => !relay.IsMine)
            .Select(relay => new SharedGroupRelayRow(
                relay.RelayAddress,
                GroupRelayWording.MemberLabel(relay))));
        return rows;
    }

    /// <summary>
    /// Candidate rows count only when they are offered. Shared relays and own active rows always
    /// count.
    /// </summary>
    public bool HasAnyActiveRelay(bool canManage) =>
        SharedRelays().Count > 0 || YourRelays(canManage).Any(row => row.Offered);

    public bool ShowsEmptyNote(Conversation conversation) =>
        ShowsSection(conversation) &&
        !HasAnyActiveRelay(GroupRelayRules.CanManageRelays(conversation));

    public bool ShowsNoOfferableNote(Conversation conversation)
    {
        var canManage = GroupRelayRules.CanManageRelays(conversation);
        // Shows only after loading, and only when there are no candidates and no own active relays
        // at all.
        return canManage && HasLoadedOfferable && YourRelays(canManage).Count == 0;
    }

    public async Task RefreshAsync(bool canManage)
    {
        var generation = ++_refreshGeneration;
        try
        {
            // The active list is read in a synchronous call before the await. Only the offerable
            // fetch runs asynchronously.
            var nextActive = _control.GroupRelays(_conversationId);
            var nextOfferable = canManage
                ? await _control.OfferableGroupRelays(_conversationId)
                : Array.Empty<GroupRelayCandidate>();
            if (generation != _refreshGeneration)
                return;
            _active = nextActive;
            _offerable = nextOfferable;
            HasLoadedOfferable = true;
            Changed?.Invoke();
        }
        catch (FfiException.UnknownConversation)
        {
            // An unknown conversation clears all state, including pending toggles, and still
            // counts as loaded.
            if (generation != _refreshGeneration)
                return;
            _active = Array.Empty<GroupRelay>();
            _offerable = Array.Empty<GroupRelayCandidate>();
            _optimisticOffered.Clear();
            HasLoadedOfferable = true;
            Changed?.Invoke();
        }
        catch (Exception ex)
        {
            // Any other failure is only logged. The state is kept as it was and Changed is not
            // raised.
            System.Diagnostics.Debug.WriteLine(
                $"GroupRelaysModel.RefreshAsync({_conversationId}) failed: {ex}");
        }
    }

    /// <summary>
    /// Returns false without calling the control when managing is off, the address is blank, a
    /// toggle for it is pending, it is not among the user's rows, or it is already in the requested
    /// state.
    /// </summary>
    public async Task<bool> ToggleAsync(string relayAddress, bool offer, bool canManage)
    {
        if (!canManage || string.IsNullOrWhiteSpace(relayAddress))
            return false;
        if (_optimisticOffered.ContainsKey(relayAddress))
            return false;

        var rows = YourRelays(canManage);
        var current = rows.FirstOrDefault(row => row.RelayAddress == relayAddress);
        if (current is null || current.Offered == offer)
            return false;

        Error = null;
        // The address is marked busy with its target state before the call, and Changed lets the
        // UI show the pending value at once.
        _optimisticOffered[relayAddress] = offer;
        Changed?.Invoke();

        var succeeded = false;
        try
        {
            if (offer)
                await _control.OfferGroupRelay(_conversationId, relayAddress);
            else
                await _control.WithdrawGroupRelay(_conversationId, relayAddress);
            succeeded = true;
            // The change is applied locally at once, so the state is right even if the following
            // refresh fails.
            ApplyLocalToggle(relayAddress, offer);
        }
        catch (Exception ex)
        {
            Error = ErrorText.For(ex);
        }
        finally
        {
            // The refresh runs after success or failure. If its results were not stored, a
            // successful change is applied again; doing so twice gives the same state.
            var refreshed = await RefreshSilentlyAsync(canManage);
            if (succeeded && !refreshed)
                ApplyLocalToggle(relayAddress, offer);
            // The busy mark is removed only after the refresh, so the row stays pending until
            // fresh data is in.
            _optimisticOffered.Remove(relayAddress);
            Changed?.Invoke();
        }

        return succeeded;
    }

    /// <summary>
    /// Updates Offered on the matching candidate. A withdrawal also drops the user's own active
    /// entry for that address. An offer adds no active entry, so a relay offered outside the
    /// candidate list appears only after a refresh.
    /// </summary>
    private void ApplyLocalToggle(string relayAddress, bool offered)
    {
        if (_offerable.Count > 0)
        {
            _offerable = _offerable
                .Select(candidate => candidate.RelayAddress == relayAddress
                    ? candidate with { Offered = offered }
                    : candidate)
                .ToList();
        }

        if (!offered)
        {
            _active = _active
                .Where(relay => !relay.IsMine || relay.RelayAddress != relayAddress)
                .ToList();
        }
    }

    /// <summary>
    /// Works like RefreshAsync but reports whether it stored results. It raises no Changed and
    /// leaves the optimistic map to the caller.
    /// </summary>
    private async Task<bool> RefreshSilentlyAsync(bool canManage)
    {
        var generation = ++_refreshGeneration;
        try
        {
            var nextActive = _control.GroupRelays(_conversationId);
            var nextOfferable = canManage
                ? await _control.OfferableGroupRelays(_conversationId)
                : Array.Empty<GroupRelayCandidate>();
            if (generation != _refreshGeneration)
                return false;
            _active = nextActive;
            _offerable = nextOfferable;
            HasLoadedOfferable = true;
            return true;
        }
        catch (FfiException.UnknownConversation)
        {
            if (generation != _refreshGeneration)
                return false;
            _active = Array.Empty<GroupRelay>();
            _offerable = Array.Empty<GroupRelayCandidate>();
            HasLoadedOfferable = true;
            return true;
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine(
                $"GroupRelaysModel.RefreshSilentlyAsync({_conversationId}) failed: {ex}");
            return false;
        }
    }
}
