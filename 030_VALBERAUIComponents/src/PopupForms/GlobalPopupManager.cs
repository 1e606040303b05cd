using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.PopupForms
{
    /// <summary>
    /// Shows the message and splashing popups for every screen and thread. Start makes the calling
    /// thread, the program's user-interface thread, the popups' thread (a popup asked for from a
    /// worker thread is shown there); InitializedEvent is set once it is ready. Before Start, or
    /// after Stop, a popup is shown on the calling thread. No thread of its own draws the popups:
    /// the drawing library here (libgdiplus, with Pango laying out text) corrupts its memory when
    /// two threads draw at once, which took the program down in native code.
    /// </summary>
    public static class GlobalPopupManager
    {
        private static readonly ManualResetEvent initializedEvent = new ManualResetEvent(false);
        private static readonly Dictionary<Guid, PopupForm> splashings = new Dictionary<Guid, PopupForm>();
        private static Form host;

        /// <summary>
        /// Set when the popup thread is ready to show popups.
        /// </summary>
        public static WaitHandle InitializedEvent
        {
            get { return initializedEvent; }
        }

        public static void Start()
        {
            if (host != null)
                return;
            host = new Form();
            host.ShowInTaskbar = false;
            IntPtr handle = host.Handle;
            initializedEvent.Set();
        }

        public static void Stop()
        {
            Form h = host;
            if (h == null)
                return;
            Run(delegate
            {
                foreach (PopupForm form in splashings.Values)
                    form.Close();
                splashings.Clear();
                h.Dispose();
            });
            host = null;
            initializedEvent.Reset();
        }

        /// <summary>
        /// Runs code on the popups' thread and waits for it, or runs it here before Start.
        /// </summary>
        private static void Run(MethodInvoker code)
        {
            Form h = host;
            if (h != null && h.InvokeRequired)
                h.Invoke(code);
            else
                code();
        }

        #region Message popups

        public static DialogResult ShowMessagePopup(string text, string caption, MessageBoxButtons buttons)
        {
            return ShowMessagePopup(text, caption, buttons, MessageBoxIcon.None, 0);
        }

        public static DialogResult ShowMessagePopup(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowMessagePopup(text, caption, buttons, icon, 0);
        }

        /// <summary>
        /// Shows a message and waits for the answer. With a timeout (ms, above 0) the popup
        /// closes by itself and answers DialogResult.None.
        /// </summary>
        public static DialogResult ShowMessagePopup(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, int timeout)
        {
            DialogResult result = DialogResult.None;
            GraphicsHelper.NotifyActivedFormWeakened();
            Run(delegate
            {
                using (PopupForm form = new PopupForm(text, caption, buttons, icon, false))
                using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
                {
                    bool timedOut = false;
                    if (timeout > 0)
                    {
                        timer.Interval = timeout;
                        timer.Tick += delegate
                        {
                            timer.Enabled = false;
                            timedOut = true;
                            form.Close();
                        };
                        timer.Enabled = true;
                    }
                    form.ShowDialog();
                    timer.Enabled = false;
                    result = timedOut ? DialogResult.None : form.DialogResult;
                }
            });
            GraphicsHelper.Activate(ucForm._ForegroundForm);
            return result;
        }

        /// <summary>
        /// Shows a message in place of the splashing popup id (which closes) and waits for the
        /// answer.
        /// </summary>
        public static DialogResult ShowMessagePopup(Guid id, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            CloseSplashingPopup(id);
            return ShowMessagePopup(text, caption, buttons, icon);
        }

        #endregion

        #region Splashing popups

        /// <summary>
        /// Shows a message that stays, without buttons, until CloseSplashingPopup; returns its id.
        /// </summary>
        public static Guid ShowSplashingPopup(string text, string caption)
        {
            Guid id = Guid.NewGuid();
            ShowSplashingPopup(id, text, caption);
            return id;
        }

        /// <summary>
        /// Shows the splashing popup id, or changes its text when it is shown already.
        /// </summary>
        public static void ShowSplashingPopup(Guid id, string text, string caption)
        {
            Run(delegate
            {
                PopupForm form;
                if (splashings.TryGetValue(id, out form))
                {
                    form.SetText(text, caption);
                    form.Refresh();
                    return;
                }
                form = new PopupForm(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, true);
                splashings[id] = form;
                form.Show();
                // Painted now: the thread that asked may stay busy until it closes the popup.
                form.Refresh();
            });
        }

        public static void CloseSplashingPopup(Guid id)
        {
            Run(delegate
            {
                PopupForm form;
                if (splashings.TryGetValue(id, out form))
                {
                    splashings.Remove(id);
                    form.Close();
                    form.Dispose();
                }
            });
        }

        #endregion
    }
}
