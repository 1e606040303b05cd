using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SelreFen.OS
{
    /// <summary>
    /// The operating system calls the program makes. Kernel, window, caret, gesture, toolhelp and
    /// storage calls go to Windows CE's coredll.dll, as the program's own imports do; drawing,
    /// text measuring, tick counts, file versions and gesture arguments are worked out in managed
    /// code.
    /// </summary>
    public class Native
    {
        const string Coredll = "coredll.dll";

        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        public const int GID_BEGIN = GID.GID_BEGIN;
        public const int GID_END = GID.GID_END;
        public const int GID_PAN = GID.PAN;
        public const int GID_SCROLL = GID.SCROLL;

        #region Drawing (managed)

        /// <summary>
        /// Fills a rounded rectangle with backColor and draws its border. width and height are the
        /// diameters of the corner arcs; a border width of 0 draws no border.
        /// </summary>
        public static void RoundRect(Graphics g, DashStyle dashStyle, int borderWidth, Color borderColor, Color backColor, Rectangle rect, int width, int height)
        {
            if (g == null || rect.Width <= 0 || rect.Height <= 0)
                return;
            width = Math.Max(0, Math.Min(width, rect.Width));
            height = Math.Max(0, Math.Min(height, rect.Height));
            // The rectangle's right and bottom edges are inside it, as with the GDI call.
            Rectangle r = new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            using (GraphicsPath path = new GraphicsPath())
            {
                if (width < 2 || height < 2)
                    path.AddRectangle(r);
                else
                {
                    path.AddArc(r.X, r.Y, width, height, 180, 90);
                    path.AddArc(r.Right - width, r.Y, width, height, 270, 90);
                    path.AddArc(r.Right - width, r.Bottom - height, width, height, 0, 90);
                    path.AddArc(r.X, r.Bottom - height, width, height, 90, 90);
                    path.CloseFigure();
                }
                SmoothingMode mode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (SolidBrush brush = new SolidBrush(backColor))
                    g.FillPath(brush, path);
                if (borderWidth > 0)
                {
                    using (Pen pen = new Pen(borderColor, borderWidth))
                    {
                        pen.DashStyle = dashStyle;
                        g.DrawPath(pen, path);
                    }
                }
                g.SmoothingMode = mode;
            }
        }

        const int DT_CENTER = 0x00000001;
        const int DT_RIGHT = 0x00000002;
        const int DT_VCENTER = 0x00000004;
        const int DT_BOTTOM = 0x00000008;
        const int DT_WORDBREAK = 0x00000010;
        const int DT_SINGLELINE = 0x00000020;
        const int DT_NOCLIP = 0x00000100;
        const int DT_NOPREFIX = 0x00000800;
        const int DT_END_ELLIPSIS = 0x00008000;
        const int DT_WORD_ELLIPSIS = 0x00040000;

        static StringFormat CreateFormat(int flags)
        {
            StringFormat format = new StringFormat();
            format.Alignment = (flags & DT_CENTER) != 0 ? StringAlignment.Center : (flags & DT_RIGHT) != 0 ? StringAlignment.Far : StringAlignment.Near;
            format.LineAlignment = (flags & DT_VCENTER) != 0 ? StringAlignment.Center : (flags & DT_BOTTOM) != 0 ? StringAlignment.Far : StringAlignment.Near;
            if ((flags & DT_WORDBREAK) == 0 || (flags & DT_SINGLELINE) != 0)
                format.FormatFlags |= StringFormatFlags.NoWrap;
            if ((flags & DT_NOCLIP) != 0)
                format.FormatFlags |= StringFormatFlags.NoClip;
            format.HotkeyPrefix = (flags & DT_NOPREFIX) != 0 ? System.Drawing.Text.HotkeyPrefix.None : System.Drawing.Text.HotkeyPrefix.Show;
            if ((flags & DT_END_ELLIPSIS) != 0)
                format.Trimming = StringTrimming.EllipsisCharacter;
            else if ((flags & DT_WORD_ELLIPSIS) != 0)
                format.Trimming = StringTrimming.EllipsisWord;
            return format;
        }

        /// <summary>Draws text into a rectangle with the Win32 DT_ format flags.</summary>
        public static void DrawText(Graphics g, string text, Font font, Color color, Rectangle rect, int flags)
        {
            if (g == null || string.IsNullOrEmpty(text) || font == null)
                return;
            using (StringFormat format = CreateFormat(flags))
            using (SolidBrush brush = new SolidBrush(color))
                g.DrawString(text, font, brush, rect, format);
        }

        static Bitmap _MeasureBitmap;
        static readonly object _MeasureLock = new object();

        /// <summary>
        /// The size the text takes when it wraps at the rectangle's width. The window handle is not
        /// needed for that and may be any handle.
        /// </summary>
        public static Size MeasureString(IntPtr hWnd, string text, Rectangle rect, Font font)
        {
            if (string.IsNullOrEmpty(text) || font == null)
                return Size.Empty;
            lock (_MeasureLock)
            {
                if (_MeasureBitmap == null)
                    _MeasureBitmap = new Bitmap(1, 1);
                using (Graphics g = Graphics.FromImage(_MeasureBitmap))
                {
                    SizeF size = rect.Width > 0 ? g.MeasureString(text, font, rect.Width) : g.MeasureString(text, font);
                    return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
                }
            }
        }

        #endregion

        #region Managed helpers

        /// <summary>Milliseconds since the system started.</summary>
        public static int GetTickCount()
        {
            return Environment.TickCount;
        }

        /// <summary>The point packed into a mouse message's lParam (x low word, y high word).</summary>
        public static Point LParamToPoint(int lParam)
        {
            return new Point((short)(lParam & 0xFFFF), (short)((lParam >> 16) & 0xFFFF));
        }

        /// <summary>The direction of a scroll gesture (low word of the arguments' high double word).</summary>
        public static GID_SCROLL_DIR GetGIDScrollDirection(ulong arguments)
        {
            return (GID_SCROLL_DIR)(int)((arguments >> 32) & 0xFFFF);
        }

        /// <summary>The velocity of a scroll gesture (signed high word of the arguments' low double word).</summary>
        public static int GetGIDScrollVelocity(ulong arguments)
        {
            return (short)((arguments >> 16) & 0xFFFF);
        }

        /// <summary>
        /// The product version of an executable or library; 0.0 when the file is missing or has
        /// no version resource.
        /// </summary>
        public static Version GetProductVersionCe(string fileName)
        {
            if (!File.Exists(fileName))
                return new Version(0, 0);
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(fileName);
            return new Version(info.ProductMajorPart, info.ProductMinorPart, info.ProductBuildPart, info.ProductPrivatePart);
        }

        static readonly string[] UsbDiskPrefixes = new string[] { "Hard Disk", "USB Disk", "USBDisk" };

        /// <summary>
        /// The mounted USB disks, as root folders ("\Hard Disk", "\Hard Disk2", ...).
        /// </summary>
        public static string[] GetUsbDiskVolumes()
        {
            List<string> volumes = new List<string>();
            try
            {
                foreach (string dir in Directory.GetDirectories("\\"))
                {
                    string name = Path.GetFileName(dir);
                    foreach (string prefix in UsbDiskPrefixes)
                    {
                        if (name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        {
                            volumes.Add("\\" + name);
                            break;
                        }
                    }
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            volumes.Sort(StringComparer.OrdinalIgnoreCase);
            return volumes.ToArray();
        }

        public static int GetUsbDiskCount()
        {
            return GetUsbDiskVolumes().Length;
        }

        #endregion

        #region Shell

        [DllImport(Coredll, EntryPoint = "FindWindowW", CharSet = CharSet.Unicode)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport(Coredll, EntryPoint = "ShowWindow")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport(Coredll, EntryPoint = "SipShowIM")]
        static extern bool SipShowIM(int dwFlag);

        const int SW_HIDE = 0;
        const int SW_SHOW = 5;
        const int SIPF_OFF = 0;

        /// <summary>The shell's task bar window.</summary>
        const string TaskBarClass = "HHTaskBar";

        public static void ShowTaskBar()
        {
            IntPtr hWnd = FindWindow(TaskBarClass, null);
            if (hWnd != IntPtr.Zero)
                ShowWindow(hWnd, SW_SHOW);
        }

        public static void HideTaskBar()
        {
            IntPtr hWnd = FindWindow(TaskBarClass, null);
            if (hWnd != IntPtr.Zero)
                ShowWindow(hWnd, SW_HIDE);
        }

        /// <summary>Hides the soft input panel.</summary>
        public static void HideIMPanel()
        {
            SipShowIM(SIPF_OFF);
        }

        #endregion

        #region Windows, caret and gestures

        [DllImport(Coredll, EntryPoint = "SendMessageW")]
        public static extern IntPtr SendMessage(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam);

        [DllImport(Coredll)]
        public static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

        [DllImport(Coredll)]
        public static extern bool CreateCaret(IntPtr hWnd, int hBitmap, int nWidth, int nHeight);

        [DllImport(Coredll)]
        public static extern bool SetCaretPos(int x, int y);

        [DllImport(Coredll)]
        public static extern bool ShowCaret(IntPtr hWnd);

        [DllImport(Coredll)]
        public static extern bool HideCaret(IntPtr hWnd);

        [DllImport(Coredll)]
        public static extern bool DestroyCaret();

        [DllImport(Coredll)]
        public static extern bool GetGestureInfo(IntPtr hGestureInfo, ref GESTUREINFO pGestureInfo);

        #endregion

        #region Kernel

        [DllImport(Coredll, SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        [DllImport(Coredll, EntryPoint = "CreateEventW", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        [DllImport(Coredll, EntryPoint = "OpenEventW", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr OpenEvent(uint dwDesiredAccess, bool bInheritHandle, string lpName);

        /// <summary>Signals an event (EventModify with EVENT_SET, which is what SetEvent is on CE).</summary>
        public static bool SetEvent(IntPtr hEvent)
        {
            return EventModify(hEvent, EVENT_SET);
        }

        /// <summary>Clears an event (EventModify with EVENT_RESET, which is what ResetEvent is on CE).</summary>
        public static bool ResetEvent(IntPtr hEvent)
        {
            return EventModify(hEvent, EVENT_RESET);
        }

        const int EVENT_RESET = 2;
        const int EVENT_SET = 3;

        [DllImport(Coredll, SetLastError = true)]
        static extern bool EventModify(IntPtr hEvent, int func);

        [DllImport(Coredll, SetLastError = true)]
        public static extern uint WaitForSingleObject(IntPtr hHandle, int dwMilliseconds);

        [DllImport(Coredll, SetLastError = true)]
        public static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);

        [DllImport(Coredll, EntryPoint = "CreateFileW", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, int lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, int hTemplateFile);

        [DllImport(Coredll, SetLastError = true)]
        public static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, IntPtr lpInBuffer, int nInBufferSize, byte[] lpOutBuffer, int nOutBufferSize, out int lpBytesReturned, IntPtr lpOverlapped);

        [DllImport(Coredll, SetLastError = true)]
        public static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, byte[] lpInBuffer, int nInBufferSize, byte[] lpOutBuffer, int nOutBufferSize, IntPtr lpBytesReturned, IntPtr lpOverlapped);

        [DllImport(Coredll, EntryPoint = "GetModuleFileNameW", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int GetModuleFileName(IntPtr hModule, StringBuilder lpFilename, int nSize);

        [DllImport(Coredll, EntryPoint = "GlobalMemoryStatus")]
        public static extern void GlobalMemoryStatusCE(ref OSMemoryStatus lpBuffer);

        [DllImport(Coredll, EntryPoint = "GetDiskFreeSpaceExW", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, ref ulong lpFreeBytesAvailable, ref ulong lpTotalNumberOfBytes, ref ulong lpTotalNumberOfFreeBytes);

        [DllImport(Coredll, EntryPoint = "GetDiskFreeSpaceExW", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool GetDiskFreeSpaceExCE(string lpDirectoryName, ref ulong lpFreeBytesAvailable, ref ulong lpTotalNumberOfBytes, ref ulong lpTotalNumberOfFreeBytes);

        #endregion

        #region Toolhelp

        /// <summary>One process of a toolhelp snapshot. dwSize must be set before the first call.</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct PROCESSENTRY
        {
            public uint dwSize;
            public uint cntUsage;
            public uint th32ProcessID;
            public uint th32DefaultHeapID;
            public uint th32ModuleID;
            public uint cntThreads;
            public uint th32ParentProcessID;
            public int pcPriClassBase;
            public uint dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szExeFile;
            public uint th32MemoryBase;
            public uint th32AccessKey;
        }

        const string Toolhelp = "toolhelp.dll";

        [DllImport(Toolhelp, SetLastError = true)]
        public static extern IntPtr CreateToolhelp32Snapshot(uint dwFlags, int th32ProcessID);

        [DllImport(Toolhelp, SetLastError = true)]
        public static extern bool CloseToolhelp32Snapshot(IntPtr hSnapshot);

        [DllImport(Toolhelp, SetLastError = true)]
        public static extern int Process32First(IntPtr hSnapshot, ref PROCESSENTRY lppe);

        [DllImport(Toolhelp, SetLastError = true)]
        public static extern int Process32Next(IntPtr hSnapshot, ref PROCESSENTRY lppe);

        #endregion
    }
}
