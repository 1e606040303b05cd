/*
 * Draws a list-style button with a small index string at its upper left, an optional head image at
 * its right, and the button text fitted into the space that remains. Check style supplies a
 * checked or unchecked image as the head image and toggles on click. All painting goes into an
 * offscreen bitmap in this order: background and image, head image, index text, main text,
 * selection border. The bitmap is copied to the screen at the end. Each image placement and the
 * head image replace contentRectangle, so the last of them decides where the text goes.
 */
using ThemeImages = VALBERA.Resources.ImagesManager.Control;
using OS = SelreFen.OS;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using VALBERA.Resources;
using VALBERA.Windows.Drawing;


namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// 带序号的按钮，一般用于类清单(List)。
    /// <para>
    /// 序号Index有两种形式：
    /// <list type="bullent">
    /// <item>
    /// 序号文本
    /// </item>
    /// <item>
    /// 图标
    /// </item>
    /// </list>
    /// </para>
    /// </summary>
    public class ucIndexButton : ucButton
    {
        /// <summary>
        /// 序号文本
        /// </summary>
        string _IndexText;
        /// <summary>
        /// 序号文本
        /// </summary>
        public string IndexText
        {
            get { return _IndexText; }
            set
            {
                _IndexText = value;
                Refresh();
            }
        }

        /// <summary>
        /// 序号图像。
        /// <para>
        /// ButtonStyle为Check时，使用默认图像。
        /// </para>
        /// </summary>
        Image _headImage = null;

        /// <summary>
        /// The value is stored whatever the style, but it affects drawing only while ButtonStyle is
        /// Check.
        /// </summary>
        bool _checked = false;
        IndexButtonStyle _ButtonSytle = IndexButtonStyle.None;

        public ucIndexButton()
        {
            // Bold 18-point Arial is the default for the main text; AutoAdjustmentFont may draw it
            // smaller.
            this.Font = new Font("Arial", 18, FontStyle.Bold);
        }

        /// <summary>
        /// 序号的图像。
        /// 当按钮类型为Check时，也会有图像
        /// </summary>
        public Image HeadImage
        {
            get
            {
                return _headImage;
            }
        }

        /// <summary>
        /// 是否被选中，只有ButtonStyle设置为Check时才有效。
        /// </summary>
        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                if (_checked != value)
                {
                    _checked = value;
                    // Outside Check style the value changes silently, with no new image and no
                    // repaint.
                    if (this.ButtonStyle == IndexButtonStyle.Check)
                    {
                        _headImage = _checked ? ThemeImages.List_Checked : ThemeImages.List_UnChecked;
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Windows Forms designers call ShouldSerialize methods to decide whether to write a
        /// property to code, so Checked is persisted only when it is true.
        /// </summary>
        bool ShouldSerializeChecked()
        {
            return _checked;
        }

        /// <summary>
        /// 按钮风格
        /// </summary>
        public IndexButtonStyle ButtonStyle
        {
            get
            {
                return _ButtonSytle;
            }
            set
            {
                if (_ButtonSytle != value)
                {
                    _ButtonSytle = value;
                    switch (_ButtonSytle)
                    {
                        case IndexButtonStyle.Check:
                            // Switching to Check picks the image that matches the current Checked
                            // value, so a value set earlier takes effect now.
                            _headImage = _checked ? ThemeImages.List_Checked : ThemeImages.List_UnChecked;
                            break;
                        case IndexButtonStyle.None:
                        default:
                            _headImage = null;
                            break;
                    }
                    // A hidden button skips the repaint; the new image is drawn on the next paint.
                    if (this.Visible) Refresh();
                }
            }
        }

        bool ShouldSerializeButtonStyle()
        {
            return _ButtonSytle != IndexButtonStyle.None;
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            if (_ButtonSytle == IndexButtonStyle.Check)
            {
                // The value is toggled after base.OnClick, so anything that base.OnClick runs
                // still sees the previous Checked value.
                Checked = !Checked;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bmp = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(bmp);
            Region r = new Region(this.ClientRectangle);
            g.Clip = r;
            g.Clear(this.BackColor);
            Color foreColor = this.ForeColor;
            // The height of the index row comes from the shared index font, not from this
            // control's Font.
            int indexTextHeight = (int)g.MeasureString(this.IndexText, indexTextFont).Height;

            Rectangle indexTextRectangle = new Rectangle(4, 4, this.Width, indexTextHeight);
            // By default the content area is everything below the index row. Example: a 60 px
            // button with a 20 px row that starts at y 4 gives a top of 24 and a height of 36.
            Rectangle contentRectangle = new Rectangle(4, indexTextRectangle.Bottom, this.Width, this.Height - indexTextRectangle.Bottom);

            if (IsDesignMode)
            {
                OS.Native.RoundRect(g, DashStyle.Dash, 1, this.ActivedBackColor, this.ActivedBackColor, this.ClientRectangle, 6, 6);
            }
            else
            {
                if (Enabled && !isGrayed)
                {
                    Image img = null;
                    if (this.Active || this.Focused)
                        img = ImagesManager.Window.RoundButton_Active;
                    else
                        img = ImagesManager.Window.RoundButton;

                    // The round button image is stretched over the whole client area.
                    g.DrawImage(img, this.ClientRectangle, new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);

                    if (this.Active || this.Focused)
                    {
                        if (this.ActiveImage != null)
                        {
                            // ActiveImage takes precedence while the button is active or focused,
                            // and Image is the fallback. The out argument replaces
                            // contentRectangle with the area the helper leaves for text.
                            Rectangle rt = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, ActiveImage,
                                out contentRectangle);
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, this.ActiveImage, rt, this.Alignment);
                        }
                        else if (this.Image != null)
                        {
                            Rectangle rt = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image,
                                out contentRectangle);
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, this.Image, rt, this.Alignment);
                        }
                    }
                    else
                    {
                        if (this.Image != null)
                        {
                            Rectangle rt = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image,
                                out contentRectangle);
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, this.Image, rt, this.Alignment);
                        }
                    }
                }
                else
                {
                    // When the button is disabled or grayed, the text switches to the disabled
                    // color and gray copies of the images are drawn, each disposed right after
                    // use.
                    foreColor = ThemeColor.DisabledTextClr;

                    Image img = ImagesManager.Window.RoundButton;
                    if (img != null)
                    {
                        Image grayImage = Drawing.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(img);
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, grayImage, this.ClientRectangle, this.Alignment);
                        grayImage.Dispose();
                    }
                    if (this.Image != null)
                    {
                        Image grayImage = Drawing.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(Image);
                        Rectangle rt = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image,
                            out contentRectangle);
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, grayImage, rt, this.Alignment);
                        grayImage.Dispose();
                    }
                }
            }

            if (_headImage != null)
            {
                // The head image is right-aligned 5 px from the edge and centred vertically.
                // Example: a 200 by 60 button with a 32 by 32 image gives (163, 14, 32, 32), and
                // the text area then runs from x 0 to 163 below the index row.
                Rectangle dRt = new Rectangle(this.Width - 5 - _headImage.Width, (this.Height - _headImage.Height) / 2, _headImage.Width, _headImage.Height);
                GraphicsHelper.DrawImageWithDefaultColorKey(g, _headImage, dRt, new Rectangle(0, 0, _headImage.Width, _headImage.Height));
                contentRectangle = new Rectangle(0, indexTextRectangle.Bottom, dRt.Left, this.Height - indexTextRectangle.Bottom);
            }

            if (!string.IsNullOrEmpty(IndexText))
            {
                StringFormat sf = new StringFormat();
                sf.LineAlignment = StringAlignment.Center;
                // The index text is centred vertically within the index row at the top left.
                g.DrawString(this.IndexText, indexTextFont, new SolidBrush(indexTextColor), indexTextRectangle, sf);
            }

            String text;
            text = this.Text;
            if (!string.IsNullOrEmpty(text))
            {
                Font font = this.Font;
                // Tracks whether font is a copy created here; the control's own Font is never
                // disposed.
                bool needDispose = false;

                SizeF textSize = e.Graphics.MeasureString(text, font);
                if (AutoAdjustmentFont)
                {
                    // The font shrinks one point at a time until the text fits in 95% of the
                    // content width, for example 190 px for a 200 px area. Below 10 points it
                    // stops shrinking and takes the size from the native measurement within that
                    // 95% width instead.
                    while (textSize.Width > contentRectangle.Width * 0.95f)
                    {
                        if (font.Size < 10)
                        {
                            Size rt = OS.Native.MeasureString(this.Handle, text, new Rectangle(contentRectangle.Left, contentRectangle.Top,
                                (int)(contentRectangle.Width * 0.95f), contentRectangle.Height), font);
                            textSize = new SizeF(rt.Width, rt.Height);
                            break;
                        }
                        Font oldFont = font;
                        font = new Font(font.Name, font.Size - 1, font.Style);
                        // Each intermediate copy is disposed once it is replaced. The control's
                        // Font, which font holds on the first pass, is left alone.
                        if (needDispose)
                        {
                            oldFont.Dispose();
                            oldFont = null;
                        }
                        needDispose = true;
                        textSize = e.Graphics.MeasureString(text, font);
                    }
                }

                StringFormat strFormat = new StringFormat();
                strFormat.FormatFlags = StringFormatFlags.NoWrap;
                HorizontalAlignment ha = GraphicsHelper.HorizonAlign(this.Alignment);
                float x = 0;
                if (ha == HorizontalAlignment.Center)
                {
                    strFormat.Alignment = StringAlignment.Center;
                    x = (contentRectangle.Width - textSize.Width) / 2;
                }
                else if (ha == HorizontalAlignment.Left)
                {
                    strFormat.Alignment = StringAlignment.Near;
                    x = 2;
                }
                else // Right
                {
                    strFormat.Alignment = StringAlignment.Far;
                    x = contentRectangle.Width - textSize.Width - 2;
                }
                // x is clamped to at least 2 px. Example: centring 120 px of text in a 163 px area
                // gives 21.5, while right alignment of 120 px of text in a 100 px area gives -22,
                // which becomes 2.
                if (x < 2) x = 2;

                strFormat.LineAlignment = StringAlignment.Near;
                VerticalAlignment va = GraphicsHelper.VerticalAlign(this.Alignment);
                float y = 0;
                if (va == VerticalAlignment.Middle)
                {
                    y = (contentRectangle.Height - textSize.Height) / 2;
                }
                else if (va == VerticalAlignment.Top)
                {
                    y = 2;
                }
                else //VerticalAlignment.Bottom
                {
                    // Unlike x, y is not clamped, so text taller than the content area starts
                    // above it.
                    y = contentRectangle.Height - textSize.Height - 2;
                }

                // The drawing width is capped at 4 px less than the content width, and NoWrap
                // keeps the text on one line, so text that is too long is cut off.
                RectangleF reachtext = new RectangleF(contentRectangle.Left + x, contentRectangle.Top + y,
                    (contentRectangle.Width - 4 > textSize.Width) ? textSize.Width : contentRectangle.Width - 4, textSize.Height);
                Brush brush = new SolidBrush(foreColor);
                g.DrawString(text, font, new SolidBrush(foreColor), reachtext, strFormat);
                brush.Dispose();

                if (needDispose)
                {
                    font.Dispose();
                    font = null;
                }
            }

            if (this.Selected)
            {
                // A 2 px border inset by 1 px marks the selected button.
                GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 2, ThemeColor.LabelBoxSelectedBorderClr,
                    new Rectangle(this.ClientRectangle.X + 1, this.ClientRectangle.Y + 1,
                        this.ClientRectangle.Width - 2, this.ClientRectangle.Height - 2), 24, 24);
            }

            // The finished bitmap is copied in one call, so the intermediate drawing steps never
            // appear on screen.
            e.Graphics.DrawImage(bmp, 0, 0);

            g.Dispose();
            bmp.Dispose();
            r.Dispose();
        }

        #region FIELDS

        /// <summary>
        /// These colors are static, so every instance shares them, and they are read from
        /// ThemeColor once, when the class is first initialized.
        /// </summary>
        protected static Color transBackColor = ThemeColor.WorkspaceBackClr;
        protected static Color transActivedBackColor = ThemeColor.ButtonActivedBackClr;
        protected static Color transForeColor = ThemeColor.HighlightTextClr;
        protected static Color focusBackColor = ThemeColor.ButtonFocusColor;
        protected static Color untransForeColor = ThemeColor.ButtonUnTransTextClr;

        /// <summary>
        /// This is a shared font for the index text of every instance, separate from each button's
        /// own Font.
        /// </summary>
        protected static Font indexTextFont = new Font("Arial", 13, FontStyle.Bold);
        protected static Color indexTextColor = ThemeColor.ProgressBarForeClr;
        #endregion
    }
}
