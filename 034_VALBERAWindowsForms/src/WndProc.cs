using System;
using System.Windows.Forms;

using SelreFen.OS;

namespace VALBERA.Windows.Forms
{
    public partial class ucBaseControl
    {
        /// <summary>
        /// Every window message goes through WndProc(hWnd, msg, wParam, lParam), whose default is
        /// DefWndProc, whose default is the normal handling; a control overrides either to see or
        /// swallow messages.
        /// </summary>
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

    public partial class ucUserControl
    {
        /// <summary>
        /// Every window message goes through WndProc(hWnd, msg, wParam, lParam), whose default is
        /// DefWndProc, whose default is the normal handling; a control overrides either to see or
        /// swallow messages.
        /// </summary>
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

    public partial class ucPanel
    {
        /// <summary>
        /// Every window message goes through WndProc(hWnd, msg, wParam, lParam), whose default is
        /// DefWndProc, whose default is the normal handling; a control overrides either to see or
        /// swallow messages.
        /// </summary>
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
