/*
 * Turns any exception from the core or the platform into the sentence shown to the user, and never
 * throws or rethrows the error itself. For `FfiException.Failed`, the core's own message is shown
 * with its first letter capitalized. For most other core variants, the wording is fixed here. A
 * few variants put a value from the exception into the wording, either directly or through
 * `RetirementWording`. Errors from Windows interop, or with no mapping, fall through to generic
 * text or to their own `Message`.
 */
using System;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// How errors from the core are written in the program. The error a caller switched
/// on in code is left untouched; only the text shown is rewritten here.
///
/// For the error types whose core message is bare (such as "not a contact"), the text
/// is supplied here entirely rather than appended to the core's.
/// </summary>
internal static class ErrorText
{
    /// <summary>
    /// Because these are `const`, each string is compiled into any code in the assembly that uses
    /// it. `For` returns these exact values, so a caller can compare the text it got back with one
    /// of them.
    /// </summary>
    internal const string ThatConversationHasNoSuchMessage =
        "That conversation has no such message.";

    internal const string OnlyTheAuthorCanChangeAMessage =
        "Only the author can change a message.";

    internal const string ThisMessageIsTooLongToSend =
        "This message is too long to send.";

    internal const string ThisReactionIsTooLong = "This reaction is too long.";

    /// <summary>
    /// This is for `ConversationNotReady`. It is a different error from `NotReadyToSendAgain`,
    /// which uses `ThisConversationIsntSetUpYetTryAgain` below, so the two texts must not be
    /// swapped.
    /// </summary>
    internal const string ThisConversationIsNotSetUpYet =
        "This conversation is not set up yet and too many messages are waiting.";

    internal const string ThisPersonIsNoLongerAContact =
        "This person is no longer a contact, so this conversation is read-only.";

    internal const string YouIgnoreThisPersonSoYouCant =
        "You ignore this person, so you can't write to them or react to what they write. Stop ignoring them first.";

    internal const string YouCantIgnoreYourself = "You can't ignore yourself.";

    /// <summary>
    /// The field has the same name as the `FfiException.NothingToSendAgain` case. Inside the
    /// switch, the bare name refers to this string, while the case label qualifies the type.
    /// </summary>
    internal const string NothingToSendAgain =
        "The group carried that message, so there is nothing to send again.";

    internal const string ThisConversationIsntSetUpYetTryAgain =
        "This conversation isn't set up yet. Try again once it has finished setting up.";

    /// <summary>
    /// Never returns null when the matched arm has non-null text. The one exception is `Failed`,
    /// which hands back whatever message the core gave, after capitalizing it.
    /// </summary>
    public static string For(System.Exception error)
    {
        // C# type patterns are tried from top to bottom. Every specific `FfiException` variant
        // must come before the bare `case FfiException:`, which matches them all; the compiler
        // rejects a case placed after it that can never be reached.
        switch (error)
        {
            // `Failed` is the only arm that shows text written by the core. So an empty message
            // from the core gives an empty string here, because `Capitalize` returns empty text
            // unchanged.
            case FfiException.Failed failed:
                return Capitalize(failed.message);
            case FfiException.InviteExpired:
                return "This invite has expired. Ask for a new one.";
            case FfiException.InviteOnlyOnHomeNetwork:
                return "This invite only has an address on the inviter's home network. "
                   + "Ask them to turn on port forwarding in Settings, or join the same Wi-Fi.";
            case FfiException.InviterUnreachable:
                return "Couldn't reach the person who made this invite. Ask them to keep VALBERA "
                   + "open on the invite screen until you have accepted. If they are on "
                   + "mobile data, ask them to make the invite on Wi-Fi, or be on the same network.";
            case FfiException.NoIdentity:
                return "There is no identity yet. Create one first.";
            case FfiException.IdentityExists:
                return "This profile has an identity that works, so it is not started again. "
                   + "Use Delete all data and reset in Settings to delete it.";
            case FfiException.DataInUse:
                return "VALBERA's data is still in use. Close everything that uses it, then try again.";
            case FfiException.KeysMissing:
                return "This device has VALBERA data but not the keys that go with it.";
            case FfiException.UnreadableSave:
                return "This device's saved data was written by a version of VALBERA that this one can't read.";
            case FfiException.SavedByNewerVersion:
                return "This data was saved by a newer version of VALBERA. Update VALBERA to open it.";
            case FfiException.NotConnected:
                return "VALBERA is not running yet. Try again in a moment.";
            case FfiException.UnknownMessage:
                return ThatConversationHasNoSuchMessage;
            case FfiException.NotMessageAuthor:
                return OnlyTheAuthorCanChangeAMessage;
            case FfiException.NothingToSendAgain:
                return NothingToSendAgain;
            case FfiException.NotReadyToSendAgain:
                return ThisConversationIsntSetUpYetTryAgain;
            case FfiException.MessageTooLong:
                return ThisMessageIsTooLongToSend;
            case FfiException.EmojiTooLong:
                return ThisReactionIsTooLong;
            case FfiException.UnknownBoardEntry:
                return "That board has no such post or comment.";
            case FfiException.NotBoardAuthor:
                return "Only the author can edit or delete a post or comment.";
            // The limit comes from the exception, not from this file, so the text follows whatever
            // limit the core enforced. For example, a `limit` of 200 gives "A post title can be at
            // most 200 bytes."
            case FfiException.BoardTitleTooLong boardTitle:
                return $"A post title can be at most {boardTitle.limit} bytes.";
            case FfiException.BoardBodyTooLong boardBody:
                return $"A post or comment can be at most {boardBody.limit} bytes.";
            case FfiException.ConversationNotReady:
                return ThisConversationIsNotSetUpYet;
            case FfiException.NotAMember:
                return "You are not a member of this conversation.";
            case FfiException.StillAMember:
                return "Leave this group before deleting it.";
            case FfiException.NotAContact:
                return ThisPersonIsNoLongerAContact;
            case FfiException.Ignored:
                return YouIgnoreThisPersonSoYouCant;
            case FfiException.InviteFromIgnoredUser:
                return "This invite is from someone you ignore, so it can't be accepted. "
                   + "To accept it, stop ignoring them in Settings first.";
            case FfiException.InviteFromRetiredUser:
                return "This invite is from an identity that was retired. "
                   + "Ask them for an invite from their new identity.";
            case FfiException.UserRetired:
                return "That person's identity was retired, so they can't be added.";
            case FfiException.IdentityRetired:
                return "This identity was retired, so it can't link new devices. "
                   + "Use your new identity instead.";
            // `RetirementWording` builds the text from the word position the core reports, so the
            // wording for each position is kept in that class.
            case FfiException.RecoveryWordsInvalid wordsInvalid:
                return RetirementWording.WordsInvalid(wordsInvalid.position);
            case FfiException.RecoveryWordsNotThisIdentity:
                return "These recovery words belong to a different identity.";
            // The conversation data carried by the exception is passed on unchanged, and
            // `RetirementWording` turns it into the sentence.
            case FfiException.OldConversationsUnpaid unpaid:
                return RetirementWording.OldConversationsUnpaid(unpaid.conversations);
            case FfiException.RecoveryInProgress:
                return "A recovery is already under way on this device. Finish it first.";
            case FfiException.RecoveryNeedsWords:
                return "Type your recovery words again to finish. Your new identity is kept.";
            case FfiException.RecoveryWordsUnreadable:
                return "Your new recovery words could not be read from this device. "
                   + "Try again. If it keeps failing, restart the app.";
            case FfiException.CannotIgnoreSelf:
                return YouCantIgnoreYourself;
            case FfiException.UnknownUser:
                return "VALBERA doesn't know that person on this PC.";
            case FfiException.IgnoreListFull:
                // The number in this text is written here by hand and is not read from the
                // exception.
                return "You can't ignore more than 4,096 people.";
            case FfiException.DeviceCopyUnanswered:
                return "This device may be a copy of another one that uses the same key, "
                   + "so it can't send. Answer the question about it, or link this device again.";
            case FfiException.UnknownConversation:
                return "That conversation no longer exists.";
            case FfiException.NotAGroup:
                return "That is a one-to-one conversation, not a group.";
            case FfiException.NotAnAdmin:
                return "Only a group admin can do that.";
            case FfiException.AlreadyAMember:
                return "That person is already in the group.";
            case FfiException.UnknownMember:
                return "That person is not in the group.";
            case FfiException.NotYetListed:
                return "That contact says it is in the group, but this device does not list it. "
                   + "Nothing was added here.";
            case FfiException.ResendHeld:
                return "The contact's Welcome and the earlier history are held back while a "
                   + "removal is pending. Nothing was sent; it is tried again at the next meeting.";
            case FfiException.CannotRemoveYourself:
                return "You can't remove yourself. Leave the group instead.";
            case FfiException.NoSuchVote:
                return "There is no open vote about that person.";
            case FfiException.InvalidGroupName:
                return "A group name needs at least one character, at most 64 bytes, "
                   + "and no line breaks or other control characters.";
            case FfiException.InvalidDisplayName:
                return "A name is 1 to 64 bytes, with no control, text-direction or line-separator characters.";
            case FfiException.ReaddCodeInvalid:
                return "This is not a valid code. It may be cut short or altered.";
            case FfiException.ReaddCodeEnded:
                return "This code has ended. Ask for a new one.";
            case FfiException.ReaddCodeNotAMemberHere:
                return "This device doesn't hold this group as a member, "
                   + "so it can't add anyone to it.";
            case FfiException.ReaddCodeCannotCommit:
                return "This device can't change this group right now. "
                   + "Try the code with another member.";
            case FfiException.ReaddCodeUserNotListed:
                return "This group doesn't list the person who made this code. "
                   + "Give it to a member who was in the group before.";
            case FfiException.ReaddCodeDeviceNotInTheGroup:
                return "This group has no copy of that device, so the code can't be used.";
            case FfiException.ReaddCodeUserIgnored:
                return "The code is from someone you ignore. Stop ignoring them in Settings first.";
            case FfiException.ReaddCodeNoAddress:
                return "This device has no network address to put in a code. "
                   + "Connect to a network and try again.";
            case FfiException.UnknownDevice:
                return "That relay is not known.";
            // `NotStarted` gives the same sentence as `NotConnected` above. Users therefore cannot
            // tell the two apart, but callers that switch on the type still can.
            case FfiException.NotStarted:
                return "VALBERA is not running yet. Try again in a moment.";
            // This catches any `FfiException` variant that has no arm of its own, including
            // variants added to the core later. They get this generic sentence instead of the
            // core's text.
            case FfiException:
                return "Something went wrong.";
            // A `COMException` is not an `FfiException`, so it reaches this arm only when it comes
            // from interop rather than from the core.
            case System.Runtime.InteropServices.COMException:
                return "Something went wrong while talking to Windows. Try again.";
            // Every other exception shows its own `Message` unchanged. The exception is a message
            // containing the marker text checked here, ignoring case. That message gets the same
            // Windows sentence as a `COMException`, so such text is not shown to the user.
            default:
                return error.Message.Contains("aka.ms/cswinrt", StringComparison.OrdinalIgnoreCase)
                    ? "Something went wrong while talking to Windows. Try again."
                    : error.Message;
        }
    }

    /// <summary>
    /// Upper-cases only the first UTF-16 char, using invariant culture, and leaves the rest as it
    /// is. For example, "not a contact" becomes "Not a contact", and "x" becomes "X", because
    /// `text[1..]` on a one-char string is empty.
    /// </summary>
    private static string Capitalize(string text)
    {
        // Checking the length first keeps `text[0]` from throwing on an empty string.
        if (text.Length == 0)
        {
            return text;
        }

        char first = char.ToUpperInvariant(text[0]);
        // Adding a `char` to a `string` concatenates them into a new string, not a numeric sum.
        return first + text[1..];
    }
}
