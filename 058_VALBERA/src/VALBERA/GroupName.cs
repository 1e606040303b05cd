using System;
using uniffi.valbera_ffi;
namespace Valbera
{
    /// <summary>
    /// The two names a Conversation can go by, and the wording when neither is a usable answer.
    /// </summary>
    /// <remarks>
    /// A group's own name is shared by everyone in it and only an admin changes it. The nickname is this
    /// device's alone and lets a group be named here without changing anything for anyone else.
    /// </remarks>
    internal static class GroupName
    {
        internal const string AGroupNameNeedsAtLeastOne = "A group name needs at least one character, at most 64 bytes, and no line breaks or other control characters.";
        internal const string OnlyAGroupAdminCanRenameThe = "Only a group admin can rename the group. You can still give it a name for yourself.";
        public const string InvalidText = AGroupNameNeedsAtLeastOne;
        /// <summary>What to send as the group's name, or null when there is nothing new to send.</summary>
        /// <remarks>
        /// Resending the name that's there doesn't count as a change worth sending.
        /// </remarks>
        public static string Shared(string text, string current)
        {
            // Trimming means whitespace-only text counts as empty. The comparison with current is
            // exact and case-sensitive, so "team" replacing "Team" is still sent.
            var name = text.Trim();
            return name.Length > 0 && name != current ? name : null;
        }
        /// <summary>
        /// What to store as this device's nickname. Empty forgets it instead, which falls back to the group's
        /// own name: a nickname with nothing in it would only hide the proper one.
        /// </summary>
        public static string Local(string text)
        {
            // Null tells the caller to forget the nickname.
            var name = text.Trim();
            return name.Length > 0 ? name : null;
        }
        /// <summary>What a refused change says, where the device isn't an admin.</summary>
        public static string Problem(Exception error) => error switch
        {
            FfiException.NotAnAdmin => OnlyAGroupAdminCanRenameThe,
            _ => ErrorText.For(error),
        };
    }
}
