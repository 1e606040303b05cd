using System;
using System.Drawing;

using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.Components
{
    /// <summary>
    /// ucNumericSmallInputBox with a fetch button at its right, shown in the modes that have a
    /// reference; the screen answers OnBtnFetchTapped by putting the reference's reading in Value.
    /// </summary>
    public class ucFetchNumericSmallBox : ucNumericSmallInputBox
    {
        private const int ButtonWidth = 120;

        public event EventHandler OnBtnFetchTapped;

        private ucButton btnFetch;

        public ucFetchNumericSmallBox()
        {
            btnFetch = new ucButton();
            btnFetch.Text = StringsManager.GetString("Fetch");
            btnFetch.Tapped += new EventHandler(btnFetch_Tapped);
            Controls.Add(btnFetch);
            LayoutItems();
        }

        protected override void LayoutItems()
        {
            if (btnFetch == null)
            {
                base.LayoutItems();
                return;
            }
            btnFetch.Visible = CanFetch;
            int valueWidth = CanFetch ? Width - ButtonWidth : Width;
            lblValue.Bounds = new Rectangle(0, 0, valueWidth, Height);
            btnFetch.Bounds = new Rectangle(valueWidth, 10, ButtonWidth - 10, Math.Max(0, Height - 20));
        }

        private void btnFetch_Tapped(object sender, EventArgs e)
        {
            if (OnBtnFetchTapped != null)
            {
                OnBtnFetchTapped(this, e);
            }
        }
    }
}
