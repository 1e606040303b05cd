using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Win32;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.Windows.AppLifecycle;
using Microsoft.Windows.AppNotifications;
using Microsoft.Windows.AppNotifications.Builder;
using Windows.Foundation;
using Microsoft.UI.Windowing;
using Windows.Security.Credentials.UI;
using Windows.Storage.Pickers;
using Windows.UI;
using WinRT.Interop;

namespace Valbera;

/// <summary>IP Helper / device default route snapshot (ABI: MIB_IPFORWARD_ROW2).</summary>
public static class WindowsDefaultRoute
{
    const ushort AfInet = 2;
    /// <summary>
    /// Byte offset of the first row: the table starts with a 32-bit row count, and the rows begin 8
    /// bytes in.
    /// </summary>
    const int TableHeader = 8;

    // x64 layout: InterfaceIndex@8, DestinationPrefix@12,
    // PrefixLength@40, NextHop@44, Metric@84.
    [StructLayout(LayoutKind.Explicit, Size = 104)]
    struct MibIpForwardRow2
    {
        [FieldOffset(8)] public uint InterfaceIndex;
        [FieldOffset(12)] public SockaddrInet Prefix;
        [FieldOffset(40)] public byte PrefixLength;
        [FieldOffset(44)] public SockaddrInet NextHop;
        [FieldOffset(84)] public uint Metric;
    }

    [StructLayout(LayoutKind.Explicit, Size = 28)]
    struct SockaddrInet
    {
        [FieldOffset(0)] public ushort Family;
        /// <summary>
        /// Matches the sockaddr_in layout, where the port takes bytes 2–3; only the family and the
        /// IPv4 address are read.
        /// </summary>
        [FieldOffset(4)] public uint Ipv4;
    }

    // ABI: MIB_IPINTERFACE_ROW (x64).
    [StructLayout(LayoutKind.Explicit, Size = 256)]
    struct MibIpInterfaceRow
    {
        [FieldOffset(0)] public ushort Family;
        [FieldOffset(16)] public uint InterfaceIndex;
        [FieldOffset(148)] public uint Metric;
    }

    [DllImport("iphlpapi.dll")]
    static extern uint GetIpForwardTable2(ushort family, out nint table);

    [DllImport("iphlpapi.dll")]
    static extern void FreeMibTable(nint memory);

    [DllImport("iphlpapi.dll")]
    static extern uint GetIpInterfaceEntry(ref MibIpInterfaceRow row);

    /// <summary>Defaults the device itself resolves (0.0.0.0/0 on IPv4 rows,
    /// per-interface metric included), or null when the API is unreadable.</summary>
    public static IReadOnlyList<DefaultRoute>? Read()
    {
        try
        {
            // On a nonzero status no table was returned, so the call returns before the inner try
            // and nothing is freed.
            if (GetIpForwardTable2(AfInet, out var table) != 0) return null;  // ERROR_SUCCESS = 0
            try
            {
                return Defaults(table);
            }
            finally
            {
                // Runs whether Defaults returns or throws. Rows are copied into managed structs
                // first, so nothing returned points into the freed table.
                FreeMibTable(table);
            }
        }
        catch (Exception exception) when (exception is DllNotFoundException or EntryPointNotFoundException)
        {
            // A missing iphlpapi.dll or export is reported as null, the same as an API failure;
            // any other exception propagates.
            return null;
        }
    }

    static List<DefaultRoute> Defaults(nint table)
    {
        var count = Marshal.ReadInt32(table);
        var size = Marshal.SizeOf<MibIpForwardRow2>();
        var defaults = new List<DefaultRoute>();
        for (var index = 0; index < count; index++)
        {
            var row = Marshal.PtrToStructure<MibIpForwardRow2>(table + TableHeader + index * size);
            if (row.PrefixLength != 0 || row.Prefix.Family != AfInet || row.Prefix.Ipv4 != 0) continue;
            var metric = InterfaceMetric(row.InterfaceIndex);
            if (metric == null) continue;
            var nextHop = new IPAddress((long)row.NextHop.Ipv4);
            // The combined metric is the route metric plus the interface metric: a route of 25 on
            // an interface of 10 gives 35. Widening to long keeps the sum of two uints from
            // overflowing.
            defaults.Add(new DefaultRoute((int)row.InterfaceIndex,
                row.NextHop.Family != AfInet || nextHop.Equals(IPAddress.Any)
                    ? null : nextHop, row.Metric + (long)metric.Value));
        }
        return defaults;
    }

    /// <summary>Per-interface IPv4 metric from GetIpInterfaceEntry, or
    /// null when unreadable (the caller drops the row).</summary>
    static uint? InterfaceMetric(uint interfaceIndex)
    {
        // Family and InterfaceIndex must be set before the call because they select which
        // interface row is filled in.
        var row = new MibIpInterfaceRow { Family = AfInet, InterfaceIndex = interfaceIndex };
        return GetIpInterfaceEntry(ref row) == 0 ? row.Metric : null;
    }
}
