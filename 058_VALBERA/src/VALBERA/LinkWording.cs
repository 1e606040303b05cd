/*
 * Holds the words that device linking shows the user, and turns linking states into sentences.
 * Fixed prompts are public constants. Texts that depend on a state are internal constants,
 * returned by mapping methods: Failure for a LinkFailure, LinkedDevice for a RootKeyMove, Joined
 * for whether this device holds the root key, Progress for how many conversations have arrived,
 * and OfferValidity for the time left on an offer. Nothing here keeps state, so every method gives
 * the same text for the same input. ShortIdentity cuts device identifiers to eight characters
 * before they go into alert sentences.
 */
using System;
using System.Linq;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// What linking a device says to the person doing it, held where it can be
/// read and checked without a window. It is the record of what linking a
/// second device asks of someone: this is your other device, this is your
/// identity, and say whether they match the screen there.
/// </summary>
internal static class LinkWording
{
	/// <summary>
	/// These are C# constants, so their values are copied into every place that uses them. A test
	/// that compares against the same name always sees the current wording.
	/// </summary>
	public const string Title = "Link a device";
	public const string AddChoice = "Add a device";
	public const string ReplaceChoice = "Replace my phone";
	/// <summary>
	/// AddHelp and ReplaceHelp pair with AddChoice and ReplaceChoice, and each begins with its
	/// choice's label.
	/// </summary>
	public const string AddHelp = "Add a device keeps your identity on this PC. The new device is linked as a secondary.";
	public const string ReplaceHelp = "Replace my phone moves your identity to the new phone. This PC stays your main device until the new one has your contacts, then becomes a secondary.";
	public const string ShowLink = "Show link";
	public const string OfferHelp = "On the new device, choose Link to an existing identity, and scan this code or paste the link. Both devices need to be on the same Wi-Fi, unless this PC has a relay set up.";
	public const string CompareTitle = "Is this your new device?";
	public const string CompareHelp = "Check that the same six digits are on the new device.";
	public const string ConfirmCodes = "The codes match";
	public const string DeclineCodes = "They don't match";
	public const string NotOnYourNetwork = "This device is not on your network.";
	/// <summary>
	/// This has the same text as CompareOnOtherDevice. It is kept internal and apart from that
	/// constant.
	/// </summary>
	internal const string CheckThatYourOtherDeviceShowsThe = "Check that your other device shows the same six digits and the same identity, then confirm there. Nothing is linked until you do.";
	internal const string ThisDeviceIsLinkedAndNowHolds = "This device is linked and now holds your identity. Your conversations arrive over the next minutes, while both devices are on.";
	internal const string ThisDeviceIsLinkedYourConversationsArrive = "This device is linked. Your conversations arrive over the next minutes, while both devices are on.";
	public const string NotConfirmed = "Not confirmed. Nothing was linked. Try again when you are ready.";
	public const string SecondaryDevicesNote = "This device is linked to your identity. Your main device links more devices.";
	public const string StopLinking = "Stop linking";
	public const string LinkInProgress = "Linking a device is already under way.";
	public const string OfferExpired = "This link has expired. Show a new one.";
	public const string CopyLink = "Copy link";
	public const string Copied = "Copied";
	public const string UseExistingIdentity = "Use my existing identity";
	public const string AlreadySetUp = "This device is already set up. A link from another device is for a new device.";
	public const string DeviceNameLabel = "Name of this device";
	public const string DeviceNameHelp = "Your other device shows this name next to the code.";
	public const string LinkLabel = "Link";
	/// <summary>
	/// This placeholder begins with the scheme that LinkText.Offer searches for, so a user who
	/// copies its shape gets the prefix right.
	/// </summary>
	public const string LinkPlaceholder = "valbera://link/...";
	public const string PasteHelp = "Paste the link your other device shows.";
	/// <summary>
	/// The prefix named here is the scheme that LinkText.Offer searches for, ignoring case, so this
	/// hint and that search must change together.
	/// </summary>
	public const string LinkStartsWith = "A link from VALBERA starts with valbera://link/. Copy it from your other device's Link a device screen.";
	public const string Connect = "Connect";
	public const string CompareThisCode = "Compare this code";
	public const string IdentityLabel = "Identity";
	public const string CompareOnOtherDevice = "Check that your other device shows the same six digits and the same identity, then confirm there. Nothing is linked until you do.";
	public const string WaitingForOtherDevice = "Waiting for your other device";
	public const string Stop = "Stop";
	public const string NotALinkYet = "Paste the valbera://link/ link your other device shows.";
	/// <summary>
	/// MoveUnsettledNote describes the state that LinkedDevice's default branch warns about.
	/// GiveUpMove and the strings after it word the way out of that state.
	/// </summary>
	public const string MoveUnsettledNote = "Your move to a new phone is not finished. Until it finishes, or you say that device is gone, this PC doesn't add contacts or start conversations, and links no device.";
	public const string GiveUpMove = "That device is gone";
	public const string GiveUpMoveTitle = "Is that device gone?";
	public const string GiveUpMoveMessage = "This PC keeps your key and works as before. If the other phone is found later it may still hold a copy of your key, and this PC can't take it back. Only do this if that phone is lost, broken or wiped.";

	/// <summary>
	/// The true branch says this device now holds the identity. The false branch says only that it
	/// is linked. Both branches end with the same note about conversations arriving.
	/// </summary>
	public static string Joined(bool holdsRootKey) =>
		holdsRootKey ? ThisDeviceIsLinkedAndNowHolds : ThisDeviceIsLinkedYourConversationsArrive;
	/// The old device's coverage of what the new one has, read in words.
	public static string Progress(LinkProgress progress) =>
		progress.Total == 0 ? YouHaveNoConversationsYetNewOnes
		: progress.Ready >= progress.Total ? AllYourConversationsAreHere
		: $"Getting your conversations: {progress.Ready} of {progress.Total} ready.";

	/// <summary>
	/// Progress returns this when Total is zero, and tests for it before comparing Ready with
	/// Total, because Ready &gt;= 0 would otherwise already read as complete. Worked example: Total
	/// 10 and Ready 3 give "Getting your conversations: 3 of 10 ready."; Ready 10 or more gives
	/// AllYourConversationsAreHere.
	/// </summary>
	internal const string YouHaveNoConversationsYetNewOnes = "You have no conversations yet. New ones will arrive here.";
	internal const string AllYourConversationsAreHere = "All your conversations are here.";

	/// <summary>
	/// The reason is placed straight after the colon and a space, and is followed by a space and
	/// the advice. A reason written as a full sentence ending in a period reads cleanly.
	/// </summary>
	public static string ReadFailed(string reason) =>
		"VALBERA could not keep listening to your other device: " + reason + " Stop, and try again from the start.";

	/// <summary>
	/// The device name is wrapped in typographic quotes. replacePhone picks between the move
	/// wording and the add wording.
	/// </summary>
	public static string AuthenticationReason(string name, bool replacePhone) =>
		replacePhone
			? "Confirm that you want to move your identity to “" + name + "”."
			: "Confirm that you want to link “" + name + "” to your identity.";

	/// What the device on screen now does, in its own words. On a move it says
	/// what this PC is about to become, and what to keep open until then.
	public static string LinkedDevice(string name, RootKeyMove rootKey)
	{
		// Only NotAsked and Moved get their own text. Any other RootKeyMove value falls to the
		// default, which treats the move as still open and warns that this PC adds no contacts
		// until it settles.
		switch (rootKey)
		{
			case RootKeyMove.NotAsked:
				return "“" + name + "” is linked. Your conversations arrive on it over the next minutes, while both devices are on.";
			case RootKeyMove.Moved:
				return "“" + name + "” now holds your identity. This PC becomes a secondary once the new phone has your contacts, which happens while both are on. Keep both on until then, and then reset this one.";
			default:
				return "“" + name + "” is linked, but it has not said that it holds your identity yet. Until it does, or you say that device is gone, this PC adds no contacts and starts no conversations.";
		}
	}

	/// <summary>
	/// This is a plain limit given to callers. MoreDeviceAlerts formats the count of alerts beyond
	/// what a block shows.
	/// </summary>
	public const int MaxDeviceAlerts = 8;

	/// How long the offer will still work, given when it expires.
	public static string OfferValidity(ulong expiresAt, long nowEpochSeconds)
	{
		// The expiry is cast to a signed value so that an expiry in the past gives a negative
		// remainder instead of an unsigned wrap.
		var remaining = (long)expiresAt - nowEpochSeconds;
		if (remaining <= 0)
		{
			// A remainder of zero counts as expired, so an offer is never shown as working for
			// zero minutes.
			return OfferExpired;
		}

		// A remainder of 1 to 59 seconds gets its own sentence, because rounding up would
		// otherwise call it a full minute.
		if (remaining < 60)
		{
			return WorksForLessThanAMinuteMore;
		}

		// This rounds up to whole minutes. Worked example: 150 seconds gives (150 + 59) / 60 = 3,
		// so "Works for 3 more minutes."; exactly 60 seconds gives 119 / 60 = 1, which takes the
		// singular branch.
		var minutes = (remaining + 59L) / 60L;
		return minutes == 1 ? "Works for 1 more minute." : $"Works for {minutes} more minutes.";
	}

	internal const string WorksForLessThanAMinuteMore = "Works for less than a minute more.";
	internal const string ThisLinkHasRunOutShowA = "This link has run out. Show a new one on your other device.";
	internal const string ThatIsNotALinkFromYour = "That is not a link from your other device. Use the QR code or link its Link a device screen shows.";
	internal const string YourDevicesNeedToBeOnThe = "Your devices need to be on the same Wi-Fi to link. Connect both to the same network and try again.";
	internal const string OnlyYourMainDeviceCanLinkAnother = "Only your main device can link another. Use the device that created your identity.";
	internal const string YourMoveToANewPhoneIs = "Your move to a new phone is not finished. Finish it, or say that device is gone, before you link another device.";
	internal const string TheDeviceThatAnsweredIsNotThe = "The device that answered is not the one that showed the link. Nothing was linked.";
	internal const string ThatLinkBelongsToSomeoneElsesIdentity = "That link belongs to someone else's identity. A copy of this device links again only to your own other device. Nothing was changed.";
	internal const string TheOtherDeviceHasAnOlderVersion = "The other device has an older version of VALBERA that can't link devices. Update it and try again.";
	internal const string TheOtherDeviceTurnedThisOneAway = "The other device turned this one away. The link may already be used or out of date. If you did not use it yourself, someone else may have: do not confirm anything, and show a new link.";
	internal const string TheDeviceThatShowedTheLinkDid = "The device that showed the link did not do what the link promised. Do not confirm anything, and start again from your own device.";
	internal const string TheOtherDeviceStoppedOrTheConnection = "The other device stopped, or the connection was lost. Nothing was linked.";
	internal const string YouStoppedLinkingNothingWasLinked = "You stopped linking. Nothing was linked.";
	internal const string NothingHappenedForTooLongSoLinking = "Nothing happened for too long, so linking stopped. Nothing was linked. Start again.";
	/// <summary>
	/// The limits in this sentence and the next two are written into the text. They are not read
	/// from any value, so they must be edited by hand to match any change.
	/// </summary>
	internal const string YouHaveMoreContactsThanOneLink = "You have more contacts than one link can carry (4,096). Nothing was linked. Remove some contacts and try again.";
	internal const string YouAreInMoreConversationsThanOne = "You are in more conversations than one link can carry (1,024). Nothing was linked. Leave some and try again.";
	internal const string YourIdentityAlreadyHas8LinkedDevices = "Your identity already has 8 linked devices, which is the most for now. Nothing was linked.";
	internal const string TheTwoDevicesCouldNotReachEach = "The two devices could not reach each other. Check that both are on the same Wi-Fi and try again.";
	internal const string LinkingDidNotFinishBecauseOfA = "Linking did not finish because of a problem. Try again.";

	public static string Failure(LinkFailure failure)
	{
		// Each named LinkFailure gets its own sentence. Any value not listed, including ones added
		// to the enum later, falls to the default text.
		switch (failure)
		{
			case LinkFailure.OfferExpired:
				return ThisLinkHasRunOutShowA;
			case LinkFailure.NotAnOffer:
				return ThatIsNotALinkFromYour;
			case LinkFailure.NoLocalNetwork:
				return YourDevicesNeedToBeOnThe;
			case LinkFailure.NotMainDevice:
				return OnlyYourMainDeviceCanLinkAnother;
			case LinkFailure.MoveUnsettled:
				return YourMoveToANewPhoneIs;
			case LinkFailure.WrongDevice:
				return TheDeviceThatAnsweredIsNotThe;
			case LinkFailure.OfferOfAnotherUser:
				return ThatLinkBelongsToSomeoneElsesIdentity;
			case LinkFailure.NotSupported:
				return TheOtherDeviceHasAnOlderVersion;
			case LinkFailure.Refused:
				return TheOtherDeviceTurnedThisOneAway;
			case LinkFailure.OfferNotKept:
				return TheDeviceThatShowedTheLinkDid;
			case LinkFailure.CancelledByOtherDevice:
				return TheOtherDeviceStoppedOrTheConnection;
			case LinkFailure.Declined:
				return YouStoppedLinkingNothingWasLinked;
			case LinkFailure.TimedOut:
				return NothingHappenedForTooLongSoLinking;
			case LinkFailure.TooManyContacts:
				return YouHaveMoreContactsThanOneLink;
			case LinkFailure.TooManyConversations:
				return YouAreInMoreConversationsThanOne;
			case LinkFailure.DeviceLimit:
				return YourIdentityAlreadyHas8LinkedDevices;
			case LinkFailure.Network:
				return TheTwoDevicesCouldNotReachEach;
			default:
				return LinkingDidNotFinishBecauseOfA;
		}
	}

	/// <summary>
	/// Only SameNetwork gives no note. A null path, or any other path, shows NotOnYourNetwork.
	/// </summary>
	public static string? RouteNote(ConnectionPath? path) => path == ConnectionPath.SameNetwork ? null : NotOnYourNetwork;

	/// The code, spaced so it can be read out one digit at a time.
	public static string SpokenCode(string code) => string.Join(" ", code.ToCharArray());

	/// The identity's alert when a device that was not linked from here
	/// connected.
	public static string UnknownDeviceCertificate(string deviceId) =>
		"A device you did not link from here (" + ShortIdentity(deviceId) + ") connected. If you did not link it, someone else may hold your identity key.";

	/// A removed device showing up again is not normal confusion: it may still
	/// hold a copy of the identity key from when it was used, and it is
	/// refused.
	public static string GoneDeviceConnected(string deviceId) =>
		"A device you removed (" + ShortIdentity(deviceId) + ") tried to connect. It was refused.";

	/// What an alert block says for the alerts past the ones it shows.
	public static string MoreDeviceAlerts(int count) => $"and {count} more";

	/// <summary>
	/// An id longer than eight characters is cut to its first eight. A shorter one is returned
	/// whole. A null id throws on the Length read.
	/// </summary>
	public static string ShortIdentity(string id) => id.Length > 8 ? id[..8] : id;
}
