#nullable enable
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using uniffi.valbera_ffi;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace Valbera;

public sealed partial class SettingsPanel : UserControl
{
    /// <summary>
    /// A confirmed removal of one device. Windows Hello is asked first; the device is declared
    /// gone only when the verification allows it, and the device list is refreshed afterwards.
    /// </summary>
    private async void ConfirmDeviceRemoval(FlyoutBase flyout, Func<nint> getHandle, Client core, string deviceId)
    {
        // The flyout is closed before the active check, so it closes even when the panel is no
        // longer active and nothing else runs.
        flyout.Hide();
        if (!active) return;
        // Captured before the Windows Hello await. If the panel closes and reopens during the
        // prompt, openGeneration changes and the result is dropped rather than written into the
        // new visit.
        var generation = openGeneration;
        // The previous visit's message and root-key notice are cleared before the prompt, so
        // neither stays on screen next to the new result.
        DevicesMessage.Text = "";
        ShowRootKeyNotice(RootKeyNotice.None);

        var declaration = DeviceList.Declaration(await WindowsHello.Verify("Remove a device", getHandle()));
        if (!active || generation != openGeneration) return;

        if (!declaration.Declare)
        {
            DevicesMessage.Text = declaration.Note ?? "";
            return;
        }

        try
        {
            var notice = core.DeclareDeviceGone(deviceId);
            DevicesMessage.Text = "The device was removed.";
            ShowRootKeyNotice(notice);
        }
        catch (Exception problem)
        {
            // A refused removal still falls through to the refresh below, so the list shows the
            // core's current devices either way.
            DevicesMessage.Text = DeviceList.Refusal(problem);
        }

        Run(() =>
        {
            // Checked again because the panel may have closed between the removal and this
            // refresh.
            if (!active) return;
            ShowDevices();
        });
    }

    /// <summary>
    /// Saves the diagnostics report to a text file the user picks. A failure is shown on the
    /// panel only while the visit it started in is still open.
    /// </summary>
    private async void OnSaveDiagnosticsClick(object sender, RoutedEventArgs e)
    {
        if (!active || client is null) return;
        var handle = windowHandle;
        // With no window handle the picker cannot be given an owner, so the click does nothing.
        if (handle is null) return;
        var generation = openGeneration;

        StorageFile? file;
        try
        {
            var picker = new FileSavePicker { SuggestedFileName = "valbera-diagnostics" };
            picker.FileTypeChoices.Add("Text", new List<string> { ".txt" });
            // Desktop WinUI pickers need an owner window handle before they are shown.
            InitializeWithWindow.Initialize(picker, handle());
            file = await picker.PickSaveFileAsync();
        }
        catch (Exception error)
        {
            if (active && generation == openGeneration) Problem.Show(FilesWording.PickerError(error, true));
            return;
        }

        // Re-checked after the picker's await, because the visit may have ended or the client gone
        // while the picker was open.
        if (!active || generation != openGeneration || client is null) return;
        // A null file means the picker was cancelled, and that is not reported.
        if (file is null) return;

        try
        {
            await FileIO.WriteTextAsync(file, Report());
        }
        catch (Exception error)
        {
            if (active && generation == openGeneration) Problem.Show(error);
        }
    }
}
