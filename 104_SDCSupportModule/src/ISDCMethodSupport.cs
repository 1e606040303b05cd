using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCSupportModule
{
    /// <summary>
    /// A running DD method closes its dialog.
    /// </summary>
    public delegate void CloseMethodDialogSyncEventHandler();

    /// <summary>
    /// A running DD method shows a menu (the engine's method menu data).
    /// </summary>
    public delegate void ConstructMethodMenuSyncEventHandler(IntPtr methodMenuData);

    /// <summary>
    /// A running DD method shows a dialog (the engine's method dialog data).
    /// </summary>
    public delegate void ConstructMethodDialogSyncEventHandler(IntPtr methodDialogData);

    /// <summary>
    /// A running DD method shows its data.
    /// </summary>
    public delegate void ShowMethodsDataSyncEventHandler(IntPtr methodData);

    /// <summary>
    /// The engine asks the size an image takes on screen.
    /// </summary>
    public delegate void GetUIImageSizeSyncEventHandler(int imageIndex, ref int width, ref int height);

    /// <summary>
    /// The engine asks the size a text takes on screen.
    /// </summary>
    public delegate void GetUIStringSizeSyncEventHandler([MarshalAs(UnmanagedType.LPWStr)] string text, ref int width, ref int height);

    /// <summary>
    /// A method is about to change variables; the host answers whether it may go on.
    /// </summary>
    public delegate bool VariableChangeWarningSyncEventHandler();

    /// <summary>
    /// A method started (true) or ended (false).
    /// </summary>
    public delegate void NotifyMethodExecutingEventHandler(bool isExecuting);

    /// <summary>
    /// The host's side of the DD methods the engine runs.
    /// </summary>
    public interface ISDCMethodSupport
    {
        CloseMethodDialogSyncEventHandler CloseMethodDialogSyncEvent { get; }
        ConstructMethodMenuSyncEventHandler ConstructMethodMenuSyncEvent { get; }
        ConstructMethodDialogSyncEventHandler ConstructMethodDialogSyncEvent { get; }
        GetUIImageSizeSyncEventHandler GetUIImageSizeSyncEvent { get; }
        GetUIStringSizeSyncEventHandler GetUIStringSizeSyncEvent { get; }
        ShowMethodsDataSyncEventHandler ShowMethodsDataSyncEvent { get; }
        VariableChangeWarningSyncEventHandler VariableChangeWarningSyncEvent { get; }
        NotifyMethodExecutingEventHandler NotifyMethodExecutingEvent { get; }
    }
}
