using System;
using System.Drawing;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Page indicator that fits its page count: up to five pages it shows the dots of
    /// ucPageIndicator (a tap on a dot changes the page, IndicatorPageChangeHander), above that a
    /// "page/pages" button (OnBtnPageTapped, for the screen to ask for a page number).
    /// </summary>
    public class ucAutoPageIndicator : ucBaseControl
    {
        private const int MaxDots = 5;

        private readonly ucPageIndicator indicator = new ucPageIndicator();
        private readonly ucLabel btnPage = new ucLabel();

        public event EventHandler OnBtnPageTapped;

        /// <summary>
        /// Called when a dot selects another page.
        /// </summary>
        public ucPageIndicator.OnPageIndexChangedHandler IndicatorPageChangeHander = null;

        public ucAutoPageIndicator()
        {
            indicator.OnPageIndexChanged = indicator_OnPageIndexChanged;
            btnPage.Font = new Font("Lucida Sans Unicode", 16, FontStyle.Regular);
            btnPage.Alignment = Alignment.MiddleCenter;
            btnPage.Transparent = true;
            btnPage.Tapped += btnPage_Tapped;
            Controls.Add(indicator);
            Controls.Add(btnPage);
            Size = new Size(indicator.Width, indicator.Height);
            UpdateView();
        }

        public int TotalPageNo
        {
            get { return indicator.TotalPageNo; }
            set
            {
                indicator.TotalPageNo = value;
                UpdateView();
            }
        }

        public int SelectedPageIndex
        {
            get { return indicator.SelectedPageIndex; }
            set
            {
                indicator.SelectedPageIndex = value;
                UpdateView();
            }
        }

        private void indicator_OnPageIndexChanged(int currentPageIndex, int count)
        {
            UpdateView();
            if (IndicatorPageChangeHander != null)
                IndicatorPageChangeHander(currentPageIndex, count);
        }

        private void btnPage_Tapped(object sender, EventArgs e)
        {
            EventHandler handler = OnBtnPageTapped;
            if (handler != null)
                handler(this, e);
        }

        private void UpdateView()
        {
            bool dots = indicator.TotalPageNo <= MaxDots;
            indicator.Visible = dots;
            btnPage.Visible = !dots;
            btnPage.Text = string.Format("{0}/{1}", indicator.SelectedPageIndex + 1, indicator.TotalPageNo);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            indicator.Location = new Point((Width - indicator.Width) / 2, (Height - indicator.Height) / 2);
            btnPage.Bounds = ClientRectangle;
        }

        protected override void OnParentBackColorChanged(EventArgs e)
        {
            base.OnParentBackColorChanged(e);
            if (Parent != null)
                BackColor = Parent.BackColor;
        }
    }
}
