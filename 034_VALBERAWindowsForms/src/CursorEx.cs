using System.Windows.Forms;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Shows and hides the mouse cursor (a touch screen shows none).
    /// </summary>
    public static class CursorEx
    {
        public static void Show()
        {
            Cursor.Show();
        }

        public static void Hide()
        {
            Cursor.Hide();
        }
    }
}
