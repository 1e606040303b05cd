using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components
{
    /// <summary>
    /// 弹出菜单: a borderless top-level form of menu items (ucMenuItem) that pops up beside the
    /// control it is shown for, shifted by RelativeLocation, and hides when the user taps
    /// elsewhere or an item (which hides its top-level form).
    /// </summary>
    public class ucMenu : Form
    {
        public ucMenu()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
            TopMost = true;
            BackColor = ThemesManager.Theme.MenuItemBackClr;
            Size = new Size(220, 260);
        }

        /// <summary>
        /// Set while a subclass places its items itself; the menu then runs no layout.
        /// </summary>
        public bool IsMenuItemsFixed { get; set; }

        /// <summary>
        /// Added to the position worked out from the anchor and the direction.
        /// </summary>
        public Point RelativeLocation { get; set; }

        /// <summary>
        /// Pops the menu up beside the anchor: below it for the downward directions, above it for
        /// the upward ones, to its left or right for the sideways ones, in the middle of the
        /// screen for Center; it is kept within the anchor's window (on the device, the screen).
        /// </summary>
        public virtual void Show(Control context, MenuPopupDirection popupDirection)
        {
            Rectangle anchor = context != null && context.Parent != null
                ? context.Parent.RectangleToScreen(context.Bounds)
                : new Rectangle(0, 0, ucBaseControl.NormalWidth, ucBaseControl.NormalHeight);
            Point p = PopupLocation(anchor, Size, popupDirection);
            p.Offset(RelativeLocation);
            Control window = context != null ? context.TopLevelControl : null;
            Rectangle screen = window != null ? window.Bounds : Screen.FromRectangle(anchor).Bounds;
            p.X = Math.Max(screen.Left, Math.Min(p.X, screen.Right - Width));
            p.Y = Math.Max(screen.Top, Math.Min(p.Y, screen.Bottom - Height));
            Location = p;
            Show();
            BringToFront();
            Activate();
        }

        internal static Point PopupLocation(Rectangle anchor, Size size, MenuPopupDirection direction)
        {
            switch (direction)
            {
                case MenuPopupDirection.BottomLeft:
                case MenuPopupDirection.Down:
                case MenuPopupDirection.TopToBottom:
                case MenuPopupDirection.OnBottomLeft:
                    return new Point(anchor.Left, anchor.Bottom);
                case MenuPopupDirection.BottomRight:
                case MenuPopupDirection.RightDown:
                    return new Point(anchor.Right - size.Width, anchor.Bottom);
                case MenuPopupDirection.TopLeft:
                case MenuPopupDirection.ABOVE:
                case MenuPopupDirection.BottomToTop:
                case MenuPopupDirection.PopUp:
                case MenuPopupDirection.Top:
                case MenuPopupDirection.UpLeft:
                    return new Point(anchor.Left, anchor.Top - size.Height);
                case MenuPopupDirection.TopRight:
                    return new Point(anchor.Right - size.Width, anchor.Top - size.Height);
                case MenuPopupDirection.LeftMiddle:
                case MenuPopupDirection.Left:
                    return new Point(anchor.Left - size.Width, anchor.Top + (anchor.Height - size.Height) / 2);
                case MenuPopupDirection.LeftBottom:
                    return new Point(anchor.Left - size.Width, anchor.Bottom - size.Height);
                case MenuPopupDirection.LeftTop:
                    return new Point(anchor.Left - size.Width, anchor.Top);
                case MenuPopupDirection.RightMiddle:
                    return new Point(anchor.Right, anchor.Top + (anchor.Height - size.Height) / 2);
                case MenuPopupDirection.RightBottom:
                    return new Point(anchor.Right, anchor.Bottom - size.Height);
                case MenuPopupDirection.RightTop:
                    return new Point(anchor.Right, anchor.Top);
                default:
                    return new Point((ucBaseControl.NormalWidth - size.Width) / 2, (ucBaseControl.NormalHeight - size.Height) / 2);
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (!IsMenuItemsFixed)
                base.OnLayout(levent);
        }

        /// <summary>
        /// A tap outside the menu activates another form: the menu hides.
        /// </summary>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            Hide();
        }
    }
}
