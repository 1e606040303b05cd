using System;
using System.Collections.Generic;
using System.Linq;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>The words of a conversation's local notes: refusals, unreadable messages, linked devices, shares.</summary>
internal static class ChatNotes
{
    /// <summary>
    /// The name the user knows for an id, and whether one was found: "You" for this user, a
    /// member's or contact's name, else the id shortened to 8 characters.
    /// </summary>
    public static (string, bool) Describe(string id, Conversation conversation,
        IReadOnlyList<Contact> contacts, string? ownUserId)
    {
        var member = conversation.Members.FirstOrDefault(m => m.UserId == id);
        if (member is { IsMe: true }
            || (ownUserId is not null && string.Equals(id, ownUserId, StringComparison.Ordinal)))
            return ("You", true);
        if (member is not null && !string.IsNullOrWhiteSpace(member.Name)) return (member.Name!, true);
        var contact = contacts.FirstOrDefault(c => c.Id == id);
        if (contact is not null && !string.IsNullOrWhiteSpace(contact.Name)) return (contact.Name!, true);
        return (id.Length > 8 ? id[..8] : id, false);
    }

    /// <summary>The footnote of an entry a member shared from the group's back end; null when nobody shared it.</summary>
    public static string? SharedBy(string? sharedBy, Func<string, string> describe) =>
        string.IsNullOrEmpty(sharedBy) ? null : GroupRelayWording.SharedBy(describe(sharedBy));

    public static ChatNote Refusal(Refusal refusal, Func<string, (string, bool)> describe)
    {
        var (name, _) = describe(refusal.UserId);
        var what = refusal.Kind == RefusalKind.Membership ? "a membership change" : "a message";
        var why = refusal.Reason == RefusalReason.ReusedAPlace
            ? "it reused a place in the conversation's log"
            : "it broke the conversation's rules";
        return new ChatNote($"{what[0].ToString().ToUpperInvariant()}{what[1..]} from {name} was refused: {why}.");
    }

    public static ChatNote Unreadable(Unreadable unreadable) => new(unreadable.Reason switch
    {
        UnreadableReason.BeforeJoined => "A message sent before you joined can't be read.",
        UnreadableReason.BranchLost => "A message from a branch of the conversation that was lost can't be read.",
        UnreadableReason.MissingKey => "A message can't be read: its key is missing.",
        _ => "A message can't be read: its signature doesn't match.",
    });

    public static string ContactLinkedDevice(LinkedDeviceNote note, IReadOnlyList<Contact> contacts)
    {
        var contact = contacts.FirstOrDefault(c => c.Id == note.UserId);
        var name = contact is not null && !string.IsNullOrWhiteSpace(contact.Name)
            ? contact.Name!
            : note.UserId.Length > 8 ? note.UserId[..8] : note.UserId;
        return $"{name} linked a new device.";
    }
}
