using System.Drawing;

namespace VALBERA.App.Base
{
    /// <summary>
    /// An app shown as an icon on the home screen; tapping the icon calls Open.
    /// </summary>
    public interface IApplication
    {
        string AppName { get; }

        Image AppImage { get; }

        Image AppActiveImage { get; }

        /// <summary>
        /// Shows the app's first form and returns when it closes.
        /// </summary>
        void Open();
    }
}
