using System;
using System.Runtime.InteropServices;

namespace Valbera;

/// <summary>
/// Pure tracker for left-button triple clicks. It deliberately does not consume
/// WinUI input events: the caller feeds presses and releases, and the tracker
/// accumulates left-button clicks itself.
/// </summary>
internal sealed class TripleClickTracker
{
    public const int DefaultDoubleClickTimeMs = 500;
    public const int MinDoubleClickTimeMs = 150;
    public const int MaxDoubleClickTimeMs = 1500;
    public const double DefaultMaxRadiusDips = 6.0;

    private readonly int doubleClickTimeMs;
    private readonly double maxRadiusSquared;

    private int clickCount;
    private bool pressActive;
    private long lastPressMs;
    private double anchorX;
    private double anchorY;
    private double pressX;
    private double pressY;

    public TripleClickTracker(int? doubleClickTimeMs = null, double maxRadiusDips = DefaultMaxRadiusDips)
    {
        // An explicit time and the system time are both clamped to 150..1500 ms, so passing 100
        // gives 150 and 3000 gives 1500.
        var raw = doubleClickTimeMs ?? SystemDoubleClickTimeMs();
        this.doubleClickTimeMs = Math.Clamp(raw, MinDoubleClickTimeMs, MaxDoubleClickTimeMs);
        // A negative radius becomes 0, so only a press at exactly the same point continues a
        // sequence. The radius is stored squared so later checks need no square root.
        var radius = Math.Max(0.0, maxRadiusDips);
        this.maxRadiusSquared = radius * radius;
    }

    public int ClickCount => clickCount;

    public static int ClampDoubleClickTimeMs(uint rawMs)
    {
        // A zero reading falls back to 500 ms instead of being clamped up to 150.
        if (rawMs == 0)
        {
            return DefaultDoubleClickTimeMs;
        }

        return (int)Math.Clamp(rawMs, (uint)MinDoubleClickTimeMs, (uint)MaxDoubleClickTimeMs);
    }

    public static int SystemDoubleClickTimeMs()
    {
        if (!OperatingSystem.IsWindows())
        {
            return DefaultDoubleClickTimeMs;
        }

        try
        {
            return ClampDoubleClickTimeMs(GetDoubleClickTime());
        }
        catch (Exception)
        {
            return DefaultDoubleClickTimeMs;
        }
    }

    [DllImport("user32.dll")]
    private static extern uint GetDoubleClickTime();

    /// <summary>
    /// Feed one left-button press. Touch/mouse-class gating is the caller's job;
    /// this type assumes <paramref name="x"/> and <paramref name="y"/> are in the
    /// same coordinate space as the release callback.
    /// </summary>
    public void OnLeftPress(long timestampMs, double x, double y)
    {
        var delta = timestampMs - lastPressMs;
        // A press continues the sequence only if one or two clicks are counted and the previous
        // press was released. It must also come no earlier than the last press and within the
        // double-click time. Distance is measured from the first press of the sequence, not the
        // previous one.
        var canContinue =
            clickCount is > 0 and < 3
            && !pressActive
            && delta >= 0
            && delta <= doubleClickTimeMs
            && WithinRadius(x, y, anchorX, anchorY);

        if (canContinue)
        {
            clickCount++;
        }
        else
        {
            // Starts a fresh sequence anchored here. This includes a press arriving while the
            // previous one was never released.
            clickCount = 1;
            anchorX = x;
            anchorY = y;
        }

        lastPressMs = timestampMs;
        pressX = x;
        pressY = y;
        pressActive = true;
    }

    /// <summary>
    /// Returns true exactly when the third press moved by no more than the radius
    /// from its press point and lifted. Moving releases still reset the sequence.
    /// </summary>
    public bool OnLeftRelease(double x, double y)
    {
        if (!pressActive)
        {
            return false;
        }

        // Cleared first, so a duplicate release is ignored by the guard above.
        pressActive = false;
        if (!WithinRadius(x, y, pressX, pressY))
        {
            // A release that drifted from its own press counts as a drag and abandons the
            // sequence.
            Reset();
            return false;
        }

        // After one or two clicks the state is kept, waiting for the next press.
        if (clickCount == 3)
        {
            Reset();
            return true;
        }

        return false;
    }

    public void Reset()
    {
        clickCount = 0;
        pressActive = false;
        lastPressMs = 0;
        anchorX = 0;
        anchorY = 0;
        pressX = 0;
        pressY = 0;
    }

    private bool WithinRadius(double x1, double y1, double x2, double y2)
    {
        var dx = x1 - x2;
        var dy = y1 - y2;
        // With the default 6 DIPs the limit is 36, so an offset of (4, 4) gives 32 and is inside.
        return dx * dx + dy * dy <= maxRadiusSquared;
    }
}
