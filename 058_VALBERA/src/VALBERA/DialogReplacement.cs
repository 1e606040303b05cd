namespace Valbera;

/// <summary>
/// Hiding is allowed only when all four conditions are false. readdUsing defaults to false for
/// callers that have no re-add.
/// </summary>
internal static class DialogReplacement
{
    /// <summary>
    /// May what is on screen be hidden for another view? False while an offer
    /// is being accepted, while what is shown was asked to stay open, while an
    /// invite's link session is live, or while a re-add is using it.
    /// </summary>
    public static bool MayHide(
        bool accepting, bool keepsOpen, bool linkSessionLive, bool readdUsing = false) =>
        accepting is false && keepsOpen is false && linkSessionLive is false
        && readdUsing is false;
}
