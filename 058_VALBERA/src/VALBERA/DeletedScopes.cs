using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Confirms to the core which deleted scopes were cleared.
/// </summary>
internal static class DeletedScopes
{
    /// <summary>
    /// Finishes the old identity in the core and confirms exactly the scopes it cleared.
    /// </summary>
    public static async System.Threading.Tasks.Task FinishOldIdentity(Client core, bool force)
    {
        // Exactly the scopes this call cleared are confirmed, not the core's current list. If it
        // throws, nothing is confirmed.
        var cleared = await core.FinishOldIdentity(force);
        core.ConfirmScopesDeleted(cleared);
    }

    /// <summary>
    /// Confirms the scopes the core currently lists as deleted.
    /// </summary>
    public static void ConfirmPending(Client core)
    {
        core.ConfirmScopesDeleted(core.DeletedScopes());
    }
}
