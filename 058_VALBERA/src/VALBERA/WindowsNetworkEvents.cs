/*
 * Forwards network address and availability changes, system resume and window restore to a
 * NetworkChanges instance. Network events call Notify(false) on whatever thread raises them.
 * Resume and restore call Notify(true) on a thread-pool task. Dispose unhooks all four handlers
 * and then disposes the NetworkChanges it was given.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.Win32;

namespace Valbera;

/// <summary>Owns unmanaged native-window handlers independently from AP reconciliation.</summary>
public sealed class WindowsNetworkEvents : IDisposable
{
    readonly NetworkChanges changes;
    readonly Window window;
    readonly RestoreWatch restore = new();

    public WindowsNetworkEvents(NetworkChanges changes, Window window)
    {
        this.changes = changes;
        this.window = window;
        NetworkChange.NetworkAddressChanged += OnNetworkEvent;
        NetworkChange.NetworkAvailabilityChanged += OnNetworkEvent;
        SystemEvents.PowerModeChanged += OnPowerModeChanged;
        window.AppWindow.Changed += OnWindowChanged;
    }

    void OnNetworkEvent(object? sender, EventArgs e) => changes.Notify(false);

    void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
    {
        if (e.Mode == PowerModes.Resume) NotifyOffUiThread();
    }

    void OnWindowChanged(AppWindow sender, AppWindowChangedEventArgs args)
    {
        var minimized = sender.Presenter is OverlappedPresenter
            { State: OverlappedPresenterState.Minimized };
        // RestoreWatch decides from the minimized flag whether this change is a restore; Notify
        // runs only when it reports one.
        if (restore.Restored(minimized)) NotifyOffUiThread();
    }

    /// <summary>
    /// Task.Run moves Notify off the thread raising the event, such as the UI thread for
    /// AppWindow.Changed. The task is not awaited.
    /// </summary>
    void NotifyOffUiThread() => Task.Run(() => changes.Notify(true));

    public void Dispose()
    {
        NetworkChange.NetworkAddressChanged -= OnNetworkEvent;
        NetworkChange.NetworkAvailabilityChanged -= OnNetworkEvent;
        SystemEvents.PowerModeChanged -= OnPowerModeChanged;
        window.AppWindow.Changed -= OnWindowChanged;
        // Disposing here makes this class the owner of the NetworkChanges passed to its
        // constructor.
        changes.Dispose();
    }
}
