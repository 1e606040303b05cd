using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Win32.SafeHandles;

namespace Valbera;

/// <summary>
/// The developer's overrides for one run, read once at startup. All of
/// them are refused wholesale when they would touch the real profile:
/// VALBERA_DATA_DIR on its own would be opened with the real profile's
/// database key, so it must not point into the real profile, and
/// VALBERA_KEY_SERVICE must not be the real profile's key service.
/// Development uses a separate folder and a separate key service.
/// </summary>
/// <remarks>
/// The two must stay together. Two half-set variables are refused with a
/// message, rather than one of them silently winning.
/// </remarks>
public sealed class DevOverrides
{
    public const string DataDirVariable = "VALBERA_DATA_DIR";
    public const string KeyServiceVariable = "VALBERA_KEY_SERVICE";
    public const string NoFocusVariable = "VALBERA_NO_FOCUS";

    public const string DefaultKeyService = "app.getdpc";
    private const int MaxServiceLength = 64;

    /// <summary>
    /// Opens an existing file or directory without reading a byte, and
    /// asks the file system for its final path, with every link on the
    /// way resolved.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern SafeFileHandle CreateFile(
        string name, uint access, uint share, IntPtr security,
        uint disposition, uint flags, IntPtr template);

    [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern uint GetFinalPathNameByHandle(
        SafeFileHandle handle, System.Text.StringBuilder name, uint length, uint flags);

    private DevOverrides(
        string dataDir, string keyService, string crashDir, string? refusal, bool noFocus = false)
    {
        NoFocus = noFocus;
        DataDir = dataDir;
        KeyService = keyService;
        CrashDir = crashDir;
        Refusal = refusal;
    }

    /// <summary>The folder whose key is in use; defaults to the normal place.</summary>
    public string DataDir { get; }

    /// <summary>The key service whose key is in use; defaults to the real one.</summary>
    public string KeyService { get; }

    /// <summary>Where a crash report is kept: next to the data that was in use.</summary>
    public string CrashDir { get; }

    /// <summary>
    /// Set when VALBERA_NO_FOCUS is 1; honoured only together with an accepted
    /// pair of overrides.
    /// </summary>
    public bool NoFocus { get; }

    /// <summary>Why the variables were refused; null means they were not.</summary>
    public string? Refusal { get; }

    /// <summary>
    /// Reads the three variables. A refusal falls back to the real folder
    /// and key service, never to one half of the refused pair, and
    /// <paramref name="environment"/> is a parameter so the rules can
    /// be tested without touching the real environment.
    /// </summary>
    public static DevOverrides Read(Func<string, string?> environment, string appFolder)
    {
        var realData = Path.Combine(appFolder, "data");
        // Clean turns an empty or blank value into null, so "  " counts as unset rather than as a
        // path or name.
        var dataDir = Clean(environment(DataDirVariable));
        var service = Clean(environment(KeyServiceVariable));
        if (dataDir is null && service is null)
            return new DevOverrides(realData, DefaultKeyService, appFolder, null);

        var refusal = Refuse(dataDir, service, realData);
        if (refusal is not null)
            return new DevOverrides(realData, DefaultKeyService, appFolder, refusal);

        // Only an accepted pair gets here. Crash reports go next to its data, and VALBERA_NO_FOCUS is
        // read only now, so it is ignored otherwise.
        return new DevOverrides(
            dataDir!, service!, dataDir!,
            null, environment(NoFocusVariable)?.Trim() == "1");
    }

    public static string DefaultAppFolder =>
        Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "VALBERA");

    public static bool TouchesRealProfile(string dataDir, string service, string appFolder) =>
        string.Equals(service.Trim(), DefaultKeyService, StringComparison.OrdinalIgnoreCase)
        || Overlaps(dataDir, Path.Combine(appFolder, "data"));

    private static string? Clean(string? value) =>
        string.IsNullOrWhiteSpace(value) ? null : value.Trim();

    private static string? Refuse(string? dataDir, string? service, string realData)
    {
        // The half-set cases come first, so the message names the missing variable before anything
        // about either value.
        if (dataDir is null)
            return $"{KeyServiceVariable} is set but {DataDirVariable} is not. " +
                "A key service and a data folder belong together; set both, or neither " +
                "to use the real profile.";
        if (service is null)
            return $"{DataDirVariable} is set but {KeyServiceVariable} is not. A data folder " +
                "and a key service belong together: this folder would be opened with the " +
                $"real profile's database key. Set both, or neither.";

        // Drive-relative forms such as C:dev or \dev are not fully qualified, so they are refused
        // here.
        if (!IsFullPath(dataDir!))
            return $"{DataDirVariable} must be a full path such as C:\\Temp\\valbera-dev, " +
                $"not \"{dataDir}\".";
        // The pattern needs a drive letter, a colon and a backslash, which rules out \\?\, \\.\
        // and UNC names. Any ~ followed by a digit is refused, even inside a long name.
        if (!Regex.IsMatch(dataDir!, @"^[A-Za-z]:\\") || ShortName.IsMatch(dataDir!))
            return $"{DataDirVariable} must be a plain path on a drive, such as " +
                "C:\\Temp\\valbera-dev: no \\\\?\\ or \\\\.\\ prefix, no network path, no device " +
                $"or volume form, no short (8.3) names. Got \"{dataDir}\".";

        bool touchesReal;
        try
        {
            var resolved = Canonical(dataDir!);
            if (!Regex.IsMatch(resolved, @"^[A-Za-z]:(\\|$)"))
                return $"{DataDirVariable} \"{dataDir}\" leads to \"{resolved}\", " +
                    "which is not a plain path on a drive. Use a folder on a local drive.";
            // Both directions count: the override may hold the real data folder or sit inside it.
            // An equal path counts as both.
            touchesReal = Overlaps(dataDir!, realData);

            // A root above the real profile, the home or temporary folder,
            // or a drive root would also hold live data.
            if (!touchesReal && HoldsUsersFolder(resolved, realData))
                return $"{DataDirVariable} is, or holds, your home, application data or " +
                    "temporary folder. Use a folder of its own for development.";
        }
        catch (Exception error) when (
            error is IOException or UnauthorizedAccessException
            or InvalidOperationException or ArgumentException)
        {
            return $"{DataDirVariable} \"{dataDir}\" cannot be resolved to where it leads " +
                $"({error.Message}). Use a plain folder on a local drive.";
        }
        if (touchesReal)
            return $"{DataDirVariable} is, holds or is inside the real profile folder " +
                $"({realData}). Use a different folder for development.";

        // The key service is checked only once the folder has passed, so folder problems are
        // reported first.
        if (!IsServiceName(service!))
            return $"{KeyServiceVariable} \"{service}\" is not a usable name. Use up to " +
                $"{MaxServiceLength} letters, digits, dots, hyphens and underscores, not " +
                $"starting or ending with a dot, for example app.getdpc.dev.";
        if (string.Equals(service, DefaultKeyService, StringComparison.OrdinalIgnoreCase))
            return $"{KeyServiceVariable} is the real key service ({DefaultKeyService}). " +
                "Use a different name for development, for example app.getdpc.dev.";
        return null;
    }

    /// <summary>
    /// The first entry is the folder holding appFolder, which is local application data by default.
    /// USERPROFILE and TEMP come from the real environment, not the one given to Read.
    /// </summary>
    private static bool HoldsUsersFolder(string resolved, string realData) =>
        new[]
        {
            Path.GetDirectoryName(Path.GetDirectoryName(realData)), // C:\Users
            Environment.GetEnvironmentVariable("USERPROFILE"),
            Environment.GetEnvironmentVariable("TEMP"),
        }.Any(folder => !string.IsNullOrEmpty(folder) && Within(Canonical(folder!), resolved));

    private static bool IsFullPath(string path)
    {
        try { return Path.IsPathFullyQualified(path) && path.IndexOfAny(Path.GetInvalidPathChars()) < 0; }
        catch (ArgumentException) { return false; }
    }

    private static bool Overlaps(string a, string b)
    {
        var left = Canonical(a);
        var right = Canonical(b);
        return Within(left, right) || Within(right, left);
    }

    /// <summary>
    /// The separator is added so C:\dev2 does not count as inside C:\dev. A root such as C:\
    /// already ends with one.
    /// </summary>
    private static bool Within(string inner, string outer) =>
        string.Equals(inner, outer, StringComparison.OrdinalIgnoreCase)
        || inner.StartsWith(
            outer.EndsWith(Path.DirectorySeparatorChar)
                ? outer : outer + Path.DirectorySeparatorChar,
            StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Where an override path really leads, compared case-insensitively.
    /// Existing parts are followed through symlinks and junctions, and the
    /// file system is then asked for the final path of what exists, which
    /// also expands short (8.3) names. Name forms the OS keeps in several
    /// spellings for one object (\\?\UNC\localhost\...) are reduced to
    /// the plain path first.
    /// </summary>
    private static string Canonical(string path)
    {
        // DrivePath runs first, so \\?\C:\x and a localhost admin share become drive paths.
        // GetFullPath then collapses . and .. parts.
        var full = Path.TrimEndingDirectorySeparator(Path.GetFullPath(DrivePath(path)));

        // Existing parts are resolved one at a time, following links,
        // because the tail of the path may not exist yet.
        var root = Path.GetPathRoot(full)!;
        var result = root;
        foreach (var part in full[root.Length..].Split(
            Path.DirectorySeparatorChar, StringSplitOptions.RemoveEmptyEntries))
        {
            // A trailing dot or space is stripped, as Windows does on
            // creation and opening.
            result = Path.Combine(result, part.TrimEnd('.', ' '));
            // A symlink or junction is replaced by its final target, and later parts are joined
            // onto that target, so nested links are followed. A null target keeps the path as
            // built.
            var link = new DirectoryInfo(result);
            if (link.Exists && link.LinkTarget is not null)
                result = Path.GetFullPath(
                    DrivePath(link.ResolveLinkTarget(returnFinalTarget: true)?.FullName ?? result));
        }
        // The per-part walk neither expands 8.3 names nor fixes case. The final path from the file
        // system does both for what exists.
        return Path.TrimEndingDirectorySeparator(FinalPath(result));
    }

    /// <summary>
    /// The case in which the file system spells the path, from the open
    /// object's own name and never re-parsed text, with the non-existent
    /// tail joined back on. Nothing existing at all, or an API refusal,
    /// throws.
    /// </summary>
    private static string FinalPath(string path)
    {
        var tail = new Stack<string>();
        var existing = path;
        // Walks up to the nearest existing ancestor. With only C:\a existing, C:\a\b\c pushes c
        // then b, and the stack gives back b then c.
        while (!Directory.Exists(existing) && !File.Exists(existing))
        {
            // A missing drive reaches a root with no parent and throws, which Refuse turns into a
            // refusal.
            var parent = Path.GetDirectoryName(existing)
                ?? throw new InvalidOperationException($"no part of \"{path}\" exists");
            tail.Push(Path.GetFileName(existing));
            existing = parent;
        }

        var resolved = ResolveHandle(existing)
            ?? throw new InvalidOperationException(
                $"the file system would not say where \"{existing}\" leads");
        resolved = DrivePath(resolved);

        foreach (var name in tail)
            resolved = Path.Combine(resolved, name);
        return resolved;
    }

    private static string? ResolveHandle(string path)
    {
        const uint NoAccess = 0; // query only, nothing is read
        const uint Shared = 0x0000_0007; // read, write, delete
        const uint OpenExisting = 3;
        const uint BackupSemantics = 0x0200_0000; // needed to open a directory
        using var handle = CreateFile(
            path, NoAccess, Shared, IntPtr.Zero, OpenExisting, BackupSemantics,
            IntPtr.Zero);
        if (handle.IsInvalid)
            return null;

        var buffer = new System.Text.StringBuilder(1024);
        var length = GetFinalPathNameByHandle(handle, buffer, (uint)buffer.Capacity, 0);
        // With too small a buffer, the call returns the size it needs. Otherwise it returns the
        // path length, and 0 means failure.
        if (length >= buffer.Capacity)
        {
            buffer = new System.Text.StringBuilder((int)length + 1);
            length = GetFinalPathNameByHandle(handle, buffer, (uint)buffer.Capacity, 0);
        }
        return length > 0 && length < buffer.Capacity ? buffer.ToString() : null;
    }

    /// <summary>
    /// Name forms of one object that are safe to reduce to its plain
    /// path: the UNC and device spellings the OS keeps for the same
    /// place, so spelling alone never splits two folders apart. A UNC
    /// name is unwrapped only when it says this machine, and a name that
    /// cannot be reduced is returned as it was.
    /// </summary>
    private static string DrivePath(string path)
    {
        // path[8..] skips \\?\UNC\ to leave \\server\share. path[4..] skips \\?\ in front of a
        // drive letter.
        if (path.StartsWith(@"\\?\UNC\", StringComparison.OrdinalIgnoreCase))
            path = @"\\" + path[8..];
        else if (Regex.IsMatch(path, @"^\\\\\?\\[A-Za-z]:\\"))
            path = path[4..];

        // The administrative share of a local drive on this machine is
        // the drive itself.
        var unc = Regex.Match(path, @"^\\\\([^\\]+)\\([A-Za-z])\$(\\.*)?$");
        // \\host\c$\dir becomes c:\dir, and a bare \\host\c$ becomes c:\, only for this machine.
        // Other hosts stay UNC and fail the drive check in Refuse.
        return unc.Success && IsThisMachine(unc.Groups[1].Value)
            ? unc.Groups[2].Value + ":" + (unc.Groups[3].Success ? unc.Groups[3].Value : @"\")
            : path;
    }

    private static bool IsThisMachine(string host) =>
        host is "localhost" or "127.0.0.1" or "::1"
        || string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase);

    private static readonly Regex ShortName = new(@"~\d", RegexOptions.Compiled);

    private static bool IsServiceName(string service)
    {
        // Allows 1 to 64 ASCII letters, digits, dots, hyphens or underscores. For example,
        // app.getdpc.dev passes, while .dev, dev. and a..b do not.
        if (service.Length is 0 or > MaxServiceLength)
            return false;
        return service.All(
            c => c is (>= 'a' and <= 'z') or (>= 'A' and <= 'Z') or (>= '0' and <= '9')
                or '.' or '-' or '_')
            && !service.StartsWith('.') && !service.EndsWith('.') && !service.Contains("..");
    }
}
