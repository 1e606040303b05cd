/*
 * Shows WinUI content dialogs one at a time, waiting for the root element to load first so a
 * XamlRoot exists. An open dialog is hidden when DialogReplacement allows it; either way the call
 * awaits its dialogClosed source before showing the new one. The shared openDialog and
 * dialogClosed fields are cleared only by the call that set them.
 */
using System;
using System.Threading.Tasks;
using Microsoft.UI.Xaml.Controls;

namespace Valbera;

public sealed partial class MainWindow
{
    /// <summary>
    /// Shows <paramref name="dialog"/> once the window content is loaded, first closing any dialog
    /// that is already open when it may be replaced, and waiting for it to go away.
    /// </summary>
    private async Task ShowDialog(ContentDialog dialog)
    {
        if (Root.XamlRoot == null)
        {
            var loaded = new TaskCompletionSource();
            Root.Loaded += (_, _) => loaded.TrySetResult();
            await loaded.Task;
        }

        dialog.XamlRoot = Root.XamlRoot;
        dialog.RequestedTheme = Root.RequestedTheme;

        // Loops because another waiting call may claim the slot before this one resumes.
        while (openDialog is { } current)
        {
            var closed = dialogClosed.Task;
            var accepting = current is AcceptInviteDialog { IsAccepting: true };
            var keepsOpen = current is NewGroupDialog { KeepsOpen: true };
            var cancellable = current is LinkDeviceDialog link
                ? link.Cancellable
                : current is JoinLinkDialog { Cancellable: true };
            var busy = current is ReaddUseDialog { Busy: true };
            // When hiding isn't allowed, the new dialog waits until the user closes the current
            // one.
            if (DialogReplacement.MayHide(accepting, keepsOpen, cancellable, busy))
            {
                current.Hide();
            }

            await closed;
        }

        // Waiters resume after this finally block rather than inline inside SetResult.
        var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        openDialog = dialog;
        dialogClosed = done;
        try
        {
            try
            {
                await dialog.ShowAsync();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }
        finally
        {
            if (openDialog == dialog)
            {
                openDialog = null;
                dialogClosed = null;
            }

            done.SetResult();
        }
    }
}
