using System.Runtime.InteropServices;

namespace Valbera;

/// <summary>
/// Keeps Windows from sleeping through the execution state of the calling thread (the UI thread,
/// which lives as long as the window).
/// </summary>
internal sealed class SystemKeepAwake : IKeepAwake
{
    private const uint EsContinuous = 0x80000000;
    private const uint EsSystemRequired = 0x00000001;

    [DllImport("kernel32.dll")]
    private static extern uint SetThreadExecutionState(uint flags);

    public void Hold() => SetThreadExecutionState(EsContinuous | EsSystemRequired);

    public void Release() => SetThreadExecutionState(EsContinuous);
}
