/*
 * A self-drawn touch text box: it paints its text (or a row of password dots) into an off-screen
 * bitmap, draws a bottom border strip and an optional clear button, and places a caret through the
 * Native caret wrappers. Input arrives through InputChar from an on-screen keypad or numeric pad,
 * which routes each key by BoxStyle and Style into InsertText, ClearText, BackspaceText and their
 * indexed variants. Every edit runs inside ReDrawCaret, which removes the caret, applies the
 * change, rebuilds the caret from InputIndex and refreshes. InputIndex is the index of the
 * character just left of the caret, with -1 meaning before the first character. Edits store text
 * through TextNotRefresh, which can shrink the font to fit the width or grow it back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using VALBERA.Resources;
using System.Windows.Forms;
using SelreFen.OS;
using System.Text.RegularExpressions;

namespace VALBERA.Windows.Forms
{
    public class ucTextBox: ucBaseControl
    {
        #region 变量
        /// <summary>
        /// Static, so every instance shares these; Color is a value type, so the theme colour is
        /// captured when the type initializes.
        /// </summary>
        protected static Color SelectedBackColor = ThemesManager.Theme.AccentColor;
        protected static Color SelectedForeColor = ThemesManager.Theme.TextBoxActivedForeClr;
        /// <summary>
        /// The clear button's width is also used as the width of its hit strip, and is taken off
        /// the usable text width in painting, hit-testing, caret placement and font fitting.
        /// </summary>
        protected Image DeleteAllIconBmp = ImagesManager.Control.Delete;
        protected Image PassWordIcon = ImagesManager.Control.NumPassword_Point;
        /// <summary>
        /// Each password dot occupies a slot of this width plus 15 pixels when the dots are
        /// painted.
        /// </summary>
        int PassWordIconWidth = 25;
        bool delectEnble = false;
        private bool ap;
        #endregion

        #region 属性

        public bool Border
        {
            get { return ap; }
            set { ap = value; }
        }
        
        #region 删除全部按钮

        /// <summary>
        /// 是否允许删除按钮
        /// </summary>
        public bool DelectEnble
        {
            get { return delectEnble; }
            // Invalidates because turning the clear button on or off changes both what is drawn
            // and the width left for text.
            set
            {
                delectEnble = value;
                Invalidate();
            }
        }

        #endregion

        #region 字间距自适应
        /// <summary>
        /// When true, both the Text setter and TextNotRefresh call AutoAdjustFont after storing a
        /// new value.
        /// </summary>
        bool isAutoAdjustmentFont = true;

        public bool IsAutoAdjustmentFont
        {
            get { return isAutoAdjustmentFont; }
            set { isAutoAdjustmentFont = value; }
        }


        #endregion
        #endregion

        #region 事件


        /// <summary>
        /// Raised only from the Text setter; edits made through InputChar go through TextNotRefresh
        /// and do not raise it.
        /// </summary>
        public event EventHandler TextChanged = null;
        #endregion

        #region 控件属性

        #region 虚线框
        bool _dashBorder = false;

        public bool DashBorder
        {
            get { return _dashBorder; }
            set { _dashBorder = value; }
        }

        /// <summary>
        /// Windows Forms persists DashBorder only when this returns true, that is when the value is
        /// false.
        /// </summary>
        bool ShouldSerializeDashBorder()
        {
            return !_dashBorder;
        }
        #endregion

        #region 占位符
        string hint = string.Empty;

        public string Hint
        {
            get { return hint; }
            set { hint = value; }
        }

        #endregion



        /// <summary>
        /// Height of the filled strip at the bottom; single-line text and its caret are placed just
        /// above it.
        /// </summary>
        int downBorderWidth = 2;

        /// <summary>
        /// 下边框宽度
        /// </summary>
        public int DownBorderWidth
        {
            get { return downBorderWidth; }
            set { downBorderWidth = value; }
        }

        int maxLength = 20;

        /// <summary>
        /// 输入文本的最大长度
        /// </summary>
        public int MaxLength
        {
            get { return maxLength; }
            set { maxLength =value; }
        }

        /// <summary>
        /// MaxLength is persisted unless it equals 12.
        /// </summary>
        bool ShouldSerializeMaxLength()
        {
            return !(maxLength == 12);
        }

        #region 显示光标
        bool _isShowCaret = true;

        /// <summary>
        /// 显示光标
        /// </summary>
        public bool IsShowCaret
        {
            get { return _isShowCaret; }
            set
            {
                // Refresh repaints first, then the empty ReDrawCaret action rebuilds the caret
                // under the new setting, which DrawCaret checks.
                _isShowCaret = value;
                Refresh();
                ReDrawCaret(() => { });
            }
        }

        bool ShouldSerializeIsShowCaret()
        {
            return !_isShowCaret;
        }
        #endregion
        /// <summary>
        /// 边框线颜色
        /// </summary>
        Color borderColor = ThemesManager.Theme.TextBoxBorderClr;
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        /// <summary>
        /// Returning false keeps the colour out of serialized designer code, so the theme colour
        /// set at construction is used.
        /// </summary>
        bool ShouldSerializeBorderColor()
        {
            return false;
        }


        Color focusedBorderColor = ThemesManager.Theme.TextBoxActivedBorderColor;
        public Color FocusedBorderColor
        {
            get { return focusedBorderColor; }
            set { focusedBorderColor = value; }
        }

        bool ShouldSerializeFocusedBorderColor()
        {
            return false;
        }

        /// <summary>
        /// Set by SetError and cleared by every Text or TextNotRefresh assignment; painting uses
        /// the error text colour or the error dot image while it is true.
        /// </summary>
        protected bool error = false;


        /// <summary>
        /// 文本框文字
        /// </summary>
        public override string Text
        {
            get
            {
                // A null text is replaced by an empty string, so callers can use Length without a
                // null check.
                if (base.Text == null)
                {
                    base.Text = string.Empty;
                }
                return base.Text;
            }
            set
            {
                // Only a real change does anything: selection and error are reset, and the old
                // caret index is kept so a clamp caused by the shorter text can be detected.
                if (base.Text != value)
                {

                    int oldIndex = InputIndex;
                    isTextSelected = false;
                    error = false;
                    base.Text = value;

                    // The InputIndex getter clamps against the new text; if that moved the caret,
                    // it is placed on the last character. Example: "1234" with index 3 set to "12"
                    // clamps to 1, then the setter turns the requested 2 into 1; empty text gives
                    // -1.
                    if (oldIndex != InputIndex){
                        ReDrawCaret(() =>
                        {
                            InputIndex = base.Text.Length > 0 ? base.Text.Length : -1;
                        });
                    }
                    // The event fires after the new text is stored and the caret fixed, and before
                    // the font is refitted.
                    if (TextChanged != null)
                    {
                        TextChanged(this, EventArgs.Empty);
                    }

                    if (isAutoAdjustmentFont)
                    {
                        AutoAdjustFont();
                    }
                }
            }

        }

        bool ShouldSerializeText()
        {
            return !string.IsNullOrEmpty(Text);
        }


        /// <summary>
        /// The getter reads base.Text without the null check. The setter assigns the inherited text
        /// field without comparing, moving the caret, raising TextChanged or refreshing; the edit
        /// methods call it inside ReDrawCaret, which refreshes afterwards.
        /// </summary>
        internal string TextNotRefresh
        {
            get
            {
                return base.Text;
            }
            set
            {
                isTextSelected = false;
                error = false;
                text = value;

                if (isAutoAdjustmentFont)
                {
                    AutoAdjustFont();
                }
            }
        }



        /// <summary>
        /// 设置文字为错误状态
        /// </summary>
        public void SetError()
        {
            // Refresh repaints at once so the text turns to the error colour or error dots.
            error = true;
            Refresh();
        }


        public void ClearError()
        {
            error = false;
            Refresh();
        }
        /// <summary>
        /// 是否选定文字
        /// </summary>
        bool isTextSelected = false;

        /// <summary>
        /// While true the text background is painted in SelectedBackColor, and the next typed
        /// character or backspace replaces the whole text.
        /// </summary>
        public virtual bool TextSelected
        {
            get { return isTextSelected; }
            set
            {
                isTextSelected = value;
                Refresh();
            }
        }

        bool ShouldSerializeTextSelected()
        {
            return isTextSelected;
        }

        bool multiLine = false;
        /// <summary>
        /// When true, painting wraps text with GetMultiText, and hit-testing and caret placement
        /// work row by row.
        /// </summary>
        public bool MultiLine
        {
            get { return multiLine; }
            set { multiLine = value; }
        }

        bool ShouldSerializeMultiLine()
        {
            return multiLine;
        }

        /// <summary>
        /// 是否聚焦状态
        /// </summary>
        bool focused = false;

        /// <summary>
        /// Driven by OnGotFocus and OnLostFocus; the focused border colour and the caret are shown
        /// only while this or Active is true.
        /// </summary>
        public bool Focused
        {
            get { return focused; }
            set
            {
                if (focused != value)
                {
                    focused = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// 是否被选中状态
        /// </summary>
        bool active = false;

        /// <summary>
        /// Set true on mouse down and false on mouse up and click, so the focused look shows while
        /// a finger is pressed.
        /// </summary>
        public bool Active
        {
            get { return active; }
            set
            {
                if (active != value)
                {
                    active = value;
                    Refresh();
                }
            }
        }

        bool ShouldSerializeActive()
        {
            return active;
        }

        TextStyle textStyle = TextStyle.Double;

  
        /// <summary>
        /// The setter always refreshes, even when the value is unchanged.
        /// </summary>
        public TextStyle Style
        {
            get { return textStyle; }
            set
            {
                textStyle = value;
                
                Refresh();
            }
        }

        bool ShouldSerializeStyle()
        {
            return !(textStyle == TextStyle.Double);
        }
        BoxStyle boxStyle = BoxStyle.NumericBox;

        /// <summary>
        /// Selects the branch of InputChar: KeypadBox for free text, NumericBox for password, IP
        /// address or number entry.
        /// </summary>
        public BoxStyle BoxStyle
        {
            get { return boxStyle; }
            set
            {
                if (boxStyle != value)
                {
                    boxStyle = value;
                    
                    Refresh();
                }
            }
        }

        bool ShouldSerializeBoxStyle()
        {
            return !(boxStyle == BoxStyle.NumericBox);
        }

        /// <summary>
        /// 输入位置获得和设置
        /// </summary>
        int inputIndex = -2;

        public int InputIndex
        {
            get
            {
                // Any stored value below -1 or past the last character is pulled onto the last
                // character. Example: Text "abc" with a stored 7 or -2 gives 2; empty text gives
                // -1.
                if (inputIndex < -1 || inputIndex > Text.Length-1)
                    inputIndex = Text.Length - 1;
                return inputIndex;
            }
            set
            {
                // Values past the end become the last index and values below -1 become -1.
                // Example: Text "abc", 5 gives 2 and -4 gives -1. The store runs inside
                // ReDrawCaret so the caret is rebuilt at the new spot.
                int newIndex = inputIndex;
                if (value >= -1 && value < Text.Length)
                    newIndex = value;
                else if (value < -1)
                    newIndex = -1;
                else
                    newIndex = Text.Length - 1;
                ReDrawCaret(() =>
                {
                    inputIndex = newIndex;
                });

            }
        }

        /// <summary>
        /// True shows the text as the password style does (dots); setting false leaves another
        /// style as it is.
        /// </summary>
        public bool IsPassword
        {
            // Only TextStyle.Password counts; IntegerPassword reads as false here although it is
            // painted as dots too.
            get { return Style == TextStyle.Password; }
            set
            {
                if (value)
                    Style = TextStyle.Password;
                else if (Style == TextStyle.Password)
                    Style = TextStyle.Double;
            }
        }

        /// <summary>
        /// The digits a number may have after its decimal point; 0 or less, any number.
        /// </summary>
        public int DecimalLength { get; set; }

        /// <summary>
        /// True only when a limit is set, the text has a point, the caret is at or after the point
        /// and the digits after it already reach the limit. Example: DecimalLength 2, Text "3.14",
        /// point 1, InputIndex 3 gives 4-1-1 = 2 and blocks the digit; with the caret at 0 digits
        /// can still go before the point.
        /// </summary>
        private bool DecimalsFull
        {
            get
            {
                int point = Text.IndexOf('.');
                return DecimalLength > 0 && point >= 0 && InputIndex >= point && Text.Length - point - 1 >= DecimalLength;
            }
        }

        /// <summary>
        /// 设置英文输入显示的字体
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                // The caret height comes from measuring "A" in the new font and the caret is
                // centred vertically; OnPaint later recomputes caretTop for visible text.
                Graphics g = CreateGraphics();
                caretHeght = g.MeasureString("A", value).Height;
                caretTop = (int)(this.Height - caretHeght)/2;
                base.Font = value;

                g.Dispose();

            }
        }

        protected float caretHeght = 0;
        /// <summary>
        /// 光标Top
        /// </summary>
        private int caretTop = 0;
        /// <summary>
        /// Left inset for the hint, wrapped text and the multi-line caret; textTop is the top
        /// offset for wrapped rows.
        /// </summary>
        private const int textHead = 6;
        private const int textTop = 0;
        private Font aq;
        /// <summary>
        /// 文本框的水平对齐方式
        /// </summary>
        public StringAlignment Alignment = StringAlignment.Near;


        /// <summary>
        /// The size AutoAdjustFont may grow back to, captured the first time it runs.
        /// </summary>
        private Font OriginalFont
        {
            get { return aq; }
            set { aq = value; }
        }
        #endregion

        public ucTextBox()
        {
            BackColor = ThemesManager.Theme.TextBoxBackClr;
            ForeColor = Color.White;
            this.Font = new Font("Bitstream Vera Sans Mono", 27f);
            // The empty action builds the initial caret and refreshes once.
            ReDrawCaret(()=>
            {

            });
        }
        bool _isMouseDowm = false;
        /// <summary>
        /// 点击控件时触发
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A disabled or locked box ignores the press and does not pass it to the base class.
            if (!Enabled || Locked)
            {
            }
            else
            {
                // A press clears any selection, takes focus, records the press for OnMouseUp,
                // moves the caret to the tapped character and sets Active so the caret and focus
                // border show.
                if (TextSelected)
                    TextSelected = false;
                this.Focus();
                _isMouseDowm = true;
                InputIndex = GetSelectedIndexFromPointX(e.X,e.Y);
                Active = true;
                base.OnMouseDown(e);
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The release is handled only after a press this control accepted, so a drag that
            // started elsewhere does nothing.
            if (!Enabled || Locked || !_isMouseDowm)
            {
            }
            else
            {
                _isMouseDowm = false;
                Active = false;
                // A release inside the right-hand button strip clears the text when the clear
                // button is enabled; otherwise the caret moves to the release point.
                if (DelectEnble && IsTappedDeleteBtn(new Point(e.X,e.Y)))
                {
                    ClearText();
                }
                else
                {
                    InputIndex = GetSelectedIndexFromPointX(e.X,e.Y);
                }
                    
                base.OnMouseUp(e);
            }


        }

        protected override void OnClick(EventArgs e)
        {
            if (!Locked)
            {
                // Plays the touch sound and ends the pressed look, but only when not locked.
                Utils.TouchingSound();
                Active = false;

                base.OnClick(e);
            }
        }

        protected override void OnDoubleTap(GestureEventArgs e)
        {
            // A double tap toggles whole-text selection.
            TextSelected = !TextSelected;
        }



        /// <summary>
        /// Maps a tap to the index of the character left of the caret. Single-line text goes
        /// straight to CalculateSingleLineMinIndex; multi-line text is wrapped as painting wraps
        /// it, the row under y is found, and the lengths of rows above are added to the index
        /// inside that row.
        /// </summary>
        protected virtual int GetSelectedIndexFromPointX(int x, int y)
        {
            int xInText = x;
            Graphics g = CreateGraphics();
            if (!MultiLine)
            {
                int index = CalculateSingleLineMinIndex(g, xInText, Text, Font);
                g.Dispose();
                return index;
            }else{
                float lineHeight = g.MeasureString("a", Font).Height;
                string multiText = GetMultiText(g, Text, Font,Width);
                string[] lines = multiText.Split('\n');
                // Below the last row gives the last character and above the top gives 0.
                if (y > lines.Length * lineHeight+textTop)
                {
                    g.Dispose();
                    return Text.Length-1;
                }
                else if (y < 0)
                {
                    g.Dispose();
                    return 0;
                }
                else
                {
                    int r = 0;
                    if (lines.Length > 1)
                    {
                        int mindex = 0;

                        int spacetopindex = 0;
                        // Example: line height 30, rows "abcd" and "ef", y 45: row 0 does not
                        // contain y so its 4 characters are counted, row 1 does, giving 4 plus the
                        // index inside "ef".
                        for (int i = 0; i <= lines.Length;i++ )
                        {
                            if (y >= i*lineHeight+textTop && 
                                y <= (i+1)*lineHeight+textTop)
                            {
                                mindex = i;
                                break;
                            }
                            else if(y > i * lineHeight + textTop)
                            {
                                spacetopindex += lines[i].Length;
                            }
                        }

                        int delectCount = CalculateSingleLineMinIndex(g, xInText, lines[mindex], Font);

                        r = spacetopindex + delectCount;
                    }
                    else{
                        // With a single row the whole text is measured as one line.
                        r = CalculateSingleLineMinIndex(g, xInText, Text, Font);
                    }

                    g.Dispose();

                    return r;
                    
                }
            }
        }

        /// <summary>
        /// Returns the index of the character whose right edge lies within half the width of "w"
        /// from x, -1 if x is left of where the text starts, the last index if x is past its end,
        /// and -1 when no edge is close enough. The start offset mirrors painting: right-aligned by
        /// default, at 0 for Near text that fits, and shifted left for Near text that overflows so
        /// its end stays visible.
        /// </summary>
        protected virtual int CalculateSingleLineMinIndex(Graphics g, float xInText, string text, Font font)
        {
            // Any tap at or left of the control edge gives 0, not -1.
            if (xInText <= 0)
                return 0;

            // Both values start from the full width; the clear button strip is taken off when it
            // is shown.
            int heghtm = Width;
            int offsetleft = Width;
            if (DelectEnble)
            {
                heghtm = Width - DeleteAllIconBmp.Width; ;
                offsetleft -= DeleteAllIconBmp.Width; ;
            }

            offsetleft -= (int)g.MeasureString(text, font).Width; 
            if (Alignment == StringAlignment.Near)
            {
                if (heghtm >= (int)g.MeasureString(text, font).Width)
                    offsetleft = 0;
                else
                {
                    offsetleft = heghtm - (int)g.MeasureString(text, font).Width;
                }
            }

            int widthP = (int)g.MeasureString("w", font).Width;
            // Example: Width 200, no button, text 80 wide. Near gives offset 0, so x 85 returns
            // the last index; Far gives offset 120, so x 100 returns -1.
            if (xInText >= offsetleft + g.MeasureString(text, font).Width)
                return text.Length-1;
            else if (xInText <= offsetleft)
                return -1;

            int inputIndex = -1;
            for (int i = 0; i < text.Length; i++)
            {
                // Each prefix is measured and compared; half of widthP uses integer division, so a
                // 15-pixel "w" gives a tolerance under 7.
                float txtWidth = g.MeasureString(text.Substring(0, i + 1), font).Width + offsetleft;
                //暂定为最小选择范围为一半文本
                if (Math.Abs(xInText - txtWidth) < widthP / 2)
                {
                    inputIndex = i;
                    break;
                }
            }
            return inputIndex;
        }


        /// <summary>
        /// 双击控件时触发
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDoubleClick(EventArgs e)
        {
            // A double click is handled as one more click.
            OnClick(e);
        }
        /// <summary>
        /// 绘制控件边框
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Everything is drawn onto an off-screen bitmap and copied to the screen in one step;
            // OnPaintBackground draws nothing, so the control does not flicker.
            Bitmap surface = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(surface);
            Region region = new Region(this.ClientRectangle);
            g.Clip = region;

            int tWidth = Width;

            Color textColor = ForeColor;
            Color borderColor = Color.Empty;

            if (Focused || Active)
                borderColor = FocusedBorderColor;
            else
                borderColor = BorderColor;

            //背景
            g.Clear(BackColor);

            Pen border = new Pen(borderColor);

            Brush b = new SolidBrush(borderColor);
            // The strip starts downBorderWidth plus one pixel above the bottom and is clipped by
            // the bitmap. Example: Height 50 and width 2 give y 47, filling rows 47 to 49.
            g.FillRectangle(b, new Rectangle(0, this.Height - downBorderWidth-1, this.Width, this.Height));

            border.Dispose();

            int l = Width;

            #region 绘制删除全部按钮
            // The icon sits at the right edge, centred vertically by its width, and its width is
            // taken off the space for text.
            if (this.delectEnble)
            {
                tWidth -= DeleteAllIconBmp.Width;
                l = Width - DeleteAllIconBmp.Width;
                GraphicsHelper.DrawImageWithDefaultColorKey(g, DeleteAllIconBmp, Width - DeleteAllIconBmp.Width,
                    (Height - DeleteAllIconBmp.Width) / 2);
            }
            #endregion
            // The grey hint is drawn only while the text is empty.
            if (hint != string.Empty && Text.Length == 0)
            {
                Font fotH = new Font("Arial", 20f);
                
                b = new SolidBrush(Color.Gray);
                g.DrawString(hint, fotH, b, textHead, 6);
                fotH.Dispose();
                b.Dispose();
            }
            if (Text.Length > 0)
            {
                // Both password styles are painted as dots in the other branch; everything else is
                // drawn as text.
                if (Style != TextStyle.Password && Style != TextStyle.IntegerPassword)
                {
                    string t = this.Text;
                    SizeF sz = g.MeasureString(t, Font);

                    // The caret top is set so the caret sits on the bottom border with the text,
                    // overriding the centring done in the Font setter.
                    caretTop = Height - (int)sz.Height- downBorderWidth-1;

                    if (error)
                        textColor = ThemesManager.Theme.ErrorTextClr;

                    // tWidth becomes the free space left of the text, used as the x position for
                    // Far alignment.
                    tWidth -= (int)sz.Width;

                    Font font = Font;
                    b = new SolidBrush(textColor);

                    if (multiLine)
                    {
                        t = GetMultiText(g, Text, Font, Width);
                        g.DrawString(t, font, b, textHead, textTop);
                    }
                    else
                    {

                        // The text is first drawn into a bitmap of its own size so the selection
                        // colour covers exactly the text.
                        Bitmap bitmap = new Bitmap((int)sz.Width + 1, (int)sz.Height + 1);
                        Graphics gd = Graphics.FromImage(bitmap);
                        if (isTextSelected)
                            gd.Clear(SelectedBackColor);
                        else
                            gd.Clear(BackColor);

                        gd.DrawString(t, font, b, 0, 0);

                        // When the text is wider than the usable width l, the source rectangle
                        // starts at its right part so the end stays in view. Example: a 300-pixel
                        // bitmap with l 200 is copied from x 100.
                        Rectangle destRect = new Rectangle(bitmap.Width > l ? bitmap.Width - l : 0, 0,
                            l, this.Height);

                        // Far alignment draws at the free space, clamped at 0; others draw at the
                        // left; both sit just above the bottom strip.
                        if (Alignment == StringAlignment.Far)
                            g.DrawImage(bitmap, tWidth > 0 ? tWidth : 0,
                                  this.Height - bitmap.Height - downBorderWidth-1, destRect, GraphicsUnit.Pixel);
                        else
                        {
                            g.DrawImage(bitmap, 0,
                                  this.Height - bitmap.Height - downBorderWidth-1, destRect, GraphicsUnit.Pixel);
                        }

                        gd.Dispose();
                        bitmap.Dispose();
                    }

                    b.Dispose();
                }
                else
                {
                    // Each character gets a slot of PassWordIconWidth+15 pixels in a strip three
                    // dots high. Example: 4 characters give a 160-pixel strip with dots at x 7,
                    // 47, 87 and 127, and the strip is centred in the control.
                    int heght = PassWordIcon.Height * 3;

                    l = Text.Length * (PassWordIconWidth + 15);

                    Bitmap bitmap = new Bitmap(l, heght);
                    Graphics gd = Graphics.FromImage(bitmap);
                    if (isTextSelected)
                        gd.Clear(SelectedBackColor);
                    else
                        gd.Clear(BackColor);

                    int offsetleft = (l - (PassWordIconWidth + 15) * Text.Length) / 2 + 7;

                    for (int i = 0; i < Text.Length; i++)
                    {
                        // The error dot image replaces the normal dot while the error state is
                        // set.
                        GraphicsHelper.DrawImageWithDefaultColorKey(gd,
                            error ? ImagesManager.Control.NumPassword_ErrorPoint : ImagesManager.Control.NumPassword_Point,
                            offsetleft + i * (PassWordIconWidth + 15), (heght - PassWordIcon.Height) / 2);
                    }

                    Rectangle destRect = new Rectangle(0, 0,
                            l, this.Height);

                    g.DrawImage(bitmap, (Width - bitmap.Width) / 2
                        , (Height - bitmap.Height) / 2, destRect, GraphicsUnit.Pixel);

                    gd.Dispose();
                    bitmap.Dispose();

                }
            }
            e.Graphics.DrawImage(surface, new Point(0, 0));
            g.Dispose();
            surface.Dispose();
            region.Dispose();

        }
        /// <summary>
        /// 当控件Size改变的时候
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // After a resize the caret is sent to the end; the requested Text.Length is clamped to
            // the last index.
            base.OnResize(e);

            ReDrawCaret(() =>
            {
                InputIndex = Text.Length > 0 ? Text.Length : -1;
            });
        }

        /// <summary>
        /// Wraps greedily at width minus 12: while the rest is too wide, prefixes are measured
        /// until one exceeds the width, and the row ends one character before it. Example: if the
        /// 8-character prefix is too wide, index is 6 and the first 7 characters form a row. Rows
        /// are joined with '\n'.
        /// </summary>
        protected static string GetMultiText(Graphics gImage, string txtValue, Font font, float width)
        {
            string resultValue = txtValue;
            float maxWidth = width-12;

            string newtxt = txtValue;
            List<string> txtli = new List<string>();
            while(gImage.MeasureString(newtxt,font).Width > maxWidth)
            {
                int index = 0;
                for (int i = 0; i < newtxt.Length;i++)
                {
                    float nex = gImage.MeasureString(newtxt.Substring(0, i + 1), font).Width;
                    if (nex > maxWidth)
                    {
                        index = i - 1;
                        break;
                    }
                }
                txtli.Add(newtxt.Substring(0, index + 1));
                newtxt = newtxt.Remove(0, index + 1);
            }

            if (txtli.Count > 0)
            {
                resultValue = string.Empty;
                 foreach (string s in txtli)
                 {
                     resultValue += s + '\n';
                 }
                 resultValue += newtxt;
            }
            else
            {
                resultValue = newtxt;
            }
            return resultValue;
        }
        /// <summary>
        /// 绘制光标
        /// </summary>
        /// <param name="gImage"></param>
        /// <param name="p"></param>
        /// <param name="font"></param>
        private void DrawCaret(Graphics gImage, string p, Font font)
        {
            // The caret is built only when showing it is allowed and the box is focused or
            // pressed; otherwise the caret destroyed in ReDrawCaret stays gone.
            if ((IsShowCaret) && (Focused || Active))
            {
                // hw is the right edge of the text area, with the clear button strip excluded when
                // shown.
                int hw = Width - 1;
                if (DelectEnble)
                {
                    hw = Width - DeleteAllIconBmp.Width;
                }

                // right holds the characters after the caret; its width decides how far left of
                // the text end the caret sits.
                string right = p.Substring(InputIndex + 1, text.Length - InputIndex - 1);
                right = Style == TextStyle.Password ? new string('·', right.Length) : right;

                if (!MultiLine)
                {
                    string leftt = Style == TextStyle.Password ? new string('·', text.Length) : text;
                    int wd = (int)gImage.MeasureString(leftt, font).Width;
                    SizeF rightSize =gImage.MeasureString(right, font);
                    int l;
                    // Example: hw 199, text 80 wide, right part 30. Near text that fits gives l =
                    // 80-199-30 = -149, so the caret x is 50; otherwise l is -30 and the caret x
                    // is 169.
                    if (Alignment == StringAlignment.Near && wd < hw)
                        l = (int)(wd - hw - rightSize.Width);
                    else
                    {
                        l = -(int)rightSize.Width;
                    }

                    SelreFen.OS.Native.CreateCaret(Handle, 0, 1, (int)caretHeght);
                    SelreFen.OS.Native.SetCaretPos(hw + (l > 0 ? 0 : l), caretTop);
                    SelreFen.OS.Native.ShowCaret(Handle);
                }
                else
                {
                    
                    SizeF f = gImage.MeasureString(right, font);

                    // For multi-line text the text up to the caret is wrapped, and the caret goes
                    // at the end of its last row, one row height down per row above.
                    string leftt = GetMultiText(gImage, p.Substring(0, InputIndex + 1), Font, Width);

                    string[] ss = leftt.Split('\n');

                    float leftF = gImage.MeasureString(ss[ss.Length - 1], font).Width + textHead;
                    float topF = gImage.MeasureString(ss[0], font).Height * (ss.Length - 1) + textTop;
                    SelreFen.OS.Native.CreateCaret(Handle, 0, 1, (int)caretHeght);
                    SelreFen.OS.Native.SetCaretPos((int)leftF, (int)topF);
                    SelreFen.OS.Native.ShowCaret(Handle);
                }
            }
        }
        /// <summary>
        /// 覆写父级别不绘制背景
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Each assignment refreshes on change, so focus shows the focused border and allows
            // the caret.
            Focused = Active = true;
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Focused = Active = false;
            base.OnLostFocus(e);
        }

        /// <summary>
        /// 是否点中删除按钮
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        protected bool IsTappedDeleteBtn(Point p)
        {
            // The hit area is the full-height strip as wide as the clear icon at the right edge.
            Rectangle r = new Rectangle(Width - DeleteAllIconBmp.Width, 0, DeleteAllIconBmp.Width, Height);
            if (r.Contains(p))
                return true;
            return false;
        }

        /// <summary>
        /// Any "E" in the text marks the number as having an exponent part.
        /// </summary>
        private bool isExponent
        {
            get
            {
                return Text.Contains("E");
            }
        }
        
        /// <summary>
        /// 输入数据
        /// </summary>
        /// <param name="value"></param>
        public void InputChar(string value)
        {
            // KeypadBox input: character code 8 deletes (all text when selected), line-break keys
            // leave a selection alone, and any other value is inserted only if the total length
            // stays within MaxLength, otherwise the prompt sound plays.
            if (BoxStyle == BoxStyle.KeypadBox)
            {
                if (value.Length == 1 && value[0] == 8)
                {
                    if (TextSelected)
                        ClearText();
                    else
                        BackspaceText();
                }
                else
                {
                    if (TextSelected && (value != "\r" && value != "\n" && value != "\r\n" && value != "\n\r"))
                        ClearText();

                    if (Text.Length + value.Length <= MaxLength)
                    {
                        InsertText(value);
                    }
                    else
                    {
                        Utils.PromptSound();
                    }
                }
            }
            else if (BoxStyle == BoxStyle.NumericBox)
            {
                // IP address input is accepted by this branch but changes nothing.
                if (Style == TextStyle.IPAddress)
                {
                }
                else if (Style == TextStyle.Password || Style == TextStyle.IntegerPassword)
                {
                    if (TextSelected && (value != "\r" && value != "\n" && value != "\r\n" && value != "\n\r"))
                        ClearText();

                    // The pattern matches any value containing a digit, so a value holding a digit
                    // is inserted whole while under MaxLength.
                    Regex regPwd = new Regex(@"\d");
                    if (regPwd.IsMatch(value))
                    {
                        if (Text.Length < MaxLength)
                        {
                            InsertText(value);
                        }
                    }
                    else if (string.Equals(value, "Clear", StringComparison.CurrentCultureIgnoreCase))
                    {
                        ClearText();
                    }
                    else if (string.Equals(value, "Back", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (Text.Length > 0)
                        {
                            BackspaceText();
                        }
                    }
                    else if (string.Equals(value, "Left", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Left and Right move the caret one character; the InputIndex setter
                        // clamps the result to -1 and the last index.
                        ReDrawCaret(() => { InputIndex -= 1; });
                    }
                    else if (string.Equals(value, "Right", StringComparison.CurrentCultureIgnoreCase))
                    {
                        ReDrawCaret(() => { InputIndex += 1; });
                    }
                }
                else
                {
                    // Number entry: a selection is replaced by the next key except for line breaks
                    // and the two layout keys.
                    if (TextSelected && (value != "\r" && value != "\n" && value != "\r\n" && value != "\n\r" 
                        && !string.Equals(value,"ABC") && !string.Equals(value, "#+=")))
                        ClearText();

                    Regex regNum = new Regex(@"\d");
                    if (regNum.IsMatch(value))
                    {
                        // A lone "0" is replaced by the typed digit rather than kept as a leading
                        // zero.
                        if (Text == "0")
                        {
                            ClearText();
                        }
                        // With the caret at -1 in front of a leading minus, a digit is refused
                        // with the prompt sound; full decimals also prompt, and a full MaxLength
                        // drops the digit silently.
                        if (Text.Length > 0 && Text[0] == '-' && InputIndex == -1)
                        {
                            //不触发操作音--在最前面提示无效操作
                            Utils.PromptSound();
                        }
                        else if (DecimalsFull)
                        {
                            Utils.PromptSound();
                        }
                        else if (Text.Length < MaxLength)
                        {
                            InsertText(value);
                        }
                    }
                    else if (string.Equals(value, "Clear", StringComparison.CurrentCultureIgnoreCase))
                    {
                        ClearText();
                    }
                    else if (string.Equals(value, "Back", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (Text.Length > 0)
                        {
                            BackspaceText();
                        }
                    }
                    else if (string.Equals(value, "."))
                    {
                        // A point is added only when the text has none and the caret is not inside
                        // the exponent part.
                        if (Text.IndexOf(".") == -1)
                        {
                            if (isExponent && InputIndex >= Text.IndexOf('E'))
                            {

                            }
                            else
                                InsertText(".");
                        }
                    }
                    else if (string.Equals(value, "+/-", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Without an exponent the leading minus is toggled; empty text or "0"
                        // becomes "-".
                        if (!isExponent)
                        {
                            if (Text.Length > 0)
                            {
                                if (Text == "0")
                                {
                                    ClearText();
                                    InsertText("-");
                                }
                                else if (Text[0] == '-')
                                {
                                    IndexBackspaceText(0);
                                }
                                else
                                {
                                    IndexInsertText("-", 0);
                                }
                            }
                            else
                            {
                                ClearText();
                                InsertText("-");
                            }
                        }
                        else if (Text.IndexOf('E') > InputIndex)
                        {
                            if (Text[0] == '-')
                            {
                                IndexBackspaceText(0);
                            }
                            else
                            {
                                IndexInsertText("-", 0);
                            }
                        }
                        else
                        {
                            // With the caret at or after the E the exponent sign is rebuilt.
                            // Example: "1.5E+3" becomes "1.5E-3", "1.5E3" becomes "1.5E-3", and
                            // "1.5E" gets "-" inserted at the caret.
                            string[] values = Text.Split('E');
                            if (values[1].Length == 0)
                            {
                                InsertText("-");
                            }
                            else if (values[1][0] == '-')
                            {
                                // The caret index is saved because ClearText sets it to -1 and
                                // InsertText leaves it at the end; it is restored afterwards.
                                int index = InputIndex;
                                ClearText();
                                ReDrawCaret(() =>
                                {
                                    InsertText(values[0] + 'E' + values[1].Replace('-', '+'));
                                    InputIndex = index;
                                });
                            }
                            else if (values[1][0] == '+')
                            {
                                int index = InputIndex;
                                ClearText();
                                ReDrawCaret(() =>
                                {
                                    InsertText(values[0] + 'E' + values[1].Replace('+', '-'));
                                    InputIndex = index;
                                });
                            }
                            else
                            {
                                int index = InputIndex;
                                ClearText();
                                ReDrawCaret(() =>
                                {
                                    InsertText(values[0] + "E-" + values[1]);
                                    InputIndex = index;
                                });
                            }
                        }
                    }
                    else if (string.Equals(value, "ABC", StringComparison.CurrentCultureIgnoreCase))
                    {
                    }
                    else if (string.Equals(value, "#+=", StringComparison.CurrentCultureIgnoreCase))
                    {
                    }
                    else if (string.Equals(value, "Exp", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Exp adds a point if none exists, then "E+" at the caret. Example: "12"
                        // with the caret at the end becomes "12.E+".
                        if (!isExponent)
                        {
                            if (Text.IndexOf('.') == -1)
                                InsertText(".");
                            InsertText("E+");
                        }
                    }
                }
            }
        }

        public void InsertText(string value)
        {
            // Inserts right after the caret character and moves the caret past the inserted text.
            // Example: "13" with InputIndex 0 and "2" becomes "123" with index 1.
            ReDrawCaret(() =>
            {
                TextNotRefresh = Text.Insert(InputIndex + 1, value);
                inputIndex += value.Length;
            });
        }

        public void ClearText()
        {
            ReDrawCaret(() =>
            {
                TextNotRefresh = string.Empty;
                inputIndex = -1;
            });

        }

        public void BackspaceText()
        {
            ReDrawCaret(() =>
            {
                // A selection makes backspace clear everything.
                if (TextSelected)
                {
                    ClearText();
                    return;
                }

                // Removes the character left of the caret. Example: "123" with index 0 gives "23"
                // and index -1; with index 2 at the end, the index stays 2 and the getter clamps
                // it to 1. At -1 only the prompt sound plays.
                if (InputIndex >= 0)
                {
                    if (InputIndex + 1 != Text.Length)
                    {
                        TextNotRefresh = Text.
                       Remove(InputIndex, 1);
                        inputIndex--;
                    }
                    else
                        TextNotRefresh = Text.Remove(InputIndex, 1);
                }
                else
                    Utils.PromptSound();
            });

        }


        /// <summary>
        /// Inserts at an absolute position and shifts the caret by the inserted length, keeping it
        /// after the same character. Example: "12" with caret 1 and "-" at 0 gives "-12" with caret
        /// 2.
        /// </summary>
        public void IndexInsertText(string value, int index)
        {
            ReDrawCaret(() =>
            {
                TextNotRefresh = Text.Insert(index, value);
                inputIndex += value.Length;
            });
        }


        /// <summary>
        /// Removes the character at index; the caret steps back one unless it was at the end or at
        /// -1. Example: "-12" with caret 2, removing 0, gives "12" with caret 1.
        /// </summary>
        public void IndexBackspaceText(int index)
        {
            ReDrawCaret(() =>
            {
                if (InputIndex + 1 != Text.Length && InputIndex >= 0)
                {
                    TextNotRefresh = Text.
                   Remove(index, 1);
                    inputIndex--;
                }
                else
                    TextNotRefresh = Text.Remove(index, 1);
            });

        }

        /// <summary>
        /// 刷新光标按照当前设置样式绘制光标
        /// </summary>
        /// <param name="code"></param>
        public virtual void ReDrawCaret(DrawCaretDelegate code)
        {
            // The whole sequence runs through UIThread. The old caret is hidden and destroyed
            // before the edit so it is not left at a stale spot, the edit runs, a new caret is
            // built for non-password styles only, and the control repaints.
            this.UIThread(() =>
            {

                //销毁光标
                Native.HideCaret(Handle);
                Native.DestroyCaret();

                code();
                //重建光标
                Graphics g = CreateGraphics();
                if (Style != TextStyle.Password && Style != TextStyle.IntegerPassword)
                    DrawCaret(g, Text, Font);
                g.Dispose();

                Refresh();
            });
        }

        /// <summary>
        /// The edit to run between removing the old caret and building the new one.
        /// </summary>
        public delegate void DrawCaretDelegate();

        #region 字符自动适应大小
        /// <summary>
        /// Fits the font to the usable width in 1-point steps: it shrinks while the text is too
        /// wide, stopping once the size is below 9, and grows while the text plus a 20-pixel margin
        /// fits, up to the first font seen. Example: usable width 199 and text 240 wide at 27
        /// points shrinks to 26, 25 and so on.
        /// </summary>
        private void AutoAdjustFont()
        {
            if (OriginalFont == null)
            {
                // A copy is kept so later shrinking cannot change the size the font may grow back
                // to.
                OriginalFont = new Font(Font.Name, Font.Size, Font.Style);
            }

            Font font = Font;
            bool disposeOldFont = false;
            Font oldFont;
            Graphics graphics = CreateGraphics();
            SizeF size = graphics.MeasureString(Text, font);
            int width = Width - 1;
            if (DelectEnble)
            {
                width = Width - DeleteAllIconBmp.Width;
            }
            if (size.Width > width)
            {
                while (size.Width > width)
                {
                    if (font.Size < 9)
                    {
                        break;
                    }
                    oldFont = font;
                    font = new Font(font.Name, font.Size - 1, font.Style);
                    // Only fonts made inside this loop are disposed; the starting font is the
                    // control's current one.
                    if (disposeOldFont)
                    {
                        oldFont.Dispose();
                        oldFont = null;
                    }
                    size = graphics.MeasureString(Text, font);
                    disposeOldFont = true;
                }
            }
            else
            {
                while (size.Width + 20 < width)
                {
                    if (font.Size >= OriginalFont.Size)
                    {
                        break;
                    }
                    oldFont = font;
                    font = new Font(font.Name, font.Size + 1, font.Style);
                    if (disposeOldFont)
                    {
                        oldFont.Dispose();
                        oldFont = null;
                    }
                    size = graphics.MeasureString(Text, font);
                    disposeOldFont = true;
                }
            }
            // The control keeps the font object it is given, so the last one made stays undisposed.
            base.Font = font;
            graphics.Dispose();
        }
        #endregion
    }
}
