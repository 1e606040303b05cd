namespace Valbera;

/// <summary>The directory proxy, as the server settings model uses it.</summary>
internal interface IDirectoryProxyControl
{
    string? DirectoryProxy();
    Task SetDirectoryProxyAsync(string? proxy);
}
