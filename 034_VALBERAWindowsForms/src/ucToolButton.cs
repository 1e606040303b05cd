/*
 * Builds a tool-strip style button in an off-screen bitmap and copies it to the screen in one
 * call. The layers go in this order: background, icon, separator images on any of the four edges,
 * a rounded selection outline, the caption, and an optional darkening pass. State from the
 * ucButton base (Enabled, isGrayed, Active, Focused, Selected, Weakened, TransParent) picks the
 * colors and which image is drawn. The four edge flags and two separator images are fields that
 * only painting reads: the image setters repaint at once, while the flag setters leave the change
 * for the next paint.
 */
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Resources;

using SelreFen.OS;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// 工具菜单按钮
    /// </summary>
    /// <remarks>
    /// 1. 使用多绘图法，先画图片，再画边框，最后画文本，解决状态效果的问题
    /// </remarks>
    public class ucToolButton : ucButton
    {
        /// <summary>
        /// Top edge flag. When true, OnPaint draws borderUDImage along the top and pushes the
        /// selection outline down by that image's height.
        /// </summary>
        private bool _isUpBorder = false;
        public bool IsUpBorder
        {
            get
            {
                return _isUpBorder;
            }
            set
            {
                _isUpBorder = value;
            }
        }
        /// <summary>
        /// 确定是否有必要序列化 IsUpBorder 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeIsUpBorder()
        {
            // The designer writes the flag only when it differs from its false default; the same
            // rule holds for the other three edge flags.
            return IsUpBorder == true;
        }

        /// <summary>
        /// Bottom edge flag; it also shortens the selection outline by the horizontal separator
        /// image's height.
        /// </summary>
        private bool _isDownBorder = false;
        public bool IsDownBorder
        {
            get
            {
                return _isDownBorder;
            }
            set
            {
                _isDownBorder = value;
            }
        }
        /// <summary>
        /// 确定是否有必要序列化 IsDownBorder 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeIsDownBorder()
        {
            return IsDownBorder == true;
        }

        /// <summary>
        /// Left edge flag. It uses borderLRImage and moves the selection outline right by that
        /// image's width; the right flag only narrows the outline.
        /// </summary>
        private bool _isLeftBorder = false;
        public bool IsLeftBorder
        {
            get
            {
                return _isLeftBorder;
            }
            set
            {
                _isLeftBorder = value;
            }
        }
        /// <summary>
        /// 确定是否有必要序列化 IsLeftBorder 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeIsLeftBorder()
        {
            return IsLeftBorder == true;
        }

        private bool _isRightBorder = false;
        public bool IsRightBorder
        {
            get
            {
                return _isRightBorder;
            }
            set
            {
                _isRightBorder = value;
            }
        }
        /// <summary>
        /// 确定是否有必要序列化 IsRightBorder 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeIsRightBorder()
        {
            return IsRightBorder == true;
        }

        /// <summary>
        /// Both separator images start from shared resources. borderUDImage serves the top and
        /// bottom edges and borderLRImage serves the left and right edges.
        /// </summary>
        protected Image borderUDImage = ImagesManager.Line.BorderUpDownLine;
        protected Image borderLRImage = ImagesManager.Line.BorderLeftRightLine;

        public ucToolButton() { }
        /// <summary>
        /// 获取或设置上下边框分割图标
        /// </summary>
        public Image BorderUDIImage
        {
            get { return borderUDImage; }
            set
            {
                // Null and the image already held are both ignored, so the property cannot be
                // cleared to null and OnPaint can read its Height without a check.
                if (borderUDImage != value && value != null)
                {
                    borderUDImage = value;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// 确定是否有必要序列化 BorderUDIImage 属性
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeBorderUDIImage()
        {
            // Always false, so the designer never writes the separator image into generated code
            // and the resource default applies at load.
            return false;
        }

        /// <summary>
        /// 获取或设置左右边框分割图标
        /// </summary>
        public Image BorderLRImage
        {
            get { return borderLRImage; }
            set
            {
                if (borderLRImage != value && value != null)
                {
                    borderLRImage = value;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// 确定是否有必要序列化 BorderLRImage 属性
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeBorderLRImage()
        {
            return false;
        }


        /// <summary>
        /// 获取或者设置透明时，按钮背景只能填充一个颜色时的颜色值
        /// </summary>
        protected Color? transParentBackColor = null;
        /// <summary>
        /// 获取或者设置透明时，按钮背景只能填充一个颜色时的颜色值
        /// </summary>
        public Color? TransParentBackColor
        {
            get
            {
                return transParentBackColor;
            }
            set
            {
                transParentBackColor = value;
            }
        }
        /// <summary>
        /// 确定是否有必要序列化 TransParentBackColor 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeTransParentBackColor()
        {
            // Always false, so a color set in the designer is not kept in generated code and must
            // be assigned at run time.
            return false;
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            // The whole frame is drawn into a bitmap the size of the control and copied once at
            // the end, so partly drawn layers never reach the screen.
            Bitmap bitmap = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bitmap);

            Region normal = new Region(ClientRectangle);
            g.Clip = normal;

            Color foreColor = ForeColor;

            Rectangle textRect = ClientRectangle;
            // isGrayed is handled like disabled and takes the gray branch below.
            if (Enabled && !isGrayed)
            {
                #region 激活状态背景和前景

                // Active or focused buttons get a flat ActivedBackColor fill, whatever TransParent
                // says.
                if (Active || Focused)
                {
                    g.Clear(ActivedBackColor);
                }
                else
                {
                    //绘制背景
                    if (TransParent)
                    {
                        // The parent's background is drawn first. If TransParentBackColor has a
                        // value, Graphics.Clear then overwrites every pixel with it, so the parent
                        // image shows only while that color is null.
                        GraphicsHelper.DrawBackground(g, this);
                        //如果设置了颜色值，则重新绘制背景颜色
                        if (TransParentBackColor.HasValue)
                        {
                            g.Clear(TransParentBackColor.Value);
                        }
                    }
                    else
                    {
                        g.Clear(BackColor);
                    }
                }
                #endregion

                //绘制前景
                if (Active || Focused)
                {
                    // ActiveImage takes precedence while the button is active or focused, and
                    // Image is the fallback.
                    if (ActiveImage != null)
                    {
                        // textRect receives the text area. With no image it stays
                        // ClientRectangle.
                        Rectangle imageRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, ActiveImage, out textRect, TextHeight);
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, ActiveImage, imageRect, Alignment);
                    }
                    else if (Image != null)
                    {
                        Rectangle imageRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image, out textRect, TextHeight);
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, Image, imageRect, Alignment);
                    }
                }
                else
                {
                    if (Image != null)
                    {
                        Rectangle imageRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image, out textRect, TextHeight);
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, Image, imageRect, Alignment);
                    }
                }
            }
            else
            {
                if (TransParent) GraphicsHelper.DrawBackground(g, this);
                else g.Clear(BackColor);

                // Disabled or grayed buttons use the theme's disabled text color in place of
                // ForeColor.
                foreColor = ThemesManager.Theme.DisabledTextClr;

                if (Image != null)
                {
                    // A gray copy is made on every paint and disposed right after drawing. Layout
                    // is computed from the original Image, so the icon sits where it does in the
                    // enabled state.
                    Image image = VALBERA.Windows.Drawing.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(Image);
                    Rectangle imageRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image, out textRect, TextHeight);
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, image, imageRect, Alignment);
                    image.Dispose();
                }
            }


            #region 绘制边框
            // Separators are drawn over the background and icon, each stretched along the whole
            // edge at the image's own thickness. For example, a 2-pixel-high image on an 80x40
            // button fills an 80x2 strip at the top.
            if (_isUpBorder)
            {
                GraphicsHelper.DrawImage(g, borderUDImage, new Rectangle(0, 0, Width, borderUDImage.Height), Alignment.TopCenter);
            }
            if (_isDownBorder)
            {
                GraphicsHelper.DrawImage(g, borderUDImage, new Rectangle(0, Height - borderUDImage.Height, Width, borderUDImage.Height), Alignment.BottomCenter);
            }
            if (_isLeftBorder)
            {
                GraphicsHelper.DrawImage(g, borderLRImage, new Rectangle(0, 0, borderLRImage.Width, Height), Alignment.MiddleLeft);
            }
            if (_isRightBorder)
            {
                GraphicsHelper.DrawImage(g, borderLRImage, new Rectangle(Width - borderLRImage.Width, 0, borderLRImage.Width, Height), Alignment.MiddleRight);
            }
            #endregion

            #region 绘制选中状态
            //绘制选中状态
            if (Selected)
            {
                Color lineColor = ThemesManager.Theme.LabelBoxSelectedBorderClr;

                // The outline starts inset by one pixel and then shrinks for each active
                // separator. Example: an 80x40 client with top and left borders, a 2-pixel-high UD
                // image and a 3-pixel-wide LR image gives l=4, t=3, w=75, h=37.
                int l = ClientRectangle.X + 1;
                int t = ClientRectangle.Y + 1;
                int w = ClientRectangle.Width - 2;
                int h = ClientRectangle.Height - 1;

                if (IsUpBorder)
                {
                    t += borderUDImage.Height;
                    h -= borderUDImage.Height;
                }
                if (IsDownBorder)
                {
                    h -= borderUDImage.Height;
                }
                if (IsLeftBorder)
                {
                    l += borderLRImage.Width;
                    w -= borderLRImage.Width;
                }
                if (IsRightBorder)
                {
                    w -= borderLRImage.Width;
                }
                GraphicsHelper.DrawHollowRoundRectangle(g, System.Drawing.Drawing2D.DashStyle.Solid, 2, lineColor, new Rectangle(l, t, w, h), 24, 24);
            }
            #endregion
            //绘制文本
            string text = Text;
            //绘制文本
            if (TextVisible && !string.IsNullOrEmpty(text))
            {
                // isChangeFont marks that font is a copy made here, so only such copies are
                // disposed and never the control's Font.
                bool isChangeFont = false;
                Font font = Font;

                SizeF measure = e.Graphics.MeasureString(text, font);
                if (AutoAdjustmentFont)
                {
                    // Shrinks the font one point at a time until the text fits in 95% of
                    // textRect's width. Example: width 100 gives a 95 limit, and a 110-wide
                    // caption at size 12 drops to 11, 10, and so on. Once the size is below 10 it
                    // stops shrinking and takes a native measurement bounded to that 95% width.
                    while (measure.Width > textRect.Width * 0.95f)
                    {
                        if (font.Size < 10)
                        {
                            Size sz = Native.MeasureString(Handle, text, new Rectangle(textRect.Left, textRect.Top, (int)(textRect.Width * 0.95f), textRect.Height), font);
                            measure = new SizeF(sz.Width, sz.Height);
                            break;
                        }

                        // The previous font is disposed only when an earlier pass created it.
                        Font newFont = font;
                        font = new Font(font.Name, font.Size - 1, font.Style);
                        if (isChangeFont)
                        {
                            newFont.Dispose();
                            newFont = null;
                        }
                        measure = e.Graphics.MeasureString(text, font);
                        isChangeFont = true;
                    }
                }

                StringFormat sf = new StringFormat();
                sf.FormatFlags = StringFormatFlags.NoWrap;
                float startY, startX;

                HorizontalAlignment ha = GraphicsHelper.HorizonAlign(Alignment);
                if (ha == HorizontalAlignment.Center)
                {
                    sf.Alignment = StringAlignment.Center;
                    // Offsets are relative to textRect. Example: width 100 and text 60 give 20
                    // when centered, 2 when left and 38 when right. Any result under 2 is raised
                    // to 2, so text wider than the area starts at its left.
                    startX = (textRect.Width - measure.Width) / 2;
                }
                else
                    if (ha == HorizontalAlignment.Left)
                    {
                        sf.Alignment = StringAlignment.Near;
                        startX = 2;
                    }
                    else
                    {
                        sf.Alignment = StringAlignment.Far;
                        startX = textRect.Width - measure.Width - 2;
                    }
                if (startX < 2) startX = 2;

                sf.LineAlignment = StringAlignment.Near;

                VerticalAlignment va = GraphicsHelper.VerticalAlign(Alignment);
                if (va == VerticalAlignment.Middle)
                {
                    // The vertical offset is not clamped and becomes negative when the text is
                    // taller than textRect.
                    startY = (textRect.Height - measure.Height) / 2;
                }
                else
                    if (va == VerticalAlignment.Top)
                    {
                        startY = 2;
                    }
                    else
                    {
                        startY = textRect.Height - measure.Height - 2;
                    }

                Brush brush = new SolidBrush(foreColor);
                // The draw width is the measured width, capped at textRect's width minus 4, and
                // NoWrap keeps the caption on one line within it.
                RectangleF rect = new RectangleF(textRect.Left + startX, textRect.Top + startY, textRect.Width - 4 > measure.Width ? measure.Width : textRect.Width - 4, measure.Height);
                g.DrawString(text, font, brush, rect, sf);
                brush.Dispose();
                if (isChangeFont) font.Dispose();
            }

            // MakeDarker returns a new bitmap. The undarkened one is disposed and replaced, so the
            // final bitmap.Dispose releases the darkened copy.
            if (Weakened)
            {
                Bitmap darker = bitmap;
                bitmap = VALBERA.Windows.Drawing.ImageConverter.MakeDarker(darker);
                darker.Dispose();
            }
            // The Graphics, bitmap and clip region are released only after the single copy to the
            // screen.
            e.Graphics.DrawImage(bitmap, 0, 0);

            g.Dispose();
            bitmap.Dispose();
            normal.Dispose();
        }
    }
}
