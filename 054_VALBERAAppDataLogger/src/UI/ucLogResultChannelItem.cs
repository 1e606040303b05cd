/*
 * A tile that shows one channel's summary for a logged run: an image, a title and five
 * caption/value pairs for max, min, average, peak-to-peak and standard deviation. The constructor
 * paints every label in the theme's box color and sets the fixed captions. Callers then supply
 * only the values, through SetValue, and a text color, through ValueTextClr. Taps are ignored
 * while the control is locked.
 */
using System;
using VALBERA.Windows.Forms;
using SelreFen.OS;
using System.Drawing;
using VALBERA.Resources;
using VALBERA.Windows;

namespace VALBERA.App.DataLogger.UI
{
    public partial class ucLogResultChannelItem : ucUserControl
    {
        public ucLogResultChannelItem()
        {
            InitializeComponent();

            this.Border = false;

            this.BackColor = ThemesManager.Theme.LabelBoxBackColor;
            lblTitle.BackColor = ThemesManager.Theme.LabelBoxBackColor;
            lblMaxValue.BackColor = ThemesManager.Theme.LabelBoxBackColor;
            lblMinValue.BackColor = ThemesManager.Theme.LabelBoxBackColor;
            lblAVGValue.BackColor = ThemesManager.Theme.LabelBoxBackColor;
            lblPPValue.BackColor = ThemesManager.Theme.LabelBoxBackColor;
            lblStdValue.BackColor = ThemesManager.Theme.LabelBoxBackColor;

            // These captions stay fixed, and the per-run numbers go into each label's SecondText
            // through SetValue.
            lblMaxValue.Text = "Max";
            lblMinValue.Text = "Min";
            lblAVGValue.Text = "Avg";
            lblPPValue.Text = "P-P";
            lblStdValue.Text = "σ";

            // Replaces the designer font on the title with a larger bold one.
            lblTitle.Font= new Font("Arial", 20, FontStyle.Bold);
        }

        #region 属性

        private Image _Img;
        /// <summary>
        /// The getter returns the image label's current image rather than the stored field.
        /// </summary>
        public Image Img
        {
            get
            {
                return lblItemImg.Image;
            }
            set
            {
                _Img = value;
                lblItemImg.Image = value;
            }
        }

        /// <summary>
        /// Starts as Color.Empty, and each set recolors the title and all five value labels
        /// together.
        /// </summary>
        private Color _valueTextClr = Color.Empty;
        public Color ValueTextClr
        {
            get { return _valueTextClr; }
            set
            {
                _valueTextClr = value;
                SetViewColor();
            }
        }
        #endregion

        #region Event
        protected override void OnTap(EventArgs e)
        {
            // While locked, a tap gets neither the touch sound nor the base tap handling.
            if (!Locked)
            {
                Utils.TouchingSound();
                base.OnTap(e);
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Values arrive as ready-made text, so formatting the numbers is the caller's job, and the
        /// title replaces the label text while the rest fill the second text beside each caption.
        /// </summary>
        public void SetValue(string title, string max, string min, string avg, string pp, string standardDeviationText)
        {
            lblTitle.Text = title;
            lblMaxValue.SecondText = max;
            lblMinValue.SecondText = min;
            lblAVGValue.SecondText = avg;
            lblPPValue.SecondText = pp;
            lblStdValue.SecondText = standardDeviationText;
        }

        private void SetViewColor()
        {
            lblTitle.ForeColor = _valueTextClr;
            lblMaxValue.ForeColor = _valueTextClr;
            lblMinValue.ForeColor = _valueTextClr;
            lblAVGValue.ForeColor = _valueTextClr;
            lblPPValue.ForeColor = _valueTextClr;
            lblStdValue.ForeColor = _valueTextClr;
          
        }
        #endregion
    }
}
