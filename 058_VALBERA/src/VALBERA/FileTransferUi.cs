/*
 * Puts a file download behind an optional cache-cap warning and then a save picker.
 * PromptCapAndDownloadAsync does nothing while the session is busy or when the cap check yields
 * null. If the file exceeds the cap or no longer fits, it shows a flyout at the anchor and returns
 * at once, leaving the download to the Save anyway button. Otherwise it goes straight to
 * PickAndDownloadAsync, which builds the picker from the split file name, reports picker failures
 * through the session and passes the chosen path to DownloadFileAsync.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace Valbera
{
    /// <summary>Save-anyway / cancel flyout before a 1:1 download that exceeds
    /// (or no longer fits) the recipient's Files cache cap, THEN the save
    /// picker.</summary>
    internal static class FileTransferUi
    {
        /// <summary>Download a file with the cap warning. <c>windowHandle</c>
        /// is read AFTER the cap confirmation, inside the picker's error
        /// handling, so a window closing during the flyout is reported
        /// instead of crashing the app.</summary>
        public static async Task PromptCapAndDownloadAsync(
            FrameworkElement anchor, FilesSession files, FfiFileItem file,
            Func<nint> windowHandle)
        {
            if (files.IsBusy)
            {
                return;
            }
            // A null check result ends the prompt here, with no download and no message from this
            // method.
            FfiDownloadCapCheck? c = files.CheckDownloadCap(file.Id);
            if (c == null)
            {
                return;
            }
            if (c.ExceedsCap || !c.Fits)
            {
                Flyout flyout = new Flyout();
                Button save = new Button
                {
                    Content = "Save anyway",
                    Style = (Style)Application.Current.Resources["AccentButtonStyle"],
                };
                Button cancel = new Button { Content = "Cancel" };
                // This async lambda runs as a fire-and-forget event handler. Exceptions from the
                // download never reach the caller of PromptCapAndDownloadAsync, which already
                // returned after ShowAt. The flyout is hidden before the picker opens.
                save.Click += async (_, _) =>
                {
                    flyout.Hide();
                    await PickAndDownloadAsync(files, file, windowHandle);
                };
                cancel.Click += (_, _) => flyout.Hide();
                // Cancel gets focus when the flyout opens, so a keyboard confirmation dismisses
                // the warning instead of starting the save.
                flyout.Opened += (_, _) => cancel.Focus(FocusState.Programmatic);
                StackPanel st = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Spacing = (double)Application.Current.Resources["ValberaSpace2"],
                };
                st.Children.Add(save);
                st.Children.Add(cancel);
                StackPanel body = new StackPanel
                {
                    Spacing = (double)Application.Current.Resources["ValberaSpace3"],
                    MaxWidth = 360,
                };
                body.Children.Add(new TextBlock
                {
                    Text = "File exceeds cache limit",
                    Style = (Style)Application.Current.Resources["BodyStrongTextBlockStyle"],
                    TextWrapping = TextWrapping.Wrap,
                });
                body.Children.Add(new TextBlock
                {
                    Text = FilesWording.DownloadCapWarning(c, file.Name),
                    TextWrapping = TextWrapping.Wrap,
                });
                body.Children.Add(st);
                flyout.Content = body;
                flyout.ShowAt(anchor);
                return;
            }
            await PickAndDownloadAsync(files, file, windowHandle);
        }

        private static async Task PickAndDownloadAsync(
            FilesSession files, FfiFileItem file, Func<nint> windowHandle)
        {
            // Only the delegate is checked here. The handle itself is read later, inside the try,
            // so a window that closed meanwhile becomes a reported picker error.
            if (windowHandle is null)
            {
                return;
            }
            (string suggested, string? ext) = FilesWording.SplitExportPickerName(file.Name);
            StorageFile? dest;
            try
            {
                FileSavePicker picker = new FileSavePicker { SuggestedFileName = suggested };
                if (ext is not null)
                {
                    // Substring(1) assumes the extension starts with a dot. For example, ".pdf"
                    // gives the choice "PDF file" with pattern ".pdf". "All files" is always added
                    // after it, so names without an extension still get one choice.
                    picker.FileTypeChoices.Add(ext.Substring(1).ToUpperInvariant() + " file",
                        new System.Collections.Generic.List<string> { ext });
                }
                picker.FileTypeChoices.Add("All files", new System.Collections.Generic.List<string> { "." });
                InitializeWithWindow.Initialize(picker, windowHandle());
                dest = await picker.PickSaveFileAsync();
            }
            catch (Exception pickEx)
            {
                files.ReportError(FilesWording.PickerError(pickEx, true));
                return;
            }
            // A null file means the user dismissed the picker, so nothing is downloaded and
            // nothing is reported.
            if (dest is null)
            {
                return;
            }
            await files.DownloadFileAsync(file.Id, dest.Path);
        }
    }
}
