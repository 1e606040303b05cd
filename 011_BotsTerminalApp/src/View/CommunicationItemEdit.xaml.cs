/*
 * Code-behind for the window tagged with the key Bots.Terminal_CommunicationItemEdit; it adds no
 * logic of its own, and its constructor only builds the controls declared in its XAML.
 */
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Windows.UI;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;

namespace Bots.Terminal.App.View
{
    /// <summary>
    /// Interaction logic for CommunicationItemEdit.xaml
    /// </summary>
    [ExportUIVisualizer("Bots.Terminal_CommunicationItemEdit")]
    public partial class CommunicationItemEdit : MetroWindow
    {
        public CommunicationItemEdit()
        {
            InitializeComponent();
        }

    }
}
