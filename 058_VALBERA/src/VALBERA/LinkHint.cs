using System;

namespace Valbera
{
    // Says beside the field when what is in it is not a link, once the field
    // has settled: at once after a paste, otherwise when it is left alone.
    internal sealed class LinkHint
    {
        public static readonly TimeSpan Idle = TimeSpan.FromSeconds(1);

        private string text;
        private bool settled;

        // A jump of more than one character is a paste, which settles at once.
        public void Changed(string newText)
        {
            // Empty to a 30-character link is a jump of 30. Typing one character is 1 and deleting
            // gives a negative, so neither counts.
            var jumped = (newText?.Length ?? 0) - (text?.Length ?? 0) > 1;
            text = newText;
            // Becoming a link or blank clears settled, so later bad text waits for a paste or for
            // Settle again.
            settled = For(text) != null && (settled || jumped);
        }

        // Called when the watcher decides the field has been left alone.
        public void Settle() => settled = For(text) != null;

        // What to say, or null while there is nothing to say yet.
        public string Line() => settled ? For(text) : null;

        public static string For(string text)
        {
            if (!HoldsText(text) || LinkText.Offer(text) != null) return null;
            return "A link from VALBERA starts with valbera://link/. Copy it from your other device's Link a device screen.";
        }

        public static string ForInvite(string text)
        {
            if (!HoldsText(text) || InviteText.Link(text) != null) return null;
            return "This does not look like an invite link.";
        }

        private static bool HoldsText(string text) => !string.IsNullOrWhiteSpace(text);
    }
}
