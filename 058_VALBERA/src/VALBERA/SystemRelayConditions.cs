using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Windows.Networking.Connectivity;

namespace Valbera;

/// <summary>
/// The relay conditions as Windows reports them: the AC line status of the power supply and the
/// cost type of the internet connection. Changed is raised on the system's threads when either
/// may have moved.
/// </summary>
internal sealed class SystemRelayConditions : IRelayConditionsSource, IDisposable
{
    [StructLayout(LayoutKind.Sequential)]
    private struct SystemPowerStatus
    {
        public byte ACLineStatus;
        public byte BatteryFlag;
        public byte BatteryLifePercent;
        public byte SystemStatusFlag;
        public int BatteryLifeTime;
        public int BatteryFullLifeTime;
    }

    [DllImport("kernel32.dll")]
    private static extern bool GetSystemPowerStatus(out SystemPowerStatus status);

    public event Action? Changed;

    public SystemRelayConditions()
    {
        SystemEvents.PowerModeChanged += OnPowerModeChanged;
        NetworkInformation.NetworkStatusChanged += OnNetworkStatusChanged;
    }

    /// <summary>A failed read counts as mains, as an unknown line status does.</summary>
    public bool OnMains() =>
        !GetSystemPowerStatus(out var status) || RelayConditions.OnMains(status.ACLineStatus);

    /// <summary>No internet connection counts as not metered.</summary>
    public bool Metered() =>
        NetworkInformation.GetInternetConnectionProfile() is { } profile
        && RelayConditions.Metered((int)profile.GetConnectionCost().NetworkCostType);

    public void Dispose()
    {
        SystemEvents.PowerModeChanged -= OnPowerModeChanged;
        NetworkInformation.NetworkStatusChanged -= OnNetworkStatusChanged;
    }

    private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
    {
        if (e.Mode == PowerModes.StatusChange) Changed?.Invoke();
    }

    private void OnNetworkStatusChanged(object sender) => Changed?.Invoke();
}
