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
        }

        #region Properties

        /// <summary>
        /// Runs the code on the UI thread (at once when called there).
        /// </summary>
        public void UIThread(SelreFen.OS.UIThreadDelegate code)
        {
            SelreFen.OS.UIHelper.UIThread(this, code);
        }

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
            _ForegroundForm = this;
            GraphicsHelper.SetWeakened(this, false);
            SetKeyboardFunctions();
            Action<ucForm> hook = ActivatedHook;
            if (hook != null && StatusBarVisible)
                hook(this);
            base.OnActivated(e);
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
            lock (FormListLocker)
            {
                FormList.Remove(this);
                if (_ForegroundForm == this)
                    _ForegroundForm = FormList.Count > 0 ? FormList[FormList.Count - 1] : null;
            }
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
