using System.Runtime.CompilerServices;

namespace uniffi.valbera_ffi {
/// <summary>
/// A restore offer from someone we've already met.
/// </summary>
internal record RestoreOffer (
    string UserId, 
    /// <summary>
    /// Their "this is me" marker contribution, if they imprinted one.
    /// </summary>
    string? MarkerUserId, 
    /// <summary>
    /// True when the offer matches the marker.
    /// </summary>
    bool MatchesMarker
) {
}

}
namespace uniffi.valbera_ffi {
/// <summary>
/// The optional converter writes a presence flag before MarkerUserId, so null and an empty string
/// stay distinct across the boundary.
/// </summary>
internal class FfiConverterTypeRestoreOffer: FfiConverterRustBuffer<RestoreOffer> {
    public override RestoreOffer Read(BigEndianStream stream) {
        return new RestoreOffer(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterOptionalString.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// With no marker, the middle field costs a single byte. An offer from "u1" without a marker
    /// comes to 6 + 1 + 1 = 8 bytes.
    /// </summary>
    public override int AllocationSize(RestoreOffer value) {
        return (
            + FfiConverterString.INSTANCE.AllocationSize(value.UserId)
            + FfiConverterOptionalString.INSTANCE.AllocationSize(value.MarkerUserId)
            + FfiConverterBoolean.INSTANCE.AllocationSize(value.MatchesMarker)
        );
    }

    public override void Write(RestoreOffer value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.UserId, stream);
            FfiConverterOptionalString.INSTANCE.Write(value.MarkerUserId, stream);
            FfiConverterBoolean.INSTANCE.Write(value.MatchesMarker, stream);
    }

    public static FfiConverterTypeRestoreOffer INSTANCE = new FfiConverterTypeRestoreOffer();
}
}
