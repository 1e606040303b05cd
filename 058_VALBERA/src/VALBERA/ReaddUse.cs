/*
 * Drives one use of a re-add link through the steps Idle, Checking, Confirming and Connecting,
 * ending in Done or Refused. Results arrive through Checked, CheckFailed, Finished and UseRefused.
 * Each is ignored unless the step and the link or attempt id still match, so late answers for an
 * abandoned attempt change nothing.
 */
namespace Valbera;

internal readonly record struct ReaddAttempt(string Link, int Id);

internal sealed class ReaddUse
{
    /// <summary>
    /// Attempt counter. Confirm increments it to give each attempt an id, and Close increments it
    /// too, so a result for the closed attempt no longer matches.
    /// </summary>
    private int uses;

    public ReaddUseStep Step { get; private set; } = ReaddUseStep.Idle;

    public string? Link { get; private set; }

    public ReaddCheckFailure? Failure { get; private set; }

    public ReaddEnd? End { get; private set; }

    public bool Editable => Step is not (ReaddUseStep.Checking or ReaddUseStep.Connecting);

    public bool Busy => Step is ReaddUseStep.Checking or ReaddUseStep.Connecting;

    public bool MayTryAnotherMember => End == ReaddEnd.NotAddableFromHere;

    public bool Begin(string link)
    {
        if (!Editable) return false;

        Step = ReaddUseStep.Checking;

        Link = link;

        Failure = null;

        End = null;

        return true;
    }

    public void Clear()
    {
        if (!Editable) return;

        Step = ReaddUseStep.Idle;

        Link = null;

        Failure = null;
    }

    public void Checked(string link)
    {
        if (Step == ReaddUseStep.Checking && link == Link) Step = ReaddUseStep.Confirming;
    }

    public void CheckFailed(string link, ReaddCheckFailure failure)
    {
        if (Step != ReaddUseStep.Checking || link != Link) return;

        Step = ReaddUseStep.Refused;

        Failure = failure;
    }

    public ReaddAttempt? Confirm()
    {
        if (Step != ReaddUseStep.Confirming || Link is null) return null;

        Step = ReaddUseStep.Connecting;

        uses++;

        return new ReaddAttempt(Link, uses);
    }

    public void Finished(int id, ReaddEnd end)
    {
        if (Step != ReaddUseStep.Connecting || id != uses) return;

        Step = ReaddUseStep.Done;

        End = end;
    }

    public void UseRefused(int id, ReaddCheckFailure failure)
    {
        if (Step != ReaddUseStep.Connecting || id != uses) return;

        Step = ReaddUseStep.Refused;

        Failure = failure;
    }

    /// <summary>
    /// Goes back to Confirming without changing uses. A late result for the cancelled attempt is
    /// dropped because Step is no longer Connecting, and the next Confirm issues a fresh id.
    /// </summary>
    public bool Cancel()
    {
        if (Step != ReaddUseStep.Connecting) return false;

        Step = ReaddUseStep.Confirming;

        return true;
    }

    /// <summary>
    /// From Refused the link is dropped and a new one must be entered. From Done the same link is
    /// kept for another confirm. Other steps are left unchanged.
    /// </summary>
    public void Retry()
    {
        switch (Step)
        {
            case ReaddUseStep.Refused:

                Step = ReaddUseStep.Idle;

                Link = null;

                Failure = null;

                break;

            case ReaddUseStep.Done:

                Step = ReaddUseStep.Confirming;

                End = null;

                break;
        }
    }

    /// <summary>
    /// cancelUse runs only when an attempt was connecting, and any exception it throws is
    /// swallowed, so the state has already been reset regardless.
    /// </summary>
    public void Close(Action cancelUse)
    {
        if (!Close()) return;

        try
        {
            cancelUse();
        }
        catch (Exception)
        {
        }
    }

    public bool Close()
    {
        var wasConnecting = Step == ReaddUseStep.Connecting;

        Step = ReaddUseStep.Idle;

        Link = null;

        Failure = null;

        End = null;

        uses++;

        return wasConnecting;
    }
}
