namespace Bots.Terminal.App
{
    /// <summary>
    /// Interaction logic for SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow
    {
        /// <summary>
        /// Built on its own STA thread by App.OnStartup, not the UI thread.
        /// </summary>
        public SplashWindow()
        {
            InitializeComponent();
        }
    }
}
