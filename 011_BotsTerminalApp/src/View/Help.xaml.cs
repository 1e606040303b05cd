using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Windows.UI;
using System.Windows;
using System.Windows.Controls;

namespace Bots.Terminal.App.View
{
    /// <summary>
    /// Interaction logic for Help.xaml
    /// </summary>
    [ExportUIVisualizer("Bots.Terminal_Help")]
    public partial class Help :MetroWindow
    {
        /// <summary>
        /// Callers open this window by the key in the attribute above, so that string must match
        /// exactly.
        /// </summary>
        public Help()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The manual is loaded once the window shows.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as Bots.Terminal.App.ViweModel.HelpViewModel;
            if (viewModel != null)
            {
                viewModel.LoadOperationExpressCmd.Execute(null);
            }
        }
    }
}
