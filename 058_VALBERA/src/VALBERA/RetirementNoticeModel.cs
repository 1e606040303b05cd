using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using uniffi.valbera_ffi;

namespace Valbera;

// What the notice card needs of the core (ClientRetiredContacts is the
// real one).
internal interface IRetiredContacts
{
    IReadOnlyList<Contact> Contacts();
    IReadOnlyList<RetiredContact> RetiredContacts();
    bool ConfirmSuccessor(string userId);
    bool MarkRetirementTold(string userId);
    SuccessorOffer SuccessorOffer(string userId);
    Task<Contact> ConnectToSuccessor(string userId, string name);
}

// The retired-contacts notice for the open window. Its state machine is
// here so the tests can drive it.
internal sealed class RetirementNoticeModel
{
    /// <summary>
    /// Members put off with Not now. Only Reset clears this set, so a Refresh never brings a
    /// put-off question back.
    /// </summary>
    private readonly HashSet<string> putOff = new();
    // An offer whose connect failed: the next yes connects again.
    private readonly HashSet<string> retrying = new();
    /// <summary>
    /// Refilled on every Refresh. DisplayName falls back to the user id when a member has no entry
    /// here.
    /// </summary>
    private readonly Dictionary<string, string> contactNames = new();
    private IReadOnlyList<RetiredLine> lines = Array.Empty<RetiredLine>();

    // Bumped on Reset() so an async continuation that landed after the
    // notice went away (sign-out, identity switch) does not write back.
    private int generation;

    public RetiredLine Question { get; private set; }
    // Every new-identity conflict across the retired contacts.
    public IReadOnlyList<string> Warnings { get; private set; } =
        Array.Empty<string>();

    /// <summary>
    /// Null when there are no conflicts, otherwise one warning per line.
    /// </summary>
    public string ConflictMessage => Warnings.Count == 0
        ? null
        : string.Join("\n", Warnings);
    public string ErrorMessage { get; private set; }
    // The member the message is about. The card may have moved on by the
    // time a connect fails.
    private string errorForUser;
    // A connect is under way: nothing else starts.
    public bool IsConnecting { get; private set; }
    public string YesTitle =>
        Question is { } asked && retrying.Contains(asked.UserId)
            ? RetirementWording.SuccessorConnect : RetirementWording.SamePersonYes;

    // The card's text, with the error only when it is about this card.
    public string QuestionMessage =>
        Question is null
            ? null
            : ErrorMessage is { } error && errorForUser == Question.UserId
                ? Question.CardMessage + "\n" + error
                : Question.CardMessage;

    // An error about a member whose card is no longer the one on screen.
    public string DetachedError =>
        ErrorMessage is { } error && errorForUser != Question?.UserId
            ? error
            : null;

    public void Refresh(
        IRetiredContacts core, bool windowShows, Action<string> say
    )
    {
        // Cleared before refilling so that a contact who has gone does not keep a stale name.
        contactNames.Clear();
        foreach (var contact in core.Contacts())
            contactNames[contact.Id] = contact.Name;
        var retired = core.RetiredContacts();
        // One missing offer is this member's question, not a page-wide
        // failure.
        var offers = new Dictionary<string, SuccessorOffer>();
        foreach (var contact in retired)
        {
            // Lines only reads an offer for a contact with no conflict and no contact successor,
            // so the core is not asked about any other.
            if (contact.ConflictUserId is not null
                || contact.SuccessorIsContact)
                continue;
            try
            {
                if (core.SuccessorOffer(contact.UserId) is { } offer)
                    offers[contact.UserId] = offer;
            }
            catch (Exception)
            {
                // A lookup that throws leaves this member without an offer, so its line only
                // tells. The other members still get their offers.
                continue;
            }
        }

        lines = RetirementScreens.Lines(retired, DisplayName, offers);
        NoticeTelling.Tell(
            RetirementScreens.NotYetTold(lines), windowShows,
            line => say(line.Notice),
            line => core.MarkRetirementTold(line.UserId));
        Warnings = lines.Where(line => line.ConflictWarning is not null)
            .Select(line => line.ConflictWarning)
            .ToList();

        var question = RetirementScreens.Question(lines, putOff);
        // The error belongs to the previous card. When the question changes, it is dropped.
        if (question?.UserId != Question?.UserId)
            ClearError(); // a member who never asked must not see another's error
        Question = question;
    }

    // The yes path: a contact successor is confirmed on the spot; an offer
    // dials the new identity.
    public async Task<bool> ConfirmOrConnectAsync(
        IRetiredContacts core, bool windowShows, Action<string> say,
        Func<bool> isCurrent = null)
    {
        // Returns false with no card, with a card that has no yes (an Expired invite), or while a
        // connect is still running.
        if (Question is not { } asked || !asked.ShowsYes || IsConnecting)
            return false;
        ClearError();
        if (!asked.CanConnect)
        {
            try
            {
                core.ConfirmSuccessor(asked.UserId);
            }
            catch (Exception error)
            {
                SetError(asked.UserId, ErrorText.For(error));
                return false;
            }

            Refresh(core, windowShows, say);
            return true;
        }
        // Taken before the await. A Reset during the connect bumps generation, and this snapshot
        // is how the continuation notices.
        var gen = generation;
        IsConnecting = true;
        var displayName = DisplayName(asked.UserId);
        // Unlike DisplayName, this never falls back to the user id. With no usable contact name
        // the core gets null.
        var ringName = contactNames.TryGetValue(asked.UserId, out var name)
            && !string.IsNullOrWhiteSpace(name) ? name : null;
        try
        {
            await core.ConnectToSuccessor(asked.UserId, ringName);
            // After a Reset, or when the caller says this window is no longer current, the result
            // is dropped without touching the new state.
            if (generation != gen || (isCurrent is not null && !isCurrent()))
                return false;
            retrying.Remove(asked.UserId);
        }
        catch (FfiException.InviteExpired)
        {
            // The same staleness check applies to the expired path before it refreshes.
            if (generation != gen
                || (isCurrent is not null && !isCurrent()))
                return false;
            retrying.Remove(asked.UserId);
            IsConnecting = false;
            Refresh(core, windowShows, say);
            // The refresh usually turns this card into its expired form, which already says so.
            // The error is only set when that did not happen, so the sentence is not shown twice.
            if (Question?.UserId != asked.UserId
                || Question?.InviteExpired is null)
                SetError(asked.UserId,
                    RetirementWording.SuccessorExpired(displayName));
            return false;
        }
        catch (Exception error)
        {
            if (generation != gen
                || (isCurrent is not null && !isCurrent()))
                return false;
            // Marks the member as retrying, which turns the yes button's title into Connect.
            retrying.Add(asked.UserId);
            SetError(asked.UserId, ErrorText.For(error));
            return false;
        }
        finally
        {
            // Reset already cleared the flag. A connect started under the new generation may be
            // running, and this old one must not clear its flag.
            if (generation == gen)
                IsConnecting = false;
        }
        // Re-read rather than patched: the roster and this very question
        // both change.
        Refresh(core, windowShows, say);
        return true;
    }

    public void NotNow()
    {
        if (Question is not { } asked || IsConnecting)
            return;
        // Moves on to the next asking line from the lines already read, without asking the core
        // again.
        putOff.Add(asked.UserId);
        ClearError();
        Question = RetirementScreens.Question(lines, putOff);
    }

    // Sign-out or an identity switch: the next identity must not start
    // inside this one's notice.
    public void Reset()
    {
        // Any connect still awaiting from before this point finds a different generation and
        // writes nothing back.
        generation++;
        putOff.Clear();
        retrying.Clear();
        contactNames.Clear();
        lines = Array.Empty<RetiredLine>();
        Question = null;
        Warnings = Array.Empty<string>();
        ClearError();
        IsConnecting = false; // the old identity's connect will land and find its generation gone
    }

    private string DisplayName(string userId) =>
        contactNames.TryGetValue(userId, out var name) ? name : userId;

    private void SetError(string userId, string message)
    {
        errorForUser = userId;
        ErrorMessage = message;
    }

    private void ClearError()
    {
        errorForUser = null;
        ErrorMessage = null;
    }
}
