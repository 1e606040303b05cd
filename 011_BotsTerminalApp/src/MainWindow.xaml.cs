/*
 * Brings the main window to the front at creation. On Loaded it drops the topmost flag after a
 * short delay, appends the assembly version to the title, and closes the splash that App started
 * on another thread.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Bots.TestBench.Device.Base;
using Bots.TestBench.Util;
using Xmas11.Tool;
using Bots.Terminal.App.Helper;

namespace Bots.Terminal.App
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            this.Activate();
            this.Topmost = true;
           

        }
        /// <summary>
        /// A worker thread sleeps 500 ms and then clears Topmost through the window's dispatcher,
        /// since the window may only be changed from its own thread; the window stays above others
        /// for about half a second after loading.
        /// </summary>
        private void wndTerminal_Loaded(object sender, RoutedEventArgs e)
        {

            Thread thread = new Thread(() =>
            {
                Thread.Sleep(500);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.Topmost = false;
                }));
            });
            thread.Start();
            this.Title = this.Title + " V" + Application.ResourceAssembly.GetName().Version.ToString();
            // The splash ends with a true result on its own thread (a false one ends the process).
            SplashWindow splash = App.SplashScreen;
            if (splash != null)
            {
                splash.Dispatcher.BeginInvoke(new Action(() => splash.DialogResult = true));
            }
        }
    }
}
