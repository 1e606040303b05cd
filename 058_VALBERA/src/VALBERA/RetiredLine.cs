namespace Valbera;

// One line of the retired contacts notice: a contact of ours whose
// identity was retired, what happened about them, and whether anyone has
// asked the same-person question. Pure data, so the asking rule in
// RetirementScreens is testable without a device.
internal sealed record RetiredLine(
    string UserId,
    string SuccessorUserId,
    string Notice,
    bool AsksSamePerson,
    bool Joined,
    bool Told,
    // Which same-person question this is.
    SamePersonKind? Kind = null,
    // Set only for an offer whose invite has expired: the card then
    // says so and offers no yes at all. Ignored for a contact question.
    string InviteExpired = null,
    // Two different new identities both said they replace this contact.
    string ConflictWarning = null)
{
    // Whether the yes button dials a new identity.
    public bool CanConnect => Kind == SamePersonKind.Offer;

    // Whether there is a yes button at all.
    public bool ShowsYes => Kind is SamePersonKind.Contact or SamePersonKind.Offer;

    // What the card says about what yes does. A contact yes has no dial and
    // says so; an offer yes dials and the card must not pretend otherwise.
    public string Note => Kind switch
    {
        SamePersonKind.Contact => RetirementWording.SamePersonNote,
        SamePersonKind.Offer => RetirementWording.SuccessorNote,
        _ => null,
    };

    // An expired invite's sentence takes the place of the note.
    public string CardMessage =>
        InviteExpired is { } expired
            ? Notice + " " + expired
            : Note is null ? Notice : Notice + " " + Note;
}
