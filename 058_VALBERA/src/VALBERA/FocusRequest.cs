namespace Valbera;

/// <summary>One request for keyboard focus: the message it is for, and whether it came from a hide link.</summary>
internal sealed record FocusRequest(string MessageId, bool OnHideLink)
{
    /// <summary>Keyboard focus may be taken only if the composer does not already have it.</summary>
    public static bool MayTake(bool composerHasFocus) => !composerHasFocus;
}
