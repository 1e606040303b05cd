using System;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Which screen the app shows, from what it knows about the identity and
/// the device.
/// </summary>
internal static class Screens
{
    /// <summary>
    /// The checks run in priority order: no identity, pending recovery, a device copy, a removed
    /// device, the server question, and contacts last. With both recovery and a copy pending,
    /// RecoveryKey wins.
    /// </summary>
    public static Screen For(
        bool hasIdentity,
        DeviceCopy? copy,
        bool copyPutOff,
        ServerChoice choice,
        bool choosingAgain,
        bool recoveryPending = false,
        bool profileNotChosen = false,
        bool waitsToRelink = false,
        bool deviceRemoved = false,
        bool removedDismissed = false)
    {
        if (!hasIdentity)
        {
            return profileNotChosen ? Screen.ProfileNotChosen : Screen.Welcome;
        }

        if (recoveryPending)
        {
            return Screen.RecoveryKey;
        }

        // Putting the question off hides this screen, both for a found copy and for a pending
        // relink.
        if ((copy.HasValue || waitsToRelink) && !copyPutOff)
        {
            return Screen.DeviceCopy;
        }

        if (deviceRemoved && !removedDismissed)
        {
            return Screen.DeviceRemoved;
        }

        if (choice == ServerChoice.NotChosen || choosingAgain)
        {
            return Screen.ServerQuestion;
        }

        return Screen.Contacts;
    }

    /// <summary>
    /// The screen for a saved identity that could not be opened, or none
    /// when the failure is not one of those.
    /// </summary>
    public static Screen? ForOpenFailure(Exception error) => error switch
    {
        FfiException.KeysMissing => Screen.KeysMissing,
        FfiException.UnreadableSave => Screen.UnreadableSave,
        FfiException.SavedByNewerVersion => Screen.SavedByNewerVersion,
        _ => null,
    };
}
