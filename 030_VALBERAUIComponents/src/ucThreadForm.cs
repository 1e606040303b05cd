using System;
using System.Collections.Generic;

using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components
{
    /// <summary>
    /// A screen that may be opened from the SDC program as well as the instrument's own screens.
    /// While the SDC program runs (its hooks OnSDCucFormActivated/OnSDCucFormClosing are set),
    /// the screen is kept in SDCFormList and reports to those hooks; otherwise it is a ucForm.
    /// </summary>
    public class ucThreadForm : ucForm
    {
        /// <summary>
        /// The open screens of the SDC program, oldest first.
        /// </summary>
        public static List<ucForm> SDCFormList = new List<ucForm>();

        private readonly bool sdcForm = ucForm.OnSDCucFormActivated != null;

        protected override List<ucForm> FormList
        {
            get { return sdcForm ? SDCFormList : base.FormList; }
        }

        protected override Action<ucForm> ActivatedHook
        {
            get { return sdcForm ? OnSDCucFormActivated : base.ActivatedHook; }
        }

        protected override Action ClosingHook
        {
            get { return sdcForm ? OnSDCucFormClosing : base.ClosingHook; }
        }
    }
}
