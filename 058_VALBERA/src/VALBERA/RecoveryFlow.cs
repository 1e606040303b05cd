using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>The RecoveryReveal state reduced to what the UI shows: whether the words
/// may stay on screen, and the note to show instead when they may not (plan: Secrets
/// you see on screen). Pure and testable.</summary>
sealed record RecoveryReveal(bool Show,string Note);

/// <summary>What the Keys settings screen offers for one recovery situation
/// (plan: Secrets you see on screen).</summary>
static class RecoveryAccess
{
    // A show-only identity keeps no root key and no words: nothing to recover from there.
    public static RecoveryEntry Entry(bool holdsRootKey,bool holdsWords)
        => !holdsRootKey ? RecoveryEntry.Secondary
           : holdsWords ? RecoveryEntry.Show
           : RecoveryEntry.KeepsNone;

    /// <summary>What the recovery screen does with a verification result.</summary>
    public static RecoveryReveal Reveal(ConsentOutcome outcome) => outcome switch
    {
        ConsentOutcome.Verified => new RecoveryReveal(true,null),
        ConsentOutcome.Cancelled => new RecoveryReveal(false,null),
        ConsentOutcome.NotAvailable
            => new RecoveryReveal(false,"To see your recovery words, set up Windows Hello on this PC (a PIN is enough) in Settings > Accounts > Sign-in options."),
        _ => new RecoveryReveal(false,"Windows Hello could not check that it is you. Nothing is shown. Try again when you are ready."),
    };

    /// <summary>The card that reminds the master-key holder to store their recovery words
    /// after being told they can skip: the words exist, this PC does not hold them, and
    /// they were never kept here (plan: Secrets you see on screen).</summary>
    public static bool SetupPending(bool hasIdentity,bool holdsRootKey,bool holdsWords,
        bool haveCreatedWords,bool kept)
        => hasIdentity && holdsRootKey && !holdsWords && haveCreatedWords && !kept;

    /// <summary>The card offering to save the words later: shown on a master-key PC that
    /// holds the words, until it is dismissed.</summary>
    public static bool ShowSaveLaterCard(bool hasIdentity,bool holdsRootKey,bool holdsWords,
        bool dismissed)
        => hasIdentity && holdsRootKey && holdsWords && !dismissed;
}

/// <summary>One person in the retirement screen: their name, whether they already joined
/// the new identity, and whether the user wants them told.</summary>
sealed record ToldLine(string UserId,string Name,bool Accepted,string Status,bool Tell=true)
{
    public string Line=>Name+": "+Status;
}

/// <summary>The new recovery words to show, and the right words for a recovery whose words
/// this PC never stored (plan: First run and recovery screens, Recovering the master key).</summary>
sealed record NewWordsScreen(string[] Columns,bool KeptOnThisPc,string Notice);

static class RecoveryFlow
{
    // The 24 words typed into the box: whitespace collapsed, lowercased so typing does not
    // matter; null until there are 24 of them, so the button stays off until then.
    public static string? Words(string? typed)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops the runs, so "
        // a\n\tb " gives ["a","b"]. Null input gives no parts.
        var parts=(typed??"").Split((char[])null!,StringSplitOptions.RemoveEmptyEntries);
        // Exactly 24 parts or null: 23 or 25 words keep the button off. A valid entry comes back
        // as single-spaced lowercase, for example "Apple  Bee" becomes "apple bee".
        return parts.Length!=24
            ?null:string.Join(' ',parts).ToLowerInvariant();
    }

    /// <summary>The screen a recovery's new words land on, with a notice when the words
    /// cannot be shown again or were not checked on this PC.</summary>
    public static NewWordsScreen ForNewWords(Recovery recovery)
    {
        var columns=RecoveryWording.Numbered(recovery.NewIdentity.RecoveryWords);
        // No words to show: say why they cannot be shown again.
        string? notice=columns==null
            ?"Your new recovery words were shown earlier, and this PC does not keep them, so they cannot be shown again. Go on only if you wrote them down."
            :null;
        if(!recovery.WordsChecked)
        {
            const string @unchecked="This PC has never seen your identity, so it cannot check these words. "+
                "If one is mistyped and the words still look right, nothing here can tell. "+
                "Check every word with care before you go on.";
            // When both apply, the cannot-show-again notice comes first and the unchecked one
            // follows after one space.
            notice=notice==null?@unchecked:notice+" "+@unchecked;
        }
        // Columns is null when there are no words to show; the notice then stands in for them.
        return new NewWordsScreen(columns,recovery.WordsKept,notice);
    }

    /// <summary>What this PC says about telling old contacts once the recovery is finished.</summary>
    public static string AfterFinish(RecoveryFinish finish)
        => finish.ContactsTold
            ?"Your contacts are told that your identity changed as this PC reaches them. VALBERA has to be running for that."
            :"Your contacts are not told by this PC and see you as a new person: tell them yourself. Typing the words on an old device that still works first is better.";

    /// <summary>What to say about an unfinished or waiting recovery, or null when there is
    /// nothing to say.</summary>
    public static string? State(RecoveryState state) => state switch
    {
        RecoveryState.NewIdentityMade =>
            "A recovery was started and not finished. Type your old recovery words again to go on.",
        RecoveryState.HandedOver h when h.NotTold == 0 =>
            "Your old identity has told all your conversations. You can finish with it now.",
        RecoveryState.HandedOver h => RetirementWording.StateTelling(h.NotTold),
        _ => null,
    };

    public static bool CanFinishOld(RecoveryState state) => state is RecoveryState.HandedOver;
    public static bool IsUnfinished(RecoveryState state) => state is RecoveryState.NewIdentityMade;

    public static IReadOnlyList<ToldLine> People(IEnumerable<PersonToTell> people)
        => people.Select(person => new ToldLine(person.UserId,person.Name,person.Accepted,
            person.Accepted ? "Joined your new identity" : "Not yet",person.Tell)).ToList();

    /// <summary>Finish the old identity once its conversations are settled: ask once, then
    /// ask again about abandoning any that cost money and would end unpaid
    /// (plan: Recovering the master key).</summary>
    public static async Task<FinishOutcome> FinishOld(Func<bool,Task> finish,
        Func<string,string,Task<bool>> ask)
    {
        // Declining here returns before finish is ever called.
        if(!await ask("This deletes your old identity, its conversations and their history from this PC. Your new identity stays. This can't be undone.","Delete the old identity"))
            return FinishOutcome.Cancelled;
        try
        {
            // The first attempt does not force; the core refuses with OldConversationsUnpaid when
            // unpaid conversations would be abandoned.
            await finish(false);
            return FinishOutcome.Done;
        }
        catch(FfiException.OldConversationsUnpaid ex)
        {
            // Only a second yes forces the delete. Any other exception, or one thrown by the
            // forced attempt, goes to the caller.
            if(!await ask(RetirementWording.OldConversationsUnpaid(ex.conversations),"Delete anyway"))
                return FinishOutcome.Cancelled;
            await finish(true);
            return FinishOutcome.Done;
        }
    }
}

/// <summary>The set-aside "Tell people" list of a just-made recovery identity: each row's
/// mark starts as the recovery reported it, the user can change any of them, and a change
/// is kept only once it is saved (plan: Telling conversations that you are new).</summary>
sealed class TellMarksState
{
    List<ToldLine> people=new();
    /// <summary>
    /// Bumped by Load and Reset; a save records it at the start and drops its result if it has
    /// changed by the end.
    /// </summary>
    int generation;

    public IReadOnlyList<ToldLine> People=>people;
    public bool HasPeople=>people.Count>0;
    public bool IsSaving { get; private set; }
    public string? Problem { get; private set; }

    /// <summary>Who will be told when the recovery ends, per the list as saved.</summary>
    public string[] SelectedUserIds
        =>people.Where(person=>person.Tell).Select(person=>person.UserId).ToArray();

    /// <summary>Start over for one recovery: nothing carries from one to the next
    /// (plan: First run and recovery screens).</summary>
    public void Load(IEnumerable<PersonToTell> list)
    {
        generation++;
        people=RecoveryFlow.People(list).ToList();
        Problem=null;
        IsSaving=false;
    }

    /// <summary>Change one row's mark. The change is kept only once it is saved; a failed
    /// save leaves the list as it was and sets Problem.</summary>
    public async Task<bool> ToggleAsync(string userId,bool on,Func<string[],Task> save)
    {
        if(IsSaving) return false;
        var index=people.FindIndex(person=>person.UserId==userId);
        // An unknown id or a mark that already matches saves nothing and returns false.
        if(index<0||people[index].Tell==on) return false;
        // Work on a copy, so People keeps showing the saved marks until the save succeeds.
        var next=people.ToList();
        next[index]=next[index] with{Tell=on};
        // The whole selected set is sent, not the change. With marks true, false, true, turning
        // the second on sends all three ids.
        var selected=next.Where(person=>person.Tell).Select(person=>person.UserId).ToArray();
        var gen=generation;
        IsSaving=true;
        try
        {
            await save(selected);
            // The list was reloaded or reset during the save, so this result belongs to a list
            // that no longer exists.
            if(gen!=generation) return false;
            people=next;
            Problem=null;
            return true;
        }
        catch(Exception ex)
        {
            if(gen!=generation) return false;
            Problem=ErrorText.For(ex);
            return false;
        }
        finally
        {
            // Load or Reset has already cleared IsSaving for the newer generation, which may have
            // its own save running; only the owner clears it.
            if(gen==generation) IsSaving=false;
        }
    }

    // A dialog closed and reopened must not inherit the last one (plan: First run and
    // recovery screens).
    public void Reset()
    {
        generation++;
        people=new List<ToldLine>();
        Problem=null;
        IsSaving=false;
    }
}
