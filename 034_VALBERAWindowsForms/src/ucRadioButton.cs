using System;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A label that is one of a group: a tap checks it and unchecks the other radio buttons of
    /// the same parent, raising CheckedChanged on each one that changes. A checked button shows
    /// ActiveImage and CheckedBackColor.
    /// </summary>
    public class ucRadioButton : ucLabel
    {
        public event EventHandler CheckedChanged;

        private bool isChecked = false;
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                if (value && Parent != null)
                {
                    foreach (Control control in Parent.Controls)
                    {
                        ucRadioButton other = control as ucRadioButton;
                        if (other != null && other != this)
                            other.Checked = false;
                    }
                }
                Invalidate();
                EventHandler handler = CheckedChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Background while checked; Color.Empty keeps BackColor.
        /// </summary>
        public Color CheckedBackColor { get; set; } = Color.Empty;

        /// <summary>
        /// Draws the image with the theme's key colour transparent.
        /// </summary>
        public bool IsImageTransparent
        {
            get { return IsDefaultColorKey; }
            set { IsDefaultColorKey = value; }
        }

        public new bool Active
        {
            get { return base.Active; }
            set { base.Active = value; }
        }

        protected override void OnTap(GestureEventArgs e)
        {
            if (Locked || !Enabled)
                return;
            Checked = true;
            Utils.TouchingSound();
            if (TappedEvent != null)
                TappedEvent(this, e);
        }

        protected override Image CurrentImage
        {
            get { return isChecked && ActiveImage != null ? ActiveImage : base.CurrentImage; }
        }

        protected override Color CurrentBackColor
        {
            get { return isChecked && CheckedBackColor != Color.Empty ? CheckedBackColor : base.CurrentBackColor; }
        }
    }
}
