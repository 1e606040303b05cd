using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Base of the instrument's screens. Every open screen is in ucFormList, oldest first (the
    /// home screen at index 0); the one shown last is _ForegroundForm. The program hooks
    /// OnucFormActivated and OnucFormClosing to move the status bar from screen to screen.
    /// </summary>
    public class ucForm : Form
    {
        #region Form list and hooks

        public static readonly object FormListLocker = new object();

        public static List<ucForm> _ucFormList = new List<ucForm>();

        /// <summary>
        /// The open screens, oldest first.
        /// </summary>
        public static List<ucForm> ucFormList
        {
            get { return _ucFormList; }
        }

        /// <summary>
        /// The screen shown last.
        /// </summary>
        public static ucForm _ForegroundForm = null;

        /// <summary>
        /// Called when a screen that shows the status bar is activated.
        /// </summary>
        public static Action<ucForm> OnucFormActivated = null;

        /// <summary>
        /// Called while a screen closes, before it leaves ucFormList.
        /// </summary>
        public static Action OnucFormClosing = null;

        /// <summary>
        /// The same hooks for the screens of the SDC program, set while it runs.
        /// </summary>
        public static Action<ucForm> OnSDCucFormActivated = null;
        public static Action OnSDCucFormClosing = null;

        #endregion

        public ucForm()
        {
            KeyPreview = true;
            // every screen stands where the others do (the device's whole display), not cascaded
            StartPosition = FormStartPosition.Manual;
        }

        #region Properties

        /// <summary>
        /// While true, the home key does not leave this screen.
        /// </summary>
        public bool InterceptHomeKey { get; set; }

        private bool statusBarVisible = true;
        /// <summary>
        /// Whether the status bar is shown on this screen.
        /// </summary>
        public bool StatusBarVisible
        {
            get { return statusBarVisible; }
            set { statusBarVisible = value; }
        }

        private bool sdcStatusBarVisible = true;
        public bool SDCStatusBarVisible
        {
            get { return sdcStatusBarVisible; }
            set { sdcStatusBarVisible = value; }
        }

        /// <summary>
        /// The keyboard-navigation row the status bar takes on this screen.
        /// </summary>
        public int StatusBarRow { get; set; }

        #endregion

        #region List keeping

        /// <summary>
        /// The list this screen is kept in.
        /// </summary>
        protected virtual List<ucForm> FormList
        {
            get { return _ucFormList; }
        }

        protected override void OnLoad(EventArgs e)
        {
            lock (FormListLocker)
            {
                if (!FormList.Contains(this))
                    FormList.Add(this);
            }
            base.OnLoad(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            Foreground();
            base.OnActivated(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Foreground();
        }

        /// <summary>
        /// Makes this the screen in front: its controls no longer darkened, its keyboard places
        /// set, the status bar on it. Activation does this; so do showing the screen and closing
        /// the one above it, which activate nothing where no window manager runs.
        /// </summary>
        internal void Foreground()
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(Foreground));
                return;
            }
            _ForegroundForm = this;
            GraphicsHelper.SetWeakened(this, false);
            SetKeyboardFunctions();
            Action<ucForm> hook = ActivatedHook;
            if (hook != null && StatusBarVisible)
                hook(this);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (e.Cancel)
                return;
            Action hook = ClosingHook;
            if (hook != null)
                hook();
        }

        protected override void OnClosed(EventArgs e)
        {
            ucForm below;
            lock (FormListLocker)
            {
                FormList.Remove(this);
                below = FormList.Count > 0 ? FormList[FormList.Count - 1] : null;
                if (_ForegroundForm == this)
                    _ForegroundForm = below;
            }
            if (below != null && below.IsHandleCreated)
                below.Foreground();
            base.OnClosed(e);
        }

        protected virtual Action<ucForm> ActivatedHook
        {
            get { return OnucFormActivated; }
        }

        protected virtual Action ClosingHook
        {
            get { return OnucFormClosing; }
        }

        #endregion

        #region Keyboard

        /// <summary>
        /// Sets the keyboard-navigation places of the screen's controls; called on activation.
        /// </summary>
        protected virtual void SetKeyboardFunctions()
        {
        }

        private ISelectable selection;
        /// <summary>
        /// The control the keypad has selected, drawn as selected; null when none is.
        /// </summary>
        protected ISelectable Selection
        {
            get { return selection; }
            set
            {
                if (selection == value)
                    return;
                if (selection != null)
                    selection.Selected = false;
                selection = value;
                if (selection != null)
                    selection.Selected = true;
            }
        }

        /// <summary>
        /// Row and column of the selected control; 0 while none is selected.
        /// </summary>
        protected int SelectionRow
        {
            get { return selection != null ? selection.SelectedRow : 0; }
        }

        protected int SelectionColumn
        {
            get { return selection != null ? selection.SelectedColumn : 0; }
        }

        /// <summary>
        /// The last column of the keyboard navigation; -1 when no control has a place.
        /// </summary>
        protected int ColumnMax
        {
            get
            {
                int max = -1;
                foreach (ISelectable s in Selectables(this))
                    max = Math.Max(max, s.SelectedColumn);
                return max;
            }
        }

        /// <summary>
        /// The shown, enabled controls that have a place in the keyboard navigation.
        /// </summary>
        private static IEnumerable<ISelectable> Selectables(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (!c.Visible || !c.Enabled)
                    continue;
                ISelectable s = c as ISelectable;
                if (s != null && s.SelectedRow >= 0 && s.SelectedColumn >= 0)
                    yield return s;
                foreach (ISelectable inner in Selectables(c))
                    yield return inner;
            }
        }

        /// <summary>
        /// The control of the column after (forward) or before row; past the last row it starts
        /// again from the other end once (wraps counts the times it did).
        /// </summary>
        protected ISelectable GetNextSelectionInColumn(int row, int column, bool forward, int wraps)
        {
            ISelectable best = null;
            foreach (ISelectable s in Selectables(this))
            {
                if (s.SelectedColumn != column || (forward ? s.SelectedRow <= row : s.SelectedRow >= row))
                    continue;
                if (best == null || (forward ? s.SelectedRow < best.SelectedRow : s.SelectedRow > best.SelectedRow))
                    best = s;
            }
            if (best == null && wraps < 1)
                return GetNextSelectionInColumn(forward ? -1 : int.MaxValue, column, forward, wraps + 1);
            return best ?? selection;
        }

        /// <summary>
        /// The control of the row after (forward) or before column, wrapping as
        /// GetNextSelectionInColumn does.
        /// </summary>
        protected ISelectable GetNextSelectionInRow(int row, int column, bool forward, int wraps)
        {
            ISelectable best = null;
            foreach (ISelectable s in Selectables(this))
            {
                if (s.SelectedRow != row || (forward ? s.SelectedColumn <= column : s.SelectedColumn >= column))
                    continue;
                if (best == null || (forward ? s.SelectedColumn < best.SelectedColumn : s.SelectedColumn > best.SelectedColumn))
                    best = s;
            }
            if (best == null && wraps < 1)
                return GetNextSelectionInRow(row, forward ? -1 : int.MaxValue, forward, wraps + 1);
            return best ?? selection;
        }

        /// <summary>
        /// The Enter key of the instrument's keypad.
        /// </summary>
        protected virtual void FormEnterTapped()
        {
        }

        /// <summary>
        /// The Escape key leaves the screen as its back button does.
        /// </summary>
        protected virtual void FormEscapeTapped()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Handles a released key; true when it was used.
        /// </summary>
        protected virtual bool ProcessKeyUp(XKeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    FormEnterTapped();
                    return true;
                case Keys.Escape:
                    FormEscapeTapped();
                    return true;
            }
            return false;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            XKeyEventArgs xe = new XKeyEventArgs(e.KeyCode);
            if (ProcessKeyUp(xe) || xe.Handled)
                e.Handled = true;
            base.OnKeyUp(e);
        }

        #endregion
    }
}
