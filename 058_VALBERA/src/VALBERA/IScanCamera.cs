namespace Valbera;

/// <summary>
/// A camera the QR reader scans with: Start begins streaming and answers why it could not, or null
/// once it streams.
/// </summary>
internal interface IScanCamera : IDisposable
{
    Task<CameraProblem?> Start();
}
