/*
 * Base form for screens that refresh when a symbol changes. InitializeComponent, run by the
 * protected constructor, creates the empty updateVariableList, sets a two-direction title bar and
 * hides the help button. It also sets a borderless 480 by 800 client area. Subclasses override
 * Update to react to an UpdateType and symbol ID, and SDCUpdateHelper sends calls into it through
 * the form's message loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SDCModule;

namespace VALBERA.SDCControls.Forms
{
    public class SDCBaseUpdateForm : SDCBaseForm
    {
        #region Define Any Events IY8i EOALks'U
        public delegate void MethodInvoker();
        public event StaleVariableMethodInvoker RegisterUpdateVariable = null;
        public event MethodInvoker UnregisterUpdateVariable = null;
        #endregion

        #region aoaks~[YHA:
        private void InitializeComponent()
        {
            this.updateVariableList = new List<IntPtr>();
            this.SuspendLayout();

            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.TWO_DIRECTION;
            this.sdcToolBar.ButtonHelp.Enabled = false;
            this.sdcToolBar.ButtonHelp.Visible = false;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.ClientSize = new Size(480, 800);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SDCBaseUpdateForm";
            this.ResumeLayout(false);
        }
        #endregion

        #region Private Variables IY8iDUR
        /// <summary>
        /// This is null until InitializeComponent gives it a new empty list, so it is non-null once
        /// the constructor has run.
        /// </summary>
        protected List<IntPtr> updateVariableList = null;
        #endregion

        #region Constructors AN'YXD*eg
        protected SDCBaseUpdateForm()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Methods U'_Yo
        /// <summary>
        /// A call from another thread is queued with BeginInvoke and returns at once. A call on the
        /// UI thread goes through Invoke and has run Update before it returns. Either way the
        /// method returns false, not Update's result.
        /// </summary>
        protected bool SDCUpdateHelper(UpdateType updateType, int symbolID)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    Update(updateType, symbolID);
                }));
            }
            else
            {
                Invoke(new MethodInvoker(() =>
                {
                    Update(updateType, symbolID);
                }));
            }

            return false;
        }

        #region Virtual Methods UHb9ek9'KUkR
        /// <summary>
        /// The default ignores the update and returns false.
        /// </summary>
        protected virtual bool Update(UpdateType updateType, int symbolID)
        {
            return false;
        }
        #endregion

        #endregion

        #region Protected Methods Y_ErSLUHVcg
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
