/*
 * Translates results from the valbera_ffi bindings into the app's own enums. Each ReaddOutcome
 * maps to the ReaddEnd of the same name, and FfiException cases map to check or make failures.
 */
using uniffi.valbera_ffi;

namespace Valbera;

internal static class ReaddMapping
{
    /// <summary>
    /// An outcome value not listed here throws instead of falling through to a default end.
    /// </summary>
    internal static ReaddEnd End(ReaddOutcome outcome) => outcome switch
    {
        ReaddOutcome.Added => ReaddEnd.Added,

        ReaddOutcome.NotAddableFromHere => ReaddEnd.NotAddableFromHere,

        ReaddOutcome.CouldNotReach => ReaddEnd.CouldNotReach,

        ReaddOutcome.CouldNotReachHomeNetworkOnly => ReaddEnd.CouldNotReachHomeNetworkOnly,

        ReaddOutcome.DeviceDidNotAsk => ReaddEnd.DeviceDidNotAsk,

        ReaddOutcome.DeviceBrokeItsCode => ReaddEnd.DeviceBrokeItsCode,

        ReaddOutcome.Unfinished => ReaddEnd.Unfinished,

        ReaddOutcome.Busy => ReaddEnd.Busy,

        _ => throw new ArgumentOutOfRangeException(nameof(outcome), outcome,
            "a value of ReaddOutcome this app does not know"),
    };

    /// <summary>
    /// Any exception not matched, including non-FFI ones, becomes Other, so this mapping never
    /// throws.
    /// </summary>
    internal static ReaddCheckFailure Failure(Exception error) => error switch
    {
        FfiException.ReaddCodeInvalid => ReaddCheckFailure.NotACode,

        FfiException.ReaddCodeEnded => ReaddCheckFailure.Ended,

        FfiException.ReaddCodeNotAMemberHere => ReaddCheckFailure.NotAMemberHere,

        FfiException.ReaddCodeCannotCommit => ReaddCheckFailure.CannotCommit,

        FfiException.ReaddCodeUserNotListed => ReaddCheckFailure.UserNotListed,

        FfiException.ReaddCodeDeviceNotInTheGroup => ReaddCheckFailure.DeviceNotInTheGroup,

        FfiException.ReaddCodeUserIgnored => ReaddCheckFailure.UserIgnored,

        _ => ReaddCheckFailure.Other,
    };

    /// <summary>
    /// Only a missing address is told apart; every other error becomes Other.
    /// </summary>
    internal static ReaddMakeFailure MakeFailure(Exception error) => error switch
    {
        FfiException.ReaddCodeNoAddress => ReaddMakeFailure.NoAddress,

        _ => ReaddMakeFailure.Other,
    };
}
