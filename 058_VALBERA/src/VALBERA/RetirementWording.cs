/*
 * Holds the English text for the recovery screen and for the main screen's same-person card, as
 * constants plus a few functions that build sentences. Shared sentences are kept as internal
 * constants and joined into the public ones; joining constants with + still gives a constant, so
 * one sentence can appear in several messages. The functions put a name into a sentence, choose
 * singular or plural from a count, shorten IDs to eight characters, or pick a message from a word
 * position. RetiredLine and RetirementScreens take their card notes, expired-invite sentences and
 * conflict warnings from here.
 */
using System;
using System.Collections.Generic;

namespace Valbera;

// The recovery screen's words, one place for them and for the main
// screen's card, so the rule they both follow cannot drift apart.
internal static class RetirementWording
{
    /// <summary>
    /// Shared closing sentence, appended to RecoverExplanation so the proof rule reads the same
    /// everywhere.
    /// </summary>
    internal const string TheWordsAreTheProofNothingElse =
        "The words are the proof: nothing else is asked.";
    internal const string TypingTheWordsOnAnOldDevice =
        "Typing the words on an old device that still works first is better.";
    internal const string GoOnOnlyIfYouWroteThem =
        "Go on only if you wrote them down.";
    /// <summary>
    /// Shared sentence, exposed again as PeopleNote.
    /// </summary>
    internal const string TheseAreYourContactsBeforeYouRecovered =
        "These are your contacts before you recovered. Invite each one from "
        + "your new identity; a name is ticked when that person accepts.";
    internal const string YourNewRecoveryWordsCouldNotBe =
        "Your new recovery words could not be read from this device. "
        + "Try again. If it keeps failing, restart the app.";
    /// <summary>
    /// WordsInvalid returns this for position 0, when the words as a whole are not valid.
    /// </summary>
    internal const string TheseAreNot24ValidRecoveryWords =
        "These are not 24 valid recovery words. Check them and try again.";

    public const string InviterRetired =
        "This invite is from an identity that was retired. "
        + "Ask them for an invite from their new identity.";
    public const string UserRetired =
        "That person's identity was retired, so they can't be added.";
    public const string IdentityRetired =
        "This identity was retired, so it can't link new devices. "
        + "Use your new identity instead.";
    public const string WordsNotThisIdentity =
        "These recovery words belong to a different identity.";

    public const string RecoverHeading = "Recover my identity";

    public const string RecoverExplanation =
        "If your master key is lost, or may be in the wrong hands, type your "
        + "24 recovery words. VALBERA makes a new identity on this PC, shows its "
        + "new recovery words for you to write down, ends the old identity, "
        + "and tells your contacts that your identity changed. "
        + TheWordsAreTheProofNothingElse;

    /// <summary>
    /// Ends with the shared advice to type the words on an old working device first.
    /// </summary>
    public const string ContactsNotTold =
        "Your contacts are not told by this PC and see you as a new person: "
        + "tell them yourself. " + TypingTheWordsOnAnOldDevice;

    public const string ContactsTold =
        "Your contacts are told that your identity changed as this PC "
        + "reaches them. VALBERA has to be running for that.";

    public const string WordsNotChecked =
        "This PC has never seen your identity, so it cannot check these "
        + "words. If one is mistyped and the words still look right, "
        + "nothing here can tell. Check every word with care before you "
        + "go on.";

    /// <summary>
    /// Ends with the shared warning to go on only if the new words were written down.
    /// </summary>
    public const string NewWordsShownBefore =
        "Your new recovery words were shown earlier, and this PC does not "
        + "keep them, so they cannot be shown again. " + GoOnOnlyIfYouWroteThem;

    public const string WordsLabel = "Your 24 recovery words";
    public const string WordsNotTwentyFour =
        "Type all 24 recovery words, separated by spaces.";
    public const string RecoverButton = "Recover";
    public const string RetryButton = "Try again";

    public const string RecoverRetry =
        "A recovery was started and not finished. Type your old recovery "
        + "words again to go on: your new identity is kept.";

    public const string PeopleHeading = "People to tell";
    /// <summary>
    /// The same text as TheseAreYourContactsBeforeYouRecovered, under the name the screen uses.
    /// </summary>
    public const string PeopleNote = TheseAreYourContactsBeforeYouRecovered;

    public const string TellNote =
        "Each contact whose switch is on will learn your new identity's "
        + "network addresses and can connect to it once they confirm it is "
        + "you. A contact you switch off learns only that your identity "
        + "changed.";

    public const string PersonAccepted = "Joined your new identity";
    public const string PersonWaiting = "Not yet";

    public const string FinishOldHeading = "Your old identity";
    public const string FinishOldButton = "Finish with the old identity";

    public const string FinishOldPlain =
        "This deletes your old identity, its conversations and their history "
        + "from this PC. Your new identity stays. This can't be undone.";
    public const string FinishOldForce = "Delete anyway";
    public const string FinishOldDelete = "Delete the old identity";
    public const string FinishOldDone =
        "The old identity was deleted from this PC.";

    public const string StateStarted =
        "A recovery was started and not finished. Type your old recovery "
        + "words again to go on.";

    public const string StateAllTold =
        "Your old identity has told all your conversations. You can finish "
        + "with it now.";

    public const string RecoveryInProgress =
        "A recovery is already under way on this device. Finish it first.";

    /// <summary>
    /// The same text as YourNewRecoveryWordsCouldNotBe, under the name the screen uses.
    /// </summary>
    public const string RecoveryWordsUnreadable = YourNewRecoveryWordsCouldNotBe;

    public const string RecoveryNeedsWords =
        "Type your recovery words again to finish. Your new identity is "
        + "kept.";

    // The same-person card on the main screen.
    public const string SamePersonQuestion = "Is this the same person?";
    /// <summary>
    /// RetiredLine.Note gives this for a contact-kind question. It has no dialing sentence because
    /// that yes only confirms the successor.
    /// </summary>
    public const string SamePersonNote =
        "Saying yes joins the two entries in your list. The name and the "
        + "history stay with the old entry, and the verified mark does not "
        + "carry over: compare numbers again if you want one.";
    /// <summary>
    /// The yes button's title, except after a failed connect, when YesTitle shows SuccessorConnect.
    /// </summary>
    public const string SamePersonYes = "Yes, the same person";
    public const string SamePersonNotNow = "Not now";
    /// <summary>
    /// RetiredLine.Note gives this for an offer-kind question. Its last sentence holds because
    /// ConfirmOrConnectAsync calls ConnectToSuccessor only on the yes path.
    /// </summary>
    public const string SuccessorNote =
        "Saying yes connects you to their new identity and joins the two "
        + "entries in your list. The name and the history stay with the old "
        + "entry, and the verified mark does not carry over: compare numbers "
        + "again if you want one. Nothing is dialed until you say yes.";
    /// <summary>
    /// Shown as the yes title while the member is in the retrying set, that is, after a connect
    /// failed with an error other than an expired invite.
    /// </summary>
    public const string SuccessorConnect = "Connect";

    /// <summary>
    /// The count sets the grammar. Names ["A", "B"] give "2 conversations have not been told about
    /// your new identity yet: A, B. Going on deletes them and their history from this device." An
    /// empty list takes the plural form and starts with "0".
    /// </summary>
    public static string OldConversationsUnpaid(IReadOnlyList<string> names) =>
        $"{names.Count} "
        + (names.Count == 1 ? "conversation has" : "conversations have")
        + " not been told about your new identity yet: "
        + string.Join(", ", names)
        + ". Going on deletes "
        + (names.Count == 1 ? "it and its history" : "them and their history")
        + " from this device.";

    /// <summary>
    /// Only a count of exactly 1 is singular; 0 reads "0 conversations are".
    /// </summary>
    public static string StateTelling(uint count) =>
        $"{count} "
        + (count == 1 ? "conversation is" : "conversations are")
        + " still to be told. The old identity tells them while VALBERA is "
        + "running.";

    /// <summary>
    /// Each RetiredLine's Notice. The name comes from the contact list, and the model falls back to
    /// the user ID when the contact has no entry.
    /// </summary>
    public static string IdentityChanged(string name) =>
        name + "'s identity changed.";

    public static string IntroducerGone(string name) =>
        name + ": The device that introduced this contact was declared gone. "
        + "They may not be who you think. Compare safety numbers.";

    /// <summary>
    /// Used twice: as the card text for an expired offer, and as the error after an InviteExpired
    /// connect when the refreshed card does not already show an expired invite.
    /// </summary>
    public static string SuccessorExpired(string name) =>
        $"This invite from {name}'s new identity has expired. "
        + $"Ask {name} for a new one.";

    public static string SuccessorConflict(string name) =>
        $"Two different new identities say they replace {name}. "
        + $"Do not accept either until you have checked with {name} another way.";

    public static string SuccessorConflictIds(string first, string second) =>
        $"Their IDs start with {Prefix8(first)} and {Prefix8(second)}.";

    /// <summary>
    /// Joins the conflict sentence and the ID sentence with a space. For example ("Ann",
    /// "abcdef123456", "xyz") gives "...replace Ann. ... Their IDs start with abcdef12 and xyz."
    /// </summary>
    public static string SuccessorConflictWarning(
        string name, string first, string second) =>
        SuccessorConflict(name) + " " + SuccessorConflictIds(first, second);

    /// <summary>
    /// IDs of eight characters or fewer are returned whole.
    /// </summary>
    private static string Prefix8(string id) =>
        id.Length > 8 ? id.Substring(0, 8) : id;

    // Position 0 means the words as a whole were not valid.
    public static string WordsInvalid(uint position) =>
        position == 0
            ? TheseAreNot24ValidRecoveryWords
            : $"Word {position} is not on the list of recovery words. "
              + "Check the words and try again.";
}
