namespace Valbera;

/// <summary>The user-facing words the contact-management dialogs show, as named constants, so
/// every entry point shows the same wording.</summary>
internal static class ContactWording
{
    public const string Delete = "Delete contact";
    public const string Rename = "Rename contact";
    public const string Name = "Name";
    public const string Save = "Save";
    public const string Cancel = "Cancel";

    public const string Note =
        "Only you see this name. The contact is not told. Leave it empty to show the name they gave themselves, if any.";
    public const string InvalidName =
        "A name is 1 to 64 bytes, with no control, text-direction or line-separator characters.";

    /// <summary>The confirmation asked before deleting a contact, naming the contact and what
    /// deleting it does.</summary>
    public static string DeleteTitle(string name) => $"Delete {name}?";
    /// <summary>
    /// Ends with ToBeContactsAgainOneOfYou, so editing that sentence also changes this
    /// confirmation.
    /// </summary>
    public static string DeletionConsequences(string name) =>
          $"Your chat with {name} stays here to read, but you can't write in it. "
        + $"{name} isn't told. You stay in the groups you share, and {name} stays in them. "
        + $"Anything waiting to add {name} to a group is cancelled. "
        + ToBeContactsAgainOneOfYou;

    internal const string ToBeContactsAgainOneOfYou =
        "To be contacts again, one of you needs to send the other a new invite.";
    /// <summary>
    /// These two only alias Note and InvalidName. Edit the text there, and both names follow.
    /// </summary>
    internal const string OnlyYouSeeThisNameTheContact = Note;
    internal const string ANameIs1To64Bytes = InvalidName;
}
