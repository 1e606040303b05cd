using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Base of the composite controls. A press released over the control is a tap: OnTap and the
    /// Tapped event, not while Locked. It draws the border it is given over what the control
    /// painted.
    /// </summary>
    public partial class ucUserControl : UserControl, ISelectable
    {
        public static bool IsDesignMode
        {
            get { return ucBaseControl.IsDesignMode; }
        }

        public event EventHandler Tapped;

        private bool locked = false;
        public virtual bool Locked
        {
            get { return locked; }
            set
            {
                if (locked != value)
                {
                    locked = value;
                    Refresh();
                }
            }
        }

        private bool selected = false;
        public virtual bool Selected
        {
            get { return selected; }
            set
            {
                if (selected != value)
                {
                    selected = value;
                    Refresh();
                }
            }
        }

        private bool weakened = false;
        public virtual bool Weakened
        {
            get { return weakened; }
            set
            {
                if (weakened != value)
                {
                    weakened = value;
                    Refresh();
                }
            }
        }

        private bool border = false;
        public bool Border
        {
            get { return border; }
            set { border = value; Invalidate(); }
        }

        private bool bottomBorder = false;
        public bool BottomBorder
        {
            get { return bottomBorder; }
            set { bottomBorder = value; Invalidate(); }
        }

        private Color borderColor = Color.Gray;
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        private int borderWidth = 1;
        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; Invalidate(); }
        }

        /// <summary>
        /// Handles a key released while the control has the keyboard; true when it used the key.
        /// </summary>
        public virtual bool ProcessKeyUp(XKeyEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Row and column of the control in its form's keyboard navigation.
        /// </summary>
        public int SelectedRow { get; private set; } = -1;
        public int SelectedColumn { get; private set; } = -1;

        public void SetSelectedFeatures(int row, int column)
        {
            SelectedRow = row;
            SelectedColumn = column;
        }

        public IntPtr ControlHandle
        {
            get { return Handle; }
        }

        /// <summary>
        /// Disposes the control from a form's own Dispose or Closing: one already disposed is left
        /// alone, and what a control torn down with its form throws is not passed on.
        /// </summary>
        public void SafeDispose()
        {
            if (IsDisposed)
                return;
            try
            {
                Dispose();
            }
            catch (Exception)
            {
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left && ClientRectangle.Contains(e.Location))
                OnTap(new GestureEventArgs(e.X, e.Y));
        }

        protected virtual void OnTap(EventArgs e)
        {
            if (Locked)
                return;
            EventHandler handler = Tapped;
            if (handler != null)
                handler(this, e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!border && !bottomBorder)
                return;
            using (Pen pen = new Pen(borderColor, borderWidth))
            {
                if (border)
                    e.Graphics.DrawRectangle(pen, borderWidth / 2, borderWidth / 2, Width - borderWidth, Height - borderWidth);
                else
                    e.Graphics.DrawLine(pen, 0, Height - 1 - borderWidth / 2, Width, Height - 1 - borderWidth / 2);
            }
        }
    }
}
