/*
 * Holds the fixed English wording for the onboarding welcome, server-choice, privacy sheet, device
 * link or recovery handoff, ready and recovery-word reminder steps, plus two small helpers that
 * pick wording from a ServerChoice. EffectiveWelcomeChoice turns a choice that was never made into
 * the project-servers choice. WelcomeServerNote then maps a choice to one of three server notes.
 * TopLevelCopy gathers most of the constants into one array so they can be walked as a set.
 * Nothing here holds state: every member is a constant or a pure function.
 */
using Microsoft.UI;
using Microsoft.UI.Input;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using uniffi.valbera_ffi;
using Windows.ApplicationModel.Core;
using Windows.ApplicationModel.DataTransfer;
using Windows.Graphics;
using Windows.System;

namespace Valbera;

/// <summary>Product wording for welcome, Recommended servers, recovery handoff, and ready steps.</summary>
internal static class OnboardingWording
{
    internal const string WelcomeTitle = "Welcome to VALBERA";
    internal const string WelcomeSubtitleShort = "Private messaging with no account or phone number.";
    internal const string NamePlaceholder = "Your name (optional)";
    internal const string NameHelper = "Shown to people you invite. Change anytime.";
    internal const string GetStarted = "Get started";

    /// <summary>
    /// One of the three notes WelcomeServerNote picks from. This default note covers Project,
    /// NotChosen and any other choice that is not Skipped or Own.
    /// </summary>
    internal const string ServerNoteDefault =
        "Uses VALBERA's helper servers so friends can reach you across Wi-Fi & cellular. VALBERA can't read your messages.";
    internal const string ServerNoteOwn =
        "Uses your own server instead of VALBERA's. Add its address in the next step or anytime in Settings.";
    internal const string ServerNoteLocalOnly =
        "No servers. Finds contacts only on the same Wi-Fi or via direct invites. Change anytime in Settings.";

    /// <summary>
    /// Wording for the link into the privacy sheet, whose strings begin at PrivacySheetTitle.
    /// </summary>
    internal const string PrivacyAdvancedLink = "Privacy & advanced options";

    /// <summary>
    /// This question and LinkOrRecover lead to the two handoff choices below.
    /// </summary>
    internal const string AlreadyUseValbera = "Already use VALBERA?";
    internal const string LinkOrRecover = "Link a device or recover";

    internal const string LinkExistingDevice = "Link to an existing device";
    internal const string RecoverWithWords = "Recover with 24 words";

    internal const string PrivacySheetTitle = "Privacy & advanced";
    internal const string PrivacySheetSubtitle = "Choose how VALBERA finds your contacts. Change anytime in Settings.";
    /// <summary>
    /// The sheet's three options each have a Title followed directly by its Desc.
    /// </summary>
    internal const string OptionValberaServersTitle = "VALBERA's servers (Recommended)";
    internal const string OptionValberaServersDesc =
        "Connects across Wi-Fi & cellular with push notifications. VALBERA sees network addresses, never messages.";
    internal const string OptionHostOwnTitle = "Host your own server";
    internal const string OptionHostOwnDesc = "Connect to your own helper server instead of VALBERA's.";
    internal const string OptionLocalOnlyTitle = "Local network only";
    internal const string OptionLocalOnlyDesc = "No servers. Find contacts only on the same Wi-Fi or via direct invites.";
    internal const string WhatServersSee = "What VALBERA's servers can see";
    internal const string SaveAndContinue = "Save & continue";

    internal const string ReadyToChatTitle = "You're ready to chat";
    internal const string ReadyToChatSubtitle = "Send a private invite link or scan a friend's QR code to start.";
    internal const string InviteAFriend = "Invite a friend";

    internal const string SaveWordsLaterTitle = "Save your recovery words later";
    /// <summary>
    /// The body speaks of 24 words, the same count RecoverWithWords uses.
    /// </summary>
    internal const string SaveWordsLaterBody =
        "Your 24 recovery words are kept safely in this PC's TPM. Write them down on paper when you have a quiet moment.";
    internal const string SaveWordsLaterSave = "Save now";
    internal const string SaveWordsLaterDismiss = "Not now";

    /// <summary>
    /// Example: NotChosen becomes Project, so an untouched welcome screen behaves as if the
    /// recommended servers were picked, while Own or Skipped pass through unchanged.
    /// </summary>
    internal static ServerChoice EffectiveWelcomeChoice(ServerChoice selected) =>
        selected == ServerChoice.NotChosen ? ServerChoice.Project : selected;

    /// <summary>
    /// NotChosen also falls into the default arm, so the note is the same whether or not
    /// EffectiveWelcomeChoice was applied first.
    /// </summary>
    internal static string WelcomeServerNote(ServerChoice choice) =>
        choice switch
        {
            ServerChoice.Skipped => ServerNoteLocalOnly,
            ServerChoice.Own => ServerNoteOwn,
            _ => ServerNoteDefault,
        };

    /// <summary>
    /// static readonly fixes only the array reference, not its elements. The entries follow the
    /// order of the screens in which the wording appears.
    /// </summary>
    internal static readonly string[] TopLevelCopy =
    {
        WelcomeTitle, WelcomeSubtitleShort, NamePlaceholder, NameHelper, GetStarted,
        ServerNoteDefault, ServerNoteOwn, ServerNoteLocalOnly, PrivacyAdvancedLink,
        AlreadyUseValbera, LinkOrRecover, LinkExistingDevice, RecoverWithWords,
        PrivacySheetTitle, PrivacySheetSubtitle, OptionValberaServersTitle, OptionValberaServersDesc,
        OptionHostOwnTitle, OptionHostOwnDesc, OptionLocalOnlyTitle, OptionLocalOnlyDesc,
        WhatServersSee, SaveAndContinue,
        ReadyToChatTitle, ReadyToChatSubtitle, InviteAFriend,
        SaveWordsLaterTitle, SaveWordsLaterSave, SaveWordsLaterDismiss,
    };
}
