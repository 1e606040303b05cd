using System;
using System.Drawing;

using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A list row with an on/off switch: the head text (followed by _Colon) on the left, the
    /// switch image on the right; a tap turns it over and raises OnOptionsSelectedChanged.
    /// </summary>
    public class ucLabelSwitch : ucListItem
    {
        public event OnOptionsSelectedChangedHandler OnOptionsSelectedChanged;

        /// <summary>
        /// Written after the head text; null writes nothing.
        /// </summary>
        public string _Colon = ":";

        public bool IsShowColon { get; set; } = true;

        /// <summary>
        /// Left edge of the switch; 0 puts it at the right end.
        /// </summary>
        public int OptionsPaddingLeft { get; set; }

        public bool TopBorder { get; set; }

        /// <summary>
        /// Where the switch sits in the part of the row right of OptionsPaddingLeft.
        /// </summary>
        public Alignment Alignment { get; set; } = Alignment.MiddleLeft;

        public bool BottomBorder
        {
            get { return Border; }
            set { Border = value; }
        }

        private bool switchOn = false;
        /// <summary>
        /// Setting it does not raise OnOptionsSelectedChanged.
        /// </summary>
        public bool SwitchOn
        {
            get { return switchOn; }
            set { switchOn = value; Invalidate(); }
        }

        protected override void OnTap(GestureEventArgs e)
        {
            if (Locked || !Enabled)
                return;
            SwitchOn = !switchOn;
            base.OnTap(e);
            OnOptionsSelectedChangedHandler handler = OnOptionsSelectedChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected override string HeadDisplayText
        {
            get
            {
                string head = base.HeadDisplayText;
                return IsShowColon && _Colon != null && !string.IsNullOrEmpty(head) ? head + _Colon : head;
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            Image image = Locked ? (switchOn ? ImagesManager.Control.On_Readonly : ImagesManager.Control.Off_Readonly)
                                 : (switchOn ? ImagesManager.Control.On : ImagesManager.Control.Off);
            int left = OptionsPaddingLeft > 0 ? OptionsPaddingLeft : Width - image.Width - 10;
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, image, new Rectangle(left, 0, Width - left, Height), Alignment);
            if (TopBorder)
            {
                using (Pen pen = new Pen(BorderColor, BorderWidth))
                    e.Graphics.DrawLine(pen, 0, 0, Width, 0);
            }
        }
    }
}
