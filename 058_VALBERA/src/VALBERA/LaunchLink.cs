using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace Valbera;

/// What a launch asks for: an invite, a re-add, a sign-in link, a notification's
/// conversation or board, or a quit.
internal readonly record struct LaunchLink(LaunchKind Kind, string Text)
{
    public static readonly LaunchLink Nothing = new(LaunchKind.None, "");

    /// A message notification's tag is the conversation's identifier.
    public static LaunchLink OfNotification(IDictionary<string, string>? arguments)
    {
        if (arguments == null || !arguments.TryGetValue(TagArgument, out string? tag)) return Nothing;
        if (NotificationPlan.IsTag(tag)) return new LaunchLink(LaunchKind.Conversation, tag);
        if (NotificationPlan.IsBoardTag(tag)) return new LaunchLink(LaunchKind.Board, tag);
        return Nothing;
    }

    public const string TagArgument = "tag";
    public const string QuitArgument = "--quit";

    /// The shell's own splitting of a command line.
    [DllImport("shell32.dll", SetLastError = true)]
    private static extern nint CommandLineToArgvW(
        [MarshalAs(UnmanagedType.LPWStr)] string commandLine, out int count);
    [DllImport("kernel32.dll")]
    private static extern nint LocalFree(nint memory);

    private const string InviteScheme = "valbera://invite/";
    private const string LinkScheme = "valbera://link/";
    private const string ReaddScheme = "valbera://readd/";

    /// How much of what was handed in is quoted back.
    private const int ShownElements = 120;

    // The first word is the program's own path unless it is already a link or a
    // switch. --quit on its own asks to quit; --tray is dropped.
    public static LaunchLink FromCommandLine(string commandLine)
    {
        var words = Split(commandLine ?? "");
        int first = words.Length > 0 && !words[0].StartsWith("valbera:",
                        StringComparison.OrdinalIgnoreCase) && !IsSwitch(words[0])
                    ? 1 : 0;
        var rest = words.Skip(first).ToList();
        // --quit is removed wherever it stands, and it quits only when nothing else is left; with
        // a link beside it, the link is read instead.
        bool quit = rest.RemoveAll(word => string.Equals(word, QuitArgument,
                        StringComparison.OrdinalIgnoreCase)) > 0;
        rest.RemoveAll(word => string.Equals(word, "--tray",
                        StringComparison.OrdinalIgnoreCase));
        if (quit && rest.Count == 0) return new LaunchLink(LaunchKind.Quit, "");
        return Parse(string.Join(' ', rest));
    }

    private static bool IsSwitch(string word) =>
        string.Equals(word, QuitArgument, StringComparison.OrdinalIgnoreCase)
        || string.Equals(word, "--tray", StringComparison.OrdinalIgnoreCase);

    /// Reading an argument that may be an invite, a re-add or a sign-in link;
    /// anything else is quoted back as not an invite.
    public static LaunchLink Parse(string argument)
    {
        string trimmed = (argument ?? "").Trim().Trim('"').Trim();
        if (trimmed.Length == 0) return Nothing;
        if (trimmed.StartsWith(InviteScheme, StringComparison.OrdinalIgnoreCase))
        {
            string? found = InviteText.Link(trimmed);
            // An invite-scheme argument that InviteText rejects falls through to the other checks
            // and may end as not an invite.
            if (found != null) return new LaunchLink(LaunchKind.Invite, found);
        }
        // A web link counts only when it is the whole argument.
        string? web = InviteText.ExactWebLink(trimmed);
        if (web != null) return new LaunchLink(LaunchKind.Invite, web);
        // A re-add link counts only when it is the whole argument.
        string? readd = ReaddLinkIn(trimmed);
        if (readd != null && readd == trimmed) return new LaunchLink(LaunchKind.Readd, readd);
        if (trimmed.StartsWith(LinkScheme, StringComparison.OrdinalIgnoreCase))
        {
            string? found = LinkText.Offer(trimmed);
            if (found != null) return new LaunchLink(LaunchKind.Link, found);
        }
        return new LaunchLink(LaunchKind.NotInvite, Shown(trimmed));
    }

    /// The first re-add link among the words of what was pasted, with the
    /// punctuation around it trimmed.
    public static string? ReaddLinkIn(string pasted)
    {
        foreach (var word in (pasted ?? "")
                     .Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries))
        {
            string found = word.Trim('"', '<', '>', '(', ')', ',', ';');
            if (found.StartsWith(ReaddScheme, StringComparison.OrdinalIgnoreCase)
                && found.Length > ReaddScheme.Length) return found;
        }
        return null;
    }

    public string NotInviteWording() =>
        $"“{Text}” is not an invite link. An invite looks like valbera://invite/… Ask for a new one, or paste it with Accept invite.";

    private static string Shown(string text)
    {
        var visible = new StringBuilder();
        // Control and format characters are dropped, so the quoted text cannot break lines or
        // reorder what follows it.
        foreach (var character in text.EnumerateRunes())
            if (Rune.GetUnicodeCategory(character) is not (UnicodeCategory.Control or UnicodeCategory.Format))
                visible.Append(character);
        var line = visible.ToString();
        var whole = new StringInfo(line);
        // Counting text elements never splits a character sequence, so 121 elements become the
        // first 120 plus "…".
        return whole.LengthInTextElements <= ShownElements
            ? line
            : whole.SubstringByTextElements(0, ShownElements) + "…";
    }

    /// Split by the shell's own rules; a blank line has no words.
    private static string[] Split(string commandLine)
    {
        // The shell's splitter returns the program's own path for an empty line, which would read
        // as a word.
        if (commandLine.Trim().Length == 0) return [];
        var ptr = CommandLineToArgvW(commandLine, out int count);
        if (ptr == 0) return [];
        try
        {
            var result = new string[count];
            for (int i = 0; i < count; i++)
                result[i] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(ptr, i * nint.Size)) ?? "";
            return result;
        }
        finally { LocalFree(ptr); }
    }
}

internal static class LaunchRoute
{
    /// <summary>
    /// None, Quit and any other kind route to no target.
    /// </summary>
    public static LaunchTarget For(LaunchKind kind) => kind switch
    {
        LaunchKind.Invite => LaunchTarget.AcceptInvite,
        LaunchKind.Readd => LaunchTarget.ReaddUse,
        LaunchKind.Link => LaunchTarget.JoinWithLink,
        LaunchKind.Conversation => LaunchTarget.Conversation,
        LaunchKind.Board => LaunchTarget.Board,
        LaunchKind.NotInvite => LaunchTarget.NotInviteNotice,
        _ => LaunchTarget.None,
    };
}

/// Whether a step asks for confirmation, and what it says.
internal sealed record ConsentStep(bool Confirm, string Note);
