/*
 * Puts a Windows notification-area icon on screen through a hidden message-only window. The
 * constructor registers a window class under a per-instance name, with Handle as its window
 * procedure, and creates the window. SetVisible adds or removes the icon. Tray callback messages
 * reach Handle, which raises OpenRequested on a left click or builds a popup menu from
 * MenuProvider; the menu choice raises OpenRequested or QuitRequested. When the taskbar is
 * recreated, Handle adds the icon again if it was shown. Dispose removes the icon, then destroys
 * the window, its class and the icon handle.
 */
using System.Runtime.InteropServices;

namespace Valbera;

internal sealed class TrayIcon : IDisposable
{
    /// <summary>
    /// WmTray is the callback message given to the shell in Data(); values from WmApp upward are
    /// for the application's own use and do not clash with system messages.
    /// </summary>
    private const uint WmApp = 0x8000, WmTray = WmApp + 1;
    private const uint WmLButtonUp = 0x0202, WmLButtonDoubleClick = 0x0203, WmRButtonUp = 0x0205, WmContextMenu = 0x007B, WmNull = 0;
    private const uint NimAdd = 0, NimModify = 1, NimDelete = 2, NimSetVersion = 4;
    private const uint NifMessage = 0x1, NifIcon = 0x2, NifTip = 0x4;
    private const uint NotifyIconVersion4 = 4;
    private const uint MfString = 0x0, MfSeparator = 0x800, MfGrayed = 0x1, MfDisabled = 0x2;
    private const uint TpmReturnCmd = 0x100, TpmRightButton = 0x0002;
    private const uint IdOpen = 1, IdQuit = 2;
    /// <summary>
    /// A parent of -3 (HWND_MESSAGE) makes CreateWindowEx build a message-only window, which has no
    /// visible UI and only receives messages.
    /// </summary>
    private static readonly IntPtr HwndMessage = new(-3);

    /// <summary>
    /// Keeps the delegate reachable for the object's lifetime, so the garbage collector cannot
    /// collect it while the native window class still calls through its function pointer.
    /// </summary>
    private readonly WindowProc windowProc;
    private readonly string className;
    private readonly uint taskbarCreated;
    private readonly IntPtr icon;
    private IntPtr window;
    private bool shown;
    /// <summary>
    /// True when the shell accepted version 4; this decides whether Handle opens the menu on
    /// WM_CONTEXTMENU or on WM_RBUTTONUP.
    /// </summary>
    private bool version4;

    internal Func<TrayMenu>? MenuProvider { get; set; }
    internal event Action? OpenRequested, QuitRequested;

    internal TrayIcon(string exePath)
    {
        // The GUID suffix gives each instance its own class name, so a second TrayIcon in the same
        // process does not clash with a class that is already registered.
        className = "ValberaTrayWindow-" + Guid.NewGuid().ToString("N");
        // The shell broadcasts this registered message when the taskbar is recreated; Handle
        // compares incoming messages against the id returned here.
        taskbarCreated = RegisterWindowMessage("TaskbarCreated");
        windowProc = Handle;
        // Index 0 takes the first icon in the executable; the result can be zero, which Dispose
        // checks before destroying it.
        icon = ExtractIcon(IntPtr.Zero, exePath, 0);
        var instance = GetModuleHandle(null);
        var wc = new WndClass { lpfnWndProc = Marshal.GetFunctionPointerForDelegate(windowProc), hInstance = instance, lpszClassName = className };
        RegisterClass(ref wc);
        // The window is created only after its class is registered; neither return value is
        // checked, and a zero window makes SetVisible return early.
        window = CreateWindowEx(0, className, "VALBERA tray", 0, 0, 0, 0, 0, HwndMessage, IntPtr.Zero, instance, IntPtr.Zero);
    }

    internal void SetVisible(bool visible)
    {
        // Repeated calls with the current state do nothing; Handle clears shown first when it
        // needs to force the icon to be added again.
        if (visible == shown || window == IntPtr.Zero) { return; }
        var data = Data();
        if (visible)
        {
            Shell_NotifyIcon(NimAdd, ref data);
            data.uVersion = NotifyIconVersion4;
            // NIM_SETVERSION reads uVersion from the same structure; its boolean result is what
            // decides later how right-clicks are recognised.
            version4 = Shell_NotifyIcon(NimSetVersion, ref data);
        }
        else
        {
            Shell_NotifyIcon(NimDelete, ref data);
        }
        shown = visible;
    }

    /// <summary>
    /// The shell identifies the icon by hWnd plus uID 1, so add, set-version and delete all have to
    /// carry the same pair.
    /// </summary>
    private NotifyIconData Data() => new()
    {
        cbSize = (uint)Marshal.SizeOf<NotifyIconData>(),
        hWnd = window,
        uID = 1,
        uFlags = NifMessage | NifIcon | NifTip,
        uCallbackMessage = WmTray,
        hIcon = icon,
        szTip = "VALBERA",
    };

    private IntPtr Handle(IntPtr hwnd, uint message, IntPtr wParam, IntPtr lParam)
    {
        if (message == WmTray)
        {
            // Keeps only the low 16 bits of lParam, which hold the mouse or menu event, e.g.
            // 0x0202 for a left-button release.
            var kind = (uint)(lParam.ToInt64() & 0xFFFF);
            if (kind is WmLButtonUp or WmLButtonDoubleClick) { OpenRequested?.Invoke(); }
            else if (version4 && kind == WmContextMenu) { ShowMenu(); }
            else if (!version4 && kind == WmRButtonUp) { ShowMenu(); }
            return IntPtr.Zero;
        }
        // The icon is re-added only if it was visible; setting shown to false lets SetVisible get
        // past its early return.
        if (message == taskbarCreated && shown)
        {
            shown = false;
            SetVisible(true);
            return IntPtr.Zero;
        }
        return DefWindowProc(hwnd, message, wParam, lParam);
    }

    private void ShowMenu()
    {
        // Menu order is: Open, then an optional separator and grayed relay lines, a separator, an
        // optional grayed note, and the Quit item last.
        var menu = CreatePopupMenu();
        var model = MenuProvider?.Invoke() ?? TrayMenu.Off;
        AppendMenu(menu, MfString, IdOpen, "Open VALBERA");
        if (model.RelayLines.Count > 0)
        {
            AppendMenu(menu, MfSeparator, 0, null);
            // Id 0 together with grayed and disabled flags makes these lines information only;
            // they can never be returned as a choice.
            foreach (var line in model.RelayLines) { AppendMenu(menu, MfString | MfGrayed | MfDisabled, 0, line); }
        }
        AppendMenu(menu, MfSeparator, 0, null);
        if (model.QuitNote is { } note) { AppendMenu(menu, MfString | MfGrayed | MfDisabled, 0, note); }
        AppendMenu(menu, MfString, IdQuit, model.QuitTitle);

        GetCursorPos(out var at);
        // Bringing the window to the front before tracking, and posting WM_NULL afterwards, is the
        // usual Win32 pattern that lets the menu close when the user clicks elsewhere.
        SetForegroundWindow(window);
        // TPM_RETURNCMD makes the call block until the menu closes and return the chosen id, or 0
        // if it was dismissed, instead of posting WM_COMMAND.
        var chosen = TrackPopupMenuEx(menu, TpmReturnCmd | TpmRightButton, at.X, at.Y, window, IntPtr.Zero);
        PostMessage(window, WmNull, IntPtr.Zero, IntPtr.Zero);
        // The menu is destroyed before any event runs, so a handler that quits or throws cannot
        // leave it behind.
        DestroyMenu(menu);
        if (chosen == IdOpen) { OpenRequested?.Invoke(); }
        else if (chosen == IdQuit) { QuitRequested?.Invoke(); }
    }

    public void Dispose()
    {
        // The icon is removed while the window still exists, because the shell finds it by that
        // window handle.
        SetVisible(false);
        if (window != IntPtr.Zero)
        {
            DestroyWindow(window);
            window = IntPtr.Zero;
            UnregisterClass(className, GetModuleHandle(null));
        }
        if (icon != IntPtr.Zero) { DestroyIcon(icon); }
    }

    /// <summary>
    /// The field layout follows NOTIFYICONDATAW; cbSize, set from Marshal.SizeOf, tells the shell
    /// which layout it receives, so unused fields such as szInfo must stay in place.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct NotifyIconData
    {
        public uint cbSize;
        public IntPtr hWnd;
        public uint uID, uFlags, uCallbackMessage;
        public IntPtr hIcon;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string szTip;
        public uint dwState, dwStateMask;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string szInfo;
        public uint uVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string szInfoTitle;
        public uint dwInfoFlags;
        public Guid guidItem;
        public IntPtr hBalloonIcon;
    }

    private delegate IntPtr WindowProc(IntPtr window, uint message, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// The layout follows WNDCLASSW; with CharSet.Unicode the string fields are passed as pointers
    /// to UTF-16 text.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct WndClass
    {
        public uint style;
        public IntPtr lpfnWndProc;
        public int cbClsExtra, cbWndExtra;
        public IntPtr hInstance, hIcon, hCursor, hbrBackground;
        public string? lpszMenuName, lpszClassName;
    }

    private struct Point { public int X, Y; }

    /// <summary>
    /// Each import uses the Unicode entry point wherever strings are passed.
    /// </summary>
    [DllImport("shell32.dll", EntryPoint = "Shell_NotifyIcon", CharSet = CharSet.Unicode)] private static extern bool Shell_NotifyIcon(uint message, ref NotifyIconData data);
    [DllImport("shell32.dll", EntryPoint = "ExtractIcon", CharSet = CharSet.Unicode)] private static extern nint ExtractIcon(nint instance, string file, int index);
    [DllImport("kernel32.dll", EntryPoint = "GetModuleHandle", CharSet = CharSet.Unicode)] private static extern nint GetModuleHandle(string? module);
    [DllImport("user32.dll", EntryPoint = "RegisterClass", CharSet = CharSet.Unicode)] private static extern ushort RegisterClass(ref WndClass wc);
    [DllImport("user32.dll", EntryPoint = "UnregisterClass", CharSet = CharSet.Unicode)] private static extern bool UnregisterClass(string className, nint instance);
    [DllImport("user32.dll", EntryPoint = "CreateWindowEx", CharSet = CharSet.Unicode)] private static extern nint CreateWindowEx(uint exStyle, string className, string title, uint style, int x, int y, int width, int height, nint parent, nint menu, nint instance, nint param);
    [DllImport("user32.dll", EntryPoint = "DestroyWindow")] private static extern bool DestroyWindow(nint window);
    [DllImport("user32.dll", EntryPoint = "DefWindowProc")] private static extern nint DefWindowProc(nint window, uint message, nint wParam, nint lParam);
    [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Unicode)] private static extern uint RegisterWindowMessage(string name);
    [DllImport("user32.dll", EntryPoint = "CreatePopupMenu")] private static extern nint CreatePopupMenu();
    [DllImport("user32.dll", EntryPoint = "AppendMenu", CharSet = CharSet.Unicode)] private static extern bool AppendMenu(nint menu, uint flags, uint id, string? text);
    [DllImport("user32.dll", EntryPoint = "TrackPopupMenuEx")] private static extern uint TrackPopupMenuEx(nint menu, uint flags, int x, int y, nint window, nint parameters);
    [DllImport("user32.dll", EntryPoint = "DestroyMenu")] private static extern bool DestroyMenu(nint menu);
    [DllImport("user32.dll", EntryPoint = "DestroyIcon")] private static extern bool DestroyIcon(nint icon);
    [DllImport("user32.dll", EntryPoint = "GetCursorPos")] private static extern bool GetCursorPos(out Point at);
    [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")] private static extern bool SetForegroundWindow(nint window);
    [DllImport("user32.dll", EntryPoint = "PostMessage")] private static extern bool PostMessage(nint window, uint message, nint wParam, nint lParam);
}
