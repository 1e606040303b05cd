namespace Valbera;

/// <summary>Words for being signed out from elsewhere.</summary>
internal static class RestoreWording
{
    public const string RemovedTitle = "This PC was removed from your identity";

    public const string RemovedExplanation =
        "Another device of yours signed this PC out. It no longer reads "
        + "new messages in your conversations.";

    /// <summary>What this PC can still do, depending on whether it still holds
    /// the master key.</summary>
    public const string RemovedKeyHeld =
        "This PC still holds your master key and can still sign for your identity "
        + "until it is reset. Reset it, or link it again as a new device.";

    public const string RemovedKeyGone =
        "This PC does not hold your master key, so it cannot sign for your identity. "
        + "Reset it before you pass it on.";

    /// <summary>Labels for the actions, named after the action rather than
    /// after the state.</summary>
    public const string RemovedReset = "Reset this PC";
    public const string RemovedRelink = "Link again as a new device";

    /// <summary>Said next to the relink button.</summary>
    public const string RemovedRelinkHelp =
        "Another device of yours then links this PC as a new device. "
        + "Nothing on this PC is deleted until that has happened, and you can go back.";

    public const string RemovedLater = "Show my conversations";

    /// <summary>
    /// The held-key line offers both reset and relink. The gone-key line asks only for a reset.
    /// </summary>
    public static string RemovedKeyLine(bool holdsRootKey) =>
        holdsRootKey ? RemovedKeyHeld : RemovedKeyGone;

    /// <summary>
    /// Told when another device of yours has signed one of your devices out.
    /// </summary>
    public static string DeviceSignedOut(string deviceId) =>
        "Another of your devices removed device (" + LinkWording.ShortIdentity(deviceId)
        + "). If you replaced a device, that is the old one; it is signed out "
        + "and no longer receives your messages.";
}
