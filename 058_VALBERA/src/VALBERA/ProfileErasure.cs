/*
 * Shuts down the core and erases or resets the local identity store, with every erase and reset
 * going through one guard. Erase and StartAgain both call Guard first, which asks Refusal with the
 * default app folder and whether the entry assembly is VALBERA, and throws
 * InvalidOperationException with the refusal text before any FFI call is made. ConfirmationBody
 * and StartAgainBody build the warning texts that name the folder and the Credential Manager
 * suffix being deleted.
 */
using uniffi.valbera_ffi;

namespace Valbera;

// Erasing the identity store, on this PC only.
internal static class ProfileErasure {
    /// <summary>
    /// Cancels invites, stops the core only if it was started, then disposes it; a failed cancel or
    /// stop is swallowed so it cannot skip Dispose.
    /// </summary>
    public static async Task CloseCore(Client core, bool started) {
        await IgnoringFailure(core.CancelInvites);
        if (started) await IgnoringFailure(core.Stop);
        core.Dispose();
    }

    static async Task IgnoringFailure(Func<Task> step) {
        try { await step(); } catch (Exception) { }
    }

    const string AppAssembly = "VALBERA";

    // Only the app itself on the real key service, or a run that does not touch
    // the real profile, may erase; anything else gets the reason it is refused.
    public static string? Refusal(string dataDir, string service,
                                  string appFolder, bool runningAsApp) {
        // Trimmed and compared ignoring case, so " App.GetDPC " also counts as the real service.
        var isRealService = string.Equals(service.Trim(), "app.getdpc",
                                          StringComparison.OrdinalIgnoreCase);
        if (runningAsApp && isRealService) return null;
        // Outside the app, or in the app on another service, erasing is allowed only when
        // DevOverrides reports the run does not reach the real profile.
        if (!DevOverrides.TouchesRealProfile(dataDir, service, appFolder)) return null;
        var real = "the real profile (" + Path.Combine(appFolder, "data")
            + " or the key service app.getdpc)";
        if (!runningAsApp) return "Refusing to delete " + real +
            " from a process that is not the app.";
        // Reaching here means the app itself runs on a non-real service while its folder leads to
        // the real profile.
        return $"Refusing to delete {real}: the folder {dataDir} now leads to it, but the " +
            $"key service is {service}. A development folder was redirected after the " +
            "app started.";
    }

    /// <summary>
    /// A null entry assembly, or one with any name other than VALBERA, such as a test host, counts as
    /// not the app.
    /// </summary>
    static bool RunningAsApp =>
        System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name == AppAssembly;

    public static Task Erase(string dataDir, string service) {
        Guard(dataDir, service);
        // The guard runs before any Task exists, so a refusal is thrown straight from Erase, not
        // from the returned Task.
        return ValberaFfiMethods.EraseProfile(dataDir, service);
    }

    public static Task StartAgain(string dataDir, string service) {
        Guard(dataDir, service);
        // Same guard as Erase; only the FFI call differs.
        return ValberaFfiMethods.ResetProfile(dataDir, service, false);
    }

    static void Guard(string dataDir, string service) {
        var refusal = Refusal(dataDir, service, DevOverrides.DefaultAppFolder, RunningAsApp);
        if (refusal != null) throw new InvalidOperationException(refusal);
    }

    /// <summary>
    /// linked switches the opening to say other devices keep everything, and drops the sentence
    /// about contacts inviting again.
    /// </summary>
    public static string ConfirmationBody(string dataDir, string service, bool linked) =>
        (linked
            ? "This PC leaves your identity and its copy of your chats and contacts is " +
              "deleted. Your other devices keep everything.\n\n"
            : "Your identity and your contacts on this PC will be lost, and this cannot be " +
              "undone.\n\n") +
        $"This deletes, for good, only what VALBERA made:\n" +
        $"- in the folder {dataDir}: the database with your identity, contacts and " +
        "messages, and its lock files. Anything else in that folder is left alone, and " +
        "so is the folder if anything is in it. A crash log in that folder (a development " +
        "profile keeps one there) goes with it; the real profile's is in " +
        $"%LOCALAPPDATA%\\VALBERA and stays.\n" +
        $"- every Windows Credential Manager entry whose name ends in .{service}, which " +
        "are this app's secret keys.\n\n" +
        (linked ? "" : "Your contacts will have to invite you again. ") +
        "VALBERA then starts with a new, empty profile in the same folder.";

    public static string StartAgainBody(string dataDir, string service) =>
        $"This deletes, for good, only what VALBERA made in the folder {dataDir} (the database and " +
        $"its lock files) and every Windows Credential Manager entry whose name ends in .{service}. " +
        "Anything else in that folder is left alone. Your identity and your contacts on this PC will " +
        "be lost, and this cannot be undone. VALBERA then starts with a new, empty profile in the same folder.";
}
