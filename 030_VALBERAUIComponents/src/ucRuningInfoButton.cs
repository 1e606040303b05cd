/*
 * A touch button control that paints a rounded box holding a header line, a unit label and a
 * value, where the value is either text or an image. Style picks one of two fixed sizes, and the
 * layout rectangles for that size. Most property setters store the value and call Refresh to
 * repaint the whole control. ValueText instead redraws only the value area at once through
 * DrawValueText(). OnPaint builds the full picture in an off-screen bitmap and copies it to the
 * screen. Mouse and gesture overrides toggle Active, which switches the border and value
 * background to the active color, and they are ignored while Locked.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.UI;
using VALBERA.UI.Components;
using VALBERA.Windows;
using VALBERA.Windows.Drawing;
using VALBERA.Windows.Forms;
using SelreFen.OS;

namespace VALBERA.UI.Components
{
	/// <summary>
	/// Button that shows a running value with a header and a unit; the base class supplies Locked,
	/// Selected and the tap and hold gestures.
	/// </summary>
	public class ucRuningInfoButton : ucBaseControl
	{
		/// <summary>
		/// Header, unit and value fonts come in pairs, one for each Style, picked by the isBig flag
		/// in OnPaint and DrawValueText.
		/// </summary>
		private static readonly Font Big_Header_Font = new Font("Lucida Sans Unicode", 18f, FontStyle.Bold);

		private static readonly Font Small_Header_Font = new Font("Lucida Sans Unicode", 16f, FontStyle.Bold);

		private static readonly Font Big_Unit_Font = new Font("Arial", 16f, FontStyle.Regular);

		private static readonly Font Small_Unit_Font = new Font("Arial", 20f, FontStyle.Regular);

		private static readonly Font Big_Value_Font = new Font("Arial", 50f, FontStyle.Regular);

		private static readonly Font Small_Value_Font = new Font("Arial", 20f, FontStyle.Regular);

		/// <summary>
		/// Theme colors are copied once when the type is initialized, so a later theme switch does
		/// not reach these fields.
		/// </summary>
		private static readonly Color Header_Color = ThemesManager.Theme.LabelBoxValueTextForeClr;

		private static readonly Color Big_Value_Color = Color.FromArgb(255, 255, 255);

		private static readonly Color Small_Value_Color = Color.FromArgb(155, 155, 155);

		private static readonly Color Bottom_Line_Color = ThemesManager.Theme.WorkspaceBackClr;

		private static readonly Color SelectedBorderColor = ThemesManager.Theme.LabelBoxSelectedBorderClr;

		/// <summary>
		/// Fixed control sizes, applied by the constructor and the Style setter.
		/// </summary>
		private static readonly Size Big_Size = new Size(354, 137);

		private static readonly Size Small_Size = new Size(172, 135);

		/// <summary>
		/// Value rectangles are in client coordinates; their Right edge also bounds the unit text
		/// width in OnPaint.
		/// </summary>
		private static readonly Rectangle Big_Value_Rect = new Rectangle(5, 35, 299, 80);

		private static readonly Rectangle Big_Image_Rect = new Rectangle(0, 35, 354, 80);

		/// <summary>
		/// The three Small text rectangles are chosen by which of HeaderText and UnitText are
		/// empty; see DrawValueText.
		/// </summary>
		private static readonly Rectangle Small_Value_WithHeaderText_Rect = new Rectangle(5, 65, 130, 45);

		private static readonly Rectangle Small_Value_WithoutHeaderText_Rect = new Rectangle(80, 38, 125, 39);

		private static readonly Rectangle Small_Value_WithoutUnitText_Rect = new Rectangle(80, 20, 125, 40);

		private static readonly Rectangle Small_Image_Rect = new Rectangle(0, 0, 80, 80);

		/// <summary>
		/// Value text color used only while the control is enabled and not Locked; otherwise
		/// Small_Value_Color is used.
		/// </summary>
		private Color valueColor = Big_Value_Color;

		private Color unitColor = Header_Color;

		/// <summary>
		/// When true, the header image is drawn with DrawImageWithDefaultColorKey instead of
		/// right-aligned DrawImage.
		/// </summary>
		private bool isDefaultColorKey = false;

		private RuningInfoButtonStyle _Style = RuningInfoButtonStyle.Small;

		private Color _BoxBackColor = ThemesManager.Theme.ucRunningInfoBackClr;

		private string headerText = string.Empty;

		private string unitText = string.Empty;

		private string valueText = string.Empty;

		private Image _Image = null;

		private bool active = false;

		private bool autoAdjustmentFont = true;

		private bool isEllipsis = false;

		/// <summary>
		/// X offset of the header image.
		/// </summary>
		private const int _HeadPadding = 12;

		private bool _IsUpRound = true;

		private bool _IsDownRound = true;

		private bool _BottomBorder = false;

		private const int _Image_Text_Gap = 3;

		/// <summary>
		/// Left x of the header and unit text, leaving room for the header image.
		/// </summary>
		private const int _HeadTextPadding = 64;

		private Image _HeaderImage = null;

		/// <summary>
		/// WinForms designer convention: returning false keeps the property out of the generated
		/// designer code.
		/// </summary>
		private bool ShouldSerializeForeColor()
		{
			return false;
		}

		public Color ValueColor
		{
			get
			{
				return valueColor;
			}
			set
			{
				valueColor = value;
			}
		}

		public Color UnitColor
		{
			get
			{
				return unitColor;
			}
			set
			{
				unitColor = value;
			}
		}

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
		/// Setting Style resizes the control to Big_Size or Small_Size, overriding any size set by
		/// hand.
		/// </summary>
		public RuningInfoButtonStyle Style
		{
			get
			{
				return _Style;
			}
			set
			{
				if (_Style != value)
				{
					_Style = value;
					switch (_Style)
					{
					case RuningInfoButtonStyle.Big:
						base.Size = Big_Size;
						break;
					case RuningInfoButtonStyle.Small:
						base.Size = Small_Size;
						break;
					}
					Refresh();
				}
			}
		}

		/// <summary>
		/// Small is the default, so only Big is written by the designer.
		/// </summary>
		private bool ShouldSerializeStyle()
		{
			return _Style != RuningInfoButtonStyle.Small;
		}

		public Color BoxBackColor
		{
			get
			{
				return _BoxBackColor;
			}
			set
			{
				_BoxBackColor = value;
				Refresh();
			}
		}

		private bool ShouldSerializeBoxBackColor()
		{
			return false;
		}

		public string HeaderText
		{
			get
			{
				return headerText;
			}
			set
			{
				headerText = value;
				Refresh();
			}
		}

		private bool ShouldSerializeHeaderText()
		{
			return false;
		}

		public string UnitText
		{
			get
			{
				return unitText;
			}
			set
			{
				unitText = value;
				Refresh();
			}
		}

		private bool ShouldSerializeUnitText()
		{
			return false;
		}

		/// <summary>
		/// The setter draws the new value straight onto the control instead of invalidating it, so
		/// the header and unit are not repainted.
		/// </summary>
		public string ValueText
		{
			get
			{
				return valueText;
			}
			set
			{
				valueText = value;
				DrawValueText();
			}
		}

		private bool ShouldSerializeValueText()
		{
			return false;
		}

		/// <summary>
		/// A non-null Image takes the place of ValueText in the value area.
		/// </summary>
		public Image Image
		{
			get
			{
				return _Image;
			}
			set
			{
				if (_Image != value)
				{
					_Image = value;
					Refresh();
				}
			}
		}

		private bool ShouldSerializeImage()
		{
			return false;
		}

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
					active = value;
					Refresh();
				}
			}
		}

		private bool ShouldSerializeActive()
		{
			return !active;
		}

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
			return !autoAdjustmentFont;
		}

		public bool IsEllipsis
		{
			get
			{
				return isEllipsis;
			}
			set
			{
				isEllipsis = value;
			}
		}

		private bool ShouldSerializeIsEllipsis()
		{
			return isEllipsis;
		}

		/// <summary>
		/// When false, OnPaint fills the top band with the border color so the top corners look
		/// square.
		/// </summary>
		public bool IsUpRound
		{
			get
			{
				return _IsUpRound;
			}
			set
			{
				if (_IsUpRound != value)
				{
					_IsUpRound = value;
					Refresh();
				}
			}
		}

		private bool ShouldSerializeIsUpRound()
		{
			return !_IsUpRound;
		}

		/// <summary>
		/// Same as IsUpRound, for the bottom band.
		/// </summary>
		public bool IsDownRound
		{
			get
			{
				return _IsDownRound;
			}
			set
			{
				if (_IsDownRound != value)
				{
					_IsDownRound = value;
					Refresh();
				}
			}
		}

		private bool ShouldSerializeIsDownRound()
		{
			return !_IsDownRound;
		}

		/// <summary>
		/// Draws a one-pixel line two pixels above the bottom edge.
		/// </summary>
		public bool BottomBorder
		{
			get
			{
				return _BottomBorder;
			}
			set
			{
				if (_BottomBorder != value)
				{
					_BottomBorder = value;
					Refresh();
				}
			}
		}

		private bool ShouldSerializeBottomBorder()
		{
			return _BottomBorder;
		}

		/// <summary>
		/// Drawn at x = 12 and centered vertically on the whole control.
		/// </summary>
		public Image HeaderImage
		{
			get
			{
				return _HeaderImage;
			}
			set
			{
				_HeaderImage = value;
				Refresh();
			}
		}

		private bool ShouldSerializeHeaderImage()
		{
			return false;
		}

		public ucRuningInfoButton()
		{
			BackColor = ThemesManager.Theme.ucControlCenterBackClr;
			base.Size = Small_Size;
		}

		/// <summary>
		/// Active stays true while pressed, which switches to the active colors; no events are
		/// raised while disabled or Locked.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (Enabled && !Locked)
			{
				Active = true;
				base.OnMouseDown(e);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (Enabled && !Locked)
			{
				Active = false;
				base.OnMouseUp(e);
			}
		}

		protected override void OnClick(EventArgs e)
		{
			if (!Locked)
			{
				base.OnClick(e);
			}
		}

		/// <summary>
		/// Tap sound and the Tap event happen only when a handler is attached; Active is cleared
		/// either way so the pressed look ends.
		/// </summary>
		protected override void OnTap(GestureEventArgs e)
		{
			if (!Locked)
			{
				if (base.TappedEvent != null)
				{
					Utils.TouchingSound();
					Active = false;
					base.OnTap(e);
				}
				Active = false;
			}
		}

		/// <summary>
		/// A hold leaves Active true until a later mouse-up or tap clears it.
		/// </summary>
		protected override void OnHold(GestureEventArgs e)
		{
			if (!Locked)
			{
				Utils.TouchingSound();
				Active = true;
				base.OnHold(e);
			}
		}

		/// <summary>
		/// A double click is routed through OnClick, so it raises Click (still subject to Locked).
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			OnClick(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The whole control is composed off-screen and copied in one DrawImage call at the
			// end.
			Bitmap bitmap = new Bitmap(base.Width, base.Height);
			Graphics graphics = Graphics.FromImage(bitmap);
			Region clip = new Region(base.ClientRectangle);
			graphics.Clip = clip;
			bool isBig = Style == RuningInfoButtonStyle.Big;
			graphics.Clear(BackColor);
			// Disabled uses BackColor; inactive uses the box fill color, so the border blends in;
			// active uses LabelBoxActivedBackColor.
			Color borderColor = ((!Enabled) ? BackColor : ((!Active) ? ThemesManager.Theme.ucRunningInfoBackClr : ThemesManager.Theme.LabelBoxActivedBackColor));
			// Inset by one pixel so the two-pixel border stays inside the client area.
			Native.RoundRect(backColor: ThemesManager.Theme.ucRunningInfoBackClr, g: graphics, dashStyle: DashStyle.Solid, borderWidth: 2, borderColor: borderColor, rect: new Rectangle(1, 1, base.Width - 2, base.Height - 2), width: ThemesManager.Theme.Button_Round_Diameter, height: ThemesManager.Theme.Button_Round_Diameter);
			// A band one corner diameter high, in the border color, covers the rounded top
			// corners.
			if (!IsUpRound)
			{
				SolidBrush solidBrush = new SolidBrush(borderColor);
				graphics.FillRectangle(solidBrush, new Rectangle(0, 0, base.Width, ThemesManager.Theme.Button_Round_Diameter));
				solidBrush.Dispose();
			}
			if (!IsDownRound)
			{
				SolidBrush solidBrush = new SolidBrush(borderColor);
				graphics.FillRectangle(solidBrush, new Rectangle(0, base.Height - ThemesManager.Theme.Button_Round_Diameter, base.Width, ThemesManager.Theme.Button_Round_Diameter));
				solidBrush.Dispose();
			}
			Rectangle layoutRectangle = new Rectangle(_HeadPadding, 2, base.Width - _HeadPadding, 30);
			if (HeaderImage != null)
			{
				if (IsDefaultColorKey)
				{
					// Vertically centered: with Height 137 and a 48-pixel image, y = (137 - 48) /
					// 2 = 44.
					GraphicsHelper.DrawImageWithDefaultColorKey(graphics, HeaderImage, new Rectangle(_HeadPadding, (base.Height - HeaderImage.Height) / 2, HeaderImage.Width, HeaderImage.Height));
				}
				else
				{
					GraphicsHelper.DrawImage(graphics, HeaderImage, new Rectangle(_HeadPadding, (base.Height - HeaderImage.Height) / 2, HeaderImage.Width, HeaderImage.Height), Alignment.Right);
				}
			}
			if (BottomBorder)
			{
				Pen pen = new Pen(Bottom_Line_Color, 1f);
				graphics.DrawLine(pen, 0, base.Height - 2, base.Width, base.Height - 2);
				pen.Dispose();
			}
			// Header and unit share one color, falling back to InfoTextClr when Locked or
			// disabled.
			Color textColor = ((!Locked && Enabled) ? Header_Color : ThemesManager.Theme.InfoTextClr);
			// Header box starts at x = 64 and leaves 30 pixels on the right; at Small width 172 it
			// is 78 pixels wide.
			layoutRectangle = new Rectangle(_HeadTextPadding, 2, base.Width - _HeadTextPadding - 30, 30);
			if (!string.IsNullOrEmpty(HeaderText))
			{
				GraphicsHelper.DrawString(graphics, HeaderText, isBig ? Big_Header_Font : Small_Header_Font, textColor, layoutRectangle, Alignment.Left, needAutoAdjustmentFont: true, isEllipsis: true);
				// With a header, the unit moves to a second row at y = 35; its width runs to the
				// value rectangle's right edge, 205 - 64 = 141 for Small and 304 - 64 = 240 for
				// Big.
				layoutRectangle = ((!isBig) ? new Rectangle(_HeadTextPadding, 35, Small_Value_WithoutHeaderText_Rect.Right - _HeadTextPadding, 25) : new Rectangle(_HeadTextPadding, 35, Big_Value_Rect.Right - _HeadTextPadding, 25));
			}
			else
			{
				// Without a header, the unit takes the header row at y = 2.
				layoutRectangle = ((!isBig) ? new Rectangle(_HeadTextPadding, 2, Small_Value_WithoutHeaderText_Rect.Right - _HeadTextPadding, 30) : new Rectangle(_HeadTextPadding, 2, Big_Value_Rect.Right - _HeadTextPadding, 30));
			}
			if (!string.IsNullOrEmpty(UnitText))
			{
				GraphicsHelper.DrawString(graphics, UnitText, isBig ? Big_Unit_Font : Small_Unit_Font, textColor, layoutRectangle, Alignment.Center, needAutoAdjustmentFont: true, isEllipsis: true);
			}
			// The Graphics overload draws into the off-screen bitmap without clearing a
			// background, so the rounded box fill shows through.
			if (!string.IsNullOrEmpty(ValueText) || _Image != null)
			{
				DrawValueText(graphics);
			}
			// Grayscale conversion runs after the text and value are drawn, so they are grayed
			// too.
			if (Locked)
			{
				bitmap = VALBERA.Windows.Drawing.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(bitmap);
			}
			if (Selected)
			{
				// The selection outline is drawn just inside the client edge with a fixed 24-pixel
				// corner.
				GraphicsHelper.DrawHollowRoundRectangle(graphics, DashStyle.Solid, 2, SelectedBorderColor, new Rectangle(base.ClientRectangle.X + 1, base.ClientRectangle.Y + 1, base.ClientRectangle.Width - 2, base.ClientRectangle.Height - 2), 24, 24);
			}
			e.Graphics.DrawImage(bitmap, 0, 0);
			bitmap.Dispose();
			bitmap = null;
			graphics.Dispose();
			graphics = null;
			clip.Dispose();
		}

		/// <summary>
		/// Uses the same rectangle choice as DrawValueText(Graphics), but renders into a small
		/// bitmap cleared to the state background and paints it directly on the control, covering
		/// the old value.
		/// </summary>
		protected void DrawValueText()
		{
			bool isBig = Style == RuningInfoButtonStyle.Big;
			Rectangle valueRect;
			Color textColor;
			Font valueFont;
			if (isBig)
			{
				valueRect = ((Image != null) ? Big_Image_Rect : Big_Value_Rect);
				valueFont = Big_Value_Font;
				textColor = ((!Locked && Enabled) ? ValueColor : Small_Value_Color);
			}
			else
			{
				if (Image != null)
				{
					valueRect = Small_Image_Rect;
				}
				else
				{
					// Small with no header and no unit uses (80,20); no header but a unit uses
					// (80,38); any header uses (5,65), whether or not a unit is set.
					valueRect = ((string.IsNullOrEmpty(HeaderText) && string.IsNullOrEmpty(unitText)) ? Small_Value_WithoutUnitText_Rect : ((string.IsNullOrEmpty(HeaderText) && !string.IsNullOrEmpty(unitText)) ? Small_Value_WithoutHeaderText_Rect : Small_Value_WithHeaderText_Rect));
				}
				valueFont = Small_Value_Font;
				textColor = ((!Locked && Enabled) ? ValueColor : Small_Value_Color);
			}
			Bitmap bitmap = new Bitmap(valueRect.Width, valueRect.Height);
			Graphics graphics = Graphics.FromImage(bitmap);
			// Same three-way color rule as the border in OnPaint, so the patch matches the box
			// fill.
			Color backgroundColor = ((!Enabled) ? BackColor : ((!Active) ? ThemesManager.Theme.ucRunningInfoBackClr : ThemesManager.Theme.LabelBoxActivedBackColor));
			graphics.Clear(backgroundColor);
			if (Image != null)
			{
				// Centered in the patch: a 48-pixel image in the 80 by 80 Small_Image_Rect gets
				// offset (80 - 48) / 2 = 16.
				GraphicsHelper.DrawImageWithDefaultColorKey(graphics, Image, new Rectangle((valueRect.Width - Image.Width) / 2, (valueRect.Height - Image.Height) / 2, Image.Width, Image.Height));
				// Only an image is grayed here; locked value text already uses Small_Value_Color.
				if (Locked)
				{
					bitmap = VALBERA.Windows.Drawing.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(bitmap);
				}
			}
			else if (!string.IsNullOrEmpty(ValueText))
			{
				GraphicsHelper.DrawString(graphics, ValueText, valueFont, textColor, new Rectangle(0, 0, valueRect.Width, valueRect.Height), Alignment.Center, needAutoAdjustmentFont: true, isEllipsis: false);
			}
			// Draws outside a paint cycle, so a later full repaint from OnPaint will redraw this
			// area again.
			Graphics controlGraphics = CreateGraphics();
			controlGraphics.DrawImage(bitmap, valueRect.X, valueRect.Y);
			controlGraphics.Dispose();
			bitmap.Dispose();
			graphics.Dispose();
		}

		/// <summary>
		/// Draws at client coordinates on the caller's Graphics, so the image center adds the
		/// rectangle's X and Y.
		/// </summary>
		protected void DrawValueText(Graphics g)
		{
			bool isBig = Style == RuningInfoButtonStyle.Big;
			Rectangle valueRect;
			Color textColor;
			Font valueFont;
			if (isBig)
			{
				valueRect = ((Image != null) ? Big_Image_Rect : Big_Value_Rect);
				valueFont = Big_Value_Font;
				textColor = ((!Locked && Enabled) ? ValueColor : Small_Value_Color);
			}
			else
			{
				if (Image != null)
				{
					valueRect = Small_Image_Rect;
				}
				else
				{
					valueRect = ((string.IsNullOrEmpty(HeaderText) && string.IsNullOrEmpty(unitText)) ? Small_Value_WithoutUnitText_Rect : ((string.IsNullOrEmpty(HeaderText) && !string.IsNullOrEmpty(unitText)) ? Small_Value_WithoutHeaderText_Rect : Small_Value_WithHeaderText_Rect));
				}
				valueFont = Small_Value_Font;
				textColor = ((!Locked && Enabled) ? ValueColor : Small_Value_Color);
			}
			if (Image != null)
			{
				GraphicsHelper.DrawImageWithDefaultColorKey(g, Image, new Rectangle(valueRect.X + (valueRect.Width - Image.Width) / 2, valueRect.Y + (valueRect.Height - Image.Height) / 2, Image.Width, Image.Height));
			}
			else if (!string.IsNullOrEmpty(ValueText))
			{
				GraphicsHelper.DrawString(g, ValueText, valueFont, textColor, new Rectangle(valueRect.X, valueRect.Y, valueRect.Width, valueRect.Height), Alignment.Center, needAutoAdjustmentFont: true, isEllipsis: false);
			}
		}

		/// <summary>
		/// Left empty because OnPaint clears and fills the whole bitmap itself, so base background
		/// painting is not needed before the copy.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
	}
}
