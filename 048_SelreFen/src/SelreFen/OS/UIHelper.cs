using System.Windows.Forms;

namespace SelreFen.OS
{
    /// <summary>
    /// UI thread helper utils.
    /// <para>easy to make xmas's ui thread safe</para>
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// This method uses BeginInvoke to invoke UIThread if the thread of the control.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="code"></param>
        public static void UIThread(this Control control, UIThreadDelegate code)
        {
            // With a null control the delegate never runs.
            if (control == null)
                return;

            if (control.InvokeRequired)
            {
                // The delegate is queued to the UI thread. This returns before code runs, and
                // exceptions from code surface there, not here.
                control.BeginInvoke(code);
            }
            else
                code();
        }

        /// <summary>
        /// This method can only execute one of ui code or disposed code.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="code"></param>
        /// <param name="disposedCode"></param>
        public static void UIThread(this Control control, UIThreadDelegate code, UIThreadDelegate disposedCode)
        {
            // With a null control neither code nor disposedCode runs.
            if (control == null)
                return;

            if (control.InvokeRequired)
            {
                // The disposed check applies only off the UI thread. On the UI thread, code runs
                // directly.
                if (control.IsDisposed)
                    disposedCode();
                else
                {
                    try
                    {
                        control.BeginInvoke(code);
                    }
                    catch
                    {
                        // BeginInvoke fails when the control has no handle or is disposed. Exactly
                        // one of code or disposedCode runs.
                        disposedCode();
                    }

                }
            }
            else
                code();
        }

        /// <summary>
        /// This method uses Invoke to invoke UIThread not BeginInvoke.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="code"></param>
        /// <param name="disposedCode"></param>
        public static void UIThreadInvoke(Control control, UIThreadDelegate code, UIThreadDelegate disposedCode)
        {
            if (control == null)
                return;

            // Invoke blocks until code finishes. The catch also gets exceptions thrown by code
            // itself, so disposedCode can run after code has started.
            if (control.IsDisposed)
                disposedCode();
            else
            {
                try
                {
                    control.Invoke(code);
                }
                catch
                {
                    disposedCode();
                }
            }
        }

        /// <summary>
        /// This method uses BeginInvoke to invoke UIThread but won't throw any exception.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="code"></param>
        public static void UIThreadSafe(Control control, UIThreadDelegate code)
        {
            if (control == null)
                return;

            if (control.InvokeRequired)
            {
                try
                {
                    // Failures to queue are swallowed, so code may silently not run.
                    control.BeginInvoke(code);
                }
                catch { }
            }
            else
                code();
        }

        /// <summary>
        /// This method uses Invoke to invoke UIThread not BeginInvoke but won't throw any exception.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="code"></param>
        public static void UIThreadInvokeSafe(Control control, UIThreadDelegate code)
        {
            if (control == null)
                return;

            {
                try
                {
                    // Invoke is used even on the UI thread, where it runs code inline. Any
                    // exception, including one from code, is swallowed.
                    control.Invoke(code);
                }
                catch { }
            }
        }

    }
}
