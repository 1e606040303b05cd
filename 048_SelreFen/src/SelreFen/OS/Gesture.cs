using System;
using System.Runtime.InteropServices;

namespace SelreFen.OS
{
    /// <summary>A point in screen coordinates, as a gesture reports it.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINTS
    {
        public short X;
        public short Y;
    }

    /// <summary>
    /// What <see cref="Native.GetGestureInfo"/> fills in for a WM_GESTURE message. cbSize must be
    /// set to the structure's size first.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct GESTUREINFO
    {
        public int cbSize;
        public int dwFlags;
        public int dwID;
        public IntPtr hwndTarget;
        public POINTS ptsLocation;
        public int dwInstanceID;
        public int dwSequenceID;
        public ulong ullArguments;
        public int cbExtraArguments;
    }

    /// <summary>Gesture ids (GESTUREINFO.dwID).</summary>
    public static class GID
    {
        public const int GID_BEGIN = 1;
        public const int GID_END = 2;
        public const int PAN = 4;
        public const int ROTATE = 5;
        public const int SCROLL = 8;
        public const int HOLD = 9;
        public const int TAP = 10;
        public const int DOUBLETAP = 11;
        public const int SELECT = 12;
    }

    /// <summary>Gesture flags (GESTUREINFO.dwFlags).</summary>
    public static class GF
    {
        public const int BEGIN = 0x01;
        public const int INERTIA = 0x02;
        public const int END = 0x04;
    }

    /// <summary>Direction of a scroll (flick) gesture.</summary>
    public enum GID_SCROLL_DIR
    {
        UP = 0,
        DOWN = 1,
        LEFT = 2,
        RIGHT = 3,

        Left = LEFT,
        Right = RIGHT,
        GID_SCROLL_LEFT = LEFT,
        GID_SCROLL_RIGHT = RIGHT,
    }

    /// <summary>Scroll bar commands (the Win32 SB_ values).</summary>
    public enum SBCommand
    {
        SB_LINEUP = 0,
        SB_LINELEFT = 0,
        SB_LINEDOWN = 1,
        SB_LINERIGHT = 1,
        SB_PAGEUP = 2,
        SB_PAGELEFT = 2,
        SB_PAGEDOWN = 3,
        SB_PAGERIGHT = 3,
        SB_THUMBPOSITION = 4,
        SB_THUMBTRACK = 5,
        SB_TOP = 6,
        SB_LEFT = 6,
        SB_BOTTOM = 7,
        SB_RIGHT = 7,
        SB_ENDSCROLL = 8,
    }

    /// <summary>A scroll bar's range, page and position (the Win32 SCROLLINFO layout).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class SCROLLINFO
    {
        public const int SIF_RANGE = 0x01;
        public const int SIF_PAGE = 0x02;
        public const int SIF_POS = 0x04;

        public int cbSize;
        public int fMask;
        public int nMin;
        public int nMax;
        public int nPage;
        public int nPos;
        public int nTrackPos;

        public SCROLLINFO(int nPos, int nPage, int nMin, int nMax)
        {
            cbSize = Marshal.SizeOf(typeof(SCROLLINFO));
            fMask = SIF_RANGE | SIF_PAGE | SIF_POS;
            this.nPos = nPos;
            this.nPage = nPage;
            this.nMin = nMin;
            this.nMax = nMax;
        }
    }

    /// <summary>Memory load of the device (GlobalMemoryStatus).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct OSMemoryStatus
    {
        public int dwLength;
        public int dwMemoryLoad;
        public int dwTotalPhys;
        public int dwAvailPhys;
        public int dwTotalPageFile;
        public int dwAvailPageFile;
        public int dwTotalVirtual;
        public int dwAvailVirtual;
    }
}
