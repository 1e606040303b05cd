using System.Threading;
using Microsoft.Win32;
using Microsoft.UI.Xaml;

namespace Valbera;

/// <summary>Pure decision: should a session-switch event lock VALBERA now?</summary>
internal sealed class SessionLockState
{
    /// <summary>
    /// Volatile because session-switch events and readers of Locked can run on different threads.
    /// Each read then sees the latest write.
    /// </summary>
    private volatile bool locked;

    /// <param name="reachable">
    /// Whether the input desktop can be reached; false means the session is locked.
    /// </param>
    public static SessionLockState FromInputDesktop(bool reachable)
    {
        // Starts from a probe of the input desktop, since a lock that happened before this object
        // existed sends it no Lock event.
        var state = new SessionLockState();
        state.locked = !reachable;
        return state;
    }

    public bool Locked => locked;

    public void Changed(SessionChange change)
    {
        // Only Lock and Unlock change the state. Any other session change leaves it as it was.
        switch (change)
        {
            case SessionChange.Lock:   locked = true; break;
            case SessionChange.Unlock: locked = false; break;
        }
    }
}
