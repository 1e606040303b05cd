using System.Runtime.InteropServices;

namespace SDCModule
{
    /// <summary>
    /// Where a menu item sits in the DD menu tree (the engine's menu history): the parent's
    /// drawing style and which kinds of container lie on the path to it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct menuHist
    {
        public menuItemDrawingStyles parentStyle;
        [MarshalAs(UnmanagedType.I1)] public bool inPopMenu;
        [MarshalAs(UnmanagedType.I1)] public bool inMethDlg;
        [MarshalAs(UnmanagedType.I1)] public bool inReview;
        [MarshalAs(UnmanagedType.I1)] public bool dlgInPath;
        [MarshalAs(UnmanagedType.I1)] public bool wndInPath;
        [MarshalAs(UnmanagedType.I1)] public bool tblInPath;
        [MarshalAs(UnmanagedType.I1)] public bool grpDepthHit;
        [MarshalAs(UnmanagedType.I1)] public bool expTblDlg;

        /// <summary>
        /// A history under a parent of the given style, with no container on the path.
        /// </summary>
        public menuHist(menuItemDrawingStyles parentStyle)
            : this()
        {
            this.parentStyle = parentStyle;
        }
    }
}
