using System.Runtime.CompilerServices;

namespace uniffi.valbera_ffi {
/// <summary>
/// A pending prompt for a contact to share their relay.
/// </summary>
internal record RelayShareAsk (
    /// <summary>
    /// Who is asking — the asker's user id.
    /// </summary>
    string ContactId, 
    /// <summary>
    /// Their declared name, for display.
    /// </summary>
    string ContactName, 
    /// <summary>
    /// The relay they're asking to share.
    /// </summary>
    string Relay
) {
}

}
namespace uniffi.valbera_ffi {
/// <summary>
/// All three fields are strings, so swapping two in Read or Write would not fail. It would silently
/// hand over a name as an id, so the order must match the native declaration.
/// </summary>
internal class FfiConverterTypeRelayShareAsk: FfiConverterRustBuffer<RelayShareAsk> {
    public override RelayShareAsk Read(BigEndianStream stream) {
        return new RelayShareAsk(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Each string costs a four-byte length plus its UTF-8 bytes. Id "a", name "Bo" and relay "r"
    /// come to 5 + 6 + 5 = 16 bytes.
    /// </summary>
    public override int AllocationSize(RelayShareAsk value) {
        return (
            + FfiConverterString.INSTANCE.AllocationSize(value.ContactId)
            + FfiConverterString.INSTANCE.AllocationSize(value.ContactName)
            + FfiConverterString.INSTANCE.AllocationSize(value.Relay)
        );
    }

    public override void Write(RelayShareAsk value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.ContactId, stream);
            FfiConverterString.INSTANCE.Write(value.ContactName, stream);
            FfiConverterString.INSTANCE.Write(value.Relay, stream);
    }

    public static FfiConverterTypeRelayShareAsk INSTANCE = new FfiConverterTypeRelayShareAsk();
}
}
