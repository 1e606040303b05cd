namespace SelreFen.OS
{
    /// <summary>
    /// Window messages the controls handle in their window procedures. The WM_ names are the
    /// same values under their Win32 spelling.
    /// </summary>
    public enum WM
    {
        CTLCOLORSTATIC = 0x0138,
        GESTURE = 0x0119,
        LBUTTONDOWN = 0x0201,
        LBUTTONUP = 0x0202,
        LBUTTONDBLCLK = 0x0203,

        WM_GESTURE = GESTURE,
        WM_LBUTTONDOWN = LBUTTONDOWN,
        WM_LBUTTONUP = LBUTTONUP,
        WM_LBUTTONDBLCLK = LBUTTONDBLCLK,
    }
}
