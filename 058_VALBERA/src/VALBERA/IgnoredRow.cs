namespace Valbera;

/// <summary>
/// One row of the blocked-people list backing the Settings panel: the person's user ID, and
/// the name they were blocked under, if the account had one.
/// </summary>
/// <param name="UserId">The person's user ID, as they have written it.</param>
/// <param name="Name">The name they were blocked under, or <c>null</c> if none was exchanged.</param>
internal sealed record IgnoredRow(string UserId, string Name)
{
    /// <summary>
    /// The ID's visible start, read from <see cref="IgnoreWording.IdStart"/> so the on-screen
    /// prefix can never drift from what the wording layer guarantees identifies the person.
    /// </summary>
    public string IdStart => IgnoreWording.IdStart(UserId);
}
