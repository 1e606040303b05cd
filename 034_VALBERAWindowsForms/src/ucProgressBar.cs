using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    public delegate void ProgressBarValueChangedEventHandler(float value);

    /// <summary>
    /// A progress bar: the part of ProgressBarSolid (or the accent colour) that Value fills of
    /// [Minimum, Maximum] over ProgressBar (or the back colour), with the value as DisplayFormat
    /// says when IsShowValue. With CanProgressBarClick a tap or a drag sets the value.
    /// ProgressBarValueChanged is raised on every change of Value.
    /// </summary>
    public class ucProgressBar : ucBaseControl
    {
        public event ProgressBarValueChangedEventHandler ProgressBarValueChanged;

        public ucProgressBar()
        {
            BackColor = ThemesManager.Theme.WorkspaceBackClr;
            textColor = ThemesManager.Theme.ProgressBarTextClr;
            Font = new Font("Lucida Sans Unicode", 12, FontStyle.Regular);
        }

        #region Properties

        private double minimum = 0;
        public double Minimum
        {
            get { return minimum; }
            set { minimum = value; Invalidate(); }
        }

        private double maximum = 100;
        public double Maximum
        {
            get { return maximum; }
            set { maximum = value; Invalidate(); }
        }

        private double value_ = 0;
        /// <summary>
        /// Kept within [Minimum, Maximum].
        /// </summary>
        public double Value
        {
            get { return value_; }
            set
            {
                double v = Math.Max(minimum, Math.Min(maximum, value));
                if (v != value_)
                {
                    value_ = v;
                    Invalidate();
                    ProgressBarValueChangedEventHandler handler = ProgressBarValueChanged;
                    if (handler != null)
                        handler((float)v);
                }
            }
        }

        private DisplayFormat displayFormat = DisplayFormat.Value;
        public DisplayFormat DisplayFormat
        {
            get { return displayFormat; }
            set { displayFormat = value; Invalidate(); }
        }

        private bool isShowValue = true;
        public bool IsShowValue
        {
            get { return isShowValue; }
            set { isShowValue = value; Invalidate(); }
        }

        private Image progressBar = null;
        /// <summary>
        /// The empty bar.
        /// </summary>
        public Image ProgressBar
        {
            get { return progressBar; }
            set { progressBar = value; Invalidate(); }
        }

        private Image progressBarSolid = null;
        /// <summary>
        /// The full bar, of which the part up to Value is shown.
        /// </summary>
        public Image ProgressBarSolid
        {
            get { return progressBarSolid; }
            set { progressBarSolid = value; Invalidate(); }
        }

        private bool transParent = false;
        public bool TransParent
        {
            get { return transParent; }
            set { transParent = value; Invalidate(); }
        }

        private Color transParentColor = Color.Empty;
        /// <summary>
        /// The colour shown around the bar when TransParent; empty shows the parent.
        /// </summary>
        public Color TransParentColor
        {
            get { return transParentColor; }
            set { transParentColor = value; Invalidate(); }
        }

        private Color textColor;
        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; Invalidate(); }
        }

        /// <summary>
        /// Lets a tap or a drag on the bar set the value.
        /// </summary>
        public bool CanProgressBarClick { get; set; }

        private double Fraction
        {
            get { return maximum > minimum ? (value_ - minimum) / (maximum - minimum) : 0; }
        }

        /// <summary>
        /// The value as DisplayFormat shows it.
        /// </summary>
        private string ValueText
        {
            get
            {
                int percent = (int)Math.Round(Fraction * 100);
                switch (displayFormat)
                {
                    case DisplayFormat.Percent:
                    case DisplayFormat.Percentage:
                    case DisplayFormat.RealTimePercentage:
                        return percent + "%";
                    case DisplayFormat.PercentValue:
                        return string.Format("{0}% ({1})", percent, value_);
                    default:
                        return value_.ToString();
                }
            }
        }

        #endregion

        private void SetValueAt(int x)
        {
            if (Width > 0)
                Value = minimum + (maximum - minimum) * Math.Max(0, Math.Min(x, Width)) / Width;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (CanProgressBarClick && Enabled && !Locked && e.Button == MouseButtons.Left)
                SetValueAt(e.X);
        }

        protected override void OnTap(GestureEventArgs e)
        {
            if (CanProgressBarClick && Enabled && !Locked)
            {
                Utils.TouchingSound();
                SetValueAt(e.X);
            }
            base.OnTap(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Width <= 0 || Height <= 0)
                return;
            using (Bitmap bitmap = new Bitmap(Width, Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    if (!transParent)
                        g.Clear(BackColor);
                    else if (!transParentColor.IsEmpty)
                        g.Clear(transParentColor);
                    else
                        GraphicsHelper.DrawBackground(g, this);

                    int filled = (int)(Width * Fraction);
                    if (progressBar != null)
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, progressBar, ClientRectangle, new Rectangle(0, 0, progressBar.Width, progressBar.Height));
                    else if (!transParent)
                        using (SolidBrush brush = new SolidBrush(ThemesManager.Theme.LightLineClr))
                            g.FillRectangle(brush, ClientRectangle);
                    if (filled > 0)
                    {
                        if (progressBarSolid != null)
                        {
                            int srcWidth = (int)(progressBarSolid.Width * Fraction);
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, progressBarSolid, new Rectangle(0, 0, filled, Height), new Rectangle(0, 0, Math.Max(1, srcWidth), progressBarSolid.Height));
                        }
                        else
                            using (SolidBrush brush = new SolidBrush(ThemesManager.Theme.ProgressBarForeClr))
                                g.FillRectangle(brush, 0, 0, filled, Height);
                    }
                    if (isShowValue)
                        GraphicsHelper.DrawString(g, ValueText, Font, textColor, ClientRectangle, Alignment.MiddleCenter, true);
                }
                e.Graphics.DrawImage(bitmap, 0, 0);
            }
        }
    }
}
