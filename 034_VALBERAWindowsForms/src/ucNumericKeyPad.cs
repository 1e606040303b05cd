/*
 * Draws an on-screen numeric keypad as one full-pad image divided into button cells, and turns
 * mouse presses on those cells into key events for subscribers. Each entry of _buttons pairs a
 * label with a Keys value. InitializeComponents gives each laid-out entry a rectangle in a
 * four-column grid and picks the normal, active and disabled images; Style and IsScientificNum
 * decide which entries are enabled. OnPaint draws the normal image and copies the disabled image
 * over disabled cells, while the mouse handlers draw the active or normal image over the pressed
 * cell and a timer repeats a held key. Enter raises OnPadEnter, and any other enabled key raises
 * OnPadKeyPressed with its label and Keys value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
        public class ucNumericKeyPad : ucBaseControl
        {

            #region Fields (11)

            /// <summary>
            /// These are full-pad images. A cell is drawn by copying the same rectangle from an
            /// image onto the control, so each button rectangle serves as both source and
            /// destination.
            /// </summary>
            private System.Drawing.Image normalImage = null;
            private System.Drawing.Image activeImage = null;
            private System.Drawing.Image disableImage = null;

            /// <summary>
            /// Double is the default, and ShouldSerializeStyle compares against it.
            /// </summary>
            private TextStyle _PadStyle = TextStyle.Double;
            private bool isScientificNum = false;

            /// <summary>
            /// Created on the first press and reused after that. It is dropped again when Enter
            /// fires, so the next press creates a new one.
            /// </summary>
            private System.Windows.Forms.Timer _holdingTimer = null;

            // hold key 動到其它鍵的時候會杯具
            private int _activeIndex = -1;
            /// <summary>
            /// _excuted records that the pressed key has already fired, from the timer or the
            /// release, so OnMouseUp does not send it twice. _activeIndex is the pressed cell, or
            /// -1 for none.
            /// </summary>
            private bool _excuted = false;

            /// <summary>
            /// Other code refers to entries by position: 0-8 are digits 1-9, 9 is 0, 10 is sign, 11
            /// is point, 12 is Back, 13 is Clear, 14 is Enter and 15 is Exp. InitializeComponents
            /// gives no rectangle to Left or Right.
            /// </summary>
            private NumericButton[] _buttons = new NumericButton[] 
                { 
                    new NumericButton("1",       System.Windows.Forms.Keys.D1), 
                    new NumericButton("2",       System.Windows.Forms.Keys.D2), 
                    new NumericButton("3",       System.Windows.Forms.Keys.D3), 
                    new NumericButton("4",       System.Windows.Forms.Keys.D4), 
                    new NumericButton("5",       System.Windows.Forms.Keys.D5), 
                    new NumericButton("6",       System.Windows.Forms.Keys.D6), 
                    new NumericButton("7",       System.Windows.Forms.Keys.D7), 
                    new NumericButton("8",       System.Windows.Forms.Keys.D8), 
                    new NumericButton("9",       System.Windows.Forms.Keys.D9), 
                    new NumericButton("0",       System.Windows.Forms.Keys.D0), 
                    new NumericButton("+/-",     System.Windows.Forms.Keys.Subtract), 
                    new NumericButton(".",       System.Windows.Forms.Keys.Decimal), 
                    new NumericButton("Back",    System.Windows.Forms.Keys.Back), 
                    new NumericButton("Clear",   System.Windows.Forms.Keys.Clear), 
                    new NumericButton("\r\n",    System.Windows.Forms.Keys.Enter), 
                    new NumericButton("Exp",     System.Windows.Forms.Keys.E),
                    new NumericButton("Left",    System.Windows.Forms.Keys.Left),
                    new NumericButton("Right",   System.Windows.Forms.Keys.Right)
                };

            /// <summary>
            /// Per-column widths and per-row heights of the buttons. InitializeComponents replaces
            /// both arrays.
            /// </summary>
            private int[] cellBtnWidth = new int[] { 120, 120, 120, 120 };
            private int[] cellBtnHeight = new int[] { 95, 95, 95, 95 };

            #endregion Fields

            #region Constructors (1)

            public ucNumericKeyPad()
            {
            }

            #endregion Constructors

            #region Delegates and Events (2)

            public event OnPadEnterEventHandler OnPadEnter = null;
            public event OnKeyboardClickEventHander OnPadKeyPressed = null;

            #endregion Delegates and Events

            #region Properties (4)

            /// <summary>
            /// Hides the inherited Text inside this class and always returns an empty string.
            /// </summary>
            private string Text { get { return string.Empty; } }

            public TextStyle Style
            {
                get { return _PadStyle; }
                // Sets the enabled state of sign (10), point (11) and Exp (15). Integer and
                // password styles allow none of them, IPAddress allows only the point, and every
                // other style allows sign and point, with Exp following IsScientificNum. Refresh
                // only repaints; cell rectangles are recomputed on the next resize or parent
                // change.
                set
                {
                    _PadStyle = value;
                    switch (value)
                    {
                        case TextStyle.Password:
                        case TextStyle.Integer:
                        case TextStyle.IntegerPassword:
                            _buttons[10].Enabled = _buttons[11].Enabled = false;
                            _buttons[15].Enabled = false;
                            break;
                        case TextStyle.IPAddress:
                            _buttons[10].Enabled = false;                            
                            _buttons[11].Enabled = true;
                            _buttons[15].Enabled = false;
                            break;
                        default:
                            _buttons[10].Enabled = _buttons[11].Enabled = true;
                            _buttons[15].Enabled = IsScientificNum;
                            break;
                    }
                    this.Refresh();
                }
            }
            /// <summary>
            /// Designer serialization pattern: Style is written only when it differs from the
            /// Double default.
            /// </summary>
            private bool ShouldSerializeStyle()
            {
                return Style != TextStyle.Double;
            }

            public bool IsScientificNum
            {
                get { return isScientificNum; }
                // Enables Exp whatever the Style is. The scientific images and layout are loaded
                // only when InitializeComponents next runs.
                set
                {
                    isScientificNum = value;
                    _buttons[15].Enabled = value;
                    Refresh();
                }
            }
            private bool ShouldSerializeIsScientificNum()
            {
                return this.IsScientificNum;
            }

            private bool isExponent
            {
                get { return (Text.Contains("E")); }
            }

            #endregion Properties

            #region Methods (8)

            /// <summary>
            /// The images are dereferenced, not disposed. The timer is disposed even when disposing
            /// is false. Any exception during cleanup is swallowed so that base.Dispose always
            /// runs.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                try
                {
                    if (disposing)
                    {
                        if (normalImage != null) normalImage = null;
                        if (activeImage != null) activeImage = null;
                        if (disableImage != null) disableImage = null;
                        if (_buttons != null)
                        {
                            foreach (NumericButton button in _buttons)
                            {
                                if (button != null) button.Dispose();
                            }
                            System.Array.Clear(_buttons, 0, _buttons.Length);
                            _buttons = null;
                        }
                    }
                    if (_holdingTimer != null)
                    {
                        _holdingTimer.Enabled = false;
                        _holdingTimer.Dispose();
                        _holdingTimer = null;
                    }
                }
                catch { }
                finally
                {
                    base.Dispose(disposing);
                }
            }

            /// <summary>
            /// Layout and image choice are rebuilt on every resize and when the pad is put in its
            /// parent (OnParentChanged), which is when the images are first loaded.
            /// </summary>
            protected override void OnResize(EventArgs e)
            {
                InitializeComponents();
                this.Refresh();
            }

            protected override void OnParentChanged(EventArgs e)
            {
                base.OnParentChanged(e);
                InitializeComponents();
            }

            private void InitializeComponents()
            {
                // Skips layout until the control sits in a parent, except in the designer; before
                // that the images stay null and OnPaint must not run.
                if (!IsDesignMode && Parent == null)
                    return;

                // The layout is fixed in pixels whatever size was requested, so the cells line up
                // with fixed positions in the images.
                this.Size = new System.Drawing.Size(480, 381);
                cellBtnWidth = new int[] { 110, 110, 110, 90 };
                cellBtnHeight = new int[] { 74, 74, 74, 74 };
                // The adj arrays are the column and row pitch, meaning the distance from one
                // cell's origin to the next. The cellBtn arrays are the button sizes within that
                // pitch.
                int[] adjWidth = new int[] { 122, 122, 122, 122 };
                int[] adjHeight = new int[] { 83, 83, 83, 83 };

                // 載入歸一化圖片
                if (IsScientificNum)
                {
                    normalImage = ImagesManager.Control.ScientificNumKeyPad;
                    activeImage = ImagesManager.Control.ScientificNumKeyPadActive;
                    disableImage = ImagesManager.Control.ScientificNumKeyPadDisable;
                }
                else
                {
                    normalImage = ImagesManager.Control.NumericKeypad;
                    activeImage = ImagesManager.Control.NumericKeypadActive;
                    disableImage = ImagesManager.Control.NumericKeypadDisable;
                }

                this.Font = new Font("Consolas", 27, FontStyle.Regular);

                //Drawing the buttons

                Point startPoint = new Point(12, 11);

                // Each origin is the start point plus the pitches before it: posX = 12, 134, 256,
                // 378 and posY = 11, 94, 177, 260.
                int[] posX = new int[4];
                for (int i = 0; i < cellBtnWidth.Length; i++)
                    posX[i] = (int)(startPoint.X + GetArrayBeforeSum(i, adjWidth));

                int[] posY = new int[4];
                for (int j = 0; j < cellBtnHeight.Length; j++)
                    posY[j] = (int)(startPoint.Y + GetArrayBeforeSum(j, adjHeight));


                // Digits 1-9 fill the first three columns row by row. For example, i = 4 ("5")
                // takes column 1 and row 1, giving (134, 94, 110, 74).
                for (int i = 0; i < 9; i++)
                {
                    int width = i % 3;//stretch factor x
                    int height = i / 3;//stretch factor y
                    _buttons[i].ClientRectangle = new Rectangle(posX[width], posY[height], cellBtnWidth[width], cellBtnHeight[height]);
                }


                // A two-row height: 74 + 74 + 10 = 158, which spans the row gap. Back covers rows
                // 0-1 and Enter covers rows 2-3 of the last column, while Clear is given row 1 of
                // that column.
                int posH10 = cellBtnHeight[2] + cellBtnHeight[3] + 10;

                _buttons[13].ClientRectangle = new Rectangle(posX[3], posY[1], cellBtnWidth[3], cellBtnHeight[1]);
                _buttons[12].ClientRectangle = new Rectangle(posX[3], posY[0], cellBtnWidth[3], posH10);
                _buttons[14].ClientRectangle = new Rectangle(posX[3], posY[2], cellBtnWidth[3], posH10);


                // Without sign and point, 0 spans the bottom row: 110 + 12 + 110 + 12 + 110 = 354
                // pixels. Normal and active images switch to the PW set, but the disabled image
                // stays as chosen above.
                if (Style == TextStyle.Integer || Style == TextStyle.Password || Style == TextStyle.IntegerPassword)
                {
                    _buttons[10].ClientRectangle = Rectangle.Empty;
                    _buttons[9].ClientRectangle = new Rectangle(posX[0], posY[3], 354, cellBtnHeight[3]);
                    _buttons[11].ClientRectangle = Rectangle.Empty;
                    normalImage = ImagesManager.Control.NumericKeypadPW;
                    activeImage = ImagesManager.Control.NumericKeypadPWActive;
                }
                else
                {
                    // Every other style (Double and the real-number styles the screens name,
                    // RealNumber, DecimalNumber, ...) enables sign and point, as the Style setter
                    // does, and so lays out the sign, 0 and point keys.
                    // The scientific layout puts Exp in the top cell of the last column and moves
                    // Back down one row over Clear's spot.
                    if (this.IsScientificNum)
                    {
                        _buttons[15].ClientRectangle = new Rectangle(posX[3], posY[0], cellBtnWidth[3], cellBtnHeight[0]);
                        _buttons[12].ClientRectangle = new Rectangle(posX[3], posY[1], cellBtnWidth[3], cellBtnHeight[1]);//覆蓋掉Clear按鈕
                    }
                    _buttons[10].ClientRectangle = new Rectangle(posX[0], posY[3], cellBtnWidth[0], cellBtnHeight[3]);
                    _buttons[9].ClientRectangle = new Rectangle(posX[1], posY[3], cellBtnWidth[1], cellBtnHeight[3]);
                    _buttons[11].ClientRectangle = new Rectangle(posX[2], posY[3], cellBtnWidth[2], cellBtnHeight[3]);
                }
            }

            /// <summary>
            /// The hit test includes the right and bottom edges, and the first rectangle in array
            /// order that contains the point wins, so where cells overlap the lower index is taken.
            /// The pressed cell is painted straight onto the control, outside OnPaint, and the
            /// repeat timer starts with a 500 ms delay.
            /// </summary>
            protected override void OnMouseDown(MouseEventArgs e)
            {
                _activeIndex = -1;
                _excuted = false;
                for (int i = 0; i < _buttons.Length; i++)
                {
                    if (e.X >= _buttons[i].ClientRectangle.Left
                        && e.X <= (_buttons[i].ClientRectangle.Left + _buttons[i].ClientRectangle.Width)
                        && e.Y >= _buttons[i].ClientRectangle.Top
                        && e.Y <= (_buttons[i].ClientRectangle.Top + _buttons[i].ClientRectangle.Height))
                    {
                        _activeIndex = i;
                        break;
                    }
                }
                Graphics g = this.CreateGraphics();
                if (_activeIndex >= 0 && _buttons[_activeIndex].Enabled)
                {
                    Rectangle area = new Rectangle(_buttons[_activeIndex].ClientRectangle.Left, _buttons[_activeIndex].ClientRectangle.Y, _buttons[_activeIndex].ClientRectangle.Width, _buttons[_activeIndex].ClientRectangle.Height);
                    g.DrawImage(this.activeImage, area, area, GraphicsUnit.Pixel);

                }
                g.Dispose();

                if (_holdingTimer == null)
                {
                    _holdingTimer = new System.Windows.Forms.Timer();
                    this._holdingTimer.Tick += new EventHandler(_holdingTimer_Tick);
                }
                this._holdingTimer.Interval = 500;
                this._holdingTimer.Enabled = true;
            }

            /// <summary>
            /// The first tick comes 500 ms after the press, then one every 200 ms. Each tick fires
            /// the held key again and marks it as executed so the release adds nothing.
            /// </summary>
            private void _holdingTimer_Tick(object sender, EventArgs e)
            {
                // 壓住不放就快速連續打字元
                this._holdingTimer.Interval = 200;
                if (_activeIndex >= 0 && _buttons[_activeIndex].Enabled)
                {
                    OnBtnClicked(_buttons[_activeIndex]);
                    _excuted = true;
                }
            }

            /// <summary>
            /// A click fires on release only if the timer has not already fired the key and the
            /// release lands in the same cell as the press. The pressed cell is repainted from the
            /// normal image either way.
            /// </summary>
            protected override void OnMouseUp(MouseEventArgs e)
            {
                if (_holdingTimer != null)
                    _holdingTimer.Enabled = false;
                int releasedIndex = -1;
                for (int i = 0; i < _buttons.Length; i++)
                {
                    if (e.X >= _buttons[i].ClientRectangle.Left
                        && e.X <= (_buttons[i].ClientRectangle.Left + _buttons[i].ClientRectangle.Width)
                        && e.Y >= _buttons[i].ClientRectangle.Top
                        && e.Y <= (_buttons[i].ClientRectangle.Top + _buttons[i].ClientRectangle.Height))
                    {
                        releasedIndex = i;
                        break;
                    }
                }
                if (!_excuted && _activeIndex >= 0 && _activeIndex == releasedIndex && _buttons[_activeIndex].Enabled)
                {
                    OnBtnClicked(_buttons[_activeIndex]);
                    _excuted = true;
                }
                if (_activeIndex >= 0 && _buttons[_activeIndex].Enabled)
                {
                    Graphics g = this.CreateGraphics();
                    Rectangle area = new Rectangle(_buttons[_activeIndex].ClientRectangle.Left, _buttons[_activeIndex].ClientRectangle.Y, _buttons[_activeIndex].ClientRectangle.Width, _buttons[_activeIndex].ClientRectangle.Height);
                    g.DrawImage(this.normalImage, area, area, GraphicsUnit.Pixel);// 回復
                    g.Dispose();
                }
                // If nothing fired, for example when released over another cell, _activeIndex
                // stays set until the next press clears it.
                if (_excuted)
                    _activeIndex = -1;
            }

            /// <summary>
            /// Every enabled key plays the touch sound. Enter stops and drops the repeat timer, so
            /// holding Enter raises OnPadEnter once.
            /// </summary>
            private void OnBtnClicked(NumericButton numericButton)
            {
                if (numericButton.Enabled)
                {
                    Utils.TouchingSound();
                    if (numericButton.Key == System.Windows.Forms.Keys.Enter)
                    {
                            if (_holdingTimer != null)
                            {
                                _holdingTimer.Enabled = false;
                                _holdingTimer = null;
                            }
                            if (OnPadEnter != null)
                                OnPadEnter(this, new EventArgs());
                    }
                    else
                    {
                        if (this.OnPadKeyPressed != null)
                            this.OnPadKeyPressed(numericButton.Text, numericButton.Key);
                    }
                }
            }

            /// <summary>
            /// Composes into an off-screen bitmap and copies it to the screen in one step: theme
            /// colour, then the normal image, then the disabled image over each disabled cell.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                System.Drawing.Bitmap offScreenImg = new System.Drawing.Bitmap(this.Width, this.Height);
                Graphics g = Graphics.FromImage(offScreenImg);

                Region rg = new Region(this.ClientRectangle);
                g.Clip = rg;

                g.Clear(ThemesManager.Theme.NumericKeyPadBackClr);

                //draw background image.
                g.DrawImage(this.normalImage, 0, 0);

                //disable button drawing
                for (int i = 0; i < _buttons.Length; i++)
                {
                    if (!_buttons[i].Enabled)
                    {
                        Rectangle rect = new Rectangle(_buttons[i].ClientRectangle.Left, _buttons[i].ClientRectangle.Y, _buttons[i].ClientRectangle.Width, _buttons[i].ClientRectangle.Height);
                        g.DrawImage(this.disableImage, rect, rect, GraphicsUnit.Pixel);
                    }
                }
                e.Graphics.DrawImage(offScreenImg, 0, 0);
                g.Dispose();
                offScreenImg.Dispose();
                rg.Dispose();
            }

            /// <summary>
            /// Left empty because OnPaint fills the whole control itself.
            /// </summary>
            protected override void OnPaintBackground(PaintEventArgs e)
            {

            }

            #endregion

            /// <summary>
            /// Sums the elements before index: index 0 gives 0, and index 2 over the 122 pitches
            /// gives 244.
            /// </summary>
            private int GetArrayBeforeSum(int index, int[] array)
            {
                int total = 0;
                for (int i = 0; i < index; i++)
                {
                    total += array[i];
                }

                return total;
            }
        }
    }
