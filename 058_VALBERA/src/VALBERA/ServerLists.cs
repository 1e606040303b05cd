/*
 * Adds and removes entries in the client's relay and directory lists and sets its directory proxy.
 * Each edit writes the whole new list, then returns the list read back from the client.
 * ClientDirectoryProxyControl exposes the client's proxy calls through IDirectoryProxyControl.
 * DirectoryProxySettingsModel uses that interface to track the saved proxy, whether reading it
 * failed, and the error text for the user.
 */
namespace Valbera;

internal static class ServerLists
{
    public static async Task<string[]> AddRelay(uniffi.valbera_ffi.Client client, string text)
    {
        // The value returned by CheckRelay, not the raw text, is what gets appended.
        var value = uniffi.valbera_ffi.ValberaFfiMethods.CheckRelay(text);
        await client.SetRelays([.. client.Relays(), value]);
        return client.Relays();
    }

    public static async Task<string[]> RemoveRelay(uniffi.valbera_ffi.Client client, string relay)
    {
        // Every entry equal to the given one is removed; a relay not in the list still leads to
        // the same list being written back.
        await client.SetRelays([.. client.Relays().Where(r => r != relay)]);
        return client.Relays();
    }

    public static async Task<string[]> AddDirectoryEntry(uniffi.valbera_ffi.Client client, string text)
    {
        var value = uniffi.valbera_ffi.ValberaFfiMethods.CheckDirectoryEntry(text);
        await client.SetDirectoryEntries([.. client.DirectoryEntries(), value]);
        return client.DirectoryEntries();
    }

    public static async Task<string[]> RemoveDirectoryEntry(uniffi.valbera_ffi.Client client, string entry)
    {
        await client.SetDirectoryEntries([.. client.DirectoryEntries().Where(e => e != entry)]);
        return client.DirectoryEntries();
    }

    public static string DirectoryProxy(uniffi.valbera_ffi.Client client) => client.DirectoryProxy();

    public static async Task<string?> SetDirectoryProxyAsync(uniffi.valbera_ffi.Client client, string? proxy)
    {
        await client.SetDirectoryProxy(NormalizeDirectoryProxyInput(proxy));
        return client.DirectoryProxy();
    }

    /// <summary>
    /// Blank input means no proxy: "  " becomes null, while other text is kept exactly, without
    /// trimming.
    /// </summary>
    internal static string? NormalizeDirectoryProxyInput(string? proxy) =>
        string.IsNullOrWhiteSpace(proxy) ? null : proxy;
}

internal sealed class ClientDirectoryProxyControl : IDirectoryProxyControl
{
    private readonly uniffi.valbera_ffi.Client client;

    public ClientDirectoryProxyControl(uniffi.valbera_ffi.Client client)
    {
        this.client = client;
    }

    public string? DirectoryProxy() => ServerLists.DirectoryProxy(client);

    /// <summary>
    /// The proxy is passed through unnormalized; SaveAsync normalizes before calling this.
    /// </summary>
    public Task SetDirectoryProxyAsync(string? proxy) => client.SetDirectoryProxy(proxy);
}

internal sealed class DirectoryProxySettingsModel
{
    private readonly IDirectoryProxyControl control;

    public DirectoryProxySettingsModel(IDirectoryProxyControl control)
    {
        this.control = control;
    }

    public string? SavedProxy { get; private set; }

    public bool HasReadError { get; private set; }

    /// <summary>
    /// Clear stays available after a failed read, so a stored value that cannot be read can still
    /// be replaced with null.
    /// </summary>
    public bool CanClear => SavedProxy is not null || HasReadError;

    public string? Error { get; private set; }

    public void Refresh()
    {
        try
        {
            SavedProxy = control.DirectoryProxy();
            HasReadError = false;
            Error = null;
        }
        catch (Exception error)
        {
            SavedProxy = null;
            HasReadError = true;
            var message = ErrorText.For(error);
            // Adds the Clear hint, inserting a period only when missing, e.g. "Bad value" becomes
            // "Bad value. Select Clear to remove it."
            Error = message.EndsWith('.')
                ? $"{message} Select Clear to remove it."
                : $"{message}. Select Clear to remove it.";
        }
    }

    public async Task<bool> SaveAsync(string? input)
    {
        Error = null;
        var proxy = ServerLists.NormalizeDirectoryProxyInput(input);
        try
        {
            await control.SetDirectoryProxyAsync(proxy);
            // Read back after the write. If this read throws, the catch returns false with the
            // previous SavedProxy kept, even though the write went through.
            SavedProxy = control.DirectoryProxy();
            HasReadError = false;
            return true;
        }
        catch (Exception error)
        {
            Error = ErrorText.For(error);
            return false;
        }
    }

    /// <summary>
    /// Clearing is saving null.
    /// </summary>
    public Task<bool> ClearAsync() => SaveAsync(null);
}
