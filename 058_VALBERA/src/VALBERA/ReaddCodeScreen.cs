/*
 * Tracks whether a re-add code is offered, open until an expiry, or hidden, and whether making one
 * is under way, using times the caller passes in. Read sets the view, BeginMake followed by Made
 * or MakeFailed brackets one make, and Tick closes an open code once now reaches ExpiresAt.
 */
using uniffi.valbera_ffi;

namespace Valbera;

internal sealed class ReaddCodeScreen
{
    private bool offered;

    public ReaddCodeView View { get; private set; }

    public ulong ExpiresAt { get; private set; }

    public ReaddMakeFailure? MakeProblem { get; private set; }

    public bool Making { get; private set; }

    public void Read(bool offered, ulong? openUntil, ulong now)
    {
        this.offered = offered;

        if (openUntil is { } until && until > now)
        {
            View = ReaddCodeView.Open;

            ExpiresAt = until;

            return;
        }

        View = offered ? ReaddCodeView.Offer : ReaddCodeView.None;
    }

    /// <summary>
    /// Returns false while a make is already running, so a second make is not started.
    /// </summary>
    public bool BeginMake()
    {
        if (Making) return false;

        Making = true;

        MakeProblem = null;

        return true;
    }

    public void Made(ulong expiresAt)
    {
        Making = false;

        MakeProblem = null;

        View = ReaddCodeView.Open;

        ExpiresAt = expiresAt;
    }

    public void MakeFailed(ReaddMakeFailure problem)
    {
        Making = false;

        MakeProblem = problem;
    }

    public void Closed() =>
        View = offered ? ReaddCodeView.Offer : ReaddCodeView.None;

    public bool Tick(ulong now)
    {
        if (View != ReaddCodeView.Open || now < ExpiresAt) return false;

        Closed();

        return true;
    }

    /// <summary>
    /// With ExpiresAt 100, now 97 gives 4 here and 3 from SecondsLeft. At now 100 this gives 1 and
    /// SecondsLeft gives 0. Both give 0 unless the view is Open.
    /// </summary>
    public ulong SecondsUntilEnded(ulong now) =>
        View == ReaddCodeView.Open
            ? ExpiresAt > now ? ExpiresAt - now + 1 : 1
            : 0;

    public ulong SecondsLeft(ulong now) =>
        View == ReaddCodeView.Open && ExpiresAt > now ? ExpiresAt - now : 0;
}
