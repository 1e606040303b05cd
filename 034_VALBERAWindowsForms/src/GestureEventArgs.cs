using System;
using System.Windows.Forms;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Where a tap, hold or double tap landed, in client coordinates of the control.
    /// </summary>
    public class GestureEventArgs : EventArgs
    {
        public GestureEventArgs(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; private set; }

        public int Y { get; private set; }
    }

    /// <summary>
    /// A key released over a form or control; Handled stops it from going further.
    /// </summary>
    public class XKeyEventArgs : EventArgs
    {
        public XKeyEventArgs(Keys keyCode)
        {
            KeyCode = keyCode;
        }

        public Keys KeyCode { get; private set; }

        public bool Handled { get; set; }
    }
}
