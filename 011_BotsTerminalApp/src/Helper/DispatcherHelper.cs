using System.Windows.Threading;

namespace Bots.Terminal.App.Helper
{
    /// <summary>
    /// Keeps the UI thread's dispatcher, taken when the application starts on that thread.
    /// </summary>
    public static class DispatcherHelper
    {
        public static Dispatcher UIDispatcher { get; private set; }

        /// <summary>
        /// Must run on the UI thread (App.OnStartup does).
        /// </summary>
        public static void Initialize()
        {
            if (UIDispatcher != null && UIDispatcher.Thread.IsAlive)
            {
                return;
            }
            UIDispatcher = Dispatcher.CurrentDispatcher;
        }
    }
}
