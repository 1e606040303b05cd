/*
 * Paints the rows of fieldbus list views onto a caller's Graphics: polling rows with address,
 * device type, manufacturer and tag; process rows with a radio image; and normal rows with name,
 * unit and value. Each public method splits the item rectangle into left and right parts using
 * fixed pixel margins. It hands every string to DrawText, which shrinks the font when the text is
 * too wide and draws through Native.DrawText with ellipsis flags. Fonts, brushes and margins are
 * static and shared by every call, so none of them is changed or disposed while drawing a row.
 */
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Resources;
using SelreFen.OS;

namespace VALBERA.UI.Fieldbus
{
    public class FieldbusUIHelper
    {
        /// <summary>
        /// Win32 DrawText format flags. Left alignment needs no flag because its value is zero.
        /// </summary>
        private const int DT_CENTER = 0x00000001;
        private const int DT_RIGHT = 0x00000002;
        private const int DT_VCENTER = 0x00000004;
        private const int DT_NOPREFIX = 0x00000800;
        private const int DT_END_ELLIPSIS = 0x00008000;
        private const int DT_WORD_ELLIPSIS = 0x00040000;

        /// <summary>
        /// Pixel offsets for splitting an item rectangle: the left inset before the first column,
        /// the gap between address and device type, the address column width, and the right-hand
        /// columns reserved for the radio image and for the edit arrow.
        /// </summary>
        private static int _MarginOfLineInfo = 20;
        private static int _MarginOfAddrAndType = 10;
        private static int _AddressWidth = 45;
        private static int _RadioImageWidth = 50;
        private static int _ArrowImageWidth = 20;

        /// <summary>
        /// Pixels taken from each column of a normal item, and added to the start of its right
        /// column, when a name and a value or unit would not fit side by side.
        /// </summary>
        private static int _ConflictMargin = 7;

        /// <summary>
        /// Shared fonts. DrawText may derive smaller copies of these but never disposes these
        /// instances, because every call reuses them.
        /// </summary>
        private static Font _RegularFont = new Font("Lucida Sans Unicode", 16, FontStyle.Regular);
        private static Font _MainFont = new Font("Lucida Sans Unicode", 16, FontStyle.Bold);
        private static Font _AdditionalFont = new Font("Lucida Sans Unicode", 15, FontStyle.Regular);

        /// <summary>
        /// Brush colours are read from the theme once, when the class is first used, so a later
        /// theme change does not reach these brushes.
        /// </summary>
        private static SolidBrush _AddressBrush = new SolidBrush(Color.Green);
        private static SolidBrush _ReadonlyBrush = new SolidBrush(ThemesManager.Theme.LabelBoxTextDisabledForeClr);
        private static SolidBrush _MainHeaderBrush = new SolidBrush(ThemesManager.Theme.LabelBoxHeadTextForeClr);
        private static SolidBrush _AdditionalInfoBrush = new SolidBrush(ThemesManager.Theme.LabelSVForeClr);
        private static SolidBrush _DynamicInfoBrush = new SolidBrush(ThemesManager.Theme.DynamicValueClr);
        private static SolidBrush _MainInfoBrush = new SolidBrush(ThemesManager.Theme.LabelBoxValueTextForeClr);

        private static Pen _LinePen = new Pen(ThemesManager.Theme.LineClr);

        /// <summary>
        /// Draws text inside targetRect with the given horizontal alignment and vertical centring,
        /// and does nothing for null or empty text. The font starts at normalFont and drops one
        /// point at a time while the measured width exceeds 95% of the rectangle width.
        /// </summary>
        private static void DrawText(Graphics gImage, string text, Font normalFont, SolidBrush brush, Rectangle targetRect, VALBERA.Windows.Forms.Alignment textAligment)
        {
            if (!string.IsNullOrEmpty(text))
            {
                // Only the horizontal part of the alignment is used; vertical placement always
                // comes from DT_VCENTER.
                HorizontalAlignment alignment = VALBERA.Windows.Forms.GraphicsHelper.HorizonAlign(textAligment);

                Font font = normalFont;
                // oldSize caps the shrinking. With a 16-point font the loop tries 15, 14 and 13,
                // then builds 12, which is below 16 - 3, and stops without measuring again. The
                // text may therefore still overflow and is then cut by the ellipsis flags.
                float oldSize = font.Size;
                Size size = Size.Empty;
                size = gImage.MeasureString(text, font).ToSize();
                // Tracks whether font is a copy made here. The first pass keeps normalFont alive
                // because it is shared, and later passes dispose the copy they replace.
                bool disposeOldFont = false;
                // The 0.95 factor leaves a 5% margin. In the 45-pixel address column, text wider
                // than 42.75 pixels starts the shrinking.
                while ((size.Width > (targetRect.Width * 0.95f)))
                {
                    Font oldFont = font;
                    font = new Font(font.Name, font.Size - 1, font.Style);
                    if (disposeOldFont) { oldFont.Dispose(); }
                    if (font.Size < oldSize - 3) { break; }
                    size = gImage.MeasureString(text, font).ToSize();
                    disposeOldFont = true;
                }

                // DT_NOPREFIX stops an ampersand in a name from being read as a mnemonic prefix.
                // The ellipsis flags cut text that still does not fit.
                int format = DT_NOPREFIX | DT_END_ELLIPSIS | DT_WORD_ELLIPSIS;
                // Left alignment adds nothing; centre and right add DT_CENTER or DT_RIGHT.
                if (alignment == HorizontalAlignment.Center)
                {
                    format |= DT_CENTER;
                }
                else if (alignment == HorizontalAlignment.Right)
                {
                    format |= DT_RIGHT;
                }
                format |= DT_VCENTER;
                Native.DrawText(gImage, text, font, brush.Color, targetRect, format);
                // Only a font created by the loop is disposed here. Every caller passes one of the
                // shared static fonts as normalFont.
                if (disposeOldFont)
                {
                    font.Dispose();
                }
            }
        }

        /// <summary>
        /// Lays out one polling row: the address in green in a 45-pixel column after the 20-pixel
        /// left inset, the device type from there to the middle, and the manufacturer right-aligned
        /// in the right half, ending 20 pixels before the right edge.
        /// </summary>
        public static void DrawPollingItem(Graphics g, Rectangle itemRect, string address, string deviceType, string manufacture, string tag, bool bottomLine)
        {
            DrawText(g, address, _MainFont, _AddressBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, _AddressWidth, itemRect.Height), VALBERA.Windows.Forms.Alignment.MiddleLeft);

            // The device type starts at Left + 20 + 10 + 45 = Left + 75 and is W/2 - 75 wide, so
            // it ends exactly at the middle. For a 400-pixel row it spans 75 to 200.
            DrawText(g, deviceType, _MainFont, _MainHeaderBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo + _MarginOfAddrAndType + _AddressWidth, itemRect.Top, itemRect.Width / 2 - _MarginOfAddrAndType - _MarginOfLineInfo - _AddressWidth, itemRect.Height), VALBERA.Windows.Forms.Alignment.MiddleLeft);

            // Without a tag, the manufacturer fills the row height in the 16-point font. With a
            // tag, the manufacturer moves to the top half in 15-point and the tag goes to the
            // bottom half in the dynamic-value colour.
            if (string.IsNullOrEmpty(tag))
            {
                DrawText(g, manufacture, _RegularFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top, itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height), VALBERA.Windows.Forms.Alignment.MiddleRight);
            }
            else
            {
                DrawText(g, manufacture, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top, itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleRight);
                DrawText(g, tag, _RegularFont, _DynamicInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top + itemRect.Height / 2, itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleRight);
            }
        }

        /// <summary>
        /// Lays out one process row: names in the left half, unit above value in the right half,
        /// and a checked or unchecked radio image in the 50-pixel column at the right edge.
        /// </summary>
        public static void DrawProcessItem(Graphics g, Rectangle itemRect, string mainName, string additionalName, string unit, string value, bool selected, bool bottomLine)
        {
            Image image = selected ? ImagesManager.Control.Radio_Checked : ImagesManager.Control.Radio_UnChecked;

            // With no additional name, the main name is centred over the full height. Otherwise it
            // takes the top half and the additional name takes the bottom half.
            if (string.IsNullOrEmpty(additionalName))
            {
                DrawText(g, mainName, _MainFont, _MainHeaderBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height), VALBERA.Windows.Forms.Alignment.MiddleLeft);
            }
            else
            {
                DrawText(g, mainName, _MainFont, _MainHeaderBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleLeft);
                DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2, itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleLeft);
            }

            // Unit and value stop 50 pixels before the right edge to leave the radio column free.
            // An empty unit or value draws nothing.
            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top, itemRect.Width / 2 - _RadioImageWidth, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleRight);

            DrawText(g, value, _MainFont, _DynamicInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top + itemRect.Height / 2, itemRect.Width / 2 - _RadioImageWidth, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleRight);

            // The image is centred in the radio column. For a 30-pixel-wide image, x = Right - 50
            // + (50 - 30) / 2 = Right - 40, and y is centred the same way within the row height.
            VALBERA.Windows.Forms.GraphicsHelper.DrawImageWithDefaultColorKey(g, image, new Rectangle(itemRect.Right - _RadioImageWidth + (_RadioImageWidth - image.Width) / 2, itemRect.Top + (itemRect.Height - image.Height) / 2, image.Width, image.Height));
        }

        /// <summary>
        /// Lays out one normal row: names on the left and unit above value on the right, keeping
        /// the last 20 pixels for the arrow column. canEdit picks the colours. Editable rows use
        /// the header brush for the main name and, by isDynamic, the dynamic or plain value brush.
        /// Read-only rows draw the main name and value with the disabled brush. The additional name
        /// and unit keep the additional-info brush in both cases.
        /// </summary>
        public static void DrawNormalItem(Graphics g, Rectangle itemRect, string mainName, string additionalName, string unit, string value, bool canEdit, bool isDynamic, bool bottomLine)
        {
            // Widths of the left text column (W/2 - 20, starting 20 pixels in) and of the right
            // one (W/2 - 20, ending at the arrow column). For W = 400 they span 20..200 and
            // 200..380, touching at the middle.
            int leftEdit = itemRect.Width / 2 - _MarginOfLineInfo;
            int leftShow = itemRect.Width / 2 - _ArrowImageWidth;

            // Space available for a name and a right-hand string side by side; for W = 400 it is
            // 360.
            int windowWidth = itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth;

            // Added to the x start of the right column: 0 normally, _ConflictMargin when the text
            // does not fit.
            int verticalOffsetCheck = 0;

            if (canEdit)
            {
                // With neither value nor unit, the names get the whole row up to the arrow column
                // instead of only the left half.
                if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(unit))
                {
                    if (string.IsNullOrEmpty(additionalName))
                    {
                        // 描绘item
                        DrawText(g, mainName, _MainFont, _MainHeaderBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height), VALBERA.Windows.Forms.Alignment.MiddleLeft);
                    }
                    else
                    {
                        // 描绘item
                        DrawText(g, mainName, _MainFont, _MainHeaderBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleLeft);
                        DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2, itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleLeft);
                    }
                }
                else
                {
                    // Sizes are measured at full font size, before DrawText may shrink anything.
                    SizeF mainNameSize = g.MeasureString(mainName, _MainFont);
                    SizeF additionalNameSize = g.MeasureString(additionalName, _AdditionalFont);

                    SizeF unitSize = g.MeasureString(unit, _AdditionalFont);
                    SizeF valueSize = g.MeasureString(value, _MainFont);

                    // If any name plus any right-hand string would exceed windowWidth, both
                    // columns lose 7 pixels and the right column starts 7 pixels later. For W =
                    // 400 the left column becomes 20..193 and the right 207..380, opening a
                    // 14-pixel gap while both outer edges stay put.
                    if (mainNameSize.Width + unitSize.Width > windowWidth ||
                        mainNameSize.Width + valueSize.Width > windowWidth ||
                        additionalNameSize.Width + unitSize.Width > windowWidth ||
                        additionalNameSize.Width + valueSize.Width > windowWidth)
                    {
                        leftEdit -= _ConflictMargin;
                        leftShow -= _ConflictMargin;
                        verticalOffsetCheck = _ConflictMargin;
                    }

                    // The main name is drawn with width leftEdit, so after a conflict it is 7
                    // pixels narrower.
                    if (string.IsNullOrEmpty(additionalName))
                    {
                        // 描绘item
                        DrawText(g, mainName, _MainFont, _MainHeaderBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, leftEdit, itemRect.Height), VALBERA.Windows.Forms.Alignment.MiddleLeft);
                    }
                    else
                    {
                        // 描绘item
                        DrawText(g, mainName, _MainFont, _MainHeaderBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, leftEdit, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleLeft);
                        DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2, leftEdit, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleLeft);
                    }

                    // Without a unit, the value is centred over the full row height. With a unit,
                    // the unit takes the top half and the value the bottom half.
                    if (string.IsNullOrEmpty(unit))
                    {
                        if (verticalOffsetCheck > 0)
                        {
                            // The x start includes verticalOffsetCheck, so a conflict moves the
                            // value 7 pixels right while leftShow keeps its right edge at the
                            // arrow column.
                            DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + verticalOffsetCheck, itemRect.Top, leftShow, itemRect.Height), VALBERA.Windows.Forms.Alignment.MiddleRight);
                        }
                        else
                        {
                            DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + verticalOffsetCheck, itemRect.Top, leftShow, itemRect.Height), VALBERA.Windows.Forms.Alignment.MiddleRight);
                        }
                    }
                    else
                    {
                        if (verticalOffsetCheck > 0)
                        {
                            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + verticalOffsetCheck, itemRect.Top, leftShow, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleRight);

                            DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + verticalOffsetCheck, itemRect.Top + itemRect.Height / 2, leftShow, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleRight);
                        }
                        else
                        {
                            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + verticalOffsetCheck, itemRect.Top, leftShow, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleRight);

                            DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + verticalOffsetCheck, itemRect.Top + itemRect.Height / 2, leftShow, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleRight);
                        }
                    }
                }
            }
            else
            {
                // Read-only rows follow the same layout as editable ones; only the main name and
                // value switch to the disabled brush.
                if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(unit))
                {
                    if (string.IsNullOrEmpty(additionalName))
                    {
                        // 描绘item
                        DrawText(g, mainName, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height), VALBERA.Windows.Forms.Alignment.MiddleLeft);
                    }
                    else
                    {
                        // 描绘item
                        DrawText(g, mainName, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleLeft);
                        // The additional name keeps the additional-info colour even on a read-only
                        // row.
                        DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2, itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleLeft);
                    }
                }
                else
                {
                    SizeF mainNameSize = g.MeasureString(mainName, _MainFont);
                    SizeF additionalNameSize = g.MeasureString(additionalName, _AdditionalFont);

                    SizeF unitSize = g.MeasureString(unit, _AdditionalFont);
                    SizeF valueSize = g.MeasureString(value, _MainFont);

                    // Same overflow test as the editable branch, with the same 7-pixel narrowing
                    // of both columns.
                    if (mainNameSize.Width + unitSize.Width > windowWidth ||
                        mainNameSize.Width + valueSize.Width > windowWidth ||
                        additionalNameSize.Width + unitSize.Width > windowWidth ||
                        additionalNameSize.Width + valueSize.Width > windowWidth)
                    {
                        leftEdit -= _ConflictMargin;
                        leftShow -= _ConflictMargin;
                        verticalOffsetCheck = _ConflictMargin;
                    }

                    if (string.IsNullOrEmpty(additionalName))
                    {
                        // 描绘item
                        DrawText(g, mainName, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, leftEdit, itemRect.Height), VALBERA.Windows.Forms.Alignment.MiddleLeft);
                    }
                    else
                    {
                        // 描绘item
                        DrawText(g, mainName, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, leftEdit, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleLeft);
                        DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2, leftEdit, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleLeft);
                    }

                    if (string.IsNullOrEmpty(unit))
                    {
                        if (verticalOffsetCheck > 0)
                        {
                            DrawText(g, value, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + verticalOffsetCheck, itemRect.Top, leftShow, itemRect.Height), VALBERA.Windows.Forms.Alignment.MiddleRight);
                        }
                        else
                        {
                            DrawText(g, value, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + verticalOffsetCheck, itemRect.Top, leftShow, itemRect.Height), VALBERA.Windows.Forms.Alignment.MiddleRight);
                        }
                    }
                    else
                    {
                        if (verticalOffsetCheck > 0)
                        {
                            // The unit keeps the additional-info colour on read-only rows, and
                            // only the value below it is drawn disabled.
                            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + verticalOffsetCheck, itemRect.Top, leftShow, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleRight);

                            DrawText(g, value, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + verticalOffsetCheck, itemRect.Top + itemRect.Height / 2, leftShow, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleRight);
                        }
                        else
                        {
                            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + verticalOffsetCheck, itemRect.Top, leftShow, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleRight);

                            DrawText(g, value, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + verticalOffsetCheck, itemRect.Top + itemRect.Height / 2, leftShow, itemRect.Height / 2), VALBERA.Windows.Forms.Alignment.MiddleRight);
                        }
                    }
                }
            }
        }
    }
}
