/*
 * Passes restore progress across the foreign-function boundary as three flags, which the converter
 * writes, reads and sizes in the same order: AwaitingFirstMeeting, HasPreviousPhone,
 * PreviousPhoneSignedOut.
 */
using System.Runtime.CompilerServices;

namespace uniffi.valbera_ffi {
/// <summary>
/// Restore progress for the settings page.
/// </summary>
internal record RestoreStatus (
    bool AwaitingFirstMeeting, 
    bool HasPreviousPhone, 
    bool PreviousPhoneSignedOut
) {
}

}
namespace uniffi.valbera_ffi {
internal class FfiConverterTypeRestoreStatus: FfiConverterRustBuffer<RestoreStatus> {
    public override RestoreStatus Read(BigEndianStream stream) {
        // The flags carry no names in the stream, so swapping two Read calls would silently swap
        // their meanings.
        return new RestoreStatus(
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(RestoreStatus value) {
        // The total is the sum of the three flag sizes.
        return (
            + FfiConverterBoolean.INSTANCE.AllocationSize(value.AwaitingFirstMeeting)
            + FfiConverterBoolean.INSTANCE.AllocationSize(value.HasPreviousPhone)
            + FfiConverterBoolean.INSTANCE.AllocationSize(value.PreviousPhoneSignedOut)
        );
    }

    public override void Write(RestoreStatus value, BigEndianStream stream) {
            // These must stay in the order Read consumes them.
            FfiConverterBoolean.INSTANCE.Write(value.AwaitingFirstMeeting, stream);
            FfiConverterBoolean.INSTANCE.Write(value.HasPreviousPhone, stream);
            FfiConverterBoolean.INSTANCE.Write(value.PreviousPhoneSignedOut, stream);
    }

    public static FfiConverterTypeRestoreStatus INSTANCE = new FfiConverterTypeRestoreStatus();
}
}
