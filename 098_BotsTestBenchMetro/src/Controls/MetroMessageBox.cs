using System.Windows;
using System.Windows.Controls;

namespace Bots.TestBench.Metro.Controls
{
    public enum EnumPromptType
    {
        Info,
        Confirm,
        Warning,
        Error
    }

    /// <summary>
    /// A modal message box over a window, with the buttons' captions given by the caller (each
    /// caption with its width; 0 keeps the default width).
    /// </summary>
    public static class MetroMessageBox
    {
        public static MessageBoxResult Show(Window owner, EnumPromptType promptType, string title, string text,
            MessageBoxButton button, MessageBoxResult defaultResult,
            string cancelText, int cancelWidth, string okText, int okWidth,
            string noText, int noWidth, string yesText, int yesWidth)
        {
            MessageBoxResult result = defaultResult;
            var window = new MetroWindow
            {
                Title = title,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                MinWidth = 320
            };
            if (owner != null && owner.IsLoaded)
            {
                window.Owner = owner;
            }
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 16, 0, 0) };
            void Add(string caption, int width, MessageBoxResult value)
            {
                var b = new Button { Content = caption, Margin = new Thickness(8, 0, 0, 0), MinWidth = 80, IsDefault = value == defaultResult };
                if (width > 0) b.Width = width;
                b.Click += (s, e) => { result = value; window.Close(); };
                buttons.Children.Add(b);
            }
            switch (button)
            {
                case MessageBoxButton.OK:
                    Add(okText, okWidth, MessageBoxResult.OK);
                    break;
                case MessageBoxButton.OKCancel:
                    Add(okText, okWidth, MessageBoxResult.OK);
                    Add(cancelText, cancelWidth, MessageBoxResult.Cancel);
                    break;
                case MessageBoxButton.YesNo:
                    Add(yesText, yesWidth, MessageBoxResult.Yes);
                    Add(noText, noWidth, MessageBoxResult.No);
                    break;
                case MessageBoxButton.YesNoCancel:
                    Add(yesText, yesWidth, MessageBoxResult.Yes);
                    Add(noText, noWidth, MessageBoxResult.No);
                    Add(cancelText, cancelWidth, MessageBoxResult.Cancel);
                    break;
            }
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, MaxWidth = 480, Foreground = promptType == EnumPromptType.Error ? System.Windows.Media.Brushes.Firebrick : System.Windows.Media.Brushes.Black });
            panel.Children.Add(buttons);
            window.Content = panel;
            window.ShowDialog();
            return result;
        }
    }
}
