/*
 * Renders the rows of HART list screens onto a caller's Graphics and lets the user pick a pressure
 * channel. Each public Draw method splits the row rectangle into a left half for names and a right
 * half for unit and value. When two texts share a side they are stacked in the top and bottom
 * halves. Every piece is passed to DrawText, which shrinks the font until the text fits and then
 * draws it through Native.DrawText. All fonts, brushes and layout widths are static and shared by
 * every call, and SelectPressureModules works on its own, apart from the drawing path.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Windows.Forms;
using VALBERA.UI.HART.Components;
using VALBERA.Resources;

using SelreFen.OS;

using VALBERA.Module.BaseChannels;
using VALBERA.Module.Pressure;
using VALBERA.Core;
using Settings = VALBERA.Core.Settings;
using static VALBERA.Module.Pressure.ExternalModules;

namespace VALBERA.UI.HART
{
    /// <summary>
    /// Holds no instance state. Every font, brush and pen is built once when the type is first
    /// used, so the brush colours are read from ThemesManager.Theme only at that moment and the
    /// same objects serve every call.
    /// </summary>
    class HartUIHelper
    {
        #region Private参数
        //左右边距
        private static int _MarginOfLineInfo = 20;
        //地址和型号之间的间距
        private static int _MarginOfAddrAndType = 10;
        //地址宽度
        private static int _AddressWidth = 30;
        //radio图片的宽度
        private static int _RadioImageWidth = 50;
        //箭头图片的宽度
        private static int _ArrowImageWidth = 20;
        //行内元素之间的间距
        private static int _ConflictMargin = 7;
        /// <summary>
        /// Base point size for the three shared fonts. The additional-info font uses one point less
        /// (15), and DrawText may draw any of them up to four points smaller than its own size.
        /// </summary>
        private const int _SMALL_FONTSIZE = 16;
        /// <summary>
        /// FontFamily
        /// </summary>
        private const string _FONTNAME = "Lucida Sans Unicode";
        /// <summary>
        /// 普通字体
        /// </summary>
        private static Font _RegularFont = new Font(_FONTNAME, _SMALL_FONTSIZE, FontStyle.Regular);
        /// <summary>
        /// 主字体
        /// </summary>
        private static Font _MainFont = new Font(_FONTNAME, _SMALL_FONTSIZE, FontStyle.Bold);
        /// <summary>
        /// 附加信息字体
        /// </summary>
        private static Font _AdditionalFont = new Font(_FONTNAME, _SMALL_FONTSIZE - 1, FontStyle.Regular);
        /// <summary>
        /// 地址 画刷
        /// </summary>
        private static SolidBrush _AddressBrush = new SolidBrush(Color.Green);
        /// <summary>
        /// 只读 画刷
        /// </summary>
        private static SolidBrush _ReadonlyBrush = new SolidBrush(ThemesManager.Theme.LabelBoxTextDisabledForeClr);
        /// <summary>
        /// 列表主文本 画刷
        /// </summary>
        private static SolidBrush _MainHeaderBrush = new SolidBrush(ThemesManager.Theme.LabelBoxHeadTextForeClr);
        /// <summary>
        /// 列表附加文本 画刷
        /// </summary>
        private static SolidBrush _AdditionalInfoBrush = new SolidBrush(ThemesManager.Theme.LabelSVForeClr);
        /// <summary>
        /// 列表动态文本 画刷
        /// </summary>
        private static SolidBrush _DynamicInfoBrush = new SolidBrush(Color.White);
        /// <summary>
        /// 列表主文本 画刷
        /// </summary>
        private static SolidBrush _MainInfoBrush = new SolidBrush(Color.White);
        /// <summary>
        /// 主题 线画
        /// </summary>
        private static Pen _LinePen = new Pen(ThemesManager.Theme.LineClr, 1);
        #endregion

        #region 通用绘制功能
        /// <summary>
        /// Draws one text into targetRect and does nothing for null or empty text. If the measured
        /// width exceeds 95% of the rectangle, it builds ever smaller copies of the font one point
        /// at a time, stops once a copy is more than three points under the original, and draws
        /// with the last copy. The caller's font is never disposed; only the temporary copies are.
        /// </summary>
        private static void DrawText(Graphics gImage, string text, Font normalFont, SolidBrush brush, Rectangle targetRect, Alignment textAligment)
        {
            //绘制文本
            if (!string.IsNullOrEmpty(text))
            {
                //支持 Center  Far 对齐方式
                HorizontalAlignment targetAlignment = VALBERA.Windows.Forms.GraphicsHelper.HorizonAlign(textAligment);
               
                Font decFont = normalFont;
                // Kept as the reference for the shrink limit, because decFont is replaced inside
                // the loop.
                float normalFontSize = decFont.Size;
                Size needSize = Size.Empty;
                needSize = gImage.MeasureString(text, decFont).ToSize();

                // Becomes true once decFont is a copy this method created and therefore must
                // dispose.
                bool isTempFont = false;
                // Example with a 16-point font and a 100-pixel rectangle: the limit is 95 pixels,
                // and sizes 15, 14 and 13 are measured in turn. If 13 still does not fit, 12 is
                // created, the loop breaks, and the text is drawn at 12 without being measured
                // again.
                while (needSize.Width > targetRect.Width * 0.95f)
                {
                    Font oldDecFont = decFont;
                    decFont = new Font(decFont.Name, decFont.Size - 1, decFont.Style);
                    if (isTempFont)
                    {
                        // The previous font is released only when it was itself a temporary copy,
                        // so the shared static font passed in by the caller survives.
                        oldDecFont.Dispose();
                    }
                    // The check comes before measuring, so the font that ends the loop is one step
                    // below the last size that was measured.
                    if (decFont.Size < normalFontSize - 3f)
                    {
                        break;
                    }
                    needSize = gImage.MeasureString(text, decFont).ToSize();
                    isTempFont = true;
                }

                // Fixed base flags for the native call; alignment bits are ORed on below.
                int textFormat = 0x00048800;
                //MiddleCenter
                if (targetAlignment == HorizontalAlignment.Center)
                {
                    // Center adds bit 1 and Right adds bit 2; any other alignment, such as Near,
                    // leaves both bits clear.
                    textFormat |= 0x00000001;
                }
                else if (targetAlignment == HorizontalAlignment.Right)
                {
                    textFormat |= 0x00000002;
                }

                // Bit 4 is added for every alignment. A centred text therefore ends up with
                // 0x00048805 and a right-aligned one with 0x00048806.
                textFormat |= 0x00000004;
                
                // Only brush.Color is passed on; the brush object itself takes no part in the
                // native drawing.
                Native.DrawText(gImage, text, decFont, brush.Color, targetRect, textFormat);

                if (isTempFont)
                {
                    // Disposed only after the native call has drawn with it. When no shrinking
                    // happened, decFont is still the caller's font and is left alone.
                    decFont.Dispose();
                }
            }
        }
        #endregion

        #region PublicStatic 接口
        /// <summary>
        /// 绘制 HART 轮询列表项
        /// </summary>
        /// <param name="g">画面</param>
        /// <param name="itemRect">单元矩阵</param>
        /// <param name="address">地址</param>
        /// <param name="deviceType">设备类型</param>
        /// <param name="manufacture">厂家信息</param>
        /// <param name="tag">Tag</param>
        /// <param name="bottomLine">显示底部下划线</param>
        public static void DrawPollingItem(Graphics g, Rectangle itemRect, string address, string deviceType, string manufacture, string tag, bool bottomLine)
        {
            //地址
            DrawText(g, address, _MainFont, _AddressBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, _AddressWidth, itemRect.Height), Alignment.Near);
            //设备类型
            DrawText(g, deviceType, _MainFont, _MainHeaderBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo + _MarginOfAddrAndType + _AddressWidth, itemRect.Top, itemRect.Width / 2 - _MarginOfAddrAndType - _MarginOfLineInfo, itemRect.Height), Alignment.Near);
            //厂商信息

            if (string.IsNullOrEmpty(tag))
            {
                // The address sits in a 30-pixel column 20 pixels in, and the device type starts
                // 60 pixels in (20 + 30 + 10). Without a tag, the manufacturer text fills the full
                // row height in the right half, right-aligned and ending 20 pixels before the
                // right edge. For a 400-pixel row it spans x = 200 to 380 relative to
                // itemRect.Left.
                DrawText(g, manufacture, _RegularFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top, itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height), Alignment.Far);
            }
            else
            {
                // With a tag, the manufacturer moves to the top half in the one-point-smaller font
                // and the tag takes the bottom half in the regular font, both in the same
                // right-hand column.
                DrawText(g, manufacture, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top, itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height / 2), Alignment.Far);
                //Tag
                DrawText(g, tag, _RegularFont, _DynamicInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top + itemRect.Height / 2, itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height / 2), Alignment.Far);
            }

        }
        /// <summary>
        /// 绘制过程参数条目
        /// </summary>
        /// <param name="g">绘图</param>
        /// <param name="itemRect">项目矩形区</param>
        /// <param name="mainName">主要名称</param>
        /// <param name="additionalName">附加信息</param>
        /// <param name="unit">单位</param>
        /// <param name="value">值</param>
        /// <param name="selected">是否选中</param>
        /// <param name="bottomLine">是否有下划线</param>
        public static void DrawProcessItem(Graphics g, Rectangle itemRect, string mainName, string additionalName, string unit, string value, bool selected, bool bottomLine)
        {
            //radio 图片
            Image currentRadioImage = selected ? ImagesManager.Control.Radio_Checked : ImagesManager.Control.Radio_UnChecked;
            //先绘制主要的描述
            if (string.IsNullOrEmpty(additionalName))
            {
                // With no additional name, the main name takes the full row height in the left
                // half. For a 400-pixel row this column is 180 pixels wide after the left margin.
                DrawText(g, mainName, _MainFont, _MainHeaderBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height), Alignment.Near);
            }
            else
            {

                // With an additional name the left column is split: the main name goes in the top
                // half and the additional name below it in the smaller font.
                DrawText(g, mainName, _MainFont, _MainHeaderBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height / 2), Alignment.Near);
                DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2, itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height / 2), Alignment.Near);
            }

            //绘制单位和值以及Radio图片
            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top, itemRect.Width / 2 - _RadioImageWidth, itemRect.Height / 2), Alignment.Far);
            // Unit and value always take the top and bottom halves of the right column, even when
            // the unit is empty. The column is narrowed by _RadioImageWidth, so the text ends 50
            // pixels before the right edge. The radio image is then centred both ways in that
            // 50-pixel strip; for example, a 24x24 image in a 60-pixel-high row lands 13 pixels
            // into the strip and 18 pixels below the top.
            DrawText(g, value, _MainFont, _DynamicInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top + itemRect.Height / 2, itemRect.Width / 2 - _RadioImageWidth, itemRect.Height / 2), Alignment.Far);

            //画出Radio的图片
            GraphicsHelper.DrawImageWithDefaultColorKey(
                g,
                currentRadioImage,
                 new Rectangle(itemRect.Right - _RadioImageWidth + (_RadioImageWidth - currentRadioImage.Width) / 2, itemRect.Top + (itemRect.Height - currentRadioImage.Height) / 2,
                 currentRadioImage.Width, currentRadioImage.Height));
        }
        /// <summary>
        /// 绘制普通条目
        /// </summary>
        /// <param name="g"></param>
        /// <param name="itemRect"></param>
        /// <param name="mainName"></param>
        /// <param name="additionalName"></param>
        /// <param name="unit"></param>
        /// <param name="value"></param>
        /// <param name="canEdit"></param>
        /// <param name="isDynamic"></param>
        /// <param name="bottomLine"></param>
        public static void DrawNormalItem(Graphics g, Rectangle itemRect, string mainName, string additionalName, string unit, string value, bool canEdit, bool isDynamic, bool bottomLine)
        {
            // Left column width for names: half the row minus the left margin, for example 180 for
            // a 400-pixel row.
            int leftMaxWidth = itemRect.Width / 2 - _MarginOfLineInfo;
            // Right column width for unit and value: half the row minus _ArrowImageWidth, so
            // right-aligned text ends 20 pixels before the row's right edge and that strip is kept
            // clear.
            int rightMaxWidth = itemRect.Width / 2 - _ArrowImageWidth;
            // Width available to a name and a right-hand text together, 360 for a 400-pixel row;
            // it is used only in the overlap test.
            int tempWidth = itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth;
            // Extra rightward shift of the right column; it stays zero unless the overlap test
            // fires.
            int midMargin = 0;

            // Editable rows draw the name with the header brush and the value with the dynamic or
            // main brush. The else branch repeats the same geometry with _ReadonlyBrush for name
            // and value.
            if (canEdit)
            {
                // With neither value nor unit there is nothing on the right, so the name may use
                // the whole width except the left margin and the arrow strip.
                if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(unit))
                {
                    if (string.IsNullOrEmpty(additionalName))
                    {
                        DrawText(g, mainName, _MainFont, _MainHeaderBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height), Alignment.Near);
                    }
                    else
                    {
                        DrawText(g, mainName, _MainFont, _MainHeaderBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height / 2), Alignment.Near);
                        DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2, itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height / 2), Alignment.Near);
                    }
                }
                else
                {
                    //需要测量文本的宽度 ， 如果主文本和值的宽度超过可用的则说明放不下，需要使文本变短
                    SizeF mainNameSize = g.MeasureString(mainName, _MainFont);
                    // All four left/right pairings are measured, because which texts share a
                    // half-row depends on which strings are empty.
                    SizeF additionalNameSize = g.MeasureString(additionalName, _AdditionalFont);
                    SizeF unitSize = g.MeasureString(unit, _AdditionalFont);
                    SizeF valueSize = g.MeasureString(value, _MainFont);

                    // Example: in a 400-pixel row, a 200-pixel name and a 170-pixel value sum to
                    // 370, which exceeds 360. Both columns then shrink to 173, and the right
                    // column starts at 207 instead of 200. The name ends at 193, leaving a
                    // 14-pixel gap before the right-hand text.
                    if (mainNameSize.Width + unitSize.Width > tempWidth || mainNameSize.Width + valueSize.Width > tempWidth || additionalNameSize.Width + unitSize.Width > tempWidth || additionalNameSize.Width + valueSize.Width > tempWidth)
                    {
                        leftMaxWidth -= _ConflictMargin;
                        rightMaxWidth -= _ConflictMargin;
                        midMargin = _ConflictMargin;
                    }

                    // The name block follows the same one-line or two-line rule as the empty-value
                    // case, but is limited to leftMaxWidth.
                    if (string.IsNullOrEmpty(additionalName))
                    {
                        DrawText(g, mainName, _MainFont, _MainHeaderBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, leftMaxWidth, itemRect.Height), Alignment.Near);
                    }
                    else
                    {
                        DrawText(g, mainName, _MainFont, _MainHeaderBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, leftMaxWidth, itemRect.Height / 2), Alignment.Near);
                        DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2, leftMaxWidth, itemRect.Height / 2), Alignment.Near);
                    }

                    // Without a unit, the value takes the full row height on the right. With a
                    // unit, the unit sits in the top half and the value in the bottom half.
                    if (string.IsNullOrEmpty(unit))
                    {
                        if (midMargin > 0)
                        {
                            // isDynamic only picks the value brush and has no effect on layout.
                            DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + midMargin, itemRect.Top, rightMaxWidth, itemRect.Height), Alignment.Far);
                        }
                        else
                        {
                            DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + midMargin, itemRect.Top, rightMaxWidth, itemRect.Height), Alignment.Far);
                        }
                    }
                    else
                    {
                        if (midMargin > 0)
                        {
                            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + midMargin, itemRect.Top, rightMaxWidth, itemRect.Height / 2), Alignment.Far);
                            DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + midMargin, itemRect.Top + itemRect.Height / 2, rightMaxWidth, itemRect.Height / 2), Alignment.Far);
                        }
                        else
                        {
                            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + midMargin, itemRect.Top, rightMaxWidth, itemRect.Height / 2), Alignment.Far);
                            DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + midMargin, itemRect.Top + itemRect.Height / 2, rightMaxWidth, itemRect.Height / 2), Alignment.Far);
                        }
                    }
                }
            }
            else
            {
                // Read-only rows use the same geometry as editable ones. Name and value are drawn
                // with _ReadonlyBrush, while the additional name and unit keep
                // _AdditionalInfoBrush.
                if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(unit))
                {
                    if (string.IsNullOrEmpty(additionalName))
                    {
                        DrawText(g, mainName, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height), Alignment.Near);
                    }
                    else
                    {
                        DrawText(g, mainName, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height / 2), Alignment.Near);
                        DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2, itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height / 2), Alignment.Near);
                    }
                }
                else
                {
                    //需要测量文本的宽度 ， 如果主文本和值的宽度超过可用的则说明放不下，需要使文本变短
                    SizeF mainNameSize = g.MeasureString(mainName, _MainFont);
                    SizeF additionalNameSize = g.MeasureString(additionalName, _AdditionalFont);
                    SizeF unitSize = g.MeasureString(unit, _AdditionalFont);
                    SizeF valueSize = g.MeasureString(value, _MainFont);

                    // Same overlap test and 7-pixel adjustment as for editable rows, so both
                    // branches lay text out identically.
                    if (mainNameSize.Width + unitSize.Width > tempWidth || mainNameSize.Width + valueSize.Width > tempWidth || additionalNameSize.Width + unitSize.Width > tempWidth || additionalNameSize.Width + valueSize.Width > tempWidth)
                    {
                        leftMaxWidth -= _ConflictMargin;
                        rightMaxWidth -= _ConflictMargin;
                        midMargin = _ConflictMargin;
                    }

                    if (string.IsNullOrEmpty(additionalName))
                    {
                        DrawText(g, mainName, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, leftMaxWidth, itemRect.Height), Alignment.Near);
                    }
                    else
                    {
                        DrawText(g, mainName, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, leftMaxWidth, itemRect.Height / 2), Alignment.Near);
                        DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2, leftMaxWidth, itemRect.Height / 2), Alignment.Near);
                    }

                    // As above, the unit moves the value into the bottom half; otherwise the value
                    // is vertically centred over the full row.
                    if (string.IsNullOrEmpty(unit))
                    {
                        if (midMargin > 0)
                        {
                            DrawText(g, value, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + midMargin, itemRect.Top, rightMaxWidth, itemRect.Height), Alignment.Far);
                        }
                        else
                        {
                            DrawText(g, value, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + midMargin, itemRect.Top, rightMaxWidth, itemRect.Height), Alignment.Far);
                        }
                    }
                    else
                    {
                        if (midMargin > 0)
                        {
                            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + midMargin, itemRect.Top, rightMaxWidth, itemRect.Height / 2), Alignment.Far);
                            DrawText(g, value, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + midMargin, itemRect.Top + itemRect.Height / 2, rightMaxWidth, itemRect.Height / 2), Alignment.Far);
                        }
                        else
                        {
                            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + midMargin, itemRect.Top, rightMaxWidth, itemRect.Height / 2), Alignment.Far);
                            DrawText(g, value, _MainFont, _ReadonlyBrush, new Rectangle(itemRect.Left + itemRect.Width / 2 + midMargin, itemRect.Top + itemRect.Height / 2, rightMaxWidth, itemRect.Height / 2), Alignment.Far);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 选择压力模块
        /// </summary>
        /// <returns></returns>
        public static PressureChannel SelectPressureModules()
        {
            //寻找可用的压力模块，如果只有一个直接返回
            PressureModule pressureModuleA = Entity.ExtPA;
            PressureModule pressureModuleB = Entity.ExtPB;
            DifferentialPressureModule diffModule = Entity.ExtDiff;
            // Candidates are added in the fixed order A, B, differential, which is also the order
            // handed to the selection dialog.
            List<PressureChannel> pressureList = new List<PressureChannel>();
            // Always holds the last candidate added. With exactly one candidate it is the answer
            // and no dialog is shown; with none it stays null.
            PressureChannel tempChannel = null;
            // Modules A and B count only when IsOnline is true.
            if (pressureModuleA.IsOnline)
            {
                pressureList.Add(pressureModuleA);
                tempChannel = pressureModuleA;
            }
            if (pressureModuleB.IsOnline)
            {
                pressureList.Add(pressureModuleB);
                tempChannel = pressureModuleB;
            }
            // The differential module is added whenever its settings entry is enabled, with no
            // IsOnline check.
            if(Settings.DifferentialPressureModuleConfig.Enable)
            {
                pressureList.Add(Entity.ExtDiff);
                tempChannel = Entity.ExtDiff;
            }
            // Example: with A online, B offline and the differential disabled there is one
            // candidate, so A is returned directly without asking the user.
            if (pressureList.Count > 1)
            {
                // The using block disposes the dialog after its result and selection have been
                // read.
                using (ChannelSelectionForm selForm = new ChannelSelectionForm( pressureList.ToArray()))
                {
                    // Any result other than OK, including closing the window, makes the method
                    // return null, so callers must handle a null channel.
                    if (selForm.ShowDialog() != DialogResult.OK)//取消
                    {
                        //退出
                        tempChannel = null;
                    }
                    else
                    {
                        // The cast holds because the dialog was given only PressureChannel items.
                        tempChannel = (PressureChannel)selForm.SelectedChannel;
                    }
                }
            }
            // Returns null, the single candidate, or the channel the user chose.
            return tempChannel;
        }

        #endregion
    }
}
