/*
 * Models the outcomes of a failed device link as records nested in LinkFailure, each deriving from
 * it so callers can pattern-match on the case. All cases but one carry no data, so two instances
 * of the same case compare equal under record value equality.
 */
namespace uniffi.valbera_ffi;

using System.Buffers.Binary;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Collections.Concurrent;

// Public interface members begin here.

#pragma warning disable

[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
internal record LinkFailure {
    public record OfferExpired() : LinkFailure {

    }

    public record NotAnOffer() : LinkFailure {

    }

    public record NoLocalNetwork() : LinkFailure {

    }

    public record NotMainDevice() : LinkFailure {

    }

    public record MoveUnsettled() : LinkFailure {

    }

    public record WrongDevice() : LinkFailure {

    }

    public record OfferOfAnotherUser() : LinkFailure {

    }

    public record NotSupported() : LinkFailure {

    }

    public record Refused() : LinkFailure {

    }

    public record OfferNotKept() : LinkFailure {

    }

    public record CancelledByOtherDevice() : LinkFailure {

    }

    public record Declined() : LinkFailure {

    }

    public record TimedOut() : LinkFailure {

    }

    public record TooManyContacts() : LinkFailure {

    }

    public record TooManyConversations() : LinkFailure {

    }

    public record DeviceLimit() : LinkFailure {

    }

    public record Network() : LinkFailure {

    }

    /// <summary>
    /// The only case with a payload; Message takes part in equality, so two Other values are equal
    /// only when their strings match.
    /// </summary>
    public record Other(string Message) : LinkFailure {
    }
}
