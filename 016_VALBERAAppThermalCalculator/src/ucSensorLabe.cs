/*
 * Paints a sensor row as a button: a head label or head image on the left, and one or two
 * right-aligned value texts on the right half. OnPaint composes everything into an off-screen
 * bitmap and then copies it to the screen in one draw. Colours and images depend on the state:
 * enabled, active or focused versus disabled or grayed. Design mode, border, selection and the
 * Weakened darkening are layered on after the text. The four extra properties are read only while
 * painting.
 */
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using SelreFen.OS;
using VALBERA.Windows;
using VALBERA.Windows.Drawing;
using VALBERA.Resources;
namespace VALBERA.App.ThermalCalculator
{
    /// <summary>
    /// The property setters only assign their fields and request no repaint, so a new value shows
    /// on the next paint.
    /// </summary>
    public class ucSensorLabe : ucButton
    {
        /// <summary>
        /// When non-empty, this is drawn in the left column and also stops HeadImage from being
        /// drawn.
        /// </summary>
        private string headText;
        /// <summary>
        /// Drawn only when HeadText is empty and the control is enabled and not grayed.
        /// </summary>
        private Image headImage;

        /// <summary>
        /// Sits in the top slot of the right half when SecondValueText is set, and is vertically
        /// centred otherwise.
        /// </summary>
        private string firstValueText;

        /// <summary>
        /// Drawn in the lower slot of the right half, centred near three quarters of the height.
        /// </summary>
        private string secondValueText;

        public string HeadText
        {
            get { return headText; }
            set { headText = value; }
        }

        public Image HeadImage
        {
            get { return headImage; }
            set { headImage = value; }
        }

        public string FirstValueText
        {
            get { return firstValueText; }
            set { firstValueText = value; }
        }

        public string SecondValueText
        {
            get { return secondValueText; }
            set { secondValueText = value; }
        }
        /// <summary>
        /// Default size is 450 by 78; the offsets and slots in OnPaint are easiest to read against
        /// these numbers.
        /// </summary>
        public ucSensorLabe():base()
        {
            this.SuspendLayout();
            this.Size = new System.Drawing.Size(450,78);
            this.ResumeLayout(false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {           
            // Drawing goes to a bitmap first, so the Weakened step can darken the whole composed
            // image before it reaches the screen.
            Bitmap bmpTemp = new Bitmap(this.Width, this.Height);
            Graphics sur = Graphics.FromImage(bmpTemp);
            Region r = new Region(this.ClientRectangle);
            sur.Clip = r;
            bool isDrawText = false;
            // All three texts use this colour; the disabled branch swaps it for the theme's
            // disabled text colour.
            Color foreColorClear = ForeColor;
            // Starts as the whole client area; the image layout call narrows it through its out
            // parameter, and the narrowed area then bounds MeasureString.
            Rectangle drawClentRectangle = ClientRectangle;
            if (this.Enabled && !this.isGrayed)
            {
                // The active fill is skipped when CancelSelectedColor is set, and the normal or
                // transparent background is drawn instead.
                if ((this.Active || this.Focused) && !this.CancelSelectedColor)
                {
                    sur.Clear(this.ActivedBackColor);
                }
                else
                {
                    if (this.TransParent)
                    {
                        VALBERA.Windows.Forms.GraphicsHelper.DrawBackground(sur, this);
                    }
                    else
                    {
                        sur.Clear(this.BackColor);
                    }
                }
                // A round control redraws the background over the fill, then fills a rectangle
                // with 8 by 8 corners; this colour checks Active only, so a focused but inactive
                // control gets BackColor here.
                if (this.Round)
                {
                    VALBERA.Windows.Forms.GraphicsHelper.DrawBackground(sur, this);
                    Color backColor = this.Active ? this.ActivedBackColor : this.BackColor;
                    Native.RoundRect(sur, System.Drawing.Drawing2D.DashStyle.Solid, 1, backColor, backColor, new Rectangle(0, 0, this.Width, this.Height), 8, 8);
                }


                // ActiveImage is preferred while active or focused, with Image as the fallback.
                if (this.Active || this.Focused)
                {
                    if (this.ActiveImage != null)
                    {
                        Rectangle r1 = VALBERA.Windows.Forms.TextImageRelation.CalculateTextImageRelationRectangle(this.TextImageRelationStyle, ClientRectangle, this.ActiveImage, out drawClentRectangle, this.TextHeight);
                        VALBERA.Windows.Forms.GraphicsHelper.DrawImageWithDefaultColorKey(sur, this.ActiveImage, r1, this.ImageAlignment);
                    }
                    else if (this.Image != null)
                    {
                        Rectangle r1 = VALBERA.Windows.Forms.TextImageRelation.CalculateTextImageRelationRectangle(this.TextImageRelationStyle, ClientRectangle, this.Image, out drawClentRectangle, this.TextHeight);
                        VALBERA.Windows.Forms.GraphicsHelper.DrawImageWithDefaultColorKey(sur, this.Image, r1, this.ImageAlignment);
                    }
                }
                else
                {
                    if (this.Image != null)
                    {
                        Rectangle r1 = VALBERA.Windows.Forms.TextImageRelation.CalculateTextImageRelationRectangle(this.TextImageRelationStyle, ClientRectangle, this.Image, out drawClentRectangle, this.TextHeight);
                        VALBERA.Windows.Forms.GraphicsHelper.DrawImageWithDefaultColorKey(sur, this.Image, r1, this.ImageAlignment);
                    }
                }


                //绘制headImage  
                if (this.HeadImage != null&&string.IsNullOrEmpty(HeadText))
                {
                    // The image keeps its own pixel size at offset 15,11; with the default height
                    // of 78, a 56 pixel high image ends 11 pixels above the bottom.
                    Rectangle r1 = new Rectangle(15,11,HeadImage.Width,HeadImage.Height);
                    VALBERA.Windows.Forms.GraphicsHelper.DrawImageWithDefaultColorKey(sur, HeadImage, r1, this.ImageAlignment);
                }

            }
            else
            {
                // Disabled or grayed: only Image is drawn, as a gray copy, and neither ActiveImage
                // nor HeadImage is used.
                if (this.TransParent)
                    VALBERA.Windows.Forms.GraphicsHelper.DrawBackground(sur, this);
                else
                {
                    sur.Clear(this.BackColor);
                }
                foreColorClear = ThemesManager.Theme.DisabledTextClr;
                if (Round)
                {
                    VALBERA.Windows.Forms.GraphicsHelper.DrawBackground(sur, this);
                    Color backColor = Active ? ActivedBackColor : this.BackColor;
                    Native.RoundRect(sur, System.Drawing.Drawing2D.DashStyle.Solid, 1, backColor, backColor, new Rectangle(0, 0, Width, Height), 8, 8);
                }


                if (this.Image != null)
                {
                    // The gray copy is made on every paint and is disposed right after it is
                    // drawn.
                    Bitmap bmpGray = VALBERA.Windows.Drawing.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(Image);
                    Rectangle r1 = VALBERA.Windows.Forms.TextImageRelation.CalculateTextImageRelationRectangle(this.TextImageRelationStyle, ClientRectangle, this.Image, out drawClentRectangle, this.TextHeight);
                    VALBERA.Windows.Forms.GraphicsHelper.DrawImageWithDefaultColorKey(sur, bmpGray, r1, this.ImageAlignment);
                    bmpGray.Dispose();
                }


            }

            // Design mode draws a dotted white outline instead of the border; Width - 1 and Height
            // - 1 keep the right and bottom edges inside the bitmap.
            if (ucBaseControl.IsDesignMode)
            {
                Pen p = new Pen(Color.White);
                p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                sur.DrawRectangle(p, 0, 0, this.Width - 1, this.Height - 1);
                p.Dispose();
            }
            else
            {
                if (this.Border)
                {
                    Pen p = new System.Drawing.Pen(this.borderColor, this.BorderWidth);
                    VALBERA.Windows.Forms.GraphicsHelper.DrawRectangle(sur, p, this.ClientRectangle);
                    p.Dispose();
                }
            }

            string text = HeadText;
            if (!string.IsNullOrEmpty(HeadText))
            {
                Font font = this.Font; 
                Size strSize = Native.MeasureString(this.Handle, text, drawClentRectangle, font);

                // Vertical centring example: with Height 78 and a text 18 high, y = (78 - 18) / 2
                // = 30.
                int y = (this.Height - strSize.Height) / 2;

                StringFormat strFormat = new StringFormat();
                strFormat.FormatFlags = StringFormatFlags.LineLimit;
                strFormat.Alignment = StringAlignment.Near;
                strFormat.LineAlignment = StringAlignment.Center;
                VALBERA.Windows.Forms.VerticalAlignment vAlignment = VALBERA.Windows.Forms.GraphicsHelper.VerticalAlign(this.Alignment);

                SolidBrush sBrush = new SolidBrush(foreColorClear);              
                // The left column starts at x 15 and is Width / 2 - 15 wide; at width 450 it
                // covers 15 to 225.
                var rect = new RectangleF(15, y, this.Width / 2 - 15, strSize.Height);
                sur.DrawString(text, font, sBrush, rect, strFormat);
                sBrush.Dispose();
            }

            text = FirstValueText;
            if (!string.IsNullOrEmpty(FirstValueText))
            {
                Font font = this.Font;
                Size strSize = Native.MeasureString(this.Handle, text, drawClentRectangle, font);

                // Fixed top offset, used only when a second value also has to fit below.
                int y = 5;
                if (string.IsNullOrEmpty(SecondValueText))
                {
                    // With no second value, the first value is centred like the head text.
                    y = (this.Height - strSize.Height) / 2;
                }

                StringFormat strFormat = new StringFormat();
                strFormat.FormatFlags = StringFormatFlags.LineLimit;
                strFormat.Alignment = StringAlignment.Far;
                strFormat.LineAlignment = StringAlignment.Center;
                VALBERA.Windows.Forms.VerticalAlignment vAlignment = VALBERA.Windows.Forms.GraphicsHelper.VerticalAlign(this.Alignment);

                SolidBrush sBrush = new SolidBrush(foreColorClear);
                // The right column runs from Width / 2 to Width - 15 (225 to 435 at width 450),
                // and Far alignment pushes the text against its right edge.
                var rect = new RectangleF(this.Width / 2, y, this.Width / 2 - 15, strSize.Height);
                sur.DrawString(text, font, sBrush, rect, strFormat);
                sBrush.Dispose();
            }

            text = SecondValueText;
            if (!string.IsNullOrEmpty(SecondValueText))
            {
                Font font = this.Font;
                Size strSize = Native.MeasureString(this.Handle, text, drawClentRectangle, font);

                // Centres the text on Height * 3 / 4 using integer division: at height 78 with a
                // text 18 high, (117 - 18) / 2 = 49, so it spans 49 to 67.
                int y = (this.Height * 3 / 2 - strSize.Height) / 2;

                StringFormat strFormat = new StringFormat();
                strFormat.FormatFlags = StringFormatFlags.LineLimit;
                strFormat.Alignment = StringAlignment.Far;
                strFormat.LineAlignment = StringAlignment.Center;
                VALBERA.Windows.Forms.VerticalAlignment vAlignment = VALBERA.Windows.Forms.GraphicsHelper.VerticalAlign(this.Alignment);

                SolidBrush sBrush = new SolidBrush(foreColorClear);
                var rect = new RectangleF(this.Width / 2, y, this.Width / 2 - 15, strSize.Height);
                sur.DrawString(text, font, sBrush, rect, strFormat);
                sBrush.Dispose();
            }
            // The selection outline is 2 pixels wide, inset 1 pixel on every side, with 24 by 24
            // corners, and is drawn over the text.
            if (this.Selected)
            {
                VALBERA.Windows.Forms.GraphicsHelper.DrawHollowRoundRectangle(sur, System.Drawing.Drawing2D.DashStyle.Solid, 2, ThemesManager.Theme.LabelBoxSelectedBorderClr, new Rectangle(this.ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2), 24, 24);
            }
            if (this.Weakened)
            {
                // MakeDarker returns a new bitmap; the original is disposed here, so no drawing
                // through sur may follow this step.
                Bitmap temp = bmpTemp;
                bmpTemp = VALBERA.Windows.Drawing.ImageConverter.MakeDarker(temp);
                temp.Dispose();
            }
            // The finished bitmap is copied to the screen once, and then the surface, bitmap and
            // clip region are released.
            e.Graphics.DrawImage(bmpTemp, 0, 0);
            sur.Dispose();
            bmpTemp.Dispose();
            r.Dispose();
        }
    }
}
