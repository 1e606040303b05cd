using System;
using System.Windows.Forms;

using SelreFen.OS;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A screen that sees its window messages as the touch controls do: WndProc(hWnd, msg,
    /// wParam, lParam), whose default is DefWndProc, whose default is the normal handling.
    /// </summary>
    public class ucWndProcForm : ucForm
    {
        protected override void WndProc(ref Message m)
        {
            m.Result = WndProc(m.HWnd, (WM)m.Msg, m.WParam, m.LParam);
        }

        protected virtual IntPtr WndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            return DefWndProc(hWnd, msg, wParam, lParam);
        }

        protected virtual IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            Message m = Message.Create(hWnd, (int)msg, wParam, lParam);
            base.WndProc(ref m);
            return m.Result;
        }
    }
}
