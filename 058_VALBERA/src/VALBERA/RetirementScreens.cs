using System;
using System.Collections.Generic;
using System.Linq;
using uniffi.valbera_ffi;

namespace Valbera;

// The logic behind the retired-contacts notice, kept out of the window so
// the tests can drive it through small views of the core.
internal static class RetirementScreens
{
    // One line per retired contact. A successor that is already a contact
    // is asked about until it is confirmed; an offer from a new identity is
    // asked about too, or says that its invite expired. Two identities that
    // both claim the contact give a warning instead of a question.
    public static IReadOnlyList<RetiredLine> Lines(
        IEnumerable<RetiredContact> retired,
        Func<string, string> name,
        IReadOnlyDictionary<string, SuccessorOffer> offers = null
    ) => retired.Select(contact =>
    {
        // The name lookup runs once per contact. The same name goes into the notice, the
        // expired-invite sentence and the conflict warning, so all three agree.
        var contactName = name(contact.UserId);
        var identityChanged = RetirementWording.IdentityChanged(contactName);
        // With no conflicting claimant, the line depends on the successor. A successor that is
        // already a contact asks until confirmed. Otherwise an offer in the map asks, as Offer or
        // Expired. With no offer, or a null one, the line only tells. An Expired line still asks,
        // so Question can pick it, but it has no yes button.
        if (contact.ConflictUserId is not { } conflict)
            return contact.SuccessorIsContact
                ? new RetiredLine(contact.UserId, contact.SuccessorUserId,
                    identityChanged,
                    AsksSamePerson: !contact.Confirmed,
                    Joined: contact.Confirmed,
                    Told: contact.Told,
                    // Once confirmed the entries are joined, and joined
                    // replaces asking.
                    Kind: contact.Confirmed ? null : SamePersonKind.Contact)
                : offers is not null
                  && offers.TryGetValue(contact.UserId, out var pending)
                  && pending is not null
                    ? new RetiredLine(contact.UserId, contact.SuccessorUserId,
                        identityChanged,
                        AsksSamePerson: true, Joined: false, Told: contact.Told,
                        Kind: pending.Expired
                            ? SamePersonKind.Expired
                            : SamePersonKind.Offer,
                        InviteExpired: pending.Expired
                            ? RetirementWording.SuccessorExpired(contactName)
                            : null)
                    : new RetiredLine(contact.UserId, contact.SuccessorUserId,
                        identityChanged, AsksSamePerson: false, Joined: false,
                        Told: contact.Told);
        // A conflict never asks, even when the successor is an unconfirmed contact. Joined still
        // reports an earlier confirmation, so the conflict does not hide that the entries were
        // joined.
        return new RetiredLine(contact.UserId, contact.SuccessorUserId,
            identityChanged,
            AsksSamePerson: false,
            Joined: contact.SuccessorIsContact && contact.Confirmed,
            Told: contact.Told,
            ConflictWarning: RetirementWording.SuccessorConflictWarning(
                contactName, contact.SuccessorUserId, conflict));
    }).ToList();

    // The lines whose retirement has not been told yet.
    public static IReadOnlyList<RetiredLine> NotYetTold(IEnumerable<RetiredLine> lines) =>
        lines.Where(line => !line.Told).ToList();

    // The contacts whose introducer was declared gone, each with its warning.
    public static IReadOnlyList<(string Id, string Text)> IntroducerNotices(
        IEnumerable<Contact> contacts) =>
        contacts.Where(contact => contact.IntroducerGone)
            .Select(contact => (contact.Id, RetirementWording.IntroducerGone(
                contact.Name)))
            .ToList();

    // The one question on screen: the first line that asks and has not
    // been put off.
    public static RetiredLine Question(
        IEnumerable<RetiredLine> lines, IReadOnlySet<string> putOff
    ) => lines.FirstOrDefault(line => line.AsksSamePerson
                                      && !putOff.Contains(line.UserId));

    // Whether an event means the core's contact screens may have changed,
    // so a notice that is on display reads the contacts again.
    public static bool ReadsOn(Event next) =>
        next is Event.MembershipChanged or Event.InviteAccepted
            or Event.ContactSuccessorFound;
}
