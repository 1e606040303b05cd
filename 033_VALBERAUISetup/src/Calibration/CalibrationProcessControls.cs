using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Setup.Calibration
{
    /// <summary>
    /// The controls the calibration process screens lay out alike under their title bar: the date
    /// of the stored calibration, the result table (Ready), the process table (Calibrating) and
    /// the two bottom buttons (left: restore or previous step, right: start, next step or save).
    /// Each screen's constructor adds them and hands in its handlers; the screen's title bar
    /// asks before leaving a calibration (home, left button).
    /// </summary>
    internal static class CalibrationProcessControls
    {
        public static void Add(ucForm form, ucTitleBar titleBar, out ucLabel lblTime, out ucTable tbResult, out ucTable tbProcess,
            out ucButton btnleft, out ucButton btnright, EventHandler left, EventHandler right, EventHandler home, EventHandler back)
        {
            lblTime = new ucLabel();
            lblTime.Bounds = new Rectangle(0, 120, 480, 40);
            lblTime.Alignment = Alignment.MiddleCenter;
            tbResult = NewTable();
            tbProcess = NewTable();
            tbProcess.Visible = false;
            btnleft = new ucButton();
            btnleft.Bounds = new Rectangle(0, 720, 240, 80);
            btnleft.Tapped += left;
            btnright = new ucButton();
            btnright.Bounds = new Rectangle(240, 720, 240, 80);
            btnright.Tapped += right;
            form.Controls.AddRange(new Control[] { lblTime, tbResult, tbProcess, btnleft, btnright });
            titleBar.HomeButton.Tapped += home;
            titleBar.LeftButton.DialogResult = DialogResult.None;
            titleBar.LeftButton.Tapped += back;
        }

        private static ucTable NewTable()
        {
            ucTable table = new ucTable();
            table.Bounds = new Rectangle(0, 160, 480, 560);
            table.ColumnHeadAlwaysVisible = true;
            table.ColumnHeadHeight = 70;
            return table;
        }
    }
}
