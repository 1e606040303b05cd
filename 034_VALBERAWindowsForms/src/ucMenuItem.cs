/*
 * Renders a themed, touch-driven menu entry with an icon and a caption in one of three layouts,
 * and reports taps through the ClickedHandler delegate. Mouse press and release toggle Active,
 * whose setter repaints only on change, so a held item shows ActiveBackColor and ActiveImage. A
 * tap plays a sound, calls the handler, hides the top-level control and clears Active. OnPaint
 * builds each frame off-screen in a fixed order (background and corners, icon, border, auto-fitted
 * caption, selection outline) and then copies it out once. The ShouldSerialize methods limit
 * designer output to values that differ from their defaults.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SelreFen.OS;
using VALBERA.Resources;

using SelreFen.IO;
using VALBERA.Windows.Drawing;

namespace VALBERA.Windows.Forms
{
    public class ucMenuItem : ucBaseControl
    {

        /// <summary>
        /// Theme colors are read once, here and in the field initializers. Color is a value type,
        /// so items already built keep their colors if the theme changes later. ShouldSerializeFont
        /// compares against this same font.
        /// </summary>
        public ucMenuItem()
        {
            this.BackColor = ThemesManager.Theme.MenuItemBackClr;
            this.ForeColor = ThemesManager.Theme.MainMenuItemTextClr;
            this.Font = new Font("Lucida Sans Unicode", 16, FontStyle.Bold);
        }

        #region Properties

        /// <summary>
        /// When true, icons are drawn through GraphicsHelper.DrawImageWithDefaultColorKey at a
        /// computed point. When false, they go through GraphicsHelper.DrawImage into a rectangle
        /// the size of the image.
        /// </summary>
        private bool isDefaultColorKey = false;

        public bool IsDefaultColorKey
        {
            get
            {
                return isDefaultColorKey;
            }
            set
            {
                isDefaultColorKey = value;
            }
        }

        /// <summary>
        /// Icon shown in the idle and disabled states. In ImageRightText layout the caption starts
        /// after its width, with 32 assumed when it is null. In ImageTopText layout the caption
        /// starts below its height.
        /// </summary>
        private Image image = null;
        public Image Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
            }
        }

        /// <summary>
        /// Icon drawn instead of Image while Active or Focused; when it is null, the pressed state
        /// shows no icon at all.
        /// </summary>
        private Image activeImage = null;
        public Image ActiveImage
        {
            get
            {
                return activeImage;
            }
            set
            {
                activeImage = value;
            }
        }
        /// <summary>
        /// The designer writes Image only when one is assigned.
        /// </summary>
        private bool ShouldSerializeImage()
        {
            return !(image == null);
        }

        /// <summary>
        /// Pressed state, set by OnMouseDown and cleared by OnMouseUp and OnTap. The setter
        /// repaints only when the value changes, so assigning the same value again costs nothing.
        /// </summary>
        private bool active = false;
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                if (active != value)
                {
                    active = value;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// Background for both the Active and Focused states, taken from the theme when the item is
        /// created.
        /// </summary>
        private Color _activeBackColor = ThemesManager.Theme.MainMenuActiveBackClr;
        public Color ActiveBackColor
        {
            get
            {
                return _activeBackColor;
            }
            set
            {
                _activeBackColor = value;
            }
        }
        /// <summary>
        /// Active is written by the designer only when true, its default being false.
        /// </summary>
        private bool ShouldSerializeActive()
        {
            return active;
        }


        /// <summary>
        /// Font is written only when its name, size or style differs from the constructor's Lucida
        /// Sans Unicode, 16, bold. For example, the same face at 14 pt is written.
        /// </summary>
        private bool ShouldSerializeFont()
        {
            return !Font.Name.Equals("Lucida Sans Unicode") || Font.Size != 16 || Font.Style != FontStyle.Bold;
        }

        /// <summary>
        /// Flag whether auto adjustment font for text of the control.
        /// </summary>
        private bool autoAdjustmentFont = true;
        /// <summary>
        /// The field starts as true and the attribute says true, and
        /// ShouldSerializeAutoAdjustmentFont writes the value only when it is false.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool AutoAdjustmentFont
        {
            get { return autoAdjustmentFont; }
            set { autoAdjustmentFont = value; }
        }
        private bool ShouldSerializeAutoAdjustmentFont()
        {
            return !autoAdjustmentFont;
        }

        private bool focused = false;
        /// <summary>
        /// Focus highlight, painted exactly like Active with ActiveBackColor, ForeColor and
        /// ActiveImage; as with Active, the setter repaints only on change.
        /// </summary>
        public bool Focused
        {
            get
            {
                return focused;
            }
            set
            {
                if (focused != value)
                {
                    focused = value;
                    Refresh();
                }
            }
        }
        private bool ShouldSerializeFocused()
        {
            return focused;
        }

        #region Click
        /// <summary>
        /// Handlers added or removed through this declaration are ignored by the empty accessors;
        /// OnTap reports taps through ClickedHandler instead.
        /// </summary>
        private event EventHandler Click
        {
            add
            {
            }
            remove
            {
            }
        }

        private EventHandler _clickedHandler = null;
        /// <summary>
        /// Single delegate that OnTap invokes with this item and EventArgs.Empty. Assigning it
        /// replaces any earlier handler, and with null a tap only hides the top-level control.
        /// </summary>
        public EventHandler ClickedHandler
        {
            get 
            { 
                return _clickedHandler; 
            }
            set
            {
                _clickedHandler = value;
            }
        }

        #endregion Click

        protected Color borderColor = ThemesManager.Theme.MenuSeparateLineClr;
        /// <summary>
        /// Setting BorderColor also overwrites LeftBorderColor, so set LeftBorderColor afterwards
        /// to give the left edge its own color. BorderColor also colors the dashed design-time
        /// outline.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
                leftborderColor = value;
            }
        }

        protected Color leftborderColor = ThemesManager.Theme.MenuSeparateLineClr;
        public Color LeftBorderColor
        {
            get
            {
                return leftborderColor;
            }
            set
            {
                leftborderColor = value;
            }
        }

        /// <summary>
        /// Enables the side lines chosen by TopBorder, LeftBorder, DownBorder and RightBorder. It
        /// has no effect in design mode, where the dashed outline is drawn instead.
        /// </summary>
        private bool border = false;
        public bool Border
        {
            get
            {
                return border;
            }
            set
            {
                border = value;
            }
        }
        /// <summary>
        /// Side flags read only when Border is true; they are plain fields, so changing them does
        /// not repaint the item.
        /// </summary>
        public bool TopBorder = false;
        public bool LeftBorder = false;
        public bool DownBorder = false;
        public bool RightBorder = false;

        /// <summary>
        /// Turns on the rounded background. The four corner flags then choose which corners stay
        /// rounded, because each corner whose flag is false is filled back to square.
        /// </summary>
        private bool round = false;
        public bool Round
        {
            get
            {
                return round;
            }
            set
            {
                round = value;
            }
        }
        private bool ShouldSerializeRound()
        {
            return round;
        }

        private bool topLeftRound = false;
        public bool TopLeftRound
        {
            get
            {
                return topLeftRound;
            }
            set
            {
                topLeftRound = value;
            }
        }
        /// <summary>
        /// These corner serializers return the flag, so a corner is written only
        /// when it is true, which differs from its default.
        /// </summary>
        private bool ShouldSerializeTopLeftRound()
        {
            return topLeftRound;
        }

        private bool topRightRound = false;
        public bool TopRightRound
        {
            get
            {
                return topRightRound;
            }
            set
            {
                topRightRound = value;
            }
        }
        private bool ShouldSerializeTopRightRound()
        {
            return topRightRound;
        }

        private bool bottomLeftRound = false;
        public bool BottomLeftRound
        {
            get
            {
                return bottomLeftRound;
            }
            set
            {
                bottomLeftRound = value;
            }
        }
        private bool ShouldSerializeBottomLeftRound()
        {
            return bottomLeftRound;
        }

        private bool bottomRightRound = false;
        public bool BottomRightRound
        {
            get
            {
                return bottomRightRound;
            }
            set
            {
                bottomRightRound = value;
            }
        }
        private bool ShouldSerializeBottomRightRound()
        {
            return bottomRightRound;
        }
        #endregion
        /// <summary>
        /// Sets icon placement and caption area in OnPaint; the default puts the icon at the left
        /// with the text to its right. Any value other than the three handled leaves both icon and
        /// caption undrawn.
        /// </summary>
        TextImageLayout layout = TextImageLayout.ImageRightText;
        public virtual TextImageLayout Layout
        {
            get
            {
                return layout;
            }
            set
            {
                layout = value;
            }
        }

        /// <summary>
        /// Drops the reference to Image when disposing; the Image object itself is not disposed
        /// here, and ActiveImage is left as it is.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                image = null;
            }
            base.Dispose(disposing);
        }
        #region events
        #region Mouse event
        /// <summary>
        /// While disabled or Locked the press is swallowed entirely, base handler included.
        /// Otherwise Active repaints the item as pressed before base processing runs.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (this.Enabled && !Locked)
            {
                Active = true;
                base.OnMouseDown(e);
            }
        }
        /// <summary>
        /// Clears the pressed look on release, under the same Enabled and Locked guard as
        /// OnMouseDown.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.Enabled && !Locked)
            {
                Active = false;
                base.OnMouseUp(e);
            }
        }
        #endregion

        #endregion


        /// <summary>
        /// Order matters: the handler runs while the top-level control is still shown, then that
        /// control is hidden and Active is reset. Locked suppresses all of it, including the sound,
        /// and Enabled is not checked here.
        /// </summary>
        protected override void OnTap(GestureEventArgs e)
        {
            if (!Locked)
            {
                Utils.TouchingSound();
                if (ClickedHandler != null)
                {
                    ClickedHandler(this, EventArgs.Empty);
                }
                if (this.TopLevelControl != null) this.TopLevelControl.Hide();
                Active = false;
            }
        }

        /// <summary>
        /// Draws everything onto an off-screen bitmap the size of the control and copies it to the
        /// screen in one DrawImage call. Because OnPaintBackground is empty, nothing is painted
        /// underneath first.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bitmap = new Bitmap(Width, Height);
            Graphics surface = Graphics.FromImage(bitmap);

            Region r = new Region(ClientRectangle);
            surface.Clip = r;
            // Color.Empty has zero alpha, so the bitmap starts fully transparent; each state
            // branch then clears it again to its own background.
            Color clear = Color.Empty;
            Color clearText = Color.Empty;
            surface.Clear(clear);
            Color c;

            if (Enabled)
            {
                // Active and Focused look identical, since both take ActiveBackColor, ForeColor
                // and ActiveImage.
                if (Active || Focused)
                {
                    if (Active)
                    {
                        clear = ActiveBackColor;
                        clearText = ForeColor;
                    }
                    else
                    {
                        clear = ActiveBackColor;
                        clearText = ForeColor;
                    }
                    surface.Clear(clear);

                    // For a rounded background the area is first cleared to the parent's color so
                    // the cut-off corners blend in. RoundRect then draws the rounded shape using
                    // FormBackColor and c.
                    if (Round)
                    {
                        surface.Clear(Parent.BackColor);
                        c = clear;
                        SelreFen.OS.Native.RoundRect(surface, System.Drawing.Drawing2D.DashStyle.Solid, 1, ThemesManager.Theme.FormBackColor, c, new Rectangle(0, 0, Width, Height), 8, 8);
                        SolidBrush cb = new SolidBrush(c);

                        // Each fill is (Width-4) x (Height-4) anchored at one corner, so it
                        // squares that corner and leaves the opposite corners rounded. For
                        // example, at Width 120 and Height 40 the top-left fill spans x 0 to 116
                        // and y 0 to 36.
                        if (!TopLeftRound) surface.FillRectangle(cb, 0, 0, this.Width - 4, this.Height - 4);
                        if (!TopRightRound) surface.FillRectangle(cb, 4, 0, this.Width - 4, this.Height - 4);
                        if (!BottomLeftRound) surface.FillRectangle(cb, 0, 4, this.Width - 4, this.Height - 4);
                        if (!BottomRightRound) surface.FillRectangle(cb, 4, 4, this.Width - 4, this.Height - 4);

                        cb.Dispose();
                    }

                    // Icon position follows Layout. None centers the icon, ImageRightText puts it
                    // 4 px from the left and centers it vertically, and ImageTopText centers it
                    // horizontally 4 px from the top.
                    if (ActiveImage != null)
                    {
                        if (IsDefaultColorKey)
                        {
                            if (Layout == TextImageLayout.None)
                            {
                                GraphicsHelper.DrawImageWithDefaultColorKey(surface, ActiveImage, (this.Width - this.Image.Width) / 2, (this.Height - this.Image.Height) / 2);
                            }
                            else if (Layout == TextImageLayout.ImageRightText)
                            {
                                GraphicsHelper.DrawImageWithDefaultColorKey(surface, ActiveImage, 4, (this.Height - this.Image.Height) / 2);
                            }
                            else if (Layout == TextImageLayout.ImageTopText)
                            {
                                GraphicsHelper.DrawImageWithDefaultColorKey(surface, ActiveImage, (this.Width - this.Image.Width) / 2, 4);
                            }
                        }
                        else
                        {
                            if (Layout == TextImageLayout.None)
                            {
                                GraphicsHelper.DrawImage(surface, ActiveImage, new Rectangle((this.Width - this.Image.Width) / 2, (this.Height - this.Image.Height) / 2, ActiveImage.Width, ActiveImage.Height), Alignment.MiddleCenter);
                            }
                            else if (Layout == TextImageLayout.ImageRightText)
                            {
                                GraphicsHelper.DrawImage(surface, ActiveImage, new Rectangle(4, (this.Height - this.Image.Height) / 2, ActiveImage.Width, ActiveImage.Height), Alignment.MiddleCenter);
                            }
                            else if (Layout == TextImageLayout.ImageTopText)
                            {
                                GraphicsHelper.DrawImage(surface, ActiveImage, new Rectangle((this.Width - this.Image.Width) / 2, 4, ActiveImage.Width, ActiveImage.Height), Alignment.MiddleCenter);
                            }
                        }
                    }
                }
                else
                {
                    // Idle state: the normal BackColor and Image are used, with the same
                    // rounded-corner handling as the pressed state.
                    clear = BackColor;
                    clearText = ForeColor;
                    surface.Clear(clear);

                    if (Round)
                    {
                        surface.Clear(Parent.BackColor);
                        c = clear;
                        SelreFen.OS.Native.RoundRect(surface, System.Drawing.Drawing2D.DashStyle.Solid, 1, ThemesManager.Theme.FormBackColor, c, new Rectangle(0, 0, Width, Height), 8, 8);
                        SolidBrush cb = new SolidBrush(c);

                        if (!TopLeftRound) surface.FillRectangle(cb, 0, 0, this.Width - 4, this.Height - 4);
                        if (!TopRightRound) surface.FillRectangle(cb, 4, 0, this.Width - 4, this.Height - 4);
                        if (!BottomLeftRound) surface.FillRectangle(cb, 0, 4, this.Width - 4, this.Height - 4);
                        if (!BottomRightRound) surface.FillRectangle(cb, 4, 4, this.Width - 4, this.Height - 4);

                        cb.Dispose();
                    }



                    if (Image != null)
                    {
                        if (IsDefaultColorKey)
                        {
                            if (Layout == TextImageLayout.None)
                            {
                                // For example, a 200 x 48 item with a 32 x 32 icon draws the icon
                                // at (84, 8) when Layout is None, or at (4, 8) for ImageRightText.
                                GraphicsHelper.DrawImageWithDefaultColorKey(surface, Image, (this.Width - Image.Width) / 2, (this.Height - Image.Height) / 2);
                            }
                            else if (Layout == TextImageLayout.ImageRightText)
                            {
                                GraphicsHelper.DrawImageWithDefaultColorKey(surface, Image, 4, (this.Height - Image.Height) / 2);
                            }
                            else if (Layout == TextImageLayout.ImageTopText)
                            {
                                GraphicsHelper.DrawImageWithDefaultColorKey(surface, Image, (this.Width - Image.Width) / 2, 4);
                            }
                        }
                        else
                        {
                            if (Layout == TextImageLayout.None)
                            {
                                GraphicsHelper.DrawImage(surface, Image, new Rectangle((this.Width - Image.Width) / 2, (this.Height - Image.Height) / 2, Image.Width, Image.Height), Alignment.MiddleCenter);
                            }
                            else if (Layout == TextImageLayout.ImageRightText)
                            {
                                GraphicsHelper.DrawImage(surface, Image, new Rectangle(4, (this.Height - Image.Height) / 2, Image.Width, Image.Height), Alignment.MiddleCenter);
                            }
                            else if (Layout == TextImageLayout.ImageTopText)
                            {
                                GraphicsHelper.DrawImage(surface, Image, new Rectangle((this.Width - Image.Width) / 2, 4, Image.Width, Image.Height), Alignment.MiddleCenter);
                            }
                        }
                    }
                }
            }
            else
            {
                // Disabled state: the text switches to the theme's disabled color. A rounded
                // background sits on GraphicsHelper.DrawBackground output rather than on the
                // parent's BackColor.
                clear = BackColor;
                clearText = ThemesManager.Theme.DisabledTextClr;
                surface.Clear(clear);

                if (Round)
                {
                    GraphicsHelper.DrawBackground(surface, this);
                    c = clear;
                    SelreFen.OS.Native.RoundRect(surface, System.Drawing.Drawing2D.DashStyle.Solid, 1, ThemesManager.Theme.FormBackColor, c, new Rectangle(0, 0, Width, Height), 8, 8);
                    SolidBrush cb = new SolidBrush(c);

                    if (!TopLeftRound) surface.FillRectangle(cb, 0, 0, this.Width - 4, this.Height - 4);
                    if (!TopRightRound) surface.FillRectangle(cb, 4, 0, this.Width - 4, this.Height - 4);
                    if (!BottomLeftRound) surface.FillRectangle(cb, 0, 4, this.Width - 4, this.Height - 4);
                    if (!BottomRightRound) surface.FillRectangle(cb, 4, 4, this.Width - 4, this.Height - 4);

                    cb.Dispose();
                }


                if (Image != null)
                {
                    // The grayscale result is drawn in place of Image and disposed once drawn,
                    // which happens on every disabled repaint.
                    Image image = VALBERA.Windows.Drawing.ImageConverter.ConvertToGray(Image);
                    if (IsDefaultColorKey)
                    {
                        if (Layout == TextImageLayout.None)
                        {
                            GraphicsHelper.DrawImageWithDefaultColorKey(surface, image, (this.Width - Image.Width) / 2, (this.Height - Image.Height) / 2);
                        }
                        else if (Layout == TextImageLayout.ImageRightText)
                        {
                            GraphicsHelper.DrawImageWithDefaultColorKey(surface, image, 4, (this.Height - Image.Height) / 2);
                        }
                        else if (Layout == TextImageLayout.ImageTopText)
                        {
                            GraphicsHelper.DrawImageWithDefaultColorKey(surface, image, (this.Width - Image.Width) / 2, 4);
                        }
                    }
                    else
                    {
                        if (Layout == TextImageLayout.None)
                        {
                            GraphicsHelper.DrawImage(surface, image, new Rectangle((this.Width - Image.Width) / 2, (this.Height - Image.Height) / 2, Image.Width, Image.Height), Alignment.MiddleCenter);
                        }
                        else if (Layout == TextImageLayout.ImageRightText)
                        {
                            GraphicsHelper.DrawImage(surface, image, new Rectangle(4, (this.Height - Image.Height) / 2, Image.Width, Image.Height), Alignment.MiddleCenter);
                        }
                        else if (Layout == TextImageLayout.ImageTopText)
                        {
                            GraphicsHelper.DrawImage(surface, image, new Rectangle((this.Width - Image.Width) / 2, 4, Image.Width, Image.Height), Alignment.MiddleCenter);
                        }
                    }
                    image.Dispose();
                }
            }

            // Design mode always gets a dashed outline in BorderColor, and the Border side flags
            // are ignored there. The outline is Width-1 by Height-1 so its right and bottom edges
            // stay inside the bitmap.
            if (IsDesignMode)
            {
                Pen dashPen = new Pen(BorderColor);
                dashPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                surface.DrawRectangle(dashPen, 0, 0, this.Width - 1, this.Height - 1);
                dashPen.Dispose();
            }
            else if (Border)
            {
                Pen pen = new Pen(borderColor, 1);
                Pen leftPen = new Pen(leftborderColor, 1);
                // With Round on, a line stops 4 px short of each rounded corner it meets. For
                // example, TopBorder on a 120 px item with only the top-left corner rounded runs
                // from x 4 to 120.
                if (Round)
                {
                    if (TopBorder) surface.DrawLine(pen, topLeftRound ? 4 : 0, 0, topRightRound ? Width - 0 - 1 - 4 : Width - 0, 0);
                    if (LeftBorder) surface.DrawLine(leftPen, 0, topLeftRound ? 4 : 0, 0, bottomLeftRound ? Height - 0 - 1 - 4 : Height - 0);
                    if (RightBorder) surface.DrawLine(pen, Width - 0 - 1, topRightRound ? 4 : 0, Width - 0 - 1, bottomRightRound ? Height - 0 - 1 - 4 : Height - 0);
                    if (DownBorder) surface.DrawLine(pen, bottomLeftRound ? 4 : 0, Height - 0 - 1, bottomRightRound ? Width - 0 - 1 - 4 : Width - 0, Height - 0 - 1);
                }
                else
                {
                    // Square borders span the whole edge, with the right and bottom lines at
                    // Width-1 and Height-1 so they stay visible.
                    if (TopBorder) surface.DrawLine(pen, 0, 0, Width - 0, 0);
                    if (LeftBorder) surface.DrawLine(leftPen, 0, 0, 0, Height - 0);
                    if (RightBorder) surface.DrawLine(pen, Width - 0 - 1, 0, Width - 0 - 1, Height - 0 - 1);
                    if (DownBorder) surface.DrawLine(pen, 0, Height - 0 - 1, Width - 0, Height - 0 - 1);
                }
                leftPen.Dispose();

                pen.Dispose();
            }

            // Only the selection outline is drawn after the caption, so the caption overlays the
            // icon and border. With AutoAdjustmentFont false, this.Font is kept even if the text
            // overflows.
            string t = Text;
            bool isNewFont;
            Font font;
            SolidBrush brush = null;
            switch (Layout)
            {
                case TextImageLayout.None:
                    if (!string.IsNullOrEmpty(t))
                    {
                        isNewFont = false;
                        font = this.Font;
                        brush = null;

                        // Font auto-fit: the size drops by 1 pt until the caption fits within 95%
                        // of the available width, or down to 1 pt. Each intermediate font is
                        // disposed, but never this.Font.
                        SizeF size = e.Graphics.MeasureString(t, font);
                        if (this.AutoAdjustmentFont)
                        {
                            while (size.Width > this.ClientRectangle.Width * 0.95f && font.Size > 1)
                            {
                                Font oldFont = font;
                                font = new Font(font.Name, font.Size - 1, font.Style);
                                if (isNewFont)
                                {
                                    oldFont.Dispose();
                                    oldFont = null;
                                }
                                size = e.Graphics.MeasureString(Text, font);
                                isNewFont = true;
                            }
                        }


                         // Centers the measured text box in the client area. If shrinking stopped
                         // at 1 pt without fitting, the box starts at a negative x and the text is
                         // clipped on both sides.
                         RectangleF rect = new RectangleF((ClientRectangle.Width - size.Width) / 2, (ClientRectangle.Height - size.Height) / 2,
                                                         size.Width, size.Height);

                        brush = new SolidBrush(clearText);

                        surface.DrawString(Text, font, brush, rect);

                        brush.Dispose();
                        if (isNewFont) font.Dispose();
                    }
            
                    break;
                case TextImageLayout.ImageRightText:
                    // Text starts 6 px right of the icon, which sits 4 px in, and a 32 px icon
                    // slot is assumed when there is no Image. For example, a 40 px icon on a 200
                    // px item gives xb 50 and cb 150, so shrinking stops once the text is at most
                    // 142.5 px wide.
                    int xb = 4 + (image == null ? 32 : image.Width) + 6;
                    int cb = Width - xb;
                    if (!string.IsNullOrEmpty(t))
                    {
                        isNewFont = false;
                        font = this.Font;
                        brush = null;
                     
                        SizeF size = e.Graphics.MeasureString(t, font);
                        if (this.AutoAdjustmentFont)
                        {
                            while (size.Width > cb * 0.95f && font.Size > 1)
                            {
                                Font oldFont = font;
                                font = new Font(font.Name, font.Size - 1, font.Style);
                                if (isNewFont)
                                {
                                    oldFont.Dispose();
                                    oldFont = null;
                                }
                                size = e.Graphics.MeasureString(Text, font);
                                isNewFont = true;
                            }

                        }
                        // The text box keeps the vertical centering from the measured height but
                        // extends to the bottom edge, so wrapped lines still have room below.
                        float y = (ClientRectangle.Height - size.Height) / 2;
                        RectangleF rect = new RectangleF(xb,
                                                         y,
                                                         cb,
                                                         ClientRectangle.Height - y);

                        brush = new SolidBrush(clearText);

                        surface.DrawString(Text, font, brush, rect);

                        brush.Dispose();
                        if (isNewFont) font.Dispose();
                    };
                    break;
                case TextImageLayout.ImageTopText:
                    // The text area starts 2 px below the icon height. Shrinking stops when
                    // the caption fits both the remaining height and the width, or at 1 pt.
                    int yb = 2 + (image == null ? 0 : image.Height);
                    // For example, Height 80 and a 32 px icon give yb 34 and cc 46, so the font
                    // shrinks until the text is at most 43.7 px high and at most 95% of Width
                    // wide.
                    int cc = Height - yb;
                    if (!string.IsNullOrEmpty(t))
                    {
                        isNewFont = false;
                        font = this.Font;
                        brush = null;
                     
                        SizeF size = e.Graphics.MeasureString(t, font);
                        if (this.AutoAdjustmentFont)
                        {
                            while ((size.Height > cc * 0.95f || size.Width > this.Width * 0.95f) && font.Size > 1)
                            {
                                Font oldFont = font;
                                font = new Font(font.Name, font.Size - 1, font.Style);
                                if (isNewFont)
                                {
                                    oldFont.Dispose();
                                    oldFont = null;
                                }
                                size = e.Graphics.MeasureString(Text, font);
                                isNewFont = true;
                            }

                        }
                        // Centers the icon and text together vertically and places the text below
                        // yb. For example, Height 80, yb 34 and a 20 px line give fy 13, so the
                        // text top lands at y 47.
                        float fy = (ClientRectangle.Height - (yb + size.Height)) / 2;
                        float fx = (ClientRectangle.Width - (size.Width)) / 2;
                        RectangleF rect = new RectangleF(fx,
                                                         yb + fy,
                                                         size.Width,
                                                         size.Height);

                        brush = new SolidBrush(clearText);

                        surface.DrawString(Text, font, brush, rect);

                        brush.Dispose();
                        if (isNewFont) font.Dispose();
                    };
                    break;
            }



            // The selection outline is drawn after the caption so it stays on top; it ignores
            // Round and always uses a rounded rectangle with 24, 24 corners over the full bounds.
            if (Selected)
            {
                GraphicsHelper.DrawHollowRoundRectangle(surface, System.Drawing.Drawing2D.DashStyle.Solid, 2, ThemesManager.Theme.LabelBoxSelectedBorderClr, new Rectangle(0, 0, Width, Height), 24, 24);
            }
            // Only now does the finished bitmap reach the screen; the surface, the bitmap and the
            // clip region are released afterwards.
            e.Graphics.DrawImage(bitmap, 0, 0);
            surface.Dispose();
            bitmap.Dispose();
            r.Dispose();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Unlike ucMenuButton, gesture messages also flag touch input here; every message still
        /// goes on to the base window procedure.
        /// </summary>
        protected override IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg == WM.LBUTTONDOWN || msg == WM.LBUTTONDBLCLK || msg == WM.GESTURE)
            {
                Utils.TouchEnabled = true;
            }
            return base.DefWndProc(hWnd, msg, wParam, lParam);
        }
    }
}
