using System.Runtime.InteropServices;

namespace SDCModule
{
    /// <summary>
    /// The boolean qualifiers of a menu item (read only, no label, no unit, ...).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MenuObjectBoolAttribute
    {
        [MarshalAs(UnmanagedType.I1)] public bool IsReadOnly;
        [MarshalAs(UnmanagedType.I1)] public bool IsDisplayValue;
        [MarshalAs(UnmanagedType.I1)] public bool IsReview;
        [MarshalAs(UnmanagedType.I1)] public bool IsNoLabel;
        [MarshalAs(UnmanagedType.I1)] public bool IsNoUnit;
        [MarshalAs(UnmanagedType.I1)] public bool IsInLine;
    }
}
