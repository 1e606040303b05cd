/*
 * Follows one confirmation of a restored phone through a fixed set of stages. BeginReading works
 * only from Entering or Failed and moves to Reading. Scanned moves to Asking, and BeginConfirming
 * works only from Asking and moves to Confirming. From Confirming, a failed Windows Hello check
 * goes back to Asking, and Answered records the user's yes or no. MeetWording supplies all the
 * text the flow and its screen show, including the Result sentence. MentionSuggestion derives the
 * labels, preview and accessible name for one @-mention candidate.
 */
using System;
using uniffi.valbera_ffi;

namespace Valbera
{
    /// <summary>
    /// How far along this device's half of confirming a restored phone has got.
    /// </summary>
    internal sealed class MeetFlow
    {
        public MeetStage Stage { get; private set; }

        public RestoredPhone Phone { get; private set; }

        public bool Confirmed { get; private set; }

        public string Problem { get; private set; }

        public string ConfirmNote { get; private set; }

        /// <summary>
        /// True while the flow waits on the user or on Windows Hello. Close reports this value.
        /// </summary>
        public bool Waiting => Stage is MeetStage.Asking or MeetStage.Confirming;

        /// <summary>
        /// Starts a read only from Entering or Failed. It returns false while another flow is in
        /// progress, and it clears any earlier problem text.
        /// </summary>
        public bool BeginReading()
        {
            if (Stage != MeetStage.Entering && Stage != MeetStage.Failed)
            {
                return false;
            }

            Problem = null;
            Stage = MeetStage.Reading;
            return true;
        }

        /// <summary>
        /// Unlike BeginReading and BeginConfirming, this method does not check the current stage.
        /// The phone is stored and the stage moves to Asking whatever came before.
        /// </summary>
        public void Scanned(RestoredPhone phone)
        {
            Phone = phone;
            Stage = MeetStage.Asking;
        }

        public void ReadingFailed(LinkFailure failure)
        {
            Fail(MeetWording.ScanFailure(failure));
        }

        /// <summary>
        /// Sets the stage to Failed from any stage, which lets BeginReading start over.
        /// </summary>
        public void Fail(string words)
        {
            Problem = words;
            Stage = MeetStage.Failed;
        }

        public bool BeginConfirming()
        {
            if (Stage != MeetStage.Asking)
            {
                return false;
            }

            ConfirmNote = null;
            Stage = MeetStage.Confirming;
            return true;
        }

        /// <summary>
        /// Ignored unless the stage is Confirming. NotAvailable points the user to setting up
        /// Windows Hello, Cancelled uses the plain not-confirmed wording, and every other outcome
        /// gets a generic retry message. Returning to Asking lets the user try confirming again.
        /// </summary>
        public void NotConfirmed(ConsentOutcome outcome)
        {
            if (Stage != MeetStage.Confirming)
            {
                return;
            }

            ConfirmNote = outcome switch
            {
                ConsentOutcome.NotAvailable => "To link a device, set up Windows Hello on this PC (a PIN is enough) in Settings > Accounts > Sign-in options.",
                ConsentOutcome.Cancelled => MeetWording.NotConfirmed,
                _ => "Windows Hello could not check that it is you. Nothing was linked. Try again when you are ready.",
            };
            Stage = MeetStage.Asking;
        }

        public void Answered(bool confirmed)
        {
            Confirmed = confirmed;
            Stage = MeetStage.Answered;
        }

        /// <summary>
        /// Always moves to Closed. It returns true only if the flow was in Asking or Confirming, so
        /// closing from Failed, for example, returns false.
        /// </summary>
        public bool Close()
        {
            var wasWaiting = Waiting;
            Stage = MeetStage.Closed;
            return wasWaiting;
        }

        /// <summary>
        /// A yes can be accepted only once confirmation has begun. While the stage is still Asking,
        /// this is false.
        /// </summary>
        public bool CanAnswerYes => Stage == MeetStage.Confirming;

        /// <summary>
        /// Null unless the stage is Answered and a phone was scanned. A no gives the declined text.
        /// A yes gives the confirmed sentence, worded by whether the phone replaces this PC.
        /// </summary>
        public string Result
        {
            get
            {
                if (Stage == MeetStage.Answered && Phone != null)
                {
                    if (!Confirmed)
                    {
                        return MeetWording.Declined;
                    }

                    return MeetWording.Confirmed(Phone.Name, Phone.ReplacesThisDevice);
                }

                return null;
            }
        }
    }

    /// <summary>
    /// All user-facing text for scanning and confirming a restored phone. ScanFailure sends
    /// failures it has no wording for on to LinkWording.
    /// </summary>
    internal static class MeetWording
    {
        internal const string APhoneYouJustRestoredFromA = "A phone you just restored from a backup shows a code. Scan it here to bring your contacts and conversations to it.";
        internal const string OnThePhoneYouRestoredVALBERAShows = "On the phone you restored, VALBERA shows a code. Paste its link. Both devices need to be on the same Wi-Fi.";
        internal const string ItWillReceiveYourContactsAndBe = "It will receive your contacts and be added to your conversations. Confirm only if it is the phone in your hand.";
        internal const string ThatIsNotTheCodeOfA = "That is not the code of a restored phone. Use the code the restored phone shows.";
        internal const string ThatCodeBelongsToSomeoneElsesIdentity = "That code belongs to someone else's identity. Nothing was changed.";
        internal const string ThePhoneTurnedThisDeviceAwayOr = "The phone turned this device away, or this device is not able to take it in. If you did not restore a phone just now, do not confirm anything.";

        public const string ScanSection = "Scan a restored phone";
        public const string ScanTitle = "Scan a restored phone";
        /// <summary>
        /// Several public names point to the internal sentences above, so the wording is defined
        /// once.
        /// </summary>
        public const string ScanFooter = APhoneYouJustRestoredFromA;
        public const string ScanHelp = OnThePhoneYouRestoredVALBERAShows;
        public const string ScanPlaceholder = "valbera://link/...";
        public const string CodeLabel = "Code";
        public const string ReadButton = "Read the code";
        public const string AskBody = ItWillReceiveYourContactsAndBe;
        public const string NameLabel = "Name";
        public const string AskConfirm = "Yes, it is my new phone";
        public const string AskDecline = "No, it is not";
        public const string AskFooter = "The name is the one the phone chose for itself. You will be asked for Windows Hello before anything is shared.";
        public const string ReplacesThisDevice = "It replaces this PC. Once your conversations have come across, this PC is signed out and deletes its own copy of your master key. Keep both on until then. Afterwards this PC no longer holds your master key; reset it before you pass it on.";
        public const string NotConfirmed = "Not confirmed. Nothing was shared.";
        public const string Declined = "You said it is not your phone. Nothing was shared with it.";
        public const string Done = "Done";

        /// <summary>
        /// Puts the phone's self-chosen name inside curly quotation marks. The name is used exactly
        /// as given.
        /// </summary>
        public static string AskTitle(string name)
        {
            return "Is “" + name + "” your new phone?";
        }

        public static string Confirmed(string name, bool replacesThisDevice)
        {
            if (!replacesThisDevice)
            {
                return "“" + name + "” is getting your contacts and conversations over the next minutes, while both devices are on.";
            }

            return "“" + name + "” is getting your contacts and conversations. This PC is signed out once they have come across.";
        }

        public static string AuthenticationReason(string name)
        {
            return "Confirm that “" + name + "” is your new phone.";
        }

        /// <summary>
        /// Three failure kinds have their own sentences here. All others use LinkWording.Failure.
        /// </summary>
        public static string ScanFailure(LinkFailure failure)
        {
            return failure switch
            {
                LinkFailure.NotAnOffer => ThatIsNotTheCodeOfA,
                LinkFailure.OfferOfAnotherUser => ThatCodeBelongsToSomeoneElsesIdentity,
                LinkFailure.Refused => ThePhoneTurnedThisDeviceAwayOr,
                _ => LinkWording.Failure(failure),
            };
        }
    }

    /// <summary>
    /// One candidate in the @-mention list. The labels fall back to ShortId when DisplayName is
    /// null or empty.
    /// </summary>
    internal sealed record MentionSuggestion(string UserId, string DisplayName, string ShortId, bool IsMe, string InsertToken) : IEquatable<MentionSuggestion>
    {
        public string PrimaryLabel
        {
            get
            {
                if (!string.IsNullOrEmpty(DisplayName))
                {
                    return DisplayName;
                }

                return ShortId;
            }
        }

        /// <summary>
        /// Four cases. With a display name, it gives ShortId, or "You · " plus ShortId for
        /// yourself. Without one, it gives "Not a contact", or "You" for yourself.
        /// </summary>
        public string DetailLabel
        {
            get
            {
                if (!string.IsNullOrEmpty(DisplayName))
                {
                    if (!IsMe)
                    {
                        return ShortId;
                    }

                    return "You · " + ShortId;
                }

                if (!IsMe)
                {
                    return "Not a contact";
                }

                return "You";
            }
        }

        /// <summary>
        /// True only when there is a display name and the inserted token differs from it by ordinal
        /// comparison. A token that equals the display name exactly needs no hint.
        /// </summary>
        public bool ShowsShortIdHint
        {
            get
            {
                return !string.IsNullOrEmpty(DisplayName)
                    && !string.Equals(InsertToken, DisplayName, StringComparison.Ordinal);
            }
        }

        public string InsertPreview => "@" + InsertToken;

        /// <summary>
        /// Joins the primary label, the detail label and the preview. For a candidate with no
        /// display name who is not you, it reads "&lt;ShortId&gt;, Not a contact, inserts
        /// @&lt;InsertToken&gt;".
        /// </summary>
        public string AccessibleName => $"{PrimaryLabel}, {DetailLabel}, inserts {InsertPreview}";
    }

    /// <summary>
    /// A mention edit ready to hand to the control.
    /// </summary>
    internal sealed record MentionEditResult(string NewDraft, int NewCursorUtf16) : IEquatable<MentionEditResult>;
}
