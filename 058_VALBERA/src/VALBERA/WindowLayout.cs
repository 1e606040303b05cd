/*
 * Converts fixed logical window sizes to physical pixels for a monitor's DPI, and maps logical
 * widths to responsive layout choices. InitialSize builds on MinimumSize, and both scale through
 * ScaleToPhysical. A positive work-area width or height caps the result so the window fits on
 * screen, while zero or less means no cap. The width helpers compare against fixed breakpoints and
 * keep no state.
 */
using System;

namespace Valbera;

/// <summary>Physical client-pixel dimensions for an HWND window.</summary>
internal readonly record struct WindowPixelSize(int Width, int Height);

/// <summary>
/// Responsive shell adaptation for one window width.
/// </summary>
internal readonly record struct ResponsiveWindowLayout(
    double SidebarWidth,
    bool WrapMainHeader,
    bool CompactPadding,
    bool CompactSidebar);

internal static class WindowLayout
{
    public const int DefaultLogicalWidth = 1120;
    public const int DefaultLogicalHeight = 780;
    public const int MinLogicalWidth = 760;
    public const int MinLogicalHeight = 560;
    public const uint StandardDpi = 96;

    /// <summary>
    /// Breakpoints are logical widths. Sidebar widths switch at or above a breakpoint, while the
    /// wrap and compact flags switch below one.
    /// </summary>
    public const double WideSidebarBreakpoint = 1080;
    public const double MediumSidebarBreakpoint = 880;
    public const double WrapMainHeaderBreakpoint = 820;
    public const double CompactPaddingBreakpoint = 900;
    public const double CompactSidebarBreakpoint = 960;
    public const double WrapChatHeaderBreakpoint = 660;
    public const double WrapGroupSwitcherBreakpoint = 820;
    public const double BoardMasterDetailBreakpoint = 720;
    public const double WideSidebarWidth = 300;
    public const double MediumSidebarWidth = 260;
    public const double NarrowSidebarWidth = 220;
    public const double BoardMasterListWidth = 280;

    // Keep chrome entirely on screen even when the minimum needs most of a very small work area.
    private const double InitialWorkAreaFraction = 0.92;

    /// <summary>
    /// Treats any DPI below the standard 96 as standard.
    /// </summary>
    public static uint NormalizeDpi(uint dpi)
        => dpi >= StandardDpi ? dpi : StandardDpi;

    /// <summary>
    /// For example, 760 logical at 144 DPI is 760 × 1.5 = 1140 physical pixels. Exact midpoints
    /// round away from zero.
    /// </summary>
    public static int ScaleToPhysical(int logicalDip, uint dpi)
        => (int)Math.Round(logicalDip * (NormalizeDpi(dpi) / 96d), MidpointRounding.AwayFromZero);

    public static WindowPixelSize MinimumSize(uint dpi, int workAreaWidth = 0, int workAreaHeight = 0)
    {
        // A work-area size of zero or less is treated as unknown, and int.MaxValue then leaves the
        // scaled minimum uncapped.
        var widthLimit = workAreaWidth > 0 ? workAreaWidth : int.MaxValue;
        var heightLimit = workAreaHeight > 0 ? workAreaHeight : int.MaxValue;
        var width = Math.Min(ScaleToPhysical(MinLogicalWidth, dpi), widthLimit);
        var height = Math.Min(ScaleToPhysical(MinLogicalHeight, dpi), heightLimit);
        return new WindowPixelSize(Math.Max(1, width), Math.Max(1, height));
    }

    public static WindowPixelSize InitialSize(uint dpi, int workAreaWidth = 0, int workAreaHeight = 0)
    {
        var minimum = MinimumSize(dpi, workAreaWidth, workAreaHeight);
        var width = ScaleToPhysical(DefaultLogicalWidth, dpi);
        var height = ScaleToPhysical(DefaultLogicalHeight, dpi);

        // Fit first; only then cap the preferred width to something visually comfortable. A tiny
        // monitor must not create a window wider than its own work area.
        if (workAreaWidth > 0)
        {
            // For example, at 96 DPI with a 1000-pixel work area, the default is 1120, the minimum
            // is 760, and the fit is floor(1000 × 0.92) = 920, so the width becomes 920.
            // MinimumSize already capped the minimum at the work area, so the clamp's upper bound
            // never falls below its lower bound.
            var preferredFitWidth = Math.Max(minimum.Width, (int)Math.Floor(workAreaWidth * InitialWorkAreaFraction));
            width = Math.Clamp(width, minimum.Width, Math.Min(workAreaWidth, preferredFitWidth));
        }
        if (workAreaHeight > 0)
        {
            var preferredFitHeight = Math.Max(minimum.Height, (int)Math.Floor(workAreaHeight * InitialWorkAreaFraction));
            height = Math.Clamp(height, minimum.Height, Math.Min(workAreaHeight, preferredFitHeight));
        }
        return new WindowPixelSize(width, height);
    }

    /// <summary>
    /// For example, at 900 logical pixels the sidebar is 260, the header doesn't wrap, padding
    /// stays normal because 900 is not under 900, and the sidebar is compact.
    /// </summary>
    public static ResponsiveWindowLayout ForWidth(double logicalWidth)
        => new(
            SidebarWidth: logicalWidth >= WideSidebarBreakpoint
                ? WideSidebarWidth
                : logicalWidth >= MediumSidebarBreakpoint
                    ? MediumSidebarWidth
                    : NarrowSidebarWidth,
            WrapMainHeader: logicalWidth < WrapMainHeaderBreakpoint,
            CompactPadding: logicalWidth < CompactPaddingBreakpoint,
            CompactSidebar: logicalWidth < CompactSidebarBreakpoint);

    /// <summary>
    /// These helpers take the panel's own width rather than the window's.
    /// </summary>
    public static bool WrapChatHeader(double chatPanelWidth)
        => chatPanelWidth < WrapChatHeaderBreakpoint;

    public static bool WrapGroupSwitcher(double chatPanelWidth)
        => chatPanelWidth < WrapGroupSwitcherBreakpoint;

    public static bool UseBoardMasterDetail(double boardPanelWidth)
        => boardPanelWidth >= BoardMasterDetailBreakpoint;
}
