/*
 * Moves a RestoredPhone, a name plus a flag for whether it replaces this device, across the
 * foreign-function boundary; the converter handles the string first and the flag second in Read,
 * Write and AllocationSize alike.
 */
using System.Runtime.CompilerServices;

namespace uniffi.valbera_ffi {
/// <summary>
/// One entry per backed-up device besides this one.
/// </summary>
internal record RestoredPhone (
    string Name, 
    bool ReplacesThisDevice
) {
}

}
namespace uniffi.valbera_ffi {
internal class FfiConverterTypeRestoredPhone: FfiConverterRustBuffer<RestoredPhone> {
    public override RestoredPhone Read(BigEndianStream stream) {
        // The name is read before the flag, matching Write; a different order would misread the
        // stream.
        return new RestoredPhone(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(RestoredPhone value) {
        return (
            + FfiConverterString.INSTANCE.AllocationSize(value.Name)
            + FfiConverterBoolean.INSTANCE.AllocationSize(value.ReplacesThisDevice)
        );
    }

    public override void Write(RestoredPhone value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.Name, stream);
            FfiConverterBoolean.INSTANCE.Write(value.ReplacesThisDevice, stream);
    }

    public static FfiConverterTypeRestoredPhone INSTANCE = new FfiConverterTypeRestoredPhone();
}
}
