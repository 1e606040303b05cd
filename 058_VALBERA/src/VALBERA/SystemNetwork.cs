using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace Valbera;

/// <summary>
/// The machine's network as Windows reports it, for NetworkReading: every adapter, and the IPv4
/// default routes of the route table (GetIpForwardTable).
/// </summary>
internal static class SystemNetwork
{
    private const int ErrorInsufficientBuffer = 122;
    private const int ErrorNoData = 232;

    public static NetworkState Read() => NetworkReading.Read(
        NetworkInterface.GetAllNetworkInterfaces().Select(AdapterOf).ToList(), DefaultRoutes());

    private static Adapter AdapterOf(NetworkInterface adapter)
    {
        var properties = adapter.GetIPProperties();
        return new Adapter(
            adapter.Id,
            adapter.NetworkInterfaceType,
            adapter.OperationalStatus == OperationalStatus.Up,
            // A temporary (privacy) address is one whose suffix Windows made up at random.
            properties.UnicastAddresses.Select(a => new AdapterAddress(a.Address, a.SuffixOrigin == SuffixOrigin.Random)).ToList(),
            properties.GatewayAddresses.Select(g => g.Address).ToList(),
            IPv4Index(properties));
    }

    // The index the IPv4 routes name; an adapter without IPv4 has none (0).
    private static int IPv4Index(IPInterfaceProperties properties)
    {
        try { return properties.GetIPv4Properties()?.Index ?? 0; }
        catch (NetworkInformationException) { return 0; }
    }

    /// <summary>The routes to 0.0.0.0/0; empty for a table with none, null when the table can't be
    /// read, so the adapters' own gateways are taken instead.</summary>
    private static List<DefaultRoute>? DefaultRoutes()
    {
        var size = 0;
        var first = GetIpForwardTable(IntPtr.Zero, ref size, false);
        if (first == ErrorNoData) return [];
        if (first != ErrorInsufficientBuffer) return null;
        var table = Marshal.AllocHGlobal(size);
        try
        {
            if (GetIpForwardTable(table, ref size, false) != 0) return null;
            // The table is its row count followed by the rows.
            var count = Marshal.ReadInt32(table);
            var rowSize = Marshal.SizeOf<MibIpForwardRow>();
            var routes = new List<DefaultRoute>();
            for (var i = 0; i < count; i++)
            {
                var row = Marshal.PtrToStructure<MibIpForwardRow>(table + sizeof(int) + i * rowSize);
                if (row.Destination == 0 && row.Mask == 0)
                    routes.Add(new DefaultRoute((int)row.InterfaceIndex, new IPAddress(row.NextHop), row.Metric1));
            }
            return routes;
        }
        finally
        {
            Marshal.FreeHGlobal(table);
        }
    }

    // MIB_IPFORWARDROW: addresses in network byte order, as IPAddress(long) takes them.
    [StructLayout(LayoutKind.Sequential)]
    private struct MibIpForwardRow
    {
        public uint Destination, Mask, Policy, NextHop, InterfaceIndex, Type, Protocol, Age, NextHopAs;
        public uint Metric1, Metric2, Metric3, Metric4, Metric5;
    }

    [DllImport("iphlpapi.dll")]
    private static extern int GetIpForwardTable(IntPtr table, ref int size, bool order);
}
