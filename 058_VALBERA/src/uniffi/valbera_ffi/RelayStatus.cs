/*
 * Carries relay status across the foreign-function boundary: the RelayStatus record holds state,
 * reach, today's byte and circuit counts and three reservation counts, and its converter writes,
 * reads and sizes them in one fixed order. State and Reach go through their own type converters,
 * and the counters through the 64-bit and 32-bit unsigned converters.
 */
using System.Runtime.CompilerServices;

namespace uniffi.valbera_ffi {
/// <summary>
/// Relay status: current state, reach, and today's usage.
/// </summary>
internal record RelayStatus (
    RelayState State, 
    RelayReach Reach, 
    /// <summary>
    /// Bytes relayed so far today.
    /// </summary>
    ulong BytesToday = 0UL, 
    /// <summary>
    /// Circuits so far today.
    /// </summary>
    ulong CircuitsToday = 0UL, 
    /// <summary>
    /// How many contacts hold a relay reservation with us.
    /// </summary>
    uint Reservations = 0u, 
    /// <summary>
    /// Of which: our own devices.
    /// </summary>
    uint ReservationsOwner = 0u, 
    /// <summary>
    /// Of which: contacts' relays.
    /// </summary>
    uint ReservationsContacts = 0u
) {
}

}
namespace uniffi.valbera_ffi {
internal class FfiConverterTypeRelayStatus: FfiConverterRustBuffer<RelayStatus> {
    public override RelayStatus Read(BigEndianStream stream) {
        // Every argument is passed positionally, so the record's zero defaults never apply here;
        // each value comes from the stream in the order Write uses.
        return new RelayStatus(
            FfiConverterTypeRelayState.INSTANCE.Read(stream),
            FfiConverterTypeRelayReach.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterUInt32.INSTANCE.Read(stream),
            FfiConverterUInt32.INSTANCE.Read(stream),
            FfiConverterUInt32.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(RelayStatus value) {
        // Sums what each field's converter reports, in the same field sequence that Write emits.
        return (
            + FfiConverterTypeRelayState.INSTANCE.AllocationSize(value.State)
            + FfiConverterTypeRelayReach.INSTANCE.AllocationSize(value.Reach)
            + FfiConverterUInt64.INSTANCE.AllocationSize(value.BytesToday)
            + FfiConverterUInt64.INSTANCE.AllocationSize(value.CircuitsToday)
            + FfiConverterUInt32.INSTANCE.AllocationSize(value.Reservations)
            + FfiConverterUInt32.INSTANCE.AllocationSize(value.ReservationsOwner)
            + FfiConverterUInt32.INSTANCE.AllocationSize(value.ReservationsContacts)
        );
    }

    public override void Write(RelayStatus value, BigEndianStream stream) {
            // State and Reach lead the layout; moving them would shift every later counter that
            // Read takes.
            FfiConverterTypeRelayState.INSTANCE.Write(value.State, stream);
            FfiConverterTypeRelayReach.INSTANCE.Write(value.Reach, stream);
            FfiConverterUInt64.INSTANCE.Write(value.BytesToday, stream);
            FfiConverterUInt64.INSTANCE.Write(value.CircuitsToday, stream);
            // ReservationsOwner and ReservationsContacts are written as separate counts after
            // Reservations, and nothing here checks that they add up to it.
            FfiConverterUInt32.INSTANCE.Write(value.Reservations, stream);
            FfiConverterUInt32.INSTANCE.Write(value.ReservationsOwner, stream);
            FfiConverterUInt32.INSTANCE.Write(value.ReservationsContacts, stream);
    }

    public static FfiConverterTypeRelayStatus INSTANCE = new FfiConverterTypeRelayStatus();
}
}
