/*
 * Converts a RelaySettings record to and from a stream one field at a time. Write emits the six
 * flags in declaration order and then the optional daily cap. Read consumes them in that same
 * order to rebuild the record. AllocationSize adds up the size each field's converter reports. All
 * three methods must list the fields in identical order, since nothing in the stream names a
 * field.
 */
using System.Runtime.CompilerServices;

namespace uniffi.valbera_ffi {
internal class FfiConverterTypeRelaySettings: FfiConverterRustBuffer<RelaySettings> {
    public override RelaySettings Read(BigEndianStream stream) {
        // Arguments are evaluated left to right, so each Read takes the next value from the
        // stream; their order has to match both the record's constructor parameters and Write
        // below.
        return new RelaySettings(
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterOptionalUInt32.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(RelaySettings value) {
        // The first plus is unary, so the total is simply the sum of the per-field sizes.
        return (
            + FfiConverterBoolean.INSTANCE.AllocationSize(value.Serve)
            + FfiConverterBoolean.INSTANCE.AllocationSize(value.ShareWithContacts)
            + FfiConverterBoolean.INSTANCE.AllocationSize(value.OnlyOnMains)
            + FfiConverterBoolean.INSTANCE.AllocationSize(value.OnlyOnUnmetered)
            + FfiConverterBoolean.INSTANCE.AllocationSize(value.KeepAwake)
            + FfiConverterBoolean.INSTANCE.AllocationSize(value.StartAtLogin)
            + FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.DailyTotalGib)
        );
    }

    public override void Write(RelaySettings value, BigEndianStream stream) {
            FfiConverterBoolean.INSTANCE.Write(value.Serve, stream);
            FfiConverterBoolean.INSTANCE.Write(value.ShareWithContacts, stream);
            FfiConverterBoolean.INSTANCE.Write(value.OnlyOnMains, stream);
            FfiConverterBoolean.INSTANCE.Write(value.OnlyOnUnmetered, stream);
            FfiConverterBoolean.INSTANCE.Write(value.KeepAwake, stream);
            FfiConverterBoolean.INSTANCE.Write(value.StartAtLogin, stream);
            // Written last, so Read picks up the optional cap only after all six flags.
            FfiConverterOptionalUInt32.INSTANCE.Write(value.DailyTotalGib, stream);
    }

    public static FfiConverterTypeRelaySettings INSTANCE = new FfiConverterTypeRelaySettings();
}

/// <summary>How this computer serves as a relay: whether it serves, whether contacts may use it, the
/// conditions it serves under (mains power, unmetered network, kept awake, started at login) and an
/// optional daily cap in GiB.</summary>
internal record RelaySettings(
    bool Serve,
    bool ShareWithContacts,
    bool OnlyOnMains,
    bool OnlyOnUnmetered,
    bool KeepAwake,
    bool StartAtLogin,
    uint? DailyTotalGib
) {
}
}
