/*
 * Whenever the button's window gets a left-button press or double-click, touch input is marked as
 * enabled before every message goes on to the base window procedure.
 */
using System;
using System.Windows.Forms;
using SelreFen.OS;

namespace VALBERA.Windows.Forms
{
    public class ucMenuButton:ucButton
    {
        protected override IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg == WM.LBUTTONDOWN || msg == WM.LBUTTONDBLCLK)
            {
                Utils.TouchEnabled = true;
            }

            return base.DefWndProc(hWnd, msg, wParam, lParam);
        }
    }
}
