using System;
using System.Drawing;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.SDCControls.Forms
{
    /// <summary>
    /// Painting shared by the SDC list grids: one item as a row of the grid.
    /// </summary>
    public static class SDCUIHelper
    {
        private const int Margin = 10;
        private const int MarkSize = 24;
        private static readonly Font ItemFont = new Font("Lucida Sans Unicode", 16, FontStyle.Regular);

        /// <summary>
        /// Draws a row: a radio or check mark first for those item styles (filled when checked),
        /// the head image and head text on the left, the tail text and its unit on the right
        /// (dynamic values in the theme's dynamic value colour), and a dividing line at the
        /// bottom when another row follows. A row that is not enabled is drawn in the disabled
        /// colour.
        /// </summary>
        public static void DrawNormalItem(Graphics g, Rectangle rect, string headText, Image headImage, string unitText,
            string tailText, ListItemStyle style, bool enabled, bool isChecked, bool isDynamic, bool drawBottomLine)
        {
            int left = rect.Left + Margin;
            Color textColor = enabled ? ThemesManager.Theme.ForeColor : ThemesManager.Theme.DisabledTextClr;

            bool radio = style == ListItemStyle.Radio || style == ListItemStyle.RadioButtonOn;
            bool check = style == ListItemStyle.CheckBox || style == ListItemStyle.Check || style == ListItemStyle.Checkable
                || style == ListItemStyle.WithCheckBox;
            if (radio || check)
            {
                Rectangle mark = new Rectangle(left, rect.Top + (rect.Height - MarkSize) / 2, MarkSize, MarkSize);
                using (Pen pen = new Pen(textColor, 2))
                using (Brush fill = new SolidBrush(ThemesManager.Theme.AccentColor))
                {
                    if (radio)
                    {
                        g.DrawEllipse(pen, mark);
                        if (isChecked) g.FillEllipse(fill, Rectangle.Inflate(mark, -6, -6));
                    }
                    else
                    {
                        g.DrawRectangle(pen, mark);
                        if (isChecked) g.FillRectangle(fill, Rectangle.Inflate(mark, -5, -5));
                    }
                }
                left = mark.Right + Margin;
            }

            if (headImage != null)
            {
                g.DrawImage(headImage, left, rect.Top + (rect.Height - headImage.Height) / 2);
                left += headImage.Width + Margin;
            }

            int right = rect.Right - Margin;
            if (!string.IsNullOrEmpty(unitText))
            {
                int w = (int)Math.Ceiling(g.MeasureString(unitText, ItemFont).Width);
                GraphicsHelper.DrawString(g, unitText, ItemFont, textColor, new Rectangle(right - w, rect.Top, w, rect.Height), Alignment.MiddleRight, false);
                right -= w + Margin;
            }
            int middle = left + (right - left) / 2;
            GraphicsHelper.DrawString(g, headText, ItemFont, textColor, new Rectangle(left, rect.Top, Math.Max(0, middle - left), rect.Height), Alignment.MiddleLeft, true, true);
            if (!string.IsNullOrEmpty(tailText))
            {
                Color tailColor = enabled && isDynamic ? ThemesManager.Theme.DynamicValueClr : textColor;
                GraphicsHelper.DrawString(g, tailText, ItemFont, tailColor, new Rectangle(middle, rect.Top, Math.Max(0, right - middle), rect.Height), Alignment.MiddleRight, true, true);
            }

            if (drawBottomLine)
            {
                using (Pen line = new Pen(ThemesManager.Theme.LightLineClr))
                {
                    g.DrawLine(line, rect.Left + Margin, rect.Bottom - 1, rect.Right - Margin, rect.Bottom - 1);
                }
            }
        }
    }
}
