/*
 * Converts several tagged values to and from a big-endian byte stream passed across the foreign
 * function boundary. Each converter writes a 4-byte integer tag, numbered from 1, followed by the
 * payload fields of the chosen case. Read switches on that tag and rebuilds the value.
 * AllocationSize reports the byte count before Write fills the buffer, so all three methods must
 * agree on tag numbers and field order. Nested payloads go through other converters' shared static
 * INSTANCE fields, and any unknown tag or unmatched case throws InternalException.
 */
using System.Runtime.CompilerServices;
#pragma warning disable 1591

namespace uniffi.valbera_ffi;

/// <summary>
/// A closed set of cases modelled as nested records, which the converter matches by type. Demoted
/// has no data, while VoteOpen carries the AdminVote that is still pending.
/// </summary>
internal record DemotionOutcome
{
    public record Demoted: DemotionOutcome {
    }

    public record VoteOpen(AdminVote Vote): DemotionOutcome {
    }
}
class FfiConverterTypeDemotionOutcome : FfiConverterRustBuffer<DemotionOutcome>{
    /// <summary>
    /// Shared singleton that other converters and callers use instead of creating new instances. It
    /// is typed as the base converter, not the concrete class.
    /// </summary>
    public static FfiConverterRustBuffer<DemotionOutcome> INSTANCE = new FfiConverterTypeDemotionOutcome();

    /// <summary>
    /// Consumes the tag first, then only the fields that case owns. For example, the bytes 00 00 00
    /// 01 give Demoted and leave the stream just past the tag.
    /// </summary>
    override public DemotionOutcome Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        switch(value) {
            case 1: return new DemotionOutcome.Demoted();
            // The AdminVote converter reads on from the current stream position, so the vote's
            // bytes must directly follow tag 2.
            case 2: return new DemotionOutcome.VoteOpen(
                FfiConverterTypeAdminVote.INSTANCE.Read(stream)
                );
            // Tag 0, negative tags and anything above 2 land here rather than producing a default
            // value.
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeDemotionOutcome.Read()", value));
        }
    }

    /// <summary>
    /// The size is the 4-byte tag plus the nested payload size. A VoteOpen whose vote needs 20
    /// bytes reports 24, while Demoted is always 4.
    /// </summary>
    override public int AllocationSize(DemotionOutcome value)
    {
        switch(value) {
            case DemotionOutcome.Demoted: return 4;
            case DemotionOutcome.VoteOpen variant: return 4
                + FfiConverterTypeAdminVote.INSTANCE.AllocationSize(variant.Vote)
                ;
            // A null value also ends up here, because type patterns never match null.
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeDemotionOutcome.AllocationSize()", value));
        }
    }


    /// <summary>
    /// Must write exactly the bytes AllocationSize counted, tag first, in the same order Read
    /// expects.
    /// </summary>
    override public void Write(DemotionOutcome value, BigEndianStream stream)
    {
        switch(value) {
            case DemotionOutcome.Demoted:
                stream.WriteInt(1);
                break;
            case DemotionOutcome.VoteOpen variant:
                stream.WriteInt(2);
                FfiConverterTypeAdminVote.INSTANCE.Write(variant.Vote, stream);
                break;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeDemotionOutcome.Write()", value));
        }
    }
}
// ConverterEnum
class FfiConverterTypeDeviceCopy: FfiConverterRustBuffer<DeviceCopy> {
    public static FfiConverterTypeDeviceCopy INSTANCE = new FfiConverterTypeDeviceCopy();

    /// <summary>
    /// Maps wire tags to members by explicit cases rather than by the enum's numeric values, so tag
    /// 1 is Asked and tag 2 is Replaced.
    /// </summary>
    override public DeviceCopy Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        switch(value) {
            case 1: return DeviceCopy.Asked;
            case 2: return DeviceCopy.Replaced;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeDeviceCopy.Read()", value));
        }
    }

    /// <summary>
    /// A fieldless enum always needs just the 4-byte tag, even for a value that Write would reject.
    /// </summary>
    override public int AllocationSize(DeviceCopy value)
    {
        return 4;
    }


    /// <summary>
    /// The tags here must mirror Read. Reordering the enum members does not change the wire
    /// numbers, because every member is mapped by name.
    /// </summary>
    override public void Write(DeviceCopy value, BigEndianStream stream)
    {
        switch(value) {
            case DeviceCopy.Asked:
                stream.WriteInt(1);
                break;
            case DeviceCopy.Replaced:
                stream.WriteInt(2);
                break;
            // Reached by an enum value cast from an integer that matches no named member.
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeDeviceCopy.Write()", value));
        }
    }
}

// ConverterEnum
class FfiConverterTypeDirectFallbackReason: FfiConverterRustBuffer<DirectFallbackReason> {
    public static FfiConverterTypeDirectFallbackReason INSTANCE = new FfiConverterTypeDirectFallbackReason();

    /// <summary>
    /// Tag 1 is NoRelayAvailable and tag 2 is OwnRelayPaused. Any other tag throws instead of
    /// picking a fallback.
    /// </summary>
    override public DirectFallbackReason Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        switch(value) {
            case 1: return DirectFallbackReason.NoRelayAvailable;
            case 2: return DirectFallbackReason.OwnRelayPaused;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeDirectFallbackReason.Read()", value));
        }
    }

    /// <summary>
    /// Always 4 bytes, since no case carries a payload.
    /// </summary>
    override public int AllocationSize(DirectFallbackReason value)
    {
        return 4;
    }


    /// <summary>
    /// Emits the same tag numbers Read accepts, and Read and Write must change together.
    /// </summary>
    override public void Write(DirectFallbackReason value, BigEndianStream stream)
    {
        switch(value) {
            case DirectFallbackReason.NoRelayAvailable:
                stream.WriteInt(1);
                break;
            case DirectFallbackReason.OwnRelayPaused:
                stream.WriteInt(2);
                break;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeDirectFallbackReason.Write()", value));
        }
    }
}

// ConverterEnum
class FfiConverterTypeDropReason: FfiConverterRustBuffer<DropReason> {
    public static FfiConverterTypeDropReason INSTANCE = new FfiConverterTypeDropReason();

    /// <summary>
    /// Four tags, 1 to 4, map in order to ChangedSince, NeedsVote, NoLongerApplies and Expired.
    /// </summary>
    override public DropReason Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        switch(value) {
            case 1: return DropReason.ChangedSince;
            case 2: return DropReason.NeedsVote;
            case 3: return DropReason.NoLongerApplies;
            case 4: return DropReason.Expired;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeDropReason.Read()", value));
        }
    }

    /// <summary>
    /// Every case costs only the 4-byte tag.
    /// </summary>
    override public int AllocationSize(DropReason value)
    {
        return 4;
    }


    /// <summary>
    /// The numbering must stay in step with Read. A swapped pair would decode as the wrong reason
    /// without raising any error.
    /// </summary>
    override public void Write(DropReason value, BigEndianStream stream)
    {
        switch(value) {
            case DropReason.ChangedSince:
                stream.WriteInt(1);
                break;
            case DropReason.NeedsVote:
                stream.WriteInt(2);
                break;
            case DropReason.NoLongerApplies:
                stream.WriteInt(3);
                break;
            case DropReason.Expired:
                stream.WriteInt(4);
                break;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeDropReason.Write()", value));
        }
    }
}

/// <summary>
/// Seven cases. Rename has no data, Threshold and Retention hold an unsigned count, and the other
/// four each hold one user id string.
/// </summary>
internal record DroppedChange
{
    public record Rename: DroppedChange {
    }

    public record Threshold(uint ThresholdValue): DroppedChange {
    }

    public record Promotion(string UserId): DroppedChange {
    }

    public record Demotion(string UserId): DroppedChange {
    }

    public record Removal(string UserId): DroppedChange {
    }

    public record Add(string UserId): DroppedChange {
    }

    public record Retention(uint Seconds): DroppedChange {
    }
}
class FfiConverterTypeDroppedChange : FfiConverterRustBuffer<DroppedChange>{
    public static FfiConverterRustBuffer<DroppedChange> INSTANCE = new FfiConverterTypeDroppedChange();

    /// <summary>
    /// Reads the tag, then uses the payload converter that case needs. For example, tag 2 makes the
    /// UInt32 converter read the threshold from the following bytes, while tag 1 reads nothing
    /// more.
    /// </summary>
    override public DroppedChange Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        switch(value) {
            case 1: return new DroppedChange.Rename();
            case 2: return new DroppedChange.Threshold(
                FfiConverterUInt32.INSTANCE.Read(stream)
                );
            // Tags 3 to 6 all carry a single string, so only the tag tells Promotion, Demotion,
            // Removal and Add apart.
            case 3: return new DroppedChange.Promotion(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 4: return new DroppedChange.Demotion(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 5: return new DroppedChange.Removal(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 6: return new DroppedChange.Add(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 7: return new DroppedChange.Retention(
                FfiConverterUInt32.INSTANCE.Read(stream)
                );
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeDroppedChange.Read()", value));
        }
    }

    /// <summary>
    /// Adds the tag's 4 bytes to whatever the UInt32 or String converter reports for the payload.
    /// Rename alone stays at 4.
    /// </summary>
    override public int AllocationSize(DroppedChange value)
    {
        switch(value) {
            case DroppedChange.Rename: return 4;
            case DroppedChange.Threshold variant: return 4
                + FfiConverterUInt32.INSTANCE.AllocationSize(variant.ThresholdValue)
                ;
            case DroppedChange.Promotion variant: return 4
                + FfiConverterString.INSTANCE.AllocationSize(variant.UserId)
                ;
            case DroppedChange.Demotion variant: return 4
                + FfiConverterString.INSTANCE.AllocationSize(variant.UserId)
                ;
            case DroppedChange.Removal variant: return 4
                + FfiConverterString.INSTANCE.AllocationSize(variant.UserId)
                ;
            case DroppedChange.Add variant: return 4
                + FfiConverterString.INSTANCE.AllocationSize(variant.UserId)
                ;
            case DroppedChange.Retention variant: return 4
                + FfiConverterUInt32.INSTANCE.AllocationSize(variant.Seconds)
                ;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeDroppedChange.AllocationSize()", value));
        }
    }


    /// <summary>
    /// Tags must match Read exactly: Promotion 3, Demotion 4, Removal 5, Add 6. Because these four
    /// share one payload shape, a mismatch would decode cleanly into the wrong change.
    /// </summary>
    override public void Write(DroppedChange value, BigEndianStream stream)
    {
        switch(value) {
            case DroppedChange.Rename:
                stream.WriteInt(1);
                break;
            case DroppedChange.Threshold variant:
                stream.WriteInt(2);
                FfiConverterUInt32.INSTANCE.Write(variant.ThresholdValue, stream);
                break;
            case DroppedChange.Promotion variant:
                stream.WriteInt(3);
                FfiConverterString.INSTANCE.Write(variant.UserId, stream);
                break;
            case DroppedChange.Demotion variant:
                stream.WriteInt(4);
                FfiConverterString.INSTANCE.Write(variant.UserId, stream);
                break;
            case DroppedChange.Removal variant:
                stream.WriteInt(5);
                FfiConverterString.INSTANCE.Write(variant.UserId, stream);
                break;
            case DroppedChange.Add variant:
                stream.WriteInt(6);
                FfiConverterString.INSTANCE.Write(variant.UserId, stream);
                break;
            case DroppedChange.Retention variant:
                stream.WriteInt(7);
                FfiConverterUInt32.INSTANCE.Write(variant.Seconds, stream);
                break;
            // Reached for null or for any DroppedChange subtype not listed above.
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeDroppedChange.Write()", value));
        }
    }
}
