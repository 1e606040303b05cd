using System;
using System.IO;
using System.Windows.Forms;

using VALBERA.Windows.Forms;

namespace VALBERA.Windows
{
    /// <summary>
    /// What every touch control shares: the touch sounds, whether touches are taken at all (not
    /// while the instrument sleeps), and the screen-lock check on a click.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Played on a tap; the program sets it to the instrument's click sound.
        /// </summary>
        public static Action TouchingAction = null;

        /// <summary>
        /// Played for a prompt; the program sets it to the instrument's prompt sound.
        /// </summary>
        public static Action PromptAction = null;

        /// <summary>
        /// False while the instrument sleeps: presses make no gestures.
        /// </summary>
        public static bool TouchEnabled = true;

        /// <summary>
        /// When false, the next button message is swallowed (and the flag set again).
        /// </summary>
        public static bool ClickEnabled = true;

        /// <summary>
        /// True while a split screen's parent is disabled: button messages are dropped.
        /// </summary>
        public static bool SplashParentUnEnable = false;

        /// <summary>
        /// The folder of the program.
        /// </summary>
        public static string StartupPath
        {
            get { return Path.GetDirectoryName(typeof(Utils).Assembly.Location); }
        }

        public static void TouchingSound()
        {
            Action action = TouchingAction;
            if (action != null)
                action();
        }

        public static void PromptSound()
        {
            Action action = PromptAction;
            if (action != null)
                action();
        }

        /// <summary>
        /// Whether a click on a control is swallowed: it is while the control is locked, and the
        /// screen locker's prompt is shown when the screen is locked.
        /// </summary>
        public static bool IsClickEventHandled(bool locked)
        {
            if (!locked)
                return false;
            ScreenLocker locker = ScreenLocker.Entity;
            if (locker.Locked && locker.OnScreentLockPrompt != null)
                locker.OnScreentLockPrompt();
            return true;
        }

        /// <summary>
        /// Locks or unlocks every touch control on a form.
        /// </summary>
        public static void LockControls(Control parent, bool locked)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is ucBaseControl)
                    ((ucBaseControl)control).Locked = locked;
                else if (control is ucUserControl)
                    ((ucUserControl)control).Locked = locked;
                else if (control is ucPanel)
                    ((ucPanel)control).Locked = locked;
                LockControls(control, locked);
            }
        }

        /// <summary>
        /// Taps the touch control with the given window handle, as the keypad's Enter does.
        /// </summary>
        public static void OnTouch(IntPtr handle)
        {
            ucBaseControl control = Control.FromHandle(handle) as ucBaseControl;
            if (control != null)
                control.Touch();
        }
    }
}
