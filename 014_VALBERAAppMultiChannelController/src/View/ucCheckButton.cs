/*
 * A touch-style button that flips a checked flag on each tap and paints its whole face itself. A
 * mouse press sets Active for the pressed look and, when HoldEnable is on, starts a timer that
 * sends repeated taps. A tap plays the touch sound, copies DialogResult to the owning form,
 * toggles Checked and then clears Active. OnPaint builds everything into one offscreen bitmap:
 * background, optional rounded corners, the normal, active or gray image, the checked or unchecked
 * glyph, the border and the text. It then optionally darkens that bitmap and draws it once. Click
 * and DoubleClick are not raised, so taps are the only input path. Only the Checked, Focused,
 * Image and Active setters repaint; other properties show at the next paint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Windows;
using VALBERA.Windows.Forms;
using TextImageRelation = VALBERA.Windows.Forms.TextImageRelation;
using SelreFen.Conversion;
using VALBERA.Windows.Drawing;
using System.Resources;
using SelreFen.OS;

namespace VALBERA.App.MultiChannelController.View
{
    public class ucCheckButton : ucBaseControl
    {
        #region 静态

        /// <summary>
        /// 按下的边框颜色
        /// </summary>
        protected static Color activedBorderColor = ThemesManager.Theme.ButtonActivedBorderClr;
        /// <summary>
        /// 按下的背景
        /// </summary>
        protected static Color activedBackColor = ThemesManager.Theme.ButtonActivedBackClr;
        /// <summary>
        /// 按下的字体
        /// </summary>
        protected static Color activedForeColor = ThemesManager.Theme.HighlightTextClr;
        /// <summary>
        /// 获取或设置用于聚焦状态中的背景颜色。
        /// </summary>
        protected static Color focusedBackColor = ThemesManager.Theme.FocusedBackClr;
        /// <summary>
        /// 获取或设置用于聚焦状态中的边框颜色。
        /// </summary>
        protected static Color focusedBorderColor = ThemesManager.Theme.FocusedBorderClr;
        /// <summary>
        /// 获取或设置用于聚焦状态中的文本颜色。
        /// </summary>
        protected static Color focusedForeColor = ThemesManager.Theme.FocusedTextClr;

        #endregion

        /// <summary>
        /// Check state that picks the Checked or UnCheck glyph at the end of OnPaint. Only the
        /// setter and OnTap change it.
        /// </summary>
        private bool _checked = false;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                // No equality check here, unlike Active and Focused. Assigning the same value
                // still forces a synchronous repaint.
                _checked = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Color.Empty here means "no override", and the getter then falls back to the shared theme
        /// color.
        /// </summary>
        protected Color _SpecialActivedBackColor = Color.Empty;

        /// <summary>
        /// 按钮按下时的背景色
        /// </summary>
        public Color ActivedBackColor
        {
            get
            {
                // Any value other than Color.Empty wins. Assigning Color.Empty again brings back
                // the theme color.
                if (_SpecialActivedBackColor != Color.Empty)
                {
                    return _SpecialActivedBackColor;
                }
                return activedBackColor;
            }
            set
            {
                // Does not repaint, so a new color shows only at the next paint.
                _SpecialActivedBackColor = value;
            }
        }

        /// <summary>
        /// 按钮按下时的背景色
        /// </summary>
        private bool ShouldSerializeActivedBackColor()
        {
            // Always false, so the designer never writes this property and the theme fallback is
            // kept.
            return false;
        }

        private bool isDefaultColorKey = true;
        /// <summary>
        /// Picks between GraphicsHelper.DrawImageWithDefaultColorKey and GraphicsHelper.DrawImage
        /// for every image drawn in the enabled branch of OnPaint.
        /// </summary>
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
        /// 绑定的对象
        /// </summary>
        private object bindingObject = null;

        /// <summary>
        /// 绑定的对象
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeBindingObject()
        {
            // Always false: the bound object is a runtime value and is never written by the
            // designer. Dispose drops the reference.
            return false;
        }

        /// <summary>
        /// 绑定的对象
        /// </summary>
        public object BindingObject
        {
            get
            {
                return bindingObject;
            }
            set
            {
                bindingObject = value;
            }
        }

        private bool ShouldSerializeFont()
        {
            // True only when the font differs from the one the constructor sets (Lucida Sans
            // Unicode, 18, bold). For example, the same face at 16 point is serialized because its
            // size is not 18.
            return (!Font.Name.Equals("Lucida Sans Unicode") || Font.Size != 18 || Font.Style != FontStyle.Bold);
        }

        /// <summary>
        /// Extra pixels added to the 2-pixel text inset for left and right alignment. Centered text
        /// ignores it.
        /// </summary>
        private int textMarin = 0;

        public int TextMarin
        {
            get
            {
                return textMarin;
            }
            set
            {
                textMarin = value;
            }
        }

        /// <summary>
        /// When true, Active or Focused no longer fill the background with ActivedBackColor. The
        /// Round branch still picks its fill from Active alone.
        /// </summary>
        private bool cr = false;
        public bool CancelSelectedColor
        {
            get { return cr; }
            set { cr = value; }
        }

        private bool focused = false;
        /// <summary>
        /// Drawn-highlight flag, set only through this setter. The enabled branch of OnPaint treats
        /// it like Active for the background fill and the image choice.
        /// </summary>
        public bool Focused
        {
            get
            {
                return focused;
            }
            set
            {
                // Compares first so that setting the same value does not cause a needless Refresh.
                if (focused != value)
                {
                    focused = value;
                    this.Refresh();
                }
            }
        }

        private bool ShouldSerializeFocused()
        {
            // Written by the designer only when true, because false is the field's initial value.
            return focused;
        }

        /// <summary>
        /// When true, OnPaint shrinks the font one point at a time until the text fits or the size
        /// drops below 10.
        /// </summary>
        private bool autoAdjustmentFont = false;

        [DefaultValue(false)]
        public bool AutoAdjustmentFont
        {
            get
            {
                return autoAdjustmentFont;
            }
            set
            {
                autoAdjustmentFont = value;
            }
        }

        private bool ShouldSerializeAutoAdjustmentFont()
        {
            return autoAdjustmentFont;
        }

        /// <summary>
        /// Handed to the draw helpers as the image's placement inside the rectangle from
        /// CalculateTextImageRelationRectangle.
        /// </summary>
        private VALBERA.Windows.Forms.Alignment imageAlignment = VALBERA.Windows.Forms.Alignment.Default;

        /// <summary>
        /// 获取或设置按钮上图像的对齐方式。
        /// </summary>
        public VALBERA.Windows.Forms.Alignment ImageAlignment
        {
            get
            {
                return imageAlignment;
            }
            set
            {
                imageAlignment = value;
            }
        }

        /// <summary>
        /// 获取或设置按钮上图像的对齐方式。
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeImageAlignment()
        {
            // Written only when it differs from Alignment.Default, the field's initial value.
            return (imageAlignment != VALBERA.Windows.Forms.Alignment.Default);
        }

        /// <summary>
        /// OnPaint splits this into a horizontal and a vertical part through
        /// GraphicsHelper.HorizonAlign and GraphicsHelper.VerticalAlign to place the text.
        /// </summary>
        private VALBERA.Windows.Forms.Alignment alignment = VALBERA.Windows.Forms.Alignment.Default;
        /// <summary>
        /// 文本的对齐方式
        /// </summary>
        public VALBERA.Windows.Forms.Alignment Alignment
        {
            get
            {
                return alignment;
            }
            set
            {
                alignment = value;
            }
        }

        /// <summary>
        /// 文本的对齐方式
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeAlignment()
        {
            return (alignment != VALBERA.Windows.Forms.Alignment.Default);
        }

        /// <summary>
        /// Normal image. OnPaint draws a grayscale copy of it when pressed without an ActiveImage,
        /// and when disabled or grayed.
        /// </summary>
        private Image image = null;
        /// <summary>
        /// 按钮上显示的图片
        /// </summary>
        public Image Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
                // Repaints at once so a new image shows without waiting for another invalidation.
                this.Refresh();
            }
        }


        /// <summary>
        /// 按钮上显示的图片
        /// </summary>
        private bool ShouldSerializeImage()
        {
            return (Image != null);
        }

        /// <summary>
        /// Drawn as-is while Active or Focused. When it is null, a gray copy of Image is drawn
        /// instead.
        /// </summary>
        private Image activeImage = null;
        /// <summary>
        /// 按钮按下时显示的图片
        /// </summary>
        public Image ActiveImage
        {
            get
            {
                return activeImage;
            }
            set
            {
                // Does not repaint. The new image appears at the next press or refresh.
                activeImage = value;
            }
        }

        /// <summary>
        /// 按钮按下时显示的图片
        /// </summary>
        private bool ShouldSerializeActiveImage()
        {
            return (ActiveImage != null);
        }

        /// <summary>
        /// Tells CalculateTextImageRelationRectangle how to split the client area between the image
        /// rectangle and the text rectangle.
        /// </summary>
        private TextImageRelationStyle textImageRelationStyle = TextImageRelationStyle.Default;
        /// <summary>
        /// 获取或设置文本和图像之间的相对位置。
        /// </summary>
        public TextImageRelationStyle TextImageRelationStyle
        {
            get
            {
                return textImageRelationStyle;
            }
            set
            {
                textImageRelationStyle = value;
            }
        }

        /// <summary>
        /// 获取或设置文本和图像之间的相对位置。
        /// </summary>
        private bool ShouldSerializeTextImageRelationStyle()
        {
            return (TextImageRelationStyle != TextImageRelationStyle.Default);
        }

        /// <summary>
        /// Pressed state. It is set on mouse down, cleared on mouse up, and also cleared right
        /// after each tap, including repeated hold taps.
        /// </summary>
        private bool active = false;
        /// <summary>
        /// 按钮是否处于按下状态
        /// </summary>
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
                    // Changed only when different, so each press and release repaints at most
                    // once.
                    active = value;
                    this.Refresh();
                }
            }
        }

        private bool ShouldSerializeActive()
        {
            return active;
        }

        /// <summary>
        /// When true, holding the mouse down fires repeated taps from holdTimer, and each of them
        /// toggles Checked.
        /// </summary>
        private bool holdEnable = false;
        public bool HoldEnable
        {
            get
            {
                return holdEnable;
            }
            set
            {
                holdEnable = value;
            }
        }

        private bool ShouldSerializeHoldEnable()
        {
            return false;
        }



        /// <summary>
        /// Sends OnPaint to the disabled-style branch even while Enabled is true. The Locked setter
        /// keeps it equal to Locked.
        /// </summary>
        protected bool isGrayed = false;
        /// <summary>
        /// 使彩色图标显示为灰色
        /// </summary>
        public bool IsGrayed
        {
            get
            {
                return isGrayed;
            }
            set
            {
                isGrayed = value;
            }
        }

        private bool ShouldSerializeIsGrayed()
        {
            return isGrayed;
        }

        /// <summary>
        /// When true, the unpressed background comes from GraphicsHelper.DrawBackground instead of
        /// a solid BackColor fill.
        /// </summary>
        private bool transparent = false;
        /// <summary>
        /// 背景是否透明,按钮默认不透明
        /// </summary>
        public bool TransParent
        {
            get
            {
                return transparent;
            }
            set
            {
                transparent = value;
            }
        }

        private bool ShouldSerializeTransparent()
        {
            return transparent;
        }

        /// <summary>
        /// Outline drawn with borderColor and BorderWidth. In design mode the dashed design outline
        /// is drawn instead.
        /// </summary>
        private bool border = false;
        /// <summary>
        /// 是否绘制边框
        /// </summary>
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

        private bool ShouldSerializeBorder()
        {
            return border;
        }

        /// <summary>
        /// Paints a rounded rectangle in the current background color, then squares off each corner
        /// whose flag is false.
        /// </summary>
        private bool round = false;
        /// <summary>
        /// 是否绘制圆角背景
        /// </summary>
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


        /// <summary>
        /// When false, a filled rectangle covers the top-left area and leaves a 4-pixel strip along
        /// the right and bottom edges. That squares this corner while the other corners keep their
        /// rounding.
        /// </summary>
        private bool topLeftRound = true;
        /// <summary>
        /// 左上角是否为圆角
        /// </summary>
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
        /// 左上角是否为圆角
        /// </summary>
        private bool ShouldSerializeTopLeftRound()
        {
            // Written only when false, since true is the initial value. The other three corner
            // flags follow the same rule.
            return !topLeftRound;
        }


        private bool topRightRound = true;
        /// <summary>
        /// 右上角是否为圆角
        /// </summary>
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

        /// <summary>
        /// 右上角是否为圆角
        /// </summary>
        private bool ShouldSerializeTopRightRound()
        {
            return !topRightRound;
        }


        private bool bottomLeftRound = true;
        /// <summary>
        /// 左下角是否为圆角
        /// </summary>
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

        /// <summary>
        /// 左下角是否为圆角
        /// </summary>
        private bool ShouldSerializeBottomLeftRound()
        {
            return !bottomLeftRound;
        }


        private bool bottomRightRound = true;
        /// <summary>
        /// 右下角是否为圆角
        /// </summary>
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

        /// <summary>
        /// 右下角是否为圆角
        /// </summary>
        private bool ShouldSerializeBottomRightRound()
        {
            return !bottomRightRound;
        }



        /// <summary>
        /// Replaced by the theme border color in the constructor, so Color.Empty is only seen
        /// before construction finishes.
        /// </summary>
        protected Color borderColor = Color.Empty;
        /// <summary>
        /// 边框颜色
        /// </summary>
        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                borderColor = value;
            }
        }

        /// <summary>
        /// Pen width in pixels for the Border outline.
        /// </summary>
        protected int borderWidth = 2;
        /// <summary>
        /// 边框宽度
        /// </summary>
        public int BorderWidth
        {
            get { return borderWidth; }
            set
            {
                borderWidth = value;
            }
        }

        private bool ShouldSerializeBorderWidth()
        {
            return false;
        }

        /// <summary>
        /// When false, OnPaint skips the text step entirely.
        /// </summary>
        private bool textVisible = true;
        /// <summary>
        /// 是否显示文本
        /// </summary>
        public bool TextVisible
        {
            get
            {
                return textVisible;
            }
            set
            {
                textVisible = value;
            }
        }

        /// <summary>
        /// 是否显示文本
        /// </summary>
        private bool ShouldSerializeTextVisible()
        {
            return false;
        }

        /// <summary>
        /// Passed to CalculateTextImageRelationRectangle as the height set aside for text when the
        /// image and text are laid out.
        /// </summary>
        private int textHeight = 50;
        /// <summary>
        /// 文本区域高度
        /// </summary>
        public int TextHeight
        {
            get
            {
                return textHeight;
            }
            set
            {
                textHeight = value;
            }
        }

        /// <summary>
        /// 文本区域高度
        /// </summary>
        private bool ShouldSerializeTextHeight()
        {
            return (textHeight != 65);
        }


        /// <summary>
        /// Copied to the owning form on every tap that is not blocked by Locked.
        /// </summary>
        private DialogResult dialogResult = DialogResult.None;

        [DefaultValue(DialogResult.None)]
        public virtual DialogResult DialogResult
        {
            get
            {
                return dialogResult;
            }
            set
            {
                dialogResult = value;
            }
        }

        private bool ShouldSerializeDialogResult() 
        {
            // Written only when it differs from DialogResult.None, matching the DefaultValue
            // attribute.
            return dialogResult != DialogResult.None;
        }


        public override bool Locked
        {
            get
            {
                return base.Locked;
            }
            set
            {
                // Locking also grays the control and unlocking un-grays it, so this overwrites any
                // IsGrayed value set on its own.
                IsGrayed = value;
                base.Locked = value;
            }
        }

        /// <summary>
        /// 释放资源。
        /// </summary>
        /// <param name="disposing">
        /// 若为 true，则同时释放托管资源和非托管资源；
        /// 若为 false，则仅释放非托管资源。
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Any exception raised while releasing is swallowed, and the finally block always runs
            // base.Dispose.
            try
            {
                if (disposing)
                {
                    // Images and the bound object are only dereferenced, not disposed, so whoever
                    // assigned them keeps ownership of them.
                    image = null;
                    activeImage = null;
                    bindingObject = null;
                }
                // Stopped and disposed whether or not disposing is true, so a pending tick cannot
                // fire on a disposed control.
                if (holdTimer != null)
                {
                    holdTimer.Enabled = false;
                    holdTimer.Dispose();
                    holdTimer = null;
                }
            }
            catch
            {
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        public ucCheckButton()
        {
            this.BackColor = ThemesManager.Theme.ButtonBackClr;
            this.ForeColor = ThemesManager.Theme.HighlightTextClr;
            borderColor = ThemesManager.Theme.ButtonBorderClr;
            // Must match the font checked in ShouldSerializeFont, or the designer would write the
            // default font as a changed value.
            Font = new Font("Lucida Sans Unicode", 18F, FontStyle.Bold);
        }

        /// <summary>
        /// Created only on the first press with HoldEnable. The coordinates are kept so that timer
        /// ticks can send taps at the press position.
        /// </summary>
        Timer holdTimer = null;
        int lastCursorCoordinateX = 0;
        int lastCursorCoordinateY = 0;
        /// <summary>
        /// 触发 MouseDown 事件
        /// </summary>
        /// <param name="e">用于事件数据的 MouseEventArgs</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A disabled or locked control ignores the press completely: no pressed look, no timer
            // and no MouseDown event.
            if (Enabled && !Locked)
            {

                lastCursorCoordinateX = e.X;
                lastCursorCoordinateY = e.Y;
                if (HoldEnable)
                {
                    // The Tick handler is attached only when the timer is created, so repeated
                    // presses never subscribe it twice.
                    if (holdTimer == null)
                    {
                        holdTimer = new Timer();
                        holdTimer.Tick += new EventHandler(holdTimer_Tick);
                    }
                    // Reset to 500 ms on each press because the first tick shortens the interval
                    // to 200 ms.
                    holdTimer.Interval = 500;
                    holdTimer.Enabled = true;
                }
                Active = true;
                base.OnMouseDown(e);
            }

        }

        private void holdTimer_Tick(object sender, EventArgs e)
        {
            // After the first 500 ms the taps repeat every 200 ms. Holding for 1.1 s gives ticks
            // at 500, 700, 900 and 1100 ms, which is four taps and four toggles of Checked.
            holdTimer.Interval = 200;
            // The tap uses the press coordinates. OnMouseMove never updates them, so dragging
            // while holding does not move the tap point.
            OnTap(new GestureEventArgs(lastCursorCoordinateX, lastCursorCoordinateY));
        }
        /// <summary>
        /// 触发 MouseMove 事件
        /// </summary>
        /// <param name="e">用于事件数据的 MouseEventArgs</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moves over a disabled or locked control do not reach base handling.
            if (Enabled && !Locked)
            {
                base.OnMouseMove(e);
            }
        }
        /// <summary>
        /// 触发 MouseUp 事件
        /// </summary>
        /// <param name="e">用于事件数据的 MouseEventArgs</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The timer is stopped before the Enabled and Locked check, so repeats end even if the
            // control became locked during the press.
            if (holdTimer != null)
                holdTimer.Enabled = false;
            // Active is cleared only when the control is still usable. A control locked mid-press
            // keeps its pressed look until the next release or tap.
            if (Enabled && !Locked)
            {
                Active = false;
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// Left empty so the Click event is never raised. Toggling and the DialogResult handoff
        /// happen only in OnTap.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
        }

        /// <summary>
        /// Left empty so the DoubleClick event is not raised through this path.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
        }
        /// <summary>
        /// 触发 Tap 手势
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTap(GestureEventArgs e)
        {
            // A locked control ignores taps entirely: no sound, no DialogResult change and no
            // toggle.
            if (!Locked)
            {
                Utils.TouchingSound();
                System.Windows.Forms.Form form = FindFormInternal();
                if (form != null)
                {
                    // Assigned only when different. For a modal form, setting a value other than
                    // None closes it, and this happens before Checked flips and Tap handlers run.
                    if (form.DialogResult != dialogResult)
                    {
                        form.DialogResult = dialogResult;
                    }
                }
                // Goes through the property so the glyph repaints before the Tap event is raised.
                Checked = !Checked;
                base.OnTap(e);
                // Cleared after the base raises Tap. During hold repeats this removes the pressed
                // look after the first tick even though the mouse is still down.
                Active = false;
            }

        }
        /// <summary>
        /// 触发 DoubleTap 手势
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDoubleTap(EventArgs e)
        {
            // Locked suppresses both the sound and the DoubleTap event.
            if (!Locked)
            {
                Utils.TouchingSound();
                base.OnDoubleTap(e);
            }
        }
        /// <summary>
        /// 触发 Hold 手势
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHold(EventArgs e)
        {
            // Locked suppresses both the sound and the Hold event.
            if (!Locked)
            {
                Utils.TouchingSound();
                base.OnHold(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Everything is drawn into this bitmap and copied to the screen once at the end. With
            // the empty OnPaintBackground, the screen never shows half-drawn layers.
            Bitmap bitmap = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(bitmap);
            Region region = new Region(this.ClientRectangle);
            g.Clip = region;

            Color foreColor = this.ForeColor;
            // Starts as the full client area. Each CalculateTextImageRelationRectangle call
            // overwrites it through its out parameter with the area left for text.
            Rectangle textRect = this.ClientRectangle;
            if (Enabled && !isGrayed)
            {
                // Focused counts as pressed here. CancelSelectedColor turns off only this fill.
                if ((Active || Focused) && !CancelSelectedColor)
                {
                    g.Clear(ActivedBackColor);
                }
                else
                {
                    if (TransParent)
                        GraphicsHelper.DrawBackground(g, this);
                    else
                        g.Clear(this.BackColor);
                }

                // Repaints the parent background first, so the area outside the rounded shape
                // shows through. The fill color follows Active only, not Focused.
                if (Round == true)
                {
                    GraphicsHelper.DrawBackground(g, this);
                    Color bkC = Active ? ActivedBackColor : this.BackColor;
                    Native.RoundRect(g, DashStyle.Solid, 1, bkC, bkC, new Rectangle(0, 0, this.Width, this.Height), 8, 8);
                    SolidBrush solidBrush = new SolidBrush(bkC);
                    if (TopLeftRound == false)
                        g.FillRectangle(solidBrush, 0, 0, this.Width - 4, this.Height - 4);
                    if (TopRightRound == false)
                        g.FillRectangle(solidBrush, 4, 0, this.Width - 4, this.Height - 4);
                    if (BottomLeftRound == false)
                        g.FillRectangle(solidBrush, 0, 4, this.Width - 4, this.Height - 4);
                    if (BottomRightRound == false)
                        g.FillRectangle(solidBrush, 4, 4, this.Width - 4, this.Height - 4);
                    solidBrush.Dispose();
                }

                // While pressed, ActiveImage is drawn in color. Without it, a grayscale copy of
                // Image stands in, and that copy is disposed right after drawing.
                if (Active || Focused)
                {
                    if (ActiveImage != null)
                    {
                        Rectangle destRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle,
                            this.ClientRectangle, this.ActiveImage, out textRect, TextHeight);
                        if (IsDefaultColorKey)
                        {
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, ActiveImage, destRect, ImageAlignment);
                        }
                        else
                        {
                            GraphicsHelper.DrawImage(g, ActiveImage, destRect, ImageAlignment);
                        }
                    }
                    else if (Image != null)
                    {
                        Image tempImage = VALBERA.Windows.Drawing.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(Image);
                        Rectangle destRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle,
                            this.ClientRectangle, this.Image, out textRect, TextHeight);
                        if (IsDefaultColorKey)
                        {
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, tempImage, destRect, ImageAlignment);
                        }
                        else
                        {
                            GraphicsHelper.DrawImage(g, tempImage, destRect, ImageAlignment);
                        }
                        tempImage.Dispose();

                    }
                }
                else
                {
                    // Unpressed state: the normal image is drawn in color with no temporary copy.
                    if (Image != null)
                    {
                        Rectangle destRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle,
                            this.ClientRectangle, this.Image, out textRect, TextHeight);
                        if (IsDefaultColorKey)
                        {
                            GraphicsHelper.DrawImageWithDefaultColorKey(g, Image, destRect, ImageAlignment);
                        }
                        else
                        {
                            GraphicsHelper.DrawImage(g, Image, destRect, ImageAlignment);
                        }
                    }
                }
            }
            else
            {
                // Disabled or grayed: no pressed fill at all, and the text color switches to the
                // theme's disabled color.
                if (TransParent)
                    GraphicsHelper.DrawBackground(g, this);
                else
                    g.Clear(this.BackColor);
                foreColor = ThemesManager.Theme.DisabledTextClr;

                if (Round == true)
                {
                    GraphicsHelper.DrawBackground(g, this);
                    Color bkC = Active ? ActivedBackColor : this.BackColor;
                    Native.RoundRect(g, DashStyle.Solid, 1, bkC, bkC, new Rectangle(0, 0, this.Width, this.Height), 8, 8);
                    SolidBrush solidBrush = new SolidBrush(bkC);
                    if (TopLeftRound == false)
                        g.FillRectangle(solidBrush, 0, 0, this.Width - 4, this.Height - 4);
                    if (TopRightRound == false)
                        g.FillRectangle(solidBrush, 4, 0, this.Width - 4, this.Height - 4);
                    if (BottomLeftRound == false)
                        g.FillRectangle(solidBrush, 0, 4, this.Width - 4, this.Height - 4);
                    if (BottomRightRound == false)
                        g.FillRectangle(solidBrush, 4, 4, this.Width - 4, this.Height - 4);
                    solidBrush.Dispose();
                }

                if (Image != null)
                {
                    Rectangle destRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle,
                        this.ClientRectangle, this.Image, out textRect, TextHeight);
                    // The image is always drawn as a grayscale copy here. Grayed mode forces the
                    // color-key draw even when IsDefaultColorKey is false.
                    Bitmap tempImage = VALBERA.Windows.Drawing.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(Image);
                    if (IsDefaultColorKey || isGrayed)
                    {
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, tempImage, destRect, ImageAlignment);
                    }
                    else
                    {
                        GraphicsHelper.DrawImage(g, tempImage, destRect, ImageAlignment);
                    }


                    tempImage.Dispose();
                }

            }

            //绘制控件的复选状态
            Image tmpImage= null;
            // The glyph is placed at the middle-right of the rectangle laid out for Image, not
            // ActiveImage. This call also resets textRect, so text placement always follows the
            // Image layout.
            if (_checked)
                tmpImage = ImagesManager.Control.Checked;
            else
                tmpImage = ImagesManager.Control.UnCheck;

            VALBERA.Windows.Forms.GraphicsHelper.DrawImageWithDefaultColorKey(g, tmpImage,
                           VALBERA.Windows.Forms.TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle,
                           this.ClientRectangle, this.Image, out textRect, TextHeight), VALBERA.Windows.Forms.Alignment.MiddleRight);


            // Design mode draws a white dashed outline instead of the Border outline, so the
            // control's bounds stay visible in the designer.
            if (IsDesignMode)
            {
                Pen pen = new Pen(Color.White);
                pen.DashStyle = DashStyle.Dash;
                g.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
                pen.Dispose();
            }
            else if (Border == true)
            {
                Pen pen = new Pen(borderColor, BorderWidth);
                GraphicsHelper.DrawRectangle(g, pen, this.ClientRectangle);
                pen.Dispose();
            }
            String text = this.Text;
            if (TextVisible && !string.IsNullOrEmpty(text))
            {
                bool disposeFont = false;
                Font font = this.Font;
                // Measured on the screen Graphics, not the bitmap, and this size drives both the
                // shrink loop and the placement math.
                SizeF proposedSize = e.Graphics.MeasureString(text, font);

                if (AutoAdjustmentFont)
                {
                    // Shrinks while the width exceeds 95% of the text area or the height does not
                    // fit. With a 200-pixel area the limit is 190, so an 18-point string 230
                    // pixels wide drops a point at a time. The check runs before each shrink, so
                    // the smallest font reachable is 9 point (10 goes to 9, then the loop stops).
                    while (proposedSize.Width > textRect.Width * 0.95f || proposedSize.Height > textRect.Height)
                    {
                        if (font.Size < 10)
                        {
                            break;
                        }
                        // The control's own Font is never disposed. Only the fonts this loop
                        // creates are released, and the last one is released after drawing.
                        Font temp = font;
                        font = new Font(temp.Name, temp.Size - 1, temp.Style);

                        if (disposeFont)
                        {
                            temp.Dispose();
                            temp = null;
                        }
                        else
                        {
                            disposeFont = true;
                        }
                        proposedSize = e.Graphics.MeasureString(text, font);
                    }
                }

                // Offsets relative to the top-left of textRect.
                float x, y;
                StringFormat format = new StringFormat();
                format.FormatFlags = StringFormatFlags.NoClip;
                HorizontalAlignment horizontalAlignment = GraphicsHelper.HorizonAlign(this.Alignment);
                if (horizontalAlignment == HorizontalAlignment.Center)
                {
                    format.Alignment = StringAlignment.Center;
                    // Centers by hand. With a 200-pixel area and 120-pixel text, x = (200 - 120) /
                    // 2 = 40.
                    x = (textRect.Width - proposedSize.Width) / 2;
                }
                else if (horizontalAlignment == HorizontalAlignment.Left)
                {
                    format.Alignment = StringAlignment.Near;
                    x = 2 + textMarin;
                }
                else
                {
                    format.Alignment = StringAlignment.Far;
                    // Right edge minus the text width, the 2-pixel inset and TextMarin.
                    x = textRect.Width - proposedSize.Width - 2 - textMarin;
                }
                // Never less than 2, so text wider than its area starts at the left inset instead
                // of a negative offset.
                if (x < 2)
                    x = 2;

                // Near, because y is computed by hand below and a second alignment would shift the
                // text again.
                format.LineAlignment = StringAlignment.Near;
                Windows.Forms.VerticalAlignment verticalAlignment = GraphicsHelper.VerticalAlign(this.Alignment);
                if (verticalAlignment == Windows.Forms.VerticalAlignment.Middle)
                {
                    // Not clamped like x, so text taller than the area gets a negative y and
                    // starts above textRect.
                    y = (textRect.Height - proposedSize.Height) / 2;
                }
                else if (verticalAlignment == Windows.Forms.VerticalAlignment.Top)
                {
                    y = 2;
                }
                else
                {
                    y = textRect.Height - proposedSize.Height - 2;
                }
                SolidBrush solidBrush = new SolidBrush(foreColor);
                // Width is the smaller of the text width and the area width minus 4. A 120-pixel
                // string in a 100-pixel area gets 96. NoClip lets glyphs draw past that rectangle.
                RectangleF drawRect = new RectangleF(textRect.Left + x, textRect.Top + y, textRect.Width - 4 > proposedSize.Width ? proposedSize.Width : textRect.Width - 4, proposedSize.Height);
                g.DrawString(text, font, solidBrush, drawRect, format);
                if (disposeFont)
                    font.Dispose();
                solidBrush.Dispose();
            }

            // Weakened swaps in a darkened copy of the finished bitmap and disposes the undarkened
            // one.
            if (Weakened)
            {
                Bitmap image = bitmap;
                bitmap = VALBERA.Windows.Drawing.ImageConverter.MakeDarker(image);
                image.Dispose();
            }
            // The only draw to the screen. The bitmap, its Graphics and the clip region are
            // released right after it.
            e.Graphics.DrawImage(bitmap, 0, 0);
            g.Dispose();
            bitmap.Dispose();
            region.Dispose();
        }

        /// <summary>
        /// Left empty because OnPaint fills every pixel from its bitmap, so the control is not
        /// erased first.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }
}
