using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Bots.TestBench.Metro.Controls.Dialogs
{
    public static class DialogManager
    {
        /// <summary>
        /// Shows a progress dialog over the window, without blocking it; the controller closes it.
        /// </summary>
        public static Task<ProgressDialogController> ShowProgressAsync(MetroWindow window, string title, string message, bool isCancelable = false)
        {
            var bar = new ProgressBar { Minimum = 0, Maximum = 1, Height = 12, Margin = new Thickness(0, 12, 0, 0) };
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 480 });
            panel.Children.Add(bar);
            var dialog = new MetroWindow
            {
                Title = title,
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                MinWidth = 320
            };
            if (window != null && window.IsLoaded)
            {
                dialog.Owner = window;
            }
            var controller = new ProgressDialogController(dialog, bar, isCancelable);
            dialog.Show();
            return Task.FromResult(controller);
        }
    }

    public class ProgressDialogController
    {
        private readonly Window dialog;
        private readonly ProgressBar bar;

        internal ProgressDialogController(Window dialog, ProgressBar bar, bool isCancelable)
        {
            this.dialog = dialog;
            this.bar = bar;
            IsCancelable = isCancelable;
        }

        public bool IsCancelable { get; private set; }

        public bool IsOpen
        {
            get { return dialog.IsVisible; }
        }

        public void SetIndeterminate()
        {
            dialog.Dispatcher.Invoke(() => bar.IsIndeterminate = true);
        }

        public void SetProgress(double value)
        {
            dialog.Dispatcher.Invoke(() => { bar.IsIndeterminate = false; bar.Value = value; });
        }

        public Task CloseAsync()
        {
            return dialog.Dispatcher.InvokeAsync(() => dialog.Close()).Task;
        }
    }
}
