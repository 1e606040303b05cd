/*
 * A round-look variant of ucButton that keeps the inherited input, tap and property handling and
 * replaces only the painting. Its face is a bitmap from ImagesManager.Window stretched over the
 * control: the active one while Active or Focused, the normal one otherwise, and a grey copy of
 * the normal one when disabled or grayed. In design mode a dotted rounded rectangle is drawn
 * instead. Images always go through the default colour key and are placed by Alignment rather than
 * ImageAlignment. Border, TextMarin, TextHeight and Weakened play no part here.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using SelreFen.OS;

using VALBERA.Resources;
using VALBERA.Windows.Drawing;
using ImageConverter = VALBERA.Windows.Drawing.ImageConverter;

namespace VALBERA.Windows.Forms {
	public class ucRoundButton : ucButton {
		public ucRoundButton() {}

		protected override void OnPaint( PaintEventArgs e ) {
			Bitmap paintBitmap = new Bitmap(Width, Height);
			Graphics paintGraphics = Graphics.FromImage(paintBitmap);

			Region paintGraphicsClip = new Region(ClientRectangle);

			paintGraphics.Clip = paintGraphicsClip;
			// The whole bitmap starts as BackColor, and the face image is drawn over it.
			paintGraphics.Clear(BackColor);

			Color foreColor = ForeColor;
			Rectangle textRect = ClientRectangle;
			if( IsDesignMode ) {
				Native.RoundRect(paintGraphics, DashStyle.Dot, 1, ActivedBackColor, ActivedBackColor, ClientRectangle, 24, 24);
			} else {
				if( Enabled && !isGrayed ) {
					//draw back image
					Image back = null;
					if( Active || Focused )
						back = ImagesManager.Window.RoundButton_Active;
					else
						back = ImagesManager.Window.RoundButton;

					// The face bitmap is scaled from its full size to the client rectangle, so any
					// control size shows the whole image.
					paintGraphics.DrawImage(back, ClientRectangle, new Rectangle(0, 0, back.Width, back.Height), GraphicsUnit.Pixel);

					// Unlike ucButton, when there is no ActiveImage the pressed state shows Image
					// in colour rather than grey.
					if( Active || Focused ) {
						if( ActiveImage != null ) {
							Rectangle drawingRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, ActiveImage, out textRect);
							GraphicsHelper.DrawImageWithDefaultColorKey(paintGraphics, ActiveImage, drawingRect, Alignment);
						} else if( Image != null ) {
							Rectangle drawingRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image, out textRect);
							GraphicsHelper.DrawImageWithDefaultColorKey(paintGraphics, Image, drawingRect, Alignment);
						}
					} else {
						if( Image != null ) {
							Rectangle drawingRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image, out textRect);
							GraphicsHelper.DrawImageWithDefaultColorKey(paintGraphics, Image, drawingRect, Alignment);
						}
					}
				} else {
					foreColor = ThemesManager.Theme.DisabledTextClr;

					// The disabled face is a grey copy of the normal round face, released after
					// drawing.
					Image image = ImagesManager.Window.RoundButton;
					if( image != null ) {
						Bitmap grayImage = ImageConverter.ConvertToGrayWithoutDefaultKeyColor(image);
						GraphicsHelper.DrawImageWithDefaultColorKey(paintGraphics, grayImage, ClientRectangle, Alignment);
						grayImage.Dispose();
					}

					if( Image != null ) {
						Bitmap grayImage = ImageConverter.ConvertToGrayWithoutDefaultKeyColor(Image);
						Rectangle drawingRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image, out textRect);
						GraphicsHelper.DrawImageWithDefaultColorKey(paintGraphics, grayImage, drawingRect, Alignment);
						grayImage.Dispose();
					}
				}
			}

			string text = this.Text;
			if( TextVisible && !string.IsNullOrEmpty(text) ) {
				bool freeFont = false;
				Font printFont = Font;
				SizeF stringSize = e.Graphics.MeasureString(text, printFont);

				//adjust font
				if( AutoAdjustmentFont ) {
					// Only the width is checked here, and each step drops one point. Once the font
					// is below 10 points, the text is measured through Native.MeasureString
					// against 95% of the width and the loop ends. Example: starting from 18
					// points, the smallest font reached is 9.
					while( stringSize.Width > textRect.Width * 0.95f ) {
						if( printFont.Size < 10 ) {
							Size size = Native.MeasureString(this.Handle, text, new Rectangle(textRect.Left, textRect.Top, (int)(textRect.Width * 0.95f), textRect.Height), printFont);
							stringSize = new SizeF(size.Width, size.Height);
							break;
						}

						Font oldFont = printFont;
						printFont = new Font(printFont.Name, printFont.Size - 1f, printFont.Style);
						if( freeFont ) {
							oldFont.Dispose();
							oldFont = null;
						}

						stringSize = e.Graphics.MeasureString(text, printFont);
						// freeFont becomes true only after the first new font is made. As a result
						// the control's own Font is never disposed, while later intermediate fonts
						// are.
						freeFont = true;
					}
				}

				StringFormat format = new StringFormat();
				format.FormatFlags = StringFormatFlags.FitBlackBox;
				HorizontalAlignment hAlignment = GraphicsHelper.HorizonAlign(this.Alignment);
				float stringX;
				if( hAlignment == HorizontalAlignment.Center ) {
					format.Alignment = StringAlignment.Center;
					// stringSize is a SizeF, so this division keeps fractions. Example: text 37
					// wide in a 100-wide rectangle gives 31.5.
					stringX = (textRect.Width - stringSize.Width) / 2f;
				} else if( hAlignment == HorizontalAlignment.Left ) {
					format.Alignment = StringAlignment.Near;
					stringX = 2f;
				} else {
					format.Alignment = StringAlignment.Far;
					stringX = textRect.Width - stringSize.Width - 2f;
				}
				if( stringX < 2f ) stringX = 2;

				format.LineAlignment = StringAlignment.Near;
				float stringY;
				VerticalAlignment vAlignment = GraphicsHelper.VerticalAlign(this.Alignment);
				if( vAlignment == VerticalAlignment.Middle ) {
					stringY = (textRect.Height - stringSize.Height) / 2f;
				} else if( vAlignment == VerticalAlignment.Top ) {
					stringY = 2f;
				} else {
					stringY = textRect.Height - stringSize.Height - 2f;
				}

				SolidBrush fontBrush = new SolidBrush(foreColor);
				RectangleF stringRect = new RectangleF(textRect.Left + stringX, textRect.Top + stringY,
					textRect.Width - 4 > stringSize.Width ? stringSize.Width : textRect.Width - 4, stringSize.Height);
				paintGraphics.DrawString(text, printFont, fontBrush, stringRect, format);

				if( freeFont )
					printFont.Dispose();
			}

			if( Selected ) {
				GraphicsHelper.DrawHollowRoundRectangle(paintGraphics,
					DashStyle.Solid,
					2,
					ThemesManager.Theme.LabelBoxSelectedBorderClr,
					new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2),
					24, 24);
			}

			e.Graphics.DrawImage(paintBitmap, 0, 0);

			paintGraphics.Dispose();
			paintBitmap.Dispose();
			paintGraphicsClip.Dispose();
		} //OnPaint
	} //Button
} //VALBERA.Windows.Forms
