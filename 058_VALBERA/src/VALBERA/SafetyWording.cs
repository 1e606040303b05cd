using System;
using System.Linq;
using Microsoft.UI.Text;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// What the safety number and the verified mark are shown as, separately
/// from the dialog that draws them so it can be tested.
/// </summary>
internal static class SafetyWording
{
    /// <summary>
    /// With ten groups, Rows gives two rows of four and a last row of two, because Chunk leaves the
    /// short row at the end.
    /// </summary>
    private const int GroupsPerRow = 4;

    /// <summary>
    /// What the QR code holds: the digits without the spaces.
    /// </summary>
    public static string QrPayload(SafetyNumber number) => number.Digits;

    /// <summary>
    /// Empty entries are dropped, so doubled or trailing spaces make no empty group. An empty
    /// Grouped gives no groups, and Rows and Spoken then return an empty string. Spoken turns
    /// groups "123" and "456" into "1 2 3, 4 5 6".
    /// </summary>
    public static string[] Groups(SafetyNumber number) =>
        number.Grouped.Split(' ', StringSplitOptions.RemoveEmptyEntries);

    /// <summary>
    /// For a screen reader: the same figures, but read out as
    /// single digits, which is how a person compares them on a call.
    /// </summary>
    public static string Spoken(SafetyNumber number) =>
        string.Join(", ", Groups(number).Select(group => string.Join(' ', group.ToCharArray())));

    /// <summary>
    /// The groups shown four to a row, so they can be read out in order.
    /// </summary>
    public static string Rows(SafetyNumber number) =>
        string.Join("\n", Groups(number).Chunk(GroupsPerRow).Select(row => string.Join(' ', row)));
    /// <summary>
    /// These are the only copies of these strings. The methods below choose between them by the
    /// verified flag.
    /// </summary>
    public const string VerifiedMark = "Verified";
    public const string NotVerifiedMark = "Not verified";
    public const string NotVerifiedYetMark = "Not verified yet";
    public const string CompareSafetyNumbersAction = "Compare safety numbers";
    public const string ViewSafetyNumberAction = "View safety number";
    public const string MarkVerified = "The numbers match: mark verified";
    public const string ClearVerified = "Clear verified mark";

    /// <summary>
    /// Shown where the mark is set, because it is easy to read as
    /// something the other person proved.
    /// </summary>
    public const string Ownership = "Marking is up to you. Nothing the other person sends can mark them verified.";

    /// <summary>
    /// What goes under the numbers in the dialog.
    /// </summary>
    public static string Instructions(string contactName) =>
        contactName + " sees the same number. Compare it in person or over a call you trust, by reading it to each other: do not send it in a message."
        + " If it matches, nobody tampered with your keys when you were introduced.";

    /// <summary>The glyph name in Segoe MDL2 Assets.</summary>
    public static string MarkGlyph(bool verified) =>
        verified ? "\uEA18" /* Completed */ : "\uE946" /* Info */;

    /// <summary>The theme role the mark is drawn in.</summary>
    public static string MarkRole(bool verified) =>
        verified ? "Verified" : "TextSecondary";

    /// <summary>
    /// The short form, for use outside the dialog. The dialog itself uses DetailStatusText, which
    /// reads "Not verified yet".
    /// </summary>
    public static string MarkText(bool verified) => verified ? VerifiedMark : NotVerifiedMark;

    /// <summary>
    /// Unverified chats say nothing in the header, which would just be
    /// noise beside every conversation. Verified ones say so, because
    /// that is the thing somebody chose and expects to stay true.
    /// </summary>
    public static bool ShowHeaderBadge(bool verified) => verified;

    public static string DetailStatusText(bool verified) =>
        verified ? VerifiedMark : NotVerifiedYetMark;

    /// <summary>
    /// The dialog's own statement of what the mark means.
    /// </summary>
    public static string DetailExplanation(bool verified, string contactName) =>
        verified
            ? "You confirmed that your safety number matches " + contactName + "'s. Messages and calls with them are end-to-end encrypted."
            : "Your chat is already end-to-end encrypted. You haven't compared safety numbers with " + contactName + " in person or on a call yet.";

    /// <summary>
    /// What the menu item reads as: once verified, the number can still
    /// be viewed.
    /// </summary>
    public static string SafetyActionText(bool verified) =>
        verified ? ViewSafetyNumberAction : CompareSafetyNumbersAction;

    /// <summary>
    /// One button both sets and clears the mark, so its text names what a click will do, which is
    /// the opposite of the current state.
    /// </summary>
    public static string ButtonText(bool verified) => verified ? ClearVerified : MarkVerified;

    /// <summary>
    /// The accessible name of the QR code.
    /// </summary>
    public static string QrName(string contactName) =>
        "QR code of your safety number with " + contactName + ". Their phone can scan it with VALBERA.";
}
