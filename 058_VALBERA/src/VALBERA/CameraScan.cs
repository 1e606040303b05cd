namespace Valbera;

/// <summary>
/// Why the camera could not be used.
/// </summary>
internal enum CameraProblem
{
    Denied,
    NoCamera,
    Busy,
    Other,
}

/// <summary>
/// What the scanner's own strings are, kept in one place, so the reasons
/// the camera can be taken away are not all reported as one of them.
///
/// <see cref="Denied"/> says which setting to turn on. The other three say
/// only what happened.
/// </summary>
internal static class ScanWording
{
    internal const string Button = "Scan with camera";
    internal const string Stop = "Stop scanning";
    internal const string PointAtLink = "Point the camera at the QR code on your other device.";
    internal const string PointAtInvite = "Point the camera at the QR code of the invite.";
    internal const string NotAnInvite = "That QR code is not a VALBERA invite.";
    /// <summary>
    /// Only this message names a setting to change. Every camera message ends by offering to paste
    /// the link.
    /// </summary>
    internal const string Denied =
        "VALBERA is not allowed to use the camera. In Settings > Privacy & security > Camera, "
        + "turn on \"Let desktop apps access your camera\", then "
        + "try again, or paste the link instead.";
    internal const string NoCamera =
        "No camera was found. Paste the link instead.";
    internal const string CameraBusy =
        "The camera is in use by another app. Close that app and try again, "
        + "or paste the link instead.";
    internal const string CameraFailed =
        "The camera stopped working. Try again, or paste the link instead.";

    /// <summary>
    /// Other, and any value outside the enum, fall to the general failure message. A new problem
    /// added without its own arm is reported as the camera having stopped.
    /// </summary>
    public static string For(CameraProblem problem) => problem switch
    {
        CameraProblem.Denied => Denied,
        CameraProblem.NoCamera => NoCamera,
        CameraProblem.Busy => CameraBusy,
        _ => CameraFailed,
    };
}
