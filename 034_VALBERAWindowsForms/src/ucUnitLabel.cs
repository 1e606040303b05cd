/*
 * Shows a caption with an optional icon and paints it all off-screen before one copy to the
 * screen. Long text is fitted by GraphicsHelper.AutoAdjustUnit, which can shrink the font or split
 * the text across two lines. Mouse down, move and up drive the Active flag, whose setter repaints,
 * and the private Click handler runs after a release. The base Click and DoubleClick are
 * suppressed. When transparent, the label copies its background from a ucPanel parent's stretched
 * image or back color, or else has GraphicsHelper draw it. DefWndProc filters left-button messages
 * through global click and lock flags and can forward them to the parent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using VALBERA.Windows.Drawing;
using VALBERA.Resources;

using SelreFen.OS;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// 单元格标签 - 插值或者缩短文本
    /// </summary>
    /// <remarks>
    /// 1. 使用其它接口属性 WidthInImageText 控制图文位置
    /// </remarks>
    public class ucUnitLabel : ucBaseControl
    {
        /// <summary>
        /// A static field read from the theme once, when the type is first used; it is not re-read
        /// afterward.
        /// </summary>
        public static Color HighlightColor = ThemesManager.Theme.HighlightTextClr;

        /// <summary>
        /// 获取或者设置边框颜色
        /// </summary>
        private Color borderColor = ThemesManager.Theme.LightLineClr;
        /// <summary>
        /// 获取或者设置边框颜色
        /// </summary>
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }
        /// <summary>
        /// 确定是否有必要序列化 BorderColor 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeBorderColor()
        {
            return BorderColor != ThemesManager.Theme.LightLineClr;
        }

        /// <summary>
        /// 获取或者设置激活状态的文本颜色
        /// </summary>
        private Color activedForeColor = ThemesManager.Theme.ActivedTextClr;

        /// <summary>
        /// OnPaint uses this color for the text whenever the control is disabled, in place of
        /// ForeColor.
        /// </summary>
        private Color disabledForeColor = ThemesManager.Theme.DisabledTextClr;
        public Color DisabledForeColor
        {
            get { return disabledForeColor; }
            set { disabledForeColor = value; }
        }
        private bool ShouldSerializeDisabledForeColor()
        {
            return DisabledForeColor != ThemesManager.Theme.DisabledTextClr;
        }

        private Image image = null;
        public Image Image
        {
            get
            {
                return image;
            }
            set
            {
                // Assigning the reference already held does nothing. Any other value, null
                // included, repaints at once.
                if (image == value) return;
                image = value;
                Refresh();
            }
        }
        /// <summary>
        /// 确定是否有必要序列化 Image 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeImage()
        {
            return Image != null;
        }
        /// <summary>
        /// The layout mode passed to TextImageRelation when an image is set; changing it does not
        /// repaint by itself.
        /// </summary>
        private TextImageRelationStyle textImageRelationStyle = TextImageRelationStyle.Overlay;
        public TextImageRelationStyle TextImageRelationStyle
        {
            get { return textImageRelationStyle; }
            set { textImageRelationStyle = value; }
        }
        /// <summary>
        /// 确定是否有必要序列化 TextImageRelation 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeTextImageRelation()
        {
            return TextImageRelationStyle != TextImageRelationStyle.Overlay;
        }
        private Alignment alignment = Alignment.MiddleCenter;
        public Alignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }
        /// <summary>
        /// 确定是否有必要序列化 Alignment 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeAlignment()
        {
            return Alignment != Alignment.MiddleCenter;
        }
        /// <summary>
        /// Flag for a solid one-pixel border. It has no effect in design mode, where OnPaint always
        /// draws a dashed border instead.
        /// </summary>
        private bool _border = false;
        public bool Border
        {
            set
            {
                _border = value;
            }
            get
            {
                return _border;
            }
        }
        /// <summary>
        /// 确定是否有必要序列化 Border 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeBorder()
        {
            return Border;
        }
        /// <summary>
        /// Defaults to true, so the label paints its parent's background unless this is turned off;
        /// only false is serialized.
        /// </summary>
        private bool _transparent = true;
        public bool Transparent
        {
            set
            {
                _transparent = value;
            }
            get
            {
                return _transparent;
            }
        }
        /// <summary>
        /// 确定是否有必要序列化 BackColorTransparent 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeTransparent()
        {
            return !Transparent;
        }
        private bool active = false;

        [System.ComponentModel.DefaultValue(false)]
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                // Only a real change repaints. The mouse handlers assign this on many events, so
                // repeated equal values cost nothing.
                if (active != value)
                {
                    active = value;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// 确定是否有必要序列化 Active 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeActive()
        {
            return Active == true;
        }
        /// <summary>
        /// When true, OnPaint lets GraphicsHelper.AutoAdjustUnit fit the caption; when false the
        /// text is drawn in Font as measured.
        /// </summary>
        private bool autoAdjustmentFont = true;
        /// <summary>
        /// 获得或设置是否自动调整显示文本
        /// </summary>
	    public bool AutoAdjustmentFont
        {
            get { return autoAdjustmentFont; }
            set { autoAdjustmentFont = value; }
        }
        /// <summary>
        /// 确定是否有必要序列化 AutoAdjustmentFont 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeAutoAdjustmentFont()
        {
            return !autoAdjustmentFont;
        }
        /// <summary>
        /// Gap between icon and text for ImageBeforeText. 4 is the neutral value, because OnPaint
        /// shifts the text by WidthInImageText minus 4.
        /// </summary>
        private int widthInImageText = 4;
        /// <summary>
        /// 获取或设置图文横向距离，在 TextImageRelation 为 ImageBeforeText 时，生效
        /// </summary>
        public int WidthInImageText
        {
            get { return widthInImageText; }
            set { widthInImageText = value; }
        }
        /// <summary>
        /// 确定是否有必要序列化 WidthInImageText 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeWidthInImageText()
        {
            // Only a value other than the default of 4 is written out.
            return WidthInImageText != 4;
        }

        // Events ==========================================================//
        private EventHandler _Click = null;
        /// <summary>
        /// Handlers are stored here and not in the base Click event. They are raised on a release
        /// inside the control; with none attached, the mouse handlers below do nothing.
        /// </summary>
        public event EventHandler Click
        {
            add { _Click += value; }
            remove { _Click -= value; }
        }


        /// <summary>
        /// 初始化控件
        /// </summary>
        public ucUnitLabel()
        {
            // These values are the defaults that ShouldSerializeFont and ShouldSerializeForeColor
            // compare against.
            Font = new Font("Lucida Sans Unicode", 16, FontStyle.Regular);
            BackColor = ThemesManager.Theme.WorkspaceBackClr;
            ForeColor = ThemesManager.Theme.InfoTextClr;

            // In the designer, the button border color is used for the dashed outline that OnPaint
            // draws there.
            if (IsDesignMode)
            {
                BorderColor = ThemesManager.Theme.ButtonBorderClr;
            }
        }

        /// <summary>
        /// 回收控件资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {

            // Any exception during cleanup is swallowed, and the finally block still reaches
            // base.Dispose.
            try
            {
                // Only the reference is dropped. The Image object itself is not disposed here, so
                // whoever supplied it still owns it.
                if (disposing)
                {
                    //如果有必要回收，则回收图标控件指向的资源
                    image = null;
                }
            }
            catch { }
            finally
            {
                base.Dispose(disposing);
            }
        }
        /// <summary>
        /// 确定是否有必要序列化 Font 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeFont()
        {
            // Compared with the constructor's font; any difference in name, size or style makes
            // the designer write Font.
            return !Font.Name.Equals("Lucida Sans Unicode") || Font.Size != 16 || Font.Style != FontStyle.Regular;
        }
        /// <summary>
        /// 确定是否有必要序列化 ForeColor 属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeForeColor()
        {
            return ForeColor != ThemesManager.Theme.InfoTextClr;
        }
        #region ======= 事件处理 =======
        /// <summary>
        /// 鼠标按下时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {

            // The press point is stored so that OnMouseMove can tell when the pointer crosses the
            // edge. Setting Active here shows the pressed state at once.
            if (Enabled && !Locked && _Click != null)
            {
                lastCursorCoordinateX = e.X;
                lastCursorCoordinateY = e.Y;
                Active = true;
                base.OnMouseDown(e);
            }

        }

        /// <summary>
        /// The last pointer position, in control coordinates, seen during a press or a move.
        /// </summary>
        private int lastCursorCoordinateX = 0;
        private int lastCursorCoordinateY = 0;
        /// <summary>
        /// 鼠标移动时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {

            if (Enabled && !Locked && _Click != null)
            {
                // Active changes only when the pointer crosses the client edge relative to the
                // previous event. Example: moving from (5,5) to (-2,5) on a 50-wide label turns
                // Active off, and moving back turns it on.
                if (ClientRectangle.Contains(e.X, e.Y) != ClientRectangle.Contains(lastCursorCoordinateX, lastCursorCoordinateY))
                {
                    if (ClientRectangle.Contains(e.X, e.Y)) Active = true;
                    else Active = false;
                }
                lastCursorCoordinateX = e.X;
                lastCursorCoordinateY = e.Y;
                base.OnMouseMove(e);
            }

        }

        /// <summary>
        /// 鼠标抬起时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Enabled && !Locked && _Click != null)
            {
                // Active is cleared and the base handler runs before the Click handler. A release
                // outside the client area skips the handler, so dragging off before releasing
                // cancels the click.
                Active = false;
                base.OnMouseUp(e);
                if (ClientRectangle.Contains(e.X, e.Y)) _Click(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// 屏蔽基类此事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClick(EventArgs e) { }
        /// <summary>
        /// 屏蔽基类此事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDoubleClick(EventArgs e) { }
        #endregion


        #region ======= 触摸处理 =======
        /// <summary>
        /// 单体时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTap(GestureEventArgs e)
        {
            // A tap is passed on, with a touch sound, only when the label is unlocked and a
            // TappedEvent subscriber exists.
            if (!Locked)
            {
                if (TappedEvent != null)
                {
                    Utils.TouchingSound();
                    base.OnTap(e);
                }
            }
        }
        /// <summary>
        /// 双击时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDoubleTap(GestureEventArgs e)
        {
            base.OnDoubleTap(e);
        }
        /// <summary>
        /// 长按钮时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHold(GestureEventArgs e)
        {
            base.OnHold(e);
        }
        #endregion


        /// <summary>
        /// 修改重绘方式
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            #region 用后台位图俩缓冲绘图---------------------
            // The off-screen bitmap and clip region for the whole paint; everything is released
            // after the single copy at the end.
            Bitmap bp = new Bitmap(Width, Height);
            Graphics gp = Graphics.FromImage(bp);
            Region rg = new Region(ClientRectangle);
            gp.Clip = rg;
            #endregion -------------


            #region 设置显示区域
            Rectangle rc = ClientRectangle;
            Rectangle iR = Rectangle.Empty;
            // A transparent label reproduces what lies behind it by itself, since
            // OnPaintBackground is empty.
            if (Transparent)
            {
                //如果为父容器类为ucPanel，则调用图标绘制实现背景的绘制
                if (Parent is ucPanel)
                {
                    ucPanel p = Parent as ucPanel;
                    if (p != null)
                    {
                        if (p.Image != null)
                        {
                            //使用全局图标时，截取背图
                            Bitmap pp = new Bitmap(p.Width, p.Height);
                            // The panel's image is stretched to the panel's size in a temporary
                            // bitmap. Then the slice under this label, at its Bounds, is copied to
                            // the origin of the label's bitmap. Example: a 60x20 label at (30,10)
                            // copies panel pixels (30,10) through (90,30).
                            Graphics gg = Graphics.FromImage(pp);
                            gg.DrawImage(p.Image,
                                new Rectangle(0, 0, p.Width, p.Height),
                                new Rectangle(0, 0, p.Image.Width, p.Image.Height), GraphicsUnit.Pixel);
                            gp.DrawImage(pp, 0, 0, Bounds, GraphicsUnit.Pixel);
                            gg.Dispose();
                            pp.Dispose();
                        }
                        else gp.Clear(p.BackColor);
                    }
                }
                else
                {
                    // Any parent other than ucPanel is drawn by GraphicsHelper.DrawBackground.
                    GraphicsHelper.DrawBackground(gp, this);
                }
            }
            else
            {
                gp.Clear(BackColor);
            }
            if (Image != null)
            {
                // iR receives the icon area and rc the text area for the chosen layout style.
                iR = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image, out rc);
                if (TextImageRelationStyle == TextImageRelationStyle.ImageBeforeText)
                {
                    // Shifts the text by WidthInImageText minus the default 4. Example: a value of
                    // 10 moves rc.X right by 6 and narrows rc by 6, while the default leaves rc
                    // unchanged.
                    rc = new Rectangle(rc.X + WidthInImageText - 4, rc.Y, rc.Width - WidthInImageText + 4, rc.Height);
                }
            }
            else iR = Rectangle.Empty;

            if (IsDesignMode)
            {
                // Width-1 and Height-1 keep the one-pixel pen's right and bottom lines inside the
                // bitmap.
                Rectangle er = new Rectangle(0, 0, Width - 1, Height - 1);
                Pen bp2 = new Pen(BorderColor, 1);
                bp2.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                gp.DrawRectangle(bp2, er);
                bp2.Dispose();
            }
            else if (Border)
            {
                Pen bp2 = new Pen(BorderColor, 1);
                Rectangle er = new Rectangle(0, 0, Width - 1, Height - 1);
                gp.DrawRectangle(bp2, er);
                bp2.Dispose();
            }
            #endregion

            // 绘制文本

            #region 设置字体和颜色=============
            //设置文本框输出
            string strShowText = Text;
            Rectangle strRect = rc;
            HorizontalAlignment horizontalTextAlignment = GraphicsHelper.HorizonAlign(Alignment);
            VerticalAlignment verticalTextAlignment = GraphicsHelper.VerticalAlign(Alignment);
            #region 绘制文本
            // With empty text none of the layout below runs, so an ImageBeforeText icon keeps the
            // position TextImageRelation computed.
            if (!string.IsNullOrEmpty(strShowText))
            {

                Font fontShowText = Font;
                Color foreColor = Color.Empty;
                // Disabled takes precedence over Active when the text color is chosen.
                if (!Enabled)
                {
                    foreColor = DisabledForeColor;
                }
                else
                {
                    if (Active) foreColor = activedForeColor;
                    else foreColor = ForeColor;
                }

                Size nLen = Size.Empty;
                nLen = gp.MeasureString(strShowText, fontShowText).ToSize();

                bool isAdjust = false;
                Font fontName2 = null;
                bool upDown = false;
                Size nameSize = new Size(0, 0);
                List<string> arrayAdjustText = null;
                Rectangle emailRect = Rectangle.Empty;
                if (AutoAdjustmentFont)
                {
                    // AutoAdjustUnit reports whether it adjusted the text. It also returns the
                    // size and font of the first line, the text pieces, whether a second line is
                    // used, and that line's font and size.
                    isAdjust = GraphicsHelper.AutoAdjustUnit(gp, strShowText, rc, Font, out nLen, out fontShowText, out arrayAdjustText, out upDown, out fontName2, out nameSize);

                    // With no adjustment or no pieces, the original measure and Font are restored
                    // and the single-line layout is used.
                    if (!isAdjust
                        || arrayAdjustText.Count < 1)
                    {
                        nLen = gp.MeasureString(strShowText, Font).ToSize();
                        fontShowText = Font;
                        upDown = false;
                    }
                }

                Brush fontColor = new SolidBrush(foreColor);
                int startX, startY;
                int startX2 = 0;
                int startY2 = 0;
                StringFormat sf = new StringFormat();
                sf.FormatFlags = StringFormatFlags.NoWrap;
                //  设置文本对齐方式
                if (horizontalTextAlignment == HorizontalAlignment.Center)
                {
                    sf.Alignment = StringAlignment.Center;
                    // Positions are relative to rc. Example: rc width 100 and text width 60 give
                    // startX 20 centered, 0 left and 40 right, and negative values clamp to 0.
                    // startX2 places the second line the same way.
                    startX = (rc.Width - nLen.Width) / 2;
                    if (upDown) startX2 = (rc.Width - nameSize.Width) / 2;
                }
                else
                    if (horizontalTextAlignment == HorizontalAlignment.Left)
                    {
                        sf.Alignment = StringAlignment.Near;
                        startX = 0;
                        if (upDown) startX2 = 0;
                    }
                    else
                    {
                        sf.Alignment = StringAlignment.Far;
                        startX = rc.Width - nLen.Width;
                        if (upDown) startX2 = rc.Width - nameSize.Width;
                    }
                if (startX < 0) startX = 0;
                if (startX2 < 0) startX2 = 0;

                sf.LineAlignment = StringAlignment.Near;
                if (verticalTextAlignment == VerticalAlignment.Middle)
                {
                    if (upDown)
                    {
                        // For two lines, their combined height is placed and the second line
                        // starts directly below the first. Example: rc height 60, a 20-high first
                        // line and a 16-high second line, centered, give startY 12 and startY2 32.
                        startY = (rc.Height - nLen.Height - nameSize.Height) / 2;
                        startY2 = startY + nLen.Height;
                    }
                    else startY = (rc.Height - nLen.Height) / 2;
                }
                else
                    if (verticalTextAlignment == VerticalAlignment.Top)
                    {
                        if (upDown)
                        {
                            startY = 0;
                            startY2 = startY + nLen.Height;
                        }
                        else startY = 0;
                    }
                    else
                    {
                        if (upDown)
                        {
                            startY = rc.Height - nLen.Height - nameSize.Height;
                            startY2 = startY + nLen.Height;
                        }
                        else startY = rc.Height - nLen.Height;
                    }
                // emailRect has to be built before strRect is replaced. strRect still equals rc
                // here, so its width caps the second line at the text area's width.
                if (upDown)
                    emailRect = new Rectangle(
                        rc.Left + startX2,
                        rc.Top + startY2,
                        strRect.Width > nameSize.Width ? nameSize.Width : strRect.Width,
                        nameSize.Height);


                // The first line's rectangle uses its measured size, with the width capped at the
                // text area's width.
                strRect = new Rectangle(
                    rc.Left + startX,
                    rc.Top + startY,
                    strRect.Width > nLen.Width ? nLen.Width : strRect.Width,
                    nLen.Height);


                // An active label without an icon gets the text area filled with the inverted back
                // color as a press highlight.
                if (Active && Image == null)
                {
                    SolidBrush brush = new SolidBrush(ImageHelper.InvertColor(BackColor));
                    gp.FillRectangle(brush, strRect);
                    brush.Dispose();
                }
                if (isAdjust)
                {
                    if (upDown)
                    {
                        // In two-line mode, piece 1 is drawn below in the second font and piece 0
                        // above in the first font. In one-line mode, GetAdjustText joins the
                        // pieces.
                        gp.DrawString(arrayAdjustText[1], fontName2, fontColor, emailRect, sf);
                        gp.DrawString(arrayAdjustText[0], fontShowText, fontColor, strRect, sf);
                    }
                    else gp.DrawString(GraphicsHelper.GetAdjustText(arrayAdjustText), fontShowText, fontColor, strRect, sf);
                }
                else gp.DrawString(strShowText, fontShowText, fontColor, strRect, sf);
                #endregion 绘制文本完成



                fontColor.Dispose();
                // Only fonts that the adjustment created are disposed; the control's own Font is
                // kept.
                if (fontShowText != Font) fontShowText.Dispose();
                if (fontName2 != null) fontName2.Dispose();
                // For ImageBeforeText, the icon is placed left of where the text actually landed.
                // Example: text at x=50, a 24-pixel icon and a gap of 4 give iR.X 22.
                if (TextImageRelationStyle == TextImageRelationStyle.ImageBeforeText) iR.X = strRect.Left - (Image != null ? Image.Width : 0) - WidthInImageText;
            }
            #endregion

            if (Image != null)
            {
                // The icon is drawn after the text, so it sits over any highlight fill.
                GraphicsHelper.DrawImageWithDefaultColorKey(gp, Image, iR, Alignment.MiddleCenter);
            }

            if (Selected)
            {
                // The selection outline is 2 pixels thick and inset by one pixel on every side of
                // the client area.
                GraphicsHelper.DrawHollowRoundRectangle(gp,
                    System.Drawing.Drawing2D.DashStyle.Solid,
                    2,
                    ThemesManager.Theme.LabelBoxSelectedBorderClr,
                    new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2),
                    24,
                    24);
            }

            #region 代替后台缓冲 ---------------------
            // The single copy to the screen, after which every off-screen object is released.
            e.Graphics.DrawImage(bp, 0, 0);
            bp.Dispose();
            bp = null;
            gp.Dispose();
            gp = null;
            rg.Dispose();
            #endregion ------------

        }

        /// <summary>
        /// 取消重复绘制父容器的背景图片
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e) { }

        /// <summary>
        /// 重写消息循环过程入口
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        protected override IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            // Set when the message was sent to the parent instead, in which case base processing
            // is skipped.
            bool isForwarded = false;
            switch (msg)
            {
                // Left-button messages are swallowed entirely while the global
                // SplashParentUnEnable flag is set.
                case WM.LBUTTONDOWN:
                case WM.LBUTTONUP:
                    //如果分屏parent disable，则返回
                    if (Utils.SplashParentUnEnable) return IntPtr.Zero;

                    // When ClickEnabled is false, this one message is swallowed and the flag is
                    // reset to true, so only one button message is dropped. When clicks are
                    // enabled and both the screen locker and this control are locked, the lock
                    // prompt callback runs and the message carries on.
                    if (Utils.ClickEnabled)
                    {
                        if (ScreenLocker.Entity.Locked && this.Locked
                            && ScreenLocker.Entity.OnScreentLockPrompt != null) ScreenLocker.Entity.OnScreentLockPrompt();
                    }
                    else
                    {
                        Utils.ClickEnabled = true;
                        return IntPtr.Zero;
                    }
                    // Forwarding sends the same message and parameters to the parent window.
                    if (IsForwardingClickToParent && Parent != null)
                    {
                        Native.SendMessage(Parent.Handle, msg, wParam, lParam);
                        isForwarded = true;
                    }
                    break;
                // The static-color message gets the same splash check and parent forwarding, but
                // not the click flags.
                case WM.CTLCOLORSTATIC:
                    //如果分屏parent disable，则返回
                    if (Utils.SplashParentUnEnable) return IntPtr.Zero;

                    if (IsForwardingClickToParent && Parent != null)
                    {
                        Native.SendMessage(Parent.Handle, msg, wParam, lParam);
                        isForwarded = true;
                    }

                    break;
                default: break;
            }
            if (isForwarded) return IntPtr.Zero;
            // All other messages, and any not forwarded, reach the base handler.
            return base.DefWndProc(hWnd, msg, wParam, lParam);
        }

    }
}
