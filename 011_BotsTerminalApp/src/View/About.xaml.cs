/*
 * Code-behind for the window tagged with the key Bots.Terminal_About; its constructor only builds
 * the controls declared in its XAML.
 */
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Windows.UI;
using System.Windows;
using System.Windows.Controls;
using Xmas11;


namespace Bots.Terminal.App.View
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    [ExportUIVisualizer("Bots.Terminal_About")]
    public partial class About : MetroWindow
    {
        public About()
        {
            InitializeComponent();
        }
    }
}
