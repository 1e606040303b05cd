namespace Valbera
{
    /// <summary>
    /// A local note attached to a specific message.
    /// </summary>
    internal sealed record ChatNote(string Text);
}
