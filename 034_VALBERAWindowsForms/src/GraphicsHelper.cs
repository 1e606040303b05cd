using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Drawing shared by the owner-drawn controls: images with the theme's key colour as
    /// transparency, text placed by Alignment, round frames, and the parent's background under
    /// "transparent" controls.
    /// </summary>
    public static class GraphicsHelper
    {
        /// <summary>
        /// The colour the theme images use for transparent pixels.
        /// </summary>
        public static readonly Color DefaultColorKey = Color.FromArgb(255, 0, 255);

        #region Alignment

        private static bool Has(string name, params string[] words)
        {
            foreach (string word in words)
                if (name.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            return false;
        }

        /// <summary>
        /// The horizontal side an Alignment names: Left (West, Near), Right (Far), else centred.
        /// </summary>
        public static HorizontalAlignment HorizonAlign(Alignment alignment)
        {
            string name = alignment.ToString();
            if (Has(name, "Left", "West", "Near", "左"))
                return HorizontalAlignment.Left;
            if (Has(name, "Right", "Far", "右"))
                return HorizontalAlignment.Right;
            return HorizontalAlignment.Center;
        }

        /// <summary>
        /// The vertical side an Alignment names: Top (Up), Bottom (Down), else the middle.
        /// </summary>
        public static VerticalAlignment VerticalAlign(Alignment alignment)
        {
            string name = alignment.ToString();
            if (Has(name, "Top", "Up"))
                return VerticalAlignment.Top;
            if (Has(name, "Bottom", "Down"))
                return VerticalAlignment.Bottom;
            return VerticalAlignment.Middle;
        }

        /// <summary>
        /// Where a box of the given size sits in a rectangle by an Alignment.
        /// </summary>
        public static Rectangle Align(Size size, Rectangle rect, Alignment alignment)
        {
            int x = rect.X + (rect.Width - size.Width) / 2;
            int y = rect.Y + (rect.Height - size.Height) / 2;
            switch (HorizonAlign(alignment))
            {
                case HorizontalAlignment.Left: x = rect.X; break;
                case HorizontalAlignment.Right: x = rect.Right - size.Width; break;
            }
            switch (VerticalAlign(alignment))
            {
                case VerticalAlignment.Top: y = rect.Y; break;
                case VerticalAlignment.Bottom: y = rect.Bottom - size.Height; break;
            }
            return new Rectangle(new Point(x, y), size);
        }

        public static StringFormat GetStringFormat(Alignment alignment, bool wrapped)
        {
            StringFormat format = new StringFormat();
            if (!wrapped)
                format.FormatFlags |= StringFormatFlags.NoWrap;
            switch (HorizonAlign(alignment))
            {
                case HorizontalAlignment.Left: format.Alignment = StringAlignment.Near; break;
                case HorizontalAlignment.Right: format.Alignment = StringAlignment.Far; break;
                default: format.Alignment = StringAlignment.Center; break;
            }
            switch (VerticalAlign(alignment))
            {
                case VerticalAlignment.Top: format.LineAlignment = StringAlignment.Near; break;
                case VerticalAlignment.Bottom: format.LineAlignment = StringAlignment.Far; break;
                default: format.LineAlignment = StringAlignment.Center; break;
            }
            return format;
        }

        #endregion

        #region Images

        public static void DrawImage(Graphics g, Image image, Rectangle rect, Alignment alignment)
        {
            if (image == null)
                return;
            g.DrawImage(image, Align(image.Size, rect, alignment));
        }

        /// <summary>
        /// Draws the part srcRect of the image into destRect, placed by alignment, with the given
        /// attributes (none when null).
        /// </summary>
        public static void DrawImage(Graphics g, Image image, Rectangle destRect, Rectangle srcRect, Alignment alignment, ImageAttributes attributes)
        {
            if (image == null)
                return;
            Rectangle target = Align(srcRect.Size, destRect, alignment);
            g.DrawImage(image, target, srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height, GraphicsUnit.Pixel, attributes);
        }

        public static void DrawImageWithDefaultColorKey(Graphics g, Image image, int x, int y)
        {
            if (image == null)
                return;
            DrawImageWithDefaultColorKey(g, image, new Rectangle(x, y, image.Width, image.Height), Alignment.TopLeft);
        }

        public static void DrawImageWithDefaultColorKey(Graphics g, Image image, Rectangle rect)
        {
            DrawImageWithDefaultColorKey(g, image, rect, Alignment.MiddleCenter);
        }

        /// <summary>
        /// Draws the image at its own size, placed by alignment, leaving its key-coloured pixels
        /// out.
        /// </summary>
        public static void DrawImageWithDefaultColorKey(Graphics g, Image image, Rectangle rect, Alignment alignment)
        {
            if (image == null)
                return;
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorKey(DefaultColorKey, DefaultColorKey);
                g.DrawImage(image, Align(image.Size, rect, alignment), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>
        /// Draws the part srcRect of the image stretched over destRect, leaving its key-coloured
        /// pixels out.
        /// </summary>
        public static void DrawImageWithDefaultColorKey(Graphics g, Image image, Rectangle destRect, Rectangle srcRect)
        {
            if (image == null)
                return;
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorKey(DefaultColorKey, DefaultColorKey);
                g.DrawImage(image, destRect, srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>
        /// Paints what the parent shows behind the control: its background colour and image.
        /// </summary>
        public static void DrawBackground(Graphics g, Control control)
        {
            Control parent = control.Parent;
            if (parent == null)
            {
                g.Clear(control.BackColor);
                return;
            }
            g.Clear(parent.BackColor);
            if (parent.BackgroundImage != null)
                g.DrawImage(parent.BackgroundImage, -control.Left, -control.Top);
        }

        #endregion

        #region Lines and frames

        public static void DrawRectangle(Graphics g, Pen pen, Rectangle rect)
        {
            g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
        }

        public static void DrawHLine(Graphics g, Pen pen, int x1, int x2, int y)
        {
            g.DrawLine(pen, x1, y, x2, y);
        }

        /// <summary>
        /// A rounded frame of the given width, corners of the given ellipse size.
        /// </summary>
        public static void DrawHollowRoundRectangle(Graphics g, DashStyle dashStyle, int width, Color color, Rectangle rect, int ellipseWidth, int ellipseHeight)
        {
            int inset = width / 2;
            Rectangle r = new Rectangle(rect.X + inset, rect.Y + inset, rect.Width - width, rect.Height - width);
            int dx = Math.Min(ellipseWidth, r.Width), dy = Math.Min(ellipseHeight, r.Height);
            using (GraphicsPath path = new GraphicsPath())
            using (Pen pen = new Pen(color, width))
            {
                pen.DashStyle = dashStyle;
                if (dx <= 0 || dy <= 0)
                {
                    path.AddRectangle(r);
                }
                else
                {
                    path.AddArc(r.X, r.Y, dx, dy, 180, 90);
                    path.AddArc(r.Right - dx, r.Y, dx, dy, 270, 90);
                    path.AddArc(r.Right - dx, r.Bottom - dy, dx, dy, 0, 90);
                    path.AddArc(r.X, r.Bottom - dy, dx, dy, 90, 90);
                    path.CloseFigure();
                }
                SmoothingMode mode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawPath(pen, path);
                g.SmoothingMode = mode;
            }
        }

        #endregion

        #region Text

        public static void DrawString(Graphics g, string text, Font font, Color color, Rectangle rect, Alignment alignment, bool needAutoAdjustmentFont)
        {
            DrawString(g, text, font, color, rect, alignment, needAutoAdjustmentFont, false);
        }

        /// <summary>
        /// Draws text placed by alignment. With needAutoAdjustmentFont a text too wide for the
        /// rectangle is drawn in a smaller font until it fits; with isEllipsis a text that still
        /// does not fit ends in "...".
        /// </summary>
        public static void DrawString(Graphics g, string text, Font font, Color color, Rectangle rect, Alignment alignment, bool needAutoAdjustmentFont, bool isEllipsis)
        {
            if (string.IsNullOrEmpty(text))
                return;
            Font drawFont = font;
            if (needAutoAdjustmentFont)
            {
                float size = font.Size;
                while (size > 6 && g.MeasureString(text, drawFont).Width > rect.Width)
                {
                    size -= 1;
                    if (drawFont != font)
                        drawFont.Dispose();
                    drawFont = new Font(font.FontFamily, size, font.Style);
                }
            }
            using (StringFormat format = GetStringFormat(alignment, false))
            using (SolidBrush brush = new SolidBrush(color))
            {
                if (isEllipsis)
                    format.Trimming = StringTrimming.EllipsisCharacter;
                g.DrawString(text, drawFont, brush, rect, format);
            }
            if (drawFont != font)
                drawFont.Dispose();
        }

        /// <summary>
        /// Fills the rectangle with backColor (unless empty) and draws the text over it.
        /// </summary>
        public static void DrawString(Graphics g, string text, Font font, Color foreColor, Color backColor, Rectangle rect, Alignment alignment, bool needAutoAdjustmentFont)
        {
            if (backColor != Color.Empty && backColor != Color.Transparent)
            {
                using (SolidBrush brush = new SolidBrush(backColor))
                    g.FillRectangle(brush, rect);
            }
            DrawString(g, text, font, foreColor, rect, alignment, needAutoAdjustmentFont, false);
        }

        /// <summary>
        /// When text is wider than the rectangle, splits it over up to maxLines lines and makes
        /// the font smaller until the lines fit; true with the lines, the font (a new one the
        /// caller owns) and their size. False when the text fits as it is.
        /// </summary>
        public static bool AutoAdjustRangeText(Graphics g, string text, Rectangle rect, Font font, int maxLines, out Size size, out Font adjustedFont, out List<string> lines)
        {
            lines = new List<string>();
            adjustedFont = font;
            size = g.MeasureString(text ?? string.Empty, font).ToSize();
            if (string.IsNullOrEmpty(text) || size.Width <= rect.Width)
            {
                lines.Add(text ?? string.Empty);
                return false;
            }
            for (float fontSize = font.Size; ; fontSize -= 1)
            {
                Font f = new Font(font.FontFamily, Math.Max(fontSize, 6), font.Style);
                List<string> split = SplitLines(g, text, f, rect.Width);
                SizeF total = SizeF.Empty;
                foreach (string line in split)
                {
                    SizeF s = g.MeasureString(line, f);
                    total = new SizeF(Math.Max(total.Width, s.Width), total.Height + s.Height);
                }
                if ((split.Count <= maxLines && total.Height <= rect.Height) || fontSize <= 6)
                {
                    lines = split;
                    adjustedFont = f;
                    size = total.ToSize();
                    return true;
                }
                f.Dispose();
            }
        }

        private static List<string> SplitLines(Graphics g, string text, Font font, int width)
        {
            List<string> lines = new List<string>();
            string line = string.Empty;
            foreach (char c in text)
            {
                if (line.Length > 0 && g.MeasureString(line + c, font).Width > width)
                {
                    lines.Add(line);
                    line = string.Empty;
                }
                line += c;
            }
            lines.Add(line);
            return lines;
        }

        /// <summary>
        /// Fits a unit text into the rectangle: false when it fits as it is. Else true, with the
        /// text on one line in a font made smaller down to two thirds of its size; when that is
        /// not enough, split over two lines (upDown) at a separator near its middle, the upper
        /// line in adjustedFont (its size in size), the lower in secondFont (its size in
        /// secondSize). The fonts returned are new ones the caller owns.
        /// </summary>
        public static bool AutoAdjustUnit(Graphics g, string text, Rectangle rect, Font font, out Size size, out Font adjustedFont, out List<string> lines, out bool upDown, out Font secondFont, out Size secondSize)
        {
            lines = new List<string>();
            adjustedFont = font;
            upDown = false;
            secondFont = null;
            secondSize = Size.Empty;
            size = g.MeasureString(text ?? string.Empty, font).ToSize();
            if (string.IsNullOrEmpty(text) || size.Width <= rect.Width)
                return false;
            float minSize = Math.Max(6, font.Size * 2 / 3);
            for (float fontSize = font.Size - 1; fontSize >= minSize; fontSize -= 1)
            {
                Font f = new Font(font.FontFamily, fontSize, font.Style);
                Size s = g.MeasureString(text, f).ToSize();
                if (s.Width <= rect.Width)
                {
                    adjustedFont = f;
                    size = s;
                    lines.Add(text);
                    return true;
                }
                f.Dispose();
            }
            int cut = text.Length / 2;
            for (int d = 0; d <= text.Length / 2; d++)
            {
                if (cut + d < text.Length && "/@( ".IndexOf(text[cut + d]) >= 0) { cut += d; break; }
                if (cut - d > 0 && "/@( ".IndexOf(text[cut - d]) >= 0) { cut -= d; break; }
            }
            lines.Add(text.Substring(0, cut).TrimEnd());
            lines.Add(text.Substring(cut).TrimStart());
            adjustedFont = new Font(font.FontFamily, minSize, font.Style);
            secondFont = new Font(font.FontFamily, minSize, font.Style);
            size = g.MeasureString(lines[0], adjustedFont).ToSize();
            secondSize = g.MeasureString(lines[1], secondFont).ToSize();
            upDown = true;
            return true;
        }

        /// <summary>
        /// The lines of AutoAdjustRangeText as one text.
        /// </summary>
        public static string GetAdjustText(List<string> lines)
        {
            return string.Join("\n", lines.ToArray());
        }

        #endregion

        #region Forms

        public static void Activate(Form form)
        {
            if (form == null)
                return;
            form.BringToFront();
            form.Activate();
            if (form is ucForm)
                ((ucForm)form).Foreground();
        }

        /// <summary>
        /// Darkens the touch controls of the screen shown last, while a popup covers it; the
        /// screen brightens them again when it is activated.
        /// </summary>
        public static void NotifyActivedFormWeakened()
        {
            SetWeakened(ucForm._ForegroundForm, true);
        }

        internal static void SetWeakened(Control parent, bool weakened)
        {
            if (parent == null)
                return;
            foreach (Control control in parent.Controls)
            {
                if (control is ucBaseControl)
                    ((ucBaseControl)control).Weakened = weakened;
                SetWeakened(control, weakened);
            }
        }

        #endregion
    }
}
