using System;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>Accepting an invite, from the pasted place to the joined result.</summary>
internal sealed class JoinFlow
{
    /// <summary>Where accepting the invite has got to.</summary>
    public JoinStage Stage { get; private set; }

    /// <summary>The link being joined, once connected.</summary>
    public LinkJoin? Join { get; private set; }

    /// <summary>What the page shows once joined or failed. Null before
    /// that.</summary>
    public string? Result { get; private set; }

    /// <summary>Whether the joined device was handed the root key.</summary>
    public bool HoldsRootKey { get; private set; }

    /// <summary>What the device is doing after joining, as words. Progress,
    /// not a result.</summary>
    public string? Progress { get; private set; }

    /// <summary>Whether the join is still waiting for the link to end.</summary>
    public bool Active => Stage == JoinStage.Waiting;

    /// <summary>The line that follows from this device's own state rather
    /// than a result of the attempt, if any.</summary>
    public string? Problem { get; private set; }

    /// <summary>Reading the invite failed: the reason goes in
    /// <see cref="Problem"/>, not in the result of an attempt.</summary>
    public void ReadFailed(string reason)
        => Problem = LinkWording.ReadFailed(reason);

    /// <summary>
    /// Only the Waiting stage lets Handle act on the link ending.
    /// </summary>
    public void Connected(LinkJoin join)
    {
        Join = join;
        Stage = JoinStage.Waiting;
    }

    public void Refused(LinkFailure failure)
        => Fail(LinkWording.Failure(failure));

    public void AlreadySetUp()
        => Fail("This device is already set up. A link from another device is for a new device.");

    /// <summary>
    /// Fail doesn't check the stage, so Refused and AlreadySetUp overwrite any earlier result. Join
    /// is kept.
    /// </summary>
    private void Fail(string words)
    {
        Result = words;
        Stage = JoinStage.Failed;
    }

    public void Handle(Event e)
    {
        // What the page waits for is the link ending, not the Join RPC's
        // answer.
        if (e is not Event.LinkEnded ended || Stage != JoinStage.Waiting) return;
        // Only the first LinkEnded while Waiting sets the outcome. Later ones, and all other
        // events, are dropped by the check above.
        switch (ended.Result)
        {
            case LinkResult.Joined j:
                HoldsRootKey = j.HoldsRootKey;
                Result = LinkWording.Joined(j.HoldsRootKey);
                Stage = JoinStage.Joined;
                break;
            case LinkResult.Failed f:
                Refused(f.Failure);
                break;
        }
    }

    public void ProgressIs(LinkProgress? progress)
    {
        // Progress is recorded only after joining. A null progress leaves the last words in place.
        if (progress is { } p && Stage == JoinStage.Joined)
            Progress = LinkWording.Progress(p);
    }
}
