using System;

using VALBERA.Windows.Forms;

namespace VALBERA.Windows
{
    /// <summary>
    /// The screen lock: while Locked, the touch controls of the open screens are locked. Locking
    /// is only possible while Enabled (the home screen enables it).
    /// </summary>
    public class ScreenLocker
    {
        private static readonly ScreenLocker entity = new ScreenLocker();

        public static ScreenLocker Entity
        {
            get { return entity; }
        }

        private ScreenLocker()
        {
        }

        /// <summary>
        /// Shown when a locked control is touched while the screen is locked.
        /// </summary>
        public Action OnScreentLockPrompt = null;

        public bool Enabled { get; set; }

        private bool locked = false;
        public bool Locked
        {
            get { return locked; }
            set
            {
                if (value && !Enabled)
                    return;
                locked = value;
                lock (ucForm.FormListLocker)
                {
                    foreach (ucForm form in ucForm.ucFormList)
                        Utils.LockControls(form, locked);
                }
            }
        }
    }
}
