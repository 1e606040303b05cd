/*
 * A themed touch button control that draws its whole face into an off-screen bitmap and reacts to
 * taps rather than clicks. Colours come from ThemesManager, and some can be overridden per button,
 * such as ActivedBackColor and BorderColor. A mouse press marks the button Active and repaints it
 * in the pressed style. When HoldEnable is set, the press also starts a timer that repeats OnTap
 * while the button stays down. Release clears Active and stops the timer, and OnTap plays a sound,
 * copies DialogResult to the owning form and clears Active. Most properties are plain flags that
 * only OnPaint reads; among this class's own setters, only Image, Active and Focused call Refresh.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

using SelreFen.OS;

using VALBERA.Resources;
using VALBERA.Windows.Drawing;
using ImageConverter = VALBERA.Windows.Drawing.ImageConverter;

namespace VALBERA.Windows.Forms {
	public class ucButton : ucBaseButton {
		/// <summary>
		/// Theme colours are read once, when the type's static fields are initialized. Color is a
		/// value type, so later changes to the theme object do not reach these fields.
		/// </summary>
		protected static Color activedBorderColor = ThemesManager.Theme.ButtonActivedBorderClr;
		protected static Color activedBackColor = ThemesManager.Theme.ButtonBackClr;
		protected static Color activedForeColor = ThemesManager.Theme.HighlightTextClr;

		protected Color _SpecialActivedBackColor = Color.Empty;
		/// <summary>
		/// Color.Empty means no per-button override, and the getter then falls back to the shared
		/// theme colour.
		/// </summary>
		public Color ActivedBackColor {
			get {
				if( _SpecialActivedBackColor != Color.Empty )
					return _SpecialActivedBackColor;

				return activedBackColor;
			}
			set {
				_SpecialActivedBackColor = value;
			}
		}
		/// <summary>
		/// This follows the WinForms designer pattern: a ShouldSerializeX method that returns false
		/// keeps X out of the generated designer code. ActivedBackColor and the other members whose
		/// method always returns false are therefore never persisted.
		/// </summary>
		private bool ShouldSerializeActivedBackColor() {
			return false;
		}
		/// <summary>
		/// When true, images go through DrawImageWithDefaultColorKey; when false, through
		/// DrawImage. The grayed style still uses the colour key either way.
		/// </summary>
		private bool isDefaultColorKey = true;
		public bool IsDefaultColorKey {
			get {
				return isDefaultColorKey;
			}
			set {
				isDefaultColorKey = value;
			}
		}

		protected static Color focusedBackColor = ThemesManager.Theme.FocusedBackClr;
		protected static Color focusedBorderColor = ThemesManager.Theme.FocusedBorderClr;
		protected static Color focusedForeColor = ThemesManager.Theme.FocusedTextClr;

		/// <summary>
		/// Holds caller data carried with the button. Nothing in this class reads it, and Dispose
		/// drops the reference.
		/// </summary>
		private object bindingObject = null;
		public object BindingObject {
			get {
				return bindingObject;
			}
			set {
				bindingObject = value;
			}
		}
		private bool ShouldSerializeBindingObject() {
			return false;
		}

		private bool ShouldSerializeFont() {
			// The font is persisted when it differs from the constructor default in name,
			// size or style.
			return !Font.Name.Equals( "Lucida Sans Unicode" ) || Font.Size != 18.0f || Font.Style != FontStyle.Bold;
		}

		/// <summary>
		/// Adds an extra horizontal offset for left- or right-aligned text in OnPaint; centred text
		/// ignores it.
		/// </summary>
		private int textMarin = 0;
		public int TextMarin {
			get {
				return textMarin;
			}
			set {
				textMarin = value;
			}
		}

		/// <summary>
		/// When true, Active or Focused no longer switch the background to ActivedBackColor, but
		/// images still switch to their pressed form.
		/// </summary>
		bool cancelSelectedColor = false;
		public bool CancelSelectedColor {
			get => cancelSelectedColor;
			set => cancelSelectedColor = value;
		}

		/// <summary>
		/// A paint flag set only through this setter and unrelated to keyboard focus. OnPaint
		/// treats it like Active when choosing colours and images.
		/// </summary>
		private bool focused = false;
		public bool Focused {
			get {
				return focused;
			}
			set {
				if( focused != value ) {
					focused = value;
					Refresh();
				}
			}
		}
		private bool ShouldSerializeFocused() {
			return focused;
		}

		/// <summary>
		/// Lets OnPaint shrink the font one point at a time until the text fits.
		/// </summary>
		private bool autoAdjustmentFont = false;
		[DefaultValue(false)]
		public bool AutoAdjustmentFont {
			get {
				return autoAdjustmentFont;
			}
			set {
				autoAdjustmentFont = value;
			}
		}
		private bool ShouldSerializeAutoAdjustmentFont() {
			return autoAdjustmentFont;
		}

		private Alignment imageAlignment = Alignment.MiddleCenter;
		public Alignment ImageAlignment {
			get {
				return imageAlignment;
			}
			set {
				imageAlignment = value;
			}
		}
		private bool ShouldSerializeImageAlignment() {
			return imageAlignment != Alignment.MiddleCenter;
		}

		private Alignment alignment = Alignment.MiddleCenter;
		public Alignment Alignment {
			get {
				return alignment;
			}
			set {
				alignment = value;
			}
		}
		private bool ShouldSerializeAlignment() {
			return alignment != Alignment.MiddleCenter;
		}

		private Image image = null;
		public Image Image {
			get {
				return image;
			}
			set {
				image = value;
				Refresh();
			}
		}
		private bool ShouldSerializeImage() {
			return Image != null;
		}

		/// <summary>
		/// Shown in place of Image while Active or Focused. When it is null, a grey copy of Image
		/// is shown instead.
		/// </summary>
		private Image activeImage = null;
		public Image ActiveImage {
			get {
				return activeImage;
			}
			set {
				activeImage = value;
			}
		}
		private bool ShouldSerializeActiveImage() {
			return ActiveImage != null;
		}

		private TextImageRelationStyle textImageRelationStyle = TextImageRelationStyle.Overlay;
		public TextImageRelationStyle TextImageRelationStyle {
			get {
				return textImageRelationStyle;
			}
			set {
				textImageRelationStyle = value;
			}
		}
		private bool ShouldSerializeTextImageRelationStyle() {
			return this.TextImageRelationStyle != TextImageRelationStyle.Overlay;
		}

		/// <summary>
		/// Set on mouse down and cleared on release or after a tap. The setter repaints only when
		/// the value actually changes.
		/// </summary>
		private bool active = false;
		public bool Active {
			get {
				return active;
			}
			set {
				if( active != value ) {
					active = value;
					Refresh();
				}
			}
		}

		/// <summary>
		/// Chooses how OnPaint measures the text. When true it uses Native.MeasureString against
		/// the text rectangle; when false, a Graphics.MeasureString call with no width limit.
		/// </summary>
		private bool wrapped = false;
		public bool Wrapped {
			get {
				return wrapped;
			}
			set {
				wrapped = value;
			}
		}

		private bool ShouldSerializeActive() {
			return active;
		}

		/// <summary>
		/// When set, a held press repeats OnTap, first after 500 ms and then every 200 ms.
		/// </summary>
		private bool holdEnable = false;
		public bool HoldEnable {
			get {
				return holdEnable;
			}
			set {
				this.holdEnable = value;
			}
		}

		private bool ShouldSerializeHoldEnable() {
			return false;
		}

		/// <summary>
		/// Draws the disabled style even while Enabled is true. Locked also sets this flag.
		/// </summary>
		protected bool isGrayed = false;
		public bool IsGrayed {
			get {
				return isGrayed;
			}
			set {
				isGrayed = value;
			}
		}
		private bool ShouldSerializeIsGrayed() {
			return isGrayed;
		}

		/// <summary>
		/// When set, the unpressed background comes from GraphicsHelper.DrawBackground rather than
		/// a flat BackColor fill.
		/// </summary>
		private bool transparent = false;
		public bool TransParent {
			get {
				return transparent;
			}
			set {
				transparent = value;
			}
		}
		private bool ShouldSerializeTransparent() {
			return transparent;
		}

		private bool border = false;
		public bool Border {
			get {
				return border;
			}
			set {
				border = value;
			}
		}
		private bool ShouldSerializeBorder() {
			return border;
		}

		/// <summary>
		/// Turns on the rounded face. The four corner flags below matter only when this is set, and
		/// a corner flag set to false paints that corner square.
		/// </summary>
		private bool round = false;
		public bool Round {
			get {
				return round;
			}
			set {
				round = value;
			}
		}
		private bool ShouldSerializeRound() {
			return round;
		}

		private bool topLeftRound = true;
		public bool TopLeftRound {
			get {
				return topLeftRound;
			}
			set {
				topLeftRound = value;
			}
		}
		private bool ShouldSerializeTopLeftRound() {
			return !topLeftRound;
		}

		private bool topRightRound = true;
		public bool TopRightRound {
			get {
				return topRightRound;
			}
			set {
				topRightRound = value;
			}
		}
		private bool ShouldSerializeTopRightRound() {
			return !topRightRound;
		}

		private bool bottomLeftRound = true;
		public bool BottomLeftRound {
			get {
				return bottomLeftRound;
			}
			set {
				bottomLeftRound = value;
			}
		}
		private bool ShouldSerializeBottomLeftRound() {
			return !bottomLeftRound;
		}

		private bool bottomRightRound = true;
		public bool BottomRightRound {
			get {
				return bottomRightRound;
			}
			set {
				bottomRightRound = value;
			}
		}
		private bool ShouldSerializeBottomRightRound() {
			return !bottomRightRound;
		}

		/// <summary>
		/// Stays Empty until the constructor assigns the theme border colour, and is used only when
		/// Border is set.
		/// </summary>
		protected Color borderColor = Color.Empty;
		public Color BorderColor {
			get {
				return borderColor;
			}
			set {
				borderColor = value;
			}
		}

		protected int borderWidth = 2;
		public int BorderWidth {
			get {
				return borderWidth;
			}
			set {
				borderWidth = value;
			}
		}
		private bool ShouldSerializeBorderWidth() {
			return false;
		}

		private bool textVisible = true;
		public bool TextVisible {
			get {
				return textVisible;
			}
			set {
				textVisible = value;
			}
		}
		private bool ShouldSerializeTextVisible() {
			return false;
		}

		/// <summary>
		/// Passed to TextImageRelation.CalculateTextImageRelationRectangle whenever an image is
		/// laid out.
		/// </summary>
		private int textHeight = 50;
		public int TextHeight {
			get {
				return textHeight;
			}
			set {
				textHeight = value;
			}
		}
		private bool ShouldSerializeTextHeight() {
			return textHeight != 65;
		}

		/// <summary>
		/// Copied onto the owning form on each tap whenever the two differ. This includes resetting
		/// the form's result to None.
		/// </summary>
		private DialogResult dialogResult = DialogResult.None;
		[DefaultValue(DialogResult.None)]
		public virtual DialogResult DialogResult {
			get {
				return dialogResult;
			}
			set {
				dialogResult = value;
			}
		}
		private bool ShouldSerializeDialogResult() {
			return dialogResult != DialogResult.None;
		}

		/// <summary>
		/// Locking also grays the button, so a locked button is painted in the disabled style while
		/// the mouse and tap handlers ignore input. Unlocking clears IsGrayed, even if IsGrayed was
		/// set on its own.
		/// </summary>
		public override bool Locked {
			get {
				return base.Locked;
			}
			set {
				IsGrayed = value;
				base.Locked = value;
			}
		}

		/// <summary>
		/// Any exception while dropping references or stopping the timer is swallowed, so
		/// base.Dispose in finally still runs. The timer is released on both the disposing and the
		/// finalizer paths.
		/// </summary>
		protected override void Dispose( bool disposing) {
			try {
				if( disposing ) {
					image = null;
					activeImage = null;
					bindingObject = null;
				}
				if( holdTimer != null ) {
					this.holdTimer.Enabled = false;
					this.holdTimer.Dispose();
					this.holdTimer = null;
				}
			} catch {
			} finally {
				base.Dispose(disposing);
			}
		} //Dispose


		/// <summary>
		/// Applies the theme colours and an 18-point bold font. ShouldSerializeFont compares
		/// against this same font, so the designer persists only a changed one.
		/// </summary>
		public ucButton() {
			BackColor = ThemesManager.Theme.ButtonActivedBackClr;
			ForeColor = ThemesManager.Theme.HighlightTextClr;
			borderColor = ThemesManager.Theme.ButtonBorderClr;

			this.Font = new Font( "Lucida Sans Unicode", 18, FontStyle.Bold );
		}


		/// <summary>
		/// Created on the first held press and reused after that. The stored press coordinates are
		/// replayed on every repeat tap.
		/// </summary>
		private System.Windows.Forms.Timer holdTimer = null;
		private int lastCursorCoordinateX = 0;
		private int lastCursorCoordinateY = 0;
		protected override void OnMouseDown( System.Windows.Forms.MouseEventArgs e ) {
			if( this.Enabled && !this.Locked ) {
				this.lastCursorCoordinateX = e.X;
				this.lastCursorCoordinateY = e.Y;
				// The interval is reset to 500 on each press because the first tick shortens it to
				// 200. Without the reset, a new hold would start at the faster rate.
				if( HoldEnable ) {
					if( holdTimer == null ) {
						this.holdTimer = new System.Windows.Forms.Timer();
						this.holdTimer.Tick += new EventHandler( holdTimer_Tick );
					}
					this.holdTimer.Interval = 500;
					this.holdTimer.Enabled = true;
				}
				// Setting Active repaints at once, so the pressed style shows before the base
				// handler runs.
				this.Active = true;
				base.OnMouseDown(e);
			}
		}

		/// <summary>
		/// Each tick fires a tap at the original press position. Example: a hold of 1.1 s ticks at
		/// about 500, 700, 900 and 1100 ms, giving four repeat taps.
		/// </summary>
		private void holdTimer_Tick( object sender, EventArgs e ) {
			holdTimer.Interval = 200;
			OnTap(new GestureEventArgs(lastCursorCoordinateX, lastCursorCoordinateY));
		}

		protected override void OnMouseMove( System.Windows.Forms.MouseEventArgs e ) {
			if( this.Enabled && !this.Locked ) {
				base.OnMouseMove(e);
			}
		}

		protected override void OnMouseUp( System.Windows.Forms.MouseEventArgs e ) {
			// The timer is stopped first and unconditionally, so a release while Locked or
			// disabled still ends the repetition.
			if( holdTimer != null )
				this.holdTimer.Enabled = false;
			if( this.Enabled && !this.Locked ) {
				// Active is cleared here, so the pressed colour disappears as
				// soon as the finger lifts.
				this.Active = false;
				if( HoldEnable ) {
					if( holdTimer != null )
						this.holdTimer.Enabled = false;
				}
				base.OnMouseUp(e);
			}
		}

		/// <summary>
		/// base.OnClick is never called, so click handling further up the chain is skipped; taps
		/// arrive through OnTap instead.
		/// </summary>
		protected override void OnClick( EventArgs e ) {
		} //OnClick

		protected override void OnDoubleClick( EventArgs e ) {
		} //OnDoubleClick

		/// <summary>
		/// A tap plays the touch sound and sets the form's DialogResult before the base raises the
		/// tap. It then clears Active, which ends the pressed style, including during a hold
		/// repeat.
		/// </summary>
		protected override void OnTap( GestureEventArgs e ) {
			if( !this.Locked ) {
				Utils.TouchingSound();

				Form frm = FindFormInternal();
				// Assigning a value other than None to the DialogResult of a modally shown form
				// closes that form.
				if( frm != null && frm.DialogResult != dialogResult ) {
					frm.DialogResult = dialogResult;
				}
				base.OnTap(e);
				this.Active = false;
			}
		} //OnTap

		protected override void OnDoubleTap( System.EventArgs e ) {
			if( !this.Locked ) {
				Utils.TouchingSound();
				base.OnDoubleTap(e);
			}
		} //OnDoubleTap

		protected override void OnHold( EventArgs e ) {
			if( !this.Locked ) {
				Utils.TouchingSound();
				base.OnHold(e);
			}
		} //OnHold

		/// <summary>
		/// The face is composed in an off-screen bitmap in this order: background, rounded face,
		/// image, border, text, selection outline and darkening. The result is then copied to the
		/// screen in one DrawImage call.
		/// </summary>
		protected override void OnPaint( System.Windows.Forms.PaintEventArgs e ) {

			Bitmap paintBitmap = new Bitmap(Width, Height);
			Graphics paintGraphics = Graphics.FromImage(paintBitmap);

			Region paintGraphicsClip = new Region(ClientRectangle);

			paintGraphics.Clip = paintGraphicsClip;

			Color backColor;
			Color foreColor = ForeColor;
			Rectangle textRect = ClientRectangle;
			// This is the normal style path. The else branch draws the disabled or grayed style
			// with DisabledTextClr text.
			if( Enabled && !isGrayed ) {
				if( (Active || Focused) && !CancelSelectedColor ) {
					paintGraphics.Clear(ActivedBackColor);
				} else {
					if( TransParent ) {
						GraphicsHelper.DrawBackground(paintGraphics, this);
					} else {
						paintGraphics.Clear(BackColor);
					}
				}

				// The rounded face is drawn over the background just painted. It uses
				// ActivedBackColor only for Active, not for Focused.
				if( Round ) {
					GraphicsHelper.DrawBackground(paintGraphics, this);
					backColor = Active ? ActivedBackColor : BackColor;

					Native.RoundRect(paintGraphics, DashStyle.Solid, 1, backColor, backColor,
						new Rectangle(0, 0, Width, Height), 8, 8);

					SolidBrush brush = new SolidBrush(backColor);
					// Each square corner is filled with a rectangle 4 pixels smaller than the
					// control, anchored at that corner. Example: on a 100×60 button, a false
					// TopRightRound fills x 4..100 and y 0..56, covering the 8-pixel arc at top
					// right.
					if( !TopLeftRound )
						paintGraphics.FillRectangle(brush, 0, 0, Width - 4, Height - 4);

					if( !TopRightRound )
						paintGraphics.FillRectangle(brush, 4, 0, Width - 4, Height - 4);

					if( !BottomLeftRound )
						paintGraphics.FillRectangle(brush, 0, 4, Width - 4, Height - 4);

					if( !BottomRightRound )
						paintGraphics.FillRectangle(brush, 4, 4, Width - 4, Height - 4);
					brush.Dispose();
				}

				// textRect is narrowed by the layout helper only when an image is drawn; otherwise
				// it stays the whole client area.
				if( Active || Focused ) {
					if( ActiveImage != null ) {
						Rectangle drawingRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, ActiveImage, out textRect, TextHeight);
						if( IsDefaultColorKey ) {
							GraphicsHelper.DrawImageWithDefaultColorKey(paintGraphics, ActiveImage, drawingRect, ImageAlignment);
						} else {
							GraphicsHelper.DrawImage(paintGraphics, ActiveImage, drawingRect, ImageAlignment);
						}
					} else if( Image != null ) {
						// With no ActiveImage, the pressed state is shown by a grey copy of Image,
						// which is released after drawing.
						Bitmap grayImage = ImageConverter.ConvertToGrayWithoutDefaultKeyColor(Image);
						Rectangle drawingRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image, out textRect, TextHeight);
						if( IsDefaultColorKey ) {
							GraphicsHelper.DrawImageWithDefaultColorKey(paintGraphics, grayImage, drawingRect, ImageAlignment);
						} else {
							GraphicsHelper.DrawImage(paintGraphics, grayImage, drawingRect, ImageAlignment);
						}
						grayImage.Dispose();
					}
				} else {
					if( Image != null ) {
						Rectangle drawingRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image, out textRect, TextHeight);
						if( IsDefaultColorKey ) {
							GraphicsHelper.DrawImageWithDefaultColorKey(paintGraphics, Image, drawingRect, ImageAlignment);
						} else {
							GraphicsHelper.DrawImage(paintGraphics, Image, drawingRect, ImageAlignment);
						}
					}
				}
			} else {
				if( TransParent )
					GraphicsHelper.DrawBackground(paintGraphics, this);
				else
					paintGraphics.Clear(BackColor);
				foreColor = ThemesManager.Theme.DisabledTextClr;

				if( Round ) {
					GraphicsHelper.DrawBackground(paintGraphics, this);
					backColor = Active ? ActivedBackColor : BackColor;

					Native.RoundRect(paintGraphics, DashStyle.Solid, 1, backColor, backColor,
						new Rectangle(0, 0, Width, Height), 8, 8);

					SolidBrush brush = new SolidBrush(backColor);
					if( !TopLeftRound )
						paintGraphics.FillRectangle(brush, 0, 0, Width - 4, Height - 4);

					if( !TopRightRound )
						paintGraphics.FillRectangle(brush, 4, 0, Width - 4, Height - 4);

					if( !BottomLeftRound )
						paintGraphics.FillRectangle(brush, 0, 4, Width - 4, Height - 4);

					if( !BottomRightRound )
						paintGraphics.FillRectangle(brush, 4, 4, Width - 4, Height - 4);
					brush.Dispose();
				}

				if( Image != null ) {
					Rectangle drawingRect = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, ClientRectangle, Image, out textRect, TextHeight);
					Bitmap grayImage = ImageConverter.ConvertToGrayWithoutDefaultKeyColor(Image);
					// The grayed style always uses the colour key, even when IsDefaultColorKey is
					// false.
					if( IsDefaultColorKey || isGrayed ) {
						GraphicsHelper.DrawImageWithDefaultColorKey(paintGraphics, grayImage, drawingRect, ImageAlignment);
					} else {
						GraphicsHelper.DrawImage(paintGraphics, grayImage, drawingRect, ImageAlignment);
					}
					grayImage.Dispose();
				}
			}

			// Design mode draws a dotted white outline in place of the real border.
			if( ucBaseControl.IsDesignMode ) {
				Pen pen = new Pen(Color.White);
				pen.DashStyle = DashStyle.Dot;
				paintGraphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
				pen.Dispose();
			} else {
				if( Border ) {
					Pen pen = new Pen(borderColor, borderWidth);
					GraphicsHelper.DrawRectangle(paintGraphics, pen, ClientRectangle);
					pen.Dispose();
				}
			}

			string text = this.Text;
			if( TextVisible && !string.IsNullOrEmpty(text) ) {
				bool freeFont = false;
				Font printFont = Font;
				Size stringSize = Size.Empty;
				if( Wrapped )
					stringSize = Native.MeasureString(Handle, text, textRect, printFont);
				else
					stringSize = paintGraphics.MeasureString(text, printFont).ToSize();

				//adjust font
				if( AutoAdjustmentFont ) {
					// Shrinks the font until the text fits within 95% of the width and within the
					// full height. Example: starting at 18 points, sizes 17, 16 and so on are
					// tried. A 10-point font still leads to 9 being tried, and the loop then
					// stops, so 9 points is the smallest font used.
					while( stringSize.Width > textRect.Width * 0.95f || stringSize.Height > textRect.Height ) {
						if( printFont.Size < 10 ) {
							break;
						}

						// The control's own Font is never disposed. Only fonts created by this
						// loop are released: the previous one at each step, and the last one after
						// drawing.
						Font oldFont = printFont;
						printFont = new Font(printFont.Name, printFont.Size - 1, printFont.Style);
						if( freeFont ) {
							oldFont.Dispose();
							oldFont = null;
						} else {
							freeFont = true;
						}

						stringSize = Native.MeasureString(this.Handle, text, textRect, printFont);
					}
				}

				StringFormat format = new StringFormat();
				format.FormatFlags = StringFormatFlags.FitBlackBox;
				HorizontalAlignment hAlignment = GraphicsHelper.HorizonAlign(Alignment);
				float stringX;
				if( hAlignment == HorizontalAlignment.Center ) {
					format.Alignment = StringAlignment.Center;
					// Both operands are integers, so the division truncates. Example: text 37 wide
					// in a 100-wide rectangle gives stringX 31.
					stringX = (textRect.Width - stringSize.Width) / 2;
				} else if( hAlignment == HorizontalAlignment.Left ) {
					format.Alignment = StringAlignment.Near;
					stringX = 2f + textMarin;
				} else {
					format.Alignment = StringAlignment.Far;
					// Example: width 100, text 37 and TextMarin 5 give 100 - 37 - 2 - 5 = 56.
					stringX = textRect.Width - stringSize.Width - 2 - textMarin;
				}
				// Text wider than the area would give a negative offset, so it is clamped to start
				// 2 pixels in.
				if( stringX < 2f ) stringX = 2;

				format.LineAlignment = StringAlignment.Near;
				float stringY;
				VerticalAlignment vAlignment = GraphicsHelper.VerticalAlign(Alignment);
				if( vAlignment == VerticalAlignment.Middle ) {
					stringY = (textRect.Height - stringSize.Height) / 2;
				} else if( vAlignment == VerticalAlignment.Top ) {
					stringY = 2f;
				} else {
					stringY = (textRect.Height - stringSize.Height) - 2;
				}

				SolidBrush fontBrush = new SolidBrush(foreColor);
				// The drawing box is never wider than textRect.Width - 4. FitBlackBox lets
				// overhanging glyph parts show outside that box.
				RectangleF stringRect = new RectangleF(textRect.Left + stringX, textRect.Top + stringY,
					textRect.Width - 4 > stringSize.Width ? stringSize.Width : textRect.Width - 4, stringSize.Height);
				paintGraphics.DrawString(text, printFont, fontBrush, stringRect, format);

				if( freeFont )
					printFont.Dispose();
				fontBrush.Dispose();
			}

			// The selection outline is drawn after the text, so it stays on top.
			if( Selected ) {
				GraphicsHelper.DrawHollowRoundRectangle(paintGraphics,
					DashStyle.Solid,
					2,
					ThemesManager.Theme.LabelBoxSelectedBorderClr,
					new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2),
					24, 24);
			}

			// Replaces the finished bitmap with a darker copy and disposes the original.
			if( Weakened ) {
				Bitmap image = paintBitmap;
				paintBitmap = ImageConverter.MakeDarker(image);
				image.Dispose();
			}

			e.Graphics.DrawImage(paintBitmap, 0, 0);

			paintGraphics.Dispose();

			paintBitmap.Dispose();
			paintGraphicsClip.Dispose();
		} //OnPaint

		/// <summary>
		/// Left empty because OnPaint covers every pixel itself, background included.
		/// </summary>
		protected override void OnPaintBackground( PaintEventArgs e ) {
		} //OnPaintBackground

	} //Button
} //VALBERA.Windows.Forms
