/*
 * Keeps the relay-serving settings and status read from an IRelayControl, writes edits back
 * through it, and holds or releases a keep-awake lock as status and the KeepAwake setting change.
 * Every settings edit goes through Change, which refuses to start while another save is pending
 * and re-reads settings and status afterwards, even if the write throws. Turning serving on leads
 * to a share prompt and then, unless the app already keeps running, a keep-running prompt. Both
 * Refresh and Handle reapply the awake state and then raise StatusChanged.
 */
namespace Valbera;

internal sealed class ServeRelayModel
{
    internal const uint DefaultDailyTotalGib = 4;
    internal static readonly uint[] DailyTotalGibs = [1, 2, DefaultDailyTotalGib, 8, 16];

    private readonly IRelayControl control;
    private readonly IRunningSettings running;
    private readonly IKeepAwake awake;
    private bool saving;

    public ServeRelayModel(IRelayControl control, IRunningSettings running, IKeepAwake awake)
    {
        this.control = control;
        this.running = running;
        this.awake = awake;
        // Placeholder values that stay in place if the first Refresh cannot read from the control.
        Settings = new(false, false, true, true, false, true, DefaultDailyTotalGib);
        Status = new(uniffi.valbera_ffi.RelayState.Off, uniffi.valbera_ffi.RelayReach.Unknown, 0, 0, 0, 0, 0);
        Refresh();
    }

    public event Action? StatusChanged;

    public uniffi.valbera_ffi.RelaySettings Settings { get; private set; }

    public uniffi.valbera_ffi.RelayStatus Status { get; private set; }

    public bool AskingShare { get; private set; }

    public bool AskingKeepRunning { get; private set; }

    public bool Saving => saving;

    // Closing the window leaves the app running in the tray. An app kept going
    // for some other reason keeps its own relay running; closing does not take
    // that away.
    public bool ClosingStopsRelay => Settings.Serve && !running.KeepRunning;

    public bool StaysAwake => Status.State == uniffi.valbera_ffi.RelayState.Serving && Settings.KeepAwake;

    public void Refresh()
    {
        // Read failures are swallowed: the previous Settings and Status stay, but the awake state
        // is still reapplied and listeners are still notified.
        try
        {
            Settings = control.RelaySettings();
            Status = control.RelayStatus();
        }
        catch (Exception)
        {
        }
        ApplyAwake();
        StatusChanged?.Invoke();
    }

    public void Handle(uniffi.valbera_ffi.RelayStatus status)
    {
        Status = status;
        ApplyAwake();
        StatusChanged?.Invoke();
    }

    public async Task SetServe(bool on)
    {
        AskingShare = false;
        AskingKeepRunning = false;
        // Read before the change so the login setting is only switched on here when it was off.
        var loginWasOn = running.StartAtLogin;
        // Stops when Change declined because a save was pending, or when serving was turned off.
        // Turning serving on also forces StartAtLogin on in the relay settings; turning it off
        // leaves that setting as it was.
        if (!await Change(s => s with { Serve = on, StartAtLogin = on || s.StartAtLogin }) || !on)
        {
            return;
        }
        if (!loginWasOn)
        {
            running.SetStartAtLogin(true);
        }
        AskingShare = true;
    }

    public async Task AnswerShare(bool share)
    {
        AskingShare = false;
        await Change(s => s with { ShareWithContacts = share });
        // The keep-running prompt is skipped when the app is already kept running.
        if (!running.KeepRunning)
        {
            AskingKeepRunning = true;
        }
    }

    public void AnswerKeepRunning(bool yes)
    {
        AskingKeepRunning = false;
        if (yes)
        {
            running.SetKeepRunning(true);
        }
    }

    public Task SetShare(bool on) => Change(s => s with { ShareWithContacts = on });

    public Task SetOnlyOnMains(bool on) => Change(s => s with { OnlyOnMains = on });

    public Task SetOnlyOnUnmetered(bool on) => Change(s => s with { OnlyOnUnmetered = on });

    public Task SetKeepAwake(bool on) => Change(s => s with { KeepAwake = on });

    public Task SetDailyTotal(uint? gib) => Change(s => s with { DailyTotalGib = gib });

    public async Task SetStartAtLogin(bool on)
    {
        // The running setting is changed first, then the relay setting.
        running.SetStartAtLogin(on);
        await Change(s => s with { StartAtLogin = on });
    }

    public IReadOnlyList<uint?> DailyTotalChoices()
    {
        var values = DailyTotalGibs.Select(g => (uint?)g).ToList();
        // A saved value outside the fixed list is added in sorted order, e.g. 3 gives 1, 2, 3, 4,
        // 8, 16; the null choice always comes last.
        if (Settings.DailyTotalGib is { } gib && !DailyTotalGibs.Contains(gib))
        {
            values.Add(gib);
            values.Sort((a, b) => a!.Value.CompareTo(b!.Value));
        }
        values.Add(null);
        return values;
    }

    public void ConditionsChanged(bool onMains, bool metered)
    {
        control.SetRelayConditions(onMains, metered);
    }

    public void Stop()
    {
        awake.Release();
    }

    private async Task<bool> Change(Func<uniffi.valbera_ffi.RelaySettings, uniffi.valbera_ffi.RelaySettings> edit)
    {
        // A save already in flight makes this return false without calling edit.
        if (saving)
        {
            return false;
        }
        saving = true;
        try
        {
            // The edit is applied to the Settings read by the last Refresh.
            await control.SetRelaySettings(edit(Settings));
            return true;
        }
        finally
        {
            saving = false;
            Refresh();
        }
    }

    private void ApplyAwake()
    {
        if (StaysAwake)
        {
            awake.Hold();
        }
        else
        {
            awake.Release();
        }
    }
}
