using System;
using System.Collections.Generic;
using System.Linq;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>What a receipt shows under an outgoing message.</summary>
internal sealed record Receipt
{
    /// <summary>Which tick the message shows.</summary>
    public enum Mark
    {
        /// <summary>No tick: nobody in the group has it, or the group has nobody else.</summary>
        None,

        /// <summary>At least one member's device has it.</summary>
        Delivered,

        /// <summary>Every member has read it.</summary>
        Read,
    }

    public Receipt(IEnumerable<string> deliveredTo, IEnumerable<string> readBy, IEnumerable<string> recipients)
    {
        // Duplicate recipients count once. Only IDs among the recipients count, so duplicates or
        // strangers in deliveredTo or readBy never raise the counts.
        var members = recipients.ToHashSet();
        Total = members.Count;
        Delivered = members.Intersect(deliveredTo).Count();
        Read = members.Intersect(readBy).Count();

        // Read needs every recipient to have read it, and a partial read still shows Delivered.
        // For example, recipients a, b and c, delivered to a and b, read by a: Delivered tick,
        // "Read by 1 of 3". With no recipients, Total is 0 and the tick is None.
        Tick = Total > 0 && Read == Total
            ? Mark.Read
            : Delivered > 0
                ? Mark.Delivered
                : Mark.None;
    }

    /// <summary>The receipt of a message.</summary>
    public static Receipt For(Message message)
        => new(message.DeliveredTo, message.ReadBy, message.Recipients);

    /// <summary>Which tick the message shows.</summary>
    public Mark Tick { get; }

    /// <summary>How many have it.</summary>
    public int Delivered { get; }

    /// <summary>How many read it.</summary>
    public int Read { get; }

    /// <summary>How many it is addressed to.</summary>
    public int Total { get; }

    /// <summary>
    /// One tick for delivered, a second tick for read, from the Segoe MDL2 Assets font.
    /// </summary>
    public string Glyph => Tick switch
    {
        Mark.Delivered => "\uE73E",
        Mark.Read => "\uE930",
        _ => "",
    };

    /// <summary>What a screen reader says with it, and what a plain reading puts on the row.</summary>
    public string Text => Tick switch
    {
        Mark.None => "",
        Mark.Read when Total > 1 => "Read by all",
        Mark.Read => "Read",
        _ when Read > 0 => $"Read by {Read} of {Total}",
        _ when Delivered == Total && Total == 1 => "Delivered",
        _ when Delivered == Total => "Delivered to all",
        _ => $"Delivered to {Delivered} of {Total}",
    };
}
